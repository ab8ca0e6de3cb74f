using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.BodeLibrary.SplashScreen
{
    /// <summary>
    /// Flat progress bar of the splash screen: a frame and a bar filled from the left in
    /// proportion of Value between MinimumValue and MaximumValue. Values outside the range are
    /// clamped when drawn.
    /// </summary>
    public class PBar : Control
    {
        private Color mBarColor = Color.Empty;
        private float mMinimumValue = 0f;
        private float mMaximumValue = 100f;
        private float mValue = 0f;

        public PBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
        }

        /// <summary> Colour of the bar; Color.Empty draws it in ForeColor. </summary>
        public Color BarColor
        {
            get { return mBarColor; }
            set { mBarColor = value; Repaint(); }
        }

        public float MinimumValue
        {
            get { return mMinimumValue; }
            set { mMinimumValue = value; Repaint(); }
        }

        public float MaximumValue
        {
            get { return mMaximumValue; }
            set { mMaximumValue = value; Repaint(); }
        }

        public float Value
        {
            get { return mValue; }
            set { mValue = value; Repaint(); }
        }

        /// <summary> Adds val to Value, stopping at MaximumValue. </summary>
        public void Increment(int val)
        {
            Value = Math.Min(mValue + val, mMaximumValue);
        }

        /// <summary> Part of the range that is done, 0 to 1. </summary>
        public float Fraction
        {
            get
            {
                float range = mMaximumValue - mMinimumValue;
                if (range <= 0f)
                    return 0f;
                return Math.Max(0f, Math.Min(1f, (mValue - mMinimumValue) / range));
            }
        }

        // The splash screen also sets Value from other threads.
        private void Repaint()
        {
            if (!IsHandleCreated)
                return;
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(Invalidate));
            else
                Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle frame = new Rectangle(0, 0, Width - 1, Height - 1);
            int barWidth = (int)Math.Round((Width - 2) * Fraction);
            if (barWidth > 0)
            {
                Color color = mBarColor.IsEmpty ? ForeColor : mBarColor;
                using (Brush brush = new SolidBrush(color))
                {
                    e.Graphics.FillRectangle(brush, 1, 1, barWidth, Height - 2);
                }
            }
            using (Pen pen = new Pen(SystemColors.ControlDark))
            {
                e.Graphics.DrawRectangle(pen, frame);
            }
        }
    }
}
