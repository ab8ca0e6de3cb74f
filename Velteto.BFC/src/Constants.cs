/*
 * Supplies the shared settings and names used to write and read the program's XML documents. Two
 * properties build fresh XmlWriterSettings and XmlReaderSettings objects, and a long set of static
 * readonly strings supplies element and attribute names, file-name templates and composite format
 * strings. Writer and reader code that takes its names from here stays in step only while both use
 * the same field; changing a value changes what is written, so documents saved with the old value
 * no longer carry the new name. Several fields share a value, and the final region aliases earlier
 * fields, which relies on static initializers running in textual order.
 */
using System;
using System.Text;
using System.Xml;

namespace Velteto.BFC
{
    /// <summary>
    /// All members are static, so the class is used through its type name and its instances carry
    /// no state; because the strings are static readonly rather than const, they cannot appear in
    /// switch case labels or attribute arguments.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// XmlWirterSettings for XmlWriter in BFC.
        /// </summary>
        public static XmlWriterSettings XmlWriterSettings
        {
            // Each read of this property builds a new settings object, so a caller may change it,
            // for instance IndentChars, without affecting other writers; the cost is one
            // allocation per call.
            get
            {
              // Two spaces per nesting level; with Indent on, each child element starts on its own
              // line shifted by this string, so an element three levels deep gets six spaces.
              string indentChars = "  ";
              // CloseOutput true means disposing the XmlWriter also closes the stream or
              // TextWriter it wraps, so that stream cannot be reused afterwards. CheckCharacters
              // makes the writer throw on characters not allowed in XML, ConformanceLevel.Document
              // demands a single root element, NewLineHandling.Replace turns line breaks in text
              // into NewLineChars, and the declaration is written because OmitXmlDeclaration is
              // false. The UTF8 encoding applies when writing to a stream; a writer over a
              // StringWriter uses that writer's encoding.
              return new XmlWriterSettings()
                {
                  Indent = true,
                  IndentChars = indentChars,
                  CloseOutput = true,
                  CheckCharacters = true,
                  ConformanceLevel = ConformanceLevel.Document,
                  Encoding = Encoding.UTF8,
                  NewLineHandling = NewLineHandling.Replace,
                  NewLineOnAttributes = false,
                  OmitXmlDeclaration = false
                };

            }
        }

        /// <summary>
        /// XmlReaderSettings for XmlReader in BFC.
        /// </summary>
        public static XmlReaderSettings XmlReaderSettings
        {
            // As with the writer settings, a new object comes back on each read, so a change made
            // for one reader does not reach another.
            get
            {
                // Comment nodes and whitespace-only text between elements are skipped, so code
                // reading with these settings lands on elements and text directly; all other
                // reader options keep their defaults.
                return new XmlReaderSettings()
                {
                    IgnoreComments = true,
                    IgnoreWhitespace = true
                };
            }
        }

        /*************Xml Schema*********/

        public static readonly String xmlFileInformation = "FileInformation";
        /// <summary>
        /// Element and attribute names for the document header and test list; each value is the
        /// literal name used in the XML.
        /// </summary>
        public static readonly String xmlAutomationInterface = "AutomationInterface";
        public static readonly String xmlTests = "Tests";
        public static readonly String xmlTest = "Test";
        public static readonly String xmlSelectedTest = "SelectedTest";
        public static readonly String xmlFile = "File";
        public static readonly String xmlType = "Type";
        public static readonly String xmlTestForm = "TestForm";
        public static readonly String xmlTestType = "TestType";


        /// <summary>
        /// Names for the measurement-setup document and the items of its header.
        /// </summary>
        public static readonly String xmlBodeAnalyzerMeasurementSetup = "BodeAnalyzerMeasurementSetup";
        public static readonly String xmlFileVersion = "FileVersion";
        public static readonly String xmlSoftwarVersion = "SoftwareVersion";
        /// <summary>
        /// The value is "UTCTimeStamp" although the field is xmlTimeStamp; use the field rather
        /// than guessing the text from its name.
        /// </summary>
        public static readonly String xmlTimeStamp = "UTCTimeStamp";
        public static readonly String xmlDate = "Date";
        public static readonly String xmlTime = "Time";
        public static readonly String xmlBodeDocument = "BodeDocument";
        public static readonly String xmlSelectedTestIdx = "SelectedTestIdx";
        public static readonly String xmlBodeMenuStrip = "BodeMenuStrip";
        /// <summary>
        /// The value is the plural "ToolStrips".
        /// </summary>
        public static readonly String xmlToolStrip = "ToolStrips";
        public static readonly String xmlMeasurement = "Measurement";
        public static readonly String xmlSpeedMode = "SpeedMode";



