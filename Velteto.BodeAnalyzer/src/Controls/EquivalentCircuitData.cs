using System;
using System.ComponentModel;
using System.Linq;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI.Attributes;


/*! \ingroup UI
*  @{
*/

namespace Velteto.BodeAnalyzer.Controls
{
    /// <summary>
    /// Class holding the data to be represented in the ui for the equivalent circuit.
    /// </summary>
    class EquivalentCircuitData : GlobalizedObject
    {
        #region private properties

        /// <summary>
        /// the type of the circuit
        /// </summary>
        private CircuitType mCircuitType;


        /// <summary>
        /// The value as complex number (to be indicated in the ui)
        /// </summary>
        private ComplexUI mValue = new ComplexUI();


        /// <summary>
        /// The current omega resulting from the current frequency and thecurrent impedance (to be indicated in the UI)
        /// </summary>
        private double mOmega = 6e6;


        /// <summary>
        /// The reactance (to be indicated in the ui)
        /// </summary>
        private ReactanceType mReactance;
        #endregion

        #region public properties	



        /// <summary>
        /// The complex value to calculate the equivalent circuit. will be indicated
        /// in the ui too.
        /// </summary>
        public ComplexUI Value
        {
            get { return mValue; }
        }

        /// <summary>
        /// The quality factor
        /// </summary>
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormatAttribute("0.000 ", "", true)]
        public double Q
        {
            // The ratio is the same in both circuit types. A Real of zero yields infinity, and
            // zero over zero yields NaN.
            get { return Math.Abs(mValue.Imag / mValue.Real); }
        }

        /// <summary>
        /// The capacitance
        /// </summary>
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormatAttribute("0.000 ", "F", true)]
        public double C
        {
            get
            {
                // Example, serial at 1 kHz with Imag = -1591.55: C = 1/(6283.19 * 1591.55), about
                // 100 nF. An Imag of zero gives infinity.
                if (mCircuitType == CircuitType.Serial)
                    return Math.Abs(1.0 / (mOmega * mValue.Imag));
                else if (mCircuitType == CircuitType.Parallel)
                    return Math.Abs(mValue.Imag / mOmega);
                else
                    return 0.001;
            }
        }

        /// <summary>
        /// the inductance
        /// </summary>
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormatAttribute("0.000 ", "H", true)]
        public double L
        {
            get
            {
                // Before SetNewValue is called, the field's preset omega is used.
                if (mCircuitType == CircuitType.Serial)
                    return Math.Abs(mValue.Imag / mOmega);
                else if (mCircuitType == CircuitType.Parallel)
                    return Math.Abs(1.0 / (mOmega * mValue.Imag));
                else
                    return 0.001;
            }
        }



        /// <summary>
        /// the resistance
        /// </summary>
        [TypeConverter(typeof(DoubleAttConverter))]
        [DoubleFormatAttribute("0.000 ", "Ω", true)]
        public double R
        {
            get
            {
                // Parallel mode returns 1/Real, the resistance of the conductance; a Real of zero
                // gives infinity. Serial R keeps its sign while C and L are taken as absolute
                // values.
                if (mCircuitType == CircuitType.Serial)
                    return mValue.Real;
                else if (mCircuitType == CircuitType.Parallel)
                    return 1.0 / mValue.Real;
                else
                    return 50;
            }
        }


        /// <summary>
        /// the reactance
        /// </summary>
        public ReactanceType Reactance
        {
            get { return mReactance; }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">the circuit type</param>
        public EquivalentCircuitData(CircuitType type)
            : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
        {
            mCircuitType = type;
        }

        /// <summary>
        /// Sets the new value
        /// </summary>
        /// <param name="val">the ew value</param>
        /// <param name="freq">the current frequnecy</param>
        public void SetNewValue(ComplexUI val, double freq)
        {
            // The value is stored as given, not copied, so later changes to val show up in every
            // derived property.
            mValue = val;
            // Example: 1 kHz gives an omega of about 6283.19 rad/s.
            mOmega = 2 * Math.PI * freq;
            if (mCircuitType == CircuitType.Serial)
            {
                if (mValue.Imag < 0)
                    mReactance = ReactanceType.Capacitive;
                else
                    mReactance = ReactanceType.Inductive;
            }
            else if (mCircuitType == CircuitType.Parallel)
            {
                // Parallel mode treats Real and Imag as conductance and susceptance, so the sign
                // rule is the reverse of serial mode. An Imag of exactly zero counts as capacitive
                // here and as inductive in serial mode.
                if (mValue.Imag < 0)
                    mReactance = ReactanceType.Inductive;
                else
                    mReactance = ReactanceType.Capacitive;
            }
        }
    }
}

/** @}*/
