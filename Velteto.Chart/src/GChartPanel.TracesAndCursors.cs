// IChartPanel implementation based on ProEssentials.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Velteto.BodeAnalyzer.BodeCommon.PhaseMargin;
using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer.UI.Converter;
using SourceGrid;

namespace Velteto.Chart
{
    public partial class GChartPanel: UserControl, IChartPanel
    {
        #region Public methods

		/// <summary>
        /// Resets the y-(magnitude-) axis of the plot with the specified sweep or all if no sweep is given.
        /// </summary>
        /// <param name="sweep">The sweep for which the magnitude-axis will be reset. Setting sweep as empty will cause
        /// all traces to be reset</param>
        public void ResetYAxis(BaseSweep sweep)
        {
            // Finds which chart slot shows the given sweep. The chart mapper takes a one-based
            // trace number, hence i + 1. Every matching slot has its Y zooming state cleared. idx
            // ends at the last match, and stays 0 if nothing matches.
            int idx = 0;
            for (int i = 0; i < this.baseSweep.Length; i++)
            {
                if (this.GetBaseSweep(chartMapper.GetBaseSweepIndex(i + 1)) == sweep)
                {
                    this.SetChartZoomingStateY(i, false, sweep.ChartType);
                    idx = i;
                }
            }

            Range pRange = null;
            Range pRangeAlt = null;

            // Both null ranges go into the event args, so the sweep only gets the current X range.
            // A Nyquist sweep uses the X range of its own matched slot. Every other sweep type
            // uses the X range of slot 0 with the chart type of baseSweep[0].
            if (sweep is ChartSweepNyquist)
            {
                var range = mChartViewManager.GetXRange(idx, sweep.ChartType);
                var data = new ChartRangeChangedEventArgs(range, pRange, pRangeAlt);
                sweep.ChangeRange(sweep, data);

            }
            else
            {
                var  range = mChartViewManager.GetXRange(0, baseSweep[0].ChartType);
                var data = new ChartRangeChangedEventArgs(range, pRange, pRangeAlt);
                sweep.ChangeRange(sweep, data);
            }
            
        }

        /// <summary>
        /// Both optimize methods only hand the event args to the sweep they carry. The sweep
        /// decides how to rescale its own axis.
        /// </summary>
        public void OptimizeYAxes(ResetYAxisEventArgs args)
        {
            BaseSweep sweep = args.Sweep;
            sweep.OptimizeYAxis(args);
        }

        public void OptimizeXAxes(ResetYAxisEventArgs args)
        {
            BaseSweep sweep = args.Sweep;
            sweep.OptimizeXAxis(args);
        }

