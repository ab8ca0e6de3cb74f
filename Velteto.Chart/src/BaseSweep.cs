using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.EventArg;
using Gigasoft.ProEssentials.Structs;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Chart;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.Chart.Optimizer;
using Velteto.Chart.Comments;

namespace Velteto.Chart
{
    /// <summary>
    /// Arguments of <see cref="BaseSweep.OnDiagramChangedEvent"/>: a trace switches its chart from one type to another.
    /// </summary>
    public class DiagramChangedEventArgs : EventArgs
    {
        public DiagramChangedEventArgs(ChartConstantsEnums.BodeChartTypes oldChartType, ChartConstantsEnums.BodeChartTypes newChartType, int traceNumber)
        {
            OldChartType = oldChartType;
            NewChartType = newChartType;
            TraceNumber = traceNumber;
        }

        public ChartConstantsEnums.BodeChartTypes OldChartType { get; private set; }
        public ChartConstantsEnums.BodeChartTypes NewChartType { get; private set; }

        /// <summary>1-based trace number.</summary>
        public int TraceNumber { get; private set; }
    }

    /// <summary>
    /// Base of the sweep charts (Bode on Pesgo, polar/Smith/Nyquist on Pepso) of one trace. It keeps
    /// the trace's settings, the cursor state, the events towards the panel and the helpers the charts
    /// share; the charts implement drawing on their own chart control.
    /// </summary>
    public abstract class BaseSweep : UserControl, IChart
    {
        #region nested types

        public enum YAxisScaleControl
        {
            Lin,
            Log,
            LogAbs,
            Logarithmic,
            None
        }

        public enum MoveDirection
        {
            Left,
            Right,
            Up,
            Down,
            UpOrDown
        }

        /// <summary>The quantity a search along the frequencies compares.</summary>
        public enum FindProperty
        {
            Real,
            Imag,
            Abs,
            ArgDeg
        }

        public delegate void DiagramChangedEventHandler(object sender, DiagramChangedEventArgs e);
        public delegate void HorizontalScollbarMovedEventHandler(object sender, HorizontalScrollBarMovedEventArgs e);
        public delegate void OnEditAnnotationDelegate(object sender, GraphAnnotHotSpotEventArgs e);
        public delegate void ChartRangeChangedEventHandler(object sender, ChartRangeChangedEventArgs e);
        public delegate void DataPointEventHandler(double frequency, double level);
        public delegate void DataPointAddedEventHandler(double frequency, double level, Point cursor);
        public delegate void DataPointMovedEventHandler(double[] frequencies, double[] levels);

        #endregion

        #region events

        public event DiagramChangedEventHandler OnDiagramChangedEvent;
        public event HorizontalScollbarMovedEventHandler OnHorizontalScollbarMovedEvent;
        public event ChartRangeChangedEventHandler OnChartRangeChangedEvent;
        public event EventHandler OnCopyToClipboardAdvancedSweepEvent;
        public event EventHandler CopyDataToClipboard;
        public event OnEditAnnotationDelegate OnEditAnnotationEvent;
        public event DataPointAddedEventHandler DataPointAdded;
        public event DataPointMovedEventHandler DataPointMoved;
        public event DataPointEventHandler DataPointDeleted;
        public event DataPointEventHandler DataPointSelected;
        /// <summary>Raised after an optimizer's new range was put on a trace's axis.</summary>
        public event EventHandler<OptimizeEventArgs> OnOptimizedEvent;

        #endregion

        #region fields

        /// <summary>Shows cursor values in the cursor tables, e.g. "1.234 k".</summary>
        public static SpecialDoubleConverter cursorTableDisplayConverter = new SpecialDoubleConverter("0.000", "", true, false);

        public const int NumberOfCursors = 2;

        protected GChartPanel chartPanel;
        protected int isTraceNumber;
        protected SweepSettings sweepSettings;
        protected ChartLabels chartLabels;
        protected ChartAnnotationManager mChartAnnotationManager;
        protected IOptimizer mOptimizer;
        protected Cursor mZoomCursor;
        protected Cursor mDefaultCursor;
        protected Cursor mSizeLeftRightCursor;
        protected Cursor mSizeUpDownCursor;
        protected Size mChartSize;
        protected Color mGridLineColor = Color.LightGray;
        protected Color mTickColor = Color.Black;
        protected string overloadText = string.Empty;
        protected bool isRefreshing;
        protected float defaultFontScalingFactor = 1.0f;
        protected bool UseUnicodeAlternativeChars;

        /// <summary>Frequency each cursor was last shown at (NaN while hidden).</summary>
        protected readonly double[] mCursorFrequency = { double.NaN, double.NaN };
        protected readonly bool[] mCursorEnabled = new bool[NumberOfCursors];
        protected readonly Color[] mCursorColor = { Color.Red, Color.Blue };
        protected int mFocusedCursor = -1;

