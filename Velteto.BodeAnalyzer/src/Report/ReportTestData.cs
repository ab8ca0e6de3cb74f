/*
 * Defines plain records that carry a measurement's settings, captions and results into a report as
 * text. SingleFreqTestData extends TestData with value-and-caption string pairs for one frequency,
 * an RTF string and two result pairs. SweepTestData holds the same kind of pairs for a sweep, plus
 * settings for two traces, cursor readouts and a cursor calculation block. Every property is a
 * direct get/set over its backing field with no checks or conversion. Fields can therefore be
 * filled in any order and read back exactly as stored, and any string never set reads as null.
 * SweepExternalCouplerData declares no members.
 */
using System;

namespace Velteto.BodeAnalyzer.Report
{
    /// <summary>
    /// Single-frequency report record; it inherits from TestData, so whatever TestData declares
    /// comes along with these string pairs.
    /// </summary>
    internal class SingleFreqTestData : TestData
    {
        #region Private fields
        /// <summary>
        /// Setting values are kept as already formatted strings. Nothing in this class parses them,
        /// converts units or checks ranges, so a value such as a frequency must be formatted before
        /// it is stored.
        /// </summary>
        private string mSourceFrequency;
        private string mLevel;
        private string mAttenuatorCH1;
        private string mAttenuatorCH2;
        private string mReceiverBandwidth;

        /// <summary>
        /// Each caption pairs with the value field of the same stem, e.g. mLevelLabel goes with
        /// mLevel. The pairing is by name only, and nothing requires both to be set.
        /// </summary>
        private string mSourceFrequencyLabel;
        private string mLevelLabel;
        private string mAttenuatorCH1Label;
        private string mAttenuatorCH2Label;
        private string mReceiverBandwidthLabel;

        /// <summary>
        /// Holds RTF text as supplied by the caller; the class stores it verbatim and never builds
        /// or checks the markup.
        /// </summary>
        private string mRTFString;

        /// <summary>
        /// Two result slots, each a value with its caption; a slot left unset stays null because
        /// string fields default to null.
        /// </summary>
        private string mResult1;
        private string mResult1Label;
        private string mResult2;
        private string mResult2Label;
        #endregion

        #region Public properties
        /// <summary>
        /// Every accessor below passes straight through to its backing field. A set accepts
        /// anything, including null or empty text, and a get returns exactly that.
        /// </summary>
        public string SourceFrequency
        {
            get { return mSourceFrequency; }
            set { mSourceFrequency = value; }
        }
        public string Level
        {
            get { return mLevel; }
            set { mLevel = value; }
        }
        public string AttenuatorCH1
        {
            get { return mAttenuatorCH1; }
            set { mAttenuatorCH1 = value; }
        }
        public string AttenuatorCH2
        {
            get { return mAttenuatorCH2; }
            set { mAttenuatorCH2 = value; }
        }
        public string ReceiverBandwidth
        {
            get { return mReceiverBandwidth; }
            set { mReceiverBandwidth = value; }
        }

        public string SourceFrequencyLabel
        {
            get { return mSourceFrequencyLabel; }
            set { mSourceFrequencyLabel = value; }
        }
        public string LevelLabel
        {
            get { return mLevelLabel; }
            set { mLevelLabel = value; }
        }
        public string AttenuatorCH1Label
        {
            get { return mAttenuatorCH1Label; }
            set { mAttenuatorCH1Label = value; }
        }
        public string AttenuatorCH2Label
        {
            get { return mAttenuatorCH2Label; }
            set { mAttenuatorCH2Label = value; }
        }
        public string ReceiverBandwidthLabel
        {
            get { return mReceiverBandwidthLabel; }
            set { mReceiverBandwidthLabel = value; }
        }

        /// <summary>
        /// Returned exactly as stored; if it was never set it reads back as null rather than an
        /// empty string.
        /// </summary>
        public string RTFString
        {
            get { return mRTFString; }
            set { mRTFString = value; }
        }