        /// <summary>
        /// The value is "BodeCalibrationData", longer than the field name suggests.
        /// </summary>
        public static readonly String xmlBodeCalibData = "BodeCalibrationData";

        #region ToolStrips
        /// <summary>
        /// One name per tool strip, six in this region.
        /// </summary>
        public static readonly String xmlMainFunctionsStrip = "MainFunctionsStrip";
        public static readonly String xmlMeasurementModesStrip = "MeasurementModesStrip";
        public static readonly String xmlUserCalibrationStrip = "UserCalibrationStrip";
        public static readonly String xmlProbeCalibrationStrip = "ProbeCalibrationStrip";
        public static readonly String xmlTraceFunctionStrip = "TraceFunctionStrip";
        public static readonly String xmlCommentFunctionStrip = "CommentFunctionStrip";
        #endregion

        #region Bode Device


        /// <summary>
        /// Names for the device block and its identification.
        /// </summary>
        public static readonly String xmlBodeDevice = "BodeDevice";
        public static readonly String xmlDevType = "DevType";
        /// <summary>
        /// xmlBodeDeviceSerial and xmlSerialNumber both hold "SerialNumber", so either field
        /// produces the same name in the XML.
        /// </summary>
        public static readonly String xmlBodeDeviceSerial = "SerialNumber";
        public static readonly String xmlSerialNumber = "SerialNumber";
        public static readonly String xmlBodeTest = "BodeTest";

        /// <summary>
        /// Measurement-type names; each value below is the text written for one type.
        /// </summary>
        public static readonly String xmlMeasurementType = "MeasurementType";
        public static readonly String xmlSingleMeasurement = "SingleMeasurement";
        public static readonly String xmlGain = "Gain";
        public static readonly String xmlAdmittance = "Admittance";
        public static readonly String xmlRefelection = "Reflection";
        public static readonly String xmlImpedance = "Impedance";
        /// <summary>
        /// xmlGainPhase holds "SingleFrequency", not "GainPhase"; a document built with this field
        /// contains that text.
        /// </summary>
        public static readonly String xmlGainPhase = "SingleFrequency";
        public static readonly String xmlSweep = "Sweep";
        /// <summary>
        /// "SweepExternalCoupler" and "SweepImpAdapters" are separate names from plain "Sweep", so
        /// each is matched as a whole string.
        /// </summary>
        public static readonly String xmlSweepExternalCoupler = "SweepExternalCoupler";
        public static readonly String xmlSweepImpAdapters = "SweepImpAdapters";
        #endregion

        #region UI Settings

        /// <summary>
        /// Names for the UI settings section.
        /// </summary>
        public static readonly String xmlUISettings = "UISettings";
        public static readonly String xmlTestUISettings = "TestUISettings";
        public static readonly String xmlChartType = "ChartType";
        public static readonly String xmlDiagScale = "DiagScale";
        /// <summary>
        /// Selection1 and Selection2 are two distinct names, one per field.
        /// </summary>
        public static readonly String xmlSelection1 = "Selection1";
        public static readonly String xmlSelection2 = "Selection2";

        public static readonly String xmlDiagSettings = "DiagSettings";


