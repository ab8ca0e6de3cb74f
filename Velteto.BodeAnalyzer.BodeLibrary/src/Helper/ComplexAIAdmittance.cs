/*
 * Treats its own complex value as an admittance and reports the series resistance, inductance and
 * capacitance of the equivalent impedance. Both constructors build the base value first, then
 * store its reciprocal in Z with this value's Tg and frequency, and the three overridden
 * properties all read from that stored reciprocal.
 */
using System.ComponentModel;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.BodeAnalyzer.Helper
{
    public class ComplexAIAdmittance : ComplexDBTg
    {
       
        /// <summary>
        /// Reciprocal computed once in the constructor; later changes to Real, Imag or f on this
        /// object do not update it.
        /// </summary>
        private ComplexDBTg Z;
        public ComplexAIAdmittance(ComplexDBTg a) : base(a)
        {

            Z = new ComplexDBTg(1 / this) {f = a.f};
            Z.Tg = a.Tg;
        }

        public ComplexAIAdmittance(double real, double imag, double Tg, double frequency) : base(real, imag, Tg, frequency)
        {

            Z = new ComplexDBTg(1 / this) {f = frequency};
            Z.Tg = Tg;
        }
        [TypeConverter(typeof(DoubleAttConverter))]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [DoubleFormat("0.000 ", "Ohm", true)]
        public override double Rs
        {

            // Unlike the base Rs, no frequency check is made here, so the real part of Z is
            // returned even when f is the -1 sentinel.
            get
            {
                double value = Z.Real;
                

                return value;
            }
        }


        [DoubleFormat("0.000 ", "H", true)]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [TypeConverter(typeof(DoubleAttConverter))]
        public override double Ls
        {
            // Delegates to Z's own Ls, so the frequency copied into Z decides the result.
            get
            {
                return Z.Ls;
            }
        }


        [TypeConverter(typeof(DoubleAttConverter))]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [DoubleFormat("0.000 ", "F", true)]
        public override double Cs
        {
            get
            {
                return Z.Cs;
            }
        }

    }
}
