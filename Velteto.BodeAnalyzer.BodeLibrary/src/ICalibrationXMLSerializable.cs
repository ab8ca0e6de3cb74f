using System.Xml;

namespace Velteto.BodeAnalyzer
{
  /// <summary>
  /// This interface allows to write and load the calibration data to/from a xml file.
  /// </summary>
  public interface ICalibrationXMLSerializable
  {
    /// <summary>
    /// Writes class attributes to a xml file as a new xml node.
    /// </summary>
    void WriteCalibrationToXML(XmlWriter writer, Velteto.BodeAnalyzer.BodeLibrary.Enumerations.CalibrationType type);

    /// <summary>
    /// Loads class attributes from a xml file.
    /// </summary>
    void LoadCalibrationFromXML(XmlReader reader, Velteto.BodeAnalyzer.BodeLibrary.Enumerations.CalibrationType type);
  }
}
