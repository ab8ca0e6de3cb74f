/*
 * Turns zoom windows drawn on polar and Smith charts into pixel geometry and zoom factors for a
 * ProEssentials polar chart, and keeps zoom state for each chart format and measurement mode.
 * Window coordinates span -1 to 1 on both axes with y growing upward, so the full circle is left
 * -1, top 1, width 2, height 2. CalcZoomingFactors runs the steps in order: it fits the window to
 * the graph's aspect ratio, rejects windows under 10 pixels, maps the window onto the current
 * circle rectangle in pixels, derives the zoom factor and offsets, and moves the circle rectangle.
 * ZoomingFactorManager keeps a current and a previous ZoomingFactors grid and reports whether the
 * current window differs from the last applied one. Polar converts data to angle and magnitude and
 * to plane coordinates scaled by the axis range.
 */
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.Structs;
using Velteto.BodeAnalyzer.BodeCommon.Vector;
using Velteto.BodeAnalyzer.BodeLibrary;
using System;
using System.Drawing;

namespace Velteto.Chart
{
    /// <summary>
    /// Static zoom geometry for the polar chart plus the nested state types; the private geometry
    /// helpers are called only from CalcZoomingFactors and from each other.
    /// </summary>
    public class PolarChartHelper
    {
        /// <summary>
        /// CheckZoomSettings
        /// </summary>
        public static void CheckZoomSettings(ref Pepso chart, string header)
        {
            Rect r = new Rect();
            float value1 = 0;
            float value2 = 0;
            float value3 = 0;

            Api.PEvgetW(chart.PeSpecial.HObject, V7PolarProps.PEP_rectAXIS, ref r);
            Api.PEvgetW(chart.PeSpecial.HObject, V7PolarProps.PEP_fWORKINGZOOMFACTOR, ref value1);
            Api.PEnget(chart.PeSpecial.HObject, V7PolarProps.PEP_nZOOMOFFSETPIXELX);
            Api.PEnget(chart.PeSpecial.HObject, V7PolarProps.PEP_nZOOMOFFSETPIXELY);
            Api.PEvgetW(chart.PeSpecial.HObject, V7PolarProps.PEP_fZOOMOFFSETX, ref value2);
            Api.PEvgetW(chart.PeSpecial.HObject, V7PolarProps.PEP_fZOOMOFFSETY, ref value3);
        }

        /// <summary>
        /// Fits the window to the graph's pixel aspect ratio by enlarging one side and never
        /// shrinking either, so the zoomed area fills the graph without distortion; with
        /// Rescale.None the window only has its width and height made non-negative.
        /// </summary>
        private static Recangle RescaleZoomingWindow(Recangle zWindow, Rect rectGraph, Rescale rescaling)
        {
            double xScale = 1d, yScale = 1d;

            double left = zWindow.Left;
            double right = zWindow.Left + zWindow.Width;
            double top = zWindow.Top;
            // Window y grows upward, so the lower edge is the top minus the height.
            double bottom = zWindow.Top - zWindow.Height;

            double heightWin = Math.Abs(top - bottom);

            double worldX = 0d;
            double worldY = 0d;

            worldX = Math.Abs(rectGraph.Right - rectGraph.Left);
            worldY = Math.Abs(rectGraph.Top - rectGraph.Bottom);

            // Pixel width over pixel height of the graph; a graph of zero height makes this
            // infinite rather than throwing, because the division is in doubles.
            double worldRatio = worldX / worldY;

            double winWidth = Math.Abs(left - right);

            if (rescaling == Rescale.FromCenter || rescaling == Rescale.FromTop)
            {
                // Ratio of the window's aspect to the graph's aspect; it is 1 when they already
                // match.
                xScale = yScale = (winWidth / (heightWin * worldRatio));
                // A ratio at or below 1 means the window is too narrow, so the width grows by
                // 1/ratio. Example: graph 400 by 200 (ratio 2), window 1 by 1 gives 0.5, so the
                // width becomes 2 and 2/1 matches 2. Otherwise the height grows by the ratio.
                if (yScale <= 1)
                {
                    yScale = 1;
                    xScale = 1 / xScale;
                }
                else
                {
                    xScale = 1d;
                }

                // FromTop keeps the top-left corner fixed and grows to the right and downward.
                if (rescaling == Rescale.FromTop)
                {
                    winWidth *= xScale;
                    heightWin *= yScale;
                }
                else if (rescaling == Rescale.FromCenter)
                {
                    // FromCenter keeps the window's center fixed: the center is taken before
                    // scaling and the corner is rebuilt around it afterward.
                    double x = left + winWidth / 2d;
                    double y = top - heightWin / 2d;

                    winWidth *= xScale;
                    heightWin *= yScale;

                    top = y + heightWin / 2d;
                    left = x - winWidth / 2d;
                }
            }
            return new Recangle(top, left, winWidth, heightWin);
        }

