namespace Velteto.BodeAnalyzer.BodeLibrary.Enumerations
{
    /// <summary>
    /// Defines calibration type (user vs. probe calibration)
    /// </summary>
    public enum CalibrationType
    {
        /// <summary>
        /// Define the calibration process as user calibration
        /// </summary>
        UserCalibration,

        /// <summary>
        /// Define the calibration process as probe calibration
        /// </summary>
        ProbeCalibration
    }
}
