using System;
using System.Runtime.InteropServices;

using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using static Velteto.BodeAnalyzer.Measurement.BaseTest;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Frequency sweep settings interface
    /// </summary>
    [ComVisible(true), 
        Guid("E96B078D-5F87-416d-AED7-B8FBA68E3A65"),
        InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoFreqSweepSetting : IAutomationObject
    {
        /// <summary>
        /// Gets a value indicating whether the measurement type is:
        /// Gain, Impedance or Reflection.
        /// </summary>
        /// <value>
        /// Measurement Type
        /// </value>
        [DispId(1)]
        MeasurementMode MeasurementType
        {
            // The SetMeasurementType methods offer a shortcut for setting this.
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating the start frequency.
        /// </summary>
        /// <value>
        /// Start frequency
        /// </value>
        [DispId(2)]
        double StartFrequency
        {
            // Must lie within MinFrequency and MaxFrequency.
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating the stop frequency.
        /// </summary>
        /// <value>Stop frequency</value>
        [DispId(3)]
        double StopFrequency
        {
            // Must lie within MinFrequency and MaxFrequency.
            get;
            set;
        }

        /// <summary>
        /// Gets the sweep mode (logarithmic, linear , manual or auto).
        /// </summary>
        /// <value>
        /// Sweep mode
        /// </value>
        [DispId(4)]
        SweepMode SweepMode
        {
            // In manual mode the frequencies come from the frequency range values below.
            get;
            set;
        }

        /// <summary>
        /// Gets the number of points.
        /// </summary>
        /// <value>
        /// Numer of points
        /// </value>
        [DispId(5)]
        int NumberOfPoints
        {
            // Number of frequency points in the sweep.
            get;
            set;
        }

        /// <summary>
        /// Gets the value for the reference resistance.
        /// </summary>
        /// <value>
        /// Resistance value
        /// </value>
        [DispId(6)]
        double ReferenceResistance
        {
            // Reference resistance used when computing the results.
            get;
            set;
        }

        /// <summary>
        /// Get the full range of manual frequency values for the settings sweep.
        /// </summary>
        [DispId(7)]
        double[] GetFrequencyRangeValues();

        /// <summary>
        /// Get a specific (manual) frequency range value from the manual frequency value collection
        /// </summary>
        /// <param name="index">The index.</param>
        [DispId(8)]
        double GetFrequencyRangeValue(int index);

        /// <summary>
        /// Sets the manual frequency range value.
        /// </summary>
        /// <param name="index">The manual frequency value collection index.</param>
        /// <param name="value">The frequency value to set.</param>
        [DispId(9)]
        double SetFrequencyRangeValue(int index, double value);

        /// <summary>
        /// Removes a range of manual frequency values.
        /// </summary>
        /// <param name="fromIndex">The index to start removal at.</param>
        /// <param name="count">The number of consecutive items you wish to remove, starting at fromIndex.</param>
        /// <returns>True if setting was successful, otherwise false</returns>
        [DispId(10)]
        bool RemoveFrequencyRangeValues(int fromIndex, int count);

        /// <summary>
        /// Sets the measurement type to Impedance (Zabs)
        /// </summary>
        [DispId(11)]
        void SetMeasurementTypeImpedance();

        /// <summary>
        /// Sets the measurement type to Admittance (Yabs)
        /// </summary>
        [DispId(12)]
        void SetMeasurementTypeAdmittance();

        /// <summary>
        /// Sets the measurement type to Reflection (S11)
        /// </summary>
        [DispId(13)]
        void SetMeasurementTypeReflection();

        /// <summary>
        /// Sets the measurement type to Gain (S21)
        /// </summary>
        [DispId(14)]
        void SetMeasurementTypeGain();

        // Gets/sets the use of shaped level
        [DispId(15)]
        bool UseShapedLevel
        {
            // Must be enabled before AddShapedLevel is called.
            get;
            set;
        }

        // Sets the shaped level setting at frequency. 
        // Note: Make sure the use of shaped level is set before adding shaped levels
        [DispId(16)]
        bool AddShapedLevel(double freq, double outputLeveldBm);

        /// <summary>
        /// Frequencies of the added shaped levels, index-aligned with GetShapedLevelValues.
        /// </summary>
        [DispId(17)]
        double[] GetShapedFrequencyValues();

        /// <summary>
        /// Levels in dBm, index-aligned with GetShapedFrequencyValues.
        /// </summary>
        [DispId(18)]
        double[] GetShapedLevelValues();

        /// <summary>
        /// Number of shaped level pairs currently stored.
        /// </summary>
        [DispId(19)]
        int GetShapedLevelSize();

        /// <summary>
        /// Gets the minimum frequency.
        /// </summary>
        /// <value>The minimum frequency.</value>
        [DispId(20)]
        double MinFrequency
        { get; }

        /// <summary>
        /// Gets the maximum frequency.
        /// </summary>
        /// <value>The maximum frequency.</value>
        [DispId(21)]
        double MaxFrequency
        { get; }

        // Determines the shaped level at the indicated frequency
        [DispId(22)]
        double CalcShapedLevel(double checkLevel);

        /// <summary>
        /// Removes all frequency/level pairs added by AddShapedLevel.
        /// </summary>
        [DispId(23)]
        void ClearShapedLevels();

        // Gets/sets the constant power level setting (used also for single frequency measurement)
        [DispId(24)]
        double Level
        {
            // Output level used when shaped level is off.
            get;
            set;
        }

        #region Bode vector mode unwrapped phases properties
        // These properties are related to the Unwrapped Phase mode for measurement mode Gain, Impedance and Admittance
        // Gets/sets the Unwrapped Phase start frequency
        [DispId(25)]
        double UnwrappedPhaseStartFrequency
        { get; set; }

        // Gets/sets the Unwrapped Phase stop frequency
        [DispId(26)]
        double UnwrappedPhaseStopFrequency
        { get; set; }

        // Gets/sets the use of Unwrapped Phase start frequency
        [DispId(27)]
        bool UseUnwrappedPhaseStartFrequency
        { get; set; }

        // Gets/sets the use of Unwrapped Phase stop frequency
        [DispId(28)]
        bool UseUnwrappedPhaseStopFrequency
        { get; set; }
        #endregion
    }
}
