/*
 * Shows the two values of the OnOff enum in the property grid with localized text, looked up under
 * the TraceOn and TraceOff keys.
 */
using System;

using Velteto.BodeAnalyzer.Measurement;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.BodeAnalyzer.UI.Converter
{
    public class OnOffEnumConverter : SpecialEnumConverter
    {
        public OnOffEnumConverter() : base(typeof(OnOff), null)
        {
            // Each name comes from the Measurement resource set of this assembly for the current
            // UI culture; a missing key yields null.
            this.NameList = new string[] { new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly).GetString("TraceOn"), new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly).GetString("TraceOff") };
        }
    }
}
