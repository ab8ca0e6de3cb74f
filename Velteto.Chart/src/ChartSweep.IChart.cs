/*
 * Implements the chart interface for a frequency-sweep chart drawn on the ProEssentials graph
 * pesgo1. InitChart sets up points, X scaling, view range, axes and the horizontal annotation
 * lines, and ResetChart simply reruns it; ResetData and ClearData blank the data arrays and reset
 * the per-subset negative-log counters. UpdateValue takes batches of rows (x, y, point index),
 * converts them into chart values, writes them into the graph and the optimizer, moves the
 * measurement cursor and requests a repaint from the panel's updater. The pixel-conversion and
 * zoom methods turn mouse positions and zoom requests into clamped frequency and Y ranges, writing
 * both the manual and the zoom axis limits. Copy2Clipboard restyles the chart to export an EMF and
 * then restores its look; mNegativeValueCounter and mNegLogValuesInitialized are always changed
 * under a lock on the counter array.
 */
using System;
using System.Linq;
using Gigasoft.ProEssentials.Enums;
using System.Drawing;
using System.Collections.Generic;
using Gigasoft.ProEssentials;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.Chart.Comments;

namespace Velteto.Chart
{
  public partial class ChartSweep : BaseSweep, IChart
  {
    #region IChart implementation

    /// <summary>
    /// Initializes the chart.
    /// </summary>
    /// <remarks>This method is called only once, when building the chart. </remarks>
    public override void InitChart()
    {
      // determine number of subsets
      SetSubsets();

      // identify Base Sweep
      int BaseSweepIndex = ChartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber);

      // The data cursor of this base sweep is cleared before reconfiguring, because InitChart also
      // runs again from ResetChart on an already filled chart.
      ClearDataCursor(BaseSweepIndex);

      // set data points
      pesgo1.PeData.Points = this.sweepSettings.FrequencyCount;

      // GraphType is horizontal linear
      pesgo1.PeGrid.Configure.XAxisScaleControl = sweepSettings.SweepMode == ChartConstantsEnums.SweepModeLinLog.Logarithmic ? Gigasoft.ProEssentials.Enums.ScaleControl.Log : Gigasoft.ProEssentials.Enums.ScaleControl.Linear;

      // set the min/max values
      UpdateViewRange();

      // The axis configuration combines the X and Y label strings with the sweep's frequency list
      // and is applied for the base sweep index found above.
      AxisConfiguration Configuration = new AxisConfiguration(Labels.XLabelString, Labels.YLabelString, sweepSettings.Frequencies);
      UpdateGridAxes(Configuration, BaseSweepIndex);

      // do not plot an indicator for null data
      pesgo1.PePlot.Option.NullDataGaps = true;
      pesgo1.PePlot.Option.LineGapThreshold = 1e20;

      // initialize cursor and limit marks
      List<ChartSignal> signals = ChartPanel.ChartMapper.GetSignalsOfChart(
        ChartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber));

      // The three Y-axis line annotation arrays may differ in length; maxCount is the longest, so
      // the hiding loops below reach every slot that has any property set. Example: lengths 6, 8
      // and 8 give maxCount 8.
      int num1 = pesgo1.PeAnnotation.Line.YAxisInFront.Length();
      int num2 = pesgo1.PeAnnotation.Line.YAxis.Length();
      int num3 = pesgo1.PeAnnotation.Line.YAxisColor.Length();
      int maxCount = Math.Max(Math.Max(num1, num2), num3);

      // The X-axis annotation line is drawn at Y = 0, behind the data, in the text color; it is
      // set before the branches below, and the no-signal branch skips it through
      // IsAxisAnnotationIndex so it stays visible.
      int axisAnnotationIndex = mChartAnnotationManager.SweepSettings.GetXAxisAnnotationIndex();
      pesgo1.PeAnnotation.Line.YAxisInFront[axisAnnotationIndex] = AnnotationInFront.Back; // mark lines
      pesgo1.PeAnnotation.Line.YAxisColor[axisAnnotationIndex] = pesgo1.PeColor.Text; // mark line color
      pesgo1.PeAnnotation.Line.YAxis[axisAnnotationIndex] = 0; // z value for Hz or dB