        /// <summary>
        /// Names for the diagram scaling block: axis ranges, limits, unit and polar radius.
        /// </summary>
        public static readonly String xmlDiagScaling = "DiagScaling";
        public static readonly String xmlFormat = "Format";
        public static readonly String xmlMode = "Mode";
        public static readonly String xmlYScale = "YScale";
        public static readonly String xmlXStart = "XStart";
        public static readonly String xmlXEnd = "XEnd";
        public static readonly String xmlYStart = "YStart";
        public static readonly String xmlYEnd = "YEnd";
        public static readonly String xmlMin = "Min";
        public static readonly String xmlMax = "Max";
        public static readonly String xmlUnit = "Unit";
        public static readonly String xmlRadiusPolar = "RadiusPolar";

        /// <summary>
        /// Plural and singular names come in pairs here: ChartComments/ChartComment, and
        /// Comments/Comment below.
        /// </summary>
        public static readonly String xmlChartComments = "ChartComments";
        public static readonly String xmlChartComment = "ChartComment";

        public static readonly String xmlComments = "Comments";
        public static readonly String xmlComment = "Comment";

        public static readonly String xmlCursors = "Cursors";
        public static readonly String xmlCursor = "Cursor";
        /// <summary>
        /// xmlCount holds "Count", the same text as xmlMemorySlotCount and xmlCountAttr further
        /// down.
        /// </summary>
        public static readonly String xmlCount = "Count";
        /// <summary>
        /// The value is "Calculations", without the cursor prefix that appears in the field name.
        /// </summary>
        public static readonly String xmlCursorCalculations = "Calculations";
        public static readonly String xmlText = "Text";
        public static readonly String xmlX = "X";
        public static readonly String xmlY = "Y";

        /// <summary>
        /// Names for the parts of a chart comment entry.
        /// </summary>
        public static readonly String xmlAnnotationText = "AnnotationText";
        public static readonly String xmlCommentID = "CommentID";
        public static readonly String xmlTextLocationInGraph = "TextLocationInGraph";
        public static readonly String xmlArrowLocationInGraph = "ArrowLocationInGraph";
        public static readonly String xmlTraceNumber = "TraceNumber";
        public static readonly String xmlHasArrow = "HasArrow";
        #endregion

        #region Test Settings

        /// <summary>
        /// Names for the test settings section: frequencies, sweep mode, zoom range and task type.
        /// </summary>
        public static readonly String xmlTestSettings = "TestSettings";
        public static readonly String xmlSourceFreq = "SourceFreq";
        public static readonly String xmlRefResistance = "RefResistance";
        public static readonly String xmlSweepMode = "SweepMode";
        public static readonly String xmlStartFreq = "StartFreq";
        public static readonly String xmlStopFreq = "StopFreq";
        public static readonly String xmlZoomStartFreq = "ZoomStartFreq";
        public static readonly String xmlZoomStopFreq = "ZoomStopFreq";
        public static readonly String xmlToggleMode = "ToggleMode";
        public static readonly String xmlMeasTaskType = "MeasTaskType";
        public static readonly String xmlConnectionSetupSwitch = "ConnectionSetupSwitch";


        /// <summary>
        /// Averaging names, with separate type and use flags for Tr1 and Tr2.
        /// </summary>
        public static readonly String xmlAverageDepth = "AverageDepth";
        public static readonly String xmlAverageDepthInf = "AverageDepthInf";
        public static readonly String xmlAverageTypeTr1 = "AverageTypeTr1";
        public static readonly String xmlAverageTypeTr2 = "AverageTypeTr2";
        public static readonly String xmlUseAverageTypeTr1 = "UseAverageTypeTr1";
        public static readonly String xmlUseAverageTypeTr2 = "UseAverageTypeTr2";

        public static readonly String xmlShapedLevels = "ShapedLevels";
        public static readonly String xmlShapedLevel = "ShapedLevel";


