// Stand-in for the property groups of the ProEssentials chart controls (Gigasoft.ProEssentials
// chart library): PeData, PeGrid, PeAnnotation, PeColor, PeFont, PeString, PePlot, PeConfigure,
// PeUserInterface, PeLegend, PeSpecial and PeFunction. Every value set is kept and read back.
using System;
using System.Collections.Generic;
using System.Drawing;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.Structs;

namespace Gigasoft.ProEssentials
{
    public class PeDataProps
    {
        internal PeDataProps()
        {
            Xii = new TwoDimensionalDoubleArray(() => Subsets, () => Points);
            Yii = new TwoDimensionalDoubleArray(() => Subsets, () => Points);
            X = new TwoDimensionalFloatArray(() => Subsets, () => Points);
            Y = new TwoDimensionalFloatArray(() => Subsets, () => Points);
        }
        public int Subsets { get; set; } = 1;
        public int Points { get; set; }
        public TwoDimensionalDoubleArray Xii { get; }
        public TwoDimensionalDoubleArray Yii { get; }
        public TwoDimensionalFloatArray X { get; }
        public TwoDimensionalFloatArray Y { get; }
        public bool UsingXDataii { get; set; }
        public bool UsingYDataii { get; set; }
        public double NullDataValue { get; set; } = -99999;
        public double NullDataValueX { get; set; } = -99999;
        public DataPrecision Precision { get; set; }
        public int SpeedBoost { get; set; }

        internal double GetX(int s, int p) { return UsingXDataii ? Xii[s, p] : X[s, p]; }
        internal double GetY(int s, int p) { return UsingYDataii ? Yii[s, p] : Y[s, p]; }
    }

    public class GridConfigure
    {
        public double ManualMinX { get; set; }
        public double ManualMaxX { get; set; }
        public double ManualMinY { get; set; }
        public double ManualMaxY { get; set; }
        public double ManualMinRY { get; set; }
        public double ManualMaxRY { get; set; }
        public ManualScaleControl ManualScaleControlX { get; set; }
        public ManualScaleControl ManualScaleControlY { get; set; }
        public ManualScaleControl ManualScaleControlRY { get; set; }
        public ScaleControl XAxisScaleControl { get; set; }
        public ScaleControl YAxisScaleControl { get; set; }
        public ScaleControl RYAxisScaleControl { get; set; }
        public double ManualXAxisLine { get; set; }
        public double ManualYAxisLine { get; set; }
        public double ManualYAxisTick { get; set; }
        public bool ManualYAxisTicknLine { get; set; }
        public double ManualRYAxisLine { get; set; }
        public double ManualRYAxisTick { get; set; }
        public bool ManualRYAxisTicknLine { get; set; }
        public bool GridLineMultiples { get; set; }
        public int PolarLineThreshold { get; set; }
        public double PolarTickThreshold { get; set; }
    }

    public class GridOption
    {
        public bool CustomGridNumbersX { get; set; }
        public bool CustomGridNumbersY { get; set; }
        public bool CustomGridNumbersRY { get; set; }
        public ShowTickMarks ShowTickMarkX { get; set; }
        public ShowTickMarks ShowTickMarkY { get; set; }
        public ShowTickMarks ShowTickMarkRY { get; set; }
        public ShowTickMarks ShowTickMarkTX { get; set; }
        public ShowAxis ShowXAxis { get; set; }
        public bool XAxisLongTicks { get; set; }
        public bool YAxisLongTicks { get; set; }
        public float GridAspect { get; set; }
    }

    /// <summary>Zoom window in axis units: on a logarithmic axis the values are log10 (as the chart code writes them).</summary>
    public class GridZoom
    {
        private readonly PEBase owner;
        internal GridZoom(PEBase owner) { this.owner = owner; }
        public double MinX { get; set; }
        public double MaxX { get; set; }
        public double MinY { get; set; }
        public double MaxY { get; set; }
        public double MinRY { get; set; }
        public double MaxRY { get; set; }
        /// <summary>True while the chart shows the zoom window instead of its full range.</summary>
        public bool Mode { get { return owner.ZoomModeFlag; } set { owner.ZoomModeFlag = value; } }
    }