      // hide or show cursor and limit lines
      if (signals != null && signals.Count > 0)
      {
        // maxIndex holds the highest annotation index belonging to a subset that has an active
        // signal; if none is found it stays -1 and the later loop hides every slot from index 0
        // up.
        int maxIndex = -1;

        // show all horizontal annotations (num from Y1, Y2)
        for (int i = 0; i < ChartAnnotationManager.MaxNumberOfSubsets; i++)
        {
          // Each subset has up to two horizontal annotation slots, selected by widx 0 and 1; a
          // negative index from GetHorizAnnotationIndex means that slot does not exist and is
          // skipped.
          for (int widx = 0; widx < 2; widx++)
          {
            int annoIdx = mChartAnnotationManager.SweepSettings.GetHorizAnnotationIndex(widx, i);
            if (annoIdx < 0)
              continue;

            // Linear search over the chart's signals for one mapped to subset i; only the presence
            // of such a signal matters, not which one.
            bool signalFound = false;
            for (int k = 0; k < signals.Count; k++)
            {
              if (signals[k].Subset == i)
              {
                signalFound = true;
                break;
              }
            }

            // A line is hidden by giving it a NaN Y value; the same three assignments (back
            // placement, green, NaN) are used for every hidden line in this method.
            if (!signalFound)
            {
              pesgo1.PeAnnotation.Line.YAxisInFront[annoIdx] = AnnotationInFront.HighlightInBack;
              pesgo1.PeAnnotation.Line.YAxisColor[annoIdx] = Color.Green;
              pesgo1.PeAnnotation.Line.YAxis[annoIdx] = double.NaN;
            }
            else if (annoIdx > maxIndex)
            {
              maxIndex = annoIdx;
            }
          } //for (int widx = 0; widx < 2; widx++)
        } //for (int i = 0; i < ChartAnnotationManager.MaxNumberOfSubsets; i++)

        // hide all other annotation lines (they probably belong to other sweeps, which are not actually active)
        for (int i = maxIndex + 1; i < maxCount; i++)
        {
          // Every slot above the highest active annotation index is hidden, up to maxCount.
          // Example: maxIndex 5 and maxCount 9 hide slots 6, 7 and 8, while active slots at or
          // below 5 keep their settings.
          pesgo1.PeAnnotation.Line.YAxisInFront[i] = AnnotationInFront.HighlightInBack;
          pesgo1.PeAnnotation.Line.YAxisColor[i] = Color.Green;
          pesgo1.PeAnnotation.Line.YAxis[i] = double.NaN;
        }
      }
      else
      {
        // if no signals are active, hide everything!
        for (int i = 0; i < maxCount; i++)
        {
          // With no active signals every line annotation is hidden except the X-axis line
          // configured above.
          if (!mChartAnnotationManager.SweepSettings.IsAxisAnnotationIndex(i))
          {
            pesgo1.PeAnnotation.Line.YAxisInFront[i] = AnnotationInFront.HighlightInBack;
            pesgo1.PeAnnotation.Line.YAxisColor[i] = Color.Green;
            pesgo1.PeAnnotation.Line.YAxis[i] = double.NaN;
          }
        } //for (int i = 0; i < maxCount; i++)
      } //if (signals != null && signals.Count > 0)

      SetGridBandsAndGridColor();

      // show the corrupt data and error flags
      DrawOverload(0);

