namespace Velteto.BodeAnalyzer.UI
{
    using Velteto.Chart;
    using System;
    using System.Drawing;
    using System.Drawing.Text;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Velteto.BodeAnalyzer.Calibration;
    using Velteto.BodeAnalyzer.Controls;
    using Velteto.BodeAnalyzer.Device;
    using Velteto.BodeAnalyzer.Device.Setup;
    using Velteto.BodeAnalyzer.Forms;
    using Velteto.BodeAnalyzer.Measurement;
    using Velteto.BodeAnalyzer.Measurement.Sweep;
    using Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler;
    using Velteto.BodeAnalyzer.Measurement.SweepImpAdapters;
    using Velteto.BodeAnalyzer.Measurement.SingleFrequency;
    using Velteto.BodeLibrary.IPC;
    using Velteto.Chart;
    using Velteto.BodeAnalyzer.BodeLibrary;

    /// <summary>
    /// Main Frame
    /// </summary>
    public partial class MainFrame : Form
    {
        /// <summary>
        /// Current file Path of Bode Document
        /// </summary>
        public string CurrentFilePath
        {
            // When no path is set, a default name with the .bodex extension is returned, so
            // callers always get a non-empty string even for an unsaved document.
            get
            {
                if (string.IsNullOrEmpty(currentFilePath))
                {
                    return string.Format(Properties.Resources.DefaultFileNameSaveWithParam, ".bodex");
                }
                else
                {
                    return currentFilePath;
                }
            }
            set
            {
                // Setting the same path again while the file is read only rechecks the lock: if
                // the other instance has released the file meanwhile, this instance takes the lock
                // and the document stops being read only.
                if (currentFilePath == value && CurrentFileReadOnly)
                {
                    CurrentFileReadOnly = BodeIPCClient.Instance.IsFileInUse(value);
                    if (!CurrentFileReadOnly)
                    {
                        BodeIPCClient.Instance.LockFile(value);
                    }
                    return;
                }

                if (Properties.Settings.Default.RecentFiles == null)
                {
                    Properties.Settings.Default.RecentFiles = new System.Collections.Specialized.StringCollection();
                }

                // The outgoing file goes to the top of the recent list and its lock is released,
                // but only if this instance held it. A read-only file was locked by another
                // instance and must not be released from here. The default configuration file is
                // never listed or locked.
                if (!string.IsNullOrWhiteSpace(currentFilePath) && !currentFilePath.Equals(mBodeApp.DefaultConfigurationFilePath))
                {
                    Properties.Settings.Default.RecentFiles.AddOrMoveToTop(currentFilePath, Properties.Settings.Default.RecentFileSaveCount);
                    if (!CurrentFileReadOnly)
                    {
                        BodeIPCClient.Instance.ReleaseFile(currentFilePath);
                    }
                } // End if
                // The field is assigned before the new file is probed, so the read-only flag and
                // the lock always refer to the path now stored.
                currentFilePath = value;
                // A null or blank value only clears the path. No lock is taken and
                // the document is no longer read only.
                CurrentFileReadOnly = false;
                if (!string.IsNullOrWhiteSpace(value) && !value.Equals(mBodeApp.DefaultConfigurationFilePath))
                {
                    CurrentFileReadOnly = BodeIPCClient.Instance.IsFileInUse(value);
                    if (!CurrentFileReadOnly)
                    {
                        BodeIPCClient.Instance.LockFile(value);
                    }
                } // End if
            } // End set
        }

        /// <summary>
        /// Indicates whether the current document is marked as read only
        /// </summary>
        public bool CurrentFileReadOnly { get; private set; }

        // == [private methods] =====================================================================