        /// <summary>
        /// Result values and captions are independent, so a result can be filled while its label
        /// stays null, or the other way round.
        /// </summary>
        public string Result1
        {
            get { return mResult1; }
            set { mResult1 = value; }
        }
        public string Result1Label
        {
            get { return mResult1Label; }
            set { mResult1Label = value; }
        }
        public string Result2
        {
            get { return mResult2; }
            set { mResult2 = value; }
        }
        public string Result2Label
        {
            get { return mResult2Label; }
            set { mResult2Label = value; }
        }
        #endregion
    }

    /// <summary>
    /// Declares no fields or members, so an instance carries no data of its own.
    /// </summary>
    internal class SweepExternalCouplerData
    {
    }

    /// <summary>
    /// Sweep report record; unlike SingleFreqTestData it does not derive from TestData, so the two
    /// cannot be handled through that base type.
    /// </summary>
    internal class SweepTestData
    {
        #region Private fields
        /// <summary>
        /// The sweep range is described four ways (start, stop, center, span), and each is stored
        /// independently. Nothing here keeps them consistent: changing the start leaves center and
        /// span as they were.
        /// </summary>
        private string mStartFrequency;
        private string mStopFrequency;
        private string mCenterFrequency;
        private string mSpan;
        private string mSweepMode;
        /// <summary>
        /// The point count is text rather than an int, so it is shown as given and needs parsing
        /// before any arithmetic.
        /// </summary>
        private string mNumberOfPoints;

        /// <summary>
        /// Captions for the sweep range fields above, matched to them by name stem only.
        /// </summary>
        private string mStartFrequencyLabel;
        private string mStopFrequencyLabel;
        private string mCenterFrequencyLabel;
        private string mSpanLabel;
        private string mSweepModeLabel;
        private string mNumberOfPointsLabel;
        
        /// <summary>
        /// Source and receiver settings with the same shape as in SingleFreqTestData, declared
        /// again here because no shared base holds them.
        /// </summary>
        private string mLevel;
        private string mAttenuatorCH1;
        private string mAttenuatorCH2;
        private string mReceiverBandwidth;

        private string mLevelLabel;
        private string mAttenuatorCH1Label;
        private string mAttenuatorCH2Label;
        private string mReceiverBandwidthLabel;

        /// <summary>
        /// Reference resistance value with its caption, stored as text like every other setting.
        /// </summary>
        private string mReferenceResistance;
        private string mReferenceResistanceLabel;

        /// <summary>
        /// One RTF string per trace, each stored verbatim and independent of the other.
        /// </summary>
        private string mRTFTrace1String;
        private string mRTFTrace2String;

        /// <summary>
        /// Settings for trace 1. The two cursor colour fields sit in this group but are named for
        /// cursors 1 and 2, not for trace 1.
        /// </summary>
        private string mMeasurement1;
        private string mDisplay1;
        private string mFormat1;
        private string mColor1;
        private string mCursorColor1;
        private string mCursorColor2;

        private string mMeasurementLabel1;
        private string mDisplayLabel1;
        private string mFormatLabel1;
        private string mColorLabel1;
        /// <summary>
        /// Bool fields default to false, so an unwrapped-phase or averaging option that is never
        /// set reads as off.
        /// </summary>
        private bool mUnwrappedPhaseChecked1;
        /// <summary>
        /// The start and stop strings are independent of their Use flags. A value can be present
        /// while its flag is false, so check the flag before printing the value.
        /// </summary>
        private string mUnwrappedPhaseStart1;
        private string mUnwrappedPhaseStop1;
        private bool mUseUnwrappedPhaseStart1;
        private bool mUseUnwrappedPhaseStop1;
        /// <summary>
        /// Averaging for trace 1: an on/off flag plus type and depth kept as text.
        /// </summary>
        private bool mUseAVGTR1;
        private string mAVGTypeTR1;
        private string mAVGDepthTR1;

