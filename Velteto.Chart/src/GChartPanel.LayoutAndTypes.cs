/*
 * Computes where a chart cursor should move, reports whether a cursor's grid checkbox is ticked,
 * and lays out one or two sweep charts below the cursor panel inside panel2. SetupPanels reads
 * sweepSettings.DiagramCount and the runtime types in baseSweep[0] and baseSweep[1] to size and
 * place the charts. It then points both sweepTraceSettings entries at the charts in use, resizes
 * the cursor slide bar, refreshes cursors and updates chartMapper. OnDiagramChanged swaps the
 * chart instance held for one trace but does no layout; the Resize handler does that by calling
 * SetupPanels. Small nested types record which grid cells belong to each cursor and trace.
 */
namespace Velteto.Chart
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;

  using Velteto.BodeAnalyzer.UI.Converter;

  using Velteto.BodeAnalyzer.BodeCommon;
  using Velteto.BodeAnalyzer.Controls;

  public partial class GChartPanel : UserControl, IChartPanel
  {
    /// <summary>
    /// Cursor 0 reads mCursor1XValue and any other index reads mCursor2XValue. With shift held the
    /// cursor snaps to the neighbouring sweep frequency. Otherwise it steps by the CursorOffset
    /// fraction and is clamped to the start–stop range.
    /// </summary>
    public double CalculateCursorMoveTarget(int cursor, BaseSweep.MoveDirection direction, bool shiftPressed = false)
    {
      double currentFreq = cursor == 0 ? this.mCursor1XValue : this.mCursor2XValue;
      double newFreq;

      if (shiftPressed)
      {
        if (direction == BaseSweep.MoveDirection.Right)
        {
          // Takes the first entry in list order that lies above the current value, and the
          // mirrored branch takes the last entry below it. If no entry qualifies, the double
          // default of 0 is returned.
          newFreq = this.sweepSettings.Frequencies.FirstOrDefault(f => f > currentFreq);
        }
        else
        {
          newFreq = this.sweepSettings.Frequencies.LastOrDefault(f => f < currentFreq);
        }

        // A result of 0 means there is no neighbour in that direction, so the cursor goes to the
        // sweep end it was moving toward. This value is not passed through the clamp further down.
        if (newFreq <= 0)
        {
          newFreq = direction == BaseSweep.MoveDirection.Right ? this.sweepSettings.StopFrequency : this.sweepSettings.StartFrequency;
        }
      }
      else
      {
        double cursorFrequencyOffset = Velteto.BodeAnalyzer.BodeCommon.CommonSettings.Instance.CursorOffset;

        if (direction == BaseSweep.MoveDirection.Right)
        {
          if (this.sweepSettings.SweepMode == ChartConstantsEnums.SweepModeLinLog.Linear)
          {
            // Linear step is a fixed share of the span. For example, start 100, stop 1100 and
            // offset 0.01 give a step of 10, so 500 moves to 510.
            newFreq = currentFreq + (this.sweepSettings.StopFrequency - this.sweepSettings.StartFrequency) * cursorFrequencyOffset;
          }
          else
          {
            newFreq = MathExtensions.LogLinDelta(currentFreq, cursorFrequencyOffset, this.sweepSettings.StartFrequency, this.sweepSettings.StopFrequency);
          }
        }
        else
        {
          if (this.sweepSettings.SweepMode == ChartConstantsEnums.SweepModeLinLog.Linear)
          {
            newFreq = currentFreq - (this.sweepSettings.StopFrequency - this.sweepSettings.StartFrequency) * cursorFrequencyOffset;
          }
          else
          {
            newFreq = MathExtensions.LogLinDelta(currentFreq, -cursorFrequencyOffset, this.sweepSettings.StartFrequency, this.sweepSettings.StopFrequency);
          }
        }

        // Keeps stepped results inside the sweep range. For example, with the numbers above, a
        // cursor at 1095 stepping right gives 1105 and is set to 1100.
        if (newFreq < this.sweepSettings.StartFrequency)
        {
          newFreq = this.sweepSettings.StartFrequency;
        }
        else if (newFreq > this.sweepSettings.StopFrequency)
        {
          newFreq = this.sweepSettings.StopFrequency;
        }
      }

      return newFreq;
    }

    public void FocusingSliderCursor(int cursor)
    {
      this.cursorBar.FocusCursor(cursor);
    }

    public void UnFocusingAllSliderCursors()
    {
      this.cursorBar.UnFocusAllCursors();
    }

    #region Events

    public delegate void TestCursorChangedEventHandler(object sender, int index, double value, bool enabled);

    #endregion

    /// <summary>
    /// Finds the grid row for this cursor id and reports its head checkbox state. It returns false
    /// if no row exists. If Head is not a CellCheckBox, the 'as' cast yields null and the
    /// dereference throws. That exception, like any other, is caught and turned into false.
    /// </summary>
    public bool GridCursorChecked(int cursor)
    {
      try
      {
        var cellCursors = this.cellManager.CursorCells.FirstOrDefault(cc => cc.CursorId == cursor);

        if (cellCursors != null)
        {
          return (cellCursors.Head as SourceGrid.CellCheckBox).Checked;
        }

        return false;
      }
      catch
      {
        return false;
      }
    }

    #region Layout

    public enum CursorCalculations
    {
      Disabled,
      C1Method,
      C2Method
    }

    /// <summary>
    /// Same members as SweepType plus LevelShapes.
    /// </summary>
    public enum GChartPanelType
    {
      Sweep,
      SweepSmith,
      SweepPolar,
      SweepNyquist,
      LevelShapes
    }

    public enum SweepType
    {
      Sweep,
      SweepSmith,
      SweepPolar,
      SweepNyquist
    }

    /// <summary>
    /// Pairs a raw value with its display text. ToString returns FormatedValue, so wherever this
    /// object is shown as text the formatted string appears, or nothing if it was never set.
    /// </summary>
    class CellValue
    {
      public double Value;
      public string FormatedValue;
      public SpecialDoubleConverter Converter;

      public override string ToString()
      {
        return FormatedValue;
      }
    }

    /// <summary>
    /// Handle the event message from the context menu.
    /// </summary>
    class CursorJumpToNextHandler
    {
      /// <summary>
      /// The cell and panel are captured once, so the menu entry always acts on the cell it was
      /// built for.
      /// </summary>
      private SourceGrid.Cell cell;
      private GChartPanel panel;
      public CursorJumpToNextHandler(SourceGrid.Cell cell, GChartPanel panel)
      {
        this.cell = cell;
        this.panel = panel;
      }

      /// <summary>
      /// Retrun the event handler
      /// </summary>
      public EventHandler GetEventHandler()
      {
        return new EventHandler(JumpToNext);
      }

      /// <summary>
      /// Return the current tag for the context menu.
      /// </summary>
      public object GetTag()
      {
        // Packs the menu command id together with a new handler delegate into an object array for
        // the context menu tag.
        return new object[] { SourceGrid.GridContextMenu.JumpToNext, this.GetEventHandler() };
      }

      public void JumpToNext(object sender, EventArgs e)
      {
        // While the cell is being edited, the first invocation only ends the edit
        // (EndEdit(false)). A later invocation is needed to actually jump.
        if (this.cell.IsEditing)
        {
          this.cell.EndEdit(false);
        }
        else
        {
          panel.CursorJumpToNext(cell);
        }
      }
    }

    class TraceGridCells
    {
      public int TraceId;
      public SourceGrid.Cell Main;
      public SourceGrid.Cell Second;
      public SourceGrid.Cell PM;
      public SourceGrid.Cell Info;
    }

    #region Cell Manager

    /// <summary>
    /// Holds the grid cells of one cursor: its head and frequency cells, plus one TraceGridCells
    /// row per trace.
    /// </summary>
    class CursorGridCells
    {
      public int CursorId;
      public SourceGrid.Cell Head;
      public SourceGrid.Cell Frequency;

      public int GeTraceIdForCell(SourceGrid.Cell cell)
      {
        // Compares cells by reference against all four cells of each trace row and returns the
        // first matching row's TraceId, or -1 when the cell belongs to no trace of this cursor.
        var trace = TraceCells.FirstOrDefault(tc => tc.Main == cell || tc.Second == cell || tc.PM == cell || tc.Info == cell);

        if (trace != null)
        {
          return trace.TraceId;
        }

        return -1;
      }

      public List<TraceGridCells> TraceCells = new List<TraceGridCells>();
    }

    class CellManager
    {
      public List<CursorGridCells> CursorCells = new List<CursorGridCells>();
    }

    #endregion

    /// <summary>
    /// With initCharts true, the visible charts also get InitChart, annotation merging and an
    /// update request after placement. Otherwise only geometry and visibility change.
    /// </summary>
    public void SetupPanels(bool initCharts)
    {
      Point p = this.panel2.Location;

      int height = this.cursorBar.Height;
      int signalBarOffset = 3;
      // The available chart area is panel2 minus the cursor panel's height as it was before the
      // next line resizes it to the cursor bar's height. ch then holds the new height and is used
      // as the charts' top offset.
      var size = new Size(this.panel2.Size.Width, this.panel2.Size.Height - this.cursorPanel.Height);
      this.cursorPanel.Size = new Size(this.panel2.Size.Width, height);
      Rectangle rg = Rectangle.Empty;
      var ch = this.cursorPanel.Height;

      switch (this.sweepSettings.DiagramCount)
      {
        case 1:
          int traceNum;
          // Trace 0 is shown when Trace1 or Both is selected, or when there is no second chart.
          // Only a Trace2-only selection with a second chart present shows trace 1, and the other
          // chart is hidden.
          if (this.sweepSettings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Trace1 || this.sweepSettings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Both || this.baseSweep[1] == null)
          {
            traceNum = 0;
            if (this.baseSweep[1] != null)
            {
              this.baseSweep[1].Visible = false;
            }
          }
          else
          {
            traceNum = 1;
            this.baseSweep[0].Visible = false;
          }

          // Smith, polar and Nyquist charts are shifted right by mSmithOffsetFactorX and made 20
          // pixels narrower. The graph rectangle is shifted by the same offset so it is given in
          // panel coordinates.
          if (this.baseSweep[traceNum] is ChartSweepSmith
            || this.baseSweep[traceNum] is ChartSweepPolar
            || this.baseSweep[traceNum] is ChartSweepNyquist)
          {
            this.baseSweep[traceNum].Location = new Point(mSmithOffsetFactorX, ch);
            this.baseSweep[traceNum].Size = new Size(size.Width - 20 - (2 * SystemInformation.Border3DSize.Width), size.Height - (2 * SystemInformation.Border3DSize.Height) - 3);

            // IsTraceNumber is one-based, so subtracting 1 gives the updater's zero-based trace
            // index.
            this.ChartUpdater.RequestUpdate(this.baseSweep[traceNum].IsTraceNumber - 1, true);
            rg = this.baseSweep[traceNum].GetRectGraph();
            rg = new Rectangle(rg.X + mSmithOffsetFactorX, rg.Y, rg.Width, rg.Height);
          }
          else
          {
            this.baseSweep[traceNum].Location = new Point(0, ch);

            this.baseSweep[traceNum].Height = size.Height - (2 * SystemInformation.Border3DSize.Height);
            this.baseSweep[traceNum].Width = size.Width - (2 * SystemInformation.Border3DSize.Width);
            rg = this.baseSweep[traceNum].GetRectGraph();
          }

          this.baseSweep[traceNum].Visible = true;

          if (initCharts)
          {
            this.baseSweep[traceNum].InitChart();
            if (this.baseSweep[0] != null && this.baseSweep[1] != null)
            {
              this.MergeAnnotations();
            }

            this.ChartUpdater.RequestUpdate(this.baseSweep[traceNum].IsTraceNumber - 1, true);
          }

          // In single-diagram mode both trace settings share the one visible chart.
          this.sweepTraceSettings[0].BaseSweep = this.baseSweep[traceNum];
          this.sweepTraceSettings[1].BaseSweep = this.baseSweep[traceNum];
          this.cursorPanel.Location = new Point(0, signalBarOffset);
          break;

        case 2:
          // For this layout a Nyquist chart counts as a plain sweep, while anything derived from
          // BaseSweepPolar counts as a polar-style chart.
          bool isSweep0 = (this.baseSweep[0] is ChartSweep) || (this.baseSweep[0] is ChartSweepNyquist);
          bool isSweep1 = (this.baseSweep[1] is ChartSweep) || (this.baseSweep[1] is ChartSweepNyquist);
          bool isSmith0 = this.baseSweep[0] is BaseSweepPolar;
          bool isSmith1 = this.baseSweep[1] is BaseSweepPolar;

          // Two sweeps are stacked in equal halves, the second placed directly below the first's
          // height plus ch.
          if (isSweep0 && isSweep1 != false)
          {
            this.baseSweep[0].Location = new Point(0, ch);
            this.baseSweep[0].Height = size.Height / 2 - SystemInformation.Border3DSize.Height;
            this.baseSweep[0].Width = size.Width - (2 * SystemInformation.Border3DSize.Width);
            this.baseSweep[1].Location = new Point(p.X, this.baseSweep[0].Height + ch);
            this.baseSweep[1].Height = size.Height / 2 - SystemInformation.Border3DSize.Height;
            this.baseSweep[1].Width = size.Width - (2 * SystemInformation.Border3DSize.Width);
            rg = this.baseSweep[0].GetRectGraph();
          }
          else if (isSweep0 && isSmith1 != false)
          {
            this.baseSweep[0].Location = new Point(0, ch);
            this.baseSweep[0].Height = size.Height / 2 - (2 * SystemInformation.Border3DSize.Height);
            this.baseSweep[0].Width = size.Width - (2 * SystemInformation.Border3DSize.Width);
            this.baseSweep[0].Visible = true;

            // The top sweep is sized first so that its graph rectangle can be measured. The polar
            // chart below then takes that rectangle's X offset and width and lines up with the
            // plotted area.
            Rectangle rgs0 = this.baseSweep[0].GetRectGraph();

            this.baseSweep[1].Location = new Point(p.X + rgs0.X, this.baseSweep[0].Height + ch);
            this.baseSweep[1].Height = (size.Height / 2) - (2 * SystemInformation.Border3DSize.Height) - 3;
            this.baseSweep[1].Width = rgs0.Width;

            rg = this.baseSweep[0].GetRectGraph();
          }
          else if (isSweep1 && isSmith0 != false)
          {
            // Mirror of the previous case: the sweep occupies the lower half and the polar chart
            // on top is aligned to the sweep's graph rectangle.
            this.baseSweep[1].Location = new Point(p.X, (size.Height / 2) + ch);
            this.baseSweep[1].Height = (size.Height / 2) - (2 * SystemInformation.Border3DSize.Height);
            this.baseSweep[1].Width = size.Width - (2 * SystemInformation.Border3DSize.Width);
            this.baseSweep[1].Visible = true;

            Rectangle rgs1 = this.baseSweep[1].GetRectGraph();

            this.baseSweep[0].Location = new Point(p.X + rgs1.X, ch);
            this.baseSweep[0].Height = (size.Height / 2) - (2 * SystemInformation.Border3DSize.Height) - 3;
            this.baseSweep[0].Width = rgs1.Width;

            rg = this.baseSweep[1].GetRectGraph();
          }
          else if (isSmith1)
          {
            // Two polar-style charts are stacked with the Smith offset. Any other combination
            // leaves both charts where they were, but they are still made visible and assigned to
            // the trace settings.
            if (isSmith0)
            {
              this.baseSweep[0].Location = new Point(mSmithOffsetFactorX, ch);
              this.baseSweep[0].Height = size.Height / 2 - (2 * SystemInformation.Border3DSize.Height) - 3;
              this.baseSweep[0].Width = size.Width - 20;
              this.baseSweep[1].Location = new Point(p.X + mSmithOffsetFactorX, this.baseSweep[0].Height + ch);
              this.baseSweep[1].Height = size.Height / 2 - (2 * SystemInformation.Border3DSize.Height) - 3;
              this.baseSweep[1].Width = size.Width - 20;
              rg = this.baseSweep[1].GetRectGraph();
              rg = new Rectangle(rg.X + mSmithOffsetFactorX, rg.Y, rg.Width, rg.Height);
            }
          }

          this.sweepTraceSettings[0].BaseSweep = this.baseSweep[0];
          this.sweepTraceSettings[1].BaseSweep = this.baseSweep[1];

          this.baseSweep[0].Visible = true;
          this.baseSweep[1].Visible = true;

          if (initCharts)
          {
            this.baseSweep[0].InitChart();
            this.baseSweep[1].InitChart();
            this.MergeAnnotations();
          }

          this.cursorPanel.Location = new Point(0, signalBarOffset);
          break;

        // Any diagram count other than 1 or 2 hides both charts and skips the chart-specific
        // steps.
        default:
          this.baseSweep[0].Visible = false;
          if (this.baseSweep[1] != null)
          {
            this.baseSweep[1].Visible = false;
          }

          break;
      }

      // Runs after the charts have their final sizes, so the slide bar and cursors are computed
      // against the new geometry.
      this.ResizeCursorSlideBar();

      for (int i = 0; i < 2; i++)
      {
        // Cursor i is refreshed unless both charts exist and both report that cursor as disabled.
        // For example, if only baseSweep[1] disables cursor 0, cursor 0 is still updated.
        if (this.baseSweep[0] == null || !this.baseSweep[0].IsCursorDisabled(i) ||
            this.baseSweep[1] == null || !this.baseSweep[1].IsCursorDisabled(i))
        {
          this.UpdateCursor(i);
        }
      }
      this.chartMapper.Update();
      this.Validate();
    }

    /// <summary>
    /// TraceNumber is one-based. The outgoing chart is removed from panel2 and the prepared
    /// instance for the new type is added in its place. In effect the target depends only on the
    /// new chart type: polar, plain sweep, Smith or Nyquist each map to their own per-trace array.
    /// </summary>
    private void OnDiagramChanged(object sender, DiagramChangedEventArgs e)
    {
      int traceIndex = e.TraceNumber - 1;

      if (this.baseSweep[traceIndex] != null)
      {
        this.panel2.Controls.Remove(this.baseSweep[traceIndex]);
      }

      // If the old and new types form no listed pair, such as an unchanged type, the slot keeps
      // its current chart. That same chart is removed and then added back.
      if (e.OldChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequency &
          e.NewChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar)
      {
        this.baseSweep[traceIndex] = this.chartSweepPolar[traceIndex];
      }
      else if (e.OldChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar &
        e.NewChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequency)
      {
        this.baseSweep[traceIndex] = this.chartSweep[traceIndex];
      }
      else if (e.OldChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequency &
          e.NewChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith)
      {
        this.baseSweep[traceIndex] = this.chartSweepSmith[traceIndex];
      }
      else if (e.OldChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith &
       e.NewChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequency)
      {
        this.baseSweep[traceIndex] = this.chartSweep[traceIndex];
      }
      else if (e.OldChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar &
        e.NewChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith)
      {
        this.baseSweep[traceIndex] = this.chartSweepSmith[traceIndex];
      }
      else if (e.OldChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith &
       e.NewChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar)
      {
        this.baseSweep[traceIndex] = this.chartSweepPolar[traceIndex];
      }

      //Nyquist
      if (e.OldChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist &
          e.NewChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar)
      {
        this.baseSweep[traceIndex] = this.chartSweepPolar[traceIndex];
      }
      else if (e.OldChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist &
       e.NewChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequency)
      {
        this.baseSweep[traceIndex] = this.chartSweep[traceIndex];
      }
      else if (e.OldChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist &
       e.NewChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith)
      {
        this.baseSweep[traceIndex] = this.chartSweepSmith[traceIndex];
      }
      else if (e.OldChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith &
       e.NewChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist)
      {
        this.baseSweep[traceIndex] = this.chartSweepNyquist[traceIndex];
      }
      else if (e.OldChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar &
        e.NewChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist)
      {
        this.baseSweep[traceIndex] = this.chartSweepNyquist[traceIndex];
      }
      else if (e.OldChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequency &
        e.NewChartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist)
      {
        this.baseSweep[traceIndex] = this.chartSweepNyquist[traceIndex];
      }


      this.panel2.Controls.Add(this.baseSweep[traceIndex]);
      // Only the slot and the trace settings are updated here. Position, size and InitChart come
      // from a later SetupPanels.
      this.sweepTraceSettings[traceIndex].BaseSweep = this.baseSweep[traceIndex];
    }

    private void GChartPanel_Resize(object sender, EventArgs e)
    {
      // Every resize reruns the full layout with chart initialisation and then refreshes all
      // cursors.
      this.SetupPanels(true);
      this.UpdateCursors();
    }

    #endregion

    /// <summary>
    /// Every threshold is 0 in this base class. Subclasses override the properties they need per
    /// chart kind.
    /// </summary>
    public class ThresholdsProvider
    {
      public virtual double Linear { get { return 0; } }
      public virtual double Log { get { return 0; } }
      public virtual double Polar { get { return 0; } }
      public virtual double Smith { get { return 0; } }
      public virtual double Nyquist { get { return 0; } }
    }

    /// <summary>
    /// Releases designer-created components only when disposing from managed code, then lets the
    /// base control finish.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Font-based auto-scaling uses a 6 by 13 base unit. Layout is suspended while these properties
    /// are set.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Name = "GChartPanel";
      this.ResumeLayout(false);
    }
  }
}
