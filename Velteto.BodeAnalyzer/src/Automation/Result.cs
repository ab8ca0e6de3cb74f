/*
 * Wraps one complex measurement value together with its frequency and exposes the derived
 * quantities through IAutoResult. Each quantity other than Frequency and NullDataValue is read
 * from the wrapped value on every access, and a NaN there is replaced by the result's null-data
 * value, so automation clients can receive a chosen placeholder instead of NaN. With the default
 * placeholder of NaN the substitution changes nothing. All members are explicit interface
 * implementations, so they are reachable only through an IAutoResult reference.
 */
using System;
using System.Runtime.InteropServices;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Automation
{
    [Guid("4090176C-F16E-4853-BC0E-F951CA7D52C3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class Result : IAutoResult
    {
        private ComplexDBTg mValue;
        private double mFrequency = 0;
        /// <summary>
        /// This is the placeholder returned in place of NaN, and it may itself be NaN. The
        /// constructor always overwrites the initial value.
        /// </summary>
        private double mNullDataValue = double.NaN;

        /// <summary>
        /// The placeholder is only stored here. Substitution happens later, on each read.
        /// </summary>
        public Result(ComplexDBTg val, double freq, double nullDataValue)
        {
            mNullDataValue = nullDataValue;
            mValue = val;
            mFrequency = freq;
        }

        /// <summary>
        /// Frequency is returned as given, with no NaN substitution.
        /// </summary>
        double IAutoResult.Frequency
        {
            get { return mFrequency; }
        }

        double IAutoResult.Real
        {
            get 
            {
                // Example: with a placeholder of -999, a NaN real part reads as -999 while 2.5
                // reads as 2.5. Every quantity below follows the same rule.
                if (double.IsNaN(mValue.Real))
                    return mNullDataValue;

                return mValue.Real;
            }
        }

        double IAutoResult.Imag
        {
            get 
            {
                if (double.IsNaN(mValue.Imag))
                    return mNullDataValue;

                return mValue.Imag;
            } 
        }

        /// <summary>
        /// Abs is the default target of LinearDeviation and InterpolatedDeviation, so when the
        /// magnitude is NaN those checks compare against the placeholder.
        /// </summary>
        double IAutoResult.Abs
        {
            get 
            {
                if (double.IsNaN(mValue.Abs))
                    return mNullDataValue;

                return mValue.Abs;
            }
        }

        double IAutoResult.AbsDB
        {
            get 
            {
                if (double.IsNaN(mValue.AbsDB))
                    return mNullDataValue;

                return mValue.AbsDB;
            }
        }

        double IAutoResult.ArgDeg
        {
            get 
            {
                if (double.IsNaN(mValue.ArgDeg))
                    return mNullDataValue;

                return mValue.ArgDeg;
            }
        }

        double IAutoResult.ArgDegUnwrapped
        {
            get 
            {
                if (double.IsNaN(mValue.ArgDegUnwrapped))
                    return mNullDataValue;

                return mValue.ArgDegUnwrapped;
            } 
        }

        double IAutoResult.ArgRad
        {
            get 
            {
                if (double.IsNaN(mValue.ArgRad))
                    return mNullDataValue;

                return mValue.ArgRad;
            }
        }

        double IAutoResult.ArgRadUnwrapped
        {
            get 
            {
                if (double.IsNaN(mValue.ArgRadUnwrapped))
                    return mNullDataValue;

                return mValue.ArgRadUnwrapped;
            }
        }

        double IAutoResult.Tg
        {
            get 
            {
                if (double.IsNaN(mValue.Tg))
                    return mNullDataValue;

                return mValue.Tg;
            }
        }

        double IAutoResult.VSWR
        {
            get 
            {
                if (double.IsNaN(mValue.VSWR))
                    return mNullDataValue;

                return mValue.VSWR;
            }
        }

        double IAutoResult.Rs
        {
            get 
            {
                if (double.IsNaN(mValue.Rs))
                    return mNullDataValue;

                return mValue.Rs;
            }
        }

        double IAutoResult.Ls
        {
            get 
            {
                if (double.IsNaN(mValue.Ls))
                    return mNullDataValue;

                return mValue.Ls;
            }
        }

        double IAutoResult.Cs
        {
            get 
            {
                if (double.IsNaN(mValue.Cs))
                    return mNullDataValue;

                return mValue.Cs;
            }
        }

        double IAutoResult.Rp
        {
            get 
            {
                if (double.IsNaN(mValue.Rp))
                    return mNullDataValue;

                return mValue.Rp;
            }
        }

        double IAutoResult.Lp
        {
            get 
            {
                if (double.IsNaN(mValue.Lp))
                    return mNullDataValue;

                return mValue.Lp;
            }
        }

        double IAutoResult.Cp
        {
            get 
            {
                if (double.IsNaN(mValue.Cp))
                    return mNullDataValue;

                return mValue.Cp;
            }
        }

        double IAutoResult.Q
        {
            get 
            {
                if (double.IsNaN(mValue.Q))
                    return mNullDataValue;

                return mValue.Q;
            }
        }

        /// <summary>
        /// Because the check runs on every read, changing the placeholder here affects all later
        /// reads of all quantities, including values that were NaN from the start. ResultCollection
        /// uses this setter to push its own value to each item.
        /// </summary>
        double IAutoResult.NullDataValue
        {
            get
            {
                return mNullDataValue;
            }
            set
            {
                mNullDataValue = value;
            }
        }
    }
}