    public class PeGridProps
    {
        internal PeGridProps(PEBase owner) { Zoom = new GridZoom(owner); }
        public GridConfigure Configure { get; } = new GridConfigure();
        public GridOption Option { get; } = new GridOption();
        public GridZoom Zoom { get; }
        public GridStyle Style { get; set; }
        public bool InFront { get; set; }
        public int WorkingAxis { get; set; }
    }

    public class GraphAnnotations
    {
        public OneDimensionalDoubleArray X { get; } = new OneDimensionalDoubleArray();
        public OneDimensionalDoubleArray Y { get; } = new OneDimensionalDoubleArray();
        public OneDimensionalIntegerArray Type { get; } = new OneDimensionalIntegerArray();
        public OneDimensionalStringArray Text { get; } = new OneDimensionalStringArray();
        public OneDimensionalColorArray Color { get; } = new OneDimensionalColorArray();
        public OneDimensionalFloatArray FontSize { get; } = new OneDimensionalFloatArray();
        public OneDimensionalAnnotationInFrontArray InFront { get; } = new OneDimensionalAnnotationInFrontArray();
        public OneDimensionalBoolArray Bold { get; } = new OneDimensionalBoolArray();
        public bool Moveable { get; set; }
        public int TextDodge { get; set; }
        public bool Show { get; set; } = true;
    }

    /// <summary>Graph annotations of the scientific graph: the hot-spot flag per annotation is an AnnotationHotSpot.</summary>
    public class SGraphAnnotations : GraphAnnotations
    {
        public OneDimensionalAnnotationHotSpotArray HotSpot { get; } = new OneDimensionalAnnotationHotSpotArray();
    }

    /// <summary>Graph annotations of the polar graph: the hot-spot flag per annotation is a bool.</summary>
    public class PGraphAnnotations : GraphAnnotations
    {
        public OneDimensionalBoolArray HotSpot { get; } = new OneDimensionalBoolArray();
    }

    public class LineAnnotations
    {
        public OneDimensionalDoubleArray XAxis { get; } = new OneDimensionalDoubleArray();
        public OneDimensionalDoubleArray YAxis { get; } = new OneDimensionalDoubleArray();
        public OneDimensionalArray<LineAnnotationType> XAxisType { get; } = new OneDimensionalArray<LineAnnotationType>();
        public OneDimensionalArray<LineAnnotationType> YAxisType { get; } = new OneDimensionalArray<LineAnnotationType>();
        public OneDimensionalColorArray XAxisColor { get; } = new OneDimensionalColorArray();
        public OneDimensionalColorArray YAxisColor { get; } = new OneDimensionalColorArray();
        public OneDimensionalAnnotationInFrontArray XAxisInFront { get; } = new OneDimensionalAnnotationInFrontArray();
        public OneDimensionalAnnotationInFrontArray YAxisInFront { get; } = new OneDimensionalAnnotationInFrontArray();
    }

    /// <summary>One table annotation: its cells and placement.</summary>
    internal class TableData
    {
        public int Rows, Columns, X, Y, Width, TextSize, HeaderRows;
        public bool Show, HeaderColumn, FontSizeFixed, TextMode;
        public int Location;
        public TAMoveable Moveable;
        public TABorder Border;
        public Color BackColor = System.Drawing.Color.White, ForeColor = System.Drawing.Color.Black;
        public readonly Dictionary<long, string> Text = new Dictionary<long, string>();
        public readonly Dictionary<long, Color> Color = new Dictionary<long, Color>();
        public readonly Dictionary<long, TAJustification> Justification = new Dictionary<long, TAJustification>();
        public readonly Dictionary<long, bool> Bold = new Dictionary<long, bool>();
        public readonly Dictionary<long, bool> Underline = new Dictionary<long, bool>();
        public readonly Dictionary<int, int> ColumnWidth = new Dictionary<int, int>();
    }