        protected bool mProcessingMouseMove;
        protected bool mComingFromAnnotation;
        protected bool mForbiddenAction;
        protected bool mShowChartLegend = true;
        protected bool mShowDataCursor;
        protected bool mCursorMovedLeftButtonDown;
        protected Point mMouseLeftButtonDownPoint;
        protected MoveDirection mMouseMoveDirection = MoveDirection.UpOrDown;
        protected int clickedAnnotation = -1;
        protected int rightClickedAnnot = -1;
        protected int mCurrentSelectedAnnotation = -1;
        protected int mCurrentSelectedCursor = -1;
        protected float defaultFontAxisLabelScalingFactor = 1.0f;
        /// <summary>Frequency of each cursor as drawn by the chart.</summary>
        protected double[] mCursorFrequencies = { double.NaN, double.NaN };
        protected AnnotationIDMapper mAnnotationIDMapper;
        private int mMovingComment = -1;

        #endregion

        protected BaseSweep()
        {
        }

        protected BaseSweep(int isTraceNumber, SweepSettings sweepSettings, ChartLabels chartLabels, GChartPanel chartPanel)
        {
            this.isTraceNumber = isTraceNumber;
            this.sweepSettings = sweepSettings;
            this.chartLabels = chartLabels;
            this.chartPanel = chartPanel;
            mAnnotationIDMapper = new AnnotationIDMapper(this, chartPanel);
        }

        /// <summary>What the user may do with the data points by mouse (shaped levels).</summary>
        public AllowGraphicalInteraction AllowGraphicalInteraction { get; set; } = AllowGraphicalInteraction.None;

        /// <summary>The cursor that takes the focus when the chart gets it (-1: none).</summary>
        public int PreferredCursorOnFocus { get; set; } = -1;

        /// <summary>True if only one trace is selected or both traces share one chart.</summary>
        protected bool OnlyOneTraceOrBothCharts
        {
            get { return sweepSettings.SelectedTraces != ChartConstantsEnums.SelectedTraces.Both || sweepSettings.DiagramCount == 1; }
        }

        /// <summary>Grid line colour as Win32 COLORREF for the flat chart API.</summary>
        protected int GridLineColorDWord
        {
            get { return ColorTranslator.ToWin32(mGridLineColor); }
        }

        public double GetXFromPoint(Point pt)
        {
            return GetXFromPoint(pt, 0);
        }

        public double[] GetMouseXYFromPoint(Point pt)
        {
            return GetMouseXYFromPoint(pt, false);
        }

        /// <summary>Puts the axis labels of the configuration on the chart's label set.</summary>
        protected virtual void UpdateGridAxes(AxisConfiguration configuration, int baseSweepIndex)
        {
        }

        protected void OnCursorMoveToMin(object sender, EventArgs e)
        {
            CursorMoveToMin(CursorOfMenuItem(sender));
        }

        protected void OnCursorMoveToMax(object sender, EventArgs e)
        {
            CursorMoveToMax(CursorOfMenuItem(sender));
        }

        protected void OnCursorMoveToZero(object sender, EventArgs e)
        {
            CursorMoveToZero(CursorOfMenuItem(sender));
        }

        /// <summary>Cursor of a "Cursor 1"/"Cursor 2" sub menu entry.</summary>
        private static int CursorOfMenuItem(object sender)
        {
            var item = sender as MenuItem;
            var parent = item != null ? item.Parent as MenuItem : null;
            return parent != null && parent.Text == LocalizedStrings.menuItemCursor2 ? 1 : 0;
        }

        #region properties

        public GChartPanel ChartPanel
        {
            get { return chartPanel; }
        }

        /// <summary>1-based number of the trace this chart shows.</summary>
        public int IsTraceNumber
        {
            get { return isTraceNumber; }
        }

        public ChartLabels Labels
        {
            get { return chartLabels; }
        }

        public IOptimizer Optimizer
        {
            get { return mOptimizer; }
        }

        /// <summary>Size (in hundredths of the clipboard unit) used when the chart is copied.</summary>
        public Size ChartSize
        {
            get { return mChartSize; }
            set { mChartSize = value; }
        }

        public abstract ChartConstantsEnums.BodeChartTypes ChartType { get; }
        public virtual Color GridLineColor
        {
            get { return mGridLineColor; }
            set { mGridLineColor = value; }
        }

        public virtual Color TickLineColor
        {
            get { return mTickColor; }
            set { mTickColor = value; }
        }
        public abstract ChartConstantsEnums.ChartRenderEngine RenderingEngine { get; set; }
        public abstract bool ShowChartLegend { get; set; }
        public abstract double YNullDataValue { get; set; }
        public abstract double XNullDataValue { get; set; }
        public abstract bool Zoomed { get; set; }
        public abstract bool ZoomMode { get; set; }
        public abstract int Subsets { get; }
        public abstract IList<string> YNames { get; }
        public abstract IList<IList<double>> XValues { get; }
        public abstract IList<IList<double>> YValues { get; }
        public abstract bool HasRightAxis { get; }
        protected abstract PEBase UnderlyingChart { get; }
        protected abstract IWin32Window ChartObject { get; }
        protected abstract bool GraphMoveable { get; set; }
        protected abstract Point ChartLastMouseMove { get; }

        public virtual IList<string> XNames
        {
            get { return XValues.Select((v, i) => "f" + (i + 1)).ToList(); }
        }

