/*
 * Adapts a ProEssentials scientific graph control (pesgo1) into a sweep-frequency chart whose axis
 * state is kept in step with the ranges held by chartPanel. Y and right-Y scale requests become
 * the control's log or linear setting, and a redraw is asked of chartPanel.ChartUpdater only when
 * the effective setting really changed. Pass-through properties expose colours, null-data
 * sentinels, zoom and render engine. Helpers move between frequencies, pixels and graph units,
 * find the lowest and highest Y in a frequency window and the next frequency where a subset
 * reaches a value. InitChartFirstTime applies the control defaults, then menu, events, annotation
 * manager, data reset, InitChart and optimizer, in that order.
 */
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Velteto.Chart.Comments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Math = System.Math;
using PointF = System.Drawing.PointF;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;
using RectangleF = System.Drawing.RectangleF;

namespace Velteto.Chart
{
    public partial class ChartSweep : BaseSweep, IChart
    {
        //---------------------------------------------------------
        // Properties
        //---------------------------------------------------------

        public override YAxisScaleControl YScale
        {
            get { return mYScale; }
            // Log and LogAbs are stored as requested, but both map to the control's single Log
            // setting, and only when the chart's Y range allows it.
            set
            {
                // Snapshot of the control's scale before any change, so that only a real change
                // triggers the full update at the end.
                ScaleControl oldYScale = pesgo1.PeGrid.Configure.YAxisScaleControl;

                if (value == YAxisScaleControl.Log || value == YAxisScaleControl.LogAbs)
                {
                    mYScale = value;
                    // Log needs both range ends strictly positive; for example Begin -3 and End 10
                    // falls to linear, and mYScale is reset to Lin so the getter reports the mode
                    // actually drawn.
                    if (chartPanel.GetYRange(isTraceNumber-1, ChartType).Begin > 0 && chartPanel.GetYRange(isTraceNumber - 1, ChartType).End > 0)
                    {
                        pesgo1.PeGrid.Configure.YAxisScaleControl = Gigasoft.ProEssentials.Enums.ScaleControl.Log;
                    }
                    else
                    {
                        pesgo1.PeGrid.Configure.YAxisScaleControl = Gigasoft.ProEssentials.Enums.ScaleControl.Linear;
                        mYScale = YAxisScaleControl.Lin;
                    }
                }
                else
                {
                    pesgo1.PeGrid.Configure.YAxisScaleControl = Gigasoft.ProEssentials.Enums.ScaleControl.Linear;
                    mYScale = YAxisScaleControl.Lin;
                }

                // Setting the same mode twice leaves the control unchanged, so no forced update is
                // requested.
                if (oldYScale != pesgo1.PeGrid.Configure.YAxisScaleControl)
                {
                    chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
                }
            }
        }


        /// <summary>
        /// GraphForeground holds the grid line colour; the field is kept so InitChartFirstTime can
        /// apply it again.
        /// </summary>
        public override Color GridLineColor
        {
            set
            {
                mGridLineColor = value;
                pesgo1.PeColor.GraphForeground = mGridLineColor;
            }
        } 

        /// <summary>
        /// Stored in mTickColor so InitChartFirstTime can apply it again.
        /// </summary>
        public override Color TickLineColor
        {
            set
            {
                mTickColor = value;
                pesgo1.PeColor.TickColor = mTickColor;
            }
        }

        /// <summary>
        /// Holds no field of its own: both directions go through RenderEngineConverter overloads
        /// straight to the control.
        /// </summary>
        public override ChartConstantsEnums.ChartRenderEngine RenderingEngine
        {
            get
            {
                return RenderEngineConverter(pesgo1.PeConfigure.RenderEngine);
            }
            set
            {
                pesgo1.PeConfigure.RenderEngine = RenderEngineConverter(value);
            }
        }

