namespace Velteto.BodeAnalyzer.BodeLibrary.Enumerations
{
    /// <summary>
    /// Selects which parameter sets a calibration run covers; GAIN_AND_IMPEDANCE covers both.
    /// </summary>
    public enum CalibrationMode
    {
        /// <summary>
        /// Calibrate the gain parameters
        /// </summary>
        GAIN,

        /// <summary>
        /// Calibrate the impedance parameters
        /// </summary>
        IMPEDANCE,

        /// <summary>
        /// Calibrate the gain and the impedance parameters
        /// </summary>
        GAIN_AND_IMPEDANCE
    }
}
