/*
 * Holds the shared receiver and source settings of a Bode measurement: receiver bandwidth, DUT
 * delay, two source frequencies, level, and the on flag and state of both sources. Each setting
 * sits in a ChangeNotifier that is created with Notify as its callback. Construction seeds the
 * values either from the selected device setup of the given test or from fixed defaults. The
 * SourceN On and SourceN State properties keep each other in step by writing the other's notifier
 * field directly. MeasurementPeriod is computed on each read from the current settings and the
 * calibration mode, and the XML methods write and read a subset of the settings in a fixed element
 * order.
 */
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BFC;
using System;
using System.ComponentModel;
using System.Xml;

namespace Velteto.BodeAnalyzer
{
    public class BodeDeviceSettingsCommon : BodeBaseSettings
    {
        private ChangeNotifier<Bandwidth> mReceiverBandwidth;
        private ChangeNotifier<double> mDutDelay;
        private ChangeNotifier<double> mSource1Frequency;
        private ChangeNotifier<double> mSource2Frequency;
        private ChangeNotifier<double> mLeveldBm;
        private ChangeNotifier<bool> mSource1On;
        private ChangeNotifier<bool> mSource2On;
        private ChangeNotifier<SourceState> mSource1State;
        private ChangeNotifier<SourceState> mSource2State;

        /// <summary>
        /// Holds the last value computed by MeasurementPeriod; each read of that property
        /// overwrites it, and nothing else in this class reads it.
        /// </summary>
        private double mMeasurementPeriod;

        /// <summary>
        /// May be null; init then uses fixed defaults instead of the test's document, and
        /// MeasurementPeriod returns -1.
        /// </summary>
        private ITest mTest;
        
        public BodeDeviceSettingsCommon(ITest test)
            : base(null,"Velteto.BodeAnalyzer.Measurement.Measurement")
        {
            mTest = test;
            // init reads mTest, so the field has to be assigned before this call.
            init();            
        }

        /// <summary>
        /// copies the values from the current device setup to this device setup without notifying it
        /// </summary>
        /// <param name="copyFrom">the device setup that should be copied from</param>
        public void CopyValues(BodeDeviceSettingsCommon copyFrom)
        {
            if (copyFrom == null)
                throw new NullReferenceException("Cannot handle null values as parameter in the CopyValues method");

            // The filter from BodeDeviceSettingsManager selects which properties are copied; every
            // settable property here carries DeviceSetupRepresentation, while the read-only
            // BandwidthDouble and MeasurementPeriod do not.
            CopyPoperties(copyFrom, this, BodeDeviceSettingsManager.filterProperiesByDeviceSetupRepresentationAttribute, false);
        }

        #region Device Settings Properties

        [DeviceSetupRepresentation]
        [DoubleFormat("0.000 ", "Hz", true)]
        [Resolution(0)]
        [Range(10.0, 30000000.0)]
        [NeedsProbeWarningState(true, true)]
        [NeedsUserRecalibration(true,true)]        
        [TypeConverter(typeof(ScaleableDoubleConverter))]
        public double Source1Frequency
        {
            get
            {
                return mSource1Frequency.Value;
            }
            set
            {
                // The comparison skips the notifier write when the value is unchanged; every
                // setter in this class follows the same pattern.
                if (mSource1Frequency.Value != value)
                {
                    mSource1Frequency.Value = value;
                }
            }
        }

        [DeviceSetupRepresentation]
        [DoubleFormat("0.000 ", "Hz", true)]
        [Range(10.0, 30000000.0)]
        [Resolution(0)]
        [NeedsProbeWarningState(true, true)]
        [NeedsUserRecalibration(true, true)]        
        [TypeConverter(typeof(ScaleableDoubleConverter))]
        public double Source2Frequency
        {
            get
            {
                return mSource2Frequency.Value;
            }
            set
            {
                if (mSource2Frequency.Value != value)
                {
                    mSource2Frequency.Value = value;
                }
            }
        }
        
        [DeviceSetupRepresentation]
        [DoubleFormat("0.00 ", "dBm", true)]
        [Range(-27.0, 13.0)]
        [TypeConverter(typeof(DoubleAttConverter))]        
        public double LeveldBm
        {
            get
            {
                return mLeveldBm.Value;
            }
            set
            {
                if (mLeveldBm.Value != value)
                {
                    mLeveldBm.Value = value;
                }
            }
        }

        [DeviceSetupRepresentation]
        [TypeConverter(typeof(BandwidthEnumConverter))]
        public Bandwidth Bandwidth
        {
            get
            {
                return mReceiverBandwidth.Value;
            }
            set
            {
                if (mReceiverBandwidth.Value != value)
                {
                    mReceiverBandwidth.Value = value;
                }
            }
        }

