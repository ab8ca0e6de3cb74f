/*
 * Preset SpecialDoubleConverter subclasses for common quantities. Each one passes a number format,
 * a unit suffix and whether SI prefixes are used, plus true so that unreadable text raises a
 * FormatException. These settings are only defaults: SpecialDoubleConverter.ConvertTo replaces
 * them whenever the property has a DoubleFormat attribute. The trailing space in the formats keeps
 * the number apart from the prefix and unit, so FrequencyConverter shows 1500 as "1.5 kHz".
 */
#region Using Directives

using System;


#endregion

namespace Velteto.BodeAnalyzer.UI.Converter
{
    public class DoubleAttConverter : SpecialDoubleConverter
    {
        /// <summary>
        /// Has an empty unit and no prefixes. ComplexUI properties that use this converter take
        /// their real format, unit and prefix setting from their own DoubleFormat attribute.
        /// </summary>
        public DoubleAttConverter()
            : base("0.0", "", false, true)
        {
        }
    }

    public class VoltageConverter : SpecialDoubleConverter
    {
        public VoltageConverter()
            : base("0.0 ", "V", true, true)
        {
        }
    }

    public class FrequencyConverter : SpecialDoubleConverter
    {
        public FrequencyConverter()
            : base("0.0 ", "Hz", true, true)
        {
        }
    }

    public class CurrentConverter : SpecialDoubleConverter
    {
        public CurrentConverter()
            : base("0.0 ", "A", true, true)
        {
        }
    }

    public class ResistanceConverter : SpecialDoubleConverter
    {
        public ResistanceConverter()
            : base("0.0 ", "Ω", true, true)
        {
        }
    }

    public class DegreeConverter : SpecialDoubleConverter
    {
        public DegreeConverter()
            : base("0.00 ", "°", false, true)
        {
        }
    }

    public class RadConverter : SpecialDoubleConverter
    {
        public RadConverter()
            : base("0.0000 ", "rad", false, true)
        {
        }
    }

    public class dBConverter : SpecialDoubleConverter
    {
        public dBConverter()
            : base("0.00 ", "dB", false, true)
        {
        }
    }

    public class PerUnitConverter : SpecialDoubleConverter
    {
        public PerUnitConverter()
            : base("0.000 ", "p.u.", false, true)
        {
        }
    }

    public class ReactivePowerConverter : SpecialDoubleConverter
    {
        public ReactivePowerConverter()
            : base("0.0 ", "var", true, true)
        {
        }
    }

    public class ComplexPowerConverter : SpecialDoubleConverter
    {
        public ComplexPowerConverter()
            : base("0.0 ", "VA", true, true)
        {
        }
    }

    public class DistanceConverter : SpecialDoubleConverter
    {
        public DistanceConverter()
            : base("0.0 ", "m", true, true)
        {
        }
    }

    /// <summary>
    /// Percent values never get a prefix even though the flag is true, because ConvertTo skips
    /// prefixes for the unit "%".
    /// </summary>
    public class PercentConverter : SpecialDoubleConverter
    {
        public PercentConverter()
            : base("0.0 ", "%", true, true)
        {
        }
    }

    public class TimeConverter : SpecialDoubleConverter
    {
        /// <summary>
        /// The unit "s" makes ConvertTo write days, hours and minutes for magnitudes of one second
        /// or more, and TryParseTimeString reads that text back.
        /// </summary>
        public TimeConverter()
            : base("0 ", "s", true, true)
        {
        }
    }
}
