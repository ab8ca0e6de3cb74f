using System;
using System.Drawing;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using System.Collections.Generic;
using System.Diagnostics;

namespace Velteto.Chart
{
    public partial class ChartSweep : BaseSweep, IChart
    {
        #region Calculate Visible Range Methods
        /// <summary>
        /// Calculates the optimized Y range interval.
        /// </summary>
        private Range[] GetOptimizedYRanges(bool fullFrequencyRange)
        {
            // Integer limits serve as "nothing found yet" markers; CalculateVisibleYRange tests
            // for exactly these values, so any other starting value breaks its empty check.
            double initialMinY = Int32.MaxValue;
            double initialMaxY = Int32.MinValue;
            double initialMinRY = Int32.MaxValue;
            double initialMaxRY = Int32.MinValue;

            double startFrequency;
            double stopFrequency;
            // Min/Max give the whole sweep, Begin/End only the currently zoomed window, so the fit
            // is either to all data or to what is on screen.
            if (fullFrequencyRange)
            {
                startFrequency = ChartPanel.GetXRange(0, ChartType).Min;
                stopFrequency = ChartPanel.GetXRange(0, ChartType).Max;
            }
            else
            {
                startFrequency = ChartPanel.GetXRange(0, ChartType).Begin;
                stopFrequency = ChartPanel.GetXRange(0, ChartType).End;
            }


            ChartMapper chartMapper = ChartPanel.ChartMapper;
            int numberOfSubsets = ChartPanel.ChartMapper.NumberOfWorkingAxis(ChartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber));

            List<ChartSignal> signals = ChartPanel.ChartMapper.Signals;

            for (int i = 0; i < signals.Count; i++)
            {
                // Only signals of this chart's trace that are visible count; the base sweep index
                // is compared against IsTraceNumber - 1.
                if (chartMapper.GetBaseSweepIndex(signals[i].TraceNumber) == (IsTraceNumber - 1) && IsSignalVisible(signals[i], IsTraceNumber))
                {
                    DataPoint[] minMaxYValue = GetMinMaxYValue((int)signals[i].Subset, startFrequency, stopFrequency);

                    // Signals on working axis 0 feed the left Y range; every other axis feeds the
                    // right Y range.
                    if (chartMapper.GetWorkingAxis(signals[i].Subset) == 0)
                    {
                        initialMinY = Math.Min(initialMinY, minMaxYValue[0].Y);
                        initialMaxY = Math.Max(initialMaxY, minMaxYValue[1].Y);
                    }
                    else
                    {
                        initialMinRY = Math.Min(initialMinRY, minMaxYValue[0].Y);
                        initialMaxRY = Math.Max(initialMaxRY, minMaxYValue[1].Y);
                    }
                }
            }

            Range finalYRange = new Range(initialMinY, initialMaxY);
            Range finalRYRange = new Range(initialMinRY, initialMaxRY);

            finalYRange = CalculateVisibleYRange(finalYRange, false);
            finalRYRange = CalculateVisibleYRange(finalRYRange, true);

            // Element 0 is the left axis and element 1 the right; either can be null when no
            // visible signal uses that axis.
            return new Range[] { finalYRange, finalRYRange };
        }

        /// <summary>
        /// Calculates the optimized X range interval.
        /// </summary>
        private Range GetOptimizedXRange()
        {
           // Start and stop frequency may be set in either order, so min/max keeps Begin at or
           // below End.
           Range range = new Range( Math.Min(ChartPanel.Settings.StartFrequency, ChartPanel.Settings.StopFrequency),
                                    Math.Max(ChartPanel.Settings.StartFrequency, ChartPanel.Settings.StopFrequency));

            return range;
        }