        /// <summary>
        /// Names for the test device setup and its common, gain and impedance groups.
        /// </summary>
        public static readonly String xmlTestDeviceSetup = "TestDeviceSetup";
        public static readonly String xmlHasGainSettings = "HasGainSettings";
        public static readonly String xmlHasImpSettings = "HasImpSettings";
        public static readonly String xmlCommonSettings = "CommonSettings";
        public static readonly String xmlReceiverBandwidth = "ReceiverBandwidth";
        public static readonly String xmlDUTDelay = "DUTDelay";
        public static readonly String xmlLeveldBm = "LeveldBm";
        /// <summary>
        /// Source1Frequency and Source1Freq (below) are different strings, as are the Source2 pair;
        /// swapping the fields changes the name written.
        /// </summary>
        public static readonly String xmlSource1Frequency = "Source1Frequency";
        public static readonly String xmlSource2Frequency = "Source2Frequency";
        public static readonly String xmlSource1On = "Source1On";
        public static readonly String xmlSource2On = "Source2On";
        public static readonly String xmlSource1State = "Source1State";
        public static readonly String xmlSource2State = "Source2State";
        public static readonly String xmlSource1Freq = "Source1Freq";
        public static readonly String xmlSource2Freq = "Source2Freq";
        public static readonly String xmlGainSettings = "GainSettings";
        public static readonly String xmlImpSettings = "ImpSettings";

        /// <summary>
        /// Per-channel names come in CH1/CH2 pairs here and in the next three groups.
        /// </summary>
        public static readonly String xmlRecSwitchCH1 = "RecSwitchCH1";
        public static readonly String xmlRecSwitchCH2 = "RecSwitchCH2";
        public static readonly String xmlCouplingSwitchCH1 = "CouplingSwitchCH1";
        public static readonly String xmlCouplingSwitchCH2 = "CouplingSwitchCH2";

        public static readonly String xmlProbeCH1 = "ProbeCH1";
        public static readonly String xmlProbeCH2 = "ProbeCH2";

        public static readonly String xmlImpSwitchCH1 = "ImpSwitchCH1";
        public static readonly String xmlImpSwitchCH2 = "ImpSwitchCH2";

        public static readonly String xmlAttenuatorCH1 = "AttenuatorCH1";
        public static readonly String xmlAttenuatorCH2 = "AttenuatorCH2";

        #endregion

        #region Test comments
        /// <summary>
        /// Names for the test comment block.
        /// </summary>
        public static readonly String xmlTestComments = "TestComments";
        public static readonly String xmlEnabled = "Enabled";
        /// <summary>
        /// The values are "PlainText" and "RTFText", so the field names and the written names
        /// differ.
        /// </summary>
        public static readonly String xmlCommentPlainText = "PlainText";
        public static readonly String xmlCommentRTFText = "RTFText";

        #endregion


        /*****Calibration****/

        public static readonly String xmlUserCalibrationData = "UserCalibrationData";
        /// <summary>
        /// The value is "ProbeCalibrationData".
        /// </summary>
        public static readonly String xmlProbeCalibrationData = "ProbeCalibrationData";

        #region Test Calibration
        /// <summary>
        /// Names for the per-test calibration data: gain and impedance availability flags, data
        /// blocks and coefficients.
        /// </summary>
        public static readonly String xmlTestCalibration = "TestCalibration";
        public static readonly String xmlFrequency = "Frequency";
        public static readonly String xmlUseGainCal = "UseGainCal";
        public static readonly String xmlGainCalAvailable = "GainCalAvailable";
        public static readonly String xmlGainCalData = "GainCalData";
        /// <summary>
        /// The value is "ZFrequency", a name distinct from xmlFrequency.
        /// </summary>
        public static readonly String xmlZFrequency = "ZFrequency";
        public static readonly String xmlTshort = "Tshort";
        public static readonly String xmlUseImpCal = "UseImpCal";
        public static readonly String xmlImpCalAvailable = "ImpCalAvailable";
        public static readonly String xmlOpenAvailable = "OpenAvailable";
        public static readonly String xmlShortAvailable = "ShortAvailable";
        public static readonly String xmlLoadAvailable = "LoadAvailable";
        public static readonly String xmlRload = "Rload";
        public static readonly String xmlImpCalData = "ImpCalData";
        public static readonly String xmlAlpha = "Alpha";
        public static readonly String xmlRr = "Rr";
        public static readonly String xmlRf = "Rf";
        public static readonly String xmlK1 = "K1";
        public static readonly String xmlK2 = "K2";
        public static readonly String xmlK3 = "K3";
        /// <summary>
        /// FreqCount and Frequencies are separate names: a count and a collection.
        /// </summary>
        public static readonly String xmlFreqCount = "FreqCount";
        public static readonly String xmlFrequencies = "Frequencies";
        public static readonly String xmlValue = "Value";
        #endregion

