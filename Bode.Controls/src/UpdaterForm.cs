using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Bode.Controls.Properties;
using Velteto.BodeAnalyzer.BodeCommon;

namespace Bode.Controls
{
    /// <summary>
    /// Help › Check Online for Updates (and the check at start): asks the update address from the
    /// settings for the latest version and tells the user when it is newer than the running one.
    /// </summary>
    public class UpdaterForm : Form
    {
        private readonly Label labelMessage = new Label { Name = "labelMessage", AutoSize = false };
        private readonly string downloadUrl;

        private UpdaterForm(string message, bool newer, string downloadUrl)
        {
            this.downloadUrl = downloadUrl;
            Text = "Check for Updates";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(380, 110);
            labelMessage.Text = message;
            labelMessage.SetBounds(10, 10, 360, 55);
            Controls.Add(labelMessage);

            Button buttonClose = new Button { Name = "buttonClose", Text = "Close", DialogResult = DialogResult.Cancel };
            buttonClose.SetBounds(295, 75, 75, 25);
            Controls.Add(buttonClose);
            CancelButton = buttonClose;
            if (!newer)
                return;

            Button buttonDownload = new Button { Name = "buttonDownload", Text = "Download", Enabled = !string.IsNullOrEmpty(downloadUrl) };
            buttonDownload.SetBounds(115, 75, 80, 25);
            buttonDownload.Click += (s, e) =>
            {
                // As BodeWebSite.Show: an address the shell cannot open is shown, not thrown.
                try { Process.Start(this.downloadUrl); }
                catch (Exception) { MessageBox.Show(String.Format("The address '{0}' could not be opened.", this.downloadUrl), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand); }
                Close();
            };
            Controls.Add(buttonDownload);
            Button buttonRemind = new Button { Name = "buttonRemind", Text = "Remind me later" };
            buttonRemind.SetBounds(200, 75, 90, 25);
            buttonRemind.Click += (s, e) => { RemindMeLater(); Close(); };
            Controls.Add(buttonRemind);
        }

        /// <summary>
        /// The start-up check skips this version until CheckForUpdatesEvery has passed.
        /// </summary>
        private static void RemindMeLater()
        {
            CommonSettings.Instance.CheckForUpdatesRemindMeLaterForVersion = AssemblyData.Version.ToString();
            CommonSettings.Instance.CheckForUpdatesLastCheck = DateTime.Now;
            CommonSettings.Instance.Save();
        }

        /// <summary>
        /// Asks for the latest version (the latest beta when beta is set). A newer version is shown
        /// to the user; "up to date" and failures are shown only when interactive. Returns the
        /// newer version, or null.
        /// </summary>
        public static Version CheckForUpdates(IWin32Window owner, bool interactive, bool beta)
        {
            Version latest = null;
            string downloadUrl = null;
            string message;
            bool newer = false;
            try
            {
                string answer;
                using (WebClient client = new WebClient())
                    answer = client.DownloadString(Settings.Default.UpdateUrl + "?beta=" + (beta ? "true" : "false"));
                using (StringReader reader = new StringReader(answer))
                {
                    latest = new Version(reader.ReadLine().Trim());
                    downloadUrl = reader.ReadLine();
                }
                newer = latest > AssemblyData.Version;
                message = newer
                    ? String.Format("Version {0} is available (you are using {1}).", latest, AssemblyData.Version)
                    : String.Format("You are using the latest version ({0}).", AssemblyData.Version);
            }
            catch (Exception ex)
            {
                message = "Could not check for updates: " + ex.Message;
            }

            if (newer || interactive)
                using (UpdaterForm form = new UpdaterForm(message, newer, downloadUrl))
                    form.ShowDialog(owner);
            return newer ? latest : null;
        }
    }
}
