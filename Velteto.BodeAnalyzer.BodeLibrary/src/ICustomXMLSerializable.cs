using System.Xml;

namespace Velteto.BodeAnalyzer
{
  /// <summary>
  /// This interface allows to write and load settings to/from a xml file.
  /// </summary>
  public interface ICustomXMLSerializable
  {
    /// <summary>
    /// Write settings to a xml file as a new node.
    /// </summary>
    void WriteToXML(XmlWriter writer);

    /// <summary>
    /// Load settings from a xml file/node.
    /// </summary>
    void LoadFromXML(XmlReader reader);
  }
}