    /// <summary>Cell-indexed view ([row, column]) on one field of the working table.</summary>
    public class TableCells<T>
    {
        private readonly Func<Dictionary<long, T>> store;
        internal TableCells(Func<Dictionary<long, T>> store) { this.store = store; }
        public T this[int row, int col]
        {
            get { T v; return store().TryGetValue(((long)row << 32) | (uint)col, out v) ? v : default(T); }
            set { store()[((long)row << 32) | (uint)col] = value; }
        }
    }

    public class TableColumns
    {
        private readonly Func<Dictionary<int, int>> store;
        internal TableColumns(Func<Dictionary<int, int>> store) { this.store = store; }
        public int this[int col]
        {
            get { int v; return store().TryGetValue(col, out v) ? v : 0; }
            set { store()[col] = value; }
        }
    }

    /// <summary>
    /// Table annotations. Working chooses the table that the other members read and write; each
    /// table keeps its own values.
    /// </summary>
    public class TableAnnotationItems
    {
        internal readonly SortedDictionary<int, TableData> Tables = new SortedDictionary<int, TableData>();
        private int working;

        public TableAnnotationItems()
        {
            Text = new TableCells<string>(() => Current.Text);
            Color = new TableCells<Color>(() => Current.Color);
            Justification = new TableCells<TAJustification>(() => Current.Justification);
            Bold = new TableCells<bool>(() => Current.Bold);
            Underline = new TableCells<bool>(() => Current.Underline);
            ColumnWidth = new TableColumns(() => Current.ColumnWidth);
        }

        internal TableData Current
        {
            get
            {
                TableData t;
                if (!Tables.TryGetValue(working, out t)) Tables[working] = t = new TableData();
                return t;
            }
        }

        public int Working { get { return working; } set { working = value; } }
        public int Rows { get { return Current.Rows; } set { Current.Rows = value; } }
        public int Columns { get { return Current.Columns; } set { Current.Columns = value; } }
        public int X { get { return Current.X; } set { Current.X = value; } }
        public int Y { get { return Current.Y; } set { Current.Y = value; } }
        public int Width { get { return Current.Width; } set { Current.Width = value; } }
        public int TextSize { get { return Current.TextSize; } set { Current.TextSize = value; } }
        public int HeaderRows { get { return Current.HeaderRows; } set { Current.HeaderRows = value; } }
        public bool HeaderColumn { get { return Current.HeaderColumn; } set { Current.HeaderColumn = value; } }
        public bool Show { get { return Current.Show; } set { Current.Show = value; } }
        public bool FontSizeFixed { get { return Current.FontSizeFixed; } set { Current.FontSizeFixed = value; } }
        public bool TextMode { get { return Current.TextMode; } set { Current.TextMode = value; } }
        public TAMoveable Moveable { get { return Current.Moveable; } set { Current.Moveable = value; } }
        public TABorder Border { get { return Current.Border; } set { Current.Border = value; } }
        public Color BackColor { get { return Current.BackColor; } set { Current.BackColor = value; } }
        public Color ForeColor { get { return Current.ForeColor; } set { Current.ForeColor = value; } }
        public TableCells<string> Text { get; }
        public TableCells<Color> Color { get; }
        public TableCells<TAJustification> Justification { get; }
        public TableCells<bool> Bold { get; }
        public TableCells<bool> Underline { get; }
        public TableColumns ColumnWidth { get; }
    }

    /// <summary>Tables of the scientific graph, placed by SGraphTALocation.</summary>
    public class SGraphTableAnnotation : TableAnnotationItems
    {
        public SGraphTALocation Location { get { return (SGraphTALocation)Current.Location; } set { Current.Location = (int)value; } }
    }

