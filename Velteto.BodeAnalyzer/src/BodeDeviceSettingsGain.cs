using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Globalization;
using Constants=Velteto.BFC.Constants;

namespace Velteto.BodeAnalyzer
{
    /// <summary>
    /// Class holds device settings that are used by the calibration process and by user test settings.
    /// </summary>
    public class BodeDeviceSettingsGain : BodeDeviceSettingsCommonPath, ICustomXMLSerializable, ICalibrationXMLSerializable
    {
        #region Data Members

        /// <summary>
        /// Each setting is wrapped in a ChangeNotifier, created in init(), so that a value change
        /// can be reported through Notify; all six wrappers must exist before any Value is
        /// assigned.
        /// </summary>
        private ChangeNotifier<ImpedanceSwitch> mImpSwitchCH1;
        private ChangeNotifier<ImpedanceSwitch> mImpSwitchCH2;

        /// <summary>
        /// Probe changes notify like the impedance switches, and the property attributes mark both
        /// as needing probe and user recalibration.
        /// </summary>
        private ChangeNotifier<ExternalProbe> mProbeCH1;
        private ChangeNotifier<ExternalProbe> mProbeCH2;

        // it makes no difference to calibration. we can omit notification for these two elements:
        private ChangeNotifier<CouplingSwitch> mCouplingSwitchCH1;
        /// <summary>
        /// Coupling wrappers are created with DoNotNotify, so coupling changes raise no change
        /// notification.
        /// </summary>
        private ChangeNotifier<CouplingSwitch> mCouplingSwitchCH2;
        
        #endregion

        #region Public Methods

        /// <summary>
        /// Write the settings to .XML.
        /// Note: Device must be the parent element when this method is called.
        /// </summary>
        /// <param name="writer">the writer that writes the .XML file in the correct place in the XML structure.</param>
        public void WriteToXML(XmlWriter writer)
        {
            // The base settings are written first, and the six elements follow in a fixed order
            // that LoadFromXML depends on.
            base.WriteToXML(writer);

            // Enum values are written by name through ToString; the DeviceSetup XmlRead helpers
            // turn those names back into values on load.
            writer.WriteElementString(Constants.xmlImpSwitchCH1, mImpSwitchCH1.Value.ToString());
            writer.WriteElementString(Constants.xmlImpSwitchCH2, mImpSwitchCH2.Value.ToString());
            writer.WriteElementString(Constants.xmlCouplingSwitchCH1, mCouplingSwitchCH1.Value.ToString());
            writer.WriteElementString(Constants.xmlCouplingSwitchCH2, mCouplingSwitchCH2.Value.ToString());
            writer.WriteElementString(Constants.xmlProbeCH1, mProbeCH1.Value.ToString());
            writer.WriteElementString(Constants.xmlProbeCH2, mProbeCH2.Value.ToString());

            writer.Flush();
        }

        /// <summary>
        /// Load the Device from .XML.
        /// Note: Device must be the current element in the XmlReader.
        /// </summary>
        /// <param name="reader">The reader that is currently positioned at Device</param>
        public void LoadFromXML(XmlReader reader)
        {
            // Reading is positional: after the base settings, the six elements are consumed in the
            // exact order WriteToXML wrote them, whatever their names; any reordering on either
            // side puts values into the wrong field.
            base.LoadFromXML(reader);

            // Loading assigns through the ChangeNotifier, so each loaded impedance switch and
            // probe can raise Notify as it is set.
            mImpSwitchCH1.Value = (ImpedanceSwitch)DeviceSetup.XmlReadImpedanceSwitchFromString(reader.ReadElementContentAsString());
            mImpSwitchCH2.Value = (ImpedanceSwitch)DeviceSetup.XmlReadImpedanceSwitchFromString(reader.ReadElementContentAsString());
            mCouplingSwitchCH1.Value = (CouplingSwitch)DeviceSetup.XmlReadCouplingSwitchFromString(reader.ReadElementContentAsString());
            mCouplingSwitchCH2.Value = (CouplingSwitch)DeviceSetup.XmlReadCouplingSwitchFromString(reader.ReadElementContentAsString());
            mProbeCH1.Value = (ExternalProbe)DeviceSetup.XmlReadExternalProbeFromString(reader.ReadElementContentAsString());
            mProbeCH2.Value = (ExternalProbe)DeviceSetup.XmlReadExternalProbeFromString(reader.ReadElementContentAsString());

            // Consumes the closing Device element, leaving the reader after it for the caller.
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
            // Same layout as WriteToXML, so a calibration file holds the same six elements after
            // the base settings.
            base.WriteCalibrationToXML(writer, type);

            writer.WriteElementString(Constants.xmlImpSwitchCH1, mImpSwitchCH1.Value.ToString());
            writer.WriteElementString(Constants.xmlImpSwitchCH2, mImpSwitchCH2.Value.ToString());
            writer.WriteElementString(Constants.xmlCouplingSwitchCH1, mCouplingSwitchCH1.Value.ToString());
            writer.WriteElementString(Constants.xmlCouplingSwitchCH2, mCouplingSwitchCH2.Value.ToString());
            writer.WriteElementString(Constants.xmlProbeCH1, mProbeCH1.Value.ToString());
            writer.WriteElementString(Constants.xmlProbeCH2, mProbeCH2.Value.ToString());

            writer.Flush();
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

            // The values are parsed and then dropped, which advances the reader past the six
            // elements without changing the current settings; the order must still match what
            // WriteCalibrationToXML writes.
            DeviceSetup.XmlReadImpedanceSwitchFromString(reader.ReadElementContentAsString());
            DeviceSetup.XmlReadImpedanceSwitchFromString(reader.ReadElementContentAsString());
            DeviceSetup.XmlReadCouplingSwitchFromString(reader.ReadElementContentAsString());
            DeviceSetup.XmlReadCouplingSwitchFromString(reader.ReadElementContentAsString());
            DeviceSetup.XmlReadExternalProbeFromString(reader.ReadElementContentAsString());
            DeviceSetup.XmlReadExternalProbeFromString(reader.ReadElementContentAsString());

            reader.ReadEndElement();
        }
        