        /// <summary>
        /// Event handles called after the GUI is setup 
        /// </summary>
        private void Init()
        {
            // Init runs after the GUI is set up, so the loading flag set in OnLoadMainForm is
            // cleared here as well.
            mFormLoading = false;
            // Set the rendering engine
            ChartConstantsEnums.ChartRenderEngine chartRenderEngine = BaseVector.StringToRenderEngine(Properties.Settings.Default.ChartRenderEngine);
            bool chkEnhancedChartOptions = Properties.Settings.Default.EnhancedChartOptions;

            // Every test form gets its owner, event hooks and chart options here. Calling Init
            // more than once would subscribe the same handlers again and they would then fire
            // twice.
            foreach (BaseTestForm bodeTest in mBodeApp.Document.TestForms)
            {
                // owner: needed to determine on which monitor to display a modeless dialog
                // if the owner is not set, the dialog is displayed on the primary monitor (i.e. why t)?
                bodeTest.Owner = this;
                bodeTest.RichTextBoxTextChanged += new EventHandler(UpdateFontToolbarEvent);

                // hook the CalibrationData_CalibrationDataUpdate event of all tests
                if (bodeTest.Test != null)
                {
                    // User and probe calibration updates both go to the same handler, so either
                    // kind refreshes the frame.
                    bodeTest.Test.UserCalibration.CalibrationDataUpdate += new BaseCalibrationData.CalibrationDataUpdateHandler(CalibrationData_CalibrationDataUpdate);
                    bodeTest.Test.ProbeCalibration.CalibrationDataUpdate += new BaseCalibrationData.CalibrationDataUpdateHandler(CalibrationData_CalibrationDataUpdate);
                    bodeTest.Test.CalibrationManager.UserCalibrationDisabled += CalibrationManager_UserCalibrationDisabled;
                    bodeTest.Test.CalibrationManager.ProbeCalibrationDisabled += CalibrationManager_ProbeCalibrationDisabled;
                    bodeTest.RenderingEngine = chartRenderEngine;
                    bodeTest.EnhancedChartOptions = chkEnhancedChartOptions;

                    // Only sweep tests report averaging progress and trace and mode changes. The
                    // form of a sweep test is assumed to be a BaseSweepForm.
                    if (bodeTest.Test is BaseSweepTest)
                    {
                        (bodeTest.Test as BaseSweepTest).OnAverageLineIncreaseEvent += new BaseTest.OnAverageLineIncreaseDelegate(OnAverageLineIncrease);
                        bodeTest.OnTraceStateChanged += new BaseTestForm.TraceStateChangedDelegate(OnTraceStateChanged);
                        (bodeTest as BaseSweepForm).OnMeasurementModeChangedEvent += new BaseSweepForm.MeasurementModeChangedDelegate(MeasurementModeChanged);
                        (bodeTest as BaseSweepForm).InitPanel(-1);
                    }
                }
            } // End foreach

            if (mBodeApp.IsOnline)
            {
                EnableStartStopControls();
            }
            else
            {
                DisableStartStopControls();
            }

            if (Properties.Settings.Default.Testing)
            {
                testingToolStripMenuItem.Visible = true;
            }
            else
            {
                testingToolStripMenuItem.Visible = false;
            }

            // The tool strip controller is created only once and kept across later Init calls.
            if (mToolStripController == null)
            {
                mToolStripController = new ToolStripController(this);
            }
            CheckToolStripSplitter();

            this.Update();
        }

        /// <summary>
        /// Event handler that is called after the main window is launched
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoadMainForm(object sender, System.EventArgs e)
        {
            // The loading flag stays set until the end of this handler, so code reacting to the
            // flag can tell start-up changes from user actions.
            mFormLoading = true;
            mBodeApp.InitDevice(true, this);
            // The splash closes once the device set-up it shows has ended, before this thread
            // sizes the window and OpenFile creates the charts: under Mono the splash thread's
            // message loop reads this thread's X events too and could give a chart a stale width.
            SplashScreen.CloseForm();

            // list all fonts installed at the system - such as arial, microsoft sans serif, segoe ui etc.
            InstalledFontCollection installedFonts = new InstalledFontCollection();

            // do not show measurement and simulation menu (will be turned back on if a measurement window is active)
            testsToolStripMenuItem.Visible = false;

            // restore window size (as saved after the last program usage)
            this.Size = Properties.Settings.Default.MainWindowSize;

            // CurrentFilePath never returns null, so an unset path gives the default name with
            // extension .bodex and passes the check below. Only a path given from outside with
            // another extension is rejected.
            string ext = Path.GetExtension(CurrentFilePath);

            if (                
                (string.Compare(ext, ".bodex", StringComparison.OrdinalIgnoreCase) != 0) &&
                (string.Compare(ext, ".bode", StringComparison.OrdinalIgnoreCase) != 0) &&
                (string.Compare(ext, ".bodz", StringComparison.OrdinalIgnoreCase) != 0))
            {
                System.Diagnostics.Trace.WriteLine("Warning OnLoadMainForm: no valid Bode file (" + CurrentFilePath + ")");
                // The field is cleared directly instead of through the property, so the rejected
                // path is not added to the recent list and no lock is released.
                currentFilePath = null; // reset => do not remove from recent files list
            }

            // With no file given, the default configuration or the last session is opened,
            // depending on the start-up option.
            if (currentFilePath == null)
            {
                if (Properties.Options.Default.StartUpDefault)
                {
                    OpenFile(mBodeApp.DefaultConfigurationFilePath);
                }
                else
                {
                    OpenFile(mBodeApp.LastSessionConfigurationFilePath);
                }
                MeasurementRunning = true;
                // SetWindowCaption(null) sets the path to null through the property. The loaded
                // configuration file is thereby never recorded as the user's document, and the
                // caption shows the default name.
                SetWindowCaption(null);
            }
            else
            {
                OpenFile(CurrentFilePath);
            }

            Font font;
            // A 12-point Font is created for each family that supports the regular style, just to
            // read its display name for the combo box.
            foreach (FontFamily family in installedFonts.Families)
            {
                if (family.IsStyleAvailable(FontStyle.Regular))
                {
                    font = new Font(family, 12, FontStyle.Regular);
                    fontToolStripComboBox.Items.Add(font.Name); // add all of the styles to the toolstripbox
                }
            }

            // default font is taken from a standard text box
            System.Windows.Forms.TextBox textbox = new TextBox();

            fontToolStripComboBox.Text = textbox.Font.Name.ToString();
            fontSizeToolStripComboBox.SelectedIndex = 0;

            // add event handlers concerning property panel for show level shapes
            this.propertyPanel.OnShapedLevelClickedEvent += new Controls.PropertyPanel.OnShapedLevelClickedDelegate(OnShapedLevelClicked);
            this.propertyPanel.OnContextMenueStripClickEvent += new Controls.PropertyPanel.OnContextMenueStripClickDelegate(OnContextMenueStripClick);

            // A location of exactly 0,0 is moved to desktop 0,0 before the off-screen checks
            // below.
            if (this.Location.X == 0 && this.Location.Y == 0)
            {
                this.DesktopLocation = new Point(0, 0);
            }

            Screen screen = Screen.FromControl(this);
            // If the saved position lies entirely right or left of the current screen's working
            // area, x is reset to 10 so the window stays reachable. A window only partly off
            // screen is left as is.
            if (screen.WorkingArea.X + screen.WorkingArea.Width < this.Location.X || screen.WorkingArea.X > this.Location.X + this.Width)
            {
                this.Location = new Point(10, this.Location.Y);
            }
            // Unlike the horizontal test, the vertical test also resets y to 10 when the top edge
            // lies above the working area, so the title bar cannot be off screen.
            if (screen.WorkingArea.Y + screen.WorkingArea.Height < this.Location.Y || screen.WorkingArea.Y > this.Location.Y)
            {
                this.Location = new Point(this.Location.X, 10);
            }

            // needed for refresh to ensure that digital displays are shown
            this.WindowState = FormWindowState.Minimized;
            // Minimizing and restoring forces a full repaint, which the digital displays need in
            // order to show up.
            this.WindowState = FormWindowState.Normal;

            if (!mBodeApp.IsOnline)
            {
                DisableStartStopControls();
            }

            // MeasuringAllowed is false when the selected test still needs calibration before it
            // may measure.
            bool bLaunchedFirstTimeBodePLUS = mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].MeasuringAllowed();

