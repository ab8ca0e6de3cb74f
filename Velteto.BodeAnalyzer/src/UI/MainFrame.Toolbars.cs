/*
 * Handles the main window's toolbar and menu commands: average reset, speed-mode toggling, comment
 * font editing, showing and hiding toolbars, device reconnection and initialisation, and dropping
 * files onto the window. Most handlers act on the currently selected test, reached through
 * mBodeApp.Document.SelectedTestIdx and the matching entry in TestForms. Toolbar visibility goes
 * through mToolStripController, which is only created in MainFrame_SizeChanged, so the visibility
 * handlers need a size change to have happened first. Paired menu entries and toolbar buttons are
 * kept in step by copying one control's state onto the other.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Measurement.SingleFrequency;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeLibrary.IPC;

namespace Velteto.BodeAnalyzer.UI
{
    public partial class MainFrame : Form
    {
        /// <summary>
        /// Clears the averages, and when no measurement is running also seeds them from the current
        /// measurement, so the display shows the measured curve instead of an empty average.
        /// </summary>
        private void toolStripButtonAVGReset_Click(object sender, EventArgs e)
        {
            // The reset always runs first, whether or not a measurement is running; the copy below
            // then refills the averages that were just cleared.
            ResetAVG(false);
            //copy measured value to avg-collection if measurement is not running
            if (mMeasurementRunning == false)
            {
                // Flags that the reset has been carried out; averaging-off cases are flagged
                // further down.
                avgResetPerformed = true;
                int index = mBodeApp.Document.SelectedTestIdx;
                // Tests without averaging support skip both the copy and the panel refresh.
                if (mBodeApp.Document.TestForms[index].Test.AveragingSupported == true)
                {
                    // The three sweep branches below do the same work. Each expects Results to be
                    // a BaseSweepTest.TestResults with at least two traces, and for each trace
                    // copies the measurement into the averages of whichever collection is current:
                    // gain/phase, reflection, or otherwise impedance.
                    if (mBodeApp.Document.TestForms[index].Test.MeasType == MeasurementType.Sweep)
                    {
                        BaseSweepTest.TestResults lRes = mBodeApp.Document.TestForms[index].Test.Results as BaseSweepTest.TestResults;
                        if (lRes.Trace[0].CurrentCollection is BaseSweepTest.TestResults.TraceResults.GainPhaseCollection)
                        {
                            lRes.Trace[0].GainPhase.SetAVGToMeas();
                        }
                        else if (lRes.Trace[0].CurrentCollection is BaseSweepTest.TestResults.TraceResults.ReflectionCollection)
                        {
                            lRes.Trace[0].Reflection.SetAVGToMeas();
                        }
                        else
                        {
                            lRes.Trace[0].Impedance.SetAVGToMeas();
                        }
                        // The second trace is checked on its own, because its current collection
                        // can differ from the first trace's.
                        if (lRes.Trace[1].CurrentCollection is BaseSweepTest.TestResults.TraceResults.GainPhaseCollection)
                        {
                            lRes.Trace[1].GainPhase.SetAVGToMeas();
                        }
                        else if (lRes.Trace[1].CurrentCollection is BaseSweepTest.TestResults.TraceResults.ReflectionCollection)
                        {
                            lRes.Trace[1].Reflection.SetAVGToMeas();
                        }
                        else
                        {
                            lRes.Trace[1].Impedance.SetAVGToMeas();
                        }
                    }
                    else if (mBodeApp.Document.TestForms[index].Test.MeasType == MeasurementType.SweepExternalCoupler)
                    {
                        BaseSweepTest.TestResults lRes = mBodeApp.Document.TestForms[index].Test.Results as BaseSweepTest.TestResults;
                        if (lRes.Trace[0].CurrentCollection is BaseSweepTest.TestResults.TraceResults.GainPhaseCollection)
                        {
                            lRes.Trace[0].GainPhase.SetAVGToMeas();
                        }
                        else if (lRes.Trace[0].CurrentCollection is BaseSweepTest.TestResults.TraceResults.ReflectionCollection)
                        {
                            lRes.Trace[0].Reflection.SetAVGToMeas();
                        }
                        else
                        {
                            lRes.Trace[0].Impedance.SetAVGToMeas();
                        }
                        if (lRes.Trace[1].CurrentCollection is BaseSweepTest.TestResults.TraceResults.GainPhaseCollection)
                        {
                            lRes.Trace[1].GainPhase.SetAVGToMeas();
                        }
                        else if (lRes.Trace[1].CurrentCollection is BaseSweepTest.TestResults.TraceResults.ReflectionCollection)
                        {
                            lRes.Trace[1].Reflection.SetAVGToMeas();
                        }
                        else
                        {
                            lRes.Trace[1].Impedance.SetAVGToMeas();
                        }
                    }
                    else if (mBodeApp.Document.TestForms[index].Test.MeasType == MeasurementType.SweepImpAdapters)
                    {
                        BaseSweepTest.TestResults lRes = mBodeApp.Document.TestForms[index].Test.Results as BaseSweepTest.TestResults;
                        if (lRes.Trace[0].CurrentCollection is BaseSweepTest.TestResults.TraceResults.GainPhaseCollection)
                        {
                            lRes.Trace[0].GainPhase.SetAVGToMeas();
                        }
                        else if (lRes.Trace[0].CurrentCollection is BaseSweepTest.TestResults.TraceResults.ReflectionCollection)
                        {
                            lRes.Trace[0].Reflection.SetAVGToMeas();
                        }
                        else
                        {
                            lRes.Trace[0].Impedance.SetAVGToMeas();
                        }
                        if (lRes.Trace[1].CurrentCollection is BaseSweepTest.TestResults.TraceResults.GainPhaseCollection)
                        {
                            lRes.Trace[1].GainPhase.SetAVGToMeas();
                        }
                        else if (lRes.Trace[1].CurrentCollection is BaseSweepTest.TestResults.TraceResults.ReflectionCollection)
                        {
                            lRes.Trace[1].Reflection.SetAVGToMeas();
                        }
                        else
                        {
                            lRes.Trace[1].Impedance.SetAVGToMeas();
                        }
                    }
                    // Redraws the selected test's panel once the averages hold the measured data;
                    // other measurement types reach this line without any copy.
                    mBodeApp.Document.TestForms[index].InitPanel(-1);
                }
            }

            //special case: averaging is off for both traces
            if ((avgTR1On == false) && (avgTR2On == false))
            {
                // With averaging off on both traces there is nothing to wait for, so the reset
                // counts as done even while a measurement is running.
                avgResetPerformed = true;
            }
        }

        private void traceFunctionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CallTraceFunctionDialog();
        }

        private void resetAverageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ResetAVG(false);
        }

        /// <summary>
        /// Resyncs the speed-mode buttons and menu items with the calibration flag each time the
        /// main toolbar repaints, so a change made anywhere else shows up on the next paint.
        /// </summary>
        private void toolStripMain_Paint(object sender, PaintEventArgs e)
        {
            SetSpeedModeEntries(BodeApplication.Document.CalibrationData.UseIntegrationMethod);
        }

        /// <summary>
        /// Shows exactly one of the two speed-mode buttons. When isChecked is true, the High button
        /// is visible and checked and the Normal button is hidden; when it is false, the Normal
        /// button is visible but unchecked and the High button is hidden. The two menu items then
        /// copy their button's state.
        /// </summary>
        private void SetSpeedModeEntries(bool isChecked)
        {
            // Both buttons and both menu items share one caption, so the only difference a user
            // sees is which entry is visible and whether it is checked.
            this.toolStripButtonSpeedyNormal.Text = "High Speed/Full Speed &Mode";

            this.toolStripButtonSpeedyHigh.Text = this.toolStripButtonSpeedyNormal.Text;
            this.speedModeHighToolStripMenuItem.Text = this.toolStripButtonSpeedyNormal.Text;
            this.speedModeNormalToolStripMenuItem.Text = this.toolStripButtonSpeedyNormal.Text;
            if (isChecked == true)
            {
                this.toolStripButtonSpeedyHigh.CheckState = CheckState.Checked;
                this.toolStripButtonSpeedyHigh.Checked = true;
                this.toolStripButtonSpeedyHigh.Visible = this.toolStripButtonSpeedyHigh.Checked;
                this.toolStripButtonSpeedyNormal.CheckState = CheckState.Unchecked;
                this.toolStripButtonSpeedyNormal.Checked = false;
                this.toolStripButtonSpeedyNormal.Visible = false;
            }
            else
            {
                this.toolStripButtonSpeedyNormal.CheckState = CheckState.Unchecked;
                this.toolStripButtonSpeedyNormal.Checked = false;
                this.toolStripButtonSpeedyNormal.Visible = true;
                this.toolStripButtonSpeedyHigh.CheckState = CheckState.Unchecked;
                this.toolStripButtonSpeedyHigh.Checked = false;
                this.toolStripButtonSpeedyHigh.Visible = false;
            }

            // The menu items take their state from the buttons after the branch has run, so menu
            // and toolbar always match.
            this.speedModeHighToolStripMenuItem.CheckState = this.toolStripButtonSpeedyHigh.CheckState;
            this.speedModeHighToolStripMenuItem.Checked = this.toolStripButtonSpeedyHigh.Checked;
            this.speedModeHighToolStripMenuItem.Visible = this.toolStripButtonSpeedyHigh.Visible;

            this.speedModeNormalToolStripMenuItem.CheckState = this.toolStripButtonSpeedyNormal.CheckState;
            this.speedModeNormalToolStripMenuItem.Checked = this.toolStripButtonSpeedyNormal.Checked;
            this.speedModeNormalToolStripMenuItem.Visible = this.toolStripButtonSpeedyNormal.Visible;
        }

        /// <summary>
        /// Flips UseIntegrationMethod, refreshes the toolbar and menu entries from the new value,
        /// and writes the new state to the trace output.
        /// </summary>
        private void OnSpeedMode(object sender, EventArgs e)
        {
            mBodeApp.Document.CalibrationData.UseIntegrationMethod = !mBodeApp.Document.CalibrationData.UseIntegrationMethod;
            SetSpeedModeEntries(mBodeApp.Document.CalibrationData.UseIntegrationMethod);
            if (mBodeApp.Document.CalibrationData.UseIntegrationMethod == true)
            {
                Trace.WriteLine("Integration Method: Enabled");
            }
            else
            {
                Trace.WriteLine("Integration Method: Disabled");
            }
        }

        /// <summary>
        /// Switches the selected test's comment field on or off and shows or hides the comment
        /// toolbar's other items to match.
        /// </summary>
        private void commentToolStripButton_Click(object sender, EventArgs e)
        {
            // save current font state
            Font actFont = mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].GetFontDetails();
            FontStyle actFontStyle = actFont.Style;

            // toggle visibility
            (mBodeApp.Document.SelectedTest.Comments as BaseTest.TestComments).Enabled = !(mBodeApp.Document.SelectedTest.Comments as BaseTest.TestComments).Enabled;
            // The button is toggled here rather than set from Enabled, so the two stay in step
            // only if they agreed beforehand.
            commentToolStripButton.Checked = !commentToolStripButton.Checked;
            // Pushes the new Enabled state to the test form so the comment field is shown or
            // hidden.
            mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].UpdateCommentField();

            // change visibility of toolstrip items
            foreach (ToolStripItem item in toolStripCommentFunction.Items)
            {
                if (item != commentToolStripButton)
                {
                    // Each item other than the toggle button has its visibility flipped, not set,
                    // so these items track the comment state only while they started in step with
                    // it.
                    item.Visible = !item.Visible;
                }
            }

            // update font toolbar visibility
            UpdateFontToolbar();
        }

        /// <summary>
        /// Asks for the opposite of the button's current state, then reads the font back and sets
        /// the button from the actual result, so the button shows what was applied even if the
        /// change had no effect. The italic and underline handlers below follow the same pattern.
        /// </summary>
        private void commentBoldtoolStripButton_Click(object sender, EventArgs e)
        {
            // change boldness
            mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].ChangeFontStyle(FontStyle.Bold, !commentBoldtoolStripButton.Checked);
            Font tempFont = mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].GetFontDetails();
            FontStyle tempFontStyle = tempFont.Style;

            // update status on button
            commentBoldtoolStripButton.Checked = tempFont.Bold;
        }

        private void commentItalictoolStripButton_Click(object sender, EventArgs e)
        {
            // change italic
            mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].ChangeFontStyle(FontStyle.Italic, !commentItalictoolStripButton.Checked);
            Font tempFont = mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].GetFontDetails();
            FontStyle tempFontStyle = tempFont.Style;

            // update status on button
            commentItalictoolStripButton.Checked = tempFont.Italic;
        }

        private void commentUnderlinetoolStripButton_Click(object sender, EventArgs e)
        {
            // change underlined
            mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].ChangeFontStyle(FontStyle.Underline, !commentUnderlinetoolStripButton.Checked);
            Font tempFont = mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].GetFontDetails();
            FontStyle tempFontStyle = tempFont.Style;

            // update status on button
            commentUnderlinetoolStripButton.Checked = tempFont.Underline;
        }

        /// <summary>
        /// Event-handler form of UpdateFontToolbar, so it can be attached to events that carry
        /// sender and EventArgs.
        /// </summary>
        public void UpdateFontToolbarEvent(object objSender, EventArgs e)
        {
            UpdateFontToolbar();
        }

        /// <summary>
        /// Loads the font toolbar from the selected test's comment font while comments are enabled;
        /// otherwise it clears the style buttons.
        /// </summary>
        public void UpdateFontToolbar()
        {
            if ((mBodeApp.Document.SelectedTest.Comments as BaseTest.TestComments).Enabled)
            {
                // update button status
                Font actFont = mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].GetFontDetails();
                FontStyle actFontStyle = actFont.Style;

                if (mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].MultipleFontComment)
                {
                    // When the comment contains more than one font, no single name fits, so the
                    // font box shows no selection.
                    fontToolStripComboBox.SelectedIndex = -1;
                }
                else
                {
                    fontToolStripComboBox.SelectedItem = actFont.Name;
                }
                // A size of 1 is treated as "no single size", and the size box is left empty.
                if (actFont.Size == 1)
                {
                    fontSizeToolStripComboBox.SelectedIndex = -1;
                }
                else
                {
                    // Selects the size box by its whole-number text. Convert.ToInt32 rounds to the
                    // nearest integer, with halves going to the even value: 12f gives "12", 10.5f
                    // gives "10", and 11.5f gives "12".
                    fontSizeToolStripComboBox.SelectedItem = Convert.ToInt32(actFont.Size).ToString();
                }

                commentBoldtoolStripButton.Checked = actFont.Bold;
                commentItalictoolStripButton.Checked = actFont.Italic;
                commentUnderlinetoolStripButton.Checked = actFont.Underline;
            }
            else
            {
                foreach (ToolStripItem item in toolStripCommentFunction.Items)
                {
                    // Only runs when the comment toggle button is unchecked, and then unchecks
                    // every other button on the comment toolbar.
                    if ((item != commentToolStripButton) && (!commentToolStripButton.Checked))
                    {
                        // Compares the exact type name, so only plain ToolStripButton items are
                        // affected; combo boxes and any subclassed buttons are left alone.
                        if (item.GetType().Name == "ToolStripButton")
                        {
                            (item as ToolStripButton).Checked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the font when Return is pressed, but only if the chosen name exactly matches an
        /// installed font family (a case-sensitive string compare).
        /// </summary>
        private void fontToolStripComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && fontToolStripComboBox.SelectedItem != null)
            {

                bool fontFound = false;
                // Scans every installed family without stopping early; a single match is enough
                // for fontFound to be true.
                InstalledFontCollection fonts = new InstalledFontCollection();
                foreach (FontFamily fontFamily in fonts.Families)
                {
                    if (fontFamily.Name == fontToolStripComboBox.SelectedItem.ToString())
                    {
                        fontFound = true;
                    }
                }

                if (fontFound == true)
                {
                    mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].ChangeFont(fontToolStripComboBox.SelectedItem.ToString());
                }
            }
        }

        /// <summary>
        /// Activates the selected test form and calls SelectHRTB before any font change, so those
        /// steps happen even when the drop-down closes with nothing selected.
        /// </summary>
        private void fontToolStripComboBox_DropDownClosed(object sender, EventArgs e)
        {
            mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].Activate();
            mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].SelectHRTB();
            if (fontToolStripComboBox.SelectedItem != null)
            {
                mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].ChangeFont(fontToolStripComboBox.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Unlike the font box, this does nothing at all, not even form activation, when no size is
        /// selected.
        /// </summary>
        private void fontSizeToolStripComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (fontSizeToolStripComboBox.SelectedIndex != -1)
            {
                mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].Activate();
                mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].SelectHRTB();
                // The size item is text such as "14", which Convert.ToSingle turns into 14f for
                // ChangeFontSize.
                mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].ChangeFontSize(Convert.ToSingle(fontSizeToolStripComboBox.SelectedItem));
            }
        }

        /// <summary>
        /// Read-only access to the toolbars, for code outside this form.
        /// </summary>
        public ToolStrip ToolStripMainFunctions
        {
            get
            {
                return toolStripMainFunctions;
            }
        }

        public ToolStrip ToolStripMeasurementModes
        {
            get
            {
                return toolStripMeasurementModes;
            }
        }

        public ToolStrip ToolStripCommentFunction
        {
            get
            {
                return toolStripCommentFunction;
            }
        }

        public ToolStrip ToolStripProbeCal
        {
            get
            {
                return toolStripProbeCal;
            }
        }

        public ToolStrip ToolStripUserCal
        {
            get
            {
                return toolStripUserCal;
            }
        }

        public ToolStrip ToolStripTraceFunction
        {
            get
            {
                return toolStripTraceFunction;
            }
        }

        /// <summary>
        /// Each toolbar has two menu entries. The setter checks or unchecks both, while the getter
        /// reads only the first. The properties below use the same pairing.
        /// </summary>
        public bool ToolStripItemMainFunctionChecked
        {
            get
            {
                return toolStripMenuItemMainFunction.Checked;
            }
            set
            {
                toolStripMenuItemMainFunction.Checked = value;
                toolStripMenuItemMainFunction1.Checked = value;
            }
        }

        public bool ToolStripItemUserCalChecked
        {
            get
            {
                return toolStripMenuItemUserCalibration.Checked;
            }
            set
            {
                toolStripMenuItemUserCalibration.Checked = value;
                toolStripMenuItemUserCalibration1.Checked = value;
            }
        }

        public bool ToolStripItemProbeCalChecked
        {
            get
            {
                return toolStripMenuItemProbeCalibration.Checked;
            }
            set
            {
                toolStripMenuItemProbeCalibration.Checked = value;
                toolStripMenuItemProbeCalibration1.Checked = value;
            }
        }

        public bool ToolStripItemTraceFunctionChecked
        {
            get
            {
                return toolStripMenuItemTraceFunctions.Checked;
            }
            set
            {
                toolStripMenuItemTraceFunctions.Checked = value;
                toolStripMenuItemTraceFunctions1.Checked = value;
            }
        }

        public bool ToolStripItemMeasurementModesChecked
        {
            get
            {
                return toolStripMenuItemMeasurementModes.Checked;
            }
            set
            {
                toolStripMenuItemMeasurementModes.Checked = value;
                toolStripMenuItemMeasurementModes1.Checked = value;
            }
        }

        public bool ToolStripItemCommentFunctionChecked
        {
            get
            {
                return toolStripMenuItemCommentFunctions.Checked;
            }
            set
            {
                toolStripMenuItemCommentFunctions.Checked = value;
                toolStripMenuItemCommentFunctions1.Checked = value;
            }
        }

        public ToolStripMenuItem ToolStripMenuItemMeasurementModes
        {
            get
            {
                return measurementToolStripMenuItem;
            }
        }

        /// <summary>
        /// Shows or hides the main toolbar to match the clicked entry's Checked state. Both entries
        /// for a toolbar share the same logic, and only this handler's twin item is left for the
        /// Checked properties to sync.
        /// </summary>
        private void toolStripMenuItemMainFunction_Click(object sender, EventArgs e)
        {
            mToolStripController.setToolStripVisible(ToolStripController.ToolStripeType.Main, (sender as ToolStripMenuItem).Checked);
            // Only the main, measurement-modes and comment toolbars call CheckToolStripSplitter
            // after a change; the user-cal, probe-cal and trace-function handlers do not.
            CheckToolStripSplitter();
        }

        private void toolStripMenuItemMainFunction1_Click(object sender, EventArgs e)
        {
            mToolStripController.setToolStripVisible(ToolStripController.ToolStripeType.Main, (sender as ToolStripMenuItem).Checked);
            CheckToolStripSplitter();
        }

        private void toolStripMenuItemMeasurementModes_Click(object sender, EventArgs e)
        {
            mToolStripController.setToolStripVisible(ToolStripController.ToolStripeType.MeasurementModes, (sender as ToolStripMenuItem).Checked);
            CheckToolStripSplitter();
        }

        private void toolStripMenuItemMeasurementModes1_Click(object sender, EventArgs e)
        {
            mToolStripController.setToolStripVisible(ToolStripController.ToolStripeType.MeasurementModes, (sender as ToolStripMenuItem).Checked);
            CheckToolStripSplitter();
        }

        /// <summary>
        /// Shows or hides the user calibration toolbar without rechecking the splitter.
        /// </summary>
        private void toolStripMenuItemUserCalibration_Click(object sender, EventArgs e)
        {
            mToolStripController.setToolStripVisible(ToolStripController.ToolStripeType.UserCal, (sender as ToolStripMenuItem).Checked);
        }

        private void toolStripMenuItemUserCalibration1_Click(object sender, EventArgs e)
        {
            mToolStripController.setToolStripVisible(ToolStripController.ToolStripeType.UserCal, (sender as ToolStripMenuItem).Checked);
        }

        private void toolStripMenuItemProbeCalibration_Click(object sender, EventArgs e)
        {
            mToolStripController.setToolStripVisible(ToolStripController.ToolStripeType.ProbeCal, (sender as ToolStripMenuItem).Checked);
        }

        private void toolStripMenuItemProbeCalibration1_Click(object sender, EventArgs e)
        {
            mToolStripController.setToolStripVisible(ToolStripController.ToolStripeType.ProbeCal, (sender as ToolStripMenuItem).Checked);
        }


        /// <summary>
        /// Shows or hides the trace functions toolbar without rechecking the splitter.
        /// </summary>
        private void toolStripMenuItemTraceFunctions_Click(object sender, EventArgs e)
        {
            mToolStripController.setToolStripVisible(ToolStripController.ToolStripeType.TraceFunctions, (sender as ToolStripMenuItem).Checked);
        }

        private void toolStripMenuItemTraceFunctions1_Click(object sender, EventArgs e)
        {
            mToolStripController.setToolStripVisible(ToolStripController.ToolStripeType.TraceFunctions, (sender as ToolStripMenuItem).Checked);
        }

        private void toolStripMenuItemCommentFunctions_Click(object sender, EventArgs e)
        {
            mToolStripController.setToolStripVisible(ToolStripController.ToolStripeType.CommentFunction, (sender as ToolStripMenuItem).Checked);
            CheckToolStripSplitter();
        }

        private void toolStripMenuItemCommentFunctions1_Click(object sender, EventArgs e)
        {
            mToolStripController.setToolStripVisible(ToolStripController.ToolStripeType.CommentFunction, (sender as ToolStripMenuItem).Checked);
            CheckToolStripSplitter();
        }

        private void spectrumToolStripMenuItem_EnabledChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Creates the toolbar controller lazily on the first size change and checks the splitter
        /// once; after that, every resize only corrects the toolbar margins.
        /// </summary>
        private void MainFrame_SizeChanged(object sender, EventArgs e)
        {
            if (mToolStripController == null)
            {
                mToolStripController = new ToolStripController(this);
                CheckToolStripSplitter();
            }
            mToolStripController.CorrectToolStripMargin();
        }

        /// <summary>
        /// Shows every toolbar, rechecks the splitter and margins, and then ticks every menu entry
        /// to match; the context-menu and main-menu versions of this handler are identical.
        /// </summary>
        private void toolStripMenuItemEnableAllToolbars1_Click(object sender, EventArgs e)
        {
            mToolStripController.EnableAllToolstrips();
            CheckToolStripSplitter();
            mToolStripController.CorrectToolStripMargin();
            UpdateToolStripChecked();
        }

        private void toolStripMenuItemEnableAllToolbars_Click(object sender, EventArgs e)
        {
            mToolStripController.EnableAllToolstrips();
            CheckToolStripSplitter();
            mToolStripController.CorrectToolStripMargin();
            UpdateToolStripChecked();
        }

        /// <summary>
        /// Ticks every plain ToolStripMenuItem in both toolbar menus except each menu's own "enable
        /// all" entry. The exact type check skips separators and any other item types.
        /// </summary>
        private void UpdateToolStripChecked()
        {
            foreach (ToolStripItem item in contextMenuStripToolBars.Items)
            {
                if (item.GetType() == typeof(ToolStripMenuItem) && item != toolStripMenuItemEnableAllToolbars1)
                {
                    (item as ToolStripMenuItem).Checked = true;
                }
            }
            foreach (ToolStripItem item in toolbarsToolStripMenuItem.DropDownItems)
            {
                if (item.GetType() == typeof(ToolStripMenuItem) && item != toolStripMenuItemEnableAllToolbars)
                {
                    (item as ToolStripMenuItem).Checked = true;
                }
            }
        }

        /// <summary>
        /// Device calibration: forces an internal calibration and reconnects only when the device
        /// is offline.
        /// </summary>
        private void OnClickDeviceCalibration(object sender, EventArgs e)
        {
            selectAndInitDevice(false, true);
        }

        /// <summary>
        /// Returns true whenever reconnectAlways is set, and otherwise only when the device is
        /// offline: (true, x) gives true, (false, false) gives true, and (false, true) gives false.
        /// </summary>
        private bool shallWeReconnectDevice(bool reconnectAlways, bool isOnline)
        {
         if (reconnectAlways)
            {
                return true;
            }
          return !isOnline;
        }
   
        private void selectAndInitDevice(bool allwaysReconnectDevice, bool forceInternalCalibration)
        {
            // The forced-calibration flag is set before InitDevice, which runs further down.
            mBodeApp.Calibrator.ForceInternalCalibration = forceInternalCalibration;
            this.Cursor = Cursors.WaitCursor;
            statusStripMain.Invalidate();

            // The measurement is stopped and pending field edits are applied before the device is
            // touched.
            StopMeasurement();
            PerformFieldChanges();

            if (shallWeReconnectDevice(allwaysReconnectDevice, mBodeApp.IsOnline))
            {
                // Saves a copy of the current device setup, because scanning replaces
                // SelectedDevice with the first device found; the copy is then written back onto
                // the new device.
                BodeDevice devCopy = new BodeDevice(mBodeApp.Document.SelectedDevice);
                mBodeApp.ScanAndSelectFirstDevice();
                mBodeApp.Document.SelectedDevice.CopyDeviceSetup(devCopy);
            }
            // The device is initialised whether or not a reconnect took place.
            mBodeApp.InitDevice(true, this);
            if (mBodeApp.IsOnline)
            {
                BodeIPCClient.Instance.UseBodeHardware();
                EnableStartStopControls();
                // Every measurement type other than a plain Sweep gets DisableSingleMeasurement,
                // including the coupler and adapter sweep types.
                if (mBodeApp.Document.SelectedTest.MeasType != MeasurementType.Sweep)
                {
                    DisableSingleMeasurement();
                }
                // Measurement restarts straight away only if the selected test form allows it.
                if (mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].MeasuringAllowed())
                {
                    StartMeasurement(true);
                }
            }
            else
            {
                DisableStartStopControls();
            }
            // Ends by refreshing the property grid and clearing the status text, then restores the
            // default cursor that was set to a wait cursor at the start.
            UpdateSelectedPropertyGrid();
            toolStripStatusText.Text = "";
            statusStripMain.Invalidate();
            this.Cursor = Cursors.Default;
        }


        /// <summary>
        /// Refreshes the calibration status whenever this menu item is clicked.
        /// </summary>
        private void calibratonToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateCalibrationStatus();
        }

        private void calDialog_CalibrationStatusBarUpdate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Keeps the status display current whenever the calibration data signals an update.
        /// </summary>
        private void CalibrationData_CalibrationDataUpdate(object sender, EventArgs e)
        {
            UpdateCalibrationStatus();
        }

        /// <summary>
        /// Returns the index of the first dropped path that exists and has a .bode, .boa, .bodz or
        /// .bodex extension (compared without regard to case), and passes its path out. For
        /// example, dropping ["a.txt", "b.BODE"] returns 1 with bodeFileName "b.BODE". It returns
        /// -1 when there is no file-drop data, no path matches, or an exception is raised, and
        /// bodeFileName then stays empty.
        /// </summary>
        private int DraggingBodeFiles(IDataObject data, out string bodeFileName)
        {
            int cntFound = -1;

            bodeFileName = string.Empty;
            try
            {
                Array listFilesToDrag = (Array)data.GetData(DataFormats.FileDrop);
                if (listFilesToDrag != null)
                {
                    for (int idx = 0; idx < listFilesToDrag.GetLength(0); idx++)
                    {
                        string fileToDrag = listFilesToDrag.GetValue(idx).ToString();
                        Trace.WriteLine(string.Format("Try to drag file '{0}'", fileToDrag));
                        FileInfo fInfo = new FileInfo(fileToDrag);
                        if (fInfo.Exists == true)
                        {
                            if (fInfo.Extension.ToLower() == ".bode" || fInfo.Extension.ToLower() == ".boa" || fInfo.Extension.ToLower() == ".bodz" || fInfo.Extension.ToLower() == ".bodex")
                            {
                                Trace.WriteLine(string.Format("The file to be dragged has a valid extension '{0}'", fInfo.Extension));
                                bodeFileName = fileToDrag;
                                cntFound = idx;
                                // Stops at the first match, so any later valid files in the same
                                // drop are ignored.
                                break;
                            }
                        }
                        Trace.WriteLine(string.Format("The file to be dragged has an invalid extension '{0}'", fInfo.Extension));
                    }
                }
            }
            catch (System.Exception Ex)
            {
                Trace.WriteLine("MainFrame.DraggingBodeFiles run into an ugly exception " + Ex.Message);
                cntFound = -1;
            }

            return cntFound;
        }

        /// <summary>
        /// Counts the visible forms in Application.OpenForms, this main window included, so a value
        /// above 1 means some other window is showing.
        /// </summary>
        private int NumberOfOpenForms
        {
            get
            {
                int retVal = 0;
                if (Application.OpenForms.Count > 0)
                {
                    for (int idx = 0; idx < Application.OpenForms.Count; idx++)
                    {
                        if (Application.OpenForms[idx].Visible == true)
                        {
                            retVal += 1;
                        }
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Allows a copy drop only for a valid file while no other visible form is open and
        /// mFileDialogIsOpen is false; every other case sets DragDropEffects.None.
        /// </summary>
        private void MainFrame_DragEnter(object sender, DragEventArgs e)
        {
            string bodeFileName = string.Empty;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if (DraggingBodeFiles(e.Data, out bodeFileName) > -1)
                {
                    if (NumberOfOpenForms > 1 || mFileDialogIsOpen == true)
                    {
                        e.Effect = DragDropEffects.None;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.Copy;
                    }
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// WinForms raises DragDrop only when DragEnter set an effect other than None, so the
        /// open-form check is not repeated here. The data is scanned again to get the file name,
        /// and exceptions are written to the trace output instead of being passed on.
        /// </summary>
        private void MainFrame_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                string bodeFileName;
                int cntFound = DraggingBodeFiles(e.Data, out bodeFileName);
                if (cntFound > -1)
                {
                    // Opens the file with the measurement stopped; the user option decides whether
                    // changes to the current file are checked for first.
                    OpenFileWithStoppedMeasurement(bodeFileName, Options.Default.GeneralDragAndDropCheckForFileChanges);
                }
            }
            catch (System.Exception Ex)
            {
                Trace.WriteLine("Error in DragDrop function: " + Ex.Message);
            }
        }

        private void clearThisListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Empties the stored recent-files list in the application settings.
            Settings.Default.RecentFiles.Clear();
        }
    }
}
