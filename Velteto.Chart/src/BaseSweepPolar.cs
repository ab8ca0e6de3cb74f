/*
 * Base WinForms control for polar-style sweep charts. It wraps a ProEssentials Pepso chart,
 * pepso1, and keeps each trace as X/Y pairs in the chart's Xii/Yii arrays, with one subset per
 * mapped signal. Incoming complex samples enter through UpdateValue, where the abstract
 * UpdateDataToChart and the virtual converter hooks that subclasses override turn them into chart
 * coordinates. Reads go the other way through ChartToDataConverter and InterpolValues, which
 * interpolates linearly between neighbouring sweep frequencies for cursors, cursor tables and the
 * FindFrequencyOfNext solvers. Zoom state lives both in chart properties, reached through raw
 * property ids, and in mCurrentZoomWindow, which UpdateViewRange compares against the panel's
 * stored ranges. Setup runs in a fixed order: InitializeComponent, cursor loading, then
 * InitChartFirstTime, which configures the chart, builds the menu, subscribes events, creates the
 * annotation manager and calls InitChart.
 */
using System;
using Velteto.BodeAnalyzer.BodeCommon.Vector;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.EventArg;
using Gigasoft.ProEssentials.Structs;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Helper;
using Velteto.Chart.Comments;
using Velteto.Chart.Optimizer;
using Velteto.Chart.Properties;
using Velteto.BodeAnalyzer.BodeCommon;

namespace Velteto.Chart
{
  /// <summary>
  /// Abstract base: subclasses supply UpdateDataToChart and override the converter hooks further
  /// down, whose base versions return null, an empty pair, false, -1 or their input unchanged.
  /// </summary>
  public abstract class BaseSweepPolar : BaseSweep
  {
    /// <summary>
    /// Marker written into every empty Y slot and into hidden cursor annotations;
    /// InitChartFirstTime registers the same value as PeData.NullDataValue so the chart treats
    /// those slots as gaps rather than as points.
    /// </summary>
    protected const Int32 NullDataValueY = Int32.MinValue;
    /// <summary>
    /// X counterpart of the marker above, registered as PeData.NullDataValueX and written by
    /// ClearData, ResetData and ClearDataCursor.
    /// </summary>
    protected const Int32 NullDataValueX = Int32.MinValue;
    #region protected members
    protected Int32 m_nZoomOffsetPixelX;
    protected Int32 m_nZoomOffsetPixelY;
    protected float m_fZoomOffsetPixelX;
    protected float m_fZoomOffsetPixelY;
    protected float m_fZoomFactor;
    /// <summary>
    /// Last view window applied, in the panel's range units; UpdateViewRange compares the panel
    /// ranges against it to avoid rebuilding an unchanged zoom, and pepso1_PeZoomIn stores the
    /// window left by a mouse zoom.
    /// </summary>
    protected PolarChartHelper.Zooming mCurrentZoomWindow;
    /// <summary>
    /// Set to true while ZoomMode is on and back to false when it is switched off.
    /// </summary>
    protected Boolean mHotSpotAxis = false;
    /// <summary>
    /// Color cursors loaded in the constructor: mHoldCursor shows while a cursor annotation is
    /// dragged to a permitted spot, mOverCursor while hovering over a cursor annotation.
    /// </summary>
    protected Cursor mHoldCursor = null;
    protected Cursor mOverCursor = null;
    protected Boolean mImpedanceTransformation = false;
    #endregion

    /// <summary>
    /// Built once by InitMenu; chart_MouseMove reattaches it to the control when it has been
    /// removed, and pepso1_MouseDown toggles its annotation entries.
    /// </summary>
    private ContextMenu mContextMenu;
    private System.ComponentModel.IContainer components;
    protected Gigasoft.ProEssentials.Pepso pepso1;
    /// <summary>
    /// Positions of the add- and delete-annotation entries in mContextMenu, recorded by
    /// CreateContextMenu; they stay -1 until the menu is built, so pepso1_MouseDown depends on
    /// InitMenu having run first.
    /// </summary>
    private int addAnnoItemID = -1;
    private int deleteAnnoItemID = -1;
    /// <summary>
    /// Last mouse location: updated on every mouse press and on moves that stay inside the graph
    /// rectangle.
    /// </summary>
    protected Point curpos = default(Point);

    #region chart property ids
    /// <summary>
    /// Raw ProEssentials property ids for settings this class reads or writes directly through
    /// Api.PEnget, PEnset, PEvgetW, PEvsetW and PEvsetEx on pepso1's handle.
    /// </summary>
    private const Int32 PeZoomMode = 3283;
    private const Int32 PeZoomScale = 3810;
    private const Int32 PeZoomOffsetPixelX = 3811;
    private const Int32 PeZoomOffsetPixelY = 3812;
    private const Int32 PeZoomOffsetX = 3813;
    private const Int32 PeZoomOffsetY = 3814;
    private const Int32 PeRectAxis = 3051;
    private const Int32 PeXData = 3013;
    private const Int32 PeYData = 3014;
    private const Int32 PeZoomMinX = 3248;
    private const Int32 PeZoomMaxX = 3249;
    private const Int32 PeZoomMinY = 3284;
    private const Int32 PeZoomMaxY = 3285;
    private const Int32 PeClippingDistance = 3460;
    private const Int32 PeUseYAxisGridBand = 3343;
    private const Int32 PeYAxisGridUseCustomBandColor = 3436;
    private const Int32 PeYAxisGridAlterShade = 3346;
    private const Int32 PeYAxisGridShadeStepSize = 3342;
    private const Int32 PeGridBandShadowColor = 1904;
    private const Int32 PeGridBandCustomColor = 1905;
    #endregion

    /// <summary>
    /// Maps one complex sample to a two-element array of chart x and y before the per-axis
    /// conversion; UpdateValue relies on it for both the data points and the data cursor marker.
    /// </summary>
    public abstract double[] UpdateDataToChart(ComplexUI data);

    #region properties
    public override Boolean Zoomed
    {
      get
      {
        // Any nonzero zoom mode value counts as zoomed.
        Int32 zoomed = Api.PEnget(pepso1.PeSpecial.HObject, PeZoomMode);
        if (zoomed == 0)
        {
          return false;
        }
        return true;
      }
      set
      {
        if (value)
        {
          Api.PEnset(pepso1.PeSpecial.HObject, PeZoomMode, 1);
        }
        else
        {
          // Turning zoom off first restores the scale to 1.0, so the next zoom starts from the
          // unzoomed view, and only then clears the mode flag.
          Single fZoom = 1.0f;
          Api.PEvsetW(pepso1.PeSpecial.HObject, PeZoomScale, fZoom, 1);
          Api.PEnset(pepso1.PeSpecial.HObject, PeZoomMode, 0);
        }
      }
    }
    public override IList<string> XNames
    {
      get
      {
        // One name per subset, in subset order: each subset label is tagged through
        // EncapsulateType with the localized phase text; YNames does the same with the magnitude
        // text.
        List<string> names = new List<string>();
        for (Int32 i = 0; i < pepso1.PeData.Subsets; i++)
          names.Add(pepso1.PeString.SubsetLabels[i].EncapsulateType(LocalizedStrings.Phase));

        return names;
      }
    }
    public override IList<string> YNames
    {
      get
      {
        List<string> names = new List<string>();
        for (Int32 i = 0; i < pepso1.PeData.Subsets; i++)
          names.Add(pepso1.PeString.SubsetLabels[i].EncapsulateType(LocalizedStrings.Mag));

        return names;
      }
    }
    public override IList<IList<double>> XValues
    {
      get
      {
        // Exposes the raw chart-coordinate arrays, not measurement values; GetComplexValue and
        // GetComplexValueIndex give data in measurement form.
        return pepso1.PeData.Xii.ToList();
      }
    }

    public override IList<IList<double>> YValues
    {
      get
      {
        return pepso1.PeData.Yii.ToList();
      }
    }
    public override double GetValue(Int32 subset, double frequency)
    {
      // Polar charts hold complex samples, so no single real value per frequency exists and this
      // always throws.
      throw new Exception("Use GetComplexValue for Smith Chart & Polar Chart instead!");
    }

    public ComplexUI GetComplexValue(Int32 subset, double frequency)
    {
      Int32 fStartIndex = -1;
      Int32 fStopIndex = -1;
      // Fresh -1 indices make InterpolValues search for the frequency on every call; the result is
      // ComplexUI.NaN when the sweep has no frequency list or the search throws ArgumentException.
      return InterpolValues(subset, frequency, ref fStartIndex, ref fStopIndex);
    }
    public override Color GridLineColor
    {
      set
      {
        // The field copy is kept because Copy2Clipboard passes it back when it restores the
        // on-screen look after an export.
        mGridLineColor = value;
        pepso1.PeColor.GraphForeground = mGridLineColor;
      }
    }
    public override Color TickLineColor
    {
      set
      {
        mTickColor = value;
        pepso1.PeColor.TickColor = mTickColor;
      }
    }
    public override ChartConstantsEnums.ChartRenderEngine RenderingEngine
    {
      // Translates between the panel's render-engine enum and the chart's own one through
      // BaseSweep.RenderEngineConverter in both directions.
      get { return BaseSweep.RenderEngineConverter(pepso1.PeConfigure.RenderEngine); }
      set { pepso1.PeConfigure.RenderEngine = BaseSweep.RenderEngineConverter(value); }
    }
    public override Int32 Subsets
    {
      // Equals the number of signals mapped to this trace's base sweep, as set by SetSubsets.
      get { return pepso1.PeData.Subsets; }
    }

    public override bool ShowChartLegend
    {
      get
      {
        return mShowChartLegend;
      }
      set
      {
        // Cached so InitChartFirstTime can push the current value to the legend when it configures
        // the chart.
        mShowChartLegend = value;
        pepso1.PeLegend.Show = value;
      }
    }

    public override Boolean ZoomMode
    {
      get
      {
        Boolean zoomMode = false;
        // True only when the chart allows horizontal and vertical zooming together;
        // InitChartFirstTime enables that mode, but InitMenu then switches zoom mode off again.
        if (pepso1.PeUserInterface.Allow.Zooming == AllowZooming.HorzAndVert)
          zoomMode = true;
        else
          zoomMode = false;
        return zoomMode;
      }
      set
      {
        // Entering zoom mode turns off graph and annotation hotspots so a drag draws a zoom box
        // instead of grabbing an annotation, and shows the zoom cursor; leaving restores
        // annotation hotspots and the default cursor. Graph hotspots stay off in both states.
        if (value == true)
        {
          pepso1.PeUserInterface.Allow.Zooming = AllowZooming.HorzAndVert;
          pepso1.PeUserInterface.HotSpot.GraphAnnotation = false;
          pepso1.PeUserInterface.HotSpot.Graph = false;
          SetChartAnnotationHotspots(false);
          pepso1.Cursor = (Cursor)mZoomCursor;
          mHotSpotAxis = true;
        }
        else
        {
          pepso1.PeUserInterface.Allow.Zooming = AllowZooming.None;
          pepso1.PeUserInterface.HotSpot.GraphAnnotation = true;
          pepso1.PeUserInterface.HotSpot.Graph = false;
          SetChartAnnotationHotspots(true);
          pepso1.Cursor = (Cursor)mDefaultCursor;
          mHotSpotAxis = false;
        }
      }
    }

    public override Double YNullDataValue
    {
      // Null markers as the chart sees them; InitChartFirstTime sets them to NullDataValueY and
      // NullDataValueX.
      get { return pepso1.PeData.NullDataValue; }
      set { pepso1.PeData.NullDataValue = value; }
    }

    public override Double XNullDataValue
    {
      get { return pepso1.PeData.NullDataValueX; }
      set { pepso1.PeData.NullDataValueX = value; }
    }
    #endregion
    #region public methesos
    public override void InitChart()
    {
      // Subsets are rebuilt before any per-subset setting is written; then the base sweep's data
      // cursors are hidden and view range and point count are synced with the sweep settings.
      SetSubsets();
      int baseSweepIndex = ChartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber);
      ClearDataCursor(baseSweepIndex);
      UpdateViewRange();
      // One point per sweep frequency; the sweep indices written by UpdateValue must stay below
      // this count.
      pepso1.PeData.Points = sweepSettings.FrequencyCount;
      pepso1.PeString.MainTitle = " ";
      pepso1.PeString.SubTitle = "";
      // With gaps enabled, slots holding the null markers break the line instead of drawing to
      // Int32.MinValue.
      pepso1.PePlot.Option.NullDataGaps = true;
      // SetSubsets has already colored every subset from its mapped signal, so this line overrides
      // the color of subset 0 only, with the trace's own line color.
      pepso1.PeColor.SubsetColors[0] = ((LineStyleSettings)chartPanel.GetTraceSettings(isTraceNumber).StyleHandler.TraceStyle).Color;
      SetGridBandsAndGridColor();
      DrawOverload(0);
      // Trace numbers are 1-based while the updater and the panel range lookups take 0-based
      // indices, hence IsTraceNumber - 1 here and throughout the class.
      chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
    }

    protected override void CreateOptimizer()
    {
      // Polar charts get a DummyOptimizer; fitting their axes is handled by the OnOptimize
      // override further down.
      mOptimizer = new DummyOptimizer(chartPanel);
    }
    protected ChartConstantsEnums.MeasurementMode MeasurementMode
    {
      get
      {
        // Both modes are read from the trace settings on each access, so they follow panel changes
        // without caching.
        return chartPanel.GetTraceSettings(isTraceNumber).Measurement;
      }
    }

    protected ChartConstantsEnums.FormatMode FormatMode
    {
      get
      {
        return chartPanel.GetTraceSettings(isTraceNumber).Format;
      }
    }

    public BaseSweepPolar(Int32 isTraceNumber, SweepSettings sweepSettings, ChartLabels chartLabels, GChartPanel chartPanel)
      : base(isTraceNumber, sweepSettings, chartLabels, chartPanel)
    {
      // pepso1 does not exist until InitializeComponent runs, so it comes first; the cursors must
      // be loaded before InitChartFirstTime, because InitMenu switches zoom mode off, which
      // assigns mDefaultCursor to the chart.
      InitializeComponent();
      this.isTraceNumber = isTraceNumber;
      this.chartLabels = chartLabels;
      this.sweepSettings = sweepSettings;

      this.mDefaultCursor = Cursors.Arrow;
      this.mZoomCursor = new Cursor(new System.IO.MemoryStream(Velteto.Chart.Properties.Resource.cursor1));
      this.mSizeLeftRightCursor = new Cursor(new System.IO.MemoryStream(Velteto.Chart.Properties.Resource.SizeLeftRight));
      this.mSizeUpDownCursor = new Cursor(new System.IO.MemoryStream(Velteto.Chart.Properties.Resource.SizeUpDown));

      //The following two cursors are color cursors, so they are loaded from a file.
      mHoldCursor = LoadColorCursor(Velteto.Chart.Properties.Resource.holdcurs);
      mOverCursor = LoadColorCursor(Velteto.Chart.Properties.Resource.overcurs);
      // Copy size in the clipboard routine's units; OnCopyToClipboard multiplies both sides by
      // 100, giving 14000 by 14000.
      mChartSize.Width = 140;
      mChartSize.Height = 140;

      // Graph annotations must react as hotspots and be movable for the cursor and comment
      // dragging done in the mouse handlers.
      pepso1.PeUserInterface.HotSpot.GraphAnnotation = true;
      pepso1.PeAnnotation.Graph.TextDodge = 0;
      pepso1.PeAnnotation.Graph.Moveable = true;
      InitChartFirstTime();
    }