            // An automatic start happens only when measuring is allowed and no file was given on
            // start-up. In every other case the toolbar shows Stop.
            if (!bLaunchedFirstTimeBodePLUS || this.currentFilePath != null)
            {
                SetStopToolStripButton();
            }
            else
            {
                MeasurementRunning = true;
                StartMeasurement(true);
            }
            mFormLoading = false;

            // A calibration error noted during device init is shown only now that the main form is
            // visible, and is then cleared so it appears once.
            if (!string.IsNullOrEmpty(mInternalCalibrationError))
            {
                ShowTheInternalCalibratonError(mInternalCalibrationError);
                mInternalCalibrationError = string.Empty;
            }
        }

        /// <summary>
        /// Event handler for display settings changes
        /// </summary>
        private void SystemEvents_DisplaySettingsChanging(object sender, System.EventArgs e)
        {
            // This handler throws whenever it is called, so it must not be attached to the
            // display-settings event.
            throw new System.Exception("The method or operation is not implemented.");
        } // End SystemEvents_DisplaySettingsChanging

        /// <summary>
        /// Event occures if an item of the context menue strip of the property panel was klicked
        /// Currently two events exists
        /// (O) UseShapedLevel = false
        /// (1) UseShapedLevel = true
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnContextMenueStripClick(object sender, Controls.AdvancedLabel.AdvancedToolStripItemClickedEventArgs e)
        {
            // Index 0 turns shaped level off and index 1 turns it on. Any other index changes
            // nothing, but the min/max limits are recomputed in every case.
            if (e.SelectedIndex == 0)
            {
                (mBodeApp.Document.SelectedTest as BaseTest).LevelSetup.UseShapedLevel = false;
                this.propertyPanel.UpdateValues();
            }
            else if (e.SelectedIndex == 1)
            {
                (mBodeApp.Document.SelectedTest as BaseTest).LevelSetup.UseShapedLevel = true;
                this.propertyPanel.UpdateValues();
            }

            (mBodeApp.Document.SelectedTest.Settings as ITestSettings).UpdatePropertiesMinMax(mBodeApp.Document.CalibrationData);

        } // end OnContextMenueStripClick

