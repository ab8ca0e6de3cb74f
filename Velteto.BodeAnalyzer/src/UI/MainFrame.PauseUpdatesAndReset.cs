namespace Velteto.BodeAnalyzer.UI
{
    using System;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Type definition of the <b>MainFrame</b> class.
    /// </summary>
    public partial class MainFrame : Form
    {
        #region Open file handling

        /// <summary>
        /// Recent file list
        /// </summary>
        private void openRecentToolStripMenuItem_DropDownOpening(
            object sender, EventArgs e)
        {
            // Delete items from previous iteration
            while (openRecentToolStripMenuItem.DropDownItems.Count > 2)
            {
                // The last two entries of the submenu are fixed. Recent-file items are always
                // inserted above them at index 0, so removing from the front clears exactly the
                // items from the previous opening.
                openRecentToolStripMenuItem.DropDownItems.RemoveAt(0);
            }

            // Add whole list
            for (int i = Math.Min(Properties.Settings.Default.RecentFileDisplayCount,
                                  Properties.Settings.Default.RecentFiles.Count) - 1; 
                                  i >= 0; i--)
            {
                // Walking backwards while inserting at index 0 keeps the menu in list order. With
                // a display count of 5 and 3 stored files, i runs 2, 1, 0, leaving RecentFiles[0]
                // on top.
                string file = Properties.Settings.Default.RecentFiles[i];
                ToolStripMenuItem item = new ToolStripMenuItem(file.TruncatePath(35));
                item.ToolTipText = file;
                // Missing files stay listed but are disabled, and this is rechecked every time the
                // submenu opens.
                item.Enabled = System.IO.File.Exists(file);
                // file is declared inside the loop body, so each handler captures its own path
                // rather than a shared loop counter.
                item.Click += (s, args) => { OpenFileWithStoppedMeasurement(file, true); };
                openRecentToolStripMenuItem.DropDownItems.Insert(0, item);
            }
        }

        /// <summary>
        /// Menu 'File'
        /// </summary>
        private void fileToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // The recent submenu reads RecentFiles.Count without a null check, and disabling it
            // here keeps it from opening when the list is null or empty.
            openRecentToolStripMenuItem.Enabled =
                (Velteto.BodeAnalyzer.Properties.Settings.Default.RecentFiles != null
                && Velteto.BodeAnalyzer.Properties.Settings.Default.RecentFiles.Count > 0);
        }
        #endregion

        private void contactVELTETOLabToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BodeWebSite.ShowContact();
        }

        private void sendBodefileToSupportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string serialNumber = "Offline";

            // This is a reference comparison. ZeroDevice stands for no selected device, and then
            // the serial stays "Offline".
            if (!Object.ReferenceEquals(mBodeApp.Document.SelectedDevice, mBodeApp.Document.ZeroDevice))
            {
                Device.BodeDevice device = new Device.BodeDevice(mBodeApp.Document.SelectedDevice);
                serialNumber = device.SerialNumber;
            }

            // The name has minute resolution, so two sends from the same device within one minute
            // produce the same temp path.
            string fileName = DateTime.Now.ToString("yyyy-MM-dd_HH-mm") + "_" + serialNumber;
            string filePath = System.IO.Path.GetTempPath() + fileName + ".bodex";
            FileSave(filePath, false);

            Bode.Controls.SendMailForm.Show(this, filePath, serialNumber);
        }

        /// <summary>
        /// After main window was shown - check for BodeAnalyzer Updates.
        /// </summary>
        private void MainFrame_Shown(object sender, EventArgs e)
        {
            // Only the startup check passes false here, while the menu command passes true.
            if (ShouldICheckForUpdates())
                Bode.Controls.UpdaterForm.CheckForUpdates(this, false, Properties.Options.Default.CheckForBetaVersion);
        }

        #region Implementing pause and resume measurement

        /// <summary>
        /// Pause button on tool strip has been triggered.
        /// </summary>
        private void pauseMeasurementToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BodeApplication.Document.SelectedTest.PauseTest();
        }

        /// <summary>
        /// Resume button on tool strip has been triggered.
        /// </summary>
        private void resumeMeasurementToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BodeApplication.Document.SelectedTest.ResumeTest(false);
        }

        /// <summary>
        /// Resume button on tool strip has been triggered.
        /// </summary>
        private void resumeTestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BodeApplication.Document.SelectedTest.ResumeTestFromLastPoint();
        }

        /// <summary>
        /// Pause button on tool strip has been triggered.
        /// </summary>
        private void pauseTestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BodeApplication.Document.SelectedTest.PauseTest();
        }

        #endregion

        /// <summary>
        /// Restart measurement if mode has changed
        /// </summary>
        private void MeasurementModeChanged()
        {
            // Nothing is restarted when no test is running. The old run is stopped before the new
            // one starts.
            if (mBodeApp.TestRunning)
            {
                // Restart
                StopMeasurement();
                StartMeasurement(false);
            }
        }

        #region Check for BodeAnalyzer updates

        /// <summary>
        /// Show BodeAnalyzer update form.
        /// </summary>
        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Bode.Controls.UpdaterForm.CheckForUpdates(this, true, Properties.Options.Default.CheckForBetaVersion);
        }

        /// <summary>
        /// Determine if BodeAnalyzer should check for updates, looking into remind me settings
        /// and settings from options.
        /// </summary>
        private bool ShouldICheckForUpdates()
        {
            if (!Properties.Options.Default.CheckForUpdates)
                return false;

            // A malformed stored version string makes the Version constructor throw.
            if (!string.IsNullOrEmpty(BodeCommon.CommonSettings.Instance.CheckForUpdatesRemindMeLaterForVersion))
            {
                var remindMeLaterVersion = new Version(BodeCommon.CommonSettings.Instance.CheckForUpdatesRemindMeLaterForVersion);
                // A newer or older running version ignores the remind-me-later timer and checks
                // right away.
                if (!Bode.Controls.AssemblyData.Version.Equals(remindMeLaterVersion))
                    return true;

                DateTime now = DateTime.Now;
                DateTime lastCheck = BodeCommon.CommonSettings.Instance.CheckForUpdatesLastCheck;
                TimeSpan diff = BodeCommon.CommonSettings.Instance.CheckForUpdatesEvery;

                // The comparison is strictly greater. With a 7-day interval, a check 7 days later
                // exactly still returns false, and 8 days returns true.
                if (now.Subtract(lastCheck) > diff)
                    return true;

                return false;
            }

            return true;
        }

        #endregion

        #region Implementing reset internal calibration feature

        /// <summary>
        /// Reset internal calibare button pressed.
        /// </summary>
        private void OnResetInternalCalibration(object sender, EventArgs e)
        {
            if (IsClearingInternalCalibrationPossible())
            {
                // If removal fails, the error is shown and the menu, measurement and connection
                // state are left unchanged.
                var success = BodeApplication.Calibrator.RemoveInternalCalibrationFile();
                if (!success)
                {
                    var msg = Properties.Resources.MsgBoxCouldNotRemoveInternalCalibration.AddFullStop();
                    MessageBox.Show(msg, Properties.Resources.BodeMainCaption,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // This runs only after a successful removal. The running measurement is stopped
                // before the disconnected state is set.
                EnableInternalCalibrationToolstrip(false);

                StopMeasurement();
                BodeApplication.SetDisconnectedState();
                DisableStartStopControls();
            }
        }

        /// <summary>
        /// Enable OL / SL clearing menu if internal calibration is found.
        /// </summary>
        private void configurationToolStripMenuItem_DropDownOpening(
                                                                     object sender, EventArgs e)
        {
            // This is re-evaluated on every opening, so it follows the calibration files present
            // at that moment.
            EnableInternalCalibrationToolstrip(IsClearingInternalCalibrationPossible());
        }

        private bool IsClearingInternalCalibrationPossible()
        {
            // Show only when internal calibration is found.
            var internalCalFiles = BodeApplication.Calibrator.InternalCalibrationFiles(false);
            if (internalCalFiles == null || internalCalFiles.Count < 1)
                return false; // if none list returned.

            return true;
        }

        /// <summary>
        /// Enable or disable menu item reset internal calibration.
        /// </summary>
        private void EnableInternalCalibrationToolstrip(bool enable)
        {
            resetInternalCalibrationToolStripMenuItem.Enabled = enable;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
