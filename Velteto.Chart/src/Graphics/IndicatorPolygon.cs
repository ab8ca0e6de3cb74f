using System;
using Velteto.BodeAnalyzer.BodeCommon.Vector;

namespace Velteto.BodeAnalyzer.BodeCommon.Graphics
{
    /// <summary>Arrow head drawn at the tip of a vector in the vector charts.</summary>
    public class IndicatorPolygon
    {
        /// <summary>Share of the vector length the arrow head takes.</summary>
        private const double HeadShare = 0.1;

        /// <summary>Half opening angle of the arrow head in degrees.</summary>
        private const double HalfAngleDeg = 20.0;

        /// <summary>
        /// Corners of the arrow head at the tip of a vector from the origin: tip, left wing, right
        /// wing, tip. The head is 10 % of the vector's length, divided by the chart's zoom factor
        /// (1 = not zoomed) so that it keeps its size on screen.
        /// </summary>
        public Vector3[] getArrowPolygon(Vector3 tip, double zoomFactor)
        {
            double len = Math.Sqrt(tip.X * tip.X + tip.Y * tip.Y);
            double size = len * HeadShare / (zoomFactor > 0 ? zoomFactor : 1);
            double angle = Math.Atan2(tip.Y, tip.X);
            double half = HalfAngleDeg * Math.PI / 180.0;
            Vector3 left = new Vector3(tip.X - size * Math.Cos(angle - half), tip.Y - size * Math.Sin(angle - half), 0);
            Vector3 right = new Vector3(tip.X - size * Math.Cos(angle + half), tip.Y - size * Math.Sin(angle + half), 0);
            return new[] { new Vector3(tip.X, tip.Y, 0), left, right, new Vector3(tip.X, tip.Y, 0) };
        }
    }
}