        /// <summary>
        /// Calculates a visible range for Y axis. This range will add 5 percent on both ends of the minumum / maximum amplitudes found.
        /// </summary>
        private Range CalculateVisibleYRange(Range range, bool isRightAxis)
        {
            // Int32.MaxValue/MinValue are the sentinels set in GetOptimizedYRanges; if no visible
            // signal reached this axis they survive unchanged, so the axis gets a null range
            // instead of one spanning the whole integer range.
            if ((((range.Begin == Int32.MaxValue) && (range.End == Int32.MinValue)) || ((range.Begin == Int32.MinValue) && (range.End == Int32.MinValue))))
            {
                //no data for visible range for signal
                range = null;
                return range;
            }

            double oldRange;

            // When min equals max the span would be zero, so the value's magnitude becomes the span.
            // Example: both at 20 gives 5% padding of 1, so the range is 19 to 21.
            if (range.Begin == range.End)
                oldRange = Math.Abs(range.Begin);
            else
                oldRange = Math.Abs(range.End - range.Begin);

            double percentage = 5.0;
            double newRange = percentage / 100.0;

            //don't go negative on y axis if lin scale and min is positive
            if ((isRightAxis && ((mRYScale != YAxisScaleControl.Log) && (mRYScale != YAxisScaleControl.LogAbs))) ||
                (!isRightAxis && ((mYScale != YAxisScaleControl.Log) && (mYScale != YAxisScaleControl.LogAbs))))
            {
                range.Begin = range.Begin - (oldRange * newRange);
                range.End = range.End + (oldRange * newRange);
            }
            //for phase log scale make sure we still have the original max data point
            else
            {
                double newBegin;
                double newEnd;

                // On a log axis subtracting 5% of the span can push the minimum to zero or below,
                // which log cannot show. When the minimum is smaller than the span, both ends are
                // scaled instead. Example: 0.01 to 100 becomes 0.0095 to 105 rather than about
                // -4.99 to 105.
                if (Math.Abs(range.Begin * newRange) < Math.Abs(oldRange * newRange))
                {
                    //data has min much smaller then max and we don't want minimum to be bigger then current minimum amplitude
                    newBegin = range.Begin * (1 - newRange);
                    newEnd = range.End * (1 + newRange);
                }
                else
                {
                    newBegin = range.Begin - (oldRange * newRange);
                    newEnd = range.End + (oldRange * newRange);
                }
                range.Begin = newBegin;
                range.End = newEnd;
            }

            //in order for scale to draw, min and max can't be the same value
            if (range.Begin.Equals(range.End))
            {
                range.Begin = range.Begin - .1;
                range.End = range.End + .1;
            }
            return range;
        }
        #endregion

        #region Pe Event Handlers
        private void pesgo1_PeZoomIn(object sender, EventArgs e)
        {
            // The zoom values are read in the chart's scale and converted back to linear, so the
            // range event always carries real frequencies and amplitudes.
            Range xRange = new Range(ConvertXLinLog(pesgo1.PeGrid.Zoom.MinX, false), ConvertXLinLog(pesgo1.PeGrid.Zoom.MaxX, false));
            Range yRange = new Range(ConvertYLinLog(pesgo1.PeGrid.Zoom.MinY, false, false), ConvertYLinLog(pesgo1.PeGrid.Zoom.MaxY, false, false));
            Range rYRange = new Range(ConvertYLinLog(pesgo1.PeGrid.Zoom.MinRY, false, true), ConvertYLinLog(pesgo1.PeGrid.Zoom.MaxRY, false, true));
            ChartRangeChangedEventArgs eventRange = new ChartRangeChangedEventArgs(xRange, yRange, rYRange);
            ChangeRange(sender, eventRange);

        }

        private void pesgo1_PeHorzScroll(object sender, Gigasoft.ProEssentials.EventArg.ScrollEventArgs e)
        {
            // If scrolling pushed the right edge past the end of the data, the window is pinned
            // back to its start before the scroll, ending at the last frequency.
            if (ConvertXLinLog(pesgo1.PeGrid.Zoom.MaxX, false) > ChartPanel.GetXRange(0, ChartType).Max)
            {

                pesgo1.PeGrid.Zoom.MinX = ConvertXLinLog(xBeginBeforeScroll, true);
                pesgo1.PeGrid.Zoom.MaxX = ConvertXLinLog(ChartPanel.GetXRange(0, ChartType).End, true);
            }
            
            // Zoom-in handling is reused to broadcast the current window so that other charts
            // scroll with this one.
            pesgo1_PeZoomIn(pesgo1, new EventArgs()); //ranges didn't really change, still reset them for all other charts to scroll
         
            
        }
        

        private void pesgo1_PePreHScroll(object sender, EventArgs e)
        {

            // Saved before the scroll moves so PeHorzScroll can restore the left edge when it has
            // to clamp the right edge.
            xBeginBeforeScroll = ChartPanel.GetXRange(0, ChartType).Begin;
            double xBegin = ChartPanel.GetXRange(0, ChartType).Begin;
            double xEnd = ChartPanel.GetXRange(0, ChartType).End;
            int baseSetIndex = this.IsTraceNumber;

            HorizontalScrollBarMovedEventArgs eventRange = new HorizontalScrollBarMovedEventArgs(baseSetIndex, xBegin, xEnd);
            FireOnHorizontalScollbarMoved(sender, eventRange);
           
        }
        #endregion

