// Stand-in for the ProEssentials chart controls Pesgo (scientific graph) and Pepso (polar/Smith
// graph) of the Gigasoft.ProEssentials chart library. A plain renderer: it keeps every property
// the code sets, draws each subset's points as lines in a framed plot with grid, line and graph
// annotations and tables, converts between pixels and values, and raises the events the code
// subscribes to where their triggers happen (grid numbers while drawing, hot spots on clicks,
// zoom on a dragged rectangle, cursor moves on arrow keys, scrolling on the wheel while zoomed).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.EventArg;
using Gigasoft.ProEssentials.Structs;
using ScrollEventArgs = Gigasoft.ProEssentials.EventArg.ScrollEventArgs;

namespace Gigasoft.ProEssentials
{
    public abstract partial class PEBase
    {
        private readonly Dictionary<int, object> raw = new Dictionary<int, object>();
        private readonly int handle;
        private bool zoomMode;
        private Point dragStart;
        private Rectangle dragRect;
        private bool dragging;
        internal Point LastMouse;

        protected static readonly Color[] Palette = { Color.Blue, Color.Red, Color.Green, Color.Magenta, Color.DarkOrange, Color.Teal, Color.Brown, Color.Gray };

        protected PEBase()
        {
            handle = Api.Register(this);
            PeData = new PeDataProps();
            PeGrid = new PeGridProps(this);
            PeSpecial = new PeSpecialProps(handle);
            PeFunction = new PeFunctionProps(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        }

        protected override void Dispose(bool disposing)
        {
            Api.Unregister(handle);
            base.Dispose(disposing);
        }

        public PeDataProps PeData { get; }
        public PeGridProps PeGrid { get; }
        public PeColorProps PeColor { get; } = new PeColorProps();
        public PeFontProps PeFont { get; } = new PeFontProps();
        public PeStringProps PeString { get; } = new PeStringProps();
        public PeConfigureProps PeConfigure { get; } = new PeConfigureProps();
        public PeSpecialProps PeSpecial { get; }
        public PeFunctionProps PeFunction { get; }

        internal bool ZoomModeFlag { get { return zoomMode; } set { zoomMode = value; Invalidate(); } }

        internal object GetRaw(int property, object dflt)
        {
            object v;
            return raw.TryGetValue(property, out v) ? v : dflt;
        }

        internal void SetRaw(int property, object value) { raw[property] = value; }

        internal void SetData(int property, int start, int count, double[] values, double fill)
        {
            if (property == Api.PeXData) PeData.Xii.SetLinear(start, count, values, fill, v => v);
            else if (property == Api.PeYData) PeData.Yii.SetLinear(start, count, values, fill, v => v);
            else SetRaw(property, values);
            Invalidate();
        }

        /// <summary>The plotting area in client pixels.</summary>
        internal Rectangle GraphRectangle
        {
            get
            {
                int top = string.IsNullOrEmpty(PeString.MainTitle) && string.IsNullOrEmpty(PeString.SubTitle) ? 12 : 30;
                int right = HasRightAxis ? 60 : 20;
                int w = Math.Max(10, ClientSize.Width - 60 - right);
                int h = Math.Max(10, ClientSize.Height - top - 40);
                return Square(new Rectangle(60, top, w, h));
            }
        }

        protected virtual Rectangle Square(Rectangle r) { return r; }
        protected virtual bool HasRightAxis { get { return false; } }

        internal abstract PointF ValueToPixel(double x, double y, bool rightAxis);
        internal abstract void PixelToValue(int px, int py, bool rightAxis, out double x, out double y);
        protected abstract void DrawGrid(Graphics g, Rectangle r);
        protected abstract bool IsRightSubset(int subset);
        protected abstract Color SubsetColor(int subset);
        protected abstract LineType SubsetLineType(int subset);
        protected abstract GraphAnnotations GraphAnnots { get; }
        protected abstract LineAnnotations LineAnnots { get; }
        protected abstract TableAnnotationItems Tables { get; }
        protected abstract bool AnnotationsShown { get; }
        protected abstract bool AnnotationHotSpotOn(int index);
        protected virtual bool AllowZoom { get { return false; } }

        protected static bool Valid(double v) { return !double.IsNaN(v) && !double.IsInfinity(v); }

        internal bool IsNull(int s, int p)
        {
            double y = PeData.GetY(s, p);
            double x = PeData.GetX(s, p);
            return !Valid(x) || !Valid(y) || y == PeData.NullDataValue;
        }

        /// <summary>Fires PeCustomGridNumber for a grid label and returns the text to draw (up to a NUL); step is the distance to the next label.</summary>
        protected string GridNumber(int axisType, double value, bool custom, double step = 0)
        {
            string text = FormatNumber(value, step);
            if (custom)
            {
                var e = new CustomGridNumberEventArgs { AxisType = axisType, NumberValue = value, NumberString = text + "\0" };
                RaiseCustomGridNumber(e);
                text = e.NumberString ?? string.Empty;
            }
            int nul = text.IndexOf('\0');
            return nul >= 0 ? text.Substring(0, nul) : text;
        }

        /// <summary>At least three decimals, and as many as labels one step apart need to differ.</summary>
        protected static string FormatNumber(double v, double step)
        {
            double a = Math.Abs(v), scale = a >= 1e6 ? 1e6 : a >= 1e3 ? 1e3 : 1;
            int digits = step > 0 ? Math.Max(3, (int)Math.Ceiling(-Math.Log10(step / scale))) : 3;
            return (v / scale).ToString("0." + new string('#', digits)) + (scale == 1e6 ? "M" : scale == 1e3 ? "k" : "");
        }

        protected abstract void RaiseCustomGridNumber(CustomGridNumberEventArgs e);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics, ClientSize);
        }

