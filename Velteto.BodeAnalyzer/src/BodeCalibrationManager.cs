/*
 * Keeps the user and probe calibration data of a test valid when settings change, and writes and
 * reads both data sets inside one calibration XML element. The constructor subscribes to
 * PropertyChanged of the device settings and of the current test settings. For each change,
 * attributes declared on the changed property decide whether the gain or impedance state of either
 * data set is reset, or whether the probe warnings are set. Each reset raises the matching
 * disabled event with the current test ID. In XML the user block comes before the probe block on
 * both write and read.
 */
using System.ComponentModel;
using System.Xml;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BFC;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using System;
namespace Velteto.BodeAnalyzer
{
    /// <summary>
    /// Holds the two data objects passed in and changes them in place, so any other holder of the
    /// same objects sees each reset.
    /// </summary>
    public class BodeCalibrationManager : ICustomXMLSerializable, ICalibrationXMLSerializable
    {
        /*Definition des Events*/
        #region UserCalibrationDisabled Event
        public delegate void UserCalibrationDisabledDelegate(int testID, CalibType type);
        /// <summary>
        /// Raised once per reset category of the user data, after that reset, with the test ID
        /// current at that moment. A property needing both gain and impedance recalibration raises
        /// it twice, Gain first.
        /// </summary>
        public event UserCalibrationDisabledDelegate UserCalibrationDisabled;
        #endregion

        #region ProbeCalibrationDisabled Event
        public delegate void ProbeCalibrationDisabledDelegate(int testID, CalibType type);
        /// <summary>
        /// Raised like the user event, but for resets of the probe data.
        /// </summary>
        public event ProbeCalibrationDisabledDelegate ProbeCalibrationDisabled;
        #endregion
        /// <summary>
        /// Tells listeners of the disabled events which part was reset; Gain is 0 and Impedance is
        /// 1.
        /// </summary>
        public enum CalibType
        {
            Gain = 0,
            Impedance
        }
        /// <summary>
        /// Written as the file-version attribute in automation mode and compared by exact string
        /// match when reading in automation mode; any other value makes loading throw.
        /// </summary>
        private const string CurrentXmlFileFersion = "1.0";
        private BodeDeviceSettingsManager mDeviceManager;
        private IUserCalibrationData mUserCalibrationData;
        private IBroadbandCalibrationData mProbeCalibrationData;

        /// <summary>
        /// The collaborators are stored before init runs, so the handlers it attaches can use them.
        /// A null device manager skips all subscriptions.
        /// </summary>
        public BodeCalibrationManager(BodeDeviceSettingsManager deviceManager, IUserCalibrationData userCal, IBroadbandCalibrationData probeCal)
        {
            mDeviceManager = deviceManager;
            mUserCalibrationData = userCal;
            mProbeCalibrationData = probeCal;
            init();
        }

        public IUserCalibrationData UserCalibration
        {
            get
            {
                return mUserCalibrationData;
            }
        }

        public IBroadbandCalibrationData ProbeCalibration
        {
            get
            {
                return mProbeCalibrationData;
            }
        }
        /// <summary>
        /// Passes false, so besides clearing every availability and usage flag this also restores
        /// the load and short values to factory defaults.
        /// </summary>
        public void InitUserCalibration()
        {
            InitUserCalBlocks(false);
        }
        public void InitProbeCalibration()
        {
            InitProbeCalBlocks(false);
        }
        private void FireOnUserCalibrationDisabled(int testID, CalibType type)
        {
            if (UserCalibrationDisabled != null)
            {
                UserCalibrationDisabled(testID, type);
            }
        }

        private void FireOnProbeCalibrationDisabled(int testID, CalibType type)
        {
            if (ProbeCalibrationDisabled != null)
            {
                ProbeCalibrationDisabled(testID, type);
            }
        }