        #region Gigasoft conversion methods
        /// <summary>
        /// linToLog true gives log10 of the value, false gives 10 to that power; it only applies
        /// when the chosen axis is Log or LogAbs. Example: 100 becomes 2, and 2 becomes 100.
        /// </summary>
        protected double ConvertYLinLog(double yValue, bool linToLog, bool isRightAxis)
        {
            try
            {
                bool isLogScale = false;
                double yResult = yValue;

                if (isRightAxis)
                {
                    if (mRYScale == YAxisScaleControl.Log || mRYScale == YAxisScaleControl.LogAbs)
                        isLogScale = true;
                }

                if (!isRightAxis)
                {
                    if (mYScale == YAxisScaleControl.Log || mYScale == YAxisScaleControl.LogAbs)
                        isLogScale = true;
                }

                if (isLogScale)
                {
                    if (linToLog)
                        yResult = Math.Log10(yValue);
                    else
                        yResult = Math.Pow(10, yValue);
                }

                return yResult;
            }
            catch (Exception ex)
            {
                // On any exception the input value is returned unchanged, so callers always get a
                // number back.
                System.Diagnostics.Trace.WriteLine("ChartSweep: " + ex.Message);
                return yValue;
            }
        }

        /// <summary>
        /// Any ProEssentials scale other than Log falls back to linear.
        /// </summary>
        private YAxisScaleControl EnumYScaleConverter(Gigasoft.ProEssentials.Enums.ScaleControl gigaScaleType)
        {
            switch (gigaScaleType)
            {
                case Gigasoft.ProEssentials.Enums.ScaleControl.Log:
                    return YAxisScaleControl.Log;
                case Gigasoft.ProEssentials.Enums.ScaleControl.Linear:
                    return YAxisScaleControl.Lin;
                default:
                    return YAxisScaleControl.Lin;
            }
        }

        /// <summary>
        /// LogAbs is not handled here and becomes Linear, so a round trip through both converters
        /// does not keep LogAbs.
        /// </summary>
        private Gigasoft.ProEssentials.Enums.ScaleControl EnumYScaleConverter(YAxisScaleControl scaleType)
        {
            switch (scaleType)
            {
                case YAxisScaleControl.Log:
                    return Gigasoft.ProEssentials.Enums.ScaleControl.Log;
                case YAxisScaleControl.Lin:
                    return Gigasoft.ProEssentials.Enums.ScaleControl.Linear;
                default:
                    return Gigasoft.ProEssentials.Enums.ScaleControl.Linear;
            }
        }
        #endregion

        #region Event Handler for Menu
        /// <summary>
        /// Adds the annotation from other sweep.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AddAnnotationFromOtherSweep(Object sender, EventArgs e)
        {
            OnAddAnnotation(sender, e);
        }

        /// <summary>
        /// Called when a data point is created (MenuItem submit for data point)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnCreateDataPoint(Object sender, EventArgs e)
        {
            CreateDataPoint();
        }

        /// <summary>
        /// Called when a data point is deleted
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnDeleteDataPoint(Object sender, EventArgs e)
        {
            DeleteDataPoint();
        }

        /// <summary>
        /// Called when a data point should be deleted.
        /// </summary>
        private void DeleteDataPoint()
        {
            //edit if first or last data point they can't be edited
            if ( (pesgo1.PeUserInterface.Cursor.Point > 0) && (pesgo1.PeUserInterface.Cursor.Point != pesgo1.PeData.Points - 1) && pDragging == false)
            {
                HideCursorPosition();

                // The deleted position is read from the drag subset and point indices, not from
                // the cursor point checked above.
                double xPos = pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex];
                double yPos = pesgo1.PeData.Yii[pDraggingSubIndex, pDraggingPointIndex];

                // InitMenu runs after the deletion is reported so the right-click menu is rebuilt
                // for the changed data.
                OnDataPointDeleted(xPos, yPos);

                //init r-click menu
                InitMenu();
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion





        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pesgo1 = new Gigasoft.ProEssentials.Pesgo();
            this.SuspendLayout();
            // 
            // pesgo1
            // 
            this.pesgo1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pesgo1.Location = new System.Drawing.Point(0, 0);
            this.pesgo1.Name = "pesgo1";
            this.pesgo1.Size = new System.Drawing.Size(150, 150);
            this.pesgo1.TabIndex = 0;
            this.pesgo1.Text = "pesgo1";
            this.pesgo1.PeHorzScroll += new Gigasoft.ProEssentials.Pesgo.HorzScrollEventHandler(this.pesgo1_PeHorzScroll);
            this.pesgo1.PePreHScroll += new Gigasoft.ProEssentials.Pesgo.PreHScrollEventHandler(this.pesgo1_PePreHScroll);
            this.pesgo1.PeZoomIn += new Gigasoft.ProEssentials.Pesgo.ZoomInEventHandler(this.pesgo1_PeZoomIn);
            this.pesgo1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pesgo1_MouseMove);
            // 
            // ChartSweep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pesgo1);
            this.Name = "ChartSweep";
            this.ResumeLayout(false);

            
        }

        #endregion

    }
}
