/*
 * Represents a complex number stored in Cartesian form with a unit string, and derives its
 * magnitude and angle as read-only properties for a property grid. The attributes on each property
 * pick its converter, editor, display order and DoubleFormat, and the Unit setter pushes the unit
 * into the DoubleFormat attributes of Real, Imag and Abs so that formatted values carry it. XML
 * writing and reading are split into Start and End steps so a derived class can add its own
 * attributes in between, as ComplexDBTg does with Tg. The arithmetic operators build new instances
 * and leave their operands unchanged.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Xml;

using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.UI.TypeConverter;
using Velteto.BodeAnalyzer.UI.Editor;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Globalization;

using Velteto.BodeAnalyzer.Helper;


#endregion

namespace Velteto.BodeAnalyzer.Helper
{
    /// <summary>
    /// Complex value class
    /// contains a complex user interface with different polar and complex inputs
    /// </summary>
    /// 
    [System.Diagnostics.DebuggerDisplay("{Abs}∠{ArgDeg}°; {Real}+j{Imag}")]
    public class ComplexUI : GlobalizedObject, ICustomXMLSerializable
    {
        #region members

        /// <summary>
        /// imag part
        /// </summary>
        private double m_lfImag;

        /// <summary>
        /// real part
        /// </summary>
        private double m_lfReal;

        /// <summary>
        /// additional unit string
        /// </summary>
        private string m_szUnit; 
        
        #endregion

        #region XML Serialializer

                /// <summary>
                /// The reader takes attributes by position, not by name, so Real, Imag and Unit
                /// must stay in the order WriteXMLStart writes them.
                /// </summary>
                public const string xmlComplex = "Complex";

                public const string xmlReal= "Real";
                public const string xmlImag = "Imag";
                public const string xmlUnit= "Unit";

                /// <summary>
                /// Opens the Complex element and writes the three base attributes but leaves the
                /// element open, so a subclass can append attributes before WriteXMLEnd closes it.
                /// </summary>
                protected void WriteXMLStart(XmlWriter writer)
                {
                    writer.WriteStartElement(xmlComplex);

                    writer.WriteAttributeString(xmlReal, XmlConvert.ToString(m_lfReal));
                    writer.WriteAttributeString(xmlImag, XmlConvert.ToString(m_lfImag));
                    writer.WriteAttributeString(xmlUnit, m_szUnit);
                }

                protected void WriteXMLEnd(XmlWriter writer)
                {
                    writer.WriteEndElement();
                }

                protected void ReadXMLStart(XmlReader reader)
                {
                    // The reader must already be on a Complex start element; anything else is
                    // rejected before any field is changed.
                    if (!reader.IsStartElement(xmlComplex))
                        throw new System.Xml.XmlException("Wrong start element for ComplexUI type.");

                    // Attributes are read by position: first Real, then Imag, then Unit, in the
                    // order WriteXMLStart writes them.
                    reader.MoveToFirstAttribute();

                    m_lfReal = reader.ReadContentAsDouble();
                    reader.MoveToNextAttribute();
                    m_lfImag = reader.ReadContentAsDouble();
                    reader.MoveToNextAttribute();
                    // Unit is set through its property so the DoubleFormat attributes get the
                    // loaded unit. The reader is left on the Unit attribute, so a subclass can
                    // continue with MoveToNextAttribute.
                    Unit = reader.ReadContentAsString();
                }

                /// <summary>
                /// Write the compact class to a xml stream
                /// </summary>
                /// <param name="writer"></param>
                public virtual void WriteToXML(XmlWriter writer)
                {
                    WriteXMLStart(writer);

                    WriteXMLEnd(writer);
                }

                /// <summary>
                /// Read the contact class from a xml stream
                /// </summary>
                /// <param name="reader"></param>
                public virtual void LoadFromXML(XmlReader reader)
                {
                    ReadXMLStart(reader);

                    // Moves past the Complex element so the caller's reader stands on the
                    // following node.
                    reader.Read();
                }

        #endregion

        #region Constructors

        /// <summary>
        /// default
        /// </summary>
        public ComplexUI() : base(null, "Velteto.BodeAnalyzer.BodeLibrary.Helper")
        {
            // The default value is 0+0j with an empty unit. In every constructor Unit is set
            // through its property so that the format attributes are updated too.
            m_lfReal = 0;
            m_lfImag = 0;
            Unit = "";
        }

        /// <summary>
        /// constructor with unit
        /// </summary>
        /// <param name="unit"></param>
        public ComplexUI(string unit)
            : base(null, "Velteto.BodeAnalyzer.BodeLibrary.Helper")
        {
            m_lfReal = 0;
            m_lfImag = 0;
            Unit = unit;
        }

        /// <summary>
        /// constructor with real , imag
        /// </summary>
        /// <param name="real"></param>
        /// <param name="imag"></param>
        public ComplexUI(double real, double imag)
            : base(null, "Velteto.BodeAnalyzer.BodeLibrary.Helper")
        {
            m_lfReal = real;
            m_lfImag = imag;
            Unit = "";
        }

        /// <summary>
        /// constructor with real, imag, unit
        /// </summary>
        /// <param name="real"></param>
        /// <param name="imag"></param>
        /// <param name="unit"></param>
        public ComplexUI(double real, double imag, string unit)
            : base(null, "Velteto.BodeAnalyzer.BodeLibrary.Helper")
        {
            m_lfReal = real;
            m_lfImag = imag;
            Unit = unit;
        }

        /// <summary>
        /// copy values from another Complex type
        /// </summary>
        /// <param name="obj"></param>
        public void CopyValues(ComplexUI obj)
        {
            // Copies the Cartesian fields directly, then copies the unit through the setter so
            // this instance's format attributes follow it.
            m_lfReal = obj.m_lfReal;
            m_lfImag = obj.m_lfImag;

            Unit = obj.Unit;
        }

        #endregion

        #region Properties

        public string Unit
        {
            get
            {
                return m_szUnit;
            }
            set
            {
                m_szUnit = value;

                // Goes through this instance's properties and rewrites the Unit of the
                // DoubleFormatAttribute on Real, Imag and Abs. ArgDeg and ArgRad keep their fixed
                // "°" and "rad". The converters read these attributes when formatting, so with
                // Unit "V" a Real of 1500 shows as "1.500 kV".
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this, true);

                foreach (PropertyDescriptor prop in props)
                {
                    if (prop.Name == xmlReal || prop.Name == xmlImag || prop.Name == "Abs")
                    {
                        foreach (Attribute att in prop.Attributes)
                        {
                            if (att is DoubleFormatAttribute)
                            {
                                (att as DoubleFormatAttribute).Unit = m_szUnit;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// polar constructor
        /// </summary>
        /// <param name="abs"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static ComplexDB Polar(double abs, double arg)
        {
            // Builds the value from a magnitude and an angle in radians, as a ComplexDB with an
            // empty unit. For example, Polar(2, Math.PI/2) gives about 0+2j, since the cosine
            // leaves a tiny rounding remainder.
            ComplexDB z = new ComplexDB();
            z.m_lfReal = abs * Math.Cos(arg);
            z.m_lfImag = abs * Math.Sin(arg);

            return z;
        }

        /// <summary>
        /// Real portion of complex value
        /// </summary>
        [DoubleFormat("0.000 ", "", true)]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [Order(4)]
        [TypeConverter(typeof(DoubleAttConverter))]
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

        /// <summary>
        /// Imaginary portion of complex value
        /// </summary>
        [Order(5)]
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.000 ", "", true)]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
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

        /// <summary>
        /// absolute of complex value
        /// </summary>
        [DoubleFormat("0.000 ", "", true)]
        [Order(0)]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [TypeConverter(typeof(DoubleAttConverter))]
        public double Abs
        {
            get
            {
                // Worked out again on every read, e.g. 3+4j gives 5.
                return Math.Sqrt(m_lfReal * m_lfReal + m_lfImag * m_lfImag);
            }
        }

        /// <summary>
        /// arg of complex value in degrees
        /// </summary>
        [Order(2)]
        [DoubleFormat("0.000 ", "°", false)]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [TypeConverter(typeof(DoubleAttConverter))]
        public double ArgDeg
        {
            get
            {
                // Converts ArgRad to degrees, e.g. -1+0j gives π rad and so 180°.
                return ArgRad / Math.PI * 180;
            }
        }

        /// <summary>
        /// arg of complex value in radiant
        /// </summary>
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [DoubleFormat("0.000 ", "rad", false)]
        [TypeConverter(typeof(DoubleAttConverter))]
        [Order(3)]
        public double ArgRad
        {
            get
            {
                // Atan2 takes Imag first and picks the quadrant from both signs, giving an angle
                // in (-π, π]. For 0+0j it gives 0.
                return Math.Atan2(m_lfImag, m_lfReal);
            }
        }

        #endregion

        #region operators

        /// <summary>
        /// Only the two + operators and double-minus-complex copy a.Unit into their result. Every
        /// other operator uses the two-argument constructor, so its result has an empty unit.
        /// </summary>
        public static ComplexUI operator +(ComplexUI a, ComplexUI b)
        {
            return new ComplexUI(a.Real + b.Real, a.Imag + b.Imag, a.Unit);
        }

        public static ComplexUI operator +(double f, ComplexUI a)
        {
            return new ComplexUI(a.Real + f, a.Imag, a.Unit);
        }

        public static ComplexUI operator -(ComplexUI a, ComplexUI b)
        {
            return new ComplexUI(a.Real - b.Real, a.Imag - b.Imag);
        }

        public static ComplexUI operator -(ComplexUI a)
        {
            return new ComplexUI(-a.Real, -a.Imag);
        }

        public static ComplexUI operator -(double f, ComplexUI a)
        {
            return new ComplexUI(f - a.Real, -a.Imag, a.Unit);
        }

        public static ComplexUI operator *(ComplexUI a, double b)
        {
            return new ComplexUI(a.Real * b, a.Imag * b);
        }

        public static ComplexUI operator /(ComplexUI a, double b)
        {
            return new ComplexUI(a.Real / b, a.Imag / b);
        }

        public static ComplexUI operator *(double b, ComplexUI a)
        {
            return new ComplexUI(a.Real * b, a.Imag * b);
        }

        public static ComplexUI operator *(ComplexUI a, ComplexUI b)
        {
            // Forms (ac - bd) + j(ad + bc), e.g. (1+2j)*(3+4j) = -5+10j.
            return new ComplexUI(a.Real * b.Real - a.Imag * b.Imag, a.Real * b.Imag + a.Imag * b.Real);
        }

        public static ComplexUI operator /(ComplexUI a, ComplexUI b)
        {
            // Multiplies a by the conjugate of b and divides by |b|², e.g. (1+2j)/(3+4j) =
            // (11+2j)/25 = 0.44+0.08j. If b is zero the denominator is zero, and double arithmetic
            // yields infinity or NaN parts instead of an exception.
            return new ComplexUI((a.Real * b.Real + a.Imag * b.Imag) /
                (b.Real * b.Real + b.Imag * b.Imag),
                (-a.Real * b.Imag + b.Real * a.Imag) /
                (b.Real * b.Real + b.Imag * b.Imag));
        }

        public static ComplexUI operator /(double a, ComplexUI b)
        {
            // Uses the same conjugate rule with a real numerator, e.g. 1/(0+2j) = 0-0.5j.
            return new ComplexUI(b.Real * a / (b.Real * b.Real + b.Imag * b.Imag),
                 -b.Imag * a / (b.Real * b.Real + b.Imag * b.Imag));
        }

        #endregion
    }
}