        [Range(10.0, 30000000.0)]
        [DoubleFormat("0.000 ", "Hz", true)]
        [TypeConverter(typeof(DoubleAttConverter))]
        public double BandwidthDouble
        {
            get
            {
                return (double)mReceiverBandwidth.Value;
            }
        }
        
        [DeviceSetupRepresentation]
        [DoubleFormat("0.00 ", "s", true)]
        [Range(0.0, 0.5)]        
        [TypeConverter(typeof(DoubleAttConverter))]
        public double DUTDelay
        {
            get
            {
                return mDutDelay.Value;
            }
            set
            {
                if (mDutDelay.Value != value)
                {
                    mDutDelay.Value = value;
                }
            }
        }

        [DeviceSetupRepresentation]
        [TypeConverter(typeof(SpecialBooleanConverter))]
        public bool Source1On
        {
            get
            {
                return mSource1On.Value;
            }
            // Turning the source on only lifts the state from Off to On, so any other state that
            // is not Off is kept; turning it off forces the state to Off. The state notifier field
            // is written directly, so the Source1State setter's own coupling does not run back
            // into this property.
            set
            {
                if (mSource1On.Value != value)
                {
                    mSource1On.Value = value;
                    if (mSource1On.Value)
                    {
                        if (mSource1State.Value == SourceState.Off)
                            mSource1State.Value = SourceState.On;
                    }
                    else
                    {
                        mSource1State.Value = SourceState.Off;
                    }
                }
            }
        }

        [DeviceSetupRepresentation]
        [TypeConverter(typeof(SpecialBooleanConverter))]
        public bool Source2On
        {
            get
            {
                return mSource2On.Value;
            }
            // Mirrors Source1On for source 2.
            set
            {
                if (mSource2On.Value != value)
                {
                    mSource2On.Value = value;
                    if (mSource2On.Value)
                    {
                        if (mSource2State.Value == SourceState.Off)
                            mSource2State.Value = SourceState.On;
                    }
                    else
                    {
                        mSource2State.Value = SourceState.Off;
                    }
                }
            }
        }                

        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.00 ", "s", true)]
        public double MeasurementPeriod
        {
            get
            {
                // Without a test there is no device setup to ask, so the getter returns -1
                // instead.
                if (mTest != null)
                {
                    // With the integration method, the period depends on source 1 frequency and
                    // the bandwidth enum; otherwise it depends on DUT delay and the scaled
                    // bandwidth. Switching the calibration mode therefore changes which settings
                    // matter.
                    if (mTest.Document.CalibrationData.UseIntegrationMethod)
                    {
                        mMeasurementPeriod = mTest.Document.SelectedDevice.DeviceSetup.CalculateMeasurementPeriodFullSpeed(this.mSource1Frequency.Value, this.Bandwidth);
                    }
                    else
                    {                       
                        //Convert Bandwidth to ENBW
                        double ecffNBW = (double)BandwidthDouble / 0.441382308;

                        // Example: a BandwidthDouble of 1000 gives an ecffNBW of about 2265.6,
                        // which is passed with DUTDelay to the high-speed calculation.
                        mMeasurementPeriod = mTest.Document.SelectedDevice.DeviceSetup.CalculateMeasurementPeriodHighSpeed(this.DUTDelay, ecffNBW);
                    }
                    return mMeasurementPeriod;
                }
                return -1;
            }
        }

        [DeviceSetupRepresentation]
        [TypeConverter(typeof(SourceStateEnumConverter))]
        public SourceState Source1State
        {
            get
            {
                return mSource1State.Value;
            }
            // Off clears Source1On and On sets it; any other state leaves Source1On as it is, so
            // the flag can stay true while the state is something other than On. Only the notifier
            // field is written, which avoids a round trip through the Source1On setter.
            set
            {
                if (mSource1State.Value != value)
                {
                    mSource1State.Value = value;

                    if (mSource1State.Value == SourceState.Off)
                    {
                        mSource1On.Value = false;
                    }
                    else if (mSource1State.Value == SourceState.On)
                    {
                        mSource1On.Value = true;
                    }
                }
            }
        }

        [DeviceSetupRepresentation]
        [TypeConverter(typeof(SourceStateEnumConverter))]
        public SourceState Source2State
        {
            get
            {
                return mSource2State.Value;
            }
            // Mirrors Source1State for source 2.
            set
            {
                if (mSource2State.Value != value)
                {
                    mSource2State.Value = value;

                    if (mSource2State.Value == SourceState.Off)
                    {
                        mSource2On.Value = false;
                    }
                    else if (mSource2State.Value == SourceState.On)
                    {
                        mSource2On.Value = true;
                    }
                }
            }
        }