    /// <summary>Tables of the polar graph, placed by TALocation.</summary>
    public class PGraphTableAnnotation : TableAnnotationItems
    {
        public TALocation Location { get { return (TALocation)Current.Location; } set { Current.Location = (int)value; } }
    }

    public class PeAnnotationProps<TGraph, TTable> where TGraph : GraphAnnotations, new() where TTable : TableAnnotationItems, new()
    {
        public bool Show { get; set; }
        public TGraph Graph { get; } = new TGraph();
        public LineAnnotations Line { get; } = new LineAnnotations();
        public TTable Table { get; } = new TTable();
    }

    public class PeColorProps
    {
        public Color Desk { get; set; } = Color.White;
        public Color GraphBackground { get; set; } = Color.White;
        public Color GraphForeground { get; set; } = Color.Black;
        public Color GridLineColor { get; set; } = Color.LightGray;
        public Color TickColor { get; set; } = Color.Black;
        public Color AxisBackColor { get; set; } = Color.White;
        public Color Text { get; set; } = Color.Black;
        public Color XAxis { get; set; } = Color.Black;
        public Color YAxis { get; set; } = Color.Black;
        public OneDimensionalColorArray SubsetColors { get; } = new OneDimensionalColorArray();
        public bool BitmapGradientMode { get; set; }
        public QuickStyle QuickStyle { get; set; }
    }

    public class FontStyleGroup
    {
        public bool Bold { get; set; }
        public string Font { get; set; } = "Arial";
    }

    public class PeFontProps
    {
        public bool Fixed { get; set; }
        public FontSize FontSize { get; set; } = FontSize.Medium;
        public int GraphAnnotationTextSize { get; set; } = 100;
        public FontStyleGroup Label { get; } = new FontStyleGroup();
        public FontStyleGroup MainTitle { get; } = new FontStyleGroup();
        public FontStyleGroup SubTitle { get; } = new FontStyleGroup();
        public float SizeGridNumberCntl { get; set; } = 1f;
        public float SizeLegendCntl { get; set; } = 1f;
        public float SizeMultiBottomTitleCntl { get; set; } = 1f;
        public float SizeAxisLabelCntl { get; set; } = 1f;
    }

    public class PeStringProps
    {
        public string MainTitle { get; set; } = "";
        public string SubTitle { get; set; } = "";
        public string XAxisLabel { get; set; } = "";
        public string YAxisLabel { get; set; } = "";
        public string RYAxisLabel { get; set; } = "";
        public OneDimensionalStringArray SubsetLabels { get; } = new OneDimensionalStringArray();
        public OneDimensionalStringArray PointLabels { get; } = new OneDimensionalStringArray();
    }

    public class PlotAllow { public bool Bar { get; set; } }

    public class PlotOption
    {
        public bool Clipping { get; set; }
        public int GradientBars { get; set; }
        public double LineGapThreshold { get; set; }
        public bool LineShadows { get; set; }
        public bool NullDataGaps { get; set; }
        public AllowDataLabels AllowDataLabels { get; set; }
    }

    public class PePlotProps<TMethod>
    {
        public TMethod Method { get; set; }
        public OneDimensionalArray<PSGraphPlottingMethods> Methods { get; } = new OneDimensionalArray<PSGraphPlottingMethods>();
        public SGraphPlottingMethodII MethodII { get; set; }
        public PlotAllow Allow { get; } = new PlotAllow();
        public DataShadows DataShadows { get; set; }
        public PlotOption Option { get; } = new PlotOption();
        public PointSize PointSize { get; set; }
        /// <summary>The last this-many subsets are drawn against the right Y axis.</summary>
        public int RYAxisComparisonSubsets { get; set; }
        public OneDimensionalColorArray SubsetColors { get; } = new OneDimensionalColorArray();
        public OneDimensionalArray<LineType> SubsetLineTypes { get; } = new OneDimensionalArray<LineType>();
        public OneDimensionalArray<PointType> SubsetPointTypes { get; } = new OneDimensionalArray<PointType>();
        public bool MarkDataPoints { get; set; }
        public SmithChart SmithChart { get; set; }
    }

