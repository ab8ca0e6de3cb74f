using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.ControlsLibrary
{
    /// <summary>
    /// The owner-drawn combo box of the sweep traces' display and format; the Designer sets the
    /// colours of forbidden items, which no caller forbids.
    /// </summary>
    public class EnableComboBox : ComboBox
    {
        public Color ForbiddenItemColor { get; set; } = SystemColors.GrayText;

        public Color ForbiddenItemSelectorColor { get; set; } = SystemColors.ControlLight;

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            e.DrawBackground();
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }
    }
}
