/*
 * Holds the text and settings that a report is built from: general measurement details, harmonics
 * results, impedance results and a level-shape table. The classes have no behaviour beyond storing
 * values, and nearly every value is kept as a ready-made string, so any number formatting must
 * happen before assignment. Most values come with a matching property whose name ends in Label,
 * and each pair is set and read separately. The one computed read is FileName, which trims on each
 * get. The collection members, FxValueString and LevelShapeList, are created empty in their
 * constructors, and callers are expected to fill them.
 */
using System;
using System.Collections.Generic;

namespace Velteto.BodeAnalyzer.Report
{
    /// <summary>
    /// Carries the details shared by any measurement report. All string fields start as null,
    /// DUTdelayValue starts at 0.0 and CommentEnabled starts as false. Nothing here checks that
    /// related fields agree with one another.
    /// </summary>
    internal class GeneralTestData
    {
        private string mMeasurementName;
        private string mUserGainCalibration;
        private string mUserImpedanceCalibration;
        private string mProbeGainCalibration;
        private string mProbeImpedanceCalibration;
        /// <summary>
        /// DUTdelay holds text and DUTdelayValue holds a number. Both are set independently, so the
        /// class does not keep them consistent; a caller that changes one must update the other
        /// itself.
        /// </summary>
        private string mDUTdelay;
        private double mDUTdelayValue;
        private string mDUTdelayLabel;
        /// <summary>
        /// The ImpSwitch pair and the Switch pair each keep one value per channel, and each value
        /// has its own label field. None of them is read or set anywhere else in this class.
        /// </summary>
        private string mImpSwitchCh1;
        private string mImpSwitchCh1Label;
        private string mImpSwitchCh2;
        private string mImpSwitchCh2Label;
        private string mSwitchCh1;
        private string mSwitchCh1Label;
        private string mSwitchCh2;
        private string mSwitchCh2Label;
        private string mFileName;
        private string mDeviceSerialNumber;
        /// <summary>
        /// The same comment can be stored as plain text, RTF and HTML, but no conversion happens
        /// between them, so each format must be assigned on its own. CommentEnabled is only stored
        /// here, and nothing in this class reads it.
        /// </summary>
        private string mCommentPlain;
        private string mCommentRTF;
        private string mCommentHTML;
        private bool mCommentEnabled;
        private string mCommentLabel;

        /// <summary>
        /// Does no initialisation, so the getters return the field defaults until something assigns
        /// them.
        /// </summary>
        public GeneralTestData()
        {
        }

        public string MeasurementName
        {
            get { return mMeasurementName; }
            set { mMeasurementName = value; }
        }
        public string UserGainCalibration
        {
            get { return mUserGainCalibration; }
            set { mUserGainCalibration = value; }
        }
        public string UserImpedanceCalibration
        {
            get { return mUserImpedanceCalibration; }
            set { mUserImpedanceCalibration = value; }
        }
        public string ProbeGainCalibration
        {
            get { return mProbeGainCalibration; }
            set { mProbeGainCalibration = value; }
        }
        public string ProbeImpedanceCalibration
        {
            get { return mProbeImpedanceCalibration; }
            set { mProbeImpedanceCalibration = value; }
        }
        public string DUTdelay
        {
            get { return mDUTdelay; }
            set { mDUTdelay = value; }
        }
        public double DUTdelayValue
        {
            get { return mDUTdelayValue; }
            set { mDUTdelayValue = value; }
        }
        public string DUTdelayLabel
        {
            get { return mDUTdelayLabel; }
            set { mDUTdelayLabel = value; }
        }
        public string ImpSwitchCh1
        {
            get { return mImpSwitchCh1; }
            set { mImpSwitchCh1 = value; }
        }
        public string ImpSwitchCh1Label
        {
            get { return mImpSwitchCh1Label; }
            set { mImpSwitchCh1Label = value; }
        }
        public string ImpSwitchCh2
        {
            get { return mImpSwitchCh2; }
            set { mImpSwitchCh2 = value; }
        }
        public string ImpSwitchCh2Label
        {
            get { return mImpSwitchCh2Label; }
            set { mImpSwitchCh2Label = value; }
        }
        public string SwitchCh1
        {
            get { return mSwitchCh1; }
            set { mSwitchCh1 = value; }
        }
        public string SwitchCh1Label
        {
            get { return mSwitchCh1Label; }
            set { mSwitchCh1Label = value; }
        }
        public string SwitchCh2
        {
            get { return mSwitchCh2; }
            set { mSwitchCh2 = value; }
        }
        public string SwitchCh2Label
        {
            get { return mSwitchCh2Label; }
            set { mSwitchCh2Label = value; }
        }
        /// <summary>
        /// The getter calls Trim on each read, while the stored field keeps whatever was assigned.
        /// For example, setting "  run1.csv " returns "run1.csv". Because Trim is called on the
        /// field, reading FileName before it has been set throws NullReferenceException. Any code
        /// that builds a report therefore has to assign FileName first.
        /// </summary>
        public string FileName
        {
            get { return mFileName.Trim(); }
            set { mFileName = value; }
        }
        public string DeviceSerialNumber
        {
            get { return mDeviceSerialNumber; }
            set { mDeviceSerialNumber = value; }
        }
        public string CommentPlain
        {
            get { return mCommentPlain; }
            set { mCommentPlain = value; }
        }
        public string CommentRTF
        {
            get { return mCommentRTF; }
            set { mCommentRTF = value; }
        }
        public string CommentHTML
        {
            get { return mCommentHTML; }
            set { mCommentHTML = value; }
        }
        public bool CommentEnabled
        {
            get { return mCommentEnabled; }
            set { mCommentEnabled = value; }
        }
        public string CommentLabel
        {
            get { return mCommentLabel; }
            set { mCommentLabel = value; }
        }
    }

