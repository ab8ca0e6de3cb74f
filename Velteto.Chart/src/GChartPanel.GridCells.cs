/*
 * Maintains the chart panel's cursor value grid. It writes formatted cursor readings into
 * SourceGrid cells and switches cells between editable and read-only. It also turns typed values
 * and deltas back into cursor positions. Values reach cells through SetGridValue, which replaces a
 * cell's CellValue only when the shown text changes. The calculation-mode menu handlers set
 * mCursorCalculation, rebuild the grid with InitGrid and then raise the change event, in that
 * order. Phase margin helpers read the settings of traces 1 and 2 to pick messages and visibility,
 * and GetStyleMenuItem builds context menus that edit a line style and report back through a
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using SourceGrid;
using SourceGrid.Models;
using Velteto.BodeAnalyzer.Helper;
using System.Data;
using Velteto.BodeAnalyzer.BodeCommon.Properties;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.Chart
{
    /// <summary>
    /// Usercontrol with toolbox to maniplulate parameters and crosshair for the 
    /// interaction
    /// </summary>
    public partial class GChartPanel : UserControl, IChartPanel
    {
        #region enables edits on key press
        /// <summary>
        /// Enables or disables editing of the delta cursor cells.
        /// </summary>
        /// <param name="enabled"> enabled or not</param>
        /// <param name="trace">trace which is enabled</param>
        public void AllowDeltaValueUpdate(bool enabled,int trace)
        {
            // The delta editor is created on the first call and reused afterwards, so it is
            // attached to the grid and its two handlers are subscribed only once no matter how
            // often editing is toggled.
            if (cursorgrid_deltaValueEditor == null)
            {
                cursorgrid_deltaValueEditor = new SourceGrid.Models.EditorTextBox();
                cursorgrid_deltaValueEditor.AttachEditorControl(grid);
                cursorgrid_deltaValueEditor.TextBox.PreviewKeyDown += cursorgrid_deltaValueEditor_PreviewKeyDown;
                cursorgrid_deltaValueEditor.Validated += cursorgrid_deltaValueEditor_Validated;
            }

         // Delta cells live in the cursor row whose CursorId is negative; when no such row exists
         // the method creates the editor and changes nothing else.
         if((cellManager.CursorCells.Count(cc=> cc.CursorId<0))>0)
         {
             // A negative trace toggles only the delta row's frequency cell; otherwise the main
             // cell of that trace is toggled, together with its Second cell when one exists.
             if (trace < 0)
             {
                 UpdateGridCellEditMode(cellManager.CursorCells.First(cc => cc.CursorId < 0).Frequency, cursorgrid_deltaValueEditor, null, enabled);
             }
             else
             {
                 // A trace that has no cells in the delta row is skipped without any change.
                 if(cellManager.CursorCells.First(cc=> cc.CursorId<0).TraceCells.Count(tc=>tc.TraceId==trace)>0)
                 {
                     TraceGridCells threeCells = cellManager.CursorCells.First(cc => cc.CursorId < 0).TraceCells.First(tc => tc.TraceId == trace);
                     UpdateGridCellEditMode(threeCells.Main, cursorgrid_deltaValueEditor, null, enabled);
                     if (threeCells.Second != null)
                         UpdateGridCellEditMode(threeCells.Second, cursorgrid_deltaValueEditor, null, enabled);       
                 }
             }
         
         }
         
        }
        #endregion

        #region Updates on event firing
        /// <summary>
        /// Occure when updateRequired is fired
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args ChartUpdaterEventArgs</param>
        void mChartUpdater_UpdateRequired(object sender, ChartUpdaterEventArgs e)
        {
            // Only non-negative chart ids that have an active base sweep are refreshed; any other
            // id in the event is ignored.
            foreach (int chartId in e.ChartIds)
            {
                if (chartId >= 0 && GetActiveBaseSweep(chartId) != null)
                    GetActiveBaseSweep(chartId).FullyRefreshNew();
            }
        }
        #endregion

        #region cursor
        private void DefineGidContextMenuEntries()
        {
            // The two flags combine, so the grid's context menu offers both the cursor entries and
            // the data point entries.
            grid.GridContextMenu = GridContextMenu.CursorMenu | GridContextMenu.DatapointMenu;
        }

        /// <summary>
        /// Updates cursors (interaction with menu click events).
        /// </summary>
        private void UpdateCursors()
        {
            // Cursors are refreshed here by the indexes 0 and 1, while IsCursorChecked and
            // GetCursorDefaultFrequency number them 1 and 2.
            UpdateCursor(0);
            UpdateCursor(1);
        }
        #endregion

        #region Cell edits

        /// <summary>
        /// Formats the value with the converter and compares the result with the string form of the
        /// cell's current value. The cell gets a new CellValue only when the texts differ, so a
        /// change that formats to the same text leaves the old CellValue, including its raw Value,
        /// in place.
        /// </summary>
        private void SetGridValue(Cell cell, double value, SpecialDoubleConverter converter)
        {
            string formatedValue = converter.ConvertToString(value);

            if (cell.Value == null || !cell.Value.ToString().Equals(formatedValue))
            {
                //used formatted value instead of string.format for "k"
                cell.Value = new CellValue { Value = value, FormatedValue = formatedValue, Converter = converter };                
            }
        }

        /// <summary>
        /// Follows the same replace-only-on-new-text rule as the converter overload, but the caller
        /// supplies the formatted text and the stored CellValue has no converter.
        /// </summary>
        private void SetGridValue(Cell cell, double value, String formatedValue)
        {
            if (cell.Value == null || !cell.Value.ToString().Equals(formatedValue))
            {
                //used formatted value instead of string.format for "k"
                cell.Value = new CellValue { Value = value, FormatedValue = formatedValue, Converter = null };
    
            }
        }
        /// <summary>
        /// A null cell is accepted and ignored, so callers need no check before clearing.
        /// </summary>
        private void SetEmptyGridValue(Cell cell)
        {
            if (cell == null)
                return;

            cell.Value = null;
        }
        /// <summary>
        /// Decides where a phase margin value goes. It is written into this cell when the cell sits
        /// in the given row and either its cursor's check box is checked or both cursors are shown.
        /// When both cursors are shown but the row differs, it is written into the second trace's
        /// PM cell of the first real cursor row instead. Otherwise, and always when calculation is
        /// disabled, the cell is cleared.
        /// </summary>
        private void UpdateCursorPhaseMarginGridCell(Cell cell, double value, int row)
        {
            if (cell == null)
                return;

            if (mCursorCalculation != CursorCalculations.Disabled)
            {
                // The cell's Tag is expected to hold its CursorGridCells, whose Head is the
                // cursor's check box.
                if ((cell.Tag as CursorGridCells).Head is CellCheckBox && ((cell.Tag as CursorGridCells).Head as CellCheckBox).Checked==true && cell.Row == row)
                {
                    String formattedValue = FormatPhaseMarginForOutput(value);
                    SetGridValue(cell, value, formattedValue);
                    return;
                }
                if (bShowCursor[0] && bShowCursor[1]==true && cell.Row == row)
                {
                    String formattedValue = FormatPhaseMarginForOutput(value);
                    SetGridValue(cell, value, formattedValue);                    
                    return;
                }
                // Example: with both cursors shown and cell.Row not equal to row, the value skips
                // this cell and lands in TraceCells[1].PM of the first row with a non-negative
                // CursorId.
                if (bShowCursor[0] && bShowCursor[1])
                {
                    //set cursor2 PM value at cursor1 PM position
                    CursorGridCells cellFirstCursor = cellManager.CursorCells.First(c => c.CursorId >= 0);
                    String formattedValue = FormatPhaseMarginForOutput(value);
                    SetGridValue(cellFirstCursor.TraceCells[1].PM, value, formattedValue);
                    return;
                }
                // Reached when neither rule matches, for instance when only one cursor is shown
                // and the cell's cursor is not checked.
                SetEmptyGridValue(cell);
            }
            else
            {
                SetEmptyGridValue(cell);
            }
        }

       

        /// <summary>
        /// Writes a phase margin status text into c and returns whether calculation can go ahead. A
        /// non-empty message replaces the normal text and always counts as success.
        /// </summary>
        private bool UpdatePhaseMarginInformationCell(Cell c, int traceNumber,String message="")
        {
            if (c == null)
                return false;

            bool bRes = true;

            if (message.Length > 0)
            {
                c.Value = message;
                grid.AutoSizeColumn(c.Col, c.AbsoluteRectangle.Width);
                return true;
            }

            // For C2Method the checks run in order: both traces enabled with the same measurement,
            // at least one in QTg format, and at least one in Mag or MagDB. The first failed check
            // writes its warning and makes the result false. Every other mode shows oneCursorMsg.
            switch (CursorCalculation)
            {
                case CursorCalculations.C2Method:
                    {
                        if (!BothTracesHasSameMeasurement())
                        {
                            c.Value = twoCursorWarning1;
                            bRes = false;
                        }
                        else if (!AtLeastOneMeasurementIsQtg())
                        {
                            c.Value = "Please select at least 1x QTg!";
                            bRes = false;
                        }
                        else if (!AtLeastOneMeasurementIsMagOrMagDB())
                        {
                            c.Value = twoCursorWarning3;
                            bRes = false;
                        }
                        else
                        {
                            // The cell's row number is used both as the text argument and as the
                            // trace number passed to GetTraceSettings.
                            c.Value = string.Format(twoCursorMsg, c.Row.ToString(), GetTraceSettings(c.Row).Format.ToString());
                        }
                        break;
                    }
                default:
                    {
                        c.Value = oneCursorMsg;
                        break;
                    }
            }

            // Disabled first passes through the default branch and then has its text cleared and
            // reports false, so a disabled grid never shows a status text.
            if (CursorCalculation == CursorCalculations.Disabled)
            {
                c.Value = string.Empty;
                bRes = false;
            }

            //Resize column in cursor grid.
            grid.AutoSizeColumn(c.Col, c.AbsoluteRectangle.Width);

            return bRes;
        }


        /// <summary>
        /// Shows the value only when the cursor behind the cell is checked. For a cell in the delta
        /// row, which has a negative CursorId, both the first and the last real cursor must be
        /// checked. A value equal to ChartValues.NCYVALUE also clears the cell.
        /// </summary>
        private void UpdateGridCell(Cell cell, double value, SpecialDoubleConverter converter)
        {
            try
            {
                if (cell == null) 
                    return;

                CursorGridCells headCell = cell.Tag as CursorGridCells;

                bool bCheckPoint = false;

                if (headCell.CursorId >= 0) 
                     bCheckPoint = (headCell.Head as CellCheckBox).Checked;
                else
                {
                    // First and Last take, in collection order, the earliest and latest rows with
                    // a non-negative CursorId, which are the two cursors a delta is taken between.
                    CursorGridCells headFirstCell = cellManager.CursorCells.First(c => c.CursorId >= 0);
                    CursorGridCells headLastCell = cellManager.CursorCells.Last(c => c.CursorId >= 0);
                    bCheckPoint = (headFirstCell.Head as CellCheckBox).Checked && (headLastCell.Head as CellCheckBox).Checked;
                }
                    

                // a point without a value (the chart leaves it out) leaves the cell empty
                if (bCheckPoint && !value.Equals(ChartValues.NCYVALUE))
                    SetGridValue(cell, value, converter);
                else
                    SetEmptyGridValue(cell);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Places a cursor 10% of the sweep span in from an edge: cursor 1 near the start, cursor 2
        /// near the stop. Example: a range of 100 to 1100 gives 200 for cursor 1 and 1000 for
        /// cursor 2. Any other cursor number returns 0.
        /// </summary>
        private double GetCursorDefaultFrequency(int cursorNumber)
        {
            double cursorDefaultFrequency = 0;

            // The range is read from chart 0 only, whichever chart the cursor is shown on.
            double stopFrequency = mChartViewManager.GetXRange(0, ChartConstantsEnums.BodeChartTypes.SweepFrequency).Max;
            double startFrequency = mChartViewManager.GetXRange(0, ChartConstantsEnums.BodeChartTypes.SweepFrequency).Min;
            if (cursorNumber == 1)
            {
                cursorDefaultFrequency = startFrequency + ((stopFrequency - startFrequency) * 0.1);
            }
            else if (cursorNumber == 2)
            {
                cursorDefaultFrequency = stopFrequency - ((stopFrequency - startFrequency) * 0.1);
            }
            return cursorDefaultFrequency;
        }

        private bool IsTgFormatSelected(int traceIndex)
        {
            // traceIndex is zero-based for sweepTraceSettings, while TraceIsSelected takes a
            // one-based trace number, hence the plus one.
            return sweepTraceSettings[traceIndex].Format == ChartConstantsEnums.FormatMode.Tg && sweepSettings.TraceIsSelected(traceIndex + 1);
        }

        private bool IsQTgFormatSelected(int traceIndex)
        {
            return sweepTraceSettings[traceIndex].Format == ChartConstantsEnums.FormatMode.QTg && sweepSettings.TraceIsSelected(traceIndex + 1);
        }

        /// <summary>
        /// Returns the zero-based index of the first of the two traces that is selected with Tg or
        /// QTg format, or -1 when neither is.
        /// </summary>
        private int TraceIndexWithTgSelected()
        {
            int traceIndexWithTgSelected = -1;
            for (int i = 0; i < 2; i++)
            {
                if (IsTgFormatSelected(i) || IsQTgFormatSelected(i))
                {
                    traceIndexWithTgSelected = i;
                    break;
                }
            }
            return traceIndexWithTgSelected;
        }

        private bool IsCursorChecked(int cur)
        {
            // Cursor numbers are one-based and match grid rows 1 and 2, whose column 0 holds the
            // cursor's check box; any other number reports unchecked.
            if (cur < 1 || cur > 2)
            {
                return false;
            }
            return (grid[cur, 0] as CellCheckBox).Checked;
        }

        /// <summary>
        /// As in the other two mode handlers, the mode is set before InitGrid so the rebuilt grid
        /// already reflects it, and listeners are notified only after the rebuild.
        /// </summary>
        private void disableCalculation_Click(object sender, EventArgs e)
        {
            mCursorCalculation = CursorCalculations.Disabled;
            InitGrid();
            InvokeCursorCalculationsChanged();
        }

        private void enableCalculationC1_Click(object sender, EventArgs e)
        {
            mCursorCalculation = CursorCalculations.C1Method;
            InitGrid();
            InvokeCursorCalculationsChanged();
        }

        private void enableCalculationC2_Click(object sender, EventArgs e)
        {
            mCursorCalculation = CursorCalculations.C2Method;
            InitGrid();
            InvokeCursorCalculationsChanged();
        }

        private void check_Click(object sender, EventArgs e)
        {
            // Grid values are refreshed before both cursors are redrawn.
            UpdateGrid();
            UpdateCursor(0);
            UpdateCursor(1);
        }

       
        #region PhaseMargin metghods
        /// <summary>
        /// Both traces must be enabled; if either is off the result is false whatever the
        /// measurements are. The QTg and Mag checks below follow the same rule.
        /// </summary>
        private bool BothTracesHasSameMeasurement()
        {
            if (GetTraceSettings(1).TraceIsEnabled && GetTraceSettings(2).TraceIsEnabled)
            {
                if (GetTraceSettings(1).Measurement == GetTraceSettings(2).Measurement)
                    return true;
            }

            return false;
        }
      
      
        private bool AtLeastOneMeasurementIsQtg()
        {
            if (GetTraceSettings(1).TraceIsEnabled && GetTraceSettings(2).TraceIsEnabled)
            {
                if (GetTraceSettings(1).Format == ChartConstantsEnums.FormatMode.QTg)
                {
                    return true;
                }
                if (GetTraceSettings(2).Format == ChartConstantsEnums.FormatMode.QTg)
                {
                    return true;
                }
            }

            return false;
        }

        private bool AtLeastOneMeasurementIsMagOrMagDB()
        {
            if (GetTraceSettings(1).TraceIsEnabled && GetTraceSettings(2).TraceIsEnabled)
            {
                if (GetTraceSettings(1).Format == ChartConstantsEnums.FormatMode.Mag)
                {
                    return true;
                }
                if (GetTraceSettings(1).Format == ChartConstantsEnums.FormatMode.MagDB)
                {
                    return true;
                }
                if (GetTraceSettings(2).Format == ChartConstantsEnums.FormatMode.Mag)
                {
                    return true;
                }
                if (GetTraceSettings(2).Format == ChartConstantsEnums.FormatMode.MagDB)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion



        #endregion


        #region Grid functionality
        /// <summary>
        /// Makes a cell editable by setting its model and edit mode, or read-only by clearing both.
        /// A cell that is being edited right now is left unchanged, so an open editor is not
        /// altered.
        /// </summary>
        private void UpdateGridCellEditMode(Cell cell, ICellModel model, object tag, bool enable)
        {
            if (cell == null)
                return;

            if (cell.IsEditing == false)
            {
                if (enable)
                {
                    cell.Model = model;
                    cell.EditMode = tag;
                }
                else
                {
                    cell.Model = null;
                    cell.EditMode = null;
                }
            }
        }

        /// <summary>
        /// After the value editor validates, the whole grid is refreshed so every cell shows the
        /// new cursor state.
        /// </summary>
        private void cursorgrid_valueEditor_Validated(object sender, SourceGrid.CellEventArgs e)
        {
            UpdateGrid();
        }

        private void cursorgrid_valueEditor_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Return or Tab commits the typed value: it is read from the cell under edit and
            // handed on to move the cursor so that cell shows that value.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
            {
                Cell cell = cursorgrid_valueEditor.EditCell;

                double cursorValue = GetCursorCellValue(cell);
                UpdateCursorFrequencyByValue(cell, cursorValue);
            }
        }

        private void cursorgrid_deltaValueEditor_Validated(object sender, SourceGrid.CellEventArgs e)
        {
            UpdateGrid();
        }

        private void cursorgrid_deltaValueEditor_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { }
            else if (e.KeyCode == Keys.Tab) { }
        }

        /// <summary>
        /// Applies a delta typed into the delta row. On the frequency cell, the target is cursor
        /// 1's x value plus the delta, capped at the larger of the start and stop frequencies, and
        /// it is passed to UpdateCursorGrid with index 1. Example: cursor 1 at 1000, a delta of 250
        /// and a stop of 1100 give 1250, which is capped to 1100.
        /// </summary>
        private void UpdateDeltaGridValue(Cell cell, double delta)
        {
            if(cell == (cell.Tag as CursorGridCells).Frequency)
            {
                double finalFrequency = mCursor1XValue + delta;
                double maxAllowedFrequency = Math.Max(sweepSettings.StartFrequency, sweepSettings.StopFrequency);
                if (finalFrequency > maxAllowedFrequency)
                {
                    finalFrequency = maxAllowedFrequency;
                }

                UpdateCursorGrid(1, finalFrequency);

            }
            else
            {
                // For a value cell, the trace comes from the cell and its value at cursor 1's x
                // position is read. The delta is added to that value, and the sum becomes the
                // target for the matching cell of the last real cursor row, which
                // UpdateCursorFrequencyByValue uses to move that cursor.
                CursorGridCells cellManagerCell = cell.Tag as CursorGridCells;
                TraceGridCells cursorTraceCells = cellManagerCell.TraceCells.First(t => t.TraceId == cellManagerCell.GeTraceIdForCell(cell));
                
                BaseSweep baseSweep;
                int subsetIdx;
                // The sweep lookup is given the cell's trace id plus one.
                GetBaseSweepAndSubsetByTrace(cellManagerCell.GeTraceIdForCell(cell) + 1, out baseSweep, out subsetIdx);
                if (baseSweep is ChartSweep)
                {
                    // Scalar sweeps have a single value per trace, so only the main cell is used.
                    double val = ((ChartSweep)baseSweep).GetValue(subsetIdx, mCursor1XValue);
                   
                    var threeCells = cellManager.CursorCells.Last(cc => cc.CursorId >= 0).TraceCells.First(tc => tc.TraceId == cellManagerCell.GeTraceIdForCell(cell)).Main;
                    
                    UpdateCursorFrequencyByValue(threeCells, val + delta);
                    return;                          
                }

                // Deltas typed for a polar sweep have no effect.
                if (baseSweep is ChartSweepPolar)
                {
                    return;
                   
                }

                if (baseSweep is ChartSweepSmith)
                {
                    // Smith values are multiplied by the reference resistance before the delta is
                    // added. The main cell carries the real part and the Second cell the imaginary
                    // part. Example: 0.5+0.2j at 50 gives 25+10j, so a delta of 5 on the main cell
                    // targets a real part of 30.
                    ComplexUI val = ((ChartSweepSmith)baseSweep).GetComplexValue(subsetIdx, mCursor1XValue);
                    val = val * sweepSettings.ReferenceResistance;

                    if (cell == cursorTraceCells.Main)
                    {
                        var dataValue = val.Real;
                 
                        Cell traceRealCell = cellManager.CursorCells.Last(cc => cc.CursorId >= 0).TraceCells.First(tc => tc.TraceId == cellManagerCell.GeTraceIdForCell(cell)).Main;
                        UpdateCursorFrequencyByValue(traceRealCell, dataValue + delta);
                        return;
                    }
                   
                    var imaginaryValue = val.Imag;

                    Cell traceImaginaryCell = cellManager.CursorCells.Last(cc => cc.CursorId >= 0).TraceCells.First(tc => tc.TraceId == cellManagerCell.GeTraceIdForCell(cell)).Second;
                    UpdateCursorFrequencyByValue(traceImaginaryCell, imaginaryValue + delta);
                    return;
                
                }

                if (baseSweep is ChartSweepNyquist)
                {
                    // Handled like the Smith case, real part on the main cell and imaginary part
                    // on the Second cell, but without scaling by the reference resistance.
                    ComplexUI val =((ChartSweepNyquist)baseSweep).GetComplexValue(subsetIdx, mCursor1XValue);
                    if (cell == cursorTraceCells.Main)
                    {
                        var dataValue = val.Real;

                        Cell traceRealCell = cellManager.CursorCells.Last(cc => cc.CursorId >= 0).TraceCells.First(tc => tc.TraceId == cellManagerCell.GeTraceIdForCell(cell)).Main;
                        UpdateCursorFrequencyByValue(traceRealCell, dataValue + delta);
                        return;
                    }


                    var imaginaryValue = val.Imag;

                    Cell traceImaginaryCell = cellManager.CursorCells.Last(cc => cc.CursorId >= 0).TraceCells.First(tc => tc.TraceId == cellManagerCell.GeTraceIdForCell(cell)).Second;
                    UpdateCursorFrequencyByValue(traceImaginaryCell, imaginaryValue + delta);
                     return;

                }
            }
        }




        /// <summary>
        /// Builds a Style submenu with Color, Line Style, Weight and Reset entries. Each click
        /// writes into styleToEdit and then calls changeCallback. The current choice is shown
        /// checked, and the default style's choice is marked as the default item.
        /// </summary>
        protected MenuItem GetStyleMenuItem(LineStyleSettings styleToEdit, LineStyleSettings defaultStyle, SourceGrid.Grid grid, Action changeCallback)
        {
            MenuItem item = new MenuItem("Style");
            grid.SetMenuImage(item, Velteto.Chart.Properties.Resource.Style);

            // color
            MenuItem colors = new MenuItem("Color");
            item.MenuItems.Add(colors);
            grid.SetMenuImage(colors, Velteto.Chart.Properties.Resource.ColorOverview);

            foreach (Color color in GetDefaultColors())
            {
                // Color names get spaces inserted, and the Replace calls give the two colors built
                // from ARGB values readable labels.
                MenuItem colorItem = new MenuItem(color.Name.InsertSpaces().Replace("ffbb1326", "Default Red").Replace("ff12579b", "Default Blue")) { Tag = color };
            
               colorItem.Click += (s, e) =>                    {
                                                                    // The color is read back from the item's Tag when
                                                                    // the item is clicked.
                                                                    styleToEdit.Color = (Color)colorItem.Tag;
                                                                    changeCallback();
                                                                };
                if (styleToEdit.Color == color)
                    colorItem.Checked = true;
                if (defaultStyle.Color == color)
                    colorItem.DefaultItem = true;

                grid.SetMenuImage(colorItem, GetColorIcon(color));

                colors.MenuItems.Add(colorItem);
            }

            MenuItem customColor = new MenuItem("Custom...");
            customColor.Click += (s, e) =>                      {
                                                                    // If the dialog is cancelled, the color it returns
                                                                    // is still assigned and the callback still runs.
                                                                    styleToEdit.Color = OpenMoreColorsDialog(styleToEdit.Color);
                                                                    changeCallback();
                                                                };
            colors.MenuItems.Add(customColor);
            grid.SetMenuImage(customColor, Velteto.Chart.Properties.Resource.ColorCustom);

            // style
            MenuItem styles = new MenuItem("Line Style");
            item.MenuItems.Add(styles);
            grid.SetMenuImage(styles, Velteto.Chart.Properties.Resource.StyleOverview);
            foreach (DashStyle style in Enum.GetValues(typeof(DashStyle)))
            {
                // Custom is left out; every other DashStyle value gets an item whose icon is the
                // resource named "Style" followed by the style name.
                if(style != DashStyle.Custom)
                {
                MenuItem styleItem = new MenuItem(style.ToString().InsertSpaces()) { Tag = style };
                styleItem.Click +=  (s, e) =>                       {
                                                                        styleToEdit.Style = (DashStyle)styleItem.Tag;
                                                                        changeCallback();
                                                                    };
                if (styleToEdit.Style == style)
                        styleItem.Checked = true;
                if (defaultStyle.Style == style)
                    styleItem.DefaultItem = true;

                    grid.SetMenuImage(styleItem, Properties.Resource.ResourceManager.GetObject("Style" + style.ToString()) as Bitmap);

                styles.MenuItems.Add(styleItem);
            }
            }

            // width


            MenuItem weight = new MenuItem("Weight");
            item.MenuItems.Add(weight);
            grid.SetMenuImage(weight, Velteto.Chart.Properties.Resource.WeightOverview);
            // Offers weights 1 to 6, each with the resource named "Weight" followed by the number
            // as its icon.
            for (int i = 1; i <= 6; i++)
            {
                MenuItem weightItem = new MenuItem(i.ToString()) { Tag = i };
                weightItem.Click += (s, e) =>                       {
                                                                        styleToEdit.Weight = (int)weightItem.Tag;
                                                                        changeCallback();
                                                                    };
                if (styleToEdit.Weight == i)
                    weightItem.Checked = true;
                if (defaultStyle.Weight == i)
                    weightItem.DefaultItem = true;

                grid.SetMenuImage(weightItem, Properties.Resource.ResourceManager.GetObject("Weight" + i.ToString()) as Bitmap);

                weight.MenuItems.Add(weightItem);
            }

            //reset
            MenuItem reset = new MenuItem("Reset to Default");
            // Reset copies all three properties from the default style and then calls back once.
            reset.Click +=  (s, e) =>                           {
                                                                    styleToEdit.Color = defaultStyle.Color;
                                                                    styleToEdit.Style = defaultStyle.Style;
                                                                    styleToEdit.Weight = defaultStyle.Weight;
                                                                    changeCallback();
                                                                };
            item.MenuItems.Add(reset);
            grid.SetMenuImage(reset, Velteto.Chart.Properties.Resource.ResetIcon);
            return item;
        }

        /// <summary>
        /// Custom colors are loaded from the shared CommonSettings and written back to it only when
        /// the user confirms with OK.
        /// </summary>
        private Color OpenMoreColorsDialog(Color baseColor)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.CustomColors = CommonSettings.Instance.CustomColors;
            dlg.Color = baseColor;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                CommonSettings.Instance.CustomColors = dlg.CustomColors;
            }
            return dlg.Color;
        }

        /// <summary>
        /// Draws a 16 by 16 filled square with a black outline. The bitmap is one pixel larger
        /// because DrawRectangle with a width of 16 paints up to pixel 16.
        /// </summary>
        protected Image GetColorIcon(Color color)
        {
            int colorSize = 16;
            Image bitmap = new Bitmap(colorSize + 1, colorSize + 1);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.FillRectangle(new SolidBrush(color), 0, 0, colorSize, colorSize);
            graphics.DrawRectangle(Pens.Black, 0, 0, colorSize, colorSize);
            return bitmap;
        }

        /// <summary>
        /// A new list is built on each call; the order of its entries is the order of the color
        /// menu.
        /// </summary>
        protected List<Color> GetDefaultColors()
        {
            var defaultColors = new List<Color>(){
                        Color.Black, Color.DarkRed, Color.DarkGreen, Color.DarkBlue, Color.DarkMagenta, Color.DarkCyan, Color.SkyBlue, Color.Orange, 
                        Color.Red, Color.Green, Color.Yellow, Color.Blue, Color.Magenta, Color.Cyan,
                        Color.FromArgb(0xFF, 0xBB, 0x13, 0x26), Color.FromArgb(0xFF, 0x12, 0x57, 0x9B)
                        };
            return defaultColors;
        }

        /// <summary>
        /// Keeps the check box's first two context menu items and replaces everything after them
        /// with a separator and a fresh Style submenu. When trace 1 has no cursor styles the
        /// default style is edited; otherwise the one with this cursorId is taken from trace 1's
        /// list. The callback rebuilds this menu so the check marks follow the change, then redraws
        /// the cursor and its colors.
        /// </summary>
        private void UpdateStyleMenu(CellCheckBox check, CursorStyleSettings defaultStyle, int cursorId)
        {
            while (check.ContextMenuItems.Count > 2)
                check.ContextMenuItems.RemoveAt(check.ContextMenuItems.Count - 1);
            check.ContextMenuItems.Add(new MenuItem("-"));
            check.ContextMenuItems.Add(GetStyleMenuItem(
                     GetTraceSettings(1).StyleHandler.CursorStyles.Count <= 0 ? defaultStyle : GetTraceSettings(1).StyleHandler.CursorStyles.Find(st => st.CursorId == cursorId),
                     defaultStyle, grid, () =>
                                                                    {
                                                                        UpdateStyleMenu(check, defaultStyle, cursorId);
                                                                        UpdateCursor(cursorId);
                                                                        UpdateCursorColors();
                                                                    }
                ));
        }

        /// <summary>
        /// Decides whether the phase margin info shows for trace 1 or 2. Either trace needs mode
        /// C1Method or C2Method, and QTg format or info set. Trace 1 also needs to be the only
        /// enabled trace. Trace 2 passes on its own QTg format or info, or on trace 1's QTg format
        /// or info when trace 1 is enabled. Any other trace number returns false.
        /// </summary>
        private bool EnablePMCInfoForTrace(int traceNumber, bool info)
        {
            bool selected1 = GetTraceSettings(1).TraceIsEnabled;
            bool selected2 = GetTraceSettings(2).TraceIsEnabled;

            switch (traceNumber)
            {
                case 1:
                    {
                        if (GetTraceSettings(1).Format == ChartConstantsEnums.FormatMode.QTg || info == true)
                        {
                            if ((CursorCalculation == CursorCalculations.C1Method ||
                                 CursorCalculation == CursorCalculations.C2Method))
                            {
                                // Example: trace 1 in QTg format under C1Method, with trace 1
                                // enabled and trace 2 disabled, gives true; with both enabled it
                                // gives false.
                                if ((selected1 && !selected2) == true)
                                    return true;
                                else
                                if (selected1 && selected2)
                                {
                                    return false;
                                }
                            }
                        }
                        break;
                    }
                case 2:
                    {
                        if (GetTraceSettings(2).Format == ChartConstantsEnums.FormatMode.QTg || info == true)
                        {
                            if ((CursorCalculation == CursorCalculations.C1Method ||
                                CursorCalculation == CursorCalculations.C2Method))
                            {
 	                              return true;
                            }
                        }

                        if (GetTraceSettings(1).Format == ChartConstantsEnums.FormatMode.QTg || info == true)
                        {
                            if (CursorCalculation == CursorCalculations.C1Method || CursorCalculation == CursorCalculations.C2Method)
                            {
                                if (selected1 == true)
                                    return true;
                            }
                        }
                        break;
                    }
            }//switch
            return false;
        }
        #endregion 

    }
}
