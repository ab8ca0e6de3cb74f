/*
 * Exposes the shared device settings to automation clients. DUTDelay and Bandwidth read and write
 * the common settings of the wrapped settings manager. Receivers, channels and sources are served
 * as collections that the constructor builds once around the same manager. Every accessor first
 * passes the manager to CheckExistance, and for the two values also its DeviceSettings and
 * CommonSettings, going outer to inner so that each object is checked before its member is read.
 * DUTDelay is reached through a property descriptor found by name at construction, so its writes
 * go through that property's type converter.
 */
using System;
using Velteto.BodeAnalyzer.Device.Setup;

using Velteto.BodeAnalyzer.Helper;
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Automation
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("FD4E3E5B-BA4E-4480-90A3-2CD5F918CA82")]
    public class DeviceSettings : AutoBase, IAutoDeviceSettings, IAutomationObject
    {
        #region Members
        private BodeDeviceSettingsManager mDeviceSettingsManager = null;
        private ReceiverCollection mReceivers = null;
        private ChannelCollection mChannels = null;
        private SourceCollection mSources = null;
        /// <summary>
        /// Stays null when the manager or its DeviceSettings is null at construction, or when
        /// CommonSettings has no property named DUTDelay, and in that case DUTDelay has no
        /// descriptor to work with.
        /// </summary>
        private System.ComponentModel.PropertyDescriptor mDutDelayPropDescriptor = null;
        #endregion


        #region Constructor
        public DeviceSettings(BodeDeviceSettingsManager deviceSettingsManager)
        {
            mDeviceSettingsManager = deviceSettingsManager;
            // The collections are built even for a null manager. Their getters check the manager
            // before handing them out, and each call returns the same instances.
            mReceivers = new ReceiverCollection(mDeviceSettingsManager);
            mChannels = new ChannelCollection(mDeviceSettingsManager);
            mSources = new SourceCollection(mDeviceSettingsManager);

            if ((mDeviceSettingsManager != null) && (mDeviceSettingsManager.DeviceSettings != null))
            {

                System.ComponentModel.PropertyDescriptorCollection properties = mDeviceSettingsManager.DeviceSettings.CommonSettings.GetProperties();

                foreach (System.ComponentModel.PropertyDescriptor prop in properties)
                {
                    if (prop.Name == "DUTDelay")
                    {
                        mDutDelayPropDescriptor = prop;
                        break;
                    }
                }
            }

        }
        #endregion

        #region IAutoDeviceSettings Members

        public double DUTDelay
        {
            get
            {
                CheckExistance(mDeviceSettingsManager);
                CheckExistance(mDeviceSettingsManager.DeviceSettings);
                CheckExistance(mDeviceSettingsManager.DeviceSettings.CommonSettings);
                return (double)mDutDelayPropDescriptor.GetValue(mDeviceSettingsManager.DeviceSettings.CommonSettings);
            }
            set
            {
                CheckExistance(mDeviceSettingsManager);
                CheckExistance(mDeviceSettingsManager.DeviceSettings);
                CheckExistance(mDeviceSettingsManager.DeviceSettings.CommonSettings);
                // The value is turned into text and parsed back by the descriptor's converter, so
                // the write follows the same conversion as any other text entry for this property.
                // A FormatException from the converter reaches the caller unchanged.
                TypeDescriptorContext context = new TypeDescriptorContext(mDutDelayPropDescriptor);
                try
                {
                    object retval = mDutDelayPropDescriptor.Converter.ConvertFromString(context, value.ToString());
                    mDutDelayPropDescriptor.SetValue(mDeviceSettingsManager.DeviceSettings.CommonSettings, retval);
                }
                catch (FormatException)
                {
                    throw;
                }
            }
        }

        public Bandwidth Bandwidth
        {
            get
            {
                CheckExistance(mDeviceSettingsManager);
                CheckExistance(mDeviceSettingsManager.DeviceSettings);
                CheckExistance(mDeviceSettingsManager.DeviceSettings.CommonSettings);
                return mDeviceSettingsManager.DeviceSettings.CommonSettings.Bandwidth;
            }
            set
            {
                CheckExistance(mDeviceSettingsManager);
                CheckExistance(mDeviceSettingsManager.DeviceSettings);
                CheckExistance(mDeviceSettingsManager.DeviceSettings.CommonSettings);
                mDeviceSettingsManager.DeviceSettings.CommonSettings.Bandwidth = value;
            }
        }

        public IAutoReceivers Receivers
        {
            get 
            {
                CheckExistance(mDeviceSettingsManager);
                return mReceivers;
            }
        }

        public IAutoChannels Channels
        {
            get 
            {
                CheckExistance(mDeviceSettingsManager);
                return mChannels;
            }
        }

        public IAutoSources Sources
        {
            get 
            {
                CheckExistance(mDeviceSettingsManager);
                return mSources;
            }
        }  

        #endregion

        #region IAutomationObject Members

        public IAutomatedObject AutomatedObject
        {
            // No automated object stands behind these settings, and Detach leaves the manager and
            // the collections in place.
            get { return null; }
        }

        public void Detach()
        {
        }

        #endregion
    }
}