        /// <summary>
        /// Copies the values from another BodeDeviceSettingsGain object into this instance.
        /// </summary>
        ///<exception cref="NullReferenceException">When the <paramref name="copyFrom"/> is <see langword="null"/>.</exception>
        public void CopyValues(BodeDeviceSettingsGain copyFrom)
        {
            // Checked up front so the failure is a clear NullReferenceException rather than one
            // from inside the property copy.
            if (copyFrom == null)
            {
                throw new NullReferenceException(
                    "Cannot handle null values as parameter in the CopyValues method"
                    );
            }

            // Only properties tagged DeviceSetupRepresentation are copied, so a new switch
            // property needs that attribute to take part in CopyValues.
            base.CopyPoperties(copyFrom, /*to:*/ this,
                               BodeDeviceSettingsManager.filterProperiesByDeviceSetupRepresentationAttribute,
                               false); // skip read-only properties
        }

        #endregion
        #region Public and Internal Properties

        /// <summary>
        /// Sets the impedance switch.
        /// </summary>
        /// <value>The impedance switch for CH1.</value>
        [NeedsProbeRecalibration(true, true)]
        [NeedsUserRecalibration(true, true)]
        [TypeConverter(typeof(ImpedanceSwitchEnumConverter))]
        [DeviceSetupRepresentation]
        public ImpedanceSwitch ImpedanceSwitchCH1
        {
            get { return mImpSwitchCH1.Value; }
            set
            {
                // The value is assigned only when it differs, so setting the current value again
                // raises no notification.
                if (!Equals(mImpSwitchCH1.Value, value))
                {
                    mImpSwitchCH1.Value = value;
                }
            }
        }

        /// <summary>
        /// Sets the impedance switch.
        /// </summary>
        /// <value>The impedance switch for CH2.</value>
        [NeedsProbeRecalibration(true, true)]
        [NeedsUserRecalibration(true, true)]
        [TypeConverter(typeof(ImpedanceSwitchEnumConverter))]
        [DeviceSetupRepresentation]
        public ImpedanceSwitch ImpedanceSwitchCH2
        {
            get { return mImpSwitchCH2.Value; }
            set
            {
                if (!Equals(mImpSwitchCH2.Value, value))
                {
                    mImpSwitchCH2.Value = value;
                }
            }
        }

        /// <summary>
        /// The coupling switch for CH1
        /// </summary>
        [DeviceSetupRepresentation]
        [TypeConverter(typeof(CouplingSwitchEnumConverter))]
        public CouplingSwitch CouplingSwitchCH1
        {
            get { return mCouplingSwitchCH1.Value; }
            set
            {
                if (!Equals(mCouplingSwitchCH1.Value, value))
                {
                    mCouplingSwitchCH1.Value = value;
                }
            }
        }

        /// <summary>
        /// The coupling switch for CH2
        /// </summary>
        [DeviceSetupRepresentation]
        [TypeConverter(typeof(CouplingSwitchEnumConverter))]
        public CouplingSwitch CouplingSwitchCH2
        {
            get { return mCouplingSwitchCH2.Value; }
            set
            {
                if (!Equals(mCouplingSwitchCH2.Value, value))
                {
                    mCouplingSwitchCH2.Value = value;
                }
            }
        }