        /// <summary>
        /// Right-axis counterpart of YScale; the range it tests is always read at index 1, whatever
        /// this chart's trace number is.
        /// </summary>
        public override YAxisScaleControl RYScale 
        {
            get { return mRYScale; }
            set
            {
                ScaleControl oldYR_ScaleState = pesgo1.PeGrid.Configure.RYAxisScaleControl;

                if (value == YAxisScaleControl.Log || value == YAxisScaleControl.LogAbs)
                {
                    mRYScale = value;
                    if (chartPanel.GetYRange(1, ChartType).Begin > 0 && chartPanel.GetYRange(1, ChartType).End > 0)
                    {
                        pesgo1.PeGrid.Configure.RYAxisScaleControl = Gigasoft.ProEssentials.Enums.ScaleControl.Log;
                    }
                }
                else
                {
                    pesgo1.PeGrid.Configure.RYAxisScaleControl = Gigasoft.ProEssentials.Enums.ScaleControl.Linear;
                    mRYScale = YAxisScaleControl.Lin;
                }

                if (oldYR_ScaleState != pesgo1.PeGrid.Configure.RYAxisScaleControl)
                {
                    chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
                }
            }
        }

        /// <summary>
        /// traceIdx is zero-based, while the mapper and IsTraceNumber are one-based, hence the +1.
        /// Returns false without changing anything when the trace belongs to a different base sweep
        /// than this chart.
        /// </summary>
        public override bool SetYScalingState(int traceIdx, YAxisScaleControl yScaleMode)
        {
            short wantedBaseSweepIndex = ChartPanel.ChartMapper.GetBaseSweepIndex(traceIdx + 1);
            short numberOfWorkingAxis = ChartPanel.ChartMapper.NumberOfWorkingAxis(wantedBaseSweepIndex);
            int  traceNumberPlusOne = (traceIdx + 1);

            //-- the two trace number have to be related to this chart
            if (ChartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber) != ChartPanel.ChartMapper.GetBaseSweepIndex(traceNumberPlusOne))
            {
                return false;
            }

            // Only the pairing chart trace 1 with requested trace 2 on a base sweep with two
            // working axes targets the right axis. For example, IsTraceNumber 1 and traceIdx 1
            // give traceNumberPlusOne 2, which selects RYScale; any other case sets the left
            // YScale.
            if (IsTraceNumber==1 && traceNumberPlusOne==2 && numberOfWorkingAxis == 2)
            {
                this.RYScale = yScaleMode;
            }
            else
            {
                this.YScale = yScaleMode;
            }

            return true;
        }


        /// <summary>
        /// The field is applied again to the legend in InitChartFirstTime, so a value set before
        /// initialisation is not lost.
        /// </summary>
        public override bool ShowChartLegend
        {
            get { return mShowChartLegend; }
            set
            {
                mShowChartLegend = value;
                pesgo1.PeLegend.Show = value;
            }
        }

        /// <summary>
        /// InitChartFirstTime sets this to Int32.MinValue, the same sentinel GetMinMaxYValue checks
        /// to skip window edges with no data.
        /// </summary>
        public override double YNullDataValue
        {
            get { return pesgo1.PeData.NullDataValue; }
            set { pesgo1.PeData.NullDataValue = value; }
        }

        /// <summary>
        /// InitChartFirstTime sets -1.0 when graphical interaction is enabled and 0.0 otherwise.
        /// </summary>
        public override double XNullDataValue
        {
            get
            {
                return (double)(pesgo1.PeData.NullDataValueX);
            }
            set
            {
                pesgo1.PeData.NullDataValueX = value;
            }
        }

        /// <summary>
        /// Reports and sets the control's current zoom state. This is separate from ZoomMode, which
        /// decides whether the user may zoom at all.
        /// </summary>
        public override bool Zoomed
        {
            get
            {               
                return pesgo1.PeGrid.Zoom.Mode;
            }
            set
            {
                pesgo1.PeGrid.Zoom.Mode = value;
            }
        }

        /// <summary>
        /// Fixed value; it is passed to chartPanel.GetXRange and GetYRange to select this chart's
        /// ranges.
        /// </summary>
        public override ChartConstantsEnums.BodeChartTypes ChartType
        {
            get { return ChartConstantsEnums.BodeChartTypes.SweepFrequency; }
        }

        //---------------------------------------------------------
        // Functions
        //---------------------------------------------------------