      if (EnableGraphicalInteraction)
      {
        pesgo1.PeData.Xii[0, 0] = ChartValues.NCXVALUE;
        pesgo1.PeData.Yii[0, 0] = 5;
      }
    }// public override void InitChart()

    /// <summary>
    /// Writes the graph annotation at cursorIndex and returns true if any of its four properties
    /// (in-front mode, position, type, color) differed from what was stored. Each property is
    /// compared first and then always written, even when unchanged. For the right working axis the
    /// type value is offset by 1000, so a type value N is stored as N + 1000 and compares unequal
    /// to the left-axis form.
    /// </summary>
    protected override bool DrawCursorMarker(int cursorIndex, double x, double y, Color color, GraphAnnotationType annotType, AnnotationInFront annotInFront, bool rightWorkingAxis = false)
    {
      bool changeDetected = false;
      int annotTypeValue = (int)annotType;
      if (rightWorkingAxis)
        annotTypeValue += 1000;

      // save anno in front
      if (pesgo1.PeAnnotation.Graph.InFront[cursorIndex] != annotInFront)
        changeDetected = true;
      pesgo1.PeAnnotation.Graph.InFront[cursorIndex] = annotInFront;

      // save x/y position
      if (pesgo1.PeAnnotation.Graph.X[cursorIndex] != x || pesgo1.PeAnnotation.Graph.Y[cursorIndex] != y)
        changeDetected = true;
      pesgo1.PeAnnotation.Graph.X[cursorIndex] = x;
      pesgo1.PeAnnotation.Graph.Y[cursorIndex] = y;

      // save type
      if (pesgo1.PeAnnotation.Graph.Type[cursorIndex] != annotTypeValue)
        changeDetected = true;
      pesgo1.PeAnnotation.Graph.Type[cursorIndex] = pesgo1.PeAnnotation.Graph.Type[cursorIndex] = annotTypeValue;

      // save color
      if (pesgo1.PeAnnotation.Graph.Color[cursorIndex] != color)
        changeDetected = true;
      pesgo1.PeAnnotation.Graph.Color[cursorIndex] = color;

      return changeDetected;
    }

    /// <summary>
    /// Each row of the two-dimensional array holds frequency in column 0, the measured value in
    /// column 1 and the plot point index in column 2; a one-dimensional array fails at
    /// GetUpperBound(1). The method always returns null.
    /// </summary>
    public override Array UpdateValue(short subset, Array array)
    {
      double[] xvalues = null;
      double[] yvalues = null;

      int maxCount = array.GetUpperBound(0);

      // translate subset to the channel of the sweep
      int workingAxis = chartPanel.ChartMapper.GetWorkingAxis(subset);
      pesgo1.PeGrid.WorkingAxis = workingAxis;
      int traceNumber = isTraceNumber + workingAxis;

      int rowsUpperBound = array.GetUpperBound(0);
      int colsUpperBound = array.GetUpperBound(1);
      int arrayDimension = array.Rank;
      if (((rowsUpperBound + 1) * (colsUpperBound + 1)) != array.Length)
        throw new Exception("Array length error.");

      // null out X and Y to avoid memory leaks, they still refer to the same object,
      // but the objects reference are no longer located in the heap, so the GC might free them.
      xvalues = null;
      yvalues = null;

      for (int i = 0; i <= rowsUpperBound; i++)
      {
        // X is converted to a chart value directly, while Y is first passed through the log
        // conversion for its working axis and then converted; the null-data comparisons below
        // therefore see the converted Y.
        double xvalue = Convert.ToDouble(array.GetValue(i, 0));
        xvalue = ConvertDoubleToChartValue(xvalue, ChartConstantsEnums.ChartAxis.X);

        double yvalue = Convert.ToDouble(array.GetValue(i, 1)); 
        yvalue = ConvertYToLog(yvalue, workingAxis);
        yvalue = ConvertDoubleToChartValue(yvalue, ChartConstantsEnums.ChartAxis.Y);

        int plotPoint = Convert.ToInt32(array.GetValue(i, 2));

        // Rows for a negative subset are converted but neither stored nor counted.
        if (subset >= 0)
        {
          // Left axis uses YScale, right axis RYScale; any other working axis keeps None and falls
          // into the branch that zeroes the counter.
          YAxisScaleControl scale = YAxisScaleControl.None;
          if (workingAxis == 0)
          {
            scale = YScale;
          }
          else if (workingAxis == 1)
          {
            scale = RYScale;
          }


          // On a logarithmic axis the counter tracks how many points of the subset currently hold
          // NCYVALUE. Until the first full pass is marked initialized, each incoming NCYVALUE adds
          // one; afterwards only changes count, by comparing with the value still stored in Yii.
          // Example: point 7 held 0.5 and now arrives as NCYVALUE, count +1; next sweep it arrives
          // as 0.3, count -1. The old value must be read before Yii is overwritten further down.
          lock (mNegativeValueCounter)
          {
            // improved code for counting bad measurements
            if (scale == YAxisScaleControl.Logarithmic)
            {
              if (mNegLogValuesInitialized[subset])
              {
                if (yvalue.Equals(ChartValues.NCYVALUE))
                {
                  double yvalueOld = pesgo1.PeData.Yii[subset, Convert.ToInt32(plotPoint)];
                  if (!yvalueOld.Equals(ChartValues.NCYVALUE))
                  {
                    mNegativeValueCounter[subset] += 1;
                  }
                }
                if (!yvalue.Equals(ChartValues.NCYVALUE))
                {
                  double yvalueOld = pesgo1.PeData.Yii[subset, Convert.ToInt32(plotPoint)];
                  if (yvalueOld.Equals(ChartValues.NCYVALUE))
                  {
                    mNegativeValueCounter[subset] -= 1;
                  }
                }
              }
              else if (yvalue == ChartValues.NCYVALUE)
                mNegativeValueCounter[subset]++;
            }
            else
            {
              mNegativeValueCounter[subset] = 0;
            }
          }

          // determine direction
          var drawDirection = DrawDirection.LeftToRight;
          // A sweep whose stop frequency is below its start frequency is drawn right to left; for
          // example 10 kHz down to 10 Hz gives RightToLeft.
          if ((sweepSettings.StopFrequency - sweepSettings.StartFrequency) < 0)
            drawDirection = DrawDirection.RightToLeft;

          // The subset counts as initialized once the last point of a pass arrives: index
          // FrequencyCount - 1 when ascending, index 0 when descending. Example: FrequencyCount
          // 201 ascending marks it at plotPoint 200.
          if (drawDirection == DrawDirection.LeftToRight)
          {
            if (plotPoint >= (sweepSettings.FrequencyCount - 1))
              mNegLogValuesInitialized[subset] = true;
          }
          else // drawDirection == DrawDirection.RightToLeft
          {
            if (plotPoint <= 0)
              mNegLogValuesInitialized[subset] = true;
          }
          
          // plot transfer curves
          if (xvalues != null && yvalues != null)
          {
            xvalues[plotPoint] = xvalue;
            yvalues[plotPoint] = yvalue;
          }
          else
          {
            // The point is written into the graph at [subset, plotPoint] and also fed to the
            // optimizer under the trace number and the zero-based signal index of this subset.
            pesgo1.PeData.Xii[subset, Convert.ToInt32(plotPoint)] = xvalue;
            pesgo1.PeData.Yii[subset, Convert.ToInt32(plotPoint)] = yvalue;
            short axisOfSignal = ChartPanel.ChartMapper.GetZeroBasedSignal(traceNumber, subset);
            Optimizer.FeedData(Convert.ToInt32(plotPoint), xvalue, yvalue, traceNumber, axisOfSignal);
          }

          // The negative-log indicator is redrawn after each row, so it reflects the counter just
          // updated.
          DrawNegLogIndicator(subset);
        }  //if (subset >= 0)
      } //for (int i = 0; i <= rowsUpperBound; i++)
      // The optimizer runs once per batch, after all rows have been fed.
      Optimizer.Optimize(traceNumber, false);

      // plot transfer curves
      if (xvalues != null && yvalues != null)
        DirectValues2Chart(xvalues, yvalues, subset);

      // add marker
      int maxnum = array.GetUpperBound(0);
      // The condition holds for any non-empty array: more than one row, or exactly one row where
      // maxnum is 0. The cursor is placed at the last row of the batch.
      if (maxnum > 0 || array.GetLength(0) == 1)
      {
        if (mShowDataCursor)
        {
          int BaseSweepIndex = ChartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber);
          int cursorIndex = mChartAnnotationManager.GetMeasurePointerAnnotationIndex(subset);

          double xValue = Convert.ToDouble(array.GetValue(maxnum, 0));
          xValue = ConvertDoubleToChartValue(xValue, ChartConstantsEnums.ChartAxis.X);

          double yValue = Convert.ToDouble(array.GetValue(maxnum, 1));
          yValue = ConvertYToLog(yValue, workingAxis);
          yValue = ConvertDoubleToChartValue(yValue, ChartConstantsEnums.ChartAxis.Y);

          // get color of the trace
          // we cannot just use signals[0].ColorOfSignal, because that is the color of the region!
          Color traceColor;
          // With two diagrams the color comes from this chart's own trace settings; otherwise the
          // trace is looked up from the subset.
          if (ChartPanel.Settings.DiagramCount == 2)
          {
            traceColor = ((LineStyleSettings)ChartPanel.GetTraceSettings(isTraceNumber).StyleHandler.TraceStyle).Color;
          }
          else
          {
            int traceNumberForRangesAndScaling = ChartPanel.ChartMapper.GetTraceNumber(subset);
            traceColor = ((LineStyleSettings)ChartPanel.GetTraceSettings(traceNumberForRangesAndScaling).StyleHandler.TraceStyle).Color;
          }

          // if the measurement point type is a filled type, adapt the color, so that 
          // you don't get identical colors for the point and the cursor on top of the point.
          if (CommonSettings.Instance.ShowMeasurementPoints == true && 
              CommonSettings.Instance.MeasurementPointSize == 2 &&
              ((PointType)CommonSettings.Instance.MeasurementPointStyle).ToString().Contains("Solid") == true)
            traceColor = traceColor.GetContrastForeColor();

          // The marker is drawn in front as a marker with vertical line; the right-axis flag
          // applies when the subset is on working axis 1. The change flag returned is not used
          // here, and a repaint is requested at the end of the method in any case.
          DrawCursorMarker(cursorIndex, xValue, yValue, traceColor, GraphAnnotationType.MarkerAndLineVert, AnnotationInFront.InFront, workingAxis == 1);
        }
      }//if (maxnum > 0 || array.GetLength(0) == 1)

      // clear the data cursor once the last point of the sweep has been received
      if (maxnum > 0)
      {
        // When the batch ends on the last frequency index the cursor is cleared again. Example:
        // FrequencyCount 201 and a last row with plotPoint 200. This needs maxnum > 0, so a
        // one-row batch carrying the last point does not clear it here.
        int lastPlotPoint = Convert.ToInt32(array.GetValue(maxnum, 2));
        if (lastPlotPoint == ChartPanel.Settings.FrequencyCount - 1)
        {
          int BaseSweepIndex = chartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber);
          ClearDataCursor(BaseSweepIndex);
        }
      }

      // so that the input controls react to the cursor bar handle
      if (EnableGraphicalInteraction)
      {
        // hide info
        HideCursorPosition();
      }

      DrawOverload(0);

      // The updater takes the zero-based trace index, hence IsTraceNumber - 1.
      chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, false);

      return null;
    }

    /// <summary>
    /// Both the chart's null data value and NaN are reported as NaN; Double.Equals is used for the
    /// NaN test because == is false for NaN.
    /// </summary>
    public override double GetValue(int subset, double frequency)
    {
      double t = GetYValue(subset, frequency);
      if (t == this.YNullDataValue || t.Equals(double.NaN))
        return double.NaN; // data not available
      return t;
    }

    /// <summary>
    /// Resetting without an argument also reinitializes the paint image.
    /// </summary>
    public override void ResetData()
    {
      ResetData(true);
    }

    /// <summary>
    /// The subset count is set to the number of signals mapped to this trace (zero-based index
    /// isTraceNumber - 1) before the optimizer is rebuilt and each subset refilled. Each subset
    /// gets the sweep frequencies as X and NCYVALUE for every Y, so every point starts as no data.
    /// </summary>
    public override void ResetData(bool refresh)
    {
      pesgo1.PeData.Xii.Clear();
      pesgo1.PeData.Yii.Clear();

      // subsets
      short[] subsets;
      chartPanel.ChartMapper.GetSignals(isTraceNumber - 1, out subsets);
      pesgo1.PeData.Subsets = subsets.Length;
      InitOptimizer();

      if (refresh)
      {
        pesgo1.PeFunction.ReinitializeResetImage();
      }

      foreach (short subset in subsets)
      {
        // The frequency list is shared by all subsets, so if it is null none of them can be filled
        // and the loop stops.
        if (sweepSettings.Frequencies == null)
          break;
        SetFrequencies(subset, sweepSettings.Frequencies);

        // invalidate returned signals
        SetAllYToTheSameValue(subset, sweepSettings.Frequencies.Length, ChartValues.NCYVALUE);
      }

      // Counters and initialization flags are reset for all MaxNumberOfSubsets entries, not only
      // for the subsets currently in use.
      lock (mNegativeValueCounter)
      {
        for (short i = 0; i < ChartAnnotationManager.MaxNumberOfSubsets; i++)
        {
          mNegLogValuesInitialized[i] = false;
          mNegativeValueCounter[i] = 0;
        }
      }
    } // public override void ResetData(bool refresh)

    /// <summary>
    /// Both native calls start at index 0 and cover numPoints * numSubsets entries with one value
    /// passed by reference. Example: 201 points and 2 subsets cover 402 entries. Only the first
    /// numSubsets counters are reset, so numSubsets must not exceed the counter arrays.
    /// </summary>
    public override void ClearData(int numPoints, int numSubsets)
    {
      // set the y values to the null data value and the x values to zero
      double noData = ChartValues.NCYVALUE;
      Api.PEvsetEx(pesgo1.PeSpecial.HObject, YDataProperty,
        0, numPoints * numSubsets, null, ref noData);
      double noDataX = 0;
      Api.PEvsetEx(pesgo1.PeSpecial.HObject, XDataProperty,
        0, numPoints * numSubsets, null, ref noDataX);

      lock (mNegativeValueCounter)
      {
        for (short i = 0; i < numSubsets; i++)
        {
          mNegLogValuesInitialized[i] = false;
          mNegativeValueCounter[i] = 0;
        }
      }
    }

    /// <summary>
    /// Forces the reinitialization of a chart.
    /// </summary>
    /// <remarks>
    /// Required when ChartType has changed or the linlog switch has been toggled.
    /// refillData can usually be set to false, because the TraceMemory already contains all the data,
    /// which can be mapped to the various chart internal data structures.
    /// One exception is ChartMulti where sometimes the data has to be refilled from the 
    /// ChartPanel.ChartAxesScaling
    /// </remarks>
    public override void ResetChart(bool refillData)
    {
      // The whole reinitialization is done by InitChart; refillData does not change what happens
      // here.
      InitChart();
    }

    /// <summary>
    /// Converts a point inside the chart to X and Y values.
    /// </summary>
    /// <param name="pt"></param>
    /// <param name="subset"></param>
    /// <returns></returns>
    public override double[] GetXYFromPoint(Point pt, int subset)
    {
      // The right axis is used only when the subset maps to trace 2 and the base sweep index is 0.
      int traceNumber = chartPanel.ChartMapper.GetTraceNumber(Convert.ToInt16(subset));
      int BaseSweepIndex = chartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber);

      bool rightAxis = false;
      if (traceNumber == 2 && BaseSweepIndex == 0)
        rightAxis = true;

      double[] result = new double[3];
      result[0] = double.NaN; // x
      result[1] = double.NaN; // y
      result[2] = double.NaN; // datapoint

      int subsetPE = subset;
      int xMarkerPixels = 0;
      int yMarkerPixels = 0;
      double xFromPoint = 0;
      double yFromPoint = 0;

      // Convert Mouse Click on Graph to a Value that can be used with the Get_Point method
      xMarkerPixels = pt.X;
      yMarkerPixels = pt.Y;
      // ConvPixelToGraph works on ref parameters, so the subset and pixel values are copied into
      // locals first.
      pesgo1.PeFunction.ConvPixelToGraph(ref subsetPE, ref xMarkerPixels, ref yMarkerPixels, ref xFromPoint, ref yFromPoint, rightAxis, false, false);

      // The frequency is clamped to the sweep range using Max and Min of start and stop, so
      // descending sweeps clamp too. Example: start 20000, stop 20 and a converted x of 25000 give
      // 20000.
      if (xFromPoint > Math.Max(sweepSettings.StartFrequency, sweepSettings.StopFrequency))
        xFromPoint = Math.Max(sweepSettings.StartFrequency, sweepSettings.StopFrequency);
      else if (xFromPoint < Math.Min(sweepSettings.StartFrequency, sweepSettings.StopFrequency))
        xFromPoint = Math.Min(sweepSettings.StartFrequency, sweepSettings.StopFrequency);

      result[0] = xFromPoint;

      // Use Get_Point to find the Y Value
      result[1] = GetYValue(subset, xFromPoint);

      // result[2] is never filled and stays NaN.
      return result;
    }

    /// <summary>
    /// Converts a point inside the chart to an x value.
    /// </summary>
    /// <param name="pt"></param>
    /// <param name="subset"></param>
    /// <returns></returns>
    public override double GetXFromPoint(Point pt, int subset)
    {
      // Same pixel conversion and clamping as GetXYFromPoint, returning only the frequency.
      int traceNumber = chartPanel.ChartMapper.GetTraceNumber(Convert.ToInt16(subset));
      int BaseSweepIndex = chartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber);

      bool rightAxis = false;
      if (traceNumber == 2 && BaseSweepIndex == 0)
        rightAxis = true;

      double result = double.NaN;

      int subsetPE = subset;
      int xMarkerPixels = 0;
      int yMarkerPixels = 0;
      double xFromPoint = 0;
      double yFromPoint = 0;

      // Convert Mouse Click on Graph to a Value that can be used with the Get_Point method
      xMarkerPixels = pt.X;
      yMarkerPixels = pt.Y;
      pesgo1.PeFunction.ConvPixelToGraph(ref subsetPE, ref xMarkerPixels, ref yMarkerPixels, ref xFromPoint, ref yFromPoint, rightAxis, false, false);

      if (xFromPoint > Math.Max(sweepSettings.StartFrequency, sweepSettings.StopFrequency))
        xFromPoint = Math.Max(sweepSettings.StartFrequency, sweepSettings.StopFrequency);
      else if (xFromPoint < Math.Min(sweepSettings.StartFrequency, sweepSettings.StopFrequency))
        xFromPoint = Math.Min(sweepSettings.StartFrequency, sweepSettings.StopFrequency);

      result = xFromPoint;

      return result;
    }

    /// <summary>
    /// Converts a point inside the chart to a frequency/value pair in real values, independant of subset or trace
    /// </summary>
    /// <param name="pt"></param>
    /// <returns></returns>
    public override double[] GetMouseXYFromPoint(Point pt, bool rightAxis)
    {
        int subset = 0;
        int xMarkerPixels = 0;
        int yMarkerPixels = 0;
        double xFromPoint = 0;
        double yFromPoint = 0;

        xMarkerPixels = pt.X;
        yMarkerPixels = pt.Y;
        // Unlike the subset-based methods, nothing is clamped and Y comes from the pixel
        // conversion rather than from stored data; the caller picks the axis.
        pesgo1.PeFunction.ConvPixelToGraph(ref subset, ref xMarkerPixels, ref yMarkerPixels, ref xFromPoint, ref yFromPoint, rightAxis, false, false);

        return new double[] { xFromPoint, yFromPoint };
    }

    public override Range ZoomingYAxis(double centerValue, int axisIndex, bool zoomIn, bool isTest)
    {
      double range1, range2;

      int traceToChange;
      // The second trace's range is used when this chart shows trace 2 or the right axis is
      // addressed.
      if (isTraceNumber == 2 || axisIndex == 1)
      {
        traceToChange = 1;
      }
      else
      {
        traceToChange = 0;
      }

      RangeMinMax YAxisExpansion = ChartPanel.GetYRange(traceToChange, ChartType);
      var min = YAxisExpansion.Min;
      var max = YAxisExpansion.Max;


      // range1 and range2 are the distances from the center to the current begin and end. Zooming
      // in halves both and zooming out doubles both, keeping the center; a side that passes min or
      // max is pinned there and the other end is recomputed. Example: begin 0, end 100, center 30,
      // zoom out gives -30 to 170; with min -50 and max 150, end becomes 150 and start max(100 -
      // 200, -50) = -50.
      range1 = centerValue - YAxisExpansion.Begin;
      range2 = YAxisExpansion.End - centerValue;

      double startValue = 0;
      double endValue = 0;

      if (zoomIn == true)
      {
        startValue = centerValue - (range1 / 2.0);
        endValue = centerValue + (range2 / 2.0);

        if (startValue < min)
        {
          startValue = min;
          endValue = YAxisExpansion.Begin + ((range1 + range2) / 2.0);
        }

        if (endValue > max)
        {
          endValue = max;
          double tempBegin = YAxisExpansion.End - ((range1 + range2) / 2.0);
          startValue = Math.Max(tempBegin, min);
        }
      }
      else // ZoomOut
      {
        startValue = centerValue - (range1 * 2.0);
        endValue = centerValue + (range2 * 2.0);

        if (startValue < min)
        {
          startValue = min;
          endValue = YAxisExpansion.Begin + ((range1 + range2) * 2.0);
        }

        if (endValue > max)
        {
          endValue = max;
          double tempBegin = YAxisExpansion.End - ((range1 + range2) * 2.0);
          startValue = Math.Max(tempBegin, min);
        }
      }

      double span = endValue - startValue;
      // A zero span or a test call changes nothing; with isTest set only the computed range is
      // returned.
      if (Math.Abs(span) > 1e-12 && !isTest)
      {
        // The X zoom limits are reapplied from the stored X range so that changing Y keeps the
        // current X view.
        pesgo1.PeGrid.Zoom.MinX = ConvertXLinLog(chartPanel.GetXRange(0, ChartType).Begin, true);
        pesgo1.PeGrid.Zoom.MaxX = ConvertXLinLog(chartPanel.GetXRange(0, ChartType).End, true);
        // The zoomed axis gets the new range while the other axis is pinned to its stored range;
        // manual limits take the linear values and zoom limits the values passed through
        // ConvertYLinLog.
        if (axisIndex == 0)
        {
          pesgo1.PeGrid.Configure.ManualMinY = startValue;
          pesgo1.PeGrid.Configure.ManualMaxY = endValue;
          pesgo1.PeGrid.Zoom.MinY = ConvertYLinLog(startValue, true, false);
          pesgo1.PeGrid.Zoom.MaxY = ConvertYLinLog(endValue, true, false);

          int workingAxis = chartPanel.ChartMapper.NumberOfWorkingAxis(ChartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber));
          if (workingAxis == 2)
          {
            RangeMinMax r = chartPanel.GetYRange(1, ChartType);
            pesgo1.PeGrid.Configure.ManualMinRY = r.Begin;
            pesgo1.PeGrid.Configure.ManualMaxRY = r.End;
            pesgo1.PeGrid.Zoom.MinRY = ConvertYLinLog(r.Begin, true, true);
            pesgo1.PeGrid.Zoom.MaxRY = ConvertYLinLog(r.End, true, true);
          }
        }
        else
        {
          RangeMinMax r = chartPanel.GetYRange(0, ChartType);
          pesgo1.PeGrid.Configure.ManualMinY = r.Begin;
          pesgo1.PeGrid.Configure.ManualMaxY = r.End;
          pesgo1.PeGrid.Zoom.MinY = ConvertYLinLog(r.Begin, true, false);
          pesgo1.PeGrid.Zoom.MaxY = ConvertYLinLog(r.End, true, false);

          pesgo1.PeGrid.Configure.ManualMinRY = startValue;
          pesgo1.PeGrid.Configure.ManualMaxRY = endValue;
          pesgo1.PeGrid.Zoom.MinRY = ConvertYLinLog(startValue, true, true);
          pesgo1.PeGrid.Zoom.MaxRY = ConvertYLinLog(endValue, true, true);
        }
        ChartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
        // The zoom-in handler is called directly so that it also runs for zooming done by code.
        pesgo1_PeZoomIn(pesgo1, new EventArgs());
      }

      return new Range(startValue, endValue);
    }

    public override Range ZoomingXAxis(double centerFrequency, bool zoomIn, bool isTest)
    {
      double range1, range2;

      // In logarithmic mode center, limits and distances are all in log10 units before the halving
      // or doubling. Example: range 10 Hz to 100 kHz, center 1 kHz gives 1, 5 and 3; zoom in gives
      // 2 to 4, returned as 100 Hz to 10 kHz.
      double min = ChartPanel.GetXRange(0, ChartType).Min;
      double max = ChartPanel.GetXRange(0, ChartType).Max;

      if (ChartPanel.Settings.SweepMode == ChartConstantsEnums.SweepModeLinLog.Linear)
      {
        range1 = centerFrequency - chartPanel.GetXRange(0, ChartType).Begin;
        range2 = chartPanel.GetXRange(0, ChartType).End - centerFrequency;
      }
      else
      {
        centerFrequency = Math.Log10(centerFrequency);
        min = Math.Log10(min);
        max = Math.Log10(max);
        range1 = centerFrequency - Math.Log10(chartPanel.GetXRange(0, ChartType).Begin);
        range2 = Math.Log10(chartPanel.GetXRange(0, ChartType).End) - centerFrequency;
      }

      double start = 0;
      double end = 0;

      if (zoomIn == true)
      {
        start = centerFrequency - (range1 / 2.0);
        end = centerFrequency + (range2 / 2.0);

        if (start < min)
        {
          start = min;
          end = ConvertXLinLog(chartPanel.GetXRange(0, ChartType).Begin, true) + ((range1 + range2) / 2.0);
        }

        if (end > max)
        {
          end = max;
          double tempBegin = ConvertXLinLog(chartPanel.GetXRange(0, ChartType).End, true) - ((range1 + range2) / 2.0);
          start = Math.Max(tempBegin, min);
        }
      }
      else // ZoomOut
      {
        start = centerFrequency - (range1 * 2.0);
        end = centerFrequency + (range2 * 2.0);

        if (start < min)
        {
          start = min;
          end = ConvertXLinLog(chartPanel.GetXRange(0, ChartType).Begin, true) + ((range1 + range2) * 2.0);
        }

        if (end > max)
        {
          end = max;
          double tempBegin = ConvertXLinLog(chartPanel.GetXRange(0, ChartType).End, true) - ((range1 + range2) * 2.0);
          start = Math.Max(tempBegin, min);
        }
      }

      if (!isTest) // actual zooming
      {
        pesgo1.PeGrid.Zoom.Mode = true;
        // Zoom mode is switched on before the span test; a span under 0.0001 after converting back
        // leaves the zoom limits untouched and returns the current X range.
        double span = ConvertXLinLog(end, false) - ConvertXLinLog(start, false);

        if (span < (0.0001)) // 1mHz
        {
          return new Range(ConvertXLinLog(chartPanel.GetXRange(0, ChartType).Begin, true),
            ConvertXLinLog(chartPanel.GetXRange(0, ChartType).End, true));
        }
        pesgo1.PeGrid.Zoom.MinX = start;
        pesgo1.PeGrid.Zoom.MaxX = end;
        int analyzerChartIndex = chartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber);
        int workingAxis = chartPanel.ChartMapper.NumberOfWorkingAxis(analyzerChartIndex);
        RangeMinMax[] yRange = new RangeMinMax[2] { chartPanel.GetYRange(0, ChartType), chartPanel.GetYRange(1, ChartType) };

        // With two working axes both axes are pinned to their stored ranges; otherwise the left
        // axis takes the range of this chart's trace, so trace 2 alone uses yRange[1].
        if (workingAxis == 2)
        {
          pesgo1.PeGrid.Configure.ManualMinY = yRange[0].Begin;
          pesgo1.PeGrid.Configure.ManualMaxY = yRange[0].End;
          pesgo1.PeGrid.Zoom.MinY = ConvertYLinLog(yRange[0].Begin, true, false);
          pesgo1.PeGrid.Zoom.MaxY = ConvertYLinLog(yRange[0].End, true, false);
          pesgo1.PeGrid.Configure.ManualMinRY = yRange[1].Begin;
          pesgo1.PeGrid.Configure.ManualMaxRY = yRange[1].End;
          pesgo1.PeGrid.Zoom.MinRY = ConvertYLinLog(yRange[1].Begin, true, true);
          pesgo1.PeGrid.Zoom.MaxRY = ConvertYLinLog(yRange[1].End, true, true);
        }
        else
        {
          pesgo1.PeGrid.Configure.ManualMinY = yRange[isTraceNumber - 1].Begin;
          pesgo1.PeGrid.Configure.ManualMaxY = yRange[isTraceNumber - 1].End;
          pesgo1.PeGrid.Zoom.MinY = ConvertYLinLog(yRange[isTraceNumber - 1].Begin, true, false);
          pesgo1.PeGrid.Zoom.MaxY = ConvertYLinLog(yRange[isTraceNumber - 1].End, true, false);
        }

        ChartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
        pesgo1_PeZoomIn(pesgo1, new EventArgs());
      }

      return new Range(ConvertXLinLog(start, false), ConvertXLinLog(end, false));
    }

    /// <summary>
    /// Nothing happens without an optimizer; each of traces 1 and 2 selected by
    /// ShouldTraceBeOptimized is optimized over the current X range.
    /// </summary>
    public override void OptimizeYAxis(ResetYAxisEventArgs args)
    {
      if (mOptimizer != null)
      {
        for (int i = 0; i < 2; i++)
        {
          if (ShouldTraceBeOptimized(i + 1))
          {
            Range xrange = new Range(chartPanel.GetXRange(0, ChartType).Begin, chartPanel.GetXRange(0, ChartType).End);
            mOptimizer.OptimizeY(i + 1, xrange.Begin, xrange.End, true);
          }
        }
      }
    }

    #endregion IChart implementation

    #region Chart implementation

    /// <summary>
    /// The base class reaches the graph control through this property.
    /// </summary>
    protected override PEBase UnderlyingChart
    {
      get
      {
        return pesgo1;
      }
    }

    protected override void RefreshChart()
    {
      // The flag stops a nested refresh while one is running; finally clears it even when Refresh
      // throws.
      if (!isRefreshing)
      {
        try
        {
          isRefreshing = true;
          // reinitialize paintbuffer
          pesgo1.PeFunction.ReinitializeResetImage();
          // only refresh current
          this.pesgo1.Refresh();
        }
        finally
        {
          isRefreshing = false;
        }
      }
    }

    /// <summary>
    /// Hotspot markers are put behind and the plot method, clipping, unicode-character flag and
    /// desk color are saved. The chart is restyled with a transparent desk, the clipboard font
    /// scale, trace highlighting and gridline color from the common settings, and exported as an
    /// EMF of width by height. The saved values, default font scale, grid and tick colors are then
    /// restored, markers brought back in front and the paint image reset.
    /// </summary>
    public override void Copy2Clipboard(int width, int height)
    {
      this.SetHotspotMarkersInFront(AnnotationInFront.HighlightInBack);

      var plotMethod = pesgo1.PePlot.Method;
      var clipping = pesgo1.PePlot.Option.Clipping;
      var articulationDots = this.UseUnicodeAlternativeChars;
      var customAxisLabelDeskColor = pesgo1.PeColor.Desk;

      if (EnableGraphicalInteraction)
      {
        // With graphical interaction on, the clipboard image is drawn with the Line plotting
        // method; the saved method is restored after export.
        pesgo1.PePlot.Method = SGraphPlottingMethod.Line;
      }

      bool highlightTraces = CommonSettings.Instance.ChartClipboardHighlightTrace;
      this.ChangeChartStyleForClipboard(
        true,
        true,
        Color.Transparent,
        Convert.ToSingle(CommonSettings.Instance.ChartClipboardFontScalingFactor),
        pesgo1.GetDpiXFactor100Percent(),
        highlightTraces,
        CommonSettings.Instance.ChartClipboardGridlineColor,
        CommonSettings.Instance.ChartClipboardGridlineColor,
        true,
        EnableGraphicalInteraction);

      pesgo1.PeFunction.Image.EmfToClipboard(width, height, EmfType.White, EmfDC.ScreenDC, false);

      // adapted back to original switches and view parameters.
      this.ChangeChartStyleForClipboard(clipping,
        articulationDots,
        customAxisLabelDeskColor,
        this.defaultFontScalingFactor,
        pesgo1.GetDpiXScalingFactor(),
        false,
        this.mGridLineColor,
        this.mTickColor,
        false,
        !EnableGraphicalInteraction);

      if (EnableGraphicalInteraction)
      {
        pesgo1.PePlot.Method = plotMethod;
      }

      this.SetHotspotMarkersInFront(AnnotationInFront.HighlightInFront);
      pesgo1.PeFunction.ReinitializeResetImage();
    }

    #endregion Chart implementation
  }
}
