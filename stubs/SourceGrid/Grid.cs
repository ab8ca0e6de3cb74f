// Stand-in for the SourceGrid grid control (customised SourceGrid 1/2-style API): a plain grid
// that holds its cells, draws them, toggles check-box cells on click, edits cells that have an
// EditorTextBox model in a text box (opened by a click, F2 or a typed key, as the cell's EditableMode
// says), and shows each cell's context menu items on right click.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SourceGrid.Models;

namespace SourceGrid
{
    [Flags]
    public enum EditableMode { None = 0, Focus = 1, SingleClick = 2, AnyKey = 4, F2Key = 8 }

    public enum GridSelectionMode { Cell, Row, Col }

    [Flags]
    public enum GridContextMenu { None = 0, CursorMenu = 1, DatapointMenu = 2, JumpToNext = 4 }

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(Cell cell) { Cell = cell; }
        public Cell Cell { get; }
    }

    public delegate void CellEventHandler(object sender, CellEventArgs e);

    /// <summary>Shared look and edit behaviour of cells.</summary>
    public class CellVisualProperties
    {
        public enum ColorType { Cell, Grid }

        public CellVisualProperties(bool wordWrap) { WordWrap = wordWrap; }
        public bool WordWrap { get; set; }
        public EditableMode EditableMode { get; set; } = EditableMode.F2Key;
        public Color FocusBackColor { get; set; } = SystemColors.Highlight;
        public Color FocusForeColor { get; set; } = SystemColors.HighlightText;
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;
    }

    public class Cell
    {
        private object value;

        public Cell() { }
        public Cell(object value) { this.value = value; }

        internal Grid Grid;
        public int Row { get; internal set; }
        public int Col { get; internal set; }
        public int RowSpan { get; set; } = 1;
        public object Tag { get; set; }

        public object Value
        {
            get { return value; }
            set
            {
                if (Equals(this.value, value)) return;
                this.value = value;
                RaiseValueChanged();
                Grid?.Invalidate();
            }
        }

        public Color BackColor { get; set; } = Color.White;
        public Color ForeColor { get; set; } = Color.Black;
        public Color FocusBackColor { get; set; } = Color.Empty;
        public Color FocusForeColor { get; set; } = Color.Empty;
        public CellVisualProperties.ColorType FocusBackColorType { get; set; }
        public ContentAlignment ImageAlignment { get; set; }
        public bool WordWrap { get; set; }
        public CellVisualProperties VisualProperties { get; set; }
        public ICellModel Model { get; set; }
        /// <summary>Edit-mode tag; an object[] { GridContextMenu.JumpToNext, EventHandler } adds a "jump to next" entry while editing.</summary>
        public object EditMode { get; set; }
        public List<MenuItem> ContextMenuItems { get; } = new List<MenuItem>();
        public bool IsEditing { get { return Grid != null && Grid.EditingCell == this; } }

        public Rectangle AbsoluteRectangle { get { return Grid != null ? Grid.CellRectangle(Row, Col) : new Rectangle(0, 0, 80, 20); } }

        public event EventHandler ValueChanged;
        public event EventHandler EditStarted;
        public event EventHandler EditEnded;
        public event EventHandler ContextMenuPopUp;

        /// <summary>Ends a running edit; cancel drops the typed text.</summary>
        public void EndEdit(bool cancel) { if (IsEditing) Grid.FinishEdit(!cancel); }

        internal void RaiseValueChanged() { ValueChanged?.Invoke(this, EventArgs.Empty); }
        internal void RaiseEditStarted() { EditStarted?.Invoke(this, EventArgs.Empty); }
        internal void RaiseEditEnded() { EditEnded?.Invoke(this, EventArgs.Empty); }
        internal void RaiseContextMenuPopUp() { ContextMenuPopUp?.Invoke(this, EventArgs.Empty); }

        internal virtual string DisplayText()
        {
            var editor = Model as EditorTextBox;
            if (value != null && editor != null && editor.TypeConverter != null && editor.CellType != null && editor.CellType.IsInstanceOfType(value))
            {
                try { return editor.TypeConverter.ConvertToString(value); } catch (Exception) { }
            }
            return value == null ? string.Empty : value.ToString();
        }

        internal virtual void OnClick() { }
    }

    public class CellHeader : Cell
    {
        public CellHeader() { BackColor = SystemColors.Control; }
        public CellHeader(string text) : base(text) { BackColor = SystemColors.Control; }
    }

    /// <summary>A cell with a check box in front of its caption; a click toggles Checked.</summary>
    public class CellCheckBox : Cell
    {
        private bool isChecked;

        public CellCheckBox(string caption, bool isChecked) : base(caption) { this.isChecked = isChecked; }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                // The check state is the cell's value, so a change raises ValueChanged.
                RaiseValueChanged();
                Grid?.Invalidate();
            }
        }

        internal override void OnClick() { Checked = !Checked; }
    }

    public class GridSelection
    {
        public GridSelectionMode SelectionMode { get; set; }
    }

    public class Grid : UserControl
    {
        private readonly Dictionary<long, Cell> cells = new Dictionary<long, Cell>();
        private readonly Dictionary<int, int> colWidths = new Dictionary<int, int>();
        private readonly Dictionary<int, int> rowHeights = new Dictionary<int, int>();
        private readonly HScrollBar hScroll = new HScrollBar { Dock = DockStyle.Bottom, Visible = false };
        private TextBox editBox;
        private int rows, cols;
        private Cell focusCell;
        internal Cell EditingCell;

        public Grid()
        {
            DoubleBuffered = true;
            Controls.Add(hScroll);
            hScroll.Scroll += (s, e) => Invalidate();
        }

        public int Rows { get { return rows; } set { rows = Math.Max(0, value); DropOutside(); Invalidate(); } }
        public int Cols { get { return cols; } set { cols = Math.Max(0, value); DropOutside(); UpdateScroll(); Invalidate(); } }

        /// <summary>A smaller grid loses the cells outside it.</summary>
        private void DropOutside()
        {
            foreach (Cell c in cells.Values.Where(c => c.Row >= rows || c.Col >= cols).ToList())
                cells.Remove(Key(c.Row, c.Col));
        }
        /// <summary>
        /// Only stored here, so fixed rows and columns scroll with the rest, whereas SourceGrid
        /// keeps them in place while the other cells scroll.
        /// </summary>
        public int FixedRows { get; set; }
        public int FixedCols { get; set; }
        /// <summary>
        /// Only stored here, so columns keep the widths set on them, whereas SourceGrid widens the
        /// columns to fill the grid's width when this is true.
        /// </summary>
        public bool AutoStretchColumnsToFitWidth { get; set; }
        public GridSelection Selection { get; } = new GridSelection();
        public GridContextMenu GridContextMenu { get; set; }
        /// <summary>The horizontal scroll bar shown when the columns are wider than the grid.</summary>
        public HScrollBar CustomHScroll { get { return hScroll; } }

        public Cell this[int row, int col]
        {
            get { Cell c; return cells.TryGetValue(Key(row, col), out c) ? c : null; }
            set
            {
                if (value == null) cells.Remove(Key(row, col));
                else
                {
                    value.Grid = this;
                    value.Row = row;
                    value.Col = col;
                    cells[Key(row, col)] = value;
                    rows = Math.Max(rows, row + 1);
                    cols = Math.Max(cols, col + 1);
                }
                Invalidate();
            }
        }

        private static long Key(int r, int c) { return ((long)r << 32) | (uint)c; }

        public void SetRowHeight(int row, int height) { rowHeights[row] = height; Invalidate(); }

        /// <summary>Sizes a column to its widest text, at least minWidth pixels.</summary>
        public void AutoSizeColumn(int col, int minWidth)
        {
            int w = minWidth;
            using (var g = CreateGraphics())
                for (int r = 0; r < rows; r++)
                {
                    Cell c = this[r, col];
                    if (c != null) w = Math.Max(w, (int)g.MeasureString(c.DisplayText(), Font).Width + (c is CellCheckBox ? 22 : 6));
                }
            colWidths[col] = w;
            UpdateScroll();
            Invalidate();
        }

        /// <summary>The image of a menu entry: the stand-in's menus show text only.</summary>
        public void SetMenuImage(MenuItem item, Image image)
        {
        }

        private int ColWidth(int c) { int w; return colWidths.TryGetValue(c, out w) ? w : 80; }
        private int RowHeight(int r) { int h; return rowHeights.TryGetValue(r, out h) ? h : 20; }

        private void UpdateScroll()
        {
            int total = 0;
            for (int c = 0; c < cols; c++) total += ColWidth(c);
            hScroll.Visible = total > ClientSize.Width && ClientSize.Width > 0;
            hScroll.Maximum = Math.Max(0, total);
            hScroll.LargeChange = Math.Max(1, ClientSize.Width);
            // an arrow click scrolls by about a column, as a grid does, instead of one pixel
            hScroll.SmallChange = Math.Max(1, total / Math.Max(1, cols));
        }

        internal Rectangle CellRectangle(int row, int col)
        {
            int x = -(hScroll.Visible ? hScroll.Value : 0), y = 0;
            for (int c = 0; c < col; c++) x += ColWidth(c);
            for (int r = 0; r < row; r++) y += RowHeight(r);
            return new Rectangle(x, y, ColWidth(col), RowHeight(row));
        }

        private Cell CellAt(Point p)
        {
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                    if (CellRectangle(r, c).Contains(p)) return this[r, c];
            return null;
        }

        protected override void OnResize(EventArgs e) { base.OnResize(e); UpdateScroll(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            using (var line = new Pen(SystemColors.ControlDark))
                for (int r = 0; r < rows; r++)
                    for (int c = 0; c < cols; c++)
                    {
                        Rectangle rc = CellRectangle(r, c);
                        Cell cell = this[r, c];
                        Color back = cell != null ? cell.BackColor : BackColor;
                        using (var b = new SolidBrush(back)) g.FillRectangle(b, rc);
                        g.DrawRectangle(line, rc);
                        if (cell == null) continue;
                        Rectangle textRect = rc;
                        var check = cell as CellCheckBox;
                        if (check != null)
                        {
                            ControlPaint.DrawCheckBox(g, rc.Left + 3, rc.Top + (rc.Height - 13) / 2, 13, 13, check.Checked ? ButtonState.Checked : ButtonState.Normal);
                            textRect = new Rectangle(rc.Left + 19, rc.Top, rc.Width - 19, rc.Height);
                        }
                        var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | (cell.WordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine);
                        if (cell.VisualProperties != null && cell.VisualProperties.TextAlignment == ContentAlignment.MiddleRight) flags |= TextFormatFlags.Right;
                        TextRenderer.DrawText(g, cell.DisplayText(), Font, textRect, cell.ForeColor, flags);
                    }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Cell cell = CellAt(e.Location);
            if (EditingCell != null && cell != EditingCell) FinishEdit(true);
            if (cell == null) return;
            if (e.Button == MouseButtons.Right)
            {
                cell.RaiseContextMenuPopUp();
                var menu = new ContextMenu();
                foreach (MenuItem item in cell.ContextMenuItems)
                    menu.MenuItems.Add(item.CloneMenu());
                var jump = cell.EditMode as object[];
                if (cell.IsEditing && jump != null && jump.Length == 2 && jump[0] is GridContextMenu && jump[1] is EventHandler)
                    menu.MenuItems.Add(new MenuItem("Jump to next", (EventHandler)jump[1]));
                if (menu.MenuItems.Count > 0) menu.Show(this, e.Location);
                return;
            }
            cell.OnClick();
            focusCell = cell;
            var editor = cell.Model as EditorTextBox;
            if (CanEdit(cell, EditableMode.SingleClick | EditableMode.Focus))
                StartEdit(cell, editor);
        }

        /// <summary>F2 opens the clicked cell's editor when its EditableMode has F2Key.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F2 && EditingCell == null && CanEdit(focusCell, EditableMode.F2Key))
                StartEdit(focusCell, (EditorTextBox)focusCell.Model);
        }

        /// <summary>Typed characters come to the grid rather than to the window's menu letters.</summary>
        protected override bool IsInputChar(char charCode) { return true; }

        /// <summary>A typed character opens the clicked cell's editor with that character when its EditableMode has AnyKey.</summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (char.IsControl(e.KeyChar) || EditingCell != null || !CanEdit(focusCell, EditableMode.AnyKey)) return;
            StartEdit(focusCell, (EditorTextBox)focusCell.Model);
            editBox.Text = e.KeyChar.ToString();
            editBox.SelectionStart = editBox.Text.Length;
            e.Handled = true;
        }

        private static bool CanEdit(Cell cell, EditableMode mode)
        {
            return cell != null && cell.Model is EditorTextBox && cell.VisualProperties != null && (cell.VisualProperties.EditableMode & mode) != 0;
        }

        private void StartEdit(Cell cell, EditorTextBox editor)
        {
            EditingCell = cell;
            editor.EditCell = cell;
            editor.AttachEditorControl(this);
            editBox = editor.TextBox;
            Rectangle rc = cell.AbsoluteRectangle;
            editBox.Bounds = rc;
            editBox.Text = cell.DisplayText();
            if (editBox.Parent != this) Controls.Add(editBox);
            editBox.Visible = true;
            editBox.BringToFront();
            editBox.Focus();
            cell.RaiseEditStarted();
        }

        /// <summary>Ends the running edit; with commit the text is converted back into the cell's value.</summary>
        internal void FinishEdit(bool commit)
        {
            Cell cell = EditingCell;
            if (cell == null) return;
            var editor = cell.Model as EditorTextBox;
            EditingCell = null;
            bool hadFocus = editBox != null && editBox.Focused;
            if (editBox != null) editBox.Visible = false;
            // The grid takes the focus back, so F2 or a key opens the next edit; Mono leaves the
            // focus on a hidden child, so the box leaves the grid first (StartEdit adds it again).
            if (hadFocus) { Controls.Remove(editBox); Focus(); }
            if (commit && editor != null)
            {
                // a text the converter can't read is not taken: the cell keeps its value
                object v = null;
                bool read = true;
                try { v = editor.Parse(editBox.Text); } catch (Exception) { read = false; }
                if (read && (v != null || editor.AllowNull)) cell.Value = v;
                editor.RaiseValidated(cell);
            }
            cell.RaiseEditEnded();
            Invalidate();
        }

        internal void EditorKey(Keys key)
        {
            if (key == Keys.Return) FinishEdit(true);
            else if (key == Keys.Escape) FinishEdit(false);
        }
    }
}

