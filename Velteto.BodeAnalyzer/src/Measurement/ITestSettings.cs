using Velteto.BodeAnalyzer.Calibration;

namespace Velteto.BodeAnalyzer.Measurement
{
    /// <summary>
    /// Interface to a TestSettings object to provide parameters for the configuration.
    /// </summary>
    public interface ITestSettings : ICustomXMLSerializable, ICalibrationXMLSerializable
    {
        /// <summary>
        /// Update the UI changable properties
        /// </summary>
		void UpdatePropertiesMinMax(CalibrationData calData);
    }
}
