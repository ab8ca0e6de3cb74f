/*
 * Handles mouse and keyboard editing of sweep points on a ProEssentials scientific graph, and
 * reads interpolated Y values from its data arrays. GetYValue finds the two points on either side
 * of a frequency and passes them to an interpolation chosen by the axis scales. SubscribeEvents
 * wires up the chart events. The hot-spot handler picks the point to edit and sets pDragging;
 * after that, mouse moves and arrow keys rewrite that point in Xii/Yii, move it back into X order
 * through SwapChartValues, copy the neighbouring Y into the end points and request a redraw. The
 * shared state is pDraggingSubIndex, pDraggingPointIndex, pDragging and the graph cursor position,
 * which SwapChartValues keeps in step.
 */
using System;
using Enums = Gigasoft.ProEssentials.Enums;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Velteto.BodeAnalyzer.BodeLibrary;

namespace Velteto.Chart
{
    public partial class ChartSweep : BaseSweep, IChart
    {

        #region private Methods

        /// <summary>
        /// Returns the Y of a subset at a frequency. A subset whose first and last X are equal
        /// gives NullDataValue. A frequency outside the sweep's start/stop range gives the matching
        /// end-point Y. Anything else is interpolated between the two points around it. The range
        /// limits come from sweepSettings, not from the data, and Min/Max let start and stop be
        /// given in either order.
        /// </summary>
        private double GetYValue(int subset, double freqency)
        {
            int lowIndex = 0;
            int highIndex = 0;

            // points is the length of the second dimension, the number of point slots per subset,
            // so points - 1 indexes the last slot.
            var points = pesgo1.PeData.Xii.GetLength(1);
            // Equal first and last X means the subset spans no frequency range, so there is
            // nothing to interpolate across.
            if (pesgo1.PeData.Xii[subset, 0] == pesgo1.PeData.Xii[subset, points - 1])
            {
                return pesgo1.PeData.NullDataValue;
            }
            var minFreq = Math.Min(sweepSettings.StartFrequency, sweepSettings.StopFrequency);
            var maxFreq = Math.Max(sweepSettings.StartFrequency, sweepSettings.StopFrequency);
            if (freqency <= minFreq)
            {
                return pesgo1.PeData.Yii[subset, 0];
            }
            else if (freqency >= maxFreq)
            {
                return pesgo1.PeData.Yii[subset, points - 1];
            }
            else
            {
                // The index from BinarySearch is used as the lower neighbour and the next index as
                // the upper one. At this point the frequency lies strictly between minFreq and
                // maxFreq.
                lowIndex = BinarySearch(pesgo1.PeData.Xii, subset, freqency, 0, pesgo1.PeData.Xii.GetLength(1));
                highIndex = lowIndex + 1;
            }
            // When the lower neighbour is already the last slot there is no upper point, so
            // highIndex collapses onto it and the check below catches that case.
            if (highIndex >= pesgo1.PeData.Xii.GetLength(1))
            {
                highIndex = lowIndex;
            }
            // The frequency is strictly inside the range here, so both frequency comparisons hold
            // and any collapsed pair returns NaN rather than reading past the array.
            if (lowIndex == highIndex && freqency != minFreq && freqency != maxFreq)
            {//when frequency is not located between any adjacent sweep points [x1<x<x2]
                return double.NaN;
            }
            double x2 = pesgo1.PeData.Xii[subset, highIndex];
            double x1 = pesgo1.PeData.Xii[subset, lowIndex];
            double y2 = pesgo1.PeData.Yii[subset, highIndex];
            double y1 = pesgo1.PeData.Yii[subset, lowIndex];

            // An exact hit on the lower point returns its stored Y with no interpolation.
            if (x1 == freqency)
            {
                return pesgo1.PeData.Yii[subset, lowIndex];
            }

            // A gap marker in either neighbour is passed on as the result rather than being
            // blended with a real value.
            if (y2.Equals(NullDataValueY) || y1.Equals(NullDataValueY))
            {
                return NullDataValueY;
            }

            // YNullDataValue is returned only when the axis scale pair matches none of the four
            // combinations handled by the interpolation method.
            return YScaleControlDependentInterpolation(subset, x1, x2, y1, y2, freqency, YNullDataValue);
        }

