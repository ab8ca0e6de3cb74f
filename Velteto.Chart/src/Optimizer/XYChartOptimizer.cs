/*
 * Tracks the X and Y values fed for up to two traces and derives axis ranges from them, reporting
 * each range through OptimizeEvent. For each trace, Init builds subset-by-point grids that hold
 * the latest X and Y, plus has-value flags. FeedData overwrites a slot and keeps a per-trace
 * sorted bag of all stored values in step with the grid. The public Optimize reads the full X and
 * Y extent from the ends of those bags. OptimizeX and OptimizeY scan the grids for points whose
 * other coordinate lies in a given window. FeedData, Init and the Optimize methods hold mLock, and
 * the event is raised while that lock is held.
 */
using System;
using System.Collections.Generic;
using Wintellect.PowerCollections;

namespace Velteto.Chart.Optimizer
{
    /// <summary>
    /// Implementation of IOptimizer interface
    /// </summary>
    public class XYChartOptimizer : IOptimizer
    {
        private IChartPanel mChartPanel = null;

        private bool mActivated;

        private int mNumberOfPoints;
        private int mNumberOfSubsets;

        private double mShrinkHysteresis;

        /// <summary>
        /// Per trace (index traceNumber - 1), every X or Y value currently stored in the grid, kept
        /// sorted with duplicates, so the smallest is at index 0 and the largest at Count - 1.
        /// </summary>
        private OrderedBag<double>[] mSortedValuesX;
        private OrderedBag<double>[] mSortedValuesY;

        /// <summary>
        /// Per trace, a [subset, point] grid of the latest X fed for that slot; unfed slots hold 0,
        /// which is why the has-value grids exist.
        /// </summary>
        private double[][,] mClusterX;

        private double[][,] mClusterY;

        /// <summary>
        /// True once a slot has received a value; FeedData uses this to know an old value must
        /// leave the sorted bag, and the range scan uses it to know which slots are real.
        /// </summary>
        private bool[][,] mClusterXHasValue;
        private bool[][,] mClusterYHasValue;

        /// <summary>
        /// A coordinate equal to its null value is treated as missing and is not stored.
        /// </summary>
        private double mNullDataValueX;
        private double mNullDataValueY;

        private object mLock;

        public event EventHandler<OptimizeEventArgs> OptimizeEvent;

        public XYChartOptimizer(IChartPanel panel, double nullDataValueX, double nullDataValueY)
        {
            mLock = new object();
            mChartPanel = panel;
            mNullDataValueX = nullDataValueX;
            mNullDataValueY = nullDataValueY;

            // default values
            mNumberOfSubsets = 3;
            // These defaults stand until Init is called; no grids are created here, so
            // IsInitialized is false until then.
            mNumberOfPoints = 201;
            mActivated = false;
            mShrinkHysteresis = 0.01;
        }

        #region public accessors

        /// <summary>
        /// Always false, so the Optimize methods run only when called with forceOptimize true;
        /// setting Activated alone changes nothing.
        /// </summary>
        public bool SupportingAutoOptimize { get { return false;   } }

        public bool Activated
        {
            get { return mActivated; }
            set
            {
                mActivated = value;
            }
        }
        public double AutoShrinkHysteresis
        {
            get { return mShrinkHysteresis; }
            set { mShrinkHysteresis = value; }
        }

        public int NumberOfPoints
        {
            get
            {
                return mNumberOfPoints;
            }
        }

        public int NumberOfSubsets
        {
            get
            {
                return mNumberOfSubsets;
            }
        }

        public double NullDataValueX
        {
            get { return mNullDataValueX; }
            set
            {
                // A changed null value re-runs Init for both traces with the current counts, which
                // discards all data fed so far. The counts are those of the last Init call,
                // whichever trace it was for.
                if (mNullDataValueX != value)
                {
                    mNullDataValueX = value;
                    Init(1, NumberOfPoints, NumberOfSubsets);
                    Init(2, NumberOfPoints, NumberOfSubsets);
                }
            }
        }

