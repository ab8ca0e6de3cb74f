// Stand-in for the ProEssentials array wrappers, structs, event arguments and the flat Api
// (Gigasoft.ProEssentials chart library), holding the values the chart code sets.
using System;
using System.Collections.Generic;
using System.Drawing;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.Structs;

namespace Gigasoft.ProEssentials
{
    /// <summary>Growable one-dimensional property array: every index written keeps its value; unread indexes give default(T).</summary>
    public class OneDimensionalArray<T>
    {
        private readonly List<T> items = new List<T>();

        public T this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : default(T); }
            set
            {
                if (index < 0) throw new ArgumentOutOfRangeException("index");
                while (items.Count <= index) items.Add(default(T));
                items[index] = value;
            }
        }

        /// <summary>Number of elements written so far (highest index + 1).</summary>
        public int Length() { return items.Count; }

        public void Clear() { items.Clear(); }
    }

    public class OneDimensionalDoubleArray : OneDimensionalArray<double> { }
    public class OneDimensionalFloatArray : OneDimensionalArray<float> { }
    public class OneDimensionalIntegerArray : OneDimensionalArray<int> { }
    public class OneDimensionalStringArray : OneDimensionalArray<string> { }
    public class OneDimensionalBoolArray : OneDimensionalArray<bool> { }
    public class OneDimensionalColorArray : OneDimensionalArray<Color> { }
    public class OneDimensionalAnnotationInFrontArray : OneDimensionalArray<AnnotationInFront> { }
    public class OneDimensionalAnnotationHotSpotArray : OneDimensionalArray<AnnotationHotSpot> { }

    /// <summary>Growable [subset, point] array; its dimensions follow the chart's Subsets and Points.</summary>
    public class TwoDimensionalArray<T>
    {
        private T[,] data = new T[0, 0];
        private readonly Func<int> subsets;
        private readonly Func<int> points;

        internal TwoDimensionalArray(Func<int> subsets, Func<int> points)
        {
            this.subsets = subsets;
            this.points = points;
        }

        public T this[int subset, int point]
        {
            get
            {
                return subset >= 0 && point >= 0 && subset < data.GetLength(0) && point < data.GetLength(1) ? data[subset, point] : default(T);
            }
            set
            {
                if (subset < 0 || point < 0) throw new ArgumentOutOfRangeException();
                Ensure(subset + 1, point + 1);
                data[subset, point] = value;
            }
        }

        private void Ensure(int s, int p)
        {
            int s0 = data.GetLength(0), p0 = data.GetLength(1);
            if (s <= s0 && p <= p0) return;
            var n = new T[Math.Max(s, s0), Math.Max(p, p0)];
            for (int i = 0; i < s0; i++)
                for (int j = 0; j < p0; j++)
                    n[i, j] = data[i, j];
            data = n;
        }

        /// <summary>0: number of subsets, 1: number of points (as set on the chart, or as far as written).</summary>
        public int GetLength(int dimension)
        {
            int n = dimension == 0 ? subsets() : points();
            return n > 0 ? n : data.GetLength(dimension);
        }

        public int Length() { return GetLength(0) * GetLength(1); }

        public void Clear() { data = new T[0, 0]; }

        /// <summary>Writes values into the block that starts at the linear index start (subset * Points + point).</summary>
        internal void SetLinear(int start, int count, double[] values, double fill, Func<double, T> conv)
        {
            int pts = Math.Max(1, points());
            for (int k = 0; k < count; k++)
            {
                int lin = start + k;
                double v = values != null && k < values.Length ? values[k] : fill;
                this[lin / pts, lin % pts] = conv(v);
            }
        }
    }

    public class TwoDimensionalDoubleArray : TwoDimensionalArray<double>
    {
        internal TwoDimensionalDoubleArray(Func<int> s, Func<int> p) : base(s, p) { }
    }

    public class TwoDimensionalFloatArray : TwoDimensionalArray<float>
    {
        internal TwoDimensionalFloatArray(Func<int> s, Func<int> p) : base(s, p) { }
    }

    /// <summary>Base of the two chart controls.</summary>
    public abstract partial class PEBase : System.Windows.Forms.Control
    {
    }

    /// <summary>
    /// Stand-in for the library's flat property API. Handles come from PeSpecial.HObject; the
    /// property numbers are the ones the chart code uses (3013/3014 X/Y data, 3051 axis rectangle,
    /// 3283 zoom mode, …); every other number is stored and read back.
    /// </summary>
    public static class Api
    {
        internal const int PeXData = 3013, PeYData = 3014, PeRectAxis = 3051, PeZoomMode = 3283;
        internal const int PeZoomMinX = 3248, PeZoomMaxX = 3249, PeZoomMinY = 3284, PeZoomMaxY = 3285;

        private static readonly Dictionary<int, PEBase> charts = new Dictionary<int, PEBase>();
        private static int nextHandle = 1;

        internal static int Register(PEBase chart)
        {
            lock (charts)
            {
                int h = nextHandle++;
                charts[h] = chart;
                return h;
            }
        }

        internal static void Unregister(int h) { lock (charts) charts.Remove(h); }

        private static PEBase Chart(int h)
        {
            lock (charts)
            {
                PEBase c;
                if (!charts.TryGetValue(h, out c)) throw new ArgumentException("Unknown chart handle " + h);
                return c;
            }
        }

        public static int PEnget(int hObject, int property)
        {
            var c = Chart(hObject);
            if (property == PeZoomMode) return c.ZoomModeFlag ? 1 : 0;
            return Convert.ToInt32(c.GetRaw(property, 0));
        }

        public static void PEnset(int hObject, int property, int value)
        {
            var c = Chart(hObject);
            if (property == PeZoomMode) c.ZoomModeFlag = value != 0;
            else c.SetRaw(property, value);
            c.Invalidate();
        }

        public static void PEvgetW(int hObject, int property, ref double value)
        {
            var c = Chart(hObject);
            value = Convert.ToDouble(c.GetRaw(property, 0.0));
        }

        public static void PEvgetW(int hObject, int property, ref float value)
        {
            double d = value;
            PEvgetW(hObject, property, ref d);
            value = (float)d;
        }

        public static void PEvgetW(int hObject, int property, ref Rect value)
        {
            var c = Chart(hObject);
            if (property == PeRectAxis)
            {
                Rectangle r = c.GraphRectangle;
                value = new Rect { Left = r.Left, Top = r.Top, Right = r.Right, Bottom = r.Bottom };
            }
            else
            {
                object o = c.GetRaw(property, null);
                value = o is Rect ? (Rect)o : new Rect();
            }
        }

        /// <summary>
        /// All four PEvsetW overloads in this stub ignore count and store the single value as a
        /// double under the property number, unlike the library, which takes count items from the
        /// data it is given.
        /// </summary>
        public static void PEvsetW(int hObject, int property, float value, int count)
        {
            Chart(hObject).SetRaw(property, (double)value);
        }

        public static void PEvsetW(int hObject, int property, double value, int count)
        {
            Chart(hObject).SetRaw(property, value);
        }

        public static void PEvsetW(int hObject, int property, int value, int count)
        {
            Chart(hObject).SetRaw(property, (double)value);
        }

        public static void PEvsetW(int hObject, int property, ref float value, int count)
        {
            Chart(hObject).SetRaw(property, (double)value);
        }

        /// <summary>Sets count values from the linear index start; a null array fills the block with fill.</summary>
        public static void PEvsetEx(int hObject, int property, int start, int count, double[] values, ref double fill)
        {
            var c = Chart(hObject);
            c.SetData(property, start, count, values, fill);
        }

        public static void PEvsetEx(int hObject, uint property, int start, int count, double[] values, ref double fill)
        {
            PEvsetEx(hObject, (int)property, start, count, values, ref fill);
        }
    }
}

namespace Gigasoft.ProEssentials.Structs
{
    public struct Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    public struct HotSpotData
    {
        public HotSpotType Type;
        public int Data1;
        public int Data2;
        public Rect RectHotSpot;
    }
}

namespace Gigasoft.ProEssentials.EventArg
{
    public class CustomGridNumberEventArgs : EventArgs
    {
        /// <summary>0 = Y axis, 1 = right Y axis, 2 = X axis, 3 = top X axis.</summary>
        public int AxisType { get; set; }
        public double NumberValue { get; set; }
        public string NumberString { get; set; }
    }

    public class GraphAnnotHotSpotEventArgs : EventArgs
    {
        public int AnnotationIndex { get; set; }
        public bool DoubleClick { get; set; }
    }

    public class DataHotSpotEventArgs : EventArgs
    {
        public int PointIndex { get; set; }
    }

    public class ScrollEventArgs : EventArgs { }
    public class CustomMenuEventArgs : EventArgs { }
    public class YAxisEventArgs : EventArgs { }
}
