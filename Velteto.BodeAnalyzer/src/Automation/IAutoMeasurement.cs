using System;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using System.Threading;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Represents an instance of a frequency sweep measurement.
    /// </summary>
    [ComVisible(true), 
        Guid("13180F9E-19C4-4de1-8814-A39D5F68F6ED"),
        InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoMeasurement : IAutomationObject
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        [DispId(1)]
        String Name { get; }

        /// <summary>
        /// Gets the results of the measurement.
        /// </summary>
        /// <value>The results.</value>
        [DispId(2)]
        IAutoResults Results { get; }

        /// <summary>
        /// Gets the settings for a single frequency measurement of the current measurement.
        /// </summary>
        /// <value>The single frequency settings.</value>
        [DispId(3)]
        IAutoSingleFreqSetting SingleFrequencySettings { get; }
        

        /// <summary>
        /// Gets the settings for a frequency sweep measurement of the current measurement.
        /// </summary>
        /// <value>The frequency sweep settings.</value>
        [DispId(4)]
        IAutoFreqSweepSetting FrequencySweepSettings { get; }

        /// <summary>
        /// Gets the overload level for CH1, depending on measurement kind.
        /// </summary>
        /// <value>The overload level.</value>
        [DispId(5)]
        double OverloadLevelCH1 { get; }

        /// <summary>
        /// Gets the overload level for CH2, depending on measurement kind.
        /// </summary>
        [DispId(6)]
        double OverloadLevelCH2 { get; }

        /// <summary>
        /// Gets the user calibration interface.
        /// </summary>
        /// <value>The user calibration.</value>
        [DispId(7)]
        IAutoCalibration UserCalibration { get; }

        /// <summary>
        /// Gets the probe calibration interface.
        /// </summary>
        /// <value>The probe calibration.</value>
        [DispId(8)]
        IAutoCalibration ProbeCalibration { get; }
        
        /// <summary>
        /// Executes this instance. This is a blocking execution. You must use another thread on your own.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if successfully executed, otherwise <c>false</c>.
        /// </returns>
        [DispId(9)]
        bool Execute();

        /// <summary>
        /// Executes measurement. Timeout can be set in milliseconds.
        /// </summary>
        /// <param name="millisecondsTimeout"></param>
        [DispId(10)]
        bool Execute2(int millisecondsTimeout);
        
        /// <summary>
        /// Gets the Device settings.
        /// </summary>
        /// <value>Device Settings</value>
        [DispId(11)]
        IAutoDeviceSettings DeviceSettings
        { get; }

        // Performs Bode Analyzer device warm up (calibrates VCOs) depending on the used sweep settings
        [DispId(12)]
        bool WarmUpExecute();

        // Cools the Bode Analyzer device devices after performing warm up and measurements (minimize heat emission VCOs)
        [DispId(13)]
        bool CoolDownExecute();

        // Checks the status of the RF Chass-Board (1 = Executing, 0 = Measurement End)
        [DispId(14)]
        bool IsReadyExecute
        { get; }

        // Loads recent calibration files for probe and user cal
        [DispId(15)]
        bool LoadCalibration(string filename);

        // Saves the latest calibration used to files for probe and user cal
        [DispId(16)]
        bool SaveCalibration(string filename);
    }
}