        public override int GetPixelXCoordinate( double frequency)
        {
            //-- we want to have client coordinatesP
            var ptX = 0;
            // ptX and ptY both start at 0; after the conversion call below, ptX carries the x
            // pixel of the frequency in control client coordinates.
            var ptY = ptX;
           
            int logScale = 0;
            int numDims = 0;
            // The frequency is passed in through pilot; the final true argument asks the control
            // to convert from graph value to pixel.
            double pilot = frequency;
            double y = 0;

            //-- we need the position (pixel_x) in graph where value "value" is located
            pesgo1.PeFunction.ConvPixelToGraph(ref ptY, ref ptX, ref logScale, ref pilot, ref y, false, false, true);

            //-- this is the position of the left border in graph.
            Rectangle axisRect = pesgo1.PeFunction.GetRectAxis();
            // Shifts from control client pixels to pixels relative to the axis rectangle's left
            // edge. For example, ptX 250 with axisRect.X 60 gives 190.
            int result = ptX - axisRect.X; //we have graph client coordinates HERE!!!!
                        
            return result;
        }

        public override Rectangle GetRectGraph()
        {
            return pesgo1.PeFunction.GetRectGraph();
        }

        public override Rectangle GetRectAxis()
        {
            return pesgo1.PeFunction.GetRectAxis();
        }

        public DataPoint[] GetMinMaxYValue(int subset)
        {
            // Uses the whole X span of range index 0 as the search window.
            return this.GetMinMaxYValue(subset, chartPanel.GetXRange(0,ChartType).Min, chartPanel.GetXRange(0, ChartType).Max);
        }

        public DataPoint[] GetMinMaxYValue(int subset, double fStart, double fStop)
        {
            DataPoint[] result = new DataPoint[2];

            // Sentinels: a Y of double.MaxValue is lowered by any real value and double.MinValue
            // is raised by any. In the endpoint checks below, result[0] holds the lowest point and
            // result[1] the highest.
            var max = new DataPoint(-1, double.MaxValue, -1);
            var min = new DataPoint(-1, double.MinValue, -1);

            result[0] = max;
            result[1] = min;

            this.CalculateMinMaxDataPoints(subset, fStart, fStop, ref result);

            // Y at the exact window edges is read as well, so an extreme lying on a boundary
            // between samples is still considered.
            double yvalueOfFStart = this.GetYValue(subset, fStart);
            double yvalueOfFStop = this.GetYValue(subset, fStop);

            // If the trace rises across the window, the start edge is the candidate for the lowest
            // point and the stop edge for the highest. For example, start -20 and stop -5 take
            // this branch; a falling trace swaps the roles.
            if (yvalueOfFStart <= yvalueOfFStop)
            {
                // An edge is skipped when its Y equals the Int32.MinValue null sentinel or its
                // frequency is 0. Idx is set only when the edge lands exactly on the first sample;
                // otherwise Idx keeps whatever the scan stored.
                if( (result[0].Y  >=  yvalueOfFStart) && (yvalueOfFStart != Int32.MinValue) && (fStart != 0) )
                {
                    result[0].X = fStart;
                    result[0].Y = yvalueOfFStart;
                    if (fStart == pesgo1.PeData.Xii[subset, 0])
                    {
                        result[0].Idx = 0;
                    }
                    result[0].Subset = subset;
                }

                // Strict < here but >= on the low side: a tie lets the edge replace the lowest
                // point, while a tie keeps the scanned highest point.
                if ((result[1].Y < yvalueOfFStop) && (yvalueOfFStop != Int32.MinValue) && (fStop != 0))
                {
                    result[1].X = fStop;
                    result[1].Y = yvalueOfFStop;
                    // Idx is set to the last sample index only when fStop equals that sample's X
                    // exactly.
                    if (fStop == pesgo1.PeData.Xii[subset, pesgo1.PeData.Points-1])
                    {
                        result[1].Idx = pesgo1.PeData.Points - 1;
                    }
                    result[1].Subset = subset;
                }
            }
            else
            {
                // Falling trace: the stop edge competes for the lowest point and the start edge
                // for the highest.
                if ((result[0].Y >= yvalueOfFStop) && (yvalueOfFStop != Int32.MinValue) && (fStop != 0))
                {
                    result[0].X = fStop;
                    result[0].Y = yvalueOfFStop;
                    if (fStop == pesgo1.PeData.Xii[subset, pesgo1.PeData.Points-1])
                    {
                        result[0].Idx = pesgo1.PeData.Points - 1;
                    }
                    result[0].Subset = subset;
                }

                if ((result[1].Y < yvalueOfFStart) && (yvalueOfFStart != Int32.MinValue) && (fStart != 0))
                {
                    result[1].X = fStart;
                    result[1].Y = yvalueOfFStart;

                    if (fStart == pesgo1.PeData.Xii[subset, 0])
                    {
                        result[1].Idx = 0;
                    }
                    result[1].Subset = subset;
                }
            }

            // A sentinel X of -1 or an untouched extreme Y means no point replaced it; such a
            // result is set to the chart's null values with Idx -1.
            if (max.X == -1 || max.Y == double.MaxValue)
            { //if true, the values weren't replaced--
                max.X = XNullDataValue;
                max.Y = YNullDataValue;
                max.Idx = -1;
            }
            if(min.X == -1 || min.Y == double.MinValue)
            { //if true, the values weren't replaced--
                min.X = XNullDataValue;
                min.Y = YNullDataValue;
                min.Idx = -1;
            }

            return result;
        }

