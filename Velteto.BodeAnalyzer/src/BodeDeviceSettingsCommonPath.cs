/*
 * Holds the per-channel signal-path settings, the attenuator and receiver switch for channels 1
 * and 2, each in a ChangeNotifier created with Notify as its callback. Construction seeds the
 * attenuators either from the selected device setup of the given test or from 20 dB defaults.
 * CopyValues copies the flagged properties from another instance. The settings and calibration XML
 * writers emit the same four elements in a fixed order, and both loaders consume them by position.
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
    public class BodeDeviceSettingsCommonPath : BodeBaseSettings
    {
        /// <summary>
        /// Protected so derived settings can reach the test; it may be null, and in that case init
        /// uses defaults.
        /// </summary>
        protected ITest mTest;

        private ChangeNotifier<Attenuator> mAttenuatorCH1;
        private ChangeNotifier<Attenuator> mAttenuatorCH2;
        private ChangeNotifier<ReceiverSwitch1> mRecSwitchCH1;
        private ChangeNotifier<ReceiverSwitch2> mRecSwitchCH2;

        public BodeDeviceSettingsCommonPath(ITest test)
            : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
        {
            mTest = test;
            // init reads mTest, so the field is assigned first.
            init();            
        }

        /// <summary>
        /// copies the values from the current device setup to this device setup without notifying it
        /// </summary>
        /// <param name="copyFrom">the device setup that should be copied from</param>
        public void CopyValues(BodeDeviceSettingsCommonPath copyFrom)
        {
            if (copyFrom == null)
                throw new NullReferenceException("Cannot handle null values as parameter in the CopyValues method");

            // Every settable property here carries DeviceSetupRepresentation, which the filter
            // from BodeDeviceSettingsManager selects on.
            CopyPoperties(copyFrom, this, BodeDeviceSettingsManager.filterProperiesByDeviceSetupRepresentationAttribute, false);
        }
        
        #region Device Settings Properties

        [DeviceSetupRepresentation]
        [TypeConverter(typeof(AttenuatorEnumConverter))]
        public Attenuator AttenuatorCH1
        {
            get
            {
                return mAttenuatorCH1.Value;
            }
            set
            {
                // As in the other settings properties, the notifier is written only when the value
                // differs.
                if (mAttenuatorCH1.Value != value)
                {
                    mAttenuatorCH1.Value = value;
                }
            }
        }        

        [DeviceSetupRepresentation]
        [TypeConverter(typeof(AttenuatorEnumConverter))]
        public Attenuator AttenuatorCH2
        {
            get
            {
                return mAttenuatorCH2.Value;
            }
            set
            {
                if (mAttenuatorCH2.Value != value)
                {
                    mAttenuatorCH2.Value = value;
                }
            }
        }
        
        [DeviceSetupRepresentation]
        [NeedsProbeRecalibration(true,true)]
        [NeedsUserRecalibration(true,true)]
        [TypeConverter(typeof(ReceiverSwitch1EnumConverter))]
        public ReceiverSwitch1 SwitchCH1
        {
            get
            {
                return mRecSwitchCH1.Value;
            }
            set
            {
                if (mRecSwitchCH1.Value != value)
                {
                    mRecSwitchCH1.Value = value;
                }
            }
        }


        [DeviceSetupRepresentation]
        [TypeConverter(typeof(ReceiverSwitch2EnumConverter))]
        public ReceiverSwitch2 SwitchCH2
        {
            get
            {
                return mRecSwitchCH2.Value;
            }
            set
            {
                if (mRecSwitchCH2.Value != value)
                {
                    mRecSwitchCH2.Value = value;
                }
            }
        }

        #endregion

        private void init()
        {
            // The notifiers must exist before the properties are used. Only the attenuators are
            // seeded below; the switch notifiers are not assigned in either branch, so they keep
            // whatever value ChangeNotifier.Create gives them.
            mRecSwitchCH1 = ChangeNotifier.Create<ReceiverSwitch1>(() => SwitchCH1, Notify);
            mRecSwitchCH2 = ChangeNotifier.Create<ReceiverSwitch2>(() => SwitchCH2, Notify);
            mAttenuatorCH1 = ChangeNotifier.Create<Attenuator>(() => AttenuatorCH1, Notify);
            mAttenuatorCH2 = ChangeNotifier.Create<Attenuator>(() => AttenuatorCH2, Notify);            

			if (mTest != null)
            {
                mAttenuatorCH1.Value = mTest.Document.SelectedDevice.DeviceSetup.AttenuatorCH1;
                mAttenuatorCH2.Value = mTest.Document.SelectedDevice.DeviceSetup.AttenuatorCH2;                
            }
            else
            {
                mAttenuatorCH1.Value = Attenuator.dB20;
                mAttenuatorCH2.Value = Attenuator.dB20;
            }                        
        }

        public void WriteToXML(XmlWriter writer)
        {
            writer.WriteElementString(Constants.xmlAttenuatorCH1, mAttenuatorCH1.Value.ToString());
            writer.WriteElementString(Constants.xmlAttenuatorCH2, mAttenuatorCH2.Value.ToString());

            writer.WriteElementString(Constants.xmlRecSwitchCH1, mRecSwitchCH1.Value.ToString());
            writer.WriteElementString(Constants.xmlRecSwitchCH2, mRecSwitchCH2.Value.ToString());            

            writer.Flush();
        }

        /// <summary>
        /// Unlike BodeDeviceSettingsCommon.LoadFromXML, this reads no wrapping start or end
        /// element. The reader must sit on the first of the four elements written by WriteToXML,
        /// and they are taken by position in the same order.
        /// </summary>
        public void LoadFromXML(XmlReader reader)
        {
            mAttenuatorCH1.Value = DeviceSetup.XmlReadAttenuatorFromString(reader.ReadElementContentAsString());
            mAttenuatorCH2.Value = DeviceSetup.XmlReadAttenuatorFromString(reader.ReadElementContentAsString());

            mRecSwitchCH1.Value = DeviceSetup.XmlReadReceiverSwitch1FromString(reader.ReadElementContentAsString());
            mRecSwitchCH2.Value = DeviceSetup.XmlReadReceiverSwitch2FromString(reader.ReadElementContentAsString());
        }

        /// <summary>
        /// Writes the same four elements, in the same order, as WriteToXML.
        /// </summary>
        public void WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
        {
            writer.WriteElementString(Constants.xmlAttenuatorCH1, mAttenuatorCH1.Value.ToString());
            writer.WriteElementString(Constants.xmlAttenuatorCH2, mAttenuatorCH2.Value.ToString());

            writer.WriteElementString(Constants.xmlRecSwitchCH1, mRecSwitchCH1.Value.ToString());
            writer.WriteElementString(Constants.xmlRecSwitchCH2, mRecSwitchCH2.Value.ToString());

            writer.Flush();
        }

        /// <summary>
        /// Reads and parses the four elements in the order WriteCalibrationToXML writes them and
        /// leaves the reader after them; this object's settings stay unchanged.
        /// </summary>
        public void LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
        {
            DeviceSetup.XmlReadAttenuatorFromString(reader.ReadElementContentAsString());
            DeviceSetup.XmlReadAttenuatorFromString(reader.ReadElementContentAsString());

            DeviceSetup.XmlReadReceiverSwitch1FromString(reader.ReadElementContentAsString());
            DeviceSetup.XmlReadReceiverSwitch2FromString(reader.ReadElementContentAsString());
        }
    }
}