        internal Bitmap RenderToBitmap(int width, int height)
        {
            var bmp = new Bitmap(Math.Max(1, width > 0 ? width : Width), Math.Max(1, height > 0 ? height : Height));
            using (var g = Graphics.FromImage(bmp)) Draw(g, ClientSize);
            return bmp;
        }

        private void Draw(Graphics g, Size size)
        {
            g.SmoothingMode = PeConfigure.AntiAliasGraphics ? SmoothingMode.AntiAlias : SmoothingMode.None;
            using (var desk = new SolidBrush(PeColor.Desk)) g.FillRectangle(desk, 0, 0, size.Width, size.Height);
            Rectangle r = GraphRectangle;
            using (var back = new SolidBrush(PeColor.GraphBackground)) g.FillRectangle(back, r);
            using (var font = new Font(FontFamily.GenericSansSerif, 8f))
            using (var text = new SolidBrush(PeColor.Text))
            {
                string title = PeString.MainTitle;
                if (!string.IsNullOrEmpty(PeString.SubTitle)) title = string.IsNullOrEmpty(title) ? PeString.SubTitle : title + " - " + PeString.SubTitle;
                if (!string.IsNullOrEmpty(title)) g.DrawString(title, font, text, r.Left, 4);
            }
            DrawGrid(g, r);
            Region clip = g.Clip;
            g.SetClip(r);
            DrawSubsets(g);
            DrawLineAnnotations(g, r);
            DrawGraphAnnotations(g);
            g.Clip = clip;
            using (var frame = new Pen(PeColor.GraphForeground)) g.DrawRectangle(frame, r);
            DrawTables(g, r);
            if (dragging)
                using (var pen = new Pen(Color.Gray) { DashStyle = DashStyle.Dash }) g.DrawRectangle(pen, dragRect);
        }

        /// <summary>
        /// Every subset is drawn here as a polyline, with one point marked by a small circle,
        /// whatever plotting method PePlot holds. ProEssentials draws each subset in its chosen
        /// plotting method, such as points, bars or areas.
        /// </summary>
        private void DrawSubsets(Graphics g)
        {
            int subsets = PeData.Subsets, points = PeData.Points;
            for (int s = 0; s < subsets; s++)
            {
                using (var pen = LinePen(SubsetColor(s), SubsetLineType(s)))
                {
                    // Each unbroken run is drawn as one line, so its dash pattern runs on over the points.
                    var run = new List<PointF>();
                    bool right = IsRightSubset(s);
                    for (int p = 0; p <= points; p++)
                    {
                        PointF px = p < points && !IsNull(s, p) ? ValueToPixel(PeData.GetX(s, p), PeData.GetY(s, p), right) : new PointF(float.NaN, float.NaN);
                        if (Valid(px.X) && Valid(px.Y) && Math.Abs(px.X) <= 1e6 && Math.Abs(px.Y) <= 1e6) { run.Add(px); continue; }
                        if (run.Count > 1) g.DrawLines(pen, run.ToArray());
                        else if (run.Count == 1) g.DrawEllipse(pen, run[0].X - 2, run[0].Y - 2, 4, 4);
                        run.Clear();
                    }
                }
            }
        }

