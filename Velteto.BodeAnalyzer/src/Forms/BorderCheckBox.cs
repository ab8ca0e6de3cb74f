using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.Forms
{
    /// <summary>
    /// A check box drawn with a border around it (the trace on/off boxes of the sweep forms).
    /// </summary>
    public class BorderCheckBox : CheckBox
    {
        private Color mBoderColor = Color.Black;
        private ButtonBorderStyle mBoderStyle = ButtonBorderStyle.Solid;

        public Color BoderColor
        {
            get { return mBoderColor; }
            set { mBoderColor = value; Invalidate(); }
        }

        public ButtonBorderStyle BoderStyle
        {
            get { return mBoderStyle; }
            set { mBoderStyle = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, mBoderColor, mBoderStyle);
        }
    }
}
