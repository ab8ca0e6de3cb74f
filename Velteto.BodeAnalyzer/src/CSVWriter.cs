/*
 * Exports a frequency-sweep result to a CSV text file: a free comment line, then a header row,
 * then one row per swept frequency. WriteFrequencySweepData drives the export. The header comes
 * from GetCSVHeader, which calls BuildCSVHeader and GetTraceHeader. Each data row is built from
 * GetRealImaGainString or GetRealImagImpedanceString, which both call GetTraceValueAsString.
 * Header and row builders branch the same way on trace, display mode and format mode, and every
 * fragment ends with the separator, so header cells line up with value cells and each caller trims
 * only the final separator. The separator, culture and quoting flag set in the constructor are
 * shared by all of these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using System.Xml.Linq;

using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Measurement;

using Velteto.BodeAnalyzer.Properties;

using System.Windows.Forms;
using System.Globalization;

namespace Velteto.BodeAnalyzer
{
    /// <summary>
    /// Writes sweep results as delimited text, using one separator and one number culture for every
    /// cell, and quoting numbers when the configured decimal and value separators collide.
    /// </summary>
    internal class CSVWriter
    {
        /// <summary>
        /// Exposes the separator passed to the constructor, so callers can match it when reading or
        /// combining output.
        /// </summary>
        public string Seperator
        {
            get { return mSeperator; }
        }

        /// <summary>
        /// The comma default is always replaced by the constructor argument.
        /// </summary>
        private String mSeperator = ",";

        /// <summary>
        /// Culture used for every numeric ToString in this class, so it decides the decimal mark
        /// written to the file.
        /// </summary>
        private IFormatProvider mFormatProvider;

        /// <summary>
        /// When true, every numeric cell is wrapped in double quotes.
        /// </summary>
        private bool mWrap = false;

        /// <summary>
        /// The separator and culture are stored as given; quoting is decided separately from the
        /// option settings.
        /// </summary>
        public CSVWriter(string seperator, CultureInfo cultureInfo)
        {
            this.mSeperator = seperator;
            this.mFormatProvider = cultureInfo;

            // The check compares the two option settings, not the separator passed in. For
            // example, if both options are ",", then 1,5 is written as "1,5" and stays one field.
            if (Options.Default.CSVDecimalSeparator.Equals(Options.Default.CSValueSeparator))
            {
                this.mWrap = true;
            }


        }

        /// <summary>
        /// Returns the input unchanged unless doIt is true, in which case it surrounds it with
        /// double quotes. The input itself is not altered.
        /// </summary>
        private string apostropheWrapper(string input, bool doIt)
        {
            if (doIt)
            {
                return "\"" + input + "\"";
            }
            else
            {
                return input;
            }
        }

        /// <summary>
        /// Expects test.Results to be a BaseSweepTest.TestResults with at least two traces. The
        /// 'as' cast gives null for any other type, and the next line's Trace access then throws
        /// NullReferenceException, which the IOException handler does not catch.
        /// </summary>
        public void WriteFrequencySweepData(string fileName, string csvComment, BaseSweepTest test)
        {

            try
            {
                bool isGainMode = false;
                bool isImpedanceMode = false;
                BaseSweepTest.TestResults results = test.Results as BaseSweepTest.TestResults;
            
                isGainMode = ((results.Trace[0].MeasurementMode == BaseTest.MeasurementMode.Gain) && results.Trace[0].Enabled) || ((results.Trace[1].MeasurementMode == BaseTest.MeasurementMode.Gain) && results.Trace[1].Enabled);
                isImpedanceMode = IsImpedanceMeasurement(results.Trace[0]) || IsImpedanceMeasurement(results.Trace[1]);
            
                BaseSweepTest.TestResults.DisplayMode displayModeCh1 = results.Trace[0].DisplayMode;
                if (results.Trace[0].DisplayMode == BaseSweepTest.TestResults.DisplayMode.DataAndMemory)
                {
                    // always use data. It doesn't make sense to export memory data only.
                }
                BaseSweepTest.TestResults.DisplayMode displayModeCh2 = results.Trace[1].DisplayMode;
                if (results.Trace[1].DisplayMode == BaseSweepTest.TestResults.DisplayMode.DataAndMemory)
                {
                    // always use data. It doesn't make sense to export memory data only.
                }

                // Passing false overwrites any existing file rather than appending to it.
                using (StreamWriter writer = new StreamWriter(fileName, false))
                {
                    // The caller's comment is written verbatim as the first line, with no prefix
                    // or quoting, so the header is always the second line.
                    writer.WriteLine(csvComment);
                    writer.WriteLine(GetCSVHeader(results, isGainMode, isImpedanceMode));

                    StringBuilder tmpCSVRow = new StringBuilder();

                    if (results.Trace[0].CurrentCollection is BaseSweepTest.TestResults.TraceResults.GainPhaseCollection)
                    {
                        bool enabled = results.Trace[0].GainPhase.UseAverageTypes[0];
                    }
                    else
                    {
                        bool enabled = results.Trace[0].Impedance.UseAverageTypes[0];
                    }

                    if (results.Trace[1].CurrentCollection is BaseSweepTest.TestResults.TraceResults.GainPhaseCollection)
                    {
                        bool enabled = results.Trace[1].GainPhase.UseAverageTypes[1];
                    }
                    else
                    {
                        bool enabled = results.Trace[1].Impedance.UseAverageTypes[1];
                    }

                    // Writes exactly one row per entry in results.Frequency, in array order; an
                    // empty array yields a file with only the comment and header lines.
                    for (int freqIdx = 0; freqIdx < results.Frequency.Length; freqIdx++)
                    {

                        // Clears the reused builder so the previous frequency's cells are not
                        // carried into this row.
                        tmpCSVRow.Length = 0;

                        // trace column 1 (frequency)
                        tmpCSVRow.Append(apostropheWrapper(results.Frequency[freqIdx].ToString(mFormatProvider), mWrap) + mSeperator);
                        // column 2 (stimulus level)
                        if (Options.Default.CSVIncludeLevel)
                        {
                            // The level cell appears only under the same option that adds the
                            // "Output Level (dB)" header column, which keeps the columns aligned.
                            tmpCSVRow.Append(test.CalculateLevel(results.Frequency[freqIdx]).ToString(mFormatProvider).WrapForCSV(() => mWrap) + mSeperator);
                        }

                        // Any enabled trace that is not in Gain mode, including Impedance,
                        // Admittance and Reflection, goes to the impedance builder. A disabled
                        // trace adds no cells, just as GetCSVHeader adds no header cells for it.
                        if (results.Trace[0].Enabled && results.Trace[0].MeasurementMode == BaseTest.MeasurementMode.Gain)
                        {
                            tmpCSVRow.Append(GetRealImaGainString(results, 0, freqIdx, mWrap));

                        }
                        else if (results.Trace[0].Enabled && results.Trace[0].MeasurementMode != BaseTest.MeasurementMode.Gain)
                        {
                            tmpCSVRow.Append(GetRealImagImpedanceString(results, 0, freqIdx, mWrap));
                        }

                        if (results.Trace[1].Enabled && results.Trace[1].MeasurementMode == BaseTest.MeasurementMode.Gain)
                        {
                            tmpCSVRow.Append(GetRealImaGainString(results, 1, freqIdx, mWrap));
                        }
                        else if (results.Trace[1].Enabled && results.Trace[1].MeasurementMode != BaseTest.MeasurementMode.Gain)
                        {
                            tmpCSVRow.Append(GetRealImagImpedanceString(results, 1, freqIdx, mWrap));

                        }

                        // Every appended fragment ends with a separator, so exactly one trailing
                        // separator is removed. Example: "1000,2.1,0.3,6.5," becomes
                        // "1000,2.1,0.3,6.5".
                        tmpCSVRow.Remove(tmpCSVRow.Length - 1, 1);
                        writer.WriteLine(tmpCSVRow.ToString());
                    }
                }
            }
            catch (IOException ex)
            {
                // Only IOException is reported, in a modal error box. Other exception types
                // propagate to the caller.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region CSV Header

        /// <summary>
        /// True only for an enabled trace whose mode is Impedance, Admittance or Reflection; a
        /// disabled trace is false in every mode.
        /// </summary>
        private bool IsImpedanceMeasurement(BaseSweepTest.TestResults.TraceResults theTrace)
        {
            return ((theTrace.MeasurementMode == BaseTest.MeasurementMode.Impedance) ||
                 (theTrace.MeasurementMode == BaseTest.MeasurementMode.Admittance) ||
                 (theTrace.MeasurementMode == BaseTest.MeasurementMode.Reflection)) && theTrace.Enabled;
        }

        /// <summary>
        /// Builds the header line: a frequency column, an optional level column, then a block of
        /// columns for each enabled trace according to its display mode, with the last separator
        /// removed.
        /// </summary>
        private string GetCSVHeader(BaseSweepTest.TestResults testResult, bool gain, bool impedance)
        {
            StringBuilder csvHeader = new StringBuilder("Frequency (Hz)");
            csvHeader.Append(mSeperator);

            //column 1 - 2 (Frequency and level)
            if (Options.Default.CSVIncludeLevel)
            {
                csvHeader.Append("Output Level (dB)" + mSeperator);
            }


            // Always visits exactly two traces, Trace[0] and Trace[1]; the label number is the
            // index plus one.
            for (int traceIdx = 0; traceIdx < 2; traceIdx++)
            {
                string displayTraceTitle = string.Empty;
                string trace = String.Empty;
                // Declared inside the loop, so it resets for each trace. It is passed by ref, so
                // an average name set by one BuildCSVHeader call carries over to that trace's
                // later memory columns.
                string actualAVG = String.Empty;

                if (testResult.Trace[traceIdx].Enabled)
                {
                    // Gives labels such as "TR1" and "TR2" that prefix every column of the trace.
                    trace = "TR" + (traceIdx + 1);
                    bool tryAddMemoryTrace = false;

                    switch (testResult.Trace[traceIdx].DisplayMode)
                    {
                        case BaseSweepTest.TestResults.DisplayMode.Data:
                            // Plain data uses memory slot "0" for the 'x' substitution in
                            // BuildCSVHeader.
                            displayTraceTitle = trace + ": ";
                            csvHeader.Append(BuildCSVHeader(testResult, displayTraceTitle, 0.ToString(), ref actualAVG, traceIdx, testResult.Trace[traceIdx].DisplayMode)
                                   );
                            break;

                        case BaseSweepTest.TestResults.DisplayMode.Memory:
                            {
                                // Memory display adds no data columns here. The active memory
                                // title is only used for a label, and the columns come from the
                                // loop over visible memory styles below.
                                displayTraceTitle = string.Format("{0} ({1}): ", trace, ((LineStyleSettings)testResult.Trace[traceIdx].StyleHandler.ActiveMemoryTrace).Title);
                                tryAddMemoryTrace = true;
                            }
                            break;

                        case BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory:
                            {
                                displayTraceTitle = string.Format("{0} (Data/{1}): ", trace, ((LineStyleSettings)testResult.Trace[traceIdx].StyleHandler.ActiveMemoryTrace).Title);
                                // The active memory trace's MemoryId becomes the slot text for the
                                // 'x' substitution in the combined data/memory title.
                                int idx = testResult.Trace[traceIdx].StyleHandler.ActiveMemoryTrace.MemoryId;
                                csvHeader.Append(BuildCSVHeader(testResult, displayTraceTitle, idx.ToString(), ref actualAVG, traceIdx, testResult.Trace[traceIdx].DisplayMode)
                                    );
                            }
                            break;

                        case BaseSweepTest.TestResults.DisplayMode.DataMinusMemory:
                            {
                                displayTraceTitle = string.Format("{0} (Data-{1}): ", trace, ((LineStyleSettings)testResult.Trace[traceIdx].StyleHandler.ActiveMemoryTrace).Title);
                                int idx = testResult.Trace[traceIdx].StyleHandler.ActiveMemoryTrace.MemoryId;
                                csvHeader.Append(BuildCSVHeader(testResult, displayTraceTitle, idx.ToString(), ref actualAVG, traceIdx, testResult.Trace[traceIdx].DisplayMode)
                                    );
                            }
                            break;

                        case BaseSweepTest.TestResults.DisplayMode.DataPlusMemory:
                            displayTraceTitle = string.Format("{0} (Data+{1}): ", trace, ((LineStyleSettings)testResult.Trace[traceIdx].StyleHandler.ActiveMemoryTrace).Title);
                            {
                                int idx = testResult.Trace[traceIdx].StyleHandler.ActiveMemoryTrace.MemoryId;
                                csvHeader.Append(BuildCSVHeader(testResult, displayTraceTitle, idx.ToString(), ref actualAVG, traceIdx, testResult.Trace[traceIdx].DisplayMode)
                                    );
                            }
                            break;

                        case BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory:
                            displayTraceTitle = string.Format("{0} (Data*{1}): ", trace, ((LineStyleSettings)testResult.Trace[traceIdx].StyleHandler.ActiveMemoryTrace).Title);
                            {
                                int idx = testResult.Trace[traceIdx].StyleHandler.ActiveMemoryTrace.MemoryId;
                                csvHeader.Append(BuildCSVHeader(testResult, displayTraceTitle, idx.ToString(), ref actualAVG, traceIdx, testResult.Trace[traceIdx].DisplayMode)
                                    );
                            }
                            break;

                        case BaseSweepTest.TestResults.DisplayMode.DataAndMemory:
                            displayTraceTitle = trace + ": ";
                            // The data block is built with DisplayMode.Data, because
                            // GetTraceHeader writes no format-column text for DataAndMemory. The
                            // visible memory blocks are then added by the loop below.
                            csvHeader.Append(BuildCSVHeader(testResult, displayTraceTitle, 0.ToString(), ref actualAVG, traceIdx, BaseSweepTest.TestResults.DisplayMode.Data)
                                );
                            tryAddMemoryTrace = true;
                            break;
                    }

                    if (tryAddMemoryTrace)
                    {

                        int i = 0;
                        // Adds one column block per visible memory style, numbered from 1 in
                        // visible order, labelled with that style's title. The row builders also
                        // skip invisible styles in the same order, so the blocks line up.
                        foreach (BodeCommon.TraceMemory.MemoryTraceStyleSettings item in testResult.Trace[traceIdx].StyleHandler.MemoryStyles.Where(m => ((TraceStyleSettings)m).IsVisible))
                        {
                            displayTraceTitle = string.Format("{0} ({1}): ", trace, ((LineStyleSettings)item).Title);
                            csvHeader.Append(BuildCSVHeader(testResult, displayTraceTitle, (i + 1).ToString(), ref actualAVG, traceIdx, BaseSweepTest.TestResults.DisplayMode.Memory)
                                        );
                            i++;
                        }
                    }

                }
            }

            //remove last separator
            csvHeader.Remove(csvHeader.Length - 1, 1);
            return csvHeader.ToString();
        }

        /// <summary>
        /// Returns one trace's block of header cells: a Real column and an Imag column with the
        /// measurement mode name, followed by the format-dependent columns from GetTraceHeader.
        /// Each cell ends with a separator.
        /// </summary>
        private string BuildCSVHeader(BaseSweepTest.TestResults testResult, string displayTitle, string
                      memSlotString, ref string actualAVG, int traceNr, BaseSweepTest.TestResults.DisplayMode displayMode)
        {

            StringBuilder header = new StringBuilder("");
            // Replaces every lowercase 'x' in the title with the slot text. For example, a memory
            // title "Memx" with slot "2" gives "Mem2", while "TR1: " is left unchanged.
            string title = displayTitle.Replace("x", memSlotString);

            if (testResult.Trace[traceNr].CurrentCollection is BaseSweepTest.TestResults.TraceResults.GainPhaseCollection)
            {

                // UseAverageTypes and UsedAverageType are indexed by the trace number itself. When
                // the flag is false, actualAVG keeps whatever an earlier call for this trace
                // stored.
                if (testResult.Trace[traceNr].GainPhase.UseAverageTypes[traceNr])
                    actualAVG = testResult.Trace[traceNr].GainPhase.UsedAverageType[traceNr].ToString();

                // These two fixed cells match the Real and Imag values that the row builders
                // always write before the format-dependent values.
                header.Append(title);
                header.Append(testResult.Trace[traceNr].MeasurementMode.ToString() + " (Real)");
                header.Append(mSeperator);

                header.Append(title);
                header.Append(testResult.Trace[traceNr].MeasurementMode.ToString() + " (Imag)");
                header.Append(mSeperator);

                // GetTraceHeader receives the original displayTitle, so the 'x' substitution
                // applies only to the Real and Imag cells.
                header.Append(GetTraceHeader(testResult.Trace[traceNr], actualAVG, displayTitle, displayMode)
                    );
            }
            else
            {

                // The impedance branch gives the same column layout and differs only in reading
                // the averaging settings from the Impedance collection.
                if (testResult.Trace[traceNr].Impedance.UseAverageTypes[traceNr])
                    actualAVG = testResult.Trace[traceNr].Impedance.UsedAverageType[traceNr].ToString();

                header.Append(title);
                header.Append(testResult.Trace[traceNr].MeasurementMode.ToString() + " (Real)");
                header.Append(mSeperator);

                header.Append(title);
                header.Append(testResult.Trace[traceNr].MeasurementMode.ToString() + " (Imag)");
                header.Append(mSeperator);

                header.Append(GetTraceHeader(testResult.Trace[traceNr], actualAVG, displayTitle, displayMode)
                    );
            }

            return header.ToString();
        }

        /// <summary>
        /// Builds the format-dependent header cells for one trace block as "title + measurement
        /// mode + average + format suffix". It emits two cells for Polar, Smith and Nyquist, one
        /// for the other listed formats, and always ends with a separator.
        /// </summary>
        private string GetTraceHeader(BaseSweepTest.TestResults.TraceResults theTrace, string
                       actualAVGMode, string displayTitle, BaseSweepTest.TestResults.DisplayMode display)
        {
            StringBuilder h = new StringBuilder();
            string measMode = string.Empty;
            string unknownSuffix = string.Empty;
            string unknownSuffix2 = string.Empty;

            string avgSuffix = string.Empty;
            // Adds the average name in parentheses only when one was found. For example, an
            // average name "RMS" gives "Gain (RMS) (dB)".
            if (actualAVGMode.Length > 0)
            {

                avgSuffix = " (" + actualAVGMode + ")";
            }

            // Measurement modes not listed here leave measMode empty, so the cell holds only the
            // title and suffix.
            switch (theTrace.MeasurementMode)
            {

                case BaseTest.MeasurementMode.Gain:
                    measMode = "Gain" + avgSuffix;
                    break;
                case BaseTest.MeasurementMode.Impedance:
                    measMode = "Impedance" + avgSuffix;
                    break;
                case BaseTest.MeasurementMode.Admittance:
                    measMode = "Admittance" + avgSuffix;
                    break;
                case BaseTest.MeasurementMode.Reflection:
                    measMode = "Reflection" + avgSuffix;
                    break;
            }

            // The suffix names the unit or quantity and mirrors the value chosen by
            // GetTraceValueAsString for the same FormatMode. A format not listed leaves both
            // suffixes empty.
            switch (theTrace.FormatMode)
            {
                case BaseTest.FormatMode.Mag:
                    unknownSuffix = " (absolut)";
                    break;
                case BaseTest.FormatMode.MagDB:
                    unknownSuffix = " (dB)";
                    break;
                case BaseTest.FormatMode.Phase:
                    if (theTrace.UnwrappedPhaseChecked)
                    {
                        unknownSuffix = " Unwrapped (Degree)";
                    }
                    else
                    {
                        unknownSuffix = " (Degree)";
                    }
                    break;
                case BaseTest.FormatMode.PhaseRad:
                    if (theTrace.UnwrappedPhaseChecked)
                    {
                        unknownSuffix = " Unwrapped (Rad)";
                    }
                    else
                    {
                        unknownSuffix = " (Rad)";
                    }

                    break;
                case BaseTest.FormatMode.Real:
                    unknownSuffix = " (Real)";
                    break;
                case BaseTest.FormatMode.Imag:
                    unknownSuffix = " (Imag)";
                    break;
                case BaseTest.FormatMode.Polar:
                    unknownSuffix = " Polar (Real)";
                    // Nothing has been appended to h yet, so the prefix adds nothing. Setting the
                    // second suffix is what gives this format its second column.
                    unknownSuffix2 = h.ToString() + " Polar (Imag)";
                    break;
                case BaseTest.FormatMode.Smith:
                    unknownSuffix = " Smith (Real)";
                    unknownSuffix2 = h.ToString() + " Smith (Imag)";
                    break;
                case BaseTest.FormatMode.Tg:
                    unknownSuffix = " Tg (s)";
                    break;
                case BaseTest.FormatMode.VSWR:
                    unknownSuffix = " VSWR (absolut)";
                    break;
                case BaseTest.FormatMode.Cp:
                    unknownSuffix = " (Cp)";
                    break;
                case BaseTest.FormatMode.Cs:
                    unknownSuffix = " (Cs)";
                    break;
                case BaseTest.FormatMode.Lp:
                    unknownSuffix = " (Lp)";
                    break;
                case BaseTest.FormatMode.Ls:
                    unknownSuffix = " (Ls)";
                    break;
                case BaseTest.FormatMode.Rp:
                    unknownSuffix = " (Rp)";
                    break;
                case BaseTest.FormatMode.Rs:
                    unknownSuffix = " (Rs)";
                    break;
                case BaseTest.FormatMode.Q:
                    unknownSuffix = " (Q)";
                    break;
                case BaseTest.FormatMode.QTg:
                    unknownSuffix = " (QTg)";
                    break;
                case BaseTest.FormatMode.Nyquist:
                    unknownSuffix = " Nyquist (Real)";
                    unknownSuffix2 = h.ToString() + " Nyquist (Imag)";
                    break;
            }


            // Only the listed display modes produce cell text. DataAndMemory and any other value
            // fall to default and yield just the separator; GetCSVHeader passes Data in place of
            // DataAndMemory.
            switch (display)
            {
                case BaseSweepTest.TestResults.DisplayMode.Data:
                case BaseSweepTest.TestResults.DisplayMode.Memory:
                case BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory:
                case BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory:
                case BaseSweepTest.TestResults.DisplayMode.DataPlusMemory:
                case BaseSweepTest.TestResults.DisplayMode.DataMinusMemory:

                    // With an unlisted format, no text is written here, and the trailing separator
                    // alone forms one empty cell.
                    if (!string.IsNullOrEmpty(unknownSuffix))
                    {
                        h.Append(displayTitle + measMode + unknownSuffix);
                    }

                    if (!string.IsNullOrEmpty(unknownSuffix2))
                    {

                        string suffix2 = "";

                        if (!string.IsNullOrEmpty(unknownSuffix))
                        {
                            // A separator between the two cells is added only when the first cell
                            // was written.
                            suffix2 = mSeperator;
                        }
                        h.Append(suffix2 + displayTitle + measMode + unknownSuffix2);
                    }

                    break;
                default:
                    break;
            }

            // This trailing separator is always added, so an unmatched format still takes one
            // (empty) cell. That matches GetTraceValueAsString, which also always ends with a
            // separator.
            h.Append(mSeperator);
            return h.ToString();
        }

        #endregion

        #region CSV Values

        /// <summary>
        /// Returns one trace's value cells for one frequency: Real, Imag and the format-dependent
        /// value(s) for the data, then the same three groups for each visible memory style when
        /// memory is shown. Every cell ends with a separator.
        /// </summary>
        private string GetRealImaGainString(BaseSweepTest.TestResults testResult, int traceNumer, int freqIdx, bool wrap)
        {

            StringBuilder tmpCSVRow = new StringBuilder();
            BaseSweepTest.TestResults.TraceResults traceData = testResult.Trace[traceNumer];
            BaseSweepTest.TestResults.DisplayMode mode = traceData.DisplayMode;


            // Without this remap, DataAndMemory would be used as the lookup mode for the data
            // values; the data block is read as plain Data.
            if (traceData.DisplayMode == BaseSweepTest.TestResults.DisplayMode.DataAndMemory)
            {
                // if both Display mode are activated always use data only
                // it does not make sense to display memory without data
                mode = BaseSweepTest.TestResults.DisplayMode.Data;
            }

            // Memory-only display skips the data block, matching GetCSVHeader, which adds no data
            // columns in that mode.
            if (traceData.DisplayMode != BaseSweepTest.TestResults.DisplayMode.Memory)
            {
                // Slot 0 is always used for the data block. For combined modes such as
                // DataDivideByMemory, the lookup uses that display mode itself.
                tmpCSVRow.Append(apostropheWrapper(((ComplexUI)traceData.CurrentCollection[freqIdx, mode, 0]).Real.ToString(mFormatProvider), wrap));
                tmpCSVRow.Append(mSeperator);
                tmpCSVRow.Append(apostropheWrapper(((ComplexUI)traceData.CurrentCollection[freqIdx, mode, 0]).Imag.ToString(mFormatProvider), wrap));
                tmpCSVRow.Append(mSeperator);
                tmpCSVRow.Append(GetTraceValueAsString(traceData, mode, 0, freqIdx, wrap));
            }

            // Memory blocks are written for Memory and DataAndMemory, after the data block when
            // both are present.
            if (traceData.DisplayMode == BaseSweepTest.TestResults.DisplayMode.Memory || traceData.DisplayMode == BaseSweepTest.TestResults.DisplayMode.DataAndMemory)
            {
                mode = BaseSweepTest.TestResults.DisplayMode.Memory;

                // i is the style's position in MemoryStyles, including invisible ones. It is used
                // directly as the memory slot in the collection lookup.
                for (int i = 0; i < testResult.Trace[traceNumer].StyleHandler.MemoryStyles.Count; i++)
                {

                    if (((TraceStyleSettings)testResult.Trace[traceNumer].StyleHandler.MemoryStyles[i]).IsVisible)
                    {
                        tmpCSVRow.Append(apostropheWrapper(((ComplexUI)traceData.CurrentCollection[freqIdx, mode, i]).Real.ToString(mFormatProvider), wrap));
                        tmpCSVRow.Append(mSeperator);
                        tmpCSVRow.Append(apostropheWrapper(((ComplexUI)traceData.CurrentCollection[freqIdx, mode, i]).Imag.ToString(mFormatProvider), wrap));
                        tmpCSVRow.Append(mSeperator);
                        tmpCSVRow.Append(GetTraceValueAsString(traceData, mode, i, freqIdx, wrap));
                    }
                }
            }

            return tmpCSVRow.ToString();
        }

        /// <summary>
        /// Produces the same cell layout as GetRealImaGainString; WriteFrequencySweepData calls it
        /// for enabled traces that are not in Gain mode.
        /// </summary>
        private string GetRealImagImpedanceString(BaseSweepTest.TestResults testResult, int traceNumer, int freqIdx, bool wrap)
        {

            StringBuilder tmpCSVRow = new StringBuilder();
            BaseSweepTest.TestResults.TraceResults traceData = testResult.Trace[traceNumer];
            BaseSweepTest.TestResults.DisplayMode mode = traceData.DisplayMode;

            // Reads DataAndMemory data as plain Data, as in the gain builder.
            if (traceData.DisplayMode == BaseSweepTest.TestResults.DisplayMode.DataAndMemory)
            {
                // if both Display mode are activated always use data only
                // it does not make sense to display memory without data
                mode = BaseSweepTest.TestResults.DisplayMode.Data;
            }

            // Memory-only display skips the data block, matching the header.
            if (traceData.DisplayMode != BaseSweepTest.TestResults.DisplayMode.Memory)
            {

                tmpCSVRow.Append(apostropheWrapper(((ComplexUI)traceData.CurrentCollection[freqIdx, mode, 0]).Real.ToString(mFormatProvider), wrap));
                tmpCSVRow.Append(mSeperator);
                tmpCSVRow.Append(apostropheWrapper(((ComplexUI)traceData.CurrentCollection[freqIdx, mode, 0]).Imag.ToString(mFormatProvider), wrap));
                tmpCSVRow.Append(mSeperator);
                tmpCSVRow.Append(GetTraceValueAsString(traceData, mode, 0, freqIdx, wrap));
            }

            // Appends one block per visible memory style after any data block.
            if (traceData.DisplayMode == BaseSweepTest.TestResults.DisplayMode.Memory || traceData.DisplayMode == BaseSweepTest.TestResults.DisplayMode.DataAndMemory)
            {
                mode = BaseSweepTest.TestResults.DisplayMode.Memory;

                // The loop index is the position in MemoryStyles and serves as the memory slot,
                // even when earlier styles are invisible.
                for (int i = 0; i < testResult.Trace[traceNumer].StyleHandler.MemoryStyles.Count; i++)
                {

                    if (((TraceStyleSettings)testResult.Trace[traceNumer].StyleHandler.MemoryStyles[i]).IsVisible)
                    {
                        tmpCSVRow.Append(apostropheWrapper(((ComplexUI)traceData.CurrentCollection[freqIdx, mode, i]).Real.ToString(mFormatProvider), wrap));
                        tmpCSVRow.Append(mSeperator);
                        tmpCSVRow.Append(apostropheWrapper(((ComplexUI)traceData.CurrentCollection[freqIdx, mode, i]).Imag.ToString(mFormatProvider), wrap));
                        tmpCSVRow.Append(mSeperator);
                        tmpCSVRow.Append(GetTraceValueAsString(traceData, mode, i, freqIdx, wrap));
                    }
                }
            }

            return tmpCSVRow.ToString();
        }

        /// <summary>
        /// Returns the value cell(s) for the trace's FormatMode at one frequency. Polar, Smith and
        /// Nyquist produce two cells and the other listed formats one; an unlisted format produces
        /// only the trailing separator.
        /// </summary>
        private string GetTraceValueAsString(BaseSweepTest.TestResults.TraceResults theTrace, BaseSweepTest.TestResults.DisplayMode mode, int memorySlot, int freqIdx, bool wrap)
        {

            StringBuilder tmpCSVRow = new StringBuilder();

            // Every mode other than Memory reads slot 0, whatever slot the caller passed.
            if (mode != BaseSweepTest.TestResults.DisplayMode.Memory)
            {
                memorySlot = 0;
            }

            // Most formats cast the collection entry to ComplexUI. MagDB casts it to ComplexDB,
            // and the derived quantities from Tg onward are read from the entry without a cast.
            switch (theTrace.FormatMode)
            {
                case BaseTest.FormatMode.Mag:
                    tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).Abs.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.MagDB:
                    tmpCSVRow.Append(apostropheWrapper(((ComplexDB)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).AbsDB.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Phase:
                    // The unwrapped-phase flag selects the same variant that GetTraceHeader labels
                    // "Unwrapped".
                    if (theTrace.UnwrappedPhaseChecked)
                    {
                        tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).ArgDegUnwrapped.ToString(mFormatProvider), wrap));
                    }
                    else
                    {
                        tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).ArgDeg.ToString(mFormatProvider), wrap));
                    }
                    break;
                case BaseTest.FormatMode.PhaseRad:
                    if (theTrace.UnwrappedPhaseChecked)
                    {
                        tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).ArgRadUnwrapped.ToString(mFormatProvider), wrap));
                    }
                    else
                    {
                        tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).ArgRad.ToString(mFormatProvider), wrap));
                    }
                    break;
                case BaseTest.FormatMode.Real:
                    tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).Real.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Imag:
                    tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).Imag.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Polar:
                    // Writes two cells, real then imaginary, to match the two header cells for
                    // this format.
                    tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).Real.ToString(mFormatProvider), wrap));
                    tmpCSVRow.Append(mSeperator);
                    tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).Imag.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Smith:
                    tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).Real.ToString(mFormatProvider), wrap));
                    tmpCSVRow.Append(mSeperator);
                    tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).Imag.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Tg:
                    // These quantities come straight from the collection entry and are formatted
                    // with the shared culture like every other value.
                    tmpCSVRow.Append(apostropheWrapper(theTrace.CurrentCollection[freqIdx, mode, memorySlot].Tg.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.VSWR:
                    tmpCSVRow.Append(apostropheWrapper(theTrace.CurrentCollection[freqIdx, mode, memorySlot].VSWR.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Cp:
                    tmpCSVRow.Append(apostropheWrapper(theTrace.CurrentCollection[freqIdx, mode, memorySlot].Cp.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Cs:
                    tmpCSVRow.Append(apostropheWrapper(theTrace.CurrentCollection[freqIdx, mode, memorySlot].Cs.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Lp:
                    tmpCSVRow.Append(apostropheWrapper(theTrace.CurrentCollection[freqIdx, mode, memorySlot].Lp.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Ls:
                    tmpCSVRow.Append(apostropheWrapper(theTrace.CurrentCollection[freqIdx, mode, memorySlot].Ls.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Rp:
                    tmpCSVRow.Append(apostropheWrapper(theTrace.CurrentCollection[freqIdx, mode, memorySlot].Rp.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Rs:
                    tmpCSVRow.Append(apostropheWrapper(theTrace.CurrentCollection[freqIdx, mode, memorySlot].Rs.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Q:
                    tmpCSVRow.Append(apostropheWrapper(theTrace.CurrentCollection[freqIdx, mode, memorySlot].Q.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.QTg:
                    tmpCSVRow.Append(apostropheWrapper(theTrace.CurrentCollection[freqIdx, mode, memorySlot].QTg.ToString(mFormatProvider), wrap));
                    break;
                case BaseTest.FormatMode.Nyquist:
                    tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).Real.ToString(mFormatProvider), wrap));
                    tmpCSVRow.Append(mSeperator);
                    tmpCSVRow.Append(apostropheWrapper(((ComplexUI)theTrace.CurrentCollection[freqIdx, mode, memorySlot]).Imag.ToString(mFormatProvider), wrap));
                    break;
            }

            // Always ends with a separator, so the caller's single final trim removes exactly this
            // one when it is the last cell of the row.
            tmpCSVRow.Append(mSeperator);
            return tmpCSVRow.ToString();
        }

        #endregion

    }


}