        /// <summary>
        /// Rejects windows that would cover fewer than 10 pixels in either direction on the current
        /// circle rectangle, so a stray click does not zoom in to an extreme degree.
        /// </summary>
        private static bool IsZoomWindowZoomable(Recangle zoomWindow, Rect rCircle)
        {
            double winWidth = 0d;
            double winHeight = 0d;

            double width = zoomWindow.Width;
            double height = zoomWindow.Height;

            double circleWidth = Math.Abs(rCircle.Right - rCircle.Left);
            double circleHeight = Math.Abs(rCircle.Top - rCircle.Bottom);

            // The full circle is 2 units wide in window coordinates, so half the circle's pixel
            // size is the pixel count per unit. Example: a 400 px circle and a window 0.04 wide
            // give 8 px, which is rejected.
            winWidth = (circleWidth / 2) * width;
            winHeight = (circleHeight / 2) * height;

            if (winWidth < 10 || winHeight < 10)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shifts by (1, -1) so the window's top-left corner of the full circle (-1, 1) lands at
        /// the origin; back undoes the shift.
        /// </summary>
        private static Vector3 Translate(Vector3 vector, bool back)
        {
            Vector3 translation = new Vector3(1, -1, 0);
            if (back) { vector = vector - translation; }
            else { vector = vector + translation; }

            return vector;
        }

        /// <summary>
        /// The forward direction negates Y so it grows downward, as pixel rows do; only the forward
        /// direction is used in this file.
        /// </summary>
        private static Vector3 Mirror(Vector3 vector, bool back)
        {
            Vector3 mirror = new Vector3(1, -1, 0);
            if (back) { vector.Y = vector.Y * -1 * mirror.Y; }
            else { vector.Y = vector.Y * mirror.Y; }

            return vector;
        }

        /// <summary>
        /// Halves coordinates so the 2-unit circle becomes 0 to 1 fractions; back doubles them.
        /// </summary>
        private static Vector3 Scale(Vector3 vector, bool back)
        {
            double scale = 0.5;
            if (back) { vector = (1/scale) * vector;  }
            else { vector = scale * vector; }

            return vector;
        }

        /// <summary>
        /// Maps a window in circle coordinates onto pixel coordinates inside rCircle. Translate,
        /// Mirror and Scale, applied in that order, turn each corner into a 0-to-1 fraction of the
        /// circle rectangle with y downward. Example: window left -0.5, top 0.5, size 1 by 1 on a
        /// circle rectangle 100,50 to 500,450 becomes the fractions 0.25 to 0.75, so the result is
        /// 200,150 to 400,350.
        /// </summary>
        private static Gigasoft.ProEssentials.Structs.Rect ZoomWindowInPixelCoordinatesFromCalcualation(Recangle zoomWindow, Rect rCircle)
        {
            Gigasoft.ProEssentials.Structs.Rect area = new Gigasoft.ProEssentials.Structs.Rect();

            Recangle temp = new Recangle(zoomWindow.Top, zoomWindow.Left, zoomWindow.Width, zoomWindow.Height);

            Vector3 area1 = new Vector3(temp.Left, temp.Top, 0);
            // Opposite corner: right edge and lower edge, since y grows upward here.
            Vector3 area2 = new Vector3(temp.Left + temp.Width, temp.Top - temp.Height, 0);

            // Change to standard camera
            area1 = Translate(area1, false);
            area2 = Translate(area2, false);

            // Mirror along x axis
            area1 = Mirror(area1, false);
            area2 = Mirror(area2, false);

            // Scale
            area1 = Scale(area1, false);
            area2 = Scale(area2, false);

            // After mirroring, area1 is the upper-left corner in fractions, so its Y is the top
            // and its X is the left.
            Recangle hlp = new Recangle(area1.Y, area1.X, Math.Abs(area1.X - area2.X), Math.Abs(area1.Y - area2.Y));

            // Pixel coordinates
            int x = rCircle.Right - rCircle.Left;
            int y = rCircle.Bottom - rCircle.Top;

            // Adding 0.5 before the int cast rounds to the nearest pixel for non-negative values;
            // negative values are truncated toward zero.
            int w = (int)((hlp.Width) * x + 0.5);
            int h = (int)((hlp.Height) * y + 0.5);

            // Fractions are relative to the circle rectangle, so its left and top are added to get
            // chart pixels; bottom and right are built from the rounded size, so the width and
            // height stay exact.
            area.Left = (int)(hlp.Left * x + 0.5) + rCircle.Left;
            area.Top = (int)(hlp.Top * y + 0.5) + rCircle.Top;
            area.Bottom = area.Top + h;
            area.Right = area.Left + w;

            return area;
        }

        private static Gigasoft.ProEssentials.Structs.Rect ZoomWindowInPixelCoordinates(Recangle zoomWindow, Rect rCircle)
        {
            Gigasoft.ProEssentials.Structs.Rect r = new Gigasoft.ProEssentials.Structs.Rect();
            r = ZoomWindowInPixelCoordinatesFromCalcualation(zoomWindow, rCircle);
            return r;
        }

        /// <summary>
        /// Builds the circle rectangle after zooming by scaling the current one by graph width over
        /// window pixel width. The zoom window's top-left corner becomes coordinate 0. Example:
        /// graph 400 px, window 200 px gives factor 2; a circle from 100 to 500 (center 300) with
        /// window left 200 gives a center at 200 and a width of 800, so left -200 and right 600.
        /// </summary>
        private static Rect CalculateNewRCicle(Rect currentRCircle, Rect zoomWindowInPix, Rect rectGraph)
        {
            double graphWidth = Math.Abs(rectGraph.Right - rectGraph.Left);
            double zoomWindowInPixWidth = Math.Abs(zoomWindowInPix.Right - zoomWindowInPix.Left);

            double rCircleWidth = Math.Abs(currentRCircle.Right - currentRCircle.Left);
            double rCircleHeight = Math.Abs(currentRCircle.Top - currentRCircle.Bottom);

            // A window of zero pixel width makes this factor infinite, since the division is in
            // doubles.
            double worldZoomFactor = graphWidth / zoomWindowInPixWidth;

            PointF graphCenter = new PointF();
            graphCenter.X = (currentRCircle.Right + currentRCircle.Left) / 2f;
            graphCenter.Y = (currentRCircle.Top + currentRCircle.Bottom) / 2f;

            // Distance from the window's top-left corner to the circle center, which is later
            // scaled into the enlarged pixel space.
            double hlpDiffRCircCenterToLeft = graphCenter.X - zoomWindowInPix.Left;
            double hlpDiffRCircCenterToTop = graphCenter.Y - zoomWindowInPix.Top;

            double diffRCircCenterTORectCenterWinX = hlpDiffRCircCenterToLeft * worldZoomFactor;
            double diffRCircCenterTORectCenterWinY = hlpDiffRCircCenterToTop * worldZoomFactor;

            double rCircWinWidth = rCircleWidth * worldZoomFactor;
            double rCircWinHeight = rCircleHeight * worldZoomFactor;

            double hlp1 = diffRCircCenterTORectCenterWinX - rCircWinWidth / 2;
            double hlp2 = diffRCircCenterTORectCenterWinY - rCircWinHeight / 2;

            double hlp3 = hlp1 + rCircWinWidth;
            double hlp4 = hlp2 + rCircWinHeight;

            // Same half-up rounding as the pixel mapping; the edges stay relative to the zoom
            // window corner and are not offset by the graph rectangle.
            return new Rect() { Bottom = (int)(hlp4 + 0.5), Left = (int)(hlp1 + 0.5), Right = (int)(hlp3 + 0.5), Top = (int)(hlp2 + 0.5) };
        }

        /// <summary>
        /// Returns a rectangle that always contains zw and, on each side where zi reaches farther
        /// out, extends halfway toward zi. Example: zw left -0.2 and zi left -1 give left -0.6; zi
        /// left 0 leaves left at -0.2.
        /// </summary>
        public static Recangle GetView(Recangle zi, Recangle zw)
        {
            double x = 0;
            double y = 0;

            double width = 0;
            double height = 0;

            double hlpx = 0;
            double hlpy = 0;

            x = (zi.Left + zw.Left) / 2;

            if (x > zw.Left)
            {
                x = zw.Left;
            }
            // Top side: y grows upward, so the larger of the midpoint and zw's top is kept.
            y = (zi.Top + zw.Top) / 2;

            if (y < zw.Top)
            {
                y = zw.Top;
            }

            // Right side: the larger of the midpoint of the right edges and zw's right edge.
            hlpx = zi.Left + zi.Width;
            double hlp1 = zw.Left + zw.Width;
            hlpx = (hlpx + hlp1) / 2;
            if (hlpx < hlp1)
            {
                hlpx = hlp1;
            }

            // Lower side: the smaller of the midpoint of the lower edges and zw's lower edge.
            hlpy = zi.Top - zi.Height;
            double hlp2 = zw.Top - zw.Height;
            hlpy = (hlpy + hlp2) / 2;
            if (hlpy > hlp2)
            {
                hlpy = hlp2;
            }

            width = Math.Abs(hlpx - x);
            height = Math.Abs(y - hlpy);

            // Recangle takes top, left, width, height in that order, as everywhere in this file.
            Recangle view = new Recangle(y, x, width, height);

            return view;
        }

        /// <summary>
        /// CalcZoomingFactors
        /// </summary>
        public static bool CalcZoomingFactors( ref Recangle zWindow, ref ZoomingFactor zoomFactors, ref Rect rCircle,
                                               Rect rectGraph, Rescale rescaling)
         {
            // Any exception returns false. On a false return, zWindow, zoomFactors and rCircle are
            // left untouched, because every write comes after the last early return.
            try
            {
                if (zWindow == null)
                {
                    return false;
                }

                // A window equal to the full circle needs no zoom, so it succeeds without changing
                // any argument.
                if (zWindow.Left == -1 && zWindow.Width == 2 && zWindow.Top == 1 && zWindow.Height == 2)
                {
                    return true;
                }

                // The fitted window is what gets applied and is also written back to zWindow at
                // the end, so the caller sees the window that was actually used.
                Recangle zoomWindow = RescaleZoomingWindow(zWindow, rectGraph, rescaling);

                if (!IsZoomWindowZoomable(zoomWindow, rCircle))
                {
                    return false;
                }

                Rect rectZoomWinInPix = new Rect();
                rectZoomWinInPix = ZoomWindowInPixelCoordinates(zoomWindow, rCircle);

                // Width of current Circle
                Rect rectCurrentCircle = new Rect();
                // The magnification is measured against the graph rectangle's width, not the
                // circle's.
                rectCurrentCircle = rectGraph;
                float curCWidth = rectCurrentCircle.Right - rectCurrentCircle.Left;

                float neededCWidth = rectZoomWinInPix.Right - rectZoomWinInPix.Left;

                float zoomFactor = 0;

                // A negative ZoomFactor marks the unzoomed state, as set by
                // ZoomingFactor.InitFactors, so the graph width is the current circle width.
                if (zoomFactors.ZoomFactor < 0f)
                {
                    // The stored factor f relates to the magnification m by f = (m - 1) / 2, so no
                    // zoom is 0. Example: graph 400 px and window 100 px give m = 4 and f = 1.5.
                    zoomFactor = curCWidth / neededCWidth;
                    zoomFactor--;
                    zoomFactor /= 2;
                }
                else
                {
                    // When already zoomed, the circle is first enlarged by the existing
                    // magnification 2f + 1, so zooms compound. Example: f = 1.5 gives 4, so 400
                    // becomes 1600; a 200 px window then gives m = 8 and f = 3.5.
                    float curZoomFactor = zoomFactors.ZoomFactor;
                    curZoomFactor = curZoomFactor * 2;
                    curZoomFactor++;
                    curCWidth *= curZoomFactor;

                    zoomFactor = curCWidth / neededCWidth;
                    zoomFactor--;
                    zoomFactor /= 2;
                }

                // Window offsets are taken relative to the current circle rectangle's top-left
                // corner.
                int pixZoomWinRectLeft = rectZoomWinInPix.Left;
                int pixZoomWinRectTop = rectZoomWinInPix.Top;

                pixZoomWinRectLeft = pixZoomWinRectLeft - rCircle.Left;
                pixZoomWinRectTop = pixZoomWinRectTop - rCircle.Top;

                float percentLeft = 0;
                float percentTop = 0;

                // The same offsets as fractions of the circle's pixel size. Example: window left
                // 200, circle left 100, circle width 400 give 0.25.
                percentLeft = (float)pixZoomWinRectLeft / (float)(rCircle.Right - rCircle.Left);
                percentTop = (float)pixZoomWinRectTop / (float)(rCircle.Bottom - rCircle.Top);

                // Both the fractional and the pixel offsets are stored, and Zoomed is set, which
                // makes the next call take the compounding branch.
                zoomFactors.ZoomFactor = zoomFactor;
                zoomFactors.Zoomed = true;
                zoomFactors.ZoomOffsetX = percentLeft;
                zoomFactors.ZoomOffsetY = percentTop;
                zoomFactors.ZoomOffsetPixelX = pixZoomWinRectLeft;
                zoomFactors.ZoomOffsetPixelY = pixZoomWinRectTop;

                zWindow.Left = zoomWindow.Left; zWindow.Height = zoomWindow.Height; zWindow.Top = zoomWindow.Top; zWindow.Width = zoomWindow.Width;
                // rCircle must be replaced last, because the pixel window and offsets above were
                // computed against the old circle.
                rCircle = CalculateNewRCicle(rCircle, rectZoomWinInPix, rectGraph);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Bundles a Window and a Factors instance, both created empty and exposed read-only, so
        /// callers change their contents but never replace them.
        /// </summary>
        public class Zooming
        {
            private Window mWindow;
            private Factors mFactors;

            public Zooming()
	        {
                mWindow = new Window();
                mFactors = new Factors();
	        }

            public Window ZoomWindow
            {
                get { return mWindow; }
            }

            public Factors ZoomFactors
            {
                get { return mFactors; }
            }

            /// <summary>
            /// An axis-aligned rectangle stored by its four edges, all zero by default and after
            /// Reset.
            /// </summary>
            public class Window
            {
                private double mLeft, mTop;
                private double mRright, mBottom;

                public Window(double left, double top, double right, double bottom)
                {
                    mLeft = left;
                    mTop = top;
                    mRright = right;
                    mBottom = bottom;
                }

                public Window()
                {
                    InitWindow();
                }

                private void InitWindow()
                {
                    mLeft = 0;
                    mTop = 0;
                    mBottom = 0;
                    mRright = 0;
                }

                public double Left
                {
                    get { return mLeft; }
                    set { mLeft = value; }
                }
                public double Top
                {
                    get { return mTop; }
                    set { mTop = value; }
                }
                public double Right
                {
                    get { return mRright; }
                    set { mRright = value; }
                }
                public double Bottom
                {
                    get { return mBottom; }
                    set { mBottom = value; }
                }

                /// <summary>
                /// Takes minimums and maximums, placing the y maximum at the top because y grows
                /// upward.
                /// </summary>
                public void SetWindow(double xMin, double xMax, double yMin, double yMax)
                {
                    Top = yMax;
                    Left = xMin;
                    Right = xMax;
                    Bottom = yMin;
                }

                public void Reset()
                {
                    InitWindow();
                }

                public bool Compare(double toCompareTop, double toCompareLeft, double toCompareBottom, double toCompareRight)
                {
                    // Object.Equals on doubles boxes them and compares exactly, with no tolerance;
                    // unlike ==, it treats two NaN values as equal.
                    if (!Object.Equals(Top, toCompareTop) || !Object.Equals(Left, toCompareLeft) || !Object.Equals(Bottom, toCompareBottom) || !Object.Equals(Right, toCompareRight))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            /// <summary>
            /// Offsets and a zoom factor like those in ZoomingFactor, without the window edges; a
            /// factor of -1 marks the unzoomed state.
            /// </summary>
            public class Factors
            {
                private float mZoomOffsetX, mZoomOffsetY;
                private int mZoomOffsetPixelX, mZoomOffsetPixelY;
                private float mZoomFactor;

                public Factors(float zoomOffsetX, float zoomOffsetY, int zoomOffsetPixelX, int zoomOffsetPixelY, float zoomFactor)
                {
                    mZoomOffsetX = zoomOffsetX;
					mZoomOffsetY = zoomOffsetY;
					mZoomOffsetPixelX = zoomOffsetPixelX;
					mZoomOffsetPixelY = zoomOffsetPixelY;
					mZoomFactor = zoomFactor;
                }

                public Factors()
                {
                    InitFactors();
                }

                public float ZoomOffsetX
                {
				    get { return mZoomOffsetX; }
				    set { mZoomOffsetX = value; }
                }

                public float ZoomOffsetY
                {
                    get { return mZoomOffsetY; }
                    set { mZoomOffsetY = value; }
                }

                public int ZoomOffsetPixelX
                {
                    get { return mZoomOffsetPixelX; }
                    set { mZoomOffsetPixelX = value; }
                }

                public int ZoomOffsetPixelY
                {
                    get { return mZoomOffsetPixelY; }
                    set { mZoomOffsetPixelY = value; }
                }

                public float ZoomFactor
                {
                    get { return mZoomFactor; }
                    set { mZoomFactor = value; }
                }

                public void SetFactors(float zoomOffsetX, float zoomOffsetY, int zoomOffsetPixelX, int zoomOffsetPixelY, float zoomFactor)
                {
                    mZoomFactor = zoomFactor;
                    // Any negative factor is stored as -1, so the unzoomed marker has a single
                    // value.
                    if (zoomFactor < 0)
                    {
                        mZoomFactor = -1f;
                    }

                    mZoomOffsetX = zoomOffsetX;
                    mZoomOffsetY = zoomOffsetY;
                    mZoomOffsetPixelX = zoomOffsetPixelX;
                    mZoomOffsetPixelY = zoomOffsetPixelY;
                }

                public void Reset()
                {
                    InitFactors();
                }

                private void InitFactors()
                {
                    mZoomOffsetX = 0;
                    mZoomOffsetY = 0;
                    mZoomOffsetPixelX = 0;
                    mZoomOffsetPixelY = 0;
                    // -1 marks the unzoomed state, as in ZoomingFactor.
                    mZoomFactor = -1;
                }
            }

	        
        }

        /// <summary>
        /// Polar
        /// </summary>
        public class Polar
        {
            /// <summary>
            /// Converts the given data coordinates to the Polar chart coordiantes
            /// </summary>
            public static double[] DataToChartConverter(Velteto.BodeAnalyzer.Helper.ComplexUI data)
            {
                // Angle first and magnitude second, the order ChartToGammaPlaneConverter takes
                // them in.
                return new double[] { data.ArgDeg, data.Abs };
            }

            public static double[] DataToChartConverter(double x, double y)
            {
                // Wraps the two numbers in a ComplexUI so both overloads give the same result.
                Velteto.BodeAnalyzer.Helper.ComplexUI hlp = new Velteto.BodeAnalyzer.Helper.ComplexUI(x, y);
                return DataToChartConverter(hlp);
            }

            /// <summary>
            /// Convert angle and value to position on the unit circle
            /// </summary>
            /// <param name="xii">angle in degrees</param>
            /// <param name="yii">value</param>
            /// <param name="axisRange">range of the axis</param>
            public static double[] ChartToGammaPlaneConverter(double xii, double yii, double axisRange)
            {
                // Converts angle and radius to x and y before dividing by the axis range, so a
                // point at the range's edge lands on the unit circle. Example: 90 degrees, value
                // 5, range 10 give about (0, 0.5).
                double x = yii * Math.Cos(BodeMath.DegToRad(xii));
                double y = yii * Math.Sin(BodeMath.DegToRad(xii));
                x /= axisRange;
                y /= axisRange;
                return new double[] { x, y };
            }

            /// <summary>
            /// Scale the given coordinates by the axis range
            /// </summary>
            public static double[] DataToGammaPlaneConverter(double x, double y, double axisRange)
            {
                // Only divides by the range with no polar conversion; a range of 0 gives
                // infinities or NaN rather than an exception.
                x /= axisRange;
                y /= axisRange;
                return new double[] { x, y };
            }
        }

        /// <summary>
        /// Tracks zoom windows for each chart format and measurement mode in two grids, current and
        /// previous, plus the last format and mode used with each. -1 in the format and mode fields
        /// means that none is recorded.
        /// </summary>
        public class ZoomingFactorManager
        {
            /// <summary>
            /// CheckForChanges supports only Window; Factors and Both throw there if no earlier
            /// check has already returned.
            /// </summary>
            public enum Equality
            {
                Window = 0,
                Factors,
                Both
            }

            private ZoomingFactors mCurrentFactors;
            private ZoomingFactors mPreviousFactors;
            private bool mZoomingInProgress;

            /// <summary>
            /// Format and mode of the last current-window change, stored as enum integers; -1 when
            /// reset.
            /// </summary>
            private int mCurrentFormat;
            private int mCurrentMode;

            private int mPreviousFormat;
            private int mPreviousMode;

            public ZoomingFactorManager()
	        {
                mCurrentFactors = new ZoomingFactors();
                mPreviousFactors = new ZoomingFactors();
                mZoomingInProgress = false;

                mCurrentFormat = -1;
                mCurrentMode = -1;

                mPreviousFormat = -1;
                mPreviousMode = -1;
	        }

            /// <summary>
            /// Returns a new copy of the current cell, so changing the result does not change the
            /// stored state.
            /// </summary>
            public ZoomingFactor GetCurrentFactor(ChartConstantsEnums.FormatMode f, ChartConstantsEnums.MeasurementMode m)
            {
                return new ZoomingFactor(mCurrentFactors[f, m].Left, mCurrentFactors[f, m].Top,
                                         mCurrentFactors[f, m].Right, mCurrentFactors[f, m].Bottom)
                {
                    CurrentRadius = mCurrentFactors[f, m].CurrentRadius,
                    Zoomed = mCurrentFactors[f, m].Zoomed,
                    ZoomFactor = mCurrentFactors[f, m].ZoomFactor,
                    ZoomOffsetPixelX = mCurrentFactors[f, m].ZoomOffsetPixelX,
                    ZoomOffsetPixelY = mCurrentFactors[f, m].ZoomOffsetPixelY,
                    ZoomOffsetX = mCurrentFactors[f, m].ZoomOffsetX,
                    ZoomOffsetY = mCurrentFactors[f, m].ZoomOffsetY
                };
            }

            /// <summary>
            /// Marks the cell zoomed and orders the edges, so top is the larger and left the
            /// smaller value whatever order the caller passes them in.
            /// </summary>
            public void SetCurrentZoomWindow(ChartConstantsEnums.FormatMode f, ChartConstantsEnums.MeasurementMode m, double left, double right,double top, double bottom)
            {
                mCurrentFactors[f, m].Zoomed = true;
                mCurrentFactors[f, m].Top = Math.Max(top, bottom);
                mCurrentFactors[f, m].Bottom = Math.Min(top, bottom);
                mCurrentFactors[f, m].Left = Math.Min(left, right);
                mCurrentFactors[f, m].Right = Math.Max(left, right);
                mCurrentFormat = (int)f;
                mCurrentMode = (int)m;
            }

            public ZoomingFactor GetPreviousFactor(ChartConstantsEnums.FormatMode f, ChartConstantsEnums.MeasurementMode m)
            {
                // Unlike GetCurrentFactor, this returns the stored object itself, so changes to it
                // alter the previous state.
                return mPreviousFactors[f, m];
            }

            public void SetPreviousZoomWindow(ChartConstantsEnums.FormatMode f, ChartConstantsEnums.MeasurementMode m, double left, double right, double top, double bottom)
            {
                mPreviousFactors[f, m].Zoomed = true;
                mPreviousFactors[f, m].Top = Math.Max(top, bottom);
                mPreviousFactors[f, m].Bottom = Math.Min(top, bottom);
                mPreviousFactors[f, m].Left = Math.Min(left, right);
                mPreviousFactors[f, m].Right = Math.Max(left, right);
                mPreviousFormat = (int)f;
                mPreviousMode = (int)m;
            }

            /// <summary>
            /// Clearing a cell also clears the recorded previous format and mode, even if they
            /// named a different cell.
            /// </summary>
            public void ResetPreviousFactor(ChartConstantsEnums.FormatMode f, ChartConstantsEnums.MeasurementMode m)
            {
                mPreviousFactors[f, m].Reset();
                mPreviousFormat = -1;
                mPreviousMode = -1;
            }

            /// <summary>
            /// Clearing a cell also clears the recorded current format and mode, so the next
            /// CheckForChanges returns true for any mode whose value is not -1.
            /// </summary>
            public void ResetCurrentFactor(ChartConstantsEnums.FormatMode f, ChartConstantsEnums.MeasurementMode m)
            {
                mCurrentFactors[f, m].Reset();
                mCurrentFormat = -1;
                mCurrentMode = -1;
            }

            public bool ZoomingInProgress
            {
                get { return mZoomingInProgress; }
                set { mZoomingInProgress = value; }
            }

            public bool CheckCurrentIfZoomed(ChartConstantsEnums.FormatMode f, ChartConstantsEnums.MeasurementMode m)
            {
                return mCurrentFactors[f, m].Zoomed;
            }

            /// <summary>
            /// Returns true as soon as any difference is found. The argument checks and the Zoomed
            /// comparison run before eq is looked at, so an unsupported eq can still return true.
            /// </summary>
            public bool CheckForChanges(Equality eq, ChartConstantsEnums.FormatMode f, ChartConstantsEnums.MeasurementMode m)
            {
                if (mCurrentMode != (int)m)
	            {
                    return true;
	            }

                if (mCurrentFormat != (int)f)
                {
                    return true;
                }

                // A change between zoomed and unzoomed counts as a change whatever the edges are.
                if (mCurrentFactors[f, m].Zoomed != mPreviousFactors[f, m].Zoomed)
                {
                    return true;
                }

                if (eq == Equality.Window)
                {
                    // Edges are compared exactly; a NaN edge always counts as changed.
                    if (mCurrentFactors[f, m].Top != mPreviousFactors[f, m].Top)
                    {
                        return true;
                    }

                    if (mCurrentFactors[f, m].Bottom != mPreviousFactors[f, m].Bottom)
                    {
                        return true;
                    }

                    if (mCurrentFactors[f, m].Left != mPreviousFactors[f, m].Left)
                    {
                        return true;
                    }

                    if (mCurrentFactors[f, m].Right != mPreviousFactors[f, m].Right)
                    {
                        return true;
                    }
                    // The current and previous records must also name the same format and mode.
                    if (mCurrentMode != mPreviousMode)
                    {
                        return true;
                    }
                     if (mCurrentFormat != mPreviousFormat)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    throw new NotSupportedException("ZoomingFactorManager: AreEqual: " + eq.ToString());
                }
            }

            /// <summary>
            /// Resets every cell in both grids, not just one format and mode, and clears the
            /// progress flag.
            /// </summary>
            public void ResetFactors()
            {
                mPreviousFactors.Reset();
                mCurrentFactors.Reset();
                mZoomingInProgress = false;

                mCurrentFormat = -1;
                mCurrentMode = -1;

                mPreviousFormat = -1;
                mPreviousMode = -1;
            }

            /// <summary>
            /// Records f and m as both current and previous and copies each field of the current
            /// cell into the previous one, so the two cells stay separate objects. Afterward
            /// CheckForChanges(Window, f, m) returns false until something changes, unless an edge
            /// is NaN.
            /// </summary>
            public void ZoomingPerformed(ChartConstantsEnums.FormatMode f, ChartConstantsEnums.MeasurementMode m)
            {
                mCurrentFormat = (int)f;
                mCurrentMode = (int)m;

                mPreviousFormat = mCurrentFormat;
                mPreviousMode = mCurrentMode;

                // deep copy - dirty implementation
                mPreviousFactors[f, m].Bottom = mCurrentFactors[f, m].Bottom;
                mPreviousFactors[f, m].CurrentRadius = mCurrentFactors[f, m].CurrentRadius;
                mPreviousFactors[f, m].Left = mCurrentFactors[f, m].Left;
                mPreviousFactors[f, m].Right = mCurrentFactors[f, m].Right;
                mPreviousFactors[f, m].Top = mCurrentFactors[f, m].Top;
                mPreviousFactors[f, m].ZoomFactor = mCurrentFactors[f, m].ZoomFactor;
                mPreviousFactors[f, m].Zoomed = mCurrentFactors[f, m].Zoomed;
                mPreviousFactors[f, m].ZoomOffsetPixelX = mCurrentFactors[f, m].ZoomOffsetPixelX;
                mPreviousFactors[f, m].ZoomOffsetPixelY = mCurrentFactors[f, m].ZoomOffsetPixelY;
                mPreviousFactors[f, m].ZoomOffsetX = mCurrentFactors[f, m].ZoomOffsetX;
                mPreviousFactors[f, m].ZoomOffsetY = mCurrentFactors[f, m].ZoomOffsetY;
            }
        }

        /// <summary>
        /// A 2 by 4 grid holding one ZoomingFactor for each format and measurement mode, each
        /// filled with an unzoomed instance at construction.
        /// </summary>
        public class ZoomingFactors
        {
            private ZoomingFactor[,] cells;
            /// <summary>
            /// The position of each value in these arrays is its grid index: Polar 0 and Smith 1;
            /// Gain 0, Admittance 1, Impedance 2 and Reflection 3.
            /// </summary>
            private ChartConstantsEnums.MeasurementMode[] measurement = new ChartConstantsEnums.MeasurementMode[]    {
                                                                                                                            ChartConstantsEnums.MeasurementMode.Gain, 
                                                                                                                            ChartConstantsEnums.MeasurementMode.Admittance, 
                                                                                                                            ChartConstantsEnums.MeasurementMode.Impedance, 
                                                                                                                            ChartConstantsEnums.MeasurementMode.Reflection,
                                                                                                                        };
            private ChartConstantsEnums.FormatMode[] format = new ChartConstantsEnums.FormatMode[]  {
                                                                                                        ChartConstantsEnums.FormatMode.Polar,
                                                                                                        ChartConstantsEnums.FormatMode.Smith,
                                                                                                    };
            public ZoomingFactors()
            {
                cells = new ZoomingFactor[format.Length, measurement.Length];

                for (int f = 0; f < format.Length; f++)
                {
                    for (int m = 0; m < measurement.Length; m++)
                    {
                        cells[f, m] = new ZoomingFactor();
                    }
                }               
            }

            /// <summary>
            /// Uses raw grid positions; a position outside 0-1 or 0-3 throws
            /// IndexOutOfRangeException.
            /// </summary>
            public ZoomingFactor this[int format, int meas]
            {
                get { return cells[format, meas]; }
                set { cells[format, meas] = value; }
            }

            public ZoomingFactor this[ChartConstantsEnums.FormatMode f, ChartConstantsEnums.MeasurementMode m]
            {
                get
                {
                    // Indices start at 0, so a format or mode missing from the lists falls back to
                    // the Polar or Gain cell instead of failing.
                    int idxF = 0; 
                    int idxM = 0;
                    for (int i = 0; i < format.Length; i++)
                    {
                        if (format[i] == f)
                        {
                            idxF = i;
                            break;
                        }
                    }
                    for (int i = 0; i < measurement.Length; i++)
                    {
                        if (measurement[i] == m)
                        {
                            idxM = i;
                            break;
                        }
                    }
                    return cells[idxF, idxM];
                }
                set 
                {
                    int idxF = 0;
                    int idxM = 0;
                    for (int i = 0; i < format.Length; i++)
                    {
                        if (format[i] == f)
                        {
                            idxF = i; break;
                        }
                    }
                    for (int i = 0; i < measurement.Length; i++)
                    {
                        if (measurement[i] == m)
                        {
                            idxM = i; break;
                        }
                    }
                    cells[idxF, idxM] = value;
                }
            }

            /// <summary>
            /// Resets each cell in place, so references handed out earlier see the reset values.
            /// </summary>
            public void Reset()
            {
                for (int f = 0; f < format.Length; f++)
                {
                    for (int m = 0; m < measurement.Length; m++)
                    {  
                        cells[f,m].Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Zooming factor related to windows
        /// </summary>
        public class ZoomingFactor
        {
            /// <summary>
            /// Backs Zoomed; the window-edge constructors set it to true.
            /// </summary>
            private bool mZoomMode;
            private float mZoomOffsetX;
            private float mZoomOffsetY;
            private int mZoomOffsetPixelX;
            private int mZoomOffsetPixelY;
            /// <summary>
            /// -1 when unzoomed; otherwise (m - 1) / 2 for a magnification m, as set by
            /// CalcZoomingFactors.
            /// </summary>
            private float mZoomFactor;

            private double mLeft, mTop;
            private double mRright, mBottom;
            /// <summary>
            /// Not cleared by InitFactors, so Reset keeps its value; the default constructor leaves
            /// it at 0.
            /// </summary>
            private double mCurrentRadius;

            /// <summary>
            /// Sets only the zoom fields; the edges and CurrentRadius stay 0.
            /// </summary>
            public ZoomingFactor(bool zoomMode, float zoomOffsetX, float zoomOffsetY, int zoomOffsetPixelX, int zoomOffsetPixelY, float zoomFactor)
            {
                mZoomMode = zoomMode;
                mZoomOffsetX = zoomOffsetX;
                mZoomOffsetY = zoomOffsetY;
                mZoomOffsetPixelX = zoomOffsetPixelX;
                mZoomOffsetPixelY = zoomOffsetPixelY;
                mZoomFactor = zoomFactor;
            }

            /// <summary>
            /// Sets the window edges, marks the cell zoomed and sets the radius to 1; the zoom
            /// factor stays 0, not the unzoomed -1.
            /// </summary>
            public ZoomingFactor(double left, double top, double right, double bottom)
            {
                mZoomMode = true;
                mLeft = left;
                mTop = top;
                mRright = right;
                mBottom = bottom;
                mCurrentRadius = 1;
            }

            public ZoomingFactor(double left, double top, double right, double bottom, double currentRadius)
            {
                mLeft = left;
                mTop = top;
                mRright = right;
                mBottom = bottom;
                mCurrentRadius = currentRadius;
                mZoomMode = true;
            }

            /// <summary>
            /// Starts unzoomed with a factor of -1 and all edges 0.
            /// </summary>
            public ZoomingFactor()
            {
                InitFactors();
            }

            public bool Zoomed
            {
                get { return mZoomMode; }
                set { mZoomMode = value; }
            }
            public float ZoomOffsetX
            {
                get { return mZoomOffsetX; }
                set { mZoomOffsetX = value; }
            }

            public float ZoomOffsetY
            {
                get { return mZoomOffsetY; }
                set { mZoomOffsetY = value; }
            }

            public int ZoomOffsetPixelX
            {
                get { return mZoomOffsetPixelX; }
                set { mZoomOffsetPixelX = value; }
            }

            public int ZoomOffsetPixelY
            {
                get { return mZoomOffsetPixelY; }
                set { mZoomOffsetPixelY = value; }
            }

            public float ZoomFactor
            {
                get { return mZoomFactor; }
                set { mZoomFactor = value; }
            }

            public double Left
            {
                get { return mLeft; }
                set { mLeft = value; }
            }

            public double Top
            {
                get { return mTop; }
                set { mTop = value; }
            }

            public double Right
            {
                get { return mRright; }
                set { mRright = value; }
            }

            public double Bottom
            {
                get { return mBottom; }
                set { mBottom = value; }
            }

            public double CurrentRadius
            {
                get { return mCurrentRadius; }
                set { mCurrentRadius = value; }
            }

            public void Reset()
            {
                InitFactors();
            }
            
            /// <summary>
            /// Takes minimums and maximums and places the y maximum at the top.
            /// </summary>
            public void SetRectangle(double xMin, double xMax, double yMin, double yMax)
            {
                Top = yMax;
                Left = xMin;
                Right = xMax;
                Bottom = yMin;
            }

            /// <summary>
            /// A negative factor clears Zoomed and is stored as -1; any other factor sets Zoomed.
            /// The offsets are stored either way.
            /// </summary>
            public void SetZoomFactors(float zoomOffsetX, float zoomOffsetY, int zoomOffsetPixelX, int zoomOffsetPixelY, float zoomFactor)
            {
                mZoomMode = true;
                mZoomFactor = zoomFactor;
                if (zoomFactor < 0)
                {
                    mZoomMode = false;
                    mZoomFactor = -1f;
                }
                mZoomOffsetX = zoomOffsetX;
                mZoomOffsetY = zoomOffsetY;
                mZoomOffsetPixelX = zoomOffsetPixelX;
                mZoomOffsetPixelY = zoomOffsetPixelY;
            }

            /// <summary>
            /// Restores the unzoomed state, but not CurrentRadius.
            /// </summary>
            private void InitFactors()
            {
                mZoomMode = false;
                mZoomOffsetX = 0;
                mZoomOffsetY = 0;
                mZoomOffsetPixelX = 0;
                mZoomOffsetPixelY = 0;
                mZoomFactor = -1;

                mLeft = 0;
                mTop = 0;
                mBottom = 0;
                mRright = 0;
            }
        }

        /// <summary>
        /// Selects how RescaleZoomingWindow fits a window to the graph's aspect ratio.
        /// </summary>
        public enum Rescale
        {
            /// <summary>
            /// None skips the aspect fitting; FromTop keeps the top-left corner and FromCenter
            /// keeps the center.
            /// </summary>
            None = 0,
            FromTop,
            FromCenter,
        }
    }

    /// <summary>
    /// Holds a begin, an end and a radius, with equality based on all three values.
    /// </summary>
    public class Range
    {
        private double begin, end;
        /// <summary>
        /// 0 after the default constructor, -1 after the two-value constructor, otherwise as given.
        /// </summary>
        private double radius;

        public Range()
        {
            this.begin = 0;
            this.end = 0;
            this.radius = 0;
        }
        public Range(double begin, double end)
        {
            this.begin = begin;
            this.end = end;
            this.radius = -1;
        }
        public Range(double begin, double end, double radius)
        {
            this.begin = begin;
            this.end = end;
            this.radius = radius;
        }
        public double Begin
        {
            get { return begin; }
            set { begin = value; }
        }
        public double End
        {
            get { return end; }
            set { end = value; }
        }
        public double Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        public override bool Equals(object obj)
        {
            // Null or an object of another type gives false; subclasses of Range are accepted.
            Range r = obj as Range;
            if (r == null)
            {
                return false;
            }
            // Values are compared exactly, with no tolerance.
            if (r.begin != this.begin || r.end != this.end || r.radius != this.radius)
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

}