        /// <summary>
        /// event occurse when "Show Shaped Level" is selected
        /// </summary>
        private void OnShapedLevelClicked(object sender, System.EventArgs e)
        {
            // this operation is only available for !single freq tests!
            if (!(mBodeApp.Document.SelectedTest is BaseSweepTest))
            {
                return;
            }

            // The calibration limits are passed in min/max order below, so reversed Fmin and Fmax
            // values still give a valid range.
            double tempCalUser_fmin = mBodeApp.Document.CalibrationData.Fmin;
            double tempCalUser_fmax = mBodeApp.Document.CalibrationData.Fmax;

            SweepMode sweepMode = SweepMode.Linear;
            // The sweep mode is read from the settings of the selected test index. SweepTest has
            // its own settings type, and all other sweep tests use the base sweep settings.
            if (mBodeApp.Document.SelectedTest is SweepTest)
            {
                sweepMode = ((SweepTest.TestSettings)mBodeApp.Document.TestForms[BodeApplication.Document.SelectedTestIdx].Test.Settings).SweepMode;
            }
            else if (mBodeApp.Document.SelectedTest is BaseSweepTest)
            {
                sweepMode = ((BaseSweepTest.BaseSweepTestSettings)mBodeApp.Document.TestForms[BodeApplication.Document.SelectedTestIdx].Test.Settings).SweepMode;
            }

            formLevelShapes frmLevShapes = null;
            double tempFStart = ((BaseSweepTest.BaseSweepTestSettings)((BaseSweepTest)mBodeApp.Document.SelectedTest).Settings).StartFrequency;
            double tempFStop = ((BaseSweepTest.BaseSweepTestSettings)((BaseSweepTest)mBodeApp.Document.SelectedTest).Settings).StopFrequency;
            // The values -27 and 13 are fixed level bounds handed to the level shapes dialog.
            frmLevShapes = new formLevelShapes(Math.Min(tempCalUser_fmin, tempCalUser_fmax), Math.Max(tempCalUser_fmin, tempCalUser_fmax), tempFStart, tempFStop, -27, 13, mBodeApp, GetTruncatedFileNameFromFullPath(CurrentFilePath), sweepMode);
            // Set the rendering engine
            ChartConstantsEnums.ChartRenderEngine chartRenderEngine = BaseVector.StringToRenderEngine(Properties.Settings.Default.ChartRenderEngine);
            frmLevShapes.RenderingEngine = chartRenderEngine;

            // The dialog is modal, and the property panel is refreshed only after it closes.
            frmLevShapes.ShowDialog();

            // update property panel only to display setting modifications in the current user interface
            propertyPanel.UpdateValues();
        } // End OnShapedLevelClicked

        /// <summary>
        /// Get the Bode Application
        /// </summary>
        public BodeApplication BodeApplication
        {
            get
            {
                return mBodeApp;
            }
        } // End BodeApplication

        /// <summary>
        /// Gets or sets wether a measurement is running or not (we use this to control the stop/startup behaviour)
        /// </summary>
        public bool MeasurementRunning
        {
            get
            {
                return mMeasurementRunning;
            } // End get

            set
            {
                mMeasurementRunning = value;
            } // End set
        } // End MeasurementRunning.

        /// <summary>
        ///  Sets the caption of the main window
        /// </summary>
        /// <param name="fileName"></param>
        private void SetWindowCaption(string fileName)
        {
            this.CurrentFilePath = fileName;
            this.Text = Properties.Resources.BodeMainCaption + " - " + CurrentFilePath;
            if (CurrentFileReadOnly)
            {
                this.Text += " " + Properties.Resources.TitleReadOnly;
            }
        } // End SetCaption

        /// <summary>
        /// Starts the status timer
        /// </summary>
        private void StartStatusTimer()
        {
            // The timer is stopped and the handler is called once right away, so the status shows
            // at once instead of after the first interval.
            mStatusTimer.Stop();
            OnStatusTimer(null, null);
            mStatusTimer.Start();
        } // End StartStatusTimer.

        /// <summary>
        /// Select a test in the test tab
        /// </summary>
        public void SelectTest(int n)
        {
            try
            {
                // The panel and property grid change only when SelectMeasurement accepts the
                // index. Any exception from the selection is swallowed, leaving the previous view
                // in place.
                if (mBodeApp.SelectMeasurement(n, false))
                {
                    panelContainer.Controls.Clear();
                    panelContainer.Controls.Add(mBodeApp.Document.TestForms[n].Panel);
                    propertyPanel.SelectedObject = mBodeApp.Document.TestForms[n].Test.Settings;
                }
            }
            catch (Exception)
            {

            }
        } // End SelectTest

        /// <summary>
        /// Handler for CH1 overload event
        /// </summary>
        private void OnOverloadCH1(double overloadValue)
        {
            // The overload values are only stored here. They can arrive from the measurement
            // thread, so no controls are touched.
            mCh1Overload = overloadValue;
        } // End OnOverloadCH1

        /// <summary>
        /// Handler for CH2 overload event
        /// </summary>
        private void OnOverloadCH2(double overloadValue)
        {
            mCh2Overload = overloadValue;
        } // End OnOverloadCH2