        #endregion
                
        /// <summary>
        /// Every notifier is created before any value is assigned, because the assignments below
        /// and the property getters dereference these fields.
        /// </summary>
        private void init()
        {
            mReceiverBandwidth = ChangeNotifier.Create<Bandwidth>(() => Bandwidth, Notify);
            mDutDelay = ChangeNotifier.Create<double>(() => DUTDelay, Notify);
            mSource1Frequency = ChangeNotifier.Create<double>(() => Source1Frequency, Notify);
            mSource2Frequency = ChangeNotifier.Create<double>(() => Source2Frequency, Notify);
            mLeveldBm = ChangeNotifier.Create<double>(() => LeveldBm, Notify);
            mSource1On = ChangeNotifier.Create<bool>(() => Source1On, Notify);
            mSource2On = ChangeNotifier.Create<bool>(() => Source2On, Notify);
            mSource1State = ChangeNotifier.Create<SourceState>(() => Source1State, Notify);
            mSource2State = ChangeNotifier.Create<SourceState>(() => Source2State, Notify);            
            // Values are copied from the selected device setup by writing the notifier fields
            // directly, so the On/State coupling in the setters is bypassed and both values are
            // taken exactly as the device setup has them.
            if (mTest != null)
            {
                mReceiverBandwidth.Value = this.mTest.Document.SelectedDevice.DeviceSetup.Bandwidth;
                mDutDelay.Value = mTest.Document.SelectedDevice.DeviceSetup.DUTDelay;
                mSource1Frequency.Value = mTest.Document.SelectedDevice.DeviceSetup.Source1Frequency;
                mSource2Frequency.Value = mTest.Document.SelectedDevice.DeviceSetup.Source2Frequency;
                mLeveldBm.Value = mTest.Document.SelectedDevice.DeviceSetup.LeveldBm;
                mSource1On.Value = mTest.Document.SelectedDevice.DeviceSetup.Source1On;
                mSource1State.Value = mTest.Document.SelectedDevice.DeviceSetup.Source1State;
                mSource2On.Value = mTest.Document.SelectedDevice.DeviceSetup.Source2On;
                mSource2State.Value = mTest.Document.SelectedDevice.DeviceSetup.Source2State;
                
            }
            else
            {
                // Defaults without a test: Bandwidth.kHz3, zero delay, source 1 on at 1000 Hz,
                // source 2 off at 0 Hz, and 0 dBm level.
                mReceiverBandwidth.Value = Bandwidth.kHz3;
                mDutDelay.Value = 0.0;
                mSource1Frequency.Value = 1000.0;
                mSource2Frequency.Value = 0.0;
                mLeveldBm.Value = 0.0;
                mSource1On.Value = true;
                mSource1State.Value = SourceState.On;
                mSource2On.Value = false;
                mSource2State.Value = SourceState.Off;
            }                        
        }

        /// <summary>
        /// Only bandwidth, DUT delay and the source 1 on flag and state are written, in the same
        /// order LoadFromXML reads them; frequencies, level and source 2 are not written here.
        /// Doubles and booleans go through XmlConvert, which gives culture-invariant text that
        /// ReadElementContentAs can parse, while enums are written by name.
        /// </summary>
        public void WriteToXML(XmlWriter writer)
        {
            writer.WriteElementString(Constants.xmlReceiverBandwidth, this.mReceiverBandwidth.Value.ToString());
            writer.WriteElementString(Constants.xmlDUTDelay, XmlConvert.ToString(this.mDutDelay.Value));
            writer.WriteElementString(Constants.xmlSource1On, XmlConvert.ToString(this.mSource1On.Value));
            writer.WriteElementString(Constants.xmlSource1State, this.mSource1State.Value.ToString());
            
            writer.Flush();
        }

        /// <summary>
        /// Expects the reader on a start element that wraps the four elements; WriteToXML does not
        /// write that wrapper, so the caller must. Elements are read strictly by position, not by
        /// name, so reordering either method breaks loading. The values are assigned to the
        /// notifier fields, which bypasses the On/State coupling.
        /// </summary>
        public void LoadFromXML(XmlReader reader)
        {
            reader.ReadStartElement();

            mReceiverBandwidth.Value = DeviceSetup.XmlReadBandwidthFromString(reader.ReadElementContentAsString());
            mDutDelay.Value = reader.ReadElementContentAsDouble();
            mSource1On.Value = reader.ReadElementContentAsBoolean();
            mSource1State.Value = DeviceSetup.XmlReadSourceStateFromString(reader.ReadElementContentAsString()); 

            reader.ReadEndElement();
        }
    }
}
