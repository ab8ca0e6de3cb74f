/*
 * Holds Result objects in order and offers one-based access, plus bulk extraction of the
 * frequencies or of any single quantity as arrays. Items are appended through Add and read back
 * cast to IAutoResult, which is needed because Result implements its members explicitly. The
 * collection keeps its own null-data value and copies it into every item only when NullDataValue
 * is changed.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Automation
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("E9087447-31A8-4299-9A2A-7B059212297B")]
    public class ResultCollection : System.Collections.CollectionBase, IAutoResults
    {
        private double mNullDataValue = double.NaN;

        public ResultCollection()
        {
            mNullDataValue = double.NaN;
        }

        /// <summary>
        /// Each item gets the placeholder passed here, which stays independent of the collection's
        /// NullDataValue until that property is next changed.
        /// </summary>
        public void Add(ComplexDBTg result, double frequency, double nullDataValue)
        {
            List.Add(new Result(result, frequency, nullDataValue));
        }

        /// <summary>
        /// Indexing is one-based: index 1 returns the first item, and index 0 maps to position -1,
        /// which the underlying list rejects with ArgumentOutOfRangeException.
        /// </summary>
        public IAutoResult this[int Index]
        {
            get
            {
                return (IAutoResult)List[Index - 1];
            }
        }

        /// <summary>
        /// Shifted to one-based like the indexer, so an item not in the list gives -1 + 1 = 0.
        /// </summary>
        public int IndexOf(object item)
        {
            return List.IndexOf(item) + 1;
        }

        public bool Contains(object item)
        {
            return List.Contains(item);
        }

        public double[] GetScaledFrequencies(double scalingFactor)
        {
            double[] arr = new double[List.Count];

            for (int i = 0; i < List.Count; i++)
            {
                // A zero factor yields positive infinity for every entry instead of dividing.
                // Example: a frequency of 2,000,000 scaled by 1,000,000 gives 2.
                if(scalingFactor == 0.0)
                    arr[i] = double.PositiveInfinity;
                else
                    arr[i] = ((IAutoResult)List[i]).Frequency / scalingFactor;
            }

            return arr;
        }

        public double[] GetFrequencies()
        {
            return GetScaledFrequencies(1.0);
        }

        /// <summary>
        /// Values pass through each Result's NaN substitution, and any type not handled below fills
        /// its entry with NaN.
        /// </summary>
        public double[] GetValues(ResultType type)
        {
            double[] arr = new double[List.Count];

            for (int i = 0; i < List.Count; i++)
            {
                switch (type)
                {
                    case ResultType.Abs: arr[i] = ((IAutoResult)List[i]).Abs; break;
                    case ResultType.AbsDB: arr[i] = ((IAutoResult)List[i]).AbsDB; break;
                    case ResultType.ArgDeg: arr[i] = ((IAutoResult)List[i]).ArgDeg; break;
                    case ResultType.ArgDegUnwrapped: arr[i] = ((IAutoResult)List[i]).ArgDegUnwrapped; break;
                    case ResultType.ArgRad: arr[i] = ((IAutoResult)List[i]).ArgRad; break;
                    case ResultType.ArgRadUnwrapped: arr[i] = ((IAutoResult)List[i]).ArgRadUnwrapped; break;
                    case ResultType.Imag: arr[i] = ((IAutoResult)List[i]).Imag; break;
                    case ResultType.Real: arr[i] = ((IAutoResult)List[i]).Real; break;
                    case ResultType.Tg: arr[i] = ((IAutoResult)List[i]).Tg; break;
                    case ResultType.VSWR: arr[i] = ((IAutoResult)List[i]).VSWR; break;
                    case ResultType.Frequency: arr[i] = ((IAutoResult)List[i]).Frequency; break;
                    case ResultType.Rs: arr[i] = ((IAutoResult)List[i]).Rs; break;
                    case ResultType.Ls: arr[i] = ((IAutoResult)List[i]).Ls; break;
                    case ResultType.Cs: arr[i] = ((IAutoResult)List[i]).Cs; break;
                    case ResultType.Rp: arr[i] = ((IAutoResult)List[i]).Rp; break;
                    case ResultType.Lp: arr[i] = ((IAutoResult)List[i]).Lp; break;
                    case ResultType.Cp: arr[i] = ((IAutoResult)List[i]).Cp; break;
                    case ResultType.Q: arr[i] = ((IAutoResult)List[i]).Q; break;
                    default: arr[i] = double.NaN; break;
                }
            }

            return arr;
        }

        public double NullDataValue
        {
            get { return mNullDataValue; }
            set
            {
                // Since NaN never equals NaN, setting NaN while the current value is NaN still
                // walks all items.
                if (mNullDataValue != value)
                {
                    mNullDataValue = value;
                    if (Count > 0)
                    {
                        for (int i = 0; i < Count; i++)
                        {
                            // i + 1 adapts the zero-based loop to the one-based indexer.
                            this[i + 1].NullDataValue = mNullDataValue;
                        }
                    }
                }
            }
        }
    }
}