        /// <summary>
        /// Trace 2 mirrors trace 1 field for field, except that it has no cursor colour entries.
        /// </summary>
        private string mMeasurement2;
        private string mDisplay2;
        private string mFormat2;
        private string mColor2;

        private string mMeasurementLabel2;
        private string mDisplayLabel2;
        private string mFormatLabel2;
        private string mColorLabel2;
        private bool mUnwrappedPhaseChecked2;
        private string mUnwrappedPhaseStart2;
        private string mUnwrappedPhaseStop2;
        private bool mUseUnwrappedPhaseStart2;
        private bool mUseUnwrappedPhaseStop2;
        private bool mUseAVGTR2;
        private string mAVGTypeTR2;
        private string mAVGDepthTR2;

        /// <summary>
        /// Cursor readouts: cursor 1, cursor 2 and their delta each have a frequency plus a plain
        /// and a polar reading for each trace, 15 strings in all.
        /// </summary>
        private string mCursor1Frequency;
        private string mCursor1Trace1;
        private string mCursor1Trace2;
        private string mCursor1PolarTrace1;
        private string mCursor1PolarTrace2;
        private string mCursor2Frequency;
        private string mCursor2Trace1;
        private string mCursor2Trace2;
        private string mCursor2PolarTrace1;
        private string mCursor2PolarTrace2;
        /// <summary>
        /// Delta values are stored as supplied; this class does not subtract one cursor from the
        /// other or recompute the delta when either cursor changes.
        /// </summary>
        private string mCursorDeltaFrequency;
        private string mCursorDeltaTrace1;
        private string mCursorDeltaTrace2;
        private string mCursorDeltaPolarTrace1;
        private string mCursorDeltaPolarTrace2;

        /// <summary>
        /// Cursor calculation block: an enable flag, a description, and a frequency with plain and
        /// polar readings for both traces.
        /// </summary>
        private bool mCursorCalculationEnabled;
        private string mCursorCalculationDescription;
        private string mCursorCalculationFrequency;
        private string mCursorCalculationTrace1;
        private string mCursorCalculationPolarTrace1;
        private string mCursorCalculationTrace2;
        private string mCursorCalculationPolarTrace2;

        /// <summary>
        /// Integer chart style with no named values defined here; a record that is never assigned
        /// one reports 0, the int default.
        /// </summary>
        private int mChartStyle;
        #endregion

        #region Constructor

        /// <summary>
        /// Leaves every string null and every other bool false; only the calculation flag is
        /// assigned explicitly.
        /// </summary>
        public SweepTestData()
        {
            // False is already the default for a bool field, so this line does not change the
            // starting state; any other starting value would need to be set here.
            mCursorCalculationEnabled = false;
        }

        #endregion

        #region Public propeties
        /// <summary>
        /// Sweep properties follow the same pass-through pattern, with no validation, no change
        /// notification and no derived values.
        /// </summary>
        public string StartFrequency
        {
            get { return mStartFrequency; }
            set { mStartFrequency = value; }
        }
        public string StopFrequency
        {
            get { return mStopFrequency; }
            set { mStopFrequency = value; }
        }
        public string CenterFrequency
        {
            get { return mCenterFrequency; }
            set { mCenterFrequency = value; }
        }
        public string Span
        {
            get { return mSpan; }
            set { mSpan = value; }
        }
        public string SweepMode
        {
            get { return mSweepMode; }
            set { mSweepMode = value; }
        }
        public string NumberOfPoints
        {
            get { return mNumberOfPoints; }
            set { mNumberOfPoints = value; }
        }

