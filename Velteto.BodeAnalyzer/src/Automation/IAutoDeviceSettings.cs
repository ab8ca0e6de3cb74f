/*
 * COM-visible dual interface for a measurement's device settings: DUT delay and bandwidth can be
 * read and written, while receivers, channels and sources are reached through get-only collection
 * properties, each with its own dispatch ID.
 */
using System;
using System.Runtime.InteropServices;

using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Device;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Being dual, this interface lets late-bound scripting clients call through the DispId values
    /// and compiled clients bind early through the vtable.
    /// </summary>
    [ComVisible(true),
        Guid("6A33B738-0F9D-4678-9B08-FF4F65D8DBBC"),
        InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoDeviceSettings : IAutomationObject
    {
        // Gets/sets the delay time between the DUT stimulation and measurement acquisition
        [DispId(1)]
        double DUTDelay
        {
            get;
            set;
        }

        // Gets/sets the Bandwidth property
        [DispId(2)]
        Bandwidth Bandwidth
        {
            get;
            set;
        }

        [DispId(3)]
        IAutoReceivers Receivers
        {
            get;
        }

        [DispId(4)]
        IAutoChannels Channels
        {
            get;
        }

        [DispId(5)]
        IAutoSources Sources
        {
            get;
        }
    }
}
