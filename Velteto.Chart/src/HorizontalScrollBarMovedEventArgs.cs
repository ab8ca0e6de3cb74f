/*
 * Reports a horizontal scroll bar move for one trace as a left and right value; all three are set
 * once in the constructor and are read-only afterwards.
 */
using System;

namespace Velteto.Chart
{
    public class HorizontalScrollBarMovedEventArgs : EventArgs
    {
        private double mLeft;
        private double mRight;
        private int mTraceNumber;

        /// <summary>
        /// The trace number comes first, before left and right.
        /// </summary>
        public HorizontalScrollBarMovedEventArgs(int traceNumber, double left,
            double right)
        {
            mLeft = left;
            mRight = right;
            mTraceNumber = traceNumber;
        }

        public double Right
        {
            get { return mRight; }
        }

        public double Left
        {
            get { return mLeft; }
        }

        public int TraceNumber
        {
            get
            {
                return mTraceNumber;
            }
        }

    }
}
