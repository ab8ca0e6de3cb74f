/*
 * Holds one test's gain, impedance and common device settings, and moves them through copying,
 * change notification and two XML formats. The full XML writes the common settings and then, by
 * flag, the gain and impedance sections; the calibration XML leaves the common settings out. Each
 * loader takes the flags from the element's attributes, not from this object, so the stored file
 * decides which sections are read. Each loader must consume elements in the same order that its
 * matching writer emits them.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BFC;

namespace Velteto.BodeAnalyzer
{
    /// <summary>
    /// The device settings of one test: the gain path, the impedance path and the common signal
    /// settings. All three objects always exist (the hardware configuration panels read both
    /// paths); hasGainSettings / hasImpedanceSettings tell which path the test uses.
    /// PropertyChanged forwards the changes of the three children.
    /// </summary>
    public class MeasurementDeviceSettings : ICustomXMLSerializable, ICalibrationXMLSerializable, INotifyPropertyChanged
    {
        private readonly BodeDeviceSettingsGain mGainSettings;
        private readonly BodeDeviceSettingsImpedance mImpedanceSettings;
        private readonly BodeDeviceSettingsCommon mCommonSettings;
        /// <summary>
        /// These flags are set only in the constructor, and loading XML does not change them, even
        /// when the stored attributes differ.
        /// </summary>
        private bool mHasGainSettings;
        private bool mHasImpedanceSettings;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every child is subscribed here, so a change in any of them raises this object's
        /// PropertyChanged, even on a path the flags mark unused.
        /// </summary>
        public MeasurementDeviceSettings(bool gain, bool impedance, ITest test)
        {
            mHasGainSettings = gain;
            mHasImpedanceSettings = impedance;
            mGainSettings = new BodeDeviceSettingsGain(test);
            mImpedanceSettings = new BodeDeviceSettingsImpedance(test);
            mCommonSettings = new BodeDeviceSettingsCommon(test);

            mGainSettings.PropertyChanged += OnChildPropertyChanged;
            mImpedanceSettings.PropertyChanged += OnChildPropertyChanged;
            mCommonSettings.PropertyChanged += OnChildPropertyChanged;
        }

        public BodeDeviceSettingsGain GainSettings
        {
            get { return mGainSettings; }
        }

        public BodeDeviceSettingsImpedance ImpedanceSettings
        {
            get { return mImpedanceSettings; }
        }

        public BodeDeviceSettingsCommon CommonSettings
        {
            get { return mCommonSettings; }
        }

        public bool hasGainSettings
        {
            get { return mHasGainSettings; }
        }

        public bool hasImpedanceSettings
        {
            get { return mHasImpedanceSettings; }
        }

        /// <summary>
        /// Copies the values of the three children without notification.
        /// </summary>
        public void CopyValues(MeasurementDeviceSettings copyFrom)
        {
            // A null source is rejected before any child is touched, so nothing is partly copied.
            if (copyFrom == null)
                throw new NullReferenceException("Cannot handle null values as parameter in the CopyValues method");

            // All three children are copied whatever the has-flags say, and the flags themselves
            // are not copied.
            mGainSettings.CopyValues(copyFrom.GainSettings);
            mImpedanceSettings.CopyValues(copyFrom.ImpedanceSettings);
            mCommonSettings.CopyValues(copyFrom.CommonSettings);
        }

        private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copying the delegate to a local keeps the null check and the call on the same list
            // if a handler unsubscribes in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // The child is passed on as sender, so listeners can tell which path changed.
                handler(sender, e);
            }
        }

        #region XML

        public void WriteToXML(XmlWriter writer)
        {
            writer.WriteStartElement(Constants.xmlTestDeviceSetup);
            // The flags are written as attributes so that the loader knows which sections follow
            // before it reads any child.
            writer.WriteAttributeString(Constants.xmlHasGainSettings, XmlConvert.ToString(mHasGainSettings));
            writer.WriteAttributeString(Constants.xmlHasImpSettings, XmlConvert.ToString(mHasImpedanceSettings));

            writer.WriteStartElement(Constants.xmlCommonSettings);
            mCommonSettings.WriteToXML(writer);
            writer.WriteEndElement();

            if (mHasGainSettings)
            {
                writer.WriteStartElement(Constants.xmlGainSettings);
                mGainSettings.WriteToXML(writer);
                writer.WriteEndElement();
            }
            if (mHasImpedanceSettings)
            {
                writer.WriteStartElement(Constants.xmlImpSettings);
                mImpedanceSettings.WriteToXML(writer);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            // Flush pushes buffered output, so the element is complete in the underlying stream
            // when this returns.
            writer.Flush();
        }

        /// <summary>
        /// The reader must be positioned on the TestDeviceSetup element; it is left after its end.
        /// The gain and impedance children read their own end element.
        /// </summary>
        public void LoadFromXML(XmlReader reader)
        {
            reader.MoveToContent();
            // A missing attribute counts as false. For example, hasGain="true" with no hasImp
            // attribute reads the common settings and the gain section only.
            bool hasGain = XmlConvert.ToBoolean(reader.GetAttribute(Constants.xmlHasGainSettings) ?? "false");
            bool hasImp = XmlConvert.ToBoolean(reader.GetAttribute(Constants.xmlHasImpSettings) ?? "false");
            reader.ReadStartElement(Constants.xmlTestDeviceSetup);

            // The reader is now at the CommonSettings element written by WriteToXML; unlike the
            // sections below, its start tag is not read before the child loader runs.
            mCommonSettings.LoadFromXML(reader);
            if (hasGain)
            {
                reader.ReadStartElement(Constants.xmlGainSettings);
                mGainSettings.LoadFromXML(reader);
            }
            if (hasImp)
            {
                reader.ReadStartElement(Constants.xmlImpSettings);
                mImpedanceSettings.LoadFromXML(reader);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Unlike WriteToXML, no common settings are written, so an element with both flags false
        /// has no children.
        /// </summary>
        public void WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
        {
            writer.WriteStartElement(Constants.xmlTestDeviceSetup);
            writer.WriteAttributeString(Constants.xmlHasGainSettings, XmlConvert.ToString(mHasGainSettings));
            writer.WriteAttributeString(Constants.xmlHasImpSettings, XmlConvert.ToString(mHasImpedanceSettings));
            if (mHasGainSettings)
            {
                writer.WriteStartElement(Constants.xmlGainSettings);
                mGainSettings.WriteCalibrationToXML(writer, type);
                writer.WriteEndElement();
            }
            if (mHasImpedanceSettings)
            {
                writer.WriteStartElement(Constants.xmlImpSettings);
                mImpedanceSettings.WriteCalibrationToXML(writer, type);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Flush();
        }

        public void LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
        {
            reader.MoveToContent();
            bool hasGain = XmlConvert.ToBoolean(reader.GetAttribute(Constants.xmlHasGainSettings) ?? "false");
            bool hasImp = XmlConvert.ToBoolean(reader.GetAttribute(Constants.xmlHasImpSettings) ?? "false");
            // This is checked before ReadStartElement because an empty element has no end tag, and
            // the ReadEndElement at the bottom would otherwise run on the wrong node.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement(Constants.xmlTestDeviceSetup);
            if (isEmpty)
                return;
            if (hasGain)
            {
                reader.ReadStartElement(Constants.xmlGainSettings);
                mGainSettings.LoadCalibrationFromXML(reader, type);
            }
            if (hasImp)
            {
                reader.ReadStartElement(Constants.xmlImpSettings);
                mImpedanceSettings.LoadCalibrationFromXML(reader, type);
            }
            reader.ReadEndElement();
        }

        #endregion
    }
}