    public class PeConfigureProps
    {
        public bool AntiAliasGraphics { get; set; }
        public bool AntiAliasText { get; set; }
        public TABorder BorderTypes { get; set; }
        public bool CacheBmp { get; set; }
        public bool PrepareImages { get; set; }
        public RenderEngine RenderEngine { get; set; }
        public TextShadows TextShadows { get; set; }
        public int ImageAdjustBottom { get; set; }
        public int ImageAdjustLeft { get; set; }
        public int ImageAdjustRight { get; set; }
        public int ImageAdjustTop { get; set; }
    }

    public class PeLegendProps<TStyle>
    {
        public LegendLocation Location { get; set; }
        public bool Show { get; set; }
        public TStyle Style { get; set; }
        public OneDimensionalIntegerArray SubsetsToLegend { get; } = new OneDimensionalIntegerArray();
        public OneDimensionalArray<PointType> SubsetPointTypes { get; } = new OneDimensionalArray<PointType>();
    }

    public class PeSpecialProps
    {
        internal PeSpecialProps(int handle) { HObject = handle; }
        public bool AutoImageReset { get; set; }
        public bool CustomParms { get; set; }
        public int DpiX { get; set; }
        public int DpiY { get; set; }
        /// <summary>Handle for the flat Api functions.</summary>
        public int HObject { get; }
    }

    public class UIAllow
    {
        public bool Customization { get; set; }
        public bool FocalRect { get; set; }
        public bool Maximization { get; set; }
        public bool Popup { get; set; }
        public ZoomStyle ZoomStyle { get; set; }
        public AllowZooming Zooming { get; set; }
        public AllowUserInterface UserInterface { get; set; }
        public ZoomInterfaceOnly ZoomInterfaceOnly { get; set; }
    }

    public class UICursor
    {
        private readonly PEBase owner;
        private int point;
        internal UICursor(PEBase owner) { this.owner = owner; }
        public int Hand { get; set; }
        public int HourGlassThreshold { get; set; }
        /// <summary>Client position of the last mouse move over the chart.</summary>
        public Point LastMouseMove { get; internal set; }
        public CursorMode Mode { get; set; }
        public bool MouseCursorControl { get; set; }
        /// <summary>Point index of the data cursor; setting it moves the cursor.</summary>
        public int Point { get { return point; } set { point = value; owner.Invalidate(); } }
        public bool ProcessingMouseMove { get; internal set; }
        public CursorPromptStyle PromptStyle { get; set; }
        public int Subset { get; set; }
        public int Zoom { get; set; }
    }

    public class UIDialog
    {
        public int ExportImageDpi { get; set; }
        public bool ExportImageLargeFont { get; set; }
        public bool RandomPointsToExport { get; set; }
    }

    public class UIHotSpot<TGraphAnnotation>
    {
        public bool Axis { get; set; }
        public bool Data { get; set; }
        public bool Graph { get; set; }
        public TGraphAnnotation GraphAnnotation { get; set; }
        public HotSpotSize Size { get; set; }
        public AnnotationHotSpot XAxisLineAnnotation { get; set; }
    }

    public class UIMenuStates
    {
        private readonly Dictionary<long, CustomMenuState> states = new Dictionary<long, CustomMenuState>();
        public CustomMenuState this[int menu, int sub]
        {
            get { CustomMenuState s; return states.TryGetValue(((long)menu << 32) | (uint)sub, out s) ? s : CustomMenuState.Unchecked; }
            set { states[((long)menu << 32) | (uint)sub] = value; }
        }
    }

