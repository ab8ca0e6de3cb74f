using System.Windows.Forms;
using XPTable.Editors;

namespace Bode.Controls
{
    /// <summary>
    /// Text cell editor for the memory trace names: takes at most maxLength characters and only
    /// printable ASCII, so the names stay readable in the file and in the chart legend.
    /// </summary>
    public class TextCellEditorASCIIOnly : TextCellEditor
    {
        public TextCellEditorASCIIOnly(int maxLength)
        {
            TextBox.MaxLength = maxLength;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && (e.KeyChar < ' ' || e.KeyChar > '~'))
                e.Handled = true;
        }
    }
}
