/*
 * Immutable-looking but mutable value type for complex numbers. It stores real and imaginary
 * parts, provides arithmetic operators and polar accessors, rotates its phase in place, and
 * round-trips through XML. Every operator receives its operands by value, so changing the
 * parameter `a` inside an operator builds the result without touching the caller's variable.
 * WriteToXML and LoadFromXML must agree on attribute order, because loading reads the attributes
 * by position rather than by name.
 */
using System;
using System.Diagnostics;
using System.Xml;
using XmlHelper = Velteto.BodeAnalyzer.BodeLibrary.XmlHelper;
using BodeResources = Velteto.BodeAnalyzer.Properties.Resources;


namespace Velteto.BodeAnalyzer.Helper
{
    /// <summary>
    /// Shows the value in the debugger as magnitude and angle in degrees, followed by the
    /// rectangular form.
    /// </summary>
    [DebuggerDisplay("{Abs}∠{ArgDeg}°; {Real}+j{Imag}")]
    public struct Complex : ICloneable, ICustomXMLSerializable
    {
        #region ---- Public members ----
        /// <summary>
        /// Initializes a Complex with a real value.
        /// </summary>
        /// <param name="real"></param>
        public Complex(double real)
        {
            re = real;
            im = 0;
        }

        /// <summary>
        /// Initiates a Complex.
        /// </summary>
        /// <param name="real"></param>
        /// <param name="imaginary"></param>
        public Complex(double real, double imaginary)
        {
            re = real;
            im = imaginary;
        }

        /// <summary>
        /// Initializes a Complex as a copy of another one.
        /// </summary>
        /// <param name="c"></param>
        public Complex(Complex c)
        {
            re = c.re;
            im = c.im;
        }



        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        Object System.ICloneable.Clone()
        {
            return new Complex(this);
        }

        /// <summary>
        /// Get strongly typed clone
        /// </summary>
        /// <returns></returns>
        public Complex Clone()
        {
            return new Complex(this);
        }

        /// <summary>
        /// XORs the two part hashes, so values that compare equal with == hash alike; swapped parts
        /// such as (1,2) and (2,1) also share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return re.GetHashCode() ^ im.GetHashCode();
        }


        /// <summary>
        /// Checks if equal.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public override bool Equals(object o)
        {
            // Only a boxed Complex can match; a boxed double returns false even when it has the
            // same real value and a zero imaginary part.
            if (o is Complex)
            {
                Complex that = (Complex)o;
                return (this == that);
            }
            return false;
        }

        /// <summary>
        /// Rotates this value in place by degreeShift degrees while keeping its magnitude. Abs and
        /// ArgRad are read before either field is written, because both derive from the current
        /// fields. For example, (0,1) shifted by 90 has arg π/2, which becomes π, giving about
        /// (-1,0).
        /// </summary>
        public void Exp_j_degree(double degreeShift)
        {
            double abs = Abs;
            double arg = ArgRad;
            double shift = Math.PI * degreeShift / 180;
            this.re = abs * Math.Cos(arg + shift);
            this.Imag = abs * Math.Sin(arg + shift);
        }

        /// <summary>
        /// Same rotation as Exp_j_degree, but the shift is already in radians, so no conversion is
        /// needed.
        /// </summary>
        public void Exp_j_rad(double radShift)
        {
            double abs = Abs;
            double arg = ArgRad;

            this.re = abs * Math.Cos(arg + radShift);
            this.Imag = abs * Math.Sin(arg + radShift);
        }
        #endregion


        #region ---- Overloaded operators ----
        /// <summary>
        /// Both fields must be assigned before the local struct can be returned; the imaginary part
        /// is set to zero.
        /// </summary>
        public static explicit operator Complex(double a)
        {
            Complex f;
            f.re = a;
            f.im = 0;
            return f;
        }

        /// <summary>
        /// Compares both parts exactly, with no tolerance; a NaN part makes == false and != true.
        /// </summary>
        public static bool operator ==(Complex a, Complex b)
        {
            return (a.re == b.re && a.im == b.im);
        }

        public static bool operator !=(Complex a, Complex b)
        {
            return (a.re != b.re || a.im != b.im);
        }

        public static Complex operator +(Complex a)
        {
            return a;
        }

        public static Complex operator -(Complex a)
        {
            a.re = -a.re;
            a.im = -a.im;
            return a;
        }

        public static Complex operator +(Complex a, double f)
        {
            a.re += f;
            return a;
        }

        public static Complex operator +(double f, Complex a)
        {
            a.re += f;
            return a;
        }

        public static Complex operator +(Complex a, Complex b)
        {
            a.re += b.re;
            a.im += b.im;
            return a;
        }





        public static Complex operator -(Complex a, double f)
        {
            a.re -= f;
            return a;
        }

