/*
 * Supplies display values for two sweep settings: localized names for the SweepMode enum, read
 * from the measurement resource file, and a fixed list of point counts offered as standard values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;                     // Criterion: UI
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement.Sweep;

namespace Velteto.BodeAnalyzer.UI.Converter
{
    /// <summary>
    /// Converter for SweepModeEnum
    /// </summary>
    public class SweepModeEnumConverter : SpecialEnumConverter
    {
        public SweepModeEnumConverter()
            : base(typeof(SweepMode))
        {
            // Index 0 holds the linear name and index 1 the logarithmic name, so the entries
            // follow the order of the SweepMode values; a missing resource key leaves a null
            // entry.
            string[] names = new string[2];
            ResourceManager resManager = new ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", this.GetType().Assembly);
            names[0] = resManager.GetString("SweepModeLinear");
            names[1] = resManager.GetString("SweepModeLogarithmic");
            NameList = names;
        }

    }

    public class FreqCountIntConverter : SpecialIntConverter
    {
        public FreqCountIntConverter()
            : base()
        {
            // The point counts are stored as strings in ascending order, from 51 to 16501.
            System.Collections.Generic.List<string> standardValues = new System.Collections.Generic.List<string>();
            standardValues.Add("51");
            standardValues.Add("101");
            standardValues.Add("201");
            standardValues.Add("401");
            standardValues.Add("801");
            standardValues.Add("1601");
            standardValues.Add("2048");
            standardValues.Add("3201");
            standardValues.Add("4096");
            standardValues.Add("6401");
            standardValues.Add("12801");
            standardValues.Add("16501");
            StandardValues = standardValues;
        }
    }
}
