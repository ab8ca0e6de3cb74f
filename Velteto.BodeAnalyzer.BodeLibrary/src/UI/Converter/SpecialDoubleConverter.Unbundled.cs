/*
 * Converts doubles to and from text for property grids, adding SI prefixes and a unit on output
 * and accepting prefixed, unit-suffixed text on input. ConvertTo first loads format, unit and
 * prefix setting from any DoubleFormat attribute on the property. It then scales the value into a
 * prefix range or, for the unit "s", writes days, hours and minutes through GetValueAsTimeString.
 * ConvertFrom goes through ParseString. That method first tries TryParseTimeString, then strips
 * the unit, finds a prefix letter, blanks other letters and symbols and parses the rest with a dot
 * as decimal separator. Parsed values are clamped to any Range attribute.
 */
#region DIRECTIVES

using System;
using System.Drawing.Design;

using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.UI.Editor;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

using System.Globalization;

#endregion

namespace Velteto.BodeAnalyzer.UI.Converter
{
    /// <summary>    	
    /// Type converter for properties of type double.
    /// </summary>
    public class SpecialDoubleConverter : DoubleConverter
    {
        #region Private Fields

        /// <summary>
        /// Multipliers of SI system.
        /// </summary>
        protected static Multiplicator[] m_Multiplicators;

        /// <summary>
        /// ConvertTo overwrites these three fields from the property's DoubleFormat attribute on
        /// each call. The constructor values therefore apply only to properties without such an
        /// attribute.
        /// </summary>
        protected bool m_ShowMultiplicators = false;
        protected string m_Unit = "";
        protected string m_Format = "0.00 ";

        /// <summary>
        /// When true, text that neither ParseString nor the base DoubleConverter can read raises a
        /// FormatException; when false it becomes 0.
        /// </summary>
        protected bool m_bThrowException = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SpecialDoubleConverter class.
        /// </summary>
        public SpecialDoubleConverter(string format, string unit, bool multiplicators, bool bThrowException)
        {
            Init(format, unit, multiplicators);

            m_bThrowException = bThrowException;
        }

        #endregion

        #region Nested Classes

        #region Multiplicator class

        /// <summary>
        /// Represents a multiplicator.
        /// </summary>
        public class Multiplicator
        {
            #region Fields

            /// <summary>
            /// Text description of the multiplicator.
            /// </summary>
            private string m_Name;

            /// <summary>
            /// Text representation of the multiplicator.
            /// </summary>
            private string m_Text;

            /// <summary>
            /// Factor of the multiplicator.
            /// </summary>
            private double m_Factor;

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the Multiplicator class.
            /// </summary>
            /// <param name="name">Text description of the multiplicator.</param>
            /// <param name="text">Text representation of the multiplicator.</param>
            /// <param name="factor">Factor of the multiplicator.</param>
            public Multiplicator(string name, string text, double factor)
            {
                // Init object
                m_Name = name;
                m_Text = text;
                m_Factor = factor;
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets the text description of the multiplicator.
            /// </summary>
            public string Name
            {
                get { return m_Name; }
            }

            /// <summary>
            /// Gets the text representation of the multiplicator.
            /// </summary>
            public string Text
            {
                get { return m_Text; }
            }

            /// <summary>
            /// Gets the factor of the multiplicator.
            /// </summary>
            public double Factor
            {
                get { return m_Factor; }
            }

            #endregion
        }

        #endregion
        #endregion

        #region Properties

        public string Format
        {
            get { return m_Format; }
            set { m_Format = value; }
        }

        public string Unit
        {
            get { return m_Unit; }
            set { m_Unit = value; }
        }

        public bool ShowMultiplicators
        {
            get { return m_ShowMultiplicators; }
            set { m_ShowMultiplicators = value; }
        }

        #endregion

        #region Methods

