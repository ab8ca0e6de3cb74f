/*
 * Implements the MainFrame handlers for printing, the options dialog, the calibration on/off
 * buttons, trace averaging and a hidden debug menu. The window fields avgActDeep,
 * avgDeepIsInfinite, avgTypeTr1/2 and avgTR1On/2On mirror the averaging settings of the selected
 * test. UpdateAVGSettings pulls these values from the test, the toggle, dialog and reset paths
 * push them back through SetAVGSettings and SetAVGSettingsAverageMode, and setAVGButtonState and
 * SetAVGStatusLabels show them. The averaging event handlers only write the counter strings and
 * post a status strip invalidation, and the Paint handlers then turn those fields into label text.
 * The calibration buttons are also recomputed in their own Paint handlers from the current user or
 * probe calibration data.
 */
namespace Velteto.BodeAnalyzer.UI
{
    using System;
    using System.ComponentModel;
    using System.Configuration;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Velteto.BodeAnalyzer.Automation;
    using Velteto.BodeAnalyzer.Calibration;
    using Velteto.BodeAnalyzer.Forms;
    using Velteto.BodeAnalyzer.Measurement;
    using Velteto.BodeAnalyzer.Measurement.Sweep;
    using Velteto.BodeAnalyzer.Report;

    /// <summary>
    /// The piece of MainFrame that holds the handlers the Designer wires and the helpers the other
    /// pieces call (printing, averaging, calibration buttons, options, web site, debug menus).
    /// </summary>
    public partial class MainFrame : Form
    {
        #region Keyboard and menu clicks

        /// <summary>
        /// KeyPreview is on: Ctrl+Shift+D shows or hides the Debug menu that OnLoadMainForm hides.
        /// </summary>
        private void MainFrame_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the exact Ctrl+Shift+D combination toggles the menu. Other keys pass through
            // untouched.
            if (e.Control && e.Shift && e.KeyCode == Keys.D)
            {
                testsToolStripMenuItem.Visible = !testsToolStripMenuItem.Visible;
                // Marking the key as handled stops the form's key preview from passing
                // Ctrl+Shift+D on to the focused control.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Pending edits in the property panel are taken over before any menu or toolbar job runs.
        /// </summary>
        private void menuStripMain_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            PerformFieldChanges();
        }

        private void toolStripMain_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            PerformFieldChanges();
        }

        #endregion

