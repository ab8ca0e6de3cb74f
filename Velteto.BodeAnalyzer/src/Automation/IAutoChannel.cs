using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Device;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Channel interface
    /// </summary>
    [ComVisible(true), 
        Guid("31FDF603-F736-4f35-A7B1-4EB78D4CBAC2"),
        InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoChannel
    {   
        // Determines the AC DC Coupling (Bode 100 / FRA 5090 only)
        [DispId(1)]
        CouplingSwitch ACDCCoupling
        {
            // Coupling applies only on devices that support it.
            get;
            set;
        }
        
        // Determines the used external probe (Bode 100 only)
        [DispId(2)]
        ExternalProbe Probe
        {
            // Probe selection applies only to Bode 100.
            get;
            set;
        }

        // Determines whether termination is 50 ohms
        [DispId(3)]
        bool Termination50Ohm
        {
            // False means the channel is not terminated with 50 ohms.
            get;
            set;
        }
    }

    /// <summary>
    /// Collection of the device's input channels, indexed from zero.
    /// </summary>
    [ComVisible(true),
        Guid("77B17D0D-19DD-4068-941C-D6FB64F20C27"),
        InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoChannels
    {
        /// <summary>
        /// DispId 0 makes this the default member for COM callers.
        /// </summary>
        [DispId(0)]
        IAutoChannel this[int Index]
        {
            get;
        }

        /// <summary>
        /// Returns the position of the channel, or a negative value when absent.
        /// </summary>
        [DispId(1)]
        int IndexOf(object item);

        /// <summary>
        /// True when the given channel object is in the collection.
        /// </summary>
        [DispId(2)]
        bool Contains(object item);

        /// <summary>
        /// Gets the number of items in the list.
        /// </summary>
        [DispId(3)]
        int Count
        {
            // Number of channels the device provides.
            get;
        }

        /// <summary>
        /// Returns an enumerator that can iterate through a collection.
        /// </summary>
        /// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
        [DispId(-4)]
        System.Collections.IEnumerator GetEnumerator();
    }
}