        private void Init(string format, string unit, bool multiplicators)
        {
            m_Unit = unit;
            m_Format = format;
            m_ShowMultiplicators = multiplicators;

            // The table runs from the smallest to the largest factor. Index 6 is the no-prefix
            // entry that ParseString uses as its default, and ConvertTo takes the first entry that
            // brings the magnitude into [1, 1000). The array is static, so each new converter
            // replaces it with an equal table.
            m_Multiplicators = new Multiplicator[13];
            m_Multiplicators[0] = new Multiplicator("Atto", "a", 1e-18);
            m_Multiplicators[1] = new Multiplicator("Femto", "f", 1e-15);
            m_Multiplicators[2] = new Multiplicator("Pico", "p", 1e-12);
            m_Multiplicators[3] = new Multiplicator("Nano", "n", 1e-9);
            // Both 'µ' and 'u' are accepted for micro when parsing; output writes only the first,
            // 'µ'.
            m_Multiplicators[4] = new Multiplicator("Micro", "µu", 1e-6);
            m_Multiplicators[5] = new Multiplicator("Milli", "m", 1e-3);
            m_Multiplicators[6] = new Multiplicator("<none>", "", 1.0);
            m_Multiplicators[7] = new Multiplicator("Kilo", "k", 1e3);
            m_Multiplicators[8] = new Multiplicator("Mega", "M", 1e6);
            m_Multiplicators[9] = new Multiplicator("Giga", "G", 1e9);
            m_Multiplicators[10] = new Multiplicator("Tera", "T", 1e12);
            m_Multiplicators[11] = new Multiplicator("Peta", "P", 1e15);
            m_Multiplicators[12] = new Multiplicator("Exa", "E", 1e18);
        }


        /// <summary>
        /// Returns whether this converter can convert an object of the given type 
        /// to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // String input is always accepted, whatever the base converter says.
            if (sourceType == typeof(string)) return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified 
        /// context and culture information.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value.GetType() == typeof(string))
            {
                double n_Num = 0.0;

                try
                {
                    n_Num = ParseString((string)value);
                }
                catch (Exception)
                {
                    try
                    {
                        // A value the base DoubleConverter accepts is returned as it is, without
                        // the Range clamping below.
                        return base.ConvertFrom(context, culture, value);
                    }
                    catch (Exception)
                    {
                    }

                    // If neither parser succeeds and exceptions are off, n_Num stays 0.0 and still
                    // goes through the clamping.
                    if (m_bThrowException)
                    {
                        throw new FormatException();
                    }
                }

                double Min, Max;

                if (context != null)
                {
                    foreach (Attribute att in context.PropertyDescriptor.Attributes)
                    {
                        if (att is Velteto.BodeAnalyzer.UI.Attributes.RangeAttribute)
                        {
                            Min = ((double)(att as Velteto.BodeAnalyzer.UI.Attributes.RangeAttribute).Minimum);
                            Max = ((double)(att as Velteto.BodeAnalyzer.UI.Attributes.RangeAttribute).Maximum);

                            // Clamps into the Minimum and Maximum of each Range attribute, e.g. a
                            // range of 0 to 10 turns "15" into 10.
                            n_Num = Math.Max(Math.Min(Max, n_Num), Min);
                        }
                    }
                }

                return n_Num;
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }

