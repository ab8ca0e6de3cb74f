using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.ControlsLibrary
{
    /// <summary>
    /// A combo box whose items can be forbidden: they are drawn in ForbiddenItemColor and cannot
    /// be selected (the previous selection stays).
    /// </summary>
    public class EnableComboBox : ComboBox
    {
        private readonly HashSet<int> mForbidden = new HashSet<int>();
        private int mLastAllowedIndex = -1;

        public EnableComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        public Color ForbiddenItemColor { get; set; } = SystemColors.GrayText;

        public Color ForbiddenItemSelectorColor { get; set; } = SystemColors.ControlLight;

        public void SetItemEnabled(int index, bool enabled)
        {
            if (enabled)
                mForbidden.Remove(index);
            else
                mForbidden.Add(index);
            Invalidate();
        }

        public bool IsItemEnabled(int index)
        {
            return !mForbidden.Contains(index);
        }

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            if (SelectedIndex >= 0 && mForbidden.Contains(SelectedIndex))
            {
                SelectedIndex = mLastAllowedIndex;
                return;
            }
            mLastAllowedIndex = SelectedIndex;
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            bool forbidden = mForbidden.Contains(e.Index);
            if (forbidden && (e.State & DrawItemState.Selected) != 0)
            {
                using (Brush b = new SolidBrush(ForbiddenItemSelectorColor))
                    e.Graphics.FillRectangle(b, e.Bounds);
            }
            else
            {
                e.DrawBackground();
            }
            Color fore = forbidden ? ForbiddenItemColor : e.ForeColor;
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, fore, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }
    }
}