    /// <summary>
    /// Any exception on the temporary-file route falls back to the Cursor stream constructor, which
    /// builds a cursor from the same resource bytes.
    /// </summary>
    private Cursor LoadColorCursor(byte[] resource)
    {
      string cursorFile;
      try
      {
        // create temp path
        cursorFile = System.IO.Path.GetTempFileName();
        // write bytes from stream to file
        System.IO.File.WriteAllBytes(cursorFile, resource);
        // create the cursor from the cursor file 
        Cursor newCursor = CustomCursors.Create(cursorFile);
        // delete the temp file
        System.IO.File.Delete(cursorFile);
        return newCursor;
      }
      catch (Exception)
      {
        return new Cursor(new System.IO.MemoryStream(resource));
      }
    }
    /// <summary>
    /// Brings the chart into line with the panel's stored range for this trace: the polar radius is
    /// reapplied when ManualMaxY differs, and in zoom state the zoom is rebuilt only when the
    /// window differs from mCurrentZoomWindow. The new window is stored in every case before the
    /// base class runs.
    /// </summary>
    public override void UpdateViewRange()
    {
      DateTime time0 = DateTime.Now;
      Boolean changed = false;
      Double dYMin = 0.0, dYMax = 0.0, dXMin = 0.0, dXMax = 0.0;
      dYMax = chartPanel.GetYRange(isTraceNumber - 1, ChartType).End;
      dYMin = chartPanel.GetYRange(isTraceNumber - 1, ChartType).Begin;
      dXMin = chartPanel.GetXRange(isTraceNumber - 1, ChartType).Begin;
      dXMax = chartPanel.GetXRange(isTraceNumber - 1, ChartType).End;

      // The panel, not the chart, owns the zoom state; the chart follows it.
      if (chartPanel.GetChartZoomingState(isTraceNumber - 1, ChartType))
      {
        //Check changing of axis range of polar chart
        if (!CompareAxisRange(chartPanel.GetXRange(isTraceNumber - 1, ChartType).Radius))
        {
          changed = true;
          DefineAxisRange();
        }

        // A chart that is not yet zoomed while the panel says zoomed counts as a change even when
        // the window matches.
        if (!Zoomed)
          changed = true;

        if (!mCurrentZoomWindow.ZoomWindow.Compare(dYMax, dXMin, dYMin, dXMax))
        {
          changed = true;
          // Both window corners are mapped into the gamma plane by the subclass converter, because
          // the zoom routine works in the chart's own plane.
          var gamma = DataToGammaPlaneConverter(dYMax, dXMin);
          var gamma2 = DataToGammaPlaneConverter(dYMin, dXMax);
          double l2 = gamma[0];
          double r2 = gamma[1];
          double t2 = gamma2[0];
          double b2 = gamma2[1];
          ZoomingByCodeFromScratch(r2, b2, l2, t2, true, false);
        }
      }
      else
      {
        //Check changing of axis range of polar chart
        if (!CompareAxisRange(chartPanel.GetXRange(isTraceNumber - 1, ChartType).Radius))
        {
          changed = true;
          DefineAxisRange();
        }

        if (Zoomed)
          changed = true;
        // Leaving zoom state always clears the chart's zoom, which also resets the scale to 1.0
        // through the Zoomed setter.
        Zoomed = false;
      }

      if (changed && (IsCursorDisabled(0) && IsCursorDisabled(1)))
        chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, false);

