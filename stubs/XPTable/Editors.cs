// Stands in for XPTable.Editors (the cell editor interface and the text cell editor) of the
// XPTable library.
using System;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Editors
{
    /// <summary>Edits one cell in place; the table starts it and the editor writes the value back.</summary>
    public interface ICellEditor
    {
        void StartEditing(Table table, Cell cell, Rectangle bounds);
        void StopEditing(bool apply);
    }

    /// <summary>
    /// A TextBox laid over the cell. Enter or leaving the box writes its text to the cell, Escape
    /// drops it.
    /// </summary>
    public class TextCellEditor : ICellEditor
    {
        private Cell cell;

        protected TextBox TextBox { get; }

        public TextCellEditor()
        {
            TextBox = new TextBox { BorderStyle = BorderStyle.None };
            TextBox.KeyPress += (s, e) => OnKeyPress(e);
            TextBox.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter) { StopEditing(true); e.Handled = true; }
                else if (e.KeyCode == Keys.Escape) { StopEditing(false); e.Handled = true; }
            };
            TextBox.Leave += (s, e) => StopEditing(true);
        }

        /// <summary>Lets a subclass refuse characters; this one takes all.</summary>
        protected virtual void OnKeyPress(KeyPressEventArgs e)
        {
        }

        public void StartEditing(Table table, Cell cell, Rectangle bounds)
        {
            this.cell = cell;
            TextBox.Text = cell.Text ?? "";
            TextBox.Bounds = bounds;
            table.Controls.Add(TextBox);
            TextBox.Focus();
            TextBox.SelectAll();
        }

        public void StopEditing(bool apply)
        {
            if (cell == null)
                return;
            Cell edited = cell;
            cell = null;
            Control parent = TextBox.Parent;
            if (parent != null)
                parent.Controls.Remove(TextBox);
            if (apply)
                edited.Text = TextBox.Text;
        }
    }
}
