using System;
using System.Runtime.InteropServices;

using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Device;
using static Velteto.BodeAnalyzer.Measurement.BaseTest;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Measurement;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Identifies the type of device.
    /// </summary>
    [ComVisible(true), 
        Guid("7E1915CA-6CAB-4e5d-A736-FC43A2EAC4D3")]
    public enum DeviceType : int
    {
        /// <summary>
        /// The Bode 100 device.
        /// </summary>
        Bode100 = 0,
        /// <summary>
        /// The Bode 200 device.
        /// </summary>
        Bode200 = 1,
        /// <summary>
        /// The FRA device.
        /// </summary>
        FRA = 2,
        /// <summary>
        /// The device is unknown.
        /// </summary>
        None = 3
    };

    /// <summary>
    /// Represents a Bode Analyzer device.
    /// </summary>
    [ComVisible(true),
        Guid("CAECA6DD-4678-4cfb-B890-2C111F267B66"),
        InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoBodeDevice : IAutomationObject
    {
        // Get device id (index)
        [DispId(1)]
        int DeviceId
        {
            // Index of the device within the device collection.
            get;
        }

        // Get the serial number of the device
        [DispId(2)]
        String SerialNumber
        {
            // Serial number reported for this device.
            get;
        }

        // Gets the device type, e.g. Bode 100, Bode 200, FRA, unknown.
        [DispId(3)]
        DeviceType DeviceType
        {
            // None is returned when the type is not recognised.
            get;
        }
        
        // Starts initialization of the underlaying device and waits to complete
        [DispId(4)]
        void SelectAndInit();

        // Switches source output of the underlaying device
        // Note: Calling SelectAndInit() is required before using this function
        [DispId(5)]
        void SwitchSource1On(bool on);

        // Gets the internal device calibration date
        // Note: Calling SelectAndInit() is required before using this function
        [DispId(6)]
        DateTime LastInternalDeviceCalibrationDate
        {
            // Only meaningful after SelectAndInit has completed.
            get;
        }

        // Causes the internal device calibration (when available)
        // Note: Calling SelectAndInit() is required before using this function
        [DispId(7)]
        void PerformInternalDeviceCalibration();
        
        // Switches source output of the underlaying device Off
        // Note: Calling SelectAndInit() is required before using this function
        [DispId(8)]
        void SwitchSourceOff();
    }
}
