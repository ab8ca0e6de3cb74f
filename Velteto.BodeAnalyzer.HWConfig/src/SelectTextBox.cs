using System;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.HWConfig
{
    /// <summary>
    /// Value box of the diagram blocks (source, output level, DUT delay): a TextBox that selects
    /// its whole text when it gets the focus, so a new value can be typed over the old one.
    /// </summary>
    public class SelectTextBox : TextBox
    {
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            SelectAll();
        }
    }
}
