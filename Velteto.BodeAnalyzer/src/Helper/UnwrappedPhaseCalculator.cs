/*
 * Computes unwrapped phase for a sequence of complex samples by adding BodeMath.Arg of each sample
 * divided by its predecessor onto the predecessor's stored unwrapped phase.
 * CalculateUnwrappedPhase handles one index from its left neighbour's ArgRadUnwrapped.
 * RecalculateUnwrappedPhasesFromScratch walks an array in order and writes each result back, so
 * every step reads the value the previous step just stored. Optional lower and upper index bounds
 * limit where this runs; outside them the sample's plain ArgRad is returned.
 */
using Velteto.BodeAnalyzer.BodeLibrary;

namespace Velteto.BodeAnalyzer.Helper
{
    /// <summary>
    /// Calculates unwrapped phase values within an optional index range.
    /// </summary>
    public class UnwrappedPhaseCalculator
    {
        protected double mPhiUnwrappedLast;
        private bool mUseUpperBound;
        private bool mUseLowerBound;
        private int mLowerIndex;
        protected int mLastIndex = -1;
        protected Complex mGLast = default(Complex);
        private int mUpperIndex = 16501;

        public int LowerIndex
        {
            get { return mLowerIndex; }
            set { mLowerIndex = value; }
        }

        public int UpperIndex
        {
            get { return mUpperIndex; }
            set { mUpperIndex = value; }
        }

        public bool UseLowerBound
        {
            get { return mUseLowerBound; }
            set { mUseLowerBound = value; }
        }

        public bool UseUpperBound
        {
            get { return mUseUpperBound; }
            set { mUseUpperBound = value; }
        }

        public UnwrappedPhaseCalculator()
        {
            mLastIndex = -1;
            mGLast = default(Complex);
            mPhiUnwrappedLast = 0d;
        }

        protected double CalcUnwrappedHelper(int k, int startIndex, int stopIndex, double phiLast, Complex last, Complex current)
        {
            double result = 0d;
            bool inRange = true;
            bool isStart = false;

            // A disabled bound widens the range to 0..int.MaxValue, so without a lower bound index
            // 0 becomes the start.
            startIndex = mUseLowerBound ? startIndex : 0;
            stopIndex = mUseUpperBound ? stopIndex : int.MaxValue;

            inRange = Velteto.Chart.MathExtensions.IsBetween(k, startIndex, stopIndex, true);
            // Example: with UseLowerBound and LowerIndex 10, k=10 restarts from Arg of its own
            // value, and k=11 builds on the phase stored at k=10.
            if (inRange && k == startIndex)
            {
                isStart = true;
            }

            if (inRange)
            {
                if (isStart)
                {
                    result = BodeMath.Arg(current.Real, current.Imag);
                }
                else
                {
                    // A near-zero predecessor would make the ratio meaningless, so the previous
                    // unwrapped phase is carried forward unchanged.
                    if (last.Abs < 1e-15)
                    {
                        result = phiLast;
                    }
                    else
                    {
                        Complex ratio = current / last;
                        result = phiLast + BodeMath.Arg(ratio.Real, ratio.Imag);
                    }
                }
            }
            else
            {
                result = current.ArgRad;
            }
            return result;
        }

        public double CalculateUnwrappedPhase(int index, ComplexDBTg valIndex, ComplexDBTg valLeft)
        {
            // A null sample yields NaN; for a null left neighbour that NaN is then stored into the
            // current sample by the recalculation loop.
            if (ReferenceEquals(valIndex, null) || ReferenceEquals(valLeft, null))
            {
                return double.NaN;
            }

            double result = 0d;
            result = CalcUnwrappedHelper(index, mLowerIndex, mUpperIndex, valLeft.ArgRadUnwrapped,
                new Complex(valLeft.Real, valLeft.Imag), new Complex(valIndex.Real, valIndex.Imag));
            return result;
        }

        public double RecalculateUnwrappedPhasesFromScratch(int index, ComplexDBTg[] values)
        {
            if (values != null)
            {
                double phase = double.NaN;
                for (int i = 0; i < values.Length; i++)
                {
                    // Index 0 passes itself as its left neighbour; with no lower bound it is the
                    // start index and gets Arg of its own value.
                    phase = CalculateUnwrappedPhase(i, values[i], i == 0 ? values[i] : values[i - 1]);
                    if (!ReferenceEquals(values[i], null))
                    {
                        values[i].ArgRadUnwrapped = phase;
                    }
                }
            }
            // Results are written into the array itself; the return value is NaN in every case.
            return double.NaN;
        }
    }
}