        public virtual XAxisType XAxisType
        {
            get { return XAxisType.Other; }
        }

        public double ReferenceResistance
        {
            get { return sweepSettings != null ? sweepSettings.ReferenceResistance : 50.0; }
        }

        public virtual YAxisScaleControl YScale { get; set; }
        public virtual YAxisScaleControl RYScale { get; set; }

        protected abstract OneDimensionalIntegerArray GraphAnnotationsType { get; }
        protected abstract OneDimensionalDoubleArray GraphAnnotationsX { get; }
        protected abstract OneDimensionalDoubleArray GraphAnnotationsY { get; }
        protected abstract OneDimensionalAnnotationInFrontArray GraphAnnotationsInFront { get; }
        protected abstract OneDimensionalFloatArray GraphAnnotationsFontSize { get; }
        protected abstract OneDimensionalColorArray GraphAnnotationsColor { get; }
        protected abstract OneDimensionalStringArray GraphAnnotationsText { get; }

        /// <summary>Cursor table layout: rows with one or two cursors, columns with one or two traces.</summary>
        protected virtual int oneCursorRowCount { get { return 2; } }
        protected virtual int twoCursorsRowCount { get { return 4; } }
        protected virtual int oneTraceColumnCount { get { return 3; } }
        protected virtual int twoTracesColumnCount { get { return 5; } }

        #endregion

        #region abstract chart operations

        public abstract void InitChart();
        public abstract void InitChartFirstTime();
        public abstract Array UpdateValue(short subset, Array array);
        public abstract double GetValue(int subset, double frequency);
        public abstract void ResetData();
        public abstract void ResetData(bool refresh);
        public abstract void ClearData(int numPoints, int numSubsets);
        public abstract void ResetChart(bool refillData);
        public abstract double[] GetXYFromPoint(Point pt, int subset);
        public abstract int GetPixelXCoordinate(double frequency);
        public abstract Rectangle GetRectGraph();
        public abstract Rectangle GetRectAxis();
        public abstract void Copy2Clipboard(int width, int height);
        public virtual int SetSubsets(short[] subsetsToRemove)
        {
            return SetSubsets();
        }
        protected abstract int SetSubsets();
        public abstract void ClearDataCursor(int baseSweepIndex);
        public abstract Point TransformGraphToPixels(PointF graphPoint, bool isRightAxis);
        public abstract PointF TransformPixelToGraph(Point pixPoint, bool isRightAxis);
        protected abstract void RefreshChart();
        protected abstract bool DrawCursorMarker(int cursorIndex, double x, double y, Color color, GraphAnnotationType annotType, AnnotationInFront annotInFront, bool rightWorkingAxis = false);

        /// <summary>Redraws the chart completely; called from another thread (the chart updater's timer), the redraw is posted to the chart's UI thread.</summary>
        public void FullyRefreshNew()
        {
            if (UnderlyingChart.IsHandleCreated && UnderlyingChart.InvokeRequired)
                UnderlyingChart.BeginInvoke(new MethodInvoker(RefreshChart));
            else
                RefreshChart();
        }

        /// <summary>Sets the overload warning; it is drawn with the next values (empty hides it).</summary>
        public void UpdateOverload(string text)
        {
            overloadText = text ?? string.Empty;
            RefreshChart();
        }
        protected abstract float CalcualteHotSpotYCoordinate(HotSpotData hs, bool isRightAxis);
        protected abstract void SetGraphAnnotationsType(int index, int type, bool isRightAxis);
        protected abstract int GetGraphAnnotationsType(int index);
        protected abstract void SetGraphAnnotationsHotspot(int index, bool value);
        protected abstract bool GetGraphAnnotationsHotspot(int index);
        protected abstract void CreateOptimizer();
        protected abstract float GetPrefferedChartAnnotationTextSize();
        protected abstract Point ChartPointToScreen(Point point);
        protected abstract HotSpotData GetHotSpotData(Point point);
        protected abstract bool IsRightAxis(bool isTrace2);
        protected abstract void OnCopyToClipboard(object sender, EventArgs e);
        protected abstract void OnCustomizeDialog(object sender, EventArgs e);

        #endregion

        #region virtual chart operations with a common default

        protected virtual void DefineAnnotationManager()
        {
            mChartAnnotationManager = new ChartAnnotationManager();
        }

        public virtual bool SetYScalingState(int traceIdx, YAxisScaleControl yScaleMode)
        {
            YScale = yScaleMode;
            return true;
        }

        public virtual double GetYAxisTop(int traceNumber)
        {
            return chartPanel.GetYRange(traceNumber - 1, ChartType).Max;
        }

        public virtual double GetYAxisBottom(int traceNumber)
        {
            return chartPanel.GetYRange(traceNumber - 1, ChartType).Min;
        }

        /// <summary>Next frequency of the sweep in the given direction, or the current one at the end.</summary>
        public virtual double MoveCursorToNextDataPoint(int cursor, double currentFreq, MoveDirection moveTo)
        {
            double[] f = sweepSettings.Frequencies;
            if (f == null || f.Length == 0)
                return currentFreq;
            bool up = moveTo == MoveDirection.Right || moveTo == MoveDirection.Up;
            return up ? f.Where(x => x > currentFreq).DefaultIfEmpty(currentFreq).Min() : f.Where(x => x < currentFreq).DefaultIfEmpty(currentFreq).Max();
        }