        public string StartFrequencyLabel
        {
            get { return mStartFrequencyLabel; }
            set { mStartFrequencyLabel = value; }
        }
        public string StopFrequencyLabel
        {
            get { return mStopFrequencyLabel; }
            set { mStopFrequencyLabel = value; }
        }
        public string CenterFrequencyLabel
        {
            get { return mCenterFrequencyLabel; }
            set { mCenterFrequencyLabel = value; }
        }
        public string SpanLabel
        {
            get { return mSpanLabel; }
            set { mSpanLabel = value; }
        }
        public string SweepModeLabel
        {
            get { return mSweepModeLabel; }
            set { mSweepModeLabel = value; }
        }
        public string NumberOfPointsLabel
        {
            get { return mNumberOfPointsLabel; }
            set { mNumberOfPointsLabel = value; }
        }

        /// <summary>
        /// These mirror the same-named properties on SingleFreqTestData; keep both classes in step
        /// when a setting is added to one.
        /// </summary>
        public string Level
        {
            get { return mLevel; }
            set { mLevel = value; }
        }
        public string AttenuatorCH1
        {
            get { return mAttenuatorCH1; }
            set { mAttenuatorCH1 = value; }
        }
        public string AttenuatorCH2
        {
            get { return mAttenuatorCH2; }
            set { mAttenuatorCH2 = value; }
        }
        public string ReceiverBandwidth
        {
            get { return mReceiverBandwidth; }
            set { mReceiverBandwidth = value; }
        }
        public string LevelLabel
        {
            get { return mLevelLabel; }
            set { mLevelLabel = value; }
        }
        public string AttenuatorCH1Label
        {
            get { return mAttenuatorCH1Label; }
            set { mAttenuatorCH1Label = value; }
        }
        public string AttenuatorCH2Label
        {
            get { return mAttenuatorCH2Label; }
            set { mAttenuatorCH2Label = value; }
        }
        public string ReceiverBandwidthLabel
        {
            get { return mReceiverBandwidthLabel; }
            set { mReceiverBandwidthLabel = value; }
        }

        public string ReferenceResistance
        {
            get { return mReferenceResistance; }
            set { mReferenceResistance = value; }
        }
        public string ReferenceResistanceLabel
        {
            get { return mReferenceResistanceLabel; }
            set { mReferenceResistanceLabel = value; }
        }

        /// <summary>
        /// Trace RTF strings are returned verbatim; an unset trace reads back as null, not as an
        /// empty string.
        /// </summary>
        public string RTFTrace1String
        {
            get { return mRTFTrace1String; }
            set { mRTFTrace1String = value; }
        }
        public string RTFTrace2String
        {
            get { return mRTFTrace2String; }
            set { mRTFTrace2String = value; }
        }

        public string Measurement1
        {
            get { return mMeasurement1; }
            set { mMeasurement1 = value; }
        }
        public string Display1
        {
            get { return mDisplay1; }
            set { mDisplay1 = value; }
        }
        public string Format1
        {
            get { return mFormat1; }
            set { mFormat1 = value; }
        }
        public string Color1
        {
            get { return mColor1; }
            set { mColor1 = value; }
        }
        /// <summary>
        /// Cursor colours are strings, not colour objects, so whatever colour text the producer
        /// writes passes through unchanged.
        /// </summary>
        public string CursorColor1
        {
            get { return mCursorColor1; }
            set { mCursorColor1 = value; }
        }
        public string CursorColor2
        {
            get { return mCursorColor2; }
            set { mCursorColor2 = value; }
        }

