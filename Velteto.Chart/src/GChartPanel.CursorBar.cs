/*
 * Builds the chart panel's layout: a grid panel across the top, a splitter under it, and a lower
 * panel that holds the sweep charts with a transparent overlay carrying two positioning cursors.
 * Cursor bar events flow into cursorBar_CursorMoved, which turns a pixel position or a key step
 * into a frequency for the visible chart type and passes it to UpdateCursorGrid. A value typed
 * into a cursor grid cell goes the other way: CursorJumpToNext maps the cell's trace to a sweep
 * and subset, searches that sweep for the value, and moves the cursor to the frequency it finds.
 * getCursorAsString reads the same cursor cells back out as a fixed-size string array.
 * InitializeMyComponents must run before the other methods, since they rely on the grid, panels,
 * cursor bar and sweep arrays it fills.
 */
using System;
using Velteto.BodeAnalyzer.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials;
using SourceGrid;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.Chart
{
    /// <summary>
    /// Draws a dynamic BODE chart which consists of sweeps and their associated 
    /// data. The user has the chance to influence the equality of the axis or 
    /// get accurate information on different locations in the chart by touching 2
    /// positioning tools.
    /// </summary>
    public partial class GChartPanel : UserControl, IChartPanel
    {
        /// <summary>
        /// Sets up the panel.
        /// </summary>
        private void InitializeMyComponents()
        {                        
            // specify the location of the spliter
            int splitterPos = 84;
            
            // splitterPosOff is zero as written, so the sizes stay at 84, 100 and 329; a non-zero
            // factor would push the splitter down and shrink the sweep area by the same amount.
            int splitterPosOff = 0*splitterPos;
            splitterPos += splitterPosOff;
            int heightUpper = 100;
            heightUpper += splitterPosOff;
            int heightSweeps = 329;

            heightSweeps -= splitterPosOff;
            //

            // Initialize the grid
            grid = new Grid();
            // The grid fills panel1, so its height follows panel1, which
            // CalculationDependentControlResizing later enlarges to fit the rows.
            grid.Dock = DockStyle.Fill;
            grid.Location = new Point(0, 0);
            grid.Name = "Grid";
            grid.Size = new System.Drawing.Size(524, 100);
            grid.TabIndex = 4;
            grid.BackColor = System.Drawing.SystemColors.Control;
           
            // add panel1 to which the grid gets a child
            panel1 = new Panel();
            panel1.BorderStyle = BorderStyle.Fixed3D;
            panel1.Controls.Add(this.grid);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(528, splitterPos);
            panel1.TabIndex = 0;           
            //

            // Initialize the splitter
            splitter = new Splitter();
            this.splitter.Cursor = System.Windows.Forms.Cursors.HSplit;
            splitter.Dock = DockStyle.Top;            
            splitter.Location = new Point(0, heightUpper);
            splitter.Name = "splitter";            
            splitter.Size = new System.Drawing.Size(528, 3);
            splitter.TabIndex = 1;
            splitter.TabStop = false;
            splitter.Move += new EventHandler(splitter_Move);
            //

            
            // add panel2 which holds the sweeps
            panel2 = new Panel();
            panel2.BorderStyle = BorderStyle.Fixed3D;
            panel2.Dock = DockStyle.Fill;            
            panel2.Location = new Point(0, 103);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(528, heightSweeps);
            panel2.TabIndex = 2;
            // Resizing the sweep area re-runs the panel's resize handler, so the sweeps and the
            // cursor overlay follow splitter moves.
            panel2.Resize += new EventHandler(GChartPanel_Resize);
            //

            // initialize cursor area and settings
            sweepSettings = new SweepSettings(this);
            // The cursor overlay is transparent and sits over the sweep area, so the cursor lines
            // are drawn above the charts while the charts stay visible.
            cursorPanel = new Panel();
            cursorPanel.BorderStyle = BorderStyle.None;
            cursorPanel.BackColor = Color.Transparent;
            cursorPanel.Location = new Point(0, 103);
            cursorPanel.Name = "cursorPanel";
            cursorPanel.Size = new System.Drawing.Size(528, heightSweeps);
            cursorPanel.TabIndex = 1;
            
            // The cursor colours are taken from trace 1's style settings; when no trace 1 settings
            // exist yet, cursor 1 falls back to red and cursor 2 to blue.
            SweepTraceSettings ss = GetTraceSettings(1);
            // Cursor A initialization
            cursorBar = new Velteto.BodeAnalyzer.Controls.CursorBar();
            #region cbar
            cursorBar.Location = new Point(0, 0);
            cursorBar.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));            
            cursorBar.Visible = true;


            Velteto.BodeAnalyzer.Controls.CursorProperties cpropA = new Velteto.BodeAnalyzer.Controls.CursorProperties();
            
            cpropA.Color = GetTraceSettings(1) == null ? Color.Red : ((LineStyleSettings)ss.StyleHandler.CursorStyles.Find(st => st.CursorId == 0)).Color;
            cpropA.CrosslineColor = cpropA.Color; 
            cpropA.StartPosition = 0;  // if it is changed the cursor moves to the middle, do not use it since its not the offical frequ. value.
            // The cursor's frequency range must match the chart's X axis, or a pixel position on
            // the bar would map to the wrong frequency; cursor 1 uses range index 0 and cursor 2
            // uses index 1.
            cpropA.StartFrequency = mChartViewManager.GetXRange(0, ChartConstantsEnums.BodeChartTypes.SweepFrequency).Min; // **Min must be equal to Xmin value from ProEssentials, it could be that the values don't match***                                    
            cpropA.StopFrequency = mChartViewManager.GetXRange(0, ChartConstantsEnums.BodeChartTypes.SweepFrequency).Max;
            cpropA.Description = "Cursor 1";            

            // Cursor B initialization
            Velteto.BodeAnalyzer.Controls.CursorProperties cpropB = new Velteto.BodeAnalyzer.Controls.CursorProperties();
            cpropB.Color = GetTraceSettings(1) == null ? Color.Blue : ((LineStyleSettings)ss.StyleHandler.CursorStyles.Find(st => st.CursorId == 1)).Color;
            cpropB.CrosslineColor = cpropB.Color;
            cpropB.StartPosition = 0;
            cpropB.StartFrequency = mChartViewManager.GetXRange(1, ChartConstantsEnums.BodeChartTypes.SweepFrequency).Min;
            cpropB.StopFrequency = mChartViewManager.GetXRange(1, ChartConstantsEnums.BodeChartTypes.SweepFrequency).Max;
            cpropB.Description = "Cursor 2";

            // Finish initialise positioning cursors
            cursorBar.CursorSettings.Add(cpropA);
            // Cursors are added in order, so cursor 1 gets index 0 and cursor 2 gets index 1;
            // these indexes match the CursorId values used in the grid cells and in bShowCursor.
            cursorBar.CursorSettings.Add(cpropB);
            // inital state: hide cursors 
            cursorBar.HideCursor(0);
            // Both cursors start hidden, even though cursors are enabled; they only show once
            // something asks the bar to show them.
            cursorBar.HideCursor(1);

            cursorBar.CursorsEnabled = true;
            // Mouse moves over the sweep panel are tracked by the cursor bar, so it can react to
            // the pointer even where the overlay does not cover the chart.
            cursorBar.MouseMoveTracker = panel2;
            cursorPanel.Controls.Add(this.cursorBar);

            #endregion

            cursorBar.CursorMoved += new Velteto.BodeAnalyzer.Controls.CursorBar.CursorMovedEventHandler(cursorBar_CursorMoved);
            cursorBar.CursorGotFocus += new Velteto.BodeAnalyzer.Controls.CursorBar.CursorGotFocusEventHandler(cursorBar_GotFocus);
            //

            // init legend for grid
            mChartLegend[0] = new ChartLegend();
            mChartLegend[1] = new ChartLegend();
            //

            // Sweeps stuff must be initialized in order
            chartLabels[0] = new ChartLabels("TR1");

            // Each trace gets one chart of each type (Bode, Smith, polar, Nyquist), all sharing
            // the same ChartLabels and sweepSettings. Only the Bode ChartSweep hooks the scrollbar
            // event and gets a SweepTraceSettings. The ChartSweep must exist before its
            // SweepTraceSettings, which is built around it.
            chartSweep[0] = new ChartSweep(1, sweepSettings, chartLabels[0], this);
            chartSweep[0].OnHorizontalScollbarMovedEvent += new BaseSweep.HorizontalScollbarMovedEventHandler(OnHorizontalScollbarMoved);
            sweepTraceSettings[0] = new SweepTraceSettings(1, chartSweep[0]);
            chartSweep[0].OnDiagramChangedEvent += new BaseSweep.DiagramChangedEventHandler(OnDiagramChanged);

            chartSweepSmith[0] = new ChartSweepSmith(1, sweepSettings, chartLabels[0], this);
            chartSweepSmith[0].OnDiagramChangedEvent += new BaseSweep.DiagramChangedEventHandler(OnDiagramChanged);

            chartSweepPolar[0] = new ChartSweepPolar(1, sweepSettings, chartLabels[0], this);
            chartSweepPolar[0].OnDiagramChangedEvent += new BaseSweep.DiagramChangedEventHandler(OnDiagramChanged);

            chartSweepNyquist[0] = new ChartSweepNyquist(1, sweepSettings, chartLabels[0], this);
            chartSweepNyquist[0].OnDiagramChangedEvent += new BaseSweep.DiagramChangedEventHandler(OnDiagramChanged);
                        
            // TR 2 related parts
            chartLabels[1] = new ChartLabels("TR2");

            chartSweep[1] = new ChartSweep(2, sweepSettings, chartLabels[1], this);
            sweepTraceSettings[1] = new SweepTraceSettings(2, chartSweep[1]);
            chartSweep[1].OnDiagramChangedEvent += new BaseSweep.DiagramChangedEventHandler(OnDiagramChanged);
            chartSweep[1].OnHorizontalScollbarMovedEvent += new BaseSweep.HorizontalScollbarMovedEventHandler(OnHorizontalScollbarMoved);

            chartSweepSmith[1] = new ChartSweepSmith(2, sweepSettings, chartLabels[1], this);
            chartSweepSmith[1].OnDiagramChangedEvent += new BaseSweep.DiagramChangedEventHandler(OnDiagramChanged);

            chartSweepPolar[1] = new ChartSweepPolar(2, sweepSettings, chartLabels[1], this);
            chartSweepPolar[1].OnDiagramChangedEvent += new BaseSweep.DiagramChangedEventHandler(OnDiagramChanged);

            chartSweepNyquist[1] = new ChartSweepNyquist(2, sweepSettings, chartLabels[1], this);
            chartSweepNyquist[1].OnDiagramChangedEvent += new BaseSweep.DiagramChangedEventHandler(OnDiagramChanged);
            //


            // init sweep pointers
            baseSweep[0] = chartSweep[0];            
            // baseSweep holds the charts shown in the sweep panel; the second slot is filled only
            // when more than one sweep is configured.
            if (mNumberOfSweeps > 1)
            {
                baseSweep[1] = chartSweep[1];
            }
            else
            {
                baseSweep[1] = null;
            }
            // here must be set so the vertical scrollbar is placed right respectly to the sweep
            // and the cursor is placed left respectly to the sweep, else nothing happens until we get focus              
            panel2.Controls.Add(this.cursorPanel);
            // The cursor overlay is added before the sweeps, so it sits above them in the z-order.
            panel2.Controls.Add(this.baseSweep[0]);            
            panel2.Controls.Add(this.baseSweep[1]);

            // set up controls
            this.Controls.Add(panel2);            
            this.Controls.Add(this.splitter);            
            // WinForms docks controls from the back of the z-order, so panel1, added last, takes
            // the top edge first, the splitter docks under it, and panel2 fills what is left.
            this.Controls.Add(this.panel1);                   
            
        } // initializeMyComponents ()


        /// <summary>
        /// Performs calculation and reasizing of controls that depend from grid formatting and ChartPanel sizing
        /// </summary>
        private void CalculationDependentControlResizing()
        {
            // All grid formatting is completed, so now we can size our grid panel exactly
            if (grid.Rows >= 5 && grid.Cols > 0)
            {
                // Every row is assumed to be as tall as cell [0,0]; the needed height is that row
                // height times the row count.
                int rowHeight = (grid[0, 0] as Cell).AbsoluteRectangle.Height;
                int gridHeightNeeded = rowHeight * (grid.Rows);

                int grd_h_scroll_heigth = 0;
                int hSpaceFreeSize = 0;
                if (grid.CustomHScroll != null) grd_h_scroll_heigth = grid.CustomHScroll.Height;

                // The free space is the grid height still missing from panel1's inner area, which
                // is panel1's height minus both 3D borders and any horizontal scrollbar. Example:
                // 5 rows of 20 px need 100; with an 84 px panel, 2 px borders and no scrollbar the
                // inner area is 80, so 20 px are missing.
                hSpaceFreeSize = gridHeightNeeded - (panel1.Size.Height - 2 * SystemInformation.Border3DSize.Height - grd_h_scroll_heigth);

                // The panel only ever grows here; when the grid already fits, nothing changes.
                // panel1, the splitter and panel2 move by the same amount, so the total height
                // stays the same.
                if (hSpaceFreeSize > 0)
                {
                    Size sizePanel1 = new Size(panel1.Size.Width, panel1.Size.Height);
                    Point locSplitter = new Point(splitter.Location.X, splitter.Location.Y);
                    Size sizePanel2 = new Size(panel2.Size.Width, panel2.Size.Height);

                    sizePanel1.Height += hSpaceFreeSize;
                    locSplitter.Y += hSpaceFreeSize;
                    sizePanel2.Height -= hSpaceFreeSize;

                    panel1.Size = sizePanel1;
                    splitter.Location = locSplitter;
                    panel2.Size = sizePanel2;
                }
            }            
        }

        /// <summary>
        /// Force repaint after moving splitter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void splitter_Move(object sender, EventArgs e)
        {
            // panel1 is repainted after each splitter move, so the grid is redrawn at its new
            // size.
            panel1.Refresh();
        }

        void OnHorizontalScollbarMoved(object sender, HorizontalScrollBarMovedEventArgs e)
        {    
        }






        /// <summary>
        /// Passes the focused cursor on to the sweeps.
        /// </summary>
        /// <param name="args">The cursor that got the focus.</param>
        private void cursorBar_GotFocus(Velteto.BodeAnalyzer.Controls.CursorBar.CursorEventArgs args)
        {
            // The focused cursor is passed to every Bode and Smith chart of both traces; the polar
            // and Nyquist charts are not told.
            for (int i = 0; i < chartSweep.Length; i++)
            {
                chartSweep[i].SetFocus(args.CursorNumber);                
            }
            for (int i = 0; i < chartSweepSmith.Length; i++)
            {
                chartSweepSmith[i].SetFocus(args.CursorNumber);                
            }
        }

        void cursorBar_CursorMoved(Velteto.BodeAnalyzer.Controls.CursorBar.CursorEventArgs args)
        {            
            // p stays -1 when the visible sweep is of none of the types handled below and the move
            // came from the mouse, and that value is passed on to UpdateCursorGrid.
            double p = -1; // position of the cursor line in the chart

            //If the CursorPosition is equal to -1, it means that keyboard has been used for moving the cursor.
            //Therefore there is no point for a cursor bar to position itself.
            BaseSweep sweep = GetRelevantVisibleBaseSweepForCursorBar();
            if (args.Position < 0)
            {
                // For a keyboard move, the target is computed from the cursor's current place:
                // RIGHT maps to an upward step and any other direction to a downward step, and
                // Shift is passed through to change the step.
                p = CalculateCursorMoveTarget(args.CursorNumber, args.CursorMoveDirection == CursorBar.CursorMoveDirection.RIGHT ? BaseSweep.MoveDirection.Up : BaseSweep.MoveDirection.Down, args.ShiftKeyPressed);                
            }            
            
            else if (sweep is ChartSweep)
            {
                int subset = 0;
                
                Rectangle rectPlot = sweep.GetRectAxis();
                // args.Position is relative to the cursor bar, so the plot's left edge is added to
                // get the chart pixel that GetXYFromPoint turns into a data value; only the X
                // value, the frequency, is used.
                int currentPosition = args.Position + rectPlot.Left;
                
                double[] values = sweep.GetXYFromPoint(new Point(currentPosition, 0), subset);

                p = values[0];
                if (args.ShiftKeyPressed)
                {
                    // With Shift held, the frequency snaps to the nearest measured point in the
                    // direction of the move; a move without a left or right direction searches
                    // either way.
                    BaseSweep.MoveDirection m = BaseSweep.MoveDirection.UpOrDown;
                    if (args.CursorMoveDirection == CursorBar.CursorMoveDirection.LEFT)
                    {
                        m = BaseSweep.MoveDirection.Left;
                    }
                    else if (args.CursorMoveDirection == CursorBar.CursorMoveDirection.RIGHT)
                    {
                        m = BaseSweep.MoveDirection.Right;
                    }

                    p = (sweep as ChartSweep).GetNextReallyAvailableFrequencyInChart(p, m);
                }
            }



            else if (sweep is ChartSweepSmith || sweep is ChartSweepPolar || sweep is ChartSweepNyquist)
            {
                double cursorBarSize = cursorBar.ActiveAreaSize.Width;
                double x = args.Position;
                double freqRange = Math.Abs(sweepSettings.StartFrequency - sweepSettings.StopFrequency);
                // Smith, polar and Nyquist charts have no frequency axis, so the bar's width maps
                // linearly onto the sweep's frequency span, starting at the lower end whichever
                // way start and stop are ordered. Example: start 10, stop 1010, width 500 and x
                // 250 give 1000/500*250 + 10 = 510.
                p = ((freqRange / cursorBarSize) * x) + Math.Min(sweepSettings.StartFrequency, sweepSettings.StopFrequency);                
            }            
            
            UpdateCursorGrid(args.CursorNumber, p);
        }
        
        /// <summary>
        /// Returns 17 strings in three blocks: 0 to 5 for cursor 1, 6 to 11 for cursor 2, and 12 to
        /// 16 for the cursor cells with id -1. Each block holds the frequency, then the main and
        /// second values for trace 0, then those for trace 1; the first two blocks end with the
        /// cursor colour. Slots that are not filled stay null.
        /// </summary>
        public string[] getCursorAsString()
        {
            string[] external = new string[17];

            // LINE1
            var lineStyle1 = GetTraceSettings(1)
                .StyleHandler.CursorStyles.First(cc => cc.CursorId == 0);

            var c1 = this.cellManager.CursorCells.First(cc => cc.CursorId == 0);
            // When cursor 1's header checkbox is not ticked, its whole block stays null.
            if ((c1.Head as CellCheckBox).Checked)
            {
                // FREQUENZ
                if (c1.Frequency != null && c1.Frequency.Value != null)
                    external[0] = (c1.Frequency.Value)?.ToString();
                if (c1.TraceCells.Any(tc => tc.TraceId == 0))
                {
                    var firstTraceCells = c1.TraceCells.First(c => c.TraceId == 0);
                    // A trace with only a main value writes it into the second slot of its pair,
                    // leaving the first slot null, so single values always appear at the same
                    // index (2, 4, 8, 10, 14 or 16).
                    if (firstTraceCells.Second == null)
                    {
                        external[2] = (firstTraceCells.Main.Value)?.ToString();
                    }
                    else
                    {
                        external[1] = (firstTraceCells.Main.Value)?.ToString();
                        external[2] = (firstTraceCells.Second.Value)?.ToString();
                    }
                }
                if (c1.TraceCells.Any(tc => tc.TraceId == 1))
                {
                    var secondTraceCells = c1.TraceCells.First(c => c.TraceId == 1);
                    if (secondTraceCells.Second == null)
                    {
                        external[4] = (secondTraceCells.Main.Value)?.ToString();
                    }
                    else
                    {
                        external[3] = (secondTraceCells.Main.Value)?.ToString();
                        external[4] = (secondTraceCells.Second.Value)?.ToString();
                    }
                }

                // The colour comes from trace 1's cursor style, not from the grid.
                external[5] = ((LineStyleSettings)lineStyle1).Color.ToString();
            }

            // LINE 2

            var lineStyle2 = GetTraceSettings(1)
                .StyleHandler.CursorStyles.First(cc => cc.CursorId == 1);

            var c2 = this.cellManager.CursorCells.First(cc => cc.CursorId == 1);
            if ((c2.Head as CellCheckBox).Checked)
            {
                // FREQUENZ
                if (c2.Frequency != null && c2.Frequency.Value != null)
                    external[6] = (c2.Frequency.Value)?.ToString();
                if (c2.TraceCells.Any(tc => tc.TraceId == 0))
                {
                    var firstTraceCells = c2.TraceCells.First(c => c.TraceId == 0);
                    if (firstTraceCells.Second == null)
                    {
                        external[8] = (firstTraceCells.Main.Value)?.ToString();
                    }
                    else
                    {
                        external[7] = (firstTraceCells.Main.Value)?.ToString();
                        external[8] = (firstTraceCells.Second.Value)?.ToString();
                    }
                }
                if (c2.TraceCells.Any(tc => tc.TraceId == 1))
                {
                    var secondTraceCells = c2.TraceCells.First(c => c.TraceId == 1);
                    if (secondTraceCells.Second == null)
                    {
                        external[10] = (secondTraceCells.Main.Value)?.ToString();
                    }
                    else
                    {
                        external[9] = (secondTraceCells.Main.Value)?.ToString();
                        external[10] = (secondTraceCells.Second.Value)?.ToString();
                    }
                }

                external[11] = ((LineStyleSettings)lineStyle2).Color.ToString();
            }


            // LINE3

            var c3 = this.cellManager.CursorCells.First(cc => cc.CursorId == -1);

            // The id -1 block is filled only when both cursors are ticked, and it carries no
            // colour.
            if ((c1.Head as CellCheckBox).Checked && (c2.Head as CellCheckBox).Checked)
            {
                // FREQUENZ
                if (c3.Frequency != null && c3.Frequency.Value != null)
                    external[12] = (c3.Frequency.Value)?.ToString();
                if (c3.TraceCells.Any(tc => tc.TraceId == 0))
                {
                    var firstTraceCells = c3.TraceCells.First(c => c.TraceId == 0);
                    if (firstTraceCells.Second == null)
                    {
                        external[14] = (firstTraceCells.Main.Value)?.ToString();
                    }
                    else
                    {
                        external[13] = (firstTraceCells.Main.Value)?.ToString();
                        external[14] = (firstTraceCells.Second.Value)?.ToString();
                    }
                }
                if (c3.TraceCells.Any(tc => tc.TraceId == 1))
                {
                    var secondTraceCells = c3.TraceCells.First(c => c.TraceId == 1);
                    if (secondTraceCells.Second == null)
                    {
                        external[16] = (secondTraceCells.Main.Value)?.ToString();
                    }
                    else
                    {
                        external[15] = (secondTraceCells.Main.Value)?.ToString();
                        external[16] = (secondTraceCells.Second.Value)?.ToString();
                    }
                }
            }

            return external;
        }

        /// <summary>
        /// Takes a 1-based trace number and finds its signal among the cursor-relevant signals,
        /// then returns the base sweep that chartMapper assigns to the trace and that signal's
        /// subset. An unmatched trace gives a null sweep and subset 0.
        /// </summary>
        private void GetBaseSweepAndSubsetByTrace(int traceNumber, out BaseSweep sweep, out int subset)
        {
            List<ChartSignal> sweepSignals = GetCursorRelevantBaseSweepSignals();
            for (int i = 0;i < sweepSignals.Count; i++)
            {
                if (traceNumber == sweepSignals[i].TraceNumber)
                {
                    int index = chartMapper.GetBaseSweepIndex(traceNumber);
                    subset = sweepSignals[i].Subset;
                    sweep = this.baseSweep[index];
                    return;
                }
            }
            sweep = null;
            subset = 0;
        }

        /// <summary>
        /// Returns -1 when no signal matches the sweep and subset.
        /// </summary>
        private int GetTraceByBaseSweepAndSubset(BaseSweep sweep, int subset)
        {
            List<ChartSignal> sweepSignals = GetCursorRelevantBaseSweepSignals();            
            for (int i = 0; i < sweepSignals.Count; i++)
            {
                // This returns the first trace number, 1 or 2, whose mapped base sweep is the
                // given one and whose signal has the requested subset.
                for (int j = 1; j <= 2; j++)
                {
                    if (baseSweep[chartMapper.GetBaseSweepIndex(j)] == sweep && sweepSignals[i].TraceNumber == j && sweepSignals[i].Subset == subset)
                    {
                        return j;
                    }
                }
            }
            return -1;
        }


        public ThresholdsProvider Thresholds
        {
            get { return m_Thresholds; }
            set { m_Thresholds = value; }
        }

        public void UpdateCursorFrequencyByValue(int cursorId, BaseSweep sweep, int subset, double value)
        {
            // The cursor is picked by its CursorId; First throws if no cursor cells carry that id.
            UpdateCursorFrequencyByValue(cellManager.CursorCells.First(c => c.CursorId == cursorId).Frequency, sweep, subset, value);
        }

        /// <summary>
        /// Updated the cursor for a trace grid index with the given value.
        /// </summary>        
        /// <param name="cell">The grid cell of the cursor that holds the value.</param>
        /// <param name="sweep">The sweep in which the value is looked up.</param>
        /// <param name="subset">The subset of the sweep.</param>
        /// <param name="value">The value that represents the trace and has to be looked up through a cursor in the graphs.</param>
        public void UpdateCursorFrequencyByValue(Cell cell, BaseSweep sweep, int subset, double value)
        {            
            double currentValue = value;
            // The cursor cells are stored in the cell's Tag; all lookups below go through them.
            CursorGridCells cursor = cell.Tag as CursorGridCells;
            try
            {
                double currentPosition;
                // The search starts at the cursor's current X value when that cursor is shown, and
                // at 0 when it is hidden.
                if (bShowCursor[cursor.CursorId] == false)
                    currentPosition = 0;
                else
                    currentPosition = this.mmCursorXValues[cursor.CursorId];

                double resultFreq = double.NaN;

                (cell.Value as CellValue).Value = value;
                if (sweep is ChartSweep)
                {
                    ChartSweep bodeSweep = (ChartSweep)sweep;
                    // The search first looks for the next match after the current position. If
                    // that fails it searches again without a start position, and only if both fail
                    // does it give up.
                    resultFreq = bodeSweep.FindFrequencyOfNext(subset, currentValue, currentPosition, this.Thresholds.Linear, this.Thresholds.Log);
                    if (double.IsNaN(resultFreq))
                    {
                        resultFreq = bodeSweep.FindFrequencyOfNext(subset, currentValue, this.Thresholds.Linear, this.Thresholds.Log);
                        if (double.IsNaN(resultFreq))
                            throw new Exception("value not found");
                    }
                }
                else if (sweep is BaseSweepPolar)
                {
                    // The trace is found from the edited cell; its Main cell selects the first
                    // quantity of the chart (magnitude for polar, real part for Smith) and any
                    // other cell selects the second (angle in degrees, or imaginary part).
                    TraceGridCells trace = cursor.TraceCells.First(t => t.TraceId == cursor.GeTraceIdForCell(cell));
                    BaseSweep.FindProperty property;
                    BaseSweepPolar polarSweep = (BaseSweepPolar)sweep;
                    double threshold;
                    if (sweep is ChartSweepPolar)
                    {
                        if (cell == trace.Main)
                            property = BaseSweep.FindProperty.Abs;
                        else
                            property = BaseSweep.FindProperty.ArgDeg;
                        threshold = this.Thresholds.Polar;
                    }
                    else if (sweep is ChartSweepSmith)
                    {
                        if (cell == trace.Main)
                            property = BaseSweep.FindProperty.Real;
                        else
                            property = BaseSweep.FindProperty.Imag;
                        // Smith values are searched in normalized form, so the typed value is
                        // divided by the reference resistance first. Example: 100 with a 50 ohm
                        // reference searches for 2.
                        currentValue /= sweepSettings.ReferenceResistance;
                        threshold = this.Thresholds.Smith;
                    }
                    else
                        throw new Exception("chart type can not be handled");
                    resultFreq = polarSweep.FindFrequencyOfNext(subset, currentValue, property, currentPosition, threshold);
                    if (double.IsNaN(resultFreq))
                    {
                        resultFreq = polarSweep.FindFrequencyOfNext(subset, currentValue, property, threshold);
                        if (double.IsNaN(resultFreq))
                            throw new Exception("value not found");
                    }
                }
                else if (sweep is ChartSweepNyquist)
                {
                    TraceGridCells trace = cursor.TraceCells.First(t => t.TraceId == cursor.GeTraceIdForCell(cell));
                    ChartSweepNyquist nyquistSweep = (ChartSweepNyquist)sweep;
                    BaseSweep.FindProperty property;
                    if (cell == trace.Main)
                        property = BaseSweep.FindProperty.Real;
                    else
                        property = BaseSweep.FindProperty.Imag;
                    // Nyquist values are searched as real or imaginary parts with their own
                    // threshold, using the same two-step search.
                    resultFreq = nyquistSweep.FindFrequencyOfNext(subset, currentValue, property, currentPosition, this.Thresholds.Nyquist);
                    if (double.IsNaN(resultFreq))
                    {
                        resultFreq = nyquistSweep.FindFrequencyOfNext(subset, currentValue, property, this.Thresholds.Nyquist);
                        if (double.IsNaN(resultFreq))
                            throw new Exception("value not found");
                    }
                }
                // If the sweep matches none of the branches, including when it is null, resultFreq
                // stays NaN and is passed on as is.
                this.UpdateCursorGrid(cursor.CursorId, resultFreq);

            }
            catch
            {
                // Every exception raised in the block ends here, including the "value not found"
                // ones, and is shown as a message instead of being passed to the caller.
                MessageBox.Show("The value could not be found in the visible field.", "Value not found",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }

        public void UpdateCursorFrequencyByValue(Cell cell, double value)
        {
            BaseSweep sweep;
            int subset;
            // Trace ids in the grid start at 0 while trace numbers start at 1, so 1 is added
            // before the sweep and subset lookup.
            this.GetBaseSweepAndSubsetByTrace(((cell.Tag as CursorGridCells).GeTraceIdForCell(cell) + 1), out sweep, out subset);
            UpdateCursorFrequencyByValue(cell, sweep, subset, value);
        }

        /// <summary>
        /// Performs the cursor jump for the value in the passed cell.
        /// </summary>
        /// <param name="cell">The grid cell where the user typed in a value.</param>
        public void CursorJumpToNext(Cell cell)
        {
            // The value is read from the cell's CellValue, so the cell must already hold one.
            UpdateCursorFrequencyByValue(cell, (cell.Value as CellValue).Value);
        }

        /// <summary>
        /// Converts the value of a cell with a SpecialDoubleConverter to double.
        /// </summary>
        /// <param name="cell">The grid cell to be converted.</param>
        /// <returns>The value of the cell.</returns>
        private double GetCursorCellValue(Cell cell)
        {
            if (cell.Value != null)
            {
                if (cell.Value is CellValue)
                {
                    // A CellValue is returned directly; any other value is parsed from its text.
                    return (cell.Value as CellValue).Value;
                }

                var spDConv = new SpecialDoubleConverter("0.000", System.String.Empty, true, true);
                return (double)spDConv.ConvertFromString(cell.Value.ToString());
            }

            // An empty cell gives NaN, not zero.
            return double.NaN;
        }



    }
}
