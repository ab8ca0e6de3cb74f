// Stand-in for Mehroz's Fraction class (Mehroz.Fraction): a reduced fraction built from a double,
// with the members the chart calls (constructor from double, Numerator, Denominator).
using System;

namespace Mehroz
{
    public class Fraction
    {
        /// <summary>Builds the reduced fraction closest to value (continued fractions, denominator up to 10^9).</summary>
        public Fraction(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value)) throw new ArgumentException("value");
            int sign = value < 0 ? -1 : 1;
            double x = Math.Abs(value);
            long h0 = 0, h1 = 1, k0 = 1, k1 = 0;
            double rest = x;
            for (int i = 0; i < 40; i++)
            {
                long a = (long)Math.Floor(rest);
                long h2 = a * h1 + h0, k2 = a * k1 + k0;
                if (k2 > 1000000000L) break;
                h0 = h1; h1 = h2; k0 = k1; k1 = k2;
                double frac = rest - a;
                if (frac < 1e-12 || Math.Abs((double)h1 / k1 - x) < 1e-12 * Math.Max(1, x)) break;
                rest = 1 / frac;
            }
            Numerator = sign * h1;
            Denominator = k1;
        }

        public long Numerator { get; }
        public long Denominator { get; }
    }
}