        /// <summary>
        /// Returns the box an annotation's text covers, in graph units of the left or right axis.
        /// It measures in pixels at the anchor, then converts both corners back to graph units.
        /// </summary>
        private RectangleF CalculateTextBoundingBox(PointF point, AnnotationPointType pointType, string text, double fontScalingFactor, bool isRightAxis, bool onlyFirstLine = false)
        {

            int heightPerLine = 0;
            // This first measurement uses only the first line, so the anchor offsets below depend
            // on the first line and not on the full block.
            Size textSize = CalculateTextBoundingBoxSize(text, fontScalingFactor, true, out heightPerLine);
            Point pixelP1 = Point.Empty;

            // Midpoint centres the first line on the point. BottomLeft raises the box by one line
            // height, because pixel Y grows downward. Any other point type leaves pixelP1 at
            // Point.Empty.
            if (pointType == AnnotationPointType.Midpoint)
            {
                Point pixelP = pesgo1.TransformGraphToPixels(point, isRightAxis);
                pesgo1.TransformPixelsToGraph(pixelP, isRightAxis);
                pixelP1 = new Point(pixelP.X - textSize.Width / 2, pixelP.Y - textSize.Height / 2);
            } else if (pointType == AnnotationPointType.BottomLeft)
            {
                Point pixelP = pesgo1.TransformGraphToPixels(point, isRightAxis);
                pixelP1 = new Point(pixelP.X, pixelP.Y - heightPerLine);
            }

            // Measured again with the caller's onlyFirstLine flag; this second size sets the
            // extent of the box from the anchor.
            textSize = CalculateTextBoundingBoxSize(text, fontScalingFactor, onlyFirstLine, out heightPerLine);

            Point pixelP2 = new Point(pixelP1.X + textSize.Width, pixelP1.Y + textSize.Height);

                PointF graphP1 = pesgo1.TransformPixelsToGraph(pixelP1, isRightAxis);
                PointF graphP2 = pesgo1.TransformPixelsToGraph(pixelP2, isRightAxis);
            
            float minX = 0;
            float maxX = 0;
            float minY = 0f;
            float maxY = 0f;

            minY = graphP1.Y;
            maxY = graphP2.Y;

            // Pixel Y grows downward while graph Y normally grows upward, so the converted corners
            // can come out in either order. Sorting them keeps the rectangle's width and height
            // non-negative.
            if (minY > maxY)
            {
                minY = graphP2.Y;
                maxY = graphP1.Y;
            }    

            minX = graphP1.X;
            maxX = graphP2.X;
            if (minX > maxX)
            {
                maxX = graphP1.X;
                minX = graphP2.X;
            }

            graphP1 = new PointF(minX, minY);
            graphP2 = new PointF(maxX, maxY);

            SizeF graphP1P2size = new SizeF(graphP2.X - graphP1.X, graphP2.Y - graphP1.Y);

            return new RectangleF(graphP1, graphP1P2size);

        }

