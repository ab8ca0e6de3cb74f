/*
 * Drives the main window's measurement modes, start/stop controls, setup dialog, shutdown sequence
 * and calibration status bar. Most mode handlers follow one pattern: apply pending edits with
 * PerformFieldChanges, clear the mode check marks, check their own menu item and button, then call
 * ChangeTest. ChangeTest stops the running test, selects the new one and restarts it only when the
 * selected test form allows measuring. The single and stop handlers set MeasurementRunning and the
 * selected test's SingleMeasurement flag, which OnSingleMeasurementFinished reads to stop after
 * one pass. UpdateCalibrationStatus fills shared text, tooltip and color fields that the two
 * calibration label paint handlers later read to draw their background and text.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.IO;
using System.Timers;

using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;


using Prop = Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.SweepImpAdapters;
using Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler;

using Rectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;
using System.Runtime;

namespace Velteto.BodeAnalyzer.UI
{
    /// <summary>
    /// Zusammenfassung für MainFrame.
    /// </summary>
    public partial class MainFrame : System.Windows.Forms.Form
    {
        #region ToolStripEvents
        /// <summary>
        /// Set Measurement Mode to single. Execute single measurement
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSingleMeasurement(object sender, System.EventArgs e)
        {
            //debuging hook for FilterPath measurments
            if (DebugSwitches.DebugIntFilterSuppression)
            {
                // Only one debug hook is armed per start, because of the else: the ADC-values flag
                // is raised only when the filter-suppression switch is off.
                DebugSwitches.DebuggingIntFilterSuppression = true;
            }
            else if (DebugSwitches.DebugADCValues)
            {
                DebugSwitches.DebuggingADCValues = true;
            }

            // Runs before the MeasuringAllowed check, so whatever PerformFieldChanges updates is
            // already in place when the test form is asked.
            PerformFieldChanges();
            bool measuringAllowed =
                (mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx]).MeasuringAllowed();
            
            // When the test form refuses to measure, nothing starts here. The request is
            // remembered as a single run in mStartMeasurementAfterCalibration, and the calibration
            // dialog is selected and shown instead.
            if (!measuringAllowed)
            {
                // this next line of code is absolutely critical:
                // we need to save the state of the measurement attribute which governs the measurement to start
                // after the invocation of the calibration sequence
                mStartMeasurementAfterCalibration = SweepMeasurementBehaviourAfterCal.Single;
                SetStopToolStripButton();
                // trigger calibration sequence if there is one and a calibration is due ...
                SelectAndShowCalibrationDialog();

                // Returning here leaves SingleMeasurement and MeasurementRunning unchanged;
                // starting the run is left to whatever reads mStartMeasurementAfterCalibration
                // after calibration.
                return;
            }
           
            // MEASUREMENT IS BEING STARTED FROM HERE .... 
            mBodeApp.Document.SelectedTest.SingleMeasurement = true;
            // SingleMeasurement is set before the start so that OnSingleMeasurementFinished stops
            // the run after one pass. StartMeasurement gets false here, the same argument every
            // caller in this file passes.
            MeasurementRunning = true;
            StartMeasurement(false);
            // The start/stop toolbar and menu are reset before the single entries are checked, so
            // the resets cannot clear the new checks.
            ResetStartStopToolbar();
            ResetStartStopMenu();
            singleMeasurementToolStripMenuItem.Checked = true;
            singleToolStripButton.Checked = true;
        }

        private void HandleSourceManagement()
        {
            // Only invalidates the source status item so it repaints. ChangeTest calls this last,
            // after a test switch.
            toolStripSourceStatus.Invalidate();
        }
        /// <summary>
        /// Mode is set to stop after a single measurement
        /// </summary>
        private void OnSingleMeasurementFinished()
        {
            // Does nothing unless the run was started as a single measurement. A finish
            // notification during a continuous run therefore leaves it running.
            if (mBodeApp.Document.SelectedTest.SingleMeasurement == true)
            {
                // chart refesh seems necessary if disconnected due to an error ...
                mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].RefreshChart();
                // The stop comes before the flag is cleared. After this, further finish
                // notifications do nothing until OnSingleMeasurement sets the flag again.
                StopMeasurement();
                MeasurementRunning = false;
                // reset measurement mode that no further single measurements can be run w/o reset
                mBodeApp.Document.SelectedTest.SingleMeasurement = false;
            }
        }

        #region Specialized Event Handling for Measurement toggle  buttons

        /// <summary>
        /// Stop measurement, set measurement mode to stop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnStopMeasurement(object sender, System.EventArgs e)
        {
            // The toolbar/menu handler applies pending edits and then delegates to the
            // parameterless overload, which can be called without event arguments.
            PerformFieldChanges();
            OnStopMeasurement();
        }
        #endregion

        /// <summary>
        /// Stop measurement, set measurement mode to stop
        /// </summary>
        private void OnStopMeasurement()
        {
            // Stops the device measurement and clears MeasurementRunning. Toolbar and menu check
            // marks are not touched here.
            StopMeasurement();
            MeasurementRunning = false;
        }

        /// <summary>
        /// called after something changed in the test settings
        /// </summary>
        private void OnTestSettingsChanged()
        {
            // Only the impedance-adapter and external-coupler sweeps can be stopped by a settings
            // change. Every other test keeps running whatever the calibration flags are.
            bool stopMeasurement = false;

            // These sweeps stop only when neither the current user calibration nor the probe
            // calibration uses impedance calibration. Example: user impedance off and probe
            // impedance on makes the inner condition false, so the measurement continues; with
            // both off it stops.
            if (mBodeApp.Document.SelectedTest is SweepImpAdaptersTest || mBodeApp.Document.SelectedTest is SweepTestExternalCoupler)
            {
                if (!mBodeApp.Document.CurrentUserCalData.UseImpedanceCalibration &&
                    !mBodeApp.Document.CurrentProbeCalData.UseImpedanceCalibration)
                {
                    stopMeasurement = true;
                }
            }

            if ( stopMeasurement )
            {
                StopMeasurement();
                MeasurementRunning = false;
            }
        }

        /// <summary>
        /// This is the central point where is decided whether the selection of a new test 
        /// is allowed or not and, if allowed, which test is actually started
        /// </summary>
        /// <param name="measType"></param>
        private void ChangeTest(MeasurementType measType)
        {
            // The outgoing form's updater must be stopped before SelectTest changes
            // SelectedTestIdx. After that, the same indexing expression refers to the new test's
            // form, whose updater is then started.
            mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].StopUpdater();

            StopMeasurement();
            SelectTest((int)measType);

            mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].StartUpdater();
            // The new test restarts automatically only when its form allows measuring. Otherwise
            // it stays stopped and, unlike OnSingleMeasurement, no calibration dialog is opened.
            bool measuringAllowed =
                (mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx]).MeasuringAllowed();
            // The averaging toolbar and calibration status bar are refreshed for the newly
            // selected test before any measurement starts.
            setToolStripAVGState();
            UpdateCalibrationStatus();

            if (measuringAllowed)
            {
                StartMeasurement(false);
            }
            // trigger focus event in order to query codes of filters regularly
            this.Focus();

            // The comment toolbar, font toolbar and source status are brought in line with the new
            // selection.
            CheckComment();
            UpdateFontToolbar();
            HandleSourceManagement();
        }
        #endregion
        #region Comment

        private void CheckComment()
        {
            // The comment button mirrors the selected test's comment Enabled flag. Every other
            // item on the comment toolbar is shown only while comments are enabled.
            commentToolStripButton.Checked = ((mBodeApp.Document.SelectedTest.Comments as BaseTest.TestComments).Enabled);

            foreach (ToolStripItem item in toolStripCommentFunction.Items)
            {
                if (item != commentToolStripButton)
                    item.Visible = ((mBodeApp.Document.SelectedTest.Comments as BaseTest.TestComments).Enabled);
            }
        }
        #endregion
        private void ResetMeasurementToolbar()
        {
            // Every item on the mode toolbar must be a ToolStripButton, because the foreach casts
            // each one.
            foreach (ToolStripButton item in toolStripMeasurementModes.Items)
            {
                item.Checked = false;
            }
            // The single-measurement button ends up disabled. The sweep handlers re-enable it
            // through EnableSingleMeasurement after calling this reset.
            singleToolStripButton.Enabled = false;
        }

        /// <summary>
        /// Resets the measurement menu
        /// </summary>
        private void ResetMeasurementMenu()
        {
            // Unchecks only the mode entries of the measurement menu. Non-menu items such as
            // separators fail the type test, and the continuous, single and stop entries keep
            // their check state.
            foreach (ToolStripItem item in measurementToolStripMenuItem.DropDownItems)
            {
                if (item is ToolStripMenuItem &&
                    item != continuousMeasurementToolStripMenuItem &&
                    item != singleMeasurementToolStripMenuItem &&
                    item != stopMeasurementToolStripMenuItem)
                {
                    (item as ToolStripMenuItem).Checked = false;
                }
            }
            // The single-measurement menu entry is disabled the same way and is re-enabled only by
            // the sweep handlers.
            singleMeasurementToolStripMenuItem.Enabled = false;
        }

        private void SelectAndSetupTest(int testIdx)
        {
            // Maps a stored test index to its mode handler and calls it with null sender and args,
            // as if the user had clicked. Any index not listed, including LFVoltmeter and
            // Transient, falls back to gain/phase. Each handler switches only while its menu item
            // is unchecked, so re-selecting the active test just reruns the field changes and
            // trace, plus calibration invalidation where the handler has it.
            switch (testIdx)
            {
                case (int)MeasurementType.SingleFrequency: OnGainPhase(null, null); break;
                case (int)MeasurementType.Impedance: OnImpedanceReflection(null, null); break;
                case (int)MeasurementType.Sweep: OnSweep(null, null); break;
                case (int)MeasurementType.SweepExternalCoupler: OnSweepExternalCoupler(null, null); break;
                case (int)MeasurementType.SweepImpAdapters: OnSweepImpedanceAdapters(null, null); break;
                case (int)MeasurementType.LFSpectrum: OnSpectrum(null, null); break;
                case (int)MeasurementType.Harmonics: OnHarmonic(null, null); break;
                default: OnGainPhase(null, null); break;
            }

        }

        private void TraceOutputMeasurementChanged(string mode)
        {
            // Writes the mode name passed by each handler to the trace listeners.
            Trace.WriteLine(string.Format("Measurement Mode changed to: {0}", mode));
        }
        #region "Event Handling"
        private void OnGainPhase(object sender, System.EventArgs e)
        {
            PerformFieldChanges();
            // The switch runs only when this mode isn't already checked, so clicking the active
            // mode doesn't restart the test. InvalidateCalibration and the trace still run either
            // way.
            if (!gainPhaseToolStripMenuItem.Checked)
            {
                // Menu and toolbar checks are set before ChangeTest, so the UI already shows the
                // new mode while the test is being switched under the wait cursor.
                Cursor = Cursors.WaitCursor;
                ResetMeasurementMenu();
                gainPhaseToolStripMenuItem.Checked = true;
                ResetMeasurementToolbar();
                gainToolStripButton.Checked = true;
                // Single-measurement controls are disabled before ChangeTest runs; only the three
                // sweep modes enable them.
                DisableSingleMeasurement(); //BADE-2409 moved call to ensure continuous measurement is stopped
                ChangeTest(MeasurementType.SingleFrequency);
                Cursor = Cursors.Default;
            }
            // Runs even when the mode was already selected.
            InvalidateCalibration();
            TraceOutputMeasurementChanged("Gain/Phase");
        }

        /// <summary>
        /// e.g. Zreflection Test
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImpedanceReflection(object sender, System.EventArgs e)
        {
            PerformFieldChanges();
            // Same sequence as OnGainPhase, selecting MeasurementType.Impedance with its own menu
            // item and button.
            if (!impedanceReflectionToolStripMenuItem.Checked)
            {
                Cursor = Cursors.WaitCursor;
                ResetMeasurementMenu();
                impedanceReflectionToolStripMenuItem.Checked = true;
                ResetMeasurementToolbar();
                impedanceToolStripButton.Checked = true;
                DisableSingleMeasurement(); //BADE-2409 moved call to ensure continuous measurement is stopped
                ChangeTest(MeasurementType.Impedance);
                Cursor = Cursors.Default;
            }
            InvalidateCalibration();
            TraceOutputMeasurementChanged("Impedance/Reflection");
        }

        private void OnSweep(object sender, System.EventArgs e)
        {
            PerformFieldChanges();
            if (!frequencySweepToolStripMenuItem.Checked)
            {
                Cursor = Cursors.WaitCursor;
                ResetMeasurementMenu();
                frequencySweepToolStripMenuItem.Checked = true;
                ResetMeasurementToolbar();
                sweepToolStripButton.Checked = true;
                // Sweeps are the modes that re-enable the single-measurement controls. This
                // happens after ResetMeasurementToolbar and ResetMeasurementMenu have disabled
                // them, and before ChangeTest.
                EnableSingleMeasurement();
                ChangeTest(MeasurementType.Sweep);
                Cursor = Cursors.Default;
            }
            InvalidateCalibration();
            TraceOutputMeasurementChanged("Frequency Sweep");
        }

        private void OnSweepExternalCoupler(object sender, System.EventArgs e)
        {
            PerformFieldChanges();
            if (!frequencySweepExternalCouplerToolStripMenuItem.Checked)
            {
                Cursor = Cursors.WaitCursor;
                ResetMeasurementMenu();
                frequencySweepExternalCouplerToolStripMenuItem.Checked = true;
                ResetMeasurementToolbar();
                sweepExternalCouplerToolStripButton.Checked = true;
                EnableSingleMeasurement();
                // OnTestSettingsChanged stops this test whenever neither user nor probe impedance
                // calibration is in use.
                ChangeTest(MeasurementType.SweepExternalCoupler);
                Cursor = Cursors.Default;
            }
            InvalidateCalibration();
            TraceOutputMeasurementChanged("Frequency Sweep (External Coupler)");
        }

        private void OnSweepImpedanceAdapters(object sender, System.EventArgs e)
        {
            PerformFieldChanges();
            if (!frequencySweepImpedanceAdaptersToolStripMenuItem.Checked)
            {
                Cursor = Cursors.WaitCursor;
                ResetMeasurementMenu();
                frequencySweepImpedanceAdaptersToolStripMenuItem.Checked = true;
                ResetMeasurementToolbar();
                sweepImpedanceAdapterToolStripButton.Checked = true;
                EnableSingleMeasurement();
                // Same sweep sequence for the impedance-adapter variant, which
                // OnTestSettingsChanged also watches.
                ChangeTest(MeasurementType.SweepImpAdapters);
                Cursor = Cursors.Default;
            }
            InvalidateCalibration();
            TraceOutputMeasurementChanged("Frequency Sweep (Impedance Adapter)");
        }
        private void OnSpectrum(object sender, System.EventArgs e)
        {
            PerformFieldChanges();
            // Spectrum and harmonics follow the same sequence as gain/phase but skip
            // InvalidateCalibration.
            if (!spectrumToolStripMenuItem.Checked)
            {
                Cursor = Cursors.WaitCursor;
                ResetMeasurementMenu();
                spectrumToolStripMenuItem.Checked = true;
                ResetMeasurementToolbar();
                spectrumtoolStripButton.Checked = true;
                DisableSingleMeasurement();//BADE-2409 moved call to ensure continuous measurement is stopped
                // Selects MeasurementType.LFSpectrum, the same type OnLFSpectrum selects. Only the
                // checked menu item and toolbar button differ between the two handlers.
                ChangeTest(MeasurementType.LFSpectrum);
                Cursor = Cursors.Default;
            }
            TraceOutputMeasurementChanged("Spectrum .. HAHA!");
        }

        private void OnHarmonic(object sender, System.EventArgs e)
        {
            PerformFieldChanges();
            if (!harmonicsToolStripMenuItem.Checked)
            {
                Cursor = Cursors.WaitCursor;
                ResetMeasurementMenu();
                harmonicsToolStripMenuItem.Checked = true;
                ResetMeasurementToolbar();
                harmonicToolStripButton.Checked = true;
                DisableSingleMeasurement();//BADE-2409 moved call to ensure continuous measurement is stopped
                // Harmonics use continuous measurement only, like the other non-sweep modes.
                ChangeTest(MeasurementType.Harmonics);
                Cursor = Cursors.Default;
            }
            TraceOutputMeasurementChanged("Harmonic ... Why?");
        }
        

        private void OnVoltmeter(object sender, System.EventArgs e)
        {
            // The voltmeter, transient recorder and LF spectrum handlers skip PerformFieldChanges
            // and InvalidateCalibration. They only reset the UI, switch the test and trace.
            if (!lFVoltmeterToolStripMenuItem.Checked)
            {
                Cursor = Cursors.WaitCursor;
                ResetMeasurementMenu();
                lFVoltmeterToolStripMenuItem.Checked = true;
                ResetMeasurementToolbar();
                lfvoltmeterToolStripButton.Checked = true;
                DisableSingleMeasurement();
                // LFVoltmeter is not among SelectAndSetupTest's cases, so restoring this index
                // there selects gain/phase.
                ChangeTest(MeasurementType.LFVoltmeter);
                Cursor = Cursors.Default;
            }
            TraceOutputMeasurementChanged("Voltmeter ... ;)");
        }

        private void OnTransientRecorder(object sender, System.EventArgs e)
        {
            if (!transientRecorderToolStripMenuItem.Checked)
            {
                Cursor = Cursors.WaitCursor;
                ResetMeasurementMenu();
                transientRecorderToolStripMenuItem.Checked = true;
                ResetMeasurementToolbar();
                transientToolStripButton.Checked = true;
                DisableSingleMeasurement();
                ChangeTest(MeasurementType.Transient);
                Cursor = Cursors.Default;
            }
            TraceOutputMeasurementChanged("TransientRecorder ...");
        }

        private void OnLFSpectrum(object sender, System.EventArgs e)
        {
            if (!lFSpectrumAnalyzerToolStripMenuItem.Checked)
            {
                Cursor = Cursors.WaitCursor;
                ResetMeasurementMenu();
                lFSpectrumAnalyzerToolStripMenuItem.Checked = true;
                ResetMeasurementToolbar();
                lfspectrumanalyzerToolStripButton.Checked = true;
                DisableSingleMeasurement();
                // Each handler tests only its own menu item. If the spectrum entry is checked,
                // this handler still runs ChangeTest for the same test type.
                ChangeTest(MeasurementType.LFSpectrum);
                Cursor = Cursors.Default;
            }
            TraceOutputMeasurementChanged("LFSpectrum ...");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="nPage">
        /// Pageindex to select in the Tabcontrol of the Configuration Adapter. 
        /// Must be defined in ADT_MainFrame.ts of ResourceEditor
        /// </param>
        private void OnSetup(int nPage)
        {
            PerformFieldChanges(); // ensure that changes of general setup parameters or value column widths are handled correctly

            // Ensure measurement runs with the selected configuration ...
            LevelSetup levelSetup = new LevelSetup();
            // retreive settings first ....

            formConfig cfg;

            // The dialog receives a new MeasurementDeviceSettings built with the selected test's
            // gain/impedance capability flags, not the test's own object. CopyValues loads the
            // current values into it.
            MeasurementDeviceSettings deviceSettings = new Velteto.BodeAnalyzer.MeasurementDeviceSettings(this.BodeApplication.Document.SelectedTest.DeviceSettingsManager.DeviceSettings.hasGainSettings, this.BodeApplication.Document.SelectedTest.DeviceSettingsManager.DeviceSettings.hasImpedanceSettings, mBodeApp.Document.SelectedTest as BaseTest);
            deviceSettings.CopyValues(this.BodeApplication.Document.SelectedTest.DeviceSettingsManager.DeviceSettings);

            cfg = new formConfig(mHelpFilePath, mBodeApp.Document, deviceSettings);
            
            // The tab given by nPage is selected before the test is set and before the dialog is
            // shown modally with this window as owner.
            cfg.SelectTab(nPage);
            cfg.SetTest();

            DialogResult result = cfg.ShowDialog(this);
            // Any result other than Cancel, not only OK, passes the edited settings to
            // SetSettings.
            if (result != DialogResult.Cancel)
            {
                mBodeApp.Document.SelectedTest.DeviceSettingsManager.SetSettings(deviceSettings);
            }

            // The frame repaints after either outcome.
            Refresh();
        }

        private void SetDocumentSourceState(int sourceNumber, SourceState sourceState, bool measurementRunning)
        {
            // Auto makes the source follow measurementRunning, while On and Off force it. Any
            // other state value keeps the default true.
            bool state = true;

            if (sourceState == SourceState.Auto)
            {
                state = measurementRunning;
            }
            else if (sourceState == SourceState.On)
            {
                state = true;
            }
            else if (sourceState == SourceState.Off)
            {
                state = false;
            }


            // Example: source 2 in Auto with measurementRunning false sets Source2On to false.
            // Source numbers other than 1 and 2 change nothing.
            if (sourceNumber == 1)
            {
                mBodeApp.Document.SelectedDevice.DeviceSetup.Source1On = state;
            }
            else if (sourceNumber == 2)
            {
                mBodeApp.Document.SelectedDevice.DeviceSetup.Source2On = state;
            }
        }

        /// <summary>
        /// Closing first stops the device, syncs settings and saves toolbar layout, then asks about
        /// an unsaved configuration. Cancel or a failed save aborts the close through e.Cancel
        /// before any settings are written. Only after that are window size, chart options and the
        /// last session configuration saved and the temp working folder optionally removed.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // stop device measurement
            StopMeasurement();

            // Check settings and options
            SyncCommonSettingsToOptions();

            // Toolbar visibility and positions are stored before the unsaved-changes prompt, so
            // this happens even if the close is later cancelled.
            mToolStripController.saveToolBarVisibilityPositions();

            // --- will the last configuration file be saved or can it be restored because it is unchanged  ?
            bool fileHasChanged = false;
            string filename = currentFilePath;
            // With no saved file, the comparison baseline is the default configuration file when
            // StartUpDefault is set, otherwise the last session file. The name becomes the default
            // file name resource.
            if (currentFilePath == null) // never saved a config file 
            {
                if (Velteto.BodeAnalyzer.Properties.Options.Default.StartUpDefault == true)
                    fileHasChanged = mBodeApp.FileChanged(mBodeApp.DefaultConfigurationFilePath);
                else
                    fileHasChanged = mBodeApp.FileChanged(mBodeApp.LastSessionConfigurationFilePath);
                filename = Prop.Resources.DefaultFileName;
            }
            else
            {
                fileHasChanged = mBodeApp.FileChanged(CurrentFilePath);
            }

            DialogResult result;
            // An unchanged configuration skips the prompt entirely.
            if (fileHasChanged)
            {
                // path name is not supposed to appear at this place
                //      since configuration may have been changed w/o storing it
                if (currentFilePath == null) // never saved a config file 
                    result = MessageBox.Show(String.Format(Prop.Resources.MsgBoxSaveFileWarningText), Prop.Resources.BodeMainCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                else
                    result = MessageBox.Show(String.Format(Prop.Resources.MsgBoxLeaveWarningText, filename), Prop.Resources.BodeMainCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                // Cancel keeps the window open and restarts the measurement stopped at the top of
                // this handler, but only if the test form allows measuring.
                if (result == DialogResult.Cancel)
                {
                    bool measurementAllowed =
                        (mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx]).MeasuringAllowed();

                    if (measurementAllowed)
                    {
                        StartMeasurement(false);
                    }

                    e.Cancel = true;
                    return;
                }
                else if (result == DialogResult.Yes)
                {
                    // Yes saves through the normal save handler. The close goes on only when a
                    // file path now exists and FileChanged reports it unchanged. No falls through
                    // and closes without saving.
                    MeasurementRunning = false;
                    OnClickFileSave(null, null);
                    // A cancelled or failed save keeps the window open.
                    if (CurrentFilePath == null || mBodeApp.FileChanged(CurrentFilePath))
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            else
            {
                // Nothing to save: only the running flag is cleared.
                MeasurementRunning = false;
            }

            if (Velteto.BodeAnalyzer.Properties.Settings.Default.ChangeTimerResolution)
            {
                // UnsetMin is paired with the ChangeTimerResolution setting and runs only when
                // that setting is on.
                SpeedingUpSleep.UnsetMin();
            }

            // --- changed window position will only be stored if window is NOT minimized... ;-) ---
            if (WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;

            // --- WRITING SETTINGS FROM COMMAND LINE TO Framework SETTINGS
            Prop.Settings.Default.MainWindowSize = this.Size;

            // Prop is an alias of Velteto.BodeAnalyzer.Properties, so both sides of these
            // assignments name the same settings objects.
            Prop.Settings.Default.ChangeTimerResolution = Velteto.BodeAnalyzer.Properties.Settings.Default.ChangeTimerResolution;
            Prop.Settings.Default.ChartGridLineColor = Velteto.BodeAnalyzer.Properties.Settings.Default.ChartGridLineColor;
            Prop.Settings.Default.Testing = Velteto.BodeAnalyzer.Properties.Settings.Default.Testing;
            Prop.Options.Default.ChartClipboardFontScalingFactor = Velteto.BodeAnalyzer.Properties.Options.Default.ChartClipboardFontScalingFactor;

            // Render engine and enhanced chart options come from the selected test's form. The
            // casts require SelectedTest to be a BaseTest whose Form is a BaseTestForm.
            BaseTestForm testForm = (BaseTestForm)((BaseTest)this.BodeApplication.Document.SelectedTest).Form;

            Prop.Settings.Default.ChartRenderEngine = testForm.RenderingEngine.ToString();
            Prop.Settings.Default.EnhancedChartOptions = testForm.EnhancedChartOptions;

            // Both settings stores are saved before the last-session configuration is serialized.
            Prop.Settings.Default.Save();
            Prop.Options.Default.Save();

            mBodeApp.SerializeLastSessionConfiguration();

            // The folder is the system temp path with Bode appended, deleted recursively. IO and
            // access errors are only traced, so closing continues.
            if (Prop.Settings.Default.CleanUpWorkingDir)
            {
                try
                {
                    System.IO.Directory.Delete(System.IO.Path.GetTempPath() + @"Bode", true);
                }
                catch (IOException ex)
                {
                    Trace.WriteLine(String.Format("MainFrame.OnFormClosing: working folder not deleted: {0}", ex.Message));
                }
                catch (UnauthorizedAccessException ex)
                {
                    Trace.WriteLine(String.Format("MainFrame.OnFormClosing: working folder not deleted: {0}", ex.Message));
                }
            }

            // Hands the event to the base class after all prompts and saving are done.
            base.OnClosing(e);
        }
        #endregion //close event handling  
        #region device handling
        private void OnPropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
        {
            propertyPanel.Refresh();
        }
        #endregion

        private void DisableStartStopControls()
        {
            // Both methods toggle the same six controls: the continuous, single and stop toolbar
            // buttons and their menu entries.
            continuousToolStripButton.Enabled = false;
            singleToolStripButton.Enabled = false;
            stopToolStripButton.Enabled = false;
            continuousMeasurementToolStripMenuItem.Enabled = false;
            singleMeasurementToolStripMenuItem.Enabled = false;
            stopMeasurementToolStripMenuItem.Enabled = false;
        }

        private void EnableStartStopControls()
        {
            continuousToolStripButton.Enabled = true;
            singleToolStripButton.Enabled = true;
            stopToolStripButton.Enabled = true;
            continuousMeasurementToolStripMenuItem.Enabled = true;
            singleMeasurementToolStripMenuItem.Enabled = true;
            stopMeasurementToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// <see cref="Velteto.BodeAnalyzer.DeviceRemovedDelegate"/>
        /// </summary>
        private void OnDeviceRemoved()
        {
            // Disabling the controls is marshalled to the UI thread with Invoke, which waits until
            // it has run. Then the status strip is repainted and mStatusTimer is stopped.
            Velteto.BodeAnalyzer.DeviceRemovedDelegate removeDel = new Velteto.BodeAnalyzer.DeviceRemovedDelegate(this.DisableStartStopControls);
            this.Invoke(removeDel);
            statusStripMain.Invalidate();
            mStatusTimer.Stop();
        }


        private void OnSearchAndReconnectDevice(object sender, System.EventArgs e)
        {
            Trace.WriteLine("Search and Reconnect Device ....");
            // Passes true and false to selectAndInitDevice.
            selectAndInitDevice(true, false);//no device
        }
        #region Framework

        private void CheckToolStripSplitter()
        {
            // The splitter under the tool strips is hidden only when all three strips are hidden;
            // any visible strip keeps it shown.
            if (ToolStripMainFunctions.Visible == false && toolStripMeasurementModes.Visible == false && toolStripCommentFunction.Visible == false)
            {
                splitterToolStrips.Visible = false;
                return;
            }
            splitterToolStrips.Visible = true;
        }
        public void UpdateSelectedPropertyGrid()
        {
            if (propertyPanel != null)                   // propertyPanel is null while main window is initialized ...
                propertyPanel.UpdateValues();
        }
		/// <summary>
		/// it is an extended property to update a property by its name
		/// </summary>
		/// <param name="names">labels of all properties which shall be updated</param>
		public void UpdateSelectedPropertyGrid(params string[] names)
		{
            if (propertyPanel != null)                   // propertyPanel is null while main window is initialized ...
                propertyPanel.UpdateValues(names);
		}

		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			// Every invalidation of the frame also refreshes the CopyFromZoom property row before
			// the base class raises Invalidated.
			UpdateSelectedPropertyGrid("CopyFromZoom");
			base.OnInvalidated (e);
		}
        #endregion

        #region Calibration

        /// <summary>
        /// Only invalidates the status strip and both calibration strips; the actual drawing
        /// happens in their paint handlers.
        /// </summary>
        private void OnStatusTimer(object sender, ElapsedEventArgs args)
        {
            statusStripMain.Invalidate();
            toolStripUserCal.Invalidate();
            toolStripProbeCal.Invalidate();
        }

        private void setIntCal()
        {
            // Guards are checked in order: no application, no document, device id -1, no internal
            // calibration data, or a calibration in progress. Each of these shows the disabled
            // placeholder, and only when all pass is the last update date shown.
            if (mBodeApp == null)
            {
                setIntCalDisabled();
                return;
            }
            if (mBodeApp.Document == null)
            {
                setIntCalDisabled();
                return;
            }
            if (mBodeApp.Document.SelectedDevice.DeviceID == -1)
            {
                setIntCalDisabled();
                return;
            }

            if (this.BodeApplication.Document.CalibrationData.InternalCalibrationData == null)
            {
                setIntCalDisabled();
                return;
            }

            if (this.BodeApplication.Document.CalibrationData.InternalCalibrationData.CalibrationInProgress == true)
            {
                setIntCalDisabled();
                return;
            }

            
            setIntCalEnabled();
        }

        private void setIntCalEnabled()
        {
            // ToShortDateString formats the date with the current culture.
            toolStripStatusInternalCalibrationDate.Text = this.BodeApplication.Document.CalibrationData.InternalCalibrationData.LastUpdateTime.ToShortDateString();
            toolStripStatusInternalCalibrationDate.Enabled = true;
        }

        private void setIntCalDisabled()
        {
            // Placeholder text, shown greyed out while no internal calibration date applies.
            toolStripStatusInternalCalibrationDate.Text = "Int. Cal.";
            toolStripStatusInternalCalibrationDate.Enabled = false;
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="label"></param>
        /// <param name="text"></param>
        /// <param name="toolTipText"></param>
        /// <param name="backcolor"></param>
        /// <param name="forecolor"></param>
        private void UpdateToolStripStatusExternalCalibration(ToolStripStatusLabel label, string text, string toolTipText, Color backcolor, Color forecolor)
        {
            label.Text = text;
            label.ToolTipText = toolTipText;
        }

        /// <summary>
        /// Update the Tool Strip Status of Gain and Impedance Calibration for Probe and User Calibration
        /// Updates can trigger evenly by measurement change or by paramter change as well as 
        /// by the new device event.
        /// The Order of Updates is: first show probe (gain and imp. independently), then user calibration (gain and imp. independently)
        /// Finally the screen is painted and shows a combination of all states involved: either a cross for "inactive", a warning triangle for changes
        /// in the calibration layout or just a green check mark.
        /// The values of mToolTipStatusGainCal and mToolTipStatusImpCal are used on the parent to feed the updater delegates.
        /// Currently the cross marker will not be updated by a change in the probe or user item. This may change.
        /// </summary>
        private void UpdateCalibrationStatus()
        {
            // Exceptions are traced and swallowed. The labels then keep their previous text, and
            // the fields keep whatever was assigned before the failure.
            try
            {
                // The delegate lets the label updates run on the UI thread through Invoke.
                ToolStripStatusExternalCalibrationUpdater updateDel = new ToolStripStatusExternalCalibrationUpdater(this.UpdateToolStripStatusExternalCalibration);

                string logOutputProbe = "Calibration Status Updated: Probe/Gain {0} Probe/Impedance {1}";
                string logOutputUser = "Calibration Status Updated: User/Gain {0} User/Impedance {1}";
                string statusProbeGain = "Inactive";
                string statusProbeImp = "Inactive";
                string statusUserGain = "Inactive";
                string statusUserImp = "Inactive";

                // init text and layout ...
                mToolTipStatusGainCal = Prop.Resources.CalibTTNoCalibration;
                // All fields start at the inactive state: no-calibration tooltip, plain
                // gain/impedance text, transparent background and dark gray text.
                mToolTipStatusImpCal = Prop.Resources.CalibTTNoCalibration;
                mTextStatusGainCal = Prop.Resources.CalibStatusBarGain;
                mTextStatusImpCal = Prop.Resources.CalibStatusBarImpedance;
                mColorStatusGainCalBack = Color.Transparent;
                mColorStatusImpCalBack = Color.Transparent;
                mColorStatusGainCalFore = Color.DarkGray;
                mColorStatusImpCalFore = Color.DarkGray;
                Color colorActiveCalBackOK = COLOR_BACK_OK;
                Color colorActiveCalFrontOK = COLOR_FRONT_OK;

                // Probe calibration is evaluated first and user calibration second. An enabled
                // user calibration therefore overrides probe colors, text and tooltip for the same
                // quantity.
                if ((mBodeApp.Document.SelectedTest as BaseTest).ProbeCalibration.UseGainCalibration == true)
                {
                    mColorStatusGainCalBack = colorActiveCalBackOK;
                    mColorStatusGainCalFore = colorActiveCalFrontOK;
                    mToolTipStatusGainCal = Prop.Resources.CalibTTAppendixProbe + Prop.Resources.CalibTTAllOK;

                    if ((mBodeApp.Document.SelectedTest as BaseTest).ProbeCalibration.GainWarningActive == true)
                    {
                        // A probe warning appends the marker to the label text and switches the
                        // background to the warning color. The foreground stays the OK color.
                        mTextStatusGainCal += Prop.Resources.CalibStatusBarWarningMarker;
                        mToolTipStatusGainCal = Prop.Resources.CalibTTWarning1HzChange;
                        mColorStatusGainCalBack = COLOR_BACK_WARNING;
                    }
                    statusProbeGain = "Active";
                }

                if ((mBodeApp.Document.SelectedTest as BaseTest).ProbeCalibration.UseImpedanceCalibration == true)
                {
                    mColorStatusImpCalBack = colorActiveCalBackOK;
                    mColorStatusImpCalFore = colorActiveCalFrontOK;
                    mToolTipStatusImpCal = Prop.Resources.CalibTTAppendixProbe + Prop.Resources.CalibTTAllOK;

                    if ((mBodeApp.Document.SelectedTest as BaseTest).ProbeCalibration.ImpWarningActive == true)
                    {
                        // The same warning handling for the impedance label, driven by
                        // ImpWarningActive.
                        mTextStatusImpCal += Prop.Resources.CalibStatusBarWarningMarker;
                        mToolTipStatusImpCal = Prop.Resources.CalibTTWarning1HzChange;
                        mColorStatusImpCalBack = COLOR_BACK_WARNING;
                    }
                    statusProbeImp = "Active"; // asuming no warnings are set in the data
                }

                if ((mBodeApp.Document.SelectedTest as BaseTest).UserCalibration.UseGainCalibration == true)
                {
                    mColorStatusGainCalBack = colorActiveCalBackOK;
                    mColorStatusGainCalFore = colorActiveCalFrontOK;
                    // Resetting the text drops any probe warning marker. Example: probe gain with
                    // a warning plus user gain active ends with plain gain text, the OK background
                    // and the user tooltip.
                    mTextStatusGainCal = Prop.Resources.CalibStatusBarGain;
                    mToolTipStatusGainCal = Prop.Resources.CalibTTAppendixUser + Prop.Resources.CalibTTAllOK;
                    statusUserGain = "Active"; // asuming no warnings are set in the data
                }

                if ((mBodeApp.Document.SelectedTest as BaseTest).UserCalibration.UseImpedanceCalibration == true)
                {
                    mColorStatusImpCalBack = colorActiveCalBackOK;
                    mColorStatusImpCalFore = colorActiveCalFrontOK;
                    mTextStatusImpCal = Prop.Resources.CalibStatusBarImpedance;
                    mToolTipStatusImpCal = Prop.Resources.CalibTTAppendixUser + Prop.Resources.CalibTTAllOK;
                    statusUserImp = "Active"; // asuming no warnings are set in the data
                }

                // Logs which probe and user calibrations ended up active.
                Trace.WriteLine(String.Format(logOutputProbe, statusProbeGain, statusProbeImp));
                Trace.WriteLine(String.Format(logOutputUser, statusUserGain, statusUserImp));

                // probe update ...
                this.Invoke(updateDel, this.toolStripStatusExternalGainCalibration, mTextStatusGainCal, mToolTipStatusGainCal, mColorStatusGainCalFore, mColorStatusGainCalBack);
                // The label update itself sets only text and tooltip. The colors stay in the
                // fields that repaintCalibrationStatusLabel reads.
                this.Invoke(updateDel, this.toolStripStatusExternalImpCalibration, mTextStatusImpCal, mToolTipStatusImpCal, mColorStatusImpCalBack, mColorStatusImpCalFore);

            }
            catch(Exception ex)
            {
                Trace.WriteLine(String.Format("MainFrame.UpdateCalibrationStatus: Exception occurred: {0}" , ex.Message));
            }
        }

        private void toolStripStatusExternalGainCalibration_Paint(object sender, PaintEventArgs e)
        {
            // Both calibration labels share one painter, which tells them apart by their text.
            repaintCalibrationStatusLabel(sender, e);
        }

        private void toolStripStatusExternalImpCalibration_Paint(object sender, PaintEventArgs e)
        {
            // Same shared painter; the impedance label is recognised because its text lacks Gain.
            repaintCalibrationStatusLabel(sender, e);
        }

        /// <summary>
        /// implements the custom color of the text in its "active" state ...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repaintCalibrationStatusLabel(object sender, PaintEventArgs e)
        {
            e = new PaintEventArgs(e.Graphics, new Rectangle(Point.Empty, ((ToolStripItem)sender).Size)); // the item's own area (Mono passes the whole strip as ClipRectangle)
            // Gain label defaults to a transparent background and dark gray text. The brushes are
            // chosen by comparing the stored colors with the OK and warning constants.
            Brush backBrush = Brushes.Transparent; //default to not display
            SolidBrush foreBrush = new SolidBrush(Color.DarkGray);

            string statusString = mTextStatusGainCal;
            Color customColorBackOK = COLOR_BACK_OK;
            Brush customBrushBackOK = BRUSH_BACK_OK;
            Color customColorForeOK = COLOR_FRONT_OK;

            if (mColorStatusGainCalBack == COLOR_BACK_OK)
            {
                backBrush = BRUSH_BACK_OK;
            }
            else if (mColorStatusGainCalBack == COLOR_BACK_WARNING)
            {
                backBrush = BRUSH_BACK_WARNING;
            }
            
            if (mColorStatusGainCalFore == COLOR_FRONT_OK)
            {
                foreBrush = new SolidBrush(COLOR_FRONT_OK);
            }

            // Any label whose text lacks Gain is treated as the impedance label and drawn from the
            // impedance fields. sender must be a ToolStripLabel.
            if (!(sender as ToolStripLabel).Text.Contains("Gain"))
            {
                foreBrush = new SolidBrush(Color.DarkGray);  //default to not display
                backBrush = Brushes.Transparent; //default to not display
                statusString = mTextStatusImpCal;
                if (mColorStatusImpCalBack == customColorBackOK)
                {
                    backBrush = BRUSH_BACK_OK;
                }
                else if (mColorStatusImpCalBack == COLOR_BACK_WARNING)
                {
                    backBrush = BRUSH_BACK_WARNING;
                }
                
                if (mColorStatusImpCalFore == customColorForeOK)
                {
                    foreBrush = new SolidBrush(COLOR_FRONT_OK);
                }
            }

            // Example: a 60x20 item gives a 55x15 rectangle at (2,2), leaving 2 pixels of margin
            // at the left and top and 3 at the right and bottom.
            int inflation = 2;
            int w = e.ClipRectangle.Width - (inflation * 2) - 1;
            int h = e.ClipRectangle.Height - (inflation * 2) - 1;
            int x = e.ClipRectangle.X + inflation;
            int y = e.ClipRectangle.Y + inflation;

            e.Graphics.FillRectangle(backBrush, x, y, w, h);

            // Text is drawn with the shared status bar font and format inside the same rectangle
            // as the background fill.
            Rectangle rect = new Rectangle(x, y, w, h);
            
            //left alignment
            e.Graphics.DrawString(statusString, mStatusBarFont, foreBrush, rect, mStatusBarTextFormat);
        }

        private void OnPaintInternalCalibrationDate(object sender, PaintEventArgs e)
        {
            // Each paint re-evaluates the internal calibration label, so its date or placeholder
            // follows the current device and calibration data.
            setIntCal();
        }
        #endregion Calibration
    }
}
