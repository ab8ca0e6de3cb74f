// Stand-in for PerpetuumSoft.Framework.Drawing (outside report library): Vector and Unit as the program's
// report preview uses them.
using System;

namespace PerpetuumSoft.Framework.Drawing
{
    /// <summary>Length units; InternalUnit is the report's document unit (1/300 inch).</summary>
    public enum Unit
    {
        InternalUnit,
        Centimeter,
        Millimeter,
        Inch,
        Point
    }

    /// <summary>A pair of lengths, used both as a position (X, Y) and as a size (Width, Height).</summary>
    public struct Vector
    {
        private readonly double mX;
        private readonly double mY;

        public Vector(double x, double y)
        {
            mX = x;
            mY = y;
        }

        public double X { get { return mX; } }
        public double Y { get { return mY; } }
        public double Width { get { return mX; } }
        public double Height { get { return mY; } }

        public Vector ConvertUnits(Unit from, Unit to)
        {
            double factor = InchesPer(from) / InchesPer(to);
            return new Vector(mX * factor, mY * factor);
        }

        private static double InchesPer(Unit unit)
        {
            switch (unit)
            {
                case Unit.InternalUnit: return 1.0 / 300.0;
                case Unit.Centimeter: return 1.0 / 2.54;
                case Unit.Millimeter: return 1.0 / 25.4;
                case Unit.Point: return 1.0 / 72.0;
                default: return 1.0;
            }
        }
    }
}
