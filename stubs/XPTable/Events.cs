// Stands in for XPTable.Events (cell event arguments and handlers) of the XPTable library.
using System;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Events
{
    public delegate void CellEventHandler(object sender, CellEventArgs e);
    public delegate void CellMouseEventHandler(object sender, CellMouseEventArgs e);

    /// <summary>A cell whose property changed, with its column and row index.</summary>
    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(Cell cell, int column, int row)
        {
            Cell = cell;
            Column = column;
            Row = row;
        }

        public Cell Cell { get; }
        public int Column { get; }
        public int Row { get; }
    }

    /// <summary>A mouse button pressed over a cell.</summary>
    public class CellMouseEventArgs : MouseEventArgs
    {
        public CellMouseEventArgs(Cell cell, int column, int row, MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            Cell = cell;
            Column = column;
            Row = row;
        }

        public Cell Cell { get; }
        public int Column { get; }
        public int Row { get; }
    }
}
