/*
 * Draws a single complex value as an arrow from the origin on a CTSChart ActiveX control, with
 * zoom, centering, grid and axis-reset commands. These commands are reached through buttons, a
 * context menu and the + and - keys. Two DiagScale copies of the caller's scale hold the visible
 * real (X) and imaginary (Y) ranges. Every command edits these ranges and then calls UpdateAxes,
 * which pushes them to the chart and redraws the arrow through UpdateVector. Init creates the
 * starting vector and the chart's diagram and signal, so it must run before the parameterless
 * UpdateVector or any zoom command; the two ranges are saved to and loaded from XML, X first.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VELTETO.CTSChartNDS;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Forms;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Transimpedance;
using System.Collections.Generic;
using Velteto.BodeAnalyzer.Helper;
using AxVELTETO.CTSChartNDS;
using System.Xml;
#endregion

namespace Velteto.BodeAnalyzer.Controls
{
    public class VectorChart : UserControl, ICustomXMLSerializable
    {
        #region Member Variables
        AxVELTETO.CTSChartNDS.AxCTSChart ctsChart;
        /// <summary>
        /// Visible real-axis range; Start and End are edited by the commands, while Min and Max
        /// bound zoom-out and centering.
        /// </summary>
        IDiagScale diagScaleX;
        IDiagScale diagScaleY;
        private System.Windows.Forms.ContextMenu contextMenuCTSChart;
        private System.Windows.Forms.MenuItem menuItemZoomIn;
        private System.Windows.Forms.MenuItem menuItemZoomOut;
        private System.Windows.Forms.MenuItem menuItemOptimize;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItemGrid;
        private System.Windows.Forms.MenuItem menuItemGridCart;
        private System.Windows.Forms.MenuItem menuItemGridPolar;
        private System.Windows.Forms.Button buttonZoomIn;
        private System.Windows.Forms.Button buttonZoomOut;
        private System.Windows.Forms.Button buttonCenterVector;
        private System.Windows.Forms.MenuItem menuItemCenterVector;
        private System.Windows.Forms.MenuItem menuItemZoom;
        private System.Windows.Forms.MenuItem menuItemResetAxes;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItemProperties;
        private System.Windows.Forms.MenuItem menuItemCopyToClipboard;
        private System.Windows.Forms.MenuItem menuItem8;

        /// <summary>
        /// The value currently drawn; zoom in, zoom out and centering keep its tip fixed as the
        /// reference point.
        /// </summary>
        ComplexUI vector;

        /// <summary>
        /// Largest absolute bound of the caller's scale, used by Reset Axes; for Start -5 and End
        /// 20 it is 20, giving -20..20 on both axes.
        /// </summary>
        double DefaultRange;

        #endregion

        #region Constructors

        /// <summary>
        /// With bButtons false the three buttons are hidden, their matching menu entries removed,
        /// and the chart is placed at the top instead of below the button row.
        /// </summary>
        public VectorChart(IDiagScale diagScale, bool bButtons, string name)
        {
            InitializeComponent();

            TabStop = false; //To avoid selecting by Tab key

            // The designer gives the zoom button a height of 23, so the chart starts 24 pixels
            // down unless the buttons are hidden.
            int top = buttonZoomIn.Size.Height + 1;

            // Move control according to our wish
            if (!bButtons)
            {
                buttonZoomIn.Visible = buttonZoomOut.Visible = buttonCenterVector.Visible = false;

                // CTSChart context menu 
                contextMenuCTSChart.MenuItems.Remove(menuItemZoomIn);
                contextMenuCTSChart.MenuItems.Remove(menuItemZoomOut);
                contextMenuCTSChart.MenuItems.Remove(menuItemCenterVector);

                top = 0;
            }

            ctsChart = new AxVELTETO.CTSChartNDS.AxCTSChart();

            // Set the license key the CTS control wants for not to interfere with 
            // the host programs own license key
            System.Reflection.FieldInfo licenseKeyFieldInfo = typeof (AxHost).GetField("licenseKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // The key is written into AxHost's non-public licenseKey field before BeginInit, so
            // the ActiveX control is created with it.
            licenseKeyFieldInfo.SetValue(ctsChart, "YOUR_CTSCHART_LICENSE_KEY");

            // BeginInit and EndInit bracket the setup so the ActiveX control is created once,
            // after ContainingControl, layout and event handlers are in place.
            ctsChart.BeginInit();
            ctsChart.ContainingControl = this;
            ctsChart.Location = new System.Drawing.Point(0, top);
            // The chart takes the full width and the height less 24; anchoring on all four sides
            // keeps those margins as the control is resized.
            ctsChart.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - 24);
            ctsChart.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ctsChart.TabIndex = 3;

            // Add event handlers
            ctsChart.ContextMenuEvent += new _DCTSChartEvents_ContextMenuEventHandler(OnChartContextMenu);
            // RangeChanged lets OnRangeChanged copy zooming done inside the chart back into the
            // stored ranges.
            ctsChart.RangeChanged += new EventHandler(OnRangeChanged);

            // Add the control to WinForms
            Controls.Add(ctsChart);
            ctsChart.EndInit();

            // Init data strucutures
            diagScaleX = new DiagScale(diagScale);
            diagScaleY = new DiagScale(diagScale);
            // Both axes are made symmetric about zero from the caller's End; Start 0 and End 10
            // become -10..10 on each axis, while Min, Max and Unit are copied unchanged.
            diagScaleX.Start = -diagScaleX.End;
            diagScaleY.Start = -diagScaleY.End;

            DefaultRange = Math.Max(Math.Abs(diagScale.Start), Math.Abs(diagScale.End));

            // UpdateAxes reads these check states to decide which grids to draw, so the Cartesian
            // grid is on at start.
            menuItemGridCart.Checked = true;
            menuItemGridPolar.Checked = false;

            ctsChart.Caption = name;
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.contextMenuCTSChart = new System.Windows.Forms.ContextMenu();
            this.menuItemZoom = new System.Windows.Forms.MenuItem();
            this.menuItemOptimize = new System.Windows.Forms.MenuItem();
            this.menuItemResetAxes = new System.Windows.Forms.MenuItem();
            this.menuItemZoomIn = new System.Windows.Forms.MenuItem();
            this.menuItemZoomOut = new System.Windows.Forms.MenuItem();
            this.menuItemCenterVector = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemGrid = new System.Windows.Forms.MenuItem();
            this.menuItemGridCart = new System.Windows.Forms.MenuItem();
            this.menuItemGridPolar = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItemCopyToClipboard = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItemProperties = new System.Windows.Forms.MenuItem();
            this.buttonZoomIn = new System.Windows.Forms.Button();
            this.buttonZoomOut = new System.Windows.Forms.Button();
            this.buttonCenterVector = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // contextMenuCTSChart
            // 
            this.contextMenuCTSChart.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                menuItemZoom,
                                                                                                menuItemOptimize,
                                                                                                menuItemResetAxes,
                                                                                                menuItemZoomIn,
                                                                                                menuItemZoomOut,
                                                                                                menuItemCenterVector,
                                                                                                menuItem1,
                                                                                                menuItemGrid,
                                                                                                menuItem5,
                                                                                                menuItemCopyToClipboard,
                                                                                                menuItem8,
                                                                                                menuItemProperties});
            this.contextMenuCTSChart.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // menuItemZoom
            // 
            this.menuItemZoom.Index = 0;
            this.menuItemZoom.Text = "Zoom Mode";
            this.menuItemZoom.Click += new System.EventHandler(OnZoom);
            // 
            // menuItemOptimize
            // 
            this.menuItemOptimize.Index = 1;
            this.menuItemOptimize.Text = "Optimize";
            this.menuItemOptimize.Click += new System.EventHandler(OnOptimize);
            // 
            // menuItemResetAxes
            // 
            this.menuItemResetAxes.Index = 2;
            this.menuItemResetAxes.Text = "Reset Axes";
            this.menuItemResetAxes.Click += new System.EventHandler(this.OnResetAxes);
            // 
            // menuItemZoomIn
            // 
            this.menuItemZoomIn.Index = 3;
            this.menuItemZoomIn.Text = "Zoom In";
            this.menuItemZoomIn.Click += new System.EventHandler(this.OnZoomIn);
            // 
            // menuItemZoomOut
            // 
            this.menuItemZoomOut.Index = 4;
            this.menuItemZoomOut.Text = "Zoom Out";
            this.menuItemZoomOut.Click += new System.EventHandler(this.OnZoomOut);
            // 
            // menuItemCenterVector
            // 
            this.menuItemCenterVector.Index = 5;
            this.menuItemCenterVector.Text = "Center Vector";
            this.menuItemCenterVector.Click += new System.EventHandler(this.OnCenterVector);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 6;
            this.menuItem1.Text = "-";
            // 
            // menuItemGrid
            // 
            this.menuItemGrid.Index = 7;
            this.menuItemGrid.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                         this.menuItemGridCart,
                                                                                         this.menuItemGridPolar});
            this.menuItemGrid.Text = "Grid";
            // 
            // menuItemGridCart
            // 
            this.menuItemGridCart.Index = 0;
            this.menuItemGridCart.Text = "Cartesian";
            this.menuItemGridCart.Click += new System.EventHandler(this.OnGridCart);
            // 
            // menuItemGridPolar
            // 
            this.menuItemGridPolar.Index = 1;
            this.menuItemGridPolar.Text = "Polar";
            this.menuItemGridPolar.Click += new System.EventHandler(this.OnGridPolar);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 8;
            this.menuItem5.Text = "-";
            // 
            // menuItemCopyToClipboard
            // 
            this.menuItemCopyToClipboard.Index = 9;
            this.menuItemCopyToClipboard.Text = "Copy to Clipboard";
            this.menuItemCopyToClipboard.Click += new System.EventHandler(this.OnCopyToClipboard);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 10;
            this.menuItem8.Text = "-";
            this.menuItem8.Visible = false;
            // 
            // menuItemProperties
            // 
            this.menuItemProperties.Index = 11;
            this.menuItemProperties.Text = "Properties...";
            this.menuItemProperties.Visible = false;
            this.menuItemProperties.Click += new System.EventHandler(this.OnProperties);
            // 
            // buttonZoomIn
            // 
            this.buttonZoomIn.Location = new System.Drawing.Point(0, 0);
            this.buttonZoomIn.Name = "buttonZoomIn";
            this.buttonZoomIn.Size = new System.Drawing.Size(24, 23);
            this.buttonZoomIn.TabIndex = 0;
            this.buttonZoomIn.Text = "+";
            this.buttonZoomIn.Click += new System.EventHandler(this.OnZoomIn);
            // 
            // buttonZoomOut
            // 
            this.buttonZoomOut.Location = new System.Drawing.Point(128, 0);
            this.buttonZoomOut.Name = "buttonZoomOut";
            this.buttonZoomOut.Size = new System.Drawing.Size(24, 23);
            this.buttonZoomOut.TabIndex = 0;
            this.buttonZoomOut.Text = "-";
            this.buttonZoomOut.Click += new System.EventHandler(this.OnZoomOut);
            // 
            // buttonCenterVector
            // 
            this.buttonCenterVector.Location = new System.Drawing.Point(38, 0);
            this.buttonCenterVector.Name = "buttonCenterVector";
            this.buttonCenterVector.TabIndex = 1;
            this.buttonCenterVector.Text = "Center";
            this.buttonCenterVector.Click += new System.EventHandler(this.OnCenterVector);
            // 
            // VectorChart
            // 
            this.Controls.Add(this.buttonCenterVector);
            this.Controls.Add(this.buttonZoomIn);
            this.Controls.Add(this.buttonZoomOut);
            this.Name = "VectorChart";
            this.Size = new System.Drawing.Size(150, 74);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.VectorChart_KeyPress);
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties
        public ContextMenu CustomContextMenu
        {
            get { return contextMenuCTSChart; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sets up one diagram holding one XY signal with polar-type axes, no cursors or scrollbar,
        /// then calls UpdateAxes, which also draws the zero vector created here.
        /// </summary>
        public void Init()
        {
            vector = new ComplexUI(0.0, 0.0, "");

            ctsChart.ShowSelection = false;
            ctsChart.NumDiagrams = 1;

            // no cursors
            ctsChart.Cursor1Enabled = false;
            ctsChart.Cursor2Enabled = false;

            ctsChart.ShowXScrollbar = false;
            ctsChart.CaptionFont = new System.Drawing.Font("Arial", 30.0F, System.Drawing.FontStyle.Bold);

            ITSDiagram d = ctsChart.Diagram(0);
            d.RelativeSize = 1;
            d.MinimumHeight = 1;
            d.ShowName = false;

            // signal
            d.NumSignals = 1;

            ITSAxis y = d.YAxis(0);
            ITSAxis x = d.XAxis();

            x.Type = (short)CTSAxisType.axisPolar;
            y.Type = (short)CTSAxisType.axisPolar;
            
            x.ScaleUnit = true;
            y.ScaleUnit = true;

            string sUnit = diagScaleX.Unit;
            // An ohm unit is shown by switching the axes to the Symbol font, in which the letter W
            // is drawn as the capital omega.
            if (diagScaleX.Unit == "Ω")
            {
                ctsChart.SymbolFont = new System.Drawing.Font("Symbol", 10.0F);
                y.UseSymbolFont = true;
                x.UseSymbolFont = true;
                sUnit = "W";
            }

            ctsChart.XUnit = sUnit;
            y.Unit = sUnit;

            ctsChart.XName = "";
            y.Name = "";

            ctsChart.EnableXZooming = true;
            y.EnableZooming = true;

            ITSSignal s = d.Signals(0);
            s.Type = (short)CTSSignalType.signalXY;
            s.ClearAll();
            s.EnableFill = true;
            s.FillColor = 0;
            s.Color = 0;

            // disable the chart internal context menu
            ctsChart.EnableInternalContextMenu = false;

            UpdateAxes();
        }

        /// <summary>
        /// The chart reports no position, so the mouse position is converted from screen to client
        /// coordinates; the Zoom Mode check mirrors the chart's zoom state each time the menu
        /// opens.
        /// </summary>
        private void OnChartContextMenu(object sender, _DCTSChartEvents_ContextMenuEvent e)
        {
            Point p = Control.MousePosition;
            Point rp = PointToClient(p);

            menuItemZoom.Checked = ctsChart.GetZoomMode();

            CustomContextMenu.Show(this, rp);
        }

        /// <summary>
        /// Stores the new value before redrawing, so later zoom and centering commands act around
        /// it.
        /// </summary>
        public void UpdateVector(ComplexUI vector)
        {
            this.vector = vector;

            UpdateVector();
        }

        public void UpdateVector()
        {
            ITSDiagram d = ctsChart.Diagram(0);
            if (d == null) return;

            // The arrowhead scales with the larger axis span: each barb is range/20 long and sits
            // 15 degrees (π/12) either side of the shaft, drawn back from the tip; axes of -10..10
            // give range 20 and barbs 1 unit long.
            double range = System.Math.Max(diagScaleX.End - diagScaleX.Start, diagScaleY.End - diagScaleY.Start);

            ComplexUI n1 = vector - ComplexUI.Polar(range / 20, vector.ArgRad + Math.PI / 12.0);
            ComplexUI n2 = vector - ComplexUI.Polar(range / 20, vector.ArgRad - Math.PI / 12.0);

            ITSSignal s = d.Signals(0);
            s.ClearAll();

            // The points run origin, tip, first barb, second barb, tip, origin, so the filled
            // outline forms a solid head and the shaft is drawn out and back along one line.
            s.SetValue(0.0, 0.0);
            s.SetValue(vector.Real, vector.Imag);
            s.SetValue(n1.Real, n1.Imag);
            s.SetValue(n2.Real, n2.Imag);
            s.SetValue(vector.Real, vector.Imag);
            s.SetValue(0.0, 0.0);

            s.LineStyle = (short)CTSSignalLineStyle.style_Line;
            s.EnableFill = true;
            s.FillColor = 0;
            s.Color = 0;

            ctsChart.Invalidate(true);
            ctsChart.Update();
        }

        /// <summary>
        /// Text is placed as a chart watermark, which keeps it separate from the plotted vector.
        /// </summary>
        public void UpdateOverload(string text)
        {
            ctsChart.SetWatermark((uint)CTSWatermarkType.wRange4, text, false);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Grid lines follow the Cartesian check on both axes and the polar grid the Polar check on
        /// the X axis; each axis gets its stored range as both its limits and its visible range,
        /// then the vector is redrawn to match.
        /// </summary>
        private void UpdateAxes()
        {
            ITSDiagram d = ctsChart.Diagram(0);
            ITSAxis y = d.YAxis(0);
            ITSAxis x = d.XAxis();

            y.ShowGridLines = menuItemGridCart.Checked;
            x.ShowGridLines = menuItemGridCart.Checked;

            x.ShowPolarGrid = menuItemGridPolar.Checked;

            // Initial and MIN/MAX boundaries
            ctsChart.XMin = ctsChart.XBegin = diagScaleX.Start;
            ctsChart.XMax = ctsChart.XEnd = diagScaleX.End;
            y.Begin = y.Min = diagScaleY.Start;
            y.End = y.Max = diagScaleY.End;

            UpdateVector();

            Invalidate(true);
        }

        #endregion

        #region Chart Event Handlers

        /// <summary>
        /// Each bound moves toward the vector's tip by dividing its distance by 1.5, shrinking the
        /// span by that factor about the tip; tip real 2 with X -10..10 gives -6..7.33. No clamping
        /// to Min or Max is applied here.
        /// </summary>
        private void OnZoomIn(object sender, System.EventArgs e)
        {
            double delta = vector.Real - diagScaleX.Start;
            diagScaleX.Start = vector.Real - delta / 1.5;
            delta = vector.Real - diagScaleX.End;
            diagScaleX.End = vector.Real - delta / 1.5;

            delta = vector.Imag - diagScaleY.Start;
            diagScaleY.Start = vector.Imag - delta / 1.5;
            delta = vector.Imag - diagScaleY.End;
            diagScaleY.End = vector.Imag - delta / 1.5;

            UpdateAxes();
        }

        /// <summary>
        /// Distances from the tip grow by 1.66, then each bound is clamped to Min or Max; tip real
        /// 2 with X -6..7.33 gives about -11.28..10.85 before clamping.
        /// </summary>
        private void OnZoomOut(object sender, System.EventArgs e)
        {
            double delta = vector.Real - diagScaleX.Start;
            diagScaleX.Start = vector.Real - delta * 1.66;
            delta = vector.Real - diagScaleX.End;
            diagScaleX.End = vector.Real - delta * 1.66;

            delta = vector.Imag - diagScaleY.Start;
            diagScaleY.Start = vector.Imag - delta * 1.66;
            delta = vector.Imag - diagScaleY.End;
            diagScaleY.End = vector.Imag - delta * 1.66;

            diagScaleX.Start = Math.Max(diagScaleX.Start, diagScaleX.Min);
            diagScaleX.End = Math.Min(diagScaleX.End, diagScaleX.Max);

            diagScaleY.Start = Math.Max(diagScaleY.Start, diagScaleY.Min);
            diagScaleY.End = Math.Min(diagScaleY.End, diagScaleY.Max);

            UpdateAxes();
        }

        /// <summary>
        /// Makes both axes symmetric about the origin with half-width equal to the vector's
        /// magnitude, so the tip reaches the edge of the plot.
        /// </summary>
        private void OnOptimize(object sender, System.EventArgs e)
        {
            diagScaleX.End = vector.Abs;
            diagScaleY.End = vector.Abs;
            diagScaleX.Start = -vector.Abs;
            diagScaleY.Start = -vector.Abs;
            UpdateAxes();
        }

        /// <summary>
        /// The two grid checks toggle independently, so both or neither grid can be shown.
        /// </summary>
        private void OnGridPolar(object sender, System.EventArgs e)
        {
            menuItemGridPolar.Checked = !menuItemGridPolar.Checked;
            UpdateAxes();
        }

        private void OnGridCart(object sender, System.EventArgs e)
        {
            menuItemGridCart.Checked = !menuItemGridCart.Checked;
            UpdateAxes();
        }

        /// <summary>
        /// Keeps each span and moves its centre to the tip, then clamps to Min and Max, which can
        /// shorten the span; span 20, tip real 8 and Max 10 give -2..10.
        /// </summary>
        private void OnCenterVector(object sender, System.EventArgs e)
        {
            double length = diagScaleX.End - diagScaleX.Start;
            diagScaleX.Start = vector.Real - length / 2;
            diagScaleX.End = vector.Real + length / 2;

            length = diagScaleY.End - diagScaleY.Start;
            diagScaleY.Start = vector.Imag - length / 2;
            diagScaleY.End = vector.Imag + length / 2;

            diagScaleX.Start = Math.Max(diagScaleX.Start, diagScaleX.Min);
            diagScaleX.End = Math.Min(diagScaleX.End, diagScaleX.Max);

            diagScaleY.Start = Math.Max(diagScaleY.Start, diagScaleY.Min);
            diagScaleY.End = Math.Min(diagScaleY.End, diagScaleY.Max);

            UpdateAxes();
        }

        /// <summary>
        /// The + and - keys run the same handlers as the buttons; those handlers ignore their null
        /// sender and arguments.
        /// </summary>
        private void VectorChart_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '+') OnZoomIn(null, null);
            if (e.KeyChar == '-') OnZoomOut(null, null);
        }
        
        /// <summary>
        /// The chart's current range is read first so the dialog opens on what is shown, including
        /// zooming done inside the chart; applying the dialog goes through diag_OnApply.
        /// </summary>
        private void OnProperties(object sender, System.EventArgs e)
        {
            diagScaleX.Start = ctsChart.XBegin;
            diagScaleX.End = ctsChart.XEnd;

            ITSDiagram d = ctsChart.Diagram(0);
            ITSAxis y = d.YAxis(0);

            diagScaleY.Start = y.Begin;
            diagScaleY.End = y.End;

            formDiagZoom zoomDlg = new formDiagZoom(diagScaleX.Start, diagScaleX.End, diagScaleY.Start, diagScaleY.End, false);
            zoomDlg.OnApply += new OnApplyEventHandler(this.diag_OnApply);
            zoomDlg.ShowDialog();
        }

        /// <summary>
        /// Copies the chart's own zoom into the stored ranges without redrawing, so later commands
        /// and XML saving start from what is on screen.
        /// </summary>
        private void OnRangeChanged(object sender, EventArgs e)
        {
            diagScaleX.Start = ctsChart.XBegin;
            diagScaleX.End = ctsChart.XEnd;

            ITSDiagram d = ctsChart.Diagram(0);
            ITSAxis y = d.YAxis(0);

            diagScaleY.Start = y.Begin;
            diagScaleY.End = y.End;
        }

        private void OnCopyToClipboard(object sender, System.EventArgs e)
        {
            ctsChart.CopyToClipboard(10.0, 10.0);
        }

        private void OnResetAxes(object sender, System.EventArgs e)
        {
            // Both axes return to -DefaultRange..DefaultRange, a square symmetric range regardless
            // of any zooming.
            diagScaleY.Start = diagScaleX.Start = -DefaultRange;
            diagScaleY.End = diagScaleX.End = DefaultRange;
            UpdateAxes();
        }

        private void OnZoom(object sender, System.EventArgs e)
        {
            // Toggles the chart's zoom mode; OnChartContextMenu reads the state back to set the
            // menu check.
            ctsChart.TriggerZoomMode();
        }

        private void diag_OnApply(object sender, ApplyEventArgs e)
        {
            diagScaleX.Start = e.Xmin;
            diagScaleX.End = e.Xmax;
            diagScaleY.Start = e.Ymin;
            diagScaleY.End = e.Ymax;
            UpdateAxes();
        }

        #endregion

        #region ICustomXMLSerializable implementation

        /// <summary>
        /// Writes two DiagScale elements, X then Y; LoadFromXML expects them in that order.
        /// </summary>
        void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
        {
            ((ICustomXMLSerializable)diagScaleX).WriteToXML(writer);
            ((ICustomXMLSerializable)diagScaleY).WriteToXML(writer);
        }

        void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
        {
            ((ICustomXMLSerializable)diagScaleX).LoadFromXML(reader);
            ((ICustomXMLSerializable)diagScaleY).LoadFromXML(reader);

            // Update axes when settings are loaded.
            UpdateAxes();
        }

        #endregion

        #region Internal classes

        /// <summary>
        /// Holds an editable copy of an IDiagScale: Start and End can be set directly, while Min,
        /// Max and Unit change only through LoadFromXML.
        /// </summary>
        public class DiagScale: IDiagScale, ICustomXMLSerializable
        {
            #region Private members
            const string xmlDiagScale = "DiagScale";
            const string xmlStart = "Start";
            const string xmlEnd = "End";
            const string xmlMin = "Min";
            const string xmlMax = "Max";
            const string xmlUnit = "Unit";

            private double start;
            private double end;
            private double min;
            private double max;
            private string unit;
            #endregion

            #region Constructors
            public DiagScale(IDiagScale d)
            {
                start = d.Start;
                end = d.End;
                min = d.Min;
                max = d.Max;
                unit = d.Unit;
            }
            #endregion

            #region IDiagScale Interface
            public double Start
            {
                get { return start; }
                set { start = value; }
            }

            public double End 
            {
                get { return end; }
                set { end = value; }
            }

            public double Min 
            {
                get { return min; }
            }
            
            public double Max 
            {
                get { return max; }
            }

            public string Unit 
            {
                get { return unit; }
            }
            #endregion

            #region ICustomXMLSerializable Implementation

            void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
            {
                writer.WriteStartElement(xmlDiagScale);

                // XmlConvert writes doubles in a culture-independent form that ReadContentAsDouble
                // reads back.
                writer.WriteAttributeString(xmlStart, XmlConvert.ToString(start));
                writer.WriteAttributeString(xmlEnd, XmlConvert.ToString(end));
                writer.WriteAttributeString(xmlMin, XmlConvert.ToString(min));
                writer.WriteAttributeString(xmlMax, XmlConvert.ToString(max));
                writer.WriteAttributeString(xmlUnit, unit);

                writer.WriteEndElement();
            }

            void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
            {
                // Attributes are read by position, not by name, so they must appear in the order
                // WriteToXML writes them: Start, End, Min, Max, Unit.
                if (!reader.IsStartElement(xmlDiagScale))
                {
                    throw new XmlException("Wrong start element for DiagScale type.");
                }

                reader.MoveToFirstAttribute();
                start = reader.ReadContentAsDouble();

                reader.MoveToNextAttribute();
                end = reader.ReadContentAsDouble(); 

                reader.MoveToNextAttribute();
                min = reader.ReadContentAsDouble(); 

                reader.MoveToNextAttribute();
                max = reader.ReadContentAsDouble(); 

                reader.MoveToNextAttribute();
                unit = reader.ReadContentAsString(); 

                // Moves past this element's start so the next LoadFromXML call, for the Y scale
                // after the X scale, finds its own DiagScale element.
                reader.Read();
            }
            #endregion
        }
        #endregion

    }
}