        /// <summary>A pen for a LineType or LineAnnotationType (their names are alike): the weight word
        /// (Thin to ExtraThick) gives the width, the rest (Solid, Dash, DashDot, DashDotDot, Dot) the pattern.</summary>
        private static Pen LinePen(Color color, Enum type)
        {
            string name = type.ToString();
            string[] weights = { "MediumThin", "MediumThick", "ExtraThick", "Medium", "Thick", "Thin" };
            float[] widths = { 1.5f, 3, 5, 2, 4, 1 };
            int w = Array.FindIndex(weights, name.StartsWith);
            return new Pen(color, w < 0 ? 1 : widths[w]) { DashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), w < 0 ? name : name.Substring(weights[w].Length)) };
        }

        private void DrawLineAnnotations(Graphics g, Rectangle r)
        {
            if (!AnnotationsShown) return;
            var line = LineAnnots;
            for (int i = 0; i < line.XAxis.Length(); i++)
            {
                if (line.XAxisColor[i].IsEmpty) continue;
                PointF p = ValueToPixel(line.XAxis[i], 1, false);
                if (!Valid(p.X)) continue;
                using (var pen = LinePen(line.XAxisColor[i], line.XAxisType[i])) g.DrawLine(pen, p.X, r.Top, p.X, r.Bottom);
            }
            for (int i = 0; i < line.YAxis.Length(); i++)
            {
                if (line.YAxisColor[i].IsEmpty) continue;
                PointF p = ValueToPixel(1, line.YAxis[i], false);
                if (!Valid(p.Y)) continue;
                using (var pen = LinePen(line.YAxisColor[i], (LineAnnotationType)((int)line.YAxisType[i] % 1000))) g.DrawLine(pen, r.Left, p.Y, r.Right, p.Y);
            }
        }

        private void DrawGraphAnnotations(Graphics g)
        {
            if (!AnnotationsShown) return;
            var ga = GraphAnnots;
            if (!ga.Show) return;
            using (var font = new Font(FontFamily.GenericSansSerif, 7.5f))
            {
                List<PointF> polygon = null;
                for (int i = 0; i < ga.Type.Length(); i++)
                {
                    if (ga.Type[i] == 0) continue;
                    bool right = ga.Type[i] >= 1000;
                    int type = ga.Type[i] % 1000;
                    // StartPoly, AddPolyPoint … EndPolygon: a filled polygon in the colour of its last point.
                    if (type == (int)GraphAnnotationType.StartPoly || (polygon != null && (type == (int)GraphAnnotationType.AddPolyPoint || type == (int)GraphAnnotationType.EndPolygon)))
                    {
                        if (type == (int)GraphAnnotationType.StartPoly) polygon = new List<PointF>();
                        polygon.Add(ValueToPixel(ga.X[i], ga.Y[i], right));
                        if (type == (int)GraphAnnotationType.EndPolygon)
                        {
                            if (polygon.TrueForAll(q => Valid(q.X) && Valid(q.Y)))
                                using (var fill = new SolidBrush(ga.Color[i].IsEmpty ? Color.Black : ga.Color[i])) g.FillPolygon(fill, polygon.ToArray());
                            polygon = null;
                        }
                        continue;
                    }
                    PointF p = ValueToPixel(ga.X[i], ga.Y[i], right);
                    if (!Valid(p.X) || !Valid(p.Y)) continue;
                    Color c = ga.Color[i].IsEmpty ? Color.Black : ga.Color[i];
                    using (var pen = new Pen(c))
                    using (var brush = new SolidBrush(c))
                    {
                        g.DrawLine(pen, p.X - 3, p.Y - 3, p.X + 3, p.Y + 3);
                        g.DrawLine(pen, p.X - 3, p.Y + 3, p.X + 3, p.Y - 3);
                        string t = ga.Text[i];
                        if (!string.IsNullOrEmpty(t)) g.DrawString(t.Split('|')[0], font, brush, p.X + 4, p.Y - 12);
                    }
                }
            }
        }

        private void DrawTables(Graphics g, Rectangle r)
        {
            using (var font = new Font(FontFamily.GenericSansSerif, 7.5f))
            {
                foreach (TableData t in Tables.Tables.Values)
                {
                    if (!t.Show || t.Rows <= 0 || t.Columns <= 0) continue;
                    float rowH = font.GetHeight(g) + 2;
                    float x = t.X > 0 ? t.X : r.Left + 4, y = t.Y > 0 ? t.Y : r.Top + 4;
                    float colW = 70;
                    var area = new RectangleF(x, y, colW * t.Columns, rowH * t.Rows);
                    using (var back = new SolidBrush(t.BackColor)) g.FillRectangle(back, area);
                    for (int row = 0; row < t.Rows; row++)
                        for (int col = 0; col < t.Columns; col++)
                        {
                            string s;
                            if (!t.Text.TryGetValue(((long)row << 32) | (uint)col, out s) || string.IsNullOrEmpty(s)) continue;
                            Color c;
                            if (!t.Color.TryGetValue(((long)row << 32) | (uint)col, out c) || c.IsEmpty) c = t.ForeColor;
                            using (var b = new SolidBrush(c)) g.DrawString(s, font, b, x + col * colW + 2, y + row * rowH + 1);
                        }
                    if (t.Border != TABorder.NoBorder)
                        using (var pen = new Pen(Color.Gray)) g.DrawRectangle(pen, area.X, area.Y, area.Width, area.Height);
                }
            }
        }

        /// <summary>Finds what lies under a client pixel: a graph annotation, a data point or the graph area.</summary>
        internal HotSpotData HitTest(int x, int y)
        {
            var hs = new HotSpotData { Type = HotSpotType.None };
            var ga = GraphAnnots;
            for (int i = 0; i < ga.Type.Length(); i++)
            {
                if (ga.Type[i] == 0 || !AnnotationHotSpotOn(i)) continue;
                PointF p = ValueToPixel(ga.X[i], ga.Y[i], ga.Type[i] >= 1000);
                if (Math.Abs(p.X - x) <= 6 && Math.Abs(p.Y - y) <= 6)
                {
                    hs.Type = HotSpotType.GraphAnnotation;
                    hs.Data1 = i;
                    hs.RectHotSpot = new Rect { Left = (int)p.X - 6, Top = (int)p.Y - 6, Right = (int)p.X + 6, Bottom = (int)p.Y + 6 };
                    return hs;
                }
            }
            for (int s = 0; s < PeData.Subsets; s++)
                for (int p = 0; p < PeData.Points; p++)
                {
                    if (IsNull(s, p)) continue;
                    PointF px = ValueToPixel(PeData.GetX(s, p), PeData.GetY(s, p), IsRightSubset(s));
                    if (Math.Abs(px.X - x) <= 4 && Math.Abs(px.Y - y) <= 4)
                    {
                        hs.Type = HotSpotType.DataPoint;
                        hs.Data1 = s;
                        hs.Data2 = p;
                        hs.RectHotSpot = new Rect { Left = (int)px.X - 4, Top = (int)px.Y - 4, Right = (int)px.X + 4, Bottom = (int)px.Y + 4 };
                        return hs;
                    }
                }
            Rectangle r = GraphRectangle;
            if (r.Contains(x, y))
            {
                hs.Type = HotSpotType.GraphArea;
                hs.RectHotSpot = new Rect { Left = r.Left, Top = r.Top, Right = r.Right, Bottom = r.Bottom };
            }
            else if (x < r.Left && y >= r.Top && y <= r.Bottom) hs.Type = HotSpotType.GraphAxisScaleY;
            else if (y > r.Bottom && x >= r.Left && x <= r.Right) hs.Type = HotSpotType.GraphAxisScaleX;
            return hs;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            LastMouse = e.Location;
            SetLastMouseMove(e.Location, true);
            try
            {
                if (dragging)
                {
                    dragRect = Rectangle.FromLTRB(Math.Min(dragStart.X, e.X), Math.Min(dragStart.Y, e.Y), Math.Max(dragStart.X, e.X), Math.Max(dragStart.Y, e.Y));
                    Invalidate();
                }
                base.OnMouseMove(e);
            }
            finally { SetLastMouseMove(e.Location, false); }
        }

        protected abstract void SetLastMouseMove(Point p, bool processing);

        protected override void OnMouseDown(MouseEventArgs e)
        {
            LastMouse = e.Location;
            Focus();
            if (e.Button == MouseButtons.Left && AllowZoom && (ModifierKeys & Keys.Shift) == 0 && GraphRectangle.Contains(e.Location) && HitTest(e.X, e.Y).Type == HotSpotType.GraphArea)
            {
                dragging = true;
                dragStart = e.Location;
                dragRect = new Rectangle(e.Location, Size.Empty);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            LastMouse = e.Location;
            if (dragging)
            {
                dragging = false;
                Invalidate();
                if (dragRect.Width > 4 && dragRect.Height > 4) ZoomTo(dragRect);
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left) OnHotSpotClick(e.X, e.Y, false);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button == MouseButtons.Left) OnHotSpotClick(e.X, e.Y, true);
        }

        protected abstract void OnHotSpotClick(int x, int y, bool doubleClick);
        protected abstract void ZoomTo(Rectangle pixels);
    }

    /// <summary>Scientific graph: X/Y line chart with optional right Y axis and log axes.</summary>
    public class Pesgo : PEBase
    {
        public delegate void CustomMenuEventHandler(object sender, CustomMenuEventArgs e);
        public delegate void DataHotSpotEventHandler(object sender, DataHotSpotEventArgs e);
        public delegate void GraphAnnotHotSpotEventHandler(object sender, GraphAnnotHotSpotEventArgs e);
        public delegate void VertLineAnnotHotSpotEventHandler(object sender, GraphAnnotHotSpotEventArgs e);
        public delegate void HorzScrollEventHandler(object sender, ScrollEventArgs e);
        public delegate void PreHScrollEventHandler(object sender, EventArgs e);
        public delegate void YAxisEventHandler(object sender, YAxisEventArgs e);
        public delegate void ZoomInEventHandler(object sender, EventArgs e);
        public delegate void ZoomOutEventHandler(object sender, EventArgs e);
        public delegate void CustomGridNumberEventHandler(object sender, CustomGridNumberEventArgs e);
        public delegate void CursorMovedEventHandler(object sender, EventArgs e);

        public event CustomMenuEventHandler PeCustomMenu;
        public event DataHotSpotEventHandler PeDataHotSpot;
        public event GraphAnnotHotSpotEventHandler PeGraphAnnotHotSpot;
        public event VertLineAnnotHotSpotEventHandler PeVertLineAnnotHotSpot;
        public event HorzScrollEventHandler PeHorzScroll;
        public event PreHScrollEventHandler PePreHScroll;
        public event YAxisEventHandler PeYAxis;
        public event ZoomInEventHandler PeZoomIn;
        public event ZoomOutEventHandler PeZoomOut;
        public event CustomGridNumberEventHandler PeCustomGridNumber;
        public event CursorMovedEventHandler PeCursorMoved;

        public Pesgo()
        {
            PeUserInterface = new PeUserInterfaceProps<AnnotationHotSpot>(this);
        }

        public PeAnnotationProps<SGraphAnnotations, SGraphTableAnnotation> PeAnnotation { get; } = new PeAnnotationProps<SGraphAnnotations, SGraphTableAnnotation>();
        public PePlotProps<SGraphPlottingMethod> PePlot { get; } = new PePlotProps<SGraphPlottingMethod>();
        public PeLegendProps<LegendStyle> PeLegend { get; } = new PeLegendProps<LegendStyle>();
        public PeUserInterfaceProps<AnnotationHotSpot> PeUserInterface { get; }

        protected override GraphAnnotations GraphAnnots { get { return PeAnnotation.Graph; } }
        protected override LineAnnotations LineAnnots { get { return PeAnnotation.Line; } }
        protected override TableAnnotationItems Tables { get { return PeAnnotation.Table; } }
        protected override bool AnnotationsShown { get { return PeAnnotation.Show; } }
        protected override bool AllowZoom { get { return PeUserInterface.Allow.Zooming != AllowZooming.None; } }
        protected override bool AnnotationHotSpotOn(int i)
        {
            return PeUserInterface.HotSpot.GraphAnnotation != AnnotationHotSpot.None && PeAnnotation.Graph.HotSpot[i] != AnnotationHotSpot.None;
        }
        protected override void SetLastMouseMove(Point p, bool processing)
        {
            PeUserInterface.Cursor.LastMouseMove = p;
            PeUserInterface.Cursor.ProcessingMouseMove = processing;
        }
        protected override void RaiseCustomGridNumber(CustomGridNumberEventArgs e) { PeCustomGridNumber?.Invoke(this, e); }

        protected override bool HasRightAxis { get { return PePlot.RYAxisComparisonSubsets > 0; } }
        protected override bool IsRightSubset(int subset) { return PePlot.RYAxisComparisonSubsets > 0 && subset >= PeData.Subsets - PePlot.RYAxisComparisonSubsets; }

        protected override Color SubsetColor(int s)
        {
            Color c = PePlot.SubsetColors[s];
            if (c.IsEmpty) c = PeColor.SubsetColors[s];
            return c.IsEmpty ? Palette[s % Palette.Length] : c;
        }
        protected override LineType SubsetLineType(int s) { return PePlot.SubsetLineTypes[s]; }

        private static double T(double v, bool log) { return log ? (v > 0 ? Math.Log10(v) : double.NaN) : v; }
        private static double TInv(double v, bool log) { return log ? Math.Pow(10, v) : v; }

        private bool XLog { get { return PeGrid.Configure.XAxisScaleControl == Enums.ScaleControl.Log; } }
        private bool YLog(bool right) { return (right ? PeGrid.Configure.RYAxisScaleControl : PeGrid.Configure.YAxisScaleControl) == Enums.ScaleControl.Log; }

        /// <summary>Visible X range: the zoom window when zoomed, else the manual range, else the data's.
        /// The zoom window is kept in axis units, i.e. log10 on a logarithmic axis (as the chart code writes it).</summary>
        internal void XRange(out double min, out double max)
        {
            if (PeGrid.Zoom.Mode) { min = TInv(PeGrid.Zoom.MinX, XLog); max = TInv(PeGrid.Zoom.MaxX, XLog); }
            else if (PeGrid.Configure.ManualScaleControlX == ManualScaleControl.MinMax) { min = PeGrid.Configure.ManualMinX; max = PeGrid.Configure.ManualMaxX; }
            else DataRange(true, false, out min, out max);
            Widen(ref min, ref max, XLog);
        }

        internal void YRange(bool right, out double min, out double max)
        {
            var z = PeGrid.Zoom; var c = PeGrid.Configure;
            if (z.Mode) { min = TInv(right ? z.MinRY : z.MinY, YLog(right)); max = TInv(right ? z.MaxRY : z.MaxY, YLog(right)); }
            else if ((right ? c.ManualScaleControlRY : c.ManualScaleControlY) == ManualScaleControl.MinMax) { min = right ? c.ManualMinRY : c.ManualMinY; max = right ? c.ManualMaxRY : c.ManualMaxY; }
            else DataRange(false, right, out min, out max);
            Widen(ref min, ref max, YLog(right));
        }

        private static void Widen(ref double min, ref double max, bool log)
        {
            if (!Valid(min) || !Valid(max)) { min = log ? 1 : 0; max = log ? 10 : 1; }
            if (min > max) { double t = min; min = max; max = t; }
            if (log && min <= 0) min = max > 0 ? max / 1000 : 1;
            if (log && max <= 0) max = 10;
            if (max - min <= 0) { if (log) { min /= 10; max *= 10; } else { min -= 1; max += 1; } }
        }

        private void DataRange(bool x, bool right, out double min, out double max)
        {
            min = double.MaxValue; max = double.MinValue;
            for (int s = 0; s < PeData.Subsets; s++)
            {
                if (!x && IsRightSubset(s) != right) continue;
                for (int p = 0; p < PeData.Points; p++)
                {
                    if (IsNull(s, p)) continue;
                    double v = x ? PeData.GetX(s, p) : PeData.GetY(s, p);
                    if ((x ? XLog : YLog(right)) && v <= 0) continue;
                    min = Math.Min(min, v); max = Math.Max(max, v);
                }
            }
            if (min > max) { min = double.NaN; max = double.NaN; }
        }

        internal override PointF ValueToPixel(double x, double y, bool right)
        {
            Rectangle r = GraphRectangle;
            double x0, x1, y0, y1;
            XRange(out x0, out x1);
            YRange(right, out y0, out y1);
            bool xl = XLog, yl = YLog(right);
            double fx = (T(x, xl) - T(x0, xl)) / (T(x1, xl) - T(x0, xl));
            double fy = (T(y, yl) - T(y0, yl)) / (T(y1, yl) - T(y0, yl));
            return new PointF((float)(r.Left + fx * r.Width), (float)(r.Bottom - fy * r.Height));
        }

        internal override void PixelToValue(int px, int py, bool right, out double x, out double y)
        {
            Rectangle r = GraphRectangle;
            double x0, x1, y0, y1;
            XRange(out x0, out x1);
            YRange(right, out y0, out y1);
            bool xl = XLog, yl = YLog(right);
            x = TInv(T(x0, xl) + (px - r.Left) / (double)r.Width * (T(x1, xl) - T(x0, xl)), xl);
            y = TInv(T(y0, yl) + (r.Bottom - py) / (double)r.Height * (T(y1, yl) - T(y0, yl)), yl);
        }

        private static IEnumerable<double> Ticks(double min, double max, bool log)
        {
            if (log)
            {
                for (double d = Math.Pow(10, Math.Floor(Math.Log10(min))); d <= max * 1.0001; d *= 10)
                    if (d >= min * 0.9999) yield return d;
                yield break;
            }
            double step = TickStep(min, max);
            for (double v = Math.Ceiling(min / step) * step; v <= max + step * 1e-6; v += step)
                yield return Math.Abs(v) < step * 1e-9 ? 0 : v;
        }

        /// <summary>Linear tick spacing: 1, 2 or 5 times a power of ten, at most ten steps over the range.</summary>
        private static double TickStep(double min, double max)
        {
            double span = max - min;
            double step = Math.Pow(10, Math.Floor(Math.Log10(span / 5)));
            if (span / step > 10) step *= 2;
            if (span / step > 10) step *= 2.5;
            return step;
        }

        protected override void DrawGrid(Graphics g, Rectangle r)
        {
            double x0, x1, y0, y1;
            XRange(out x0, out x1);
            YRange(false, out y0, out y1);
            using (var grid = new Pen(PeColor.GridLineColor) { DashStyle = DashStyle.Dot })
            using (var font = new Font(FontFamily.GenericSansSerif, 7.5f))
            using (var text = new SolidBrush(PeColor.TickColor))
            {
                foreach (double v in Ticks(x0, x1, XLog))
                {
                    float px = ValueToPixel(v, y0, false).X;
                    g.DrawLine(grid, px, r.Top, px, r.Bottom);
                    string s = GridNumber(2, v, PeGrid.Option.CustomGridNumbersX, XLog ? v : TickStep(x0, x1));
                    g.DrawString(s, font, text, px - g.MeasureString(s, font).Width / 2, r.Bottom + 3);
                }
                foreach (double v in Ticks(y0, y1, YLog(false)))
                {
                    float py = ValueToPixel(x0, v, false).Y;
                    g.DrawLine(grid, r.Left, py, r.Right, py);
                    string s = GridNumber(0, v, PeGrid.Option.CustomGridNumbersY, YLog(false) ? v : TickStep(y0, y1));
                    g.DrawString(s, font, text, r.Left - g.MeasureString(s, font).Width - 2, py - 6);
                }
                if (HasRightAxis)
                {
                    YRange(true, out y0, out y1);
                    foreach (double v in Ticks(y0, y1, YLog(true)))
                    {
                        float py = ValueToPixel(x0, v, true).Y;
                        string s = GridNumber(1, v, PeGrid.Option.CustomGridNumbersRY, YLog(true) ? v : TickStep(y0, y1));
                        g.DrawString(s, font, text, r.Right + 2, py - 6);
                    }
                }
                if (!string.IsNullOrEmpty(PeString.XAxisLabel))
                    g.DrawString(PeString.XAxisLabel, font, text, r.Left + r.Width / 2 - 20, r.Bottom + 18);
                if (!string.IsNullOrEmpty(PeString.YAxisLabel))
                    g.DrawString(PeString.YAxisLabel, font, text, 2, Math.Max(0, r.Top - 12));
                if (HasRightAxis && !string.IsNullOrEmpty(PeString.RYAxisLabel))
                    g.DrawString(PeString.RYAxisLabel, font, text, r.Right - 20, Math.Max(0, r.Top - 12));
            }
        }

        protected override void OnHotSpotClick(int x, int y, bool doubleClick)
        {
            if (PeUserInterface.HotSpot.XAxisLineAnnotation != AnnotationHotSpot.None)
            {
                var line = PeAnnotation.Line;
                for (int i = 0; i < line.XAxis.Length(); i++)
                {
                    if (line.XAxisColor[i].IsEmpty) continue;
                    if (Math.Abs(ValueToPixel(line.XAxis[i], 1, false).X - x) <= 3)
                    {
                        PeVertLineAnnotHotSpot?.Invoke(this, new GraphAnnotHotSpotEventArgs { AnnotationIndex = i, DoubleClick = doubleClick });
                        return;
                    }
                }
            }
            HotSpotData hs = HitTest(x, y);
            if (hs.Type == HotSpotType.GraphAnnotation)
                PeGraphAnnotHotSpot?.Invoke(this, new GraphAnnotHotSpotEventArgs { AnnotationIndex = hs.Data1, DoubleClick = doubleClick });
            else if (hs.Type == HotSpotType.DataPoint && PeUserInterface.HotSpot.Data)
                PeDataHotSpot?.Invoke(this, new DataHotSpotEventArgs { PointIndex = hs.Data2 });
            else if (hs.Type == HotSpotType.GraphAxisScaleY && PeUserInterface.HotSpot.Axis)
                PeYAxis?.Invoke(this, new YAxisEventArgs());
        }

        protected override void ZoomTo(Rectangle p)
        {
            double xa, ya, xb, yb, ra, rb, dummy;
            PixelToValue(p.Left, p.Bottom, false, out xa, out ya);
            PixelToValue(p.Right, p.Top, false, out xb, out yb);
            PixelToValue(p.Left, p.Bottom, true, out dummy, out ra);
            PixelToValue(p.Right, p.Top, true, out dummy, out rb);
            var z = PeGrid.Zoom;
            bool xl = XLog, yl = YLog(false), rl = YLog(true);
            z.MinX = T(xa, xl); z.MaxX = T(xb, xl); z.MinY = T(ya, yl); z.MaxY = T(yb, yl); z.MinRY = T(ra, rl); z.MaxRY = T(rb, rl);
            z.Mode = true;
            PeZoomIn?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            if (PeUserInterface.Cursor.Mode != CursorMode.NoCursor && (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right))
            {
                int p = PeUserInterface.Cursor.Point + (e.KeyCode == Keys.Right ? 1 : -1);
                if (p >= 0 && p < PeData.Points)
                {
                    PeUserInterface.Cursor.Point = p;
                    PeCursorMoved?.Invoke(this, EventArgs.Empty);
                }
            }
            else if (e.KeyCode == Keys.Escape && PeGrid.Zoom.Mode)
            {
                PeGrid.Zoom.Mode = false;
                PeZoomOut?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!PeGrid.Zoom.Mode || !PeUserInterface.Scrollbar.ScrollingHorzZoom) return;
            PePreHScroll?.Invoke(this, EventArgs.Empty);
            var z = PeGrid.Zoom;
            double shift = (z.MaxX - z.MinX) * (e.Delta > 0 ? -0.1 : 0.1);
            z.MinX += shift; z.MaxX += shift;
            Invalidate();
            PeHorzScroll?.Invoke(this, new ScrollEventArgs());
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var cursor = PeUserInterface.Cursor;
            if (cursor.Mode != CursorMode.NoCursor && cursor.Point > 0 && cursor.Point < PeData.Points && !IsNull(cursor.Subset, cursor.Point))
            {
                PointF p = ValueToPixel(PeData.GetX(cursor.Subset, cursor.Point), PeData.GetY(cursor.Subset, cursor.Point), IsRightSubset(cursor.Subset));
                using (var pen = new Pen(Color.Black)) e.Graphics.DrawRectangle(pen, p.X - 4, p.Y - 4, 8, 8);
            }
        }
    }

    /// <summary>Polar graph (X = angle in degrees, Y = magnitude) and, with PePlot.SmithChart set, Smith chart (X + jY = normalised impedance).</summary>
    public class Pepso : PEBase
    {
        public delegate void CustomGridNumberEventHandler(object sender, CustomGridNumberEventArgs e);
        public delegate void ZoomInEventHandler(object sender, EventArgs e);
        public delegate void ZoomOutEventHandler(object sender, EventArgs e);
        public delegate void GraphAnnotHotSpotEventHandler(object sender, GraphAnnotHotSpotEventArgs e);

        public event CustomGridNumberEventHandler PeCustomGridNumber;
        public event ZoomInEventHandler PeZoomIn;
        public event ZoomOutEventHandler PeZoomOut;
        public event GraphAnnotHotSpotEventHandler PeGraphAnnotHotSpot;

        public Pepso()
        {
            PeUserInterface = new PeUserInterfaceProps<bool>(this);
        }

        public PeAnnotationProps<PGraphAnnotations, PGraphTableAnnotation> PeAnnotation { get; } = new PeAnnotationProps<PGraphAnnotations, PGraphTableAnnotation>();
        public PePlotProps<PSGraphPlottingMethod> PePlot { get; } = new PePlotProps<PSGraphPlottingMethod>();
        public PeLegendProps<SimpleLegendStyle> PeLegend { get; } = new PeLegendProps<SimpleLegendStyle>();
        public PeUserInterfaceProps<bool> PeUserInterface { get; }

        protected override GraphAnnotations GraphAnnots { get { return PeAnnotation.Graph; } }
        protected override LineAnnotations LineAnnots { get { return PeAnnotation.Line; } }
        protected override TableAnnotationItems Tables { get { return PeAnnotation.Table; } }
        protected override bool AnnotationsShown { get { return PeAnnotation.Show; } }
        protected override bool AllowZoom { get { return PeUserInterface.Allow.Zooming != AllowZooming.None; } }
        protected override bool AnnotationHotSpotOn(int i) { return PeUserInterface.HotSpot.GraphAnnotation && PeAnnotation.Graph.HotSpot[i]; }
        protected override void SetLastMouseMove(Point p, bool processing)
        {
            PeUserInterface.Cursor.LastMouseMove = p;
            PeUserInterface.Cursor.ProcessingMouseMove = processing;
        }
        protected override void RaiseCustomGridNumber(CustomGridNumberEventArgs e) { PeCustomGridNumber?.Invoke(this, e); }
        protected override bool IsRightSubset(int subset) { return false; }

        protected override Color SubsetColor(int s)
        {
            Color c = PePlot.SubsetColors[s];
            if (c.IsEmpty) c = PeColor.SubsetColors[s];
            return c.IsEmpty ? Palette[s % Palette.Length] : c;
        }
        protected override LineType SubsetLineType(int s) { return PePlot.SubsetLineTypes[s]; }

        private bool Smith { get { return PePlot.SmithChart != SmithChart.None; } }

        protected override Rectangle Square(Rectangle r)
        {
            int d = Math.Min(r.Width, r.Height);
            return new Rectangle(r.Left + (r.Width - d) / 2, r.Top + (r.Height - d) / 2, d, d);
        }

        /// <summary>Outer radius in data units: the manual maximum when set, else the largest magnitude.</summary>
        internal double MaxRadius()
        {
            if (PeGrid.Configure.ManualScaleControlY == ManualScaleControl.MinMax && PeGrid.Configure.ManualMaxY > 0) return PeGrid.Configure.ManualMaxY;
            double max = 0;
            for (int s = 0; s < PeData.Subsets; s++)
                for (int p = 0; p < PeData.Points; p++)
                    if (!IsNull(s, p)) max = Math.Max(max, Math.Abs(PeData.GetY(s, p)));
            return max > 0 ? max : 1;
        }

        /// <summary>Zoom scale set through the Api (property 3810); 1 when not zoomed.</summary>
        private double ZoomScale
        {
            get
            {
                double z = Convert.ToDouble(GetRaw(3810, 0.0));
                return ZoomModeFlag && z > 0 ? z : 1;
            }
        }

        internal override PointF ValueToPixel(double x, double y, bool rightAxis)
        {
            Rectangle r = GraphRectangle;
            double cx = r.Left + r.Width / 2.0, cy = r.Top + r.Height / 2.0, R = r.Width / 2.0 * ZoomScale;
            double gx, gy;
            if (Smith)
            {
                // reflection coefficient of z = x + jy: (z - 1) / (z + 1)
                double den = (x + 1) * (x + 1) + y * y;
                gx = (x * x + y * y - 1) / den;
                gy = 2 * y / den;
            }
            else
            {
                double m = y / MaxRadius(), a = x * Math.PI / 180;
                gx = m * Math.Cos(a);
                gy = m * Math.Sin(a);
            }
            return new PointF((float)(cx + gx * R), (float)(cy - gy * R));
        }

        internal override void PixelToValue(int px, int py, bool rightAxis, out double x, out double y)
        {
            Rectangle r = GraphRectangle;
            double cx = r.Left + r.Width / 2.0, cy = r.Top + r.Height / 2.0, R = r.Width / 2.0 * ZoomScale;
            double gx = (px - cx) / R, gy = (cy - py) / R;
            if (Smith)
            {
                // z = (1 + G) / (1 - G)
                double den = (1 - gx) * (1 - gx) + gy * gy;
                x = (1 - gx * gx - gy * gy) / den;
                y = 2 * gy / den;
            }
            else
            {
                x = Math.Atan2(gy, gx) * 180 / Math.PI;
                if (x < 0) x += 360;
                y = Math.Sqrt(gx * gx + gy * gy) * MaxRadius();
            }
        }

        protected override void DrawGrid(Graphics g, Rectangle r)
        {
            double R = r.Width / 2.0 * ZoomScale;
            float cx = r.Left + r.Width / 2f, cy = r.Top + r.Height / 2f;
            using (var grid = new Pen(PeColor.GridLineColor))
            using (var font = new Font(FontFamily.GenericSansSerif, 7.5f))
            using (var text = new SolidBrush(PeColor.TickColor))
            {
                g.DrawEllipse(grid, (float)(cx - R), (float)(cy - R), (float)(2 * R), (float)(2 * R));
                if (Smith)
                {
                    // This stub's Smith grid has only five constant-resistance circles and the
                    // real axis. A ProEssentials Smith chart also draws constant-reactance arcs.
                    foreach (double res in new[] { 0.2, 0.5, 1, 2, 5 })
                    {
                        // constant-resistance circles: centre res/(res+1), radius 1/(res+1)
                        double c = res / (res + 1), rad = 1 / (res + 1);
                        g.DrawEllipse(grid, (float)(cx + (c - rad) * R), (float)(cy - rad * R), (float)(2 * rad * R), (float)(2 * rad * R));
                        string s = GridNumber(0, res, PeGrid.Option.CustomGridNumbersY);
                        g.DrawString(s, font, text, (float)(cx + (c - rad) * R), cy);
                    }
                    g.DrawLine(grid, (float)(cx - R), cy, (float)(cx + R), cy);
                    return;
                }
                double max = MaxRadius();
                for (int i = 1; i <= 4; i++)
                {
                    double rr = R * i / 4;
                    g.DrawEllipse(grid, (float)(cx - rr), (float)(cy - rr), (float)(2 * rr), (float)(2 * rr));
                    string s = GridNumber(0, max * i / 4, PeGrid.Option.CustomGridNumbersY);
                    g.DrawString(s, font, text, cx + 2, (float)(cy - rr));
                }
                for (int deg = 0; deg < 360; deg += 30)
                {
                    double a = deg * Math.PI / 180;
                    g.DrawLine(grid, cx, cy, (float)(cx + R * Math.Cos(a)), (float)(cy - R * Math.Sin(a)));
                    string s = GridNumber(2, deg, PeGrid.Option.CustomGridNumbersX);
                    g.DrawString(s, font, text, (float)(cx + (R + 8) * Math.Cos(a)) - 8, (float)(cy - (R + 8) * Math.Sin(a)) - 6);
                }
            }
        }

        protected override void OnHotSpotClick(int x, int y, bool doubleClick)
        {
            HotSpotData hs = HitTest(x, y);
            if (hs.Type == HotSpotType.GraphAnnotation)
                PeGraphAnnotHotSpot?.Invoke(this, new GraphAnnotHotSpotEventArgs { AnnotationIndex = hs.Data1, DoubleClick = doubleClick });
        }

        /// <summary>Zooms so that the dragged square fills the plot; the scale and offsets are kept as the Api zoom properties.</summary>
        protected override void ZoomTo(Rectangle p)
        {
            Rectangle r = GraphRectangle;
            double scale = ZoomScale * r.Width / (double)Math.Max(p.Width, p.Height);
            SetRaw(3810, scale);
            ZoomModeFlag = true;
            PeZoomIn?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape && ZoomModeFlag)
            {
                ZoomModeFlag = false;
                PeZoomOut?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
