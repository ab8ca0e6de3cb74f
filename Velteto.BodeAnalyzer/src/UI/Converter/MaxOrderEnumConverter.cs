/*
 * Offers the harmonic order choices as the labels 2 to 10 for the MaxOrder property.
 */
#region

using Velteto.BodeAnalyzer.Measurement.Harmonics;

#endregion

namespace Velteto.BodeAnalyzer.UI.Converter
{
  public class MaxOrderEnumConverter : SpecialEnumConverter
  {
    public MaxOrderEnumConverter() : base(typeof(HarmonicOrder),null)
    {
      NameList = new[] { "2", "3", "4", "5", "6", "7", "8", "9", "10"};
    }
  }
}
