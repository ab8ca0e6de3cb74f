/*
 * Lists the calibration kinds, with explicit numeric values kept stable.
 */
namespace Velteto.BodeAnalyzer.Calibration
{
    public enum CalibrationType
    {
        UserCalibration = 0,
        ProbeCalibration = 1
    }
}