    /// <summary>
    /// An empty base type. HarmonicsTestData derives from it, but ImpedanceTestData does not, so a
    /// TestData reference can hold harmonics data but not impedance data. Any member added here is
    /// inherited only by HarmonicsTestData.
    /// </summary>
    internal class TestData
    {
        public TestData()
        {
        }
    }

    /// <summary>
    /// Holds the settings and results of a harmonics measurement as preformatted strings, each
    /// paired with its own label field.
    /// </summary>
    internal class HarmonicsTestData : TestData
    {
        private string mSourceFrequency;
        private string mAttenuatorCH1;
        private string mAttenuatorCH2;
        private string mReceiverBandwidth;
        private string mMaxOrder;
        private string mSourceFrequencyLabel;
        private string mAttenuatorCH1Label;
        private string mAttenuatorCH2Label;
        private string mReceiverBandwidthLabel;
        private string mMaxOrderLabel;
        /// <summary>
        /// The THD and fundamental results are single strings, while the per-order values are kept
        /// in the FxValueString array. Each of these has only one label field, so all the array
        /// entries share FxValueStringLabel.
        /// </summary>
        private string mTHDValueString;
        private string mFundValueString;
        /// <summary>
        /// Replaced as a whole by the FxValueString setter, so its length is not fixed after
        /// construction.
        /// </summary>
        private string[] mFxValueString;
        private string mTHDValueStringLabel;
        private string mFundValueStringLabel;
        private string mFxValueStringLabel;

        /// <summary>
        /// Calls the FxValueString setter to assign the initial array, rather than writing the
        /// field directly.
        /// </summary>
        public HarmonicsTestData()
        {
            // Creates eight entries, all null until assigned. Readers that index past 7 on this
            // default array get IndexOutOfRangeException. Readers that format entries must also
            // allow for null, because any slot that was never filled stays null.
            FxValueString = new string[8];
        }