        /// <summary>
        /// Puts the probe data into an uncalibrated state. The seven flags are cleared on every
        /// call; RLoadGUI and TShortGUI are only replaced when keepAdvancedSettings is false. Data
        /// of the impedance adapter type gets the adapter factory values, any other type gets the
        /// plain ones.
        /// </summary>
        private void InitProbeCalBlocks(bool keepAdvancedSettings)
        {
            (mProbeCalibrationData as BaseCalibrationData).GainCalibrationAvailable = false;
            (mProbeCalibrationData as BaseCalibrationData).UseGainCalibration = false;
            (mProbeCalibrationData as BaseCalibrationData).ImpedanceCalibrationAvailable = false;
            (mProbeCalibrationData as BaseCalibrationData).UseImpedanceCalibration = false;
            (mProbeCalibrationData as BaseCalibrationData).ShortAvailable = false;
            (mProbeCalibrationData as BaseCalibrationData).LoadAvailable = false;
            (mProbeCalibrationData as BaseCalibrationData).OpenAvailable = false;

            if (!keepAdvancedSettings)
            {
                if (mProbeCalibrationData is BroadbandSweepImpAdapterCorrectionData)
                {
                    (mProbeCalibrationData as BaseCalibrationData).RLoadGUI = FactorySettings.RLoadImpAdapter;
                    (mProbeCalibrationData as BaseCalibrationData).TShortGUI = FactorySettings.TShortImpAdapter;
                }
                else
                {
                    (mProbeCalibrationData as BaseCalibrationData).RLoadGUI = FactorySettings.RLoad;
                    (mProbeCalibrationData as BaseCalibrationData).TShortGUI = FactorySettings.TShort;
                }
            }
        }

        /// <summary>
        /// Same reset as InitProbeCalBlocks but for the user data, with
        /// UserSweepImpAdapterCalibrationData selecting the adapter factory values.
        /// </summary>
        private void InitUserCalBlocks(bool keepAdvancedSettings)
        {
            (mUserCalibrationData as BaseCalibrationData).GainCalibrationAvailable = false;
            (mUserCalibrationData as BaseCalibrationData).UseGainCalibration = false;
            (mUserCalibrationData as BaseCalibrationData).ImpedanceCalibrationAvailable = false;
            (mUserCalibrationData as BaseCalibrationData).UseImpedanceCalibration = false;
            (mUserCalibrationData as BaseCalibrationData).ShortAvailable = false;
            (mUserCalibrationData as BaseCalibrationData).LoadAvailable = false;
            (mUserCalibrationData as BaseCalibrationData).OpenAvailable = false;
            if (!keepAdvancedSettings)
            {
                if (mUserCalibrationData is UserSweepImpAdapterCalibrationData)
                {
                    (mUserCalibrationData as BaseCalibrationData).RLoadGUI = FactorySettings.RLoadImpAdapter;
                    (mUserCalibrationData as BaseCalibrationData).TShortGUI = FactorySettings.TShortImpAdapter;
                }
                else
                {
                    (mUserCalibrationData as BaseCalibrationData).RLoadGUI = FactorySettings.RLoad;
                    (mUserCalibrationData as BaseCalibrationData).TShortGUI = FactorySettings.TShort;
                }
            }
        }
        /// <summary>
        /// Both settings objects route to one handler; the sender it receives is what lets the
        /// attribute lookups inspect the right object. Each null check skips only its own
        /// subscription.
        /// </summary>
        private void init()
        {
            #region Attaching Event Handler
            if (mDeviceManager != null)
            {
                if (mDeviceManager.DeviceSettings != null)
                {
                    mDeviceManager.DeviceSettings.PropertyChanged += new PropertyChangedEventHandler(BodeCalibrationManager_PropertyChanged);
                }

                if (mDeviceManager.Test.Settings != null)
                {
                    (mDeviceManager.Test.Settings as BaseTestSettings).PropertyChanged += new PropertyChangedEventHandler(BodeCalibrationManager_PropertyChanged);
                }
            }
            #endregion
        }

        /// <summary>
        /// The three lookups are independent, so one property change can reset user data, reset
        /// probe data and update probe warnings together. The attribute's flags choose the
        /// categories: gain true and impedance false resets only the gain state and fires one
        /// event.
        /// </summary>
        private void BodeCalibrationManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NeedsUserRecalibrationAttribute needsUserRecalibrationAttribute;
            needsUserRecalibrationAttribute = searchingForNeedsUserRecalibrationAttribute(sender, e.PropertyName);
            if (needsUserRecalibrationAttribute != null)
            {
                disableUserCalibration(needsUserRecalibrationAttribute.NeedsGainRecalibration, needsUserRecalibrationAttribute.NeedsImpedanceRecalibration);
            }