    public class UIMenu
    {
        public UIMenuStates CustomMenuState { get; } = new UIMenuStates();
        public bool Show { get; set; }
    }

    public class UIScrollbar { public bool ScrollingHorzZoom { get; set; } }

    public class PeUserInterfaceProps<TGraphAnnotation>
    {
        internal PeUserInterfaceProps(PEBase owner) { Cursor = new UICursor(owner); }
        public UIAllow Allow { get; } = new UIAllow();
        public UICursor Cursor { get; }
        public UIDialog Dialog { get; } = new UIDialog();
        public UIHotSpot<TGraphAnnotation> HotSpot { get; } = new UIHotSpot<TGraphAnnotation>();
        public UIMenu Menu { get; } = new UIMenu();
        public UIScrollbar Scrollbar { get; } = new UIScrollbar();
    }

    public class FunctionDialog
    {
        /// <summary>The customisation dialog: the stand-in has none.</summary>
        public void Customize(PageIDs page) { }
    }

    public class FunctionImage
    {
        private readonly PEBase owner;
        internal FunctionImage(PEBase owner) { this.owner = owner; }

        /// <summary>
        /// Puts a picture of the chart, as drawn on screen, on the clipboard. Width and height are the
        /// metafile size in hundredths of a millimetre (15000 × 7000 for a sweep chart), no pixel size.
        /// </summary>
        public void EmfToClipboard(int width, int height, EmfType type, EmfDC dc, bool fontScaling)
        {
            // not disposed: Mono's clipboard serves the bitmap itself whenever a program asks for it
            var bmp = owner.RenderToBitmap(0, 0);
            // Only a bitmap of the chart, as drawn on screen, goes on the clipboard here; width,
            // height, type, dc and fontScaling are all ignored, and a failing clipboard call is
            // dropped without notice. The library instead copies an enhanced metafile.
            try { System.Windows.Forms.Clipboard.SetImage(bmp); } catch (Exception) { }
        }
    }

    public class PeFunctionProps
    {
        private readonly PEBase owner;
        private HotSpotData lastHotSpot;
        internal PeFunctionProps(PEBase owner) { this.owner = owner; Image = new FunctionImage(owner); }

        public FunctionDialog Dialog { get; } = new FunctionDialog();
        public FunctionImage Image { get; }

        /// <summary>
        /// Converts between pixels and graph values. With toPixel false, x/y pixels give xValue/yValue;
        /// with toPixel true, xValue/yValue give x/y pixels.
        /// </summary>
        public void ConvPixelToGraph(ref int subset, ref int x, ref int y, ref double xValue, ref double yValue, bool rightAxis, bool viewingHeightAxis, bool toPixel)
        {
            if (toPixel)
            {
                PointF p = owner.ValueToPixel(xValue, yValue, rightAxis);
                x = (int)Math.Round(p.X);
                y = (int)Math.Round(p.Y);
            }
            else
            {
                owner.PixelToValue(x, y, rightAxis, out xValue, out yValue);
            }
        }

        /// <summary>Hit test at the last mouse position.</summary>
        public HotSpotData GetHotSpot()
        {
            Point p = owner.LastMouse;
            GetHotSpot(p.X, p.Y);
            return lastHotSpot;
        }

        /// <summary>Hit test at a client pixel; the result is kept for GetHotSpotData. Returns the hot spot type as int.</summary>
        public int GetHotSpot(int x, int y)
        {
            lastHotSpot = owner.HitTest(x, y);
            return (int)lastHotSpot.Type;
        }

        public HotSpotData GetHotSpotData() { return lastHotSpot; }

        public Rectangle GetRectGraph() { return owner.GraphRectangle; }

        public Rectangle GetRectAxis() { return owner.GraphRectangle; }

        /// <summary>Redraws the chart from its current properties.</summary>
        public void ReinitializeResetImage() { owner.Invalidate(); }
    }
}
