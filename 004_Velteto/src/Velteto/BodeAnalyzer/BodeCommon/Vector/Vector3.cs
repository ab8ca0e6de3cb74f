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
    }
}
