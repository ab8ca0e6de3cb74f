/*
 * Gives the property grid localized display text for the two values of the TriggerSrc enum, read
 * from the resource keys Channel1 and Channel2.
 */
using System;

using Velteto.BodeAnalyzer.Measurement;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.BodeAnalyzer.UI.Converter
{
    public class TriggerSourceEnumConverter : SpecialEnumConverter
    {
        public TriggerSourceEnumConverter() : base(typeof(TriggerSrc), null)
        {
            // Both names come from the Measurement resources of this assembly, resolved for the
            // current UI culture.
            this.NameList = new string[] { new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly).GetString("Channel1"), new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly).GetString("Channel2") };
        }
    }
}
