namespace Velteto.BodeAnalyzer.Measurement
{
    /// <summary>
    /// The MeasurementType enum is used by the TestManager and the TestForm to handle the different measurements like 
    /// Gain or Impedance measurements and so on.
    /// </summary>
    public enum MeasurementType
    {
        /// <summary>
        /// Measurement type for the single frequency measurement.
        /// </summary>
        SingleFrequency,

        /// <summary>
        /// Measurement type for the impedance measurement.
        /// </summary>
        Impedance,

        /// <summary>
        /// Measurement type for the sweep measurement.
        /// </summary>
        Sweep,

		/// <summary>
		/// Measurement type for the sweep with external coupler measurement.
		/// </summary>
		SweepExternalCoupler,

        /// <summary>
        /// Measurement type for the sweep with impedance addapters measurement.
        /// </summary>
        SweepImpAdapters,

        /// <summary>
        /// Measurement type for the LF spectrum measurement.
        /// </summary>
        LFSpectrum,
        
        /// <summary>
        /// Measurement type for the intermodulation measurement.
        /// </summary>
        Intermodulation,

        /// <summary>
        /// Measurement type for the harmonics measurement.
        /// </summary>
        Harmonics,

        /// <summary>
        /// Measurement type for the LF voltmeter measurement.
        /// </summary>
        LFVoltmeter,

        /// <summary>
        /// Measurement type for the transient measurement.
        /// </summary>
        Transient,

        /// <summary>
        /// Measurement type for the time sweep.
        /// </summary>
        TimeSweep,

        /// <summary>
        /// Measurement type for the power sweep.
        /// </summary>
        PowerSweep,

        /// <summary>
        /// Like every member, its value depends on position; Undefined must stay last.
        /// </summary>
        LFCorrelator,

        /// <summary>
        /// Measurement type for the RF spectrum measurement.
		/// </summary>
		RFSpectrum,

        /// <summary>
        /// Measurement type for the LF Oscilloscope measurement.
        /// </summary>
        LFOscilloscope,

        /// <summary>
        /// A sentinel for tests that have no type yet.
        /// </summary>
        Undefined
    }
}
