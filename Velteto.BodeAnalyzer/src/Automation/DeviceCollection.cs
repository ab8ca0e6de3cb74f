/*
 * Presents a BodeDeviceCollection to COM clients as a 1-based collection of device wrappers. Items
 * are handed out as each device's AutomationObject. Arguments to IndexOf and Contains are
 * unwrapped back to the model objects before the inner collection is searched. Every member except
 * AutomatedObject and Detach first checks that the collection has not been detached.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using Velteto.BodeAnalyzer.BodeCommon.Attributes;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer;

namespace Velteto.BodeAnalyzer.Automation
{
    [ComVisible(true)]
    [Guid("FC1209CD-D83D-4370-B37C-FA5E9CE5A189")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DeviceCollection : AutoBase, IAutoBodeDevices, IAutomationObject
    {
        /// <summary>
        /// Null after Detach, which makes the guarded members throw.
        /// </summary>
        BodeDeviceCollection mDevices = null;
		public DeviceCollection(BodeDeviceCollection devColl)
		{
            mDevices = devColl;
		}

        public void Detach()
        {
            mDevices = null;
        }

        public IAutomatedObject AutomatedObject
        {
            get { return mDevices; }
        }

        public IAutoBodeDevice this[int Index]
        {
            get
            {
                CheckExistance(mDevices);
                // Index 1 reads inner element 0, so clients count from 1. A null device at that
                // position gives null rather than a wrapper.
                BodeDevice tBodeDevice = mDevices[Index - 1];
                if (tBodeDevice == null)
                {
                    return null;
                }
                else
                {
                    return (IAutoBodeDevice)tBodeDevice.AutomationObject;
                }
            }
        }

        public int IndexOf(object item)
        {
            CheckExistance(mDevices);
            // The item must be an IAutomationObject wrapper, or the cast throws. Its underlying
            // model object is what the inner collection stores.
            IAutomatedObject ow = ((IAutomationObject)item).AutomatedObject;
            // Adds one to match the 1-based indexer. If the inner collection reports -1 for an
            // absent item, the result is 0.
            return mDevices.IndexOf(ow) + 1;
        }

        public bool Contains(object item)
        {
            CheckExistance(mDevices);
            IAutomatedObject ow = ((IAutomationObject)item).AutomatedObject;
            // Compares against the unwrapped model object, so passing a wrapper of a device in the
            // collection gives true.
            return mDevices.Contains(ow);
        }

        public void Clear()
        {
            CheckExistance(mDevices);
            mDevices.Clear();
        }

        public int Count
        {
            get
            {
                CheckExistance(mDevices);
                return mDevices.Count;
            }
        }

        void IAutoBodeDevices.ScanForDevices()
        {
            CheckExistance(mDevices);
            mDevices.ScanForDevices();
        }

        public IEnumerator GetEnumerator()
        {
            CheckExistance(mDevices);
            // The inner enumerator is wrapped in an AutomationEnumerator, so enumeration goes
            // through that wrapper rather than the inner enumerator directly.
            return new AutomationEnumerator(mDevices.GetEnumerator());
        }

    }
}
