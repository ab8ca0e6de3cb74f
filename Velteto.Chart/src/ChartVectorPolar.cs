/*
 * Shows one complex value as a vector in a ProEssentials polar chart, with an arrow head drawn
 * from graph annotations and an optional red overload text table. A value arrives as real and
 * imaginary parts through UpdateValue. DrawVector turns it into an angle in degrees and a radius
 * and writes it into the points of the one subset. DrawArrow and DrawOverload then place their
 * annotations, and the image is rebuilt. Axis ranges live in the shared mChartAxis object: menu
 * commands and control zoom events publish new ranges to it, and the DataChanged handler, attached
 * once in InitChartFirstTime, copies them back into the radial maximum, tick spacing and zoom
 * window. A stored window is zoomed to by converting it with ConvertRectToGammaPlane and then
 * running PolarChartHelper.CalcZoomingFactors, whose results PerformZoomingOnFactors writes into
 * the control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Velteto.BodeAnalyzer.BodeCommon;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeCommon.Vector;
using Velteto.BodeAnalyzer.BodeCommon.Graphics;
using static Velteto.Chart.ChartConstantsEnums;
using Velteto.Chart.Comments;
using Velteto.BodeAnalyzer.BodeLibrary;

namespace Velteto.Chart
{
    /// <summary>
    /// Relies on inherited state such as mChartAxis, subset, DefaultRange, overloadText and the
    /// zoom cursors. Several IChart members further down throw NotImplementedException instead of
    /// returning data.
    /// </summary>
    public class ChartVectorPolar : BaseVector, IChart
    {
        #region  properties 

        /// <summary>
        /// Last arrow polygon returned by IndicatorPolygon.getArrowPolygon. DrawArrow reads entries
        /// 1 and 2, so the array must hold at least three points.
        /// </summary>
        private Vector3[] polygonPoints;
        /// <summary>
        /// The polar chart control that does all the drawing. Some settings are reached through raw
        /// Api calls on its PeSpecial.HObject handle instead of through properties.
        /// </summary>
        private Gigasoft.ProEssentials.Pepso pepso1;
        /// <summary>
        /// Created on the first DrawArrow call and reused after that.
        /// </summary>
        private IndicatorPolygon indicatorPolygon;
        /// <summary>
        /// Filled by reference from the control's working zoom factor in CalculateZoomFactorArrow
        /// and then rescaled there.
        /// </summary>
        private float m_fZoomFactorArrow;
        private ContextMenu mContextMenu;
        /// <summary>
        /// Offsets and factor computed by PolarChartHelper.CalcZoomingFactors and written to the
        /// control by PerformZoomingOnFactors. It is created in InitChart, so every zoom path needs
        /// InitChart to have run first.
        /// </summary>
        private PolarChartHelper.ZoomingFactor mZoomFactors;
        /// <summary>
        /// Index just past the last graph annotation written by UpdateValue; it stays -1 until the
        /// first update.
        /// </summary>
        private int mLastAnnotationIndex = -1;
        private Point curpos = new Point(0, 0);

        /// <summary>
        /// Always NaN in this class, so the polar vector chart reports no reference resistance
        /// unless a subclass overrides it.
        /// </summary>
        public virtual double ReferenceResistance
        {
            get { return double.NaN; }
        }

        /// <summary>
        /// Returns the enum's default value; this chart does not choose an X axis type.
        /// </summary>
        public virtual Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Chart.XAxisType XAxisType
        {
            get { return default(Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Chart.XAxisType); }
        }

        /// <summary>
        /// The name and value lists all return null here, because the vector's data lives only in
        /// the control's Xii/Yii arrays. Callers have to accept null.
        /// </summary>
        public virtual IList<string> XNames
        {
            get { return null; }
        }

        public virtual IList<string> YNames
        {
            get { return null; }
        }

        public virtual IList<IList<double>> XValues
        {
            get { return null; }
        }

        public virtual IList<IList<double>> YValues
        {
            get { return null; }
        }

        #endregion

        #region constructor

        /// <summary>
        /// The control must exist before anything else runs, because every setting goes through
        /// pepso1. Annotation text dodging is turned off and hotspots on graph annotations are
        /// turned on before InitChartFirstTime configures the chart and subscribes to axis changes.
        /// </summary>
        public ChartVectorPolar(Velteto.BodeAnalyzer.Controls.IDiagScale diagScale, string diagName)
            : base(diagScale, diagName)
        {            
            InitializeComponent();

            this.pepso1.PeAnnotation.Graph.TextDodge = 0;
            this.pepso1.PeUserInterface.HotSpot.GraphAnnotation = true;            

            InitChartFirstTime();
        }

        /// <summary>
        /// The control fills the whole user control, and the zoom, mouse move, custom grid number
        /// and resize events are wired here. AllowZooming is set to false before the control is
        /// added, and that setter also assigns the default and zoom cursors.
        /// </summary>
        private void InitializeComponent()
        {
            this.pepso1 = new Gigasoft.ProEssentials.Pepso();
            this.SuspendLayout();
            // 
            // pepso1
            // 
            this.pepso1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pepso1.Location = new System.Drawing.Point(0, 0);
            this.pepso1.Name = "pepso1";
            this.pepso1.Size = new System.Drawing.Size(150, 150);
            this.pepso1.TabIndex = 0;
            this.pepso1.Text = "pepso1";
            this.pepso1.PeZoomOut += new Gigasoft.ProEssentials.Pepso.ZoomOutEventHandler(this.pepso1_PeZoomOut);
            this.pepso1.PeZoomIn += new Gigasoft.ProEssentials.Pepso.ZoomInEventHandler(this.pepso1_PeZoomIn);
            this.pepso1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pepso1_MouseMove);
            this.pepso1.PeCustomGridNumber += new Gigasoft.ProEssentials.Pepso.CustomGridNumberEventHandler(this.pepso1_PeCustomGridNumber);
            this.pepso1.Resize += new System.EventHandler(this.pepso1_Resize);
            this.AllowZooming = false;
            this.Controls.Add(this.pepso1);
            this.Name = "ChartVectorPolar";
            this.ResumeLayout(false);
        }

        private void pepso1_MouseDoubleClick(object sender, MouseEventArgs e)
        {        
        }

        /// <summary>
        /// The tick spacing is recomputed for the new size before the base resize handling runs.
        /// </summary>
        private void pepso1_Resize(object sender, EventArgs e)
        {
            CalculateYAxis();
            base.OnResize(e); 
        }
        #endregion                

        #region events
        /// <summary>
        /// Formats grid labels. Axis types 2 and 3 get a degree sign, and any value above 180 is
        /// shown as negative: 270 becomes -90° and 180 stays 180°. Axis types 0 and 1 get the X
        /// axis unit appended.
        /// </summary>
        private void pepso1_PeCustomGridNumber(object sender, Gigasoft.ProEssentials.EventArg.CustomGridNumberEventArgs e)
        {
            if (e.AxisType == 2 || e.AxisType == 3)
            {
                double newBezeichnung = e.NumberValue;
                if (e.NumberValue > 180)
                {
                    newBezeichnung = e.NumberValue - 360; 
                }

                e.NumberString = newBezeichnung.ToString() + "°";
            }
            if (e.AxisType == 0 || e.AxisType == 1)
            {
                string newBezeichnung = e.NumberString;
                // NUL characters are trimmed from both ends of the control's label text before the
                // unit is appended.
                char c = (char)0;
                newBezeichnung = newBezeichnung.Trim(c);
                string benennung = mChartAxis.XAxis.Unit;
                // When alternative characters are requested, the Ohm sign is swapped for
                // UnicodeCharacters.OhmAlternative. Copy2Clipboard changes this flag around an
                // export.
                if (benennung == UnicodeCharacters.Ohm && UseUnicodeAlternativeChars)
                {
                    benennung = UnicodeCharacters.OhmAlternative;
                }
                e.NumberString = newBezeichnung + benennung;
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        void pepso1_MouseMove(object sender, MouseEventArgs e)
        {
            // Re-applies the zoom cursor handle whenever the control holds a different one, so the
            // cursor chosen in AllowZooming stays in effect during moves.
            if (pepso1.PeUserInterface.Cursor.Zoom != mZoomCursor.Handle.ToInt32())
            {
                pepso1.PeUserInterface.Cursor.Zoom = mZoomCursor.Handle.ToInt32(); ;
            }
                
           int clientX=e.X;
           int clientY=e.Y;

            Point clickpoint = new Point(e.X, e.Y);
            Rectangle pointInRectangle = this.pepso1.PeFunction.GetRectGraph();

            // Only pointer positions inside the graph rectangle are converted. ConvPixelToGraph
            // passes all of its coordinates by reference, starting with axis index 0.
            if(pointInRectangle.Contains(clickpoint))
            {
                int axisIndex = 0;
                int y = e.X;
                int z = e.Y;
                double x = 0;
                double w = 0;
                pepso1.PeFunction.ConvPixelToGraph(ref axisIndex, ref y, ref z, ref x, ref w, false, false, false);
            }
        }

        #endregion

        #region drawing


        /// <summary>
        /// Runs once, from the constructor. Calling it again would attach a second DataChanged
        /// handler and repeat every redraw. It writes 100000 as the control's maximum zoom factor
        /// through the raw API before the rest of the setup in InitChart.
        /// </summary>
        public override void InitChartFirstTime()
        {
            double NullData = 100000;
            Gigasoft.ProEssentials.Api.PEvsetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMAXFACTOR, NullData, 1);

            mChartAxis.DataChanged += new ChartAxis.NotifyObserversHandler(mChartAxis_DataChanged);
            InitChart();
        }

        /// <summary>
        /// Reacts to every published axis change. UpdateAxes must come first, because
        /// ConvertRectToGammaPlane inside SetZoomWindow reads the new ManualMaxY. Only a
        /// Serialization action restores the stored zoom window, and it does so without rebuilding
        /// the image. The last value is then redrawn so it fits the new range.
        /// </summary>
        private void mChartAxis_DataChanged(object objNotToBePublished, Action currentAction)
        {
            this.UpdateAxes();            
            CalculateYAxis();

            if (currentAction==Action.Serialization)
            {
                SetZoomWindow(false);
            }            
            UpdateCurrentValue();
        }

        /// <summary>
        /// Sets the defaults for the polar view: no title, anti-aliasing, 300 dpi export, black
        /// axes, a custom context menu and custom grid labels. The radial axis runs from 0 to
        /// YAxis.EndOrdered.
        /// </summary>
        public override void InitChart()
        {
            this.pepso1.PeUserInterface.Allow.ZoomStyle = Gigasoft.ProEssentials.Enums.ZoomStyle.Ro2Not;

            // One subset of four points. DrawVector overwrites every point on each update and uses
            // the last three for the clipped and full radius.
            this.pepso1.PeData.Subsets = 1;
            this.pepso1.PeData.Precision = Gigasoft.ProEssentials.Enums.DataPrecision.ThreeDecimals;
            subset = 0;
            this.pepso1.PeData.Points = 4;

            this.pepso1.PeGrid.Configure.ManualXAxisLine = 45; //manual X axis needed, otherwise the axes image is cleared on switching from rectangular - polar
            this.pepso1.PeGrid.Configure.ManualScaleControlY = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
            this.pepso1.PeGrid.Configure.ManualMaxY = this.mChartAxis.YAxis.EndOrdered;
            this.pepso1.PeGrid.Configure.ManualMinY = 0;
            // Both axes record the radial maximum as their RadiusPolar. UpdateAxes later takes the
            // larger of the two.
            this.mChartAxis.YAxis.RadiusPolar = this.pepso1.PeGrid.Configure.ManualMaxY;
            this.mChartAxis.XAxis.RadiusPolar = this.mChartAxis.YAxis.RadiusPolar;

            this.pepso1.PeGrid.Configure.GridLineMultiples = true;
            this.pepso1.PeAnnotation.Show = true;            
            
            // All four points start at the origin, so nothing is visible until the first
            // UpdateValue.
            this.pepso1.PeData.X[0, 0] = 0;
            this.pepso1.PeData.Y[0, 0] = 0;
            this.pepso1.PeData.X[0, 0] = 0;
            this.pepso1.PeData.X[0, 1] = 0;            
            this.pepso1.PeData.X[0, 2] = 0;
            this.pepso1.PeData.X[0, 3] = 0;
            this.pepso1.PeData.Y[0, 0] = 0;
            this.pepso1.PeData.Y[0, 1] = 0;            
            this.pepso1.PeData.Y[0, 2] = 0;
            this.pepso1.PeData.Y[0, 3] = 0;
            this.pepso1.PeColor.BitmapGradientMode = false;
            // Export dialog images and the control itself both work at 300 dpi.
            this.pepso1.PeUserInterface.Dialog.ExportImageDpi = 300;
            this.pepso1.PeSpecial.DpiX = 300;
            this.pepso1.PeSpecial.DpiY = 300;

            this.pepso1.PeUserInterface.Dialog.ExportImageLargeFont = true;
            this.pepso1.PeConfigure.AntiAliasText = true;
            this.pepso1.PeConfigure.AntiAliasGraphics = true;
            this.pepso1.PeString.MainTitle = "";
            this.pepso1.PeString.SubTitle = "";
            this.pepso1.PeUserInterface.Dialog.RandomPointsToExport = true;
            this.pepso1.PeUserInterface.Allow.FocalRect = false;
            this.pepso1.PeUserInterface.Allow.Popup = false; //activate on demand with ShowCustomMenu
            this.pepso1.PeConfigure.PrepareImages = true; //to export chart as image
            this.pepso1.PeConfigure.CacheBmp = true; //to improve performance    
            this.pepso1.PeColor.SubsetColors[0] = System.Drawing.Color.Black;// set the color, otherwise gradient mode changes the color of the single trace to green/red.
            this.pepso1.PeConfigure.TextShadows = Gigasoft.ProEssentials.Enums.TextShadows.Shadows;
            this.pepso1.PeFont.MainTitle.Bold = false;
            this.pepso1.PeFont.SubTitle.Bold = false;
            this.pepso1.PeFont.Label.Bold = false;
            this.pepso1.PePlot.Option.LineShadows = true;

            this.pepso1.PeFont.Label.Font = "Arial";
            this.pepso1.PeFont.FontSize = Gigasoft.ProEssentials.Enums.FontSize.Medium;
            this.pepso1.PeFont.Fixed = true; //without set fixed font, negative infinitiy is not shown
            this.pepso1.PeFont.GraphAnnotationTextSize = 75; //factor of 100% (as int value)
            this.pepso1.PeFont.SizeGridNumberCntl = 1.4f;

            //setting chart style
            this.pepso1.PeGrid.Style = Gigasoft.ProEssentials.Enums.GridStyle.Thin;
            
            this.pepso1.PeColor.GraphForeground= mGridLineColor; 
            this.pepso1.PeColor.GraphBackground = System.Drawing.Color.White;            
            this.pepso1.PeColor.AxisBackColor = System.Drawing.Color.White;            
            this.pepso1.PeConfigure.BorderTypes = Gigasoft.ProEssentials.Enums.TABorder.DropShadow;  //frame for legend, table
            this.pepso1.PeColor.Desk = System.Drawing.SystemColors.Control;
            this.pepso1.PeGrid.Option.YAxisLongTicks = false;
            this.pepso1.PeGrid.Option.XAxisLongTicks = false;
            this.pepso1.PeGrid.Option.ShowTickMarkX = Gigasoft.ProEssentials.Enums.ShowTickMarks.No;
            this.pepso1.PeGrid.Option.ShowTickMarkRY = Gigasoft.ProEssentials.Enums.ShowTickMarks.Yes;
            this.pepso1.PeGrid.Option.ShowTickMarkY = Gigasoft.ProEssentials.Enums.ShowTickMarks.Yes;
            this.pepso1.PeColor.TickColor = this.mTickColor;
            this.pepso1.PeAnnotation.Line.YAxis[0] = 0;
            this.pepso1.PeAnnotation.Line.YAxisType[0] = Gigasoft.ProEssentials.Enums.LineAnnotationType.ThinSolid;
            this.pepso1.PeAnnotation.Line.YAxisColor[0] = System.Drawing.Color.Black;
            this.pepso1.PeColor.YAxis = System.Drawing.Color.Black;
            this.pepso1.PeColor.XAxis = System.Drawing.Color.Black;
            this.pepso1.PeGrid.Option.ShowXAxis = Gigasoft.ProEssentials.Enums.ShowAxis.No;
            // -99999 marks missing data on both axes, so a point holding exactly that value is
            // treated as absent.
            this.pepso1.PeData.NullDataValueX = -99999;
            this.pepso1.PeData.NullDataValue = -99999;
            // Switches the control to the Xii/Yii arrays. DrawVector writes them, and
            // UpdateCurrentValue and OnOptimize read them.
            this.pepso1.PeData.UsingXDataii = true;
            this.pepso1.PeData.UsingYDataii = true;
            InitMenu();
            this.pepso1.PeSpecial.CustomParms = false; //without this parameter Legend disappears on drag and drop
            this.pepso1.PeUserInterface.Allow.Customization = false; //without this chart hangs (bug in pe api?)
            // Custom grid numbers raise PeCustomGridNumber, where the unit and degree labels are
            // built.
            this.pepso1.PeGrid.Option.CustomGridNumbersX = true;
            this.pepso1.PeGrid.Option.CustomGridNumbersY = true;
            bool b = this.pepso1.PeGrid.Configure.GridLineMultiples;            
            // Must be created before any zoom routine runs, because they all pass mZoomFactors by
            // reference.
            mZoomFactors = new PolarChartHelper.ZoomingFactor();

            // The order is tick spacing, grid bands, then the overload table, which stays hidden
            // while overloadText is empty. The image is rebuilt and repainted last so all of the
            // settings above take effect.
            CalculateYAxis();

            SetGridBandsAndGridColor();
            DrawOverload(0);
            LabelFontSize = ChartConstantsEnums.LabelFontSize.Medium;
            // Turns long ticks off on both axes; see the ShowTickGridlines setter.
            ShowTickGridlines = false;
            this.pepso1.PeFunction.ReinitializeResetImage();
            pepso1.Refresh();
        }

        /// <summary>
        /// The control's own popup and menu are disabled and a WinForms context menu is attached to
        /// this user control. Zooming starts off, which matches the Zoom Mode item starting
        /// unchecked, so the first click on it turns zooming on.
        /// </summary>
        protected override void InitMenu()
        {
            this.pepso1.PeUserInterface.Allow.Popup = false;
            this.pepso1.PeUserInterface.Menu.Show = false;
            this.mContextMenu = CreateContextMenu(this.EnhancedChartOptions);
            this.ContextMenu = this.mContextMenu;
            AllowZooming = false;
          
        }

        /// <summary>
        /// Items in order: zoom mode, optimize, reset axes, a separator, the cartesian grid switch,
        /// a separator, copy, and copy with settings. When enhanced options are on, a separator and
        /// the customize dialog are added. Separator items have no handler.
        /// </summary>
        private ContextMenu CreateContextMenu(bool enhancedChartOptions = false)
        {
            ContextMenu menu = new ContextMenu();

            MenuItem menuItem = new MenuItem(LocalizedStrings.menuItemZoomMode, new EventHandler(OnZoomMode));
            menu.MenuItems.Add(menuItem);

            menuItem = new MenuItem(LocalizedStrings.menuItemOptimize, new EventHandler(OnOptimize));
            menu.MenuItems.Add(menuItem);

            menuItem = new MenuItem(LocalizedStrings.menuItemResetAxes, new EventHandler(OnResetAxes));
            menu.MenuItems.Add(menuItem);


            menuItem = new MenuItem(LocalizedStrings.menuItemSeparator);
            menu.MenuItems.Add(menuItem);

            menuItem = new MenuItem(LocalizedStrings.menuItemGridCartesian, new EventHandler(OnDiagramChanged));
            menu.MenuItems.Add(menuItem);
            menuItem = new MenuItem(LocalizedStrings.menuItemSeparator);
            menu.MenuItems.Add(menuItem);

            menuItem = new MenuItem(LocalizedStrings.menuItemCopy, new EventHandler(OnCopyToClipboard));

            menu.MenuItems.Add(menuItem);

            menuItem = new MenuItem(LocalizedStrings.menuItemCopyWithSettings, new EventHandler(OnCopyToClipboardAdvanced));
            menu.MenuItems.Add(menuItem);
            if (enhancedChartOptions)
            {
                menuItem = new MenuItem(LocalizedStrings.menuItemSeparator);
                menu.MenuItems.Add(menuItem);

                menuItem = new MenuItem(LocalizedStrings.menuItemCustomize, new EventHandler(OnCustomizeDialog));
                menu.MenuItems.Add(menuItem);
            }
            return menu;
        }

        /// <summary>
        /// Converts between this library's engine enum and the control's. Assigning the engine
        /// already in use does nothing. A real change re-applies the grid band and grid color
        /// settings through the raw API.
        /// </summary>
        public override Velteto.Chart.ChartConstantsEnums.ChartRenderEngine RenderingEngine
        {
            get
            {
                return RenderEngineConverter(this.pepso1.PeConfigure.RenderEngine);
            }
            set
            {
                if (this.pepso1.PeConfigure.RenderEngine != RenderEngineConverter(value))
                {
                    this.pepso1.PeConfigure.RenderEngine = RenderEngineConverter(value);

                    SetGridBandsAndGridColor();
                }
            }
        }

        /// <summary>
        /// The real part becomes x and the imaginary part becomes y for the current subset.
        /// </summary>
        public override void UpdateValue(BodeAnalyzer.Helper.ComplexUI result)
        {
            this.UpdateValue(this.subset, result.Real, result.Imag);
        }


        /// <summary>
        /// Shows overloadText as a one-cell red table annotation, or hides the table when the text
        /// is null or empty. The table is not a graph annotation, so startIndex is returned
        /// unchanged.
        /// </summary>
        public override int DrawOverload(int startIndex)
        {
            this.pepso1.PeAnnotation.Table.Working = 1;
            this.pepso1.PeAnnotation.Table.FontSizeFixed = true;
            this.pepso1.PeAnnotation.Table.TextSize = 220;

            if (!String.IsNullOrEmpty(this.overloadText))
            {
                this.pepso1.PeAnnotation.Table.Show = true;
                this.pepso1.PeAnnotation.Table.Location = Gigasoft.ProEssentials.Enums.TALocation.ChartTopCenter;
                // The image is rebuilt before the graph rectangle is read, so the table is placed
                // from the current layout.
                this.pepso1.PeFunction.ReinitializeResetImage();
                Rectangle rect = this.pepso1.PeFunction.GetRectGraph();
                double fontWidth = 20;
                fontWidth = fontWidth * this.overloadText.Length;
                // The table goes 25 px right of the graph's left edge and 5 px below its vertical
                // middle. For a graph with Top 40 and Bottom 440, Y = 240 + 5 = 245.
                this.pepso1.PeAnnotation.Table.X = rect.Left + 25;
                this.pepso1.PeAnnotation.Table.Y = (int)(((rect.Top + rect.Bottom) / 2.0)) + 5;
                this.pepso1.PeAnnotation.Table.BackColor = Color.Transparent;
                this.pepso1.PeAnnotation.Table.HeaderRows = 0;           //Anzahl der Header-Reihen[0..n]
                this.pepso1.PeAnnotation.Table.HeaderColumn = false;      //Soll die Header-Spalte angezeigt werden?[false, true]
                this.pepso1.PeAnnotation.Table.Justification[0, 0] = Gigasoft.ProEssentials.Enums.TAJustification.Right;
                this.pepso1.PeAnnotation.Table.Border = Gigasoft.ProEssentials.Enums.TABorder.DropShadow;       //Umrandung, die zu zeichnen ist
                this.pepso1.PeAnnotation.Table.Moveable = Gigasoft.ProEssentials.Enums.TAMoveable.No;      //Keine verschiebung in x- und y-Richtung erlaubt!
                this.pepso1.PeAnnotation.Table.Rows = 1;                  //Wieviele Zeilen hat die Tabelle?
                this.pepso1.PeAnnotation.Table.Columns = 1;                //Wieviele Spalten hat die Tabelle?
                // This replaces the fixed 220 set above with a size taken from the control width:
                // a width of 340 gives 200.
                this.pepso1.PeAnnotation.Table.TextSize = (int)(Width / 1.7);
                this.pepso1.PeAnnotation.Table.Color[0, 0] = Color.Red;
                this.pepso1.PeAnnotation.Table.Text[0, 0] = this.overloadText;
                this.pepso1.PeAnnotation.Table.Justification[0, 0] = Gigasoft.ProEssentials.Enums.TAJustification.Right;
            }
            else
            {
                this.pepso1.PeAnnotation.Table.Show = false;
            }


            return startIndex;
        }

        /// <summary>
        /// Writes three graph annotations starting at startIndex: the vector tip itself, then
        /// polygon points 1 and 2. Each is given as an angle in degrees and a radius, because the
        /// polar chart places annotations that way. It returns startIndex + 3. After DrawVector on
        /// four points, startIndex is 4, so annotations 4, 5 and 6 are used and 7 is returned.
        /// </summary>
        private int DrawArrow(int startIndex, double x, double y, double zoomFactor)
        {
            if (indicatorPolygon == null)
            {
                indicatorPolygon = new IndicatorPolygon();
            }
            Vector3 peak = new Vector3(x, y, 0);
            // Angles are measured from the positive real axis (1, 0).
            Vector3 ReferencePoint = new Vector3(1, 0, 0);
            polygonPoints = indicatorPolygon.getArrowPolygon(peak, zoomFactor);

            pepso1.PeAnnotation.Graph.X[startIndex] = AngleInUnitCircle(peak, ReferencePoint);
            pepso1.PeAnnotation.Graph.Y[startIndex] = peak.Magnitude;
            pepso1.PeAnnotation.Graph.Type[startIndex] = 74;
            pepso1.PeAnnotation.Graph.Color[startIndex] = System.Drawing.Color.Black;
            pepso1.PeAnnotation.Graph.Text[startIndex] = "";

            startIndex++;
            pepso1.PeAnnotation.Graph.X[startIndex] = AngleInUnitCircle(polygonPoints[1], ReferencePoint);
            pepso1.PeAnnotation.Graph.Y[startIndex] = polygonPoints[1].Magnitude;
            pepso1.PeAnnotation.Graph.Type[startIndex] = 75;
            pepso1.PeAnnotation.Graph.Color[startIndex] = System.Drawing.Color.Black;
            pepso1.PeAnnotation.Graph.Text[startIndex] = "";

            startIndex++;

            pepso1.PeAnnotation.Graph.X[startIndex] = AngleInUnitCircle(polygonPoints[2], ReferencePoint);
            pepso1.PeAnnotation.Graph.Y[startIndex] = polygonPoints[2].Magnitude;
            pepso1.PeAnnotation.Graph.Type[startIndex] = 76;
            pepso1.PeAnnotation.Graph.Color[startIndex] = System.Drawing.Color.Black;
            pepso1.PeAnnotation.Graph.Text[startIndex] = "";
            startIndex++;

            return startIndex;
        }

        /// <summary>
        /// Writes the vector as a radial line at the angle of (x, y). When zoomed, the segment from
        /// the origin to (x, y) is clipped to the zoom window, so the plotted part stays inside the
        /// visible box. It returns startIndex advanced by the point count.
        /// </summary>
        private int DrawVector(int startIndex, int subSet, double x, double y, double zoomFactor)
        {
            Vector3 peak = new Vector3(x, y, 0);
            Vector3 ReferencePoint = new Vector3(1, 0, 0);
            double winkelImUnitKreis = AngleInUnitCircle(peak, ReferencePoint);

            double kasten_right = 0;
            double kasten_top = 0;
            double kasten_left = 0;
            double kasten_bottom = 0;

            // The control's four zoom limits are read through the raw API and passed to
            // BodeMath.CalcVector in pairs. The X and Y of the two resulting vectors bound the
            // clipping rectangle.
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMINX, ref kasten_right);
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMINY, ref kasten_top);
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMAXX, ref kasten_left);
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMAXY, ref kasten_bottom);

            Vector3 kasten_right_top = BodeMath.CalcVector(kasten_top, kasten_right);
            Vector3 kasten_left_bottom = BodeMath.CalcVector(kasten_bottom, kasten_left);

            // The first clip endpoint starts at the origin and the second at (x, y). When the zoom
            // factor is exactly 1 no clipping happens, and the two keep these values.
            double ClipPeak_x = 0;
            double ClipPeak_y = 0;
            double ClipCenter_x = x;
            double ClipCenter_y = y;
            if (zoomFactor != 1)
            {
                BodeAnalyzer.BodeCommon.Graphics.LiangBarskyClipping clipping = new BodeAnalyzer.BodeCommon.Graphics.LiangBarskyClipping();
                clipping.SetBoundingRectangle(kasten_right_top.X, kasten_left_bottom.Y, kasten_left_bottom.X, kasten_right_top.Y);
                clipping.ClipLine(ref ClipPeak_x, ref ClipPeak_y, ref ClipCenter_x, ref ClipCenter_y);
            }


            Vector3 ClippedPeak = new Vector3(ClipPeak_x, ClipPeak_y, 0);
            Vector3 ClippedCenter = new Vector3(ClipCenter_x, ClipCenter_y, 0);

            // Read once, so the last three indices below are fixed. This needs at least three
            // points; InitChart sets four.
            int nPoints = this.pepso1.PeData.Points;

            this.pepso1.PePlot.MarkDataPoints = false;
            // Every point first gets the vector's angle and radius 0, so any point outside the
            // last three stays at the origin.
            for (int i = 0; i < (this.pepso1.PeData.Points); i++) //init all other points at 0
            {
                this.pepso1.PeData.Xii[subSet, startIndex] = winkelImUnitKreis;
                this.pepso1.PeData.Yii[subSet, startIndex] = 0;
                startIndex++;
            }

            // With four points, indices 1, 2 and 3 get the clipped origin end, the clipped value
            // end and the full magnitude. Unzoomed, the value (3, 4) gives radii 0, 0, 5, 5, all
            // at about 53.13°.
            this.pepso1.PeData.Xii[subSet, nPoints - 3] = winkelImUnitKreis;
            this.pepso1.PeData.Yii[subSet, nPoints - 3] = ClippedPeak.Magnitude;

            this.pepso1.PeData.Xii[subSet, nPoints - 2] = winkelImUnitKreis;
            this.pepso1.PeData.Yii[subSet, nPoints - 2] = ClippedCenter.Magnitude;

            this.pepso1.PeData.Xii[subSet, nPoints - 1] = winkelImUnitKreis;
            this.pepso1.PeData.Yii[subSet, nPoints - 1] = peak.Magnitude;
            return startIndex;
        }

        public override Velteto.Chart.ChartConstantsEnums.LabelFontSize LabelFontSize
        {
            get
            {
                return ConvertLabelFontSize(this.pepso1.PeFont.FontSize);
            }
            set
            {
                this.pepso1.PeFont.FontSize = ConvertLabelFontSize(value);
            }

        }

        public override void Refresh()
        {
            this.pepso1.PeFunction.ReinitializeResetImage();
            pepso1.Refresh();
        }

        /// <summary>
        /// The setter changes long ticks on both axes, but the getter reports only the X axis
        /// setting.
        /// </summary>
        public override bool ShowTickGridlines
        {
            get
            {
                return this.pepso1.PeGrid.Option.XAxisLongTicks;
            }
            set
            {
                this.pepso1.PeGrid.Option.YAxisLongTicks = value;
                this.pepso1.PeGrid.Option.XAxisLongTicks = value;
            }
        }

        #endregion

        #region chart implementation

        public override Velteto.Chart.ChartConstantsEnums.BodeChartTypes ChartType
        {
            get { return BodeChartTypes.SingleFrequencyPolar; }
        }

        /// <summary>
        /// Any zoom mode other than None counts as zooming allowed. Turning zooming on enables
        /// horizontal and vertical zoom and shows the zoom cursor. Turning it off restores the
        /// default cursor but still hands the zoom cursor handle to the control.
        /// </summary>
        public override bool AllowZooming
        {
            get
            {
                if (pepso1.PeUserInterface.Allow.Zooming == Gigasoft.ProEssentials.Enums.AllowZooming.None)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                if (value == false)
                {
                    pepso1.PeUserInterface.Allow.Zooming = Gigasoft.ProEssentials.Enums.AllowZooming.None;
                    pepso1.Cursor = this.mDefaultCursor;
                    pepso1.PeUserInterface.Cursor.Zoom = (int)this.mZoomCursor.Handle;
                }
                else
                {
                    pepso1.PeUserInterface.Allow.Zooming = Gigasoft.ProEssentials.Enums.AllowZooming.HorzAndVert;
                    pepso1.Cursor = this.mZoomCursor;
                    pepso1.PeUserInterface.Cursor.Zoom = (int)pepso1.Cursor.Handle;
                }

            }
        }

                        
        /// <summary>
        /// Called from CalculateYAxis with the tick spacing just computed, so the tick threshold
        /// follows the tick step.
        /// </summary>
        private void CalculateThreshold(double tickTreshold)
        {
            // it is used to avoid unused ticks and lines in the polar chart. the grid removes every gridline 
            // which are smaller than 30 pixels, but the polar chart works in logical % values 
            // a threshold value of 5 means that the tick will be _not_ drawn if it is below 5 % of the chart width.
            this.pepso1.PeGrid.Configure.PolarTickThreshold = tickTreshold; 
            this.pepso1.PeGrid.Configure.PolarLineThreshold = 0; //maximal 1; neccessary to avoid the separation of tick and line. The tick bigger than line, if this was not used.

        }

        /// <summary>
        /// Uses raw property calls on the control: bold grid off, grid bands on, ten bands, grid
        /// line alpha 155, and the grid line color from GridLineColorDWord. It runs again after
        /// render engine, grid color and tick color changes so these values are kept.
        /// </summary>
        private void SetGridBandsAndGridColor()
        {
            Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7Props.PEP_bGRIDBOLD, 0);
            Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7Props.PEP_bGRIDBANDS, 1);
            Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7Props.PEP_dwGRIDBANDSCOLOR, 1);
            Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7Props.PEP_nGRIDBANDS, 10);

            Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7Props.PEP_nGRIDLINEALPHA, 155);
            Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7Props.PEP_dwGRIDLINECOLOR, this.GridLineColorDWord);
        }

        /// <summary>
        /// The inherited overload, called with true and 4, returns the axis line and the tick
        /// spacing. Both are set as manual Y axis values, and the spacing also becomes the tick
        /// threshold. pepso1_PeZoomIn turns manual tick and line mode off for a moment while it
        /// publishes.
        /// </summary>
        protected override void CalculateYAxis()
        {
            double axisLine;
            double optimalRange;

            CalculateYAxis(true, 4, out axisLine, out  optimalRange);

            this.pepso1.PeGrid.Configure.ManualYAxisTicknLine = true;
            this.pepso1.PeGrid.Configure.ManualYAxisLine = axisLine;
            this.pepso1.PeGrid.Configure.ManualYAxisTick = optimalRange;
            CalculateThreshold(optimalRange);
        }

        /// <summary>
        /// Reads the last point, which DrawVector fills with the unclipped magnitude, and turns
        /// angle and radius back into real and imaginary parts to redraw. Angle 90 with radius 2
        /// gives about (0, 2). This lets axis and zoom changes re-clip the current vector without a
        /// new measurement.
        /// </summary>
        protected override void UpdateCurrentValue()
        {
            var x = this.pepso1.PeData.Xii[subset, pepso1.PeData.Points - 1];
            var y = this.pepso1.PeData.Yii[subset, pepso1.PeData.Points - 1];
            this.UpdateValue(subset, y*Math.Cos(BodeMath.DegToRad(x)), y * Math.Sin(BodeMath.DegToRad(x)));
        }

        /// <summary>
        /// A value of exactly zero skips the vector and the arrow, so the points already in Xii/Yii
        /// stay as they were and only the overload table is refreshed. Any exception while drawing
        /// is caught here and not passed on to the caller.
        /// </summary>
        private void UpdateValue(int subset, double x, double y)
        {
            try
            {
                int startIndex = 0;
                double zoomFactorArrow = this.CalculateZoomFactorArrow();
                double zoomFactorVector = zoomFactorArrow;

                if (!(x == 0 && y == 0))
                {
                    double zoomAxisRange = Math.Abs(mChartAxis.XAxis.StartOrdered);
                    zoomFactorVector = this.DefaultRange / this.mChartAxis.XAxis.EndOrdered;
                    // The factor handed to DrawArrow is the arrow zoom factor divided by the
                    // absolute start of the X axis: a factor of 1 with a start of -10 gives 0.1.
                    zoomFactorVector = zoomFactorArrow / zoomAxisRange;
                    startIndex = DrawVector(startIndex, subset, x, y, zoomFactorArrow);
                    startIndex = DrawArrow(startIndex, x, y, zoomFactorVector);
                }
                startIndex = DrawOverload(startIndex);

                // After a vector and an arrow on four points this is 7. When the value is zero it
                // is 0.
                this.mLastAnnotationIndex = startIndex;
                this.pepso1.PeFunction.ReinitializeResetImage();
                pepso1.Refresh();
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Converts the angle to (1, 0), which is used in radians, into degrees from 0 to 360. A
        /// vector below the real axis, in either lower quadrant, is mirrored to 360 minus the
        /// angle: with an angle of about 53.13° for (3, -4), the result is about 306.87°. If
        /// Vector3.Angle throws DivideByZeroException, 0° is returned.
        /// </summary>
        private double AngleInUnitCircle(Vector3 peak, Vector3 refVector)
        {
            try
            {
                double angle = (peak.Angle(refVector) / Math.PI) * 180;

                if (peak.X < 0 & peak.Y < 0)
                {
                    angle = 360 - angle;
                }
                else if (peak.X >= 0 & peak.Y < 0)
                {
                    angle = 360 - angle;
                }
                return angle;
            }
            catch (DivideByZeroException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Stores the color, uses it as the graph foreground, and re-applies the grid settings,
        /// which read the color back through GridLineColorDWord.
        /// </summary>
        public override Color GridLineColor
        {
            set
            {
                mGridLineColor = value;
                this.pepso1.PeColor.GraphForeground = mGridLineColor;
                SetGridBandsAndGridColor();
            }
        }
        /// <summary>
        /// Stores the tick color, applies it to the control, and re-applies the grid band settings.
        /// </summary>
        public override Color TickLineColor
        {
            set
            {
                mTickColor = value;
                this.pepso1.PeColor.TickColor = mTickColor;
                SetGridBandsAndGridColor();
            }
        }

        /// <summary>
        /// The current radial maximum of the polar axis, as last set by InitChart or UpdateAxes.
        /// </summary>
        public double AxisRange
        {
            get
            {
                return pepso1.PeGrid.Configure.ManualMaxY;
            }
        }

        protected override void UpdateViewport()
        {
            //nothing to do in polar vector
        }

        /// <summary>
        /// The parameterless form always allows the image to be rebuilt.
        /// </summary>
        protected override void SetZoomWindow()
        {
            SetZoomWindow(true);
        }


        #region zooming
        #region call from observable

        /// <summary>
        /// Builds a rectangle from the shared viewports. Top is the larger Y end, Left is the X
        /// start, and the width and height are the absolute spans: X from -2 to 3 and Y from -1 to
        /// 4 give top 4, left -2, width 5, height 5. When the axis is zoomed, the rectangle is
        /// converted and zoomed to, and a Serialization action starts that zoom from scratch.
        /// Otherwise the stored factors are reset and the working zoom factor is set to 0.
        /// </summary>
        protected override void SetZoomWindow(bool reinitImage)
        {
            double maximalInterval = Math.Max(mChartAxis.YViewPort.End, mChartAxis.YViewPort.Start);
            double offset = mChartAxis.XViewPort.Start;
            double width = Math.Abs(mChartAxis.XViewPort.Start - mChartAxis.XViewPort.End);
            double height = Math.Abs(mChartAxis.YViewPort.Start - mChartAxis.YViewPort.End);

            Recangle newViewPort = new Recangle(maximalInterval, offset, width, height);

            if (mChartAxis.Zoomed)
            {
                Recangle GammaDomainRect = ConvertRectToGammaPlane(newViewPort);
                double InputLeft = GammaDomainRect.Left;
                double InputRight = GammaDomainRect.Left + GammaDomainRect.Width;
                double InputTop = GammaDomainRect.Top ;
                // The Y axis points up here, so the bottom edge is the top minus the height.
                double InputBottom = GammaDomainRect.Top - GammaDomainRect.Height;
            
                bool refreshAtStart = false;
                if (mChartAxis.CurrentAction == Action.Serialization)
                {
                    refreshAtStart = true;
                }

                ZoomingToWindow(InputLeft, InputRight, InputTop, InputBottom, true, refreshAtStart);
                // The image is not rebuilt afterwards; the from-scratch zoom path finishes with
                // FullyRefreshNew.
                reinitImage = false;
            }
            else
            {
                mZoomFactors.Reset();
                Gigasoft.ProEssentials.Api.PEvsetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fWORKINGZOOMFACTOR, 0, 1);
            }

            if (reinitImage)
            {
                this.pepso1.PeFunction.ReinitializeResetImage();
                pepso1.Refresh();
            }
        }
        #endregion

        /// <summary>
        /// Averages two rectangles given as top, left, width and height. Left and Top are the means
        /// of the two lefts and tops. Right and Bottom are the means of the two right and bottom
        /// edges. Top 1, left -1, size 2 and top 0.5, left 0, size 1 give left -0.5, top 0.75,
        /// right 1, bottom -0.75, so width and height are 1.5.
        /// </summary>
        private Recangle GetView(Recangle zi, Recangle zw)
        {
            double Top, Left;
            double Bottom, Right;
            double Width, Height;

            Left = (zi.Left + zw.Left) / 2;         //center of mass
            Top = (zi.Top + zw.Top) / 2;

            Right = (zi.Left + zi.Width) + (zw.Left + zw.Width);
            Right = Right / 2;

            Bottom = (zi.Top - zi.Height) + (zw.Top - zw.Height);
            Bottom = Bottom / 2;

            Width = Math.Abs(Right - Left);
            Height = Math.Abs(Top - Bottom);

            Recangle res = new Recangle(Top, Left, Width, Height);

            return res;
        }

        /// <summary>
        /// Chooses the from-scratch iteration or a single zoom step. Both branches pass true for
        /// rescaling, so the helper always uses Rescale.FromCenter, and the result comes from
        /// whichever branch ran.
        /// </summary>
        private bool ZoomingToWindow(double xLeft, double xRight, double yTop, double yBottom, bool rescaling, bool fromScratch)
        {
            System.DateTime StartZoom = System.DateTime.Now;

            bool res = false;
            if (fromScratch)
            {
                res = ZoomingByCodeFromScratch(ref xLeft, ref xRight, ref yTop, ref yBottom, true, true);
            }
            else
            {
                res = ZoomingByCode(ref xLeft, ref xRight, ref yTop, ref yBottom, true, false);
            }
            System.DateTime StopZoom = System.DateTime.Now;
            TimeSpan ZoomingTime = StopZoom - StartZoom;

            return res;

        }


        private void CheckZoomSettings(string header)
        {
            Gigasoft.ProEssentials.Structs.Rect data;
            data = new Gigasoft.ProEssentials.Structs.Rect();
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_rectAXIS, ref data);

            float factor = 0;
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fWORKINGZOOMFACTOR, ref factor);

            int zoomOffsetPixelX = Gigasoft.ProEssentials.Api.PEnget(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_nZOOMOFFSETPIXELX);
            int zoomOffsetPixelY = Gigasoft.ProEssentials.Api.PEnget(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_nZOOMOFFSETPIXELY);
            float zoomOffsetX = 0;
            float zoomOffsetY = 0;
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMOFFSETX, ref zoomOffsetX);
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMOFFSETY, ref zoomOffsetY);
        }

        /// <summary>
        /// Reads the control's axis rectangle through the raw API.
        /// </summary>
        private Gigasoft.ProEssentials.Structs.Rect GetRectAxis()
        {
            Gigasoft.ProEssentials.Structs.Rect axis;
            axis = new Gigasoft.ProEssentials.Structs.Rect();
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_rectAXIS, ref axis);
            return axis;
        }

        /// <summary>
        /// Copies the graph rectangle into the control's own Rect struct, which is the type
        /// CalcZoomingFactors accepts.
        /// </summary>
        private Gigasoft.ProEssentials.Structs.Rect GetRectGraph2()
        {
            System.Drawing.Rectangle rect = this.pepso1.PeFunction.GetRectGraph();
            Gigasoft.ProEssentials.Structs.Rect graph = new Gigasoft.ProEssentials.Structs.Rect();
            graph.Left = rect.Left;
            graph.Right = rect.Right;
            graph.Bottom = rect.Bottom;
            graph.Top = rect.Top;
            return graph;

        }

        /// <summary>
        /// Turns the control's zoom mode on, then writes the offsets in data units and in pixels
        /// and the working zoom factor. The factor is passed by reference, and whatever value the
        /// control leaves in it is stored back in factors.
        /// </summary>
        private void PerformZoomingOnFactors(PolarChartHelper.ZoomingFactor factors)
        {
            float zoomFactor = factors.ZoomFactor;

            Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_bZOOMMODE, 1);

            Gigasoft.ProEssentials.Api.PEvsetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMOFFSETX, factors.ZoomOffsetX, 1);
            Gigasoft.ProEssentials.Api.PEvsetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMOFFSETY, factors.ZoomOffsetY, 1);

            Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_nZOOMOFFSETPIXELX, factors.ZoomOffsetPixelX);
            Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_nZOOMOFFSETPIXELY, factors.ZoomOffsetPixelY);

            Gigasoft.ProEssentials.Api.PEvsetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fWORKINGZOOMFACTOR, ref zoomFactor, 1);
            factors.ZoomFactor = zoomFactor;
        }
        #endregion

        #region zoominfo
        /// <summary>
        /// Returns -1 as a marker when the control's zoom mode flag is 0; otherwise it returns the
        /// control's working zoom factor.
        /// </summary>
        public float CurrentZoomFactor
        {
            get
            {
                float zoomFactor = -1f;

                // the zoom factor is only used if there was a zoom process. In other cases nothing should be drawn.
                int zoomFlag = Gigasoft.ProEssentials.Api.PEnget(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_bZOOMMODE);
                if (zoomFlag > 0)
                {
                    Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fWORKINGZOOMFACTOR, ref zoomFactor);
                }
                return zoomFactor;
            }
        }

        #endregion

        #endregion

        #region zooming commands
        /// <summary>
        /// Rebuilds the image and repaints, the same as Refresh.
        /// </summary>
        public void FullyRefreshNew()
        {
            this.pepso1.PeFunction.ReinitializeResetImage();
            pepso1.Refresh();
        }


        #endregion

        #region IChart Member

        /// <summary>
        /// Not supported by this chart: it always throws, so callers must not use the array form of
        /// UpdateValue here.
        /// </summary>
        public System.Array UpdateValue(short subset, System.Array array)
        {
            throw new System.NotImplementedException("UpdateValue");
        }

        /// <summary>
        /// The polar chart never has a right axis.
        /// </summary>
        public bool HasRightAxis
        {
            get { return false; }
        }

        /// <summary>
        /// There is no optimizer here; reading this property always throws, and the two Y axis
        /// limit methods below throw as well.
        /// </summary>
        public Velteto.Chart.Optimizer.IOptimizer Optimizer
        {
            get { throw new System.NotImplementedException("Optimizer"); }
        }

        public double GetYAxisBottom(int traceNumber)
        {
            throw new System.NotImplementedException("GetYAxisBottom");
        }

        public double GetYAxisTop(int traceNumber)
        {
            throw new System.NotImplementedException("GetYAxisTop");
        }

        #endregion

        #region zooming support methods incl rotation
        /// <summary>
        /// The order of the methods are:
        /// 1. ZoomingToWindow -> call in ZoomMode
        /// 2. ZoomingByCode -> normal zoom, after the first zoom you have an initial image
        /// 3. CalcZoomingFactors
        /// </summary>
        private bool ZoomingByCodeFromScratch(ref double xLeft, ref double xRight, ref double yTop, ref double yBottom, bool rescaling, bool refreshAtStart)
        {
            try
            {
                // The iteration below gives up after 25 rounds even if no factors were accepted.
                int loopCounter = 25;
                // The zoom is cleared before the image is rebuilt, so the axis and graph
                // rectangles read next come from the unzoomed layout.
                if (refreshAtStart)
                {
                    Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_bZOOMMODE, 0);
                    Gigasoft.ProEssentials.Api.PEvsetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fWORKINGZOOMFACTOR, 0, 1);
                    this.pepso1.PeFunction.ReinitializeResetImage();
                }

                // The starting view covers -1 to 1 on both axes: top 1, left -1, width 2, height
                // 2.
                Recangle oldView = new Recangle(1, -1, 2, 2);
                Recangle zoomView = new Recangle(yTop, xLeft, Math.Abs(xRight - xLeft), Math.Abs(yTop - yBottom));

                Gigasoft.ProEssentials.Structs.Rect axis;
                axis = new Gigasoft.ProEssentials.Structs.Rect();
                Gigasoft.ProEssentials.Structs.Rect graph;
                graph = new Gigasoft.ProEssentials.Structs.Rect();

                axis = this.GetRectAxis();
                graph = this.GetRectGraph2();

                bool toggle = false;
                PolarChartHelper.Rescale factor_rescaling = PolarChartHelper.Rescale.None;

                if (rescaling)
                {
                    factor_rescaling = PolarChartHelper.Rescale.FromCenter;
                }
                // Each round asks the helper for factors. When it accepts them, they are applied,
                // the factors are computed again with the updated state, and a second acceptance
                // applies them and ends the loop. When the first call rejects them nothing is
                // applied and the next round runs. zoomView, mZoomFactors and axis are passed by
                // reference, so the helper can change them between rounds.
                for (int K = 0; K < loopCounter; K++)
                {
                    Recangle NewView = new Recangle(oldView.Top, oldView.Left, oldView.Width, oldView.Height);

                    toggle = PolarChartHelper.CalcZoomingFactors(ref zoomView, ref mZoomFactors, ref axis, graph, factor_rescaling);
                    if (toggle)
                    {
                        PerformZoomingOnFactors(mZoomFactors);
                        toggle = PolarChartHelper.CalcZoomingFactors(ref zoomView, ref mZoomFactors, ref axis, graph, factor_rescaling);
                        if (toggle)
                        {
                            PerformZoomingOnFactors(mZoomFactors);
                            break;
                        }

                        oldView = GetView(NewView, zoomView);
                    }
                }
                // The image is always rebuilt and true is returned, whether or not a round
                // succeeded.
                FullyRefreshNew();
                return true;
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// A single zoom step without iteration. When the helper accepts the factors, they are
        /// applied and the rectangle the helper may have adjusted is copied back into the four edge
        /// parameters. It returns the helper's answer.
        /// </summary>
        private bool ZoomingByCode(ref double xLeft, ref double xRight, ref double yTop, ref double yBottom, bool rescaling, bool refreshAtStart)
        {
            try
            {
                if (refreshAtStart)
                {
                    FullyRefreshNew();
                }

                Gigasoft.ProEssentials.Structs.Rect axis;
                axis = new Gigasoft.ProEssentials.Structs.Rect();
                axis = GetRectAxis();

                Gigasoft.ProEssentials.Structs.Rect rect = this.GetRectGraph2();

                Recangle zoomView = new Recangle(yTop, xLeft, Math.Abs(xRight - xLeft), Math.Abs(yTop - yBottom));

                PolarChartHelper.Rescale factor_rescaling = PolarChartHelper.Rescale.None;

                if (rescaling)
                {
                    factor_rescaling = PolarChartHelper.Rescale.FromCenter;
                }

                bool toggle = PolarChartHelper.CalcZoomingFactors(ref zoomView, ref mZoomFactors, ref axis, rect, factor_rescaling);
                if (toggle)
                {
                    PerformZoomingOnFactors(mZoomFactors);
                    xLeft = zoomView.Left;
                    xRight = zoomView.Left + zoomView.Width;
                    yTop = zoomView.Top;
                    yBottom = zoomView.Top - zoomView.Height;

                }
                return toggle;
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Converts the top-left and bottom-right corners with DataToChartConverter and then
        /// ChartToGammaPlaneConverter, using the current radial maximum ManualMaxY. ManualMaxY must
        /// therefore be up to date before this is called. Index 1 of the converted first corner
        /// becomes the top and index 0 becomes the left; width and height are the absolute
        /// differences.
        /// </summary>
        private Recangle ConvertRectToGammaPlane(Recangle rect)
        {
            double radiusPolarPlane = this.pepso1.PeGrid.Configure.ManualMaxY;
            double[] polarTopLeft = PolarChartHelper.Polar.DataToChartConverter(rect.Left, rect.Top);
            double[] polarBottomLeft = PolarChartHelper.Polar.DataToChartConverter(rect.Left + rect.Width, rect.Top - rect.Height);
            double[] cartesianTopLeft = PolarChartHelper.Polar.ChartToGammaPlaneConverter(polarTopLeft[0], polarTopLeft[1], radiusPolarPlane);
            double[] cartesianBottomRight = PolarChartHelper.Polar.ChartToGammaPlaneConverter(polarBottomLeft[0], polarBottomLeft[1], radiusPolarPlane);
            return new Recangle(cartesianTopLeft[1], cartesianTopLeft[0], Math.Abs(cartesianTopLeft[0] - cartesianBottomRight[0]), Math.Abs(cartesianTopLeft[1] - cartesianBottomRight[1]));
        }

        /// <summary>
        /// Returns null when the control is not in zoom mode, so callers must check for null.
        /// Otherwise it returns the four zoom limits as a degree-form rectangle.
        /// </summary>
        public override Recangle GetZoomWindow()
        {
            double OutTopLeftIm = 0; double OutBottomRightIm = 0;
            double OutTopLeftRe = 0; double OutBottomRightRe = 0;

            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMINX, ref OutTopLeftRe);
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMINY, ref OutTopLeftIm);
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMAXX, ref OutBottomRightRe);
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMAXY, ref OutBottomRightIm);

            int zoomFlag = Gigasoft.ProEssentials.Api.PEnget(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_bZOOMMODE);
            if (zoomFlag == 0)
            {
                return null;
            }
            // The limits are passed in the order min Y, min X, max Y, max X, the same order
            // pepso1_PeZoomIn uses.
            return new Velteto.BodeAnalyzer.BodeCommon.Vector.Recangle(OutTopLeftIm, OutTopLeftRe, OutBottomRightIm, OutBottomRightRe, Recangle.Angle.Deg);
        }


        #endregion

        #region IChart Member

        /// <summary>
        /// Both the getter and the setter always throw.
        /// </summary>
        public bool AvoidFullyRefresh
        {
            get
            {
                throw new System.NotImplementedException("AvoidFullyRefresh");
            }
            set
            {
                throw new System.NotImplementedException("AvoidFullyRefresh");
            }
        }

        #endregion
        #region copy
        /// <summary>
        /// Saves the clipping flag, the Unicode flag and the desk color, restyles the chart for
        /// export, copies an enhanced metafile of the requested size to the clipboard, and restores
        /// the screen style. Any exception is caught and not passed on.
        /// </summary>
        public override void Copy2Clipboard(int width, int height)
        {
            try
            {
                bool restoreClipping, deskarea, useUnicode;
                restoreClipping = this.pepso1.PePlot.Option.Clipping;
                bool clipping = this.pepso1.PePlot.Option.Clipping;
                useUnicode = this.UseUnicodeAlternativeChars;
                Color deskAreaColor = this.pepso1.PeColor.Desk;

                // A zoomed chart is copied with plot clipping off; an unzoomed one is clipped.
                if (this.Zoomed) { clipping = false; }
                else { clipping = true; }

                this.ChangeChartStyleForClipboard(clipping, true, Color.Transparent,
                    Convert.ToSingle(CommonSettings.Instance.ChartClipboardFontScalingFactor),
                    this.pepso1.GetDpiXFactor100Percent(),
                    ChartClipboardChangeLineType,
                    CommonSettings.Instance.ChartClipboardGridlineColor,
                    CommonSettings.Instance.ChartClipboardGridlineColor);

                pepso1.PeFunction.Image
                .EmfToClipboard(width, height, Gigasoft.ProEssentials.Enums.EmfType.Enhanced,
                        Gigasoft.ProEssentials.Enums.EmfDC.Screen, false
                );

                // Restores font scaling 1, the control's screen DPI factor, the grid line color
                // and the tick color. The export above used the clipboard grid line color for both
                // grid and ticks.
                this.ChangeChartStyleForClipboard(restoreClipping, useUnicode, deskAreaColor, 1, this.pepso1.GetDpiXScalingFactor(), false, this.mGridLineColor, this.mTickColor);

            }
            catch (Exception) { }
        }



        /// <summary>
        /// The DPI of this control chooses a font multiplier: below 120 it is 1, from 120 to 143 it
        /// is 1.8, and from 144 up it is 2.8. At 144 dpi with a scaling factor of 1, the grid
        /// number size becomes 1.5 × 2.8 = 4.2 and the legend size 1.3 × 2.8 = 3.64. The Graphics
        /// object is disposed even if reading DpiX fails.
        /// </summary>
        override protected void ChangeChartStyleForClipboard(bool clipping, bool useUnicode, Color deskColor, float fontScalingFactor, float
dpiFontScalingFactor, bool subsetLineTypesForClipboard, Color gridlineColor, Color tickColor)
        {


            this.pepso1.PeColor.Desk = deskColor;

            this.pepso1.PePlot.Option.Clipping = clipping;
            this.UseUnicodeAlternativeChars = useUnicode;

            Graphics g = CreateGraphics();
            float tmpDPIX;
            try { tmpDPIX = g.DpiX; }
            finally { g.Dispose(); }

            float dpiScaling = 1f;
            if (tmpDPIX >= 120) { dpiScaling = 1.8f; }
            if (tmpDPIX >= 144) { dpiScaling = 2.8f; }
            float fontScalingFactorDPIScaled = fontScalingFactor * dpiScaling;

            this.pepso1.PeFont.SizeGridNumberCntl = 1.5f * fontScalingFactorDPIScaled;

            this.pepso1.PeFont.SizeMultiBottomTitleCntl = this.pepso1.PeFont.SizeGridNumberCntl;
            this.pepso1.PeFont.SizeLegendCntl = fontScalingFactorDPIScaled * 1.3f;
            this.pepso1.PeColor.GridLineColor = gridlineColor;
            this.pepso1.PeColor.GraphForeground = gridlineColor;
            this.pepso1.PeColor.TickColor = tickColor;

            this.pepso1.PeFunction.ReinitializeResetImage();
        }
        #endregion

        #region public methods, for zooming, ....

        /// <summary>
        /// Runs the base reset, sets the working zoom factor to 1 and turns zoom mode off. It then
        /// publishes symmetric ranges of ±DefaultRange with radius DefaultRange to mChartAxis,
        /// which this chart observes through mChartAxis_DataChanged.
        /// </summary>
        public override void ResetAxis()
        {
            base.ResetAxis();

            Gigasoft.ProEssentials.Api.PEvsetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fWORKINGZOOMFACTOR, (float)1, 1);
            Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_bZOOMMODE, 0);
            mChartAxis.ChangeAndPublishData(-this.DefaultRange, this.DefaultRange, -this.DefaultRange, this.DefaultRange, this.DefaultRange, -this.DefaultRange, this.DefaultRange, -this.DefaultRange, this.DefaultRange, Action.ResetAxis);                    
        }

        /// <summary>
        /// Clears the zoom the same way ResetAxis does, then runs the DataChanged steps directly.
        /// The stored zoom window is always restored without rebuilding the image before the
        /// current value is redrawn.
        /// </summary>
        public override void UpdateChart()
        {
            Gigasoft.ProEssentials.Api.PEvsetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fWORKINGZOOMFACTOR, (float)1, 1);
            Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_bZOOMMODE, 0);
            this.UpdateAxes();
            CalculateYAxis();
            SetZoomWindow(false);
            UpdateCurrentValue();
        }

        #endregion

        #region misc
        public System.Drawing.Rectangle GetRectGraph()
        {
            return this.pepso1.PeFunction.GetRectGraph();
        }

        /// <summary>
        /// The rectangle of this control in its parent's coordinates, taken from Location and Size.
        /// </summary>
        public System.Drawing.Rectangle GetRect()
        {
            System.Drawing.Point point = this.Location;
            return new System.Drawing.Rectangle(point.X, this.Location.Y, this.Size.Width, this.Size.Height);
        }
        #endregion

        #region contextmenu events
        override protected void OnCopyToClipboard(object sender, EventArgs e)
        {
            // The copy size is fixed at 10000 by 10000 and passed on to EmfToClipboard.
            Copy2Clipboard(10000, 10000);
        }
        /// <summary>
        /// Flips the checked state of the clicked item and turns zooming on or off to match. The
        /// sender must be a MenuItem.
        /// </summary>
        override protected void OnZoomMode(object sender, EventArgs e)
        {
            bool zoomMode = !(sender as MenuItem).Checked;
            (sender as MenuItem).Checked = zoomMode;
            if (zoomMode)
            {
                AllowZooming = true;
            }
            else
            {
                AllowZooming = false;
            }
        }

        /// <summary>
        /// Fits the axes to the current vector. The radius of the last point, which is the
        /// unclipped magnitude, becomes the symmetric range after the zoom is cleared. A radius of
        /// 2.5 publishes -2.5 to 2.5 on each range with an axis radius of 2.5; a radius of 0
        /// publishes an empty range.
        /// </summary>
        override protected void OnOptimize(object sender, EventArgs e)
        {
            double currentAmplitude = this.pepso1.PeData.Yii[this.subset, this.pepso1.PeData.Points - 1];
            Gigasoft.ProEssentials.Api.PEvsetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fWORKINGZOOMFACTOR, (float)1, 1);
            Gigasoft.ProEssentials.Api.PEnset(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_bZOOMMODE, 0);
            double axisRange = Math.Abs(currentAmplitude);
            mChartAxis.ChangeAndPublishData(-currentAmplitude * 1, currentAmplitude * 1, -currentAmplitude * 1, currentAmplitude * 1, axisRange, -currentAmplitude * 1, currentAmplitude * 1, -currentAmplitude * 1, currentAmplitude * 1, Action.Optimize);
        }
        override protected void OnResetAxes(object sender, EventArgs e)
        {
            ResetAxis();
        }

        override protected void OnCustomizeDialog(object sender, EventArgs e)
        {
            // Opens the control's customize dialog with all of its pages; this is reached only
            // from the enhanced context menu.
            this.pepso1.PeFunction.Dialog.Customize(Gigasoft.ProEssentials.Enums.PageIDs.FilCustomizerPagesAll);
        }

        #endregion

        #region toolmethods
        /// <summary>
        /// The radial maximum is the larger of the two axes' RadiusPolar values, and the minimum is
        /// pinned to 0.
        /// </summary>
        private void UpdateAxes()
        {
            this.pepso1.PeGrid.Configure.ManualMaxY = Math.Max(mChartAxis.YAxis.RadiusPolar, mChartAxis.XAxis.RadiusPolar);
            this.pepso1.PeGrid.Configure.ManualMinY = 0;
        }

        /// <summary>
        /// Updates the axes, redraws the current value, and invalidates this control and its
        /// children.
        /// </summary>
        private void UpdateAxesAndValue()
        {
            this.UpdateAxes();
            UpdateCurrentValue();
            this.Invalidate(true);
        }

        /// <summary>
        /// Sets the tick threshold to half the absolute X axis end: an end of 10 gives 5.
        /// ResetThreshold below uses the full value, 10.
        /// </summary>
        private void CalculateThreshold()
        {
            this.pepso1.PeGrid.Configure.PolarTickThreshold = Math.Abs(mChartAxis.XAxis.EndOrdered) / 2;
            this.pepso1.PeGrid.Configure.PolarLineThreshold = 0;
        }
        private void ResetThreshold()
        {
            this.pepso1.PeGrid.Configure.PolarTickThreshold = Math.Abs(mChartAxis.XAxis.EndOrdered);
            this.pepso1.PeGrid.Configure.PolarLineThreshold = 0;
        }

        /// <summary>
        /// A working factor of exactly 1 is returned unchanged. Any other value f becomes 2f + 1:
        /// the 0 written by an unzoomed SetZoomWindow gives 1, and 1.5 gives 4.
        /// </summary>
        protected double CalculateZoomFactorArrow()
        {
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fWORKINGZOOMFACTOR, ref m_fZoomFactorArrow);

            if (this.m_fZoomFactorArrow != 1)
            {
                this.m_fZoomFactorArrow = this.m_fZoomFactorArrow * 2;
                this.m_fZoomFactorArrow = this.m_fZoomFactorArrow + 1;
            }
            return m_fZoomFactorArrow;
        }

        #endregion

        #region events zoomtyp
        /// <summary>
        /// When the control zooms out, symmetric ±DefaultRange ranges are published with this chart
        /// as the source, and the current value is redrawn for the full view.
        /// </summary>
        private void pepso1_PeZoomOut(object sender, EventArgs e)
        {
            mChartAxis.ChangeAndPublishData(this, -this.DefaultRange, this.DefaultRange, -this.DefaultRange, this.DefaultRange, this.DefaultRange, -this.DefaultRange, this.DefaultRange, -this.DefaultRange, this.DefaultRange, Action.ZoomOut);
            this.UpdateCurrentValue();
        }

        /// <summary>
        /// After the control zooms in, its four zoom limits are read and published as left, right,
        /// top and bottom, with bottom being the top minus the height, under a ZoomIn action.
        /// Manual Y ticks are switched off while this happens and on again afterwards.
        /// </summary>
        private void pepso1_PeZoomIn(object sender, EventArgs e)
        {
            this.pepso1.PeGrid.Configure.ManualYAxisTicknLine = false;
            double left = 0;
            double right = 0;
            double top = 0;
            double bottom = 0;
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMINX, ref left);
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMINY, ref top);
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMAXX, ref right);
            Gigasoft.ProEssentials.Api.PEvgetW(this.pepso1.PeSpecial.HObject, V7PolarProps.PEP_fZOOMMAXY, ref bottom);
            Recangle currRect = new Recangle(top, left, bottom, right, Recangle.Angle.Deg);

            mChartAxis.ChangeAndPublishData(this, currRect.Left,currRect.Left + currRect.Width, currRect.Top, currRect.Top - currRect.Height, Action.ZoomIn);
            this.UpdateCurrentValue();
            this.pepso1.PeGrid.Configure.ManualYAxisTicknLine = true;
        }

        #endregion


        #region hotspot for zoomin and zoomout
        /// <summary>
        /// Hit-tests the mouse position on the control and returns the type of the hotspot found
        /// there.
        /// </summary>
        Gigasoft.ProEssentials.Enums.HotSpotType GetHotSpotType(MouseEventArgs e)
        {
            this.pepso1.PeFunction.GetHotSpot(e.X, e.Y);
            return this.pepso1.PeFunction.GetHotSpotData().Type;
        }
        #endregion

        #region Diagram Changed

        /// <summary>
        /// Only stored and returned by DiagramChanged; this class never reads it for drawing.
        /// </summary>
        private bool mDiagramChanged = false;

        public override bool DiagramChanged
        {
            get { return mDiagramChanged; }
            set { mDiagramChanged = value; }
        }
        #endregion
    }
}