        /// <summary>
        /// Handler for error which occured in the test. In this event, we refire the measurement
        /// </summary>
        private void OnTestError()
        {
            // Test errors can come from a worker thread and are marshalled to the UI thread.
            // Before the handle exists, the error is dropped.
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new OnTestErrorDelegate(TestErrorHandler));
            }
        } // End OnTestError

        /// <summary>
        /// Handler OnResumeSingleMeasurementEvent event
        /// </summary>
        private void OnResumeSingleMeasurement(WorkState state)
        {
            if(state == WorkState.Stopped)
            {
                // After an error in single mode, testing resumes with a false argument, which
                // keeps the test's collected state instead of resetting it.
                mBodeApp.StartTesting(false); // start measurement, without reseting the test!
            }
        } // End OnResumeSingleMeasurement

        /// <summary>
        /// We perform some extra tasks, if the test is in error
        /// </summary>
        private void TestErrorHandler()
        {
            // The measurement is stopped, followed by a short pause before restarting. The restart
            // keeps the averaging counters (false argument).
            StopMeasurement();
            Thread.Sleep(100);
            StartMeasurement(false);
        } // End TestErrorHandler.

        /// <summary>
        /// Handler called when new measurement results are available
        /// </summary>
        private void OnNewResults(object obj)
        {
            // We must use the gui proxy to access gui controls
            if (this.IsHandleCreated)
            {
                // Results are posted asynchronously to the UI thread. Results arriving before the
                // handle exists are dropped.
                this.BeginInvoke(new OnNewResultsDelegate(OnNewResultsGUI), new object[] { obj });
            }
        } // End OnNewResults.

        /// <summary>
        /// Called with new measurement results (GUI only)
        /// </summary>
        private void OnNewResultsGUI(object obj)
        {
            mBodeApp.CallOnNewResultsFromRunningTest(obj);
        } // End OnNewResultsGUI

        /// <summary>
        /// Disables the single operation
        /// </summary>
        private void DisableSingleMeasurement()
        {
            singleToolStripButton.Enabled = false;
            singleMeasurementToolStripMenuItem.Enabled = false;
        } // End DisableSingleMeasurement

        /// <summary>
        /// Enables the single operation
        /// </summary>
        private void EnableSingleMeasurement()
        {
            // Enabling single measurement still depends on the device being online.
            singleToolStripButton.Enabled = mBodeApp.IsOnline;
            singleMeasurementToolStripMenuItem.Enabled = mBodeApp.IsOnline;
        } // End EnableSingleMeasurement

        /// <summary>
        /// Resets check state of start stop toolbar
        /// </summary>
        private void ResetStartStopToolbar()
        {
            continuousToolStripButton.Checked = false;
            singleToolStripButton.Checked = false;
            stopToolStripButton.Checked = false;
        } // End ResetStartStopToolbar

        /// <summary>
        /// Resets check state of start stop menu
        /// </summary>
        private void ResetStartStopMenu()
        {
            continuousMeasurementToolStripMenuItem.Checked = false;
            singleMeasurementToolStripMenuItem.Checked = false;
            stopMeasurementToolStripMenuItem.Checked = false;
        } // End ResetStartStopMenu
        
        private void StartMeasurement(bool resetAVGAfterStart)
        {
            // A new start only happens when the frame wants a measurement and no test is already
            // running. Otherwise only the button check states are aligned.
            if (this.MeasurementRunning && !mBodeApp.TestRunning)
            {
                // With source 1 in Auto, the source state is prepared again and the device command
                // is rebuilt before starting. This covers the case of coming from impedance user
                // calibration.
                if (mBodeApp.Document.SelectedDevice.DeviceSetup.Source1State == SourceState.Auto)
                {
                    // Prepare source state of full range trace (in case of switching from impedance user calibration)
                    SetDocumentSourceState(1, SourceState.Auto, this.MeasurementRunning);
                    mBodeApp.Document.SelectedTest.ReInitDeviceCommand();
                }

                if (mBodeApp.Document.SelectedTest != null)
                {
                    // Overload values are cleared so the status shows only overloads of this run.
                    mCh1Overload = 0;
                    mCh2Overload = 0;
                    // Hookup to important test signals
                    mBodeApp.Document.SelectedTest.OnNewResultsEvent += new OnNewResultsDelegate(this.OnNewResults);
                    mBodeApp.Document.SelectedTest.OnCH1Overload += new OnOverloadDelegate(this.OnOverloadCH1);
                    mBodeApp.Document.SelectedTest.OnCH2Overload += new OnOverloadDelegate(this.OnOverloadCH2);
                    mBodeApp.Document.SelectedTest.OnTestError += new OnTestErrorDelegate(this.OnTestError);
                    mBodeApp.Document.SelectedTest.OnResumeSingleMeasurementEvent += new OnResumeSingleMeasurementDelegate(OnResumeSingleMeasurement);
                    mBodeApp.Document.SelectedTest.OnTestSettingsChangedEvent += new OnTestSettingsChangedDelegate(OnTestSettingsChanged);
                    // This chain is if/else, so only the first matching type subscribes, while
                    // StopMeasurement removes for every matching type. Removing a handler that was
                    // never added does nothing.
                    if (mBodeApp.Document.SelectedTest is SweepTest)
                    {
                        (mBodeApp.Document.SelectedTest as SweepTest).OnSingleMeasurementFinished += new OnSingleMeasurementFinishedDelegate(OnSingleMeasurementFinished);
                    }
                    else if (mBodeApp.Document.SelectedTest is SweepTestExternalCoupler)
                    {
                        (mBodeApp.Document.SelectedTest as SweepTestExternalCoupler).OnSingleMeasurementFinished += new OnSingleMeasurementFinishedDelegate(OnSingleMeasurementFinished);
                    }
                    else if (mBodeApp.Document.SelectedTest is BaseSweepTest)
                    {
                        (mBodeApp.Document.SelectedTest as BaseSweepTest).OnSingleMeasurementFinished += new OnSingleMeasurementFinishedDelegate(OnSingleMeasurementFinished);
                    }

                    if (mBodeApp.Document.SelectedTest is SweepTest)
                    {
                        (mBodeApp.Document.SelectedTest as SweepTest).OnAverageSettingsChangedEvent += new BaseTest.OnAverageSettingsChangedDelegate(OnAverageSettingsChanged);
                    }
                    if (mBodeApp.Document.SelectedTest is SweepImpAdaptersTest)
                    {
                        (mBodeApp.Document.SelectedTest as SweepImpAdaptersTest).OnAverageSettingsChangedEvent += new BaseTest.OnAverageSettingsChangedDelegate(OnAverageSettingsChanged);
                    }
                    if (mBodeApp.Document.SelectedTest is SweepTestExternalCoupler)
                    {
                        (mBodeApp.Document.SelectedTest as SweepTestExternalCoupler).OnAverageSettingsChangedEvent += new BaseTest.OnAverageSettingsChangedDelegate(OnAverageSettingsChanged);
                    }
                    int testIndex = mBodeApp.Document.SelectedTestIdx;
                    if (mBodeApp.Document.TestForms[testIndex].Test.AveragingSupported)
                    {
                        // A restart caused by an error passes false, so the averaging counters
                        // continue instead of dropping back to zero.
                        if (resetAVGAfterStart) // Avoid reseting the averaging values, if already startet from internal measurement start
                        {
                            // Reset Averaging status
                            ResetAVG(false);
                            int avgDepth = mBodeApp.Document.TestForms[testIndex].Test.AVGSettingsDepth;
                            string aValue = avgDepth.ToString();
                            // A depth of 100 or more is shown as infinite, for example depth 16
                            // gives " 00/16" and depth 100 gives " 00/∞".
                            if (avgDepth >= 100)
                            {
                                aValue = BodeLibrary.UnicodeCharacters.Infinity;
                            }
                            mAvgTr1Counter = " 00/" + aValue;
                            mAvgTr2Counter = " 00/" + aValue;
                            mAvgTr1CounterAfterReset = mAvgTr1Counter;
                            mAvgTr2CounterAfterReset = mAvgTr2Counter;
                        }
                        avgResetPerformed = false;
                    }
                    else
                    {
                        // Tests without averaging show placeholder counters.
                        mAvgTr1Counter = " --/--";
                        mAvgTr2Counter = " --/--";
                        mAvgTr1CounterAfterReset = " --/--";
                        mAvgTr2CounterAfterReset = " --/--";
                    } // End if
                    setAVGButtonState();
                } // End if

                // Start the arbiter
                mBodeApp.StartTesting(true);

                StartStatusTimer();

                // Reset the check state
                ResetStartStopToolbar();
                ResetStartStopMenu();

                // A single-frequency test cannot stay in single mode. The flag is cleared and the
                // controls show continuous mode.
                if (mBodeApp.Document.SelectedTest.SingleMeasurement && mBodeApp.Document.SelectedTest is SingleFreqTest)
                {
                    mBodeApp.Document.SelectedTest.SingleMeasurement = false;
                    singleToolStripButton.Checked = false;
                    singleMeasurementToolStripMenuItem.Checked = false;
                    continuousToolStripButton.Checked = true;
                    continuousMeasurementToolStripMenuItem.Checked = true;
                }
                else if (mBodeApp.Document.SelectedTest.SingleMeasurement)
                {
                    singleToolStripButton.Checked = true;
                    singleMeasurementToolStripMenuItem.Checked = true;
                }
                else
                {
                    continuousToolStripButton.Checked = true;
                    continuousMeasurementToolStripMenuItem.Checked = true;
                } // End if
            }
            else
            {
                if (mBodeApp.Document.SelectedTest.SingleMeasurement && mBodeApp.Document.SelectedTest is SingleFreqTest)
                {
                    mBodeApp.Document.SelectedTest.SingleMeasurement = false;
                    if (mBodeApp.Document.SelectedTest.Running)
                    {
                        singleToolStripButton.Checked = false;
                        singleMeasurementToolStripMenuItem.Checked = false;
                        continuousToolStripButton.Checked = true;
                        continuousMeasurementToolStripMenuItem.Checked = true;
                    }
                } // end if
                else
                {
                    if (mBodeApp.Document.SelectedTest.SingleMeasurement)
                    {
                        singleToolStripButton.Checked = true;
                        singleMeasurementToolStripMenuItem.Checked = true;
                    }
                    else
                    {
                        // The menu item copies the toolbar button's state, so both end up
                        // unchecked.
                        continuousToolStripButton.Checked = false;
                        continuousMeasurementToolStripMenuItem.Checked = continuousToolStripButton.Checked;
                    }
                } // end else
            } // End if
        }

        /// <summary>
        /// Stops the measurement with the UI changes
        /// </summary>
        private void StopMeasurement()
        {
            try
            {
                // Update GUI etc anyway
                ResetStartStopToolbar();
                ResetStartStopMenu();
                // The Stop controls are checked before the test is stopped, so the UI shows Stop
                // even if stopping throws.
                stopMeasurementToolStripMenuItem.Checked = true;
                stopToolStripButton.Checked = true;

                // Is there really a running measurement
                if(mBodeApp.TestRunning)
                {
                    mStatusTimer.Stop();
                    // For very long measurements (longer than the timeout value) we want to abort
                    mBodeApp.StopTesting(true);
                    statusStripMain.Invalidate();
                } // End if
                // Remove event sinks if we have such item
                if (mBodeApp.Document.SelectedTest != null)
                {
                    mBodeApp.Document.SelectedTest.OnNewResultsEvent -= new OnNewResultsDelegate(this.OnNewResults);
                    mBodeApp.Document.SelectedTest.OnCH1Overload -= new OnOverloadDelegate(this.OnOverloadCH1);
                    mBodeApp.Document.SelectedTest.OnCH2Overload -= new OnOverloadDelegate(this.OnOverloadCH2);
                    mBodeApp.Document.SelectedTest.OnTestError -= new OnTestErrorDelegate(this.OnTestError);
                    mBodeApp.Document.SelectedTest.OnResumeSingleMeasurementEvent -= new OnResumeSingleMeasurementDelegate(this.OnResumeSingleMeasurement);
                    mBodeApp.Document.SelectedTest.OnTestSettingsChangedEvent -= new OnTestSettingsChangedDelegate(this.OnTestSettingsChanged);

                    if (mBodeApp.Document.SelectedTest is SweepTest)
                    {
                        (mBodeApp.Document.SelectedTest as SweepTest).OnSingleMeasurementFinished -= new OnSingleMeasurementFinishedDelegate(OnSingleMeasurementFinished);
                    }
                    if (mBodeApp.Document.SelectedTest is SweepTestExternalCoupler)
                    {
                        (mBodeApp.Document.SelectedTest as SweepTestExternalCoupler).OnSingleMeasurementFinished -= new OnSingleMeasurementFinishedDelegate(OnSingleMeasurementFinished);
                    }
                    if (mBodeApp.Document.SelectedTest is BaseSweepTest)
                    {
                        (mBodeApp.Document.SelectedTest as BaseSweepTest).OnSingleMeasurementFinished -= new OnSingleMeasurementFinishedDelegate(OnSingleMeasurementFinished);
                    }

                    if (mBodeApp.Document.SelectedTest is SweepTest)
                    {
                        (mBodeApp.Document.SelectedTest as SweepTest).OnAverageSettingsChangedEvent -= new BaseTest.OnAverageSettingsChangedDelegate(OnAverageSettingsChanged);
                    }
                    if (mBodeApp.Document.SelectedTest is SweepTestExternalCoupler)
                    {
                        (mBodeApp.Document.SelectedTest as SweepTestExternalCoupler).OnAverageSettingsChangedEvent -= new BaseTest.OnAverageSettingsChangedDelegate(OnAverageSettingsChanged);
                    }
                    if (mBodeApp.Document.SelectedTest is SweepImpAdaptersTest)
                    {
                        (mBodeApp.Document.SelectedTest as SweepImpAdaptersTest).OnAverageSettingsChangedEvent -= new BaseTest.OnAverageSettingsChangedDelegate(OnAverageSettingsChanged);
                    }
                }// End if
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("MainFram.StopMeasurement: Exception occurred: " + ex.Message);
            }
            finally
            {
                if (mBodeApp.Document.SelectedDevice.DeviceSetup.Source1State == SourceState.Auto || mBodeApp.Document.SelectedDevice.DeviceSetup.Source1State == SourceState.On)
                {
                    // Restore source state of full range trace (in case of switching from impedance user calibration)
                    // Check Bode100.DeviceID >= 0 => is Bode hardware (=> DeviceID != -1) and device is online (=> DeviceID can't be -2)
                    if (mBodeApp.Document.SelectedDevice.DeviceID >= 0)
                    {
                        SetDocumentSourceState(1, mBodeApp.Document.SelectedDevice.DeviceSetup.Source1State, false);
                        mBodeApp.Document.SelectedDevice.DeviceSetup.UpdateSourcesState();
                    }
                } // End if

                statusStripMain.Invalidate();
            } // End try..finally
        } // End StopMeasurement

        /// <summary>
        /// determines if a user calibration in impedance mode is active or not
        /// </summary>
        private bool IsImpedanceCalActive()
        {
            bool userCalActive = false;
            bool probeCalActive = false;
            if (mBodeApp.Document.CurrentUserCalData != null)
            {
                // Impedance calibration counts as active only when data is available and its use
                // is switched on. User calibration is checked first, then probe calibration.
                userCalActive = mBodeApp.Document.CurrentUserCalData.ImpedanceCalibrationAvailable && mBodeApp.Document.CurrentUserCalData.UseImpedanceCalibration;
            } // End if
            if (mBodeApp.Document.CurrentProbeCalData != null)
            {
                probeCalActive = mBodeApp.Document.CurrentProbeCalData.ImpedanceCalibrationAvailable && mBodeApp.Document.CurrentProbeCalData.UseImpedanceCalibration;
            } // End if

            if (!userCalActive)
            {
                return probeCalActive;
            } // End if
            return true;
        } // End IsImpedanceCalActive


        /// <summary>
        /// Sets the start stop toolbar to STOP
        /// </summary>
        private void SetStopToolStripButton()
        {
            ResetStartStopToolbar();
            ResetStartStopMenu();
            continuousMeasurementToolStripMenuItem.Checked = false;
            continuousToolStripButton.Checked = false;
            singleMeasurementToolStripMenuItem.Checked = false;
            singleToolStripButton.Checked = false;
            stopMeasurementToolStripMenuItem.Checked = true;
            stopToolStripButton.Checked = true;
        } // End SetStopToolstripButton

        /// <summary>
        /// Shows the error dialog + the calibration dialog
        /// </summary>
        private void SelectAndShowCalibrationDialog()
        {
            // Any button other than user or probe calibration cancels, and the start buttons are
            // unchecked.
            formCalError.ButtonPressed bp = formCalError.ShowBox(formCalError.ErrorType.Calibration, formCalError.DialogIcon.Warning, Properties.Resources.MsgBoxNoCalDataAvailable);
            switch (bp)
            {
                case formCalError.ButtonPressed.UserCal:
                    toolStripSplitButtonCalibration.PerformClick();
                    break;
                case formCalError.ButtonPressed.ProbeCal:
                    toolStripSplitButtonCorrection.PerformClick();
                    break;
                default:
                    // Reset the check state
                    continuousToolStripButton.Checked = false;
                    singleToolStripButton.Checked = false;
                    break;
            }
        } // End SelectAndShowCalibrationDialog

        /// <summary>
        /// Continuous Start Event (from toolstripbutton or main menu)
        /// </summary>
        private void OnContinousMeasurement(object sender, System.EventArgs e)
        {
            // If calibration is required first, the wanted mode is remembered so that continuous
            // measuring can start once calibration is done.
            bool bLaunchedFirstTimeBodePLUS = mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].MeasuringAllowed();
            if (!bLaunchedFirstTimeBodePLUS)
            {
                mStartMeasurementAfterCalibration = SweepMeasurementBehaviourAfterCal.Continuous;
                SetStopToolStripButton();
                SelectAndShowCalibrationDialog();
                return;
            } // End if  

            mBodeApp.Document.SelectedTest.SingleMeasurement = false;
            MeasurementRunning = true;
            StartMeasurement(true);

            // The checks are set again after the start, because StartMeasurement may leave the
            // button unchecked when a test was already running.
            continuousToolStripButton.Checked = true;
            continuousMeasurementToolStripMenuItem.Checked = true;
            singleToolStripButton.Checked = false;
            singleMeasurementToolStripMenuItem.Checked = false;
        }
        
        /// <summary>
        /// Performs the changes made in the controls
        /// </summary>
        private void PerformFieldChanges()
        {            
            // One call is skipped after mPerformChanges has been cleared. The flag is then set
            // again, so later calls push the panel's changes.
            if (mPerformChanges)
            {
                this.propertyPanel.PerformChanges();
            } // End if
            mPerformChanges = true;
            
        } // End PerformChanges.
    } // End MainFrame
} // End namespace Velteto.BodeAnalyzer.UI