        /// <summary>
        /// The base size comes from a default TextBox font times the scaling factor. The chart's
        /// FontSize setting then picks a reduced size: with base 8.25 and factor 1, sizeSmall is
        /// ceil(4.125) = 5 and sizeLarge is 5 + ceil(2.5) = 8, so Small gives 5, Medium gives 8 and
        /// Large gives 8.25.
        /// </summary>
        private Size CalculateTextBoundingBoxSize(string text, double fontScalingFactor, bool onlyFirstLine, out int heightPerLine)
        {
            TextBox textBox = new TextBox();
            string fontName = pesgo1.PeFont.Label.Font;
            float fontSize = textBox.Font.Size * (float)fontScalingFactor;
            double sizeSmall = Math.Ceiling(fontSize / 2);
            double sizeLarge = sizeSmall + Math.Ceiling(sizeSmall / 2);
            float selectedFontSize = 0;

            switch (pesgo1.PeFont.FontSize)
            {
                case FontSize.Large:
                    selectedFontSize = fontSize;
                    break;
                case FontSize.Medium:
                    selectedFontSize = (float)sizeLarge;
                    break;
                case FontSize.Small:
                    selectedFontSize = (float)sizeSmall;
                    break;
            }


            // Both CRLF and LF count as line breaks. An empty text still gives one element, so the
            // division below never divides by zero.
            string[] lines = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

            // Average line height is the whole block's measured height divided by the line count,
            // plus 0.5, then rounded. For example, 26 pixels over 2 lines gives 13.5, which rounds
            // to 14.
            heightPerLine = (int)Math.Round(((double)TextRenderer.MeasureText(text, new System.Drawing.Font(fontName, selectedFontSize)).Height / (double)lines.GetLength(0)) + (double)0.5);

            //Remove toFit on first Line.
            if(onlyFirstLine && lines.GetLength(0) > 1)
            {
                return TextRenderer.MeasureText(lines[0], new System.Drawing.Font(fontName, selectedFontSize));
            }

            return TextRenderer.MeasureText(text, new System.Drawing.Font(fontName, selectedFontSize));
        }

        public void Test()
        {
        }

        /// <summary>
        /// Starts the search at the beginning of the chart's X range.
        /// </summary>
        public double FindFrequencyOfNext(int subset, double value, double thresholdLinear, double thresholdLog)
        {
            return FindFrequencyOfNext(subset, value, chartPanel.GetXRange(0,ChartType).Begin, thresholdLinear, thresholdLog);
        }

        /// <summary>
        /// Returns the frequency past startF at which the subset next reaches value, or NaN when
        /// FindNextValue finds nothing.
        /// </summary>
        public double FindFrequencyOfNext(int subset, double value, double startF, double thresholdLinear, double thresholdLog)
        {
            double fStart = chartPanel.GetXRange(0, ChartType).Begin;
            double fStop = chartPanel.GetXRange(0, ChartType).End;
            double searchRange;

            // The skip ahead of startF scales with startF on a log X axis and with the full span
            // on a linear one. For example, log with startF 1e6 and thresholdLog 0.05 searches
            // from 1.05e6; linear with a 1e6 to 1e9 span and 0.01 skips 9.99e6.
            if (this.GetXAxisScaleControl() == Gigasoft.ProEssentials.Enums.ScaleControl.Log)
            {
                searchRange = startF * thresholdLog;
            }
            else
            {
                searchRange = (fStop -fStart) * thresholdLinear;
            }

            // Clamped so the search never begins before the chart's X range.
            double startSearchF = Math.Max(fStart, startF + searchRange);
            double endSearchF = fStop;
            DataPoint[] val = this.FindNextValue(subset, value, startSearchF, endSearchF);

            if (val != null)
            {
                // The two returned points bracket the crossing; reverse interpolation between
                // them, dependent on the Y scale, gives the frequency at which Y equals value.
                return this.YScaleControlDependentInterpolationReverse(subset, val[0].X, val[1].X, val[0].Y, val[1].Y, value, double.NaN);
            }

            return Double.NaN;
        }