        private double ParseString(string text)
        {
            double timeSeconds;
            // Time text is tried first; TryParseTimeString only accepts it when the unit is "s".
            if (TryParseTimeString(text, out timeSeconds)) return timeSeconds;

            // en-US is used so the decimal separator is "." whatever the user's culture.
            System.Globalization.CultureInfo invariantCulture = new System.Globalization.CultureInfo("en-US");


            string val = text; // example f=100kHz

            if (m_Unit != "")
            {
                val = val.Replace(m_Unit, "");  // f=100k
            }

            val = val.Trim();   // remove white spaces "100kHz -> 100k"

            // The comma becomes a dot, so "1,5" and "1.5" both read as 1.5.
            val = val.Replace(",", invariantCulture.NumberFormat.NumberDecimalSeparator);

            Multiplicator multiplicator = null;

            // Prefixes are tested in table order, and the first one with any of its characters in
            // the text wins; that character is blanked. For example, "100k" matches Kilo and
            // becomes "100 ", giving 100 × 1e3 = 100000.
            foreach (Multiplicator m in m_Multiplicators)
            {
                for (int j = 0; j < m.Text.Length; j++)
                {
                    if (val.IndexOf(m.Text[j]) != -1)
                    {
                        multiplicator = m;

                        val = val.Replace(m.Text[j], ' ');  // "100 "

                        break;
                    }
                }

                if (multiplicator != null) break;
            }

            if (multiplicator == null)
            {
                // If no prefix letter is found, the factor is 1, from the entry at index 6.
                multiplicator = m_Multiplicators.GetValue(6) as Multiplicator;
            }

            // Blanks all remaining letters and symbols. 'e' and 'E' are not in this list, so a
            // lowercase exponent such as "1e-3" survives; an uppercase 'E' has already been taken
            // as the Exa prefix.
            char[] characters = "abcdfghijklmnopqrstuvwxyzABCDFGHIJKLMNOPQRSTUVWXYZäöüßµ€@!§$%&/()<>=?´`'#+*~\\|".ToCharArray();

            foreach (char c in characters)
            {
                val = val.Replace(c, ' ');
            }

            val = val.Trim();

            // Text with no digits left, such as an empty string or a bare unit, reads as 0.
            if (val == "") return 0.0;

            System.Globalization.NumberStyles numberStyle = System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowExponent;

            // Only a sign, a decimal point and an exponent are allowed. Any space left inside the
            // text makes double.Parse throw, and ConvertFrom catches that.
            return double.Parse(val, numberStyle, invariantCulture) * multiplicator.Factor;
        }

        /// <summary>
        /// Reads text written by GetValueAsTimeString back into seconds.
        /// </summary>
        private bool TryParseTimeString(string text, out double seconds)
        {
            seconds = 0.0;
            // Only the unit "s" enables time text.
            if (m_Unit.CompareTo("s") != 0) return false;

            // The suffixes are searched in this order, with factors 86400, 3600 and 60. The number
            // in front of each suffix is multiplied, and the text after the suffix is kept for the
            // next search. For example, "1 Tage 01 Std 01 Min 1 s" gives 86400 + 3600 + 60, and
            // the remainder "1 s" goes to ParseString, for 90061 in total.
            string[] names = { "Tage", "Std", "Min" };
            double[] factors = { 60.0 * 60 * 24, 60.0 * 60, 60.0 };
            string rest = text;
            bool found = false;

            for (int i = 0; i < names.Length; i++)
            {
                int pos = rest.IndexOf(names[i]);
                if (pos < 0) continue;
                seconds += double.Parse(rest.Substring(0, pos).Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture) * factors[i];
                rest = rest.Substring(pos + names[i].Length);
                found = true;
            }

            // Text with none of these suffixes goes on to ordinary parsing in ParseString.
            if (!found) return false;

            rest = rest.Trim();
            // ParseString calls TryParseTimeString again, which finds no suffix in the remainder
            // and returns false, so the recursion ends after one level.
            if (rest != "") seconds += ParseString(rest);

            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (context != null)
            {
                foreach (Attribute att in context.PropertyDescriptor.Attributes)
                {
                    if (att is Velteto.BodeAnalyzer.UI.Attributes.DoubleFormatAttribute)
                    {
                        m_Format = (string)(att as Velteto.BodeAnalyzer.UI.Attributes.DoubleFormatAttribute).Format;
                        m_Unit = (string)(att as Velteto.BodeAnalyzer.UI.Attributes.DoubleFormatAttribute).Unit;
                        m_ShowMultiplicators = (bool)(att as Velteto.BodeAnalyzer.UI.Attributes.DoubleFormatAttribute).UseMult;
                    }

                }
            }


            string ret;

            if ((value != null) && (value.GetType() == typeof(double)) && (destinationType == typeof(string)))
            {
                double value_ = (double)value;

                ret = "";

                // Prefix scaling is skipped for zero and for the units "%" and "x".
                if (m_ShowMultiplicators && value_ != 0 && m_Unit.CompareTo("%") != 0 && m_Unit.CompareTo("x") != 0)
                {
                    foreach (SpecialDoubleConverter.Multiplicator m in m_Multiplicators)
                    {
                        // With the unit "s", the first entry with a factor of 1 or more is reached
                        // only when no smaller prefix fitted, i.e. for magnitudes of at least one
                        // second. Those values become time text, while 0.005 with format "0.00 "
                        // still becomes "5.00 ms".
                        if (m.Factor >= 1 && m_Unit.CompareTo("s") == 0)
                        {
                            ret = GetValueAsTimeString(value_);

                            break;
                        }
                        // The first prefix that puts the magnitude into [1, 1000) is used, e.g.
                        // 1500 with unit "Hz" and format "0.0 " becomes "1.5 kHz". Magnitudes
                        // outside the table's range leave ret empty and use the fallback below.
                        if (Math.Abs(value_)/m.Factor >= 1 && Math.Abs(value_) / m.Factor < 1000)
                        {
                            value_ /= m.Factor;

                            if (m.Text.Length > 0)
                            {
                                // Only the first character of the prefix text is written.
                                ret = value_.ToString(m_Format, culture) + m.Text[0] + m_Unit;
                            }
                            else
                            {
                                ret = value_.ToString(m_Format, culture) + m_Unit;
                            }
                            break;
                        }
                    }
                }

                // Handles zero, the units "%" and "x", prefixes switched off, and magnitudes no
                // prefix fits.
                if (ret.Length == 0)
                {
                    ret = value_.ToString(m_Format, culture) + m_Unit;
                }

                return ret;
            }
            else if ((value != null) && (value.GetType() == typeof(string)))
            {
                return value;
            }


            return base.ConvertTo(context, culture, value, destinationType);
        }

