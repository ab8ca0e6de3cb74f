/*
 * Builds the cursor readout grid of the chart panel from the settings of sweep traces 1 and 2. The
 * grid has a header row, one row per cursor style of trace 1 and a delta row at the bottom. Each
 * enabled trace adds a frequency column and one or more value columns, depending on its format and
 * the phase-margin calculation mode. The column count and headers are worked out first, then each
 * row's cells are created, tagged with their CursorGridCells entry and wired to shared edit
 * handlers that parse typed text, clamp frequencies to the sweep X range and pass the result to
 * the cursors. The handlers share cellOldValue, which is set when an edit starts, and the isInit
 * flag, which stays true for the whole rebuild; the two calculation-mode menu items call InitGrid
 * again, so every mode change rebuilds the grid from scratch.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeCommon;
using System.Linq;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using SourceGrid;
using SourceGrid.Models;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI;

namespace Velteto.Chart
{
    using System.ComponentModel;

    public partial class GChartPanel : UserControl, IChartPanel
    {
        #region Methods

        /// <summary>
        /// Rebuilds headers, cells, handlers and menu items each time it runs. From earlier state
        /// it reads back only the stored cursor values in mmCursorXValues and the visibility flags
        /// in bShowCursor.
        /// </summary>
        public void InitGrid()
        {
           // Stays true until the end so that cell_EditEndedDelta does not switch cursors on while
           // cells are being created and filled.
           isInit = true;

            // An open editor belongs to a cell that is about to be replaced, so it is ended first;
            // cellEditing is the field that cell_EditStarted records.
            if ( (cellEditing != null) && (cellEditing.IsEditing) ) 
            {
                cellEditing.EndEdit(true);
            }
            // Index 0 holds trace 1 and index 1 holds trace 2. Later code indexes this array with
            // TraceId, treating TraceId as a zero-based trace index.
            var sweepTraceSettings = new[] { GetTraceSettings(1), GetTraceSettings(2) };
            // A new cellManager is created on each rebuild. Cursor rows come only from trace 1's
            // cursor styles, one entry per style.
            cellManager = new CellManager();

            // Create a tree of cursors and traces to represent grid
            sweepTraceSettings[0].StyleHandler.CursorStyles.ForEach(s => cellManager.CursorCells.Add(
                new CursorGridCells { CursorId = s.CursorId }));
            // The entry with CursorId -1 is added last and becomes the delta row at the bottom of
            // the grid.
            cellManager.CursorCells.Add(new CursorGridCells { CursorId = -1 });

            foreach (var ts in sweepTraceSettings)
            {
                // A disabled trace gets no TraceGridCells, so it adds no cells to any row,
                // including the delta row.
                if (ts.TraceIsEnabled)
                    cellManager.CursorCells.ForEach(cc => cc.TraceCells.Add(
                        new TraceGridCells { TraceId = ts.StyleHandler.TraceStyle.TraceId }));
            }

            // Init Grid
            grid.Rows = 4;
            // Starts from three columns; each enabled trace then adds its own. Example: trace 1 as
            // Polar and trace 2 as QTg with a calculation mode active gives 3 + 2 + 3 = 8 columns.
            grid.Cols = 3;

            // Row 0 holds the headers and column 0 holds the cursor names; these form the fixed
            // header row and column.
            grid.FixedRows = 1;
            grid.FixedCols = 1;
            grid.Selection.SelectionMode = GridSelectionMode.Cell;
            grid.AutoStretchColumnsToFitWidth = false; 
            
            // Indexed by TraceNumber-1. A true entry marks a format that shows two values per
            // point, which gets a second header and a Second cell in each row.
            bool[] isDoubleTrace = new bool[sweepTraceSettings.Length];
            // Add Global Columns to Grid
            foreach (var t in sweepTraceSettings.Where(ts => ts.TraceIsEnabled))
            {
                grid.Cols += 1;
                switch (t.Format)
                {
                    case ChartConstantsEnums.FormatMode.Polar:
                    case ChartConstantsEnums.FormatMode.Smith:
                    case ChartConstantsEnums.FormatMode.Nyquist:
                        grid.Cols += 1;
                        isDoubleTrace[t.TraceNumber-1] = true;
                        break;
                    // A QTg trace reserves two more columns only when a calculation mode is on.
                    case ChartConstantsEnums.FormatMode.QTg:
                        if (CursorCalculation != CursorCalculations.Disabled)                         
                            grid.Cols += 2;
                        break;
                }
            }

            DefineGidContextMenuEntries();

            // col walks the header row from left to right and must follow the same order in which
            // each row's cells are created further down.
            int col = 0;

            // Add Grid Headers
            grid[0, col++] = new CellHeader();
            // Column 0 gets an empty header above the cursor names.
            grid[0, col++] = new CellHeader("Frequency");

            foreach (var t in sweepTraceSettings.Where(ts => ts.TraceIsEnabled))
            {
                // Two-value formats get one header per component; for example, a Smith trace 2
                // gives "TR2: Real" and "TR2: Imag".
                if (isDoubleTrace[t.TraceNumber-1])
                {
                    var traceHeaders = GetTraceHeaders(t);
                    grid[0, col++] = new CellHeader(string.Format("TR{0}: {1}",t.TraceNumber, traceHeaders[0]));
                    grid[0, col++] = new CellHeader(string.Format("TR{0}: {1}",t.TraceNumber, traceHeaders[1]));
                }
                else if (t.Format == ChartConstantsEnums.FormatMode.QTg
                    && CursorCalculation == CursorCalculations.C1Method || t.Format == ChartConstantsEnums.FormatMode.QTg
                    && CursorCalculation == CursorCalculations.C2Method)
                {
                    // Reached for QTg traces in C1 or C2 mode, because each && pair binds before
                    // the ||. C1 adds a PM column right after the QTg column, while the C2 PM
                    // column comes from the check below.
                    grid[0, col++] = new CellHeader(string.Format("TR{0}: {1}", t.TraceNumber, t.Format));
                    if (CursorCalculation == CursorCalculations.C1Method)
                        grid[0, col++] = new CellHeader(string.Format("TR{0}: PM", t.TraceNumber));
                }
                else
                    grid[0, col++] = new CellHeader(string.Format("TR{0}: {1}", t.TraceNumber, t.Format));

                // These two headers use the same conditions as the PM and Info cells created in
                // each row, which keeps header columns and cell columns aligned.
                if (EnablePMCInfoForTrace(t.TraceNumber, false) && CursorCalculation == CursorCalculations.C2Method)
                    grid[0, col++] = new CellHeader(string.Format("PM:"));
                if (EnablePMCInfoForTrace(t.TraceNumber, true))
                    grid[0, col++] = new CellHeader(string.Format("Information"));
            }

            // One editor instance is shared as the Model of every cursor frequency cell. It
            // accepts only non-null double input, converted through FreqConverter.
            var freqEditor = new EditorTextBox();

            // The same converter is captured by cell_EditEndedFrequency to parse the committed
            // text, so display and parsing use one format and one unit.
            var FreqConverter = new ScaleableDoubleConverter("0.000 ","Hz",true);

            freqEditor.CellType = typeof(Double);
            freqEditor.AllowNull = false;
            freqEditor.DefaultValue = 0.0m;
            freqEditor.TypeConverter = FreqConverter;

            // A single visual-properties object is assigned to every value cell, so any change to
            // it affects all of them; editing starts on focus, a single click, any key or F2.
            m_VisualProperties = new CellVisualProperties(false);

            m_VisualProperties.EditableMode = (EditableMode.Focus | EditableMode.SingleClick 
                | EditableMode.AnyKey | EditableMode.F2Key );
            m_VisualProperties.FocusBackColor = Color.Black;
            m_VisualProperties.FocusForeColor = Color.White;
            m_VisualProperties.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;

            // Captured by every handler below and shared across all cells. cell_EditStarted stores
            // the value a cell had when its edit began, and the value-changed handlers compare the
            // new text against it.
            object cellOldValue = null;
            EventHandler cell_EditStarted = (s, e) =>
            {
                var cell = (Cell) s;
                if (cell != null)
                {
                    // Records the open cell so that the next InitGrid can end its edit before
                    // replacing it.
                    cellEditing = cell;
                    cellOldValue = cell.Value;
                }
            };

            // Runs when a cursor frequency cell's edit ends. The text is parsed, clamped, stored
            // as the cursor's X value, the cursor is switched on, and then the grid and the cursor
            // are refreshed.
            EventHandler cell_EditEndedFrequency = (s, e) =>
            {
                 try
                {
                    var cell = (Cell)s;
                    var cellData = cell.Tag as CursorGridCells;

                    // Empty input returns early and leaves the cursor unchanged.
                    if (cell.Value == null || string.IsNullOrWhiteSpace(cell.Value.ToString()))
                    {
                        return;
                    }
                    var unvalidatedValue = (double)FreqConverter.ConvertFromString(cell.Value.ToString());

                    // Clamping example: with an X range of 10 Hz to 1 MHz, a typed 5 Hz becomes 10
                    // Hz and a typed 2 MHz becomes 1 MHz.
                    var maxFrequency = mChartViewManager.GetXRange(0, ChartConstantsEnums.BodeChartTypes.SweepFrequency).Max;
                    var minFrequency = mChartViewManager.GetXRange(0, ChartConstantsEnums.BodeChartTypes.SweepFrequency).Min;

                    // Range checks
                    UpdateCursorXValue(cellData.CursorId, Math.Min(maxFrequency, Math.Max(minFrequency, unvalidatedValue)));
                    // true is passed for this cursor on every committed frequency, whether or not
                    // the cursor was shown before.
                    UpdateCursorEnabled((cell.Tag as CursorGridCells).CursorId, true);
                    UpdateGrid();
                    UpdateCursor(cellData.CursorId);
                }
                catch
                {
                    // Catch all, because invalid numbers entered must not break the control
                }
            };

             // Attached to ValueChanged of cursor frequency cells, so it reacts to each new value,
             // while cell_EditEndedFrequency handles the end of the edit.
             EventHandler cell_EditEndedMain = (s, e) =>
            {
                try
                {
                    var cell = s as SourceGrid.Cell;
                    var cellData = cell.Tag as CursorGridCells;
                    if ((cell.Value == null) || (string.IsNullOrWhiteSpace(cell.Value.ToString())))
                    {
                        return;
                    }
                    // Raw text is converted once and replaced by a CellValue. A value that is
                    // already a CellValue skips the conversion and only re-enables and updates the
                    // cursor.
                    if (cell.Value != null && !(cell.Value is CellValue))
                    {
                        var converter = new SpecialDoubleConverter("0.000", "Hz", true, true);
                        // The typed frequency is clamped to the sweep X range and kept before the
                        // new cell value switches the cursor on, so the grid refresh shows it.
                        var range = mChartViewManager.GetXRange(0, ChartConstantsEnums.BodeChartTypes.SweepFrequency);
                        UpdateCursorXValue(cellData.CursorId, Math.Min(range.Max, Math.Max(range.Min, (double)converter.ConvertFromString(cell.Value.ToString()))));
                        // Value is read back from mmCursorXValues after UpdateCursorXValue, so it
                        // holds the clamped number, while FormatedValue keeps the text as it was
                        // typed.
                        cell.Value = new CellValue()
                        {
                            Value = mmCursorXValues[cellData.CursorId],
                            FormatedValue = cell.Value.ToString()
                        };
                        UpdateCursorGrid(cellData.CursorId, ((CellValue)cell.Value).Value);
                    }
                    UpdateCursorEnabled((cell.Tag as CursorGridCells).CursorId, true);
                    UpdateCursor(cellData.CursorId);
                }
                catch (Exception)
                {
                }
            };

            // Handles edits of a cursor row's trace value cells: the typed number goes to
            // UpdateCursorFrequencyByValue, and then the row's cursor is updated.
            EventHandler cell_ValueChanged = (s, e) =>
            {
                try
                {
                    var cell = (Cell) s;
                    var cellData = cell.Tag as CursorGridCells;


                    if ((cell.Value == null) || (string.IsNullOrWhiteSpace(cell.Value.ToString())))
                    {
                        return;
                    }

                    if (cell.Value != null && !(cell.Value is CellValue))
                    {
                        var converter = new SpecialDoubleConverter("0.000", string.Empty, true, true);
                        var val = new CellValue();
                        val.Value = (double)converter.ConvertFromString(cell.Value.ToString());
                        val.FormatedValue = cell.Value.ToString();

                        // If the new text exactly equals the formatted text stored at edit start,
                        // the earlier CellValue object is put back and
                        // UpdateCursorFrequencyByValue is not called. For example, an old
                        // FormatedValue of "3.000" and a typed "3.000" restores the old object.
                        if ((cellOldValue is CellValue) && (val.FormatedValue == (cellOldValue as CellValue).FormatedValue))
                        {
                            cell.Value = cellOldValue;
                        }
                        else
                        {
                            cell.Value = val;
                            UpdateCursorFrequencyByValue(cell, ((CellValue) cell.Value).Value);
                        }
                    }
                    UpdateCursor(cellData.CursorId);


                }
                catch (Exception)
                {
                }
            };

            // Enables the row's cursor when a value cell's edit ends, except during InitGrid, when
            // isInit is true.
            EventHandler cell_EditEndedDelta = (s, e) =>
            {
                 var cell = (Cell)s;
                if (!isInit)
                {
                    UpdateCursorEnabled((cell.Tag as CursorGridCells).CursorId, true);
                }
            };

            // Delta-row counterpart of cell_ValueChanged with the same restore-on-unchanged-text
            // logic. The number goes to UpdateDeltaGridValue, and the Tag is not read, so no
            // CursorId is involved.
            EventHandler cell_ValueChangedDelta = (s, e) =>
            {
                try
                {
                    var cell = s as SourceGrid.Cell;

                    if ((cell.Value == null) || (string.IsNullOrWhiteSpace(cell.Value.ToString())))
                    {
                        return;
                    }

                    if (cell.Value != null && !(cell.Value is CellValue))
                    {
                        var converter = new SpecialDoubleConverter("0.000", string.Empty, true, true);
                        var val = new CellValue();
                        val.Value = (double)converter.ConvertFromString(cell.Value.ToString());
                        val.FormatedValue = cell.Value.ToString();

                         if ((cellOldValue is CellValue) && (val.FormatedValue == (cellOldValue as CellValue).FormatedValue))
                         {
                            cell.Value = cellOldValue; // Restore original input
                         }
                         else
                         {
                             cell.Value = val;
                             UpdateDeltaGridValue(cell, ((CellValue)cell.Value).Value);

                         }
                    }
                }
                catch (Exception)
                {

                }
            };


            // context menu item for calculation method
            MenuItem calculationsC1Item = new MenuItem("Basic PM Calculation (single cursor)");
            // Both items are created anew on each InitGrid and are shared by the context menus of
            // every cell in this build.
            MenuItem calculationsC2Item = new MenuItem("Advanced PM Calculation (two cursors)");

            // Check marks are taken from CursorCalculation, so after a rebuild the menu shows the
            // mode that was just chosen.
            calculationsC1Item.Checked = CursorCalculation == CursorCalculations.C1Method;
            calculationsC1Item.Click += (s, e) =>
                {
                    // Clicking the checked mode turns calculation off; clicking the other mode
                    // selects it and unchecks its sibling. Either way InitGrid rebuilds the grid,
                    // because the PM columns depend on the mode.
                    if (calculationsC1Item.Checked)
                    {
                        CursorCalculation = CursorCalculations.Disabled;
                    }
                    else
                    {
                        CursorCalculation = CursorCalculations.C1Method;
                        calculationsC2Item.Checked = false;
                    }
                    // not so nice way of resetting the grid, since it's done in several places 
                    InitGrid();
                };

            grid.SetMenuImage(calculationsC1Item, Properties.Resource.calculator);

            calculationsC2Item.Checked = CursorCalculation == CursorCalculations.C2Method;
            // Same toggle as the C1 item, with the roles of the two modes swapped.
            calculationsC2Item.Click += (s, e) =>
            {
                if (calculationsC2Item.Checked)
                {
                    CursorCalculation = CursorCalculations.Disabled;
                }
                else
                {
                    CursorCalculation = CursorCalculations.C2Method;
                    calculationsC1Item.Checked = false;
                }
                // not so nice way of resetting the grid, since it's done in several places 
                InitGrid();
            };

            grid.SetMenuImage(calculationsC2Item, Properties.Resource.calculator);

            // Add Cell objects to Grid
            int nRows = 0;
            // nRows is incremented before use, so cursor rows start at row 1 below the header, and
            // the CursorId -1 entry, added last, lands in the bottom row.
            foreach (var cells in cellManager.CursorCells)
            {
                nRows++;
                int nColumns = 0;

                // Delta row
                if (cells.CursorId < 0)
                {
                    // The delta label uses trace 1's first and last cursor styles, falling back to
                    // the default style for id -1 when the list is empty. With styles of ids 0 and
                    // 1 it reads "delta C2-C1".
                    var defaultStyle1 = sweepTraceSettings[0].StyleHandler.CursorStyles.FirstOrDefault();
                    var defaultStyle2 = sweepTraceSettings[0].StyleHandler.CursorStyles.LastOrDefault();
                    var defaultStyle = Velteto.BodeAnalyzer.BodeCommon.TraceMemory.CursorStyleSettings.GetDefaultStyle(cells.CursorId);
                    if (defaultStyle1 == null)
                        defaultStyle1 = defaultStyle;
                    if (defaultStyle2 == null)
                        defaultStyle2 = defaultStyle;
                    cells.Head = new Cell(string.Format("delta C{0}-C{1}", defaultStyle2.CursorId + 1, defaultStyle1.CursorId + 1));
                    cells.Head.Tag = cells;
                    cells.Head.ContextMenuItems.Add(calculationsC1Item);
                    cells.Head.ContextMenuItems.Add(calculationsC2Item);
                    cells.Head.WordWrap = false;

                    grid[nRows, nColumns++] = cells.Head;
                    // The delta row's frequency, main, second and C1 PM cells send ValueChanged to
                    // cell_ValueChangedDelta and have no editor model and no EditEnded handler.
                    cells.Frequency = new Cell(string.Empty);
                    cells.Frequency.Tag = cells;
                    cells.Frequency.VisualProperties = m_VisualProperties;
                    cells.Frequency.ValueChanged += cell_ValueChangedDelta;
                    cells.Frequency.ContextMenuItems.Add(calculationsC1Item);
                    cells.Frequency.ContextMenuItems.Add(calculationsC2Item);
                    cells.Frequency.WordWrap = false;

                    grid[nRows, nColumns++] = cells.Frequency;

                    foreach (var tCells in cells.TraceCells)
                    {

                        tCells.Main = new Cell(string.Empty);
                        tCells.Main.Tag = cells;
                        tCells.Main.VisualProperties = m_VisualProperties;
                        tCells.Main.EditStarted += cell_EditStarted;
                        tCells.Main.ValueChanged += cell_ValueChangedDelta;
                        tCells.Main.ContextMenuItems.Add(calculationsC1Item);
                        tCells.Main.ContextMenuItems.Add(calculationsC2Item);
                        tCells.Main.WordWrap = false;
                        grid[nRows, nColumns++] = tCells.Main;

                        // TraceId serves as the zero-based index into isDoubleTrace and
                        // sweepTraceSettings, and TraceId + 1 serves as the trace number passed to
                        // EnablePMCInfoForTrace.
                        if (isDoubleTrace[tCells.TraceId])
                        {
                            tCells.Second = new Cell(string.Empty);
                            tCells.Second.Tag = cells;
                            tCells.Second.VisualProperties = m_VisualProperties;
                            tCells.Second.EditStarted += cell_EditStarted;
                            tCells.Second.ValueChanged += cell_ValueChangedDelta;
                            tCells.Second.ContextMenuItems.Add(calculationsC1Item);
                            tCells.Second.ContextMenuItems.Add(calculationsC2Item);
                            tCells.Second.WordWrap = false;
                            grid[nRows, nColumns++] = tCells.Second;
                        }
                        // The C1 test already excludes Disabled. A C1 PM cell is created only for
                        // QTg traces, matching the "TRn: PM" header.
                        if (CursorCalculation != CursorCalculations.Disabled 
                            && sweepTraceSettings[tCells.TraceId].Format == ChartConstantsEnums.FormatMode.QTg  && CursorCalculation == CursorCalculations.C1Method)
                        {
                            tCells.PM = new Cell(string.Empty);
                            tCells.PM.Tag = cells;
                            tCells.PM.VisualProperties = m_VisualProperties;
                            tCells.PM.EditStarted += cell_EditStarted;
                            tCells.PM.ValueChanged += cell_ValueChangedDelta;
                            tCells.PM.ContextMenuItems.Add(calculationsC1Item);
                            tCells.PM.ContextMenuItems.Add(calculationsC2Item);
                            tCells.PM.WordWrap = false;
                            grid[nRows, nColumns++] = tCells.PM;
                        }

                        // The delta row's C2 PM cell is wired to the cursor-row handlers
                        // cell_ValueChanged and cell_EditEndedDelta and gets no context menu
                        // items.
                        if (EnablePMCInfoForTrace(tCells.TraceId + 1, false) && CursorCalculation == CursorCalculations.C2Method)
                        {
                            tCells.PM = new Cell(string.Empty);
                            tCells.PM.Tag = cells;
                            tCells.PM.VisualProperties = m_VisualProperties;
                            tCells.PM.EditStarted += cell_EditStarted;
                            tCells.PM.ValueChanged += cell_ValueChanged;
                            tCells.PM.EditEnded += cell_EditEndedDelta;
                            tCells.PM.WordWrap = false;
                            grid[nRows, nColumns++] = tCells.PM;
                        }

                         // Info cells get no edit handlers and no context menu items.
                         if (EnablePMCInfoForTrace(tCells.TraceId + 1, true))
                        {
                            tCells.Info = new Cell(string.Empty);
                            tCells.Info.Tag = cells;
                            tCells.Info.VisualProperties = m_VisualProperties;
                            tCells.Info.WordWrap = false;
                            grid[nRows, nColumns++] = tCells.Info;
                        }

                    }
                    // Skips the cursor-row code below; the delta entry is the last one in
                    // CursorCells.
                    continue; 
                }

                // Cursor row
                var headStyle = sweepTraceSettings[0].StyleHandler.CursorStyles.Find(st => st.CursorId == cells.CursorId);
                // A cursor whose id has no style in trace 1's list falls back to the default style
                // for that id. cursorDefaultStyle is also captured for the style menu.
                var cursorDefaultStyle = Velteto.BodeAnalyzer.BodeCommon.TraceMemory.CursorStyleSettings.GetDefaultStyle(cells.CursorId);
                if (headStyle == null)
                    headStyle = cursorDefaultStyle;

                // The check box starts from bShowCursor, which is indexed by CursorId; toggling it
                // runs check_Click.
                cells.Head = new SourceGrid.CellCheckBox(headStyle.Title, bShowCursor[cells.CursorId]);
                cells.Head.Tag = cells;
                cells.Head.ValueChanged += check_Click;

                // The cursor id is read from the cell's Tag each time the menu opens.
                cells.Head.ContextMenuPopUp += (s, e) => { UpdateStyleMenu(s as SourceGrid.CellCheckBox, cursorDefaultStyle, ((s as Cell).Tag as CursorGridCells).CursorId); };
                cells.Head.ContextMenuItems.Add(calculationsC1Item);
                cells.Head.ContextMenuItems.Add(calculationsC2Item);
                cells.Head.WordWrap = false;
                cells.Head.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                // The head cell keeps the cursor color even while it has focus.
                cells.Head.BackColor = headStyle.Color;
                cells.Head.FocusBackColor = headStyle.Color;
                cells.Head.FocusBackColorType = CellVisualProperties.ColorType.Cell;
                grid[nRows, nColumns++] = cells.Head;

                // global frequency cell
                cells.Frequency = new Cell(string.Empty);
                // For a visible cursor the stored X value is passed through UpdateCursorXValue
                // again, so the rebuilt grid shows the current frequency.
                if (bShowCursor[cells.CursorId])
                {
                    UpdateCursorXValue(cells.CursorId, mmCursorXValues[cells.CursorId]);
                }
                cells.Frequency.Tag = cells;
                cells.Frequency.VisualProperties = m_VisualProperties;
                // Only cursor frequency cells use freqEditor. ValueChanged runs cell_EditEndedMain
                // and EditEnded runs cell_EditEndedFrequency, so one committed edit can pass
                // through both handlers.
                cells.Frequency.Model = freqEditor;
                cells.Frequency.ValueChanged += cell_EditEndedMain;
                cells.Frequency.EditEnded += cell_EditEndedFrequency;
                cells.Frequency.ContextMenuItems.Add(calculationsC1Item);
                cells.Frequency.ContextMenuItems.Add(calculationsC2Item);
                cells.Frequency.WordWrap = false;

                grid[nRows, nColumns++] = cells.Frequency;

                foreach (var tCells in cells.TraceCells)
                {
                    tCells.Main = new Cell(string.Empty);
                    tCells.Main.Tag = cells;
                    tCells.Main.VisualProperties = m_VisualProperties;
                    tCells.Main.EditStarted += cell_EditStarted;
                    // Cursor-row value cells send changes to cell_ValueChanged and enable the
                    // cursor when an edit ends, through cell_EditEndedDelta.
                    tCells.Main.ValueChanged += cell_ValueChanged;
                    tCells.Main.EditEnded += cell_EditEndedDelta;
                    tCells.Main.ContextMenuItems.Add(calculationsC1Item);
                    tCells.Main.ContextMenuItems.Add(calculationsC2Item);
                    tCells.Main.WordWrap = false;
                    grid[nRows, nColumns++] = tCells.Main;

                    if (isDoubleTrace[tCells.TraceId])
                    {
                        tCells.Second = new Cell(string.Empty);
                        tCells.Second.Tag = cells;
                        tCells.Second.VisualProperties = m_VisualProperties;
                        tCells.Second.EditStarted += cell_EditStarted;
                        tCells.Second.ValueChanged += cell_ValueChanged;
                        tCells.Second.EditEnded += cell_EditEndedDelta;
                        tCells.Second.ContextMenuItems.Add(calculationsC1Item);
                        tCells.Second.ContextMenuItems.Add(calculationsC2Item);
                        tCells.Second.WordWrap = false;
                        grid[nRows, nColumns++] = tCells.Second;
                    }
                    if (CursorCalculation != CursorCalculations.Disabled 
                        && sweepTraceSettings[tCells.TraceId].Format == ChartConstantsEnums.FormatMode.QTg && CursorCalculation == CursorCalculations.C1Method)
                    {
                        tCells.PM = new Cell(string.Empty);
                        tCells.PM.Tag = cells;
                        tCells.PM.VisualProperties = m_VisualProperties;
                        tCells.PM.EditStarted += cell_EditStarted;
                        tCells.PM.ValueChanged += cell_ValueChanged;
                        tCells.PM.EditEnded += cell_EditEndedDelta;
                        tCells.PM.ContextMenuItems.Add(calculationsC1Item);
                        tCells.PM.ContextMenuItems.Add(calculationsC2Item);
                        tCells.PM.WordWrap = false;
                        grid[nRows, nColumns++] = tCells.PM;
                    }

                    if (EnablePMCInfoForTrace(tCells.TraceId + 1, false) && CursorCalculation == CursorCalculations.C2Method)
                    {
                        tCells.PM = new Cell(string.Empty);
                        tCells.PM.Tag = cells;
                        tCells.PM.VisualProperties = m_VisualProperties;
                        tCells.PM.EditStarted += cell_EditStarted;
                        tCells.PM.ValueChanged += cell_ValueChanged;
                        tCells.PM.EditEnded += cell_EditEndedDelta;
                        tCells.PM.ContextMenuItems.Add(calculationsC1Item);
                        tCells.PM.ContextMenuItems.Add(calculationsC2Item);
                        tCells.PM.WordWrap = false;

                        // The C2 PM cell in grid row 2, the second cursor row, spans two rows, so
                        // it also covers row 3 below it.
                        if ( nRows == 2 )
                            tCells.PM.RowSpan = 2;
                                
                        grid[nRows, nColumns++] = tCells.PM;
                    }

                    if (EnablePMCInfoForTrace(tCells.TraceId + 1, true))
                    {
                        tCells.Info = new Cell(string.Empty);
                        tCells.Info.Tag = cells;
                        tCells.Info.VisualProperties = m_VisualProperties;
                        tCells.Info.WordWrap = false;
                        grid[nRows, nColumns++] = tCells.Info;
                    }

                }
            }

            // Each cursor style of trace 1 is registered with its color on every chart in the
            // sweep, Smith, polar and Nyquist arrays, using the same colors as the grid's head
            // cells.
            if (sweepTraceSettings[0] != null)
            {
                foreach (var cursorStyle in sweepTraceSettings[0].StyleHandler.CursorStyles)
                {
                    for (int chartsweepIndex = 0; chartsweepIndex < chartSweep.Length; ++chartsweepIndex)
                    {
                        chartSweep[chartsweepIndex].DefineCursor(cursorStyle.CursorId, cursorStyle.Color);
                    }
                    for (int chartsweepIndex = 0; chartsweepIndex < chartSweepSmith.Length; ++chartsweepIndex)
                    {
                        chartSweepSmith[chartsweepIndex].DefineCursor(cursorStyle.CursorId, cursorStyle.Color);
                    }
                    for (int chartsweepIndex = 0; chartsweepIndex < chartSweepPolar.Length; ++chartsweepIndex)
                    {
                        chartSweepPolar[chartsweepIndex].DefineCursor(cursorStyle.CursorId, cursorStyle.Color);
                    }
                    for (int chartsweepIndex = 0; chartsweepIndex < chartSweepNyquist.Length; ++chartsweepIndex)
                    {
                        chartSweepNyquist[chartsweepIndex].DefineCursor(cursorStyle.CursorId, cursorStyle.Color);
                    }
                }

            }

            // Set row size
            for (int i = 0; i < grid.Rows; i++)
            {
                // Every row, including the header row, gets a height of 20.
                grid.SetRowHeight(i, 20);
            }

            // Called before the column loop, so auto-sizing works on the cells as UpdateGrid
            // leaves them.
            UpdateGrid();

            // Set col size
            for (int i = 0; i < grid.Cols; i++)
            {
                // Column 0, which holds the cursor names, gets 80 as its size argument, and every
                // other column gets 95.
                if (i == 0)
                {
                    grid.AutoSizeColumn(i, 80);
                }
                else
                {
                    grid.AutoSizeColumn(i, 95);
                }
            }
            // Editability and cursor colors are applied only after all cells exist.
            UpdateValueEditing();
            UpdateCursorColors();
        
            // Cleared last, so every handler fired during the rebuild above saw isInit as true.
            isInit = false;
           
        }

        /// <summary>
        /// Returns the two column titles for a two-value format: Mag and Phase for Polar, Real and
        /// Imag for Smith and Nyquist. Any other format leaves both entries null.
        /// </summary>
        private static string[] GetTraceHeaders(SweepTraceSettings traceSettings)
        {
            var headers = new string[2];

            switch (traceSettings.Format)
            {
                case ChartConstantsEnums.FormatMode.Polar:
                    headers[0] = "Mag";
                    headers[1] = "Phase";
                    break;
                case ChartConstantsEnums.FormatMode.Smith:
                case ChartConstantsEnums.FormatMode.Nyquist:
                    headers[0] = "Real";
                    headers[1] = "Imag";
                    break;
            }
            return headers;
        }
        #endregion
    }
}
