/*
 * Handles mouse input, zooming and axis-menu commands for a sweep chart drawn by the ProEssentials
 * control pesgo1. A right click picks which annotation and cursor menu items to show or enable. A
 * click on a zoom grid line zooms one axis around the clicked value. Moving the mouse sets the
 * pointer shape from the control's hotspot and, while the left button is held, drags the selected
 * cursor along frequency. The nearest trace to a pixel is found in two stages: the three closest
 * points of each subset, then the distance to the line segments near them. Auto-optimize is one
 * shared state across every chart in the panel, and every reset or optimize command switches it
 * off first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.EventArg;
using Gigasoft.ProEssentials.Structs;
using Velteto.BodeAnalyzer.BodeCommon.Vector;
using Velteto.BodeAnalyzer.BodeLibrary;
using SourceGrid;
using Math = System.Math;

namespace Velteto.Chart
{
    public partial class ChartSweep : BaseSweep, IChart
    {
        /// <summary>
        /// Runs the right-click menu setup, zoom or cursor handling, and left-click cursor reset in
        /// that order, then always hands the event to the base handler for every button. The Level
        /// Shapes panel skips the annotation menu logic.
        /// </summary>
        protected void pesgo1_MouseDown(object sender, MouseEventArgs e)
        {
            curpos = e.Location;
            if (e.Button == MouseButtons.Right && ChartPanel.PanelType != GChartPanel.GChartPanelType.LevelShapes)
            {
                // The return value is not used; the call makes the control compute the hotspot
                // under the click, so GetHotSpotData on the next line describes this position.
                GetHotSpotType(e);
                
                HotSpotData hotSpotData = pesgo1.PeFunction.GetHotSpotData();
                // An index of -1 means that menu item is absent, so the menu is only changed when
                // both annotation items exist. Only annotations known to the ID mapper count as
                // hits; rightClickedAnnot keeps the one the delete item will act on.
                if (hotSpotData.Type == HotSpotType.GraphAnnot && mAnnotationIDMapper.ContainsAnnotationID(hotSpotData.Data1) && (((addAnnoItemID != -1) && (deleteAnnoItemID != -1))))
                {
                    rightClickedAnnot = hotSpotData.Data1;
                    mContextMenu.MenuItems[addAnnoItemID].Visible = false;
                    mContextMenu.MenuItems[deleteAnnoItemID].Visible = true;
                }
                else if ((addAnnoItemID != -1) && (deleteAnnoItemID != -1))
                {
                    mContextMenu.MenuItems[addAnnoItemID].Visible = true;
                    mContextMenu.MenuItems[deleteAnnoItemID].Visible = false;
                }

            }
            // A click on a zoom grid line takes priority over cursor handling. In both zoom
            // helpers the left button passes true and any other button passes false.
            if (IsOverZoomGridLine(e))
            {
                if (IsOverZoomYGridLine(e))
                {
                    PerformZoomLeftRight(e);
                }                    
                else
                {
                    PerformZoomUpDown(e);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // The cursor menu items are matched by their localized text and are enabled only
                // when a trace lies within the 10 pixel tolerance of the click.
                int subset = FindNearestSubset(e.Location, true);

                if (subset != -1)
                {
                    foreach (MenuItem item in this.ContextMenu.MenuItems)
                        if (item.Text == LocalizedStrings.menuItemCursor1 || item.Text == LocalizedStrings.menuItemCursor2)
                            item.Enabled = true;
                }
                else
                    foreach (MenuItem item in this.ContextMenu.MenuItems)
                        if (item.Text == LocalizedStrings.menuItemCursor1 || item.Text== LocalizedStrings.menuItemCursor2)
                            item.Enabled = false;
            }

            if (e.Button == MouseButtons.Left && EnableGraphicalInteraction && AllowGraphicalInteraction.HasFlag(AllowGraphicalInteraction.ChangeCursor))
            {
                HideCursorPosition();
		        InitMenu();
            }
			base.chart_MouseDown(sender, e);
		}

	    /// <summary>
	    /// Ends any annotation drag and, when interaction is on, puts the control's cursor back
	    /// into DataSquare mode.
	    /// </summary>
	    private void pesgo1_MouseUp(object sender, MouseEventArgs e)
	    {
		    clickedAnnotation = -1;
		    pDragging = false;
		    if (EnableGraphicalInteraction)
		    {
			    this.pesgo1.PeUserInterface.Cursor.Mode = CursorMode.DataSquare;
		    }
	    }

		/// <summary>
		/// A double click only raises the edit event. A single click stores the index in both
		/// fields, and mouse-up clears clickedAnnotation again.
		/// </summary>
		private void pesgo1_PeGraphAnnotHotSpot(object sender, GraphAnnotHotSpotEventArgs e)
		{
			if (e.DoubleClick)
			{
				FireOnEditAnnotation(sender, e);
				return;
			}

			hotspotAnnotation = e.AnnotationIndex;
		    clickedAnnotation = e.AnnotationIndex;
		}

		/// <summary>
		/// With exactly one relevant signal the answer is 0 without any search, even if the
		/// tolerance check was asked for. Otherwise every subset of the trace is measured, and the
		/// subset of the closest point wins if its distance is under 10 pixels. For example, a
		/// point 6 px right and 8 px below the mouse is exactly 10 px away, so the method returns
		/// -1.
		/// </summary>
		public int FindNearestSubset(Point mousePosition, bool checkIfInTolerance)
		{
            if (GetCursorRelevantBaseSweepSignals().Count == 1)
			{
				return 0;
			}

            var PIXEL_TOLERANCE = 10;

            ChartMapper mapper = ChartPanel.ChartMapper;
		    chartPanel.GetCursorRelevantBaseSweepSignals();            
            SortedList<double, DataPointPixel> nearestDataPoints = new SortedList<double, DataPointPixel>();

		    double minDistance = double.MaxValue;

            DataPoint minDistancePoint = new DataPoint();
		    this.ChartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber);
		    short[] subsets;
	        // The subsets come from trace isTraceNumber - 1; their axis (0 means left, any other
	        // value right) decides which scale is used for pixel conversion.
	        this.ChartPanel.ChartMapper.GetSignals(isTraceNumber - 1, out subsets);

			bool isRightAxis = false;

		    for (int i = 0; i < subsets.Length; i++)
		    {                
                nearestDataPoints.Clear();
			    if (mapper.GetWorkingAxis(subsets[i]) == 0)
			    {
				    isRightAxis = false;
			    }
				else
				{
					isRightAxis = true;
				}

			    for (int j = 0; j < this.pesgo1.PeData.Points; j++)
			    {
				    double dataX = this.pesgo1.PeData.Xii[subsets[i], j];
				    double dataY = this.pesgo1.PeData.Yii[subsets[i], j];
				    // Points whose X or Y is NaN or equals the chart's null value are not plotted,
				    // so they are never candidates.
				    if (!double.IsNaN(dataX) && dataX != this.XNullDataValue && !double.IsNaN(dataY) && dataY != this.YNullDataValue)
				    {
					    DataPointPixel d = new DataPointPixel(dataX,
						    dataY, j,subsets[i]);
					    Point sizeP = GetPixelFromXY(d, isRightAxis);
					    d.PX = sizeP.X;
					    d.PY = sizeP.Y;
					    var distance = Math.Sqrt(Math.Pow(d.PX - mousePosition.X, 2) +
						    Math.Pow(d.PY - mousePosition.Y, 2));

					    // The SortedList keeps keys in ascending order, so removing index 3 after
					    // each insert leaves the three nearest points. A point at exactly the same
					    // distance as one already kept is ignored.
					    if (!nearestDataPoints.ContainsKey(distance))
					    {
						    nearestDataPoints.Add(distance, d);
						    if (nearestDataPoints.Count > 3)
						    {
							    nearestDataPoints.RemoveAt(3);
						    }
					    }
				    }
			    }

				// The segment distance can be smaller than the direct point distance when the
				// mouse sits between two points. If every point of a subset was null, the list is
				// empty, MaxValue is returned and the subset can't win.
				var pixelDistance = FindSmallestDistance(nearestDataPoints, mousePosition, isRightAxis);
                if (pixelDistance < minDistance)
			    {
				    minDistance = pixelDistance;
				    minDistancePoint = nearestDataPoints.Values[0];
			    }
		    }

		    if (!checkIfInTolerance || minDistance < PIXEL_TOLERANCE)
		    {
				return minDistancePoint.Subset;
			}

			return -1;
		}

		/// <summary>
		/// Starts from the straight distance to the nearest point, then lets the perpendicular
		/// distance to the segments around it lower that value. Returns MaxValue for an empty list.
		/// </summary>
		public double FindSmallestDistance(SortedList<double, DataPointPixel> nearestDataPoints, Point mousePosition, bool isRightAxis)
		{
            var mousePos = GetMouseXYFromPoint(mousePosition,false);

            DataPointPixel mouseDataPoint = new DataPointPixel(mousePos[0], mousePos[1],-1 , 0);
            mouseDataPoint.PX = mousePosition.X;
            mouseDataPoint.PY = mousePosition.Y;

            double smallestDistance = double.MaxValue;
            
            if (nearestDataPoints.Count > 0)
            {
                SortedList<int, DataPointPixel> reducedDataPoints = FindPossiblePoints(nearestDataPoints, mouseDataPoint);
                var nearestMouseDistance = Math.Sqrt(Math.Pow(nearestDataPoints.Values[0].PX - mouseDataPoint.PX, 2) + Math.Pow(nearestDataPoints.Values[0].PY - mouseDataPoint.PY, 2));

                smallestDistance = FindSmallestDistance(reducedDataPoints, mouseDataPoint, nearestMouseDistance);                
            }

            return smallestDistance;
        }

        /// <summary>
        /// Walks consecutive pairs in ascending point index, which is the SortedList key. The law
        /// of cosines gives the angles at both ends. The perpendicular distance |SP1-M|·sin(angle
        /// at SP1) counts only when both angles are under 90°, meaning the foot of the
        /// perpendicular lies between the points. Example: SP1 (0,0), SP2 (10,0), M (4,3) gives
        /// angles 36.9° and 26.6°, so the distance is 5·0.6 = 3.
        /// </summary>
        private double FindSmallestDistance(SortedList<int, DataPointPixel> dataPoints, DataPointPixel mouseDataPoint, double smallestDistance)
        {
            Vector3 M = new Vector3(mouseDataPoint.PX, mouseDataPoint.PY, 0);
            M.Y *= -1;

            for (int i = 0; i < dataPoints.Count - 1; i++)
            {
                Point SP1 = dataPoints.Values[i].Point;
                SP1.Y *= -1;

                Point SP2 = dataPoints.Values[i + 1].Point;
                SP2.Y *= -1;

                Vector3 SP2SP1Vec = new Vector3(SP1.X - SP2.X, SP1.Y - SP2.Y, 0);
                Vector3 SP1MouseVec = new Vector3(SP1.X - M.X, SP1.Y - M.Y, 0);
                Vector3 SP2MouseVec = new Vector3(SP2.X - M.X, SP2.Y - M.Y, 0);

                var SP1SP2Distance = SP2SP1Vec.Abs();
                var SP1MouseDistance = SP1MouseVec.Abs();
                var SP2MouseDistance = SP2MouseVec.Abs();

                var a = Math.Pow(SP1SP2Distance, 2) + Math.Pow(SP1MouseDistance, 2) - Math.Pow(SP2MouseDistance, 2);
                var b = 2 * SP1SP2Distance * SP1MouseDistance;
                // If two points coincide or the mouse sits on a point, the divisor is 0 and Acos
                // yields NaN. Every comparison with NaN is false, so such a pair never changes the
                // result.
                var SP1Winkel = Math.Acos(a / b) / Math.PI * 180;

                var a2 = Math.Pow(SP1SP2Distance, 2) + Math.Pow(SP2MouseDistance, 2) - Math.Pow(SP1MouseDistance, 2);
                var b2 = 2 * SP1SP2Distance * SP2MouseDistance;
                var SP2Winkel = Math.Acos(a2 / b2) / Math.PI * 180;


                var distanceLotMouseTwoPoints = SP1MouseDistance * Math.Sin(SP1Winkel * Math.PI / 180);

                if (distanceLotMouseTwoPoints < smallestDistance && SP1Winkel < 90 && SP2Winkel < 90)
                {
                    smallestDistance = distanceLotMouseTwoPoints;
                }
            }

            return smallestDistance;
        }

        /// <summary>
        /// Builds the run of consecutive point indices, all from the nearest point's subset, that
        /// could hold the closest segment. The run is keyed and ordered by index and includes the
        /// three nearest points.
        /// </summary>
        private SortedList<int, DataPointPixel> FindPossiblePoints(SortedList<double, DataPointPixel> nearestPoints, DataPointPixel mouseDataPoint)
        {
            SortedList<int, DataPointPixel> reducedList = new SortedList<int, DataPointPixel>();

            bool isRightAxis;
            var baseSweep = Convert.ToInt16(nearestPoints.Values[0].Subset);

            if (chartPanel.ChartMapper.GetWorkingAxis(baseSweep) == 1)
            {
                isRightAxis = true;
            }
            else
            {
                isRightAxis = false;
            }

            for (int i = 0; i < nearestPoints.Count; i++)
            {
                if (!reducedList.ContainsKey(nearestPoints.Values[i].Idx))
                {
                    reducedList.Add(nearestPoints.Values[i].Idx, nearestPoints.Values[i]);
                }
            }

            var idx1 = nearestPoints.Values[0].Idx;
            var idx2 = nearestPoints.Values[nearestPoints.Count - 1].Idx;
            var minIdx = Math.Min(idx1, idx2);
            var maxIdx = Math.Max(idx1, idx2);
            Point sizeNearestP = nearestPoints.Values[0].Point;
            // The tolerance is the pixel distance from the mouse to the nearest point. For
            // example, with the nearest point at pixel X 200 and 6 px away, points with pixel X
            // from 194 to 206 widen the range.
            double pixelTolerance = Math.Sqrt(Math.Pow(sizeNearestP.X - mouseDataPoint.PX, 2) + Math.Pow(sizeNearestP.Y - mouseDataPoint.PY, 2));

            // Neither scan stops early. minIdx ends at the lowest index at or below the start
            // whose pixel X is not left of the band, and maxIdx at the highest index whose pixel X
            // is not right of it.
            for (int i = minIdx; i >= 0; i--)
            {
                double dataX = pesgo1.PeData.Xii[baseSweep, i];
                double dataY = pesgo1.PeData.Yii[baseSweep, i];
                Point sizeP = GetPixelFromXY(new DataPoint(dataX, dataY), isRightAxis);

                if (sizeNearestP.X - pixelTolerance <= sizeP.X)
                {
                    minIdx = i;
                }                
            }

            for (int i = maxIdx; i < pesgo1.PeData.Points; i++)
            {
                double dataX = pesgo1.PeData.Xii[baseSweep, i];
                double dataY = pesgo1.PeData.Yii[baseSweep, i];
                Point sizeP = GetPixelFromXY(new DataPoint(dataX, dataY), isRightAxis);

                if (sizeNearestP.X + pixelTolerance >= sizeP.X)
                {
                    maxIdx = i;
                }
            }

            // Always includes the direct neighbours of the nearest point, so both segments
            // touching it are checked.
            var xValueIdx = nearestPoints.Values[0].Idx;
            if (xValueIdx > 0)
            {
                minIdx = Math.Min(minIdx, xValueIdx - 1);
            }
            if (xValueIdx < pesgo1.PeData.Points - 1)
            {
                maxIdx = Math.Max(maxIdx, xValueIdx + 1);
            }

            // Fills every gap in the range with a point and its pixel position, because segment
            // checks need consecutive indices.
            for (int i = 0; i <= maxIdx - minIdx; i++)
            {
                if (!reducedList.ContainsKey(minIdx + i))
                {
                    DataPointPixel d = new DataPointPixel(pesgo1.PeData.Xii[baseSweep, minIdx + i],
                                                          pesgo1.PeData.Yii[baseSweep, minIdx + i],
                                                          (minIdx + i), (int)baseSweep);
                    Point sizeP = GetPixelFromXY(d.DataPoint, isRightAxis);
                    d.PX = sizeP.X;
                    d.PY = sizeP.Y;
                    reducedList.Add(minIdx+i,d);
                }                
            }

            return reducedList;
        }

        /// <summary>
        /// Asks the control for the hotspot at the mouse position; this also updates the hotspot
        /// data that later GetHotSpotData calls read.
        /// </summary>
        private HotSpotType GetHotSpotType(MouseEventArgs e)
		{
			this.pesgo1.PeFunction.GetHotSpot(e.X, e.Y);
		    return this.pesgo1.PeFunction.GetHotSpotData().Type;

	    }

		private int GetHotSpotData1(MouseEventArgs e)
		{
			this.pesgo1.PeFunction.GetHotSpot(e.X, e.Y);
			return this.pesgo1.PeFunction.GetHotSpotData().Data1;

		}

		

		/// <summary>
		/// Zooms the X axis around the X value under the mouse, converted with cursor index 0.
		/// </summary>
		private void PerformZoomLeftRight(MouseEventArgs e)
		{
			const int cursorIndex = 0;
			var valueXUnderMouse = GetXYFromPoint(e.Location, cursorIndex)[0];
			if (e.Button == MouseButtons.Left)
			{
				ZoomingXAxis(valueXUnderMouse, true, false);
			}
			else
			{
				ZoomingXAxis(valueXUnderMouse, false, false);
			}
		}

		/// <summary>
		/// The right Y axis is zoomed only when the trace has more than one working axis and the
		/// click lies right of the graph rectangle's middle. For example, a rectangle at X 50 with
		/// width 400 has its middle at 250, so a click at 300 picks axis 1.
		/// </summary>
		private void PerformZoomUpDown(MouseEventArgs e)
		{
			var drawingRect = this.pesgo1.PeFunction.GetRectGraph();
			double midXvalue = drawingRect.X + drawingRect.Width/2;
			var numOfWorkingAxis =
				ChartPanel.ChartMapper.NumberOfWorkingAxis(ChartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber));
			int axisNumber = 0;
			bool isRightAxis = false;
			if (numOfWorkingAxis > 1 & midXvalue < e.X)
			{
				axisNumber = 1;
				isRightAxis = true;
			}

			int iAxis = 0, iX = 0, iY = 0;
			double dX = 0, dY = 0;
			int eX = e.X, eY = e.Y;
			iX = eX;
			iY = eY;
			this.pesgo1.PeFunction.ConvPixelToGraph(ref iAxis, ref iX, ref iY, ref dX, ref dY, isRightAxis, false, false);

			if (e.Button == MouseButtons.Left)
			{
				ZoomingYAxis(dY,axisNumber, true, false);
			}
			else
			{
				ZoomingYAxis(dY, axisNumber, false, false);
			}
		}
        

	    /// <summary>
	    /// Sets the pointer shape and the control's Cursor.Hand value from the hotspot under the
	    /// mouse. The Axis hotspot is on when interaction is off or zoom mode is on.
	    /// </summary>
	    private void Hotspot()
	    {
			int data1;
		    HotSpotData hotspot = this.pesgo1.PeFunction.GetHotSpot();
		    data1 = hotspot.Data1;
		    int iData1 = data1;

		    this.pesgo1.PeUserInterface.HotSpot.Axis = !EnableGraphicalInteraction || ZoomMode;

		    // Don't update cursor while processing mouse move event
		    if (this.pesgo1.PeUserInterface.Cursor.ProcessingMouseMove || mProcessingMouseMove)
		    {
			    // mProcessingMouseMove is set while zoom mode is on, so in zoom mode the pointer
			    // is chosen here and the switch below is skipped.
			    if (mProcessingMouseMove == true)
			    {
				    // Just stopped processing mouse move. Set cursor again here, because outside 
				    // of Pesgo's OnProcessingMouseMove method it has no effect
				    if (this.pesgo1.PeUserInterface.Cursor.ProcessingMouseMove == false)
				    {
					    if (hotspot.Type == HotSpotType.GraphAxisScaleX)
					    {
						    this.pesgo1.Cursor = mSizeLeftRightCursor;
					    }
					    else if (hotspot.Type == HotSpotType.GraphAxisScaleY)
					    {
						    this.pesgo1.Cursor = mSizeUpDownCursor;
					    }
					    else if (ZoomMode)
					    {
						    this.pesgo1.Cursor = mZoomCursor;
					    }
						else
						{
							this.pesgo1.Cursor = Cursors.Arrow;
						}
				    }
			    }
			    return;
		    }

		
		    switch (hotspot.Type)
		    {
                        case HotSpotType.GraphArea:
                            pesgo1.PeUserInterface.Cursor.Hand = 10; // sizeWE
                            this.pesgo1.Cursor = Cursors.SizeWE;
                            break;
                        case HotSpotType.GraphAnnot:
			    // Only annotations whose index lies in the comment index range, bounds included,
			    // get the hand pointer.
			    if (iData1.IsBetween(mChartAnnotationManager.FirstPossibleCommentIndex, mChartAnnotationManager.LastPossibleCommentIndex, true))
			    {
				    pesgo1.PeUserInterface.Cursor.Hand = 0;
				    this.pesgo1.Cursor = Cursors.Hand;
			    }
			    else
			    {
				    pesgo1.PeUserInterface.Cursor.Hand = 1;
				    this.pesgo1.Cursor = Cursors.Arrow;
			    }
			    break;
                        
                        case HotSpotType.GraphAxisGrid:
				if (EnableGraphicalInteraction)
				{
					this.pesgo1.Cursor = Cursors.SizeAll;
				}
				else
				{
					this.pesgo1.Cursor = this.pesgo1.Cursor;
				}
				break;
		    default:
			    // The resize pointer stays during a left-button cursor drag that began in the
			    // graph area; otherwise the arrow is shown.
			    if (mCursorMovedLeftButtonDown && mComingFromAnnotation)
			    {
				    pesgo1.PeUserInterface.Cursor.Hand = 10; // sizeWE
				    this.pesgo1.Cursor = Cursors.SizeWE;
			    }
			    else
			    {
				    pesgo1.PeUserInterface.Cursor.Hand = 1;
				    this.pesgo1.Cursor = Cursors.Arrow;
			    }
			    break;
			
		    }
	    }

	    protected override void chart_MouseUp(object sender, MouseEventArgs e)
		{
			base.chart_MouseUp(sender, e);
		}

		/// <summary>
		/// The base handler runs first, then the pointer shape is updated, then the selected cursor
		/// is dragged.
		/// </summary>
		protected override void chart_MouseMove(object sender, MouseEventArgs e)
		{
            base.chart_MouseMove(sender, e);

			Hotspot();

			var curCursor = mCurrentSelectedCursor;            

			if (e.Button == MouseButtons.Left)
			{
				bool moveOnFreqPoints = false;
				if ((ModifierKeys & Keys.Shift) != 0)
				{
					moveOnFreqPoints = true;
				}



				var mouseDownHotSpot = this.pesgo1.PeFunction.GetHotSpot();

				// mComingFromAnnotation is set once a left drag passes over the graph area, and
				// nothing here resets it. It gates both cursor dragging and the resize pointer.
				if (!mComingFromAnnotation && mouseDownHotSpot.Type == HotSpotType.GraphArea)
				{
					this.mComingFromAnnotation = true;
				}

				// Dragging needs a selected cursor (index 0 or higher) and zoom mode off. A mouse
				// still at the mouse-down point moves nothing.
				if (curCursor >= 0 && !ZoomMode && mComingFromAnnotation)
				{
					var signals = GetCursorRelevantBaseSweepSignals();

					double freq = -1;
					Point movedMousePosition = new Point(e.X, e.Y);
					if(!movedMousePosition.Equals(this.mMouseLeftButtonDownPoint))
					{
						// Uses the first signal that gives a positive frequency at the mouse, then
						// stops. Holding Shift snaps the cursor to the next data point in the
						// current move direction instead of the exact frequency.
						foreach (var signal in signals)
						{
							int subset = signal.Subset;
							freq =  GetXFromPoint(new Point(e.X, e.Y), subset);
							if (freq > 0)
							{
								if (moveOnFreqPoints)
								{
									MoveCursorToNextDataPoint(curCursor, freq, mMouseMoveDirection);
								}
								else
								{
									chartPanel.UpdateCursorGrid(curCursor, freq);
								}
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Up or down moves have no frequency, so they return -1 with index -1. Otherwise the
		/// search runs on the X values of subset 0. Moving right takes the index after the found
		/// one, clamped to the last point. Moving left takes the found index, one step back when it
		/// holds exactly the current frequency, but never below 0. Example: for X values 10, 20, 30
		/// and current 20, if BinarySearch returns 1, left gives 10 and right gives 30.
		/// </summary>
		private double GetNextReallyAvailableFrequencyInChart(double currentFrequency, MoveDirection moveTo, out int freqIndex)
		{
			if (moveTo == MoveDirection.UpOrDown)
			{
				freqIndex = -1;
				return -1;
			}
			
			int indexLargerEqFreq = BinarySearch(this.pesgo1.PeData.Xii, 0, currentFrequency, 0, this.pesgo1.PeData.Xii.GetLength(1));
            int indexSmallerFreq = indexLargerEqFreq + 1;
            freqIndex = indexSmallerFreq;

			if(indexLargerEqFreq >= 0 && indexLargerEqFreq < this.pesgo1.PeData.Xii.GetLength(1))
			{
				if (indexSmallerFreq >= this.pesgo1.PeData.Xii.GetLength(1))
				{
					indexSmallerFreq = this.pesgo1.PeData.Xii.GetLength(1) - 1;
				}
				else if (indexSmallerFreq < 0)
				{
					indexSmallerFreq = 0;
				}
				freqIndex = indexSmallerFreq;

				if (moveTo == MoveDirection.Left)
				{
					freqIndex = indexLargerEqFreq;
				
					if (currentFrequency.Equals(this.pesgo1.PeData.Xii[0, freqIndex]))
					{
						freqIndex = freqIndex - 1;
						if (freqIndex < 0)
						{
							freqIndex = 0;
						}
					}
				}
                
			}
			return this.pesgo1.PeData.Xii[0, freqIndex];
		}

		public double GetNextReallyAvailableFrequencyInChart(double currentFrequency, MoveDirection moveTo)
		{
			int freqIndex = -1;
			return GetNextReallyAvailableFrequencyInChart(currentFrequency, moveTo, out freqIndex);
		}

		/// <summary>
		/// True when a signal with this trace number belongs to this chart's base sweep
		/// (isTraceNumber - 1) and is visible in it.
		/// </summary>
		protected bool ShouldTraceBeOptimized(int traceNumber)
		{
			var mapper = chartPanel.ChartMapper;
			chartPanel.ChartMapper.NumberOfWorkingAxis(chartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber));
			var signals = chartPanel.ChartMapper.Signals;

			for (int i = 0; i < signals.Count; i++)
			{
				if (mapper.GetBaseSweepIndex(signals[i].TraceNumber) == isTraceNumber - 1 &&
					IsSignalVisible(signals[i], isTraceNumber) &&
				    signals[i].TraceNumber == traceNumber)
				{
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Auto-optimize is switched off first, then traces 1 and 2 are each optimized once if they
		/// are shown here. Nothing is optimized without an optimizer.
		/// </summary>
		protected override void OnOptimize(object sender, EventArgs e)
		{
			DeactivateAutoOptimizeMenu();

			if (mOptimizer != null)
			{
				for (int i = 0; i < 2; i++)
					if (ShouldTraceBeOptimized(i + 1))
						mOptimizer.Optimize(i + 1, true);
			}
		}

		private bool ToggleAutoOptimizeMenu(MenuItem menueItem)
		{
			menueItem.Checked = !menueItem.Checked;

			return menueItem.Checked;
		}

		/// <summary>
		/// Unchecks the menu item and deactivates every chart's optimizer. If the item is not found
		/// by its localized text, the optimizers keep their state.
		/// </summary>
		private void DeactivateAutoOptimizeMenu()
		{
			MenuItem autoOptimizeIem = GetMenuItem(LocalizedStrings.menuItemAutoOptimize);

			if (autoOptimizeIem != null)
			{
				autoOptimizeIem.Checked = false;
				EnableAutoOptimize(autoOptimizeIem.Checked);
			}
		}
		private void EnableAutoOptimize(bool enable)
		{
			foreach (BaseSweep chart in this.chartPanel.Charts)
			{
				if (chart != null && chart.Optimizer != null)
				{
					chart.Optimizer.Activated = enable;
				}
			}
		}
		/// <summary>
		/// Reports the state of the first chart that has an optimizer, relying on
		/// EnableAutoOptimize setting all of them alike. Returns false when no chart has one.
		/// </summary>
		private bool IsAutoOptimizeActive
		{
			get
			{
				foreach (BaseSweep chart in this.chartPanel.Charts)
				{
					if (chart != null && chart.Optimizer != null)
					{
						return chart.Optimizer.Activated;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Searches only the top-level context menu items by exact text and returns null when none
		/// matches.
		/// </summary>
		private MenuItem GetMenuItem(string name)
		{
			foreach (MenuItem menuItem in mContextMenu.MenuItems)
			{
				if (menuItem.Text.Equals(name))
				{
					return menuItem;
				}
			}

			return null;
		}

		/// <summary>
		/// Turning auto-optimize on also turns zoom mode off, since SetZoomMode on enable switches
		/// auto-optimize back off. The new state then goes to all charts.
		/// </summary>
		protected override void OnAutoOptimize(object sender, EventArgs e)
		{
			var isChecked = ToggleAutoOptimizeMenu(sender as MenuItem);

			if (isChecked)
			{
				MenuItem zoomMenuItem = GetMenuItem(LocalizedStrings.menuItemZoomMode);
				if (zoomMenuItem != null)
				{
					SetZoomMode(zoomMenuItem, false);
				}
			}
			
			EnableAutoOptimize(isChecked);
		}

		protected override void OnResetAxes(object sender, EventArgs e)
		{
			DeactivateAutoOptimizeMenu();
			base.OnResetAxes(sender, e);
		}

		protected override void OnResetXAxes(object sender, EventArgs e)
		{
			DeactivateAutoOptimizeMenu();
			// the zoom window takes the sweep's whole X range and keeps its Y range
			pesgo1.PeGrid.Zoom.MinX = ConvertXLinLog(chartPanel.GetXRange(0, ChartType).Min, true);
			pesgo1.PeGrid.Zoom.MaxX = ConvertXLinLog(chartPanel.GetXRange(0, ChartType).Max, true);
			RefreshChart();
			base.OnResetXAxes(sender, e);
		}

		protected override void OnOptimizeXAxes(object sender, EventArgs e)
		{
			DeactivateAutoOptimizeMenu();
			base.OnOptimizeXAxes(sender, e);
		}

		protected override void OnResetYAxes(object sender, EventArgs e)
		{
			DeactivateAutoOptimizeMenu();
			// both Y axes take the traces' ranges again (as ZoomingXAxis puts them), the X range stays
			RangeMinMax y = chartPanel.GetYRange(isTraceNumber - 1, ChartType), ry = chartPanel.GetYRange(1, ChartType);
			pesgo1.PeGrid.Configure.ManualMinY = y.Begin;
			pesgo1.PeGrid.Configure.ManualMaxY = y.End;
			pesgo1.PeGrid.Zoom.MinY = ConvertYLinLog(y.Begin, true, false);
			pesgo1.PeGrid.Zoom.MaxY = ConvertYLinLog(y.End, true, false);
			pesgo1.PeGrid.Configure.ManualMinRY = ry.Begin;
			pesgo1.PeGrid.Configure.ManualMaxRY = ry.End;
			pesgo1.PeGrid.Zoom.MinRY = ConvertYLinLog(ry.Begin, true, true);
			pesgo1.PeGrid.Zoom.MaxRY = ConvertYLinLog(ry.End, true, true);
			RefreshChart();
			base.OnResetYAxes(sender, e);
		}

		protected override void OnOptimizeYAxes(object sender, EventArgs e)
		{
			DeactivateAutoOptimizeMenu();
			base.OnOptimizeYAxes(sender, e);
		}

		/// <summary>
		/// Enabling zoom switches off auto-optimize and sets mProcessingMouseMove, which makes
		/// Hotspot pick the zoom or resize pointer. Disabling clears both flags.
		/// </summary>
		private void SetZoomMode(MenuItem zoomMenuItem, bool check)
		{
			zoomMenuItem.Checked = check;

			if (check)
			{
				DeactivateAutoOptimizeMenu();
				mProcessingMouseMove = true;
				ZoomMode = true;
			}
			else
			{
				ZoomMode = false;
				mProcessingMouseMove = false;
			}
		}

		/// <summary>
		/// The clicked menu item's check state is flipped; the sender must be the MenuItem.
		/// </summary>
		protected override void OnZoomModeChanged(object sender, EventArgs e)
		{
			base.OnZoomModeChanged(sender, e);

			bool isChecked = !(sender as MenuItem).Checked;
			SetZoomMode(sender as MenuItem, isChecked);
		}

		/// <summary>
		/// Uses the trace near the last mouse-move position and moves the cursor to the X of the
		/// point returned first by GetMinMaxYValue over the sweep's full X range. The grid checkbox
		/// in row cursorIndex + 1 is ticked first so the cursor is shown.
		/// </summary>
		protected override void CursorMoveToMin(int cursorIndex)
		{
			var curpos = this.pesgo1.PeUserInterface.Cursor.LastMouseMove;
			var subset = FindNearestSubset(curpos, true);

			var minMaxYValue = GetMinMaxYValue(subset, chartPanel.GetXRange(0, ChartType).Begin,
				chartPanel.GetXRange(0, ChartType).End); 

			if (!chartPanel.GridCursorChecked(cursorIndex))
			{
				Grid grid = chartPanel.GetGrid();
				(grid[cursorIndex + 1, (int) ColumnNames.FirstCursor] as CellCheckBox).Checked = true;
			}


			chartPanel.UpdateCursorGrid(cursorIndex, minMaxYValue[0].X);
		}

		/// <summary>
		/// Same as CursorMoveToMin but uses the second returned point, the maximum.
		/// </summary>
		protected override void CursorMoveToMax(int cursorIndex)
		{
			var curpos = this.pesgo1.PeUserInterface.Cursor.LastMouseMove;
			var subset = FindNearestSubset(curpos, true);
			var minMaxYValue = GetMinMaxYValue(subset, chartPanel.GetXRange(0, ChartType).Begin,
				chartPanel.GetXRange(0, ChartType).End); 

			if (!chartPanel.GridCursorChecked(cursorIndex))
			{
				Grid grid = chartPanel.GetGrid();
				(grid[cursorIndex + 1, (int)ColumnNames.FirstCursor] as CellCheckBox).Checked = true;
			}


			chartPanel.UpdateCursorGrid(cursorIndex, minMaxYValue[1].X);
		}

		/// <summary>
		/// Ticks the cursor's grid checkbox if needed, then lets the panel place the cursor where
		/// the nearest trace's value is 0.
		/// </summary>
		protected override void CursorMoveToZero(int cursorIndex)
		{
			var curpos = this.pesgo1.PeUserInterface.Cursor.LastMouseMove;
			var subset = FindNearestSubset(curpos, true);

			if (!chartPanel.GridCursorChecked(cursorIndex))
			{
				Grid grid = chartPanel.GetGrid();
				(grid[cursorIndex + 1, (int)ColumnNames.FirstCursor] as CellCheckBox).Checked = true;
			}
			chartPanel.UpdateCursorFrequencyByValue(cursorIndex, this,subset, 0);
		}

		protected override void OnCopyToClipboard(object sender, EventArgs e)
		{
			// The chart size is scaled by 100 in both directions, so an 8 × 6 chart is copied as
			// 800 × 600.
			Copy2Clipboard(ChartSize.Width * 100, ChartSize.Height * 100);
		}

		protected override void OnCopyToClipboardAdvanced(object sender, EventArgs e)
		{
			base.OnCopyToClipboardAdvanced(sender, e);
		}

		protected override void OnCustomizeDialog(object sender, EventArgs e)
		{
			this.pesgo1.PeFunction.Dialog.Customize(PageIDs.PAGE_DONE_HELP2);
		}

        
	}
}
