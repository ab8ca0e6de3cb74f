/*
 * Wraps a single BodeDevice for COM clients, forwarding identity queries, selection and
 * initialization, internal calibration and turning the sources off. Every member except the
 * obsolete source switch first checks that the device has not been detached. A negative DeviceID
 * is treated as no device being connected. The calibration date is reported only for the device
 * that is currently selected in its own document.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeCommon.Attributes;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Measurement.Sweep;

namespace Velteto.BodeAnalyzer.Automation
{
    [ComVisible(true)]
    [Guid("45631872-8091-4caa-9839-0832669A9C10")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Device : AutoBase, IAutoBodeDevice, IAutomationObject
    {

        #region private fields
        /// <summary>
        /// Null after Detach, which makes the guarded members throw.
        /// </summary>
        BodeDevice mDev = null;

        public Device(BodeDevice dev)
        {
            mDev = dev;
        }

        public IAutomatedObject AutomatedObject
        {
            get { return mDev; }
        }

        public void Detach()
        {
            mDev = null;
        }

        /// <summary>
        /// Explicit interface implementation, so DeviceId, SerialNumber, DeviceType and
        /// SelectAndInit can only be reached through IAutoBodeDevice.
        /// </summary>
        int IAutoBodeDevice.DeviceId
        {
            get
            {
                CheckExistance(mDev);
                return mDev.DeviceID;
            }
        }

        string IAutoBodeDevice.SerialNumber
        {
            get
            {
                CheckExistance(mDev);
                return mDev.SerialNumber;
            }
        }

        DeviceType IAutoBodeDevice.DeviceType
        {
            get
            {
                CheckExistance(mDev);
                return (DeviceType)mDev.DeviceType;
            }
        }

        void IAutoBodeDevice.SelectAndInit()
        {
            CheckExistance(mDev);
            // Passes false. PerformInternalDeviceCalibration makes the same call with true.
            mDev.SelectAndInit(false);
        }

        public void SwitchSourceOff()
        {
            CheckExistance(mDev);
            // A non-negative ID counts as a connected device; a negative one leads to the
            // exception below.
            if (mDev.DeviceID >= 0)
            {
                // Both sources have their state and their on flag cleared before anything is sent.
                mDev.DeviceSetup.Source1State = SourceState.Off;
                mDev.DeviceSetup.Source1On = false;
                mDev.DeviceSetup.Source2State = SourceState.Off;
                mDev.DeviceSetup.Source2On = false;

                // Applies the changed source settings in one step after all four fields are set.
                mDev.DeviceSetup.UpdateSourcesState();
            }
            else
            {
                throw new Exception("Cannot switch Source on because there is no Bode Device connected!");
            }
        }

        /// <summary>
        /// Kept for existing callers, but every call throws. Switching on is handled by starting a
        /// measurement, and switching off by SwitchSourceOff.
        /// </summary>
        [Obsolete]
        public void SwitchSource1On(bool on)
        {
            if (on)
            {
                throw new Exception("This method is obsolete! The source will be switched on automatically when a measurement starts.");
            }
            else
            {
                throw new Exception("This method is obsolete! Use 'SwitchSourceOff' instead.");
            }
        }

        public DateTime LastInternalDeviceCalibrationDate
        {
            get
            {
                CheckExistance(mDev);
                // The date comes from the document-wide calibration data, so it is only given when
                // this device's ID equals the selected device's ID and is not negative. For
                // example, ID -1 throws even if the selected ID is also -1.
                if (mDev.DeviceID == mDev.DeviceSetup.Document.SelectedDevice.DeviceID && mDev.DeviceID >= 0)
                {
                    return mDev.DeviceSetup.Document.CalibrationData.InternalCalibrationData.LastUpdateTime;
                }
                else
                {
                    throw new Exception("The Calibration Date is only available for the selected device");
                }
            }
        }

        public void PerformInternalDeviceCalibration()
        {
            CheckExistance(mDev);
            // Selects this device and initializes it with true, which is the only difference from
            // SelectAndInit.
            mDev.SelectAndInit(true);
        }


        #endregion

    }
}
