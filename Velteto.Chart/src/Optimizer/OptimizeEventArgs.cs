using System;

namespace Velteto.Chart.Optimizer
{
    /// <summary>
    /// A new axis range worked out by an optimizer for a trace: X from XStart to XEnd and the
    /// optimized axis from Start to End, in the given direction.
    /// </summary>
    public class OptimizeEventArgs : EventArgs
    {
        public OptimizeEventArgs(int traceNumber, double xStart, double xEnd, double start, double end, OptimizeDirection direction)
        {
            TraceNumber = traceNumber;
            XStart = xStart;
            XEnd = xEnd;
            Start = start;
            End = end;
            Direction = direction;
        }

        public int TraceNumber { get; private set; }
        public double XStart { get; private set; }
        public double XEnd { get; private set; }
        public double Start { get; private set; }
        public double End { get; private set; }
        public OptimizeDirection Direction { get; private set; }
    }
}
