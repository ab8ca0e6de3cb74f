/*
 * Represents one analyzer device by ID, type and serial number, and owns the device, command and
 * frequency setup objects built from the application document. The frequency setup receives the
 * command setup's Command, and both take the document's calibration data, so the three are created
 * together in a fixed order. The copy constructor builds fresh setups and copies values into them
 * instead of sharing the source's instances. The device also writes its identity to XML in two
 * layouts and hands out a lazily created automation wrapper. It can also make itself the
 * application's selected device and reinitialize each test's measurement.
 */
using System.Text;
using System.Xml;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Properties;
using System;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BFC;
namespace Velteto.BodeAnalyzer.Device
{
    public class BodeDevice : IAutomatedObject, ICustomXMLSerializable, ICalibrationXMLSerializable
    {
        /// <summary>
        /// Created on first access of AutomationObject and cleared by DetachAutomation.
        /// </summary>
        private IAutomationObject mAutomationDevice;

        /// <summary>
        /// An ID of -1 marks the device as offline, which lets LoadFromXML take type and serial
        /// from a file.
        /// </summary>
        private int mDeviceId;
        private DeviceType mDeviceType;
        private String mSerialNumber;
        private DeviceSetup mDeviceSetup;
        private FrequencySetup mFreqSetup;
        private DeviceCommandSetup mCommandSetup;
        private BodeApplication mApplication;

        /*Constructors*/
        public BodeDevice(int devId, DeviceType type, String serialNumber, BodeApplication app)
        {
            mDeviceId = devId;
            mDeviceType = type;
            mSerialNumber = serialNumber;
            mApplication = app;
            // The device setup must exist before the command setup, and the command setup before
            // the frequency setup, because each later constructor takes the earlier object.
            mDeviceSetup = new DeviceSetup(mApplication.Document);
            mCommandSetup = new DeviceCommandSetup(mDeviceSetup, mApplication.Document.CalibrationData);
            mFreqSetup = new FrequencySetup(mDeviceSetup, mCommandSetup.Command, mApplication.Document.CalibrationData);
        }

        public BodeDevice(BodeDevice device)
        {
            mDeviceId = device.mDeviceId;
            mDeviceType = device.mDeviceType;
            mSerialNumber = device.mSerialNumber;
            mApplication = device.mApplication;
            mDeviceSetup = new DeviceSetup(mApplication.Document);
            mCommandSetup = new DeviceCommandSetup(mDeviceSetup, mApplication.Document.CalibrationData);
            mFreqSetup = new FrequencySetup(mDeviceSetup, mCommandSetup.Command, mApplication.Document.CalibrationData);

            // Values are copied into the newly built setup objects, so the copy holds its own
            // instances rather than the source's.
            CopyDeviceSetup(device);
        }

        /// <summary>
        /// Joins two labeled fields with the separator, for example Device Type:
        /// &lt;type&gt;&lt;separator&gt;Serial Number: &lt;serial&gt;.
        /// </summary>
        public string GetCSVString(string seperator, IFormatProvider formatProvider)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(@"Device Type: ");
            builder.Append(mDeviceType.ToString());
            builder.Append(seperator);
            builder.Append(@"Serial Number: ");
            builder.Append(mSerialNumber);

            return builder.ToString();
        }

        public void CopyDeviceSetup(BodeDevice sourceDevice)
        {
            mDeviceSetup.CopyValues(sourceDevice.mDeviceSetup);
            mCommandSetup.CopyValues(sourceDevice.mCommandSetup);
            mFreqSetup.CopyValues(sourceDevice.mFreqSetup);
        }

        #region Getter&Setter
        public int DeviceID
        {
            get { return mDeviceId; }
        }

        public bool IsOnline
        {
            get { return mDeviceId != -1; }
        }

        public DeviceType DeviceType
        {
            get { return mDeviceType; }
        }

        public string SerialNumber
        {
            get { return mSerialNumber; }
        }

        /// <summary>
        /// True only for the Bode200 device type.
        /// </summary>
        public bool AdvancedModeReady
        {
            get { return mDeviceType == DeviceType.Bode200; }
        }

        public DeviceSetup DeviceSetup
        {
            get { return mDeviceSetup; }
        }

        public FrequencySetup FrequencySetup
        {
            get { return mFreqSetup; }
        }

        public DeviceCommandSetup CommandSetup
        {
            get { return mCommandSetup; }
        }

        /// <summary>
        /// The forced internal calibration flag holds only during this call, because the finally
        /// block clears it. After this device is selected and initialized, each test form's
        /// measurement is reinitialized in order. An exception ends that loop and does not reach
        /// the caller.
        /// </summary>
        public void SelectAndInit(bool forceInternalCalibration = false)
        {
            mApplication.Calibrator.ForceInternalCalibration = forceInternalCalibration;
            mApplication.SelectDevice(this);
            mApplication.InitDevice(false, null);

            try
            {
                for (int i = 0; i < mApplication.Document.TestForms.Count; i++)
                {
                    (mApplication.Document.TestForms[i].Test as Measurement.BaseTest).InitMeasurement();
                }
            }
            catch (Exception ) { }
            finally
            {                    
                    mApplication.Calibrator.ForceInternalCalibration = false;
            }
        }
        /// <summary>
        /// Updates the maximum stop frequency to the max stop frequency value inside the sweep setup.
        /// </summary>
        public void UpdateFstopMax()
        {
            mFreqSetup.MaxStopFrequency = mDeviceSetup.FreqStop;
        }
        #endregion

