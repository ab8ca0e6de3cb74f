using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.EventArg;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Chart;
using Velteto.BodeAnalyzer.BodeCommon.Graphics;
using Velteto.BodeAnalyzer.BodeCommon.Vector;
using Velteto.Chart.Comments;
using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.Chart
{
    /// <summary>
    /// Renders a vector in a cartesian chart.
    /// </summary>
    public class ChartVectorCartesian : BaseVector, IChart
    {
        #region Private member

        /// <summary>
        /// The pages shown in the customize dialog.
        /// </summary>
        private const Gigasoft.ProEssentials.Enums.PageIDs CustomizeDialogPages = (Gigasoft.ProEssentials.Enums.PageIDs)2935;

        /// <summary>
        /// The points of the indicator polygon.
        /// </summary>
        private Vector3[] polygonPoints;

        /// <summary>
        /// The indicator polygon.
        /// </summary>
        private IndicatorPolygon indicatorPolygon;

        /// <summary>
        /// The context menu.
        /// </summary>
        private System.Windows.Forms.ContextMenu mContextMenu;

        /// <summary>
        /// The pe go.
        /// </summary>
        private Hugo pesgo1;

        /// <summary>
        /// The grid aspect ratio.
        /// </summary>
        private float gridAspect;

        /// <summary>
        /// The size left right cursor.
        /// </summary>
        private Cursor SizeLeftRight;

        /// <summary>
        /// The size up down cursor.
        /// </summary>
        private System.Windows.Forms.Cursor SizeUpDown;

        #endregion

        #region IChart members

        /// <summary>
        /// Gets the reference resistance.
        /// </summary>
        public virtual double ReferenceResistance
        {
            // This chart has no reference resistance, so it returns NaN.
            get { return double.NaN;  }
        }

        /// <summary>
        /// Gets the type of the x axis.
        /// </summary>
        public virtual XAxisType XAxisType
        {
            get { return XAxisType.Frequency; }
        }

        /// <summary>
        /// Gets the x names.
        /// </summary>
        public virtual System.Collections.Generic.IList<string> XNames
        {
            get
            {
                // No named or series data is exposed; the single point lives in the chart arrays.
                return null;
            }
        }

        /// <summary>
        /// Gets the y names.
        /// </summary>
        public virtual System.Collections.Generic.IList<string> YNames
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the x values.
        /// </summary>
        public virtual System.Collections.Generic.IList<System.Collections.Generic.IList<double>> XValues
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the y values.
        /// </summary>
        public virtual System.Collections.Generic.IList<System.Collections.Generic.IList<double>> YValues
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IChart members methods to be implemented

        /// <summary>
        /// Gets or sets a value indicating whether [avoid fully refresh].
        /// </summary>
        /// <value>
        /// <c>true</c> if [avoid fully refresh]; otherwise, <c>false</c>.
        /// </value>
        public bool AvoidFullyRefresh
        {
            get { throw new NotImplementedException("AvoidFullyRefresh"); }
            set { throw new NotImplementedException("AvoidFullyRefresh"); }
        }

        /// <summary>
        /// Fully refreshes the chart.
        /// </summary>
        public void FullyRefreshNew()
        {
            throw new NotImplementedException("FullyRefresh");
        }

        /// <summary>
        /// Gets a value indicating whether this instance has right axis.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has right axis; otherwise, <c>false</c>.
        /// </value>
        public bool HasRightAxis
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the optimizer.
        /// </summary>
        /// <value>
        /// The optimizer.
        /// </value>
        public Velteto.Chart.Optimizer.IOptimizer Optimizer
        {
            get { throw new NotImplementedException("Optimizer"); }
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="subset">The subset.</param>
        /// <param name="array">The array.</param>
        /// <returns>
        /// The updated value
        /// </returns>
        public System.Array UpdateValue(short subset, System.Array array)
        {
            throw new NotImplementedException("UpdateValue");
        }

        /// <summary>
        /// Gets the y axis bottom.
        /// </summary>
        /// <param name="traceNumber">The trace number.</param>
        public double GetYAxisBottom(int traceNumber)
        {
            throw new NotImplementedException("GetYAxisBottom");
        }

        /// <summary>
        /// Gets the y axis top.
        /// </summary>
        /// <param name="traceNumber">The trace number.</param>
        public double GetYAxisTop(int traceNumber)
        {
            throw new NotImplementedException("GetYAxisTop");
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartVectorCartesian"/> class.
        /// </summary>
        /// <param name="diagScale">The diag scale.</param>
        /// <param name="diagName">The diag name.</param>
        public ChartVectorCartesian(IDiagScale diagScale, string diagName)
            : base(diagScale, diagName)
        {
            // pesgo1 is created inside InitializeComponent, so every chart property set below
            // depends on this call coming first.
            this.InitializeComponent();

            // Annotation text is not moved aside, so the arrow polygon stays exactly at its
            // coordinates.
            this.pesgo1.PeAnnotation.Graph.TextDodge = 0;

            this.pesgo1.PeUserInterface.HotSpot.GraphAnnotation = Gigasoft.ProEssentials.Enums.AnnotationHotSpot.Always;
            this.InitChartFirstTime();

            mChartAxis.DataChanged += new ChartAxis.NotifyObserversHandler(mChartAxis_DataChanged);
            pesgo1.MouseMove += new MouseEventHandler(pesgo1_MouseMove);
        }

        /// <summary>
        /// Handles the DataChanged event of the mChartAxis control.
        /// </summary>
        /// <param name="objNotToBePublished">The obj not to be published.</param>
        /// <param name="currentAction">The current action.</param>
        private void mChartAxis_DataChanged(object objNotToBePublished, Action currentAction)
        {
            UpdateAxes();
            // Only a deserialized axis change restores the zoom window. No reinitialisation is
            // done here because UpdateCurrentValue redraws anyway.
            if (currentAction == Action.Serialization)
            {
                SetZoomWindow(false);
            }
            // Redraws the last measurement so its clipping matches the new axes.
            this.UpdateCurrentValue();
        }

        /// <summary>
        /// Gets or sets the rendering engine.
        /// </summary>
        /// <value>The rendering engine.</value>
        public override ChartConstantsEnums.ChartRenderEngine RenderingEngine
        {
            get 
            {
                return RenderEngineConverter(this.pesgo1.PeConfigure.RenderEngine);
            }
            set
            {
                // The grid bands are reapplied only when the engine actually changes, because the
                // new engine is set directly on the chart.
                if (this.pesgo1.PeConfigure.RenderEngine != RenderEngineConverter(value))
                {
                    this.pesgo1.PeConfigure.RenderEngine = RenderEngineConverter(value);
                    this.SetGridBandsAndGridColor();
                }
            }
        }

        /// <summary>
        /// Initializes the chart only called once when the <see cref="Velteto.Chart.ChartVectorCartesian"/> control is instantiated.
        /// </summary>
        public override void InitChartFirstTime()
        {
            // User painting with double buffering is enabled before the first InitChart render.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.InitChart();
        }

        /// <summary>
        ///  Initializes the Chart.
        /// </summary>
        /// <remarks>
        /// Several chart attributes are set or use to be the same, especially in polar diagram. This set of attributes is centralized here.
        /// </remarks>
        public override void InitChart()
        {
            #region Setting Grid control properties

            // This zoom style is set once here. Whether the user may zoom at all is controlled by
            // AllowZooming.
            this.pesgo1.PeUserInterface.Allow.ZoomStyle = Gigasoft.ProEssentials.Enums.ZoomStyle.Ro2Not;

            // The chart always has exactly one subset at index 0.
            this.pesgo1.PeData.Subsets = 1;
            this.subset = 0;

            // Four points: origin, clipped start, clipped end and the raw value (see DrawVector).
            this.pesgo1.PeData.Points = 4;

            this.pesgo1.PeUserInterface.HotSpot.Axis = true;

            this.pesgo1.PeGrid.Configure.ManualScaleControlY = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
            this.pesgo1.PeGrid.Configure.ManualMinY = this.mChartAxis.YAxis.StartOrdered;
            this.pesgo1.PeGrid.Configure.ManualMaxY = this.mChartAxis.YAxis.EndOrdered;

            this.pesgo1.PeGrid.Configure.ManualScaleControlX = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
            this.pesgo1.PeGrid.Configure.ManualMinX = this.mChartAxis.XAxis.StartOrdered;
            this.pesgo1.PeGrid.Configure.ManualMaxX = this.mChartAxis.XAxis.EndOrdered;

            // The ratio computed here is replaced right away by 1, which is the aspect later
            // reapplied on every zoom.
            this.gridAspect = (float)(this.pesgo1.PeGrid.Configure.ManualMaxY / this.pesgo1.PeGrid.Configure.ManualMaxX);
            this.gridAspect = 1;

            this.pesgo1.PeGrid.Option.GridAspect = this.gridAspect;
            this.pesgo1.PeAnnotation.Show = true;

            //setting the cartesian user interface
            this.pesgo1.PeUserInterface.Allow.ZoomInterfaceOnly = Gigasoft.ProEssentials.Enums.ZoomInterfaceOnly.Normal;
            // All four points start at zero, so UpdateCurrentValue before the first measurement
            // finds a zero vector and draws no arrow.
            this.pesgo1.PeData.X[0, 0] = 0f;
            this.pesgo1.PeData.X[0, 1] = 0f;
            this.pesgo1.PeData.X[0, 2] = 0f;
            this.pesgo1.PeData.X[0, 3] = 0f;

            this.pesgo1.PeData.Y[0, 0] = 0f;
            this.pesgo1.PeData.Y[0, 1] = 0f;
            this.pesgo1.PeData.Y[0, 2] = 0f;
            this.pesgo1.PeData.Y[0, 3] = 0f;

            #endregion
            #region Setting format control properties

            this.pesgo1.PeColor.BitmapGradientMode = false;
            this.pesgo1.PeColor.QuickStyle = Gigasoft.ProEssentials.Enums.QuickStyle.MediumShadow;

            // The export DPI, screen DPI and large font settings are kept together.
            this.pesgo1.PeUserInterface.Dialog.ExportImageDpi = 300;//needed for xml-scaling
            this.pesgo1.PeSpecial.DpiX = 300; //needed for xml-scaling
            this.pesgo1.PeSpecial.DpiY = 300; //needed for xml-scaling
            this.pesgo1.PeUserInterface.Dialog.ExportImageLargeFont = true; //needed for xml-scaling

            this.pesgo1.PeConfigure.AntiAliasText = true;
            this.pesgo1.PeConfigure.AntiAliasGraphics = true;
            // Title with area for the multi functional menu
            this.pesgo1.PeString.MainTitle = " ";
            this.pesgo1.PeString.SubTitle = "";

            string xUnit = mChartAxis.XAxis.Unit;
            string yUnit = mChartAxis.YAxis.Unit;

            this.pesgo1.PeString.XAxisLabel = xUnit;
            this.pesgo1.PeString.YAxisLabel = yUnit;
            this.pesgo1.PeUserInterface.Dialog.RandomPointsToExport = true;
            this.pesgo1.PeUserInterface.Allow.FocalRect = false;
            this.pesgo1.PePlot.Allow.Bar = false;
            this.pesgo1.PeUserInterface.Allow.Popup = false;
            this.pesgo1.PeConfigure.PrepareImages = true;
            this.pesgo1.PeConfigure.CacheBmp = true;
            this.pesgo1.PePlot.Method = Gigasoft.ProEssentials.Enums.SGraphPlottingMethod.Line;


            this.pesgo1.PePlot.SubsetColors[0] = Color.Black;
            // no shadows for lines for better clipboard results
            this.pesgo1.PePlot.Option.LineShadows = false;
            this.pesgo1.PePlot.Option.GradientBars = 8;

            // no shadows for text
            this.pesgo1.PeConfigure.TextShadows = Gigasoft.ProEssentials.Enums.TextShadows.BoldText;
            // no italic or bold in general
            this.pesgo1.PeFont.MainTitle.Bold = true;
            this.pesgo1.PeFont.SubTitle.Bold = true;
            this.pesgo1.PeFont.Label.Bold = false;
            this.pesgo1.PeFont.Label.Font = "Arial";

            // no dynamic window resizing
            this.pesgo1.PeFont.FontSize = Gigasoft.ProEssentials.Enums.FontSize.Medium;
            this.pesgo1.PeFont.Fixed = true;
            this.pesgo1.PeFont.SizeAxisLabelCntl = 1.3f;
            pesgo1.PeFont.SizeGridNumberCntl = 1.0f;

            // This tick color is overridden further down by mGridLineColor.
            this.pesgo1.PeColor.TickColor = this.GridLineColor;
            this.pesgo1.PeColor.AxisBackColor = Color.White; //NECESSARY TO AVOID BORDER

            this.pesgo1.PeGrid.Style = Gigasoft.ProEssentials.Enums.GridStyle.Thin;
            this.pesgo1.PeColor.GraphForeground = this.mGridLineColor;
            this.pesgo1.PeConfigure.BorderTypes = Gigasoft.ProEssentials.Enums.TABorder.SingleLine;
            this.pesgo1.PeColor.Desk = SystemColors.Control;

            // adding the cross lines for the history view controls
            this.pesgo1.PeAnnotation.Line.YAxis[0] = 0;
            this.pesgo1.PeAnnotation.Line.YAxisType[0] = Gigasoft.ProEssentials.Enums.LineAnnotationType.ThinSolid;
            this.pesgo1.PeAnnotation.Line.YAxisColor[0] = Color.Black;
            this.pesgo1.PeAnnotation.Line.XAxis[0] = 0;
            this.pesgo1.PeAnnotation.Line.XAxisType[0] = Gigasoft.ProEssentials.Enums.LineAnnotationType.ThinSolid;
            this.pesgo1.PeAnnotation.Line.XAxisColor[0] = Color.Black;
            #endregion
            #region Setting axis properties

            this.pesgo1.PePlot.Option.NullDataGaps = false;
            // A value of exactly -9999 on either axis is the chart's null marker.
            this.pesgo1.PeData.NullDataValue = -9999d;
            this.pesgo1.PeData.NullDataValueX = -9999d;
            this.pesgo1.PeData.UsingXDataii = true;
            this.pesgo1.PeData.UsingYDataii = true;
            #endregion
            this.pesgo1.PeColor.GraphBackground = System.Drawing.Color.White;
            this.InitMenu();

            this.pesgo1.PeSpecial.CustomParms = false;
            this.pesgo1.PeUserInterface.Allow.Customization = false; //required to save legend settings

            // The long-tick options set here are switched off again below by ShowTickGridlines =
            // false.
            this.pesgo1.PeGrid.Option.YAxisLongTicks = true; //required for point only at grid lines - not at grids
            this.pesgo1.PeGrid.Option.XAxisLongTicks = true; //required for point only at grid lines - not at grids

            //set the axis visibility
            this.pesgo1.PeGrid.Option.ShowXAxis = Gigasoft.ProEssentials.Enums.ShowAxis.All;
            this.pesgo1.PeGrid.Option.ShowTickMarkTX = Gigasoft.ProEssentials.Enums.ShowTickMarks.Inside;
            this.pesgo1.PeGrid.Option.ShowTickMarkX = Gigasoft.ProEssentials.Enums.ShowTickMarks.Inside;
            this.pesgo1.PeGrid.Option.ShowTickMarkRY = Gigasoft.ProEssentials.Enums.ShowTickMarks.Inside;
            this.pesgo1.PeGrid.Option.ShowTickMarkY = Gigasoft.ProEssentials.Enums.ShowTickMarks.Inside;
            this.pesgo1.PeColor.TickColor = this.mGridLineColor;

            this.pesgo1.PePlot.Option.Clipping = true;

            this.pesgo1.PeUserInterface.HotSpot.Axis = false;

            // Reapplied after every render engine change and every grid or tick color change as
            // well.
            this.SetGridBandsAndGridColor();

            // The overload table is set up once here, so an existing overload text is shown before
            // the first value arrives.
            this.DrawOverload(0);
            LabelFontSize = ChartConstantsEnums.LabelFontSize.Medium;
            ShowTickGridlines = false;
            LabelFontSize = ChartConstantsEnums.LabelFontSize.Medium;
            ShowTickGridlines = false;
            // Reinitialised and refreshed last, after all properties are set.
            this.pesgo1.PeFunction.ReinitializeResetImage();
            this.pesgo1.Refresh();
        }

        /// <summary>
        /// Inits the menu.
        /// </summary>
        protected override void InitMenu()
        {
            // first cancel standard context menu
            this.pesgo1.PeUserInterface.Allow.Popup = false;
            this.pesgo1.PeUserInterface.Menu.Show = false;

            // The menu is built from EnhancedChartOptions at init time. Later changes to that
            // option need InitMenu to run again.
            this.mContextMenu = this.CreateContextMenu(this.EnhancedChartOptions);
            this.ContextMenu = this.mContextMenu;
            // Zooming starts off and is enabled only through the Zoom Mode menu item.
            this.AllowZooming = false;
        }

        /// <summary>
        /// Creates the context menu.
        /// </summary>
        /// <param name="enhancedChartOptions">if set to <c>true</c> [enhanced chart options].</param>
        /// <returns>
        /// The context menu.
        /// </returns>
        private System.Windows.Forms.ContextMenu CreateContextMenu(bool enhancedChartOptions = false)
        {
            System.Windows.Forms.ContextMenu new_contextMenu = new System.Windows.Forms.ContextMenu();

            // Zoom mode is the first menu item.
            MenuItem newMenuItem = new MenuItem(LocalizedStrings.menuItemZoomMode, new System.EventHandler(this.OnZoomMode));
            new_contextMenu.MenuItems.Add(newMenuItem);
            newMenuItem = new MenuItem(LocalizedStrings.menuItemOptimize, new System.EventHandler(this.OnOptimize));
            new_contextMenu.MenuItems.Add(newMenuItem);
            newMenuItem = new MenuItem(LocalizedStrings.menuItemResetAxes, new System.EventHandler(this.OnResetAxes));
            new_contextMenu.MenuItems.Add(newMenuItem);
            newMenuItem = new MenuItem(LocalizedStrings.menuItemSeparator);
            new_contextMenu.MenuItems.Add(newMenuItem);
            newMenuItem = new MenuItem(LocalizedStrings.menuItemGridPolar, new System.EventHandler(this.OnDiagramChanged));
            new_contextMenu.MenuItems.Add(newMenuItem);
            newMenuItem = new MenuItem(LocalizedStrings.menuItemSeparator);
            new_contextMenu.MenuItems.Add(newMenuItem);
            newMenuItem = new MenuItem(LocalizedStrings.menuItemCopy, new System.EventHandler(this.OnCopyToClipboard));
            new_contextMenu.MenuItems.Add(newMenuItem);
            newMenuItem = new MenuItem(LocalizedStrings.menuItemCopyWithSettings, new System.EventHandler(this.OnCopyToClipboardAdvanced));
            new_contextMenu.MenuItems.Add(newMenuItem);
            // Customize is offered only with enhanced options, after its own separator.
            if (enhancedChartOptions)
            {
                newMenuItem = new MenuItem(LocalizedStrings.menuItemSeparator);
                new_contextMenu.MenuItems.Add(newMenuItem);
                newMenuItem = new MenuItem(LocalizedStrings.menuItemCustomize, new System.EventHandler(this.OnCustomizeDialog));
                new_contextMenu.MenuItems.Add(newMenuItem);
            }

            return new_contextMenu;
        }

        /// <summary>
        /// Gets the X unit for the current chart.
        /// </summary>
        private string XUnit
        {
            get
            {
                return this.mChartAxis.XAxis.Unit;
            }

        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="result">The result to plot.</param>
        public override void UpdateValue(ComplexUI result)
        {
            // Real part goes on X and imaginary part on Y.
            this.UpdateValue(subset, result.Real, result.Imag);
        }

        /// <summary>
        /// Updates the current value.
        /// </summary>
        protected override void UpdateCurrentValue()
        {
            // The last point, index Points - 1, holds the unclipped value.
            double x = this.pesgo1.PeData.Xii[subset, this.pesgo1.PeData.Points - 1];
            double y = this.pesgo1.PeData.Yii[subset, this.pesgo1.PeData.Points - 1];
            this.UpdateValue(subset, x, y);
        }

        /// <summary>
        /// Resets the axis.
        /// </summary>
        public override void ResetAxis()
        {
            base.ResetAxis();
            this.pesgo1.PeGrid.Zoom.Mode = false;
            // Both axes go back to the symmetric range -DefaultRange..DefaultRange, and zoom mode
            // is cleared before the change is published.
            this.mChartAxis.ChangeAndPublishData(-DefaultRange, DefaultRange, -DefaultRange, DefaultRange, DefaultRange, true, Action.ResetAxis);
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the label font size.
        /// </summary>
        /// <value>The label font size.</value>
        public override ChartConstantsEnums.LabelFontSize LabelFontSize
        {
            get
            {
                return ConvertLabelFontSize(this.pesgo1.PeFont.FontSize);
            }
            set
            {
                this.pesgo1.PeFont.FontSize = ConvertLabelFontSize(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show tick gridlines].
        /// </summary>
        /// <value><c>true</c> if [show tick gridlines]; otherwise, <c>false</c>.</value>
        public override bool ShowTickGridlines
        {
            get
            {
                return this.pesgo1.PeGrid.Option.XAxisLongTicks;
            }
            set
            {
                // Both axes are always switched together. The getter reads only X.
                this.pesgo1.PeGrid.Option.YAxisLongTicks = value;
                this.pesgo1.PeGrid.Option.XAxisLongTicks = value;
            }
        }

        /// <summary>
        /// Gets the type of the chart.
        /// </summary>
        /// <value>The type of the chart.</value>
        public override ChartConstantsEnums.BodeChartTypes ChartType
        {
            get { return ChartConstantsEnums.BodeChartTypes.SingleFrequencyCartesian; }
        }
        #endregion
        #region private members implemented in this class

        /// <summary>
        /// Draws the vector.
        /// </summary>
        /// <param name="startIndex">Index of the start.</param>
        /// <param name="subSet">The subset.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>The index of the next structure in the ProEssentials structure array.</returns>
        private int DrawVector(int startIndex, int subSet, double x, double y, double zoomFactor)
        {
            // add to fixed structure - set start point & endpoint
            // get zoom axis safely

            #region Clip line segment of origin and vector point to bounding rectangle

            double zminY = this.pesgo1.PeGrid.Zoom.MinY;
            double zmaxY = this.pesgo1.PeGrid.Zoom.MaxY;

            double zminX = this.pesgo1.PeGrid.Zoom.MinX;
            double zmaxX = this.pesgo1.PeGrid.Zoom.MaxX;

            LiangBarskyClipping lbc = new LiangBarskyClipping();
            lbc.SetBoundingRectangle(zminX, zminY, zmaxX, zmaxY);

            double clipStartX = 0;
            double clipStartY = 0;

            double clipEndX = x;
            double clipEndY = y;
            // Only the segment from the origin to (x, y) is clipped. For example, with a zoom
            // window of -1..1 on both axes and a vector (2, 0), the clipped end becomes (1, 0).
            lbc.ClipLine(ref clipStartX, ref clipStartY, ref clipEndX, ref clipEndY);
            #endregion

            // Index 0 is always the origin, so the line starts at zero even when the origin lies
            // outside the zoom window.
            this.pesgo1.PeData.Xii[subSet, startIndex] = 0;
            this.pesgo1.PeData.Yii[subSet, startIndex] = 0;
            startIndex += 1;
            this.pesgo1.PeData.Xii[subset, startIndex] = clipStartX;
            this.pesgo1.PeData.Yii[subset, startIndex] = clipStartY;

            startIndex += 1;

            // Indices 1 and 2 hold the clipped segment. Together with indices 0 and 3 this fills
            // exactly the four points set in InitChart, so PeData.Points must stay 4.
            this.pesgo1.PeData.Xii[subset, startIndex] = clipEndX;
            this.pesgo1.PeData.Yii[subset, startIndex] = clipEndY;
            startIndex += 1;

            //a bit redundant but needed to show the vector when the point is outside the viewport
            this.pesgo1.PeData.Xii[subSet, startIndex] = x;
            this.pesgo1.PeData.Yii[subSet, startIndex] = y;
            startIndex += 1;

            // Returns startIndex + 4.
            return startIndex;
        }

        /// <summary>
        /// Draws the overload text table.
        /// </summary>
        /// <param name="startIndex">Index of the start.</param>
        /// <returns>The index of the next structure in the ProEssentials structure array.</returns>
        public override int DrawOverload(int startIndex)
        {
            // These table settings are reset on every call, whether or not a text is shown.
            this.pesgo1.PeAnnotation.Table.Working = 1;
            this.pesgo1.PeAnnotation.Table.FontSizeFixed = true;
            this.pesgo1.PeAnnotation.Table.TextSize = 220;
            this.pesgo1.PeAnnotation.Table.TextMode = false;

            // drawing the overload table only if needed
            if (!string.IsNullOrEmpty(this.overloadText))
            {
                this.pesgo1.PeAnnotation.Table.FontSizeFixed = true;
                this.pesgo1.PeAnnotation.Table.Show = true;
                this.pesgo1.PeAnnotation.Table.Location = Gigasoft.ProEssentials.Enums.SGraphTALocation.ClientArea;
                // The image is reinitialised first so that GetRectGraph returns the current plot
                // rectangle.
                this.pesgo1.PeFunction.ReinitializeResetImage();
                Rectangle r = this.pesgo1.PeFunction.GetRectGraph();
                this.pesgo1.PeAnnotation.Table.X = r.Left + 5;
                // The table sits 5 px from the left and 8 px below the vertical middle of the
                // plot. For example, top 20 and bottom 220 give Y = 128.
                this.pesgo1.PeAnnotation.Table.Y = (int)((r.Top + r.Bottom) / 2.0) + 8;
                this.pesgo1.PeAnnotation.Table.BackColor = Color.Transparent;
                this.pesgo1.PeAnnotation.Table.HeaderRows = 0;
                this.pesgo1.PeAnnotation.Table.HeaderColumn = false;
                this.pesgo1.PeAnnotation.Table.Border = Gigasoft.ProEssentials.Enums.TABorder.NoBorder;
                this.pesgo1.PeAnnotation.Table.Moveable = Gigasoft.ProEssentials.Enums.TAMoveable.None;
                this.pesgo1.PeAnnotation.Table.Rows = 1;
                this.pesgo1.PeAnnotation.Table.Columns = 1;
                // Text size follows the control width. For example, a width of 600 gives 400.
                this.pesgo1.PeAnnotation.Table.TextSize = (int)((double)this.Width / 1.5);
                this.pesgo1.PeAnnotation.Table.Justification[0, 0] = Gigasoft.ProEssentials.Enums.TAJustification.Left;
                this.pesgo1.PeAnnotation.Table.Color[0, 0] = Color.Red;
                this.pesgo1.PeAnnotation.Table.Text[0, 0] = this.overloadText;
                this.pesgo1.PeAnnotation.Table.Width = r.Width;
                int colWidth = this.pesgo1.PeAnnotation.Table.ColumnWidth[0];
            }
            else
            {
                this.pesgo1.PeAnnotation.Table.Show = false;
            }

            // Only table annotations are used here, so the index comes back unchanged.
            return startIndex;
        }

        /// <summary>
        /// Draws the arrow.
        /// </summary>
        /// <param name="startIndex">Index of the start.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>The index of the next structure in the ProEssentials structure array.</returns>
        private int DrawArrow(int startIndex, double x, double y, double zoomFactor)
        {
            // Created lazily on the first nonzero vector and reused for every later update.
            if (this.indicatorPolygon == null)
            {
                this.indicatorPolygon = new IndicatorPolygon();
            }

            Vector3 currentPosition = new Vector3(x, y, 0);
            // The polygon must provide at least three points. Element 0 is not used; the tip comes
            // from x, y instead.
            this.polygonPoints = indicatorPolygon.getArrowPolygon(currentPosition, zoomFactor);

            // Three annotations form one filled arrow head: StartPoly at the tip, one
            // AddPolyPoint, and EndPolygon to close it. They occupy annotation slots startIndex to
            // startIndex + 2.
            this.pesgo1.PeAnnotation.Graph.X[startIndex] = x;
            this.pesgo1.PeAnnotation.Graph.Y[startIndex] = y;
            this.pesgo1.PeAnnotation.Graph.Type[startIndex] = (int)Gigasoft.ProEssentials.Enums.GraphAnnotationType.StartPoly;
            this.pesgo1.PeAnnotation.Graph.Color[startIndex] = Color.Black;
            this.pesgo1.PeAnnotation.Graph.Text[startIndex] = System.String.Empty;

            startIndex += 1;

            this.pesgo1.PeAnnotation.Graph.X[startIndex] = this.polygonPoints[1].X;
            this.pesgo1.PeAnnotation.Graph.Y[startIndex] = this.polygonPoints[1].Y;
            this.pesgo1.PeAnnotation.Graph.Type[startIndex] = (int)Gigasoft.ProEssentials.Enums.GraphAnnotationType.AddPolyPoint;
            this.pesgo1.PeAnnotation.Graph.Color[startIndex] = Color.Black;
            this.pesgo1.PeAnnotation.Graph.Text[startIndex] = System.String.Empty;
            startIndex += 1;
            this.pesgo1.PeAnnotation.Graph.X[startIndex] = this.polygonPoints[2].X;
            this.pesgo1.PeAnnotation.Graph.Y[startIndex] = this.polygonPoints[2].Y;
            this.pesgo1.PeAnnotation.Graph.Type[startIndex] = (int)Gigasoft.ProEssentials.Enums.GraphAnnotationType.EndPolygon;
            this.pesgo1.PeAnnotation.Graph.Color[startIndex] = Color.FromArgb(255, 0, 0, 0);
            this.pesgo1.PeAnnotation.Graph.Text[startIndex] = System.String.Empty;

            startIndex += 1;

            return startIndex;
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="subset">The subset.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        private void UpdateValue(int subset, double x, double y)
        {
            try
            {
                int startIndex = 0;
                double zoomFactor = 1;

                // only draw if there is a vector to draw
                if (x != 0 || y != 0)
                {
                    // The same zoom factor is passed to both the line and the arrow so the arrow
                    // head scales with the current zoom.
                    zoomFactor = this.CalculateZoomFactor();

                    startIndex = this.DrawVector(startIndex, subset, x, y, zoomFactor);
                    startIndex = this.DrawArrow(startIndex, x, y, zoomFactor);
                }

                // Runs on every update, so the overload text appears or disappears together with
                // the new value.
                startIndex = this.DrawOverload(startIndex);

                //function must be the same as in Initalisaiton to update the values
                this.pesgo1.PeFunction.ReinitializeResetImage();

                this.pesgo1.Refresh();
            }
            catch (System.ArgumentOutOfRangeException msg)
            {
                Trace.WriteLine("ChartVectorCartesian: " + msg.Message);
            }
        }

        #endregion

        #region private members to be implemented

        public int EquivalentCircuitImp
        {
            get { throw new NotImplementedException(); }
        }

        public int EquivalentCircuitAdm
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Handles the PeCustomMenu event of the pesgo1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Gigasoft.ProEssentials.EventArg.CustomMenuEventArgs"/> instance containing the event data.</param>
        public void pesgo1_PeCustomMenu(object sender, CustomMenuEventArgs e)
        {
            this.PeCustomMenu(sender, e);
        }

        /// <summary>
        /// Gets the zoom window.
        /// </summary>
        /// <returns></returns>
        public override Recangle GetZoomWindow()
        {
            // A zoom of exactly 0..100 on both axes is treated as no zoom window and yields null.
            // Callers must handle null.
            if (this.pesgo1.PeGrid.Zoom.MaxY == 100d && this.pesgo1.PeGrid.Zoom.MaxX == 100d
               && this.pesgo1.PeGrid.Zoom.MinX == 0d && this.pesgo1.PeGrid.Zoom.MinY == 0d)
            {
                return null;
            }

            // The rectangle is built from the top-left corner (MaxY, MinX) plus width and height.
            // For example, X -2..3 and Y -1..4 give top 4, left -2, width 5, height 5.
            Recangle actualZoomWindow = new Recangle(this.pesgo1.PeGrid.Zoom.MaxY, this.pesgo1.PeGrid.Zoom.MinX,
                                            this.pesgo1.PeGrid.Zoom.MaxX - this.pesgo1.PeGrid.Zoom.MinX,
                                            this.pesgo1.PeGrid.Zoom.MaxY - this.pesgo1.PeGrid.Zoom.MinY);
            return actualZoomWindow;
        }

        /// <summary>
        /// Sets a zoom window and reinitializes it if needed.
        /// </summary>
        /// <param name="reinitImage">if set to <c>true</c> [reinit image].</param>
        protected override void SetZoomWindow(bool reinitImage)
        {
            // false is specified for cartesian
            if (mChartAxis.Zoomed)
            {
                this.pesgo1.PeGrid.Zoom.Mode = true;
                this.pesgo1.PeGrid.Zoom.MinX = mChartAxis.XViewPort.Start;
                this.pesgo1.PeGrid.Zoom.MaxX = mChartAxis.XViewPort.End;
                // Y viewport start and end may come in either order, so they are sorted here. X is
                // taken in the order stored.
                this.pesgo1.PeGrid.Zoom.MaxY = Math.Max(mChartAxis.YViewPort.Start, mChartAxis.YViewPort.End);
                this.pesgo1.PeGrid.Zoom.MinY = Math.Min(mChartAxis.YViewPort.Start, mChartAxis.YViewPort.End);
            }
            else
            {
                this.pesgo1.PeGrid.Zoom.Mode = false;
            }
            // Callers that refresh right afterwards pass false to avoid rendering twice.
            if (reinitImage)
            {
                this.pesgo1.PeFunction.ReinitializeResetImage();

                this.pesgo1.Refresh();
            }
        }

        /// <summary>
        /// Sets a zoom window.
        /// </summary>
        protected override void SetZoomWindow()
        {
            this.SetZoomWindow(true);
        }

        /// <summary>
        /// Refreshes the diagram.
        /// </summary>
        public override void Refresh()
        {
            this.pesgo1.PeFunction.ReinitializeResetImage();
            this.pesgo1.Refresh();
        }

        /// <summary>
        /// Updates a chart.
        /// </summary>
        public override void UpdateChart()
        {
            // Order matters: axes first, then zoom, then the value, because DrawVector clips
            // against the zoom window read at draw time.
            this.UpdateAxes();
            this.SetZoomWindow(false); // false is specified for cartesian
            this.UpdateCurrentValue();
        }

        /// <summary>
        /// Copies the current chart to the clipboard.
        /// </summary>
        /// <param name="width">The width of the bitmap.</param>
        /// <param name="height">The height of the bitmap.</param>
        public override void Copy2Clipboard(int width, int height)
        {
            // Save actual rendering values to restore for future renderings (buffer).
            bool actualClippingValue = this.pesgo1.PePlot.Option.Clipping;
            bool actualUnicodeAlternativChars = this.UseUnicodeAlternativeChars;
            Color actualDeskColor = this.pesgo1.PeColor.Desk;
            bool oldLineStyle = this.ChartClipboardChangeLineType;
            // The clipboard image uses a transparent desk, the clipboard font scaling and the
            // clipboard gridline color.
            this.ChangeChartStyleForClipboard(true,
                                         true,
                                         Color.Transparent,
                                         Convert.ToSingle(CommonSettings.Instance.ChartClipboardFontScalingFactor),
                                         this.pesgo1.GetDpiXFactor100Percent(),
                                         oldLineStyle,
                                         CommonSettings.Instance.ChartClipboardGridlineColor,
                                         CommonSettings.Instance.ChartClipboardGridlineColor);

            // The EMF is produced between the two style changes. An exception here would skip the
            // restore below.
            this.pesgo1.PeFunction.Image.EmfToClipboard(width, height, Gigasoft.ProEssentials.Enums.EmfType.EmfPlusOnly, Gigasoft.ProEssentials.Enums.EmfDC.OriginalFile, false);

            // Restore actual rendering style. (buffer)
            this.ChangeChartStyleForClipboard(actualClippingValue,
                                         actualUnicodeAlternativChars,
                                         actualDeskColor,
                                         1,
                                         this.pesgo1.GetDpiXScalingFactor(),
                                         false,
                                         this.mGridLineColor,
                                         this.mTickColor);
        }

        /// <summary>
        /// Changes the chart settings to generate a proper clipboard image.
        /// </summary>
        /// <param name="clipping">if set to <c>true</c> [clipping].</param>
        /// <param name="useUnicode">if set to <c>true</c> [use unicode].</param>
        /// <param name="deskColor">Color of the desk.</param>
        /// <param name="fontScalingFactor">The font scaling factor.</param>
        /// <param name="dpiFontScalingFactor">The DPI font scaling factor.</param>
        /// <param name="subsetLineTypesForClipboard">if set to <c>true</c> [subset line types for clipboard].</param>
        /// <param name="gridlineColor">Color of the grid lines.</param>
        /// <param name="tickColor">Color of the ticks.</param>
        protected override void ChangeChartStyleForClipboard(bool clipping, bool useUnicode, Color deskColor, float fontScalingFactor, float dpiFontScalingFactor, bool subsetLineTypesForClipboard, Color gridlineColor, Color tickColor)
        {
            this.pesgo1.PeColor.Desk = deskColor;
            this.pesgo1.PePlot.Option.Clipping = clipping;
            this.UseUnicodeAlternativeChars = useUnicode;

            // Important! DPI for font and dpi for line presentation in the chart
            float dpi = 100.0f;
            // The DPI of the control's own graphics context is used, so the result follows the
            // screen that the control is on.
            using (Graphics g = this.CreateGraphics())
            {
                dpi = g.DpiX;
            }

            float dpiControlFactor = 1.0f;

            // The second check overrides the first, so the factor is 1.0 below 120 DPI, 1.8 from
            // 120 up to 144, and 2.8 at 144 DPI and above.
            if (dpi >= 120.0f)
            {
                dpiControlFactor = 1.8f;
            }

            if (dpi >= 144.0f)
            {
                dpiControlFactor = 2.8f;
            }

            // For example, a scaling factor of 1.5 at 120 DPI gives 1.5 * 1.8 = 2.7 for the axis
            // label and grid number sizes.
            float tmp = (fontScalingFactor * dpiControlFactor);
            this.pesgo1.PeFont.SizeAxisLabelCntl = tmp; // set this between 0.1 and 10.0
            this.pesgo1.PeFont.SizeGridNumberCntl = tmp; // set this between 0.1 and 10.0
            this.pesgo1.PeFont.SizeAxisLabelCntl = tmp;

            this.pesgo1.PeColor.GridLineColor = gridlineColor;
            this.pesgo1.PeColor.GraphForeground = gridlineColor;
            this.pesgo1.PeColor.TickColor = tickColor;

            // The Y, X and right-Y labels are converted together and written back by position, so
            // the array order must match the assignments below.
            string[] tmpString = { this.pesgo1.PeString.YAxisLabel, this.pesgo1.PeString.XAxisLabel, this.pesgo1.PeString.RYAxisLabel };
            this.TransFormTextTo(!useUnicode, ref tmpString);
            this.pesgo1.PeString.YAxisLabel = tmpString[0];
            this.pesgo1.PeString.XAxisLabel = tmpString[1];
            this.pesgo1.PeString.RYAxisLabel = tmpString[2];
            // Reinitialised so the changed fonts, colors and labels take effect before the next
            // render or export.
            this.pesgo1.PeFunction.ReinitializeResetImage();
        }

        #endregion

        #region Private methods

        #region Context menu handling
        /// <summary>
        /// Called when [copy to clipboard].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnCopyToClipboard(object sender, EventArgs e)
        {
            // The chart size is multiplied by 100 before being passed to the export.
            this.Copy2Clipboard(this.ChartSize.Width * 100, this.ChartSize.Height * 100);
        }

        /// <summary>
        /// Called when [customize dialog] is chosen from the context menu.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnCustomizeDialog(object sender, EventArgs e)
        {
            // Opens only the pages selected by CustomizeDialogPages.
            this.pesgo1.PeFunction.Dialog.Customize(CustomizeDialogPages);
        }

        /// <summary>
        /// Called when [copy to clipboard advanced].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnCopyToClipboardAdvanced(object sender, EventArgs e)
        {
            base.OnCopyToClipboardAdvanced(sender, e);
        }
        #endregion

        /// <summary>
        /// Some kind of test to see if the zoom works properly.
        /// </summary>
        private void TestZoom()
        {
            // Each pass halves the width and height around the current center. For example, a
            // range of 4 becomes 2. The one-second sleep blocks the calling thread for up to 50
            // seconds.
            this.pesgo1.PeGrid.Zoom.Mode = true;

            for (int i = 0; i < 50; i++)
            {
                double minX = this.pesgo1.PeGrid.Configure.ManualMinX;
                double minY = this.pesgo1.PeGrid.Configure.ManualMinY;
                double maxX = this.pesgo1.PeGrid.Configure.ManualMaxX;
                double maxY = this.pesgo1.PeGrid.Configure.ManualMaxX;

                if (i == 0)
                {
                    // The first pass starts from a fixed window.
                    minX = -4.65555;
                    maxX = 2.032222;
                    maxY = 4.343434343434;
                    minY = -1.545454;
                }

                if (i > 0)
                {
                    minX = this.pesgo1.PeGrid.Zoom.MinX;
                    minY = this.pesgo1.PeGrid.Zoom.MinY;
                    maxX = this.pesgo1.PeGrid.Zoom.MaxX;
                    maxY = this.pesgo1.PeGrid.Zoom.MaxY;
                }

                double rangeX = (maxX - minX) / 2.0;
                double rangeY = (maxY - minY) / 2.0;

                double centerX = (maxX + minX) / 2.0;
                double centerY = (maxY + minY) / 2.0;

                double newMinX = centerX - rangeX / 2.0;
                double newMaxX = centerX + rangeX / 2.0;

                double newMinY = centerY - rangeY / 2.0;
                double newMaxY = centerY + rangeY / 2.0;

                // zoom shrink
                this.pesgo1.PeGrid.Zoom.MinY = newMinY;
                this.pesgo1.PeGrid.Zoom.MaxY = newMaxY;
                this.pesgo1.PeGrid.Zoom.MinX = newMinX;
                this.pesgo1.PeGrid.Zoom.MaxX = newMaxX;
                this.pesgo1.PeFunction.ReinitializeResetImage();
                this.pesgo1.Refresh();
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// To be called when the [zoom mode] has been chosen from the context menu to activate zoom.
        /// </summary>
        /// <param name="sender">sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected override void OnZoomMode(object sender, EventArgs e)
        {
            // The sender must be a MenuItem; its check state is toggled and also drives
            // AllowZooming.
            bool zoomMode = !((sender as MenuItem).Checked);
            (sender as MenuItem).Checked = zoomMode;
            if (zoomMode)
            {
                this.AllowZooming = true;
            }
            else
            {
                this.AllowZooming = false;
            }
        }

        /// <summary>
        /// Called when [optimize], which is chosen from the context menu.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnOptimize(object sender, EventArgs e)
        {
            // Zoom mode is turned off first so the optimized range is not overridden by a previous
            // zoom window.
            this.pesgo1.PeGrid.Zoom.Mode = false;
            
            double x = this.pesgo1.PeData.Xii[subset, 3];
            double y = this.pesgo1.PeData.Yii[subset, 3];
            ComplexUI value = new ComplexUI(x, y);

            // Makes a symmetric square around the origin with half-width equal to the vector
            // magnitude. For example, 3 + 4i has magnitude 5, so both axes become -5..5.
            this.mChartAxis.ChangeAndPublishData(-value.Abs, value.Abs, -value.Abs, value.Abs, value.Abs, -value.Abs, value.Abs, -value.Abs, value.Abs, Action.Optimize);
        }

        /// <summary>
        /// Called when [reset axes]
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnResetAxes(object sender, EventArgs e)
        {
            this.ResetAxis();
        }

        /// <summary>
        /// Hots the spot.
        /// </summary>
        /// <returns></returns>
        protected override Gigasoft.ProEssentials.Structs.HotSpotData HotSpot()
        {
            base.HotSpot();
            // The hot spot is taken at the last mouse position the chart recorded, not at a
            // position passed in.
            System.Drawing.Point lastMouseMove = this.pesgo1.PeUserInterface.Cursor.LastMouseMove;
            this.pesgo1.PeFunction.GetHotSpot(lastMouseMove.X, lastMouseMove.Y);
            return this.pesgo1.PeFunction.GetHotSpotData();
        }

        /// <summary>
        /// Updates the axes.
        /// </summary>
        private void UpdateAxes()
        {
            this.pesgo1.PeGrid.Configure.ManualMinX = this.mChartAxis.XAxis.StartOrdered;
            this.pesgo1.PeGrid.Configure.ManualMaxX = this.mChartAxis.XAxis.EndOrdered;
            this.pesgo1.PeGrid.Configure.ManualMinY = this.mChartAxis.YAxis.StartOrdered;
            this.pesgo1.PeGrid.Configure.ManualMaxY = this.mChartAxis.YAxis.EndOrdered;
        }

        /// <summary>
        /// Updates the axes and values.
        /// </summary>
        private void UpdateAxesAndValue()
        {
            this.UpdateAxes();

            // Index 3 holds the raw value written by DrawVector.
            double x = this.pesgo1.PeData.Xii[subset, 3];
            double y = this.pesgo1.PeData.Yii[subset, 3];
            this.UpdateValue(subset, x, y);

            // The value is redrawn against the new axes before the viewport is updated.
            this.UpdateViewport();
            this.Invalidate(true);
        }

        /// <summary>
        /// Handles the PeZoomOut event of the pesgo1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void pesgo1_PeZoomOut(object sender, EventArgs e)
        {
            // Zooming out is handled like the Reset Axes menu command.
            this.OnResetAxes(sender, e);
        }

        /// <summary>
        /// To be called on Zoom in process.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void pesgo1_PeZoomIn(object sender, EventArgs e)
        {
            double X = 0;
            double Y = 0;
            double ZX = 0;
            double ZY = 0;
            // The grid aspect is reapplied before reading the zoom so the stored aspect stays in
            // force while zooming.
            this.pesgo1.PeGrid.Option.GridAspect = this.gridAspect;

            // Absolute values make the comparison independent of the order in which the user
            // dragged the rectangle.
            double Xrange = Math.Abs(this.pesgo1.PeGrid.Zoom.MaxX - this.pesgo1.PeGrid.Zoom.MinX);
            double Yrange = Math.Abs(this.pesgo1.PeGrid.Zoom.MaxY - this.pesgo1.PeGrid.Zoom.MinY);

            // The smaller range is widened symmetrically so the zoom window becomes square and the
            // vector angle is not distorted. For example, X 0..4 and Y 0..2 give delta 1, so Y
            // becomes -1..3.
            if (Xrange > Yrange)
            {
                double delta = (Xrange - Yrange) / 2.0;
                this.pesgo1.PeGrid.Zoom.MinY = this.pesgo1.PeGrid.Zoom.MinY - delta;
                this.pesgo1.PeGrid.Zoom.MaxY = this.pesgo1.PeGrid.Zoom.MaxY + delta;
            }
            else
            {
                double delta = (Yrange - Xrange) / 2.0;
                this.pesgo1.PeGrid.Zoom.MinX = this.pesgo1.PeGrid.Zoom.MinX - delta;
                this.pesgo1.PeGrid.Zoom.MaxX = this.pesgo1.PeGrid.Zoom.MaxX + delta;
            }

            X = this.pesgo1.PeGrid.Zoom.MinX;
            ZX = this.pesgo1.PeGrid.Zoom.MaxX;

            ZY = this.pesgo1.PeGrid.Zoom.MinY;
            Y = this.pesgo1.PeGrid.Zoom.MaxY;

            // The squared window is published to the shared axis settings so other charts
            // following them see the same zoom.
            this.mChartAxis.ChangeAndPublishData(X, ZX, ZY, Y, Action.ZoomIn);

            // To refresh the number format in the Zoom window.
            this.mChartAxis.ChangeAndPublishData(X, ZX, ZY, Y, Action.ZoomIn);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.SizeLeftRight = new Cursor(this.GetType(), "Cursors.SizeLeftRight.cur");
            this.SizeUpDown = new System.Windows.Forms.Cursor(this.GetType(), "Cursors.SizeUpDown.cur");

            this.pesgo1 = new Hugo();
            this.SuspendLayout();
            this.pesgo1.Dock = DockStyle.Fill;
            this.pesgo1.Location = new Point(0, 0);
            this.pesgo1.Name = "pesgo1";
            this.pesgo1.Size = new Size(150, 150);
            this.pesgo1.TabIndex = 0;
            this.pesgo1.Text = "pesgo1";
            this.pesgo1.PeCustomMenu += new Gigasoft.ProEssentials.Pesgo.CustomMenuEventHandler(this.pesgo1_PeCustomMenu);
            this.pesgo1.PeZoomOut += new Gigasoft.ProEssentials.Pesgo.ZoomOutEventHandler(this.pesgo1_PeZoomOut);
            this.pesgo1.PeZoomIn += new Gigasoft.ProEssentials.Pesgo.ZoomInEventHandler(this.pesgo1_PeZoomIn);
            this.pesgo1.PeYAxis += new Gigasoft.ProEssentials.Pesgo.YAxisEventHandler(this.pesgo1_PeYAxis);

            this.pesgo1.MouseMove += new MouseEventHandler(this.pesgo1_MouseMove);

            this.pesgo1.Resize += new System.EventHandler(this.pesgo1_Resize);
            this.AllowZooming = false;
            this.Controls.Add(this.pesgo1);
            this.Name = "ChartVectorCartesian";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Sets the grid bands and grid color.
        /// </summary>
        private void SetGridBandsAndGridColor()
        {
            // These low-level chart settings are written directly on the chart handle, followed by
            // the gridline color.
            Gigasoft.ProEssentials.Api.PEnset(this.pesgo1.PeSpecial.HObject, V7Props.PEP_bGRIDBOLD, 0);
            Gigasoft.ProEssentials.Api.PEnset(this.pesgo1.PeSpecial.HObject, V7Props.PEP_bGRIDBANDS, 1);
            Gigasoft.ProEssentials.Api.PEnset(this.pesgo1.PeSpecial.HObject, V7Props.PEP_dwGRIDBANDSCOLOR, 1);
            Gigasoft.ProEssentials.Api.PEnset(this.pesgo1.PeSpecial.HObject, V7Props.PEP_nGRIDBANDS, 10);

            // gridline color
            Gigasoft.ProEssentials.Api.PEnset(this.pesgo1.PeSpecial.HObject, V7Props.PEP_nGRIDLINEALPHA, 155);
            Gigasoft.ProEssentials.Api.PEnset(this.pesgo1.PeSpecial.HObject, V7Props.PEP_dwGRIDLINECOLOR, GridLineColorDWord);
        }
        #endregion

        protected override void CalculateYAxis()
        {
        }
        #region private event handler

        /// <summary>
        /// Handles the Resize event of the pesgo1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void pesgo1_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the MouseMove event of the pesgo1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void pesgo1_MouseMove(object sender, MouseEventArgs e)
        {
            int mouseX = e.X;
            int mouseY = e.Y;

            System.Drawing.Point p = new System.Drawing.Point(e.X, e.Y);
            this.pesgo1.PointToClient(p);
            Rectangle graph = this.pesgo1.PeFunction.GetRectGraph();
            // Only positions inside the plot rectangle are converted to graph coordinates.
            if (graph.Contains(p))
            {
                int side = 0;
                int pixelX = e.X;
                int pixelY = e.Y;
                double x_Point = 0;
                double y_Point = 0;
                this.pesgo1.PeFunction.ConvPixelToGraph(ref side, ref pixelX, ref pixelY, ref x_Point, ref y_Point, false, false, false);
            }
        }

        /// <summary>
        /// Handles the PeYAxis event of the pesgo1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="YAxisEventArgs"/> instance containing the event data.</param>
        private void pesgo1_PeYAxis(object sender, YAxisEventArgs e)
        {
        }

        /// <summary>
        /// Gets the hot spot.
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        private Gigasoft.ProEssentials.Enums.HotSpotType GetHotSpotType(MouseEventArgs e)
        {
            this.pesgo1.PeFunction.GetHotSpot(e.X, e.Y);
            return this.pesgo1.PeFunction.GetHotSpotData().Type;
        }

        #endregion
        #region Base Chart properties

        /// <summary>
        /// Gets or sets the color of the grid line.
        /// </summary>
        /// <value>The color of the grid line.</value>
        public override Color GridLineColor
        {
            set
            {
                this.mGridLineColor = value;
                this.pesgo1.PeColor.GraphForeground = this.mGridLineColor;
                this.SetGridBandsAndGridColor();
            }
        }

        /// <summary>
        /// Gets or sets the color of the tick line.
        /// </summary>
        /// <value>The color of the tick line.</value>
        public override Color TickLineColor
        {
            set
            {
                this.mTickColor = value;
                this.pesgo1.PeColor.TickColor = this.mTickColor;
                this.SetGridBandsAndGridColor();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow zooming].
        /// </summary>
        /// <value><c>true</c> if [allow zooming]; otherwise, <c>false</c>.</value>
        public override bool AllowZooming
        {
            get
            {
                return (this.pesgo1.PeUserInterface.Allow.Zooming != 0);
            }
            set
            {
                // Custom menu entry (0, 0) mirrors the zoom state, and the cursor switches between
                // the default and zoom cursors.
                if (value == false)
                {
                    this.pesgo1.PeUserInterface.Allow.Zooming = Gigasoft.ProEssentials.Enums.AllowZooming.None;
                    this.pesgo1.PeUserInterface.Menu.CustomMenuState[0, 0] = Gigasoft.ProEssentials.Enums.CustomMenuState.Unchecked;
                    this.pesgo1.Cursor = this.mDefaultCursor;
                    this.pesgo1.PeUserInterface.Cursor.Zoom = this.mZoomCursor.Handle.ToInt32();
                }
                else
                {
                    this.pesgo1.PeUserInterface.Allow.Zooming = Gigasoft.ProEssentials.Enums.AllowZooming.HorzAndVert;
                    this.pesgo1.PeUserInterface.Menu.CustomMenuState[0, 0] = Gigasoft.ProEssentials.Enums.CustomMenuState.Checked; 
                    this.pesgo1.Cursor = this.mZoomCursor;
                    // The chart's zoom cursor is given the same handle as the control cursor that
                    // was just set.
                    this.pesgo1.PeUserInterface.Cursor.Zoom = this.pesgo1.Cursor.Handle.ToInt32();
                }
            }
        }

        public override bool DiagramChanged { get => mDiagramChanged; set => mDiagramChanged = value; }

        private bool mDiagramChanged;
        #endregion
    }
}
