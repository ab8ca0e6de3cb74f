using System;

namespace Velteto.BodeAnalyzer.BodeCommon.Graphics
{
    /// <summary>Liang–Barsky clipping of a line segment against an axis-parallel rectangle.</summary>
    public class LiangBarskyClipping
    {
        private double xMin, yMin, xMax, yMax;

        /// <summary>Sets the clip rectangle from two opposite corners (any order).</summary>
        public void SetBoundingRectangle(double x1, double y1, double x2, double y2)
        {
            xMin = Math.Min(x1, x2);
            xMax = Math.Max(x1, x2);
            yMin = Math.Min(y1, y2);
            yMax = Math.Max(y1, y2);
        }

        /// <summary>
        /// Clips the segment (x0, y0)–(x1, y1) in place. Returns false (and leaves the points) if
        /// the segment lies completely outside.
        /// </summary>
        public bool ClipLine(ref double x0, ref double y0, ref double x1, ref double y1)
        {
            double dx = x1 - x0, dy = y1 - y0;
            double t0 = 0.0, t1 = 1.0;
            double[] p = { -dx, dx, -dy, dy };
            double[] q = { x0 - xMin, xMax - x0, y0 - yMin, yMax - y0 };
            for (int i = 0; i < 4; i++)
            {
                if (p[i] == 0)
                {
                    if (q[i] < 0)
                        return false;
                    continue;
                }
                double t = q[i] / p[i];
                if (p[i] < 0)
                {
                    if (t > t1) return false;
                    if (t > t0) t0 = t;
                }
                else
                {
                    if (t < t0) return false;
                    if (t < t1) t1 = t;
                }
            }
            double nx0 = x0 + t0 * dx, ny0 = y0 + t0 * dy;
            double nx1 = x0 + t1 * dx, ny1 = y0 + t1 * dy;
            x0 = nx0; y0 = ny0; x1 = nx1; y1 = ny1;
            return true;
        }
    }
}