		/// <summary>
        /// This method returns true if the trace with the index tracenr is selected
        /// </summary>
        /// <param name="traceIndex">index of the trace</param>
        /// <returns>true if selected</returns>
        public bool TraceIsSelected(int traceIndex)
        {
            // Index 0 counts as selected for Trace1 or Both, and index 1 for Trace2 or Both. Any
            // other index is never selected.
            if (traceIndex == 0)
            {
                if (sweepSettings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Trace1 ||
                    sweepSettings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Both)
                {
                    return true;
                }
            }
            if (traceIndex == 1)
            {
                if (sweepSettings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Trace2 ||
                    sweepSettings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Both)
                {
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// This method returns the active basesweep for a certain trace index.
		/// </summary>
		/// <param name="traceIndex">The trace index.</param>
		/// <returns>The basesweep</returns>
		public IChart GetActiveBaseSweep(int traceIndex)
		{
			// The trace index is first mapped to a chart slot, because with one diagram both
			// traces share a slot chosen by the selection.
			int actIndex = GetActiveBaseSweepIndex(traceIndex);
			return baseSweep[actIndex];
		}

	    /// <summary>
	    /// With one diagram, the slot depends only on the selection: Trace2 gives slot 1, and
	    /// anything else gives slot 0, whatever traceIndex is. With two diagrams, traceIndex 0
	    /// gives slot 0 and every other index gives slot 1. Any other DiagramCount falls back to
	    /// slot 0. Example: DiagramCount 1 with Trace2 selected maps traceIndex 0 to slot 1.
	    /// </summary>
	    private int GetActiveBaseSweepIndex(int traceIndex)
	    {
		    int actIndex = 0;
	        switch (sweepSettings.DiagramCount)
	        {
	            case 1:
	                if (sweepSettings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Trace2)
	                {
	                    actIndex = 1;
	                }
                    else
                    {
                        actIndex = 0;
                    }
	                break;
	            case 2:
	                if (traceIndex == 0)
	                {
	                    actIndex = 0;
	                }
	                else
	                {
	                    actIndex = 1;
	                }
	                break;
	        }
	        return actIndex;
	    }

		public void ResetAllChartZoomingStates()
		{
			mChartViewManager.ResetAllChartZoomingStates();
		}
        /// <summary>
        /// Gets the base sweep (defines a chart in PE).
        /// </summary>
        /// <param name="baseSweepIndex">Index of the base sweep.</param>
        /// <returns></returns>
        public BaseSweep GetBaseSweep(int baseSweepIndex)
        {
            // There is no bounds check. An index outside baseSweep throws
            // IndexOutOfRangeException.
            return baseSweep[baseSweepIndex];
        }
        public ChartLabels getChartLabels(int idx)
        {
            return chartLabels[idx];
        }

        public BaseSweep GetSweep(int idx, SweepType type)
        {
            // Each SweepType reads its own array at the same index. An unlisted type falls back to
            // the plain chartSweep array.
            switch (type)
            {
                case SweepType.Sweep:
                    return chartSweep[idx];
                case SweepType.SweepSmith:
                    return chartSweepSmith[idx];
                case SweepType.SweepPolar:
                    return chartSweepPolar[idx];
                case SweepType.SweepNyquist:
                    return chartSweepNyquist[idx];
                default:
                    return chartSweep[idx];
            }

        }
        public ChartLabels getChartLabels(string name)
        {
            // Picks the first label whose YName is a prefix of name, in chartLabels order. The
            // result is null when none matches. Example: name "Magnitude 1" matches a label with
            // YName "Magnitude". When several YNames are prefixes, list order decides.
            var result= chartLabels.Where(l => name.StartsWith(l.YName));
            return result.FirstOrDefault();
        }
        /// <summary>
        /// Returns the trace settings.
        /// </summary>
        /// <param name="traceNumber"></param>
        public SweepTraceSettings GetTraceSettings(int traceNumber)
        {
            // Trace numbers are one-based here. Only 1 and 2 are accepted. The short-circuit keeps
            // other numbers from indexing the array, and they return null.
            if ((traceNumber != 1 && traceNumber != 2) || sweepTraceSettings[traceNumber - 1] == null)
            {
                return null;
            }
            return sweepTraceSettings[traceNumber - 1];
        }
        #endregion
        public void FullyRefreshNew(bool forecUpdate)
        {
            // The chart updater receives only the force flag and does the redraw itself.
            this.ChartUpdater.RequestUpdate(forecUpdate);
        }

        #region IChart Members

        public void InitChart()
        {
            // Panels are set up before any sweep is initialised. Null slots in baseSweep are
            // skipped.
            SetupPanels(true);

            for (int i = 0; i < baseSweep.Length; i++)
            {
                if (baseSweep[i] != null)
                {
                    baseSweep[i].InitChart();
                }
            }
        }

		/// <summary>
		/// This function updates the state of the chart settings and deactivates unused sweeps.
		/// </summary>
		/// <param name="newSettings">The sweep settings.</param>
		public void UpdateSettings(SweepSettings newSettings)
		{
		    // Update reports whether any setting differed. The chart settings are reset only then,
		    // so an unchanged update leaves the charts alone.
		    var diff = sweepSettings.Update(newSettings);
			if (diff)
			{
				ResetChartSettings();
			}
		}

		public void UpdateTraceSettings(SweepTraceSettings newSettings, int traceSettingsIndex)
		{
            // Unlike GetTraceSettings, this index is zero-based. Value editing is re-evaluated
            // only on a real change. FormatChanged runs on every call, even when nothing differed.
            bool diff = sweepTraceSettings[traceSettingsIndex].Update(newSettings);

			if (diff)
			{
				UpdateValueEditing();
			}
            FormatChanged();
            
		}

        /// <summary>
        /// This methode updates the state of the editing in the gui. 
        /// </summary>
        public void UpdateValueEditing()
        {
            // Smith, Polar and Nyquist sweeps count as polar-type. A trace only counts when it is
            // enabled.
            bool tr1HasPolarCharts = sweepTraceSettings[0].TraceIsEnabled
                          && ((sweepTraceSettings[0].BaseSweep is ChartSweepSmith)
                              || (sweepTraceSettings[0].BaseSweep is ChartSweepPolar) || 
                              (sweepTraceSettings[0].BaseSweep is ChartSweepNyquist));
            bool tr2HasPolarCharts = sweepTraceSettings[1].TraceIsEnabled
                         && ((sweepTraceSettings[1].BaseSweep is ChartSweepSmith)
                             || (sweepTraceSettings[1].BaseSweep is ChartSweepPolar) ||
                             (sweepTraceSettings[1].BaseSweep is ChartSweepNyquist));
            // A trace has charts if it is enabled and shows either a polar-type sweep or a plain
            // ChartSweep.
            bool tr1HasCharts = tr1HasPolarCharts || (sweepTraceSettings[0].TraceIsEnabled
                                                      && sweepTraceSettings[0].BaseSweep is ChartSweep);

            bool tr2HasCharts = tr2HasPolarCharts || (sweepTraceSettings[1].TraceIsEnabled
                                                      && sweepTraceSettings[1].BaseSweep is ChartSweep);
            // Delta values need both cursors shown at once.
            bool allowCursorDeltaValueUpdate = (bShowCursor[0] & bShowCursor[1]);

            AllowValueUpdate(tr1HasCharts, 0);

            AllowValueUpdate(tr2HasCharts, 1);

            // These checks ignore whether the trace is enabled. They leave out Polar sweeps, so a
            // Polar trace never gets per-trace delta values.
            var tr1ChartsWithCursors = sweepTraceSettings[0].BaseSweep is ChartSweepSmith ||
                                        (sweepTraceSettings[0].BaseSweep is ChartSweep) ||
                                        (sweepTraceSettings[0].BaseSweep is ChartSweepNyquist);

            var tr2ChartsWithCursors = sweepTraceSettings[1].BaseSweep is ChartSweepSmith ||
                                       (sweepTraceSettings[1].BaseSweep is ChartSweep) ||
                                       (sweepTraceSettings[1].BaseSweep is ChartSweepNyquist);

            // Entry -1 depends only on both cursors being shown. Entries 0 and 1 also need their
            // trace to have charts and a cursor-capable sweep. Example: an enabled Polar trace 1
            // with both cursors shown has charts but no cursor sweep, so delta updates for entry 0
            // are disabled.
            AllowDeltaValueUpdate(allowCursorDeltaValueUpdate, -1);
            AllowDeltaValueUpdate(tr1HasCharts && allowCursorDeltaValueUpdate && tr1ChartsWithCursors, 0);
            AllowDeltaValueUpdate(tr2HasCharts && allowCursorDeltaValueUpdate && tr2ChartsWithCursors, 1);

        }

		/// <summary>
		/// This method sets the x-y range in pro essentials when zooming is active.
		/// </summary>
		/// <param name="xRange">The x range.</param>
		/// <param name="yRange">The y range.</param>
		/// <param name="idx">The index of the sweep.</param>
		/// <returns>Whether the zooming state was actually changed or not.</returns>
		public bool SetXYRange(RangeMinMax xRange, RangeMinMax yRange, int idx, ChartConstantsEnums.BodeChartTypes chartType)
		{
			bool changedState = false;
			// Forwards to the view manager. The result tells whether the zooming state actually
			// changed.
			changedState = mChartViewManager.SetXYRange(xRange, yRange, idx, chartType);
			return changedState;
		}

		/// <summary>
		/// This method returns the x-range in pro essentials.
		/// </summary>
		/// <param name="idx">The index of the sweep.</param>
		/// <returns></returns>
		public RangeMinMax GetXRange(int idx, ChartConstantsEnums.BodeChartTypes chartType)
		{
			return mChartViewManager.GetXRange(idx, chartType);
		}

		/// <summary>
		/// This method returns the y-range in pro essentials.
		/// </summary>
		/// <param name="idx">The index of the sweep.</param>
		/// <returns></returns>
		public RangeMinMax GetYRange(int idx, ChartConstantsEnums.BodeChartTypes chartType)
		{
			return mChartViewManager.GetYRange(idx, chartType);
		}

        /// <summary>
        /// Gets the y range inner frame.
        /// </summary>
        /// <param name="idx">The inner frame index.</param>
        /// <returns>y range</returns>
        public RangeMinMax GetYRangeInnerFrame(int idx)
        {
            // Inner-frame ranges are kept by the view manager under their own index, apart from
            // the per-chart ranges.
            return mChartViewManager.GetYRangeInnerFrame(idx);
        }
        public bool SetXYRangeInnerFrame(int idx, RangeMinMax xRange, RangeMinMax yRange)
        {
            bool changedState = false;
            // The parameter order differs from the view manager's: idx comes first here and last
            // there.
            changedState = mChartViewManager.SetXYRangeInnerFrame(xRange, yRange, idx);
            return changedState;
        }

		/// <summary>
		/// This method returns the x-range in pro essentials.
		/// </summary>
		/// <param name="idx">The index of the sweep.</param>
		/// <returns></returns>
		public RangeMinMax GetXRangeInnerFrame(int idx)
		{
            return mChartViewManager.GetXRangeInnerFrame(idx);
		}
		#endregion

		/// <summary>
		/// This method enables access to the grid, i.e. the tabular cursor interface
		/// </summary>
		/// <returns>Access to the grid UI element</returns>
		public Grid GetGrid()
		{
			return grid;
		}

        public double GetRoundedFrequencyFromCursorGrid(int cursor)
        {
            // Only cursors 0 and 1 are read from the grid. Row cursor + 1 holds a cursor, because
            // row 0 is above the cursor rows. Column 1 holds the frequency text and column 0 the
            // enable checkbox.
            if ((cursor >= 0) && (cursor < 2))
            {
                var dc = new ScaleableDoubleConverter("0.000 ", "Hz", true);
                // The frequency is parsed back from the displayed text with a three-decimal Hz
                // format. It is therefore the rounded value shown in the grid, not the stored
                // frequency. Parsing happens before the checkbox test.
                object freq = dc.ConvertFromString(grid[(cursor + 1), 1].Value.ToString());

                var chkB = grid[(cursor + 1), 0] as CellCheckBox;
                if (chkB.Checked)
                {
                        return (double)freq;
                }
            }
            // -1.0 means the cursor is out of range or not enabled.
            return -1.0;
        }

        public double GetFrequencyFromCursorGrid(int cursor)
        {
            // Reads the unrounded stored frequency from the cell manager, found by cursor id. A
            // missing cell group or a cell without a CellValue gives -1.0.
            var ccg = cellManager.CursorCells.FirstOrDefault(cc => cc.CursorId == cursor);
            if ((ccg != null) && ccg.Frequency.Value is CellValue)
            {
                return ((CellValue)ccg.Frequency.Value).Value;
            }
            return -1.0;
        }

        public double GetPhaseMarginFromCursorGrid(int cursor,int trace)
        {
            // Any exception returns NaN, as does a cell that holds no CellValue. This includes the
            // NullReferenceException when no cell group has this cursor id, and an out-of-range
            // trace index.
            var ccg = cellManager.CursorCells.FirstOrDefault(cc => cc.CursorId == cursor);
            try
            {
                if (ccg.TraceCells[trace].PM.Value is CellValue)
                {
                return ((CellValue) ccg.TraceCells[trace].PM.Value).Value;
                }
            }
            catch (Exception)
            {
                
                return double.NaN;
            }

            return double.NaN;
        }

        public void InitCellManager()
        {
            // An existing cell manager is reused, and the new entries are appended to its list.
            if (cellManager == null)
            {
                cellManager = new CellManager();
            }
            SweepTraceSettings[] tempTraceSettings = new[]
                                                         {
                                                             GetTraceSettings(1),
                                                             GetTraceSettings(2)
                                                         };
            // One cell group is added per cursor style of trace 1. The settings for trace 1 must
            // exist, or this line throws.
            tempTraceSettings[0].StyleHandler.CursorStyles.ForEach(
                s => cellManager.CursorCells.Add(new CursorGridCells { CursorId = s.CursorId }));
            // The extra group with id -1 is kept apart from the real cursors. UpdateAllCursors
            // skips it by filtering on CursorId >= 0.
            cellManager.CursorCells.Add(new CursorGridCells { CursorId = -1 });
        }


        /// <summary>
		/// This method stores the frequency of the given cursor and updates the grid.
		/// </summary>
		/// <param name="cursor">Cursor index.</param>
		/// <param name="frequency">The frequency.</param>
		public void UpdateCursorGrid(int cursor, double frequency)
		{
			// Cursor 0 stores into mCursor1XValue and cursor 1 into mCursor2XValue. Any other
			// index is ignored, with no grid refresh.
			if (cursor >= 0 && cursor < 2)
			{
                if (cursor == 0)
                {
                    mCursor1XValue = frequency;
                }
                else
                {
                    mCursor2XValue = frequency;
                }

				UpdateGrid();
			}
		}

		public void UpdateDisplayMode(int traceNumber, ChartConstantsEnums.DisplayMode oldDisplayMode, ChartConstantsEnums.DisplayMode newDisplayMode)
		{
			// traceNumber is one-based and must be 1 or 2, because GetTraceSettings returns null
			// otherwise. Signals are rebuilt for the new mode, taking the trace's enabled state
			// into account.
			bool traceIsEnabled = GetTraceSettings(traceNumber).TraceIsEnabled;
            chartMapper.PrepareSignals(traceNumber, traceIsEnabled, newDisplayMode);

			// Passing null subsets to the trace's sweep follows the signal rebuild above.
			this.GetTraceSettings(traceNumber).BaseSweep.SetSubsets(null);
		}

        #region Traces and Cursors

        /// <summary>
        /// This method is called to clean up the tooltips for all the previously created pointers and annotations.
        /// </summary>
		public void MergeAnnotations()
		{
            // Only the first two chart slots are cleaned, and empty slots are skipped.
            if (baseSweep[0] != null)
            {
                baseSweep[0].CleanUpAnnotations();
            }
            if (baseSweep[1] != null)
            {
                baseSweep[1].CleanUpAnnotations();

            }
		}
		
		/// <summary>
		/// This method shows or disables the cursors in all charts according to the cursor grid
		/// and requests the necessary chart updates.
		/// </summary>
        public void UpdateAllCursors()
		{
            // Nothing happens before InitCellManager has created the cell manager.
            if (cellManager == null)
            {
                return;
            }

			// Collects chart slots whose cursors changed, so each gets one update request after
			// all cursors are processed.
			List<int> baseSweepsForRequest = new List<int>();

			// The -1 entry is left out, so only real cursors are shown or disabled.
			foreach (var ccells in cellManager.CursorCells.Where(cc => cc.CursorId >= 0))
			{
				// An enabled cursor is shown on a chart only if it is not already at that
				// frequency or is currently disabled. This skips redundant work. Example: cursor 0
				// already at the same frequency and enabled on slot 0 leaves slot 0 untouched,
				// while a disabled slot 1 gets it shown and requested.
				if (ccells.Head != null && (ccells.Head as CellCheckBox).Checked)
				{
					double frequency = GetFrequencyFromCursorGrid(ccells.CursorId);
					for (int i = 0; i < baseSweep.Length; i++)
					{
						if (baseSweep[i] != null)
						{
							if (!baseSweep[i].IsCursorLocatedAt(ccells.CursorId, frequency) || baseSweep[i].IsCursorDisabled(ccells.CursorId))
							{
								baseSweep[i].ShowCursor(ccells.CursorId, frequency, false);
								// Each chart is requested once per pass; a chart that was already
								// added by an earlier cursor in this pass is not added again.
								if (!baseSweepsForRequest.Contains(i))
								{
                                    baseSweepsForRequest.Add(i);
								}
							}
						}
					}
				}
				else
				{
                    // A missing or unchecked head disables the cursor on every chart where it is
                    // still enabled. The cursor bar hides it either way.
                    for (int i = 0; i < baseSweep.Length; i++)
                    {
                        if (baseSweep[i] != null)
                        {
                            if (!baseSweep[i].IsCursorDisabled(ccells.CursorId))
                            {
                                baseSweep[i].DisableCursor(ccells.CursorId, false);
                                if (!baseSweepsForRequest.Contains(i))
                                {
                                    baseSweepsForRequest.Add(i);
                                }
                            }
                        }
                    }
                    cursorBar.HideCursor(ccells.CursorId);
				}
			}
			
			// now request chart updates, if necessary
			foreach (int i in baseSweepsForRequest)
			{
                // Requests go by the slot's one-based trace number converted to zero-based, not by
                // the slot index itself.
                this.ChartUpdater.RequestUpdate(baseSweep[i].IsTraceNumber-1, false);
			}
		}

        /// <summary>
        /// Unlike UpdateAllCursors, this handles one cursor. It makes no location check, so every
        /// non-null chart is updated and requested with the flag set to true.
        /// </summary>
        public void UpdateCursor(int cursor)
        {
            if (cellManager == null)
            {
                return;
            }

            var ccells = cellManager.CursorCells.FirstOrDefault(cc => cc.CursorId == cursor);
            // An unknown cursor id leaves the charts and cursor bar untouched.
            if (ccells == null)
            {
                return;
            }
            
            // now update the diagrams
            if (ccells.Head != null && (ccells.Head as CellCheckBox).Checked)
            {
                double frequency = GetFrequencyFromCursorGrid(cursor);

                for (int i = 0; i < baseSweep.Length; i++)
                {
                    if (baseSweep[i] != null)
                    {
                        baseSweep[i].ShowCursor(cursor, frequency, false);
                        this.ChartUpdater.RequestUpdate(baseSweep[i].IsTraceNumber - 1, true);
                    }
                }
                // The cursor bar's pixel position comes from the relevant visible sweep. It falls
                // back to slot 0 when there is none, so baseSweep[0] must exist then.
                int xcoord;
                BaseSweep relevant = GetRelevantVisibleBaseSweepForCursorBar();
                if (relevant == null)
                {
                    xcoord = baseSweep[0].GetPixelXCoordinate(frequency);
                }
                else
                {
                    xcoord = relevant.GetPixelXCoordinate(frequency);
                }


                // The bar is positioned before it is unhidden, and refreshed last so the new state
                // is drawn.
                cursorBar.MoveCursor(cursor, xcoord);
                cursorBar.UnhideCursor(cursor);
                cursorBar.Refresh();
            }
            else
            {
                // A disabled cursor is turned off on all charts, and the cursor bar hides it.
                for (int i = 0; i < baseSweep.Length; i++)
                {
                    if (baseSweep[i] != null)
                    {
                        baseSweep[i].DisableCursor(cursor, false);
                        this.ChartUpdater.RequestUpdate(baseSweep[i].IsTraceNumber - 1, true);
                    }
                }
                cursorBar.HideCursor(cursor);
            }
        }

        public void ClearAllCursors(int traceNumber)
        {
            // The trace number is one-based and converted to a zero-based trace index first.
            // Cursors 0 and 1 are disabled only on the trace's active slot.
            int index = this.GetActiveBaseSweepIndex(traceNumber - 1);
            for (int i = 0; i < 2; i++)
            {
                this.baseSweep[index].DisableCursor(i, false);
            }
        }

        /// <summary>
        /// Gets cursor relevant base sweep signals, i.e. only signals of a specifig trace, typically used to update cursors
        /// </summary>
        /// <param name="baseSweepIndex">Index of the base sweep.</param>
        /// <returns></returns>
        public List<ChartSignal> GetCursorRelevantBaseSweepSignals(int baseSweepIndex)
        {
            // Keeps only the cursor-relevant signals whose trace number the mapper assigns to the
            // given slot.
            List<ChartSignal> result = GetCursorRelevantBaseSweepSignals();

            result = result.FindAll(
                delegate(ChartSignal t1)
                {
                    return (chartMapper.GetBaseSweepIndex(t1.TraceNumber) == baseSweepIndex);
                }
                );
            return result;
        }

        public void DisableCursors(int traceNumber)
        {
            List<ChartSignal> allSignals = chartMapper.Signals;
            // Only signals of this one-based trace are passed. Cursors 0 and 1 are disabled for
            // these signals on the trace's active slot.
            List<ChartSignal> signalsForTraceNumber = allSignals.FindAll(
                    delegate(ChartSignal s)
                    {
                        return s.TraceNumber == traceNumber;
                    }
                    ).ToList();
            int idx = GetActiveBaseSweepIndex(traceNumber - 1);
            for (int cursor = 0; cursor < 2; cursor++)
                baseSweep[idx].DisableCursor(cursor, signalsForTraceNumber, false);

        }

        /// <summary>
        /// Gets the signals the cursors are valid for:
        /// data signals and signals of the selected memory trace
        /// </summary>
        /// <returns>cursor-relevant signals</returns>
        public List<ChartSignal> GetCursorRelevantBaseSweepSignals()
        {
            // Walks traces 1 and 2 in order, so trace 1 signals always come first. A trace without
            // settings adds nothing.
            List<ChartSignal> result = new List<ChartSignal>();

            List<ChartSignal> selectedSignals = new List<ChartSignal>(); // this list will be appended to result

            List<ChartSignal> allSignals = chartMapper.Signals;
            List<ChartSignal> foundSignals = null;
            for (int actTraceNr = 1; actTraceNr <= 2; actTraceNr++)
            {
                if (this.GetTraceSettings(actTraceNr) != null)
                {
                    switch (this.GetTraceSettings(actTraceNr).Display)
                    {
                        // In Memory mode, at most one signal is taken per trace: the memory signal
                        // whose memory id matches the active memory trace. The memory id is read
                        // from the slot that matches the trace number directly. Example: active
                        // memory id 3 and memory signals with ids 1 and 3 select only the second.
                        case ChartConstantsEnums.DisplayMode.Memory:
                            // find only memory signals
                            foundSignals = allSignals.FindAll(
                                (ChartSignal s) =>
                                {
                                    return s.IsMemSignal && s.TraceNumber == actTraceNr;
                                }
                                );

                            // Without an active memory trace, -1 is the id to match. Then a signal
                            // is taken only if it reports memory id -1.
                            int selectedIndex = -1;
                            if (GetTraceSettings(actTraceNr).StyleHandler.ActiveMemoryTrace != null)
                            {
                                selectedIndex = GetTraceSettings(actTraceNr).StyleHandler.ActiveMemoryTrace.MemoryId;
                            }

                            for (int j = 0; j < foundSignals.Count; j++)
                            {
                                int memId = this.baseSweep[actTraceNr - 1].GetMemoryIdFromSignal(foundSignals[j]);
                                if (selectedIndex == memId)
                                {
                                    selectedSignals.Add(foundSignals[j]);
                                    break;
                                }

                            }
                            break;
                        // Both data modes take every non-memory signal of the trace. Example:
                        // trace 1 in Data mode with two data signals, plus trace 2 in Memory mode
                        // as above, gives three signals.
                        case ChartConstantsEnums.DisplayMode.Data:
                        case ChartConstantsEnums.DisplayMode.DataAndMemory:
                            // find all signals of a trace which are no memory signals
                            foundSignals = allSignals.FindAll(
                                (ChartSignal s) =>
                                {
                                    return !s.IsMemSignal && s.TraceNumber == actTraceNr;
                                }
                                );

                            selectedSignals.AddRange(foundSignals);
                            break;
                        // Any other mode, such as Off, takes nothing.
                        default:
                            // if display mode is "Off", take nothing
                            foundSignals = allSignals.FindAll(
                                (ChartSignal s) =>
                                {
                                    return false;
                                }
                                );

                            selectedSignals.AddRange(foundSignals);
                            break;
                    }
                }
            }

            result.AddRange(selectedSignals); 
            return result;
        }



        public double CalculateQTg(double freq, double tg)
        {
            // Any exception from the calculator turns into NaN. The other calculations below pass
            // exceptions on to the caller.
            try
            {
                return PhaseMarginCalculator.QTg(freq, tg);
            }
            catch
            {
                return double.NaN;
            }
        }
        /// <summary>
        /// Without an explicit algorithm, the Continuous method is used.
        /// </summary>
        public double CalculatePhaseMargin(double freq, double tg, PhaseMargin algo = PhaseMargin.Continuous)
        {
            return PhaseMarginCalculator.PhaseMarginTg(freq, tg, algo);
        }
        public double CalculatePhaseMarginFromQTg(double qTg, double f, PhaseMargin algo = PhaseMargin.Continuous)
        {
            return PhaseMarginCalculator.PhaseMarginQTg(qTg, f, algo);
        }

        /// <summary>
        /// This overload takes the frequencies of the QTg value and of the peak, and calls a
        /// separate calculator method.
        /// </summary>
        public double CalculatePhaseMarginFromQTg(double qTg, double frequQTg, double frequPeak)
        {
            return PhaseMarginCalculator.PhaseMargin(qTg, frequQTg, frequPeak);
        }

        /// <summary>
        /// Only Continuous mode, stored in mPhaseMargin, formats a value. Every other mode returns
        /// NaN followed by " °".
        /// </summary>
        public string FormatPhaseMarginForOutput(double phaseMargin)
        {
            if (mPhaseMargin == PhaseMargin.Continuous)
            {
                SpecialDoubleConverter converter = new SpecialDoubleConverter("0.000 ", "°", true, true);
                string phaseMarginString = converter.ConvertToString(phaseMargin);

                // double.Equals treats NaN as equal to NaN, so a NaN margin keeps the converter's
                // text. Values above 71 show as "> 71°". Example: 75.2 gives "> 71°", and 45.12
                // goes through the three-decimal degree format.
                if (!phaseMargin.Equals(double.NaN) && phaseMargin > 71d)
                {
                    phaseMarginString = "> 71°";
                }
                return phaseMarginString;
            }
            return double.NaN + " °";
        }
        public string FormatPhaseMarginQForOutput(double q, bool allowNegative = false)
        {
            SpecialDoubleConverter converter;
            // A negative q returns the NaN string unless allowNegative is set. Outside Continuous
            // mode the result is also the NaN string.
            if (q < 0 && !allowNegative)
            {
                return double.NaN.ToString();
            }
            if (mPhaseMargin == PhaseMargin.Continuous)
            {
                converter = new SpecialDoubleConverter("0.000", "", true, true);
                return converter.ConvertToString(q);
            }
            return double.NaN.ToString();
        }

        #endregion

        public void FormatChanged()
        {
            // Marks the frequency value of every cursor entry as changed. UpdateTraceSettings
            // calls this after every settings update.
            for (int i = 0; i < cursorFrequencyValueChanged.Length; ++i)
            {
                cursorFrequencyValueChanged[i] = true;
            }
        }
    }
}