            NeedsProbeRecalibrationAttribute needsProbeRecalibrationAttribute;
            needsProbeRecalibrationAttribute = searchingForNeedsProbeRecalibrationAttribute(sender, e.PropertyName);
            if (needsProbeRecalibrationAttribute != null)
            {
                disableProbeCalibration(needsProbeRecalibrationAttribute.NeedsGainRecalibration, needsProbeRecalibrationAttribute.NeedsImpedanceRecalibration);
            }

            NeedsProbeWarningStateAttribute needsProbeWarningStateAttribute;
            needsProbeWarningStateAttribute = searchingForNeedsProbeWarnigStateAttribute(sender, e.PropertyName);
            if (needsProbeWarningStateAttribute != null)
            {
                setWarningStateForProbeCalibration(needsProbeWarningStateAttribute.GainWarning, needsProbeWarningStateAttribute.ImpWarning);
            }
        }

        /// <summary>
        /// Returns the first attribute of the requested type on the named property. It returns null
        /// when the object is not a GlobalizedObject, the lookup gives null, or the array is empty.
        /// Callers cast the result to the type they asked for.
        /// </summary>
        private Attribute hasAttribute(object obj, string propName, Type attribute)
        {
            if (obj is GlobalizedObject)
            {
                object[] objArray;
                objArray = (obj as GlobalizedObject).GetPropertyAttributes(propName, new Type[] { attribute });
                if ((objArray != null) && (objArray.GetLength(0) > 0))
                {
                    return (Attribute)objArray[0];
                }
            }
            return null;
        }

        private NeedsUserRecalibrationAttribute searchingForNeedsUserRecalibrationAttribute(object serachingObject, string searchingPropName)
        {
            NeedsUserRecalibrationAttribute needsUserCalibrationAttribute;
            needsUserCalibrationAttribute = (NeedsUserRecalibrationAttribute)hasAttribute(serachingObject, searchingPropName, typeof(NeedsUserRecalibrationAttribute));
            return needsUserCalibrationAttribute;
        }

        private NeedsProbeRecalibrationAttribute searchingForNeedsProbeRecalibrationAttribute(object serachingObject, string searchingPropName)
        {
            NeedsProbeRecalibrationAttribute needsProbeCalibrationAttribute;
            needsProbeCalibrationAttribute = (NeedsProbeRecalibrationAttribute)hasAttribute(serachingObject, searchingPropName, typeof(NeedsProbeRecalibrationAttribute));
            return needsProbeCalibrationAttribute;
        }

        /// <summary>
        /// Here the declared attribute only marks the property as relevant, and the attribute
        /// returned is built from a current value. That value is the smaller of start and stop
        /// frequency for StartFrequency or StopFrequency when the test ID is 2, 3 or 4 or
        /// automation is on. For Source1Frequency with test ID 0 or 1 or automation, it is the
        /// property's own value; otherwise it is 10. Below 10 sets both warnings, anything else
        /// clears both. Example: start 5 and stop 1000 give 5, so both warnings go on.
        /// </summary>
        private NeedsProbeWarningStateAttribute searchingForNeedsProbeWarnigStateAttribute(object searchingObject, string searchingPropName)
        {
            NeedsProbeWarningStateAttribute warningAttribute;
            warningAttribute = (NeedsProbeWarningStateAttribute)hasAttribute(searchingObject, searchingPropName, typeof(NeedsProbeWarningStateAttribute));
            if (warningAttribute == null)
            {
                return warningAttribute;
            }

            //Prepare values for comparison.
            PropertyDescriptorCollection properties = (searchingObject as GlobalizedObject).GetProperties();
            foreach (PropertyDescriptor property in properties)
            {
                if (searchingPropName.CompareTo(property.Name) == 0)
                {
                    int testID = mDeviceManager.Test.TestID;
                    double searchedValue = 10.0; // valid value. Kind of default
                    bool automationSet = mDeviceManager.Test.Document.Automation;
                    // && binds tighter than ||, so each frequency name is paired with its own test
                    // ID or automation check.
                    if ((property.Name.CompareTo("StartFrequency") == 0) && ((testID == 2 || testID == 3 || testID == 4) || automationSet) ||
                        (property.Name.CompareTo("StopFrequency") == 0) && ((testID == 2 || testID == 3 || testID == 4) || automationSet))
                    // in adv mode the test ids are different, because the advanced sweep test is implemented as sweep mode with more parameter
                    // in automatin mode the test id is always -1, so we check this too.
                    {
                        // Both frequencies come from the test settings rather than the sender, so
                        // a change to either one compares the current pair.
                        searchedValue = Math.Min(((mDeviceManager.Test.Settings as BaseSweepTest.BaseSweepTestSettings).StartFrequency), (mDeviceManager.Test.Settings as BaseSweepTest.BaseSweepTestSettings).StopFrequency); // minimum of start and stop frequencies are used for sweep tests
                    }
                    else if (property.Name.CompareTo("Source1Frequency") == 0)
                    {
                        if (testID == 0 || testID == 1 || automationSet) // Response or (Bode 100) Bode
                        {
                            // For other test IDs without automation the default of 10 stays, which
                            // leads to both warnings being cleared.
                            searchedValue = (double)property.GetValue(searchingObject);
                        }
                    }

                    // With the default 10 this test is false, so a matched property that fits no
                    // case clears both warnings instead of keeping earlier ones.
                    if (searchedValue < 10)
                    {
                        return new NeedsProbeWarningStateAttribute(true, true);
                    }
                    else
                    {
                        return new NeedsProbeWarningStateAttribute(false, false);
                    }
                }
            }

            // Reached only when no property descriptor has the searched name; then the declared
            // attribute is returned with its own flags.
            return warningAttribute;
        }

