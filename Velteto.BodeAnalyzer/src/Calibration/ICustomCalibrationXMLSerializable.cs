using System.Xml;

namespace Velteto.BodeAnalyzer.Calibration
{
    /// <summary>
    /// Provides generic methods for XmlReader and XmlWriter
    /// </summary>
    public interface ICustomCalibrationXMLSerializable
    {
        /// <summary>
        /// onlyData true writes the measured values without the configuration around them; it must
        /// match what LoadFromXML expects.
        /// </summary>
        void WriteToXML(XmlWriter writer, bool onlyData);

        /// <summary>
        /// Must read in the same order and with the same onlyData value that WriteToXML used.
        /// </summary>
        void LoadFromXML(XmlReader reader, bool onlyData);
    }
}
