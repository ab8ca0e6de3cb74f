/*
 * Carries the X, Y and RY ranges of a chart range change as three settable event properties.
 */
using System;

namespace Velteto.Chart
{
    public class ChartRangeChangedEventArgs : EventArgs
    {
        // Private data members...
        private Range x;
        private Range y;
        private Range rY;

        // Constructor...
        public ChartRangeChangedEventArgs(Range x, Range y, Range rY)
        {
            // The ranges are stored as passed, with no null check.
            this.x = x;
            this.y = y;
            this.rY = rY;
        }

        public Range X
        {
            get { return x; }
            set { x = value; }
        }

        public Range Y
        {
            get { return y; }
            set { y = value; }
        }

        public Range RY
        {
            get { return rY; }
            set { rY = value; }
        }
    }
}