        /// <summary>
        /// Chooses one of four BodeMath routines from the pair (this subset's Y scale, the X scale)
        /// and calls it with the same arguments. For example, Y linear with X log calls
        /// LinInterpolInSemiLogPlotXLog. A scale other than Linear or Log on either axis returns
        /// valueScaleInvalid unchanged.
        /// </summary>
        private double YScaleControlDependentInterpolation(int subset, double x1, double x2, double y1, double y2, double freqency, double valueScaleInvalid)
        {
            Enums.ScaleControl yScale = GetYAxisScaleControl((Int16)subset);
            if ((yScale == Enums.ScaleControl.Linear) && (GetXAxisScaleControl() == Enums.ScaleControl.Linear))
            {
                return BodeMath.LinInterpol(x1, x2, y1, y2, freqency);
            }
            else if ((yScale == Enums.ScaleControl.Linear) && (GetXAxisScaleControl() == Enums.ScaleControl.Log))
            {
                return BodeMath.LinInterpolInSemiLogPlotXLog(x1, x2, y1, y2, freqency);
            }
            else if ((yScale == Enums.ScaleControl.Log) && (GetXAxisScaleControl() == Enums.ScaleControl.Linear))
            {
                return BodeMath.LinInterpolInSemiLogPlotYLog(x1, x2, y1, y2, freqency);
            }
            else if ((yScale == Enums.ScaleControl.Log) && (GetXAxisScaleControl() == Enums.ScaleControl.Log))
            {
                return BodeMath.LinInterpolInLogLogPlot(x1, x2, y1, y2, freqency);
            }
            else
            {
                return valueScaleInvalid;
            }
        }

        /// <summary>
        /// Inverse of YScaleControlDependentInterpolation: the Y pair goes where the X values go
        /// and the X pair where the Y values go, so the routines are asked for the X at a given
        /// value. Because the axes trade places, the semi-log routines trade too: Y linear with X
        /// log calls the YLog variant, and Y log with X linear calls the XLog variant. Unmatched
        /// scales return valueScaleInvalid.
        /// </summary>
        private double YScaleControlDependentInterpolationReverse(int subset, double x1, double x2, double y1, double y2, double value, double valueScaleInvalid)
        {
            Enums.ScaleControl yScale = GetYAxisScaleControl((Int16)subset);
            if ((yScale == Enums.ScaleControl.Linear) && (GetXAxisScaleControl() == Enums.ScaleControl.Linear))
            {
                return BodeMath.LinInterpol(y1, y2, x1, x2, value);
            }
            else if ((yScale == Enums.ScaleControl.Linear) && (GetXAxisScaleControl() == Enums.ScaleControl.Log))
            {
                return BodeMath.LinInterpolInSemiLogPlotYLog(y1, y2, x1, x2, value);
            }
            else if ((yScale == Enums.ScaleControl.Log) && (GetXAxisScaleControl() == Enums.ScaleControl.Linear))
            {
                return BodeMath.LinInterpolInSemiLogPlotXLog(y1, y2, x1, x2, value);
            }
            else if ((yScale == Enums.ScaleControl.Log) && (GetXAxisScaleControl() == Enums.ScaleControl.Log))
            {
                return BodeMath.LinInterpolInLogLogPlot(y1, y2, x1, x2, value);
            }
            else
            {
                return valueScaleInvalid;
            }
        }

        /// <summary>
        /// Sets grid properties on the native chart handle through Api.PEnset: bold grid off, grid
        /// bands on with band colour value 1 and band count 10, grid line alpha 255 (opaque on the
        /// 0–255 scale), and grid line colour from GridLineColorDWord.
        /// </summary>
        private void SetGridBandsAndGridColor()
        {
            Api.PEnset(pesgo1.PeSpecial.HObject, V7Props.PEP_bGRIDBOLD, 0);
            Api.PEnset(pesgo1.PeSpecial.HObject, V7Props.PEP_bGRIDBANDS, 1);
            Api.PEnset(pesgo1.PeSpecial.HObject, V7Props.PEP_dwGRIDBANDSCOLOR, 1);
            Api.PEnset(pesgo1.PeSpecial.HObject, V7Props.PEP_nGRIDBANDS, 10);
            Api.PEnset(pesgo1.PeSpecial.HObject, V7Props.PEP_nGRIDLINEALPHA, 255);
            Api.PEnset(pesgo1.PeSpecial.HObject, V7Props.PEP_dwGRIDLINECOLOR, GridLineColorDWord);
        }