namespace SourceGrid.Models
{
    public interface ICellModel { }

    /// <summary>Text box editor for cells; converts with TypeConverter to and from CellType.</summary>
    public class EditorTextBox : ICellModel
    {
        private Grid grid;

        public EditorTextBox()
        {
            TextBox = new TextBox { Visible = false, BorderStyle = BorderStyle.FixedSingle };
            TextBox.KeyDown += (s, e) => grid?.EditorKey(e.KeyCode);
            TextBox.Leave += (s, e) => { if (EditCell != null && EditCell.IsEditing) grid?.FinishEdit(true); };
        }

        public TextBox TextBox { get; }
        public bool AllowNull { get; set; }
        public Type CellType { get; set; }
        public object DefaultValue { get; set; }
        public TypeConverter TypeConverter { get; set; }
        /// <summary>The cell being edited (or last edited).</summary>
        public Cell EditCell { get; internal set; }

        public event CellEventHandler Validated;

        public void AttachEditorControl(Grid grid) { this.grid = grid; }

        internal object Parse(string text)
        {
            object v = TypeConverter != null ? TypeConverter.ConvertFromString(text) : text;
            if (v != null && CellType != null && !CellType.IsInstanceOfType(v)) v = Convert.ChangeType(v, CellType);
            return v;
        }

        internal void RaiseValidated(Cell cell) { Validated?.Invoke(this, new CellEventArgs(cell)); }
    }
}
