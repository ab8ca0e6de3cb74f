/*
 * A WinForms Splitter that toggles its docked panel between collapsed and restored on each click,
 * and draws an arrow showing which way the next click will move it. A click on a Left or Right
 * docked splitter is handled in OnClick itself, and any other dock goes through
 * HideNPopHorizontal. Before collapsing, the helper methods save the current split in
 * lastPosition, and the next click reports that value back to restore it. Each new position is
 * passed on through OnSplitterMoved as a SplitterEventArgs. For side docks, OnMove also snaps
 * drags to either MinSize or MaxSizeOfSplitter, and it tracks which one was chosen in
 * lastPosition2.
 */
namespace Velteto.BodeAnalyzer.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A splitter which will hide/show the panel when clicked.
    /// </summary>
    public class ClickableSplitter : Splitter
    {
        /// <summary>
        /// Created once in the constructor; ToolTipText registers its text with it for this
        /// splitter.
        /// </summary>
        private ToolTip mToolTip;
        /// <summary>
        /// Split saved just before a collapse and reported back on the next click to restore. For a
        /// Right dock it holds the parent width minus the split, e.g. 800 - 300 = 500.
        /// </summary>
        private int lastPosition;
        /// <summary>
        /// Last snap target chosen in OnMove, either MinSize or mMaxSizeOfSplitter, so the next
        /// move knows which way to snap.
        /// </summary>
        private int lastPosition2;
        /// <summary>
        /// Expanded split for side docks; OnMove clamps to it and snaps back to it.
        /// </summary>
        private int mMaxSizeOfSplitter;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClickableSplitter"/> class.
        /// </summary>
        public ClickableSplitter()
        {
            this.mToolTip = new ToolTip();
            // MinSize doubles as the collapsed position: the toggle logic and the arrow direction
            // both treat SplitPosition == MinSize as collapsed.
            this.MinSize = 5;
        }

        /// <summary>
        /// Raises the Click event
        /// </summary>
        /// <param name="e">EventArgs that contains the event data.</param>
        protected override void OnClick(EventArgs e)
        {
            // Note pos of cursor, relative to the Splitter
            Point mousePosn = this.PointToClient(Control.MousePosition);

            if (this.isVertical)
            {
                if (this.Dock == DockStyle.Left)
                {
                    // Any split other than MinSize counts as open, so the click collapses to
                    // MinSize; otherwise it reports the saved split to reopen.
                    if (SplitPosition != MinSize)
                        this.OnVerticalSplitterMoved(MinSize, this.Parent.ClientSize.Width - MinExtra - this.Width);
                    else
                        this.OnSplitterMoved(new SplitterEventArgs(lastPosition, 0, lastPosition, 0));
                }
                else
                {
                    // A Right dock collapses by reporting X = parent width - MinExtra - Width,
                    // e.g. 800 - 25 - 3 = 772; reopening reports lastPosition - Width, e.g. 500 -
                    // 3 = 497.
                    if (SplitPosition != MinSize)
                        this.OnVerticalSplitterMoved(this.Parent.ClientSize.Width - MinExtra - this.Width, MinSize);
                    else
                        this.OnSplitterMoved(new SplitterEventArgs(lastPosition - this.Width, 0, lastPosition - this.Width, 0));
                }
            }
            else
            {
                // Top, Bottom and any other dock that is not a side go here.
                this.HideNPopHorizontal();
            }

            // Repaints so the arrow flips to match the new state.
            this.Invalidate();
        }

        /// <summary>
        /// Snapping applies only to side docks. With MinSize 5 and a maximum of 200, a split beyond
        /// 200 clamps to 200. Dropping below 190 from 200 snaps to 5. Rising above 15 from 5 snaps
        /// to 200. From 5, anything under 15 stays at 5. At exactly 15, or between 190 and 200, the
        /// split is left as is.
        /// </summary>
        protected override void OnMove(EventArgs e)
        {
            if (this.isVertical)
            {
                if (SplitPosition > mMaxSizeOfSplitter)
                {
                    lastPosition2 = mMaxSizeOfSplitter;
                    SplitPosition = mMaxSizeOfSplitter;
                }
                else if (SplitPosition < mMaxSizeOfSplitter - 10 && lastPosition2 == mMaxSizeOfSplitter)
                {
                    lastPosition2 = MinSize;
                    SplitPosition = MinSize;
                }
                else if (SplitPosition < MinSize + 10 && lastPosition2 == MinSize)
                {
                    lastPosition2 = MinSize;
                    SplitPosition = MinSize;
                }
                else if (SplitPosition > MinSize + 10 && lastPosition2 == MinSize)
                {
                    lastPosition2 = mMaxSizeOfSplitter;
                    SplitPosition = mMaxSizeOfSplitter;
                }
            }
            base.OnMove(e);
        }

        public int MaxSizeOfSplitter
        {
            get
            {
                return this.mMaxSizeOfSplitter;
            }
            // Setting the maximum also opens the splitter to it. lastPosition2 is set first, so
            // the snap state already reads as expanded when SplitPosition changes.
            set
            {
                this.mMaxSizeOfSplitter = value;
                this.lastPosition2 = this.mMaxSizeOfSplitter;
                this.SplitPosition = this.mMaxSizeOfSplitter;
            }
        }

        /// <summary>
        /// ToolTip text for the splitter
        /// </summary>
        public string ToolTipText
        {
            // Write-only; the text is attached to this control through the shared mToolTip.
            set
            {
                this.mToolTip.SetToolTip(this, value);
            }
        }

        /// <summary>
        /// Left and Right count as sides; every other dock, including Fill and None, takes the
        /// horizontal paths.
        /// </summary>
        private bool isVertical
        {
            get
            {
                return (this.Dock == DockStyle.Left || this.Dock == DockStyle.Right);
            }
        }


        /// <summary>
        /// Moves the splitter and raises the SplitterMoved event.
        /// </summary>
        /// <param name="newSize">New size</param>
        /// <param name="extremeSize">Hide size</param>
        private void OnHorizontalSplitterMoved(int newSize, int extremeSize)
        {
            // Saves the split only when it is not already at the hide size, so a repeated collapse
            // keeps the earlier restore point.
            if (SplitPosition != extremeSize)
            {
                this.lastPosition = this.SplitPosition;
            }

            this.OnSplitterMoved(new SplitterEventArgs(0, newSize, 0, newSize));
        }

        /// <summary>
        /// Moves the splitter and raises the SplitterMoved event.
        /// </summary>
        /// <param name="newSize">New size</param>
        /// <param name="extremeSize">Hide size</param>
        private void OnVerticalSplitterMoved(int newSize, int extremeSize)
        {
            // The saved value depends on the dock: the split itself for Left, or the parent width
            // minus the split for Right. This matches what OnClick later reports when reopening.
            if (this.Dock == DockStyle.Left)
            {
                this.lastPosition = this.SplitPosition;
            }
            else
            {
                this.lastPosition = this.Parent.ClientSize.Width - this.SplitPosition;
            }

            this.OnSplitterMoved(new SplitterEventArgs(newSize, 0, newSize, 0));
        }


        /// <summary>
        /// Public, so outside code can collapse or reopen a Top or Bottom docked panel the same way
        /// a click does.
        /// </summary>
        public void HideNPopHorizontal()
        {
            // With parent height 600, MinExtra 25 and Height 3, a bottom-docked collapse passes 572,
            // and a restore with lastPosition 200 passes 397.
            if (this.Dock == DockStyle.Top)
            {
                if (SplitPosition != MinSize)
                    this.OnHorizontalSplitterMoved(MinSize, MinSize);
                else
                    this.OnSplitterMoved(new SplitterEventArgs(0, lastPosition, 0, lastPosition));
            }
            else if (SplitPosition != MinSize)
                this.OnHorizontalSplitterMoved(this.Parent.ClientSize.Height - MinExtra - this.Height, MinSize);
            else
                this.OnSplitterMoved(new SplitterEventArgs(0, this.Parent.ClientSize.Height - this.Height - lastPosition, 0, this.Parent.ClientSize.Height - this.Height - lastPosition));

            this.Invalidate();
            // Refresh forces an immediate repaint of this control and then of the parent, instead
            // of waiting for the queued invalidation.
            this.Refresh();
            this.Parent.Refresh();
        }

        // Summary:
        //     Raises the System.Windows.Forms.Control.Paint event.
        //
        // Parameters:
        //   pe:
        //     A System.Windows.Forms.PaintEventArgs that contains the event data.
        protected override void OnPaint(PaintEventArgs e)
        {
            // Call the OnPaint method of the base class.
            base.OnPaint(e);

            // Declarations
            int left = 0;
            int right = left + this.Size.Width;
            int top = 0;
            int bottom = top + this.Size.Height;
            int midh = (left + right) / 2;
            int midv = (top + bottom) / 2;
            // num is the half-width of each arrow's base, taken from the thin side. A 400 x 3
            // horizontal splitter gets num 3, so the up arrow's base runs from X 197 to 203, with
            // its tip at X 200.
            int num = Math.Min(this.Size.Height, this.Size.Width);
            Point[] pointup = new Point[3];
            Point[] pointdown = new Point[3];
            Point[] pointright = new Point[3];
            Point[] pointleft = new Point[3];

            // Arrow head
            pointup[0].X = midh;
            pointup[0].Y = top;
            pointup[1].X = midh - num;
            pointup[1].Y = bottom;
            pointup[2].X = midh + num;
            pointup[2].Y = bottom;

            pointdown[0].X = midh;
            pointdown[0].Y = bottom;
            pointdown[1].X = midh - num;
            pointdown[1].Y = top;
            pointdown[2].X = midh + num;
            pointdown[2].Y = top;

            // Despite its name, pointright has its tip on the left edge, so it points left;
            // pointleft likewise points right.
            pointright[0].X = left;
            pointright[0].Y = midv;
            pointright[1].X = right;
            pointright[1].Y = midv - num;
            pointright[2].X = right;
            pointright[2].Y = midv + num;

            pointleft[0].X = right;
            pointleft[0].Y = midv;
            pointleft[1].X = left;
            pointleft[1].Y = midv - num;
            pointleft[2].X = left;
            pointleft[2].Y = midv + num;

            // Each branch draws the arrow pointing the way a click will move the panel: toward the
            // docked edge when open, and away from it when collapsed at MinSize. Side docks use
            // ControlDark; the others use ControlDarkDark.
            if (this.isVertical)
            {
                if (this.Dock == DockStyle.Left)
                {
                    if (SplitPosition != MinSize)
                        e.Graphics.FillPolygon(System.Drawing.SystemBrushes.ControlDark, pointright);
                    else
                        e.Graphics.FillPolygon(System.Drawing.SystemBrushes.ControlDark, pointleft);
                }
                else
                {
                    if (SplitPosition != MinSize)
                        e.Graphics.FillPolygon(System.Drawing.SystemBrushes.ControlDark, pointleft);
                    else
                        e.Graphics.FillPolygon(System.Drawing.SystemBrushes.ControlDark, pointright);
                }
            }
            else
            {
                if (this.Dock == DockStyle.Top)
                {
                    if (SplitPosition != MinSize)
                        e.Graphics.FillPolygon(System.Drawing.SystemBrushes.ControlDarkDark, pointup);
                    else
                        e.Graphics.FillPolygon(System.Drawing.SystemBrushes.ControlDarkDark, pointdown);
                }
                else
                {
                    if (SplitPosition != MinSize)
                        e.Graphics.FillPolygon(System.Drawing.SystemBrushes.ControlDarkDark, pointdown);
                    else
                        e.Graphics.FillPolygon(System.Drawing.SystemBrushes.ControlDarkDark, pointup);
                }
            }
        }

        // Summary:
        //     Raises the System.Windows.Forms.Control.SizeChanged event.
        //
        // Parameters:
        //   e:
        //     An System.EventArgs that contains the event data.
        protected override void OnSizeChanged(EventArgs e)
        {
            // The arrow is centred on the control's size, so a resize must repaint it around the
            // new centre.
            this.Invalidate();
            base.OnSizeChanged(e);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ClickableSplitter
            // 
            this.ResumeLayout(false);

        }
        #endregion
    }
}
