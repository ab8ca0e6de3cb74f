/*
 * Implements IOptimizer without doing any work. It ignores the panel and all fed data, reports
 * itself initialized with zero points and subsets, and never computes a range.
 */
using Wintellect.PowerCollections;
using System;

namespace Velteto.Chart.Optimizer
{
    public class DummyOptimizer : IOptimizer
    {
        private bool mActivated;

        public event EventHandler<OptimizeEventArgs> OptimizeEvent;

        public DummyOptimizer(IChartPanel panel)
        {

        }

        public void Init(int traceNumber, int numberOfPoints, int numberOfSubsets)
        {
        }

        #region public accessors

        /// <summary>
        /// Reads as NaN and ignores assignments; NullDataValueX and NullDataValueY behave the same
        /// way.
        /// </summary>
        public double AutoShrinkHysteresis { get { return double.NaN; } set {; } }

        public bool SupportingAutoOptimize
        {
            get { return false;}
        }

        public int NumberOfPoints
        {
            get { return 0; }
        }

        public int NumberOfSubsets
        {
            get { return 0; }
        }

        /// <summary>
        /// Stored and returned as set, with no effect on any other member.
        /// </summary>
        public bool Activated
        {
            get { return mActivated; }
            set
            {
                mActivated = value;
            }
        }

        public double NullDataValueX
        {
            get { return double.NaN; }
            set { }
        }

        public double NullDataValueY
        {
            get { return double.NaN; }
            set { }
        }

        public bool IsInitialized
        {
            // Always true, matching FeedData, which accepts every call and stores nothing.
            get { return true; }
        }

        public bool GetIsInitialized(int traceIndex, int subset, int valueIndex)
        {
            return IsInitialized;
        }

        public int GetNumberOfSubsets(int traceNumber)
        {
            return 0;
        }

        #endregion


        #region optimizers
        /// <summary>
        /// Optimize, OptimizeX and OptimizeY return at once, so none of them raises OptimizeEvent.
        /// </summary>
        public void Optimize(int traceNumber, bool forceOptimize = false)
        {
        }

        public void OptimizeX(int traceNumber, double startY, double stopY, bool forceOptimize = false)
        {
        }

        public void OptimizeY(int traceNumber, double startY, double stopY, bool forceOptimize = false)
        {
        }
        #endregion


        #region data feeders

        public bool FeedData(Array data, int traceNumber, short subset)
        {
            return true;
        }

        #endregion

        public bool FeedData(int index, double x, double y, int traceNumber, short subset)
        {
            return true;
        }

        private void FireOnRangeChanged(object sender, OptimizeEventArgs e)
        {
            if (OptimizeEvent != null)
                OptimizeEvent(sender, e);
        }
    }
}
