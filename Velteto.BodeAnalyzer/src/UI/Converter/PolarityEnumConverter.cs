/*
 * Gives the property grid localized display text for the two values of the Polarity enum, read
 * from the resource keys Positive and Negative.
 */
using System;

using Velteto.BodeAnalyzer.Measurement;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.BodeAnalyzer.UI.Converter
{
    public class PolarityEnumConverter : SpecialEnumConverter
    {
        public PolarityEnumConverter() : base(typeof(Polarity), null)
        {
            // Each lookup builds its own ResourceManager on the Measurement resources; the current
            // UI culture picks the text.
            this.NameList = new string[] { new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly).GetString("Positive"), new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly).GetString("Negative") };
        }
    }
}
