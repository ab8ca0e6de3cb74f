// Stands in for XPTable.Models (TableModel, Row, Cell, ColumnModel, columns and their enums) of
// the XPTable library: only what Bode.Controls' MemorySettingsControl uses.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using XPTable.Editors;

namespace XPTable.Models
{
    public enum GridLines { None, Columns, Rows, Both }

    public enum CheckBoxColumnStyle { Check, TickMark }

    /// <summary>A column of the table: header text, width and whether its cells can be edited.</summary>
    public abstract class Column
    {
        private string text = "";
        private int width = 75;
        internal ColumnModel Owner;

        public string Text { get { return text; } set { text = value; Changed(); } }
        public int Width { get { return width; } set { width = value; Changed(); } }
        public string ToolTipText { get; set; }
        public bool Editable { get; set; } = true;

        private void Changed()
        {
            if (Owner != null && Owner.Table != null)
                Owner.Table.Invalidate();
        }
    }

    /// <summary>Column of text cells; edited with its Editor (a plain text editor when none is set).</summary>
    public class TextColumn : Column
    {
        public ICellEditor Editor { get; set; }
    }

    /// <summary>Column of check box cells; a click on an enabled cell toggles it.</summary>
    public class CheckBoxColumn : Column
    {
        public CheckBoxColumnStyle CheckStyle { get; set; }
    }

    public class ColumnModel
    {
        internal Table Table;
        public ColumnCollection Columns { get; }

        public ColumnModel()
        {
            Columns = new ColumnCollection(this);
        }
    }

    public class ColumnCollection : Collection<Column>
    {
        private readonly ColumnModel owner;
        internal ColumnCollection(ColumnModel owner) { this.owner = owner; }

        public void AddRange(Column[] columns)
        {
            foreach (Column c in columns)
                Add(c);
        }

        protected override void InsertItem(int index, Column item)
        {
            item.Owner = owner;
            base.InsertItem(index, item);
        }
    }

    public class TableModel
    {
        internal Table Table;
        public RowCollection Rows { get; }

        public TableModel()
        {
            Rows = new RowCollection(this);
        }
    }

    /// <summary>The rows of a model; every change redraws the table that shows the model.</summary>
    public class RowCollection : Collection<Row>
    {
        internal readonly TableModel Owner;
        internal RowCollection(TableModel owner) { Owner = owner; }

        protected override void InsertItem(int index, Row item)
        {
            item.Owner = this;
            base.InsertItem(index, item);
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Owner = null;
            base.RemoveItem(index);
            Changed();
        }

        protected override void ClearItems()
        {
            foreach (Row r in this)
                r.Owner = null;
            base.ClearItems();
            Changed();
        }

        private void Changed()
        {
            if (Owner.Table != null)
                Owner.Table.Invalidate();
        }
    }

    public class Row
    {
        internal RowCollection Owner;
        public CellCollection Cells { get; }
        public object Tag { get; set; }

        /// <summary>Position of the row in its model, -1 while it is in none.</summary>
        public int Index { get { return Owner == null ? -1 : Owner.IndexOf(this); } }

        public Row()
        {
            Cells = new CellCollection(this);
        }

        internal Table Table { get { return Owner == null ? null : Owner.Owner.Table; } }
    }

    public class CellCollection : Collection<Cell>
    {
        private readonly Row owner;
        internal CellCollection(Row owner) { this.owner = owner; }

        protected override void InsertItem(int index, Cell item)
        {
            item.Row = owner;
            base.InsertItem(index, item);
        }
    }

    /// <summary>
    /// One cell: text for text columns, a check state for check box columns. A change of Text or
    /// Checked is reported by the table's CellPropertyChanged event.
    /// </summary>
    public class Cell
    {
        private string text;
        private bool isChecked;
        private bool enabled = true;
        internal Row Row;

        public Cell(string text) { this.text = text; }
        public Cell(bool isChecked) { this.isChecked = isChecked; }

        public string Text
        {
            get { return text; }
            set { if (text == value) return; text = value; Changed(); }
        }

        public bool Checked
        {
            get { return isChecked; }
            set { if (isChecked == value) return; isChecked = value; Changed(); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; if (Row != null && Row.Table != null) Row.Table.Invalidate(); }
        }

        public string ToolTipText { get; set; }

        private void Changed()
        {
            Table table = Row == null ? null : Row.Table;
            if (table != null)
                table.OnCellPropertyChanged(this);
        }
    }
}