        protected string GetValueAsTimeString(double currentValue)
        {
            string zeitstring = "";

            // Splits the value into whole days, hours and minutes by truncation; the seconds keep
            // their fraction.
            int tage = (int)(currentValue / (60 * 60 * 24));
            currentValue -= tage * (60.0 * 60 * 24);

            int stunden = (int)(currentValue / (60 * 60));
            currentValue -= stunden * 60 * 60;

            int minuten = (int)(currentValue / 60);
            double sekunden = currentValue - minuten * 60;

            // Parts are written from largest to smallest. Once a larger part is present, a zero
            // middle part is still written with two digits if anything follows it. With format "0
            // ", 86401 gives "1 Tage 00 Std 00 Min 1 s".
            if (tage > 0) zeitstring = tage.ToString("0 Tage");

            if (stunden > 0 || (zeitstring.Length > 0 && (minuten > 0 || sekunden > 0)))
            {
                if (zeitstring.Length > 0)
                {
                    zeitstring += " ";
                    zeitstring += stunden.ToString("00 Std");
                }
                else
                {
                    zeitstring += stunden.ToString("0 Std");
                }
            }

            if (minuten > 0 || (zeitstring.Length > 0 && sekunden > 0))
            {
                if (zeitstring.Length > 0)
                {
                    zeitstring += " ";
                    zeitstring += minuten.ToString("00 Min");
                }
                else
                {
                    zeitstring += minuten.ToString("0 Min");
                }
            }

            if (sekunden > 0)
            {
                if (zeitstring.Length > 0)
                {
                    zeitstring += " ";
                }

                // The seconds use m_Format followed by the unit as a custom format, where the unit
                // letters appear literally, e.g. "0 s" turns 1 into "1 s".
                zeitstring += sekunden.ToString(m_Format + m_Unit);
            }

            return zeitstring;
        }

        #endregion
    }
}
