/*
 * Fills the chart panel's cursor readout grid from the current cursor positions and sweep data,
 * and switches whether its value cells can be edited. UpdateGrid walks every cursor row. Rows with
 * a non-negative CursorId show one cursor's frequency and trace values. Rows with a negative
 * CursorId show the last cursor row minus the first. For each relevant signal it picks a branch by
 * sweep type (ChartSweep, Smith, Polar, Nyquist), formats values with unit-aware converters and,
 * for QTg traces, computes a phase margin. Visibility in bShowCursor is synced from each row's
 * checkbox and blanks hidden rows afterwards, while AllowValueUpdate attaches one shared text
 * editor to a trace's Main and Second cells.
 */
namespace Velteto.Chart
{
    using Gigasoft.ProEssentials;
    using Gigasoft.ProEssentials.Enums;
    using Velteto.BodeAnalyzer;
    using Velteto.BodeAnalyzer.BodeCommon;
    using Velteto.BodeAnalyzer.BodeCommon.PhaseMargin;
    using Velteto.BodeAnalyzer.Controls;
    using Velteto.BodeAnalyzer.Helper;
    using Velteto.BodeAnalyzer.UI.Converter;
    using SourceGrid;
    using SourceGrid.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    public partial class GChartPanel : UserControl, IChartPanel
    {
        /// <summary>
        /// Rewrites the frequency, value, phase-margin and info cells of every cursor row from
        /// mmCursorXValues, the base sweeps and the trace settings, then pushes frequency settings
        /// to the cursor bar.
        /// </summary>
        public void UpdateGrid()
        {
            // With fewer than two rows there is nothing to compare, and the delta and C2 lookups
            // below rely on First/Last over the cursor rows, so the grid is left untouched.
            if (cellManager == null || cellManager.CursorCells.Count < 2)
            {
                return;
            }
            // IsCursorChecked(2) is called only when cursor 1 reports unchecked, and its result is
            // discarded.
            if (!IsCursorChecked(1))
            {
                IsCursorChecked(2);
            }
            DefineGidContextMenuEntries();
            // The range is read once for axis 0 of the sweep-frequency chart. Min and Max may come
            // in either order, which is why the check below uses Math.Min and Math.Max.
            var xandRange = mChartViewManager.GetXRange(0, ChartConstantsEnums.BodeChartTypes.SweepFrequency);
            // One Hz converter serves every frequency cell, both absolute and delta.
            var converter = new ScaleableDoubleConverter("0.000 ", "Hz", true);
            List<ChartSignal> relevantSignals = GetCursorRelevantBaseSweepSignals();
            foreach (var cell in cellManager.CursorCells)
            {
                // Frequency Cell of Cursor Row
                if (cell.CursorId >= 0)
                {
                    // Cursor rows index mmCursorXValues and bShowCursor directly by CursorId, so
                    // each id must lie inside those arrays.
                    var cellValue = mmCursorXValues[cell.CursorId];

                    // Example: with a range of 100..10000 Hz and a cursor left at 20 Hz, 20 is
                    // below 100. The cursor moves to its default frequency, where
                    // GetCursorDefaultFrequency takes the 1-based cursor number, and the stored X
                    // value is updated before the cell is drawn.
                    if (cellValue < Math.Min(xandRange.Min, xandRange.Max) || cellValue > Math.Max(xandRange.Min, xandRange.Max))
                    {
                        cellValue = GetCursorDefaultFrequency(cell.CursorId+1);
                        UpdateCursorXValue(cell.CursorId, cellValue);
                    }

                    // The row's head checkbox decides visibility. Only a change fires
                    // InvokeTestCursorChanged and UpdateValueEditing, so repeated refreshes
                    // without a toggle raise nothing.
                    if (bShowCursor[cell.CursorId] != ((CellCheckBox)cell.Head).Checked)
                    {
                        bShowCursor[cell.CursorId] = ((CellCheckBox)cell.Head).Checked;
                        InvokeTestCursorChanged(cell.CursorId);
                        UpdateValueEditing();
                    }
                    // The frequency is written even for a hidden cursor; the visibility step
                    // further down blanks it again.
                    UpdateGridCell(cell.Frequency, cellValue, converter);
                }
                else
                {
                    // The delta frequency is the last cursor row minus the first, e.g. 2500 Hz −
                    // 1000 Hz = 1500 Hz; reversed cursors give a negative value. With only two
                    // rows in total, at most one of them is a cursor row, so the cell stays empty.
                    if(cellManager.CursorCells.Count > 2) 
                    {
                        var c1 = cellManager.CursorCells.First(c => c.CursorId >= 0);
                        var c2 = cellManager.CursorCells.Last(c => c.CursorId >= 0);
                        UpdateGridCell(cell.Frequency, mmCursorXValues[c2.CursorId] - mmCursorXValues[c1.CursorId], converter);
                    } else {
                        SetEmptyGridValue(cell.Frequency);
                    }
                }
                for (var i = 0; i < relevantSignals.Count; i++)
                {
                    // TraceNumber is 1-based, so trace cells and labels are addressed with
                    // traceNumber − 1.
                    var traceNumber = relevantSignals[i].TraceNumber;
                    var index = chartMapper.GetBaseSweepIndex(traceNumber);
                    var subset = relevantSignals[i].Subset;
                    // Branches are tried by sweep type. A trace that is not selected falls through
                    // to the blanking branches at the end.
                    if (baseSweep[index] is ChartSweep && sweepSettings.TraceIsSelected(traceNumber))
                    {
                        var value = Double.NaN;
                        var unit = chartLabels[traceNumber - 1].YUnit;
                        // A label unit of "Ohm" is shown as the Ω sign, and dB values are never
                        // scaled to milli units.
                        if (unit == "Ohm") { unit = "Ω"; }
                        var useMilliUnits = true;
                        if (unit == "dB") { useMilliUnits = false; }
                        var valueConverter = new SpecialDoubleConverter("0.000 ", unit, useMilliUnits);

                        if (cell.CursorId >= 0)
                        {
                            // The sweep is only read when the frequency cell holds a CellValue;
                            // otherwise the Main cell keeps its previous content.
                            if (cell.Frequency.Value is CellValue)
                            {
                                /** ChartSweep */
                                value = baseSweep[index].GetValue(subset, (cell.Frequency.Value as CellValue).Value);
                                // First throws when no trace cell carries this trace's id. The
                                // catch then continues with the next signal, which also skips the
                                // phase-margin and visibility steps for this one.
                                try
                                {
                                    UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Main, value, valueConverter);
                                }
                                catch (Exception)
                                { 
                                    continue;
                                }

                                // A phase margin is computed only for traces shown in QTg format;
                                // IsQTgFormatSelected takes the 0-based trace index.
                                if (IsQTgFormatSelected(traceNumber - 1)) // QTg handling
                                {                                
                                    var freqValue = (cell.Frequency.Value as CellValue).Value;
                                    var pmValue = 0.0;
                                    var magValue = 0.0;
                                    // C2Method combines this trace's cursor with the other
                                    // cursor's frequency. The other mode uses the value at this
                                    // cursor together with the stored mPhaseMargin.
                                    if (CursorCalculation == GChartPanel.CursorCalculations.C2Method)
                                    {
                                        // Any failure in this block, such as a missing row, an
                                        // empty cell or a non-numeric value, lands in the empty
                                        // catch and leaves pmValue at 0, which is still written
                                        // below.
                                        try
                                        {
                                            // C2-Method: PM uses magnitude only of the cursor with the QTg signal
                                            // C2 : the cursor with the Magnitude Trace and the frequency of the QTg trace
                                            int qtgCursor = traceNumber - 1;
                                            // The trace index doubles as the QTg cursor id, and
                                            // magCursor is the other cursor: 0 gives 1, while 1 or
                                            // any other non-zero id gives 0.
                                            int magCursor = Convert.ToInt32(!Convert.ToBoolean(qtgCursor));

                                            // The QTg frequency comes from the first row with
                                            // qtgCursor, and the partner frequency from the last
                                            // row with magCursor.
                                            var frequencyCell = cellManager.CursorCells.First(c => c.CursorId == qtgCursor).Frequency;
                                            var magFrequencyCell = cellManager.CursorCells.Last(c => c.CursorId == magCursor).Frequency;

                                            // The magnitude is read back from the grid cell of the
                                            // QTg cursor row rather than from the sweep, so it
                                            // reflects whatever that cell already holds.
                                            var magTraceCell = cellManager.CursorCells.Last(c => c.CursorId == qtgCursor).TraceCells[traceNumber - 1].Main;
                                            magValue = Convert.ToDouble((magTraceCell.Value as CellValue).Value);

                                            var c2Frequency = Convert.ToDouble((frequencyCell.Value as CellValue).Value);
                                            var c1Frequency = Convert.ToDouble((magFrequencyCell.Value as CellValue).Value);
                                            
                                            pmValue = CalculatePhaseMarginFromQTg(magValue, c2Frequency, c1Frequency);

                                        }
                                        catch (Exception) { }   // intentionally ignored

                                        // With two trace cells the result goes to the second one,
                                        // whichever trace this is. PM is written only when
                                        // UpdatePhaseMarginInformationCell returns true. The last
                                        // argument is the fixed row 1 here and the cell's own row
                                        // in the single-trace case.
                                        if (cell.TraceCells.Count > 1)
                                        {
                                            if (UpdatePhaseMarginInformationCell(cell.TraceCells[1].Info, traceNumber))
                                            {
                                                UpdateCursorPhaseMarginGridCell(cell.TraceCells[1].PM, pmValue, 1);
                                            }
                                        }
                                        else
                                        {
                                            if (UpdatePhaseMarginInformationCell(cell.TraceCells[0].Info, traceNumber))
                                            {
                                                UpdateCursorPhaseMarginGridCell(cell.TraceCells[0].PM, pmValue, cell.TraceCells[0].PM.Row);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Outside C2 the sweep value just read is the magnitude,
                                        // paired with the cursor frequency and mPhaseMargin. The
                                        // info-cell result is ignored and PM is always written,
                                        // with CursorId + 1 as the row argument.
                                        magValue = value;
                                        pmValue = CalculatePhaseMarginFromQTg(magValue, freqValue, mPhaseMargin);
                                        if (cell.TraceCells.Count > 1)
                                        {
                                            UpdatePhaseMarginInformationCell(cell.TraceCells[1].Info, traceNumber);
                                        }
                                        else
                                        {
                                            UpdatePhaseMarginInformationCell(cell.TraceCells[0].Info, traceNumber);
                                        }
                                        UpdateCursorPhaseMarginGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).PM, pmValue, cell.CursorId + 1);
                                    }
                                }
                                else if (!IsQTgFormatSelected(0) && !IsQTgFormatSelected(1))
                                {
                                    // This is reached only when neither trace 0 nor trace 1 is in
                                    // QTg format. If the other trace is QTg, nothing is written
                                    // for this one. The hint goes to each Info cell that exists.
                                    if(cell.TraceCells[0].Info != null)
                                    {
                                        UpdatePhaseMarginInformationCell(cell.TraceCells[0].Info, traceNumber, "Please select at least 1x QTg!");
                                    }
                                    if (cell.TraceCells.Count > 1)
                                    {
                                        UpdatePhaseMarginInformationCell(cell.TraceCells[1].Info, traceNumber, "Please select at least 1x QTg!");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // calculating the delta for both cursors
                            var c1 = cellManager.CursorCells.First(c => c.CursorId >= 0);
                            var c2 = cellManager.CursorCells.Last(c => c.CursorId >= 0);

                            // Both cursor rows need a CellValue frequency. The delta is the sweep
                            // value at the second row minus the value at the first, e.g. −9 dB −
                            // (−3 dB) = −6 dB.
                            if (c1.Frequency.Value is CellValue && c2.Frequency.Value is CellValue)
                            {
                                var c1Value = baseSweep[index].GetValue(subset, (c1.Frequency.Value as CellValue).Value);
                                var c2Value = baseSweep[index].GetValue(subset, (c2.Frequency.Value as CellValue).Value);

                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Main, c2Value - c1Value, valueConverter);
                            }
                            // set 3th cell empty, because we don't need phase margin at delta calculation!
                            SetEmptyGridValue(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).PM);
                        }
                    }
                    else if (baseSweep[index] is ChartSweepSmith && sweepSettings.TraceIsSelected(traceNumber)) // Smith Chart Handling
                    {
                        // Smith values are always shown in ohms, with milli-unit conversion
                        // enabled.
                        var valueConverter = new SpecialDoubleConverter("0.000 ", "Ω", useMilliUnits:true, convertToMilliUnit:true);
                        if (cell.CursorId >= 0)
                        {
                            if (cell.Frequency.Value is CellValue)
                            {
                                /** ChartSweepSmith */
                                var value = (baseSweep[index] as ChartSweepSmith).GetComplexValue(subset, (cell.Frequency.Value as CellValue).Value);
                                // The complex value is multiplied by ReferenceResistance, and the
                                // real part goes to Main and the imaginary part to Second; e.g.
                                // 0.5 + 0.2j with 50 Ω gives 25 Ω and 10 Ω.
                                value *= sweepSettings.ReferenceResistance;
                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Main, value.Real, valueConverter);
                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Second, value.Imag, valueConverter);
                            }
                        }
                        else
                        {
                            // calculating the delta for both cursors
                            var c1 = cellManager.CursorCells.First(c => c.CursorId >= 0);
                            var c2 = cellManager.CursorCells.Last(c => c.CursorId >= 0);

                            if (c1.Frequency.Value is CellValue && c2.Frequency.Value is CellValue)
                            {
                                /** ChartSweepSmith */
                                var c1Value = (baseSweep[index] as ChartSweepSmith).GetComplexValue(subset, (c1.Frequency.Value as CellValue).Value);
                                // Each cursor's value is scaled first, then the real and imaginary
                                // parts of c2 − c1 are shown separately.
                                c1Value *= sweepSettings.ReferenceResistance;
                                var c2Value = (baseSweep[index] as ChartSweepSmith).GetComplexValue(subset, (c2.Frequency.Value as CellValue).Value);
                                c2Value *= sweepSettings.ReferenceResistance;
                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Main, (c2Value - c1Value).Real, valueConverter);
                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Second, (c2Value - c1Value).Imag, valueConverter);
                            }
                        }
                    }
                    else if (baseSweep[index] is ChartSweepPolar && sweepSettings.TraceIsSelected(traceNumber)) // Polar Chart Handling
                    {
                        var unit = chartLabels[traceNumber - 1].YUnit;
                        if (unit == "Ohm") { unit = "Ω"; }
                        var useMilliUnits = true;
                        // Unlike the other branches, an empty unit also turns milli scaling off
                        // here.
                        if (unit == "" || unit == "dB") { useMilliUnits = false; }
                        var valueConverter = new SpecialDoubleConverter("0.000 ", unit, useMilliUnits);
                        // Phase is always shown in degrees, without milli scaling.
                        var phaseDegConverter = new SpecialDoubleConverter("0.000 ", "°", false);
                        if (cell.CursorId >= 0)
                        {
                            if (cell.Frequency.Value is CellValue)
                            {
                                /** ChartSweepPolar */
                                var value = (baseSweep[index] as ChartSweepPolar).GetComplexValue(subset, (cell.Frequency.Value as CellValue).Value);
                                // Main gets the magnitude and Second the angle in degrees.
                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Main, value.Abs, valueConverter);
                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Second, value.ArgDeg, phaseDegConverter);
                            }
                        }
                        else
                        {
                            // calculating the delta for both cursors
                            var c1 = cellManager.CursorCells.First(c => c.CursorId >= 0);
                            var c2 = cellManager.CursorCells.Last(c => c.CursorId >= 0);

                            if (c1.Frequency.Value is CellValue && c2.Frequency.Value is CellValue)
                            {
                                /** ChartSweepPolar */
                                var c1Value = (baseSweep[index] as ChartSweepPolar).GetComplexValue(subset, (c1.Frequency.Value as CellValue).Value);
                                var c2Value = (baseSweep[index] as ChartSweepPolar).GetComplexValue(subset, (c2.Frequency.Value as CellValue).Value);
                                // The delta is the magnitude and angle of the complex difference,
                                // not the difference of magnitudes. For example, 1∠0° and 1∠90°
                                // give |−1 + 1j| ≈ 1.414 at 135°, not 0 and 90°.
                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Main, (c2Value - c1Value).Abs, valueConverter);
                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Second, (c2Value - c1Value).ArgDeg, phaseDegConverter);
                            }
                        }
                    }
                    else if (baseSweep[index] is ChartSweepNyquist && sweepSettings.TraceIsSelected(traceNumber)) // Nyquist Chart Handling
                    {
                        var unit = chartLabels[traceNumber - 1].YUnit;

                        if (unit == "Ohm") { unit = "Ω"; }
                        var useMilliUnits = true;
                        if (unit == "dB") { useMilliUnits = false; }
                        var valueConverter = new SpecialDoubleConverter("0.000 ", unit, useMilliUnits);
                        // The converter for the imaginary part differs from valueConverter only in
                        // the extra false argument.
                        var yValueConverter = new SpecialDoubleConverter("0.000 ", unit, useMilliUnits, false);

                        if (cell.CursorId >= 0)
                        {
                            if (cell.Frequency.Value is CellValue)
                            {
                                /** ChartSweepNyquist */
                                var xAndYValue = (baseSweep[index] as ChartSweepNyquist).GetComplexValue(subset, (cell.Frequency.Value as CellValue).Value);
                                // Main gets the real part and Second the imaginary part, each with
                                // its own converter.
                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Main, xAndYValue.Real, valueConverter);
                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Second, xAndYValue.Imag, yValueConverter);
                            }
                        }
                        else
                        {
                            // calculating the delta for both cursors
                            var c1 = cellManager.CursorCells.First(c => c.CursorId >= 0);
                            var c2 = cellManager.CursorCells.Last(c => c.CursorId >= 0);

                            if (c1.Frequency.Value is CellValue && c2.Frequency.Value is CellValue)
                            {
                                /** ChartSweepNyquist */
                                var c1Value = (baseSweep[index] as ChartSweepNyquist).GetComplexValue(subset, (c1.Frequency.Value as CellValue).Value);
                                var c2Value = (baseSweep[index] as ChartSweepNyquist).GetComplexValue(subset, (c2.Frequency.Value as CellValue).Value);
                                // The delta is taken componentwise on the complex difference c2 −
                                // c1.
                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Main, (c2Value - c1Value).Real, valueConverter);
                                UpdateGridCell(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Second, (c2Value - c1Value).Imag, yValueConverter);
                            }
                        }
                    }
                    else if (cell.CursorId >= 0)
                    {
                        // Any other case, such as a deselected trace or an unhandled sweep type,
                        // blanks Main and Second in both row kinds, while PM and Info keep their
                        // content.
                        SetEmptyGridValue(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Main);
                        SetEmptyGridValue(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Second);
                    }
                    else
                    {
                        SetEmptyGridValue(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Main);
                        SetEmptyGridValue(cell.TraceCells.First(t => t.TraceId == traceNumber - 1).Second);
                    }

                    // Visibility is applied after the values are written, so hidden rows end up
                    // blank. The delta row is blanked when the first or the last cursor is hidden.
                    if (cell.CursorId >= 0)
                    {
                        if (!bShowCursor[cell.CursorId])
                        {
                            SetEmptyGridValue(cell.Frequency);
                            foreach (var item in cell.TraceCells)
                            {
                                SetEmptyGridValue(item.Main);
                                SetEmptyGridValue(item.PM);
                                SetEmptyGridValue(item.Second);
                                SetEmptyGridValue(item.Info);
                            }
                        }
                    }
                    else if (!bShowCursor[0] || !bShowCursor[bShowCursor.Length - 1])
                    {
                        SetEmptyGridValue(cell.Frequency);
                        foreach (var item in cell.TraceCells)
                        {
                            SetEmptyGridValue(item.Main);
                            SetEmptyGridValue(item.PM);
                            SetEmptyGridValue(item.Second);
                            SetEmptyGridValue(item.Info);
                        }
                    }
                }

                foreach (var tgcell in cell.TraceCells)
                {
                    // TraceIsSelected takes the 1-based trace number, hence TraceId + 1. This
                    // blanks all four cells of deselected traces, including trace cells that no
                    // relevant signal reached.
                    if (!sweepSettings.TraceIsSelected(tgcell.TraceId + 1))
                    {
                        for (int i = 1; i < 4; i++)
                        {
                            SetEmptyGridValue(tgcell.Main);
                            SetEmptyGridValue(tgcell.PM);
                            SetEmptyGridValue(tgcell.Second);
                            SetEmptyGridValue(tgcell.Info);
                        }
                    }
                }

                // reset to false
                for (int i = 0; i < 2; i++)
                {
                    // This sits inside the loop over cursor rows, so the flags for cursors 0 and 1
                    // are cleared after the first row is processed and stay false for later rows.
                    if (cursorFrequencyValueChanged[i])
                    {
                        cursorFrequencyValueChanged[i] = false;
                    }
                }

                // show crosshair frequencies
                SweepTraceSettings trace1Setting = GetTraceSettings(1);
                SweepTraceSettings trace2Setting = GetTraceSettings(2);

                // ShowFrequencies is on when trace 1 or trace 2 uses Polar, Smith or Nyquist
                // format. Cursor 2 then copies cursor 1's setting.
                if (trace1Setting.Format == ChartConstantsEnums.FormatMode.Polar || trace1Setting.Format == ChartConstantsEnums.FormatMode.Smith || trace1Setting.Format == ChartConstantsEnums.FormatMode.Nyquist
                    || trace2Setting.Format == ChartConstantsEnums.FormatMode.Polar || trace2Setting.Format == ChartConstantsEnums.FormatMode.Smith || trace2Setting.Format == ChartConstantsEnums.FormatMode.Nyquist)
                {
                    this.cursorBar.CursorSettings[0].ShowFrequencies = true;
                } else {
                    this.cursorBar.CursorSettings[0].ShowFrequencies = false;
                }

                this.cursorBar.CursorSettings[1].ShowFrequencies = this.cursorBar.CursorSettings[0].ShowFrequencies;

                // Both cursors receive the panel's current start and stop frequencies on every
                // pass.
                this.cursorBar.CursorSettings[0].StartFrequency = StartFrequency;
                this.cursorBar.CursorSettings[0].StopFrequency = StopFrequency;
                this.cursorBar.CursorSettings[1].StartFrequency = StartFrequency;
                this.cursorBar.CursorSettings[1].StopFrequency = StopFrequency;
            }
        }

        /// <summary>
        /// Turns edit mode on or off for the Main and Second cells of one trace in every cursor
        /// row. Here trace is the 0-based TraceId, not the 1-based number used in UpdateGrid, and
        /// delta rows are excluded.
        /// </summary>
        public void AllowValueUpdate(bool enabled, int trace)
        {
            // The editor is created on the first call and reused for every cell and every later
            // call. The Validated handler is attached only at creation, so it is subscribed once.
            if (cursorgrid_valueEditor == null)
            {
                this.cursorgrid_valueEditor = new EditorTextBox();
                this.cursorgrid_valueEditor.AttachEditorControl(this.grid);
                this.cursorgrid_valueEditor.Validated += new CellEventHandler(this.cursorgrid_valueEditor_Validated);
            }

            foreach (CursorGridCells cc in cellManager.CursorCells.Where(cc => cc.CursorId >= 0))
            {
                // Rows without this trace are skipped, whereas First would throw.
                TraceGridCells tc = cc.TraceCells.FirstOrDefault(ttc => ttc.TraceId == trace);
                if (tc != null)
                {
                    // Each cell gets its own CursorJumpToNextHandler tag, built from that cell and
                    // this panel, and enabled is passed through unchanged.
                    UpdateGridCellEditMode(tc.Main, this.cursorgrid_valueEditor, new CursorJumpToNextHandler(tc.Main, this).GetTag(), enabled);
                    // Second is optional, so it is only switched when the trace cell has one.
                    if (tc.Second != null)
                    {
                        UpdateGridCellEditMode(tc.Second, this.cursorgrid_valueEditor, new CursorJumpToNextHandler(tc.Second, this).GetTag(), enabled);
                    }
                }
            }
        }
    }
}