        public override void InitChartFirstTime()
        {
            // Selects the double-precision Xii and Yii arrays that GetMinMaxYValue and
            // MoveCursorToNextDataPoint index directly.
            pesgo1.PeData.UsingXDataii = true;
            pesgo1.PeData.UsingYDataii = true;
            pesgo1.PeData.SpeedBoost = 20;
            this.DoubleBuffered = true;
            // Int32.MinValue marks missing Y data; GetMinMaxYValue compares edge values against
            // this sentinel.
            pesgo1.PeData.NullDataValue = Int32.MinValue;

            // Interactive charts get a data-square cursor with mouse control and large data
            // hotspots, and use -1.0 as the X null value.
            if(EnableGraphicalInteraction)
            {
                pesgo1.PeData.NullDataValueX = -1.0;
                pesgo1.PeUserInterface.Cursor.Mode = CursorMode.DataSquare;
                pesgo1.PeUserInterface.Cursor.PromptStyle = CursorPromptStyle.None;
                pesgo1.PeUserInterface.Cursor.MouseCursorControl = true;
                pesgo1.PeUserInterface.HotSpot.Data = true;
                pesgo1.PeUserInterface.HotSpot.Size = HotSpotSize.Large;
                pesgo1.PeUserInterface.Allow.UserInterface = AllowUserInterface.ChangeProperties;
            }
            else
            {
                pesgo1.PeData.NullDataValueX = 0.0;
            }
            
            pesgo1.PeData.Precision = DataPrecision.OneDecimal;
            pesgo1.PeUserInterface.Allow.Zooming = AllowZooming.HorzAndVert;
            pesgo1.PeUserInterface.Allow.ZoomStyle = ZoomStyle.Ro2Not;
            pesgo1.PeUserInterface.Scrollbar.ScrollingHorzZoom = true;
            // Manual MinMax scaling makes the axes follow the ManualMin and ManualMax fields that
            // GetYAxisTop and GetYAxisBottom read back.
            pesgo1.PeGrid.Configure.ManualScaleControlX = ManualScaleControl.MinMax;
            pesgo1.PeGrid.Configure.ManualScaleControlY = ManualScaleControl.MinMax;
            pesgo1.PeAnnotation.Show = true;
            pesgo1.PeUserInterface.Allow.ZoomInterfaceOnly = ZoomInterfaceOnly.None;
            pesgo1.PeColor.QuickStyle = QuickStyle.Metallic;
            pesgo1.PePlot.DataShadows = DataShadows.None;
            // Image export and the control's DPI are both set to 300.
            pesgo1.PeUserInterface.Dialog.ExportImageDpi = 300;
            pesgo1.PeSpecial.DpiX = 300;
            pesgo1.PeSpecial.DpiY = 300;
            pesgo1.PeUserInterface.Dialog.ExportImageLargeFont = true;
            pesgo1.PeConfigure.AntiAliasText = true;
            pesgo1.PeConfigure.AntiAliasGraphics = true;
            pesgo1.PeString.MainTitle = "";
            pesgo1.PeString.SubTitle = "";
            pesgo1.PeConfigure.ImageAdjustTop = 100;
            pesgo1.PeConfigure.ImageAdjustBottom = 100;
            pesgo1.PeConfigure.ImageAdjustLeft = 100;
            pesgo1.PeConfigure.ImageAdjustRight = 100;
            pesgo1.PeUserInterface.Dialog.RandomPointsToExport = true;
            pesgo1.PeUserInterface.Allow.FocalRect = false;
            pesgo1.PePlot.Allow.Bar = false;
            pesgo1.PeUserInterface.Allow.Popup = false;
            pesgo1.PeConfigure.PrepareImages = true;
            pesgo1.PeConfigure.CacheBmp = true;
            pesgo1.PePlot.Method = SGraphPlottingMethod.Smart;
            pesgo1.PePlot.Option.LineShadows = false;
            pesgo1.PePlot.Option.GradientBars = 8;
            pesgo1.PeConfigure.TextShadows = TextShadows.Yes;
            
            pesgo1.PeFont.MainTitle.Bold = true;
            pesgo1.PeFont.SubTitle.Bold = true;
            pesgo1.PeFont.Label.Bold = false;
          
            // Combines the default font factor with the control's horizontal DPI factor, so the
            // font sizes set below follow display scaling.
            float currentDpiScale = (float)defaultFontScalingFactor * Velteto.Chart.Comments.Extensions.GetDpiXScalingFactor(pesgo1);

            pesgo1.PeFont.MainTitle.Font = "Arial";
            pesgo1.PeFont.Label.Font = "Arial";
            // With Medium selected, CalculateTextBoundingBoxSize measures annotation text at its
            // sizeLarge value.
            pesgo1.PeFont.FontSize = FontSize.Medium;
            pesgo1.PeFont.Fixed = true;
            pesgo1.PeFont.SizeAxisLabelCntl = (float)defaultFontAxisLabelScalingFactor * currentDpiScale;
            pesgo1.PeFont.SizeGridNumberCntl = 1.0f * currentDpiScale;
            pesgo1.PeFont.SizeLegendCntl = 1.0f * currentDpiScale;
            pesgo1.PeGrid.Style = GridStyle.Thin;
            // Reapplies colours held in fields, so values set through the colour properties before
            // initialisation still take effect.
            pesgo1.PeColor.TickColor = mTickColor;
            pesgo1.PeColor.AxisBackColor = Color.White;
            pesgo1.PeColor.GraphForeground = mGridLineColor;
            pesgo1.PeColor.GraphBackground = Color.White;
            pesgo1.PeConfigure.BorderTypes = TABorder.SingleLine;
            pesgo1.PeColor.Desk = System.Drawing.SystemColors.Control;
            pesgo1.PeSpecial.AutoImageReset = false;
            pesgo1.PeData.SpeedBoost = 0;
            pesgo1.PeUserInterface.Cursor.HourGlassThreshold = 40000;
            pesgo1.PeSpecial.CustomParms = false;
            pesgo1.PeUserInterface.Allow.Customization = false;
            pesgo1.PeGrid.Option.ShowTickMarkX = ShowTickMarks.None;
            pesgo1.PeGrid.Option.ShowTickMarkY = ShowTickMarks.None;
            pesgo1.PeGrid.Option.ShowTickMarkRY = ShowTickMarks.None;
            pesgo1.PeUserInterface.HotSpot.XAxisLineAnnotation = AnnotationHotSpot.MoveLine;
            pesgo1.Cursor = Cursors.Arrow;

            InitMenu();

            // Uses the stored ShowChartLegend value, so a setting made before initialisation is
            // kept.
            pesgo1.PeLegend.Show = ShowChartLegend;
            pesgo1.PeLegend.Style = LegendStyle.OneLine;
            pesgo1.PeLegend.Location = LegendLocation.Bottom;
            pesgo1.PePlot.Option.Clipping = true;

            SubscribeEvents();

            mChartAnnotationManager = new ChartAnnotationManager();
            mChartAnnotationManager.Charttype = ChartAnnotationManager.ChartType.Sweep;
            
            ResetData();
            pesgo1.PeGrid.InFront = false;
           
            InitChart();

            // Read before CreateOptimizer runs, so the previous optimizer's activation is passed
            // to ConnectOptimizer; on the first call mOptimizer is null and this gives false.
            bool autoOptimize = mOptimizer != null && mOptimizer.Activated;
            CreateOptimizer();
            ConnectOptimizer(autoOptimize);
        }

