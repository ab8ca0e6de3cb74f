using System;
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Calibration interface
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("FD7D2B4B-AE8F-44ef-86BA-F58C7C249137")]
    [ComVisible(true)]
    public interface IAutoCalibration : IAutomationObject
    {
        /// <summary>
        /// Gets a value indicating whether gain/phase calibration is available for Bode 100.
        /// </summary>
        /// <value><c>true</c> yes, otherwise <c>false</c>.</value>
        [DispId(1)]
        bool GainPhaseAvailable { get; }

        // Indicates whether gain/phase calibration is active for measurements
        [DispId(2)]
        bool GainPhaseEnabled { get; set; }

        /// <summary>
        /// Performs the gain/phase calibration.
        /// </summary>
        /// <returns><c>true</c> if success, otherwise <c>false</c>.</returns>
        [DispId(3)]
        bool ExecuteGainPhase();

        /// <summary>
        /// Whether gain/phase-related impedance calibration data can be used for this measurement.
        /// </summary>
        [DispId(4)]
        bool ImpedanceAvailable { get; }

        // Indicates whether impedance calibration is active for measurements
        [DispId(5)]
        bool ImpedanceEnabled { get; set; }

        /// <summary>
        /// True when the short step of the impedance calibration can be run.
        /// </summary>
        [DispId(6)]
        bool ShortAvailable { get; }

        /// <summary>
        /// Completes the impedance calibration (short part).
        /// </summary>
        [DispId(7)]
        bool ExecuteImpShort();

        /// <summary>
        /// True when the open step of the impedance calibration can be run.
        /// </summary>
        [DispId(8)]
        bool OpenAvailable { get; }

        /// <summary>
        /// Completes the impedance calibration (open part).
        /// </summary>
        [DispId(9)]
        bool ExecuteImpOpen();

        /// <summary>
        /// True when the load step of the impedance calibration can be run. RLoad gives the load
        /// value used there.
        /// </summary>
        [DispId(10)]
        bool LoadAvailable { get; }

        /// <summary>
        /// Performs the impedance calibration (load part).
        /// </summary>
        [DispId(11)]
        bool ExecuteImpLoad();

        // Determines the R Load
        [DispId(12)]
        double RLoad { get; set; }

        // Determinate the Short Delay time between the Short calibration (probe side) and the Load calibration
        [DispId(13)]
        double ShortDelayTime { get; set; }

        // Determines wether extrapolation has been activated for this calibration data.
        [DispId(14)]
        bool ExtrapolationActive
        { get; }

        /// <summary>
        /// Determines whether this instance is equal to obj.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        /// 	<c>true</c> if [is equal to] [the specified other]; otherwise, <c>false</c>.
        /// </returns>
        [DispId(15)]
        bool Equals(Calibration other);

    }
}