        #region Bode Analyzer Calibration
        /// <summary>
        /// Names for the analyzer calibration section and its type.
        /// </summary>
        public static readonly String xmlReadData = "ReadData";
        public static readonly String xmlBodeAnalyzerCalibration = "BodeAnalyzerCalibration";
        public static readonly String xmlCalibrationType = "CalibrationType";
        /// <summary>
        /// The two calibration-type values are "ProbeCalibration" and "UserCalibration", full words
        /// rather than the shorter field suffixes.
        /// </summary>
        public static readonly String xmlCalibrationTypeProbe = "ProbeCalibration";
        public static readonly String xmlCalibrationTypeUser = "UserCalibration";
        #endregion

        /*****Results****/
        public static readonly String xmlTestResults = "TestResults";
        /// <summary>
        /// Names for the results section: diagram, trace and mode settings.
        /// </summary>
        public static readonly String xmlDiagramStyle = "DiagramStyle";
        public static readonly String xmlTraceCount = "TraceCount";
        public static readonly String xmlTrace = "Trace";
        public static readonly String xmlDisplayMode = "DisplayMode";
        public static readonly String xmlMeasurementMode = "MeasurementMode";
        public static readonly String xmlMeasMode = "MeasMode";
        public static readonly String xmlFormatMode = "FormatMode";
        public static readonly String xmlYScalingMode = "YScalingMode";

        /// <summary>
        /// Unwrapped-phase names: a checked flag, start and stop values, and a use flag for each
        /// end.
        /// </summary>
        public static readonly String xmlUnwrappedPhaseChecked = "UnwrappedPhaseChecked";
        public static readonly String xmlUnwrappedPhaseStart = "UnwrappedPhaseStart";
        public static readonly String xmlUnwrappedPhaseStop = "UnwrappedPhaseStop";
        public static readonly String xmlUseUnwrappedPhaseStart = "UseUnwrappedPhaseStart";
        public static readonly String xmlUseUnwrappedPhaseStop = "UseUnwrappedPhaseStop";

        /// <summary>
        /// The values are "NewImpedance" and "NewGainPhase".
        /// </summary>
        public static readonly String xmlNewImpedance = "NewImpedance";
        public static readonly String xmlNewGainPhase = "NewGainPhase";

        public static readonly String xmlMeasRestarted = "MeasRestarted";
        /// <summary>
        /// The values end in "Completed" although the field names end in "Complete".
        /// </summary>
        public static readonly String xmlSweepGainComplete = "SweepGainCompleted";
        public static readonly String xmlSweepImpComplete = "SweepImpCompleted";

        /// <summary>
        /// Names for trace styling and the active flag.
        /// </summary>
        public static readonly String xmlTraceStyleHandler = "TraceStyleHandler";
        public static readonly String xmlTraceStyle = "TraceStyle";
        public static readonly String xmlIsActive = "IsActive";

        public static readonly String xmlSweepData = "SweepData";

        public static readonly String xmlMeasurementData = "MeasurementData";

        /// <summary>
        /// Names for stored memory slots; xmlMemorySlotCount is again "Count".
        /// </summary>
        public static readonly String xmlMemoryData = "MemoryData";
        public static readonly String xmlMemorySlot = "MemorySlot";
        public static readonly String xmlMemorySlotCount = "Count";
        public static readonly String xmlData = "Data";

        /// <summary>
        /// The Count attribute's default is the string "1", not a number, so it can be written
        /// directly as attribute text.
        /// </summary>
        public static readonly String xmlCountAttr = "Count";
        public static readonly String xmlCountAttrDefaultValue = "1";
        /// <summary>
        /// The Name attribute's default is the literal text "Name", the same as the attribute name
        /// itself.
        /// </summary>
        public static readonly String xmlNameAttr = "Name";
        public static readonly String xmlNameAttrDefaultValue = "Name";
        public static readonly String xmlAutoSelection = "AutoSelection";