        /// <summary>
        /// Every handler in the removal block is detached before it is attached again. Removing a
        /// delegate that is not subscribed does nothing in .NET, so repeated calls leave those
        /// handlers attached once.
        /// </summary>
        private void SubscribeEvents()
        {
            this.pesgo1.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.chart_MouseMove);
            this.pesgo1.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.chart_MouseUp);
            this.pesgo1.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.pesgo1_MouseDown);
            this.pesgo1.PeVertLineAnnotHotSpot -= new Gigasoft.ProEssentials.Pesgo.VertLineAnnotHotSpotEventHandler(this.pesgo1_CursorAnnotHotSpot);
            this.pesgo1.PeGraphAnnotHotSpot -= new Gigasoft.ProEssentials.Pesgo.GraphAnnotHotSpotEventHandler(this.pesgo1_PeGraphAnnotHotSpot);
            this.pesgo1.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.pesgo1_MouseMove);
            this.pesgo1.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.pesgo1_MouseUp);
            this.pesgo1.DoubleClick -= new System.EventHandler(this.pesgo1_DoubleClick);
            this.pesgo1.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.pesgo1_KeyDown);
            this.pesgo1.PeDataHotSpot -= new Gigasoft.ProEssentials.Pesgo.DataHotSpotEventHandler(this.pesgo1_PeDataHotSpot);
            this.pesgo1.GotFocus -= new System.EventHandler(this.pesgo1_GotFocus);
            this.pesgo1.LostFocus -= new System.EventHandler(this.pesgo1_LostFocus);
            OnEditAnnotationEvent -= new OnEditAnnotationDelegate(OnEditAnnotation);

            this.pesgo1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.chart_MouseMove);
            this.pesgo1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.chart_MouseUp);
            this.pesgo1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pesgo1_MouseDown);
            this.pesgo1.PeVertLineAnnotHotSpot += new Gigasoft.ProEssentials.Pesgo.VertLineAnnotHotSpotEventHandler(this.pesgo1_CursorAnnotHotSpot);
            // Double-click adding, key editing, point selection and the cursor-snap handler are
            // attached only when EnableGraphicalInteraction is true. With it false, the chart
            // still gets mouse, annotation and focus handling.
            if (EnableGraphicalInteraction)
            {
                this.pesgo1.DoubleClick += new System.EventHandler(this.pesgo1_DoubleClick);
                this.pesgo1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pesgo1_KeyDown);
                this.pesgo1.PeDataHotSpot += new Gigasoft.ProEssentials.Pesgo.DataHotSpotEventHandler(this.pesgo1_PeDataHotSpot);
                this.pesgo1.PeCursorMoved += pesgo1_PeCursorMoved;
            }
            this.pesgo1.PeGraphAnnotHotSpot += new Gigasoft.ProEssentials.Pesgo.GraphAnnotHotSpotEventHandler(this.pesgo1_PeGraphAnnotHotSpot);
            this.pesgo1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pesgo1_MouseMove);
            this.pesgo1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pesgo1_MouseUp);
            this.pesgo1.GotFocus += new System.EventHandler(this.pesgo1_GotFocus);
            this.pesgo1.LostFocus += new System.EventHandler(this.pesgo1_LostFocus);
            OnEditAnnotationEvent += new OnEditAnnotationDelegate(OnEditAnnotation);
        }

        /// <summary>
        /// Without the ChangeCursor permission, any cursor move the control makes is undone by
        /// putting the cursor back on pDraggingPointIndex, so the selected point stays fixed.
        /// </summary>
        void pesgo1_PeCursorMoved(object sender, EventArgs e)
        {
            if (!this.AllowGraphicalInteraction.HasFlag(AllowGraphicalInteraction.ChangeCursor))
            {
                pesgo1.PeUserInterface.Cursor.Point = pDraggingPointIndex;
            }
        }
        /// <summary>
        /// Runs when a data point is clicked and Select is allowed. Clicking the point that already
        /// holds the cursor starts a drag, except on the first or last point, where pDragging stays
        /// false.
        /// </summary>
        void pesgo1_PeDataHotSpot(object sender, Gigasoft.ProEssentials.EventArg.DataHotSpotEventArgs e)
        {
            if (this.AllowGraphicalInteraction.HasFlag(AllowGraphicalInteraction.Select))
            {
                if (pesgo1.PeUserInterface.Cursor.Point == e.PointIndex)
                {//Start Dragging if pCursotPoint == PointIndex
                    // Example with 6 points: cursor on point 1 to 4 sets pDragging true; point 0
                    // or 5 sets it false.
                    pDragging = (pesgo1.PeUserInterface.Cursor.Point > 0) && (pesgo1.PeUserInterface.Cursor.Point != pesgo1.PeData.Points - 1);
                }
                pesgo1.PeUserInterface.Cursor.Mode = Enums.CursorMode.DataCross;
                // With more than two points the cursor is never left on an end point: index 0
                // moves to 1, and the last index moves inward by one, so point 5 of 6 becomes 4.
                // SetFirstLastY keeps the end Y values copied from these neighbours.
                if (pesgo1.PeUserInterface.Cursor.Point == 0 && pesgo1.PeData.Points > 2)
                {
                    pesgo1.PeUserInterface.Cursor.Point = 1;
                }
                if (pesgo1.PeUserInterface.Cursor.Point == pesgo1.PeData.Points - 1 && pesgo1.PeData.Points > 2)
                {
                    pesgo1.PeUserInterface.Cursor.Point = pesgo1.PeData.Points - 2;
                }
                // Only with ChangeCursor does the new cursor position become the drag target.
                // Otherwise the earlier pDraggingSubIndex/pDraggingPointIndex stay, and the cursor
                // marker drawn below shows that earlier point.
                if (this.AllowGraphicalInteraction.HasFlag(AllowGraphicalInteraction.ChangeCursor))
                {
                    pDraggingSubIndex = pesgo1.PeUserInterface.Cursor.Subset;
                    pDraggingPointIndex = pesgo1.PeUserInterface.Cursor.Point;
                }
                DrawCursorPosition(new PointF((float)pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex], (float)pesgo1.PeData.Yii[pDraggingSubIndex, pDraggingPointIndex]));
                if (this.AllowGraphicalInteraction.HasFlag(AllowGraphicalInteraction.ChangeCursor))
                {
                    OnDataPointSelected(pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex], pesgo1.PeData.Yii[pDraggingSubIndex, pDraggingPointIndex]);
                }
                InitMenu();
            }
        }
        /// <summary>
        /// Moves the selected point by a pixel step from the keyboard, only when Move is allowed.
        /// The point is converted to pixels, shifted on one axis, converted back and clamped to the
        /// trace's inner X and Y frame. It is then written into Xii/Yii and re-sorted by X before
        /// listeners are told and a redraw is requested.
        /// </summary>
        void MoveDataPointKeys(BaseSweep.MoveDirection direction, double moveSpeed)
        {
            if (this.AllowGraphicalInteraction.HasFlag(AllowGraphicalInteraction.Move))
            {

                PointF ptf = new PointF((float)pesgo1.PeData.Xii[pDraggingSubIndex,pesgo1.PeUserInterface.Cursor.Point],
               (float)pesgo1.PeData.Yii[pDraggingSubIndex, pesgo1.PeUserInterface.Cursor.Point]);
                // The unshifted coordinates are kept so the axis that was not moved can be
                // restored exactly after the pixel round trip.
                double liY = ptf.Y, liX = ptf.X;

                // The frame ranges are looked up for trace index isTraceNumber - 1.
                // liGraphMaxPixelUpAndDownKeysMove holds the End of the X inner frame and serves
                // as the right-hand X limit.
                double liGraphBegin = this.chartPanel.GetXRangeInnerFrame(isTraceNumber - 1).Begin;

                double liGraphMaxPixelUpAndDownKeysMove = this.chartPanel.GetXRangeInnerFrame(isTraceNumber - 1).End;

                double liRangeFrameBegin = this.chartPanel.GetYRangeInnerFrame(isTraceNumber - 1).Begin;
                double liRangeFrameEnd = this.chartPanel.GetYRangeInnerFrame(isTraceNumber - 1).End;

                Point gPoint = this.TransformGraphToPixels(ptf, false);

                if ((direction == BaseSweep.MoveDirection.Left) || (direction == BaseSweep.MoveDirection.Right))
                {
                    // The int cast truncates moveSpeed to whole pixels: 2.7 moves 2 pixels, -2.7
                    // moves -2, and a step smaller than 1 in magnitude moves nothing.
                    gPoint.X += (int)moveSpeed;
                }
                if (direction == BaseSweep.MoveDirection.UpOrDown)
                {
                    gPoint.Y += (int)moveSpeed;
                }
               

                int TmpY1 = gPoint.Y;

                
                // gp is the pixel position of the Y frame end. A shifted pixel row whose value is
                // at or below gp.Y is pinned to that row before being converted back.
                Point gp = this.TransformGraphToPixels(new PointF((float)liGraphMaxPixelUpAndDownKeysMove, (float)liRangeFrameEnd), false);
                
                
                if (TmpY1 <= gp.Y)
                {
                    gPoint.Y = gp.Y;
                }

                ptf = TransformPixelToGraph(gPoint, false);

                // The pixel round trip can alter the coordinate that was not moved, so it is reset
                // to its stored value: horizontal moves keep the old Y, vertical moves keep the
                // old X.
                ptf.Y = ((direction == BaseSweep.MoveDirection.Right) || (direction == BaseSweep.MoveDirection.Left)) ? (float)liY : ptf.Y;
                ptf.X = (direction == BaseSweep.MoveDirection.UpOrDown) ? (float)liX : ptf.X;

                // Clamps in graph units: X between the X range Begin and End, then Y between the Y
                // range Begin and End.
                ptf.X = (ptf.X < (float)liGraphBegin) ? (float)liGraphBegin : ptf.X;

                ptf.X = (ptf.X > (float)liGraphMaxPixelUpAndDownKeysMove) ? (float)liGraphMaxPixelUpAndDownKeysMove : ptf.X;

                ptf.Y = (ptf.Y > liRangeFrameEnd) ? (float)liRangeFrameEnd : ptf.Y;
                ptf.Y = (ptf.Y < liRangeFrameBegin) ? (float)liRangeFrameBegin : ptf.Y;

                // The old coordinates are captured before the overwrite so OnDataPointMoved can
                // report a {before, after} pair for X and for Y.
                double X = pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex];
                double Y = pesgo1.PeData.Yii[pDraggingSubIndex, pDraggingPointIndex];
                pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex] = ptf.X;
                pesgo1.PeData.Yii[pDraggingSubIndex, pDraggingPointIndex] = ptf.Y;
                //sharps doesn't support Point Sorting, so let's implement it here ourselfs
                do
                {
                    // Keeps X ascending: while the moved point lies left of its left neighbour it
                    // is swapped leftward, then the second loop swaps it rightward while it lies
                    // right of its right neighbour. SwapChartValues shifts pDraggingPointIndex, so
                    // each comparison follows the point. Example: X = {10, 20, 30, 40} with point
                    // 2 moved to 15 becomes {10, 15, 20, 40} with drag index 1. Both loops read
                    // index - 1 and + 1, so the point needs a neighbour on each side.
                    if (pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex] < pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex - 1])
                    {
                        SwapChartValues(pDraggingPointIndex, pDraggingPointIndex - 1);
                    }
                } while (pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex] < pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex - 1]);
                do
                {
                    if (pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex] > pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex + 1])
                    {
                        SwapChartValues(pDraggingPointIndex, pDraggingPointIndex + 1);
                    }
                } while (pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex] > pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex + 1]);
                // These steps run after the reordering, so the data handed to the redraw is
                // already sorted by X.
                OnDataPointMoved(new double[] { X, ptf.X }, new double[] { Y, ptf.Y });
                DrawCursorPosition(ptf);
                // Reapplies the end-point rule in case the moved point is next to an end point.
                SetFirstLastY();
                this.chartPanel.ChartUpdater.RequestUpdate(this.IsTraceNumber - 1, true);
            }
        }

        /// <summary>
        /// Delete removes the selected point. The arrow keys move it by moveSpeedX horizontally or
        /// moveSpeedY vertically; Left and Up pass the negated speed so the pixel coordinate
        /// decreases. Each arrow is ignored while the cursor is on point 0 or the drag index is on
        /// the last point, which keeps the reordering loops inside the arrays.
        /// </summary>
        void pesgo1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                DeleteDataPoint();
            }
            if (e.KeyCode == Keys.Left)
            {
                if (pesgo1.PeUserInterface.Cursor.Point != 0 && pDraggingPointIndex != pesgo1.PeData.Points - 1)
                {
                    MoveDataPointKeys(BaseSweep.MoveDirection.Left, -moveSpeedX);
                }
            }
            if (e.KeyCode == Keys.Right)
            {
                if (pesgo1.PeUserInterface.Cursor.Point != 0 && pDraggingPointIndex != pesgo1.PeData.Points - 1)
                {
                    MoveDataPointKeys(BaseSweep.MoveDirection.Right, moveSpeedX);
                }
            }
            if (e.KeyCode == Keys.Up)
            {
                if (pesgo1.PeUserInterface.Cursor.Point != 0 && pDraggingPointIndex != pesgo1.PeData.Points - 1)
                {
                    MoveDataPointKeys(BaseSweep.MoveDirection.UpOrDown, -moveSpeedY);
                }
            }
            if (e.KeyCode == Keys.Down)
            {
                if (pesgo1.PeUserInterface.Cursor.Point != 0 && pDraggingPointIndex != pesgo1.PeData.Points - 1)
                {
                    MoveDataPointKeys(BaseSweep.MoveDirection.UpOrDown, moveSpeedY);
                }
            }
        }

        void pesgo1_DoubleClick(object sender, EventArgs e)
        {
            CreateDataPoint();
        }

        /// <summary>
        /// Converts the last mouse position over the chart into graph units and reports it through
        /// OnDataPointAdded, only when Add is allowed; nothing is written into Xii/Yii here. Y is
        /// clamped to the Y inner frame by comparing pixel rows, while X is passed through
        /// unclamped.
        /// </summary>
        void CreateDataPoint()
        {
            if (this.AllowGraphicalInteraction.HasFlag(AllowGraphicalInteraction.Add))
            {

                Point ptC;

                double liRangeFrameBegin = this.chartPanel.GetYRangeInnerFrame(isTraceNumber - 1).Begin;

                double liRangeFrameEnd = this.chartPanel.GetYRangeInnerFrame(isTraceNumber - 1).End;



                ptC = pesgo1.PeUserInterface.Cursor.LastMouseMove;

                PointF ptf = this.TransformPixelToGraph(ptC, false);

                // The X of 0 does not matter: only the pixel Y of the converted point is used, as
                // the row of the Y frame end. Rows at or below that value take the End; the next
                // block does the same for Begin using >=.
                PointF LowerRightCorner = new PointF(0, (float)liRangeFrameEnd);
                LowerRightCorner = (PointF)this.TransformGraphToPixels(LowerRightCorner, false);

                if (ptC.Y <= LowerRightCorner.Y)
                {
                    ptf.Y = (float)liRangeFrameEnd;
                }

                LowerRightCorner = new PointF(0, (float)liRangeFrameBegin);
                LowerRightCorner = (PointF)this.TransformGraphToPixels(LowerRightCorner, false);

                if (ptC.Y >= LowerRightCorner.Y)
                {
                    ptf.Y = (float)liRangeFrameBegin;
                }

                this.OnDataPointAdded(ptf.X, ptf.Y);
                this.InitMenu();
            }
        }

        /// <summary>
        /// These overrides only forward to BaseSweep and add no behaviour of their own.
        /// </summary>
        protected override void OnDataPointSelected(double freq, double lev)
        {
            base.OnDataPointSelected(freq, lev);
        }
        protected override void OnDataPointAdded(double freq, double lev)
        {
            base.OnDataPointAdded(freq, lev);
        }
        protected override void OnDataPointMoved(double[] freq, double[] lev)
        {
            base.OnDataPointMoved(freq, lev);
        }
        protected override void OnDataPointDeleted(double frequency, double level)
        {
            base.OnDataPointDeleted(frequency, level);
        }

        /// <summary>
        /// Keeps the two end points of subset 0 level with their neighbours. Example with 4 points:
        /// Yii[0,3] = Yii[0,2] and Yii[0,0] = Yii[0,1]. It needs at least two points and touches
        /// only subset 0, whatever pDraggingSubIndex is.
        /// </summary>
        private void SetFirstLastY()
        {
            pesgo1.PeData.Yii[0, pesgo1.PeData.Points - 1] = pesgo1.PeData.Yii[0, pesgo1.PeData.Points - 2];
            pesgo1.PeData.Yii[0, 0] = pesgo1.PeData.Yii[0, 1];
        }

        /// <summary>
        /// Annotation hot spots are ignored in zoom mode. Otherwise the base handler runs first,
        /// then the last mouse position is stored as mMouseLeftButtonDownPoint.
        /// </summary>
        protected void pesgo1_CursorAnnotHotSpot(object sender, Gigasoft.ProEssentials.EventArg.GraphAnnotHotSpotEventArgs e)
        {
            if (!ZoomMode)
            {
                base.chart_CursorAnnotHotSpot(sender, e);
                mMouseLeftButtonDownPoint = pesgo1.PeUserInterface.Cursor.LastMouseMove;
            }
        }

        /// <summary>
        /// Focus changes are passed to the base chart handlers unchanged.
        /// </summary>
        protected void pesgo1_LostFocus(object sender, EventArgs e)
        {
            base.chart_LostFocus(sender, e);
        }

        protected void pesgo1_GotFocus(object sender, EventArgs e)
        {
            base.chart_GotFocus(sender, e);
        }
        /// <summary>
        /// Swaps the X and Y of two slots in the dragging subset, then moves pDraggingPointIndex by
        /// swapIndex - index and puts the cursor there. The index update is relative, so it follows
        /// the dragged point only when index equals pDraggingPointIndex, as both callers pass.
        /// Example: index 3 and swapIndex 2 move the drag index from 3 to 2.
        /// </summary>
        void SwapChartValues(int index, int swapIndex)
        {
            double dX = pesgo1.PeData.Xii[pDraggingSubIndex, index];
            double dY = pesgo1.PeData.Yii[pDraggingSubIndex, index];
            pesgo1.PeData.Xii[pDraggingSubIndex, index] = pesgo1.PeData.Xii[pDraggingSubIndex, swapIndex];
            pesgo1.PeData.Yii[pDraggingSubIndex, index] = pesgo1.PeData.Yii[pDraggingSubIndex, swapIndex];
            pesgo1.PeData.Xii[pDraggingSubIndex, swapIndex] = dX;
            pesgo1.PeData.Yii[pDraggingSubIndex, swapIndex] = dY;
            pDraggingPointIndex += swapIndex - index;
            pesgo1.PeUserInterface.Cursor.Point = pDraggingPointIndex;

        }

        /// <summary>
        /// Mouse version of MoveDataPointKeys: the dragged point takes the graph position of the
        /// last mouse move, clamped to the trace's inner frame, then is reordered, drawn, reported
        /// and redrawn the same way. Y is clamped by comparing pixel rows with the frame ends, X by
        /// comparing graph values with the X range.
        /// </summary>
        void MoveDataPointMouse()
        {
            if (this.AllowGraphicalInteraction.HasFlag(AllowGraphicalInteraction.Move))
            {

                double liRangeGraphBegin = this.chartPanel.GetXRangeInnerFrame(isTraceNumber - 1).Begin;

                double liRangeGraphEnd = this.chartPanel.GetXRangeInnerFrame(isTraceNumber - 1).End;



                double liRangeFrameBegin = this.chartPanel.GetYRangeInnerFrame(isTraceNumber - 1).Begin;
                double liRangeFrameEnd = this.chartPanel.GetYRangeInnerFrame(isTraceNumber - 1).End;

                Point gPoint = pesgo1.PeUserInterface.Cursor.LastMouseMove;

                PointF ptf = this.TransformPixelToGraph(gPoint, false);

                PointF LowerRightCorner = new PointF((float)liRangeGraphBegin, (float)liRangeFrameEnd);
                LowerRightCorner = (PointF)this.TransformGraphToPixels(LowerRightCorner, false);

                if (gPoint.Y <= LowerRightCorner.Y)
                {
                    ptf.Y = (float)liRangeFrameEnd;
                }

                LowerRightCorner = new PointF((float)liRangeGraphBegin, (float)liRangeFrameBegin);
                LowerRightCorner = (PointF)this.TransformGraphToPixels(LowerRightCorner, false);

                if (gPoint.Y >= LowerRightCorner.Y)
                {
                    ptf.Y = (float)liRangeFrameBegin;
                }

                // X limits are applied in graph units, so a mouse past either side of the X inner
                // frame leaves the point on that edge.
                if (ptf.X >= liRangeGraphEnd)
                {
                    ptf.X = (float)liRangeGraphEnd;
                }

                if (ptf.X <= liRangeGraphBegin)
                {
                    ptf.X = (float)liRangeGraphBegin;
                }

                double X = pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex];
                double Y = pesgo1.PeData.Yii[pDraggingSubIndex, pDraggingPointIndex];
                pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex] = ptf.X;
                pesgo1.PeData.Yii[pDraggingSubIndex, pDraggingPointIndex] = ptf.Y;
                //sharps doesn't support Point Sorting, so let's implement it here ourselfs
                do
                {
                    // Same left-then-right reordering as in MoveDataPointKeys, with the same need
                    // for a neighbour on each side.
                    if (pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex] < pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex - 1])
                    {
                        SwapChartValues(pDraggingPointIndex, pDraggingPointIndex - 1);
                    }
                } while (pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex] < pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex - 1]);
                do
                {
                    if (pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex] > pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex + 1])
                    {
                        SwapChartValues(pDraggingPointIndex, pDraggingPointIndex + 1);
                    }
                } while (pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex] > pesgo1.PeData.Xii[pDraggingSubIndex, pDraggingPointIndex + 1]);
                // Here the cursor is drawn before listeners are told, the reverse of the keyboard
                // path.
                DrawCursorPosition(ptf);
                OnDataPointMoved(new double[] { X, ptf.X }, new double[] { Y, ptf.Y });
                SetFirstLastY();
                this.chartPanel.ChartUpdater.RequestUpdate(this.IsTraceNumber - 1, true);
            }
        }

        /// <summary>
        /// Runs on every mouse move over the chart. curpos takes the location only while it is
        /// inside the graph rectangle, so it keeps the last inside position after the mouse leaves.
        /// A drag started by the hot-spot handler continues here while pDragging and
        /// EnableGraphicalInteraction are both true.
        /// </summary>
        void pesgo1_MouseMove(object sender, MouseEventArgs e)
        {
            Rectangle graphRect = pesgo1.PeFunction.GetRectGraph();
            if (graphRect.Contains(e.Location))
            {
                curpos = e.Location;
            }

            if (pDragging && EnableGraphicalInteraction)
            {
                MoveDataPointMouse();
            }
            // The hot-spot type and data are refreshed before the comment logic below uses the
            // mouse state.
            GetHotSpotType(e);
            this.pesgo1.PeFunction.GetHotSpotData();
          
            GetHotSpotData1(e);

            // With no button pressed and no annotation held (clickedAnnotation below 0), the
            // comment hotspot is drawn under the mouse; otherwise a comment is moved to the mouse
            // location.
            if ((e.Button == MouseButtons.None) && (clickedAnnotation < 0))
            {
                DrawingCommentHotspot(e.Location);
            }
            else
            {
                MovingComment(e.Location);
            }

            // Over a zoom grid line the context menu is removed. Elsewhere mContextMenu is
            // restored only when the chart's own menu is not showing and no menu is set, so an
            // existing menu is not replaced.
            if (IsOverZoomGridLine(e))
            {
                this.ContextMenu = null;
            }
            else
            {
                if (!this.pesgo1.PeUserInterface.Menu.Show && this.ContextMenu == null)
                {
                    this.ContextMenu = mContextMenu;
                }
            }
            
            // Base handling runs last, after the point and comment updates above.
            base.chart_MouseMove(sender, e);
        }
        #endregion

    }
}