        /// <summary>
        /// Resets only the gain part of both data sets, since false is passed for impedance.
        /// </summary>
        private void GainSettings_OnExtProbeChangedEvent(object sender, Velteto.BodeAnalyzer.BodeLibrary.GenericEventArgs<ExtProbeEventArgs> e)
        {
            disableUserCalibration(true, false);
            disableProbeCalibration(true, false);
        }

        /// <summary>
        /// Same gain-only reset of both data sets as the probe change handler.
        /// </summary>
        private void GainSettings_OnImpedanceSwitchChangedEvent(object sender, Velteto.BodeAnalyzer.BodeLibrary.GenericEventArgs<ImpedanceSwitchEventArgs> e)
        {
            disableUserCalibration(true, false);
            disableProbeCalibration(true, false);
        }

        /// <summary>
        /// Each category resets the data before firing its event, so listeners already see the
        /// cleared state. The test ID is read anew for each event.
        /// </summary>
        private void disableUserCalibration(bool disableGain, bool disableImp)
        {
            if (disableGain)
            {
                mUserCalibrationData.ResetGainState();
                FireOnUserCalibrationDisabled(mDeviceManager.Test.TestID, CalibType.Gain);
            }

            if (disableImp)
            {
                mUserCalibrationData.ResetImpedanceState();
                FireOnUserCalibrationDisabled(mDeviceManager.Test.TestID, CalibType.Impedance);
            }
        }

        private void disableProbeCalibration(bool disableGain, bool disableImp)
        {
            if (disableGain)
            {
                mProbeCalibrationData.ResetGainState();
                FireOnProbeCalibrationDisabled(mDeviceManager.Test.TestID, CalibType.Gain);
            }

            if (disableImp)
            {
                mProbeCalibrationData.ResetImpedanceState();
                FireOnProbeCalibrationDisabled(mDeviceManager.Test.TestID, CalibType.Impedance);
            }
        }

        /// <summary>
        /// Both flags are written every time, so passing false clears an earlier warning.
        /// </summary>
        private void setWarningStateForProbeCalibration(bool gainWarning, bool impWarning)
        {
            mProbeCalibrationData.SetGainWarning(gainWarning);
            mProbeCalibrationData.SetImpWarning(impWarning);
        }

        #region serialization
        /// <summary>
        /// Opens the calibration element, lets the user data and then the probe data write their
        /// own content with the automation flag, and closes the element. LoadFromXML expects
        /// exactly this order.
        /// </summary>
        public void WriteToXML(XmlWriter writer)
        {
            WriteCalibrationHeaderTag(writer);
            bool isAuto = (mDeviceManager.Test.Document.Automation) ? true : false;
            (UserCalibration as ICustomCalibrationXMLSerializable).WriteToXML(writer, isAuto);
            (ProbeCalibration as ICustomCalibrationXMLSerializable).WriteToXML(writer, isAuto);
            WriteCalibrationFooterTag(writer);
        }