        public virtual double GetXFromPoint(Point pt, int subset)
        {
            return GetXYFromPoint(pt, subset)[0];
        }

        public virtual double[] GetMouseXYFromPoint(Point pt, bool rightAxis)
        {
            return GetXYFromPoint(pt, 0);
        }

        public virtual Range ZoomingYAxis(double centerValue, int axisIndex, bool zoomIn, bool isTest)
        {
            return null;
        }

        public virtual Range ZoomingXAxis(double centerFrequency, bool zoomIn, bool isTest)
        {
            return null;
        }

        /// <summary>
        /// Sizes the optimizer for the sweep's points and the chart's subsets of both traces; stored values go.
        /// Without frequencies it stays uninitialized, so it does not optimize an empty sweep.
        /// </summary>
        protected void InitOptimizer()
        {
            if (mOptimizer == null || sweepSettings.FrequencyCount < 1)
                return;
            for (int trace = 1; trace <= 2; trace++)
                mOptimizer.Init(trace, sweepSettings.FrequencyCount, Math.Max(1, Subsets));
        }

        /// <summary>Listens to a new optimizer (it replaces the chart's old one, whose auto-optimize state it takes) and sizes it.</summary>
        protected void ConnectOptimizer(bool activated)
        {
            mOptimizer.OptimizeEvent += OnOptimizeEvent;
            InitOptimizer();
            mOptimizer.Activated = activated;
        }

        /// <summary>Puts the Y range an optimizer worked out for a trace on that trace's axis and redraws.</summary>
        protected void OnOptimizeEvent(object sender, OptimizeEventArgs e)
        {
            RangeMinMax yRange = new RangeMinMax(chartPanel.GetYRange(e.TraceNumber - 1, ChartType));
            yRange.Begin = e.Start;
            yRange.End = e.End;
            // the view takes the range also when it is the stored one already (Optimize on a zoomed chart)
            chartPanel.SetXYRange(null, yRange, e.TraceNumber - 1, ChartType);
            UpdateViewRange();
            // UpdateViewRange redraws by itself only while both cursors are off.
            if (!IsCursorDisabled(0) || !IsCursorDisabled(1))
                chartPanel.ChartUpdater.RequestUpdate(isTraceNumber - 1, true);
            OnOptimizedEvent?.Invoke(this, e);
        }

        public virtual void OptimizeYAxis(ResetYAxisEventArgs args)
        {
            if (mOptimizer != null)
                mOptimizer.Optimize(isTraceNumber, true);
        }

        public virtual void OptimizeXAxis(ResetYAxisEventArgs args)
        {
            if (mOptimizer != null)
                mOptimizer.Optimize(isTraceNumber, true);
        }

        public virtual void SetSelectedDataPoint(double freq, double lev)
        {
        }

        public virtual void SetFreqLevelFormatter(FormatterContextPair freqFormatter, FormatterContextPair levelFormatter)
        {
        }

        protected virtual void DrawAnnotationRectangle(int[] annotIDs, PointF top, PointF bottom, Color color, GraphAnnotationType type, bool hide, bool isRightAxis)
        {
        }

        protected virtual HotSpotData GetHotspot()
        {
            return GetHotSpotData(ChartLastMouseMove);
        }

        public virtual void ShowDataCursor(int baseSweepIndex, bool showDataCursor)
        {
        }

        public virtual void SetTraceColorAuto(Color color, int idx)
        {
        }

        public virtual void SetTraceColor(Color color, int traceIndex)
        {
        }

        public virtual bool IsCursorLocatedAt(int cursor, double frequency)
        {
            return cursor >= 0 && cursor < NumberOfCursors && mCursorEnabled[cursor] && mCursorFrequency[cursor] == frequency;
        }

        public virtual bool IsCursorDisabled(int cursor)
        {
            return cursor < 0 || cursor >= NumberOfCursors || !mCursorEnabled[cursor];
        }

        /// <summary>Records that a cursor is shown at a frequency; the charts draw it.</summary>
        public virtual void ShowCursor(int cursor, double frequency, bool refresh)
        {
            if (cursor < 0 || cursor >= NumberOfCursors)
                return;
            mCursorEnabled[cursor] = true;
            mCursorFrequency[cursor] = frequency;
        }

        public virtual void DisableCursor(int cursor, List<ChartSignal> signals, bool refresh)
        {
            if (cursor < 0 || cursor >= NumberOfCursors)
                return;
            mCursorEnabled[cursor] = false;
            mCursorFrequency[cursor] = double.NaN;
        }

        public virtual void DisableCursor(int cursor, bool refresh)
        {
            DisableCursor(cursor, GetCursorRelevantBaseSweepSignals(), refresh);
        }

        public virtual void DefineCursor(int cursor, Color color)
        {
            if (cursor >= 0 && cursor < NumberOfCursors)
                mCursorColor[cursor] = color;
        }

        protected virtual void FocusingSliderCursor(int cursor)
        {
            mFocusedCursor = cursor;
        }

