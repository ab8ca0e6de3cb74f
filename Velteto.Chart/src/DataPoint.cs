using System.Drawing;

namespace Velteto.Chart
{
    /// <summary>A data point of a chart subset: value (X, Y) at point index Idx of subset Subset.</summary>
    public class DataPoint
    {
        public DataPoint()
        {
        }

        public DataPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public DataPoint(int idx, double y, int subset)
        {
            Idx = idx;
            Y = y;
            Subset = subset;
        }

        public DataPoint(double x, double y, int idx, int subset)
        {
            X = x;
            Y = y;
            Idx = idx;
            Subset = subset;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public int Idx { get; set; }
        public int Subset { get; set; }
    }

    /// <summary>A data point together with its pixel position in the chart.</summary>
    public class DataPointPixel : DataPoint
    {
        public DataPointPixel(double x, double y, int idx, int subset)
            : base(x, y, idx, subset)
        {
        }

        public DataPoint DataPoint { get { return this; } }
        public int PX { get; set; }
        public int PY { get; set; }
        public Point Point { get { return new Point(PX, PY); } }
    }
}
