/*
 * Hosts up to two chart traces of a frequency sweep, together with a two-cursor bar and a cursor
 * grid. The two cursor frequencies live in one shared two-element array that drives change events
 * and change flags. The parameterized constructor runs initializeClass, which checks the sweep
 * count, builds the mapper and view manager, sets the X range from the sweep settings and seeds
 * both cursors before building the grid. Appearance setters fan one value out to every
 * rectangular, polar, Smith and Nyquist chart, while their getters read back from the first base
 * sweep. Zoom state and axis resets go through the chart view manager, and the cursor bar's active
 * area is aligned to the graph rectangle of a chosen visible trace.
 */
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Velteto.BodeAnalyzer.BodeCommon.PhaseMargin;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Options;
using LegendLocation = Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Options.LegendLocation;
using Velteto.Chart.Comments;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Velteto.Chart
{
    public partial class GChartPanel : UserControl, IChartPanel
    {
        public ChartComments2 ChartComments { get { return mChartComments2; } }

        /// <summary>
        /// Writes straight into the backing array, bypassing UpdateCursorXValue, so no
        /// TestCursorChanged event fires and cursorFrequencyValueChanged is left as it was. Any
        /// cursor index other than 0 or 1 is silently ignored.
        /// </summary>
        public void PreInitCursorValues(int cursor, double frequency)
        {
            if (cursor == 0 || cursor == 1)
            {
                mmCursorXValues[cursor] = frequency;
            }
        }

        /// <summary>
        /// Builds a fresh list on every call, so callers can change it without touching the panel's
        /// arrays. Rectangular charts come first, then Nyquist, polar and Smith, and any null slot
        /// in those arrays is copied in as a null entry.
        /// </summary>
        public List<BaseSweep> Charts
        {
            get
            {
                List<BaseSweep> baseSweeps = new List<BaseSweep>();
                baseSweeps.AddRange(chartSweep);
                baseSweeps.AddRange(this.chartSweepNyquist);
                baseSweeps.AddRange(chartSweepPolar);
                baseSweeps.AddRange(chartSweepSmith);
                return baseSweeps;
            }
        }

        /// <summary>
        /// The UpdateRequired handler is subscribed in both constructors, so the updater can be
        /// started without further setup.
        /// </summary>
        public void StartUpdater() { mChartUpdater.StartListening(0); }
        public void StopUpdater() { mChartUpdater.StopListening(); }

        /// <summary>
        /// Reads cursor 1 from slot 0 of the shared array. Writes go through UpdateCursorXValue, so
        /// assigning this property raises a change notification instead of storing the value
        /// silently.
        /// </summary>
        private double mCursor1XValue
        {
            get { return mmCursorXValues[0]; }
            set { UpdateCursorXValue(0, value); }
        }
        private double mCursor2XValue
        {
            get { return mmCursorXValues[1]; }
            set { UpdateCursorXValue(1, value); }
        }

        /// <summary>
        /// Stores and notifies only when the value actually differs, so repeated identical
        /// assignments raise no events. NaN compares unequal to everything, so a NaN value always
        /// passes this check.
        /// </summary>
        private void UpdateCursorXValue(int id, double value)
        {
            if (value != mmCursorXValues[id])
            {
                if (Double.IsNaN(value))
                {
                    // A NaN value is replaced by GetCursorDefaultFrequency(2) for either cursor
                    // id. For example, setting cursor 0 to NaN stores that default frequency in
                    // slot 0.
                    mmCursorXValues[id] = GetCursorDefaultFrequency(2);
                }
                else
                {
                    mmCursorXValues[id] = value;
                }
                // Runs only after the new value is stored, so event handlers that read
                // mCursor1XValue or mCursor2XValue see the updated frequency.
                InvokeTestCursorChanged(id);
            }
        }

        public GChartPanelType PanelType { get { return mGChartPanelType; } }


        /// <summary>
        /// The inequality check only guards the assignment; nothing else reacts to a new start
        /// frequency, so no event is raised and no range is recomputed.
        /// </summary>
        public double StartFrequency
        {
            get { return mStartFrequency; }
            set
            {
                if ((mStartFrequency != value))
                {
                    mStartFrequency = value;
                }
            }
        }
        public double StopFrequency
        {
            get { return mStopFrequency; }
            set
            {
                if ((mStopFrequency != value))
                {
                    mStopFrequency = value;
                }
            }
        }

        /// <summary>
        /// mCursorCalculation is not assigned here; the new value takes effect only through
        /// whichever click handler is called. Assigning the current value does nothing, and any
        /// value other than C1Method or C2Method falls through to the disable handler.
        /// </summary>
        public CursorCalculations CursorCalculation
        {
            get { return mCursorCalculation; }
            set
            {
                if (value != mCursorCalculation)
                {
                    switch (value)
                    {
                        case CursorCalculations.Disabled:
                        default:
                            disableCalculation_Click(this, new EventArgs());
                            break;

                        case CursorCalculations.C1Method:
                            enableCalculationC1_Click(this, new EventArgs());
                            break;

                        case CursorCalculations.C2Method:
                            enableCalculationC2_Click(this, new EventArgs());
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Raised with the panel, the cursor index, that cursor's frequency and its visibility flag
        /// from bShowCursor.
        /// </summary>
        public event TestCursorChangedEventHandler TestCursorChanged = null;
        /// <summary>
        /// Only indices 0 and 1 raise the event. The change flag below is set even when no one is
        /// subscribed, and because that array has two slots, any other index throws
        /// IndexOutOfRangeException there.
        /// </summary>
        private void InvokeTestCursorChanged(int index)
        {
            if (TestCursorChanged != null)
            {
                if (index == 0)
                {
                    TestCursorChanged(this, 0, mCursor1XValue, bShowCursor[0]);
                }
                else if (index == 1)
                {
                    TestCursorChanged(this, 1, mCursor2XValue, bShowCursor[1]);
                }
            }
            // Marks this cursor's frequency as changed whether or not a listener exists.
            cursorFrequencyValueChanged[index] = true;
        }

        /// <summary>
        /// Looks up the grid cell whose CursorId matches and ticks its head checkbox. Nothing
        /// happens for a cursor outside 0..1, a missing cell or a null head. The head must be a
        /// SourceGrid.CellCheckBox, because the as-cast yields null for any other cell type.
        /// </summary>
        public void UpdateCursorEnabled(int cursor, bool enabled)
        {
            if (cursor >= 0 && cursor < 2)
            {
                if (cellManager.CursorCells.FirstOrDefault(cc => cc.CursorId == cursor) != null)
                {
                    if (cellManager.CursorCells.First(cc => cc.CursorId == cursor).Head != null)
                    {
                        (cellManager.CursorCells.First(cc => cc.CursorId == cursor).Head as SourceGrid.CellCheckBox).Checked = enabled;
                    }
                }
            }
        }

        public event EventHandler CursorCalculationsChanged = null;
        private void InvokeCursorCalculationsChanged()
        {
            if (CursorCalculationsChanged != null)
            {
                CursorCalculationsChanged(this, new EventArgs());
            }
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel cursorPanel;
        private Velteto.BodeAnalyzer.Controls.CursorBar cursorBar;
        private SourceGrid.Grid grid;
        private System.Windows.Forms.Splitter splitter;
        /// <summary>
        /// Per-cursor visibility flags sent with TestCursorChanged; initializeClass creates them
        /// with both cursors hidden.
        /// </summary>
        private bool[] bShowCursor;
        private double mStartFrequency;
        private double mStopFrequency;
        private int mNumberOfSweeps;
        private GChartPanelType mGChartPanelType;
        private CursorCalculations mCursorCalculation;
        private SourceGrid.CellVisualProperties m_VisualProperties;
        private ChartComments2 mChartComments2;
        private SourceGrid.Models.EditorTextBox cursorgrid_valueEditor;
        private SourceGrid.Models.EditorTextBox cursorgrid_deltaValueEditor;
        private CellManager cellManager;
        private bool isInit;
        private SourceGrid.Cell cellEditing;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Each per-trace array below has slot 0 for trace 1 and slot 1 for trace 2, which matches
        /// how ResetXAxis pairs IsTraceNumber 1 with baseSweep[0].
        /// </summary>
        private ChartLegend[] mChartLegend = new ChartLegend[2];

        /// <summary>
        /// baseSweep holds the chart that each trace currently uses; the shared appearance getters
        /// read from slot 0, so that slot must be filled before they are called.
        /// </summary>
        private BaseSweep[] baseSweep = new BaseSweep[2];
        private ChartLabels[] chartLabels = new ChartLabels[2];
        private SweepTraceSettings[] sweepTraceSettings = new SweepTraceSettings[2];

        private ChartSweep[] chartSweep = new ChartSweep[2];
        private ChartSweepSmith[] chartSweepSmith = new ChartSweepSmith[2];
        private ChartSweepPolar[] chartSweepPolar = new ChartSweepPolar[2];
        private ChartSweepNyquist[] chartSweepNyquist = new ChartSweepNyquist[2];

        private bool mShowCursorGrid = true;

        /// <summary>
        /// Horizontal shift applied to the cursor bar for non-rectangular charts, and the margin
        /// used when no trace is visible in ResizeCursorSlideBar.
        /// </summary>
        private const int mSmithOffsetFactorX = 10;
        private const int mSmithOffsetFactorYBottom = 3;
        private const int mBottomOffsetFactorY = 1;

        // ChartView
        private ChartMapper chartMapper;
        private ChartViewManager mChartViewManager;
        /// <summary>
        /// Cursor frequencies, with slot 0 for cursor 1 and slot 1 for cursor 2; both start at
        /// zero.
        /// </summary>
        private double[] mmCursorXValues = new double[2];
        /// <summary>
        /// Both flags start true, so each cursor counts as changed before it is first set.
        /// </summary>
        private bool[] cursorFrequencyValueChanged = new bool[2] { true, true };
        private const string noQTgWarningMsg = "Please select at least 1x QTg!";
        private const string oneCursorMsg = "Place cursor at the QTg peak";
        private const string twoCursorMsg = "Place Cursor {0} at the {1} peak";
        private const string twoCursorWarning1 = "Please select the same Measurement in Trace1 & Trace2 !";
        private const string twoCursorWarning2 = "Please select at least 1x QTg!";
        private const string twoCursorWarning3 = "Please select at least 1x Mag or MagDB!";

        private ChartUpdater mChartUpdater;

        public ChartUpdater ChartUpdater
        {
            get { return mChartUpdater; }
        }

        private SweepSettings sweepSettings;

        private ThresholdsProvider m_Thresholds = new GChartPanel.ThresholdsProvider();
        /// <summary>
        /// Copies the cursor bar's SelectedCursorOnLeave into PreferredCursorOnFocus on every
        /// rectangular and Smith chart; polar and Nyquist charts are not updated.
        /// </summary>
        private void CursorBar_LostFocus(object sender, EventArgs e)
        {
            int preferredCursor = 0;

            preferredCursor = cursorBar.SelectedCursorOnLeave;
            for (int i = 0; i < chartSweep.Length; i++)
            {
                chartSweep[i].PreferredCursorOnFocus = preferredCursor;
            }

            for (int i = 0; i < chartSweepSmith.Length; i++)
            {
                chartSweepSmith[i].PreferredCursorOnFocus = preferredCursor;
            }
        }
        /// <summary>
        /// True for any calculation mode other than Disabled.
        /// </summary>
        bool ShowCalculationRow
        {
            get
            {
                return mCursorCalculation == CursorCalculations.Disabled ? false : true;
            }
        }
        private bool enhancedChartOptions;

        private PhaseMargin mPhaseMargin;
        public PhaseMargin PhaseMargin
        {
            get { return mPhaseMargin; }
            set
            {
                if (mPhaseMargin != value)
                {
                    mPhaseMargin = value;
                }
            }
        }

        /// <summary>
        /// The getter reads only baseSweep[0], while the setter writes to every slot of all four
        /// chart arrays. Every one of those slots must be non-null, or the loop throws part way
        /// through.
        /// </summary>
        public ChartConstantsEnums.ChartRenderEngine RenderingEngine
        {
            get
            {
                return baseSweep[0].RenderingEngine;
            }
            set
            {
                for (int i = 0; i < chartSweep.Length; i++)
                {
                    chartSweep[i].RenderingEngine = value;
                }

                for (int i = 0; i < chartSweepPolar.Length; i++)
                {
                    chartSweepPolar[i].RenderingEngine = value;
                }

                for (int i = 0; i < chartSweepSmith.Length; i++)
                {
                    chartSweepSmith[i].RenderingEngine = value;
                }

                for (int i = 0; i < chartSweepNyquist.Length; i++)
                {
                    chartSweepNyquist[i].RenderingEngine = value;
                }
            }
        }

        /// <summary>
        /// Same fan-out pattern as RenderingEngine: it reads from the first base sweep and writes
        /// to every chart of each kind.
        /// </summary>
        public virtual Color GridLineColor
        {
            get
            {
                return baseSweep[0].GridLineColor;
            }
            set
            {
                for (int i = 0; i < chartSweep.Length; i++)
                {
                    chartSweep[i].GridLineColor = value;
                }

                for (int i = 0; i < chartSweepPolar.Length; i++)
                {
                    chartSweepPolar[i].GridLineColor = value;
                }

                for (int i = 0; i < chartSweepSmith.Length; i++)
                {
                    chartSweepSmith[i].GridLineColor = value;
                }

                for (int i = 0; i < chartSweepNyquist.Length; i++)
                {
                    chartSweepNyquist[i].GridLineColor = value;
                }
            }
        }
        public virtual Color TickLineColor
        {
            get
            {
                return baseSweep[0].TickLineColor;
            }
            set
            {
                for (int i = 0; i < chartSweep.Length; i++)
                {
                    chartSweep[i].TickLineColor = value;
                }

                for (int i = 0; i < chartSweepPolar.Length; i++)
                {
                    chartSweepPolar[i].TickLineColor = value;
                }

                for (int i = 0; i < chartSweepSmith.Length; i++)
                {
                    chartSweepSmith[i].TickLineColor = value;
                }

                for (int i = 0; i < chartSweepNyquist.Length; i++)
                {
                    chartSweepNyquist[i].TickLineColor = value;
                }
            }
        }
        /// <summary>
        /// The field is assigned before the re-initialisation loops, so any chart that reads
        /// EnhancedChartOptions during InitChartFirstTime sees the new value. Every chart is
        /// re-initialised on each assignment, even when the value is unchanged.
        /// </summary>
        public virtual bool EnhancedChartOptions
        {
            get { return enhancedChartOptions; }
            set
            {
                enhancedChartOptions = value;

                for (int i = 0; i < chartSweep.Length; i++)
                {
                    chartSweep[i].InitChartFirstTime();
                }

                for (int i = 0; i < chartSweepPolar.Length; i++)
                {
                    chartSweepPolar[i].InitChartFirstTime();
                }

                for (int i = 0; i < chartSweepSmith.Length; i++)
                {
                    chartSweepSmith[i].InitChartFirstTime();
                }

                for (int i = 0; i < chartSweepNyquist.Length; i++)
                {
                    chartSweepNyquist[i].InitChartFirstTime();
                }
            }
        }

        /// <summary>
        /// Applies one zoom mode to every rectangular, polar, Smith and Nyquist chart.
        /// </summary>
        public void SetAllZoomModes(bool value)
        {
            for (int i = 0; i < chartSweep.Length; i++)
            {
                chartSweep[i].ZoomMode = value;
            }

            for (int i = 0; i < chartSweepPolar.Length; i++)
            {
                chartSweepPolar[i].ZoomMode = value;
            }

            for (int i = 0; i < chartSweepSmith.Length; i++)
            {
                chartSweepSmith[i].ZoomMode = value;
            }

            for (int i = 0; i < chartSweepNyquist.Length; i++)
            {
                chartSweepNyquist[i].ZoomMode = value;
            }
        }

        public ChartMapper ChartMapper
        {
            get { return this.chartMapper; }
        }

        public Velteto.BodeAnalyzer.Controls.CursorBar CursorBar
        {
            get { return this.cursorBar; }
        }

        /// <summary>
        /// Takes the cursor styles from GetTraceSettings(1). For each style that has a matching
        /// grid cell, it paints the head background in the style colour and the text in its
        /// contrast colour, then recolours the same cursor on the bar. Styles with no matching cell
        /// change neither the grid nor the bar.
        /// </summary>
        public void UpdateCursorColors()
        {
            CursorGridCells head;

            if (GetTraceSettings(1).StyleHandler.CursorStyles.Count > 0)
            {
                foreach (CursorStyleSettings style in GetTraceSettings(1).StyleHandler.CursorStyles)
                {
                    head = cellManager.CursorCells.FirstOrDefault(cc => cc.CursorId == style.CursorId);

                    if (head != null)
                    {
                        head.Head.BackColor = style.Color;
                        head.Head.FocusBackColor = style.Color;

                        head.Head.ForeColor = style.Color.GetContrastForeColor();
                        head.Head.FocusForeColor = style.Color.GetContrastForeColor();

                        cursorBar.CursorSettings[style.CursorId].Color = style.Color;
                        cursorBar.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Hiding collapses panel1, the cursor panel and the splitter to zero height and makes them
        /// invisible. Showing restores panel1 to a fixed 528 x 84, the cursor panel to the cursor
        /// bar's height and the splitter to 3 pixels.
        /// </summary>
        public bool ShowCursorGrid
        {
            get { return mShowCursorGrid; }

            set
            {
                mShowCursorGrid = value;
                if (value == true)
                {
                    this.panel1.Size = new Size(528, 84);
                    panel1.Visible = true;
                    this.cursorPanel.Height = this.cursorBar.Height;
                    cursorPanel.Visible = true;
                    this.splitter.Height = 3;
                    splitter.Visible = true;

                }
                else
                {
                    panel1.Size = new Size(528, 0);
                    panel1.Visible = false;
                    cursorPanel.Height = 0;
                    cursorPanel.Visible = false;
                    this.splitter.Height = 0;
                    splitter.Visible = false;
                }
            }
        }

        public SweepSettings Settings
        {
            get
            {
                return this.sweepSettings;
            }
        }

        /// <summary>
        /// The sweep count must be 1 or 2; anything else throws before any state is built.
        /// sweepSettings is read only after both component initialisers have run, so it must be set
        /// by then.
        /// </summary>
        private void initializeClass(bool isTest, int numberOfSweeps, GChartPanelType type)
        {
            if (numberOfSweeps < 1 || numberOfSweeps > 2)
            {
                throw new ArgumentOutOfRangeException();
            }

            this.mGChartPanelType = type;
            mChartComments2 = new ChartComments2();

            this.chartMapper = new ChartMapper(this);

            this.mChartViewManager = new ChartViewManager();

            this.mNumberOfSweeps = numberOfSweeps;

            this.bShowCursor = new bool[2] { false, false };

            this.InitializeComponent();
            this.InitializeMyComponents();

            // Min and Max keep the range ordered even when the settings are reversed; a start of
            // 10000 and a stop of 100 give a range from 100 to 10000.
            double start = Math.Min(sweepSettings.StartFrequency, sweepSettings.StopFrequency);
            double stop = Math.Max(sweepSettings.StartFrequency, sweepSettings.StopFrequency);

            this.mChartViewManager.SetXYRange(new RangeMinMax(start, start, stop, stop), null, 0, ChartConstantsEnums.BodeChartTypes.SweepFrequency);

            // Set through the properties rather than the array, so each cursor whose default
            // differs from the zero-initialised slot raises TestCursorChanged and has its change
            // flag set. This happens before InitGrid builds the grid.
            this.mCursor1XValue = GetCursorDefaultFrequency(1);
            this.mCursor2XValue = GetCursorDefaultFrequency(2);

            this.PhaseMargin = PhaseMargin.PhaseMargin180;

            InitGrid();

            this.CursorBar.LostFocus += CursorBar_LostFocus;
        }

        /// <summary>
        /// Creates only the updater and the comments object. It does not call initializeClass or
        /// InitializeComponent, so the chart arrays keep null entries, and the appearance setters
        /// or ResizeCursorSlideBar would fail on them.
        /// </summary>
        public GChartPanel()
        {
            mChartUpdater = new ChartUpdater(this, false, 40, true);
            mChartComments2 = new ChartComments2();
            mChartUpdater.UpdateRequired += new EventHandler<ChartUpdaterEventArgs>(mChartUpdater_UpdateRequired);
        }

        /// <summary>
        /// The updater exists before initializeClass runs, and its UpdateRequired handler is
        /// attached only after initialisation finishes. Graphical interaction is set on the first
        /// rectangular chart only.
        /// </summary>
        public GChartPanel(bool isTest, int numberOfSweeps, GChartPanelType type = GChartPanelType.Sweep, bool enableGraphicalInteraction = false)
        {
            mChartUpdater = new ChartUpdater(this, false, 40, true);
            initializeClass(isTest, numberOfSweeps, type);

            this.chartSweep[0].EnableGraphicalInteraction = enableGraphicalInteraction;
            mChartUpdater.UpdateRequired += new EventHandler<ChartUpdaterEventArgs>(mChartUpdater_UpdateRequired);
        }

        public bool ShowCursorTable
        {
            get;
            set;
        }
        public LegendLocation CursorTablePosition
        {
            get;
            set;
        }
        public TickTypeDegree TickTypeDegree
        {
            get;
            set;
        }
        public TickTypeRad TickTypeRad
        {
            get;
            set;
        }

        /// <summary>
        /// Aligns the cursor bar's active area with the graph rectangle of the sweep chosen below,
        /// keeping the bar's current height and a y position of 0. A rectangular chart, or no
        /// visible trace, gets no shift, while any other chart kind is shifted right by 10 pixels.
        /// For example, a Smith graph at X 50 and width 400 gives an active area starting at 60
        /// with width 400.
        /// </summary>
        public void ResizeCursorSlideBar()
        {
            if (baseSweep != null)
            {
                if (baseSweep[0] != null)
                {
                    int yOffset = 0;

                    int xOffset = 0;


                    BaseSweep sweep = GetRelevantVisibleBaseSweepForCursorBar();

                    if (sweep == null || sweep is ChartSweep)
                    {
                        xOffset = 0;
                    }
                    else
                    {
                        xOffset = mSmithOffsetFactorX;
                    }

                    Rectangle rect;

                    if (sweep != null)
                    {
                        rect = sweep.GetRectGraph();
                    }
                    else
                    {
                        // With no visible trace, the rectangle comes from panel2 inset by 10
                        // pixels on each side; a panel at X 0 and 600 wide yields an area starting
                        // at 10 and 580 wide.
                        var point = this.panel2.Location;
                        rect = new Rectangle(point.X + mSmithOffsetFactorX, 0, this.panel2.Width - 20, 0);
                    }

                    int xMaxRange = rect.Width;

                    //ActiveAreaLocation and Size only if necessary (to avoid Cursor's flickering)
                    if (!(cursorBar.ActiveAreaLocation.X == rect.X && cursorBar.ActiveAreaSize.Width == xMaxRange))
                    {
                        cursorBar.ActiveAreaSize = new System.Drawing.Size(xMaxRange, (cursorBar.ActiveAreaSize).Height);
                        cursorBar.ActiveAreaLocation = new Point(rect.X + xOffset, yOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Picks a trace in this priority order: an enabled rectangular trace 1, an enabled
        /// rectangular trace 2, any enabled trace 1, then any enabled trace 2, otherwise null. So
        /// an enabled Smith trace 1 loses to an enabled rectangular trace 2.
        /// </summary>
        private BaseSweep GetRelevantVisibleBaseSweepForCursorBar()
        {
            if (sweepTraceSettings[0].TraceIsEnabled
                && baseSweep[0] is ChartSweep)
            {
                return baseSweep[0];
            }
            else if (sweepTraceSettings[1].TraceIsEnabled
               && baseSweep[1] is ChartSweep)
            {
                return baseSweep[1];
            }
            else if (sweepTraceSettings[0].TraceIsEnabled)
            {
                return baseSweep[0];
            }
            else if (sweepTraceSettings[1].TraceIsEnabled)
            {
                return baseSweep[1];
            }

            return null;
        }

        /// <summary>
        /// Indices outside 0..1 are ignored; for valid indices the legend entry must already be
        /// filled, because the array starts with null slots.
        /// </summary>
        public void SetChartLegend(int traceIndex, string nameData, string nameMemory)
        {
            if (traceIndex >= 0 && traceIndex <= 1)
            {
                this.mChartLegend[traceIndex].NameData = nameData;
                this.mChartLegend[traceIndex].NameMemory = nameMemory;
            }
        }


        /// <summary>
        /// An index outside 0..1 returns an empty string, and any signal type other than Memory
        /// returns the data name.
        /// </summary>
        public string GetChartLegend(int traceIndex, ChartConstantsEnums.SignalType type)
        {
            if (traceIndex >= 0 && traceIndex <= 1)
            {
                switch (type)
                {
                    case ChartConstantsEnums.SignalType.Data:
                        return mChartLegend[traceIndex].NameData;
                    case ChartConstantsEnums.SignalType.Memory:
                        return mChartLegend[traceIndex].NameMemory;
                    default:
                        return mChartLegend[traceIndex].NameData;
                }
            }
            return "";
        }
        /// <summary>
        /// Null trace slots are skipped, so this can run when only one trace exists.
        /// </summary>
        public void ResetChartSettings()
        {
            for (int i = 0; i < baseSweep.Length; i++)
            {
                if (baseSweep[i] != null)
                {
                    baseSweep[i].ResetData();
                }
            }
        }

    public bool CalculateSweepXZoomingState(RangeMinMax xRange)
    {
        return mChartViewManager.CalculateSweepXZoomingState(xRange);
    }
    public bool GetChartZoomingState(int idx, ChartConstantsEnums.BodeChartTypes chartType)
    {
        return mChartViewManager.GetChartZoomingState(idx, chartType);
    }
    public void SetChartZoomingStateX(int idx, bool state, ChartConstantsEnums.BodeChartTypes chartType)
    {
        mChartViewManager.SetChartZoomingStateX(idx, state, chartType);
    }
    public void SetChartZoomingStateY(int idx, bool state, ChartConstantsEnums.BodeChartTypes chartType)
    {
        mChartViewManager.SetChartZoomingStateY(idx, state, chartType);
    }

    /// <summary>
    /// For each trace slot, maps i + 1 through chartMapper to a base-sweep index and clears both X
    /// and Y zoom states on the slots that hold this sweep. It then asks the sweep to change its
    /// range, passing an argument object whose three values are all null.
    /// </summary>
    public void ResetAxes(BaseSweep sweep)
    {
        for (int i = 0; i < baseSweep.Length; i++)
        {
            if (GetBaseSweep(chartMapper.GetBaseSweepIndex(i + 1)) == sweep)
            {
                SetChartZoomingStateX(i, false, sweep.ChartType);
                SetChartZoomingStateY(i, false, sweep.ChartType);
            }
        }
        ChartRangeChangedEventArgs re = new ChartRangeChangedEventArgs(null, null, null);
        sweep.ChangeRange(sweep, re);
    }

    /// <summary>
    /// Clears the X zoom state in both slots for this sweep's chart type, whichever trace the sweep
    /// belongs to. For trace 1, the first range comes from GetYRange of slot 0 and the second from
    /// slot 1, or stays an empty Range if baseSweep[1] is null. For any other trace, the first
    /// range comes from slot 1 and the second stays empty.
    /// </summary>
    public void ResetXAxis(BaseSweep sweep)
    {
        for (int i = 0; i < baseSweep.Length; i++)
        {
            SetChartZoomingStateX(i, false, sweep.ChartType);
        }
        Range rangeX;
        Range rangeY = new Range();
        if (sweep.IsTraceNumber == 1)
        {
            RangeMinMax rangeXRm = mChartViewManager.GetYRange(0, this.baseSweep[0].ChartType);
            rangeX = new Range(rangeXRm.Begin, rangeXRm.End);
            if (baseSweep[1] != null)
            {
                RangeMinMax rangeYRm = mChartViewManager.GetYRange(1, this.baseSweep[1].ChartType);
                rangeY = new Range(rangeYRm.Begin, rangeYRm.End);
            }
        }
        else
        {
            RangeMinMax rangeYRm = mChartViewManager.GetYRange(1, this.baseSweep[1].ChartType);
            rangeX = new Range(rangeYRm.Begin, rangeYRm.End);
        }
        ChartRangeChangedEventArgs re = new ChartRangeChangedEventArgs(null, rangeX, rangeY);
        sweep.ChangeRange(sweep, re);
    }
}
}