        public void SetFocus(int cursor)
        {
            FocusingSliderCursor(cursor);
        }

        public virtual void UpdateViewRange()
        {
        }

        /// <summary>Copies the chart with the clipboard style; the second form also hides the cursor position table.</summary>
        protected virtual void ChangeChartStyleForClipboard(bool clipping, bool useUnicode, Color deskColor, float fontScalingFactor, float dpiFontScalingFactor,
            bool subsetLineTypesForClipboard, Color gridlineColor, Color tickColor, bool showCursorTable)
        {
            ChangeChartStyleForClipboard(clipping, useUnicode, deskColor, fontScalingFactor, dpiFontScalingFactor, subsetLineTypesForClipboard, gridlineColor, tickColor, showCursorTable, false);
        }

        protected virtual void ChangeChartStyleForClipboard(bool clipping, bool useUnicode, Color deskColor, float fontScalingFactor, float dpiFontScalingFactor,
            bool subsetLineTypesForClipboard, Color gridlineColor, Color tickColor, bool showExtendedCursor, bool hideCursorPosition)
        {
            ChangeChartStyleForClipboard(clipping, useUnicode, deskColor, fontScalingFactor, dpiFontScalingFactor, subsetLineTypesForClipboard, gridlineColor, tickColor, showExtendedCursor);
        }

        #endregion

        #region cursors

        /// <summary>Signals of this chart's trace that carry cursors: the trace's own (non-memory) signals of this chart.</summary>
        public List<ChartSignal> GetCursorRelevantBaseSweepSignals()
        {
            return chartPanel.GetCursorRelevantBaseSweepSignals(chartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber));
        }

        protected CursorStyleSettings GetCursorStyleSettings(int cursor)
        {
            SweepTraceSettings settings = chartPanel.GetTraceSettings(isTraceNumber);
            CursorStyleSettings style = null;
            if (settings != null && settings.StyleHandler != null && settings.StyleHandler.CursorStyles != null)
                style = settings.StyleHandler.CursorStyles.Find(s => s.CursorId == cursor);
            return style;
        }

        protected DashStyle GetCursorStyle(int cursor)
        {
            CursorStyleSettings style = GetCursorStyleSettings(cursor);
            return style != null ? style.Style : DashStyle.Solid;
        }

        protected int GetCursorWeight(int cursor)
        {
            CursorStyleSettings style = GetCursorStyleSettings(cursor);
            return style != null ? style.Weight : 1;
        }

        protected Color GetCursorColor(int cursor)
        {
            CursorStyleSettings style = GetCursorStyleSettings(cursor);
            if (style != null)
                return style.Color;
            return cursor >= 0 && cursor < NumberOfCursors ? mCursorColor[cursor] : Color.Black;
        }

        /// <summary>
        /// Cursor table of the chart: a header, a row per shown cursor and, with both cursors, the
        /// delta row. The charts fill the columns (PrepareCursorTableColumns/Fill…Row).
        /// </summary>
        protected void UpdateCursorTable(TableAnnotationItems table, bool show)
        {
            List<ChartSignal> chartData = GetCursorRelevantBaseSweepSignals();
            List<int> shown = Enumerable.Range(0, NumberOfCursors).Where(c => !IsCursorDisabled(c)).ToList();
            table.Working = 1;
            if (!show || shown.Count == 0 || chartData.Count == 0)
            {
                table.Show = false;
                return;
            }
            table.Rows = shown.Count > 1 ? twoCursorsRowCount : oneCursorRowCount;
            table.Columns = chartData.Count > 1 ? twoTracesColumnCount : oneTraceColumnCount;
            table.Reset();
            PrepareCursorTableColumns(table, chartData);
            int row = table.HeaderRows;
            foreach (int cursor in shown)
            {
                table.Text[row, 0] = "C" + (cursor + 1);
                FillCursorTableRow(table, chartData, cursor, row);
                row++;
            }
            if (shown.Count > 1 && row < table.Rows)
            {
                table.Text[row, 0] = "\u0394";
                FillDeltaTableRow(table, chartData, chartPanel.GetFrequencyFromCursorGrid(shown[0]), chartPanel.GetFrequencyFromCursorGrid(shown[1]), row);
            }
            table.Show = true;
        }

        /// <summary>Table with the cursor frequencies only (used when the extended table is off).</summary>
        /// <summary>The cursor position table; its one caller (the clipboard picture) hides it.</summary>
        protected void UpdateCursorPositionTable(TableAnnotationItems table, bool show)
        {
            table.Working = 2;
            table.Show = false;
        }

        protected virtual void PrepareCursorTableColumns(TableAnnotationItems table, List<ChartSignal> chartData)
        {
            table.HeaderRows = 1;
            table.Text[0, 1] = "f/Hz";
            for (int i = 0; i < chartData.Count && i < 2; i++)
                table.Text[0, 2 + 2 * i] = string.Format("TR{0}", chartData[i].TraceNumber);
        }

