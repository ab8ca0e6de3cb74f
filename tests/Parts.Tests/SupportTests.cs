/*
 * Drives the support-mail and update-check dialogs against local servers started on port 0, after
 * pointing the application settings at them. OnDialog starts a WinForms timer before a blocking
 * dialog call. Its ticks run inside the dialog's message loop, act once on the matching form, and
 * close it on later ticks if it stays open. The mail test sends twice and inspects the received
 * messages. The update tests check that only a newer version is reported and that a download which
 * cannot be opened ends in an error box instead of an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bode.Controls;
using MailDrop;
using UpdateServer;
using Xunit;

namespace Parts.Tests
{
    /// <summary>Bode.Controls: Help › Send file to support and Help › Check for updates, against the stand-ins in stubs/.</summary>
    public class SupportTests
    {
        /// <summary>Runs action on the first open form of type T (that matches, if given) once the dialog loop runs, then closes any that stays open.</summary>
        static Timer OnDialog<T>(Action<T> action, Func<T, bool> matches = null) where T : Form
        {
            // A WinForms timer ticks on the UI thread only while a message loop runs, which is the
            // modal dialog's loop during the call.
            Timer timer = new Timer { Interval = 100 };
            // The flag makes the action run once, and later ticks close a form that is still open
            // so the blocking call can return.
            bool acted = false;
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(matches ?? (f => true));
                if (form == null)
                    return;
                if (!acted) { acted = true; action(form); }
                else form.Close();
            };
            timer.Start();
            // The caller disposes the timer with using, which stops it once the dialog call has
            // returned.
            return timer;
        }

        [Fact]
        public void SendFileToSupportDeliversFileAndSerial()
        {
            // Port 0 lets the server pick a free port, which is then read back through Port.
            using (MailDropServer drop = new MailDropServer(0))
            {
                // These settings are static and shared, so they stay in effect for later tests in
                // the same process.
                Bode.Controls.Properties.Settings.Default.SupportMailServer = "127.0.0.1";
                Bode.Controls.Properties.Settings.Default.SupportMailPort = drop.Port;
                string file = Path.Combine(Path.GetTempPath(), "support-test.bodex");
                File.WriteAllText(file, "bode file content");

                Func<bool> send = () =>
                {
                    // The email field must be filled before Send is clicked, then Show returns the
                    // dialog's outcome.
                    using (OnDialog<SendMailForm>(f =>
                    {
                        f.Controls["textBoxEmail"].Text = "user@localhost";
                        ((Button)f.Controls["buttonSend"]).PerformClick();
                    }))
                        return SendMailForm.Show(null, file, "DE1234");
                };
                Assert.True(send());
                // a second send within the same minute saves over the same file
                File.WriteAllText(file, "second bode file");
                Assert.True(send());
                File.Delete(file);

                // The first received mail belongs to the first send, and the last one belongs to
                // the second.
                ReceivedMail mail = drop.Mails.First();
                Assert.Equal("support@localhost", mail.To.Single());
                Assert.Contains("DE1234", mail.Data);
                Assert.Contains("support-test.bodex", mail.Data);
                // The file arrives as a Base64 attachment of its UTF-8 bytes, so the encoded
                // content must appear in the mail data.
                Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("bode file content")), mail.Data);
                Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("second bode file")), drop.Mails.Last().Data);
            }
        }

        [Fact]
        public void UpdateCheckReportsOnlyANewerVersion()
        {
            Version running = AssemblyData.Version;
            // A higher major version is always newer than the running build, whatever its minor
            // parts are.
            Version newer = new Version(running.Major + 1, 0, 0, 0);
            using (UpdateSource source = new UpdateSource(0, newer.ToString()))
            {
                Bode.Controls.Properties.Settings.Default.UpdateUrl = source.Url;
                string shown = null;
                Version found;
                using (OnDialog<UpdaterForm>(f => { shown = f.Controls["labelMessage"].Text; f.Close(); }))
                    found = UpdaterForm.CheckForUpdates(null, false, false);
                Assert.Equal(newer, found);
                Assert.Contains(newer.ToString(), shown);

                // With the source reporting the running version, no dialog should open, so shown
                // stays null.
                source.Version = running.ToString();
                shown = null;
                using (OnDialog<UpdaterForm>(f => { shown = f.Controls["labelMessage"].Text; f.Close(); }))
                    found = UpdaterForm.CheckForUpdates(null, false, false);
                Assert.Null(found);
                Assert.Null(shown);
            }
        }

        [Fact]
        public void UpdateDownloadThatCannotBeOpenedIsShownNotThrown()
        {
            Version newer = new Version(AssemblyData.Version.Major + 1, 0, 0, 0);
            using (UpdateSource source = new UpdateSource(0, newer.ToString(), null, "https://downloads.localhost.example/setup.exe"))
            {
                Bode.Controls.Properties.Settings.Default.UpdateUrl = source.Url;
                string caption = null;
                // Mono has no handler for web addresses here, so Process.Start throws.
                using (OnDialog<Form>(f => { caption = f.Text; f.Close(); }, f => !(f is UpdaterForm)))
                using (OnDialog<UpdaterForm>(f => ((Button)f.Controls["buttonDownload"]).PerformClick()))
                    UpdaterForm.CheckForUpdates(null, false, false);
                Assert.Equal("Error", caption);
            }
        }
    }
}