        public string MeasurementLabel1
        {
            get { return mMeasurementLabel1; }
            set { mMeasurementLabel1 = value; }
        }
        public string DisplayLabel1
        {
            get { return mDisplayLabel1; }
            set { mDisplayLabel1 = value; }
        }
        public string FormatLabel1
        {
            get { return mFormatLabel1; }
            set { mFormatLabel1 = value; }
        }
        public string ColorLabel1
        {
            get { return mColorLabel1; }
            set { mColorLabel1 = value; }
        }
        /// <summary>
        /// Phase unwrap settings for trace 1: the checked flag, two range strings and two flags
        /// that say whether each range end applies.
        /// </summary>
        public bool UnwrappedPhaseChecked1
        {
            get { return mUnwrappedPhaseChecked1; }
            set { mUnwrappedPhaseChecked1 = value; }
        }
        public string UnwrappedPhaseStart1
        {
            get { return mUnwrappedPhaseStart1; }
            set { mUnwrappedPhaseStart1 = value; }
        }
        public string UnwrappedPhaseStop1
        {
            get { return mUnwrappedPhaseStop1; }
            set { mUnwrappedPhaseStop1 = value; }
        }
        public bool UseUnwrappedPhaseStart1
        {
            get { return mUseUnwrappedPhaseStart1; }
            set { mUseUnwrappedPhaseStart1 = value; }
        }
        public bool UseUnwrappedPhaseStop1
        {
            get { return mUseUnwrappedPhaseStop1; }
            set { mUseUnwrappedPhaseStop1 = value; }
        }
        public bool UseAVGTR1
        {
            get { return mUseAVGTR1; }
            set { mUseAVGTR1 = value; }
        }
        public string AVGTypeTR1
        {
            get { return mAVGTypeTR1; }
            set { mAVGTypeTR1 = value; }
        }
        public string AVGDepthTR1
        {
            get { return mAVGDepthTR1; }
            set { mAVGDepthTR1 = value; }
        }

        public string Measurement2
        {
            get { return mMeasurement2; }
            set { mMeasurement2 = value; }
        }
        public string Display2
        {
            get { return mDisplay2; }
            set { mDisplay2 = value; }
        }
        public string Format2
        {
            get { return mFormat2; }
            set { mFormat2 = value; }
        }
        public string Color2
        {
            get { return mColor2; }
            set { mColor2 = value; }
        }

        public string MeasurementLabel2
        {
            get { return mMeasurementLabel2; }
            set { mMeasurementLabel2 = value; }
        }
        public string DisplayLabel2
        {
            get { return mDisplayLabel2; }
            set { mDisplayLabel2 = value; }
        }
        public string FormatLabel2
        {
            get { return mFormatLabel2; }
            set { mFormatLabel2 = value; }
        }
        public string ColorLabel2
        {
            get { return mColorLabel2; }
            set { mColorLabel2 = value; }
        }
        /// <summary>
        /// Trace 2 unwrap and averaging accessors behave exactly like the trace 1 set, with their
        /// own separate fields.
        /// </summary>
        public bool UnwrappedPhaseChecked2
        {
            get { return mUnwrappedPhaseChecked2; }
            set { mUnwrappedPhaseChecked2 = value; }
        }
        public string UnwrappedPhaseStart2
        {
            get { return mUnwrappedPhaseStart2; }
            set { mUnwrappedPhaseStart2 = value; }
        }
        public string UnwrappedPhaseStop2
        {
            get { return mUnwrappedPhaseStop2; }
            set { mUnwrappedPhaseStop2 = value; }
        }
        public bool UseUnwrappedPhaseStart2
        {
            get { return mUseUnwrappedPhaseStart2; }
            set { mUseUnwrappedPhaseStart2 = value; }
        }
        public bool UseUnwrappedPhaseStop2
        {
            get { return mUseUnwrappedPhaseStop2; }
            set { mUseUnwrappedPhaseStop2 = value; }
        }
        public bool UseAVGTR2
        {
            get { return mUseAVGTR2; }
            set { mUseAVGTR2 = value; }
        }
        public string AVGTypeTR2
        {
            get { return mAVGTypeTR2; }
            set { mAVGTypeTR2 = value; }
        }
        public string AVGDepthTR2
        {
            get { return mAVGDepthTR2; }
            set { mAVGDepthTR2 = value; }
        }