        protected virtual void FillCursorTableRow(TableAnnotationItems table, List<ChartSignal> chartData, int gridLine, int row)
        {
            double f = chartPanel.GetFrequencyFromCursorGrid(gridLine);
            table.Text[row, 1] = cursorTableDisplayConverter.ConvertToString(f);
            for (int i = 0; i < chartData.Count && i < 2; i++)
                table.Text[row, 2 + 2 * i] = cursorTableDisplayConverter.ConvertToString(GetValue(chartData[i].Subset, f));
        }

        protected virtual void FillDeltaTableRow(TableAnnotationItems table, List<ChartSignal> chartData, double frequency1, double frequency2, int row)
        {
            table.Text[row, 1] = cursorTableDisplayConverter.ConvertToString(frequency2 - frequency1);
            for (int i = 0; i < chartData.Count && i < 2; i++)
                table.Text[row, 2 + 2 * i] = cursorTableDisplayConverter.ConvertToString(GetValue(chartData[i].Subset, frequency2) - GetValue(chartData[i].Subset, frequency1));
        }

        protected virtual void CursorMoveToMin(int cursorIndex)
        {
        }

        protected virtual void CursorMoveToMax(int cursorIndex)
        {
        }

        protected virtual void CursorMoveToZero(int cursorIndex)
        {
        }

        #endregion

        #region signals and memories

        /// <summary>True if the signal belongs to the trace and its memory/trace is switched on.</summary>
        protected bool IsSignalVisible(ChartSignal signal, int traceNumber)
        {
            if (signal == null || signal.TraceNumber != traceNumber)
                return false;
            SweepTraceSettings settings = chartPanel.GetTraceSettings(traceNumber);
            if (settings == null)
                return false;
            if (signal.Type == ChartConstantsEnums.SignalType.Memory)
            {
                int id = GetMemoryIdFromSignal(signal);
                var memory = settings.StyleHandler.MemoryStyles.FirstOrDefault(m => m.MemoryId == id);
                return memory != null && memory.IsVisible;
            }
            return settings.TraceIsEnabled;
        }

        /// <summary>Traces whose signals this chart shows.</summary>
        protected int[] ChartRelevantTraces()
        {
            return chartPanel.ChartMapper.Signals
                .Where(s => chartPanel.ChartMapper.GetBaseSweepIndex(s.TraceNumber) == isTraceNumber - 1)
                .Select(s => s.TraceNumber).Distinct().ToArray();
        }

        /// <summary>Memory id of a memory signal (the MemoryId of its memory style, one less than its memory number), -1 for other signals.</summary>
        public int GetMemoryIdFromSignal(ChartSignal signal)
        {
            if (signal == null || signal.Type != ChartConstantsEnums.SignalType.Memory || signal.ID == null)
                return -1;
            // IDs are built by ChartMapper.MemoryId, e.g. "Memory2 1" for memory 2 (MemoryId 1) of trace 1.
            var m = System.Text.RegularExpressions.Regex.Match(signal.ID, ChartMapper.MEMORY_ID + @"(\d+)");
            return m.Success ? int.Parse(m.Groups[1].Value) - 1 : -1;
        }

        protected string GetFormatModeForMemorySignal(ChartSignal signal)
        {
            SweepTraceSettings settings = chartPanel.GetTraceSettings(signal.TraceNumber);
            return settings != null ? settings.Format.ToString() : string.Empty;
        }

        #endregion

        #region value conversion

        /// <summary>
        /// Converts an X value between linear and the chart's X axis (like ConvertYLinLog): with a logarithmic
        /// sweep to log10 (linToLog) or back to linear, with a linear sweep unchanged.
        /// </summary>
        protected double ConvertXLinLog(double value, bool linToLog)
        {
            if (sweepSettings == null || sweepSettings.SweepMode != ChartConstantsEnums.SweepModeLinLog.Logarithmic)
                return value;
            if (!linToLog)
                return Math.Pow(10, value);
            return value > 0 ? Math.Log10(value) : double.NaN;
        }

        /// <summary>Value to chart units (identity; charts with scaled axes convert in their converters).</summary>
        protected virtual double ConvertDoubleToChartValue(double value, ChartConstantsEnums.ChartAxis axis)
        {
            return value;
        }

        protected virtual double ConvertChartToDoubleValue(double value, ChartConstantsEnums.ChartAxis axis)
        {
            return value;
        }

        public static ChartConstantsEnums.ChartRenderEngine RenderEngineConverter(RenderEngine engine)
        {
            switch (engine)
            {
                case RenderEngine.Hybrid:
                    return ChartConstantsEnums.ChartRenderEngine.Hybrid;
                case RenderEngine.GdiPlus:
                    return ChartConstantsEnums.ChartRenderEngine.GDIPlus;
                default:
                    return ChartConstantsEnums.ChartRenderEngine.GDI;
            }
        }

        public static RenderEngine RenderEngineConverter(ChartConstantsEnums.ChartRenderEngine engine)
        {
            switch (engine)
            {
                case ChartConstantsEnums.ChartRenderEngine.Hybrid:
                    return RenderEngine.Hybrid;
                case ChartConstantsEnums.ChartRenderEngine.GDIPlus:
                    return RenderEngine.GdiPlus;
                default:
                    return RenderEngine.GdiLite;
            }
        }

