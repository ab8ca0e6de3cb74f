using System;

namespace Velteto.BodeAnalyzer.BodeCommon.Vector
{
    /// <summary>
    /// A rectangle in chart (double) coordinates, built as (top, left, width, height). With
    /// <see cref="Angle.Deg"/> the values are polar: Left/Width are angles in degrees.
    /// </summary>
    public class Recangle
    {
        public enum Angle
        {
            Rad,
            Deg
        }

        public Recangle(double top, double left, double width, double height)
            : this(top, left, width, height, Angle.Rad)
        {
        }

        public Recangle(double top, double left, double width, double height, Angle angle)
        {
            Top = top;
            Left = left;
            Width = width;
            Height = height;
            AngleUnit = angle;
        }

        public double Top { get; set; }
        public double Left { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public Angle AngleUnit { get; private set; }
    }
}