        /// <summary>
        /// Computes f - a as (f - re) + j(-im), so the imaginary part is only negated.
        /// </summary>
        public static Complex operator -(double f, Complex a)
        {
            a.re = f - a.re;
            a.im = -a.im;
            return a;
        }

        public static Complex operator -(Complex a, Complex b)
        {
            a.re = a.re - b.re;
            a.im = a.im - b.im;
            return a;
        }

        public static Complex operator *(Complex a, double f)
        {
            a.re *= f;
            a.im *= f;
            return a;
        }

        public static Complex operator *(double f, Complex a)
        {
            a.re *= f;
            a.im *= f;
            return a;
        }

        /// <summary>
        /// The new real part is held in cRe because a.re is still needed to compute the imaginary
        /// part. For example, (1+2j)(3+4j) gives re = 3-8 = -5 and im = 4+6 = 10.
        /// </summary>
        public static Complex operator *(Complex a, Complex b)
        {
            double cRe = a.re * b.re - a.im * b.im;

            a.im = a.re * b.im + a.im * b.re;
            a.re = cRe;
            return a;
        }


        /// <summary>
        /// Division with double.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        public static Complex operator /(Complex a, double f)
        {
            a.re /= f;
            a.im /= f;
            return a;
        }

        /// <summary>
        /// Division of a double by a complex.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        public static Complex operator /(double f, Complex a)
        {
            // Multiplies f by the conjugate of a divided by |a|². For example, 2/(1+1j) has denom
            // 2 and gives 1-1j. A zero a makes denom 0, so the result follows IEEE division and
            // becomes infinite or NaN.
            double denom = a.re * a.re + a.im * a.im;
            a.re *= (f / denom);
            a.im *= (-f / denom);
            return a;
        }

        /// <summary>
        /// Computes a·conj(b)/|b|², holding the real part in reTemp so the original a.re can still
        /// be used for the imaginary part. For example, (1+2j)/(1+1j) has denom 2 and gives re 1.5
        /// and im 0.5.
        /// </summary>
        public static Complex operator /(Complex a, Complex b)
        {
            double denom = b.re * b.re + b.im * b.im;
            double reTemp = ((a.re * b.re + a.im * b.im) / denom);
            a.im = (a.im * b.re - a.re * b.im) / denom;
            a.re = reTemp;
            return a;
        }
        #endregion


        #region ---- Privates ----
        private double re;		//real part
        private double im;		//imaginary part
        #endregion


        #region ToString override
        /// <summary>
        /// Overrides ToString function.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Without a format provider, string.Format renders the numbers in the current culture.
            return string.Format("( {0}, {1}i )", re, im);
        }
        #endregion


        #region Properties
        public double Real 
        { 
            get { return re; } 
            set { re = value; }
        }

        public double Imag 
        { 
            get { return im; } 
            set { im = value; } 
        }


        /// <summary>
        /// Atan2 returns a value in the range -π to π, and returns 0 at the origin.
        /// </summary>
        public double ArgRad
        {
            get
            {
                return Math.Atan2(im, re);
            }
        }


        /// <summary>
        /// Same angle as ArgRad, converted to degrees in the range -180 to 180.
        /// </summary>
        public double ArgDeg
        {
            get 
            {
                return 180 / Math.PI * Math.Atan2(im, re); 
            }
        }



        /// <summary>
        /// Returns the absolute value.
        /// </summary>
        public double Abs
        {
            // Squares the parts directly, so very large parts can overflow to infinity even when
            // the true magnitude is representable.
            get { return Math.Sqrt(re * re + im * im); }
        }
        #endregion


        #region XML serializing
        public void WriteToXML(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Complex");
            // XmlConvert writes the numbers culture-independently, which keeps files portable
            // between locales.
            writer.WriteAttributeString("Real", XmlConvert.ToString(re));
            writer.WriteAttributeString("Imag", XmlConvert.ToString(im));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Expects the reader to be positioned on a Complex start element. Because Complex is a
        /// struct, calling this on a copy, such as a boxed value, leaves the original unchanged.
        /// </summary>
        public void LoadFromXML(System.Xml.XmlReader reader)
        {
            if (!reader.IsStartElement("Complex"))
            {
                throw new XmlException(BodeResources.ExceptionXMLWrongStartElement + "Complex");
            }

            // The first attribute is taken as the real part and the next one as the imaginary
            // part, matching the order WriteToXML emits them in.
            reader.MoveToFirstAttribute();
            re = XmlHelper.XmlStringToDouble(reader.ReadContentAsString());

            reader.MoveToNextAttribute();
            im = XmlHelper.XmlStringToDouble(reader.ReadContentAsString());

            // Moves the reader past this element so the caller can continue with the following
            // node.
            reader.Read(); // forward to end element
        }
        #endregion

    }

}