        /// <summary>
        /// Index of value in the sorted array between start (inclusive) and end (exclusive): the
        /// exact match, else the index of the largest element below value (at least start).
        /// </summary>
        protected static int BinarySearch(double[] array, double value, int start, int end)
        {
            return BinarySearch(i => array[i], value, start, end);
        }

        /// <summary>Same as above on row subset of a [subset, point] array.</summary>
        protected static int BinarySearch(TwoDimensionalDoubleArray array, int subset, double value, int start, int end)
        {
            return BinarySearch(i => array[subset, i], value, start, end);
        }

        private static int BinarySearch(Func<int, double> at, double value, int start, int end)
        {
            int lo = start, hi = end - 1;
            if (hi < lo)
                return start;
            bool ascending = at(hi) >= at(lo);
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                double v = at(mid);
                if (v == value)
                    return mid;
                if ((v < value) == ascending)
                    lo = mid + 1;
                else
                    hi = mid - 1;
            }
            return Math.Max(start, Math.Min(hi, end - 1));
        }

        /// <summary>Swaps the texts to the unicode symbols (toUnicode) or to their plain-text stand-ins (for clipboard fonts).</summary>
        protected void TransFormTextTo(bool toUnicode, ref string[] texts)
        {
            UnicodeLabels.Swap(toUnicode, texts);
        }

        #endregion

        #region annotations and comments

        protected void SetChartAnnotationFontSizes(float size, bool refresh)
        {
            for (int i = 0; i < GraphAnnotationsType.Length(); i++)
                GraphAnnotationsFontSize[i] = size;
            if (refresh)
                RefreshChart();
        }

        protected void SetChartAnnotationHotspots(bool enable)
        {
            foreach (int id in mAnnotationIDMapper.GetAnnotationIDs())
                SetGraphAnnotationsHotspot(id, enable);
        }

        protected void SetHotspotMarkersInFront(AnnotationInFront inFront)
        {
            foreach (int id in mAnnotationIDMapper.GetAnnotationIDs())
                GraphAnnotationsInFront[id] = inFront;
        }

        /// <summary>Annotation index range [first, last] used by the comments of this chart.</summary>
        public int[] GetCommentIndexRange()
        {
            int first = ChartAnnotationManager.MaxNumberOfSubsets * 40;
            return new int[] { first, first + 199 };
        }

        /// <summary>Draws the comments of this chart's trace where they are (after a re-initialisation, an opened file); the comments stay until Delete annotation or a new document.</summary>
        public void CleanUpAnnotations()
        {
            foreach (int id in mAnnotationIDMapper.GetAnnotationIDs())
                GraphAnnotationsType[id] = 0;   // one deleted on another chart of the trace goes here too
            foreach (KeyValuePair<int, ChartComment2> comment in mAnnotationIDMapper.GetComments(isTraceNumber))
            {
                GraphAnnotationsX[comment.Key] = comment.Value.TextLocationInGraph.X;
                GraphAnnotationsY[comment.Key] = comment.Value.TextLocationInGraph.Y;
                SetGraphAnnotationsType(comment.Key, (int)GraphAnnotationType.Cross, false);
                GraphAnnotationsText[comment.Key] = comment.Value.AnnotationText;
                GraphAnnotationsColor[comment.Key] = Color.Black;
                SetGraphAnnotationsHotspot(comment.Key, true);
            }
            RefreshChart();
        }

        /// <summary>Removes every comment of this chart (a new document or an opened file starts with its own).</summary>
        public void DeleteAnnotations()
        {
            foreach (int id in mAnnotationIDMapper.GetAnnotationIDs())
            {
                GraphAnnotationsType[id] = 0;
                GraphAnnotationsText[id] = string.Empty;
                mAnnotationIDMapper.DeleteComment(id);
            }
            RefreshChart();
        }

        /// <summary>Adds a comment at the last mouse position (context menu "add annotation").</summary>
        protected void OnAddAnnotation(object sender, EventArgs e)
        {
            if (mAnnotationIDMapper.GetNextFreeAnnotationIndex() < 0)
                return;   // the comment range is full
            string text = "Comment " + (mAnnotationIDMapper.GetAnnotationIDs().Count + 1);
            mAnnotationIDMapper.AddComment(new ChartComment2 { TraceNumber = isTraceNumber, AnnotationText = text, TextLocationInGraph = TransformPixelToGraph(ChartLastMouseMove, false) });
            CleanUpAnnotations();
        }

        /// <summary>Deletes the comment that was right-clicked (context menu "delete annotation").</summary>
        protected void OnDeleteAnnotation(object sender, EventArgs e)
        {
            int id = rightClickedAnnot;
            if (!mAnnotationIDMapper.IsComment(id))
                return;
            mAnnotationIDMapper.DeleteComment(id);
            GraphAnnotationsType[id] = 0;
            GraphAnnotationsText[id] = string.Empty;
            RefreshChart();
        }

        /// <summary>Starts moving the comment under the mouse (hot spot test).</summary>
        protected void DrawingCommentHotspot(Point location)
        {
            HotSpotData hs = GetHotSpotData(location);
            mMovingComment = (hs.Type == HotSpotType.GraphAnnotation && mAnnotationIDMapper.IsComment(hs.Data1)) ? hs.Data1 : -1;
        }

        /// <summary>Moves the comment picked by DrawingCommentHotspot to the mouse.</summary>
        protected void MovingComment(Point location)
        {
            if (mMovingComment < 0 || !GraphMoveable)
                return;
            PointF p = TransformPixelToGraph(location, GetGraphAnnotationsType(mMovingComment) >= 1000);
            GraphAnnotationsX[mMovingComment] = p.X;
            GraphAnnotationsY[mMovingComment] = p.Y;
            mAnnotationIDMapper.GetComment(mMovingComment).TextLocationInGraph = p;   // saved where it is shown
            RefreshChart();
        }

        protected void FireOnEditAnnotation(object sender, GraphAnnotHotSpotEventArgs e)
        {
            OnEditAnnotationEvent?.Invoke(sender, e);
        }

        protected virtual void OnEditAnnotation(object sender, GraphAnnotHotSpotEventArgs e)
        {
        }

        #endregion

        #region mouse, focus and menu handlers

        protected virtual void chart_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                DrawingCommentHotspot(e.Location);
        }

        protected virtual void chart_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && mMovingComment >= 0)
                MovingComment(e.Location);
        }

        protected virtual void chart_MouseUp(object sender, MouseEventArgs e)
        {
            mMovingComment = -1;
        }

        protected virtual void chart_GotFocus(object sender, EventArgs e)
        {
        }

        protected virtual void chart_LostFocus(object sender, EventArgs e)
        {
        }

        /// <summary>A click on a cursor line focuses that cursor in the panel.</summary>
        protected virtual void chart_CursorAnnotHotSpot(object sender, GraphAnnotHotSpotEventArgs e)
        {
            int cursor, subset;
            mChartAnnotationManager.GetCursorAndSubset(e.AnnotationIndex, out cursor, out subset);
            if (cursor >= 0 && cursor < NumberOfCursors)
                FocusingSliderCursor(cursor);
        }

        public void ChangeRange(object sender, ChartRangeChangedEventArgs e)
        {
            OnChartRangeChangedEvent?.Invoke(sender, e);
        }

        protected void FireOnHorizontalScollbarMoved(object sender, HorizontalScrollBarMovedEventArgs e)
        {
            OnHorizontalScollbarMovedEvent?.Invoke(sender, e);
        }

        /// <summary>Switches this trace's chart to another type (the panel swaps the chart).</summary>
        public void FireOnDiagramChanged(ChartConstantsEnums.BodeChartTypes newChartType)
        {
            OnDiagramChangedEvent?.Invoke(this, new DiagramChangedEventArgs(ChartType, newChartType, isTraceNumber));
        }

        protected virtual void OnDataPointSelected(double freq, double lev)
        {
            DataPointSelected?.Invoke(freq, lev);
        }

        protected virtual void OnDataPointAdded(double freq, double lev)
        {
            DataPointAdded?.Invoke(freq, lev, ChartLastMouseMove);
        }

        protected virtual void OnDataPointMoved(double[] freq, double[] lev)
        {
            DataPointMoved?.Invoke(freq, lev);
        }

        protected virtual void OnDataPointDeleted(double frequency, double level)
        {
            DataPointDeleted?.Invoke(frequency, level);
        }

        protected void OnCopyDataToClipboard(object sender, EventArgs e)
        {
            CopyDataToClipboard?.Invoke(this, e);
        }

        protected virtual void OnCopyToClipboardAdvanced(object sender, EventArgs e)
        {
            OnCopyToClipboardAdvancedSweepEvent?.Invoke(this, e);
        }

        protected virtual void OnOptimize(object sender, EventArgs e)
        {
            if (mOptimizer != null)
                mOptimizer.Optimize(isTraceNumber, true);
            chartPanel.ChartUpdater.RequestUpdate(isTraceNumber - 1, true);
        }

        protected virtual void OnAutoOptimize(object sender, EventArgs e)
        {
            if (mOptimizer != null)
                mOptimizer.Activated = !mOptimizer.Activated;
        }

        protected virtual void OnResetAxes(object sender, EventArgs e)
        {
            Zoomed = false;
            // the panel clears the zoom states and tells the range listeners (the sweep form's Copy from zoom)
            chartPanel.ResetAxes(this);
        }

        protected virtual void OnResetXAxes(object sender, EventArgs e)
        {
            // the panel clears the X zoom state and tells the range listeners (the sweep form's Copy from zoom)
            chartPanel.ResetXAxis(this);
        }

        protected virtual void OnOptimizeXAxes(object sender, EventArgs e)
        {
            OptimizeXAxis(new ResetYAxisEventArgs(this, false));
        }

        protected virtual void OnResetYAxes(object sender, EventArgs e)
        {
        }

        protected virtual void OnOptimizeYAxes(object sender, EventArgs e)
        {
            OptimizeYAxis(new ResetYAxisEventArgs(this, false));
        }

        protected virtual void OnZoomModeChanged(object sender, EventArgs e)
        {
            ZoomMode = !ZoomMode;
        }

        #endregion
    }
}