        /// <summary>
        /// Cursor readout accessors; each covers one cursor (1, 2 or delta) and one trace, with
        /// Polar variants for the polar reading.
        /// </summary>
        public string Cursor1Frequency
        {
            get { return mCursor1Frequency; }
            set { mCursor1Frequency = value; }
        }
        public string Cursor1Trace1
        {
            get { return mCursor1Trace1; }
            set { mCursor1Trace1 = value; }
        }
        public string Cursor1Trace2
        {
            get { return mCursor1Trace2; }
            set { mCursor1Trace2 = value; }
        }
        public string Cursor1PolarTrace1
        {
            get { return mCursor1PolarTrace1; }
            set { mCursor1PolarTrace1 = value; }
        }
        public string Cursor1PolarTrace2
        {
            get { return mCursor1PolarTrace2; }
            set { mCursor1PolarTrace2 = value; }
        }
        public string Cursor2Frequency
        {
            get { return mCursor2Frequency; }
            set { mCursor2Frequency = value; }
        }
        public string Cursor2Trace1
        {
            get { return mCursor2Trace1; }
            set { mCursor2Trace1 = value; }
        }
        public string Cursor2Trace2
        {
            get { return mCursor2Trace2; }
            set { mCursor2Trace2 = value; }
        }
        public string Cursor2PolarTrace1
        {
            get { return mCursor2PolarTrace1; }
            set { mCursor2PolarTrace1 = value; }
        }
        public string Cursor2PolarTrace2
        {
            get { return mCursor2PolarTrace2; }
            set { mCursor2PolarTrace2 = value; }
        }
        public string CursorDeltaFrequency
        {
            get { return mCursorDeltaFrequency; }
            set { mCursorDeltaFrequency = value; }
        }
        public string CursorDeltaTrace1
        {
            get { return mCursorDeltaTrace1; }
            set { mCursorDeltaTrace1 = value; }
        }
        public string CursorDeltaTrace2
        {
            get { return mCursorDeltaTrace2; }
            set { mCursorDeltaTrace2 = value; }
        }
        public string CursorDeltaPolarTrace1
        {
            get { return mCursorDeltaPolarTrace1; }
            set { mCursorDeltaPolarTrace1 = value; }
        }
        public string CursorDeltaPolarTrace2
        {
            get { return mCursorDeltaPolarTrace2; }
            set { mCursorDeltaPolarTrace2 = value; }
        }

        /// <summary>
        /// Starts false from the constructor. The other CursorCalculation values are stored
        /// regardless of this flag, so a record can hold calculation text while disabled.
        /// </summary>
        public bool CursorCalculationEnabled
        {
            get { return mCursorCalculationEnabled; }
            set { mCursorCalculationEnabled = value; }
        }
        public string CursorCalculationDescription
        {
            get { return mCursorCalculationDescription; }
            set { mCursorCalculationDescription = value; }
        }
        public string CursorCalculationFrequency
        {
            get { return mCursorCalculationFrequency; }
            set { mCursorCalculationFrequency = value; }
        }
        public string CursorCalculationTrace1
        {
            get { return mCursorCalculationTrace1; }
            set { mCursorCalculationTrace1 = value; }
        }
        public string CursorCalculationPolarTrace1
        {
            get { return mCursorCalculationPolarTrace1; }
            set { mCursorCalculationPolarTrace1 = value; }
        }
        public string CursorCalculationTrace2
        {
            get { return mCursorCalculationTrace2; }
            set { mCursorCalculationTrace2 = value; }
        }
        public string CursorCalculationPolarTrace2
        {
            get { return mCursorCalculationPolarTrace2; }
            set { mCursorCalculationPolarTrace2 = value; }
        }

        /// <summary>
        /// Exposes the raw int; the setter performs no check, so any integer is accepted.
        /// </summary>
        public int ChartStyle
        {
            get { return mChartStyle; }
            set { mChartStyle = value; }
        }
        #endregion
    }
}
