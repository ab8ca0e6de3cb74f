using System.ComponentModel;

namespace Velteto.BodeAnalyzer.UI.Converter
{
  /// <summary>
  /// The Boolean converter of the device settings' on/off properties ("True"/"False").
  /// </summary>
  public class SpecialBooleanConverter : BooleanConverter
  {
  }
}