        #region Print

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The three print entries differ only in the PrintingType they pass. Print dialog,
            // preview and direct print all share PrintMeasurement.
            PrintMeasurement(formReportTest.PrintingType.PrintDialog);
        }

        private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PrintMeasurement(formReportTest.PrintingType.PrinterPreview);
        }

        private void toolStripButtonPrintDefault_Click(object sender, EventArgs e)
        {
            PrintMeasurement(formReportTest.PrintingType.Print);
        }

        /// <summary>
        /// Same path as formLevelShapes.PrintForm: collect the report data of the selected test,
        /// then let formReportTest choose the report and print or preview it.
        /// </summary>
        private void PrintMeasurement(formReportTest.PrintingType printingType)
        {
            // Pending property edits are taken over first, so the report reflects values the user
            // has typed but not yet confirmed.
            PerformFieldChanges();
            int index = mBodeApp.Document.SelectedTestIdx;

            ReportData reportData = new ReportData();
            // When CurrentFilePath is null or empty, the report carries an empty file name instead
            // of a path.
            reportData.FileName = GetTruncatedFileNameFromFullPath(CurrentFilePath);
            reportData.CollectData(mBodeApp, index);

            // The using block disposes the report form once PrepareMeasurementReport returns,
            // whichever printing type ran.
            using (formReportTest report = new formReportTest(printingType))
            {
                // Show followed by Hide creates the form's window and runs its load handling
                // without leaving it on screen, before the report is prepared.
                report.Show();
                report.Hide();
                report.PrepareMeasurementReport(mBodeApp, index, reportData);
            }
        }

        private string GetTruncatedFileNameFromFullPath(string fullPath)
        {
            // A null or empty path gives an empty string, so Path.GetFileName is never called with
            // such a value.
            if (string.IsNullOrEmpty(fullPath))
            {
                return string.Empty;
            }
            // Only the last path part is kept. For example, a path ending in \data\run1.bodex
            // gives run1.bodex.
            return Path.GetFileName(fullPath);
        }

        #endregion

        #region Help and options

        private void bode100InTheWebToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BodeWebSite.Show();
        }

        /// <summary>
        /// Tools › Options: the options the program reads (Properties.Options) in a property grid;
        /// OK saves them, Cancel restores the saved values.
        /// </summary>
        private void OnClickOptions(object sender, EventArgs e)
        {
            using (Form dialog = new Form())
            {
                PropertyGrid grid = new PropertyGrid();
                grid.Dock = DockStyle.Fill;
                grid.ToolbarVisible = false;
                // The grid lists only properties that carry UserScopedSettingAttribute, so
                // application-scoped settings stay hidden.
                grid.BrowsableAttributes = new AttributeCollection(new UserScopedSettingAttribute());
                // The grid edits Properties.Options.Default directly, so changes are live in
                // memory before OK or Cancel is pressed.
                grid.SelectedObject = Properties.Options.Default;

                Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
                Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                // With RightToLeft flow, the first control added sits at the right edge. Cancel
                // ends up rightmost with OK to its left.
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
                buttons.Controls.Add(buttonCancel);
                buttons.Controls.Add(buttonOk);

                // Access-key markers and trailing dots are removed from the menu text. For
                // example, "&Options..." becomes "Options".
                dialog.Text = optionsToolStripMenuItem.Text.Replace("&", "").TrimEnd('.');
                dialog.Size = new Size(420, 360);
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                dialog.ShowInTaskbar = false;
                // Setting the DialogResult of each button closes the modal dialog. AcceptButton
                // and CancelButton bind Enter and Esc to them.
                dialog.AcceptButton = buttonOk;
                dialog.CancelButton = buttonCancel;
                // The fill-docked grid is added before the bottom-docked panel, so the panel takes
                // its strip first and the grid does not cover the buttons.
                dialog.Controls.Add(grid);
                dialog.Controls.Add(buttons);

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The options are saved first, so the shared settings copy the values that
                    // were just stored.
                    Properties.Options.Default.Save();
                    SyncCommonSettingsToOptions();
                }
                else
                {
                    // Reload rereads the stored values and drops the edits the grid already made
                    // in memory.
                    Properties.Options.Default.Reload();
                }
            }
        }

        /// <summary>
        /// The settings shared by all programs of the suite (BodeCommon.CommonSettings) take the
        /// values the program's own options hold.
        /// </summary>
        private void UpdateCommonSettings(string configurationFilePath)
        {
            // The configuration path is only written to the trace output. The copy below does not
            // depend on it.
            Trace.WriteLine("UpdateCommonSettings: " + configurationFilePath);
            // This copies the value into the shared settings but does not save them.
            // SyncCommonSettingsToOptions does both.
            BodeCommon.CommonSettings.Instance.ChartClipboardFontScalingFactor = Properties.Options.Default.ChartClipboardFontScalingFactor;
        }

        /// <summary>
        /// Keeps the shared settings and the program's options in step and stores the shared ones.
        /// </summary>
        private void SyncCommonSettingsToOptions()
        {
            BodeCommon.CommonSettings.Instance.ChartClipboardFontScalingFactor = Properties.Options.Default.ChartClipboardFontScalingFactor;
            BodeCommon.CommonSettings.Instance.Save();
        }

        #endregion

        #region Calibration on/off buttons

        /// <summary>
        /// Probe impedance calibration on/off; as OnClickImpCalOnOff, the external coupler and the
        /// impedance adapter modes keep one impedance calibration switched on.
        /// </summary>
        private void OnClickImpCorOnOff(object sender, System.EventArgs e)
        {
            // The switch-off is refused only when the probe impedance button reads unchecked, the
            // user impedance button is also unchecked, and selected test 3 or 4 is active. In that
            // case the button is checked again, and UseImpedanceCalibration keeps its value.
            if (toolStripButtonImpCorOnOff.Checked == false && !toolStripButtonImpCalOnOff.Checked &&
                (mBodeApp.Document.SelectedTestIdx == 3 || mBodeApp.Document.SelectedTestIdx == 4))
            {
                string msgText = Properties.Resources.MsgBoxCouldNotToggleImpCalExtCoupler;
                // Test index 3 keeps the external coupler message, and index 4 replaces it with
                // the impedance adapter message.
                if (mBodeApp.Document.SelectedTestIdx == 4)
                {
                    msgText = Properties.Resources.MsgBoxCouldNotToggleImpCalImpAdapter;
                }
                MessageBox.Show(msgText, Properties.Resources.MsgBoxCaptionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                toolStripButtonImpCorOnOff.Checked = true;
            }
            else
            {
                // In every other case, the probe calibration flag is inverted, independent of the
                // button's checked state.
                mBodeApp.Document.CurrentProbeCalData.UseImpedanceCalibration = !mBodeApp.Document.CurrentProbeCalData.UseImpedanceCalibration;
            }

            // The index is used without a range check, so it must lie within TestForms.
            int selectedIndex = mBodeApp.Document.SelectedTestIdx;
            if (mBodeApp.Document.TestForms[selectedIndex].Test.AveragingSupported)
            {
                // A change in calibration alters the measured values, so the averaging buffers
                // restart. Passing false keeps the trace functions switched on.
                ResetAVG(false);
            }
            UpdateCalibrationStatus();
        }

        private void OnPaintGainCalOnOff(object sender, PaintEventArgs e)
        {
            // The Cal buttons read the user calibration and the Cor buttons read the probe
            // calibration. The last argument chooses gain or impedance.
            UpdateCalibrationButton(toolStripButtonGainCalOnOff, "GAIN", SelectedCalData(false), true);
        }

        private void OnPaintImpCalOnOff(object sender, PaintEventArgs e)
        {
            UpdateCalibrationButton(toolStripButtonImpCalOnOff, "IMP", SelectedCalData(false), false);
        }

        private void OnPaintGainCorOnOff(object sender, PaintEventArgs e)
        {
            UpdateCalibrationButton(toolStripButtonGainCorOnOff, "GAIN", SelectedCalData(true), true);
        }

        private void OnPaintImpCorOnOff(object sender, PaintEventArgs e)
        {
            UpdateCalibrationButton(toolStripButtonImpCorOnOff, "IMP", SelectedCalData(true), false);
        }

        private ICalDataUI SelectedCalData(bool probe)
        {
            // Null is returned when no test is selected. UpdateCalibrationButton then shows the
            // button as disabled, unchecked and "Off".
            if (mBodeApp == null || mBodeApp.Document == null || mBodeApp.Document.SelectedTest == null)
            {
                return null;
            }
            return probe ? mBodeApp.Document.CurrentProbeCalData : mBodeApp.Document.CurrentUserCalData;
        }

        /// <summary>
        /// The button is enabled when the calibration exists, checked when it is in use, and its
        /// text says On or Off. Properties are only set when they change, so the paint does not
        /// cause another paint.
        /// </summary>
        private static void UpdateCalibrationButton(ToolStripButton button, string name, ICalDataUI data, bool gain)
        {
            bool available = data != null && (gain ? data.GainCalibrationAvailable : data.ImpedanceCalibrationAvailable);
            // used requires available, so a calibration whose data is missing never shows "On",
            // even if its Use flag is set. For example, gain data present with UseGainCalibration
            // false gives Enabled, unchecked, "GAIN Off".
            bool used = available && (gain ? data.UseGainCalibration : data.UseImpedanceCalibration);
            string text = name + (used ? " On" : " Off");

            // Each property is written only when it differs, because writing it again from inside
            // the Paint handler would request another paint.
            if (button.Enabled != available) button.Enabled = available;
            if (button.Checked != used) button.Checked = used;
            if (button.Text != text) button.Text = text;
        }

        /// <summary>
        /// After a change of the measurement mode the calibration buttons and the status bar show
        /// the calibration of the newly selected test.
        /// </summary>
        private void InvalidateCalibration()
        {
            UpdateCalibrationStatus();
            RepaintCalButtons();
        }

        #endregion

        #region Averaging (trace functions)

        private ITest SelectedAveragingTest
        {
            get
            {
                // Null is returned for a missing app or document and for an index outside the
                // range 0 to TestForms.Count-1. Every averaging method returns early on null.
                if (mBodeApp == null || mBodeApp.Document == null || mBodeApp.Document.SelectedTestIdx < 0 ||
                    mBodeApp.Document.SelectedTestIdx >= mBodeApp.Document.TestForms.Count)
                {
                    return null;
                }
                ITest test = mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].Test;
                // A test that does not support averaging is treated like no test at all.
                return (test != null && test.AveragingSupported) ? test : null;
            }
        }

        private void toolStripButtonAVG_Click(object sender, EventArgs e)
        {
            CallTraceFunctionDialog();
        }

        private void toolStripButtonAVGTR1_Click(object sender, EventArgs e)
        {
            ToggleAVG(0);
        }

        private void toolStripButtonAVGTR2_Click(object sender, EventArgs e)
        {
            ToggleAVG(1);
        }

        /// <summary>
        /// Switches the trace function of one trace on or off; the type chosen in the dialog stays.
        /// </summary>
        private void ToggleAVG(int traceIdx)
        {
            ITest test = SelectedAveragingTest;
            if (test == null)
            {
                return;
            }
            // traceIdx 0 means TR1. Any other value acts on TR2.
            if (traceIdx == 0)
            {
                // A trace switches on only if it was off and its type is not DATA. For example,
                // off with type AVG becomes on, on becomes off, and type DATA always stays off.
                avgTR1On = !avgTR1On && avgTypeTr1 != AVGType.DATA;
            }
            else
            {
                avgTR2On = !avgTR2On && avgTypeTr2 != AVGType.DATA;
            }
            // Both trace modes are sent together, so the test always receives the window's full
            // on/off state.
            test.SetAVGSettingsAverageMode(avgTR1On, avgTR2On);
            // Passing false to ResetAVG restarts the buffers and counters without undoing the
            // toggle just made.
            ResetAVG(false);
            setAVGButtonState();
        }

        /// <summary>
        /// Trace › Trace Functions…: formAVGSettings edits depth and type of both traces; a change
        /// goes to the selected test and restarts its averaging.
        /// </summary>
        private void CallTraceFunctionDialog()
        {
            ITest test = SelectedAveragingTest;
            if (test == null)
            {
                return;
            }
            // UpdateAVGSettings runs after the field changes, so the dialog opens with the test's
            // current values and not with stale window fields.
            PerformFieldChanges();
            UpdateAVGSettings();

            // Both traces count as available unless the test's results are sweep results. In that
            // case, each trace's Enabled flag decides.
            bool tr1Available = true;
            bool tr2Available = true;
            BaseSweepTest.TestResults results = test.Results as BaseSweepTest.TestResults;
            if (results != null)
            {
                tr1Available = results.Trace[0].Enabled;
                tr2Available = results.Trace[1].Enabled;
            }

            mAvgSettings = new formAVGSettings(avgActDeep, avgDeepIsInfinite, avgTypeTr1, tr1Available, avgTypeTr2, tr2Available, mHelpFilePath, "Bode100.TraceFunctions.htm");
            DialogResult result = mAvgSettings.ShowDialog(this);
            // Cancel, or OK without any change, leaves the test and the measurement untouched.
            if (result == DialogResult.OK && mAvgSettings.AverageSettingsChanged)
            {
                bool wasRunning = mBodeApp.TestRunning;
                // The running state is recorded before StopMeasurement, because stopping clears
                // TestRunning and the restart below depends on the earlier state.
                stopMeasurementOnAVGSettingsChange = wasRunning;
                if (wasRunning)
                {
                    StopMeasurement();
                }

                avgActDeep = mAvgSettings.ActDeep;
                avgDeepIsInfinite = mAvgSettings.DeepIsInfinite;
                avgTypeTr1 = mAvgSettings.TypeTR1;
                avgTypeTr2 = mAvgSettings.TypeTR2;
                // Choosing a type other than DATA switches that trace on. Choosing DATA switches
                // it off.
                avgTR1On = avgTypeTr1 != AVGType.DATA;
                avgTR2On = avgTypeTr2 != AVGType.DATA;

                // The settings are applied before the mode, and the buffers are then restarted.
                // setToolStripAVGState then reads the values back from the test.
                test.SetAVGSettings(avgActDeep, avgDeepIsInfinite, avgTypeTr1, avgTypeTr2, true);
                test.SetAVGSettingsAverageMode(avgTR1On, avgTR2On);
                ResetAVG(false);
                setToolStripAVGState();

                // Only a measurement that was stopped here is restarted. A test that was idle
                // stays idle.
                if (stopMeasurementOnAVGSettingsChange)
                {
                    MeasurementRunning = true;
                    StartMeasurementAfterAverage();
                }
                // The flag is cleared so that it only covers this one settings change.
                stopMeasurementOnAVGSettingsChange = false;
            }
            // The dialog is disposed and the field cleared after ShowDialog returns, whatever the
            // result, so mAvgSettings is set only while the dialog is open.
            mAvgSettings.Dispose();
            mAvgSettings = null;
        }

        /// <summary>
        /// Reads the trace function settings of the selected test into the fields of the window.
        /// </summary>
        private void UpdateAVGSettings()
        {
            ITest test = SelectedAveragingTest;
            if (test == null)
            {
                // Without an averaging test, the fields keep their previous values.
                return;
            }
            avgActDeep = test.AVGSettingsDepth;
            avgDeepIsInfinite = test.AVGSettingsDepthIsInfinite;
            avgTypeTr1 = test.AVGSettingsTypeTR1;
            avgTypeTr2 = test.AVGSettingsTypeTR2;
            avgTR1On = test.AVGSettingsModeTR1;
            avgTR2On = test.AVGSettingsModeTR2;
        }

        /// <summary>
        /// Starts the averaging of the selected test anew (the buffers are rebuilt); with
        /// switchOff the trace functions are switched off as well.
        /// </summary>
        private void ResetAVG(bool switchOff)
        {
            ITest test = SelectedAveragingTest;
            if (test == null)
            {
                return;
            }
            // With switchOff, both traces are switched off in the fields and in the test before
            // the rebuild.
            if (switchOff)
            {
                avgTR1On = false;
                avgTR2On = false;
                test.SetAVGSettingsAverageMode(false, false);
            }
            // The test's own depth and types are passed back unchanged with true, which rebuilds
            // the averaging with the same settings. The mode is then set again from the window's
            // fields.
            test.SetAVGSettings(test.AVGSettingsDepth, test.AVGSettingsDepthIsInfinite, test.AVGSettingsTypeTR1, test.AVGSettingsTypeTR2, true);
            test.SetAVGSettingsAverageMode(avgTR1On, avgTR2On);

            // The counters restart at zero. For example, a depth of 16 gives " 00/16", and an
            // infinite depth shows the infinity character after the slash.
            string depth = test.AVGSettingsDepthIsInfinite ? BodeLibrary.UnicodeCharacters.Infinity : test.AVGSettingsDepth.ToString();
            mAvgTr1Counter = " 00/" + depth;
            mAvgTr2Counter = " 00/" + depth;
            // Invalidate makes the status labels repaint, and their Paint handlers copy the
            // counters into the label text.
            statusStripMain.Invalidate();
        }

        /// <summary>
        /// TR1/TR2 buttons: enabled when the trace has a trace function, checked and labelled
        /// "On" when it is switched on.
        /// </summary>
        private void setAVGButtonState()
        {
            bool supported = SelectedAveragingTest != null;
            // A trace whose type is DATA cannot be switched on, so its button is disabled.
            SetAVGButton(toolStripButtonAVGTR1, "TR1", supported && avgTypeTr1 != AVGType.DATA, avgTR1On);
            SetAVGButton(toolStripButtonAVGTR2, "TR2", supported && avgTypeTr2 != AVGType.DATA, avgTR2On);
            // Reset is possible only while at least one trace function is on.
            toolStripButtonAVGReset.Enabled = supported && (avgTR1On || avgTR2On);
            SetAVGStatusLabels();
        }

        private static void SetAVGButton(ToolStripButton button, string trace, bool enabled, bool on)
        {
            button.Enabled = enabled;
            // Checked and "On" require both enabled and on. For example, type DATA with avgTR1On
            // true shows "TR1 AVG Off", unchecked.
            button.Checked = enabled && on;
            button.Text = trace + " AVG " + ((enabled && on) ? "On" : "Off");
        }

        /// <summary>
        /// After a change of the measurement mode: the trace function toolbar follows the settings
        /// of the newly selected test.
        /// </summary>
        private void setToolStripAVGState()
        {
            bool supported = SelectedAveragingTest != null;
            toolStripButtonAVG.Enabled = supported;
            traceFunctionsToolStripMenuItem.Enabled = supported;
            resetAverageToolStripMenuItem.Enabled = supported;
            // For a supported test, the fields are reloaded from it. Otherwise only the on flags
            // are cleared, and the types are kept for the next supported test.
            if (supported)
            {
                UpdateAVGSettings();
            }
            else
            {
                avgTR1On = false;
                avgTR2On = false;
            }
            setAVGButtonState();
        }

        /// <summary>
        /// Shows for each trace the status label of its trace function (AVG, MIN, MAX or Off).
        /// </summary>
        private void SetAVGStatusLabels()
        {
            bool supported = SelectedAveragingTest != null;
            // A trace that is off counts as DATA, so its OFF label is shown, whatever type is
            // stored.
            AVGType type1 = avgTR1On ? avgTypeTr1 : AVGType.DATA;
            AVGType type2 = avgTR2On ? avgTypeTr2 : AVGType.DATA;
            // For each trace, at most one of the four labels is visible, and none is visible when
            // the selected test does not support averaging.
            ShowAVGLabel(toolStripStatusAVGTR1, supported && type1 == AVGType.AVG);
            ShowAVGLabel(toolStripStatusMINTR1, supported && type1 == AVGType.MIN);
            ShowAVGLabel(toolStripStatusMAXTR1, supported && type1 == AVGType.MAX);
            ShowAVGLabel(toolStripStatusOFFTR1, supported && type1 == AVGType.DATA);
            ShowAVGLabel(toolStripStatusAVGTR2, supported && type2 == AVGType.AVG);
            ShowAVGLabel(toolStripStatusMINTR2, supported && type2 == AVGType.MIN);
            ShowAVGLabel(toolStripStatusMAXTR2, supported && type2 == AVGType.MAX);
            ShowAVGLabel(toolStripStatusOFFTR2, supported && type2 == AVGType.DATA);
        }

        private static void ShowAVGLabel(ToolStripStatusLabel label, bool show)
        {
            label.Visible = show;
            // Labels are widened to at least 90 when shown but never narrowed, so a wider label
            // keeps its width.
            if (show && label.Width < 90)
            {
                label.Width = 90;
            }
        }

        /// <summary>
        /// Raised by the test (worker thread) when a new line enters the averaging buffer.
        /// </summary>
        private void OnAverageLineIncrease(object sender, int maxLine, int currentLine, object test)
        {
            ITest selected = SelectedAveragingTest;
            // Events from tests other than the selected averaging test are ignored, so a
            // background test cannot change the shown counters.
            if (selected == null || !object.ReferenceEquals(selected, test))
            {
                return;
            }
            string depth = selected.AVGSettingsDepthIsInfinite ? BodeLibrary.UnicodeCharacters.Infinity : maxLine.ToString();
            // The current line is capped at maxLine and padded to two digits. For example, 3 of 16
            // gives " 03/16", and 20 of 16 gives " 16/16". With infinite depth, the cap still uses
            // maxLine, but the infinity character is shown.
            string counter = string.Format(" {0:00}/{1}", Math.Min(currentLine, maxLine), depth);
            // Both traces that are on receive the same counter. A trace that is off keeps its last
            // counter string.
            if (avgTR1On)
            {
                mAvgTr1Counter = counter;
            }
            if (avgTR2On)
            {
                mAvgTr2Counter = counter;
            }
            // Only the fields are written on the calling thread. The repaint is posted to the UI
            // thread, and it is skipped before the window handle exists, because BeginInvoke needs
            // that handle.
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(statusStripMain.Invalidate));
            }
        }

        private void OnTraceStateChanged(object sender, int traceIdx, bool enabled)
        {
            // A trace that becomes disabled has its trace function switched off in the window and
            // in the test. Enabling a trace again does not switch it back on.
            if (!enabled)
            {
                if (traceIdx == 0)
                {
                    avgTR1On = false;
                }
                else
                {
                    avgTR2On = false;
                }
                ITest test = SelectedAveragingTest;
                if (test != null)
                {
                    test.SetAVGSettingsAverageMode(avgTR1On, avgTR2On);
                }
            }
            setAVGButtonState();
        }

        private void OnAverageSettingsChanged(object sender, EventArgs e)
        {
            // The reload and the button update are posted to the UI thread. Before the window
            // handle exists, the event is dropped.
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    UpdateAVGSettings();
                    setAVGButtonState();
                }));
            }
        }

        private void toolStripStatusAVGTR1_Paint(object sender, PaintEventArgs e)
        {
            // The counter is passed only while the trace is on. null makes the label read "TR1:
            // AVG Off".
            SetAVGLabelText(sender as ToolStripStatusLabel, "TR1:", avgTR1On ? mAvgTr1Counter : null);
        }

        private void toolStripStatusAVGTR2_Paint(object sender, PaintEventArgs e)
        {
            SetAVGLabelText(sender as ToolStripStatusLabel, "TR2:", avgTR2On ? mAvgTr2Counter : null);
        }

        private static void SetAVGLabelText(ToolStripStatusLabel label, string trace, string counter)
        {
            if (label == null)
            {
                return;
            }
            // For example, TR1 with counter " 03/16" shows "TR1: 03/16".
            string text = trace + (counter == null ? "  AVG Off" : counter);
            // The text is written only on change, because setting it inside the label's own Paint
            // handler would request another paint.
            if (label.Text != text)
            {
                label.Text = text;
            }
        }

        /// <summary>
        /// The reset button only works while a trace function is on.
        /// </summary>
        private void toolStripStatusAVGTRX_Paint(object sender, PaintEventArgs e)
        {
            // The same rule as in setAVGButtonState, checked again on each paint so the reset
            // button follows state changes made from events.
            bool enabled = SelectedAveragingTest != null && (avgTR1On || avgTR2On);
            if (toolStripButtonAVGReset.Enabled != enabled)
            {
                toolStripButtonAVGReset.Enabled = enabled;
            }
        }

        #endregion

        #region Debug and Testing menus

        private void testingWordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The Word test entry runs the same clipboard export.
            testingClipboardToolStripMenuItem_Click(sender, e);
        }

        private void testingGraphicsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // The index is used without a range check, so a test must be selected.
            mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].RefreshChart();
        }

        private void testWieringToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSetup((int)SourceIndex.Internal);
        }

        private void testingReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The report test entry uses the same path as Print Preview.
            PrintMeasurement(formReportTest.PrintingType.PrinterPreview);
        }

        private void harmonicsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            OnHarmonic(sender, e);
        }

        private void lFSpectrumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnLFSpectrum(sender, e);
        }

        private void measLFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnVoltmeter(sender, e);
        }

        /// <summary>
        /// Switches the recording of the integration filter suppression (DebugSwitches) on or off.
        /// </summary>
        private void testingFiltersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu check mark is set from the switch after the toggle, so both always agree.
            DebugSwitches.DebugIntFilterSuppression = !DebugSwitches.DebugIntFilterSuppression;
            testingFiltersToolStripMenuItem.Checked = DebugSwitches.DebugIntFilterSuppression;
        }

        /// <summary>
        /// Puts the measured values of the selected test on the clipboard as text.
        /// </summary>
        private void testingClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string[] data = mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].CollectMeasurementData();
            // When the test returns null or no lines, the clipboard stays unchanged.
            if (data != null && data.Length > 0)
            {
                // Lines are joined with the platform line break, and no break follows the last
                // line.
                System.Windows.Forms.Clipboard.SetText(string.Join(Environment.NewLine, data));
            }
        }

        private void generateAccessViolationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The exception leaves the click handler uncaught and travels up from the UI thread.
            throw new AccessViolationException("Generated from the Debug menu.");
        }

        /// <summary>
        /// Switches the recording of the ADC values (DebugSwitches) on or off.
        /// </summary>
        private void toolStripMenuItem5_Click(object sender, EventArgs e)
        {
            // As with the filter switch, the check mark copies the new switch value.
            DebugSwitches.DebugADCValues = !DebugSwitches.DebugADCValues;
            toolStripMenuItem5.Checked = DebugSwitches.DebugADCValues;
        }

        /// <summary>
        /// Writes the state of the trace functions of the selected test to the trace output.
        /// </summary>
        private void sToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The fields are refreshed from the selected test first. Without an averaging test,
            // the output shows the last stored values.
            UpdateAVGSettings();
            Trace.WriteLine(string.Format("AVG: depth {0} (infinite {1}), TR1 {2} {3} {4}, TR2 {5} {6} {7}",
                avgActDeep, avgDeepIsInfinite, avgTypeTr1, avgTR1On, mAvgTr1Counter, avgTypeTr2, avgTR2On, mAvgTr2Counter));
        }

        private void exceptionFormToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Like the access violation entry, this exception is left to propagate out of the
            // click handler.
            throw new InvalidOperationException("Test exception from the Testing menu.");
        }

        private void test1ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The calibration status is recomputed, and the status strip repaints to show it.
            UpdateCalibrationStatus();
            statusStripMain.Invalidate();
        }

        #endregion
    }
}
