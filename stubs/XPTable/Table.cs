// Stands in for XPTable.Models.Table, the table control of the XPTable library: a plain
// owner-drawn grid that shows a ColumnModel over a TableModel, toggles check box cells, edits
// text cells in place and reports cell changes and mouse presses on cells.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Editors;
using XPTable.Events;

namespace XPTable.Models
{
    public class Table : Control, ISupportInitialize
    {
        private const int RowHeight = 18;
        private ColumnModel columnModel;
        private TableModel tableModel;
        private BorderStyle borderStyle;
        private readonly ToolTip toolTip = new ToolTip();
        private Cell toolTipCell;

        public Table()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Window;
        }

        public event CellEventHandler CellPropertyChanged;
        public event CellMouseEventHandler CellMouseDown;

        public ColumnModel ColumnModel
        {
            get { return columnModel; }
            set { columnModel = value; if (value != null) value.Table = this; Invalidate(); }
        }

        public TableModel TableModel
        {
            get { return tableModel; }
            set { tableModel = value; if (value != null) value.Table = this; Invalidate(); }
        }

        public BorderStyle BorderStyle { get { return borderStyle; } set { borderStyle = value; Invalidate(); } }
        /// <summary>
        /// Unlike XPTable, which acts on them, this stub only stores ColumnResizing,
        /// EnableHeaderContextMenu, HoverTime and HeaderStyle and never reads them. So header edges
        /// cannot be dragged to resize a column, and the header row is always drawn.
        /// </summary>
        public bool ColumnResizing { get; set; }
        public bool EnableHeaderContextMenu { get; set; }
        public bool EnableToolTips { get; set; }
        public Color GridColor { get; set; } = SystemColors.Control;
        public GridLines GridLines { get; set; }
        public ColumnHeaderStyle HeaderStyle { get; set; }
        public int HoverTime { get; set; }
        public int ToolTipAutomaticDelay { get { return toolTip.AutomaticDelay; } set { toolTip.AutomaticDelay = value; } }
        public int ToolTipAutoPopDelay { get { return toolTip.AutoPopDelay; } set { toolTip.AutoPopDelay = value; } }
        public int ToolTipInitialDelay { get { return toolTip.InitialDelay; } set { toolTip.InitialDelay = value; } }
        public bool ToolTipShowAlways { get { return toolTip.ShowAlways; } set { toolTip.ShowAlways = value; } }

        public void BeginInit() { }
        public void EndInit() { Invalidate(); }

        internal void OnCellPropertyChanged(Cell cell)
        {
            Invalidate();
            Row row = cell.Row;
            if (CellPropertyChanged != null)
                CellPropertyChanged(this, new CellEventArgs(cell, row.Cells.IndexOf(cell), row.Index));
        }

        /// <summary>
        /// Cells are laid out from the top-left corner with no scroll offset, so rows below the
        /// client area can be neither seen nor clicked. XPTable, by contrast, brings them into view
        /// with scroll bars.
        /// </summary>
        private Rectangle CellBounds(int row, int column)
        {
            int x = 0;
            for (int c = 0; c < column; c++)
                x += columnModel.Columns[c].Width;
            return new Rectangle(x, RowHeight * (row + 1), columnModel.Columns[column].Width, RowHeight);
        }

        /// <summary>Row and column under a point of the client area; false outside the cells.</summary>
        private bool HitTest(Point p, out int row, out int column)
        {
            row = column = -1;
            if (columnModel == null || tableModel == null || p.Y < RowHeight)
                return false;
            row = p.Y / RowHeight - 1;
            int x = 0;
            for (int c = 0; c < columnModel.Columns.Count; c++)
            {
                x += columnModel.Columns[c].Width;
                if (p.X < x) { column = c; break; }
            }
            return row < tableModel.Rows.Count && column >= 0 && column < tableModel.Rows[row].Cells.Count;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int row, column;
            if (!HitTest(e.Location, out row, out column))
            {
                base.OnMouseDown(e);
                return;
            }
            Focus();
            Cell cell = tableModel.Rows[row].Cells[column];
            if (CellMouseDown != null)
                CellMouseDown(this, new CellMouseEventArgs(cell, column, row, e));
            if (e.Button != MouseButtons.Left || !cell.Enabled)
                return;
            Column col = columnModel.Columns[column];
            if (!col.Editable)
                return;
            if (col is CheckBoxColumn)
                cell.Checked = !cell.Checked;
            else if (col is TextColumn)
            {
                ICellEditor editor = ((TextColumn)col).Editor ?? (((TextColumn)col).Editor = new TextCellEditor());
                editor.StartEditing(this, cell, CellBounds(row, column));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int row, column;
            Cell cell = EnableToolTips && HitTest(e.Location, out row, out column) ? tableModel.Rows[row].Cells[column] : null;
            if (cell == toolTipCell && (cell == null || cell.ToolTipText == toolTip.GetToolTip(this)))
                return;
            toolTipCell = cell;
            toolTip.SetToolTip(this, cell == null ? null : cell.ToolTipText);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            if (columnModel != null)
            {
                int x = 0;
                foreach (Column col in columnModel.Columns)
                {
                    Rectangle header = new Rectangle(x, 0, col.Width, RowHeight);
                    g.FillRectangle(SystemBrushes.Control, header);
                    g.DrawRectangle(SystemPens.ControlDark, header);
                    TextRenderer.DrawText(g, col.Text, Font, header, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    x += col.Width;
                }
                if (tableModel != null)
                    using (Pen grid = new Pen(GridColor))
                        for (int r = 0; r < tableModel.Rows.Count; r++)
                            for (int c = 0; c < columnModel.Columns.Count && c < tableModel.Rows[r].Cells.Count; c++)
                                PaintCell(g, grid, tableModel.Rows[r].Cells[c], columnModel.Columns[c], CellBounds(r, c));
            }
            if (borderStyle != BorderStyle.None)
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        private void PaintCell(Graphics g, Pen grid, Cell cell, Column col, Rectangle bounds)
        {
            // Any GridLines value other than None draws a full rectangle around the cell, so
            // Columns and Rows look the same as Both here. XPTable draws only the lines that were
            // asked for.
            if (GridLines != GridLines.None)
                g.DrawRectangle(grid, bounds);
            if (col is CheckBoxColumn)
            {
                Rectangle box = new Rectangle(bounds.X + (bounds.Width - 13) / 2, bounds.Y + (bounds.Height - 13) / 2, 13, 13);
                ButtonState state = (cell.Checked ? ButtonState.Checked : ButtonState.Normal) | (cell.Enabled ? 0 : ButtonState.Inactive);
                ControlPaint.DrawCheckBox(g, box, state | ButtonState.Flat);
            }
            else
                TextRenderer.DrawText(g, cell.Text, Font, bounds, cell.Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
