/*
 * Gathers the state of the shown bode measurement into plain report data objects. CollectData
 * reads the selected device, calibration and test from a BodeApplication and fills a
 * GeneralTestData and a LevelShapeData. It then fills a sweep, single-frequency, impedance or
 * harmonics data object, chosen by measurement type. Most setting values are turned into text by
 * each property's own TypeConverter, found through TypeDescriptor, and paired with a label from
 * Measurement.Measurement. Chart pictures arrive as RTF strings, cursor and result tables arrive
 * as string arrays read by fixed position, and ohm signs are replaced by the text "Ohm"; the three
 * sweep types share CollectFrequencySweepData.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Automation;
using static Velteto.BodeAnalyzer.Device.Setup.LevelList;
using Velteto.BodeAnalyzer.Measurement;
using static Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest;
using static Velteto.BodeAnalyzer.Measurement.Sweep.SweepTest;
using static Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler;
using static Velteto.BodeAnalyzer.Measurement.SweepImpAdapters.SweepImpAdaptersTest;
using static Velteto.BodeAnalyzer.Measurement.SingleFrequency.SingleFreqTest;
using static Velteto.BodeAnalyzer.Measurement.Impedance.ImpedanceTest;
using static Velteto.BodeAnalyzer.Measurement.Harmonics.HarmonicsTest;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.BodeAnalyzer.Report
{
#region Reports

    #region  ReportData

    /// <summary>
    /// Holds one report's collected data. Each collect call replaces the data objects it builds,
    /// and the style, chartString and cursorString fields are reused as scratch storage across
    /// calls.
    /// </summary>
    internal class ReportData
    {

        #region Member

        private const bool REPLACE_UNICODE_CHARS = true;

        /// <summary>
        /// Chart style number written by getChartAsRtfString through ref and copied into the sweep
        /// data's ChartStyle; it keeps the last written value between calls.
        /// </summary>
        private int style;

        /// <summary>
        /// Unit text for the impedance switch labels. Both constructors leave it as the plain text
        /// "Ohm", so MapImpedanceSwitch yields labels such as "50 Ohm".
        /// </summary>
        private string Ohm;

        #endregion

        #region Property

        private string mFileName;
        /// <summary>
        /// Setting the file name also pushes it into any existing general data. CollectData copies
        /// mFileName when it builds new general data, so the value reaches the report whether it is
        /// set before or after collection.
        /// </summary>
        public string FileName
        {
            get
            {
                return mFileName;
            }
            set
            {
                mFileName = value;
                if (this.mDataGeneral != null)
                {
                    this.mDataGeneral.FileName = this.mFileName;
                }
            }
        }

        private string mDeviceSerialNumber;
        /// <summary>
        /// Unlike FileName, CollectData writes the device's own serial number into the general data
        /// and ignores this field. A value set here before CollectData is therefore replaced there,
        /// while one set afterwards overwrites the device's number in the general data.
        /// </summary>
        public string DeviceSerialNumber 
        {
            get
            {
                return this.mDeviceSerialNumber;
            }
            set
            {
                this.mDeviceSerialNumber = value;
                if (this.mDataGeneral != null)
                {
                    this.mDataGeneral.DeviceSerialNumber = this.mDeviceSerialNumber;
                }
            }
        }

        /// <summary>
        /// Stays null unless CollectData ran for a single-frequency test; the sweep, impedance and
        /// harmonics objects follow the same rule for their types. A later call for another type
        /// does not clear an object left by an earlier one.
        /// </summary>
        private SingleFreqTestData mDataSingleFrequ = null;
        public SingleFreqTestData DataSingleFrequ
        {
            get
            {
                return this.mDataSingleFrequ;
            }
            set
            {
                mDataSingleFrequ = value;
            }
        }

        private SweepTestData mDataSweep = null;
        public SweepTestData DataSweep
        {
            get
            {
                return this.mDataSweep;
            }
            set
            {
                mDataSweep = value;
            }
        }

        private ImpedanceTestData mDataImpedance = null;
        public ImpedanceTestData DataImpedance
        {
            get
            {
                return this.mDataImpedance;
            }
            set
            {
                mDataImpedance = value;
            }
        }

        /// <summary>
        /// Rebuilt on every CollectData call, even when the measurement type falls into the default
        /// branch.
        /// </summary>
        private GeneralTestData mDataGeneral = null;
        public GeneralTestData DataGeneral
        {
            get
            {
                return this.mDataGeneral;
            }
            set
            {
                mDataGeneral = value;
            }
        }

        /// <summary>
        /// Rebuilt on every CollectData call from the selected test's level setup, with one list
        /// row per level point.
        /// </summary>
        private LevelShapeData mLevelShapeData = null;
        public LevelShapeData LevelShapeData
        {
            get
            {
                return this.mLevelShapeData;
            }
            set
            {
                mLevelShapeData = value;
            }
        }

        private HarmonicsTestData mDataHarmonics = null;
        public HarmonicsTestData DataHarmonics
        {
            get
            {
                return this.mDataHarmonics;
            }
            set
            {
                mDataHarmonics = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// ReportData
        /// </summary>
        public ReportData()
        {
            // This constructor leaves mDataWithPictures at its initializer value true, so
            // collected data includes chart pictures.
            this.Ohm = "Ω";
            // if hidden else override with regular ohm!
            this.Ohm = "Ohm";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pictures">True, if data should contain pictures of the chart</param>
        public ReportData(bool pictures)
        {
            mDataSingleFrequ = null;
            mDataSweep = null;
            mDataImpedance = null;
            // Passing false skips every getChartAsRtfString call in the collect methods and leaves
            // the RTF fields unset. Only this constructor writes the flag.
            mDataWithPictures = pictures;
            this.Ohm = "Ω";
            // if hidden else override with regular ohm!
            this.Ohm = "Ohm";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Turns the CH1 receiver switch into report text: CH1 is shown as "External",
        /// SourceVoltage as "Internal", and any other value as an empty string.
        /// </summary>
        private string MapSwitch(ReceiverSwitch1 rSwitch1)
        {
            switch (rSwitch1)
            {
                case ReceiverSwitch1.CH1:
                    return "External";
                case ReceiverSwitch1.SourceVoltage:
                    return "Internal";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// CH2 maps to "CH2", OutputVoltage maps to "Output", and any other value maps to an empty
        /// string.
        /// </summary>
        private string MapSwitch(ReceiverSwitch2 rSwitch2)
        {
            switch (rSwitch2)
            {
                case ReceiverSwitch2.CH2:
                    return "CH2";
                case ReceiverSwitch2.OutputVoltage:
                    return "Output";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gives the report label for a trace format: MagDB becomes "Mag(dB)" and the two phase
        /// modes carry their units. Any other mode falls back to its enum name.
        /// </summary>
        private string MapFormatMode(BaseTest.FormatMode formatMode)
        {
            switch (formatMode)
            {
                case BaseTest.FormatMode.MagDB:
                    return "Mag(dB)"; 
                case BaseTest.FormatMode.Phase:
                    return "Phase(°)";
                case BaseTest.FormatMode.PhaseRad:
                    return "Phase(rad)";
                default:
                    return formatMode.ToString();
            }
        }

        /// <summary>
        /// Builds the label from the Ohm field, so Meg1 gives "1 MOhm" and Ohm50 gives "50 Ohm".
        /// Unknown values give an empty string.
        /// </summary>
        private string MapImpedanceSwitch(ImpedanceSwitch iSwitch)
        {
            switch (iSwitch)
            {
                case ImpedanceSwitch.Meg1:
                    return String.Concat("1 M",Ohm);
                case ImpedanceSwitch.Ohm50:
                    return String.Concat("50 ", Ohm);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Replaces all unicode characters which cause problems with the fixed reports
        /// </summary>
        private void ReplaceUnicodeCharacters(ref string[] strArray)
        {
            // Edits the array's elements in place through ref, so the array itself must not be
            // null. Null or empty elements are skipped by the string overload.
            for (int i = 0; i < strArray.Length; i++)
            {
                ReplaceUnicodeCharacters(ref strArray[i]);
            }
        }

        /// <summary>
        /// Replaces all unicode characters which cause problems with the fixed reports
        /// </summary>
        private void ReplaceUnicodeCharacters(ref string str)
        {
            // Null and empty strings are returned untouched. Otherwise every ohm sign is swapped,
            // so "50 Ω" becomes "50 Ohm".
            if (String.IsNullOrEmpty(str))
                return;
            // Replace Ohm Character
            str = str.Replace("Ω", "Ohm");
        }

        /// <summary>
        /// Shared by the gain and impedance helpers below. Availability is checked first, so an
        /// unavailable calibration shows "-" even when its use flag is set.
        /// </summary>
        private string CalText(bool isAvailable, bool isUsed)
        {
            // '-' if not available; 'On' if calibration is used; 'Off' if calibration is not used
            if (!isAvailable)
                return "-";
            if (isUsed)
                return "On";
            else
                return "Off";
        }

        /// <summary>
        /// Display names for the average type shown in the sweep measurement text. Values outside
        /// the four cases print "ERROR!".
        /// </summary>
        private string getAVGType(Velteto.BodeAnalyzer.Automation.AVGType type)
        {
            switch (type)
            {
                case AVGType.DATA:
                    return "Data";
                case AVGType.AVG:
                    return "Average";
                case AVGType.MIN:
                    return "Min Hold";
                case AVGType.MAX:
                    return "Max Hold";
                default:
                    return "ERROR!";
            }
        }

        /// <summary>
        /// Reads the impedance calibration flags of whichever calibration object CollectData
        /// passes: the probe data or the user data.
        /// </summary>
        private string CalTextImpedance(ICalDataUI cal)
        {
            return this.CalText(cal.ImpedanceCalibrationAvailable, cal.UseImpedanceCalibration);
        }

        /// <summary>
        /// Same as the impedance helper, but uses the gain calibration flags.
        /// </summary>
        private string CalTextGain(ICalDataUI cal)
        {
            return this.CalText(cal.GainCalibrationAvailable, cal.UseGainCalibration);
        }

        #endregion

        #region Collect data

        /// <summary>
        /// When false, no chart RTF is requested in any collect path.
        /// </summary>
        private bool mDataWithPictures = true;

        /// <summary>
        /// Both arrays are overwritten by arrays returned from the test form before they are read,
        /// so their initial lengths do not limit the reads that follow.
        /// </summary>
        private string[] chartString = new string[3];
        private string[] cursorString = new string[16];


        /// <summary>
        /// Fills a new SweepTestData for any of the three sweep measurement types. Settings are
        /// converted to text by their TypeConverters and both traces' settings are summarized. The
        /// chart, cursor table, unwrapped-phase range and averaging state are copied from the test
        /// form at index. results.Trace must hold at least two traces, because Trace[0] and
        /// Trace[1] are read unconditionally.
        /// </summary>
        public void CollectFrequencySweepData(BodeApplication bodeApp, int index, BaseSweepTestSettings settings, Measurement.Sweep.BaseSweepTest.TestResults results)
        {
            this.mDataSweep = new SweepTestData();
            // Only properties that TypeDescriptor exposes on the settings object are visited. A
            // property missing there leaves its report field unset, and properties not named in a
            // case are ignored.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(settings);

            // Test Settings
            foreach (PropertyDescriptor property in pdc)
            {
                // A fresh context is built from each property's descriptor. It is passed to that
                // property's converter together with the value read directly from settings.
                TypeDescriptorContext tdc = new TypeDescriptorContext(property);
                switch (property.Name)
                {
                    case "StartFrequency":
                        this.mDataSweep.StartFrequency = property.Converter.ConvertToString(tdc, settings.StartFrequency);
                        // Each value is paired with its label text, so the report data carries
                        // label and value together.
                        this.mDataSweep.StartFrequencyLabel = Measurement.Measurement.StartFrequency;
                        break;
                    case "StopFrequency":
                        this.mDataSweep.StopFrequency = property.Converter.ConvertToString(tdc, settings.StopFrequency);
                        this.mDataSweep.StopFrequencyLabel = Measurement.Measurement.StopFrequency;
                        break;
                    case "CenterFrequency":
                        this.mDataSweep.CenterFrequency = property.Converter.ConvertToString(tdc, settings.CenterFrequency);
                        this.mDataSweep.CenterFrequencyLabel = Measurement.Measurement.CenterFrequency;
                        break;
                    case "FrequencySpan":
                        this.mDataSweep.Span = property.Converter.ConvertToString(tdc, settings.FrequencySpan);
                        this.mDataSweep.SpanLabel = Measurement.Measurement.FrequencySpan;
                        break;
                    case "SweepMode":
                        this.mDataSweep.SweepMode = property.Converter.ConvertToString(tdc, settings.SweepMode);
                        this.mDataSweep.SweepModeLabel = Measurement.Measurement.SweepMode;
                        break;
                    case "FrequencyCount":
                        this.mDataSweep.NumberOfPoints = property.Converter.ConvertToString(tdc, settings.FrequencyCount);
                        this.mDataSweep.NumberOfPointsLabel = Measurement.Measurement.FrequencyCount;
                        break;
                    case "Level":
                        this.mDataSweep.Level = property.Converter.ConvertToString(tdc, settings.Level);
                        // With shaped levels on in the selected test's level setup, the Level
                        // value is labelled as the reference level. The cast of SelectedTest to
                        // BaseTest throws if the selected test is of another type.
                        this.mDataSweep.LevelLabel = (((BaseTest)bodeApp.Document.SelectedTest).LevelSetup.UseShapedLevel) ? Measurement.Measurement.ReferenceLevelLabel : Measurement.Measurement.Level;
                        break;
                    case "AttenuatorCH1":
                        this.mDataSweep.AttenuatorCH1 = property.Converter.ConvertToString(tdc, settings.AttenuatorCH1);
                        this.mDataSweep.AttenuatorCH1Label = Measurement.Measurement.AttenuatorCH1;
                        break;
                    case "AttenuatorCH2":
                        this.mDataSweep.AttenuatorCH2 = property.Converter.ConvertToString(tdc, settings.AttenuatorCH2);
                        this.mDataSweep.AttenuatorCH2Label = Measurement.Measurement.AttenuatorCH2;
                        break;
                    case "ReceiverBandwidth":
                        this.mDataSweep.ReceiverBandwidth = property.Converter.ConvertToString(tdc, settings.ReceiverBandwidth);
                        this.mDataSweep.ReceiverBandwidthLabel = Measurement.Measurement.ReceiverBandwidth;
                        break;
                    case "ReferenceResistance":
                        // The converted resistance text may contain the ohm sign, so it is
                        // replaced before it is stored.
                        string refRes = property.Converter.ConvertToString(tdc, settings.ReferenceResistance);
                        // Replace Ohm Character
                        ReplaceUnicodeCharacters(ref refRes);
                        this.mDataSweep.ReferenceResistance = refRes;
                        this.mDataSweep.ReferenceResistanceLabel = Measurement.Measurement.ReferenceResistance;
                        break;
                }
            }

            // Trace Settings
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(results.Trace[0]))
            {
                TypeDescriptorContext tdc = new TypeDescriptorContext(property);
                switch (property.Name)
                {
                    case "Color":
                        // A disabled trace reports an empty color. An enabled trace must use a
                        // LineStyleSettings style, since the cast throws otherwise.
                        this.mDataSweep.Color1 = (results.Trace[0].Enabled) ? ((LineStyleSettings)results.Trace[0].StyleHandler.TraceStyle).Color.Name : string.Empty;
                        this.mDataSweep.ColorLabel1 = Measurement.Measurement.TraceCH1;
                        this.mDataSweep.Color2 = (results.Trace[1].Enabled) ? ((LineStyleSettings)results.Trace[1].StyleHandler.TraceStyle).Color.Name : string.Empty;
                        this.mDataSweep.ColorLabel2 = Measurement.Measurement.TraceCH2;
                        break;
                    case "MeasurementMode":
                        // "-" marks a disabled trace and is overwritten only when that trace is
                        // enabled.
                        this.mDataSweep.Measurement1 = "-";
                        this.mDataSweep.Measurement2 = "-";
                        if (results.Trace[0].Enabled)
                        {
                            // With averaging on, the text is mode, average type and progress. For
                            // example, depth 16, current depth 5 and type AVG give "<mode> /
                            // Average (5/16)". A depth of 100 or more prints the
                            // UnicodeCharacters.Infinity text in place of the count.
                            if (settings.UseAverageTypes[0])
                            {
                                int count = settings.AverageDeep;
                                string maxCount = count.ToString();
                                int actD = settings.AverageActDepth[0];
                                if (count >= 100)
                                {
                                    maxCount = UnicodeCharacters.Infinity;
                                }
                                this.mDataSweep.Measurement1 = String.Concat(property.Converter.ConvertToString(tdc, results.Trace[0].MeasurementMode), " / ", getAVGType(settings.AverageTypeTr[0]), " (", actD, "/", maxCount, ")");
                            }
                            else
                            {
                                this.mDataSweep.Measurement1 = property.Converter.ConvertToString(tdc, results.Trace[0].MeasurementMode);
                            }
                        }
                        this.mDataSweep.MeasurementLabel1 = Measurement.Measurement.SweepMode;
                        if (results.Trace[1].Enabled)
                        {
                            // Same layout for the second trace, using index 1 of the per-trace
                            // averaging arrays.
                            if (settings.UseAverageTypes[1])
                            {
                                int count = settings.AverageDeep;
                                string maxCount = count.ToString();
                                int actD = settings.AverageActDepth[1];
                                if (count >= 100)
                                {
                                    maxCount = UnicodeCharacters.Infinity;
                                }
                                this.mDataSweep.Measurement2 = String.Concat(property.Converter.ConvertToString(tdc, results.Trace[1].MeasurementMode), " / ", getAVGType(settings.AverageTypeTr[1]), " (", actD, "/", maxCount, ")");
                            }
                            else
                            {
                                this.mDataSweep.Measurement2 = property.Converter.ConvertToString(tdc, results.Trace[1].MeasurementMode);
                            }
                        }
                        this.mDataSweep.MeasurementLabel2 = Measurement.Measurement.SweepMode;
                        break;
                    case "DisplayMode":
                        // Display mode is reported for both traces whether or not they are
                        // enabled, unlike color, measurement and format.
                        this.mDataSweep.Display1 = property.Converter.ConvertToString(tdc, results.Trace[0].DisplayMode);
                        this.mDataSweep.DisplayLabel1 = "Display";
                        this.mDataSweep.Display2 = property.Converter.ConvertToString(tdc, results.Trace[1].DisplayMode);
                        this.mDataSweep.DisplayLabel2 = "Display";
                        break;
                    case "FormatMode":
                        // Format defaults to "-" and is mapped only for enabled traces.
                        this.mDataSweep.Format1 = "-";
                        this.mDataSweep.Format2 = "-";
                        if (results.Trace[0].Enabled)
                            this.mDataSweep.Format1 = MapFormatMode(results.Trace[0].FormatMode);
                        this.mDataSweep.FormatLabel1 = "Format";
                        if (results.Trace[1].Enabled)
                            this.mDataSweep.Format2 = MapFormatMode(results.Trace[1].FormatMode);
                        this.mDataSweep.FormatLabel2 = "Format";
                        break;
                }
            }

            // When pictures are on, the form renders its chart as RTF strings and sets style
            // through ref. The trace 1 and trace 2 pictures are taken only if the returned array
            // is non-null and long enough.
            if (mDataWithPictures)
            {
                // Chart Image
                chartString = bodeApp.Document.TestForms[index].getChartAsRtfString(ref style);
                this.mDataSweep.ChartStyle = style;

                if (chartString != null)
                {
                    if (chartString.Length > 0)
                        this.mDataSweep.RTFTrace1String = chartString[0];
                    if (chartString.Length > 1)
                        this.mDataSweep.RTFTrace2String = chartString[1];
                }
            }

            // Cursor Table
            this.cursorString = bodeApp.Document.TestForms[index].getCursorAsString();
            // The cursor table is a flat array read by fixed position. Entries 0 to 5 describe
            // cursor 1 (frequency, polar and plain values of both traces, color), 6 to 11 cursor
            // 2, and 12 to 16 the delta row, so at least 17 entries are needed. Ohm signs are
            // replaced in all entries first.
            ReplaceUnicodeCharacters(ref this.cursorString);
            this.mDataSweep.Cursor1Frequency = this.cursorString[0];
            this.mDataSweep.Cursor1PolarTrace1 = this.cursorString[1];
            this.mDataSweep.Cursor1Trace1 = this.cursorString[2];
            this.mDataSweep.Cursor1PolarTrace2 = this.cursorString[3];
            this.mDataSweep.Cursor1Trace2 = this.cursorString[4];
            this.mDataSweep.CursorColor1 = this.cursorString[5];
            this.mDataSweep.Cursor2Frequency = this.cursorString[6];
            this.mDataSweep.Cursor2PolarTrace1 = this.cursorString[7];
            this.mDataSweep.Cursor2Trace1 = this.cursorString[8];
            this.mDataSweep.Cursor2PolarTrace2 = this.cursorString[9];
            this.mDataSweep.Cursor2Trace2 = this.cursorString[10];
            this.mDataSweep.CursorColor2 = this.cursorString[11];
            this.mDataSweep.CursorDeltaFrequency = this.cursorString[12];
            this.mDataSweep.CursorDeltaPolarTrace1 = this.cursorString[13];
            this.mDataSweep.CursorDeltaTrace1 = this.cursorString[14];
            this.mDataSweep.CursorDeltaPolarTrace2 = this.cursorString[15];
            this.mDataSweep.CursorDeltaTrace2 = this.cursorString[16];

            // A longer array carries a cursor calculation row in entries 17 to 22, so it must then
            // hold at least 23 entries. With 17 or fewer entries, the calculation is flagged off.
            if (this.cursorString.Length > 17)
            {
                // Cursor Calculations
                this.mDataSweep.CursorCalculationEnabled = true;
                this.mDataSweep.CursorCalculationDescription = this.cursorString[17];
                this.mDataSweep.CursorCalculationFrequency = this.cursorString[18];
                this.mDataSweep.CursorCalculationPolarTrace1 = this.cursorString[19];
                this.mDataSweep.CursorCalculationTrace1 = this.cursorString[20];
                this.mDataSweep.CursorCalculationPolarTrace2 = this.cursorString[21];
                this.mDataSweep.CursorCalculationTrace2 = this.cursorString[22];
            }
            else this.mDataSweep.CursorCalculationEnabled = false;

            // Unwrapped phase
            ScaleableDoubleConverter scaleFreq = new ScaleableDoubleConverter("0.000 ", "Hz", true);
            // Start and stop frequencies are formatted with the "0.000 " pattern and the "Hz"
            // unit. They are reported only when a trace has unwrapped phase checked and are "-"
            // otherwise. The Use...Index flags are copied for both traces regardless.
            this.mDataSweep.UnwrappedPhaseChecked1 = results.Trace[0].UnwrappedPhaseChecked;
            this.mDataSweep.UnwrappedPhaseStart1 = "-";
            this.mDataSweep.UnwrappedPhaseStop1 = "-";
            if (results.Trace[0].UnwrappedPhaseChecked)
            {
                this.mDataSweep.UnwrappedPhaseStart1 = scaleFreq.ConvertToString(results.Trace[0].UnwrappedPhaseStartFrequency);
                this.mDataSweep.UnwrappedPhaseStop1 = scaleFreq.ConvertToString(results.Trace[0].UnwrappedPhaseStopFrequency);
            }
            this.mDataSweep.UseUnwrappedPhaseStart1 = results.Trace[0].UseUnwrappedPhaseStartIndex;
            this.mDataSweep.UseUnwrappedPhaseStop1 = results.Trace[0].UseUnwrappedPhaseStopIndex;
            this.mDataSweep.UnwrappedPhaseChecked2 = results.Trace[1].UnwrappedPhaseChecked;
            this.mDataSweep.UnwrappedPhaseStart2 = "-";
            this.mDataSweep.UnwrappedPhaseStop2 = "-";
            if (results.Trace[1].UnwrappedPhaseChecked)
            {
                this.mDataSweep.UnwrappedPhaseStart2 = scaleFreq.ConvertToString(results.Trace[1].UnwrappedPhaseStartFrequency);
                this.mDataSweep.UnwrappedPhaseStop2 = scaleFreq.ConvertToString(results.Trace[1].UnwrappedPhaseStopFrequency);
            }
            this.mDataSweep.UseUnwrappedPhaseStart2 = results.Trace[1].UseUnwrappedPhaseStartIndex;
            this.mDataSweep.UseUnwrappedPhaseStop2 = results.Trace[1].UseUnwrappedPhaseStopIndex;


            // AVGs
            this.mDataSweep.AVGDepthTR1 = settings.AverageDeep.ToString();
            this.mDataSweep.AVGDepthTR2 = settings.AverageDeep.ToString();
            this.mDataSweep.AVGTypeTR1 = settings.AverageTypeTr[0].ToString();
            this.mDataSweep.AVGTypeTR2 = settings.AverageTypeTr[1].ToString();
            this.mDataSweep.UseAVGTR1 = settings.UseAverageTypes[0];
            this.mDataSweep.UseAVGTR2 = settings.UseAverageTypes[1];
            
        }

        /// <summary>
        /// Collects data
        /// </summary>
        /// <param name="bodeApp">The current bode application</param>
        /// <param name="index">The index</param>
        public void CollectData(BodeApplication bodeApp, int index)
        {
            #region LevelShape Data

            // Level shape and general data are read from the document's selected test and device.
            // The measurement-specific part further down reads the form at index. Chart stays
            // empty here.
            this.mLevelShapeData = new LevelShapeData();
            this.mLevelShapeData.Chart = string.Empty;
            this.mLevelShapeData.ReferenceLevelLabel = Measurement.Measurement.ReferenceLevelLabel;
            // The reference level is the selected test's LeveldBm, formatted by the Level helper.
            this.mLevelShapeData.ReferenceLevel = Level.GetFormattedLevel(((BaseTest)bodeApp.Document.SelectedTest).LevelSetup.LeveldBm);

            ((BaseTest)bodeApp.Document.SelectedTest).LevelSetup.Levels.Sort(LevelComparer.SortingFields.Frequency, LevelComparer.SortAscDesc.Asc);

            // The sort above reorders the selected test's own level list by ascending frequency.
            // This is a lasting change to the test state, and it makes the rows run from low to
            // high frequency.
            for (int i = 0; i < ((BaseTest)bodeApp.Document.SelectedTest).LevelSetup.Levels.Count; i++)
            {
                LevelShapeListData data = new LevelShapeListData();
                
                // Each row holds the formatted frequency, the level in dB and the calculated level
                // in dBm.
                data.Frequency = Level.GetFormattedFrequncy(((BaseTest)bodeApp.Document.SelectedTest).LevelSetup.Levels[i].Frequency);
                data.Level = Level.GetFormattedLevel(((BaseTest)bodeApp.Document.SelectedTest).LevelSetup.Levels[i].LeveldB);
                data.CalcLevel = Level.GetFormattedCalcLevel(((BaseTest)bodeApp.Document.SelectedTest).LevelSetup.Levels[i].CalcLeveldBm);

                this.mLevelShapeData.LevelShapeList.Add(data);
            }   
    
            #endregion

            #region General Test Data

            // Calibration state is reported for both the probe and the user calibration objects.
            // The comment is taken in plain, RTF and HTML forms, and the cast to
            // BaseTest.TestComments throws for other comment types.
            this.mDataGeneral = new GeneralTestData();
            this.mDataGeneral.ProbeGainCalibration = this.CalTextGain(bodeApp.Document.CurrentProbeCalData);
            this.mDataGeneral.ProbeImpedanceCalibration = this.CalTextImpedance(bodeApp.Document.CurrentProbeCalData);
            this.mDataGeneral.UserGainCalibration = this.CalTextGain(bodeApp.Document.CurrentUserCalData);
            this.mDataGeneral.UserImpedanceCalibration = this.CalTextImpedance(bodeApp.Document.CurrentUserCalData);
            this.mDataGeneral.FileName = this.mFileName;
            this.mDataGeneral.CommentPlain = ((BaseTest.TestComments)bodeApp.Document.SelectedTest.Comments).CommentPlainText;
            this.mDataGeneral.CommentRTF = ((BaseTest.TestComments)bodeApp.Document.SelectedTest.Comments).CommentRTFText;
            this.mDataGeneral.CommentHTML = ((BaseTest.TestComments)bodeApp.Document.SelectedTest.Comments).CommentHTMLText;
            this.mDataGeneral.CommentEnabled = ((BaseTest.TestComments)bodeApp.Document.SelectedTest.Comments).Enabled;
            this.mDataGeneral.CommentLabel = "Comment";

            var sn = bodeApp.Document.SelectedDevice.SerialNumber;
            // A device whose serial number equals the application's default, or is empty, is
            // reported as "No device". A null serial number is stored as is.
            if (sn == bodeApp.DefaultDeviceSerialNumber || sn == "") sn = "No device";
            this.mDataGeneral.DeviceSerialNumber = sn;

            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(bodeApp.Document.SelectedDevice.DeviceSetup);

            // Device setup properties are visited the same way as test settings. DUT delay keeps
            // both its converted text and its raw value, while the switch entries use the local
            // mapping methods instead of converters.
            foreach (PropertyDescriptor property in pdc)
            {
                TypeDescriptorContext tdc = new TypeDescriptorContext(property);
                switch (property.Name)
                {
                    case "DUTDelay":
                        this.mDataGeneral.DUTdelay = property.Converter.ConvertToString(tdc, bodeApp.Document.SelectedDevice.DeviceSetup.DUTDelay);
                        this.mDataGeneral.DUTdelayLabel = Measurement.Measurement.DUTDelay;
                        this.mDataGeneral.DUTdelayValue = bodeApp.Document.SelectedDevice.DeviceSetup.DUTDelay;
                        break;
                    case "ImpedanceSwitchCH1":
                        this.mDataGeneral.ImpSwitchCh1 = MapImpedanceSwitch(bodeApp.Document.SelectedDevice.DeviceSetup.ImpedanceSwitchCH1);
                        this.mDataGeneral.ImpSwitchCh1Label = Measurement.Measurement.ImpedanceSwitchCH1;
                        break;
                    case "ImpedanceSwitchCH2":
                        this.mDataGeneral.ImpSwitchCh2 = MapImpedanceSwitch(bodeApp.Document.SelectedDevice.DeviceSetup.ImpedanceSwitchCH2);
                        this.mDataGeneral.ImpSwitchCh2Label = Measurement.Measurement.ImpedanceSwitchCH2;
                        break;
                    case "SwitchCH1":
                        this.mDataGeneral.SwitchCh1 = MapSwitch(bodeApp.Document.SelectedDevice.DeviceSetup.SwitchCH1);
                        this.mDataGeneral.SwitchCh1Label = Measurement.Measurement.SwitchCH1;
                        break;
                    case "SwitchCH2":
                        this.mDataGeneral.SwitchCh2 = MapSwitch(bodeApp.Document.SelectedDevice.DeviceSetup.SwitchCH2);
                        this.mDataGeneral.SwitchCh2Label = Measurement.Measurement.SwitchCH2;
                        break;
                }
            }

            #endregion

            #region Measurement Specific Data

            // Measurement types without a case end the method here, leaving only the level shape
            // and general data filled.
            switch (bodeApp.Document.SelectedTest.MeasType)
            {
                default:
                    return;
                case MeasurementType.Sweep:
                    {
                        // The three sweep types differ only in their report name and in the
                        // settings type cast from the form. All three pass through
                        // CollectFrequencySweepData with the base sweep results type.
                        this.mDataGeneral.MeasurementName = "Frequency Sweep";

                        // A form whose settings are not SweepTest.TestSettings makes this cast
                        // throw.
                        BaseSweepTestSettings inSet = (Measurement.Sweep.SweepTest.TestSettings)bodeApp.Document.TestForms[index].Test.Settings;
                        Measurement.Sweep.BaseSweepTest.TestResults inRes = (Measurement.Sweep.BaseSweepTest.TestResults)bodeApp.Document.TestForms[index].Test.Results;

                        CollectFrequencySweepData(bodeApp, index, inSet, inRes);

                        break;
                    }
                case MeasurementType.SweepExternalCoupler:
                    {
                        this.mDataGeneral.MeasurementName = "Frequency Sweep External Coupler";

                        Measurement.SweepExternalCoupler.SweepTestExternalCoupler.TestSettings inSet = (Measurement.SweepExternalCoupler.SweepTestExternalCoupler.TestSettings)bodeApp.Document.TestForms[index].Test.Settings;
                        Measurement.Sweep.BaseSweepTest.TestResults inRes = (Measurement.Sweep.BaseSweepTest.TestResults)bodeApp.Document.TestForms[index].Test.Results;

                        CollectFrequencySweepData(bodeApp, index, inSet, inRes);

                        break;
                    }
                case MeasurementType.SweepImpAdapters:
                    {
                        this.mDataGeneral.MeasurementName = "Frequency Sweep Impedance Adapter";

                        Measurement.SweepImpAdapters.SweepImpAdaptersTest.TestSettings inSet = (Measurement.SweepImpAdapters.SweepImpAdaptersTest.TestSettings)bodeApp.Document.TestForms[index].Test.Settings;
                        Measurement.Sweep.BaseSweepTest.TestResults inRes = (Measurement.Sweep.BaseSweepTest.TestResults)bodeApp.Document.TestForms[index].Test.Results;

                        CollectFrequencySweepData(bodeApp, index, inSet, inRes);

                        break;
                    }
                case MeasurementType.SingleFrequency:
                    {
                        // Settings here come from the form at index, while the chart picture and
                        // measurement data come from the form at SelectedTestIdx.
                        this.mDataSingleFrequ = new SingleFreqTestData();
                        Measurement.SingleFrequency.SingleFreqTest.TestSettings inSet = (Measurement.SingleFrequency.SingleFreqTest.TestSettings)bodeApp.Document.TestForms[index].Test.Settings;

                        PropertyDescriptorCollection pdc2 = TypeDescriptor.GetProperties(inSet);

                        foreach (PropertyDescriptor property in pdc2)
                        {
                            TypeDescriptorContext tdc = new TypeDescriptorContext(property);
                            switch (property.Name)
                            {
                                case "SourceFrequency":
                                    // The level label here is the plain Level label, even when
                                    // shaped levels are on, unlike the sweep path.
                                    this.mDataSingleFrequ.SourceFrequency = property.Converter.ConvertToString(tdc, inSet.SourceFrequency);
                                    this.mDataSingleFrequ.SourceFrequencyLabel = Measurement.Measurement.SourceFrequency;
                                    break;
                                case "Level":
                                    this.mDataSingleFrequ.Level = property.Converter.ConvertToString(tdc, inSet.Level);
                                    this.mDataSingleFrequ.LevelLabel = Measurement.Measurement.Level;
                                    break;
                                case "ReceiverBandwidth":
                                    this.mDataSingleFrequ.ReceiverBandwidth = property.Converter.ConvertToString(tdc, inSet.ReceiverBandwidth);
                                    this.mDataSingleFrequ.ReceiverBandwidthLabel = Measurement.Measurement.ReceiverBandwidth;
                                    break;
                                case "AttenuatorCH1":
                                    this.mDataSingleFrequ.AttenuatorCH1 = property.Converter.ConvertToString(tdc, inSet.AttenuatorCH1);
                                    this.mDataSingleFrequ.AttenuatorCH1Label = Measurement.Measurement.AttenuatorCH1;
                                    break;
                                case "AttenuatorCH2":
                                    this.mDataSingleFrequ.AttenuatorCH2 = property.Converter.ConvertToString(tdc, inSet.AttenuatorCH2);
                                    this.mDataSingleFrequ.AttenuatorCH2Label = Measurement.Measurement.AttenuatorCH2;
                                    break;
                            }
                        }


                        if (this.mDataWithPictures)
                        {
                            this.chartString = bodeApp.Document.TestForms[bodeApp.Document.SelectedTestIdx].getChartAsRtfString(ref style);
                            // Only the first RTF string is used, so with pictures on the returned
                            // array must be non-null with at least one entry.
                            this.mDataSingleFrequ.RTFString = chartString[0];
                        }

                        // Measurement Data

                        string[] data = bodeApp.Document.TestForms[bodeApp.Document.SelectedTestIdx].CollectMeasurementData();

                        // This array runs label then value: entries 0 and 2 are labels and 1 and 3
                        // are values. No ohm replacement is applied to it.
                        this.mDataSingleFrequ.Result1 = data[1];
                        this.mDataSingleFrequ.Result1Label = data[0];
                        this.mDataSingleFrequ.Result2 = data[3];
                        this.mDataSingleFrequ.Result2Label = data[2];

                        break;
                    }
                case MeasurementType.Impedance:
                    {
                        this.mDataImpedance = new ImpedanceTestData();
                        Measurement.Impedance.ImpedanceTest.TestSettings inSet = (Measurement.Impedance.ImpedanceTest.TestSettings)bodeApp.Document.TestForms[index].Test.Settings;

                        PropertyDescriptorCollection pdc2 = TypeDescriptor.GetProperties(inSet);

                        foreach (PropertyDescriptor property in pdc2)
                        {
                            TypeDescriptorContext tdc = new TypeDescriptorContext(property);
                            switch (property.Name)
                            {
                                case "SourceFrequency":
                                    this.mDataImpedance.SourceFrequency = property.Converter.ConvertToString(tdc, inSet.SourceFrequency);
                                    this.mDataImpedance.SourceFrequencyLabel = Measurement.Measurement.SourceFrequency;
                                    break;
                                case "Level":
                                    this.mDataImpedance.Level = property.Converter.ConvertToString(tdc, inSet.Level);
                                    this.mDataImpedance.LevelLabel = Measurement.Measurement.Level;
                                    break;
                                case "AttenuatorCH1":
                                    this.mDataImpedance.AttenuatorCH1 = property.Converter.ConvertToString(tdc, inSet.AttenuatorCH1);
                                    this.mDataImpedance.AttenuatorCH1Label = Measurement.Measurement.AttenuatorCH1;
                                    break;
                                case "AttenuatorCH2":
                                    this.mDataImpedance.AttenuatorCH2 = property.Converter.ConvertToString(tdc, inSet.AttenuatorCH2);
                                    this.mDataImpedance.AttenuatorCH2Label = Measurement.Measurement.AttenuatorCH2;
                                    break;
                                case "ReceiverBandwidth":
                                    this.mDataImpedance.ReceiverBandwidth = property.Converter.ConvertToString(tdc, inSet.ReceiverBandwidth);
                                    this.mDataImpedance.ReceiverBandwidthLabel = Measurement.Measurement.ReceiverBandwidth;
                                    break;
                                case "ReferenceResistance":
                                    // Same ohm replacement as in the sweep path.
                                    String refRes = property.Converter.ConvertToString(tdc, inSet.ReferenceResistance);
                                    // Replace Ohm Character
                                    ReplaceUnicodeCharacters(ref refRes);
                                    this.mDataImpedance.ReferenceResistance = refRes;
                                    this.mDataImpedance.ReferenceResistanceLabel = Measurement.Measurement.ReferenceResistance;
                                    break;
                            }
                        }

                        // Measurement Data
                        // Results 1
                        string[] data = bodeApp.Document.TestForms[index].CollectMeasurementData();
                        // The impedance result array holds value-then-label pairs for impedance
                        // (entries 0 to 3), admittance (4 to 7) and reflection (8 to 11), so at
                        // least twelve entries are needed. Ohm signs are replaced before the copy.
                        this.ReplaceUnicodeCharacters(ref data);
                        this.mDataImpedance.Result1Impedance = data[0];
                        this.mDataImpedance.Result1ImpedanceLabel = data[1];
                        this.mDataImpedance.Result2Impedance = data[2];
                        this.mDataImpedance.Result2ImpedanceLabel = data[3];

                        this.mDataImpedance.Result1Admittance = data[4];
                        this.mDataImpedance.Result1AdmittanceLabel = data[5];
                        this.mDataImpedance.Result2Admittance = data[6];
                        this.mDataImpedance.Result2AdmittanceLabel = data[7];

                        this.mDataImpedance.Result1Reflection = data[8];
                        this.mDataImpedance.Result1ReflectionLabel = data[9];
                        this.mDataImpedance.Result2Reflection = data[10];
                        this.mDataImpedance.Result2ReflectionLabel = data[11];

                        // Chart Image
                        if (mDataWithPictures)
                        {
                            // The three RTF pictures arrive in the order impedance, admittance and
                            // reflection chart.
                            this.chartString = bodeApp.Document.TestForms[index].getChartAsRtfString(ref style);
                            this.mDataImpedance.RTFImpedanceString = chartString[0];
                            this.mDataImpedance.RTFAdmittanceString = chartString[1];
                            this.mDataImpedance.RTFReflectionString = chartString[2];
                        }
                        
                        // equivalent circuit impedance
                        string[] impData = bodeApp.Document.TestForms[index].getEquivalentCircuitImpData();
                        // Equivalent circuit values arrive as R, L, C and Q in positions 0 to 3,
                        // once for the impedance view and once for the admittance view, each with
                        // ohm signs replaced.
                        this.ReplaceUnicodeCharacters(ref impData);
                        this.mDataImpedance.EquivalentCircuitImpR = impData[0];
                        this.mDataImpedance.EquivalentCircuitImpL = impData[1];
                        this.mDataImpedance.EquivalentCircuitImpC = impData[2];
                        this.mDataImpedance.EquivalentCircuitImpQ = impData[3];

                        // equivalent circuit admittance
                        string[] admData = bodeApp.Document.TestForms[index].getEquivalentCircuitAdmData();
                        this.ReplaceUnicodeCharacters(ref admData);
                        this.mDataImpedance.EquivalentCircuitAdmR = admData[0];
                        this.mDataImpedance.EquivalentCircuitAdmL = admData[1];
                        this.mDataImpedance.EquivalentCircuitAdmC = admData[2];
                        this.mDataImpedance.EquivalentCircuitAdmQ = admData[3];
                        break;
                    }
                case MeasurementType.Harmonics:
                    {
                        this.mDataHarmonics = new HarmonicsTestData();
                        Measurement.Harmonics.HarmonicsTest.TestSettings inSet = (Measurement.Harmonics.HarmonicsTest.TestSettings)bodeApp.Document.TestForms[index].Test.Settings;

                        PropertyDescriptorCollection pdc2 = TypeDescriptor.GetProperties(inSet);


                        // Measurement data is read before the settings. Entry 0 is THD, 1 is the
                        // fundamental, and 2 to 9 fill FxValueString 0 to 7, so the form must
                        // return at least ten entries and FxValueString must already hold eight.
                        // No chart picture is taken and no ohm replacement is done for this type.
                        string[] data = bodeApp.Document.TestForms[index].CollectMeasurementData();
                        mDataHarmonics.THDValueString = data[0];
                        mDataHarmonics.FundValueString = data[1];
                        mDataHarmonics.FxValueString[0] = data[2];
                        mDataHarmonics.FxValueString[1] = data[3];
                        mDataHarmonics.FxValueString[2] = data[4];
                        mDataHarmonics.FxValueString[3] = data[5];
                        mDataHarmonics.FxValueString[4] = data[6];
                        mDataHarmonics.FxValueString[5] = data[7];
                        mDataHarmonics.FxValueString[6] = data[8];
                        mDataHarmonics.FxValueString[7] = data[9];
                        mDataHarmonics.FxValueStringLabel = "f";
                        mDataHarmonics.FundValueStringLabel = "FUND";
                        mDataHarmonics.THDValueStringLabel = "THD";
                        
                        // Test Settings

                        foreach (PropertyDescriptor property in pdc2)
                        {
                            // Settings are converted as for the other types, with MaxOrder added
                            // and no Level entry.
                            TypeDescriptorContext tdc = new TypeDescriptorContext(property);
                            switch (property.Name)
                            {
                                case "SourceFrequency":
                                    this.mDataHarmonics.SourceFrequency = property.Converter.ConvertToString(tdc, inSet.SourceFrequency);
                                    this.mDataHarmonics.SourceFrequencyLabel = Measurement.Measurement.SourceFrequency;
                                    break;
                                case "AttenuatorCH1":
                                    this.mDataHarmonics.AttenuatorCH1 = property.Converter.ConvertToString(tdc, inSet.AttenuatorCH1);
                                    this.mDataHarmonics.AttenuatorCH1Label = Measurement.Measurement.AttenuatorCH1;
                                    break;
                                case "AttenuatorCH2":
                                    this.mDataHarmonics.AttenuatorCH2 = property.Converter.ConvertToString(tdc, inSet.AttenuatorCH2);
                                    this.mDataHarmonics.AttenuatorCH2Label = Measurement.Measurement.AttenuatorCH2;
                                    break;
                                case "ReceiverBandwidth":
                                    this.mDataHarmonics.ReceiverBandwidth = property.Converter.ConvertToString(tdc, inSet.ReceiverBandwidth);
                                    this.mDataHarmonics.ReceiverBandwidthLabel = Measurement.Measurement.ReceiverBandwidth;
                                    break;
                                case "MaxOrder":
                                    this.mDataHarmonics.MaxOrder = property.Converter.ConvertToString(tdc, inSet.MaxOrder);
                                    this.mDataHarmonics.MaxOrderLabel = Measurement.Measurement.MaxOrder;
                                    break;
                            }
                        }
                        break;
                    }
            }

            #endregion
        }

        #endregion
    }

    #endregion

#endregion // Reports

}
