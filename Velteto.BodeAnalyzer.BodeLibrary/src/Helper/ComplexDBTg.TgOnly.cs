#region Using Directives

using System;
using System.ComponentModel;
using System.Xml;

using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.UI.TypeConverter;
using Velteto.BodeAnalyzer.UI.Editor;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI.Attributes;

using Velteto.BodeAnalyzer.Helper;


#endregion

namespace Velteto.BodeAnalyzer.Helper
{
	/// <summary>
	/// Zusammenfassung für ComplexDBTg.
	/// </summary>
	public class ComplexDBTg : ComplexDB
	{
        #region members

        /// <summary>
        /// Tg
        /// </summary>
        private double mTg;

        #endregion

        #region XML Serializer

            /// <summary>
            /// This is the fourth attribute of the Complex element, after Real, Imag and Unit.
            /// </summary>
            protected const string xmlTg= "Tg";

            /// <summary>
            /// Write the compact class to a xml stream
            /// </summary>
            /// <param name="writer"></param>
            public override void WriteToXML(XmlWriter writer)
            {
                WriteXMLStart(writer);

                // Written between start and end, so Tg sits on the same element right after Unit.
                writer.WriteAttributeString(xmlTg, XmlConvert.ToString(mTg));

                WriteXMLEnd(writer);

            }

            /// <summary>
            /// Read the contact class from a xml stream
            /// </summary>
            /// <param name="reader"></param>
            public override void LoadFromXML(XmlReader reader)
            {
                ReadXMLStart(reader);

                // ReadXMLStart leaves the reader on Unit, and this step moves it on to Tg. Tg must
                // therefore be the fourth attribute.
                reader.MoveToNextAttribute();

                mTg = reader.ReadContentAsDouble();

                reader.Read();
            }

        #endregion

        #region Constructors

        /// <summary>
		/// Default
		/// </summary>
		public ComplexDBTg() : base()
		{
            mTg = 0;
		}

        /// <summary>
        /// constructor with real , imag
        /// </summary>
        /// <param name="real"></param>
        /// <param name="imag"></param>
        public ComplexDBTg(double real, double imag)
            : base(real, imag)
        {
            mTg = 0;
        }

        /// <summary>
        /// constructor with real , imag
        /// </summary>
        /// <param name="real"></param>
        /// <param name="imag"></param>
        public ComplexDBTg(double real, double imag, double Tg)
            : base(real, imag)
        {
            mTg = Tg;
        }

		/// <summary>
		/// A plain ComplexUI has no delay, so Tg starts at 0.
		/// </summary>
		public ComplexDBTg(ComplexUI a) : base()
		{
			Real = a.Real;
			Imag = a.Imag;
            Unit = a.Unit;
            mTg = 0;
		}

        public ComplexDBTg(ComplexDBTg a)
            : base()
        {
            Real = a.Real;
            Imag = a.Imag;
            Unit = a.Unit;
            mTg = a.mTg;
        }

        


        /// <summary>
        /// division operator: n_Real = (a.Real*b.Real + a.Imag*b.Imag) / |b|² ; n_Imag = (a.Imag*b.Real - a.Real*b.Imag) / |b|² ; Tg = a.Tg - b.Tg
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static ComplexDBTg operator /(ComplexDBTg a, ComplexDBTg b)
        {

            // Example for the delay: Tg 0.5 divided by Tg 0.2 gives Tg 0.3. A divisor of 0+0j
            // gives NaN or infinite parts.
            return new ComplexDBTg((a.Real * b.Real + a.Imag * b.Imag) /
                (b.Real * b.Real + b.Imag * b.Imag),
                (-a.Real * b.Imag + b.Real * a.Imag) /
                (b.Real * b.Real + b.Imag * b.Imag),
                a.Tg - b.Tg);

        }

        /// <summary>
        /// contructor with unit
        /// </summary>
        /// <param name="unit"></param>
        public ComplexDBTg(String unit)
            : base(unit)
        {
            mTg = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Time delay of complex value
        /// </summary>
        [TypeConverter(typeof(Velteto.BodeAnalyzer.UI.Converter.DoubleAttConverter))]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [Order(1)]
        [DoubleFormat("0.00 ", "s", false)]
        public double Tg
        {
            get
            {
                return mTg;
            }
            set
            {
                mTg  = value;
            }
        }

        #endregion

    }
}
