/*
 * A GroupBox that shrinks to its caption line. A click in the small box at its top left toggles
 * IsCollapsed, which hides or shows every child control and switches Height between
 * CollapsedHeight and the remembered FullSize. The click then raises CollapseBoxClickedEvent.
 * OnPaint draws that box as a minus when expanded and as a plus when collapsed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.Controls
{
    /// <summary>
    /// A group box with a +/- box in its caption that collapses it to its caption line and
    /// expands it back to FullSize.
    /// </summary>
    public class CollapsibleGroupBox : GroupBox
    {
        public delegate void CollapseBoxClickedEventHandler(object sender);

        public event CollapseBoxClickedEventHandler CollapseBoxClickedEvent;

        private const int BoxSize = 11;
        private bool mIsCollapsed;
        /// <summary>
        /// Size.Empty means no expanded size has been stored yet, and FullSize then reports the
        /// current Size.
        /// </summary>
        private Size mFullSize = Size.Empty;

        public CollapsibleGroupBox()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// The size of the expanded box.
        /// </summary>
        public Size FullSize
        {
            get { return mFullSize.IsEmpty ? Size : mFullSize; }
            set { mFullSize = value; }
        }

        public int CollapsedHeight
        {
            // 11 plus 9, so a collapsed box is 20 pixels high.
            get { return BoxSize + 9; }
        }

        public bool IsCollapsed
        {
            get { return mIsCollapsed; }
            set
            {
                // The expanded size is saved only on a real change from expanded to collapsed;
                // otherwise setting true again while collapsed would store the 20-pixel height as
                // FullSize.
                if (value && !mIsCollapsed)
                    mFullSize = Size;
                mIsCollapsed = value;
                foreach (Control c in Controls)
                    c.Visible = !value;
                Height = value ? CollapsedHeight : FullSize.Height;
                Invalidate();
            }
        }

        private Rectangle CollapseBoxRectangle
        {
            get { return new Rectangle(2, 1, BoxSize, BoxSize); }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (CollapseBoxRectangle.Contains(e.Location))
            {
                IsCollapsed = !IsCollapsed;
                // Raised after the state has changed, so handlers read the new IsCollapsed.
                CollapseBoxClickedEvent?.Invoke(this);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = CollapseBoxRectangle;
            e.Graphics.FillRectangle(SystemBrushes.Window, r);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, r);
            int mid = r.Top + r.Height / 2;
            e.Graphics.DrawLine(SystemPens.ControlText, r.Left + 2, mid, r.Right - 2, mid);
            // While collapsed, the vertical stroke turns the minus into a plus.
            if (mIsCollapsed)
            {
                int c = r.Left + r.Width / 2;
                e.Graphics.DrawLine(SystemPens.ControlText, c, r.Top + 2, c, r.Bottom - 2);
            }
        }
    }
}