      // Stored after the comparison, so the next call compares against this window.
      mCurrentZoomWindow.ZoomWindow.SetWindow(dXMin, dXMax, dYMin, dYMax);
      DateTime time1 = DateTime.Now;
      TimeSpan time = time1 - time0;
      base.UpdateViewRange();
      DateTime time2 = DateTime.Now;
      TimeSpan time3 = time2 - time0;
    }

    /// <summary>
    /// Maps a frequency linearly onto the control width, with the lower of start and stop at pixel
    /// 0, clamping below to 0 and above to the full width. Example: start 100, stop 1100, width 500
    /// and frequency 600 give 500 units from the start, 0.5 pixels per unit and pixel 250.
    /// </summary>
    public override Int32 GetPixelXCoordinate(Double frequency)
    {
      if (frequency < Math.Min(sweepSettings.StartFrequency, sweepSettings.StopFrequency))
      {
        return 0;
      }
      if (frequency > Math.Max(sweepSettings.StartFrequency, sweepSettings.StopFrequency))
      {
        return Size.Width;
      }

      Double dateDifference = Math.Abs(Math.Min(sweepSettings.StartFrequency, sweepSettings.StopFrequency) - frequency);
      Double distBegEnd = Math.Abs(sweepSettings.StartFrequency - sweepSettings.StopFrequency);
      Double pixelsPerDay = Size.Width / distBegEnd;

      Double distance = pixelsPerDay * dateDifference;

      return (Int32)distance;
    }

    #region Annotation
    /// <summary>
    /// Writes the layer, position, type and color of annotation slot cursorIndex and returns true
    /// when any of them differed from the stored value, so a caller can tell whether the marker
    /// changed.
    /// </summary>
    protected override bool DrawCursorMarker(int cursorIndex, double x, double y, Color color, GraphAnnotationType annotType, AnnotationInFront annotInFront, bool rightWorkingAxis = false)
    {
      bool ret = false;
      int annotationType = (int)annotType;
      // The right-axis variant is compared using a type value offset by 1000.
      if (rightWorkingAxis)
        annotationType += 1000;

      if (pepso1.PeAnnotation.Graph.InFront[cursorIndex] != annotInFront)
        ret = true;
      pepso1.PeAnnotation.Graph.InFront[cursorIndex] = annotInFront;

      if ((pepso1.PeAnnotation.Graph.X[cursorIndex] != x) || (pepso1.PeAnnotation.Graph.Y[cursorIndex] != y))
        ret = true;
      pepso1.PeAnnotation.Graph.X[cursorIndex] = x;
      pepso1.PeAnnotation.Graph.Y[cursorIndex] = y;

      if (pepso1.PeAnnotation.Graph.Type[cursorIndex] != annotationType)
        ret = true;

      pepso1.PeAnnotation.Graph.Type[cursorIndex] = (int)(pepso1.PeAnnotation.Graph.Type[cursorIndex] = (int)annotType);

      if (pepso1.PeAnnotation.Graph.Color[cursorIndex] != color)
        ret = true;
      pepso1.PeAnnotation.Graph.Color[cursorIndex] = color;

      return ret;
    }
    #endregion

    /// <summary>
    /// Expects a two-dimensional array with one row per sample, whose columns 0, 1 and 2 hold the
    /// real part, the imaginary part and the sweep index. Each row becomes a chart point through
    /// UpdateDataToChart and the per-axis conversion and is written into Xii/Yii of the given
    /// subset at that index, so batches may be partial or out of order.
    /// </summary>
    public override Array UpdateValue(Int16 subset, Array array)
    {
      Array deletedData = null;
      Int32 upperRankOne = array.GetUpperBound(0);
      Int32 upperRankTwo = array.GetUpperBound(1);
      Int32 rank = array.Rank;
      // Checks the row and column bounds against the total length before any indexing.
      if ((upperRankOne + 1) * (upperRankTwo + 1) != array.Length)
      {
        throw new Exception("Array length error.");
      }
      ComplexUI complexValue = new ComplexUI();

      for (Int32 pos = 0; pos <= upperRankOne; pos++)
      {
        Double dblVal = Convert.ToDouble(array.GetValue(pos, 0));
        Double imagVal = Convert.ToDouble(array.GetValue(pos, 1));
        // Column 2 is a position in the sweep, not a frequency, and must be below PeData.Points.
        Int32 index = Convert.ToInt32(array.GetValue(pos, 2));
        ComplexUI cc = new ComplexUI(dblVal, imagVal);
        double[] arrData = UpdateDataToChart(cc);
        arrData[0] = ConvertDoubleToChartValue(arrData[0], ChartConstantsEnums.ChartAxis.X);
        arrData[1] = ConvertDoubleToChartValue(arrData[1], ChartConstantsEnums.ChartAxis.Y);
        pepso1.PeData.Xii[subset, index] = arrData[0];
        pepso1.PeData.Yii[subset, index] = arrData[1];
      }
      Int32 arrCount = array.GetUpperBound(0);
      // True for any non-empty array: two or more rows give an upper bound above 0, and a single
      // row has length 1. The marker uses the last row of the batch.
      if (arrCount > 0 || array.GetLength(0) == 1)
      {
        // show cursor if last frequency was set
        if (this.mShowDataCursor)
        {
          var baseSweepIndex = chartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber);
          ClearDataCursor(baseSweepIndex);

          // The marker position comes from the last row's first two columns, converted per axis
          // and then passed through UpdateDataToChart.
          Double freq = Convert.ToDouble(array.GetValue(arrCount, 0));
          freq = ConvertDoubleToChartValue(freq, ChartConstantsEnums.ChartAxis.X);
          Double value = Convert.ToDouble(array.GetValue(arrCount, 1));
          value = ConvertDoubleToChartValue(value, ChartConstantsEnums.ChartAxis.Y);
          //Index of cursor marker
          var cursorAnnotation = mChartAnnotationManager.GetMeasurePointerAnnotationIndex((int)subset);

          // change data artefact according we swap the plot points
          double[] cursorData = UpdateDataToChart(new ComplexUI(freq, value));
          System.Drawing.Color cursorMarkerColor;
          // With two diagrams the marker takes this trace's color; otherwise it takes the color of
          // the trace the mapper assigns to this subset.
          if (chartPanel.Settings.DiagramCount == 2)
            cursorMarkerColor = ((LineStyleSettings)chartPanel.GetTraceSettings(isTraceNumber).StyleHandler.TraceStyle).Color;
          else
          {
            var traceNumber = chartPanel.ChartMapper.GetTraceNumber(subset);
            cursorMarkerColor = ((LineStyleSettings)chartPanel.GetTraceSettings(traceNumber).StyleHandler.TraceStyle).Color;
          }

          // Over size-2 solid measurement points the cross switches to the contrasting color of
          // the trace color.
          if (CommonSettings.Instance.ShowMeasurementPoints && CommonSettings.Instance.MeasurementPointSize == 2 && ((PointType)CommonSettings.Instance.MeasurementPointStyle).ToString().Contains("Solid"))
            cursorMarkerColor = cursorMarkerColor.GetContrastForeColor();

          DrawCursorMarker(cursorAnnotation, cursorData[0], cursorData[1], cursorMarkerColor, GraphAnnotationType.Cross, AnnotationInFront.InFront, false);

        }
      }

      //Check for end of sweep for clearing trace 
      if (arrCount > 0)
      {
        // Only batches of two or more rows reach this point; when their last sweep index is
        // FrequencyCount - 1, the base sweep's data cursors are cleared so no marker remains once
        // the sweep is complete.
        Int32 index = Convert.ToInt32(array.GetValue(arrCount, 2));
        if (index == (chartPanel.Settings.FrequencyCount - 1))
        {
          var baseSweepIndex = chartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber);
          ClearDataCursor(baseSweepIndex);
        }
      }
      // The overload table is redrawn and a non-forced update is requested for every batch; the
      // method returns null in every case.
      DrawOverload(0);
      chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, false);

      return deletedData;
    }

    /// <summary>
    /// Shows overloadText as a one-cell red table 5 pixels right of the graph's left edge and 5
    /// below its vertical middle, or hides the table when the text is null or empty. The graph
    /// rectangle is read after ReinitializeResetImage so it reflects the current layout; text size
    /// follows control width, so width 340 gives 200. startIndex comes back unchanged.
    /// </summary>
    protected Int32 DrawOverload(Int32 startIndex)
    {
      pepso1.PeAnnotation.Table.Working = 1;
      pepso1.PeAnnotation.Table.FontSizeFixed = true;
      pepso1.PeAnnotation.Table.TextSize = 220;
      if (!string.IsNullOrEmpty(overloadText))
      {
        pepso1.PeAnnotation.Table.Show = true;
        pepso1.PeAnnotation.Table.Location = TALocation.Center;
        pepso1.PeFunction.ReinitializeResetImage();
        Rectangle rectGraph = pepso1.PeFunction.GetRectGraph();
        double textWidth = 20;
        textWidth *= overloadText.Length;
        pepso1.PeAnnotation.Table.X = rectGraph.Left + 5;
        pepso1.PeAnnotation.Table.Y = (Int32)((rectGraph.Top + rectGraph.Bottom) / 2.0) + 5;

        pepso1.PeAnnotation.Table.BackColor = Color.Transparent;
        pepso1.PeAnnotation.Table.HeaderRows = 0;
        pepso1.PeAnnotation.Table.HeaderColumn = false;
        pepso1.PeAnnotation.Table.Justification[0, 0] = TAJustification.Right;
        pepso1.PeAnnotation.Table.Border = TABorder.SolidFrameGridNone;
        pepso1.PeAnnotation.Table.Moveable = TAMoveable.None;
        pepso1.PeAnnotation.Table.Rows = 1;
        pepso1.PeAnnotation.Table.Columns = 1;
        pepso1.PeAnnotation.Table.TextSize = (int)(this.Width / 1.7);
        pepso1.PeAnnotation.Table.Color[0, 0] = Color.Red;
        pepso1.PeAnnotation.Table.Text[0, 0] = overloadText;
        pepso1.PeAnnotation.Table.Justification[0, 0] = TAJustification.Right;
      }
      else
      {
        pepso1.PeAnnotation.Table.Show = false;
      }
      return startIndex;
    }

    public override void SetTraceColorAuto(Color color, Int32 idx)
    {
      // Both color setters write the subset color directly, so idx and traceIndex are subset
      // indices.
      pepso1.PeColor.SubsetColors[idx] = color;
    }

    public override void SetTraceColor(Color color, Int32 traceIndex)
    {
      pepso1.PeColor.SubsetColors[traceIndex] = color;
    }

    public override Rectangle GetRectGraph()
    {
      return pepso1.PeFunction.GetRectGraph();
    }

    /// <summary>
    /// Reads the axis rectangle through its raw property and turns the edges into a Rectangle;
    /// Math.Abs keeps width and height positive even if the edges come back swapped.
    /// </summary>
    public override Rectangle GetRectAxis()
    {
      Rect rect = new Rect();
      Api.PEvgetW(pepso1.PeSpecial.HObject, PeRectAxis, ref rect);
      return new Rectangle(rect.Left, rect.Top, Math.Abs(rect.Left - rect.Right), Math.Abs(rect.Top - rect.Bottom));
    }
    // Reset the chart to default appearance
    public override void ResetChart(Boolean refillData)
    {
      InitChart();
    }


    /// <summary>
    /// Restyles the chart for export, copies an enhanced metafile to the clipboard, then restores
    /// the on-screen style; hotspot markers are brought to the top for the copy and sent behind
    /// again afterwards.
    /// </summary>
    public override void Copy2Clipboard(int width, int height)
    {
      SetHotspotMarkersInFront(AnnotationInFront.TopMost);
      //Get the original settings so we can revert to it after we copy to the clipboard
      var orgClipping = pepso1.PePlot.Option.Clipping;
      var orgClippingLines = pepso1.PePlot.Option.Clipping;
      bool orgUseUnicode = UseUnicodeAlternativeChars;
      Color orgDeskColor = pepso1.PeColor.Desk;
      bool chartClipboardHighlightTrace = CommonSettings.Instance.ChartClipboardHighlightTrace;

      #region Calculate new width, height
      var clipWidth = pepso1.Width;
      var clipHeight = pepso1.Height;
      var clipRatio = (double)clipWidth / (double)clipHeight;
      // A zoomed view keeps the control's aspect ratio in the copy: a 400 by 200 control asked for
      // 14000 by 14000 yields 14000 by 7000, and a 200 by 400 control yields 7000 by 14000.
      if (Zoomed)
      {
        if (clipRatio > 1)
          height = (int)(width / clipRatio);
        else
          width = (int)(height * clipRatio);

        // Clipping is off for a zoomed copy and on otherwise; the original clipping flag is held
        // separately in orgClipping for the restore.
        orgClippingLines = false;
      }
      else
      {
        orgClippingLines = true;
      }
      #endregion

      //Set clipboard specific settings      
      ChangeChartStyleForClipboard(orgClippingLines, true, Color.Transparent, System.Convert.ToSingle(CommonSettings.Instance.ChartClipboardFontScalingFactor), pepso1.GetDpiXFactor100Percent(), chartClipboardHighlightTrace, CommonSettings.Instance.ChartClipboardGridlineColor, CommonSettings.Instance.ChartClipboardGridlineColor, true);

      //Copy to clipboard
      pepso1.PeFunction.ReinitializeResetImage();
      // The metafile is rendered at the computed size from the image rebuilt just before with the
      // clipboard styling.
      pepso1.PeFunction.Image.EmfToClipboard(width, height, EmfType.Enhanced, EmfDC.Current, false);

      // Restore the chart to renovate the overview

      ChangeChartStyleForClipboard(orgClipping, orgUseUnicode, orgDeskColor, this.defaultFontScalingFactor, pepso1.GetDpiXScalingFactor(), false, mGridLineColor, mTickColor, false);
      // Restoring uses the default font scaling and the screen DPI factor and switches the cursor
      // table off again.
      SetHotspotMarkersInFront(AnnotationInFront.Behind);
      pepso1.PeFunction.ReinitializeResetImage();
    }


    /// <summary>
    /// Applies one complete style set, used both for the export look and for restoring the screen
    /// look, so any setting changed for the export has to be passed back on restore.
    /// </summary>
    protected override void ChangeChartStyleForClipboard(bool clipping, bool useUnicode, Color deskColor, float fontScalingFactor, float dpiFontScalingFactor, bool subsetLineTypesForClipboard, Color gridlineColor, Color tickColor, bool showCursorTable)
    {
      pepso1.PeColor.Desk = deskColor;
      this.pepso1.PePlot.Option.Clipping = clipping;
      UseUnicodeAlternativeChars = useUnicode;

      //Set bold lines
      var signals = chartPanel.ChartMapper.GetSignalsOfChart(chartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber));
      // Non-memory traces get one extra line weight for the clipboard; memory traces keep the line
      // type set by SetSubsetLineTypes.
      for (var i = 0; i < signals.Count; i++)
      {
        if (pepso1.PeData.Subsets >= i)
        {
          var style = chartPanel.GetTraceSettings(signals[i].TraceNumber).StyleHandler.TraceStyle;
          if (signals[i].Type != ChartConstantsEnums.SignalType.Memory)
            pepso1.PePlot.SubsetLineTypes[i] = ((LineStyleSettings)style).Style.ToPeLineType(subsetLineTypesForClipboard ? ((LineStyleSettings)style).Weight + 1 : ((LineStyleSettings)style).Weight);
        }
      }

      // Font sizes multiply three factors: with 1.0, 1.0 and 1.25 the product is 1.25, giving grid
      // numbers 1.875 and legend 1.625.
      var overallScalingFactor = fontScalingFactor * this.defaultFontScalingFactor * dpiFontScalingFactor;
      pepso1.PeFont.SizeGridNumberCntl = 1.5f * overallScalingFactor;
      pepso1.PeFont.SizeMultiBottomTitleCntl = pepso1.PeFont.SizeGridNumberCntl;
      pepso1.PeFont.SizeLegendCntl = overallScalingFactor * 1.3f;
      SetChartAnnotationFontSizes(pepso1.GetPrefferedChartAnnotationTextSize(1.0f), false);

      pepso1.PeColor.GridLineColor = gridlineColor;
      pepso1.PeColor.GraphForeground = gridlineColor;
      pepso1.PeColor.TickColor = tickColor;

      // The cursor table is shown in the copy and hidden again on restore, as the last argument
      // decides.
      UpdateCursorTable(pepso1.PeAnnotation.Table, showCursorTable);

    }
    /// <summary>
    /// Hides the cursor on each listed signal by drawing it with NaN, which also records its
    /// frequency as -1; a forced update follows only when refresh is set.
    /// </summary>
    public override void DisableCursor(int cursor, List<ChartSignal> signals, Boolean refresh)
    {
      base.DisableCursor(cursor, signals, refresh);
      foreach (var signal in signals)
      {
        DrawCursor(cursor, signal.Subset, double.NaN, double.NaN, double.NaN, false, false);
      }
      if (refresh)
      {
        chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
      }
    }
    /// <summary>
    /// Same as above for every subset slot up to MaxNumberOfSubsets, whether or not that subset
    /// exists.
    /// </summary>
    public override void DisableCursor(Int32 cursor, Boolean refresh)
    {
      base.DisableCursor(cursor, refresh);
      for (Int32 i = 0; i < ChartAnnotationManager.MaxNumberOfSubsets; i++)
      {
        DrawCursor(cursor, i, double.NaN, double.NaN, double.NaN, false, false);
      }
      if (refresh)
      {
        chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
      }
    }
    /// <summary>
    /// Places the cursor on every cursor-relevant signal that has an interpolated value at the
    /// frequency and hides it on all other subset slots. The start and stop indices are shared
    /// across the loop, so the frequency search runs once for the first signal and its indices are
    /// reused for the rest.
    /// </summary>
    public override void ShowCursor(Int32 cursor, Double frequency, Boolean refresh)
    {
      base.ShowCursor(cursor, frequency, refresh);
      // Without a frequency list nothing is drawn, although the base class has already processed
      // the cursor.
      if (sweepSettings.Frequencies == null) return;
      int fStartIndex = -1, fStopIndex = -1;
      List<ChartSignal> signals = GetCursorRelevantBaseSweepSignals();
      bool[] subsetActive = new bool[ChartAnnotationManager.MaxNumberOfSubsets];

      foreach (var chartSignal in signals)
      {

        ComplexUI data = InterpolValues(chartSignal.Subset, frequency, ref fStartIndex, ref fStopIndex);
        // NaN results, from a missing frequency list or a failed search, leave the subset marked
        // inactive so the following loop hides it.
        if (!ComplexUI.IsNaN(data))
        {
          subsetActive[chartSignal.Subset] = true;
          double[] dPoint = DataToChartConverter(data);
          DrawCursor(cursor, chartSignal.Subset, frequency, dPoint[0], dPoint[1], true, false);
        }
      }
      for (int i = 0; i < ChartAnnotationManager.MaxNumberOfSubsets; i++)
      {
        if (!subsetActive[i])
          DrawCursor(cursor, i, double.NaN, double.NaN, double.NaN, false, false);
      }
      if (refresh)
        chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
    }
    public override void DefineCursor(Int32 cursor, Color color)
    {

      base.DefineCursor(cursor, color);
    }
    /// <summary>
    /// Converts a pixel position to graph coordinates through ConvPixelToGraph using subset slot 0;
    /// the result is { x, y } in the chart's own plane, not a frequency.
    /// </summary>
    public override double[] GetXYFromPoint(Point pt, Int32 subset)
    {
      Int32 sub = 0;
      Int32 x = 0;
      Int32 y = 0;
      Double xR = 0.0;
      Double yR = 0.0;
      Int32 pixX = pt.X;
      Int32 pixY = pt.Y;
      x = pixX;
      y = pixY;
      pepso1.PeFunction.ConvPixelToGraph(ref sub, ref x, ref y, ref xR, ref yR, false, false, false);
      return new double[] { xR, yR };
    }
    /// <summary>
    /// Empties both data arrays, then refills each cursor-relevant signal's subset with the null
    /// markers so those slots draw as gaps until new samples arrive.
    /// </summary>
    public override void ResetData(Boolean refresh)
    {
      pepso1.PeData.Xii.Clear();
      pepso1.PeData.Yii.Clear();
      List<ChartSignal> signals = GetCursorRelevantBaseSweepSignals();
      foreach (var signal in signals)
      {
        int subset = signal.Subset;
        SetAllXToTheSameValue(subset, sweepSettings.FrequencyCount, NullDataValueX);
        SetAllYToTheSameValue(subset, sweepSettings.FrequencyCount, NullDataValueY);
      }
      if (refresh)
        chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
    }
    public override void ResetData()
    {
      ResetData(true);
    }
    #endregion

    #region protected members

    #region annotation
    /// <summary>
    /// Converts the point at the hotspot's horizontal center, 2 pixels below its bottom edge, to
    /// graph coordinates and returns its Y part.
    /// </summary>
    protected override float CalcualteHotSpotYCoordinate(HotSpotData hs, bool isRightAxis)
    {
      return TransformPixelToGraph(new Point(hs.RectHotSpot.Left + (hs.RectHotSpot.Right - hs.RectHotSpot.Left) / 2,
                                             hs.RectHotSpot.Bottom + 2), isRightAxis).Y;
    }
    /// <summary>
    /// These annotation accessors all delegate to extension methods on pepso1, so the shared
    /// annotation code in the base class operates on this chart.
    /// </summary>
    protected override OneDimensionalIntegerArray GraphAnnotationsType
    {
      get { return pepso1.GraphAnnotationsType(); }
    }
    protected override void SetGraphAnnotationsType(int index, int type, bool isRightAxis)
    {
      pepso1.SetGraphAnnotationsType(index, type, isRightAxis);
    }
    protected override int GetGraphAnnotationsType(int index)
    {
      return pepso1.GetGraphAnnotationsType(index);
    }

    protected override void SetGraphAnnotationsHotspot(int index, bool value)
    {
      pepso1.SetGraphAnnotationsHotspot(index, value);
    }

    protected override bool GetGraphAnnotationsHotspot(int index)
    {
      return pepso1.GetGraphAnnotationsHotspot(index);
    }

    protected override OneDimensionalDoubleArray GraphAnnotationsX { get { return pepso1.GraphAnnotationsX(); } }
    protected override OneDimensionalDoubleArray GraphAnnotationsY { get { return pepso1.GraphAnnotationsY(); } }
    protected override OneDimensionalAnnotationInFrontArray GraphAnnotationsInFront { get { return pepso1.GraphAnnotationsInFront(); } }
    protected override OneDimensionalFloatArray GraphAnnotationsFontSize { get { return pepso1.GraphAnnotationsFontSize(); } }
    protected override OneDimensionalColorArray GraphAnnotationsColor { get { return pepso1.GraphAnnotationsColor(); } }
    protected override OneDimensionalStringArray GraphAnnotationsText { get { return pepso1.GraphAnnotationsText(); } }
    protected override float GetPrefferedChartAnnotationTextSize()
    {
      return pepso1.GetPrefferedChartAnnotationTextSize(1.0f);
    }
    #endregion

    protected override Point ChartLastMouseMove { get { return pepso1.PeUserInterface.Cursor.LastMouseMove; } }
    protected override Point ChartPointToScreen(Point point) { return this.pepso1.PointToScreen(point); }
    protected override HotSpotData GetHotSpotData(Point point) { return pepso1.GetHotSpotData(point); }
    #region Transform functions for annotations
    /// <summary>
    /// Polar charts have a single coordinate system, so both right-axis queries answer false.
    /// </summary>
    protected override bool IsRightAxis(bool isTrace2) { return false; }
    public override bool HasRightAxis { get { return false; } }

    public override Point TransformGraphToPixels(PointF graphPoint, bool isRightAxis) { return pepso1.TransformGraphToPixels(graphPoint, isRightAxis); }

    public override PointF TransformPixelToGraph(Point pixPoint, bool isRightAxis) { return pepso1.TransformPixelsToGraph(pixPoint, isRightAxis); }
    #endregion


    #region Chart changes methodes
    /// <summary>
    /// Sets the subset count to the number of signals mapped to this trace's base sweep and maps
    /// each subset to its own legend slot before SetSubsetLineTypes styles them, which can take
    /// hidden memory traces off the legend again.
    /// </summary>
    protected override Int32 SetSubsets()
    {
      var baseSweepIndex = ChartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber);
      short[] signals;
      ChartPanel.ChartMapper.GetSignals(isTraceNumber - 1, out signals);
      int subsets = signals.Length;

      pepso1.PeData.Subsets = subsets;
      for (Int32 i = 0; i < signals.Length; i++)
      {
        pepso1.PeLegend.SubsetsToLegend[i] = i;
      }
      SetSubsetLineTypes(false);
      return subsets;
    }
    /// <summary>
    /// Fills the first numPoints * numSubsets slots of Y and then X with the null markers, passing
    /// one value and no array; 201 points and 2 subsets cover 402 slots each.
    /// </summary>
    public override void ClearData(int numPoints, int numSubsets)
    {
      Double value = NullDataValueY;
      Api.PEvsetEx(pepso1.PeSpecial.HObject, PeYData, 0, numPoints * numSubsets, (double[])null, ref value);
      value = NullDataValueX;
      Api.PEvsetEx(pepso1.PeSpecial.HObject, PeXData, 0, numPoints * numSubsets, (double[])null, ref value);
    }
    /// <summary>
    /// Hides each measure pointer of the base sweep's signals by moving it to the null coordinates
    /// and sending it behind the graph.
    /// </summary>
    public override void ClearDataCursor(int baseSweepIndex)
    {
      short[] signals;
      ChartPanel.ChartMapper.GetSignals(baseSweepIndex, out signals);
      for (var j = 0; j < signals.Length; j++)
      {
        var cursorAnnotation = mChartAnnotationManager.GetMeasurePointerAnnotationIndex(signals[j]);
        pepso1.PeAnnotation.Graph.X[cursorAnnotation] = NullDataValueX;
        pepso1.PeAnnotation.Graph.Y[cursorAnnotation] = NullDataValueY;
        pepso1.PeAnnotation.Graph.InFront[cursorAnnotation] = AnnotationInFront.Behind;

      }
    }
    protected override void RefreshChart()
    {
      // Reentrant calls return at once while a refresh is running; the flag is reset in finally,
      // so an exception during redraw does not block later refreshes.
      if (isRefreshing) return;
      try
      {
        isRefreshing = true;
        pepso1.PeFunction.ReinitializeResetImage();
        pepso1.Refresh();
      }
      finally
      {
        isRefreshing = false;
      }
    }
    /// <summary>
    /// Styles subset i from the chart's i-th signal. Memory signals take their memory style, color
    /// and a label joining memory title and format mode, and leave the legend with -1 when not
    /// visible. Other signals take their trace legend text and line style, one weight heavier when
    /// forClipboard is set. Measurement points, when enabled globally, use the shared point style
    /// and size.
    /// </summary>
    private void SetSubsetLineTypes(bool forClipboard)
    {
      var signals = ChartPanel.ChartMapper.GetSignalsOfChart(ChartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber));
      for (var i = 0; i < signals.Count; i++)
      {
        if (pepso1.PeData.Subsets >= i)
        {
          var style = ChartPanel.GetTraceSettings(signals[i].TraceNumber).StyleHandler.TraceStyle;
          pepso1.PeColor.SubsetColors[i] = ((LineStyleSettings)style).Color;
          int memoryId = 0;
          var count = pepso1.PeData.Subsets;
          if (signals[i].Type == ChartConstantsEnums.SignalType.Memory)
          {
            memoryId = GetMemoryIdFromSignal(signals[i]);
            List<MemoryTraceStyleSettings> memorys = ChartPanel.GetTraceSettings(signals[i].TraceNumber).StyleHandler.MemoryStyles;
            MemoryTraceStyleSettings memory = memorys.Where(
              m => m.MemoryId == memoryId).FirstOrDefault();
            if (!memory.IsVisible)
            {
              pepso1.PeLegend.SubsetsToLegend[i] = -1;
            }
            pepso1.PePlot.SubsetLineTypes[i] = memory.Style.ToPeLineType(memory.Weight);
            pepso1.PePlot.SubsetColors[i] = memory.Color;
            pepso1.PeString.SubsetLabels[i] = memory.Title + " : " + GetFormatModeForMemorySignal(signals[i]);
          }
          else
          {
            pepso1.PeString.SubsetLabels[i] = chartPanel.GetChartLegend(signals[i].TraceNumber - 1, signals[i].Type);
            pepso1.PePlot.SubsetLineTypes[i] = ((LineStyleSettings)style).Style.ToPeLineType(forClipboard ? ((LineStyleSettings)style).Weight + 1 : ((LineStyleSettings)style).Weight);
          }
          if (CommonSettings.Instance.ShowMeasurementPoints)
          {
            pepso1.PePlot.Methods[i] = PSGraphPlottingMethods.LinesAndUserSetPoints;
            pepso1.PePlot.SubsetPointTypes[i] = (PointType)CommonSettings.Instance.MeasurementPointStyle;
            pepso1.PePlot.PointSize = (PointSize)CommonSettings.Instance.MeasurementPointSize;
          }
          else
          {
            pepso1.PePlot.Methods[i] = PSGraphPlottingMethods.Line;
          }
        }
      }
    }
    #endregion
    #region actions
    /// <summary>
    /// Fits the axes to the data. The polar radius grows to 105 percent of the largest value when
    /// the data reaches past it. Then the gamma-plane bounding box of this base sweep's signals,
    /// padded by 1 percent per side, is converted back to data ranges, floored and handed to
    /// ChangeRange.
    /// </summary>
    protected override void OnOptimize(object sender, EventArgs e)
    {
      base.OnOptimize(sender, e);

      ReadAxisRange();
      Double xMin = Double.MaxValue;
      Double yMin = Double.MaxValue;
      Double xMax = Double.MinValue;
      Double yMax = Double.MinValue;

      ChartMapper mapper = chartPanel.ChartMapper;
      List<ChartSignal> signals = chartPanel.ChartMapper.Signals;

      RangeMinMax xRange = ChartPanel.GetXRange(isTraceNumber - 1, ChartType);
      RangeMinMax yRange = ChartPanel.GetYRange(isTraceNumber - 1, ChartType);

      RangeMinMax xRangeNew = new RangeMinMax(xRange);
      RangeMinMax yRangeNew = new RangeMinMax(yRange);

      double MaxRadius = Double.MinValue;
      var radius = yRangeNew.Radius;

      // Scans every point of every signal the mapper knows, not only those of this base sweep.
      for (int j = 0; j < signals.Count; j++)
      {
        for (int i = 0; i < pepso1.PeData.Points; i++)
        {
          double r = Math.Abs(ConvertChartToDoubleValue(pepso1.PeData.Yii[signals[j].Subset, i],
            ChartConstantsEnums.ChartAxis.Y));
          if (r > MaxRadius)
            MaxRadius = Math.Abs(pepso1.PeData.Yii[signals[j].Subset, i]);
        }
      }

      // Example: a current radius of 2.0 and a largest value of 2.4 give a new radius of 2.52; a
      // largest value inside the radius leaves it as it is.
      if (MaxRadius > xRangeNew.Radius || MaxRadius > yRangeNew.Radius)
      {
        MaxRadius *= 1.05;

        xRangeNew.Radius = MaxRadius;
        yRangeNew.Radius = MaxRadius;
        pepso1.PeGrid.Configure.ManualMaxY = MaxRadius;

      }
      for (int j = 0; j < signals.Count; j++)
      {
        // Only signals whose base sweep index matches this trace contribute to the bounding box.
        if (mapper.GetBaseSweepIndex(signals[j].TraceNumber) == isTraceNumber - 1)
        {
          Double tmpY1 = Double.MaxValue, tmpY2 = Double.MaxValue;
          Double tmpX1 = Double.MinValue, tmpX2 = Double.MinValue;

          // The out arguments arrive in the order gamma x-min, x-max, y-min, y-max, whatever the
          // local names suggest.
          DataRegionGammaPlane(signals[j].Subset, out tmpY1, out tmpX2, out tmpY2, out tmpX1);

          xMin = Math.Min(xMin, tmpY1);
          xMax = Math.Max(xMax, tmpX2);
          yMin = Math.Min(yMin, tmpY2);
          yMax = Math.Max(yMax, tmpX1);
        }
      }

      // All-zero or all-NaN extents mean nothing is visible, so both axes get plus and minus the
      // radius; Double.Equals treats NaN as equal to NaN, which the == operator would not.
      if ((xMin == 0 && xMax == 0 && yMin == 0 && yMax == 0) ||
        (xMin.Equals(double.NaN) && xMax.Equals(double.NaN) && yMin.Equals(double.NaN) && yMax.Equals(double.NaN))) //do not optomize when no data is visible
      {
        xRangeNew.Begin = -1 * xRangeNew.Radius;
        xRangeNew.End = xRangeNew.Radius;

        yRangeNew.Begin = -1 * xRangeNew.Radius;
        yRangeNew.End = xRangeNew.Radius;
      }
      else
      {
        var left = new ComplexUI(xMin, yMax); //Top-left
        var right = new ComplexUI(xMax, yMin);//Bottom-right
        double d = 1;
        // A 1 percent margin: a box 0.4 wide and 0.2 high grows by 0.004 and 0.002 on each side.
        double a = d / 100;

        var minX = Math.Min(left.Real, right.Real);
        var maxX = Math.Max(left.Real, right.Real);
        var minY = Math.Min(left.Imag, right.Imag);
        var maxY = Math.Max(left.Imag, right.Imag);


        var widthActual = Math.Abs(minX - maxX);
        var heightActual = Math.Abs(maxY - minY);

        double wa = widthActual * a;
        double ha = heightActual * a;

        minX -= wa;
        maxX += wa;
        minY -= ha;
        maxY += ha;
        // The padded corners go back through the subclass converter into panel range units.
        double[] b = GammaPlaneToDataConverter(minX, minY);
        double[] ba = GammaPlaneToDataConverter(maxX, maxY);

        xRangeNew.Begin = b[0];
        xRangeNew.End = ba[0];
        yRangeNew.Begin = b[1];
        yRangeNew.End = ba[1];
      }

      Range legendRange = new Range(0, 0);
      ChartRangeChangedEventArgs e1 = new ChartRangeChangedEventArgs(
        xRangeNew.Round(RoundMode.Floor, false), yRangeNew.Round(RoundMode.Floor, false), legendRange);
      base.ChangeRange(sender, e1);
    }

    protected override void FocusingSliderCursor(int cursor)
    {
      base.FocusingSliderCursor(cursor);
    }

    /// <summary>
    /// Switch between zoom and normal mode
    /// </summary>   
    protected override void OnZoomModeChanged(object sender, EventArgs e)
    {
      base.OnZoomModeChanged(sender, e);
      // The sender must be the menu item; its check mark is flipped and the new state picks the
      // mode.
      Boolean state = !(sender as MenuItem).Checked;
      (sender as MenuItem).Checked = state;
      if (state == true)
      {
        // mProcessingMouseMove is raised before ZoomMode on entry and dropped after it on exit, so
        // HotSpot treats the mouse as zoom processing for the whole time zoom mode is on.
        mProcessingMouseMove = true;
        ZoomMode = true;
      }
      else
      {
        ZoomMode = false;
        mProcessingMouseMove = false;
      }
    }
    protected override void OnCustomizeDialog(object sender, EventArgs e)
    {
      // Opens the chart library's customization dialog on its annotations page; the menu offers
      // this entry only with enhanced chart options.
      pepso1.PeFunction.Dialog.Customize(PageIDs.Annotations);
    }

    protected override void OnCopyToClipboardAdvanced(object sender, EventArgs e)
    {
      base.OnCopyToClipboardAdvanced(sender, e);
    }
    protected override void OnCopyToClipboard(object sender, EventArgs e)
    {
      // mChartSize is 140 by 140, so the copy is requested at 14000 by 14000 before any aspect
      // correction.
      Copy2Clipboard(mChartSize.Width * 100, mChartSize.Height * 100);

    }

    protected override void chart_MouseMove(object sender, MouseEventArgs e)
    {
      // Hotspot cursors are updated first; outside zoom mode a left drag of a selected cursor
      // annotation then shows the no-entry cursor wherever the converted x is negative and the
      // hold cursor elsewhere, recording the outcome in mForbiddenAction for pepso1_MouseUp.
      HotSpot(new Point(e.X, e.Y));
      if (ZoomMode)
      {
        if (ShowShiftLeftCursor(new Point(e.X, e.Y)))
          this.ContextMenu = null;
        else if (this.ContextMenu == null)
          this.ContextMenu = mContextMenu;
      }
      else
      {
        if (this.ContextMenu == null)
          this.ContextMenu = mContextMenu;

        var mousePoint = new Point(e.X, e.Y);
        // A press without movement is not a drag: the point must differ from where the left button
        // went down.
        if (e.Button == MouseButtons.Left && !mousePoint.Equals(mMouseLeftButtonDownPoint))
        {
          if (mCurrentSelectedCursor > -1 && !ZoomMode && mComingFromAnnotation)
          {
            List<ChartSignal> signals = GetCursorRelevantBaseSweepSignals();
            foreach (var signal in signals)
            {
              int sub = signal.Subset;
              double[] freqAndValue = GetXYFromPoint(new Point(e.X, e.Y), sub);
              if (freqAndValue[0] < 0)
              {
                pepso1.Cursor = Cursors.No;
                mForbiddenAction = true;
              }
              else
              {
                pepso1.Cursor = mHoldCursor;
                mForbiddenAction = false;
              }
            }
            pepso1.Refresh();
          }
        }
        else
        {
          if (ShowShiftLeftCursor(new Point(e.X, e.Y)))
          {
            PerformZoomLeftRight(e.Button);
          }
        }
      }
      // The base handler runs last, after the pointer and context menu are settled.
      base.chart_MouseMove(sender, e);
    }

    protected override IWin32Window ChartObject { get { return pepso1; } }

    /// <summary>
    /// These hooks return null, an empty pair, false, -1 or their input; DataRegionGammaPlane,
    /// GetNearestXYOnGraph, OnOptimize and UpdateViewRange index their results, so a subclass that
    /// reaches those paths must override the matching hook.
    /// </summary>
    protected virtual double[] ChartToGammaPlaneConverter(double xii, double yii)
    {
      return null;
    }
    protected virtual double[] ChartToGammaPlaneConverter(double xii, double yii, double radius)
    {
      return null;
    }
    protected virtual double[] DataToGammaPlaneConverter(double x, double y)
    {
      return null;
    }
    protected virtual double[] DataToGammaPlaneConverter(double x, double y, double radius)
    {
      return null;
    }
    protected virtual void SetXYRange(RangeMinMax xRange, RangeMinMax yRange, int idx)
    {
      // Stores the ranges in the panel under this chart's type.
      chartPanel.SetXYRange(xRange, yRange, idx, ChartType);
    }
    protected virtual double[] GammaPlaneToDataConverter(double xGamma, double yGamma)
    {
      return null;
    }
    protected virtual void TransformZoomWindowToCartesianCoordinates(ref double dMinX, ref double dMinY, ref double dMaxX, ref double dMaxY)
    {
    }
    protected virtual ComplexUI ChartToDataConverter(double xii, double yii)
    {
      return null;
    }
    protected virtual bool IsDataInValidRange(double x, double y)
    {
      return false;
    }
    public virtual double ReadAxisRange()
    {
      return -1;
    }
    protected virtual void DefineAxisRange()
    {

    }
    /// <summary>
    /// Exact floating-point comparison with the chart's manual Y maximum, which OnOptimize sets to
    /// the polar radius; any difference, however small, makes UpdateViewRange call DefineAxisRange.
    /// </summary>
    protected virtual Boolean CompareAxisRange(double compareTo)
    {
      if (this.pepso1.PeGrid.Configure.ManualMaxY.Equals(compareTo))
      {
        return true;
      }
      else
      {
        return false;
      }

    }
    protected virtual void InitChartType()
    {

    }
    /// <summary>
    /// Both overloads only record the cursor's frequency, -1 for a cursor hidden by passing NaN;
    /// the seven-argument form also accepts a null frequency array and then records nothing.
    /// </summary>
    protected virtual void DrawCursor(Int32 cursor, Int32 subset, Double frequency, Double xii, Double yii, Boolean show)
    {
      if (frequency.Equals(Double.NaN))
      {
        this.mCursorFrequencies[cursor] = -1;
        return;
      }
      this.mCursorFrequencies[cursor] = frequency;

    }

    protected virtual void DrawCursor(Int32 cursor, Int32 subset, Double frequency, Double xii,
      Double yii, Boolean show, Boolean refresh)
    {
      if (this.mCursorFrequencies != null)
      {
        if (frequency.Equals(Double.NaN))
        {
          this.mCursorFrequencies[cursor] = -1;
          return;
        }

        this.mCursorFrequencies[cursor] = frequency;
      }
    }

    protected virtual void CalculateCustomGridNumber(CustomGridNumberEventArgs e)
    {

    }

    protected virtual double[] DataToChartConverter(ComplexUI data)
    {
      // Base version yields { 0, 0 }.
      return new double[2];
    }
    /// <summary>
    /// Identity by default; a subclass can interpolate in another representation, and
    /// InterpolValues converts back through InterpolationFormatToData.
    /// </summary>
    protected virtual ComplexUI DataToInterpolationFormat(ComplexUI data)
    {
      return data;
    }
    protected virtual ComplexUI InterpolationFormatToData(ComplexUI interpolationFormat)
    {
      return interpolationFormat;
    }

    protected virtual void DefineAnnotationManager()
    {
    }

    /// <summary>
    /// Computes the gamma-plane bounding box of every stored point of one subset; the first point
    /// seeds all four extents. With no points the minima stay at MaxValue and the maxima at
    /// MinValue.
    /// </summary>
    protected void DataRegionGammaPlane(int subset, out Double xMin, out Double xMax, out Double yMin, out Double yMax)
    {
      Double xminimum = Double.MaxValue;
      Double yminimum = Double.MaxValue;
      Double xmaximum = Double.MinValue;
      Double ymaximum = Double.MinValue;
      Boolean first = false;
      var xRange = ChartPanel.GetXRange(isTraceNumber - 1, ChartType);
      var yRange = ChartPanel.GetYRange(isTraceNumber - 1, ChartType);
      for (int i = 0; i < pepso1.PeData.Points; i++)
      {
        if (first == false)
        {
          var result = ChartToGammaPlaneConverter(pepso1.PeData.Xii[subset, i],
          pepso1.PeData.Yii[subset, i]);
          xminimum = result[0];
          xmaximum = result[0];
          yminimum = result[1];
          ymaximum = result[1];
          first = true;
        }
        else
        {
          var result = ChartToGammaPlaneConverter(pepso1.PeData.Xii[subset, i],
          pepso1.PeData.Yii[subset, i]);
          xminimum = Math.Min(xminimum, result[0]);
          xmaximum = Math.Max(xmaximum, result[0]);
          yminimum = Math.Min(yminimum, result[1]);
          ymaximum = Math.Max(ymaximum, result[1]);
        }
      }
      xMin = xminimum;
      xMax = xmaximum;
      yMin = yminimum;
      yMax = ymaximum;
    }

    /// <summary> converts a reflection coefficient to impedance
    /// </summary>
    /// <param name="r"> Reflection coefficient</param>
    /// <returns></returns>
    public static ComplexUI ImpedanceFromReflection(ComplexUI r)
    {
      // Normalized form: r = 0 gives 1, and r = 0.5 gives 1.5 / 0.5 = 3.
      return (1.0 + r) / (1.0 - r);
    }

    /// <summary> converts an impedance into a reflection coefficient
    /// </summary>
    /// <param name="imp"> impedance</param>
    /// <returns></returns>
    public static ComplexUI ReflectionFromImpedance(ComplexUI imp)
    {
      // Inverse of ImpedanceFromReflection: 3 gives 2 / 4 = 0.5, 1 gives 0 and 0 gives -1.
      return (-1.0 + imp) / (1.0 + imp);
    }

    protected bool CheckFrequency(double frequency)
    {
      // Inclusive on both ends and independent of whether the sweep runs upward or downward.
      return (frequency >= Math.Min(sweepSettings.StartFrequency,
        sweepSettings.StopFrequency) &&
        frequency <= Math.Max(sweepSettings.StartFrequency,
        sweepSettings.StopFrequency));
    }

    /// <summary>
    /// Gets data from chart by specified index.
    /// </summary>
    /// <param name="subset"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public ComplexUI GetComplexValueIndex(Int32 subset, Int32 index)
    {
      // Reads the stored chart coordinates at one sweep index and converts them back to
      // measurement form through the subclass.
      var x = pepso1.PeData.Xii[subset, index];
      var y = pepso1.PeData.Yii[subset, index];
      return ChartToDataConverter(x, y);
    }

    /// <summary>
    /// Wraps an angle into [-180, 180): 370 becomes 10, 190 becomes -170, 180 becomes -180 and -190
    /// becomes 170.
    /// </summary>
    private double NormalizeDeg(double deg)
    {
      double agg = deg % 360;
      if (agg >= 180)
        agg -= 360;
      else
        if (agg < -180)
        agg += 360;
      return agg;
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="subset"></param>
    /// <param name="value">Z or Y in case of admittance</param>
    /// <param name="property">axis to determine</param>
    /// <param name="startFrequency"></param>
    /// <param name="endFrequency"></param>
    /// <returns>Array index +-1 of left value and right value </returns>
    private ComplexChartDataPoint[] FindNextValueRawData(Int32 subset, Double value, BaseSweep.FindProperty property, Double startFrequency, Double endFrequency)
    {
      // Scans consecutive sample pairs from the first sweep frequency at or above startFrequency
      // and returns the first pair whose chosen property brackets value, exclusive at the lower
      // end and inclusive at the upper; null when no pair does or the start lies past the last
      // frequency.
      int fStartIndex = BinarySearch(sweepSettings.Frequencies,
                             startFrequency, 0, sweepSettings.Frequencies.Length);
      int fStopIndex = BinarySearch(sweepSettings.Frequencies,
          endFrequency, 0, sweepSettings.Frequencies.Length);
      // Steps forward when the search lands below startFrequency, so the scan never begins before
      // it.
      if (sweepSettings.Frequencies[fStartIndex] < startFrequency)
        fStartIndex++;
      if (fStartIndex >= sweepSettings.Frequencies.Length)
        return null;
      if (property == BaseSweep.FindProperty.ArgDeg)
        value = NormalizeDeg(value);
      var dataLeft = GetComplexValueIndex(subset, fStartIndex);
      // The loop stops one pair short of fStopIndex, so the last pair compared is fStopIndex - 2
      // and fStopIndex - 1.
      for (int i = fStartIndex; i < fStopIndex - 1; i++)
      {
        var dataRight = GetComplexValueIndex(subset, i + 1);
        var fLeftFreq = sweepSettings.Frequencies[i];
        var fRightFreq = sweepSettings.Frequencies[i + 1];
        var fleft = double.NaN;
        var fright = double.NaN;
        switch (property)
        {
          case BaseSweep.FindProperty.Real:
            fleft = dataLeft.Real;
            fright = dataRight.Real;
            break;
          case BaseSweep.FindProperty.Imag:
            fleft = dataLeft.Imag;
            fright = dataRight.Imag;
            break;
          case BaseSweep.FindProperty.Abs:
            fleft = dataLeft.Abs;
            fright = dataRight.Abs;
            break;
          case BaseSweep.FindProperty.ArgDeg:
            fleft = dataLeft.ArgDeg;
            fright = dataRight.ArgDeg;
            // The right phase is unwrapped against the left so a jump across ±180 counts as a
            // small step: left 170 and right -170 give diff 20 and right 190, and a target of -175
            // becomes 185, inside (170, 190].
            double diff = NormalizeDeg(fright - fleft);
            fright = fleft + diff;
            // The target is moved into the same turn as the left phase.
            value = fleft + NormalizeDeg(value - fleft);
            break;
        }

        var mi = Math.Min(fleft, fright);
        var ma = Math.Max(fleft, fright);
        if (value > mi && value <=ma)
        {
          return new ComplexChartDataPoint[] { new ComplexChartDataPoint(subset, i, fLeftFreq, dataLeft),
            new ComplexChartDataPoint(subset, i + 1, fRightFreq, dataRight) };
        }
        // The right sample becomes the next left one, so each index is converted only once.
        dataLeft = dataRight;
      }
      return null;
    }
    public double FindFrequencyOfNext(Int32 subset, Double value, BaseSweep.FindProperty property, double thresholdPolar)
    {
      // double.MinValue plus the offset stays far below the first frequency, so Math.Max starts
      // the search at the first sweep frequency.
      return FindFrequencyOfNext(subset, value, property, double.MinValue, thresholdPolar);
    }

    /// <summary>
    /// Returns the minus-sign root if it lies in [solutionStart, solutionEnd], else the plus-sign
    /// root if that does, else NaN; a negative discriminant makes both roots NaN, which fails every
    /// comparison and also yields NaN.
    /// </summary>
    private double SolveQuadraticEquation(double a, double b, double c, double solutionStart, double solutionEnd)
    {
      double solution1 = (-b + Math.Sqrt((b * b - 4.0 * a * c))) / (2.0 * a);
      double solution2 = (-b - Math.Sqrt((b * b - 4.0 * a * c))) / (2.0 * a);
      if (solution2 >= solutionStart && solution2 <= solutionEnd)
        return solution2;
      if (solution1 >= solutionStart && solution1 <= solutionEnd)
        return solution1;
      return double.NaN;
    }

    public double FindFrequencyOfNext(Int32 subset, Double value, BaseSweep.FindProperty property, double startF, double thresholdPolar)
    {
      // Starts the search past startF by thresholdPolar times the sweep span, finds the bracketing
      // sample pair, models the property as linear in frequency between the two samples and solves
      // for the crossing. Example: a sweep from 10 to 1010, startF 500 and thresholdPolar 0.01
      // start the search at 510.
      var fStartIdx = sweepSettings.Frequencies[0];
      var fStopIdx = sweepSettings.Frequencies[sweepSettings.Frequencies.Length - 1];
      var diff = (fStopIdx - fStartIdx) * thresholdPolar;
      var startFreq = Math.Max(fStartIdx, startF + diff);
      var endFreq = fStopIdx;
      if (property == BaseSweep.FindProperty.ArgDeg)
        value = NormalizeDeg(value);
      var result = FindNextValueRawData(subset, value, property, startFreq, endFreq);
      if (result != null)
      {
        Double valueLeftReal, valueLeftImag, freqLeft, valueRightReal, valueRightImag,
          freqRight, mA, mB, nA, nB, a;

        switch (property)
        {
          case BaseSweep.FindProperty.Real:

            
            // Real and Imag interpolate the reflection coefficient Γ = u + jv linearly in
            // frequency, u = mA f + nA and v = mB f + nB. For Real the condition Re z = (1 - |Γ|²)
            // / |1 - Γ|² = a expands to (1 + a)(u² + v²) - 2a u + a - 1 = 0, a quadratic in f.
            valueLeftReal = ReflectionFromImpedance(result[0].Value).Real;
            valueLeftImag = ReflectionFromImpedance(result[0].Value).Imag;                   
            freqLeft = result[0].Frequency;

            valueRightReal = ReflectionFromImpedance(result[1].Value).Real;
            valueRightImag = ReflectionFromImpedance(result[1].Value).Imag;
            freqRight = result[1].Frequency;
          
            mA = (valueRightReal - valueLeftReal) / (freqRight - freqLeft);
            mB = (valueRightImag - valueLeftImag) / (freqRight - freqLeft);
            nA = valueLeftReal - mA * freqLeft;
            nB = valueLeftImag - mB * freqLeft;
            
            a = value;

            return SolveQuadraticEquation(mA * mA + mB * mB + a * mA * mA + a * mB * mB, 
              2 * mB * nB + 2 * nA * mA + 2 * a * mB * nB + 2 * a * nA * mA - 2 * a * mA,
              nB * nB + nA * nA - 1 + a * nB * nB + a * nA * nA - 2 * a * nA + a, freqLeft, freqRight);
          case BaseSweep.FindProperty.Imag:


            // For Imag the condition Im z = 2v / |1 - Γ|² = a expands to a(u² + v²) - 2a u + a -
            // 2v = 0, again quadratic in f.
            valueLeftReal = ReflectionFromImpedance(result[0].Value).Real;
            valueLeftImag = ReflectionFromImpedance(result[0].Value).Imag;
            freqLeft = result[0].Frequency;

            valueRightReal = ReflectionFromImpedance(result[1].Value).Real;
            valueRightImag = ReflectionFromImpedance(result[1].Value).Imag;
            freqRight = result[1].Frequency;
           
            mA = (valueRightReal - valueLeftReal) / (freqRight - freqLeft);
            mB = (valueRightImag - valueLeftImag) / (freqRight - freqLeft);
            nA = valueLeftReal - mA * freqLeft;
            nB = valueLeftImag - mB * freqLeft;
           
            a = value;

            return SolveQuadraticEquation(a * mB * mB + a * mA * mA,
              2 * a * mB * nB + 2 * a * mA * nA - 2 * a * mA - 2 * mB,
              a * nB * nB + a * nA * nA - 2 * a * nA + (a - 2 * nB), freqLeft, freqRight);    
          case BaseSweep.FindProperty.Abs:
            // Abs interpolates the value itself rather than Γ and solves |(mR f + nR) + j(mI f +
            // nI)|² = value².
            var valueLeft = result[0].Value;
            var freqLeftX = result[0].Frequency;
            var valueRight = result[1].Value;
            var freqRightX = result[1].Frequency;
           
            var mR = (valueRight.Real - valueLeft.Real) / (freqRightX - freqLeftX);
            var nR = (valueLeft.Real) - freqLeftX * mR;
          
            var mI = (valueRight.Imag - valueLeft.Imag) / (freqRightX - freqLeftX);
            var nI = (valueLeft.Imag) - freqLeftX * mI;

            return SolveQuadraticEquation(mR * mR + mI * mI,
              2 * (nR * mR + nI * mI),
              nR * nR + nI * nI - (value * value), freqLeftX, freqRightX);
          case BaseSweep.FindProperty.ArgDeg:
            // ArgDeg requires Imag = tan(value) · Real on the interpolated line, which is linear
            // in f: mB f + nB = a(mA f + nA) gives f = (nB - a nA) / (a mA - mB).
            valueLeftReal = result[0].Value.Real;
            valueLeftImag = result[0].Value.Imag;
            freqLeft = result[0].Frequency;
            valueRightReal = result[1].Value.Real;
            valueRightImag = result[1].Value.Imag;
            freqRight = result[1].Frequency;                 
            mA = (valueRightReal - valueLeftReal) / (freqRight - freqLeft);
            nA = valueLeftReal - freqLeft * mA;          
            mB = (valueRightImag - valueLeftImag) / (freqRight - freqLeft);
            nB = valueLeftImag - freqLeft * mB;         
            a = Math.Tan(value * Math.PI / 180);        
            return ((nB - nA * a) / (mA * a - mB));
          default:
            return Double.NaN;
        }
      }
      return Double.NaN;
    }

    private void PerformZoomingOnFactors(PolarChartHelper.ZoomingFactor factors)
    {
      // Writes zoom mode, data offsets, pixel offsets and scale in that order; the scale is passed
      // by reference and copied back into factors after the call.
      Single fZoom = factors.ZoomFactor;

      Api.PEnset(pepso1.PeSpecial.HObject, PeZoomMode, 1);
      Api.PEvsetW(pepso1.PeSpecial.HObject, PeZoomOffsetX, factors.ZoomOffsetX, 1);
      Api.PEvsetW(pepso1.PeSpecial.HObject, PeZoomOffsetY, factors.ZoomOffsetY, 1);
      Api.PEnset(pepso1.PeSpecial.HObject, PeZoomOffsetPixelX, factors.ZoomOffsetPixelX);
      Api.PEnset(pepso1.PeSpecial.HObject, PeZoomOffsetPixelY, factors.ZoomOffsetPixelY);
      Api.PEvsetW(pepso1.PeSpecial.HObject, PeZoomScale, ref fZoom, 1);
      factors.ZoomFactor = fZoom;
    }

    private Boolean ZoomingByCodeFromScratch(Double xLeft, Double xRight, Double yTop, Double yBottom, Boolean rescaling, bool refreshAtStart)
    {
      // Rebuilds a zoom to the given window from an unzoomed chart; arguments are first normalized
      // so left <= right and top >= bottom, whatever order the caller used.
      Double left = Math.Min(xLeft, xRight);
      xRight = Math.Max(xLeft, xRight);
      xLeft = left;
      Double top = Math.Max(yTop, yBottom);
      yBottom = Math.Min(yTop, yBottom);
      yTop = top;

      int zoomStepCount = 25; // need so many click to get enough precision

      // Reset old zoom complete
      Api.PEnset(pepso1.PeSpecial.HObject, PeZoomMode, 0);
      Api.PEvsetW(pepso1.PeSpecial.HObject, PeZoomScale, 0, 1);
      pepso1.PeFunction.ReinitializeResetImage();

      // Recangle takes top, left, width and height, so this starting view spans -1 to 1 on both
      // axes, while rOrig is the requested window.
      Recangle rZoomRekt = new Recangle(1, -1, 2, 2);
      Recangle rOrig = new Recangle(yTop, xLeft, Math.Abs(xRight - xLeft), Math.Abs(yTop - yBottom));
      Rect rctAxis = new Rect();
      Rect rctGraph = new Rect();
      // Axis and graph rectangles are copied into Rect structs because CalcZoomingFactors takes
      // that type; the axis rectangle goes by reference and may be updated by it.
      Rectangle r = GetRectAxis();
      rctAxis.Bottom = r.Bottom;
      rctAxis.Left = r.Left;
      rctAxis.Right = r.Right;
      rctAxis.Top = r.Top;


      r = GetRectGraph();
      rctGraph.Bottom = r.Bottom;
      rctGraph.Left = r.Left;
      rctGraph.Right = r.Right;
      rctGraph.Top = r.Top;

      Boolean drawOK = false;
      PolarChartHelper.Rescale scaleMode = PolarChartHelper.Rescale.None;
      if (rescaling)
        scaleMode = PolarChartHelper.Rescale.FromCenter;

      PolarChartHelper.ZoomingFactor zoomFactors = new PolarChartHelper.ZoomingFactor();
      zoomFactors.ZoomFactor = -1;
      // Each of up to 25 rounds tries to jump straight to the target; when CalcZoomingFactors
      // rejects it, GetView picks an intermediate view between the previous view and the target,
      // which the next round applies before trying the target again.
      for (Int32 i = 0; i < zoomStepCount; i++)
      {
        Recangle before = new Recangle(rZoomRekt.Top, rZoomRekt.Left, rZoomRekt.Width, rZoomRekt.Height);

        drawOK = true;
        // Round 0 has no intermediate step; later rounds apply the intermediate view before
        // retrying the target.
        if (i > 0)
          drawOK = PolarChartHelper.CalcZoomingFactors(ref rZoomRekt, ref zoomFactors, ref rctAxis, rctGraph, scaleMode);

        if (drawOK == true)
        {
          if (i > 0)
            PerformZoomingOnFactors(zoomFactors);

          drawOK = PolarChartHelper.CalcZoomingFactors(ref rOrig, ref zoomFactors, ref rctAxis, rctGraph, scaleMode);

          if (drawOK == true)
          {
            PerformZoomingOnFactors(zoomFactors);
            break;
          }
          else
          {
            rZoomRekt = PolarChartHelper.GetView(before, rOrig);
          }
        }
      }
      // The routine ends with a forced update request and reports true in every case.
      chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
      return true;
    }
    #endregion

    protected override Gigasoft.ProEssentials.PEBase UnderlyingChart { get { return pepso1; } }
    protected override bool GraphMoveable
    {
      get
      {
        return pepso1.PeAnnotation.Graph.Moveable;

      }
      set
      {
        pepso1.PeAnnotation.Graph.Moveable = value;
      }
    }
    protected ComplexUI TransformToGammaPlane(ComplexUI z)
    {
      var one = new ComplexUI(1, 0);
      // Same mapping as ReflectionFromImpedance: z = 3 gives 0.5.
      return (z - one) / (z + one);
    }
    protected void PerformZoomLeftRight(MouseButtons button)
    {
      Rect rctGraph = new Rect();

      Api.PEvgetW(pepso1.PeSpecial.HObject, PeRectAxis, ref rctGraph);

      Point mousePoint = pepso1.PeUserInterface.Cursor.LastMouseMove;
      Boolean zoomed = true;
      zoomed = Convert.ToBoolean(Api.PEnget(pepso1.PeSpecial.HObject, PeZoomMode));
      Int32 x = -1;
      x = mousePoint.X - rctGraph.Left;
      Int32 width = Math.Abs(rctGraph.Left - rctGraph.Right);
      double d = (x * 2.0) / width;
    }

    private Boolean ShowShiftLeftCursor(Point mousePoint)
    {
      return false;
    }
    #endregion
    #region graphics handling
    private void pepso1_MouseDown(object sender, MouseEventArgs e)
    {
      // On a right click the hotspot under the pointer decides the menu: an annotation known to
      // mAnnotationIDMapper shows Delete, hides Add and is stored in rightClickedAnnot; anything
      // else shows Add only.
      curpos = e.Location;
      if (e.Button == MouseButtons.Right)
      {
        // Called for its side effect: it computes the hotspot at the click, so the GetHotSpotData
        // call that follows reads the right one.
        GetHotSpotType(e);

        HotSpotData hs = pepso1.PeFunction.GetHotSpotData();

        if (hs.Type == HotSpotType.GraphAnnotation && mAnnotationIDMapper.ContainsAnnotationID(hs.Data1))
        {
          rightClickedAnnot = hs.Data1;
          mContextMenu.MenuItems[addAnnoItemID].Visible = false;
          mContextMenu.MenuItems[deleteAnnoItemID].Visible = true;
        }
        else
        {
          mContextMenu.MenuItems[addAnnoItemID].Visible = true;
          mContextMenu.MenuItems[deleteAnnoItemID].Visible = false;
        }
      }
      if (ZoomMode && ShowShiftLeftCursor(new Point(e.X, e.Y)))
      {
        PerformZoomLeftRight(e.Button);
      }
      // The base press handler runs for every button.
      base.chart_MouseDown(sender, e);
    }

    private void pepso1_MouseMove(object sender, MouseEventArgs e)
    {
      // Runs after chart_MouseMove because of subscription order. With no button down and no
      // annotation picked by pepso1_PeGraphAnnotHotSpot it draws comment hotspots; otherwise it
      // hands the position to MovingComment.
      Rectangle rectGraphByMouseMove = pepso1.PeFunction.GetRectGraph();
      if (rectGraphByMouseMove.Contains(e.Location))
        curpos = e.Location;

      if (e.Button == MouseButtons.None && clickedAnnotation < 0)
        DrawingCommentHotspot(e.Location);
      else
        MovingComment(e.Location);
    }
    /// <summary>
    /// </summary>
    /// <param name="pt"> point of mouse position on chart</param>
    /// <returns>nearest point to pt on chart, in form { frequency, xVal, yVal }</returns>
    private double[] GetNearestXYOnGraph(int subset, Point pt)
    {
      // Converts the mouse pixel to graph and then gamma coordinates, then scans every point of
      // the subset for the smallest Euclidean distance in the gamma plane; ties keep the earlier
      // index, and with no points index 0 is returned.
      double[] ret = new double[2];
      int s = subset;
      int xp = 0;
      int yp = 0;
      double x = 0;
      double y = 0;


      int pixX = pt.X;
      int pixY = pt.Y;
      xp = pixX;
      yp = pixY;
      pepso1.PeFunction.ConvPixelToGraph(ref s, ref xp, ref yp, ref x, ref y, false, false, false);
      ret = ChartToGammaPlaneConverter(x, y);
      x = ret[0];
      y = ret[1];

      double axdiff = double.MaxValue;     // initialized to the maximum possible value of a double
      int diffidx = 0;                     // to have at least a valid index in the end

      for (int i = 0; i < pepso1.PeData.Points; ++i)
      {
        ret = ChartToGammaPlaneConverter(pepso1.PeData.Xii[subset, i], pepso1.PeData.Yii[subset, i]);
        var x1 = ret[0];
        var y1 = ret[1];

        var td = Math.Sqrt(Math.Pow(x1 - x, 2) + Math.Pow(y1 - y, 2));     // distance in the gamma plane

        if (td < axdiff) // smaller than the best distance so far:
        {
          axdiff = td;   // save the distance and the index as best yet.
          diffidx = i;
        }
      }
      return (new double[] { sweepSettings.Frequencies[diffidx], pepso1.PeData.Xii[subset, diffidx],
        pepso1.PeData.Yii[subset, diffidx] });
    }
    private void InitMenu()
    {

      // The library's own popup and menu are disabled so the custom context menu is the only one;
      // ZoomMode = false then sets the hotspots and the default cursor.
      pepso1.PeUserInterface.Allow.Popup = false;
      pepso1.PeUserInterface.Menu.Show = false;
      mContextMenu = CreateContextMenu(chartPanel.EnhancedChartOptions);
      this.ContextMenu = mContextMenu;

      ZoomMode = false;
    }

    /// <summary>
    /// Dynamically creates a Context Menu
    /// </summary>
    /// <returns></returns>
    private ContextMenu CreateContextMenu(bool enhancedChartOptions = false)
    {
      // Entry order matters: the indices of the add- and delete-annotation entries are taken right
      // after they are added, and the delete entry starts hidden. The customize entry exists only
      // with enhanced chart options.
      ContextMenu contextMenu = new ContextMenu();

      MenuItem menuItem = new MenuItem(LocalizedStrings.menuItemZoomMode, new EventHandler(this.OnZoomModeChanged));
      contextMenu.MenuItems.Add(menuItem);

      menuItem = new MenuItem(LocalizedStrings.menuItemOptimize, new EventHandler(this.OnOptimize));
      contextMenu.MenuItems.Add(menuItem);

      menuItem = new MenuItem(LocalizedStrings.menuItemSeparator);
      contextMenu.MenuItems.Add(menuItem);

      menuItem = new MenuItem(LocalizedStrings.menuItemResetAxes, new EventHandler(this.OnResetAxes));
      contextMenu.MenuItems.Add(menuItem);
      MenuItem menuItemXAxis = new MenuItem(LocalizedStrings.menuItemXAxis);
      contextMenu.MenuItems.Add(menuItemXAxis);

      menuItem = new MenuItem(LocalizedStrings.menuItemOptimize, new EventHandler(this.OnOptimizeXAxes));
      menuItemXAxis.MenuItems.Add(menuItem);

      menuItem = new MenuItem(LocalizedStrings.menuItemReset, new EventHandler(this.OnResetXAxes));
      menuItemXAxis.MenuItems.Add(menuItem);
      MenuItem menuItemYAxis = new MenuItem(LocalizedStrings.menuItemYAxis);
      contextMenu.MenuItems.Add(menuItemYAxis);

      menuItem = new MenuItem(LocalizedStrings.menuItemOptimize, new EventHandler(this.OnOptimizeYAxes));
      menuItemYAxis.MenuItems.Add(menuItem);

      menuItem = new MenuItem(LocalizedStrings.menuItemReset, new EventHandler(this.OnResetYAxes));
      menuItemYAxis.MenuItems.Add(menuItem);

      menuItem = new MenuItem(LocalizedStrings.menuItemSeparator);
      contextMenu.MenuItems.Add(menuItem);

      menuItem = new MenuItem(LocalizedStrings.menuItemCopy, new EventHandler(this.OnCopyToClipboard));
      contextMenu.MenuItems.Add(menuItem);


      menuItem = new MenuItem(LocalizedStrings.menuItemCopyWithSettings, new EventHandler(this.OnCopyToClipboardAdvanced));
      contextMenu.MenuItems.Add(menuItem);

      menuItem = new MenuItem(LocalizedStrings.menuItemCopyData, new EventHandler(this.OnCopyDataToClipboard));
      contextMenu.MenuItems.Add(menuItem);

      menuItem = new MenuItem(LocalizedStrings.menuItemSeparator);
      contextMenu.MenuItems.Add(menuItem);

      menuItem = new MenuItem(LocalizedStrings.menuItemAddAnnotation, new EventHandler(this.OnAddAnnotation));
      contextMenu.MenuItems.Add(menuItem);
      addAnnoItemID = contextMenu.MenuItems.IndexOf(menuItem);

      menuItem = new MenuItem(LocalizedStrings.menuItemDeleteAnnotation, new EventHandler(this.OnDeleteAnnotation));
      menuItem.Visible = false;
      contextMenu.MenuItems.Add(menuItem);
      deleteAnnoItemID = contextMenu.MenuItems.IndexOf(menuItem);

      if (enhancedChartOptions)
      {
        menuItem = new MenuItem(LocalizedStrings.menuItemSeparator);
        contextMenu.MenuItems.Add(menuItem);

        menuItem = new MenuItem(LocalizedStrings.menuItemCustomize, new EventHandler(this.OnCustomizeDialog));
        contextMenu.MenuItems.Add(menuItem);
      }

      return contextMenu;
    }
    protected ComplexUI InterpolValues(Int32 subset, Double frequency, ref Int32 fStartIndex, ref Int32 fStopIndex)
    {
      // Interpolates real and imaginary parts separately between the sample at fStartIndex and the
      // next one, in the representation chosen by DataToInterpolationFormat, then converts back.
      // Indices are searched only when both are negative, so callers can reuse them across subsets
      // at one frequency; at the last sample both indices point to it.
      if (sweepSettings.Frequencies != null)
      {
        if (fStartIndex < 0 && fStopIndex < 0)
        {
          try
          {
            fStartIndex = BinarySearch(sweepSettings.Frequencies,
                             frequency, 0, sweepSettings.Frequencies.Length);

            fStopIndex = fStartIndex + 1;
            if (fStopIndex >= sweepSettings.Frequencies.Length)
              fStopIndex = fStartIndex;
          }
          catch (ArgumentException)
          {
            // A failed search resets both indices to -1, so the next call searches again, and
            // yields NaN.
            fStartIndex = -1;
            fStopIndex = -1;
            return ComplexUI.NaN;
          }
        }
        var fStart = sweepSettings.Frequencies[fStartIndex];
        var fStop = sweepSettings.Frequencies[fStopIndex];
        var dataRight = DataToInterpolationFormat(GetComplexValueIndex(subset, fStopIndex));
        var dataLeft = DataToInterpolationFormat(GetComplexValueIndex(subset, fStartIndex));
        var dataRealXRight = dataRight.Real;
        var dataRealXLeft = dataLeft.Real;
        var interpolatedXRealImpedanze = BodeMath.LinInterpol(fStart, fStop, dataRealXLeft, dataRealXRight, frequency);
        var dataImagXRight = dataRight.Imag;
        var dataImagXLeft = dataLeft.Imag;
        var interpolatedXImagImpedanze = BodeMath.LinInterpol(fStart, fStop, dataImagXLeft, dataImagXRight, frequency);
        var interpolatedImpedanze = new ComplexUI(interpolatedXRealImpedanze, interpolatedXImagImpedanze);

        return InterpolationFormatToData(interpolatedImpedanze);
      }
      return ComplexUI.NaN;
    }


    public override void InitChartFirstTime()
    {
      // One-time chart setup. The null markers are registered before ResetData writes them,
      // InitChartType lets the subclass adjust the chart, DefineAxisRange runs before InitMenu,
      // and DefineAnnotationManager must precede InitChart because InitChart clears data cursors
      // through mChartAnnotationManager; the optimizer is created last.
      mCurrentZoomWindow = new PolarChartHelper.Zooming();
      pepso1.PeUserInterface.HotSpot.GraphAnnotation = true;
      pepso1.PeData.SpeedBoost = 10;
      pepso1.PeAnnotation.Graph.Show = true;
      // Switches the chart to the Xii/Yii arrays that the rest of this class reads and writes.
      pepso1.PeData.UsingXDataii = true;
      pepso1.PeData.UsingYDataii = true;
      pepso1.PeData.NullDataValue = NullDataValueY;
      pepso1.PeData.NullDataValueX = NullDataValueX;
      ResetData();
      pepso1.PeUserInterface.Allow.Zooming = AllowZooming.HorzAndVert;
      pepso1.PeUserInterface.Allow.ZoomStyle = ZoomStyle.Enhanced;
      pepso1.PeGrid.Configure.ManualScaleControlY = ManualScaleControl.MinMax;
      pepso1.PeGrid.Option.ShowTickMarkX = ShowTickMarks.NoTickMarks;
      pepso1.PeGrid.Option.ShowTickMarkY = ShowTickMarks.NoTickMarks;
      pepso1.PeAnnotation.Show = true;
      pepso1.PeColor.BitmapGradientMode = false;
      pepso1.PeColor.QuickStyle = QuickStyle.TypicalPowerPoint;
      pepso1.PeUserInterface.Dialog.ExportImageDpi = 300;

      // The font scaling is taken before DpiX and DpiY are set to 300.
      float fontScaling = defaultFontScalingFactor * pepso1.GetDpiXScalingFactor();
      pepso1.PeSpecial.DpiX = 300;
      pepso1.PeSpecial.DpiY = 300;
      pepso1.PeUserInterface.Dialog.ExportImageLargeFont = true;
      pepso1.PeConfigure.AntiAliasText = true;
      pepso1.PeConfigure.AntiAliasGraphics = true;
      pepso1.PeUserInterface.Dialog.RandomPointsToExport = true;
      pepso1.PeUserInterface.Allow.FocalRect = false;
      pepso1.PeUserInterface.Allow.Popup = false;
      pepso1.PeFont.Fixed = true;

      pepso1.PeConfigure.TextShadows = TextShadows.Partial;
      pepso1.PeFont.MainTitle.Font = "Arial";
      pepso1.PeFont.MainTitle.Bold = true;
      pepso1.PeFont.SubTitle.Bold = false;
      pepso1.PeFont.Label.Bold = false;
      pepso1.PePlot.Option.LineShadows = false;
      pepso1.PePlot.Method = PSGraphPlottingMethod.Line;
      pepso1.PeFont.Label.Font = "Arial";
      pepso1.PeFont.FontSize = FontSize.Medium;
      pepso1.PeFont.SizeGridNumberCntl = 1.5f * fontScaling;
      pepso1.PeFont.SizeMultiBottomTitleCntl = pepso1.PeFont.SizeGridNumberCntl;
      pepso1.PeFont.SizeLegendCntl = 1.0f * fontScaling;
      pepso1.PeGrid.Style = GridStyle.Thin;
      pepso1.PeColor.TickColor = mTickColor;
      pepso1.PeColor.AxisBackColor = Color.White;
      pepso1.PeColor.GraphForeground = mGridLineColor;
      pepso1.PeColor.GraphBackground = Color.White;
      pepso1.PeConfigure.BorderTypes = TABorder.SolidFrameOnly;
      pepso1.PeColor.Desk = SystemColors.Control;
      pepso1.PeGrid.Option.ShowXAxis = ShowAxis.None;
      pepso1.PePlot.Option.AllowDataLabels = AllowDataLabels.AllLabels;
      pepso1.PeColor.YAxis = Color.Black;
      pepso1.PeColor.XAxis = Color.Black;

      InitChartType();

      pepso1.PeConfigure.PrepareImages = true;
      pepso1.PeConfigure.CacheBmp = true;
      pepso1.PeSpecial.AutoImageReset = false;
      pepso1.PeData.SpeedBoost = 0;
      pepso1.PeUserInterface.Cursor.HourGlassThreshold = 40000;

      pepso1.PeSpecial.CustomParms = false;
      pepso1.PeUserInterface.Allow.Customization = false;
      // Custom grid numbers are routed through pepso1_PeCustomGridNumber to
      // CalculateCustomGridNumber, which the subclass supplies.
      pepso1.PeGrid.Option.CustomGridNumbersX = true;
      pepso1.PeGrid.Option.CustomGridNumbersY = true;
      pepso1.PeUserInterface.Allow.Zooming = AllowZooming.HorzAndVert;
      pepso1.PeUserInterface.Allow.Maximization = false;
      pepso1.PeColor.Desk = SystemColors.Control;
      pepso1.PeString.MainTitle = " ";

      DefineAxisRange();
      InitMenu();

      pepso1.PeLegend.Show = ShowChartLegend;
      pepso1.PeLegend.Style = SimpleLegendStyle.Brief;
      pepso1.PeLegend.Location = LegendLocation.Bottom;

      pepso1.PePlot.Option.Clipping = false;
      Api.PEnset(pepso1.PeSpecial.HObject, PeClippingDistance, 1);     //Left and Right

      SubscribeEvents();
      DefineAnnotationManager();
      InitChart();
      CreateOptimizer();
    }
    private void SetAllYToTheSameValue(int subset, int numPoints, double val)
    {
      // Writes numPoints null Y markers starting at slot numPoints * subset, so each subset
      // occupies numPoints consecutive slots; subset 2 with 201 points starts at slot 402.
      double inVal = NullDataValueY;
      Api.PEvsetEx(pepso1.PeSpecial.HObject, PeYData, numPoints * subset, numPoints, (double[])null, ref inVal);
    }
    private void SetAllXToTheSameValue(int subset, int numPoints, double val)
    {
      // X counterpart of the method above, using the same slot layout.
      double inVal = NullDataValueX;
      Api.PEvsetEx(pepso1.PeSpecial.HObject, PeXData, numPoints * subset, numPoints, (double[])null, ref inVal);
    }
    private void SetGridBandsAndGridColor()
    {
      // Grid band settings go through raw property ids; the custom band color comes from
      // GridLineColorDWord.
      Api.PEnset(pepso1.PeSpecial.HObject, PeUseYAxisGridBand, 0);
      Api.PEnset(pepso1.PeSpecial.HObject, PeYAxisGridUseCustomBandColor, 1);
      Api.PEnset(pepso1.PeSpecial.HObject, PeYAxisGridAlterShade, 1);
      Api.PEnset(pepso1.PeSpecial.HObject, PeYAxisGridShadeStepSize, 10);
      Api.PEnset(pepso1.PeSpecial.HObject, PeGridBandShadowColor, 155);
      Api.PEnset(pepso1.PeSpecial.HObject, PeGridBandCustomColor, GridLineColorDWord);
    }
    private void SubscribeEvents()
    {

      // Every handler is removed before being added, so calling this more than once still leaves
      // one subscription each; chart_MouseMove is added before pepso1_MouseMove and so runs first.
      pepso1.PeCustomGridNumber -= pepso1_PeCustomGridNumber;
      pepso1.PeZoomIn -= pepso1_PeZoomIn;
      pepso1.MouseUp -= pepso1_MouseUp;
      pepso1.MouseDown -= new MouseEventHandler(pepso1_MouseDown);
      pepso1.MouseMove -= new MouseEventHandler(chart_MouseMove);
      pepso1.MouseMove -= new MouseEventHandler(pepso1_MouseMove);
      pepso1.LostFocus -= new EventHandler(pepso1_LostFocus);
      pepso1.GotFocus -= new EventHandler(pepso1_GotFocus);
      pepso1.PeGraphAnnotHotSpot -= pepso1_PeGraphAnnotHotSpot;
      pepso1.PeGraphAnnotHotSpot -= pepso1_CursorAnnotHotSpot;
      OnEditAnnotationEvent -= OnEditAnnotation;

      pepso1.PeCustomGridNumber += pepso1_PeCustomGridNumber;
      pepso1.PeZoomIn += pepso1_PeZoomIn;
      pepso1.MouseUp += pepso1_MouseUp;
      pepso1.MouseDown += new MouseEventHandler(pepso1_MouseDown);
      pepso1.MouseMove += new MouseEventHandler(chart_MouseMove);
      pepso1.MouseMove += new MouseEventHandler(pepso1_MouseMove);
      pepso1.LostFocus += new EventHandler(pepso1_LostFocus);
      pepso1.GotFocus += new EventHandler(pepso1_GotFocus);
      pepso1.PeGraphAnnotHotSpot += pepso1_PeGraphAnnotHotSpot;
      pepso1.PeGraphAnnotHotSpot += pepso1_CursorAnnotHotSpot;
      OnEditAnnotationEvent += OnEditAnnotation;
    }
    #region  subscriptions
    protected virtual void pepso1_PeCustomGridNumber(object sender, CustomGridNumberEventArgs e)
    {
      CalculateCustomGridNumber(e);
    }

    protected void pepso1_PeZoomIn(object sender, EventArgs e)
    {
      DateTime time0 = DateTime.Now;
      DateTime time1 = DateTime.Now;
      TimeSpan dif = time1 - time0;
      double l, r, t, b;
      l = r = t = b = 0;

      DateTime time = DateTime.Now;

      // After a mouse zoom the new window is read in panel coordinates, with the subclass
      // transform applied, stored as the current window and passed with the axis radius to the
      // panel's ranges and to ChangeRange.
      GetCurrentZoomWindow(ref l, ref r, ref t, ref b, true);
      mCurrentZoomWindow.ZoomWindow.SetWindow(l, r, t, b);
      var time2 = DateTime.Now - time;
      time = DateTime.Now;
      Range rangeX = new Range(Math.Min(l, r), Math.Max(l, r), ReadAxisRange());
      Range rangeY = new Range(Math.Min(t, b), Math.Max(t, b), ReadAxisRange());
      Range rangeC = new Range(0, 0);

      var time3 = DateTime.Now - time;
      time = DateTime.Now;
      ChartRangeChangedEventArgs chartRange = new ChartRangeChangedEventArgs(rangeX, rangeY, rangeC);

      RangeMinMax rngX = chartPanel.GetXRange(ChartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber), ChartType);
      RangeMinMax rngY = chartPanel.GetYRange(ChartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber), ChartType);

      rngX.Begin = rangeX.Begin;
      rngX.End = rangeX.End;
      rngX.Radius = rangeX.Radius;
      rngY.Begin = rangeY.Begin;
      rngY.End = rangeY.End;
      rngY.Radius = rangeY.Radius;

      ChangeRange(sender, chartRange);
      var time4 = DateTime.Now - time;
      time1 = DateTime.Now;
      dif = time1 - time0;
    }
    protected void pepso1_LostFocus(object sender, EventArgs e)
    {
      base.chart_LostFocus(sender, e);
    }

    protected void pepso1_GotFocus(object sender, EventArgs e)
    {
      base.chart_GotFocus(sender, e);
    }
    protected void pepso1_MouseUp(object sender, MouseEventArgs e)
    {
      // The pointer shape is chosen first from the drag state; clickedAnnotation is reset in every
      // case after the base handler.
      if (e.Button == MouseButtons.Left)
      {
        if (mComingFromAnnotation)
        {
          // Comment annotations, whose index lies between the manager's first and last comment
          // index, get the arrow; other annotations get the over cursor.
          if (mForbiddenAction)
            pepso1.Cursor = mDefaultCursor;
          else if (mCurrentSelectedAnnotation.IsBetween(mChartAnnotationManager.FirstPossibleCommentIndex,
            mChartAnnotationManager.LastPossibleCommentIndex, true))
            pepso1.Cursor = Cursors.Arrow;
          else
            pepso1.Cursor = mOverCursor;
        }
        else
          pepso1.Cursor = mDefaultCursor;

        // maybe clicked on Cursor
        var curPos = new Point(e.X, e.Y);
        // After dragging a cursor annotation to a permitted spot, the nearest sample of its subset
        // is found and that sample's frequency goes to the cursor grid; only positive frequencies
        // are used.
        if (mCurrentSelectedAnnotation != -1 && !curPos.Equals(mMouseLeftButtonDownPoint) && !mForbiddenAction)
        {
          int cur = -1;
          int sub = -1;
          double index = -1;
          mChartAnnotationManager.GetCursorAndSubset(mCurrentSelectedAnnotation, out cur, out sub);
          double[] xSph = null;
          xSph = GetNearestXYOnGraph(sub, e.Location);

          if (xSph != null)
            index = xSph[0];

          if (index > 0)
          {
            chartPanel.UpdateCursorGrid(cur, index);
          }
        }
      }
      else
      {
        pepso1.Cursor = mDefaultCursor;
      }
      base.chart_MouseUp(sender, e);
      clickedAnnotation = -1;
    }
    void pepso1_PeGraphAnnotHotSpot(object sender, GraphAnnotHotSpotEventArgs e)
    {
      // A double click opens the editor without picking the annotation; a single click stores it
      // in clickedAnnotation for pepso1_MouseMove.
      if (e.DoubleClick)
      {
        FireOnEditAnnotation(sender, e);
        return;
      }
      clickedAnnotation = e.AnnotationIndex;
    }
    protected void pepso1_CursorAnnotHotSpot(object sender, GraphAnnotHotSpotEventArgs e)
    {
      // Cursor annotations are ignored in zoom mode; otherwise the base handler runs and the press
      // point is stored so later moves can tell a drag from a click.
      if (!ZoomMode)
      {
        base.chart_CursorAnnotHotSpot(sender, e);
        mMouseLeftButtonDownPoint = pepso1.PeUserInterface.Cursor.LastMouseMove;
      }
    }
    #endregion
    #region get factors
    protected void GetCurrentZoomFactors(ref float zoomOffsetX, ref float zoomOffsetY, ref Int32 zoomOffsetPixelX, ref Int32 zoomOffsetPixelY, ref float zoomFactor)
    {
      // Reads scale, pixel offsets and data offsets from the chart; a zoomFactor of -1 means the
      // chart is not zoomed.
      zoomFactor = 0;
      zoomOffsetPixelX = 0;
      zoomOffsetPixelY = 0;

      Int32 hasZoomed = 0;
      hasZoomed = Api.PEnget(pepso1.PeSpecial.HObject, PeZoomMode);
      Api.PEvgetW(pepso1.PeSpecial.HObject, PeZoomScale, ref zoomFactor);
      zoomOffsetPixelX = Api.PEnget(pepso1.PeSpecial.HObject, PeZoomOffsetPixelX);
      zoomOffsetPixelY = Api.PEnget(pepso1.PeSpecial.HObject, PeZoomOffsetPixelY);
      Api.PEvgetW(pepso1.PeSpecial.HObject, PeZoomOffsetX, ref zoomOffsetX);
      Api.PEvgetW(pepso1.PeSpecial.HObject, PeZoomOffsetY, ref zoomOffsetY);
      if (hasZoomed == 0)
      {
        zoomFactor = -1.0f;
      }
    }
    protected void GetCurrentZoomWindow(ref double xMin, ref double xMax, ref double yMin, ref double yMax, Boolean inCordinateValuse)
    {
      // Reads the chart's zoom extents and returns them sorted so min <= max; with
      // inCordinateValuse the subclass hook may transform them, which the base version leaves
      // unchanged.
      Double x1 = 0.0, y1 = 0.0, x2 = 0.0, y2 = 0.0;

      Api.PEvgetW(pepso1.PeSpecial.HObject, PeZoomMinX, ref x1);
      Api.PEvgetW(pepso1.PeSpecial.HObject, PeZoomMinY, ref y1);
      Api.PEvgetW(pepso1.PeSpecial.HObject, PeZoomMaxX, ref x2);
      Api.PEvgetW(pepso1.PeSpecial.HObject, PeZoomMaxY, ref y2);

      ComplexUI xLeftY = new ComplexUI(x1, y1);
      ComplexUI xLeftY2 = new ComplexUI(x2, y2);

      //updating axis ranges:
      if (inCordinateValuse)
      {
        xMin = Math.Min(x1, x2);
        xMax = Math.Max(x1, x2);
        yMin = Math.Min(y1, y2);
        yMax = Math.Max(y1, y2);
        TransformZoomWindowToCartesianCoordinates(ref xMin, ref yMin, ref xMax, ref yMax);
      }
      else
      {
        xMin = Math.Min(xLeftY2.Real, xLeftY.Real);
        xMax = Math.Max(xLeftY2.Real, xLeftY.Real);
        yMin = Math.Min(xLeftY2.Imag, xLeftY.Imag);
        yMax = Math.Max(xLeftY2.Imag, xLeftY.Imag);
      }

    }
    private HotSpotType GetHotSpotType(MouseEventArgs e)
    {
      // Computes the hotspot at the event position and returns its type.
      this.pepso1.PeFunction.GetHotSpot(e.X, e.Y);
      HotSpotData hs = this.pepso1.PeFunction.GetHotSpotData();
      return hs.Type;
    }

    protected void HotSpot(Point mousePoint)
    {
      // Sets the pointer and text for what lies under the last mouse position the chart recorded,
      // not under mousePoint. During zoom processing only the zoom cursor is set and the method
      // returns.
      Boolean forget = false;
      int data1, data2, xp, yp;
      Point p = pepso1.PeUserInterface.Cursor.LastMouseMove;
      xp = p.X;
      yp = p.Y;

      pepso1.PeFunction.GetHotSpot(xp, yp);
      HotSpotData hs = pepso1.PeFunction.GetHotSpotData();
      data1 = hs.Data1;
      data2 = hs.Data2;
      if (pepso1.PeUserInterface.Cursor.ProcessingMouseMove == true || mProcessingMouseMove == true)
      {
        if (mProcessingMouseMove && !pepso1.PeUserInterface.Cursor.ProcessingMouseMove)
          if (ShowShiftLeftCursor(mousePoint))
            pepso1.Cursor = mSizeLeftRightCursor;
          else
            pepso1.Cursor = mZoomCursor;
        return;
      }
      if (hs.Type == HotSpotType.DataPoint)
      {
        this.Text = "DataPoint value " + pepso1.PeData.Y[data1, data2].ToString();
      }
      else if (hs.Type == HotSpotType.CurveLegend)
      {
        this.Text = "Subset Legend is " + pepso1.PeString.SubsetLabels[data1];
      }
      else if (hs.Type == HotSpotType.PointLabel)
      {
        this.Text = "Point Label is " + pepso1.PeString.PointLabels[data1];
      }
      else if (hs.Type == HotSpotType.GraphAnnotation)
      {
        // Graph annotations whose id equals a comment key or is one past it get the hand cursor
        // and skip the cursor lookup below.
        var t = ChartRelevantTraces();
        var dict = mAnnotationIDMapper.GetComments(t, false);
        dict.ContainsKey(hs.Data1);
        var ids = dict.Keys;
        foreach (var i in ids)
        {
          if (i == hs.Data1)
          {
            forget = true;
            pepso1.Cursor = Cursors.Hand;
          }
          else if (i + 1 == hs.Data1)
          {
            forget = true;
            pepso1.Cursor = Cursors.Hand;
          }
          if (forget == true)
            break;
        }
        if (forget == false)
        {
          this.Text = "Point Label is " + pepso1.PeString.PointLabels[data1];
          var curs = data1;
          int cursIndex = 0;
          int cursSu = 0;
          mChartAnnotationManager.GetCursorAndSubset(curs, out cursIndex, out cursSu);
          // A negative cursor index means the annotation is not a measurement cursor, so the plain
          // arrow is shown.
          if (cursIndex >= 0)
          {
            pepso1.Cursor = mOverCursor;
          }
          else
          {
            pepso1.Cursor = Cursors.Arrow;
          }
        }
      }
      else if (hs.Type == HotSpotType.GraphAnnotationHotSpot)
      {
        this.Text = "Point Label is " + pepso1.PeString.PointLabels[data1];
        pepso1.Cursor = mOverCursor;
      }
      else if (!hs.Type.ToString().Contains("TableAnnotation"))
      {
        this.Text = "No Hot Spot";
        pepso1.Cursor = Cursors.Arrow;
      }

    }
    #endregion
    #endregion

    /// <summary>
    /// The cursor table has 3 rows with one cursor and 5 with two, 7 columns for one trace and 10
    /// for two.
    /// </summary>
    protected override int oneCursorRowCount
    {
      get { return 3; }
    }
    protected override int twoCursorsRowCount
    {
      get { return 5; }
    }

    protected override int oneTraceColumnCount
    {
      get { return 7; }
    }
    protected override int twoTracesColumnCount
    {
      get { return 10; }
    }
    protected override void PrepareCursorTableColumns(TableAnnotationItems table, List<ChartSignal> chartData)
    {
      // Two header rows, trace names on row 0 and quantities on row 1; frequency sits in column 1,
      // the first trace's magnitude and phase in columns 3 and 5 and a second trace's in 7 and 9,
      // with narrow spacers in columns 2, 4, 6 and 8.
      table.HeaderColumn = true;
      table.HeaderRows = 2;

      table.Text[1, 1] = "f/Hz";
      table.Justification[1, 1] = TAJustification.Center;

      table.ColumnWidth[2] = 1;

      var settings = chartPanel.GetTraceSettings(chartData[0].TraceNumber);

      table.Text[0, 3] = string.Format("TR{0}", chartData[0].TraceNumber);
      table.Justification[0, 3] = TAJustification.Center;
      table.Color[0, 3] = ((LineStyleSettings)settings.StyleHandler.TraceStyle).Color;

      table.Text[0, 5] = string.Format("TR{0}", chartData[0].TraceNumber);
      table.Justification[0, 5] = TAJustification.Center;
      table.Color[0, 5] = ((LineStyleSettings)settings.StyleHandler.TraceStyle).Color;

      table.Text[1, 3] = LocalizedStrings.Mag + GetUnit(settings.Measurement);
      table.Justification[1, 3] = TAJustification.Center;

      table.ColumnWidth[4] = 1;

      table.Text[1, 5] = LocalizedStrings.Phase + @"/°";
      table.Justification[1, 5] = TAJustification.Center;

      if (chartData.Count > 1)
      {
        table.ColumnWidth[6] = 1;

        var settings2 = chartPanel.GetTraceSettings(chartData[1].TraceNumber);

        table.Text[0, 7] = string.Format("TR{0}", chartData[1].TraceNumber);
        table.Justification[0, 7] = TAJustification.Center;
        table.Color[0, 7] = ((LineStyleSettings)settings2.StyleHandler.TraceStyle).Color;

        table.Text[0, 9] = string.Format("TR{0}", chartData[1].TraceNumber);
        table.Justification[0, 9] = TAJustification.Center;
        table.Color[0, 9] = ((LineStyleSettings)settings2.StyleHandler.TraceStyle).Color;

        table.Text[1, 7] = LocalizedStrings.Mag + GetUnit(settings2.Measurement);
        table.Justification[1, 7] = TAJustification.Center;

        table.ColumnWidth[8] = 1;

        table.Text[1, 9] = LocalizedStrings.Phase + @"/°";
        table.Justification[1, 9] = TAJustification.Center;
      }
    }
    protected string GetUnit(ChartConstantsEnums.MeasurementMode measurement, string delimiter = @"/")
    {
      // Impedance gives /Ohm and admittance /S; other modes give an empty string with no
      // delimiter.
      string mup = string.Empty;

      switch (measurement)
      {
        case ChartConstantsEnums.MeasurementMode.Impedance:
          mup = @"Ohm";
          break;
        case ChartConstantsEnums.MeasurementMode.Admittance:
          mup = @"S";
          break;
      }

      if (!string.IsNullOrEmpty(delimiter) && !string.IsNullOrEmpty(mup))
        mup = delimiter + mup;

      return mup;
    }

    protected override void FillCursorTableRow(TableAnnotationItems table, List<ChartSignal> chartData, int gridLine, int row)
    {
      // Fills one row for a cursor grid line: its frequency, then magnitude and phase interpolated
      // at that frequency for one or two traces; each GetComplexValue call runs its own frequency
      // search.
      var gridCoordinate = chartPanel.GetFrequencyFromCursorGrid(gridLine);
      table.Text[row, 1] = BaseSweep.cursorTableDisplayConverter.ConvertToString(gridCoordinate);
      table.Justification[row, 1] = TAJustification.Right;

      {
        table.Text[row, 3] = BaseSweep.cursorTableDisplayConverter.ConvertToString(GetComplexValue(chartData[0].Subset, gridCoordinate).Abs);
        table.Justification[row, 3] = TAJustification.Right;

        table.Text[row, 5] = BaseSweep.cursorTableDisplayConverter.ConvertToString(GetComplexValue(chartData[0].Subset, gridCoordinate).ArgDeg);
        table.Justification[row, 5] = TAJustification.Right;

        if (chartData.Count > 1)
        {
          table.Text[row, 7] = BaseSweep.cursorTableDisplayConverter.ConvertToString(GetComplexValue(chartData[1].Subset, gridCoordinate).Abs);
          table.Justification[row, 7] = TAJustification.Right;

          table.Text[row, 9] = BaseSweep.cursorTableDisplayConverter.ConvertToString(GetComplexValue(chartData[1].Subset, gridCoordinate).ArgDeg);
          table.Justification[row, 9] = TAJustification.Right;
        }
      }
    }

    protected override void FillDeltaTableRow(TableAnnotationItems table, List<ChartSignal> chartData, double frequency1, double frequency2, int row)
    {
      // Magnitude and phase are those of the complex difference, not differences of magnitudes and
      // phases: values 1 + 0j and 0 + 1j give -1 + 1j, magnitude about 1.414 and phase 135
      // degrees.
      table.Text[row, 1] = BaseSweep.cursorTableDisplayConverter.ConvertToString(frequency2 - frequency1);
      table.Justification[row, 1] = TAJustification.Right;

      {
        table.Text[row, 3] = BaseSweep.cursorTableDisplayConverter.ConvertToString((GetComplexValue(chartData[0].Subset, frequency2) - GetComplexValue(chartData[0].Subset, frequency1)).Abs);
        table.Justification[row, 3] = TAJustification.Right;

        table.Text[row, 5] = BaseSweep.cursorTableDisplayConverter.ConvertToString((GetComplexValue(chartData[0].Subset, frequency2) - GetComplexValue(chartData[0].Subset, frequency1)).ArgDeg);
        table.Justification[row, 5] = TAJustification.Right;

        if (chartData.Count > 1)
        {
          table.Text[row, 7] = BaseSweep.cursorTableDisplayConverter.ConvertToString((GetComplexValue(chartData[1].Subset, frequency2) - GetComplexValue(chartData[1].Subset, frequency1)).Abs);
          table.Justification[row, 7] = TAJustification.Right;

          table.Text[row, 9] = BaseSweep.cursorTableDisplayConverter.ConvertToString((GetComplexValue(chartData[1].Subset, frequency2) - GetComplexValue(chartData[1].Subset, frequency1)).ArgDeg);
          table.Justification[row, 9] = TAJustification.Right;
        }
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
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
      this.pepso1.Text = "pepso2";
      // 
      // BaseSweepPolar
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.pepso1);
      this.Name = "BaseSweepPolar";
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// One sample of the bracketing pair returned by FindNextValueRawData: subset, sweep index,
    /// frequency and the value in measurement form.
    /// </summary>
    private class ComplexChartDataPoint
    {
      public ComplexChartDataPoint(int subset, int index, double frequency, ComplexUI value)
      {
        Subset = subset;
        Index = index;
        Frequency = frequency;
        Value = value;
      }

      public int Subset { get; set; }
      public int Index { get; set; }
      public double Frequency { get; set; }
      public ComplexUI Value { get; set; }
    }
  }
}