        public string SourceFrequency
        {
            get { return mSourceFrequency; }
            set { mSourceFrequency = value; }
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
        public string MaxOrder
        {
            get { return mMaxOrder; }
            set { mMaxOrder = value; }
        }
        public string SourceFrequencyLabel
        {
            get { return mSourceFrequencyLabel; }
            set { mSourceFrequencyLabel = value; }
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
        public string MaxOrderLabel
        {
            get { return mMaxOrderLabel; }
            set { mMaxOrderLabel = value; }
        }
        public string THDValueString
        {
            get { return mTHDValueString; }
            set { mTHDValueString = value; }
        }
        public string FundValueString
        {
            get { return mFundValueString; }
            set { mFundValueString = value; }
        }
        /// <summary>
        /// The getter returns the stored array itself rather than a copy, so writing
        /// FxValueString[i] changes this object's contents. The setter accepts an array of any
        /// length, or null, which replaces the eight-entry default.
        /// </summary>
        public string[] FxValueString
        {
            get { return mFxValueString; }
            set { mFxValueString = value; }
        }
        public string THDValueStringLabel
        {
            get { return mTHDValueStringLabel; }
            set { mTHDValueStringLabel = value; }
        }
        public string FundValueStringLabel
        {
            get { return mFundValueStringLabel; }
            set { mFundValueStringLabel = value; }
        }
        public string FxValueStringLabel
        {
            get { return mFxValueStringLabel; }
            set { mFxValueStringLabel = value; }
        }
    }

    /// <summary>
    /// Holds the settings and results of an impedance measurement. It does not derive from
    /// TestData, so it shares no base type with HarmonicsTestData. The constructor assigns nothing,
    /// so every property reads null until it is set.
    /// </summary>
    internal class ImpedanceTestData
    {
        private string mSourceFrequency;
        private string mLevel;
        private string mAttenuatorCH1;
        private string mAttenuatorCH2;
        private string mReceiverBandwidth;
        private string mReferenceResistance;
        private string mSourceFrequencyLabel;
        private string mLevelLabel;
        private string mAttenuatorCH1Label;
        private string mAttenuatorCH2Label;
        private string mReceiverBandwidthLabel;
        private string mReferenceResistanceLabel;
        /// <summary>
        /// These three strings are stored apart from the Result and EquivalentCircuit fields below.
        /// Nothing here derives one group from another, so a caller must fill each group itself.
        /// </summary>
        private string mRTFImpedanceString;
        private string mRTFAdmittanceString;
        private string mRTFReflectionString;
        /// <summary>
        /// Results come in two numbered slots for each of impedance, admittance and reflection, six
        /// values in all. Each value has its own label field and is set independently, so an empty
        /// slot simply stays null.
        /// </summary>
        private string mResult1Impedance;
        private string mResult1ImpedanceLabel;
        private string mResult2Impedance;
        private string mResult2ImpedanceLabel;
        private string mResult1Admittance;
        private string mResult1AdmittanceLabel;
        private string mResult2Admittance;
        private string mResult2AdmittanceLabel;
        private string mResult1Reflection;
        private string mResult1ReflectionLabel;
        private string mResult2Reflection;
        private string mResult2ReflectionLabel;

        /// <summary>
        /// Two parallel groups of four strings, one with Imp and one with Adm in the name. Each
        /// group is kept separately and is not calculated from the Result fields.
        /// </summary>
        private string mEquivalentCircuitImpR;
        private string mEquivalentCircuitImpL;
        private string mEquivalentCircuitImpC;
        private string mEquivalentCircuitImpQ;
        private string mEquivalentCircuitAdmR;
        private string mEquivalentCircuitAdmL;
        private string mEquivalentCircuitAdmC;
        private string mEquivalentCircuitAdmQ;

        public ImpedanceTestData()
        {
        }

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
        public string ReferenceResistance
        {
            get { return mReferenceResistance; }
            set { mReferenceResistance = value; }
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
        public string ReferenceResistanceLabel
        {
            get { return mReferenceResistanceLabel; }
            set { mReferenceResistanceLabel = value; }
        }
        public string RTFImpedanceString
        {
            get { return mRTFImpedanceString; }
            set { mRTFImpedanceString = value; }
        }
        public string RTFAdmittanceString
        {
            get { return mRTFAdmittanceString; }
            set { mRTFAdmittanceString = value; }
        }
        public string RTFReflectionString
        {
            get { return mRTFReflectionString; }
            set { mRTFReflectionString = value; }
        }
        public string Result1Impedance
        {
            get { return mResult1Impedance; }
            set { mResult1Impedance = value; }
        }
        public string Result1ImpedanceLabel
        {
            get { return mResult1ImpedanceLabel; }
            set { mResult1ImpedanceLabel = value; }
        }
        public string Result2Impedance
        {
            get { return mResult2Impedance; }
            set { mResult2Impedance = value; }
        }
        public string Result2ImpedanceLabel
        {
            get { return mResult2ImpedanceLabel; }
            set { mResult2ImpedanceLabel = value; }
        }
        public string Result1Admittance
        {
            get { return mResult1Admittance; }
            set { mResult1Admittance = value; }
        }
        public string Result1AdmittanceLabel
        {
            get { return mResult1AdmittanceLabel; }
            set { mResult1AdmittanceLabel = value; }
        }
        public string Result2Admittance
        {
            get { return mResult2Admittance; }
            set { mResult2Admittance = value; }
        }
        public string Result2AdmittanceLabel
        {
            get { return mResult2AdmittanceLabel; }
            set { mResult2AdmittanceLabel = value; }
        }
        public string Result1Reflection
        {
            get { return mResult1Reflection; }
            set { mResult1Reflection = value; }
        }
        public string Result1ReflectionLabel
        {
            get { return mResult1ReflectionLabel; }
            set { mResult1ReflectionLabel = value; }
        }
        public string Result2Reflection
        {
            get { return mResult2Reflection; }
            set { mResult2Reflection = value; }
        }
        public string Result2ReflectionLabel
        {
            get { return mResult2ReflectionLabel; }
            set { mResult2ReflectionLabel = value; }
        }
        public string EquivalentCircuitImpR
        {
            get { return mEquivalentCircuitImpR; }
            set { mEquivalentCircuitImpR = value; }
        }
        public string EquivalentCircuitImpL
        {
            get { return mEquivalentCircuitImpL; }
            set { mEquivalentCircuitImpL = value; }
        }
        public string EquivalentCircuitImpC
        {
            get { return mEquivalentCircuitImpC; }
            set { mEquivalentCircuitImpC = value; }
        }
        public string EquivalentCircuitImpQ
        {
            get { return mEquivalentCircuitImpQ; }
            set { mEquivalentCircuitImpQ = value; }
        }
        public string EquivalentCircuitAdmR
        {
            get { return mEquivalentCircuitAdmR; }
            set { mEquivalentCircuitAdmR = value; }
        }
        public string EquivalentCircuitAdmL
        {
            get { return mEquivalentCircuitAdmL; }
            set { mEquivalentCircuitAdmL = value; }
        }
        public string EquivalentCircuitAdmC
        {
            get { return mEquivalentCircuitAdmC; }
            set { mEquivalentCircuitAdmC = value; }
        }
        public string EquivalentCircuitAdmQ
        {
            get { return mEquivalentCircuitAdmQ; }
            set { mEquivalentCircuitAdmQ = value; }
        }
    }

    /// <summary>
    /// Holds a level-shape table: a reference level with its label, a Chart string, and a list of
    /// rows. Chart is only stored here.
    /// </summary>
    internal class LevelShapeData
    {
        private string mReferenceLevel;
        private string mReferenceLevelLabel;
        private string mChart;
        /// <summary>
        /// Starts as an empty list rather than null. The LevelShapeList setter can replace it with
        /// another list, or with null.
        /// </summary>
        private List<LevelShapeListData> mLevelShapeList;

        /// <summary>
        /// Creating the list here lets callers add rows straight away without assigning
        /// LevelShapeList first.
        /// </summary>
        public LevelShapeData()
        {
            mLevelShapeList = new List<LevelShapeListData>();
        }

        public string ReferenceLevel
        {
            get { return mReferenceLevel; }
            set { mReferenceLevel = value; }
        }
        public string ReferenceLevelLabel
        {
            get { return mReferenceLevelLabel; }
            set { mReferenceLevelLabel = value; }
        }
        public string Chart
        {
            get { return mChart; }
            set { mChart = value; }
        }
        /// <summary>
        /// The getter returns the stored list itself, so calling Add on the result changes this
        /// object's rows. Rows keep the order in which they were added, and the same row can be
        /// added more than once.
        /// </summary>
        public List<LevelShapeListData> LevelShapeList
        {
            get { return mLevelShapeList; }
            set { mLevelShapeList = value; }
        }
    }

    /// <summary>
    /// One row of the level-shape table, holding three strings. CalcLevel is assigned separately
    /// and is not computed from Frequency or Level in this class. All three values start as null.
    /// </summary>
    internal class LevelShapeListData
    {
        private string mFrequency;
        private string mLevel;
        private string mCalcLevel;

        public LevelShapeListData()
        {
        }
        public string Frequency
        {
            get { return mFrequency; }
            set { mFrequency = value; }
        }
        public string Level
        {
            get { return mLevel; }
            set { mLevel = value; }
        }
        public string CalcLevel
        {
            get { return mCalcLevel; }
            set { mCalcLevel = value; }
        }
    }

}
