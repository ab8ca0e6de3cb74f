/*
 * Feeds newly measured sweep points of two traces into the chart and handles the Y-scale and
 * unwrapped-phase text boxes of the sweep panel. ImmediatelyUpdatePanel takes the invalidated
 * point indices that each trace's results collect, keeps those that fit the trace's measurement
 * mode, and turns them into chart rows (x, y or real, imaginary, plus a mirror-index column). It
 * pushes those rows to the matching chart signal, clears the index lists and updates the
 * data-to-memory buttons. The Y-scale handlers share per-trace arrays indexed 0 and 1: Enter
 * stores the old value, Changed applies a new one to the diagram scaling and trace settings and
 * marks it validated, LostFocus marks the focus loss, and CheckFocus acts once both marks are set.
 * The unwrapped-phase handler clamps an entered frequency to the sweep range, keeps start and stop
 * in sweep order and stores the matching point index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.Chart;
using Velteto.BodeAnalyzer.Controls;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    /// <summary>
    /// The base class of a measurement panel form.
    /// </summary>
    public partial class BaseSweepForm : BaseTestForm
    {
        #region Form and test implementation

        /// <summary>
        /// Updates the chart panel with the data of the result object of the test.
        /// </summary>
        public override void ImmediatelyUpdatePanel()
        {
            // Both casts assume the test is a sweep test, because results and settings are used
            // below without a null check.
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            BaseSweepTest.BaseSweepTestSettings settings = mTest.Settings as BaseSweepTest.BaseSweepTestSettings;

            // Returning here skips the clearing of the invalid-index lists at the end, so the
            // pending points are still there on a later call.
            if (gChartPanel == null)
            {
                return;
            }
            // The chart's sweep settings are refreshed even when the length check below stops the
            // update.
            UpdateChartSweepSettings();

            // If the result frequency count differs from the configured frequency count, nothing
            // is drawn, and the invalid-index lists are kept.
            if (results.Frequency.Length != settings.Frequencies.Length)
            {
                return;
            }

            // Set as soon as either trace has new data for its mode, so the chart is repainted
            // once after both traces are handled.
            bool traceSomeValueChanged = false;
            double minXVal = 0;
            double maxXVal = 0;

            // Exactly two traces, index 0 and 1; the same index picks the chart signal number (i +
            // 1) and the extra-row slot in uPhaseValues.
            for (short i = 0; i < 2; i++)
            {
                var trace = results.Trace[i];

                // All reads through the trace indexer and GetValue in this pass use the
                // measurement read-out mode.
                trace.ReadMode = BaseSweepTest.TestResults.TraceResults.ReadOutMode.Measurement;
                ChartConstantsEnums.SignalType signalType;
                String traceSignalName = "";
                // A trace shown from memory draws nothing here; only its restart flag is cleared,
                // and its invalid indices are still dropped by the clearing at the end.
                if (trace.DisplayMode == BaseSweepTest.TestResults.DisplayMode.Memory)
                {
                    signalType = ChartConstantsEnums.SignalType.Memory;
                    traceSignalName = "Memory ";
                    trace.MeasurementRestarted = false;
                    continue;
                }
                else if (trace.DisplayMode == BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)
                {
                    signalType = ChartConstantsEnums.SignalType.Calc;
                    traceSignalName = ChartMapper.MathModeId(trace.DisplayMode.ToString(), "Calc", " ");
                }
                else if (trace.DisplayMode == BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory)
                {
                    signalType = ChartConstantsEnums.SignalType.Calc;
                    traceSignalName = ChartMapper.MathModeId(trace.DisplayMode.ToString(), "Calc", " ");
                }
                else if (trace.DisplayMode == BaseSweepTest.TestResults.DisplayMode.DataMinusMemory)
                {
                    signalType = ChartConstantsEnums.SignalType.Calc;
                    traceSignalName = ChartMapper.MathModeId(trace.DisplayMode.ToString(), "Calc", " ");
                }
                else if (trace.DisplayMode == BaseSweepTest.TestResults.DisplayMode.DataPlusMemory)
                {
                    signalType = ChartConstantsEnums.SignalType.Calc;
                    traceSignalName = ChartMapper.MathModeId(trace.DisplayMode.ToString(), "Calc", " ");
                }
                else
                {
                    // Any other display mode is plain data, so the signal name below becomes "Data
                    // 1" or "Data 2".
                    signalType = ChartConstantsEnums.SignalType.Data;
                    traceSignalName = "Data ";
                }
                // New data counts only if it matches the trace's mode: a Gain trace reacts to
                // NewGainPhase, every other mode to NewImpedance. Both flags are cleared next
                // whatever the result, so a flag for the other mode is dropped.
                var newImpGain = (trace.NewGainPhase && trace.MeasurementMode == BaseTest.MeasurementMode.Gain) ||
                                 (trace.NewImpedance && trace.MeasurementMode != BaseTest.MeasurementMode.Gain);

                trace.NewImpedance = false;
                trace.NewGainPhase = false;

                if (newImpGain)
                {
                    int lastIndex = results.Frequency.Length - 1;
                    traceSomeValueChanged = true;

                    // This first array is sized by all invalid entries, but it is replaced below
                    // by one sized to the filtered indices. uPhaseValues holds at most one extra
                    // single-row array per trace.
                    int[] dim = {trace.InvalidIdx.Count, 3};
                    Array values = Array.CreateInstance(typeof (double), dim);

                    int[] dimUPhase = {1, 3};
                    Array[] uPhaseValues = new Array[2];
                    
                    int j;
                    LinkedList<int> updateIdx;

                    updateIdx = new LinkedList<int>();

                    // Keeps only entries whose task type matches the mode (Impedance tasks for any
                    // non-Gain mode, Gain tasks for Gain). After a restart, entries are skipped
                    // until one with index 0 arrives; that entry clears MeasurementRestarted, so
                    // it and all later entries pass. Example: restarted trace with indices 5, 6,
                    // 0, 1 gives updateIdx 0, 1.
                    foreach (BaseSweepTest.TestResults.TraceResults.InvalidType invalidData in trace.InvalidIdx)
                    {
                        if (IsImpedanceBasedMode(trace.MeasurementMode) && invalidData.TaskType == MeasTaskType.Impedance)
                        {
                            if (!trace.MeasurementRestarted || invalidData.Index == 0)
                            {
                                if (trace.MeasurementRestarted)
                                {
                                    trace.MeasurementRestarted = false;
                                }
                                updateIdx.AddLast(invalidData.Index);
                            }
                        }
                        else if (IsGainBasedMode(trace.MeasurementMode) && invalidData.TaskType == MeasTaskType.Gain)
                        {
                            if (!trace.MeasurementRestarted || invalidData.Index == 0)
                            {
                                if (trace.MeasurementRestarted)
                                {
                                    trace.MeasurementRestarted = false;
                                }
                                updateIdx.AddLast(invalidData.Index);
                            }
                        }
                    }

                    // If no entry passed the filter, this trace gets no chart update, although
                    // traceSomeValueChanged is already set.
                    if (updateIdx.Count != 0)
                    {
                        // One row per kept index, with three columns: x (frequency or real part),
                        // y (value or imaginary part) and the distance to mirrorIndex; j is the
                        // next row to fill.
                        dim = new int[] {updateIdx.Count, 3};
                        values = Array.CreateInstance(typeof (double), dim);

                        j = 0;

                        foreach (int listvalue in updateIdx)
                        {
                            int idx = listvalue;
                            // idx2 stays -1 unless the last sweep point needs its own extra row;
                            // memSlot is always 0 in this method.
                            int idx2 = -1,
                                memSlot = 0;

                            // Setting both X markers to -1 makes the next min and max checks below
                            // take the first value unconditionally, so min/max tracking starts
                            // over with each new sweep.
                            if (idx == 0) //it is (normaly) an 1->1 sweep measurement, so if just that point has changed, rescaling is neccessary!
                            {
                                maxXTrace1 = -1.0;
                                minXTrace1 = -1.0;
                            }
                            // When the last point arrives with no restart pending, the completion
                            // flag of the matching mode is set from the validity of the data
                            // arrays; a non-Gain mode counts as complete if any of the impedance,
                            // admittance or reflection arrays is valid.
                            if (idx == lastIndex && trace.MeasurementMode == BaseTest.MeasurementMode.Gain &&
                                !trace.MeasurementRestarted)
                            {
                                trace.SweepGainCompleted = trace.GainPhase.IsDataArrayValid();
                            }
                            else if (idx == lastIndex && trace.MeasurementMode != BaseTest.MeasurementMode.Gain &&
                                     !trace.MeasurementRestarted)
                            {
                                trace.SweepImpCompleted = trace.Impedance.IsDataArrayValid() ||
                                                          trace.Admittance.IsDataArrayValid() ||
                                                          trace.Reflection.IsDataArrayValid();
                            }
                            // Tg and QTg formats draw each point one index earlier, wrapping index
                            // 0 to the last index. When the last point arrives, idx2 keeps that
                            // index so it is drawn too, as a separate row. Example with 101
                            // points: index 100 draws 99 and extra row 100; index 0 draws 100.
                            if (IsTgRelatedMode(trace.FormatMode))
                            {
                                if (idx == results.Frequency.Length - 1)
                                {
                                    idx2 = results.Frequency.Length - 1;
                                }
                                idx--;
                                if (idx < 0)
                                {
                                    idx = results.Frequency.Length - 1;
                                }
                            }

                            // Indices beyond the frequency array are skipped and j is not
                            // advanced, so the matching rows of values keep the zeros that
                            // Array.CreateInstance fills in.
                            if (idx < results.Frequency.Length)
                            {
                                // Cartesian formats get frequency and the formatted value from
                                // GetValue; Polar, Smith and Nyquist get the real and imaginary
                                // parts of the point instead.
                                if (trace.FormatMode != BaseTest.FormatMode.Polar &&
                                    trace.FormatMode != BaseTest.FormatMode.Smith &&
                                    trace.FormatMode != BaseTest.FormatMode.Nyquist)
                                {
                                    double value;
                                    value = GetValue(trace, idx, memSlot);
                                    values.SetValue(results.Frequency[idx], j, 0);
                                    values.SetValue(value, j, 1);
                                    values.SetValue(Math.Abs(mirrorIndex - idx), j, 2);
                                    if (idx2 >= 0)
                                    {
                                        // A new single-row array is built each time idx2 is set;
                                        // it is sent after the main rows for this trace.
                                        uPhaseValues[i] = Array.CreateInstance(typeof (double), dimUPhase);
                                        value = GetValue(trace, idx2, memSlot);
                                        uPhaseValues[i].SetValue(results.Frequency[idx2], 0, 0);
                                        uPhaseValues[i].SetValue(value, 0, 1);
                                        uPhaseValues[i].SetValue(Math.Abs(mirrorIndex - idx2), 0, 2);
                                    }
                                }
                                else
                                {
                                    values.SetValue(trace[idx, memSlot].Real, j, 0);
                                    values.SetValue(trace[idx, memSlot].Imag, j, 1);
                                    values.SetValue(Math.Abs(mirrorIndex - idx), j, 2);
                                }
                                j++;

                                // Min and max tracking uses GetValue in every format, which gives
                                // 0 for the polar-type formats. These fields are shared by both
                                // traces, since the loop writes them for i 0 and 1.
                                double val = GetValue(trace, idx, memSlot);
                                if (val > maxYTrace1 || maxXTrace1 < 0)
                                {
                                    maxYTrace1 = val;
                                    maxXTrace1 = results.Frequency[idx];
                                }
                                if (val < minYTrace1 || minXTrace1 < 0)
                                {
                                    minYTrace1 = val;
                                    minXTrace1 = results.Frequency[idx];
                                }

                                if (minXVal == 0)
                                {
                                    minXVal = results.Frequency[idx];
                                    maxXVal = results.Frequency[idx];
                                }
                                else
                                {
                                    minXVal = Math.Min(results.Frequency[idx], minXVal);
                                    maxXVal = Math.Max(results.Frequency[idx], maxXVal);
                                }
                            }
                        }

                        // Looks up the chart signal by trace number, signal type and name, e.g.
                        // trace 1, Data, "Data 1"; a column of -1 means there is no such signal,
                        // and the trace is then not updated.
                        gChartPanel.ChartMapper.GetSignal(
                            i + 1, signalType, traceSignalName + (i + 1),
                            out var actual, out var column);

                        // Only a selected trace with a found column is drawn: overload text first,
                        // then the rows, then an update request, then the extra Tg row, whose slot
                        // is cleared after use.
                        if (gChartPanel.TraceIsSelected(i) && column > -1)
                        {
                            gChartPanel.GetActiveBaseSweep(actual).UpdateOverload(GetOverloadText());

                            gChartPanel.GetActiveBaseSweep(actual).UpdateValue(column, values);
                            gChartPanel.ChartUpdater.RequestUpdate(i, false);
                            if (uPhaseValues[i] != null)
                            {
                                gChartPanel.GetActiveBaseSweep(actual).UpdateValue(column, uPhaseValues[i]);
                                uPhaseValues[i] = null;
                            }
                        }
                    }
                }
            }

            // Both lists are cleared after every pass that gets this far, so entries filtered out
            // above (wrong task type, or before a restart's index 0) are dropped, not kept.
            results.Trace[0].InvalidIdx.Clear();
            results.Trace[1].InvalidIdx.Clear();

            // One repaint and grid update for both traces together, only when some trace had new
            // data.
            if (traceSomeValueChanged)
            {
                gChartPanel.Invalidate();
                gChartPanel.Update();
                gChartPanel.UpdateGrid();
            }

            {
                // Each data-to-memory button follows the completion flag of its trace's mode. A
                // change of state also refreshes the selected indexes and task type. A disabled
                // trace forces its button off without that refresh.
                bool newState = results.Trace[0].MeasurementMode == BaseTest.MeasurementMode.Gain
                                    ? results.Trace[0].SweepGainCompleted
                                    : results.Trace[0].SweepImpCompleted;
                if (buttonDataMem1.Enabled != newState && results.Trace[0].Enabled)
                {
                    buttonDataMem1.Enabled = newState;
                    UpdateSelectedIndexes();
                    UpdateTaskType();
                }
                newState = results.Trace[1].MeasurementMode == BaseTest.MeasurementMode.Gain
                               ? results.Trace[1].SweepGainCompleted
                               : results.Trace[1].SweepImpCompleted;
                if (buttonDataMem2.Enabled != newState && results.Trace[1].Enabled)
                {
                    buttonDataMem2.Enabled = newState;
                    UpdateSelectedIndexes();
                    UpdateTaskType();
                }
                if (!results.Trace[0].Enabled)
                {
                    buttonDataMem1.Enabled = false;
                }
                if (!results.Trace[1].Enabled)
                {
                    buttonDataMem2.Enabled = false;
                }
            }
        }

        private bool IsTgRelatedMode(BaseTest.FormatMode mode)
        {
            return mode == BaseTest.FormatMode.Tg || mode == BaseTest.FormatMode.QTg;
        }

        /// <summary>
        /// Every mode other than Gain counts as impedance-based, so this predicate and
        /// IsGainBasedMode are exact opposites.
        /// </summary>
        private bool IsImpedanceBasedMode(BaseTest.MeasurementMode measurementMode)
        {
            return measurementMode != BaseTest.MeasurementMode.Gain;
        }

        private bool IsGainBasedMode(BaseTest.MeasurementMode measurementMode)
        {
            return measurementMode == BaseTest.MeasurementMode.Gain;
        }

        /// <summary>
        /// Gets the value for the given format from a single value, e.g. frequency point.
        /// </summary>
        /// <param name="trace">The trace to be used.</param>
        /// <param name="index">The index of the frequency.</param>
        /// <param name="memorySlot">The index of the memory slot. This value is normally null.</param>
        /// <returns>The value from the frequency representative.</returns>
        private double GetValue(BaseSweepTest.TestResults.TraceResults trace, int index, int memorySlot)
        {
            // A missing point gives NaN. Polar, Smith, Nyquist and any format not listed give 0.0,
            // because those are drawn from real and imaginary parts. The two phase formats return
            // the unwrapped angle only when UnwrappedPhaseChecked is set.
            ComplexDBTg frequencyRepresentative = trace[index, memorySlot];
            if (frequencyRepresentative == null) return double.NaN;

            switch (trace.FormatMode)
            {
                case BaseTest.FormatMode.Mag:
                    return frequencyRepresentative.Abs;
                case BaseTest.FormatMode.MagDB:
                    return frequencyRepresentative.AbsDB;
                case BaseTest.FormatMode.Phase:
                    {
                        if (!trace.UnwrappedPhaseChecked)
                        {
                            return frequencyRepresentative.ArgDeg;
                        }
                        else
                        {
                            return frequencyRepresentative.ArgDegUnwrapped;
                        }
                    }
                case BaseTest.FormatMode.PhaseRad:
                    {
                        if (!trace.UnwrappedPhaseChecked)
                        {
                            return frequencyRepresentative.ArgRad;
                        }
                        else
                        {
                            return frequencyRepresentative.ArgRadUnwrapped;
                        }
                    }
                case BaseTest.FormatMode.Polar:
                    return 0.0;
                case BaseTest.FormatMode.Smith:
                    return 0.0;
                case BaseTest.FormatMode.Real:
                    return frequencyRepresentative.Real;
                case BaseTest.FormatMode.Imag:
                    return frequencyRepresentative.Imag;
                case BaseTest.FormatMode.Tg:
                    return frequencyRepresentative.Tg;
                case BaseTest.FormatMode.VSWR:
                    return frequencyRepresentative.VSWR;
                case BaseTest.FormatMode.Rs:
                    return frequencyRepresentative.Rs;
                case BaseTest.FormatMode.Ls:
                    return frequencyRepresentative.Ls;
                case BaseTest.FormatMode.Cs:
                    return frequencyRepresentative.Cs;
                case BaseTest.FormatMode.Rp:
                    return frequencyRepresentative.Rp;
                case BaseTest.FormatMode.Lp:
                    return frequencyRepresentative.Lp;
                case BaseTest.FormatMode.Cp:
                    return frequencyRepresentative.Cp;
                case BaseTest.FormatMode.Q:
                    return frequencyRepresentative.Q;
                case BaseTest.FormatMode.QTg:
                    return frequencyRepresentative.QTg;
                case BaseTest.FormatMode.Nyquist:
                    return 0.0;
            }
            return 0.0;
        }

        private string GetUnit(BaseSweepTest.TestResults.TraceResults trace)
        {
            // The unit comes from the trace's current collection, keyed by display mode and format
            // mode together.
            return trace.CurrentCollection.GetUnit(trace.DisplayMode, trace.FormatMode);
        }

        public override string TestNameKey
        {
            get
            {
                // Resource key that TestName looks up.
                return "MeasTypeSweep";
            }
        }

        public override string TestName
        {
            get
            {
                // A new ResourceManager is built on every read, for the "Measurement" resources in
                // the test's assembly; GetString returns null if the key is missing.
                System.Resources.ResourceManager rm =
           new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", mTest.GetType().Assembly);
                return rm.GetString(TestNameKey);
            }
        }

        #endregion

        #region Unwrapped phase

        /// <summary>
        /// Gets the index of the frequency array for the given frequency.
        /// </summary>
        /// <param name="trace">The trace.</param>
        /// <param name="frequency">The frequency.</param>
        /// <returns>The index of the frequency.</returns>
        public int GetUnwrappedPhaseIndex(BaseSweepTest.TestResults.TraceResults trace, double frequency)
        {
            // The helper computes the index over the range in ascending order. For a descending
            // sweep (start above stop), the index is flipped using FrequencyCount. Example: 201
            // points, descending, helper index 10 gives 190.
            BaseSweepTest.BaseSweepTestSettings testSettings =
                    mTest.Settings as BaseSweepTest.BaseSweepTestSettings;

            double startFreq = Math.Min(testSettings.StartFrequency, testSettings.StopFrequency);
            double stopFreq = Math.Max(testSettings.StartFrequency, testSettings.StopFrequency);

            int num = BodeHelper.GetFrequencyIndex(frequency, trace.Count, startFreq, stopFreq, testSettings.SweepMode == SweepMode.Logarithmic);

            var startStopDiff = testSettings.StopFrequency - testSettings.StartFrequency;
            if (startStopDiff < 0)
            {
                num = testSettings.FrequencyCount - 1 - num;
            }

            return num;
        }

        /// <summary>
        /// Event handler of the unwrapped phase start or stop checkbox.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnBoxUnwrappedPhaseValidated(object sender, EventArgs e)
        {
            // Start 2 and stop 2 boxes map to trace index 1 and the start 1 box to trace 0; any
            // other sender is treated as the stop 1 box. isChecked comes from the checkbox next to
            // that box.
            int idx = 0;
            bool start = false;
            bool isChecked = false;

            if (sender == textBoxUnwrappedPhaseStart2)
            {
                idx = 1;
                start = true;
                isChecked = checkBoxUnwrappedStart2.Checked;
            }
            else if (sender == textBoxUnwrappedPhaseStop2)
            {
                idx = 1;
                start = false;
                isChecked = checkBoxUnwrappedStop2.Checked;
            }
            else if (sender == textBoxUnwrappedPhaseStart1)
            {
                start = true;
                isChecked = checkBoxUnwrappedStart1.Checked;
            }
            else
            {
                isChecked = checkBoxUnwrappedStop1.Checked;
            }

            ScaleableDoubleConverter converter = new ScaleableDoubleConverter("0.000 ", "Hz", true);
            BaseSweepTest.BaseSweepTestSettings bsts =
                                mTest.Settings as BaseSweepTest.BaseSweepTestSettings;
            // The entry is clamped to the sweep range whatever the sweep direction. Example: sweep
            // 10 Hz to 1 MHz, entry 5 Hz becomes 10 Hz.
            double num = (sender as DoubleTextBox).Value;
            if (num < Math.Min(bsts.StartFrequency, bsts.StopFrequency))
            {
                num = Math.Min(bsts.StartFrequency, bsts.StopFrequency);
            }
            if (num > Math.Max(bsts.StartFrequency, bsts.StopFrequency))
            {
                num = Math.Max(bsts.StartFrequency, bsts.StopFrequency);
            }

            // The sign of this difference gives the sweep direction used to keep start and stop in
            // order.
            var startStopDiff = bsts.StopFrequency - bsts.StartFrequency;
            BaseSweepTest.TestResults testResults = Test.Results as BaseSweepTest.TestResults;
            BaseSweepTest.TestResults.TraceResults trace = testResults.Trace[idx];
            // Only a checked box stores frequency and index on the trace; an unchecked one just
            // gets its text reformatted below.
            if (isChecked)
            {
                if (start)
                {
                    // While the stop point is in use, start may not go past it. Ascending sweep:
                    // start at or above stop is set to stop. Descending sweep: start at or below
                    // stop is set to stop. Example: ascending, stop 1 kHz, entry 2 kHz becomes 1
                    // kHz.
                    if (trace.UseUnwrappedPhaseStopIndex)
                    {
                        if (startStopDiff > 0)
                        {
                            if (trace.UnwrappedPhaseStopFrequency <= num)
                            {
                                num = trace.UnwrappedPhaseStopFrequency;
                            }
                        }
                        else if (trace.UnwrappedPhaseStopFrequency >= num)
                        {
                            num = trace.UnwrappedPhaseStopFrequency;
                        }
                    }
                    trace.UnwrappedPhaseStartFrequency = num;
                    trace.UnwrappedPhaseStartIndex = GetUnwrappedPhaseIndex(trace, num);
                }
                else
                {
                    // Mirror of the start case: while the start point is in use, stop may not go
                    // past start in the sweep direction.
                    if (trace.UseUnwrappedPhaseStartIndex)
                    {
                        if (startStopDiff > 0)
                        {
                            if (trace.UnwrappedPhaseStartFrequency >= num)
                            {
                                num = trace.UnwrappedPhaseStartFrequency;
                            }
                        }
                        else if (trace.UnwrappedPhaseStartFrequency <= num)
                        {
                            num = trace.UnwrappedPhaseStartFrequency;
                        }
                    }
                    trace.UnwrappedPhaseStopFrequency = num;
                    trace.UnwrappedPhaseStopIndex = GetUnwrappedPhaseIndex(trace, num);
                }
            }
            // The box text is rewritten with the clamped value in the converter's format, with
            // unit Hz.
            string text = converter.ConvertToString(num);
            (sender as DoubleTextBox).Text = text;
            (sender as DoubleTextBox).Unit = "Hz";
            // The change is passed on only if a focus loss set the flag first, and the flag is
            // reset here, so a validation without focus loss only reformats the box.
            if (mUnwrappedTextBoxLostFocus)
            {
                OnUnwrappedChanged(sender, e);
                mUnwrappedTextBoxLostFocus = false;
            }
        }

        #endregion

        #region YScale events

        //  trIndex: 0 is tr1, 1 is tr2

        /// <summary>
        /// Checks if the focus of the two textboxes has been changed, and updates the diagram area, if focus has been changed.
        /// </summary>
        /// <param name="traceIndex">The index of the trace to be checked. First trace starts at 0.</param>
        private void CheckFocus(int traceIndex)
        {
            // Only Cartesian ChartSweep charts get their boxes corrected. After both focus loss
            // and validation, a box whose value differs from the axis bottom or top the chart
            // actually applied (axis number trIndex + 1) is rewritten with the chart's value.
            // Entered min and max are ordered first, so swapped entries compare correctly.
            int trIndex = traceIndex;
            if (gChartPanel == null) return;

            if (gChartPanel.GetActiveBaseSweep(traceIndex) is ChartSweep)
            {
                DoubleTextBox[] textBoxesYMax = new DoubleTextBox[2] { textBoxYmax1 as DoubleTextBox, textBoxYmax2 as DoubleTextBox };
                DoubleTextBox[] textBoxesYMin = new DoubleTextBox[2] { textBoxYmin1 as DoubleTextBox, textBoxYmin2 as DoubleTextBox };

                double newYMin = Math.Min(textBoxesYMin[trIndex].DoubleValue, textBoxesYMax[trIndex].DoubleValue);
                double newYMax = Math.Max(textBoxesYMin[trIndex].DoubleValue, textBoxesYMax[trIndex].DoubleValue);

                double scaledYMin = gChartPanel.GetActiveBaseSweep(traceIndex).GetYAxisBottom(trIndex + 1);
                double scaledYMax = gChartPanel.GetActiveBaseSweep(traceIndex).GetYAxisTop(trIndex + 1);

                if (mLostFocusYMax[traceIndex] && mValidatedYMax[traceIndex] && !newYMax.Equals(scaledYMax))
                {
                    textBoxesYMax[trIndex].UpdateValue(scaledYMax, true);
                }

                if (mLostFocusYMin[traceIndex] && mValidatedYMin[traceIndex] && !newYMin.Equals(scaledYMin))
                {
                    textBoxesYMin[trIndex].UpdateValue(scaledYMin, true);
                }
            }

            // Resetting both flags and setting the stored value to NaN ends the edit cycle. NaN
            // never equals a real number, so the next Changed event treats any value as a change.
            if (mLostFocusYMax[traceIndex] && mValidatedYMax[traceIndex])
            {
                mLostFocusYMax[traceIndex] = false;
                mValidatedYMax[traceIndex] = false;
                mCurrentYMax[traceIndex] = double.NaN;
            }

            if (mLostFocusYMin[traceIndex] && mValidatedYMin[traceIndex])
            {
                mLostFocusYMin[traceIndex] = false;
                mValidatedYMin[traceIndex] = false;
                mCurrentYMin[traceIndex] = double.NaN;
            }

        }

        /// <summary>
        /// Reads the current value of the textbox for Y min and stores it internally.
        /// </summary>
        /// <param name="trIndex">The index of the trace. First trace starts at 0.</param>
        private void OnYMinEnter(int trIndex)
        {
            // Stores the box value as the baseline that the Changed handler compares against, and
            // clears both flags so a new edit cycle starts.
            DoubleTextBox[] textBoxesYMin = new DoubleTextBox[2] { textBoxYmin1 as DoubleTextBox, textBoxYmin2 as DoubleTextBox };
            mCurrentYMin[trIndex] = textBoxesYMin[trIndex].DoubleValueText;
            mValidatedYMin[trIndex] = false;
            mLostFocusYMin[trIndex] = false;
        }

        /// <summary>
        /// Reads the current value of the textbox for Y max and stores it internally.
        /// </summary>
        /// <param name="trIndex">The index of the trace. First trace starts at 0.</param>
        private void OnYMaxEnter(int trIndex)
        {
            DoubleTextBox[] textBoxesYMax = new DoubleTextBox[2] { textBoxYmax1 as DoubleTextBox, textBoxYmax2 as DoubleTextBox };
            mCurrentYMax[trIndex] = textBoxesYMax[trIndex].DoubleValueText;
            mValidatedYMax[trIndex] = false;
            mLostFocusYMax[trIndex] = false;
        }

        /// <summary>
        /// Event method when the control gets the focus.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnYMin1Enter(object sender, EventArgs e)
        {
            // The Enter handlers for the trace 1 boxes use index 0, and those for trace 2 use
            // index 1.
            OnYMinEnter(0);
        }

        /// <summary>
        /// Event method when the control gets the focus.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnYMax1Enter(object sender, EventArgs e)
        {
            OnYMaxEnter(0);
        }

        /// <summary>
        /// Event method when the control gets the focus.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnYMin2Enter(object sender, EventArgs e)
        {
            OnYMinEnter(1);
        }

        /// <summary>
        /// Event method when the control gets the focus.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnYMax2Enter(object sender, EventArgs e)
        {
            OnYMaxEnter(1);
        }

        /// <summary>
        /// Event method when the control loses the focus.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnYMin1LostFocus(object sender, EventArgs e)
        {
            // The focus-loss mark is set before CheckFocus. If Changed has not run yet, nothing
            // happens here, and the later Changed call finishes the cycle through its own
            // CheckFocus.
            int traceIndex = 0;
            mLostFocusYMin[traceIndex] = true;
            CheckFocus(traceIndex);
        }

        /// <summary>
        /// Event method when the control loses the focus.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnYMax1LostFocus(object sender, EventArgs e)
        {
            int traceIndex = 0;
            mLostFocusYMax[traceIndex] = true;
            CheckFocus(traceIndex);
        }

        /// <summary>
        /// Event method when the control loses the focus.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnYMin2LostFocus(object sender, EventArgs e)
        {
            int traceIndex = 1;
            mLostFocusYMin[traceIndex] = true;
            CheckFocus(traceIndex);
        }

        /// <summary>
        /// Event method when the control loses the focus.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnYMax2LostFocus(object sender, EventArgs e)
        {
            int traceIndex = 1;
            mLostFocusYMax[traceIndex] = true;
            CheckFocus(traceIndex);
        }

        /// <summary>
        /// Event method if the Y min value has changed.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnYMin1Changed(object sender, EventArgs e)
        {
            // A value equal to the Enter baseline does nothing except reset the user flag.
            // Otherwise the user flag and the optimizer's support for auto-optimize are read
            // before the change is applied. The value is mirrored and applied only when trace 1 is
            // enabled.
            double newMin = (sender as DoubleTextBox).DoubleValue;

            const int realManipulatedTraceYIdx = 0;
            double oldMin = mCurrentYMin[realManipulatedTraceYIdx];
            if (!oldMin.Equals(newMin))
            {
                var wasChangedByUser = mYMinChangedByUser[realManipulatedTraceYIdx];
                var autoOptChanged = GetOptimizer(realManipulatedTraceYIdx).SupportingAutoOptimize;

                if (checkBoxEnableTrace1.Checked)
                {
                    MirroringTextBoxValues(sender, realManipulatedTraceYIdx);
                    OnYMinChanged(newMin, realManipulatedTraceYIdx);
                }

                // OnYMinChanged writes the applied value into mCurrentYMin, so a difference from
                // oldMin means the change was actually applied. Only then, and only for a user
                // change with auto-optimize support, is AutoOptimize switched off. A disabled
                // trace leaves the value unchanged, so auto-optimize stays as it was.
                var yMin = mCurrentYMin[realManipulatedTraceYIdx];

                if (oldMin != yMin)
                {
                    if (wasChangedByUser)
                    {
                        if (autoOptChanged)
                        {
                            AutoOptimize = false;
                        }
                    }
                }

                mValidatedYMin[realManipulatedTraceYIdx] = true;
                CheckFocus(realManipulatedTraceYIdx);
            }

            // The user flag is reset on every call, whether or not the value changed.
            mYMinChangedByUser[realManipulatedTraceYIdx] = false;
        }

        /// <summary>
        /// Event method if the Y max value has changed.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnYMax1Changed(object sender, EventArgs e)
        {
            // Same sequence as OnYMin1Changed, for the Y max box of trace 1.
            const int realManipulatedTraceYIdx = 0;
            double newMax = (sender as DoubleTextBox).DoubleValue;
            double oldMax = mCurrentYMax[realManipulatedTraceYIdx];
            if (!oldMax.Equals(newMax))
            {
                var wasChangedByUser = mYMaxChangedByUser[realManipulatedTraceYIdx];
                var autoOptChanged = GetOptimizer(realManipulatedTraceYIdx).SupportingAutoOptimize;

                if (checkBoxEnableTrace1.Checked)
                {
                    MirroringTextBoxValues(sender, realManipulatedTraceYIdx);
                    OnYMaxChanged(newMax, realManipulatedTraceYIdx);
                }

                var yMax = mCurrentYMax[realManipulatedTraceYIdx];

                if (oldMax != yMax)
                {
                    if (wasChangedByUser)
                    {
                        if (autoOptChanged)
                        {
                            AutoOptimize = false;
                        }
                    }
                }
                
                mValidatedYMax[realManipulatedTraceYIdx] = true;
                CheckFocus(realManipulatedTraceYIdx);
            }

            mYMaxChangedByUser[realManipulatedTraceYIdx] = false;
        }

        /// <summary>
        /// Event method if the Y min value has changed.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnYMin2Changed(object sender, EventArgs e)
        {
            // Same sequence as OnYMin1Changed, for the Y min box of trace 2, gated by the trace 2
            // checkbox.
            double newMin = (sender as DoubleTextBox).DoubleValue;

            const int realManipulatedTraceYIdx = 1;
            double oldMin = mCurrentYMin[realManipulatedTraceYIdx];
            if (!oldMin.Equals(newMin))
            {
                var wasChangedByUser = mYMinChangedByUser[realManipulatedTraceYIdx];
                var autoOptChanged = GetOptimizer(realManipulatedTraceYIdx).SupportingAutoOptimize;

                if (checkBoxEnableTrace2.Checked)
                {
                    MirroringTextBoxValues(sender, realManipulatedTraceYIdx);
                    OnYMinChanged(newMin, realManipulatedTraceYIdx);
                }

                var yMin = mCurrentYMin[realManipulatedTraceYIdx];

                if (oldMin != yMin)
                {
                    if (wasChangedByUser)
                    {
                        if (autoOptChanged)
                        {
                            AutoOptimize = false;
                        }
                    }
                }

                mValidatedYMin[realManipulatedTraceYIdx] = true;
                CheckFocus(realManipulatedTraceYIdx);
            }

            mYMinChangedByUser[realManipulatedTraceYIdx] = false;
        }

        /// <summary>
        /// Event method if the Y max value has changed.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnYMax2Changed(object sender, EventArgs e)
        {
            // Same sequence as OnYMin1Changed, for the Y max box of trace 2, gated by the trace 2
            // checkbox.
            double newMax = (sender as DoubleTextBox).DoubleValue;

            const int realManipulatedTraceYIdx = 1;
            double oldMax = mCurrentYMax[realManipulatedTraceYIdx];
            if (!oldMax.Equals(newMax))
            {
                var wasChangedByUser = mYMaxChangedByUser[realManipulatedTraceYIdx];
                var autoOptChanged = GetOptimizer(realManipulatedTraceYIdx).SupportingAutoOptimize;

                if (checkBoxEnableTrace2.Checked)
                {
                    MirroringTextBoxValues(sender, realManipulatedTraceYIdx);
                    OnYMaxChanged(newMax, realManipulatedTraceYIdx);
                }

                var yMax = mCurrentYMax[realManipulatedTraceYIdx];

                if (oldMax != yMax)
                {
                    if (wasChangedByUser)
                    {
                        if (autoOptChanged)
                        {
                            AutoOptimize = false;
                        }
                    }
                }

                mValidatedYMax[realManipulatedTraceYIdx] = true;
                CheckFocus(realManipulatedTraceYIdx);
            }

            mYMaxChangedByUser[realManipulatedTraceYIdx] = false;
        }

        /// <summary>
        /// Returns if the trace with given index is checked by checkboxes
        /// </summary>
        /// <param name="trIndex">Index of trace we are interested in.</param>
        /// <returns>True if specified trace is checked by checkbox</returns>
        private bool IsTraceChecked(int trIndex)
        {
            // Only 0 and 1 are valid; any other index throws from the array access.
            CheckBox[] checkBoxes = new CheckBox[2] { checkBoxEnableTrace1, checkBoxEnableTrace2 };
            return checkBoxes[trIndex].Checked;
        }

        /// <summary>
        /// Returns if the value on given trace was changed by the user or not.
        /// </summary>
        /// <param name="trIndex">Index of trace we are interested in.</param>
        /// <returns>True if the value on specified trace was changed by the user.</returns>
        private bool IsTraceChangedByUser(int trIndex)
        {
            // Any index other than 0 or 1 counts as not changed by the user.
            if (trIndex == 0)
                return Y1ChangedByUser;
            else if (trIndex == 1)
                return Y2ChangedByUser;

            return false;
        }

        /// <summary>
        /// Mirrors values to the second textbox depending on ModeFormatHandler property. Should be called 
        /// after updating chart scaling preferences.
        /// </summary>
        /// <param name="sender">Sender of OnTextChanged() message.</param>
        /// <param name="trIndex">Index of trace to mirror</param>
        private void MirroringTextBoxValues(object sender, int trIndex)
        {
            // Mirroring applies only to an enabled trace with a user change shown on a
            // ChartSweepPolar chart, so the polar scale stays symmetric around zero. The box that
            // fired the event is the source, and the other box receives the mirrored value.
            DoubleTextBox[] textBoxYmins = new DoubleTextBox[2] { textBoxYmin1 as DoubleTextBox, textBoxYmin2 as DoubleTextBox };
            DoubleTextBox[] textBoxYmaxs = new DoubleTextBox[2] { textBoxYmax1 as DoubleTextBox, textBoxYmax2 as DoubleTextBox };

            if (IsTraceChecked(trIndex) && gChartPanel != null
                && gChartPanel.GetActiveBaseSweep(trIndex) is ChartSweepPolar
                && IsTraceChangedByUser(trIndex)
                )
            {
                if (sender == textBoxYmins[trIndex])
                {
                    SetMirrorValueInTextBox(textBoxYmins[trIndex], textBoxYmaxs[trIndex]);
                }
                else
                {
                    SetMirrorValueInTextBox(textBoxYmaxs[trIndex], textBoxYmins[trIndex]);
                }
            }
        }

        /// <summary>
        /// Calculates a mirror value for source textbox and setting it in target textbox
        /// </summary>
        /// <param name="sourceTextBox">Source textbox where we take the value to mirror</param>
        /// <param name="targetTextBox">Target textbox where we setting mirror value</param>
        private void SetMirrorValueInTextBox(DoubleTextBox sourceTextBox, DoubleTextBox targetTextBox)
        {
            // The target normally gets the negated source value. A source of 0 is instead replaced
            // by the negated target value. Example: Y max edited to 5 sets Y min to -5; Y max
            // edited to 0 while Y min is -3 sets Y max back to 3.
            double val1 = sourceTextBox.Value;

            //in concurrence with source value, we calculate mirror value and set it in target textbox
            double val2 = targetTextBox.Value;
            SpecialDoubleConverter converter = new SpecialDoubleConverter("0.00", sourceTextBox.Unit, true, true);
            if (val1 == 0)
            {
                val1 = val2 * -1;
                sourceTextBox.Text = converter.ConvertToString(val1);
                sourceTextBox.Value = val1;
                return;
            }

            val2 = val1 * -1;
            targetTextBox.Text = converter.ConvertToString(val2);
            targetTextBox.Value = val2;
        }

        /// <summary>
        /// Event method that is called, when the polar Y-min/max value for both traces has changed.
        /// </summary>
        /// <param name="min">The new lower value.</param>
        /// <param name="max">The new upper value.</param>
        /// <param name="idx">The index of the trace.</param>
        private void OnYMinMaxChanged(double min, double max, short idx)
        {
            // Sets both ends of the diagram scaling selected by format mode, measurement mode and
            // Y scaling. The polar radius is taken from |max| only when the user flag for that
            // trace is set.
            if (gChartPanel == null) return;

            bool[] valuesChanged = { Y1ChangedByUser, Y2ChangedByUser };
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;

            DiagScaling DS = diagSet[results.Trace[idx].FormatMode,
                                    results.Trace[idx].MeasurementMode,
                                    results.Trace[idx].YScaling];

            DS.Start = min;
            DS.End = max;
            if (valuesChanged[idx])
            {
                DS.RadiusPolar = Math.Abs(max);
            }
            // The trace's settings (number idx + 1) are changed on a clone and written back only
            // if they differ, so an unchanged range triggers no settings update. The chart is
            // reinitialised only when SetXYRange reports an axis change.
            SweepTraceSettings traceSettings = gChartPanel.GetTraceSettings(idx + 1).Clone() as SweepTraceSettings;
            traceSettings.YMin = min;
            traceSettings.YMax = max;
            traceSettings.R = DS.RadiusPolar;
            traceSettings.TraceIsEnabled = results.Trace[idx].Enabled;

            if (!gChartPanel.GetTraceSettings(idx + 1).Equals(traceSettings))
            {
                gChartPanel.GetTraceSettings(idx + 1).Update(traceSettings);
            }

            bool axesChanged = SetXYRange();
            if (axesChanged)
            {
                gChartPanel.InitChart();
            }

        }

        /// <summary>
        /// Event method that is called, when the Y-min value has changed.
        /// </summary>
        /// <param name="min">The new lower value.</param>
        /// <param name="idx">The index of the trace.</param>
        private void OnYMinChanged(double min, int idx)
        {
            // Only the lower end changes here. The radius is copied unchanged into the settings,
            // because polar charts also go through this path.
            if (gChartPanel == null) return;

            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;

            DiagScaling DS = diagSet[results.Trace[idx].FormatMode,
                                    results.Trace[idx].MeasurementMode,
                                    results.Trace[idx].YScaling];

            DS.Start = min;

            //because polar charts are also using this method...
            SweepTraceSettings traceSettings = gChartPanel.GetTraceSettings(idx + 1).Clone() as SweepTraceSettings;
            traceSettings.YMin = min;
            traceSettings.R = DS.RadiusPolar;
            traceSettings.TraceIsEnabled = results.Trace[idx].Enabled;

            if (!gChartPanel.GetTraceSettings(idx + 1).Equals(traceSettings))
            {
                gChartPanel.GetTraceSettings(idx + 1).Update(traceSettings);
            }

            bool ranges = SetXYRange();
            if (ranges)
            {
                gChartPanel.InitChart();
            }


            // Storing the applied minimum lets the OnYMin*Changed handlers see that the change
            // took effect.
            mCurrentYMin[idx] = min;
        }

        /// <summary>
        /// Event method that is called, when the Y-max value has changed.
        /// </summary>
        /// <param name="max">The new upper value.</param>
        /// <param name="idx">The index of the trace.</param>
        private void OnYMaxChanged(double max, int idx)
        {
            // Same as OnYMinChanged for the upper end, except that a user change also sets the
            // polar radius to |max|.
            if (gChartPanel == null) return;

            bool[] valuesChanged = { Y1ChangedByUser, Y2ChangedByUser };
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;

            DiagScaling DS = diagSet[results.Trace[idx].FormatMode,
                                    results.Trace[idx].MeasurementMode,
                                    results.Trace[idx].YScaling];

            DS.End = max;
            if (valuesChanged[idx])
            {
                DS.RadiusPolar = Math.Abs(max);
            }
            SweepTraceSettings traceSettings = gChartPanel.GetTraceSettings(idx + 1).Clone() as SweepTraceSettings;
            traceSettings.YMax = max;
            traceSettings.R = DS.RadiusPolar;
            traceSettings.TraceIsEnabled = results.Trace[idx].Enabled;

            if (!gChartPanel.GetTraceSettings(idx + 1).Equals(traceSettings))
            {
                gChartPanel.GetTraceSettings(idx + 1).Update(traceSettings);
            }


            bool ranges = SetXYRange();
            if (ranges)
            {
                gChartPanel.InitChart();
            }

            // Storing the applied maximum lets the OnYMax*Changed handlers see that the change
            // took effect.
            mCurrentYMax[idx] = max;
        }
        #endregion

    }
}
