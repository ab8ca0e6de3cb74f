using System;

namespace Velteto.BodeAnalyzer.BodeCommon.Vector
{
    /// <summary>
    /// A vector of three double coordinates.
    /// </summary>
    public class Vector3
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// The vector's length.
        /// </summary>
        public double Abs()
        {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        /// <summary>
        /// The vector's length (same as Abs()).
        /// </summary>
        public double Magnitude
        {
            get { return Abs(); }
        }

        /// <summary>
        /// The unsigned angle between this vector and other, in radians (0 to π).
        /// </summary>
        public double Angle(Vector3 other)
        {
            double lengths = Abs() * other.Abs();
            if (lengths == 0)
                return 0;
            double cos = (X * other.X + Y * other.Y + Z * other.Z) / lengths;
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, cos)));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3 operator *(double factor, Vector3 v)
        {
            return new Vector3(factor * v.X, factor * v.Y, factor * v.Z);
        }
    }
}