        /// <summary>
        /// Names for a complex value and its parts.
        /// </summary>
        public static readonly String xmlComplex = "Complex";
        public static readonly String xmlReal = "Real";
        public static readonly String xmlImag = "Imag";
        public static readonly String xmlTg = "Tg";


        /// <summary>
        /// Name of the trace data element.
        /// </summary>
        public static readonly String xmlTraceData = "TraceData";
        public static readonly String xmlFileAttr = "File";
        /// <summary>
        /// Composite format string with one placeholder: String.Format(xmlFileAttrValue, 3) yields
        /// "trace.3.xml".
        /// </summary>
        public static readonly String xmlFileAttrValue = "trace.{0}.xml";
        /// <summary>
        /// A fixed name with no placeholder, so it needs no String.Format call.
        /// </summary>
        public static readonly String xmlFileAttrDefaultValue = "measurement.data.imp.xml";
        /// <summary>
        /// One placeholder each: String.Format with 2 gives "measurement.2.data.gain.xml" here and
        /// "measurement.2.data.imp.xml" below.
        /// </summary>
        public static readonly String xmlFileMeasGainAttrValue = "measurement.{0}.data.gain.xml";
        public static readonly String xmlFileMeasImpAttrValue = "measurement.{0}.data.imp.xml";
        /// <summary>
        /// Two placeholders: String.Format(xmlFileMemGainAttrValue, 1, 4) gives
        /// "memory.1.data.gain.4.xml"; supplying only one argument makes String.Format throw
        /// FormatException.
        /// </summary>
        public static readonly String xmlFileMemGainAttrValue = "memory.{0}.data.gain.{1}.xml";
        public static readonly String xmlFileMemImpAttrValue = "memory.{0}.data.imp.{1}.xml";


  
        

        #region FileNames in ZipArchive
        /// <summary>
        /// Bare name parts with no extension or dots.
        /// </summary>
        public static readonly String xmlSweepFileTemplate = "sweep";
        public static readonly String xmlSingleFileTemplate = "single";
        public static readonly String xmlCalibrationFileTemplate = "calibration";
        public static readonly String xmlUiFileTemplate = "ui";
        public static readonly String xmlSettingsFileTemplate = "settings";
        public static readonly String xmlTraceFileTemplate = "trace";
        public static readonly String xmlDataFileTemplate = "data";
        public static readonly String xmlMemoryFileTemplate = "memory";

        /// <summary>
        /// "gain" and "imp" are the same segments that appear in the file-name formats above.
        /// </summary>
        public static readonly String xmlGainTemplate = "gain";
        public static readonly String xmlImedanceTemplate = "imp";
        /// <summary>
        /// The value is "BodeAnalyzerDefaultSettings".
        /// </summary>
        public static readonly String xmlDefaultSettings =
            "BodeAnalyzerDefaultSettings";

        /// <summary>
        /// A complete file name with extension, unlike the bare templates above.
        /// </summary>
        public static readonly String xmlInfoFileName = "info.xml";
        #endregion

        #region file header (names the converter manager reads from the old single-XML files)
        /// <summary>
        /// Extension of automation-interface files (without the dot); these take the BOA chain.
        /// </summary>
        public static readonly String FILENAME_BOA_EXTENSION = "boa";
        /// <summary>
        /// Version attribute on the root element of an old file.
        /// </summary>
        public static readonly String FILENAME_XML_VERSION = xmlFileVersion;
        /// <summary>
        /// Takes the value of xmlBodeDocument when the type initializes; this works because static
        /// initializers run in textual order and that field is declared earlier. Moved above it,
        /// this field would be null, and the same holds for FILENAME_XML_VERSION.
        /// </summary>
        public static readonly String FILE_XML_INFO_BODE_DOCUMENT = xmlBodeDocument;
        /// <summary>
        /// Holds "SelectedTestIdx" by the same textual-order rule, so it must stay below
        /// xmlSelectedTestIdx.
        /// </summary>
        public static readonly String FILE_XML_INFO_SELECTED_TEST_INDEX = xmlSelectedTestIdx;
        #endregion
    }
}
