/*
 * Event data that names a chart diagram and signal, both stored as short.
 */
#region NameSpaces
using System;
#endregion

namespace Velteto.BodeAnalyzer.Controls
{
    
    #region Public Class
    public class ChartPanelEventArgs : EventArgs
    {
        public short Diagram;
        public short Signal;

        /// <summary>
        /// Signal keeps its default of 0 until the caller sets it.
        /// </summary>
        public ChartPanelEventArgs(int nDiag)
        {
            Diagram=(short)nDiag;
        }
    }
    #endregion
}