        /// <summary>
        /// traceNumber is one-based. Trace 2 on a base sweep with two working axes reads the right
        /// axis's manual maximum; every other case reads the left axis.
        /// </summary>
        public override double GetYAxisTop(int traceNumber)
        {
            short wantedBaseSweepIndex = ChartPanel.ChartMapper.GetBaseSweepIndex(traceNumber);
            short numberOfWorkingAxis = ChartPanel.ChartMapper.NumberOfWorkingAxis(wantedBaseSweepIndex);
            double result = pesgo1.PeGrid.Configure.ManualMaxY;

            if ((traceNumber == 2) && (numberOfWorkingAxis == 2))
            {
                result = pesgo1.PeGrid.Configure.ManualMaxRY;
            }

            return result;
        }

        /// <summary>
        /// Same axis choice as GetYAxisTop, but reads the manual minimum.
        /// </summary>
        public override double GetYAxisBottom(int traceNumber)
        {
            short wantedBaseSweepIndex = ChartPanel.ChartMapper.GetBaseSweepIndex(traceNumber);
            short numberOfWorkingAxis = ChartPanel.ChartMapper.NumberOfWorkingAxis(wantedBaseSweepIndex);
            double result = pesgo1.PeGrid.Configure.ManualMinY;

            if ((traceNumber == 2) && (numberOfWorkingAxis == 2))
            {
                result = pesgo1.PeGrid.Configure.ManualMinRY;
            }

            return result;
        }

