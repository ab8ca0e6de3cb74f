/*
 * Keeps the list of connected BodeDevice objects, which ScanForDevices rebuilds from the firmware
 * loader's enumeration, and hands out a lazily created automation wrapper for the collection.
 * Removing or clearing devices detaches each device's automation first. DetachAutomation drops the
 * wrapper and detaches every device in the list.
 */
using System.Collections;
using System.Diagnostics;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.FWLoader;

namespace Velteto.BodeAnalyzer.Device
{
    public class BodeDeviceCollection : CollectionBase, IAutomatedObject
    {
        private IAutomationObject mAutomationDevices;

        private BodeFWLoader mFirmwareLoader;
        private BodeApplication mApplication;
        public BodeDeviceCollection(BodeFWLoader firmwareLoader, BodeApplication app)
        {
            mFirmwareLoader = firmwareLoader;
            mApplication = app;
        }

        public BodeDevice this[int Index]
        {
            get
            {
                return (BodeDevice)List[Index];
            }
        }

        public void Add(BodeDevice device)
        {
            List.Add(device);
        }

        public void Remove(BodeDevice device)
        {
            // The device's automation is released while the collection still holds the device.
            device.DetachAutomation();
            List.Remove(device);
        }

        public int IndexOf(object item)
        {
            return this.List.IndexOf(item);
        }

        public bool Contains(object item)
        {
            return List.Contains(item);
        }

        /// <summary>
        /// Hides CollectionBase.Clear instead of overriding it, so a call made through a
        /// CollectionBase or IList reference skips the detach loop.
        /// </summary>
        public new void Clear()
        {
            foreach (BodeDevice dev in this)
            {
                dev.DetachAutomation();
            }
            base.Clear();
        }

        public void ScanForDevices()
        {
            // Existing devices are cleared and detached first. Each index below DeviceCount then
            // becomes a new BodeDevice, with type and serial number read from the static
            // ConnectedDevices at the same index, which must hold at least DeviceCount entries.
            Clear();
            mFirmwareLoader.EnumerateDevices();
            for (int i = 0; i < mFirmwareLoader.DeviceCount; i++)
            {
                Trace.WriteLine(string.Format("Scanning device with id = {0} and serial number = {1} ...", i, BodeFWLoader.ConnectedDevices[i].SerialNumber));
                this.Add(new BodeDevice(i, BodeFWLoader.ConnectedDevices[i].Type, BodeFWLoader.ConnectedDevices[i].SerialNumber, mApplication));
            }
        }

        public IAutomationObject AutomationObject
        {
            get
            {
                // Created on first access and reused until DetachAutomation resets it to null.
                if (mAutomationDevices == null)
                {
                    mAutomationDevices = new DeviceCollection(this);
                }
                return mAutomationDevices;
            }
        }

        public void DetachAutomation()
        {
            if (mAutomationDevices != null)
            {
                mAutomationDevices.Detach();
                mAutomationDevices = null;
            }
            foreach (BodeDevice dev in this)
            {
                dev.DetachAutomation();
            }
        }
    }
}
