/*
 * Exposes the VSWR of a complex value as a read-only property-grid entry, computed from the value
 * inherited from ComplexDB. One constructor copies the real part, imaginary part and unit from a
 * ComplexUI.
 */
using System.ComponentModel;

using System.Drawing.Design;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI.Editor;

namespace Velteto.BodeAnalyzer.Helper
{
    public class ComplexDBVswr : ComplexDB
    {
        /// <summary>
        /// The default value is 1 + 0i.
        /// </summary>
        public ComplexDBVswr()
            : base(1, 0)
        {
        }
        public ComplexDBVswr(double real, double imag)
            : base(real, imag)
        {
        }

        public ComplexDBVswr(ComplexUI a)
        {

            this.Real = a.Real;
            this.Imag = a.Imag;
            this.Unit = a.Unit;
        }


        [Editor(typeof(TextEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(DoubleAttConverter))]
        [Order(6)]
        [DoubleFormat("0.000 ", "", true)]
        public double VSWR
        {
            get
            {
                // There is no backing field, so CalcVswr runs again on every read.
                return CalcVswr();
            }
        }


    }
}