        /// <summary>
        /// Returns -1 for UpOrDown without moving. Otherwise it returns the next available
        /// frequency in the requested direction, whose point index comes back through pilot.
        /// </summary>
        public override double MoveCursorToNextDataPoint(int cursor, double currentFreq, MoveDirection moveTo)
        {
            double result = -1; //if false result is - 1.0
            if (moveTo != MoveDirection.UpOrDown)
            {
                var pilot = 0;
                double freqOfNext = this.GetNextReallyAvailableFrequencyInChart(currentFreq, moveTo, out pilot);

                // The cursor grid is updated only for a positive frequency, yet that frequency is
                // returned either way.
                if (freqOfNext > 0)
                {
                    List<ChartSignal> cursorRelevantBaseSweepChartSignals = GetCursorRelevantBaseSweepSignals();
                    foreach (var baseSweepChartSignal in cursorRelevantBaseSweepChartSignals)
                    {
                        var y = pesgo1.PeData.Yii[(int)baseSweepChartSignal.Subset, pilot];//1<--base_signal_subset_index subset <--(2:GD, 1: AMP 0:phase)
                        chartPanel.UpdateCursorGrid(cursor, freqOfNext);
                    }
                }
                result = freqOfNext;
            }
            return result;
        }

        /// <summary>
        /// Reports true only for HorzAndVert zooming, the one value the setter enables.
        /// </summary>
        public override bool ZoomMode 
        {
            get
            {
                bool enabled = false;

                if (pesgo1.PeUserInterface.Allow.Zooming == AllowZooming.HorzAndVert)
                {
                    enabled = true;
                }

                return enabled;
            }
            set
            {
                // Zooming locks X-axis line annotations, turns chart annotation hotspots off and
                // shows the zoom cursor. Leaving zoom restores movable lines, hotspots and the
                // default cursor. Both branches request an update without forcing it.
                if (value)
                {
                    pesgo1.PeUserInterface.Allow.Zooming = AllowZooming.HorzAndVert;
                    pesgo1.PeUserInterface.HotSpot.XAxisLineAnnotation = AnnotationHotSpot.NoMove;
                    pesgo1.PeUserInterface.HotSpot.Graph = false;
                    pesgo1.PeUserInterface.HotSpot.Axis = true;
                    this.SetChartAnnotationHotspots(false);
                    pesgo1.Cursor = mZoomCursor;
                    //zoom in - cursor
                    pesgo1.PeUserInterface.Cursor.Zoom = mZoomCursor.Handle.ToInt32();
                    chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, false);
                }
                else
                {
                    pesgo1.PeUserInterface.Allow.Zooming = AllowZooming.None;
                    pesgo1.PeUserInterface.HotSpot.XAxisLineAnnotation = AnnotationHotSpot.MoveLine;
                    pesgo1.PeUserInterface.HotSpot.Graph = false;
                    pesgo1.PeUserInterface.HotSpot.Axis = false;
                    this.SetChartAnnotationHotspots(true);
                    pesgo1.Cursor = mDefaultCursor;
                    pesgo1.PeUserInterface.Cursor.Zoom = mZoomCursor.Handle.ToInt32();
                    chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, false);
                }
            }
        }
    }
}
