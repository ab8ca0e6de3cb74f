/*
 * Builds the sweep form's two-trace settings panel and its chart, and keeps the test's results
 * (trace on/off, measurement mode, format, display, Y scaling, diagram style, unwrapped phase,
 * cursors) in step with the controls. InitForm runs once: it swaps the Y-limit and unwrapped-phase
 * boxes for DoubleTextBox, loads the controls from the results, hooks the handlers and, outside
 * automation, builds the GChartPanel. Almost every handler writes its control's state into
 * mTest.Results and then calls InitPanelChart, which sets the axis ranges through SetXYRange,
 * prepares the signals, rebuilds chart and cursor grid, and redraws data and memory.
 * DiagScalingSet keeps one axis scaling per format, measurement mode and Y scaling, and creates
 * each one the first time it is asked for. Before InitForm, mInitialized makes the panel
 * initialisers return at once, and a null gChartPanel (automation) turns every chart call into a
 * no-op.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Velteto.BodeAnalyzer.Clipboard;
using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.Report;
using Velteto.Chart;
using Velteto.Chart.Optimizer;
using static Velteto.Chart.BaseSweep;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    /// <summary>
    /// The controls that InitializeComponent creates, the form's constructor and initialisation,
    /// the Designer's event handlers and the members that the sweep forms' callers use.
    /// </summary>
    public partial class BaseSweepForm
    {
        #region Designer controls

        /// <summary>
        /// The file dialog of the CSV export in OnSaveData; a cancelled dialog writes nothing.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog saveExportFileDialog;
        private System.Windows.Forms.CheckBox checkBoxMemActive_TR1_1;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.CheckBox checkBoxMemActive_TR1_2;
        private System.Windows.Forms.Panel panel;
        private Velteto.BodeAnalyzer.Controls.ClickableSplitter clickableSplitter1;
        private HtmlRichText.HtmlRichTextBox htmlRichTextBoxComment;
        private System.Windows.Forms.Panel chartPanel;
        private Velteto.BodeAnalyzer.Controls.ClickableSplitter splitter1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        /// <summary>
        /// Trace 1's on/off box; its Checked state goes into Trace[0].Enabled and into
        /// tabControlTrace1.AllEnabled (see OnTraceEnabledChanged).
        /// </summary>
        private Velteto.BodeAnalyzer.Forms.BorderCheckBox checkBoxEnableTrace1;
        /// <summary>
        /// With AllEnabled false only its first page can be selected, so the Phase and Memory pages
        /// of a switched-off trace stay out of reach.
        /// </summary>
        private Velteto.BodeAnalyzer.Forms.TraceTabControl tabControlTrace1;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel12;
        private System.Windows.Forms.Button buttonTrace1Style;
        private OfficePickers.ColorPicker.ComboBoxColorPicker comboBoxColorPicker1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelMeas1;
        private System.Windows.Forms.ComboBox comboBoxMeas1;
        private System.Windows.Forms.Label labelDisplay1;
        private System.Windows.Forms.Label labelFormat1;
        /// <summary>
        /// Holds the page with the Y limit boxes and the page shown instead for a Smith chart,
        /// whose axis is fixed; SetXYRange picks the page.
        /// </summary>
        private Kerido.Controls.MultiPaneControl multiPaneControlTR1_Y;
        private Kerido.Controls.MultiPanePage multiPanePageTR1_Y1;
        private Kerido.Controls.MultiPanePage multiPanePageTR1_Y2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.Label labelYmax1;
        /// <summary>
        /// InitForm replaces this box with a DoubleTextBox in the same table cell and stores the
        /// new box here, so from then on the field refers to the replacement.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxYmax1;
        private System.Windows.Forms.Label labelYmin1;
        private System.Windows.Forms.TextBox textBoxYmin1;
        /// <summary>
        /// Chooses between the Y scale buttons (frequency chart) and the page shown for polar,
        /// Smith and Nyquist charts; SetXYRange sets it.
        /// </summary>
        private Kerido.Controls.MultiPaneControl multiPaneControlTR1_Scale;
        private Kerido.Controls.MultiPanePage multiPanePageTR1_Scale1;
        private Kerido.Controls.MultiPanePage multiPanePageTR1_Scale3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.RadioButton radioButtonYLin1;
        private System.Windows.Forms.RadioButton radioButtonYLog1;
        private System.Windows.Forms.RadioButton radioButtonYLogAbs1;
        private System.Windows.Forms.Label label3;
        private Kerido.Controls.MultiPanePage multiPanePageTR1_Scale2;
        /// <summary>
        /// Data -&gt; Memory of trace 1; its Enabled state also drives the Memory tab's
        /// SweepComplete (see InitForm).
        /// </summary>
        private System.Windows.Forms.Button buttonDataMem1;
        /// <summary>
        /// Filled by UpdateFormatCombos with the formats of the trace's measurement mode, so its
        /// item index is an index into FormatList, not a FormatMode value.
        /// </summary>
        private Velteto.BodeAnalyzer.ControlsLibrary.EnableComboBox comboBoxFormat1;
        private Velteto.BodeAnalyzer.ControlsLibrary.EnableComboBox comboBoxDisplay1;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.CheckBox checkBoxUnwrappedStop1;
        private System.Windows.Forms.CheckBox checkBoxUnwrappedStart1;
        /// <summary>
        /// Replaced in InitForm by a DoubleTextBox whose limits are the sweep's start and stop
        /// frequencies (see InitUnwrappedTextboxesFromSettings).
        /// </summary>
        private System.Windows.Forms.TextBox textBoxUnwrappedPhaseStart1;
        private System.Windows.Forms.TextBox textBoxUnwrappedPhaseStop1;
        private System.Windows.Forms.Label labelUnwrappedPStart1;
        private System.Windows.Forms.Label labelUnwrappedPStop1;
        private System.Windows.Forms.Label label_Space1;
        private System.Windows.Forms.CheckBox checkBoxUnwrapped1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TabPage tabPageMemory1;
        /// <summary>
        /// Trace 1's memory slots; its Data -&gt; Memory and StyleChanged both end in
        /// InitPanelChart.
        /// </summary>
        private Bode.Controls.MemorySettingsControl memorySettingsControlTrace1;
        private Velteto.BodeAnalyzer.Forms.BorderCheckBox checkBoxEnableTrace2;
        private Velteto.BodeAnalyzer.Forms.TraceTabControl tabControlTrace2;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel13;
        private System.Windows.Forms.Button buttonTrace2Style;
        private OfficePickers.ColorPicker.ComboBoxColorPicker comboBoxColorPicker2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelMeas2;
        private System.Windows.Forms.ComboBox comboBoxMeas2;
        private System.Windows.Forms.Label labelDisplay2;
        private System.Windows.Forms.Label labelFormat2;
        private Kerido.Controls.MultiPaneControl multiPaneControlTR2_Y;
        private Kerido.Controls.MultiPanePage multiPanePageTR2_Y1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.Label labelYmax2;
        private System.Windows.Forms.TextBox textBoxYmax2;
        private System.Windows.Forms.Label labelYmin2;
        private System.Windows.Forms.TextBox textBoxYmin2;
        private Kerido.Controls.MultiPanePage multiPanePageTR2_Y2;
        private Kerido.Controls.MultiPaneControl multiPaneControlTR2_Scale;
        private Kerido.Controls.MultiPanePage multiPanePageTR2_Scale1;
        private Kerido.Controls.MultiPanePage multiPanePageTR2_Scale3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton radioButtonYLin2;
        private System.Windows.Forms.RadioButton radioButtonYLog2;
        private System.Windows.Forms.RadioButton radioButtonYLogAbs2;
        private Kerido.Controls.MultiPanePage multiPanePageTR2_Scale2;
        private System.Windows.Forms.Button buttonDataMem2;
        private Velteto.BodeAnalyzer.ControlsLibrary.EnableComboBox comboBoxDisplay2;
        private Velteto.BodeAnalyzer.ControlsLibrary.EnableComboBox comboBoxFormat2;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.CheckBox checkBoxUnwrapped2;
        private System.Windows.Forms.CheckBox checkBoxUnwrappedStart2;
        private System.Windows.Forms.CheckBox checkBoxUnwrappedStop2;
        private System.Windows.Forms.Label label_Space2;
        private System.Windows.Forms.Label labelUnwrappedPStart2;
        private System.Windows.Forms.Label labelUnwrappedPStop2;
        private System.Windows.Forms.TextBox textBoxUnwrappedPhaseStop2;
        private System.Windows.Forms.TextBox textBoxUnwrappedPhaseStart2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TabPage tabPageMemory2;
        private Bode.Controls.MemorySettingsControl memorySettingsControlTrace2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        /// <summary>
        /// radioDiagram1 stands for DiagramStyle.Auto and radioDiagram2 for AlwaysTwo;
        /// OnDiagramChanged reads which of the two is checked.
        /// </summary>
        private System.Windows.Forms.RadioButton radioDiagram1;
        private System.Windows.Forms.RadioButton radioDiagram2;
        private System.Windows.Forms.Button buttonSaveData;

        #endregion

        #region Fields

        /// <summary>The chart of the form; stays null for forms made for automation.</summary>
        protected GChartPanel gChartPanel;

        /// <summary>
        /// Set at the start of InitForm; InitPanel and InitUnwrappedTextboxesFromSettings return at
        /// once while it is false.
        /// </summary>
        private bool mInitialized;
        /// <summary>
        /// Kept even while there is no chart; InitForm hands it to the charts once they exist.
        /// </summary>
        private bool mAutoOptimize = true;
        private bool mUnwrappedTextBoxLostFocus;

        /// <summary>
        /// Every per-trace array here holds two entries, index 0 for trace 1 and index 1 for trace
        /// 2.
        /// </summary>
        private double[] mCurrentYMin = new double[] { double.NaN, double.NaN };
        private double[] mCurrentYMax = new double[] { double.NaN, double.NaN };
        private bool[] mValidatedYMin = new bool[2];
        private bool[] mValidatedYMax = new bool[2];
        private bool[] mLostFocusYMin = new bool[2];
        private bool[] mLostFocusYMax = new bool[2];
        /// <summary>
        /// Set by a key press in the matching Y limit box (see InitForm); Y1ChangedByUser and
        /// Y2ChangedByUser read them per trace.
        /// </summary>
        private bool[] mYMinChangedByUser = new bool[2];
        private bool[] mYMaxChangedByUser = new bool[2];

        /// <summary>
        /// Used by UpdateMemorySignals for the third column of each memory point,
        /// Math.Abs(mirrorIndex - idx); at 0 that column is the point index itself.
        /// </summary>
        private int mirrorIndex = 0;
        private double minXTrace1 = -1.0;
        private double maxXTrace1 = -1.0;
        private double minYTrace1;
        private double maxYTrace1;

        /// <summary>
        /// Outlives axis and mode switches, so going back to an earlier format, mode and Y scaling
        /// brings back the range it had.
        /// </summary>
        private readonly DiagScalingSet diagSet = new DiagScalingSet();

        #endregion

        #region Nested types

        /// <summary>
        /// Takes no arguments; a handler reads the new modes from the test's results.
        /// </summary>
        public delegate void MeasurementModeChangedDelegate();

        /// <summary>
        /// Raised when a trace's measurement mode (gain, impedance, admittance, reflection) changes.
        /// </summary>
        public event MeasurementModeChangedDelegate OnMeasurementModeChangedEvent;

        /// <summary>
        /// The axis scalings of the form, one per format, measurement mode and y scaling.
        /// </summary>
        public class DiagScalingSet : ICustomXMLSerializable
        {
            /// <summary>
            /// Tuple compares by value, so the same format, mode and Y scaling always finds the
            /// same entry.
            /// </summary>
            private readonly Dictionary<Tuple<BaseTest.FormatMode, BaseTest.MeasurementMode, YAxisScaleControl>, DiagScaling> mScalings =
                new Dictionary<Tuple<BaseTest.FormatMode, BaseTest.MeasurementMode, YAxisScaleControl>, DiagScaling>();

            /// <summary>
            /// Get-or-create: an unknown combination gets a new DiagScaling with that DiagScaling's
            /// own defaults, which is stored and returned, so the result is never null and a mere
            /// read can raise Count.
            /// </summary>
            public DiagScaling this[BaseTest.FormatMode format, BaseTest.MeasurementMode mode, YAxisScaleControl yScaling]
            {
                get
                {
                    // For example, the first read of (Smith, Impedance, Log) adds one entry; every
                    // later read of that triple returns the same object, so changes to it stay.
                    var key = Tuple.Create(format, mode, yScaling);
                    DiagScaling ds;
                    if (!mScalings.TryGetValue(key, out ds))
                    {
                        ds = new DiagScaling(format, mode, yScaling);
                        mScalings[key] = ds;
                    }
                    return ds;
                }
            }

            /// <summary>
            /// Counts only the scalings created so far, by reads or by loading, not every possible
            /// combination.
            /// </summary>
            public int Count
            {
                get { return mScalings.Count; }
            }

            /// <summary>
            /// The scalings in a DiagSettings element (each one writes itself where it differs from its defaults);
            /// none written leaves the element out, as files before it were.
            /// </summary>
            void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
            {
                // Written into a detached element first, so that an empty set can be left out of
                // the outer writer.
                XElement settings = new XElement(Velteto.BFC.Constants.xmlDiagSettings);
                // The using block closes the inner writer before HasElements is checked, so
                // everything the scalings wrote is in the element by then.
                using (XmlWriter scalings = settings.CreateWriter())
                    foreach (DiagScaling ds in mScalings.Values)
                        ((ICustomXMLSerializable)ds).WriteToXML(scalings);
                // Each DiagScaling writes only where it differs from its defaults, so a set with
                // nothing to store leaves no DiagSettings element at all.
                if (settings.HasElements)
                    settings.WriteTo(writer);
            }

            /// <summary>
            /// Each DiagScaling the reader holds into the scaling of its format, mode and y scaling; the others start from their defaults again.
            /// </summary>
            void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
            {
                // Cleared first, so a scaling the file lacks is made afresh from its defaults on
                // its next read instead of keeping a value from before the load.
                mScalings.Clear();
                // With no DiagScaling element left ReadToFollowing finds none, IsStartElement is
                // false and the loop does not run, leaving the set empty.
                reader.ReadToFollowing(Velteto.BFC.Constants.xmlDiagScaling);
                // The loop moves on only through each scaling's LoadFromXML, which has to leave
                // the reader after its own element for the next one to be found.
                while (reader.IsStartElement(Velteto.BFC.Constants.xmlDiagScaling))
                    ((ICustomXMLSerializable)this[DiagScaling.XmlReadFormatModeFromString(reader.GetAttribute(Velteto.BFC.Constants.xmlFormat)),
                        DiagScaling.XmlReadMeasurementModeFromString(reader.GetAttribute(Velteto.BFC.Constants.xmlMode)),
                        DiagScaling.XmlReadYScaleModeFromString(reader.GetAttribute(Velteto.BFC.Constants.xmlYScale))]).LoadFromXML(reader);
            }
        }

        /// <summary>
        /// The jump thresholds of the sweep charts, from the program's settings.
        /// </summary>
        public class TestChartThresholds : GChartPanel.ThresholdsProvider
        {
            public TestChartThresholds(BodeApplication app)
            {
            }

            /// <summary>
            /// Each threshold is read from the settings on every get, so a changed setting applies
            /// to the chart without a new provider.
            /// </summary>
            public override double Linear { get { return Settings.Default.JumpThresholdLinear; } }
            public override double Log { get { return Settings.Default.JumpThresholdLog; } }
            public override double Polar { get { return Settings.Default.JumpThresholdPolar; } }
            public override double Smith { get { return Settings.Default.JumpThresholdSmith; } }
            public override double Nyquist { get { return Settings.Default.JumpThresholdNyquist; } }
        }

        #endregion

        #region Constructor and initialisation

        public BaseSweepForm()
        {
        }

        /// <summary>
        /// The test id and application go to the base form, which sets up mTest and mApp used
        /// below.
        /// </summary>
        public BaseSweepForm(int testId, BodeApplication app)
            : base(testId, app)
        {
        }

        /// <summary>
        /// The Designer's root panel, which the caller places into its window.
        /// </summary>
        public override System.Windows.Forms.Panel Panel
        {
            get { return panel; }
        }

        /// <summary>
        /// The flag is set before InitForm so the form is built without a chart; when InitForm has
        /// already run, the call changes only the flag.
        /// </summary>
        public override void InitFormAutomation()
        {
            mInitForAutomation = true;
            InitForm();
        }

        /// <summary>
        /// Builds the controls once; the chart is made only outside automation.
        /// </summary>
        public override void InitForm()
        {
            // The controls are built once; every later call returns here.
            if (mInitialized)
                return;
            // Set before the controls are built, so a call made while building also returns at
            // once.
            mInitialized = true;

            InitializeComponent();
            // the chart fills what the comment box and the settings panel leave (a Fill control is docked last, i.e. in front)
            chartPanel.BringToFront();

            // The returned DoubleTextBox replaces the field, which ShowYScaling needs when it
            // casts the box to DoubleTextBox.
            textBoxYmin1 = ReplaceByDoubleTextBox(textBoxYmin1, OnYMin1Changed, OnYMin1Enter, OnYMin1LostFocus);
            textBoxYmax1 = ReplaceByDoubleTextBox(textBoxYmax1, OnYMax1Changed, OnYMax1Enter, OnYMax1LostFocus);
            textBoxYmin2 = ReplaceByDoubleTextBox(textBoxYmin2, OnYMin2Changed, OnYMin2Enter, OnYMin2LostFocus);
            textBoxYmax2 = ReplaceByDoubleTextBox(textBoxYmax2, OnYMax2Changed, OnYMax2Enter, OnYMax2LostFocus);
            // a typed limit is the user's (and switches auto-optimize off, see OnYMin1Changed)
            textBoxYmin1.KeyPress += (s, e) => mYMinChangedByUser[0] = true;
            // Index 0 is trace 1, index 1 trace 2, the same indexes Y1ChangedByUser and
            // Y2ChangedByUser read.
            textBoxYmax1.KeyPress += (s, e) => mYMaxChangedByUser[0] = true;
            textBoxYmin2.KeyPress += (s, e) => mYMinChangedByUser[1] = true;
            textBoxYmax2.KeyPress += (s, e) => mYMaxChangedByUser[1] = true;
            // The four unwrapped-phase boxes share one Validated handler and need no Enter
            // handler.
            textBoxUnwrappedPhaseStart1 = ReplaceByDoubleTextBox(textBoxUnwrappedPhaseStart1, OnBoxUnwrappedPhaseValidated, null, OnUnwrappedLostFocus);
            textBoxUnwrappedPhaseStop1 = ReplaceByDoubleTextBox(textBoxUnwrappedPhaseStop1, OnBoxUnwrappedPhaseValidated, null, OnUnwrappedLostFocus);
            textBoxUnwrappedPhaseStart2 = ReplaceByDoubleTextBox(textBoxUnwrappedPhaseStart2, OnBoxUnwrappedPhaseValidated, null, OnUnwrappedLostFocus);
            textBoxUnwrappedPhaseStop2 = ReplaceByDoubleTextBox(textBoxUnwrappedPhaseStop2, OnBoxUnwrappedPhaseValidated, null, OnUnwrappedLostFocus);

            // The form works only with sweep results; every handler below casts the results the
            // same way.
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            // Set before CheckedChanged is hooked further down, so loading the saved state runs no
            // handler here.
            checkBoxEnableTrace1.Checked = results.Trace[0].Enabled;
            checkBoxEnableTrace2.Checked = results.Trace[1].Enabled;
            tabControlTrace1.AllEnabled = checkBoxEnableTrace1.Checked;
            tabControlTrace2.AllEnabled = checkBoxEnableTrace2.Checked;
            // The combo index is the MeasurementMode value; the handler is hooked only after the
            // index is set, so loading raises no mode change.
            comboBoxMeas1.SelectedIndex = (int)results.Trace[0].MeasurementMode;
            comboBoxMeas2.SelectedIndex = (int)results.Trace[1].MeasurementMode;
            comboBoxMeas1.SelectedIndexChanged += OnMeasurementComboChanged;
            comboBoxMeas2.SelectedIndexChanged += OnMeasurementComboChanged;
            // Needs the measurement modes in place, since each mode has its own format list.
            UpdateFormatCombos();
            checkBoxEnableTrace1.CheckedChanged += OnTraceEnabledChanged;
            checkBoxEnableTrace2.CheckedChanged += OnTraceEnabledChanged;
            // Both traces' Lin, Log and LogAbs buttons share OnYScaleChanged, which finds the
            // trace and scaling from the sender.
            for (int i = 0; i < 2; i++)
                foreach (RadioButton button in YScaleButtons(i))
                    button.CheckedChanged += OnYScaleChanged;
            radioDiagram1.CheckedChanged += OnDiagramChanged;
            radioDiagram2.CheckedChanged += OnDiagramChanged;
            // Both traces' Data -> Memory buttons and both Memory tabs share one handler;
            // OnDataToMemory tells the trace by the sender.
            buttonDataMem1.Click += OnDataToMemory;
            buttonDataMem2.Click += OnDataToMemory;
            memorySettingsControlTrace1.DataToMemoryClicked += OnDataToMemory;
            memorySettingsControlTrace2.DataToMemoryClicked += OnDataToMemory;
            // the Memory tab's own Data -> Memory follows the trace's, which the update loop enables once a sweep is complete
            buttonDataMem1.EnabledChanged += (s, e) => memorySettingsControlTrace1.SweepComplete = buttonDataMem1.Enabled;
            // A new sweep disables the button, and the Memory tab's own button follows it.
            buttonDataMem2.EnabledChanged += (s, e) => memorySettingsControlTrace2.SweepComplete = buttonDataMem2.Enabled;

            // Forms made for automation get no chart, so gChartPanel stays null and the
            // chart-related members return early.
            if (!mInitForAutomation)
            {
                gChartPanel = new GChartPanel(false, 2, GChartPanel.GChartPanelType.Sweep);
                gChartPanel.Thresholds = new TestChartThresholds(mApp);
                gChartPanel.Dock = DockStyle.Fill;
                gChartPanel.Name = "gChartPanel";
                gChartPanel.GridLineColor = BodeHelper.GridLineColor;
                // Docked Fill inside chartPanel, so resizing chartPanel resizes the chart (see
                // chartPanel_Resize).
                chartPanel.Controls.Add(gChartPanel);
                // the chart's own trace styles are the defaults a new memory slot starts from
                memorySettingsControlTrace1.DefaultStyleHandler = gChartPanel.GetTraceSettings(1).StyleHandler;
                // Memory slots of trace 2 start from chart trace 2's style; the chart counts
                // traces from 1.
                memorySettingsControlTrace2.DefaultStyleHandler = gChartPanel.GetTraceSettings(2).StyleHandler;
                // Charts can hold null entries, so each one is checked before its events are
                // hooked.
                foreach (BaseSweep chart in gChartPanel.Charts)
                    if (chart != null)
                    {
                        // Copies the chart's data with the current results; the sender is the
                        // chart that was asked.
                        chart.CopyDataToClipboard += (s, e) => Velteto.BodeAnalyzer.Clipboard.BodeClipboardData.CopyDataToClipboard(s as IChart, mTest.Results as BaseSweepTest.TestResults);
                        // The chart's "Copy with settings" runs OnCopyWithSettings.
                        chart.OnCopyToClipboardAdvancedSweepEvent += OnCopyWithSettings;
                        // When a chart optimizes its axes, OnOptimizeEvent stores the new Y range
                        // in the trace's scaling.
                        chart.OnOptimizedEvent += OnOptimizeEvent;
                        // only the frequency charts zoom in frequency (the polar ones zoom in their complex plane)
                        if (chart is ChartSweep)
                            chart.OnChartRangeChangedEvent += OnChartRangeChanged;
                    }
                // the results' cursors (saved with the test) follow the chart's; InitChartFirstTime hands a file's back
                gChartPanel.TestCursorChanged += (s, index, value, enabled) =>
                    (mTest.Results as BaseSweepTest.TestResults).Cursors[index] = new BaseSweepTest.TestResults.TestCursor(enabled, value);
                // The cursor calculations chosen on the chart are stored with the results.
                gChartPanel.CursorCalculationsChanged += (s, e) => (mTest.Results as BaseSweepTest.TestResults).Cursors.CursorCalculations = gChartPanel.CursorCalculation;
                // Goes through the setter, so the stored value now reaches the charts' optimizers.
                AutoOptimize = mAutoOptimize;
            }
            // Run last, when the traces' on/off states and measurement modes have been loaded.
            UpdateTaskType();
        }

        /// <summary>
        /// Swaps a Designer text box for a DoubleTextBox in the same table cell; DoubleTextBox(box)
        /// must place the new box in box's parent table, whose cell is then set. The changed
        /// handler is hooked to Validated, so a value applies when the box is left, not on every
        /// key; enter and lostFocus may be null.
        /// </summary>
        private TextBox ReplaceByDoubleTextBox(TextBox box, EventHandler changed, EventHandler enter, EventHandler lostFocus)
        {
            // the new box takes the old one's cell (added alone, it lands in the table's first free cell)
            TableLayoutPanelCellPosition cell = ((TableLayoutPanel)box.Parent).GetCellPosition(box);
            // The new box is built from the old one; the caller stores the returned box in the
            // field.
            DoubleTextBox dbox = new DoubleTextBox(box);
            ((TableLayoutPanel)dbox.Parent).SetCellPosition(dbox, cell);
            dbox.TextAlign = HorizontalAlignment.Right;
            dbox.Validated += changed;
            if (enter != null)
                dbox.Enter += enter;
            if (lostFocus != null)
                dbox.LostFocus += lostFocus;
            return dbox;
        }

        /// <summary>
        /// Builds the chart for the loaded sweep, then gives it back the cursors and cursor
        /// calculations stored in the results.
        /// </summary>
        public override void InitChartFirstTime()
        {
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            // the loaded cursors, read before the chart set up for the loaded sweep tells its own into the results
            BaseSweepTest.TestResults.TestCursor[] cursors = { results.Cursors[0], results.Cursors[1] };
            // Calling this can change the results' cursors through TestCursorChanged, which is why
            // the cursors were copied just above.
            InitPanelChart();
            if (gChartPanel != null)
            {
                // Set before the cursors, so the grid shows the loaded calculations for them.
                gChartPanel.CursorCalculation = results.Cursors.CursorCalculations;
                for (int c = 0; c < cursors.Length; c++)
                {
                    // as the user ticks and places a cursor in the table; one never placed (NaN) keeps the chart's place
                    gChartPanel.UpdateCursorEnabled(c, cursors[c].Enabled);
                    // A cursor placed in the file moves to its frequency; one with NaN keeps the
                    // chart's own place.
                    if (!double.IsNaN(cursors[c].Frequency))
                        gChartPanel.UpdateCursorGrid(c, cursors[c].Frequency);
                }
                // Refreshes the grid and both cursors once, after all the loaded values are in.
                gChartPanel.UpdateGrid();
                gChartPanel.UpdateCursor(0);
                gChartPanel.UpdateCursor(1);
            }
            // The base class runs after the chart holds the loaded cursors.
            base.InitChartFirstTime();
        }

        /// <summary>
        /// Brings every control back to the results, e.g. after a file is opened; the controls'
        /// handlers do the writing and redraw.
        /// </summary>
        public override void InitPanel(int traceIndex = -1)
        {
            // The controls do not exist before InitForm.
            if (!mInitialized)
                return;
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            // as InitForm (each box's handler writes both boxes into the traces)
            bool trace2Enabled = results.Trace[1].Enabled;
            checkBoxEnableTrace1.Checked = results.Trace[0].Enabled;
            checkBoxEnableTrace2.Checked = trace2Enabled;
            // The YAxisScaling value is the button's index; checking it fires OnYScaleChanged,
            // which writes the same value back and redraws.
            YScaleButtons(0)[(int)results.Trace[0].YScaling].Checked = true;
            YScaleButtons(1)[(int)results.Trace[1].YScaling].Checked = true;
            (results.DiagramStyle == BaseSweepTest.DiagramStyle.AlwaysTwo ? radioDiagram2 : radioDiagram1).Checked = true;
            // The handler is hooked by now, so a different index runs OnMeasurementComboChanged;
            // an unchanged index raises no event.
            comboBoxMeas1.SelectedIndex = (int)results.Trace[0].MeasurementMode;
            comboBoxMeas2.SelectedIndex = (int)results.Trace[1].MeasurementMode;
            // The format and display combos are filled again for the loaded modes, formats and
            // displays.
            UpdateFormatCombos();
            UpdateTaskType();
            // One final redraw with all loaded values, whether or not any handler above already
            // redrew.
            InitPanelChart();
        }

        /// <summary>
        /// Hands on to ImmediatelyUpdatePanel without the chart rebuild of InitPanelChart.
        /// </summary>
        public override void UpdatePanel()
        {
            ImmediatelyUpdatePanel();
        }

        #endregion

        #region Members used by the callers

        /// <summary>
        /// Whether the chart optimizes its axes on its own.
        /// </summary>
        public bool AutoOptimize
        {
            // Can be set before the chart exists; InitForm hands the stored value on.
            get { return mAutoOptimize; }
            set
            {
                mAutoOptimize = value;
                // Without a chart only the field changes.
                if (gChartPanel != null)
                {
                    // all charts together, as the charts' own menu does (before the first sweep no chart is active yet)
                    foreach (BaseSweep chart in gChartPanel.Charts)
                        if (chart != null && chart.Optimizer != null)
                            chart.Optimizer.Activated = value;
                }
            }
        }

        /// <summary>
        /// True once either limit box of trace 1 has had a key pressed.
        /// </summary>
        private bool Y1ChangedByUser
        {
            get { return mYMinChangedByUser[0] || mYMaxChangedByUser[0]; }
        }

        private bool Y2ChangedByUser
        {
            get { return mYMinChangedByUser[1] || mYMaxChangedByUser[1]; }
        }

        /// <summary>
        /// The optimizer of the trace's chart; a dummy one while there is no chart.
        /// </summary>
        private IOptimizer GetOptimizer(int traceIndex)
        {
            // Returns the active chart's optimizer for the trace, or else a new DummyOptimizer on
            // each call (with a null panel when there is no chart).
            if (gChartPanel != null)
            {
                IChart chart = gChartPanel.GetActiveBaseSweep(traceIndex);
                if (chart is BaseSweep && (chart as BaseSweep).Optimizer != null)
                    return (chart as BaseSweep).Optimizer;
            }
            return new DummyOptimizer(gChartPanel);
        }

        /// <summary>
        /// Creates the scaling if it was not there, like the indexer it uses.
        /// </summary>
        public DiagScaling GetDiagSettings(BaseTest.FormatMode format, BaseTest.MeasurementMode mode, YAxisScaleControl yScaling)
        {
            return diagSet[format, mode, yScaling];
        }

        /// <summary>
        /// Puts the sweep range on the x axes and the traces' scalings on the y axes.
        /// </summary>
        /// <returns>true if any axis range changed.</returns>
        private bool SetXYRange()
        {
            // Without a chart no range is set and false is returned.
            if (gChartPanel == null)
                return false;
            // The chart's sweep settings are updated before the ranges below are read.
            UpdateChartSweepSettings();

            BaseSweepTest.BaseSweepTestSettings settings = mTest.Settings as BaseSweepTest.BaseSweepTestSettings;
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            // ORed over both traces, so true if either trace's range changed.
            bool changed = false;
            for (int i = 0; i < 2; i++)
            {
                // The scaling of the trace's current format, mode and Y scaling; switching any of
                // them picks another stored range.
                DiagScaling ds = diagSet[results.Trace[i].FormatMode, results.Trace[i].MeasurementMode, results.Trace[i].YScaling];
                // the unit of the trace's format and mode, for the cursor table and the copied data
                gChartPanel.getChartLabels(i).YUnit = GetUnit(results.Trace[i]);
                // polar, Smith and Nyquist formats have charts of their own (ImmediatelyUpdatePanel gives them real and imaginary parts)
                BaseTest.FormatMode format = results.Trace[i].FormatMode;
                // Polar, Smith and Nyquist each get their own chart type; every other format, e.g.
                // a linear magnitude, uses the frequency chart SweepFrequency.
                ChartConstantsEnums.BodeChartTypes chartType = format == BaseTest.FormatMode.Polar ? ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar
                    : format == BaseTest.FormatMode.Smith ? ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith
                    : format == BaseTest.FormatMode.Nyquist ? ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist
                    : ChartConstantsEnums.BodeChartTypes.SweepFrequency;
                // The chart type is switched only when it differs, so a redraw with the same
                // format keeps the chart.
                if (gChartPanel.GetBaseSweep(i).ChartType != chartType)
                    gChartPanel.GetBaseSweep(i).FireOnDiagramChanged(chartType);
                // the trace's Y boxes unless its axis is fixed (Smith, DiagScaling's radius 1); its Y scale buttons on a frequency chart (the Log defaults)
                (i == 0 ? multiPaneControlTR1_Y : multiPaneControlTR2_Y).SelectedPage = format == BaseTest.FormatMode.Smith ? (i == 0 ? multiPanePageTR1_Y1 : multiPanePageTR2_Y2) : (i == 0 ? multiPanePageTR1_Y2 : multiPanePageTR2_Y1);
                (i == 0 ? multiPaneControlTR1_Scale : multiPaneControlTR2_Scale).SelectedPage = chartType != ChartConstantsEnums.BodeChartTypes.SweepFrequency ? (i == 0 ? multiPanePageTR1_Scale1 : multiPanePageTR2_Scale1) : (i == 0 ? multiPanePageTR1_Scale3 : multiPanePageTR2_Scale3);
                // The ranges are always those of the frequency chart type, whatever chart type the
                // trace now shows.
                RangeMinMax xRange = new RangeMinMax(gChartPanel.GetXRange(i, ChartConstantsEnums.BodeChartTypes.SweepFrequency));
                RangeMinMax yRange = new RangeMinMax(gChartPanel.GetYRange(i, ChartConstantsEnums.BodeChartTypes.SweepFrequency));
                // Start may lie above stop: start 1 MHz and stop 1 kHz give xmin 1 kHz and xmax 1
                // MHz.
                double xmin = Math.Min(settings.StartFrequency, settings.StopFrequency);
                double xmax = Math.Max(settings.StartFrequency, settings.StopFrequency);
                // A missing range skips the rest of the loop for this trace, including its Y
                // scaling state and Y boxes.
                if (xRange == null || yRange == null)
                    continue;
                // Exact comparison: any difference in the x extent, the zoom extent or the y start
                // and end writes the full range again.
                if (xRange.Begin != xmin || xRange.End != xmax || xRange.Min != xmin || xRange.Max != xmax || yRange.Begin != ds.Start || yRange.End != ds.End)
                {
                    // the whole sweep, not zoomed (Min/Max are the extent zooming compares with)
                    xRange.Min = xRange.Begin = xmin;
                    // Min and Max are set to the same values, so the axis counts as not zoomed.
                    xRange.Max = xRange.End = xmax;
                    yRange.Begin = ds.Start;
                    yRange.End = ds.End;
                    // The chart's own answer says whether anything changed; it is ORed with the
                    // other trace's.
                    changed |= gChartPanel.SetXYRange(xRange, yRange, i, ChartConstantsEnums.BodeChartTypes.SweepFrequency);
                }
                // the trace's Y scaling on its axis of the chart that shows it (a log axis needs the range above)
                if (results.Trace[i].Enabled && chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequency)
                    (gChartPanel.GetActiveBaseSweep(i) as BaseSweep).SetYScalingState(i, results.Trace[i].YScaling);
                // The Y boxes are updated even when the ranges did not change.
                ShowYScaling(i, ds);
            }
            return changed;
        }

        /// <summary>
        /// Shows a trace's Y scaling in its Y boxes (allowed range, unit, start and end), leaving a box the user is in alone.
        /// </summary>
        private void ShowYScaling(int i, DiagScaling ds)
        {
            // Unwrapped phase widens the allowed Y range, which is why GetMin and GetMax take this
            // flag.
            bool unwrapped = (mTest.Results as BaseSweepTest.TestResults).Trace[i].UnwrappedPhaseChecked;
            // The cast gives null for a box not replaced by a DoubleTextBox, and that box is
            // skipped below.
            DoubleTextBox[] boxes = { (i == 0 ? textBoxYmin1 : textBoxYmin2) as DoubleTextBox, (i == 0 ? textBoxYmax1 : textBoxYmax2) as DoubleTextBox };
            double[] values = { ds.Start, ds.End };
            for (int b = 0; b < 2; b++)
            {
                // A box the user is typing in keeps its text.
                if (boxes[b] == null || boxes[b].Focused)
                    continue;
                // The limits and unit are set before the value, so the value is checked against
                // the current scaling's range.
                boxes[b].Initialize(ds.GetMin(unwrapped), ds.GetMax(unwrapped), ds.Unit);
                boxes[b].Value = values[b];
                // The text is set as well as Value, written with two decimals and the scaling's
                // unit.
                boxes[b].Text = new Velteto.BodeAnalyzer.UI.Converter.SpecialDoubleConverter("0.00 ", ds.Unit, true, true).ConvertToString(values[b]);
            }
        }

        /// <summary>
        /// The chart's optimizer brought a trace's curve into view: its scaling takes the new Y range, which the Y boxes show.
        /// </summary>
        private void OnOptimizeEvent(object sender, OptimizeEventArgs e)
        {
            // TraceNumber counts from 1: trace 2 reports 2 and maps to Trace[1].
            BaseSweepTest.TestResults.TraceResults trace = (mTest.Results as BaseSweepTest.TestResults).Trace[e.TraceNumber - 1];
            // Only the scaling of the trace's present format, mode and Y scaling takes the
            // optimized range.
            DiagScaling ds = diagSet[trace.FormatMode, trace.MeasurementMode, trace.YScaling];
            ds.Start = e.Start;
            ds.End = e.End;
            // Hands the stored range back to the axes and the Y boxes.
            SetXYRange();
            // the chart may show the whole sweep again (its zoom ends with the new range): Copy from zoom follows
            if (sender is ChartSweep && !(sender as ChartSweep).Zoomed)
                OnChartRangeChanged(sender, new ChartRangeChangedEventArgs(null, null, null));
        }

        /// <summary>
        /// Measures gain, impedance or both, as the enabled traces' measurement modes need.
        /// </summary>
        private void UpdateTaskType()
        {
            // Only enabled traces count, and every mode but Gain needs the impedance task. Trace 1
            // Gain and trace 2 Impedance give Both; only trace 2 on in Reflection gives Impedance;
            // both traces off give Gain.
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            BaseSweepTest.BaseSweepTestSettings settings = mTest.Settings as BaseSweepTest.BaseSweepTestSettings;
            bool gain = false, impedance = false;
            for (int i = 0; i < 2; i++)
            {
                if (!results.Trace[i].Enabled)
                    continue;
                if (results.Trace[i].MeasurementMode == BaseTest.MeasurementMode.Gain)
                    gain = true;
                else
                    impedance = true;
            }
            if (gain && impedance)
                settings.TaskType = MeasTaskType.Both;
            else if (impedance)
                settings.TaskType = MeasTaskType.Impedance;
            else
                settings.TaskType = MeasTaskType.Gain;
        }

        /// <summary>
        /// Tells the traces which data collection they show.
        /// </summary>
        private void UpdateSelectedIndexes()
        {
            // The combo index is the MeasurementMode value; an index of -1 (no selection) leaves
            // the trace's mode as it is.
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            if (comboBoxMeas1 != null && comboBoxMeas1.SelectedIndex >= 0)
                results.Trace[0].MeasurementMode = (BaseTest.MeasurementMode)comboBoxMeas1.SelectedIndex;
            if (comboBoxMeas2 != null && comboBoxMeas2.SelectedIndex >= 0)
                results.Trace[1].MeasurementMode = (BaseTest.MeasurementMode)comboBoxMeas2.SelectedIndex;
        }

        /// <summary>
        /// Fills the traces' format combos with the formats of their measurement modes (FormatList,
        /// the order GetFormat counts in) and selects each trace's format; a format the mode lacks
        /// falls back to the first. The display combos list the display modes (in the order
        /// OnDisplayChanged counts in) and select each trace's.
        /// </summary>
        private void UpdateFormatCombos()
        {
            // Each combo's handler is unhooked while it is filled, so clearing and selecting do
            // not run OnDisplayChanged or OnFormatComboChanged.
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            ComboBox[] combos = { comboBoxFormat1, comboBoxFormat2 };
            ComboBox[] displays = { comboBoxDisplay1, comboBoxDisplay2 };
            for (int i = 0; i < 2; i++)
            {
                displays[i].SelectedIndexChanged -= OnDisplayChanged;
                displays[i].Items.Clear();
                foreach (BaseSweepTest.TestResults.DisplayMode display in Enum.GetValues(typeof(BaseSweepTest.TestResults.DisplayMode)))
                    displays[i].Items.Add(display);
                // The DisplayMode value is the item index, since the items are added in enum
                // order.
                displays[i].SelectedIndex = (int)results.Trace[i].DisplayMode;
                displays[i].SelectedIndexChanged += OnDisplayChanged;
                combos[i].SelectedIndexChanged -= OnFormatComboChanged;
                combos[i].Items.Clear();
                foreach (BaseTest.FormatMode format in results.Trace[i].FormatList)
                    combos[i].Items.Add(format);
                // A format missing from the list gives IndexOf -1, which Math.Max turns into 0;
                // e.g. a Smith trace switched to a mode without Smith shows its first format.
                combos[i].SelectedIndex = Math.Max(0, Array.IndexOf(results.Trace[i].FormatList, results.Trace[i].FormatMode));
                // The result's format is read back from the combo, so after a fallback the trace
                // holds that first format too.
                results.Trace[i].FormatMode = results.Trace[i].GetFormat(combos[i].SelectedIndex);
                combos[i].SelectedIndexChanged += OnFormatComboChanged;
            }
        }

        /// <summary>
        /// Puts both traces into one measurement mode, e.g. for a caller's gain-only or
        /// impedance-only command.
        /// </summary>
        private void SelectOnly(BaseTest.MeasurementMode mode)
        {
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            for (int i = 0; i < 2; i++)
            {
                results.Trace[i].MeasurementMode = mode;
            }
            // Before InitForm the combos do not exist and only the results change; after it,
            // setting each index runs OnMeasurementComboChanged, which reads both combos into the
            // traces, so the second assignment is what brings trace 2 to the mode.
            if (comboBoxMeas1 != null)
            {
                comboBoxMeas1.SelectedIndex = (int)mode;
                comboBoxMeas2.SelectedIndex = (int)mode;
            }
            // Computes the task from the new modes; both traces in one mode give Gain or Impedance
            // only.
            UpdateTaskType();
            FireMeasurementModeChanged();
        }

        public void SelectGainOnly()
        {
            SelectOnly(BaseTest.MeasurementMode.Gain);
        }

        public void SelectImpedanceOnly()
        {
            SelectOnly(BaseTest.MeasurementMode.Impedance);
        }

        public void SelectAdmittanceOnly()
        {
            SelectOnly(BaseTest.MeasurementMode.Admittance);
        }

        public void SelectReflectionOnly()
        {
            SelectOnly(BaseTest.MeasurementMode.Reflection);
        }

        private void FireMeasurementModeChanged()
        {
            // Copied to a local before the null check, so a handler removed in between is not
            // called through a null delegate.
            MeasurementModeChangedDelegate handler = OnMeasurementModeChangedEvent;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// Shows the first page of both traces' tab controls.
        /// </summary>
        public void ResetTabControls()
        {
            // The tab controls exist only after InitForm; both are created there together, so
            // checking one covers both.
            if (tabControlTrace1 != null)
            {
                tabControlTrace1.SelectedIndex = 0;
                tabControlTrace2.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Only with a chart; the cell manager is set up before the grid that uses it.
        /// </summary>
        public void InitCursorGrid()
        {
            if (gChartPanel != null)
            {
                gChartPanel.InitCellManager();
                gChartPanel.InitGrid();
            }
        }

        public void SetAllZoomModes(bool value)
        {
            if (gChartPanel != null)
            {
                gChartPanel.SetAllZoomModes(value);
            }
        }

        /// <summary>
        /// Keeps the unwrapped-phase start and stop of both traces inside the new frequency range.
        /// </summary>
        public void UnwrappedPhaseOnStartStopFrequChanged(double fmin, double fmax)
        {
            // Without sweep results nothing changes.
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            if (results == null)
                return;
            // The bounds are ordered, so the frequencies can be passed in either order.
            double lo = Math.Min(fmin, fmax);
            double hi = Math.Max(fmin, fmax);
            for (int i = 0; i < 2; i++)
            {
                BaseSweepTest.TestResults.TraceResults trace = results.Trace[i];
                // Only a trace that uses a start limit is clamped, e.g. range 100 Hz to 10 kHz
                // turns a start of 50 Hz into 100 Hz.
                if (trace.UseUnwrappedPhaseStartIndex)
                {
                    trace.UnwrappedPhaseStartFrequency = Math.Max(lo, Math.Min(hi, trace.UnwrappedPhaseStartFrequency));
                    // The index is taken again from the clamped frequency, so it points into the
                    // new sweep.
                    trace.UnwrappedPhaseStartIndex = GetUnwrappedPhaseIndex(trace, trace.UnwrappedPhaseStartFrequency);
                }
                if (trace.UseUnwrappedPhaseStopIndex)
                {
                    // The stop limit is clamped the same way: with that range 20 kHz becomes 10
                    // kHz.
                    trace.UnwrappedPhaseStopFrequency = Math.Max(lo, Math.Min(hi, trace.UnwrappedPhaseStopFrequency));
                    trace.UnwrappedPhaseStopIndex = GetUnwrappedPhaseIndex(trace, trace.UnwrappedPhaseStopFrequency);
                }
            }
            // The Phase tabs show the clamped values.
            InitUnwrappedTextboxesFromSettings();
        }

        /// <summary>
        /// The Phase tabs show the traces' unwrapped phase settings; the start and stop boxes take
        /// frequencies within the sweep.
        /// </summary>
        public override void InitUnwrappedTextboxesFromSettings()
        {
            // The controls do not exist before InitForm.
            if (!mInitialized)
                return;
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            BaseSweepTest.BaseSweepTestSettings settings = mTest.Settings as BaseSweepTest.BaseSweepTestSettings;
            CheckBox[] checks = { checkBoxUnwrapped1, checkBoxUnwrappedStart1, checkBoxUnwrappedStop1, checkBoxUnwrapped2, checkBoxUnwrappedStart2, checkBoxUnwrappedStop2 };
            TextBox[] boxes = { textBoxUnwrappedPhaseStart1, textBoxUnwrappedPhaseStop1, textBoxUnwrappedPhaseStart2, textBoxUnwrappedPhaseStop2 };
            // read first: each checkbox's handler writes all six into the traces
            bool[] on = new bool[6];
            for (int i = 0; i < 2; i++)
            {
                // on holds trace i's three flags at 3*i, 3*i+1 and 3*i+2, the order of the checks
                // array: trace 2 fills on[3] to on[5] for checkBoxUnwrapped2, Start2 and Stop2.
                on[3 * i] = results.Trace[i].UnwrappedPhaseChecked;
                on[3 * i + 1] = results.Trace[i].UseUnwrappedPhaseStartIndex;
                on[3 * i + 2] = results.Trace[i].UseUnwrappedPhaseStopIndex;
                double[] frequencies = { results.Trace[i].UnwrappedPhaseStartFrequency, results.Trace[i].UnwrappedPhaseStopFrequency };
                for (int b = 0; b < 2; b++)
                {
                    // boxes are stored two per trace: i = 1, b = 0 gives index 2,
                    // textBoxUnwrappedPhaseStart2.
                    DoubleTextBox box = boxes[2 * i + b] as DoubleTextBox;
                    // The limits are the sweep's start and stop frequencies as set, with unit Hz.
                    box.Initialize(settings.StartFrequency, settings.StopFrequency, "Hz");
                    box.Value = frequencies[b];
                    // Text is set as well as Value, with three decimals in Hz.
                    box.Text = new Velteto.BodeAnalyzer.UI.Converter.ScaleableDoubleConverter("0.000 ", "Hz", true).ConvertToString(frequencies[b]);
                }
            }
            // Checked last, from the saved flags, because each check's handler writes all six
            // states and the boxes' enabled states follow from them.
            for (int c = 0; c < checks.Length; c++)
                checks[c].Checked = on[c];
        }

        #endregion

        #region Designer event handlers

        /// <summary>
        /// The mode goes into the results first, because the format list depends on the mode; then
        /// come the task type, the event and the redraw.
        /// </summary>
        private void OnMeasurementComboChanged(object sender, EventArgs e)
        {
            UpdateSelectedIndexes();
            UpdateFormatCombos();
            UpdateTaskType();
            FireMeasurementModeChanged();
            InitPanelChart();
        }

        private void OnFormatComboChanged(object sender, EventArgs e)
        {
            // The sender tells the trace; the combo index maps through GetFormat to the trace's
            // format list.
            BaseSweepTest.TestResults.TraceResults trace = (mTest.Results as BaseSweepTest.TestResults).Trace[sender == comboBoxFormat1 ? 0 : 1];
            trace.FormatMode = trace.GetFormat((sender as ComboBox).SelectedIndex);
            InitPanelChart();
        }

        /// <summary>
        /// The chart's "Copy with settings": the chart as a picture with the sweep's report data
        /// (settings, cursors, general data) as text.
        /// </summary>
        private void OnCopyWithSettings(object sender, EventArgs e)
        {
            // The report data of the selected test supply the text next to the copied picture.
            ReportData data = new ReportData();
            data.CollectData(mApp, mTest.Document.SelectedTestIdx);
            BodeClipboarding clip = new BodeClipboarding(Handle);
            clip.AdvancedClipping = true;
            clip.MeasurementType = mTest.MeasType;
            clip.LoadDataSources(data.DataSweep, data.DataGeneral);
            BaseSweep chart = sender as BaseSweep;
            // The picture has the size of the chart that asked for the copy.
            clip.Copy(chart, chart.Width, chart.Height);
        }

        /// <summary>
        /// A zoomed frequency range is what "Copy from zoom" puts into start and stop; the reset
        /// axes (no range) leave nothing to copy.
        /// </summary>
        private void OnChartRangeChanged(object sender, ChartRangeChangedEventArgs e)
        {
            // Reset axes (no x range) switch Copy from zoom off; a zoom stores its frequency range
            // and switches it on.
            BaseSweepTest.BaseSweepTestSettings settings = mTest.Settings as BaseSweepTest.BaseSweepTestSettings;
            if (e.X == null)
            {
                settings.CopyFromZoom = Velteto.BodeAnalyzer.UI.Converter.ToggleMode.Disabled;
            }
            else
            {
                // Ordered, so a zoom dragged from 5 kHz down to 2 kHz stores 2 kHz as start and 5
                // kHz as stop.
                settings.ZoomStartFrequency = Math.Min(e.X.Begin, e.X.End);
                settings.ZoomStopFrequency = Math.Max(e.X.Begin, e.X.End);
                settings.CopyFromZoom = Velteto.BodeAnalyzer.UI.Converter.ToggleMode.Enabled;
            }
            // The property grid then shows the new zoom values.
            UpdatePropertyGrid();
        }

        /// <summary>
        /// Whichever box changed, both traces and both tab controls are written from both boxes.
        /// </summary>
        private void OnTraceEnabledChanged(object sender, EventArgs e)
        {
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            results.Trace[0].Enabled = checkBoxEnableTrace1.Checked;
            results.Trace[1].Enabled = checkBoxEnableTrace2.Checked;
            tabControlTrace1.AllEnabled = checkBoxEnableTrace1.Checked;
            tabControlTrace2.AllEnabled = checkBoxEnableTrace2.Checked;
            UpdateTaskType();
            InitPanelChart();
        }

        /// <summary>
        /// A trace's Y scale buttons in the order of YAxisScaleControl (Lin, Log, LogAbs).
        /// </summary>
        private RadioButton[] YScaleButtons(int traceIndex)
        {
            // Built anew on each call, in the order Lin, Log, LogAbs, so a button's index is its
            // YAxisScaleControl value.
            return traceIndex == 0 ? new[] { radioButtonYLin1, radioButtonYLog1, radioButtonYLogAbs1 } : new[] { radioButtonYLin2, radioButtonYLog2, radioButtonYLogAbs2 };
        }

        private void OnYScaleChanged(object sender, EventArgs e)
        {
            // Switching radio buttons fires CheckedChanged on the one turned off as well; only the
            // checked one acts, so the chart is redrawn once.
            if (!(sender as RadioButton).Checked)
                return;
            // The trace is found by the sender's group; the index in that group is the scaling,
            // e.g. the LogAbs button gives 2.
            int i = Array.IndexOf(YScaleButtons(0), sender) >= 0 ? 0 : 1;
            (mTest.Results as BaseSweepTest.TestResults).Trace[i].YScaling = (YAxisScaleControl)Array.IndexOf(YScaleButtons(i), sender);
            InitPanelChart();
        }

        private void OnDiagramChanged(object sender, EventArgs e)
        {
            // As for the Y scale buttons, only the newly checked diagram button acts.
            if (!(sender as RadioButton).Checked)
                return;
            (mTest.Results as BaseSweepTest.TestResults).DiagramStyle = sender == radioDiagram2 ? BaseSweepTest.DiagramStyle.AlwaysTwo : BaseSweepTest.DiagramStyle.Auto;
            InitPanelChart();
        }

        /// <summary>
        /// Rebuilds the chart from the results; every handler that changes what is shown ends here,
        /// and without a chart it does nothing.
        /// </summary>
        private void InitPanelChart()
        {
            if (gChartPanel != null)
            {
                // Axis ranges, chart types and Y boxes come first, so the signals and chart are
                // prepared for the right chart type.
                SetXYRange();
                // a trace's memory signals follow its memory slots too, which the Memory tab or an opened file change
                for (int i = 1; i <= 2; i++)
                    gChartPanel.ChartMapper.PrepareSignals(i, gChartPanel.GetTraceSettings(i).TraceIsEnabled, gChartPanel.GetTraceSettings(i).Display);
                // The chart is built again from the prepared signals.
                gChartPanel.InitChart();
                // the cursor table's columns follow the traces and their formats
                gChartPanel.InitGrid();
                // the chart starts empty: the points the traces hold are drawn again, in their new format;
                // they are no new sweep, so a restarted sweep stays restarted (Data -> Memory waits for its end)
                BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
                // The restart flags are saved before the points are invalidated and the first
                // update runs.
                bool[] restarted = { results.Trace[0].MeasurementRestarted, results.Trace[1].MeasurementRestarted };
                foreach (BaseSweepTest.TestResults.TraceResults trace in results.Trace)
                    trace.InvalidateAll();
                // The first update redraws all points in the new format; the flags are then ORed
                // back and a second update runs with them in place.
                ImmediatelyUpdatePanel();
                results.Trace[0].MeasurementRestarted |= restarted[0];
                results.Trace[1].MeasurementRestarted |= restarted[1];
                ImmediatelyUpdatePanel();
                // Memory curves are drawn after the data, each time into the rebuilt chart.
                UpdateMemorySignals();
            }
        }

        /// <summary>
        /// Draws the stored memory slots of the traces shown with their memory (Memory, Data and
        /// Memory) into the chart's Memory signals ("Memory1 1" is slot 0 of trace 1), read through
        /// the trace's memory readout in the trace's format, as the update loop reads the data.
        /// </summary>
        private void UpdateMemorySignals()
        {
            // Only traces shown on the chart with a Memory or DataAndMemory display get their
            // memory drawn.
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            for (short i = 0; i < 2; i++)
            {
                var trace = results.Trace[i];
                if (!gChartPanel.TraceIsSelected(i) || (trace.DisplayMode != BaseSweepTest.TestResults.DisplayMode.Memory && trace.DisplayMode != BaseSweepTest.TestResults.DisplayMode.DataAndMemory))
                    continue;
                // Polar, Smith and Nyquist points are real against imaginary part; every other
                // format is frequency against the formatted value.
                bool complex = trace.FormatMode == BaseTest.FormatMode.Polar || trace.FormatMode == BaseTest.FormatMode.Smith || trace.FormatMode == BaseTest.FormatMode.Nyquist;
                // Switches the trace's readout to memory while the slots are read; it is set back
                // to Measurement after the loop.
                trace.ReadMode = BaseSweepTest.TestResults.TraceResults.ReadOutMode.Memory;
                foreach (var memory in trace.StyleHandler.MemoryStyles)
                {
                    // Signal ids count from 1: slot 0 of trace 1 is MemoryId(1, 1); the call also
                    // returns which chart holds the signal and its column.
                    gChartPanel.ChartMapper.GetSignal(i + 1, ChartConstantsEnums.SignalType.Memory, ChartMapper.MemoryId(memory.MemoryId + 1, i + 1), out var actual, out var column);
                    // A column below 0 means the chart has no signal for the slot; a null first
                    // point means the slot is empty.
                    if (column < 0 || trace[0, memory.MemoryId] == null)
                        continue;
                    // One row per frequency with three columns: x, y and the point index from
                    // mirrorIndex.
                    Array values = Array.CreateInstance(typeof(double), results.Frequency.Length, 3);
                    for (int idx = 0; idx < results.Frequency.Length; idx++)
                    {
                        values.SetValue(complex ? trace[idx, memory.MemoryId].Real : results.Frequency[idx], idx, 0);
                        values.SetValue(complex ? trace[idx, memory.MemoryId].Imag : GetValue(trace, idx, memory.MemoryId), idx, 1);
                        values.SetValue(Math.Abs(mirrorIndex - idx), idx, 2);
                    }
                    // The values go into the chart that holds the signal, not the chart of the
                    // loop's trace.
                    gChartPanel.GetActiveBaseSweep(actual).UpdateValue(column, values);
                }
                trace.ReadMode = BaseSweepTest.TestResults.TraceResults.ReadOutMode.Measurement;
                // The chart is asked to update the trace after its memory signals were written.
                gChartPanel.ChartUpdater.RequestUpdate(i, false);
            }
            // The cursor table picks up the new memory values.
            gChartPanel.UpdateGrid();
        }

        /// <summary>
        /// The sender tells the trace; index -1 (no selection) leaves the trace's display
        /// unchanged.
        /// </summary>
        private void OnDisplayChanged(object sender, EventArgs e)
        {
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            if (sender == comboBoxDisplay1 && comboBoxDisplay1.SelectedIndex >= 0)
                results.Trace[0].DisplayMode = (BaseSweepTest.TestResults.DisplayMode)comboBoxDisplay1.SelectedIndex;
            else if (sender == comboBoxDisplay2 && comboBoxDisplay2.SelectedIndex >= 0)
                results.Trace[1].DisplayMode = (BaseSweepTest.TestResults.DisplayMode)comboBoxDisplay2.SelectedIndex;
            InitPanelChart();
        }

        /// <summary>
        /// Data -> Memory (the trace's button or its Memory tab's): the trace's data goes into its active memory slot.
        /// </summary>
        private void OnDataToMemory(object sender, EventArgs e)
        {
            // A sender other than trace 1's button or Memory tab is taken as trace 2; the trace's
            // data go into its active slot and the chart is rebuilt to show it.
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            results.Trace[sender == buttonDataMem1 || sender == memorySettingsControlTrace1 ? 0 : 1].CopyToMemory();
            InitPanelChart();
        }

        /// <summary>
        /// Saves the measured data as CSV.
        /// </summary>
        private void OnSaveData(object sender, EventArgs e)
        {
            // A cancelled dialog writes no file.
            if (saveExportFileDialog.ShowDialog(this) != DialogResult.OK)
                return;
            // CSVWriter with the value separator and decimal mark of the Options.
            System.Globalization.CultureInfo culture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = Properties.Options.Default.CSVDecimalSeparator;
            // Comments are written only when the Options ask for them; otherwise the comment is
            // empty.
            string comment = Properties.Options.Default.CSVIncludeComments ? (mTest.Comments as BaseTest.TestComments).CommentPlainText : string.Empty;
            new CSVWriter(Properties.Options.Default.CSValueSeparator, culture).WriteFrequencySweepData(saveExportFileDialog.FileName, comment, mTest as BaseSweepTest);
        }

        /// <summary>
        /// Opens the Memory tab; for a switched-off trace the tab control cancels this, since only
        /// its first page can be selected.
        /// </summary>
        private void buttonTrace1Style_Click(object sender, EventArgs e)
        {
            tabControlTrace1.SelectedTab = tabPageMemory1;
        }

        private void buttonTrace2Style_Click(object sender, EventArgs e)
        {
            tabControlTrace2.SelectedTab = tabPageMemory2;
        }

        private void buttonTrace1Style_EnabledChanged(object sender, EventArgs e)
        {
            // The colour picker is enabled exactly when the style button is.
            comboBoxColorPicker1.Enabled = buttonTrace1Style.Enabled;
        }

        private void buttonTrace2Style_EnabledChanged(object sender, EventArgs e)
        {
            comboBoxColorPicker2.Enabled = buttonTrace2Style.Enabled;
        }

        /// <summary>
        /// Redraws the chart when its panel changes size; the splitter handlers below call this
        /// too.
        /// </summary>
        private void chartPanel_Resize(object sender, EventArgs e)
        {
            if (gChartPanel != null)
                gChartPanel.Invalidate();
        }

        /// <summary>
        /// All six check states go into the traces, whichever box changed, and the chart is
        /// redrawn.
        /// </summary>
        private void OnUnwrappedChanged(object sender, EventArgs e)
        {
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            results.Trace[0].UnwrappedPhaseChecked = checkBoxUnwrapped1.Checked;
            results.Trace[1].UnwrappedPhaseChecked = checkBoxUnwrapped2.Checked;
            results.Trace[0].UseUnwrappedPhaseStartIndex = checkBoxUnwrappedStart1.Checked;
            results.Trace[0].UseUnwrappedPhaseStopIndex = checkBoxUnwrappedStop1.Checked;
            results.Trace[1].UseUnwrappedPhaseStartIndex = checkBoxUnwrappedStart2.Checked;
            results.Trace[1].UseUnwrappedPhaseStopIndex = checkBoxUnwrappedStop2.Checked;
            InitPanelChart();
        }

        /// <summary>
        /// Sets the flag when an unwrapped-phase box loses focus.
        /// </summary>
        private void OnUnwrappedLostFocus(object sender, EventArgs e)
        {
            mUnwrappedTextBoxLostFocus = true;
        }

        private void checkBoxUnwrapped1_CheckedChanged(object sender, EventArgs e)
        {
            // A limit box is usable only with unwrapped phase and its own limit both checked:
            // unwrapped on and start off leaves the start box disabled.
            textBoxUnwrappedPhaseStart1.Enabled = checkBoxUnwrapped1.Checked && checkBoxUnwrappedStart1.Checked;
            textBoxUnwrappedPhaseStop1.Enabled = checkBoxUnwrapped1.Checked && checkBoxUnwrappedStop1.Checked;
            OnUnwrappedChanged(sender, e);
        }

        private void checkBoxUnwrapped2_CheckedChanged(object sender, EventArgs e)
        {
            textBoxUnwrappedPhaseStart2.Enabled = checkBoxUnwrapped2.Checked && checkBoxUnwrappedStart2.Checked;
            textBoxUnwrappedPhaseStop2.Enabled = checkBoxUnwrapped2.Checked && checkBoxUnwrappedStop2.Checked;
            OnUnwrappedChanged(sender, e);
        }

        /// <summary>
        /// The limit checks run the same handler as the unwrapped check, so the box states and all
        /// six values are updated.
        /// </summary>
        private void checkBoxUnwrappedStart1_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxUnwrapped1_CheckedChanged(sender, e);
        }

        private void checkBoxUnwrappedStop1_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxUnwrapped1_CheckedChanged(sender, e);
        }

        private void checkBoxUnwrappedStart2_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxUnwrapped2_CheckedChanged(sender, e);
        }

        private void checkBoxUnwrappedStop2_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxUnwrapped2_CheckedChanged(sender, e);
        }

        private void clickableSplitter1_LocationChanged(object sender, EventArgs e)
        {
            chartPanel_Resize(sender, e);
        }

        private void splitter1_LocationChanged(object sender, EventArgs e)
        {
            chartPanel_Resize(sender, e);
        }

        /// <summary>
        /// A MaxSizeOfSplitter of 0 or less sets no limit; with 400, a drag to 450 stops at 400.
        /// </summary>
        private void splitter1_SplitterMoving(object sender, SplitterEventArgs e)
        {
            // the settings panel keeps its minimum width
            if (e.SplitX > splitter1.MaxSizeOfSplitter && splitter1.MaxSizeOfSplitter > 0)
                e.SplitX = splitter1.MaxSizeOfSplitter;
        }

        /// <summary>
        /// The comment is stored both as plain text (used by the CSV export) and as RTF.
        /// </summary>
        private void htmlRichTextBoxComment_TextChanged(object sender, EventArgs e)
        {
            (mTest.Comments as BaseTest.TestComments).CommentPlainText = htmlRichTextBoxComment.Text;
            (mTest.Comments as BaseTest.TestComments).CommentRTFText = htmlRichTextBoxComment.Rtf;
            OnRichTextBoxTextChanged(e);
        }

        private void htmlRichTextBoxComment_SelectionChanged(object sender, EventArgs e)
        {
        }

        private void htmlRichTextBoxComment_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// A changed memory style is shown by rebuilding the chart.
        /// </summary>
        private void memorySettingsControlTrace1_StyleChanged(object sender, EventArgs e)
        {
            InitPanelChart();
        }

        private void memorySettingsControlTrace2_StyleChanged(object sender, EventArgs e)
        {
            InitPanelChart();
        }

        #endregion
    }
}
