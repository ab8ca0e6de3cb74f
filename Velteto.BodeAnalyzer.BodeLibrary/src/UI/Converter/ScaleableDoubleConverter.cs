/*
 * A variant of SpecialDoubleConverter whose ConvertTo ignores the Format of the DoubleFormat
 * attribute. It picks the number of decimals from the chosen prefix and an optional Resolution
 * attribute, so digits finer than the resolution are left out. Parsing is inherited unchanged.
 * Format, unit and prefix setting live in instance fields, so each call overwrites what the
 * previous call left there.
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
    public class ScaleableDoubleConverter : SpecialDoubleConverter
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ScaleableDoubleConverter class.
        /// </summary>
        public ScaleableDoubleConverter()
            : base("", "", true, true)
        {
            
        }

        /// <summary>
        /// Passes the arguments through; exceptions on unreadable text are always enabled here.
        /// </summary>
        public ScaleableDoubleConverter(string format, string unit, bool multiplicators)
            : base(format, unit, multiplicators, true)
        {

        }

        #endregion

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Stays 0 when the property has no Resolution attribute.
            int resolution = 0;

            if (context != null)
            {
                foreach (Attribute att in context.PropertyDescriptor.Attributes)
                {
                    if (att is Velteto.BodeAnalyzer.UI.Attributes.DoubleFormatAttribute)
                    {
                        // The attribute's Format is not used; the decimals are chosen for each
                        // value further down.
                        m_Format = "0.000 ";
                        m_Unit = (string) (att as Velteto.BodeAnalyzer.UI.Attributes.DoubleFormatAttribute).Unit;
                        m_ShowMultiplicators = (bool) (att as Velteto.BodeAnalyzer.UI.Attributes.DoubleFormatAttribute).UseMult;
                    }

                    if (att is Velteto.BodeAnalyzer.UI.Attributes.ResolutionAttribute)
                    {
                        resolution = (int)(att as Velteto.BodeAnalyzer.UI.Attributes.ResolutionAttribute).Resolution;
                    }
                }
            }

            string ret;

            if ((value != null) && (value.GetType() == typeof(double)) && (destinationType == typeof(string)))
            {
                double value_ = (double)value;

                ret = "";

                if (m_ShowMultiplicators && value_ != 0 && m_Unit.CompareTo("%") != 0 && m_Unit.CompareTo("x") != 0)
                {
                    foreach (SpecialDoubleConverter.Multiplicator m in m_Multiplicators)
                    {
                        if (m.Factor >= 1 && m_Unit.CompareTo("s") == 0)
                        {
                            ret = GetValueAsTimeString(value_);

                            break;
                        }
                        if (Math.Abs(value_) / m.Factor >= 1 && Math.Abs(value_) / m.Factor < 1000)
                        {
                            bool bGreaterSignificanceUtilized = false;

                            // tenspot is the power of ten one prefix step above the resolution:
                            // resolution 0 to 2 gives 1e3, and resolution 3 gives 1e6.
                            // resolution/3 is already integer division.
                            double tenspot = Math.Pow(10, Math.Floor((double)(resolution / 3)) * 3 + 3);

                            // rest is the value modulo tenspot. The flag is set when rest reaches
                            // tenspot/1000, i.e. when digits below the next prefix step are in
                            // use.
                            double rest = value_ - tenspot * Math.Floor(value_ / tenspot);

                            if (Math.Floor((1000 * rest / tenspot)) > 0)
                            {
                                bGreaterSignificanceUtilized = true;
                            }

                            // Abstand is the prefix exponent minus the resolution. For example,
                            // 1234567 at resolution 0 picks Mega, so Abstand is 6. rest is 567,
                            // which sets the flag, and the loop adds two groups of zeros. The
                            // format "0.000000 " then shows "1.234567 M" plus the unit.
                            double Abstand = (int)Math.Log10(m.Factor);

                            Abstand -= resolution;

                            if (Abstand > 3 && bGreaterSignificanceUtilized != false)
                            {
                                Format = "0.";
                                for (int i = 0; i < Abstand; i += 3)
                                {
                                    Format += "000";
                                }
                                Format += " ";
                            }
                            else
                            {
                                m_Format = "0.000 ";
                            }

                            // If the prefix is not above the resolution, no decimals are
                            // meaningful. For example, 5000 at resolution 3 with Kilo gets the
                            // format "0 " and shows as "5 k" plus the unit.
                            if (Math.Log10(m.Factor) <= resolution)
                            {
                                m_Format = "0 ";
                            }

                            value_ /= m.Factor;

                            if (m.Text.Length > 0)
                            {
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

                // This fallback formats without the culture argument, so it uses the current
                // culture.
                if (ret.Length == 0)
                    ret = value_.ToString(m_Format) + m_Unit;

                return ret;
            }
            else if ((value != null) && (value.GetType() == typeof(string)))
            {
                return value;
            }


            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
