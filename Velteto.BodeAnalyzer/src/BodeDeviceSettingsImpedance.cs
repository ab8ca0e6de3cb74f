using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.UI.Globalization;

namespace Velteto.BodeAnalyzer
{
    /// <summary>
    /// Class holds device settings that are used by the calibration process and by user test settings.
    /// </summary>
    public class BodeDeviceSettingsImpedance : BodeDeviceSettingsCommonPath, ICustomXMLSerializable, ICalibrationXMLSerializable
    {
        #region Public Methods

        /// <summary>
        /// Write the settings to .XML.
        /// Note: Device must be the parent element when this method is called.
        /// </summary>
        /// <param name="writer">the writer that writes the .XML file in the correct place in the XML structure.</param>
        public void WriteToXML(XmlWriter writer)
        {
            // Unlike the gain settings, impedance mode has no switches of its own to write, so
            // only the base settings are saved.
            base.WriteToXML(writer);

            writer.Flush();
        }

        /// <summary>
        /// Load the Device from .XML.
        /// Note: Device must be the current element in the XmlReader.
        /// </summary>
        /// <param name="reader">The reader that is currently positioned at Device</param>
        public void LoadFromXML(XmlReader reader)
        {
            // After the base settings, the closing Device element is consumed directly because
            // this class stores nothing else.
            base.LoadFromXML(reader);

            reader.ReadEndElement();
        }

        /// <summary>
        /// Write the calibration settings to .XML.
        /// Note: Device must be the parent element when this method is called.
        /// </summary>
        /// <param name="writer">the writer that writes the .XML file in the correct place in the XML structure.</param>
        /// <param name="type">The calibration type that detemins for which calibration these settings are saved.</param>
        public void WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
        {
            // Calls the plain base WriteToXML with no type, while LoadCalibrationFromXML reads
            // with base.LoadCalibrationFromXML; the load relies on the two base formats matching.
            base.WriteToXML(writer);
        }

        /// <summary>
        /// Load the calibration settings from .XML.
        /// Note: Device must be the current element in the XmlReader.
        /// </summary>
        /// <param name="reader">The reader that is currently positioned at Device</param>
        /// <param name="type">The calibration type that detemins for which calibration these settings are saved.</param>
        public void LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
        {
            base.LoadCalibrationFromXML(reader, type);

            reader.ReadEndElement();
        }
        
        /// <summary>
        /// Copies the values from another BodeDeviceSettingsImpedance object into this instance.
        /// </summary>
        ///<exception cref="NullReferenceException">When the <paramref name="copyFrom"/> is <see langword="null"/>.</exception>
        public void CopyValues(BodeDeviceSettingsImpedance copyFrom)
        {
            if (copyFrom == null)
            {
                throw new NullReferenceException(
                    "Cannot handle null values as parameter in the CopyValues method"
                    );
            }

            // Only properties tagged DeviceSetupRepresentation are copied from copyFrom.
            base.CopyPoperties(copyFrom, /*to:*/ this,
                               BodeDeviceSettingsManager.filterProperiesByDeviceSetupRepresentationAttribute,
                               false); // skip read-only properties
        }

        #endregion
        #region Constructor and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BodeDeviceSettingsImpedance"/> class.
        /// </summary>
        /// <param name="test">The test.</param>
        public BodeDeviceSettingsImpedance(ITest test)
            : base(test)
        {
            init();
        }

        private void init()
        {
            // Impedance settings always start at 10 dB attenuation on both channels, even when a
            // test supplies the receiver switches.
            AttenuatorCH1 = Attenuator.dB10;
            AttenuatorCH2 = Attenuator.dB10;

            if (mTest != null)
            {
                SwitchCH1 = mTest.Document.SelectedDevice.DeviceSetup.SwitchCH1;
                SwitchCH2 = mTest.Document.SelectedDevice.DeviceSetup.SwitchCH2;
            }
            else // using default values
            {
                SwitchCH1 = ReceiverSwitch1.SourceVoltage;
                // In the default setup, CH1 reads the source voltage and CH2 reads the output
                // voltage.
                SwitchCH2 = ReceiverSwitch2.OutputVoltage;
            }
        }

        #endregion     
    }
}
