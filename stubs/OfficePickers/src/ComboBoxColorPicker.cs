// Stand-in for the outside library OfficePickers (ComboBoxColorPicker: a combo box for picking a
// colour). Only the members the program calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OfficePickers.ColorPicker
{
    public class ComboBoxColorPicker : ComboBox
    {
        private Color mColor = Color.Black;

        public ComboBoxColorPicker()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// The picked colour, drawn as the box's face.
        /// </summary>
        public Color Color
        {
            get { return mColor; }
            set
            {
                if (mColor == value)
                    return;
                mColor = value;
                Invalidate();
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            using (Brush b = new SolidBrush(mColor))
            {
                Rectangle r = e.Bounds;
                r.Inflate(-2, -2);
                e.Graphics.FillRectangle(b, r);
            }
        }
    }
}
