/*
 * Holds one measurement setup for the analyzer: measurement type, source frequencies, states and
 * level, receiver bandwidth, per-channel switches, attenuators and probes, and DUT delay. A new
 * instance takes fixed defaults from Initialize, and the constructor then calls a mode-specific
 * Initialize* method that it finds by reflection from the measurement type's name. Setters of
 * settings that affect calibration raise two pending flags, which the read-once
 * IsUserCalibrationInvalid and IsBroadbandCorrectionInvalid getters report and clear.
 * IsCalibrationResetNeeded and IsCorrectionResetNeeded instead compare this setup with a saved
 * one. The measurement-period estimates combine the stored delay and bandwidth with the selected
 * test's frequency list and calibration data taken from the BodeDoc. UpdateSourcesState turns each
 * source's Off/On/Auto state into on flags and sends them to the selected device when no test is
 * running.
 */
namespace Velteto.BodeAnalyzer.Device.Setup
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Security.Permissions;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using Velteto.BodeAnalyzer.Calibration;
    using Velteto.BodeAnalyzer.Engine;
    using Velteto.BodeAnalyzer.Filters;
    using Velteto.BodeAnalyzer.Helper;
    using Velteto.BodeAnalyzer.Measurement;
    using Velteto.BodeAnalyzer.Measurement.Impedance;
    using Velteto.BodeAnalyzer.Measurement.SingleFrequency;
    using Velteto.BodeAnalyzer.Measurement.SweepImpAdapters;
    using Velteto.BodeAnalyzer.Properties;
    using Velteto.BodeAnalyzer.UI.Attributes;
    using Velteto.BodeAnalyzer.UI.Converter;
    using Velteto.BodeAnalyzer.UI.Globalization;

    /// <summary>
    /// Properties are also reached by name through GetProperties in AddPropertyCSVString and
    /// UpdatePropertiesMinMax, so renaming one breaks those string lookups without a compile error.
    /// </summary>
    public class DeviceSetup : GlobalizedObject, IDeviceSetup
    {
        /// <summary>
        /// Maps the exact, case-sensitive enum name stored in XML back to its value. Any other
        /// string, including null, falls to the default branch and throws XmlException, so one
        /// unknown name makes the whole read fail instead of falling back to a default.
        /// </summary>
        public static MeasurementType XmlReadMeasurementTypeFromString(string type)
        {
            switch (type)
            {
                case "SingleFrequency":
                    return MeasurementType.SingleFrequency;

                case "Impedance":
                    return MeasurementType.Impedance;

                case "Sweep":
                    return MeasurementType.Sweep;

                case "SweepExternalCoupler":
                    return MeasurementType.SweepExternalCoupler;

                case "SweepImpAdapters":
                    return MeasurementType.SweepImpAdapters;

                case "Intermodulation":
                    return MeasurementType.Intermodulation;

                case "Harmonics":
                    return MeasurementType.Harmonics;

                default:
                    throw new XmlException("Wrong measurement type string.");
            }
        }

        /// <summary>
        /// Accepts only the eight listed names. For example "kHz1" is accepted but "KHz1" or "1000"
        /// throws XmlException.
        /// </summary>
        public static Bandwidth XmlReadBandwidthFromString(string bandwidth)
        {
            switch (bandwidth)
            {
                case "Hz1":
                    return Bandwidth.Hz1;

                case "Hz3":
                    return Bandwidth.Hz3;

                case "Hz10":
                    return Bandwidth.Hz10;

                case "Hz30":
                    return Bandwidth.Hz30;

                case "Hz100":
                    return Bandwidth.Hz100;

                case "Hz300":
                    return Bandwidth.Hz300;

                case "kHz1":
                    return Bandwidth.kHz1;

                case "kHz3":
                    return Bandwidth.kHz3;

                default:
                    throw new XmlException("Wrong bandwidth string.");
            }
        }

        /// <summary>
        /// Only the two ReceiverSwitch1 names are valid; any other string throws XmlException.
        /// </summary>
        public static ReceiverSwitch1 XmlReadReceiverSwitch1FromString(string rSwitch)
        {
            switch (rSwitch)
            {
                case "CH1":
                    return ReceiverSwitch1.CH1;

                case "SourceVoltage":
                    return ReceiverSwitch1.SourceVoltage;
                default:
                    throw new XmlException("Wrong receiver switch1 string.");
            }
        }

        /// <summary>
        /// Only the two ReceiverSwitch2 names are valid; any other string throws XmlException.
        /// </summary>
        public static ReceiverSwitch2 XmlReadReceiverSwitch2FromString(string rSwitch)
        {
            switch (rSwitch)
            {
                case "CH2":
                    return ReceiverSwitch2.CH2;

                case "OutputVoltage":
                    return ReceiverSwitch2.OutputVoltage;
                default:
                    throw new XmlException("Wrong receiver switch2 string.");
            }
        }

        /// <summary>
        /// Only "Meg1" and "Ohm50" are valid; any other string throws XmlException.
        /// </summary>
        public static ImpedanceSwitch XmlReadImpedanceSwitchFromString(string impSwitch)
        {
            switch (impSwitch)
            {
                case "Meg1":
                    return ImpedanceSwitch.Meg1;

                case "Ohm50":
                    return ImpedanceSwitch.Ohm50;
                default:
                    throw new XmlException("Wrong impedance switch string.");
            }
        }

        /// <summary>
        /// Only "AC" and "DC" are valid; any other string throws XmlException.
        /// </summary>
        public static CouplingSwitch XmlReadCouplingSwitchFromString(string couplingSwitch)
        {
            switch (couplingSwitch)
            {
                case "AC":
                    return CouplingSwitch.AC;

                case "DC":
                    return CouplingSwitch.DC;
                default:
                    throw new XmlException("Wrong coupling switch string.");
            }
        }

        /// <summary>
        /// Only the five attenuator names from dB0 to dB40 are valid; any other string throws
        /// XmlException.
        /// </summary>
        public static Attenuator XmlReadAttenuatorFromString(string attn)
        {
            switch (attn)
            {
                case "dB0":
                    return Attenuator.dB0;

                case "dB10":
                    return Attenuator.dB10;

                case "dB20":
                    return Attenuator.dB20;

                case "dB30":
                    return Attenuator.dB30;

                case "dB40":
                    return Attenuator.dB40;
                default:
                    throw new XmlException("Wrong attenuator string.");
            }
        }

        /// <summary>
        /// Only the three probe ratio names are valid; any other string throws XmlException.
        /// </summary>
        public static ExternalProbe XmlReadExternalProbeFromString(string externalProbe)
        {
            switch (externalProbe)
            {
                case "Probe1to1":
                    return ExternalProbe.Probe1to1;

                case "Probe10to1":
                    return ExternalProbe.Probe10to1;

                case "Probe100to1":
                    return ExternalProbe.Probe100to1;
                default:
                    throw new XmlException("Wrong external probe string.");
            }
        }

        /// <summary>
        /// Only "Off", "On" and "Auto" are valid; any other string throws XmlException.
        /// </summary>
        public static SourceState XmlReadSourceStateFromString(string sourceState)
        {
            switch (sourceState)
            {
                case "Off":
                    return SourceState.Off;
                case "On":
                    return SourceState.On;
                case "Auto":
                    return SourceState.Auto;
                default:
                    throw new XmlException("Wrong source state string.");
            }
        }

        
        /// <summary>
        /// Read by both frequency setters and by IsCalibrationResetNeeded. The main constructor
        /// leaves it at SingleFrequency whatever measType it receives, so it must be set through
        /// MeasurementType for those checks to see the real mode.
        /// </summary>
        private MeasurementType mMeasurementType;

        /// <summary>
        /// Pending flags raised by setters of calibration-relevant properties. Each is reported
        /// once by its Is...Invalid getter, which clears it, and ClearUserCalAndBroadbandCor clears
        /// both without reporting them.
        /// </summary>
        private bool mClearUserCalibration;
        private bool mClearBroadbandCorrection;

        /// <summary>
        /// mSource1On is the effective on/off value that UpdateSourcesState recomputes from
        /// mSource1State (Off, On or Auto) and sends to the device. Source 2 follows the same
        /// pairing.
        /// </summary>
        private bool mSource1On;
        private double mSource1Frequency = 0.0;
        private bool mSource2On;
        private double mSource2Frequency = 0.0;
        private double mLeveldBm;
        private SourceState mSource1State;
        private SourceState mSource2State;
        private Bandwidth mBandwidth;
        /// <summary>
        /// DUT delay in seconds, declared range 0 to 0.5. It is added unchanged to both
        /// measurement-period estimates.
        /// </summary>
        private double mDUTdelay;
        private ReceiverSwitch1 mSwitchCh1;
        private ImpedanceSwitch mImpSwitchCh1;
        private CouplingSwitch mCoupSwitchCh1;
        private Attenuator mAttenuator1;
        private ReceiverSwitch2 mSwitchCh2;
        private ImpedanceSwitch mImpSwitchCh2;
        private CouplingSwitch mCoupSwitchCh2;
        private Attenuator mAttenuator2;
        /// <summary>
        /// Owning document that supplies the selected test, device and calibration data. Most
        /// members other than plain property access dereference it without a null check.
        /// </summary>
        private BodeDoc mBodeDoc;
        private ExternalProbe mProbeCH1;
        private ExternalProbe mProbeCH2;
        /// <summary>
        /// Signature that the Initialize* methods must match (no parameters, void) so the
        /// constructor can bind them by name.
        /// </summary>
        private delegate void InitializeDevice();

        /// <summary>
        /// Applies the common defaults, then looks up a private instance method named "Initialize"
        /// plus the enum name, e.g. MeasurementType.Sweep gives InitializeSweep. Types with no
        /// matching method, such as Intermodulation and Harmonics, keep only the defaults.
        /// CreateDelegate is called with throwOnBindFailure false, so it returns null on a
        /// signature mismatch and that case is skipped as well.
        /// </summary>
        public DeviceSetup(BodeDoc bodeDoc, MeasurementType measType)
            : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
        {
            // Must run before the mode initializer, which overrides a subset of these defaults
            // through the property setters.
            this.Initialize(bodeDoc);
            string actType = "Initialize" + measType.ToString();

            MethodInfo method = typeof(DeviceSetup).GetMethod(actType, BindingFlags.NonPublic | BindingFlags.Instance);
            InitializeDevice initDev = method == null ? null : (InitializeDevice)Delegate.CreateDelegate(typeof(InitializeDevice), this, method, false);
            if (initDev != null)
            {
                initDev();
            }
        }

        // For compatibility reasons
        public DeviceSetup(BodeDoc bodeDoc)
            : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
        {
            // Uses the same defaults as Initialize, assigned field by field, and runs no
            // mode-specific step. As in Initialize, mClearBroadbandCorrection and mSource2State
            // keep their default values.
            this.mMeasurementType = MeasurementType.SingleFrequency;
            this.mClearUserCalibration = false;
            this.mSource1On = true;
            this.mSource1State = SourceState.On;
            this.mSource1Frequency = 1000000;
            this.mSource2On = false;
            this.mSource2Frequency = 0;
            this.mLeveldBm = 0;
            this.mBandwidth = Bandwidth.kHz1;
            this.mDUTdelay = 0;
            this.mSwitchCh1 = ReceiverSwitch1.SourceVoltage;
            this.mImpSwitchCh1 = ImpedanceSwitch.Meg1;
            this.mCoupSwitchCh1 = CouplingSwitch.AC;
            this.mAttenuator1 = Attenuator.dB20;
            this.mSwitchCh2 = ReceiverSwitch2.CH2;
            this.mImpSwitchCh2 = ImpedanceSwitch.Meg1;
            this.mCoupSwitchCh2 = CouplingSwitch.AC;
            this.mAttenuator2 = Attenuator.dB20;
            this.mProbeCH1 = ExternalProbe.Probe1to1;
            this.mProbeCH2 = ExternalProbe.Probe1to1;

            this.mBodeDoc = bodeDoc;
        }

        /// <summary>
        /// Copies the setup fields directly and bypasses the setters, so no pending flags are
        /// raised here. The pending flags of setup are copied as they stand. mBodeDoc and
        /// mSource2State are not copied, so this instance keeps its own document.
        /// </summary>
        public void CopyValues(DeviceSetup setup)
        {
            this.mMeasurementType = setup.mMeasurementType;

            this.mClearUserCalibration = setup.mClearUserCalibration;
            this.mClearBroadbandCorrection = setup.mClearBroadbandCorrection;
            this.mSource1On = setup.mSource1On;
            this.mSource1State = setup.mSource1State;
            this.mSource2On = setup.mSource2On;
            this.mSource2Frequency = setup.mSource2Frequency;
            this.mSource1Frequency = setup.mSource1Frequency;
            this.mLeveldBm = setup.mLeveldBm;
            this.mBandwidth = setup.mBandwidth;
            this.mDUTdelay = setup.mDUTdelay;
            this.mSwitchCh1 = setup.mSwitchCh1;
            this.mImpSwitchCh1 = setup.mImpSwitchCh1;
            this.mCoupSwitchCh1 = setup.mCoupSwitchCh1;
            this.mAttenuator1 = setup.mAttenuator1;
            this.mSwitchCh2 = setup.mSwitchCh2;
            this.mImpSwitchCh2 = setup.mImpSwitchCh2;
            this.mCoupSwitchCh2 = setup.mCoupSwitchCh2;
            this.mAttenuator2 = setup.mAttenuator2;
            this.mProbeCH1 = setup.mProbeCH1;
            this.mProbeCH2 = setup.mProbeCH2;
        }

        /// <summary>
        /// Compares with a saved setup rather than reading the pending flags. A change to either
        /// probe, either impedance switch, either receiver switch or Source2Frequency needs a
        /// reset. Source1Frequency counts only outside Sweep, SweepExternalCoupler and
        /// SweepImpAdapters. Attenuators, coupling, level and bandwidth never trigger a reset here.
        /// </summary>
        public bool IsCalibrationResetNeeded(DeviceSetup initialSetup)
        {
            bool invalidSetup = this.ProbeCH1 != initialSetup.ProbeCH1 ||
                  this.ProbeCH2 != initialSetup.ProbeCH2 ||
                  this.ImpedanceSwitchCH1 != initialSetup.ImpedanceSwitchCH1 ||
                  this.ImpedanceSwitchCH2 != initialSetup.ImpedanceSwitchCH2 ||
                  this.SwitchCH1 != initialSetup.SwitchCH1 ||
                  this.Source2Frequency != initialSetup.Source2Frequency ||
                  this.SwitchCH2 != initialSetup.SwitchCH2;

            if (this.MeasurementType != MeasurementType.Sweep &&
                this.MeasurementType != MeasurementType.SweepExternalCoupler &&
                this.MeasurementType != MeasurementType.SweepImpAdapters)
            {
                invalidSetup = invalidSetup || this.Source1Frequency != initialSetup.Source1Frequency;
            }

            return invalidSetup;
        }

        /// <summary>
        /// Same comparison as IsCalibrationResetNeeded but without either source frequency, so a
        /// frequency change alone never requires a correction reset.
        /// </summary>
        public bool IsCorrectionResetNeeded(DeviceSetup initialSetup)
        {
            bool invalidSetup = this.ProbeCH1 != initialSetup.ProbeCH1 ||
                  this.ProbeCH2 != initialSetup.ProbeCH2 ||
                  this.ImpedanceSwitchCH1 != initialSetup.ImpedanceSwitchCH1 ||
                  this.ImpedanceSwitchCH2 != initialSetup.ImpedanceSwitchCH2 ||
                  this.SwitchCH1 != initialSetup.SwitchCH1 ||
                  this.SwitchCH2 != initialSetup.SwitchCH2;

            return invalidSetup;
        }

        public BodeDoc Document
        {
            get { return this.mBodeDoc; }
        }

        /// <summary>
        /// Builds nine "label: value" fields and joins them with seperator. needWrap first compares
        /// seperator with the configured CSV decimal separator. When formatProvider is a
        /// CultureInfo, that result is replaced by a comparison with the culture's decimal
        /// separator, e.g. "," under a culture that writes 0,5. formatProvider must be a
        /// CultureInfo or null because AddPropertyCSVString casts it.
        /// </summary>
        public string GetCSVString(string seperator, IFormatProvider formatProvider)
        {
            bool needWrap = Options.Default.CSVDecimalSeparator.Equals(seperator);

            if (formatProvider is CultureInfo)
            {
                needWrap = seperator.Equals((formatProvider as CultureInfo).NumberFormat.NumberDecimalSeparator);
            }

            var propCollection = this.GetProperties();

            var strBuilders = new List<StringBuilder>();
            var sb = new StringBuilder();
            // The level is read from the selected test's LevelSetup, not from this setup's
            // LeveldBm, so the selected test must be a BaseTest.
            sb.Append("Source Level (dBm): " + (this.Test as BaseTest).LevelSetup.LeveldBm.ToString(formatProvider));
            strBuilders.Add(sb);

            sb = new StringBuilder();
            // Writes the numeric value of the Bandwidth enum.
            sb.Append("Receiver Bandwidth (Hz): " + this.BandwidthDouble.ToString(formatProvider));
            strBuilders.Add(sb);

            sb = new StringBuilder();
            sb.Append("Reference Signal: ");
            this.AddPropertyCSVString(sb, propCollection, "SwitchCH1", formatProvider);
            strBuilders.Add(sb);

            sb = new StringBuilder();
            sb.Append("Attenuator CH1 (dB): ");
            // For a SweepImpAdaptersTest both attenuators are written as "Auto" whatever values
            // are stored. Otherwise the enum's underlying integer is written.
            if (this.mBodeDoc.SelectedTest is SweepImpAdaptersTest)
            {
                sb.Append("Auto");
            }
            else
            {
                sb.Append(Convert.ToInt32(this.AttenuatorCH1).ToString(formatProvider));
            }

            strBuilders.Add(sb);

            sb = new StringBuilder();
            sb.Append("Attenuator CH2 (dB): ");
            if (this.mBodeDoc.SelectedTest is SweepImpAdaptersTest)
            {
                sb.Append("Auto");
            }
            else
            {
                sb.Append(Convert.ToInt32(this.AttenuatorCH2).ToString(formatProvider));
            }

            strBuilders.Add(sb);

            sb = new StringBuilder();
            sb.Append("Input Impedance CH1 (Ohm): ");
            this.AddPropertyCSVString(sb, propCollection, "ImpedanceSwitchCH1", formatProvider);
            // Turns the enum names "Meg1" and "Ohm50" in the converted text into "1M" and "50". It
            // leaves the text unchanged if the converter already produced other wording.
            this.ReplaceSomeStrings(ref sb);
            strBuilders.Add(sb);

            sb = new StringBuilder();
            sb.Append("Input Impedance CH2 (Ohm): ");
            this.AddPropertyCSVString(sb, propCollection, "ImpedanceSwitchCH2", formatProvider);
            this.ReplaceSomeStrings(ref sb);
            strBuilders.Add(sb);

            sb = new StringBuilder();
            sb.Append("Probe CH1: ");
            this.AddPropertyCSVString(sb, propCollection, "ProbeCH1", formatProvider);
            strBuilders.Add(sb);

            sb = new StringBuilder();
            sb.Append("Probe CH2: ");
            this.AddPropertyCSVString(sb, propCollection, "ProbeCH2", formatProvider);
            strBuilders.Add(sb);

            // Wrapping is decided once for all fields; the lambda returns the same needWrap for
            // each one.
            strBuilders.ForEach(s => s.WrapForCSV(() => needWrap));

            return string.Join(seperator, strBuilders);
        }

        /// <summary>
        /// Replaces in the whole builder, so the label is scanned too. The labels used contain
        /// "Ohm" but neither full enum name, so they are not altered.
        /// </summary>
        private void ReplaceSomeStrings(ref StringBuilder str)
        {
            str.Replace(ImpedanceSwitch.Meg1.ToString(), "1M");
            str.Replace(ImpedanceSwitch.Ohm50.ToString(), "50");
        }

        /// <summary>
        /// Searches the descriptors linearly by name and stops at the first match; it appends
        /// nothing if the name is absent. The value is formatted by that property's own
        /// TypeConverter, with formatProvider cast to CultureInfo, so a provider of another type
        /// throws InvalidCastException.
        /// </summary>
        private void AddPropertyCSVString(StringBuilder csvString, PropertyDescriptorCollection propCollection, string propertyName, IFormatProvider formatProvider)
        {
            foreach (PropertyDescriptor pd in propCollection)
            {
                if (pd.Name == propertyName)
                {
                    TypeDescriptorContext ctx = new TypeDescriptorContext(pd);
                    csvString.Append(pd.Converter.ConvertToString(ctx, (CultureInfo)formatProvider, pd.GetValue(this)));

                    break;
                }
            }
        }

        /// <summary>
        /// Baseline for every new setup: source 1 on at 1 MHz, source 2 off, 0 dBm, kHz1 bandwidth,
        /// no DUT delay, CH1 on SourceVoltage, CH2 on CH2, and both inputs at Meg1, AC and dB20
        /// with 1:1 probes. Fields are written directly, so no pending flags are raised.
        /// </summary>
        private void Initialize(BodeDoc bodeDoc)
        {
            this.mMeasurementType = MeasurementType.SingleFrequency;
            this.mClearUserCalibration = false;
            this.mSource1On = true;
            this.mSource1State = SourceState.On;
            this.mSource1Frequency = 1000000;
            this.mSource2On = false;
            this.mSource2Frequency = 0;
            this.mLeveldBm = 0;
            this.mBandwidth = Bandwidth.kHz1;
            this.mDUTdelay = 0;
            this.mSwitchCh1 = ReceiverSwitch1.SourceVoltage;
            this.mImpSwitchCh1 = ImpedanceSwitch.Meg1;
            this.mCoupSwitchCh1 = CouplingSwitch.AC;
            this.mAttenuator1 = Attenuator.dB20;
            this.mSwitchCh2 = ReceiverSwitch2.CH2;
            this.mImpSwitchCh2 = ImpedanceSwitch.Meg1;
            this.mCoupSwitchCh2 = CouplingSwitch.AC;
            this.mAttenuator2 = Attenuator.dB20;
            this.mProbeCH1 = ExternalProbe.Probe1to1;
            this.mProbeCH2 = ExternalProbe.Probe1to1;
            this.mBodeDoc = bodeDoc;
        }

        /// <summary>
        /// Every value here equals its Initialize default, so the setters change nothing and raise
        /// no flags.
        /// </summary>
        private void InitializeSingleFrequency()
        {
            this.Source2On = false;
            this.Source2Frequency = 0;
            this.SwitchCH2 = ReceiverSwitch2.CH2;
            this.CouplingSwitchCH1 = CouplingSwitch.AC;
            this.CouplingSwitchCH2 = CouplingSwitch.AC;
        }

        /// <summary>
        /// Moves CH2 to OutputVoltage. That differs from the default CH2, so the SwitchCH2 setter
        /// raises both pending flags and a new Impedance setup reports them on their first read.
        /// </summary>
        private void InitializeImpedance()
        {
            this.Source2On = false;
            this.Source2Frequency = 0;
            this.SwitchCH1 = ReceiverSwitch1.SourceVoltage;
            this.SwitchCH2 = ReceiverSwitch2.OutputVoltage;
            this.CouplingSwitchCH1 = CouplingSwitch.AC;
            this.CouplingSwitchCH2 = CouplingSwitch.AC;
        }

        /// <summary>
        /// Repeats the defaults, so no flags are raised.
        /// </summary>
        private void InitializeSweep()
        {
            this.Source2On = false;
            this.Source2Frequency = 0;
            this.SwitchCH2 = ReceiverSwitch2.CH2;
            this.CouplingSwitchCH1 = CouplingSwitch.AC;
            this.CouplingSwitchCH2 = CouplingSwitch.AC;
        }

        /// <summary>
        /// Moves CH1 from SourceVoltage to CH1, which raises both pending flags, and sets both
        /// attenuators to dB0. GetCSVString writes these attenuators as "Auto" for this test type.
        /// </summary>
        private void InitializeSweepImpAdapters()
        {
            this.Source2On = false;
            this.Source2Frequency = 0;

            this.SwitchCH1 = ReceiverSwitch1.CH1;
            this.SwitchCH2 = ReceiverSwitch2.CH2;

            this.CouplingSwitchCH1 = CouplingSwitch.AC;
            this.CouplingSwitchCH2 = CouplingSwitch.AC;

            this.ImpedanceSwitchCH1 = ImpedanceSwitch.Meg1;
            this.ImpedanceSwitchCH2 = ImpedanceSwitch.Meg1;

            this.AttenuatorCH1 = Attenuator.dB0;
            this.AttenuatorCH2 = Attenuator.dB0;
        }

        /// <summary>
        /// Also moves CH1 from SourceVoltage to CH1, so both pending flags are set on a new setup
        /// of this type.
        /// </summary>
        private void InitializeSweepExternalCoupler()
        {
            this.Source2On = false;
            this.Source2Frequency = 0;
            this.SwitchCH2 = ReceiverSwitch2.CH2;
            this.SwitchCH1 = ReceiverSwitch1.CH1;
            this.CouplingSwitchCH1 = CouplingSwitch.AC;
            this.CouplingSwitchCH2 = CouplingSwitch.AC;
        }

        /// <summary>
        /// Keeps command numbers in 0..32767: the next value is currentNumber + 1, wrapping to 0
        /// after 32767. For example 100 gives 101 and 32767 gives 0. Any input above 32767 also
        /// yields 0, and 65535 is handled first so it is never incremented past the ushort range.
        /// </summary>
        public static ushort NextCommandNumber(ushort currentNumber)
        {
            if (currentNumber == ushort.MaxValue) // 65535
            {
                currentNumber = 0;
            }
            else
            {
                currentNumber++;
                if (currentNumber > short.MaxValue) // 32767
                {
                    currentNumber = 0;
                }
            }

            return currentNumber;
        }

        /// <summary>
        /// Drops both pending flags without reporting them.
        /// </summary>
        public void ClearUserCalAndBroadbandCor()
        {
            this.mClearUserCalibration = false;
            this.mClearBroadbandCorrection = false;
        }

        /// <summary>
        /// Read-once: returns true only on the first read after a flagged change and clears the
        /// flag, so a second read returns false. Callers must act on the first true they get.
        /// </summary>
        public bool IsUserCalibrationInvalid
        {
            get
            {
                if (this.mClearUserCalibration)
                {
                    this.mClearUserCalibration = false;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same read-once behaviour for the broadband-correction flag.
        /// </summary>
        public bool IsBroadbandCorrectionInvalid
        {
            get
            {
                if (this.mClearBroadbandCorrection)
                {
                    this.mClearBroadbandCorrection = false;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Replaces the declared ranges with the calibrated device limits. Both source frequencies
        /// and BandwidthDouble get Fmin..Fmax, and LeveldBm gets Pmin..Pmax. It changes the
        /// RangeAttribute objects returned by GetProperties rather than any field, and relies on
        /// each of the four named properties carrying a RangeAttribute, which all of them declare.
        /// </summary>
        public void UpdatePropertiesMinMax(CalibrationData calData)
        {
            PropertyDescriptorCollection propDescrCollection = this.GetProperties();
            foreach (PropertyDescriptor propDescr in propDescrCollection)
            {
                if (propDescr.Name == "Source1Frequency" || propDescr.Name == "Source2Frequency" || propDescr.Name == "BandwidthDouble")
                {
                    RangeAttribute rangeAttr = propDescr.Attributes[typeof(RangeAttribute)] as RangeAttribute;
                    rangeAttr.Maximum = calData.Fmax;
                    rangeAttr.Minimum = calData.Fmin;
                }

                if (propDescr.Name == "LeveldBm")
                {
                    RangeAttribute rangeAttr = propDescr.Attributes[typeof(RangeAttribute)] as RangeAttribute;
                    rangeAttr.Maximum = calData.Pmax;
                    rangeAttr.Minimum = calData.Pmin;
                }
            }
        }

        /// <summary>
        /// Converts the source states into on flags and, when no test is running, sends them to the
        /// device. With DeviceID -1 the method does nothing. The flags are first set for the
        /// running case and then overwritten for the idle case before the send.
        /// </summary>
        public void UpdateSourcesState()
        {
            try
            {
                if (this.mBodeDoc.SelectedDevice.DeviceID != -1)
                {
                    BaseTest test = this.mBodeDoc.SelectedTest as BaseTest;
                    if (test != null)
                    {
                        // Idle test: only On switches a source on, and Auto stays off.
                        if (!test.Running)
                        {
                            this.Source1On = this.Source1State == SourceState.On ? true : false;
                            this.Source2On = this.Source2State == SourceState.On ? true : false;
                        }
                        else
                        {
                            // Running test: Auto counts as on as well as On, and only the
                            // properties change because the send block below is skipped.
                            this.Source1On = !(this.Source1State == SourceState.Off);
                            this.Source2On = !(this.Source2State == SourceState.Off);
                        }
                    }
                    else
                    {
                        // No BaseTest selected: both flags are cleared here and then set again
                        // from the states by the next block, so Source1State On still ends with
                        // Source1On true.
                        this.Source1On = this.Source2On = false;
                    }

                    // A command is sent only in this case. A new engine for the selected device is
                    // reset, a configuration is cloned from its command setup and sent at once,
                    // and the engine is disposed in finally even if sending throws.
                    if (test == null || !test.Running)
                    {
                        this.Source1On = this.Source1State == SourceState.On ? true : false;
                        this.Source2On = this.Source2State == SourceState.On ? true : false;
                        IBode100 bodeInterface = new Bode100Engine(this.mBodeDoc.SelectedDevice.DeviceID, true);
                        try
                        {
                            bodeInterface.DataReset();
                            bodeInterface.CommandReset();

                            DeviceConfiguration config = new DeviceConfiguration();
                            DeviceCommandSetup cmdSetup = this.mBodeDoc.SelectedDevice.CommandSetup;
                            // InitCommandSetup runs before the copy, so config starts from freshly
                            // initialised command values.
                            cmdSetup.InitCommandSetup();
                            config.CopyValues(cmdSetup.Command);
                            // The DDS words are computed from the selected device's own
                            // DeviceSetup frequencies, not from this instance's fields.
                            config.FrequencyDDS1word = this.mBodeDoc.CalibrationData.GetDDSWord(this.mBodeDoc.SelectedDevice.DeviceSetup.Source1Frequency);
                            config.FrequencyDDS2word = this.mBodeDoc.CalibrationData.GetDDSWord(this.mBodeDoc.SelectedDevice.DeviceSetup.Source2Frequency);
                            // Execution time is fixed at 20 and the command is sent immediately.
                            // The calibration paths and CommonIn are all switched off in this
                            // command.
                            config.ExecutionTime = 20;
                            config.SendImmediate = true;

                            config.Source1On = this.Source1On;
                            config.Source2On = this.Source2On;

                            config.Cal50 = false;
                            config.CalOpen = false;
                            config.CalShort = false;
                            config.CommonIn = false;

                            if (bodeInterface != null)
                            {
                                bool retVal = bodeInterface.SendMeasureCommand(config);
                                Trace.WriteLine(string.Format("DeviceSetup.UpdateSourceState: Update Source State: On = {0}. Send command returned with {1}.", config.Source1On, retVal));
                            }
                        }
                        finally
                        {
                            ((IDisposable)bodeInterface).Dispose();
                        }

                        bodeInterface = null;

                        // Waits 10 ms after each send.
                        Thread.Sleep(10);
                    }
                }
            }
            catch (EngineException e)
            {
                // Engine failures are only traced; exceptions of any other type reach the caller.
                Trace.WriteLine("DeviceSetup.UpdateSourceState: Could not update Source State: " + e.Message);
            }
        }

        /// <summary>
        /// Time per point in seconds: the DUT delay, fixed terms of 60 µs and 0.35 ms, and 6 /
        /// freqStop. For example, delay 0 and freqStop 2000 Hz give 0.00006 + 0.00035 + 0.003 =
        /// 0.00341 s.
        /// </summary>
        private double CalcMeasurementPeriodHighSpeed(double dutDelay, double freqStop)
        {
            return (dutDelay + 6e-05 + 0.35e-3 + (6.0 / freqStop));
        }

        public double CalculateMeasurementPeriodHighSpeed(double dutDelay, double frequStop)
        {
            return CalcMeasurementPeriodHighSpeed(dutDelay, frequStop);
        }

        /// <summary>
        /// Uses DUTDelay and FreqStop, so the result follows the stored Bandwidth.
        /// </summary>
        public double CalculateMeasurementPeriodHighSpeed()
        {
            return CalcMeasurementPeriodHighSpeed(this.DUTDelay, this.FreqStop);
        }

        /// <summary>
        /// Lets the search below read a list as ascending. An ascending list (first &lt; last)
        /// keeps the index; any other list mirrors it, e.g. length 5 and index 1 give 3. Equal
        /// first and last values count as descending, and null or empty input returns the index
        /// unchanged.
        /// </summary>
        private int TranformIndex(int curIndex, double[] freqs)
        {
            if (freqs == null || freqs.Length < 1)
            {
                return curIndex;
            }

            if (freqs[0] < freqs[freqs.Length - 1])
            {
                return curIndex;
            }

            return freqs.Length - 1 - curIndex;
        }

        /// <summary>
        /// Averages the time per point over the selected test's frequency list, then adds the DUT
        /// delay and 60 µs. Single-frequency and impedance tests use just s1Frequency; other tests
        /// use their Frequencies. Without a document, test forms or a valid selected index the list
        /// stays null and only delay + 60 µs is returned.
        /// </summary>
        private double CalcMeasurementPeriodFullSpeed(double s1Frequency, Bandwidth recBandwidth)
        {
            double measPeriod = 0.0;
            double[] freqs = null;

            if (this.mBodeDoc != null &&
                this.mBodeDoc.TestForms != null &&
                this.mBodeDoc.TestForms.Count > 0 &&
                this.mBodeDoc.SelectedTestIdx >= 0)
            {
                if (this.mBodeDoc.TestForms[this.mBodeDoc.SelectedTestIdx].Test is SingleFreqTest || this.mBodeDoc.TestForms[this.mBodeDoc.SelectedTestIdx].Test is ImpedanceTest)
                {
                    freqs = new double[] { s1Frequency };
                }
                else
                {
                    freqs = this.mBodeDoc.TestForms[this.mBodeDoc.SelectedTestIdx].Test.Frequencies;
                }
            }

            if (freqs != null && freqs.Length > 0)
            {
                // A negative Eta from calibration falls back to 5.
                int eta = this.mBodeDoc.CalibrationData.Eta;
                if (eta < 0)
                {
                    eta = 5;
                }

                // Points at or below the switch frequency are counted as AF and the rest as RF.
                // The count assumes the list is sorted in one direction.
                double switchFrequencyAF_RF = FrequencySetup.GetAFRFSwichFrequency(recBandwidth, eta);
                int numOfAFFrequencies = this.CalculateNumberOfAFFrequencies(freqs, switchFrequencyAF_RF);
                int numOfRFFrequencies = freqs.Length - numOfAFFrequencies;

                // if less then N points, then only one point --> T = 0.88.../BW
                // if N or more points then measurement with settling time
                // where N = (deltaT1 - 0.885892942/BW) * 2 * fe
                // deltaT1 = 6/fe; -> N = (6/fe - 0.885892942/BW) * 2 * fe
                // for 300 Hz, 100 Hz --> N = 1
                double measTimeLowSpeed = 0.885892942 / (int)recBandwidth;
                // Derived from FreqStop, which follows the stored Bandwidth rather than
                // recBandwidth. It is used only for RF points at kHz3.
                double deltaTime = 6 / this.FreqStop;

                FilterFactory filFactory = new FilterFactory();
                double zfrequency = (int)FrequencySetup.GetZFrequency(recBandwidth);
                double cutOffFrequency = 0;
                // Cut-off handed to the filter: 6000 when zfrequency is 1000, 12000 when it is
                // 2000, and 0 otherwise.
                if (zfrequency == 1000)
                {
                    cutOffFrequency = 6000;
                }
                else if (zfrequency == 2000)
                {
                    cutOffFrequency = 12000;
                }

                // The settling time comes from the filter built for the device's AD clock and
                // initialised with recBandwidth and that cut-off.
                IFilter abbFilter = filFactory.GetObject(FilterHelper.FilterSelectionType.RFFilterBeforeMixer, this.mBodeDoc.SelectedDevice.FrequencySetup.ADClockFrequency);
                abbFilter.InitBasicConstants(recBandwidth, 0, cutOffFrequency);
                double ttltime = abbFilter.GetFilterSettlingTime();

                double rfTime = 0;
                double afTime = 0;
                // At kHz3, RF points take deltaTime + 0.35 ms. At other bandwidths they take the
                // filter settling time plus the low-speed time plus 0.8 ms. AF points never
                // include the settling time.
                if (recBandwidth == Bandwidth.kHz3)
                {
                    rfTime = numOfRFFrequencies * (deltaTime + 0.35e-3);
                }
                else
                {
                    rfTime = numOfRFFrequencies * (ttltime + measTimeLowSpeed + 0.8e-3);
                }

                afTime = numOfAFFrequencies * (measTimeLowSpeed + 0.8e-3);

                measPeriod = rfTime + afTime;

                // Divides by the number of points, e.g. 2 RF and 2 AF points give (2·rfPoint +
                // 2·afPoint) / 4.
                measPeriod /= freqs.GetLength(0);
            }

            return measPeriod + this.mDUTdelay + 6e-05;
        }

        /// <summary>
        /// Counts points at or below switchFrequencyAF_RF in a monotonic list. If all are below it
        /// returns Length, and if all are above it returns 0. Otherwise a binary search over the
        /// ascending view from TranformIndex finds the last point not above the switch and returns
        /// its index + 1. At least one element is required.
        /// </summary>
        private int CalculateNumberOfAFFrequencies(double[] freqs, double switchFrequencyAF_RF)
        {
            int pivotIndex = 0;

            if (Math.Max(freqs[0], freqs[freqs.GetLength(0) - 1]) <= switchFrequencyAF_RF)
            {
                pivotIndex = freqs.GetLength(0);
            }
            else if (Math.Min(freqs[0], freqs[freqs.GetLength(0) - 1]) > switchFrequencyAF_RF)
            {
                pivotIndex = 0;
            }
            else
            {
                pivotIndex = freqs.GetLength(0) - 1;
                int intervallStart = 0;
                int intervallEnd = freqs.Length - 1;
                bool abort = true;

                while (abort)
                {
                    // The midpoint is rounded up. Trace for [100, 1000, 10000, 100000] with a
                    // switch of 5000: start 0 and end 3 give pivot 2, freqs[2] = 10000 is above,
                    // freqs[1] = 1000 is not, so pivot becomes 1 and the result is 2.
                    pivotIndex = (int)((intervallStart + intervallEnd) / 2.0 + 0.5);
                    if (freqs[(this.TranformIndex(pivotIndex, freqs))] > switchFrequencyAF_RF)
                    {
                        if (freqs[(this.TranformIndex(pivotIndex - 1, freqs))] <= switchFrequencyAF_RF)
                        {
                            pivotIndex--;
                            abort = false;
                        }
                        else
                        {
                            intervallEnd = Math.Min(intervallEnd, pivotIndex);
                        }
                    }
                    else if (this.TranformIndex(pivotIndex, freqs) == freqs.Length - 1)
                    {
                        abort = false;
                    }
                    else if (freqs[(this.TranformIndex(pivotIndex, freqs))] < switchFrequencyAF_RF && freqs[(this.TranformIndex(pivotIndex + 1, freqs))] < switchFrequencyAF_RF)
                    {
                        // This point and the next are both below the switch, so the boundary lies
                        // above the pivot.
                        intervallStart = Math.Max(intervallStart, pivotIndex);
                    }
                    else
                    {
                        // This point is not above the switch and the next one is not below it, so
                        // the pivot is taken as the last AF point.
                        abort = false;
                    }
                }

                // Turns the index of the last AF point into a count.
                pivotIndex += 1;
            }

            return pivotIndex;
        }

        /// <summary>
        /// Overloads with fewer arguments fill in Source1Frequency and Bandwidth from this setup.
        /// </summary>
        public double CalculateMeasurementPeriodFullSpeed(double source1Frequency, Bandwidth recBandwidth)
        {
            return CalcMeasurementPeriodFullSpeed(source1Frequency, recBandwidth);
        }

        public double CalculateMeasurementPeriodFullSpeed(double source1Frequency)
        {
            return CalcMeasurementPeriodFullSpeed(source1Frequency, this.Bandwidth);
        }

        public double CalculateMeasurementPeriodFullSpeed()
        {
            return CalcMeasurementPeriodFullSpeed(this.Source1Frequency, this.Bandwidth);
        }

        #region Properties

        /// <summary>
        /// Gets or sets MeasurementType
        /// </summary>
        public MeasurementType MeasurementType
        {
            get { return this.mMeasurementType; }
            set { this.mMeasurementType = value; }
        }

        [TypeConverter(typeof(SpecialBooleanConverter))]
        public bool Source1On
        {
            get { return this.mSource1On; }
            set { this.mSource1On = value; }
        }

        /// <summary>
        /// User-chosen state; UpdateSourcesState derives Source1On from it.
        /// </summary>
        [TypeConverter(typeof(SourceStateEnumConverter))]
        public SourceState Source1State
        {
            get { return this.mSource1State; }
            set { this.mSource1State = value; }
        }

        [TypeConverter(typeof(SourceStateEnumConverter))]
        public SourceState Source2State
        {
            get { return this.mSource2State; }
            set { this.mSource2State = value; }
        }

        /// <summary>
        /// The declared range of 10 Hz to 30 MHz is replaced by calibration limits in
        /// UpdatePropertiesMinMax. A changed value raises the user-calibration flag unless
        /// MeasurementType is exactly Sweep, so SweepExternalCoupler and SweepImpAdapters still
        /// raise it. Assigning the current value raises nothing.
        /// </summary>
        [DoubleFormat("0.000 ", "Hz", true)]
        [Resolution(0)]
        [TypeConverter(typeof(ScaleableDoubleConverter))]
        [Range(10.0, 30.0E+6)]
        public double Source1Frequency
        {
            get { return this.mSource1Frequency; }
            set
            {
                if (this.mSource1Frequency != value)
                {
                    this.mSource1Frequency = value;
                    if (this.mMeasurementType != MeasurementType.Sweep)
                    {
                        this.mClearUserCalibration = true;
                    }
                }
            }
        }

        [TypeConverter(typeof(SpecialBooleanConverter))]
        public bool Source2On
        {
            get { return this.mSource2On; }
            set { this.mSource2On = value; }
        }

        /// <summary>
        /// Follows the same flag rule as Source1Frequency. Neither frequency raises the
        /// broadband-correction flag.
        /// </summary>
        [Range(10.0, 30.0E+6)]
        [TypeConverter(typeof(ScaleableDoubleConverter))]
        [DoubleFormat("0.000 ", "Hz", true)]
        [Resolution(0)]
        public double Source2Frequency
        {
            get { return this.mSource2Frequency; }
            set
            {
                if (this.mSource2Frequency != value)
                {
                    this.mSource2Frequency = value;
                    if (this.mMeasurementType != MeasurementType.Sweep)
                    {
                        this.mClearUserCalibration = true;
                    }
                }
            }
        }

        /// <summary>
        /// Declared range -27 to 13 dBm; changes raise no flags. GetCSVString reports the test's
        /// level rather than this value.
        /// </summary>
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.00 ", "dBm", true)]
        [Range(-27.0, 13.0)]
        public double LeveldBm
        {
            get { return this.mLeveldBm; }
            set { this.mLeveldBm = value; }
        }

        [TypeConverter(typeof(BandwidthEnumConverter))]
        public Bandwidth Bandwidth
        {
            get { return this.mBandwidth; }
            set { this.mBandwidth = value; }
        }

        /// <summary>
        /// Numeric value of the Bandwidth enum. It has no setter, so its range attribute matters
        /// only to UpdatePropertiesMinMax.
        /// </summary>
        [DoubleFormat("0.000 ", "Hz", true)]
        [Range(10.0, 30.0E+6)]
        [TypeConverter(typeof(DoubleAttConverter))]
        public double BandwidthDouble
        {
            get { return (double)this.mBandwidth; }
        }

        /// <summary>
        /// The bandwidth value divided by 0.441382308, e.g. 100 gives about 226.56. It serves as
        /// freqStop for the high-speed period and as the basis of deltaTime in the full-speed one.
        /// </summary>
        [DoubleFormat("0.000 ", "Hz", true)]
        [TypeConverter(typeof(DoubleAttConverter))]
        public double FreqStop
        {
            get
            {
                double bandW = (double)this.mBandwidth;
                return bandW / 0.441382308;
            }
        }

        [TypeConverter(typeof(DoubleAttConverter))]
        [Range(0.0, 0.5)]
        [DoubleFormat("0.00 ", "s", true)]
        public double DUTDelay
        {
            get { return this.mDUTdelay; }
            set { this.mDUTdelay = value; }
        }

        /// <summary>
        /// The calibration data picks the estimate: the full-speed average when
        /// UseIntegrationMethod is set, otherwise the high-speed formula.
        /// </summary>
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.00 ", "s", true)]
        public double MeasurementPeriod
        {
            get
            {
                if (this.mBodeDoc.CalibrationData.UseIntegrationMethod)
                {
                    return this.CalculateMeasurementPeriodFullSpeed();
                }
                else
                {
                    return this.CalculateMeasurementPeriodHighSpeed(this.DUTDelay, this.FreqStop);
                }
            }
        }

        /// <summary>
        /// Passes through to the selected test's common device settings, not to mSource1Frequency,
        /// and writes only when the value differs. The selected test must be a BaseTest.
        /// </summary>
        public double FrequencySource1
        {
            get
            {
                return (this.Test as BaseTest).DeviceSettingsManager.DeviceSettings.CommonSettings.Source1Frequency;
            }

            set
            {
                if ((this.Test as BaseTest).DeviceSettingsManager.DeviceSettings.CommonSettings.Source1Frequency != value)
                {
                    (this.Test as BaseTest).DeviceSettingsManager.DeviceSettings.CommonSettings.Source1Frequency = value;
                }
            }
        }

        public double FrequencySource2
        {
            get
            {
                throw new NotImplementedException("The second source is currently not available");
            }

            set
            {
                throw new NotImplementedException("The second source is currently not available");
            }
        }

        /// <summary>
        /// A real change raises both pending flags; assigning the current value does nothing.
        /// </summary>
        [TypeConverter(typeof(ReceiverSwitch1EnumConverter))]
        public ReceiverSwitch1 SwitchCH1
        {
            get
            {
                return this.mSwitchCh1;
            }

            set
            {
                if (this.mSwitchCh1 != value)
                {
                    this.mSwitchCh1 = value;
                    this.mClearUserCalibration = true;
                    this.mClearBroadbandCorrection = true;
                }
            }
        }

        /// <summary>
        /// Attenuator changes raise no flags, unlike the switches, probes and impedance settings.
        /// </summary>
        [TypeConverter(typeof(AttenuatorEnumConverter))]
        public Attenuator AttenuatorCH1
        {
            get
            {
                return this.mAttenuator1;
            }

            set
            {
                this.mAttenuator1 = value;
            }
        }

        /// <summary>
        /// Follows the same flag rule as SwitchCH1.
        /// </summary>
        [TypeConverter(typeof(ReceiverSwitch2EnumConverter))]
        public ReceiverSwitch2 SwitchCH2
        {
            get
            {
                return this.mSwitchCh2;
            }

            set
            {
                if (this.mSwitchCh2 != value)
                {
                    this.mSwitchCh2 = value;
                    this.mClearUserCalibration = true;
                    this.mClearBroadbandCorrection = true;
                }
            }
        }

        [TypeConverter(typeof(AttenuatorEnumConverter))]
        public Attenuator AttenuatorCH2
        {
            get
            {
                return this.mAttenuator2;
            }

            set
            {
                this.mAttenuator2 = value;
            }
        }

        /// <summary>
        /// Coupling changes raise no flags on either channel.
        /// </summary>
        [TypeConverter(typeof(CouplingSwitchEnumConverter))]
        public CouplingSwitch CouplingSwitchCH1
        {
            get
            {
                return this.mCoupSwitchCh1;
            }

            set
            {
                this.mCoupSwitchCh1 = value;
            }
        }

        [TypeConverter(typeof(CouplingSwitchEnumConverter))]
        public CouplingSwitch CouplingSwitchCH2
        {
            get
            {
                return this.mCoupSwitchCh2;
            }

            set
            {
                this.mCoupSwitchCh2 = value;
            }
        }

        /// <summary>
        /// A changed probe ratio raises both pending flags.
        /// </summary>
        [TypeConverter(typeof(ExternalProbeEnumConverter))]
        public ExternalProbe ProbeCH1
        {
            get
            {
                return this.mProbeCH1;
            }

            set
            {
                if (this.mProbeCH1 != value)
                {
                    this.mProbeCH1 = value;
                    this.mClearUserCalibration = true;
                    this.mClearBroadbandCorrection = true;
                }
            }
        }

        /// <summary>
        /// Follows the same flag rule as ProbeCH1.
        /// </summary>
        [TypeConverter(typeof(ExternalProbeEnumConverter))]
        public ExternalProbe ProbeCH2
        {
            get
            {
                return this.mProbeCH2;
            }

            set
            {
                if (this.mProbeCH2 != value)
                {
                    this.mProbeCH2 = value;
                    this.mClearUserCalibration = true;
                    this.mClearBroadbandCorrection = true;
                }
            }
        }

        /// <summary>
        /// A changed input impedance raises both pending flags.
        /// </summary>
        [TypeConverter(typeof(ImpedanceSwitchEnumConverter))]
        public ImpedanceSwitch ImpedanceSwitchCH1
        {
            get
            {
                return this.mImpSwitchCh1;
            }

            set
            {
                if (this.mImpSwitchCh1 != value)
                {
                    this.mImpSwitchCh1 = value;
                    this.mClearUserCalibration = true;
                    this.mClearBroadbandCorrection = true;
                }
            }
        }

        /// <summary>
        /// Follows the same flag rule as ImpedanceSwitchCH1.
        /// </summary>
        [TypeConverter(typeof(ImpedanceSwitchEnumConverter))]
        public ImpedanceSwitch ImpedanceSwitchCH2
        {
            get
            {
                return this.mImpSwitchCh2;
            }

            set
            {
                if (this.mImpSwitchCh2 != value)
                {
                    this.mImpSwitchCh2 = value;
                    this.mClearUserCalibration = true;
                    this.mClearBroadbandCorrection = true;
                }
            }
        }

        /// <summary>
        /// Returns the document's selected test. Members that cast it to BaseTest need it to be
        /// one.
        /// </summary>
        public ITest Test
        {
            get
            {
                return this.mBodeDoc.SelectedTest;
            }
        }

        #endregion
    }
}