        #region IAutomatedObject

        /// <summary>
        /// Creates the wrapper once and returns the same instance until DetachAutomation clears it.
        /// </summary>
        public IAutomationObject AutomationObject
        {
            get
            {
                if (mAutomationDevice == null)
                {
                    mAutomationDevice = new Velteto.BodeAnalyzer.Automation.Device(this);
                }
                return mAutomationDevice;
            }
        }

        /// <summary>
        /// Detaches and drops the wrapper so the next access creates a new one; with no wrapper
        /// nothing happens.
        /// </summary>
        public void DetachAutomation()
        {
            if (mAutomationDevice != null)
            {
                mAutomationDevice.Detach();
                mAutomationDevice = null;
            }

        }



        #endregion

        #region ICustomXmlSerialiable
        /// <summary>
        /// Writes type and serial as child elements in that order, and LoadFromXML reads them back
        /// by position.
        /// </summary>
        void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
        {
            writer.WriteStartElement(Constants.xmlBodeDevice);
            //Device type
            writer.WriteStartElement(Constants.xmlType);
            writer.WriteValue(mDeviceType.ToString());
            writer.WriteEndElement();
            //Serialnumber
            writer.WriteStartElement(Constants.xmlSerialNumber);
            writer.WriteValue(mSerialNumber);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Skips forward to the device element or the end of the stream, and throws if the element
        /// is not there. Offline devices take type and serial from the file. Online devices still
        /// read both values, to advance the reader and to validate the type, which throws on an
        /// unknown name.
        /// </summary>
        void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
        {
            while (!reader.IsStartElement(Constants.xmlBodeDevice) & !reader.EOF)
                reader.Read();

            if (!reader.IsStartElement(Constants.xmlBodeDevice))
            {
                throw new XmlException(Resources.ExceptionXMLWrongStartElementDevice + Resources.ExceptionXMLAbortReading);
            }
            //Set Device type from file setup if no device is connected
            if (!IsOnline)
            {
                reader.ReadStartElement();
                mDeviceType = XmlReadDeviceTypeFromString(reader.ReadElementContentAsString());
                mSerialNumber = reader.ReadElementContentAsString();
            }
            else  // just read
            {
                reader.ReadStartElement();
                XmlReadDeviceTypeFromString(reader.ReadElementContentAsString());
                reader.ReadElementContentAsString();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Maps the exact enum names written by the serializers back to DeviceType; any other text,
        /// including other casing, throws.
        /// </summary>
        public static DeviceType XmlReadDeviceTypeFromString(string type)
        {
            switch (type)
            {
                case "Bode100":
                    return DeviceType.Bode100;
                case "Bode200":
                    return DeviceType.Bode200;
                case "FRA":
                    return DeviceType.FRA;
                case "None":
                    return DeviceType.None;
            }
            throw new XmlException(Resources.ExceptionXMLWrongDeviceType);
        }
        #endregion

        #region ICalibrationXMLSerializable
        /// <summary>
        /// Unlike WriteToXML, the type goes into an attribute on the device element and only the
        /// serial is a child element.
        /// </summary>
        void ICalibrationXMLSerializable.WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
        {
            writer.WriteStartElement(Constants.xmlBodeDevice);
            writer.WriteAttributeString(Constants.xmlDevType, mDeviceType.ToString());
            writer.WriteElementString(Constants.xmlSerialNumber, mSerialNumber);
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Takes the first attribute as the device type, matching the writer placing it first, and
        /// throws when it differs from this device's type. ReadStartElement moves the reader back
        /// from the attribute to the element, and the serial is read and discarded.
        /// </summary>
        void ICalibrationXMLSerializable.LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
        {
            while (!reader.IsStartElement(Constants.xmlBodeDevice) & !reader.EOF)
                reader.Read();

            if (!reader.IsStartElement(Constants.xmlBodeDevice))
                throw new XmlException(Resources.ExceptionXMLWrongStartElementDevice + Resources.ExceptionXMLAbortReading);

            reader.MoveToFirstAttribute();
            DeviceType type1 = XmlReadDeviceTypeFromString(reader.Value);
            if (type1 != mDeviceType)
                throw new Exception(Resources.ExceptionXMLWrongDeviceType + Resources.ExceptionXMLAbortReading);
            reader.ReadStartElement();
            reader.ReadElementContentAsString();
            reader.ReadEndElement();
        }
        #endregion
    }
}