        /// <summary>
        /// External probe for CH1.
        /// </summary>
        [DeviceSetupRepresentation]
        [TypeConverter(typeof(ExternalProbeEnumConverter))]
        [NeedsProbeRecalibration(true, false)]
        [NeedsUserRecalibration(true, false)]
        public ExternalProbe ProbeCH1
        {
            get { return mProbeCH1.Value; }
            set
            {
                if (!Equals(mProbeCH1.Value, value))
                {
                    mProbeCH1.Value = value;
                }
            }
        }

        /// <summary>
        /// External probe for CH2.
        /// </summary>
        [DeviceSetupRepresentation]
        [TypeConverter(typeof(ExternalProbeEnumConverter))]
        [NeedsProbeRecalibration(true, false)]
        [NeedsUserRecalibration(true, false)]
        public ExternalProbe ProbeCH2
        {
            get { return mProbeCH2.Value; }
            set
            {
                if (!Equals(mProbeCH2.Value, value))
                {
                    mProbeCH2.Value = value;
                }
            }
        }

        #endregion
        #region Constructor and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BodeDeviceSettingsGain"/> class.
        /// </summary>
        /// <param name="test">The test.</param>
        public BodeDeviceSettingsGain(ITest test) : base(test)
        {
            init();
        }

        /// <summary>
        /// Fills the settings either from the selected device's current setup, when there is a
        /// test, or from fixed defaults when there is none.
        /// </summary>
        private void init()
        {
            // Each wrapper is given its property expression, which presumably identifies the
            // property when Notify fires.
            mImpSwitchCH1 = ChangeNotifier.Create(() => ImpedanceSwitchCH1, Notify);
            mImpSwitchCH2 = ChangeNotifier.Create(() => ImpedanceSwitchCH2, Notify);
            mProbeCH1 = ChangeNotifier.Create(() => ProbeCH1, Notify);
            mProbeCH2 = ChangeNotifier.Create(() => ProbeCH2, Notify);
            mCouplingSwitchCH1 = ChangeNotifier.Create(() => CouplingSwitchCH1, DoNotNotify);
            mCouplingSwitchCH2 = ChangeNotifier.Create(() => CouplingSwitchCH2, DoNotNotify);

            // With a test, the values come from the selected device's DeviceSetup; Document and
            // SelectedDevice must not be null at that point.
            if (mTest != null)
            {
                mImpSwitchCH1.Value = mTest.Document.SelectedDevice.DeviceSetup.ImpedanceSwitchCH1;
                mImpSwitchCH2.Value = mTest.Document.SelectedDevice.DeviceSetup.ImpedanceSwitchCH2;
                mCouplingSwitchCH1.Value = mTest.Document.SelectedDevice.DeviceSetup.CouplingSwitchCH1;
                mCouplingSwitchCH2.Value = mTest.Document.SelectedDevice.DeviceSetup.CouplingSwitchCH2;
                mProbeCH1.Value = mTest.Document.SelectedDevice.DeviceSetup.ProbeCH1;
                mProbeCH2.Value = mTest.Document.SelectedDevice.DeviceSetup.ProbeCH2;
                // Attenuators are not copied from the device here, so they keep whatever value the
                // base class gives them.
                SwitchCH1 = mTest.Document.SelectedDevice.DeviceSetup.SwitchCH1;
                SwitchCH2 = mTest.Document.SelectedDevice.DeviceSetup.SwitchCH2;
            }
            else //using default values
            {
                // The defaults are 1 MΩ input, AC coupling, 1:1 probes and 20 dB attenuation on
                // both channels, with CH1 on source voltage and CH2 on its own input.
                mImpSwitchCH1.Value = ImpedanceSwitch.Meg1;
                mImpSwitchCH2.Value = ImpedanceSwitch.Meg1;

                mCouplingSwitchCH1.Value = CouplingSwitch.AC;
                mCouplingSwitchCH2.Value = CouplingSwitch.AC;

                mProbeCH1.Value = ExternalProbe.Probe1to1;
                mProbeCH2.Value = ExternalProbe.Probe1to1;

                AttenuatorCH1 = Attenuator.dB20;
                AttenuatorCH2 = Attenuator.dB20;
                SwitchCH1 = ReceiverSwitch1.SourceVoltage;
                SwitchCH2 = ReceiverSwitch2.CH2;
            }
        }

        #endregion  
    }
}
