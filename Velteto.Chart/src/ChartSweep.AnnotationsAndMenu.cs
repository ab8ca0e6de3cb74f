/*
 * Builds the sweep chart's right-click menu and forwards annotation, hit-test and coordinate calls
 * to the pesgo1 chart control. It also writes sweep data, the cursor readout, the overload text
 * and the log-scale hint into that control. Data goes in two ways: whole arrays are written
 * through Api.PEvsetEx at an offset of subset times point count, and SetSubsets re-adds single
 * subsets through the active base sweep. The three table annotations share one Working index on
 * the control, so each drawing method selects its table before setting any table property.
 * InitMenu rebuilds the menu from current state, such as the cursor point that
 * SetSelectedDataPoint sets and HideCursorPosition resets to zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Velteto.BodeAnalyzer;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.Structs;
using System.Resources;
using System.Linq;

using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Helper;
using Velteto.Chart.Comments;
using Velteto.Chart.Optimizer;

namespace Velteto.Chart
{
	public partial class ChartSweep : BaseSweep, IChart
	{
		#region Constants

		/// <summary>
		/// Table annotation that shows the negative values hint.
		/// </summary>
		private const int NegLogTableIndex = 0;

		/// <summary>
		/// Table annotation that shows the overload text.
		/// </summary>
		private const int OverloadTableIndex = 1;

		/// <summary>
		/// Table annotation that shows the cursor position.
		/// </summary>
		private const int CursorTableIndex = 3;

		/// <summary>
		/// Chart property holding the x values of all subsets.
		/// </summary>
		private const uint XDataProperty = 3013;

		/// <summary>
		/// Chart property holding the y values of all subsets.
		/// </summary>
		private const uint YDataProperty = 3014;

		#endregion Constants

		/// <summary>
		/// Rebuilds this trace's subsets without the signal IDs listed in subsetsToRemove, and
		/// returns how many are kept; a null array keeps every signal. For example, signals {0, 1,
		/// 2} with subsetsToRemove {1} keep 0 and 2 and return 2.
		/// </summary>
		public override int SetSubsets(Int16[] subsetsToRemove)
		{			
			Int16 baseSweepIdx = ChartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber);

			Int16[] signalIDs;
			List<Int16> newSubsetIndex = new List<Int16>();
			ChartPanel.ChartMapper.GetSignals(IsTraceNumber, out signalIDs);

			for (int k = 0; k < signalIDs.Length; k ++)
			{
				// Despite its name, this flag is set when the signal is found in the removal list,
				// and such signals are not added below.
				bool keepSubset = false;
				if (subsetsToRemove != null)
				{
					for (int i = 0; i < subsetsToRemove.Length; i++)
					{
						if (subsetsToRemove[i] == signalIDs[k])
						{
							keepSubset = true;
						}
					}
				}

				if (!keepSubset)
					newSubsetIndex.Add(signalIDs[k]);
			}

			// Each kept subset gets a Points-by-3 array: column 0 holds x, column 1 holds y and
			// column 2 holds the point index.
			int[] zDim = new int[] { pesgo1.PeData.Points, 3 };

			Dictionary<Int16, Array> newSubsetData = new Dictionary<Int16, Array>();
			for (int si = 0; si < newSubsetIndex.Count; si++)
			{
				// The values are copied out of the chart before ResetData runs, so the copies hold
				// the data as it was before the reset.
				Array xAndYData = Array.CreateInstance(typeof(System.Double), zDim);
				for (int i = 0; i < pesgo1.PeData.Points; i++)
				{
                    xAndYData.SetValue((pesgo1.PeData.Xii)[((int)newSubsetIndex[si]), i],  i, 0);
					xAndYData.SetValue((pesgo1.PeData.Yii)[((int)newSubsetIndex[si]), i], i, 1);
					xAndYData.SetValue(i, i, 2);
				}

				newSubsetData.Add(newSubsetIndex[si], xAndYData);
			}
			
			ResetData();

			// Each kept subset goes back through the active base sweep under its original signal
			// ID, so IDs keep their values rather than being renumbered.
			foreach (var newSubset in newSubsetData)
			{
				ChartPanel.GetActiveBaseSweep(baseSweepIdx).UpdateValue(newSubset.Key, newSubset.Value);
			}

			ChartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);

            return newSubsetIndex.Count;
		}

		/// <summary>
		/// Moves the cursor to the subset-0 point whose formatted frequency and level equal the
		/// formatted arguments. Matching compares the formatter strings, not raw doubles, so values
		/// that print the same count as equal. The loop has no break, so when several points match,
		/// the last one ends up as the cursor point, and the menu is rebuilt and an update
		/// requested once per match.
		/// </summary>
		public override void SetSelectedDataPoint(double freq, double lev)
		{
			for (int i = 0; i < pesgo1.PeData.Xii.Length(); i++)
			{
				if (mFreqFormatter.ConvertToString(mFreqContext, freq) ==
					mFreqFormatter.ConvertToString(mFreqContext, pesgo1.PeData.Xii[0, i])
					&& mLevelFormatter.ConvertToString(mLevelContext, lev) ==
					mLevelFormatter.ConvertToString(mLevelContext, pesgo1.PeData.Yii[0, i]))
				{
					pesgo1.PeUserInterface.Cursor.Point = i;
					pDraggingPointIndex = i;
					DrawCursorPosition(new PointF((float)freq, (float)lev));
					InitMenu();
					ChartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
				}
            }
		}

		/// <summary>
		/// Stores the converters and contexts that SetSelectedDataPoint and DrawCursorPosition use
		/// without a null check, so this has to run before either of them formats a value.
		/// </summary>
		public override void SetFreqLevelFormatter(FormatterContextPair freqFormatter, FormatterContextPair levelFormatter)
		{
			mFreqFormatter = freqFormatter.Converter;
			mFreqContext = freqFormatter.Context;
			mLevelFormatter = levelFormatter.Converter;
			mLevelContext = levelFormatter.Context;
        }

		/// <summary>
		/// Turns off the control's own popup and menu so that only the menu built here appears.
		/// Each call builds a new menu from current state, for example whether the cursor point is
		/// non-zero, and attaches the Popup handler to that new menu.
		/// </summary>
		private void InitMenu()
		{
			pesgo1.PeUserInterface.Allow.Popup = false;
			pesgo1.PeUserInterface.Menu.Show = false;
            mContextMenu = this.CreateContextMenu(ChartPanel.EnhancedChartOptions);
            this.ContextMenu = mContextMenu;
			ZoomMode = false;

			mContextMenu.Popup += mContextMenu_Popup;
		}

		/// <summary>
		/// Runs as the menu opens, so the Auto-optimize check mark reflects IsAutoOptimizeActive at
		/// that moment. The item is found by its localized text, and only the first item with that
		/// text is updated.
		/// </summary>
		void mContextMenu_Popup(object sender, EventArgs e)
		{
			var autoOptChecked = IsAutoOptimizeActive;
			foreach (MenuItem item in mContextMenu.MenuItems)
			{
				if (item.Text.Equals(LocalizedStrings.menuItemAutoOptimize))
				{
					if (item.Checked != autoOptChecked)
						item.Checked = autoOptChecked;
					break;
				}
			}
		}

		/// <summary>
		/// Gets the context menu for the chart.
		/// </summary>
		/// <returns></returns>
		private ContextMenu CreateContextMenu(bool enhancedChartOptions = false)
		{
			// The items depend on state read at build time. Zoom, optimize, axis, cursor and
			// copy-data items appear only when graphical interaction is off. The shaped-level
			// items appear only when it is on.
			ContextMenu menu = new ContextMenu();

			MenuItem item = new MenuItem(LocalizedStrings.menuItemZoomMode, OnZoomModeChanged);
			if (!EnableGraphicalInteraction)
				menu.MenuItems.Add(item);

			if (EnableGraphicalInteraction)
			{
				item = new MenuItem(LocalizedStrings.shapedLevel, OnCreateDataPoint);
				menu.MenuItems.Add(item);

				// The delete item is offered only when the cursor sits on a point other than index
				// 0. HideCursorPosition resets the cursor to 0, so a menu built after that has no
				// delete item.
				if (pesgo1.PeUserInterface.Cursor.Point != 0)
				{
					item = new MenuItem(LocalizedStrings.shapedLevelDelete, OnDeleteDataPoint);
					menu.MenuItems.Add(item);
				}
			}

			if (!EnableGraphicalInteraction)
			{
				item = new MenuItem(LocalizedStrings.menuItemOptimize, OnOptimize);
				menu.MenuItems.Add(item);

				item = new MenuItem(LocalizedStrings.menuItemAutoOptimize, OnAutoOptimize);
				menu.MenuItems.Add(item);

				item = new MenuItem(LocalizedStrings.menuItemSeparator);
				menu.MenuItems.Add(item);

				item = new MenuItem(LocalizedStrings.menuItemResetAxes, OnResetAxes);
				menu.MenuItems.Add(item);
				var subMenu = new MenuItem(LocalizedStrings.menuItemXAxis);
				menu.MenuItems.Add(subMenu);
				item = new MenuItem(LocalizedStrings.menuItemOptimize, OnOptimizeXAxes);
				subMenu.MenuItems.Add(item);
				item = new MenuItem(LocalizedStrings.menuItemReset, OnResetXAxes);
				subMenu.MenuItems.Add(item);

				subMenu = new MenuItem(LocalizedStrings.menuItemYAxis);
				menu.MenuItems.Add(subMenu);
				item = new MenuItem(LocalizedStrings.menuItemOptimize, OnOptimizeYAxes);
				subMenu.MenuItems.Add(item);
				item = new MenuItem(LocalizedStrings.menuItemReset, OnResetYAxes);
				subMenu.MenuItems.Add(item);

				// Both cursor submenus bind the same three handlers, so any difference between
				// cursor 1 and cursor 2 has to be made inside those handlers.
				subMenu = new MenuItem(LocalizedStrings.menuItemCursor1);
				menu.MenuItems.Add(subMenu);
				item = new MenuItem(LocalizedStrings.menuItemCursorMin, OnCursorMoveToMin);
				subMenu.MenuItems.Add(item);
				item = new MenuItem(LocalizedStrings.menuItemCursorMax, OnCursorMoveToMax);
				subMenu.MenuItems.Add(item);
				item = new MenuItem(LocalizedStrings.menuItemCursorZero, OnCursorMoveToZero);
				subMenu.MenuItems.Add(item);

				subMenu = new MenuItem(LocalizedStrings.menuItemCursor2);
				menu.MenuItems.Add(subMenu);
				item = new MenuItem(LocalizedStrings.menuItemCursorMin, OnCursorMoveToMin);
				subMenu.MenuItems.Add(item);
				item = new MenuItem(LocalizedStrings.menuItemCursorMax, OnCursorMoveToMax);
				subMenu.MenuItems.Add(item);
				item = new MenuItem(LocalizedStrings.menuItemCursorZero, OnCursorMoveToZero);
				subMenu.MenuItems.Add(item);
			}

			item = new MenuItem(LocalizedStrings.menuItemSeparator);
			menu.MenuItems.Add(item);

			item = new MenuItem(LocalizedStrings.menuItemCopy, OnCopyToClipboard);
			menu.MenuItems.Add(item);
			
			item = new MenuItem(LocalizedStrings.menuItemCopyWithSettings, OnCopyToClipboardAdvanced);
			menu.MenuItems.Add(item);
			
			if (!EnableGraphicalInteraction)
			{
				item = new MenuItem(LocalizedStrings.menuItemCopyData, OnCopyDataToClipboard);
				menu.MenuItems.Add(item);
			}

			if (ChartPanel.PanelType != GChartPanel.GChartPanelType.LevelShapes)
			{
				item = new MenuItem(LocalizedStrings.menuItemSeparator);
				menu.MenuItems.Add(item);

				item = new MenuItem(LocalizedStrings.menuItemAddAnnotation, OnAddAnnotation);
				menu.MenuItems.Add(item);
				// The indices of the add and delete annotation items are stored so their
				// visibility can be switched later. The delete item starts hidden.
				addAnnoItemID = menu.MenuItems.IndexOf(item);

				item = new MenuItem(LocalizedStrings.menuItemDeleteAnnotation, OnDeleteAnnotation);
				item.Visible = false;
				menu.MenuItems.Add(item);
				deleteAnnoItemID = menu.MenuItems.IndexOf(item);
			}
            if (enhancedChartOptions)
            {
                item = new MenuItem(LocalizedStrings.menuItemSeparator);
                menu.MenuItems.Add(item);
                item = new MenuItem(LocalizedStrings.menuItemCustomize, OnCustomizeDialog);
                menu.MenuItems.Add(item);
            }
            return menu;
		}

		/// <summary>
		/// Converts the pixel two rows below the hotspot rectangle's bottom edge to a graph Y value
		/// on the requested axis.
		/// </summary>
		protected override float CalcualteHotSpotYCoordinate(HotSpotData hs, bool isRightAxis)
		{
			return TransformPixelToGraph(new Point(0, hs.RectHotSpot.Bottom + 2), isRightAxis).Y;
		}

		#region Internal/protected members

		/// <summary>
		/// The members in this region pass straight through to pesgo1, so the base class reaches
		/// the chart's annotation arrays, hit tests and coordinate transforms only through them.
		/// </summary>
		protected override OneDimensionalIntegerArray GraphAnnotationsType { get { return pesgo1.GraphAnnotationsType(); } }

		protected override void SetGraphAnnotationsType(int index, int type, bool isRightAxis) { pesgo1.SetGraphAnnotationsType(index, type, isRightAxis); }

		protected override int GetGraphAnnotationsType(int index) { return pesgo1.GetGraphAnnotationsType(index); }

		protected override void SetGraphAnnotationsHotspot(int index, bool value) { pesgo1.SetGraphAnnotationsHotspot(index, value); }

		protected override bool GetGraphAnnotationsHotspot(int index) { return pesgo1.GetGraphAnnotationsHotspot(index); }

		protected override OneDimensionalDoubleArray GraphAnnotationsX { get { return pesgo1.GraphAnnotationsX(); } }

		protected override OneDimensionalDoubleArray GraphAnnotationsY { get { return pesgo1.GraphAnnotationsY(); } }

		protected override OneDimensionalAnnotationInFrontArray GraphAnnotationsInFront { get { return pesgo1.GraphAnnotationsInFront(); } }

		protected override OneDimensionalFloatArray GraphAnnotationsFontSize { get { return pesgo1.GraphAnnotationsFontSize(); } }

		protected override OneDimensionalColorArray GraphAnnotationsColor { get { return pesgo1.GraphAnnotationsColor(); } }

		protected override OneDimensionalStringArray GraphAnnotationsText { get { return pesgo1.GraphAnnotationsText(); } }

		protected override void CreateOptimizer()
		{
			mOptimizer = new SweepChartOptimizer(ChartPanel, YNullDataValue);
		}

		protected override void DrawAnnotationRectangle(int[] annotIDs, PointF top, PointF bottom, Color color, GraphAnnotationType type, bool hide, bool isRightAxis)
        {
            pesgo1.DrawAnnotationRectangle(annotIDs, top, bottom, color, type, hide, isRightAxis);
        }

		protected override bool GraphMoveable
		{
			get { return pesgo1.PeAnnotation.Graph.Moveable; }
			set { pesgo1.PeAnnotation.Graph.Moveable = value; }
        }

        protected override float GetPrefferedChartAnnotationTextSize()
        {
            return pesgo1.GetPrefferedChartAnnotationTextSize(1.0f);
        }

        protected override Point ChartLastMouseMove
        {
            get { return pesgo1.PeUserInterface.Cursor.LastMouseMove; }
        }

        protected override Point ChartPointToScreen(Point point)
        {
            return pesgo1.PointToScreen(point);
        }

        /// <summary>
        /// Gets a HitTest result for the mouse cursor position on the chart.
        /// </summary>
        /// <returns>Returns a <see cref="HotSpotData"/> object that contains the HitTest result.</returns>
        protected override HotSpotData GetHotspot()
        {
            return pesgo1.GetHotSpot();
        }

        /// <summary>
        /// Gets a HitTest result for the mouse cursor position on the chart.
        /// </summary>
        /// <returns>Returns a <see cref="HotSpotData"/> object that contains the HitTest result.</returns>
        protected override HotSpotData GetHotSpotData(Point point)
        {
            return pesgo1.GetHotSpotData(point);
        }

        /// <summary>
        /// Only the second trace can use the right axis, and only when the plot has at least one
        /// right-axis comparison subset.
        /// </summary>
        protected override bool IsRightAxis(bool isTrace2)
        {
            return isTrace2 && pesgo1.PePlot.RYAxisComparisonSubsets > 0;
        }

        public override bool HasRightAxis { get { return pesgo1.PePlot.RYAxisComparisonSubsets > 0; } }

        public override Point TransformGraphToPixels(PointF graphPoint, bool isRightAxis)
        {
            return pesgo1.TransformGraphToPixels(graphPoint, isRightAxis);
        }

        public override PointF TransformPixelToGraph(Point pixPoint, bool isRightAxis)
        {
            return pesgo1.TransformPixelsToGraph(pixPoint, isRightAxis);
        }

        protected override IWin32Window ChartObject
        {
            get { return pesgo1; }
        }

		#endregion Internal/protected members

		#region Private members

		#region Utility functions

		/// <summary>
		/// Calculates the minimum and maximum data points in the chart.
		/// </summary>
		/// <param name="subset">The subset to search.</param>
		/// <param name="fStart">The start frequency of the searched range.</param>
		/// <param name="fStop">The stop frequency of the searched range.</param>
		/// <param name="minMax">The minimum (index 0) and maximum (index 1) data points, updated in place.</param>
		private void CalculateMinMaxDataPoints(int subset, double fStart, double fStop, ref DataPoint[] minMax)
		{
			// Considers only points with x in the inclusive range [fStart, fStop], and skips
			// null-valued points and points with x equal to 0. The caller must preset minMax[0].Y
			// high and minMax[1].Y low, because only improvements replace them. The min test uses
			// <= and the max test uses >, so for Y values 3, 1, 1, 5 the minimum is index 2 (the
			// later 1) and the maximum is index 3.
			for (int i = 0; i < pesgo1.PeData.Points; i++)
			{
				double curX = pesgo1.PeData.Xii[subset, i];
				double curY = pesgo1.PeData.Yii[subset, i];

				if (curX >= fStart && curX <= fStop)
				{
					if (curY <= minMax[0].Y && curY != ChartConstants.YNullDataValue && curX != 0)
					{
						minMax[0].X = curX;
						minMax[0].Y = curY;
						minMax[0].Idx = i;
						minMax[0].Subset = subset;
					}

					if (curY > minMax[1].Y && curY != ChartConstants.YNullDataValue && curX != 0)
					{
						minMax[1].X = pesgo1.PeData.Xii[subset, i];
						minMax[1].Y = pesgo1.PeData.Yii[subset, i];
						minMax[1].Idx = i;
						minMax[1].Subset = subset;
					}
				}
			}

		}

		/// <summary>
		/// Writes x and y directly into the control's data properties, starting at subsetOffset
		/// times each array's own length. With 100 points and subsetOffset 2, writing starts at
		/// element 200. Nothing is written when either array is null.
		/// </summary>
		public void DirectValues2Chart(double[] x, double[] y, int subsetOffset = 0)
		{
			if (x == null || y == null)
				return;

			// The ref value passed with the x data is 0.0, and the one passed with the y data is
			// the chart's null value.
			double nanValue = 0.0;
			Api.PEvsetEx(pesgo1.PeSpecial.HObject, XDataProperty, subsetOffset * x.Length, x.Length, x, ref nanValue);
			nanValue = ChartConstants.YNullDataValue;
			Api.PEvsetEx(pesgo1.PeSpecial.HObject, YDataProperty, subsetOffset * y.Length, y.Length, y, ref nanValue);
		}

		/// <summary>
		/// Prepares a y value for a log axis. workingAxis 1 selects the right-axis scale and any
		/// other value selects the left-axis scale. On Log, values of 0 or below become the null
		/// value. On LogAbs, 0 becomes the null value and negatives are mirrored, so -3 becomes 3.
		/// Other scales return y unchanged.
		/// </summary>
		private double ConvertYToLog(double y, int workingAxis)
		{
			YAxisScaleControl scalemode;
			if (workingAxis == 1)
				scalemode = RYScale;
			else
				scalemode = YScale;

			if (scalemode == YAxisScaleControl.Log)
			{
				if (y <= 0)
					y = ChartConstants.YNullDataValue;
			}
            else if (scalemode == YAxisScaleControl.LogAbs)
            {
                if (y == 0)
                    y = ChartConstants.YNullDataValue;
                else if (y < 0)
                    y = Math.Abs(y);
            }

			return y;
		}


		#endregion Utility functions

#region Chart Functions

		/// <summary>
		/// Draws a text field with the position of the cursor.
		/// </summary>
		/// <param name="ptMoved">The parameter can be used to specify the moved point.</param>
		private void DrawCursorPosition(PointF ptMoved)
		{
			// The readout is drawn only while the point's x lies inside this trace's inner-frame
			// range; outside it, the readout is hidden and the cursor is reset.
			double xMin = ChartPanel.GetXRangeInnerFrame(isTraceNumber - 1).Begin;
			double xMax = ChartPanel.GetXRangeInnerFrame(isTraceNumber - 1).End;

			if (ptMoved.X <= xMax && ptMoved.X >= xMin)
			{
				// Working must be set first, because the Table properties below act on whichever
				// table is currently selected.
				pesgo1.PeAnnotation.Table.Working = CursorTableIndex;
				pesgo1.PeAnnotation.Table.Rows = 1;
				pesgo1.PeAnnotation.Table.Columns = 1;
				pesgo1.PeAnnotation.Table.TextSize = 100;
				pesgo1.PeAnnotation.Table.Width = 190;
				pesgo1.PeAnnotation.Table.ForeColor = Color.FromArgb(0, 0, 0);
				pesgo1.PeAnnotation.Table.Border = TABorder.SingleLine;

				string xStr = mFreqFormatter.ConvertToString(mFreqContext, (double)ptMoved.X);
				pesgo1.PeAnnotation.Table.Text[0, 0] = "( " + xStr + "; " + mLevelFormatter.ConvertToString(mLevelContext, (double)ptMoved.Y) + " )";

				pesgo1.PeAnnotation.Table.Show = true;
				pesgo1.PeAnnotation.Table.Location = SGraphTALocation.GraphAbsolutePixelCoordinates;

				// From here on ptMoved holds pixel coordinates, so the placement below is in
				// pixels.
				ptMoved = TransformGraphToPixels(ptMoved, false);

				// If a 190-pixel table would run past the control's right edge, it is placed to
				// the left of the point. For example, at pixel x 700 in an 800-pixel control, 890
				// exceeds 800, so X becomes 700 - 190 + 20 = 530 when the frequency text has 12
				// characters or fewer. Otherwise the table sits 20 pixels to the right of the
				// point.
				if (ptMoved.X + pesgo1.PeAnnotation.Table.Width > pesgo1.Width)
				{
					if (xStr.Length > 12)
						pesgo1.PeAnnotation.Table.X = (int)(ptMoved.X - pesgo1.PeAnnotation.Table.Width);
					else
						pesgo1.PeAnnotation.Table.X = (int)(ptMoved.X - pesgo1.PeAnnotation.Table.Width + 20);
				}
				else
				{
					pesgo1.PeAnnotation.Table.X = (int)(ptMoved.X + 20);
				}

				pesgo1.PeAnnotation.Table.Y = (int)(ptMoved.Y + 5);
			}
			else
			{
				HideCursorPosition();
			}
		}

		/// <summary>
		/// Resetting the cursor point to 0 also removes the delete-data-point item from the next
		/// menu that CreateContextMenu builds.
		/// </summary>
		private void HideCursorPosition()
		{
			pesgo1.PeAnnotation.Table.Working = CursorTableIndex;
			pesgo1.PeAnnotation.Table.Show = false;
			pesgo1.PeUserInterface.Cursor.Point = 0;
		}

		/// <summary>
		/// Draws an indicator text above the chart legend saying that there are negative values that are not shown (while the Y-Scale is in log-mode).
		/// </summary>
		private void DrawNegLogIndicator(short subset)
		{
			pesgo1.PeAnnotation.Table.Working = NegLogTableIndex;

			// Adds up the negative-value counts of all subsets. For each subset that has
			// negatives, it puts a "TR n" label into the slot given by the mapped trace number
			// minus one. When OnlyOneTraceOrBothCharts is set, the label shows this chart's trace
			// number, but the slot is still chosen by the mapped number.
			int valueCounter = 0;
			string[] traces = new string[] { string.Empty, string.Empty };
			for (short si = 0; si < ChartAnnotationManager.MaxNumberOfSubsets; si++)
			{
				valueCounter += mNegativeValueCounter[si];
				int traceNumber = ChartPanel.ChartMapper.GetTraceNumber((short)si);

				if (OnlyOneTraceOrBothCharts)
					traceNumber = isTraceNumber;

				int tti = ChartPanel.ChartMapper.GetTraceNumber((short)si) - 1;
				if (ChartPanel.ChartMapper.GetTraceNumber((short)si) >= 0 && mNegativeValueCounter[si] > 0)
					traces[tti] = "TR " + traceNumber;
			}

			string tra = "";

			// Joins the filled slots in order with " & ". If both traces have negatives, the
			// result is "TR 1 & TR 2".
			for (int t = 0; t < 2; t++)
			{
				if (!string.IsNullOrEmpty(traces[t]))
				{
					if (!string.IsNullOrEmpty(tra))
						tra = tra + " & " + traces[t];
					else
						tra = traces[t];
				}
			}

			// The hint is driven by the summed count, so it is shown whenever any subset has
			// negatives and hidden otherwise.
			if (valueCounter > 0)
			{
				pesgo1.PeAnnotation.Table.Working = NegLogTableIndex;
				pesgo1.PeAnnotation.Table.FontSizeFixed = true;
				pesgo1.PeAnnotation.Table.TextSize = 160;
				pesgo1.PeAnnotation.Table.TextMode = false;
				pesgo1.PeAnnotation.Table.Show = true;
				pesgo1.PeAnnotation.Table.Location = SGraphTALocation.GraphCenterTopOutside;
				pesgo1.PeAnnotation.Table.BackColor = Color.Transparent;
				pesgo1.PeAnnotation.Table.HeaderRows = 0;
				pesgo1.PeAnnotation.Table.HeaderColumn = false;
				pesgo1.PeAnnotation.Table.Border = TABorder.NoBorder;
				pesgo1.PeAnnotation.Table.Moveable = TAMoveable.None;
				pesgo1.PeAnnotation.Table.Rows = 1;
				pesgo1.PeAnnotation.Table.Columns = 1;
				pesgo1.PeAnnotation.Table.Justification[0, 0] = TAJustification.Left;
				pesgo1.PeAnnotation.Table.Color[0, 0] = Color.Black;
				pesgo1.PeAnnotation.Table.Text[0, 0] = ("Log Y-Scale: 'Neg. values in " + tra + "'");
			}
			else
				pesgo1.PeAnnotation.Table.Show = false;
		}

		private int DrawOverload(int startIndex)
		{
			// Selects the overload table before setting any property. The size of 220 set here is
			// replaced by a width-based size whenever the text is shown.
			pesgo1.PeAnnotation.Table.Working = OverloadTableIndex;
			pesgo1.PeAnnotation.Table.FontSizeFixed = true;
			pesgo1.PeAnnotation.Table.TextSize = 220;
			pesgo1.PeAnnotation.Table.TextMode = false;

			if (!string.IsNullOrEmpty(overloadText))
			{
				pesgo1.PeAnnotation.Table.FontSizeFixed = true;
				pesgo1.PeAnnotation.Table.Show = true;
				pesgo1.PeAnnotation.Table.Location = SGraphTALocation.GraphAbsolutePixelCoordinates;

				// GetRectGraph is read after the reset-image call, and the text is placed 5 pixels
				// inside the graph's left edge and 8 pixels below its vertical middle.
				pesgo1.PeFunction.ReinitializeResetImage();
				Rectangle rect = pesgo1.PeFunction.GetRectGraph();

				pesgo1.PeAnnotation.Table.X = rect.Left + 5;
				pesgo1.PeAnnotation.Table.Y = (int)((rect.Top + rect.Bottom) / 2.0) + 8;
				pesgo1.PeAnnotation.Table.BackColor = Color.Transparent;
				pesgo1.PeAnnotation.Table.HeaderRows = 0;
				pesgo1.PeAnnotation.Table.HeaderColumn = false;
				pesgo1.PeAnnotation.Table.Border = TABorder.NoBorder;
				pesgo1.PeAnnotation.Table.Moveable = TAMoveable.None;
				pesgo1.PeAnnotation.Table.Rows = 1;
				pesgo1.PeAnnotation.Table.Columns = 1;
				// The text size scales with the control's width; for example, a width of 935 gives
				// (int)(935 / 1.87) = 500.
				pesgo1.PeAnnotation.Table.TextSize = (int)(this.Width / 1.87);
				pesgo1.PeAnnotation.Table.Justification[0, 0] = TAJustification.Left;
				pesgo1.PeAnnotation.Table.Color[0, 0] = Color.Red;

				pesgo1.PeAnnotation.Table.Text[0, 0] = overloadText;

				pesgo1.PeAnnotation.Table.Width = rect.Width;
			}
			else
				pesgo1.PeAnnotation.Table.Show = false;

			// Returns startIndex unchanged, whether or not the overload text was shown.
			return startIndex;
		}

		/// <summary>
		/// Writes one subset's x values at offset frequencies.Length times subset, so every subset
		/// is assumed to have that same length.
		/// </summary>
		private void SetFrequencies(int subset, double[] frequencies)
		{
			double nanValue = 0.0;
			Api.PEvsetEx(pesgo1.PeSpecial.HObject, XDataProperty, frequencies.Length * subset, frequencies.Length, frequencies, ref nanValue);			
		}

		/// <summary>
		/// Passes no data array, only the chart's null value, for numPoints y entries starting at
		/// numPoints times subset.
		/// </summary>
		private void SetAllYToTheSameValue(int subset, int numPoints, double val)
		{
			double myArrayNAN = ChartConstants.YNullDataValue;
			Api.PEvsetEx(pesgo1.PeSpecial.HObject, YDataProperty, numPoints * subset, numPoints, null, ref myArrayNAN);
		}

		/// <summary>
		/// Covers every signal of this chart's trace at once: numPoints times the number of signals
		/// y entries, starting at element 0.
		/// </summary>
		private void SetAllYToTheSameValue(double val, int numPoints)
		{
			Int16[] signalIDs;
			ChartPanel.ChartMapper.GetSignals(IsTraceNumber - 1, out signalIDs);
			int numSubsets = signalIDs.Length;
			double myArrayNAN = ChartConstants.YNullDataValue;
			Api.PEvsetEx(pesgo1.PeSpecial.HObject, YDataProperty, 0, numPoints * numSubsets, null, ref myArrayNAN);
		}

		#endregion Chart Functions

		/// <summary>
		/// Transform point from Graph-Coordinates to pixels.
		/// </summary>
		/// <param name="dataPointXY">The point in graph coordinates.</param>
		/// <returns>Returns a <see cref="T:System.Drawing.Point" /> object with the pixel coordinates of the point specified in graph coordinates.</returns>
		private Point GetPixelFromXY(DataPoint dataPointXY, bool rightAxis)
		{
			// ConvPixelToGraph receives x and y as graph values, and the result is read back from
			// iGraphX and iGraphY, so the flags passed here determine the direction of the
			// conversion.
			int activeSubset = 0;
			int iGraphX = 0;
			int iGraphY = 0;
			double x = dataPointXY.X;
			double y = dataPointXY.Y;

			// convert X to pixel
			pesgo1.PeFunction.ConvPixelToGraph(ref activeSubset, ref iGraphX, ref iGraphY, ref x, ref y, rightAxis, false, true);

			return new Point(iGraphX, iGraphY);
		}

		#region Curve Fitting Related

		/// <summary>
		/// Finds the x-frequency of the specified y-value.
		/// </summary>
		/// <param name="value">The y-value.</param>
		private DataPoint[] FindNextValue(int subset, double value, double startFrequency, double endFrequency)
		{
			// Finds the first pair of neighbouring points whose y values bracket value, and
			// returns the two points, or null if no pair does. The start index comes from the
			// nearest available frequency to the left of startFrequency. If that point lies below
			// startFrequency, the search moves one point right.
			int startIdx;
			GetNextReallyAvailableFrequencyInChart(startFrequency, MoveDirection.Left, out startIdx);
			int endIdx;
			GetNextReallyAvailableFrequencyInChart(endFrequency, MoveDirection.Right, out endIdx);

			if (pesgo1.PeData.Xii[subset, startIdx] < startFrequency)
				startIdx++;

			// The last pair tested is (endIdx - 2, endIdx - 1). A pair matches when value lies in
			// (min, max]: for y values 1 and 4, a value of 4 matches but a value of 1 does not.
			for (int i = startIdx; i < endIdx - 1; i++)
			{
				var val1 = pesgo1.PeData.Yii[subset, i];
				var val2 = pesgo1.PeData.Yii[subset, i + 1];

				var minVal = Math.Min(val1, val2);
				var maxVal = Math.Max(val1, val2);
				if (value > minVal && value <= maxVal)
				{
					return new DataPoint[] 
					{ 
						new DataPoint(pesgo1.PeData.Xii[subset, i], val1, i, subset),
						new DataPoint(pesgo1.PeData.Xii[subset, i+1], val2, i+1, subset),
					};
				           
				}
			}

			return null;
		}

		#endregion Curve Fitting Related

		#endregion Private members
    }
}
