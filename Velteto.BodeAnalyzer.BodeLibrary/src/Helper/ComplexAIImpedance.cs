/*
 * Treats its own complex value as an impedance and reports parallel resistance, inductance and
 * capacitance taken from the equivalent admittance. Both constructors store the reciprocal in Y
 * with this value's Tg and frequency, and the three overridden properties read from it.
 */
using System.ComponentModel;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.BodeAnalyzer.Helper
{
   public class ComplexAIImpedance:ComplexDBTg
    {

        /// <summary>
        /// Snapshot made at construction; it is not recomputed if this object's parts or frequency
        /// change later.
        /// </summary>
        private ComplexDBTg Y;
        public ComplexAIImpedance(ComplexDBTg a):base(a)
        {
            
            Y = new ComplexDBTg(1 / this) {f = a.f};
            Y.Tg = a.Tg;
        }

        public ComplexAIImpedance(double real, double imag, double Tg, double frequency):base(real, imag, Tg, frequency)
        {
            
            Y = new ComplexDBTg(1 / this) {f = frequency};
            Y.Tg = Tg;
        }
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormat("0.000 ", "Ohm", true)]
        public override double Rp
        {
           
            get
            {
                // Parallel resistance is the reciprocal of the admittance's real part, e.g. Y.Real
                // = 0.02 gives 50 Ohm; this path skips the frequency check that the base Rp
                // performs.
                double value = 1 / Y.Real;
                
               return value;
            }
        }


        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [DoubleFormat("0.000 ", "H", true)]
        [TypeConverter(typeof(DoubleAttConverter))]
        public override double Lp
        {
            get {
                // Delegates to Y's Lp, which uses the frequency copied into Y.
                double value  = Y.Lp;
               
                return value;
            }
        }


        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [DoubleFormat("0.000 ", "F", true)]
        [TypeConverter(typeof(DoubleAttConverter))]
        public override double Cp
        {
            get
            {
                return Y.Cp;
            }
        }
       
    }
}
