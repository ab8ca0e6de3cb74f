using System;
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Represents an instance of the Bode application that is used for accessing the measurements.
    /// </summary>
    [ComVisible(true), 
        Guid("395F57A0-E04B-4a95-B34D-5394522E3183"),
        InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoDocument : IAutomationObject
    {
        /// <summary>
        /// Reference to the selected Bode Device.
        /// </summary>
        [DispId(1)]
        IAutoBodeDevice SelectedDevice
        {
            // Device chosen for measurements. Its members that need initialisation require
            // SelectAndInit first.
            get;
        }

        /// <summary>
        /// Reference to all available Bode Devices.
        /// </summary>
        [DispId(2)]
        IAutoBodeDevices Devices
        {
            // Populated by ScanForDevices.
            get;
        }

        // Gets the measurements
        [DispId(3)]
        IAutoMeasurements Measurements
        {
            // Bounded by MaxMeasurements.
            get;
        }

        // Gets/sets the measuring speed mode
        [DispId(4)]
        BodeDocument.SpeedMode MeasuringSpeed
        {
            // Trades measurement speed against accuracy for all measurements.
            get;
            set;
        }
    }
}
