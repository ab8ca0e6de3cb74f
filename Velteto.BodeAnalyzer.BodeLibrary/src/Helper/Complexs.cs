/*
 * Represents a complex number as real and imaginary doubles with a display unit. It exposes
 * magnitude and phase as read-only properties formatted for a property grid, and its arithmetic
 * operators return the shared NaN value when any operand is null or has a NaN part. The Unit
 * setter pushes the unit into the formatting attributes of the Real, Imag and Abs descriptors,
 * which is why the constructors and CopyValues route the unit through it. A separately stored
 * unwrapped phase travels with copies but is never derived from the real and imaginary parts.
 * ComplexDB adds a decibel view of the magnitude and is the type Polar returns.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.UI.Globalization;

namespace Velteto.BodeAnalyzer.Helper
{
    /// <summary>
    /// The debugger line shows magnitude, angle in degrees and rectangular form, so the Abs,
    /// ArgDeg, Real and Imag properties it names must keep those names.
    /// </summary>
    [DebuggerDisplay("{Abs}∠{ArgDeg}°; {Real}+j{Imag}")]
    public class ComplexUI : GlobalizedObject, ICustomXMLSerializable
    {
        #region defines
        /// <summary>
        /// These names serve as XML element and attribute names. For Real and Imag they are also
        /// the property names the Unit setter matches, so renaming them changes both.
        /// </summary>
        public const string xmlComplex  = "Complex";
        public const string xmlReal     = "Real";
        public const string xmlImag     = "Imag";
        public const string xmlUnit     = "Unit";
        #endregion defines
        #region members
        //Attributes such as DoubleFormat, Editor etc are added to the properties of this class to define some visual aspects.
        //One could have used the PropertyGrid Attributes, which are custom type member Attributes but probably easier to maintain this for all
        //classes contained in the service library - if ever PropertyGrid should not be used
        protected double m_lfImag;
        protected double m_lfReal;
        string m_szUnit;
        /// <summary>
        /// Unwrapped phase in radians, with NaN meaning not set. It is only assigned through the
        /// unwrapped properties or by copying, and it is not written to XML.
        /// </summary>
        double mUnwrappedPhaseRad = double.NaN;
        #endregion members

        // defines, static methods :
        #region static methods

        public static bool IsNaN(ComplexUI z)
        {
            // A null reference counts as NaN, so the operators below treat a missing operand like
            // a NaN one.
            return z == null || double.IsNaN(z.Real) || double.IsNaN(z.Imag);
        }

        /// <summary>
        /// True when the array is null or empty, or when any element is null or has a NaN part. The
        /// operators pass both operands here, so IsNaN(a, null) is true.
        /// </summary>
        public static bool IsNaN(params ComplexUI[] values)
        {
            if (values == null) return true;
            if (values.Length == 0) return true;
            foreach (ComplexUI z in values)
            {
                if (IsNaN(z))
                    return true;
            }
            return false;
        }

        #endregion


        #region static members
        /// <summary>
        /// Every operator returns this one shared instance for NaN input, rather than a new object.
        /// </summary>
        public static readonly ComplexUI NaN = new ComplexUI(double.NaN, double.NaN);
        #endregion


        // public constructors :
        #region public constructors
        public ComplexUI() : base(null, "Velteto.BodeAnalyzer.BodeLibrary.Helper")
        {
            m_lfReal = 0.0;
            m_lfImag = 0.0;
            // Set through the property, not the field, so the formatting attributes receive the
            // unit too.
            Unit = "";
            mUnwrappedPhaseRad = double.NaN;
        }

        public ComplexUI(string unit) : base(null, "Velteto.BodeAnalyzer.BodeLibrary.Helper")
        {
            m_lfReal = 0.0;
            m_lfImag = 0.0;
            Unit = unit;
            mUnwrappedPhaseRad = double.NaN;
        }

        public ComplexUI(double real, double imag) : base(null, "Velteto.BodeAnalyzer.BodeLibrary.Helper")
        {
            m_lfReal = real;
            m_lfImag = imag;
            Unit = "";
            mUnwrappedPhaseRad = double.NaN;
        }

        public ComplexUI(double real, double imag, string unit) : base(null, "Velteto.BodeAnalyzer.BodeLibrary.Helper")
        {
            m_lfReal = real;
            m_lfImag = imag;
            Unit = unit;
            mUnwrappedPhaseRad = double.NaN;
        }
        #endregion



        #region copy versions
        /* Copies the member values from one object to another without changing
         * the reference, so objects outside of this object do not have to be
         * changed.
         */
        public void CopyValues(ComplexUI obj)
        {
            // Copies into this existing instance, so references held elsewhere see the new values.
            // The unit goes through the setter, and the unwrapped phase is copied as is.
            m_lfReal    = obj.m_lfReal;
            m_lfImag    = obj.m_lfImag;
            Unit        = obj.Unit;
            mUnwrappedPhaseRad = obj.mUnwrappedPhaseRad;
        }
        #endregion copy versions

        //Utility functions :

        #region utility functions, protected

        protected double CalcVswr()
        {
            // Standing wave ratio with the magnitude taken as a reflection coefficient:
            // (1+|z|)/(1-|z|). For |z| = 0.5 this is 1.5/0.5 = 3.
            double lfCounter = 0.0, lfDenominator = 1.0, lfMagnitude = Abs;

            lfCounter = 1.0 + lfMagnitude;
            lfDenominator = 1.0 - lfMagnitude;

            // At |z| = 1 the denominator is zero and 2/0 gives positive infinity. For |z| > 1 the
            // result is negative, e.g. |z| = 2 gives 3/(-1) = -3.
            if(double.IsPositiveInfinity(lfCounter / lfDenominator))
                return double.PositiveInfinity;
            if(double.IsNegativeInfinity(lfCounter / lfDenominator))
                return double.NegativeInfinity;
            return (lfCounter / lfDenominator);
        }

        #endregion

        #region public properties :

        public string Unit 
        { 
            get
            {
                return m_szUnit;
            }
            set
            {
                m_szUnit = value;
                // Passing true bypasses the class's own ICustomTypeDescriptor and yields the plain
                // reflected descriptors. Only Real, Imag and Abs get the unit in their
                // DoubleFormatAttribute, while ArgDeg and ArgRad keep their fixed degree and
                // radian units.
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, true);
                foreach (PropertyDescriptor pd in pdc)
                {
                    if (pd.Name == ComplexUI.xmlReal || pd.Name == ComplexUI.xmlImag || pd.Name == "Abs")
                    {
                        foreach (Attribute at in pd.Attributes)
                        {
                            if (at is DoubleFormatAttribute)
                                ((at as DoubleFormatAttribute)).Unit = m_szUnit;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a ComplexDB from a magnitude and an angle in radians. The initializer overwrites
        /// the 1+j0 that the ComplexDB default constructor sets, so Polar(2, π/2) gives about 0+j2.
        /// </summary>
        public static ComplexDB Polar(double abs, double arg)
        {
            return new ComplexDB() {m_lfReal = abs * System.Math.Cos(arg), m_lfImag = abs * System.Math.Sin(arg)};
        }
        #endregion public properties

        #region propertyref

        [TypeConverter(typeof(DoubleAttConverter))]
        [System.ComponentModel.Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [Order(4)]
        [DoubleFormat("0.000 ", "", true)]    
        public double Real
        {
            get
            {
                return m_lfReal;
            }
            set
            {
                m_lfReal = value;
            }
        }

        //universal properties instead of get/set functions, beacause properties are supported by the PropertyGrid

        [Order(5)]
        [System.ComponentModel.Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.000 ", "", true)]
        public double Imag
        {
            get
            {
                return m_lfImag;
            }
            set
            {
                m_lfImag = value;
            }
        }

        [DoubleFormat("0.000 ", "", true)]
        [Order(0)]
        [TypeConverter(typeof(DoubleAttConverter))]
        [System.ComponentModel.Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        public double Abs
        {
            get
            {
                // Magnitude by Pythagoras; 3+j4 gives 5.
                return System.Math.Sqrt(m_lfReal * m_lfReal + m_lfImag * m_lfImag);
            }
        }


        [TypeConverter(typeof(DoubleAttConverter))]
        [System.ComponentModel.Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [Order(2)]
        [DoubleFormat("0.000 ", "°", false)]
        public double ArgDeg
        {
            get
            {
                // Follows ArgRad, so the range is -180 to 180 degrees; -1+j0 gives 180.
                return this.ArgRad / Math.PI * 180.0;
            }
        }

        [Order(3)]
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.000 ", "rad", false)]
        [System.ComponentModel.Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        public double ArgRad
        {
            get
            {
                // Atan2 with the imaginary part first gives the full-circle angle from -π to π.
                // For example, 0+j0 gives 0 and 0+j1 gives π/2.
                return Math.Atan2(m_lfImag, m_lfReal);
            }
        }

        [TypeConverter(typeof(DoubleAttConverter))]
        [System.ComponentModel.Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [DoubleFormat("0.000 ", "°", false)]
        public double ArgDegUnwrapped
        {
            get
            {
                // Stored apart from Real and Imag, so changing those does not update it. The value
                // is held in radians and converted on each access.
                return BodeMath.RadToDeg(mUnwrappedPhaseRad);
            }
            set
            {
                mUnwrappedPhaseRad = BodeMath.DegToRad(value);
            }
        }

        [TypeConverter(typeof(DoubleAttConverter))]
        [System.ComponentModel.Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [DoubleFormat("0.000 ", "rad", false)]
        public double ArgRadUnwrapped
        {
            get { return mUnwrappedPhaseRad; }
            set { mUnwrappedPhaseRad = value; }
        }
        #endregion propertyref
 
        //Operators :
        #region operators
        public static ComplexUI operator +(ComplexUI a, ComplexUI b)
        {
            // The sum keeps the unit of the left operand.
            if (IsNaN(a, b))
                return NaN;
            return new ComplexUI(a.Real + b.Real, a.Imag + b.Imag, a.Unit);
        }

        public static ComplexUI operator +(double f, ComplexUI a)
        {
            if (IsNaN(a) || double.IsNaN(f))
                return NaN;
            return new ComplexUI(a.Real + f, a.Imag, a.Unit);
        }

        public static ComplexUI operator -(ComplexUI a, ComplexUI b)
        {
            if (IsNaN(a, b))
                return NaN;
            // Operators built with the two-argument constructor, such as this difference, negation
            // and the scalar products and quotients, have an empty unit. The double-first forms of
            // + and - keep the operand's unit.
            return new ComplexUI(a.Real - b.Real, a.Imag - b.Imag);
        }

        public static ComplexUI operator -(ComplexUI a)
        {
            if (IsNaN(a))
                return NaN;
            return new ComplexUI(-a.Real, -a.Imag);
        }

        public static ComplexUI operator -(double f, ComplexUI a)
        {
            if (IsNaN(a) || double.IsNaN(f))
                return NaN;
            return new ComplexUI(f - a.Real, -a.Imag, a.Unit);
        }

        public static ComplexUI operator *(ComplexUI a, double b)
        {
            if (IsNaN(a) || double.IsNaN(b))
                return NaN;
            return new ComplexUI(a.Real * b, a.Imag * b);
        }

        public static ComplexUI operator /(ComplexUI a, double b)
        {
            if (IsNaN(a) || double.IsNaN(b))
                return NaN;
            // Division by zero is not caught and follows IEEE rules. (1+j1)/0 gives infinite parts
            // and (0+j0)/0 gives NaN parts, and neither becomes the shared NaN.
            return new ComplexUI(a.Real / b, a.Imag / b);
        }

        public static ComplexUI operator *(double b, ComplexUI a)
        {
            if (IsNaN(a) || double.IsNaN(b))
                return NaN;
            return new ComplexUI(a.Real * b, a.Imag * b);
        }

        public static ComplexUI operator *(ComplexUI a, ComplexUI b)
        {
            if (IsNaN(a, b))
                return NaN;
            // (a+jb)(c+jd) = (ac-bd) + j(ad+bc), so (1+j)(1-j) gives 2+j0.
            return new ComplexUI(a.Real * b.Real - a.Imag * b.Imag, a.Real * b.Imag + a.Imag * b.Real);
        }

        public static ComplexUI operator /(ComplexUI a, ComplexUI b)
        {
            if (IsNaN(a, b))
                return NaN;
            // Multiplies a by the conjugate of b and divides by |b|². For (1+j)/(1+j) this gives
            // (1+1)/2 = 1 and (-1+1)/2 = 0. A zero b divides by zero and yields NaN or infinite
            // parts.
            return new ComplexUI
                        (
                        (a.Real * b.Real + a.Imag * b.Imag) / (b.Real * b.Real + b.Imag * b.Imag),
                        (-a.Real * b.Imag + b.Real * a.Imag) / (b.Real * b.Real + b.Imag * b.Imag)
                        );
        }
        public static ComplexUI operator /(double a, ComplexUI b)
        {
            if (IsNaN(b) || double.IsNaN(a))
                return NaN;
            // The scalar times the reciprocal conj(b)/|b|², so 1/(0+j1) gives 0-j1.
            return new ComplexUI
                        (
                        (b.Real * a) / (b.Real * b.Real + b.Imag * b.Imag),
                        (-b.Imag * a) / (b.Real * b.Real + b.Imag * b.Imag)
                        );
        }
        #endregion operators

        #region xml stuff

        /// <summary>
        /// Opens a Complex element with Real, Imag and Unit attributes in this order, which
        /// ReadXMLStart relies on. XmlConvert writes culture-independent numbers. The element stays
        /// open so a derived class can add content before WriteXMLEnd closes it.
        /// </summary>
        protected void WriteXMLStart(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(ComplexUI.xmlComplex);
            writer.WriteAttributeString(ComplexUI.xmlReal, System.Xml.XmlConvert.ToString(this.m_lfReal));
            writer.WriteAttributeString(ComplexUI.xmlImag, System.Xml.XmlConvert.ToString(this.m_lfImag));
            writer.WriteAttributeString(ComplexUI.xmlUnit, this.m_szUnit);
        }
        protected void WriteXMLEnd(System.Xml.XmlWriter writer)
        {
            writer.WriteEndElement();
        }
        
        protected void ReadXMLStart(System.Xml.XmlReader reader)
        {
            // Attributes are read by position, not by name, so they must stay in the order Real,
            // Imag, Unit that WriteXMLStart uses. Unit goes through the Unit setter like the
            // constructors. The unwrapped phase is not stored and keeps its current value.
            if (!reader.IsStartElement(ComplexUI.xmlComplex)) { throw new System.Xml.XmlException("Wrong start element for ComplexUI type."); }
            reader.MoveToFirstAttribute();
            this.m_lfReal =XmlHelper.XmlStringToDouble(reader.ReadContentAsString());
            reader.MoveToNextAttribute();
            this.m_lfImag = XmlHelper.XmlStringToDouble(reader.ReadContentAsString());
            reader.MoveToNextAttribute();
            this.Unit = reader.ReadContentAsString();
        }

        /// <summary>
        /// Writes a complete Complex element with no content. A derived class overriding this can
        /// write extra content between the start and end helpers.
        /// </summary>
        public virtual void WriteToXML(System.Xml.XmlWriter writer)
        {
            this.WriteXMLStart(writer);
            this.WriteXMLEnd(writer);
        }

        public virtual void LoadFromXML(System.Xml.XmlReader reader)
        {
            // After ReadXMLStart the reader still sits on the last attribute. Read moves it to the
            // next node, which for the empty element written above is whatever follows that
            // element.
            this.ReadXMLStart(reader);
            reader.Read();
        }
        #endregion xml wtuff


    }

    /// <summary>
    /// A complex value whose default is 1+j0 rather than 0+j0, adding the magnitude in decibels.
    /// </summary>
    public class ComplexDB : ComplexUI
    {
        public ComplexDB() : base(1.0,0.0,"")
        {
        
        }
        public ComplexDB(double real, double imag): base(real,imag,"")
        {

        }
        /// <summary>
        /// The implicit base constructor first sets 0+j0 and an empty unit. Each part is then
        /// copied from a, including the unwrapped phase.
        /// </summary>
        public ComplexDB(ComplexUI a)
        {
            this.Real = a.Real;
            this.Imag = a.Imag;
            this.Unit = a.Unit;
            this.ArgRadUnwrapped = a.ArgRadUnwrapped;
        }
        public ComplexDB(string unit):base(1.0,0.0,unit)
        {

        }

        [DoubleFormat("0.000 ", "dB", true)]
        [Order(1)]
        [System.ComponentModel.Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [TypeConverter(typeof(DoubleAttConverter))]
        public double AbsDB
        {
            get
            {
                // 20·log10|z|, so magnitude 10 gives 20 dB, 1 gives 0 dB and 0 gives negative
                // infinity.
                return 20*System.Math.Log10(Abs);
            }
        }
    }
}
