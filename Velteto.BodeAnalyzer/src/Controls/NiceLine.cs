/*
 * Draws an etched horizontal line across the control at half its height, with Caption written into
 * a gap near its left end. Changing Caption or CaptionMarginSpace repaints it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.Controls
{
    /// <summary>
    /// A horizontal separator line with a caption in it.
    /// </summary>
    public class NiceLine : Control
    {
        private string mCaption = string.Empty;
        private int mCaptionMarginSpace = 2;

        public NiceLine()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public string Caption
        {
            get { return mCaption; }
            // Null is stored as an empty string, so OnPaint can read Length without a check.
            set { mCaption = value ?? string.Empty; Invalidate(); }
        }

        public int CaptionMarginSpace
        {
            get { return mCaptionMarginSpace; }
            set { mCaptionMarginSpace = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Size text = TextRenderer.MeasureText(mCaption, Font);
            int y = Height / 2;
            int x = mCaptionMarginSpace;
            // The gap runs from the margin before the text to the margin after it. With a margin
            // of 2 and a caption 40 pixels wide, gapStart is 0 and gapEnd is 44, so no left
            // segment is drawn and the line runs from 44 to Width. With no caption, both are 2.
            int gapStart = (mCaption.Length > 0) ? x - mCaptionMarginSpace : x;
            int gapEnd = (mCaption.Length > 0) ? x + text.Width + mCaptionMarginSpace : x;
            if (gapStart > 0)
                ControlPaint.DrawBorder3D(e.Graphics, 0, y, gapStart, 2, Border3DStyle.Etched, Border3DSide.Top);
            if (gapEnd < Width)
                ControlPaint.DrawBorder3D(e.Graphics, gapEnd, y, Width - gapEnd, 2, Border3DStyle.Etched, Border3DSide.Top);
            if (mCaption.Length > 0)
                TextRenderer.DrawText(e.Graphics, mCaption, Font, new Point(x, y - text.Height / 2), ForeColor);
        }
    }
}