        /// <summary>
        /// Throws unless the reader stands on the calibration element. The header step consumes the
        /// start tag and, in automation mode, checks the file version before the sections are read.
        /// </summary>
        public void LoadFromXML(XmlReader reader)
        {
            if (!reader.IsStartElement(Constants.xmlTestCalibration))
            {
                throw new XmlException(Properties.Resources.ExceptionXMLWrongStartElement + Constants.xmlTestCalibration);
            }
            bool isAuto = (mDeviceManager.Test.Document.Automation) ? true : false;
            ReadCalibrationHeaderTag(reader);
            (UserCalibration as ICustomCalibrationXMLSerializable).LoadFromXML(reader, isAuto);
            (ProbeCalibration as ICustomCalibrationXMLSerializable).LoadFromXML(reader, isAuto);
            ReadCalibrationFooterTag(reader);
        }

        /// <summary>
        /// Opens the calibration element and delegates to only one data set; a type other than
        /// ProbeCalibration or UserCalibration adds no content.
        /// </summary>
        public void WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
        {
            writer.WriteStartElement(Constants.xmlTestCalibration);
            switch (type)
            {
                case CalibrationType.ProbeCalibration:
                    (ProbeCalibration as ICalibrationXMLSerializable).WriteCalibrationToXML(writer, type);
                    break;
                case CalibrationType.UserCalibration:
                    (UserCalibration as ICalibrationXMLSerializable).WriteCalibrationToXML(writer, type);
                    break;
            }

        }

        /// <summary>
        /// Consumes the wrapper start, lets the selected data set read its content, then consumes
        /// the wrapper end, leaving the reader after the calibration element.
        /// </summary>
        public void LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
        {
            if (!reader.IsStartElement(Constants.xmlTestCalibration))
            {
                throw new XmlException(Properties.Resources.ExceptionXMLWrongStartElement + Constants.xmlTestCalibration);
            }
            reader.ReadStartElement();
            switch (type)
            {
                case CalibrationType.ProbeCalibration:
                    (ProbeCalibration as ICalibrationXMLSerializable).LoadCalibrationFromXML(reader, type);
                    break;
                case CalibrationType.UserCalibration:
                    (UserCalibration as ICalibrationXMLSerializable).LoadCalibrationFromXML(reader, type);
                    break;
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// In automation mode every attribute of the start element is visited, and a file-version
        /// attribute with another value throws; a missing attribute passes. Outside automation the
        /// attributes are not examined.
        /// </summary>
        private void ReadCalibrationHeaderTag(XmlReader reader)
        {
            if (mDeviceManager.Test.Document.Automation && reader.HasAttributes)
            {
                for (int i = 0; i < reader.AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    if (reader.Name.Equals(Constants.xmlFileVersion))
                    {
                        string version = reader.Value;
                        //Compare file version and current version of file.
                        if (!version.Equals(CurrentXmlFileFersion))
                        {
                            throw new XmlException(String.Format(Properties.Resources.ExceptionXMLWrongCalibrationFileVersion, Constants.xmlFileVersion));
                        }

                    }
                }
                // Returns the reader from the last visited attribute to the element so that
                // ReadStartElement can consume it.
                reader.MoveToElement();
            }
            reader.ReadStartElement();
        }

        private void ReadCalibrationFooterTag(XmlReader reader)
        {
            reader.ReadEndElement();
        }

        /// <summary>
        /// The element stays open for the data sets and is closed by WriteCalibrationFooterTag. The
        /// version attributes are written only in automation mode, the only mode in which
        /// ReadCalibrationHeaderTag checks them. The software version comes from the assembly
        /// containing this type.
        /// </summary>
        private void WriteCalibrationHeaderTag(XmlWriter writer)
        {
            writer.WriteStartElement(Constants.xmlTestCalibration);
            if (mDeviceManager.Test.Document.Automation)
            {
                writer.WriteAttributeString(Constants.xmlFileVersion, CurrentXmlFileFersion);
                writer.WriteAttributeString(Constants.xmlSoftwarVersion, System.Reflection.Assembly.GetAssembly(this.GetType()).GetName().Version.ToString());
            }
        }

        private void WriteCalibrationFooterTag(XmlWriter writer)
        {
            writer.WriteEndElement();
        }
        #endregion
    }
}
