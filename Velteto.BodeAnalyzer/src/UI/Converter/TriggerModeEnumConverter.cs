/*
 * Gives the property grid localized display text for the three values of the TriggerMode enum,
 * read in the order Normal, Auto, Single.
 */
using System;

using Velteto.BodeAnalyzer.Measurement;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.BodeAnalyzer.UI.Converter
{
    public class TriggerModeEnumConverter : SpecialEnumConverter
    {
        public TriggerModeEnumConverter() : base(typeof(TriggerMode), null)
        {
            // All three names come from the Measurement resource set of this assembly, resolved
            // for the current UI culture; a missing key yields null.
            this.NameList = new string[] { new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly).GetString("TriggerNormal"), new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly).GetString("TriggerAuto"), new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly).GetString("TriggerSingle") };
        }
    }
}
