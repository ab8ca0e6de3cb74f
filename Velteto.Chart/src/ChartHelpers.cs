using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeLibrary;

namespace Velteto.Chart
{
    public enum RoundMode
    {
        ToNearest,
        Floor,
        Ceiling
    }

    /// <summary>Which end of a range a value is rounded for: a begin rounds down, an end up (outwards).</summary>
    public enum RoundDirection
    {
        Begin,
        End
    }

    public enum DrawDirection
    {
        LeftToRight,
        RightToLeft
    }

    public enum AnnotationPointType
    {
        Midpoint,
        BottomLeft
    }

    /// <summary>Columns of the cursor grid.</summary>
    public enum ColumnNames
    {
        FirstCursor = 0,
        Frequency = 1
    }

    /// <summary>Marker values for "no value" in the chart data.</summary>
    public static class ChartValues
    {
        public const double NCXVALUE = 0.0;
        public const double NCYVALUE = -1.0e30;
    }

    public static class ChartConstants
    {
        /// <summary>Y value the charts leave out (null data).</summary>
        public const double YNullDataValue = ChartValues.NCYVALUE;
    }

    /// <summary>Labels and frequencies an axis setup is made from.</summary>
    public class AxisConfiguration
    {
        public AxisConfiguration(string xLabel, string yLabel, double[] frequencies)
        {
            XLabel = xLabel;
            YLabel = yLabel;
            Frequencies = frequencies;
        }

        public string XLabel { get; private set; }
        public string YLabel { get; private set; }
        public double[] Frequencies { get; private set; }
    }

    public static class MathExtensions
    {
        /// <summary>True if value lies between a and b (inclusive, in either order).</summary>
        public static bool IsBetween(this double value, double a, double b)
        {
            return value >= Math.Min(a, b) && value <= Math.Max(a, b);
        }

        /// <summary>True if value lies between lower and upper; inclusive decides whether the bounds count.</summary>
        public static bool IsBetween<T>(this T value, T lower, T upper, bool inclusive) where T : IComparable<T>
        {
            int lo = value.CompareTo(lower), hi = value.CompareTo(upper);
            return inclusive ? lo >= 0 && hi <= 0 : lo > 0 && hi < 0;
        }

        /// <summary>
        /// Rounds value onto the grid of 10^exp. ToNearest rounds outwards to the nearest grid value
        /// that still encloses the range (a begin down, an end up), Floor always down and Ceiling
        /// always up. A null exp rounds at the value's own leading digit and returns that decade.
        /// Example: 140 as an end at exp 2 gives 200, as a begin 100.
        /// </summary>
        public static double Round(double value, ref int? exp, RoundDirection direction, RoundMode mode)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value;
            if (exp == null)
                exp = value == 0 ? 0 : (int)Math.Floor(Math.Log10(Math.Abs(value)));
            double step = Math.Pow(10, exp.Value);
            // Remove binary noise first, so that 0.3 / 0.1 counts as 3 and not 2.9999999999999996.
            double q = Math.Round(value / step, 9);
            double r;
            if (mode == RoundMode.Floor || (mode == RoundMode.ToNearest && direction == RoundDirection.Begin))
                r = Math.Floor(q);
            else
                r = Math.Ceiling(q);
            return Math.Round(r * step, Math.Max(0, Math.Min(15, -exp.Value)));
        }

        /// <summary>Rounds value to the given number of significant digits.</summary>
        public static double Round(double value, int digits, RoundDirection direction, RoundMode mode)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return value;
            int? exp = (int)Math.Floor(Math.Log10(Math.Abs(value))) - (digits - 1);
            return Round(value, ref exp, direction, mode);
        }

        /// <summary>
        /// Moves frequency by the fraction of a logarithmic sweep from start to stop: the result is
        /// frequency × (stop / start)^fraction. Example: 100 Hz with fraction 0.01 on 10 Hz…1 MHz
        /// (5 decades) gives 100 × 10^0.05 ≈ 112.2 Hz; a negative fraction moves down.
        /// </summary>
        public static double LogLinDelta(double frequency, double fraction, double start, double stop)
        {
            return frequency * Math.Pow(stop / start, fraction);
        }
    }

    public static class ColorExtensions
    {
        /// <summary>Black or white, whichever reads better on the colour.</summary>
        public static Color GetContrastForeColor(this Color color)
        {
            double luminance = 0.299 * color.R + 0.587 * color.G + 0.114 * color.B;
            return luminance > 140 ? Color.Black : Color.White;
        }
    }

    /// <summary>Label texts with the unicode symbols (Ohm, Pi) or with their plain-text stand-ins, which the clipboard fonts show.</summary>
    internal static class UnicodeLabels
    {
        public static void Swap(bool toUnicode, string[] texts)
        {
            if (texts == null)
                return;
            for (int i = 0; i < texts.Length; i++)
            {
                if (texts[i] == null)
                    continue;
                texts[i] = toUnicode
                    ? texts[i].Replace(UnicodeCharacters.OhmAlternative, UnicodeCharacters.Ohm).Replace(UnicodeCharacters.PiAlternative, UnicodeCharacters.Pi)
                    : texts[i].Replace(UnicodeCharacters.Ohm, UnicodeCharacters.OhmAlternative).Replace(UnicodeCharacters.Pi, UnicodeCharacters.PiAlternative);
            }
        }
    }

    internal static class EnumerableExtensions
    {
        /// <summary>Runs action on every element and returns the array.</summary>
        public static T[] ForEach<T>(this T[] source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
            return source;
        }

        /// <summary>The element with the largest key (default when empty).</summary>
        public static T MaxBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> key) where TKey : IComparable<TKey>
        {
            T best = default(T);
            bool first = true;
            foreach (T item in source)
            {
                if (first || key(item).CompareTo(key(best)) > 0)
                {
                    best = item;
                    first = false;
                }
            }
            return best;
        }
    }

    public static class EnumExtensions
    {
        /// <summary>Parses the name into the enum of the given example value (case-insensitive); the example when it fails.</summary>
        public static Enum ConvertEnum(Enum example, string name)
        {
            try
            {
                return (Enum)Enum.Parse(example.GetType(), name, true);
            }
            catch (ArgumentException)
            {
                return example;
            }
        }
    }

    public static class CustomCursors
    {
        /// <summary>Loads a (colour) cursor file.</summary>
        public static Cursor Create(string fileName)
        {
            using (var stream = System.IO.File.OpenRead(fileName))
            {
                return new Cursor(stream);
            }
        }
    }
}
