#region Using Directives

using System;
using System.ComponentModel;


using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.UI.TypeConverter;
using Velteto.BodeAnalyzer.UI.Editor;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI.Attributes;


#endregion

namespace Velteto.BodeAnalyzer.Helper
{
    /// <summary>
    /// Complex value class
    /// contains a complex user interface with different polar and complex inputs
    /// </summary>
    /// 
    public class ComplexDB : ComplexUI
    {
        #region Constructors

        /// <summary>
        /// default
        /// </summary>
        public ComplexDB() : base(1, 0, "")
        {
        }

        /// <summary>
        /// constructor with real , imag
        /// </summary>
        /// <param name="real"></param>
        /// <param name="imag"></param>
        public ComplexDB(double real, double imag)
            : base(real, imag, "")
        {

        }

        /// <summary>
        /// Runs the parameterless ComplexUI constructor first, then takes a's parts and unit. a
        /// must not be null.
        /// </summary>
        public ComplexDB(ComplexUI a)
        {
            Real = a.Real;
            Imag = a.Imag;
            Unit = a.Unit;
        }

        /// <summary>
        /// contructor with unit
        /// </summary>
        /// <param name="unit"></param>
        public ComplexDB(String unit)
            : base(1.0, 0.0, unit)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// AbsDB of complex value
        /// </summary>
        [TypeConverter(typeof(Velteto.BodeAnalyzer.UI.Converter.DoubleAttConverter))]
        [DoubleFormat("0.000 ", "dB", true)]
        [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
        [Order(1)]
        public double AbsDB
        {
            get
            {
                // Example: Abs 10 gives 20 dB and Abs 0.5 gives about -6.02 dB. A zero value gives
                // negative infinity.
                return 20 * System.Math.Log10(this.Abs);
            }
        }

        #endregion
    }
}
