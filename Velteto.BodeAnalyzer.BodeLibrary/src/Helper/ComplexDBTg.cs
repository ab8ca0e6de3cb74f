/*
 * Extends a complex value with a Tg value and a measurement frequency, and derives circuit
 * quantities such as series and parallel R, L and C, VSWR and Q from the real and imaginary parts
 * at that frequency. A frequency of -1 means unset; most constructors start with it, and
 * IsValidFrequency makes the derived properties return NaN when both parts are numbers but the
 * frequency is still -1. The arithmetic operators combine the complex parts, apply the same
 * operation to Tg and keep the left operand's frequency. The frequency is saved and restored as an
 * XML attribute.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Velteto.BodeAnalyzer.BodeCommon.PhaseMargin;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.BodeAnalyzer.Helper
{
    public class ComplexDBTg : ComplexDB
    {
        protected const string xmlTg = "Tg";
        /// <summary>
        /// Attribute name written by WriteToXML and matched by LoadFromXML; both sides depend on
        /// the same text.
        /// </summary>
        protected const string xmlFrequency = "Frequency";
        private double mTg;
        private double mfrequency;
        /// <summary>
        /// Shared instance returned by every operator when IsNaN reports a NaN operand; since all
        /// such results are this same object, callers must not modify it.
        /// </summary>
        public static readonly ComplexDBTg NaN = new ComplexDBTg(ComplexUI.NaN);

        public ComplexDBTg()
        {
            mTg = 0;
            // -1 marks the frequency as unset; IsValidFrequency tests for exactly this value.
            mfrequency = -1;
        }

        public ComplexDBTg(double real, double imag) : base(real, imag)
        {
            mTg = 0;
            mfrequency = -1;
        }

        public ComplexDBTg Add(ComplexDBTg rhs)
        {
            return new ComplexDBTg();
        }

        /// <summary>
        /// This overload leaves mfrequency at its field default of 0 rather than -1, so
        /// IsValidFrequency treats the value as having a frequency.
        /// </summary>
        public ComplexDBTg(double real, double imag, double Tg) : base(real, imag)
        {
            mTg = Tg;
        }

        public ComplexDBTg(double real, double imag, double Tg, double frequency) : base(real, imag)
        {
            mTg = Tg;
            mfrequency = frequency;
        }

        /// <summary>
        /// Conversion from a plain complex value: parts, unit and unwrapped phase are copied, while
        /// Tg is reset to 0 and the frequency to -1.
        /// </summary>
        public ComplexDBTg(ComplexUI a)
        {
            Real = a.Real;
            Imag = a.Imag;
            Unit = a.Unit;
            ArgRadUnwrapped = a.ArgRadUnwrapped;
            mTg = 0;
            mfrequency = -1;
        }

        /// <summary>
        /// Full copy including Tg and frequency; the AI subclasses build on this constructor
        /// through base(a).
        /// </summary>
        public ComplexDBTg(ComplexDBTg a)
        {
            Real = a.Real;
            Imag = a.Imag;
            Unit = a.Unit;
            mTg = a.mTg;
            ArgRadUnwrapped = a.ArgRadUnwrapped;
            mfrequency = a.mfrequency;
        }

        /// <summary>
        /// Complex division by multiplying with the conjugate of b and dividing by |b|²; for
        /// (1+2i)/(3+4i) the denominator is 25, giving 0.44+0.08i. Tg becomes a.Tg / b.Tg and the
        /// result keeps a's frequency.
        /// </summary>
        public static ComplexDBTg operator /(ComplexDBTg a, ComplexDBTg b)
        {
            if (IsNaN(a, b) == true)
            {
                return NaN;
            }
            else
            {
                var c = new ComplexDBTg(
                    (a.Real * b.Real + a.Imag * b.Imag) / (b.Real * b.Real + b.Imag * b.Imag),
                    (-a.Real * b.Imag + b.Real * a.Imag) / (b.Real * b.Real + b.Imag * b.Imag), a.Tg / b.Tg, a.f);
                return c;
            }
        }

        /// <summary>
        /// Parts and Tg are subtracted component by component; b's frequency is ignored.
        /// </summary>
        public static ComplexDBTg operator -(ComplexDBTg a, ComplexDBTg b)
        {
            if (IsNaN(a, b) == true)
            {
                return NaN;
            }
            else
            {
                return new ComplexDBTg(a.Real - b.Real, a.Imag - b.Imag, a.Tg - b.Tg, a.f);
            }
        }

        public static ComplexDBTg operator *(ComplexDBTg a, ComplexDBTg b)
        {
            if (IsNaN(a, b) == true)
            {
                return NaN;
            }

            double real1 = a.Real;
            double imag1 = a.Imag;
            double real2 = b.Real;
            double imag2 = b.Imag;
            // (r1 + i1·j)(r2 + i2·j) = r1r2 − i1i2 + (r1i2 + i1r2)j; for (1+2i)(3+4i) this gives
            // −5+10i. Tg values are multiplied and a's frequency is kept.
            double real = real1 * real2 + imag1 * imag2 * -1.0;
            double imag = real1 * imag2 + imag1 * real2;
            return new ComplexDBTg(real, imag, a.Tg * b.Tg, a.f);
        }

        /// <summary>
        /// Parts and Tg are added; as with the other operators, only the left operand's frequency
        /// is carried over.
        /// </summary>
        public static ComplexDBTg operator +(ComplexDBTg a, ComplexDBTg b)
        {
            if (IsNaN(a, b) == true)
            {
                return NaN;
            }
            else
            {
                return new ComplexDBTg(a.Real + b.Real, a.Imag + b.Imag, a.Tg + b.Tg, a.f);
            }
        }

        /// <summary>
        /// Unit-only constructor; the parts come from the base, Tg is 0 and the frequency is unset.
        /// </summary>
        public ComplexDBTg(string unit) : base(unit)
        {
            mTg = 0;
            mfrequency = -1;
        }


        [Order(1)]
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.00 ", "s", false)]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        public double Tg
        {
            get { return mTg; }
            set { mTg = value; }
        }


        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [TypeConverter(typeof(DoubleAttConverter))]
        [Order(6)]
        [DoubleFormat("0.000 ", "", true)]
        public virtual double VSWR
        {
            // Recomputed by CalcVswr on every read, nothing is cached.
            get { return CalcVswr(); }
        }

        [DoubleFormat("0.000 ", "Ohm", true)]
        [TypeConverter(typeof(DoubleAttConverter))]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        public virtual double Rs
        {
            get
            {
                // NaN when the frequency is unset; otherwise the real part itself is the series
                // resistance.
                if (IsValidFrequency() == false)
                {
                    return Double.NaN;
                }
                else
                {
                    return m_lfReal;
                }
            }
        }

        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [DoubleFormat("0.000 ", "H", true)]
        [TypeConverter(typeof(DoubleAttConverter))]
        public virtual double Ls
        {
            get
            {
                double value;
                if (IsValidFrequency() == false)
                {
                    return Double.NaN;
                }
                else
                {

                    // omega = 2πf. The result |Imag|/omega carries the sign of Imag, so a negative
                    // reactance gives a negative inductance; f = 1000 Hz and Imag = 6.2832 give
                    // about 0.001 H, and Imag = 0 gives −0.
                    double omega = mfrequency * 2 * Math.PI;
                    if (m_lfImag > 0)
                    {
                        value = Math.Abs( m_lfImag) / omega;
                    }
                    else
                    {
                        value = Math.Abs(m_lfImag) / omega * -1;
                    }
                    return value;
                }
            }
        }

        [TypeConverter(typeof(DoubleAttConverter))]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [DoubleFormat("0.000 ", "F", true)]
        public virtual double Cs
        {
            get
            {
                double value;
                if (IsValidFrequency() == false)
                {
                    return Double.NaN;
                }
                else
                {

                    // C = 1/(omega·|Imag|), positive for a negative reactance and negative
                    // otherwise; f = 1000 Hz and Imag = −159.15 give about 1e-6 F, while Imag = 0
                    // gives negative infinity.
                    double omega = mfrequency * 2 * Math.PI;
                    if (m_lfImag < 0)
                    {
                        value = 1 / (omega * Math.Abs( m_lfImag));
                    }
                    else
                    {
                        value = 1 / (omega* Math.Abs( m_lfImag)) * -1;
                    }
                    return value;
                }
            }
        }

        [TypeConverter(typeof(DoubleAttConverter))]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [DoubleFormat("0.000 ", "Ohm", true)]
        public virtual double Rp
        {
            get
            {
                if (IsValidFrequency() == false)
                {
                    return Double.NaN;
                }
                else
                {
                    // Reciprocal of the real part, as when this value is an admittance; a real
                    // part of 0 gives infinity.
                    return 1 / m_lfReal;
                }
            }
        }

        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.000 ", "H", true)]
        public virtual double Lp
        {
            get
            {
                double value;
                if (IsValidFrequency() == false)
                {
                    return Double.NaN;
                }
                else
                {

                    // Same formula and sign rule as Cs: 1/(omega·|Imag|), positive when Imag is
                    // negative, matching a negative inductive susceptance.
                    double omega = mfrequency * 2 * Math.PI;
                    if (m_lfImag < 0)
                    {
                        value = 1 / (omega * Math.Abs(m_lfImag));
                    }
                    else
                    {
                        value = 1 / (omega * Math.Abs(m_lfImag)) * -1;
                    }
                    return value;
                }
            }
        }

        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.000 ", "F", true)]
        public virtual double Cp
        {
            get
            {
                double value;
                if (IsValidFrequency() == false)
                {
                    return Double.NaN;
                }
                else
                {

                    // Same formula and sign rule as Ls: |Imag|/omega, positive when Imag is
                    // positive, matching a positive capacitive susceptance.
                    double omega = mfrequency * 2 * Math.PI;
                    if (m_lfImag > 0)
                    {
                        value = Math.Abs(m_lfImag) / omega;
                    }
                    else
                    {
                        value = Math.Abs(m_lfImag) / omega * -1;
                    }
                    return value;
                }
            }
        }

        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.000 ", "", true)]
        public double Q
        {
            get
            {
                if (IsValidFrequency() == false)
                {
                    return Double.NaN;
                }
                else
                {
                    // Ratio of reactive to resistive part, never negative; Real = 2 and Imag = 10
                    // give 5, a real part of 0 gives infinity, and 0/0 gives NaN.
                    return Math.Abs(m_lfImag / m_lfReal);
                }
            }
        }



        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.000 ", "Hz", true)]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        public double f
        {
            get { return mfrequency; }
            set { mfrequency = value; }
        }


        public ComplexDBTg Inverse
        {
            // A new reciprocal is built on each read with this frequency copied; Tg is not set
            // explicitly here, unlike the reciprocals built in the AI subclasses.
            get => new ComplexDBTg(1 / this) {f = f};
        }
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.000 ", "", true)]
        public double QTg
        {

            get
            {
                if (this.IsValidFrequency() == false)
                {
                    return Double.NaN;
                }
                else
                {
                    // Delegates to PhaseMarginCalculator with this frequency and Tg.
                    return PhaseMarginCalculator.QTg(f, Tg);
                }
                
            }
        }



        protected bool IsValidFrequency()
        {
            // Returns false only when both parts are numbers and the frequency is still the -1
            // sentinel; a value with a NaN part passes the check even without a frequency.
            if ((double.IsNaN(m_lfReal) == false) && (double.IsNaN(m_lfImag) == false) && (mfrequency == -1))
            {
                return false;
            }
            
            return true;

        }
        public override void WriteToXML(XmlWriter writer)
        {
            WriteXMLStart(writer);
            
            // Written between the base start and end helpers; XmlConvert formats the number
            // independently of the current culture.
            writer.WriteAttributeString(xmlFrequency, XmlConvert.ToString(mfrequency));
           
            WriteXMLEnd(writer);
        }

        public override void LoadFromXML(XmlReader reader)
        {
            ReadXMLStart(reader);
            // Tg is set to -1 on every load rather than read back.
            mTg = -1;
            // The frequency is expected as the next attribute; if that attribute has another name
            // the frequency falls back to -1. reader.Read() advances the reader in both branches.
            reader.MoveToNextAttribute();
          
            if (reader.Name == xmlFrequency)
            {
                mfrequency = XmlHelper.XmlStringToDouble(reader.ReadContentAsString());
                reader.Read();
            }
            else
            {
                mfrequency = -1;
                reader.Read();
            }
          
        }
    }
}
