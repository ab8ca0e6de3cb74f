/*
 * Draws one downward-pointing tab per cursor, placed at a pixel position relative to an active
 * area, and turns mouse drags and arrow keys into events for the owner. A mouse-down on a visible
 * tab focuses and captures it. Mouse moves over the bar or over the MouseMoveTracker panel then
 * drag it, clamped to the active area, and each change raises CursorMoved with the new position
 * and direction. Arrow keys do not move a tab: they raise CursorMoved with position -1, and the
 * tab moves only when MoveCursor is called. Capture ends on mouse-up on either control, or when
 * the captured cursor is hidden.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.Controls
{
    /// <summary>
    /// A strip above a chart holding a tab for each analog cursor. A tab can be dragged with the
    /// mouse or moved with the arrow keys; the bar reports the new position (in pixels from the left
    /// edge of its active area, or -1 for a keyboard step) through CursorMoved.
    /// </summary>
    public class CursorBar : UserControl
    {
        public enum CursorMoveDirection
        {
            NONE,
            LEFT,
            RIGHT
        }

        public class CursorEventArgs : EventArgs
        {
            public CursorEventArgs(int cursorNumber, int position, bool shiftKeyPressed, CursorMoveDirection direction)
            {
                CursorNumber = cursorNumber;
                Position = position;
                ShiftKeyPressed = shiftKeyPressed;
                CursorMoveDirection = direction;
            }

            public int CursorNumber { get; private set; }

            /// <summary>Pixels from the left edge of the active area; -1 when the keyboard moved the cursor.</summary>
            public int Position { get; private set; }

            /// <summary>
            /// For mouse reports this is true only when Shift is the sole modifier (ModifierKeys ==
            /// Keys.Shift); for key reports it is KeyEventArgs.Shift, which also holds with other
            /// modifiers.
            /// </summary>
            public bool ShiftKeyPressed { get; private set; }

            public CursorMoveDirection CursorMoveDirection { get; private set; }
        }

        public delegate void CursorMovedEventHandler(CursorEventArgs args);
        public delegate void CursorGotFocusEventHandler(CursorEventArgs args);

        public event CursorMovedEventHandler CursorMoved;
        public event CursorGotFocusEventHandler CursorGotFocus;

        private const int TabWidth = 10;

        private readonly List<CursorProperties> mCursorSettings = new List<CursorProperties>();
        /// <summary>
        /// Per cursor, the position in pixels from the active area's left edge. Only EnsureCursor
        /// adds entries, so this list and mTabs always have the same length.
        /// </summary>
        private readonly List<int> mPositions = new List<int>();
        /// <summary>
        /// Per cursor, the hit rectangle and visibility. A rectangle is only as current as the last
        /// OnPaint or OnMouseDown.
        /// </summary>
        private readonly List<TabSettings> mTabs = new List<TabSettings>();
        private Point mActiveAreaLocation;
        private Size mActiveAreaSize = new Size(100, 16);
        private Panel mMouseMoveTracker;
        /// <summary>
        /// Outlined cursor that receives arrow keys, or -1. FocusCursor does not range-check it, so
        /// code that indexes with it first compares it with mTabs.Count.
        /// </summary>
        private int mFocusedCursor = -1;
        private int mCapturedCursor = -1;
        /// <summary>
        /// Client x of the mouse-down or of the last drag step; DragTo compares against it to find
        /// the direction and to skip repeats.
        /// </summary>
        private int mLastDragX;

        public CursorBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.Selectable, true);
            Height = 20;
            SelectedCursorOnLeave = -1;
        }

        /// <summary>The properties of each cursor, by cursor number.</summary>
        public List<CursorProperties> CursorSettings
        {
            get { return mCursorSettings; }
        }

        public bool CursorsEnabled { get; set; }

        /// <summary>The area the cursor positions refer to, in client pixels of the bar.</summary>
        public Point ActiveAreaLocation
        {
            get { return mActiveAreaLocation; }
            set { mActiveAreaLocation = value; Invalidate(); }
        }

        public Size ActiveAreaSize
        {
            get { return mActiveAreaSize; }
            set { mActiveAreaSize = value; Invalidate(); }
        }

        /// <summary>The cursor being dragged, -1 if none.</summary>
        public int CapturedCursor
        {
            get { return mCapturedCursor; }
        }

        /// <summary>The cursor that had the focus when the bar lost it.</summary>
        public int SelectedCursorOnLeave { get; private set; }

        /// <summary>A panel (the chart area) whose mouse moves keep dragging a captured cursor.</summary>
        public Panel MouseMoveTracker
        {
            get { return mMouseMoveTracker; }
            // Unhooks the previous panel first, so a replaced panel no longer drags cursors; null
            // just detaches.
            set
            {
                if (mMouseMoveTracker != null)
                {
                    mMouseMoveTracker.MouseMove -= Tracker_MouseMove;
                    mMouseMoveTracker.MouseUp -= Tracker_MouseUp;
                }
                mMouseMoveTracker = value;
                if (mMouseMoveTracker != null)
                {
                    mMouseMoveTracker.MouseMove += Tracker_MouseMove;
                    mMouseMoveTracker.MouseUp += Tracker_MouseUp;
                }
            }
        }

        /// <summary>
        /// Grows both lists up to index cursor, so any cursor number can be hidden, shown or moved
        /// first. New entries sit at position 0 with an empty rectangle, which contains no point
        /// until a paint computes the real one.
        /// </summary>
        private void EnsureCursor(int cursor)
        {
            while (mPositions.Count <= cursor)
            {
                mPositions.Add(0);
                mTabs.Add(new TabSettings(RectangleF.Empty, false));
            }
        }

        public void HideCursor(int cursor)
        {
            EnsureCursor(cursor);
            mTabs[cursor].Visible = false;
            // A hidden tab must not keep following the mouse, so an ongoing drag ends here.
            if (mCapturedCursor == cursor)
                mCapturedCursor = -1;
            Invalidate();
        }

        public void UnhideCursor(int cursor)
        {
            EnsureCursor(cursor);
            mTabs[cursor].Visible = true;
            Invalidate();
        }

        /// <summary>Places a cursor at x pixels from the left edge of the active area.</summary>
        public void MoveCursor(int cursor, int x)
        {
            EnsureCursor(cursor);
            mPositions[cursor] = x;
            Invalidate();
        }

        public void FocusCursor(int cursor)
        {
            mFocusedCursor = cursor;
            Invalidate();
        }

        public void UnFocusAllCursors()
        {
            mFocusedCursor = -1;
            Invalidate();
        }

        private RectangleF TabRectangle(int cursor)
        {
            // Example: with the active area at x 30 and position 50, the tab spans x 75 to 85;
            // with the default Height of 20 it spans y 1 to 19. It is never less than 4 px tall.
            float x = mActiveAreaLocation.X + mPositions[cursor];
            return new RectangleF(x - TabWidth / 2f, 1, TabWidth, Math.Max(4, Height - 2));
        }

        private int CursorAt(Point p)
        {
            // The focused cursor wins when two tabs overlap.
            if (mFocusedCursor >= 0 && mFocusedCursor < mTabs.Count && mTabs[mFocusedCursor].Visible && mTabs[mFocusedCursor].Rectangle.Contains(p))
                return mFocusedCursor;
            // Among overlapping tabs the lowest cursor number wins after the focused one; hidden
            // tabs are never hit.
            for (int i = 0; i < mTabs.Count; i++)
            {
                if (mTabs[i].Visible && mTabs[i].Rectangle.Contains(p))
                    return i;
            }
            return -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < mTabs.Count; i++)
            {
                mTabs[i].Rectangle = TabRectangle(i);
                if (!mTabs[i].Visible)
                    continue;
                // A cursor without settings, or whose Color is empty, is drawn black.
                Color color = i < mCursorSettings.Count && !mCursorSettings[i].Color.IsEmpty ? mCursorSettings[i].Color : Color.Black;
                RectangleF r = mTabs[i].Rectangle;
                // Flat top, sides down to 4 px above the bottom, tip at the bottom centre; for the
                // 75..85 example: (75,1), (85,1), (85,15), (80,19), (75,15).
                PointF[] tab = { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom - 4), new PointF(r.Left + r.Width / 2, r.Bottom), new PointF(r.Left, r.Bottom - 4) };
                using (SolidBrush brush = new SolidBrush(color))
                {
                    e.Graphics.FillPolygon(brush, tab);
                }
                if (i == mFocusedCursor)
                {
                    using (Pen pen = new Pen(ForeColor, 2))
                    {
                        e.Graphics.DrawPolygon(pen, tab);
                    }
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!CursorsEnabled)
                return;
            // Recomputed here because ActiveArea or positions may have changed since the last
            // paint; Invalidate only schedules one.
            for (int i = 0; i < mTabs.Count; i++)
                mTabs[i].Rectangle = TabRectangle(i);
            int cursor = CursorAt(e.Location);
            if (cursor < 0)
                return;
            // Taking the focus routes arrow keys to OnKeyDown. mLastDragX starts at the press
            // point so the first move has a direction.
            Focus();
            mFocusedCursor = cursor;
            mCapturedCursor = cursor;
            mLastDragX = e.X;
            Invalidate();
            CursorGotFocus?.Invoke(new CursorEventArgs(cursor, mPositions[cursor], ModifierKeys == Keys.Shift, CursorMoveDirection.NONE));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            DragTo(e.X);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mCapturedCursor = -1;
        }

        private void Tracker_MouseMove(object sender, MouseEventArgs e)
        {
            if (mCapturedCursor < 0 || mMouseMoveTracker == null)
                return;
            // Maps tracker coordinates through the screen into the bar's client space, so DragTo
            // measures x the same way for both sources. Example: if the panel's left edge is 30 px
            // right of the bar's, panel x 100 becomes 130.
            Point p = PointToClient(mMouseMoveTracker.PointToScreen(e.Location));
            DragTo(p.X);
        }

        private void Tracker_MouseUp(object sender, MouseEventArgs e)
        {
            mCapturedCursor = -1;
        }

        /// <summary>Moves the captured cursor to client x, kept inside the active area, and reports it.</summary>
        private void DragTo(int x)
        {
            // A move to the same x as the last step raises nothing.
            if (mCapturedCursor < 0 || x == mLastDragX)
                return;
            CursorMoveDirection direction = x > mLastDragX ? CursorMoveDirection.RIGHT : CursorMoveDirection.LEFT;
            mLastDragX = x;
            // Example with the area at x 30 and width 400: x 10 gives 0, x 200 gives 170 and x 500
            // gives 400. The direction above still follows the raw x while the position is pinned
            // at an edge.
            int position = Math.Max(0, Math.Min(mActiveAreaSize.Width, x - mActiveAreaLocation.X));
            mPositions[mCapturedCursor] = position;
            Invalidate();
            CursorMoved?.Invoke(new CursorEventArgs(mCapturedCursor, position, ModifierKeys == Keys.Shift, direction));
        }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            // Left and Right normally move the focus between controls; claiming them as input keys
            // sends them to OnKeyDown.
            return key == Keys.Left || key == Keys.Right || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!CursorsEnabled || mFocusedCursor < 0 || mFocusedCursor >= mTabs.Count || !mTabs[mFocusedCursor].Visible)
                return;
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                CursorMoved?.Invoke(new CursorEventArgs(mFocusedCursor, -1, e.Shift, e.KeyCode == Keys.Right ? CursorMoveDirection.RIGHT : CursorMoveDirection.LEFT));
                e.Handled = true;
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Stored before base.OnLostFocus raises LostFocus, so its handlers already see the
            // cursor that was focused.
            SelectedCursorOnLeave = mFocusedCursor;
            base.OnLostFocus(e);
        }
    }
}