        public double NullDataValueY
        {
            get { return mNullDataValueY; }
            set
            {
                if (mNullDataValueY != value)
                {
                    mNullDataValueY = value;
                    Init(1, NumberOfPoints, NumberOfSubsets);
                    Init(2, NumberOfPoints, NumberOfSubsets);
                }
            }
        }

        public bool IsInitialized
        {
            get
            {
                // True once Init has run for either trace, since the first call creates the outer
                // arrays for both; the other trace's entries can still be null, which
                // GetIsInitialized checks.
                if (mSortedValuesX == null || mClusterX == null || mClusterXHasValue == null)
                    return false;
                if (mSortedValuesY == null || mClusterY == null || mClusterYHasValue == null)
                    return false;
                return true;
            }
        }

        public bool GetIsInitialized(int traceIndex, int subset, int valueIndex)
        {
            if (IsInitialized)
            {
                // traceIndex is zero-based here. Each grid must exist for that trace and be large
                // enough for subset and valueIndex, so a slot outside the sizes from Init is
                // refused rather than written.
                if (mClusterX.Length > traceIndex && mClusterXHasValue.Length > traceIndex &&
                    mClusterY.Length > traceIndex && mClusterYHasValue.Length > traceIndex)
                {
                    if (mClusterX[traceIndex] != null && mClusterX[traceIndex].GetLength(0) > subset && mClusterX[traceIndex].GetLength(1) > valueIndex &&
                        mClusterXHasValue[traceIndex] != null && mClusterXHasValue[traceIndex].GetLength(0) > subset && mClusterXHasValue[traceIndex].GetLength(1) > valueIndex &&
                        mClusterY[traceIndex] != null && mClusterY[traceIndex].GetLength(0) > subset && mClusterY[traceIndex].GetLength(1) > valueIndex &&
                        mClusterYHasValue[traceIndex] != null && mClusterYHasValue[traceIndex].GetLength(0) > subset && mClusterYHasValue[traceIndex].GetLength(1) > valueIndex)
                        return true;
                    return false;
                }
                return false;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Optimizes a x-y-plot by calulating the Min/Max X/Y-Values
        /// </summary>
        public void Optimize(int traceNumber, bool forceOptimize = false)
        {
            lock (mLock)
            {
                if (IsInitialized)
                {
                    if ((Activated && SupportingAutoOptimize) || forceOptimize)
                    {
                        // Runs inside CheckForChanges under mLock; the extent covers every stored
                        // value of the trace across all subsets, read from the ends of the sorted
                        // bags.
                        Func<double[]> minMaxCalc = () =>
                        {
                            int trIdx = traceNumber - 1;

                            double minX = double.MaxValue;
                            double maxX = double.MinValue;

                            double minY = double.MaxValue;
                            double maxY = double.MinValue;

                            // Null when the trace has no X or no Y yet, so no event is raised.
                            if (mSortedValuesX == null || mSortedValuesX[trIdx] == null || mSortedValuesX[trIdx].Count == 0)
                                return null;

                            if (mSortedValuesY == null || mSortedValuesY[trIdx] == null || mSortedValuesY[trIdx].Count == 0)
                                return null;

                            minX = mSortedValuesX[trIdx][0];
                            maxX = mSortedValuesX[trIdx][mSortedValuesX[trIdx].Count - 1];
                            minY = mSortedValuesY[trIdx][0];
                            maxY = mSortedValuesY[trIdx][mSortedValuesY[trIdx].Count - 1];

                            return new[] { minX, maxX, minY, maxY };
                        };

                        CheckForChanges(traceNumber, minMaxCalc, OptimizeDirection.XY);
                    }
                }
            }
        }

        /// <summary>
        /// is used to restrict a x-y-plot by the Min/Max Y-Value between a start and stopValue. Pay attention: there is no reset restriction.
        /// </summary>
        /// <param name="traceNumber"></param>
        /// <param name="startY">start-value</param>
        /// <param name="stopY">stop-value</param>
        public void OptimizeX(int traceNumber, double startY, double stopY, bool forceOptimize = false)
        {
            // Passes areXValues false: points are selected by their Y lying in startY..stopY, and
            // the event reports their X extent with that window as the Y range.
            Optimize(traceNumber, startY, stopY, OptimizeDirection.X, false, forceOptimize);
        }

        /// <summary>
        /// is used to restrict a x-y-plot by the Min/Max X-Value between a start and stopValue. Pay attention: there is no reset restriction.
        /// </summary>
        /// <param name="traceNumber"></param>
        /// <param name="startX">start-value</param>
        /// <param name="stopX">stop-value</param>
        public void OptimizeY(int traceNumber, double startX, double stopX, bool forceOptimize = false)
        {
            // Passes areXValues true: points are selected by X in startX..stopX, and their Y
            // values give the Y range.
            Optimize(traceNumber, startX, stopX, OptimizeDirection.Y, true, forceOptimize);
        }
        #region data feeders

        public bool FeedData(int index, double x, double y, int traceNumber, short subset)
        {
            lock (mLock)
            {
                try
                {
                    // traceNumber is 1-based; trace 1 uses index 0.
                    int trIdx = traceNumber - 1;
                    if (GetIsInitialized(trIdx, subset, index))
                    {
                        double valueX = x;
                        double valueY = y;

                        int valueIdx = index;

                        // Each coordinate is handled on its own: a null X leaves the slot's old X
                        // in place while a real Y is still stored.
                        if (valueX != NullDataValueX)
                        {
                            // An overwritten slot removes one copy of its old value before the new
                            // one is added, so the bag mirrors the grid. Example: a slot holding 4
                            // that is fed 6 turns the bag {1, 4, 4} into {1, 4, 6}.
                            if (mClusterXHasValue[trIdx][subset, valueIdx])
                            {
                                double oldValueX = mClusterX[trIdx][subset, valueIdx];
                                mSortedValuesX[trIdx].Remove(oldValueX);
                            }
                            mSortedValuesX[trIdx].Add(valueX);
                            mClusterX[trIdx][subset, valueIdx] = valueX;
                            mClusterXHasValue[trIdx][subset, valueIdx] = true;
                        }

                        if (valueY != NullDataValueY)
                        {
                            if (mClusterYHasValue[trIdx][subset, valueIdx])
                            {
                                double oldValueY = mClusterY[trIdx][subset, valueIdx];
                                mSortedValuesY[trIdx].Remove(oldValueY);
                            }

                            mSortedValuesY[trIdx].Add(valueY);
                            mClusterY[trIdx][subset, valueIdx] = valueY;
                            mClusterYHasValue[trIdx][subset, valueIdx] = true;
                        }

                        return true;
                    }
                    // Refused when the trace, subset or index lies outside the grids built by
                    // Init.
                    return false;
                }
                catch (Exception)
                {
                    // Any exception, for example from a negative index that passes the upper-bound
                    // checks, is reported as false instead of propagating.
                    return false;
                }
            }
        }

        public void Init(int traceNumber, int numberOfPoints, int numberOfSubsets)
        {
            lock (mLock)
            {
                // Both traces share these counts, so they report the most recent Init; each
                // trace's grids keep the size they were built with.
                mNumberOfSubsets = numberOfSubsets;
                mNumberOfPoints = numberOfPoints;

                mNumberOfSubsets = numberOfSubsets;
                mNumberOfPoints = numberOfPoints;
                var trIdx = traceNumber - 1;

                // Only traces 1 and 2 exist, matching the two-element outer arrays.
                if (trIdx < 0 || trIdx > 1)
                {
                    throw new ArgumentOutOfRangeException("Init: traceNumber");
                }
                if (numberOfPoints <= 0)
                {
                    throw new ArgumentOutOfRangeException("Init: numberOfPoints");
                }
                if (numberOfSubsets <= 0)
                {
                    throw new ArgumentOutOfRangeException("Init: numberOfSubsets");
                }

                // The first Init creates both outer bag arrays but fills only this trace; later
                // calls empty or create this trace's bags and leave the other trace alone.
                if (mSortedValuesX == null)
                {
                    mSortedValuesX = new OrderedBag<double>[2];
                    mSortedValuesX[trIdx] = new OrderedBag<double>();
                    mSortedValuesY = new OrderedBag<double>[2];
                    mSortedValuesY[trIdx] = new OrderedBag<double>();
                }
                else
                {
                    if (mSortedValuesX[trIdx] != null)
                    {
                        mSortedValuesX[trIdx].Clear();
                    }
                    else
                    {
                        mSortedValuesX[trIdx] = new OrderedBag<double>();
                    }

                    if (mSortedValuesY[trIdx] != null)
                    {
                        mSortedValuesY[trIdx].Clear();
                    }
                    else
                    {
                        mSortedValuesY[trIdx] = new OrderedBag<double>();
                    }
                }

                if (mClusterX == null)
                {
                    mClusterX = new double[2][,];
                    mClusterXHasValue = new bool[2][,];
                }
                if (mClusterY == null)
                {
                    mClusterY = new double[2][,];
                    mClusterYHasValue = new bool[2][,];
                }

                // The new grids start all zero with no has-value flags, so everything fed earlier
                // for this trace is dropped along with the cleared bags.
                mClusterX[trIdx] = new double[numberOfSubsets, mNumberOfPoints];
                mClusterXHasValue[trIdx] = new bool[numberOfSubsets, mNumberOfPoints];
                mClusterY[trIdx] = new double[numberOfSubsets, mNumberOfPoints];
                mClusterYHasValue[trIdx] = new bool[numberOfSubsets, mNumberOfPoints];
            }
        }
        #endregion

        #region private methods

        private double GetMaxXValue(int traceNumber)
        {
            int tempidx = traceNumber - 1;
            if (mSortedValuesX != null && mSortedValuesX.Length >= traceNumber && mSortedValuesX[tempidx].Count > 0)
                return mSortedValuesX[tempidx][mSortedValuesX[tempidx].Count-1];
            else
                return double.NaN;
        }
        private double GetMaxYValue(int traceNumber)
        {
            int tempidx = traceNumber - 1;

            if (mSortedValuesY != null && mSortedValuesY.Length >= traceNumber && mSortedValuesY[tempidx].Count > 0)
                return mSortedValuesY[tempidx][mSortedValuesY[tempidx].Count - 1];
            else
                return double.NaN;
        }
        private double GetMinXValue(int traceNumber)
        {
            int tempidx = traceNumber - 1;

            if (mSortedValuesX != null && mSortedValuesX.Length >= traceNumber && mSortedValuesX[tempidx].Count > 0)
                return mSortedValuesX[tempidx][0];
            else
                return double.NaN;
        }
        private double GetMinYValue(int traceNumber)
        {

            int tempidx = traceNumber - 1;

            if (mSortedValuesY != null && mSortedValuesY.Length >= traceNumber && mSortedValuesY[tempidx].Count > 0)
                return mSortedValuesY[tempidx][0];
            else
                return double.NaN;
        }
        /// <summary>
        /// searchX true selects points by X and reads their Y; false does the reverse.
        /// GetSearchNullValue and GetValueNullValue pair up in the same way.
        /// </summary>
        private double[,] GetSearchCluster(int trIndex, bool searchX)
        {
            if (searchX)
                return mClusterX[trIndex];
            else
                return mClusterY[trIndex];
        }
        private double[,] GetValueCluster(int trIndex, bool searchX)
        {
            if (searchX)
                return mClusterY[trIndex];
            else
                return mClusterX[trIndex];
        }
        private double GetSearchNullValue(bool searchX)
        {
            if (searchX)
                return NullDataValueX;
            else
                return NullDataValueY;
        }
        private double GetValueNullValue(bool searchX)
        {
            if (searchX)
                return NullDataValueY;
            else
                return NullDataValueX;
        }
        /// <summary>
        /// A slot counts only when both X and Y have been fed, so a half-filled slot never enters a
        /// range.
        /// </summary>
        private bool HasClusterValue(int trIndex, int subset, int idx)
        {
            return mClusterYHasValue[trIndex][subset, idx] && mClusterXHasValue[trIndex][subset, idx];
        }
        /// <summary>
        /// Like the public Optimize this path holds mLock, so FeedData and Init cannot change
        /// the clusters during the scan.
        /// </summary>
        private void Optimize(int traceNumber, double startValue, double stopValue, OptimizeDirection optimizeDirection, bool areXValues = true, bool forceOptimize = false)
        {
            lock (mLock)
            {

            if (!IsInitialized)
                return;

            bool isXaxis = areXValues;


            if ((Activated && SupportingAutoOptimize) || forceOptimize)
            {
                var trIdx = traceNumber - 1;
                Func<double[]> minMaxCalc = () =>
                    {
                        if (!IsInitialized)
                            return null;

                        double min = double.MaxValue;
                        double max = double.MinValue;
                        bool hasValue = false;

                        // A slot counts when its search coordinate is not null and passes
                        // IsBetween for the window, when both coordinates were fed, and when its
                        // value coordinate is not null. Example with areXValues true: points (1,
                        // 5), (2, 9), (3, 7) and window 1.5..3.5 keep the last two, giving min 7,
                        // max 9 and the array {1.5, 3.5, 7, 9}.
                        for (int i = 0; i < GetSearchCluster(trIdx, isXaxis).GetLength(0); ++i)
                        {
                            for (int j = 0; j < GetSearchCluster(trIdx, isXaxis).GetLength(1); ++j)
                            {
                                if (GetSearchCluster(trIdx, isXaxis)[i, j] != GetSearchNullValue(isXaxis) &&
                                    GetSearchCluster(trIdx, isXaxis)[i, j].IsBetween(startValue, stopValue, true) &&
                                    HasClusterValue(trIdx, i, j) &&
                                    GetValueCluster(trIdx, isXaxis)[i, j] != GetValueNullValue(isXaxis))
                                {
                                    min = Math.Min(min, GetValueCluster(trIdx, isXaxis)[i, j]);
                                    max = Math.Max(max, GetValueCluster(trIdx, isXaxis)[i, j]);
                                    hasValue = true;
                                }
                            }
                        }

                        // No matching point gives null, so no event is raised.
                        if (!hasValue)
                            return null;

                        // The window becomes the searched axis's range and the found extent the
                        // other axis's, in the order minX, maxX, minY, maxY.
                        if (isXaxis)
                            return new[] { startValue, stopValue, min, max };
                        else
                            return new[] { min, max, startValue, stopValue };
                    };

                CheckForChanges(traceNumber, minMaxCalc, optimizeDirection);
            }
            }
        }

        private void CheckForChanges(int traceNumber, Func<double[]> minMaxCalc, OptimizeDirection optimizeDirection)
        {
            double minX = 0;
            double maxX = 0;
            double minY = 0;
            double maxY = 0;

            int trIdx = traceNumber - 1;

            // Nothing is computed until the trace has at least one stored X and one stored Y, even
            // for a windowed search.
            if (mSortedValuesX == null || mSortedValuesX[trIdx] == null || mSortedValuesX[trIdx].Count == 0)
                return;

            if (mSortedValuesY == null || mSortedValuesY[trIdx] == null || mSortedValuesY[trIdx].Count == 0)
                return;

            var minMax = minMaxCalc();
            if (minMax != null && minMax.Length == 4)
            {
                // Each pair is put in order, so a window passed as 10..2 is reported as 2..10.
                minX = Math.Min(minMax[0], minMax[1]);
                maxX = Math.Max(minMax[0], minMax[1]);
                minY = Math.Min(minMax[2], minMax[3]);
                maxY = Math.Max(minMax[2], minMax[3]);

                // Raised whenever four values come back, with no comparison to an earlier range;
                // handlers run while the calling Optimize holds mLock.
                FireOnRangeChanged(this, new OptimizeEventArgs(traceNumber, minX, maxX, minY, maxY, optimizeDirection));
            }
        }

        private void FireOnRangeChanged(object sender, OptimizeEventArgs e)
        {
            if (OptimizeEvent != null)
                OptimizeEvent(sender, e);
        }
        #endregion
    }
}
