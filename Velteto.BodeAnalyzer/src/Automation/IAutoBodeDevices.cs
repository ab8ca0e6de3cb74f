using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Provides a collection of IAutoBodeDevice objects.
    /// </summary>
    [ComVisible(true), 
        Guid("38893590-97EE-4408-9854-5AE50E8F6285"),
        InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoBodeDevices : IAutomationObject
    {
        /// <summary>
        /// Gets a IBodeDevice from the collection.
        /// </summary>
        [DispId(0)]
        IAutoBodeDevice this [int Index]
        {
            get;
        }

        /// <summary>
        /// Gets the index of a specified device within the collection
        /// </summary>
        [DispId(6)]
        int IndexOf(object item);
        
        /// <summary>
        /// Determines whether the specified device is found within the collection.
        /// </summary>
        /// <param name="item">item of type IBodeDevice</param>
        /// <returns>e.g. true or false</returns>
        [DispId(7)]
        bool Contains(object item);

        /// <summary>
        /// Removes all devices from the collection.
        /// </summary>
        [DispId(8)]
        void Clear();

        /// <summary>
        /// Scans for devices and determines the number of devices.
        /// </summary>
        [DispId(9)]
        void ScanForDevices();
        
        /// <summary>
        /// Gets the number of items in the list.
        /// </summary>
        [DispId(10)]
        int Count
        {
            // Reflects the last scan. ScanForDevices must run before the count includes newly
            // attached devices.
            get;
        }

        /// <summary>
        /// Returns an enumerator that can iterate through a collection.
        /// </summary>
        /// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
        [DispId(-4)]
        IEnumerator GetEnumerator();
    }
}
