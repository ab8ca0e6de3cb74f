/*
 * Draws one seven-segment digit with an optional decimal dot inside its own bounds. Each paint
 * fills the background and draws all seven segments in a slightly lighter shade as the unlit
 * pattern. It then draws the segments for the current Digit character in black over them, and
 * finally the dot if DrawDot is set. All geometry derives from the control size and LineWidth. The
 * property setters do not repaint, so callers set Size, LineWidth, Digit and DrawDot and then
 * invalidate.
 */
using System.Windows.Forms;



namespace Velteto.BodeAnalyzer.Controls

{
    public class SevenSegmentDigit : Control

    {

        private char nDigit;

        private bool bDot;

        /// <summary>
        /// Segment thickness in pixels; it defaults to 3 and sets every inset and half-width in
        /// PaintSegment and PaintDot.
        /// </summary>
        private int nSegWidth;



        public char Digit

        {

            get

            {

                return nDigit;

            }

            set

            {

                nDigit = value;

            }

        }



        public bool DrawDot

        {

            get

            {

                return bDot;

            }

            set

            {

                bDot = value;

            }



        }



        public int LineWidth

        {

            get

            {

                return nSegWidth;

            }

            set

            {

                nSegWidth = value;

            }

        }



        public SevenSegmentDigit()

        {

            nSegWidth = 3;

        }



        protected void PaintSegment(System.Drawing.Graphics g,int nSegment)

        {

            PaintSegment(g, nSegment, System.Drawing.Pens.Black, System.Drawing.Brushes.Black);

        }





        /// <summary>
        /// Segment numbers: 0 is the top, 1 the middle and 2 the bottom horizontal. 3 is upper
        /// left, 4 upper right, 5 lower left and 6 lower right vertical.
        /// </summary>
        protected void PaintSegment(System.Drawing.Graphics g, int nSegment,System.Drawing.Pen pen,System.Drawing.Brush brush)

        {

			int nL = nSegWidth;
			int nT = nSegWidth;

			// The right edge keeps three line widths clear for the dot. Width 40 with line width 4
			// gives nR = 27. Height 60 gives nB = 55 and, by integer division, nM = 27.
			int nR = Size.Width - 3 * nSegWidth - 1;
			int nB = Size.Height - nSegWidth - 1;
			int nM = nB / 2;

			System.Drawing.Point[] pl = new System.Drawing.Point[2];
			bool fVertical = true;
			// Numbers outside 0 to 6 leave both end points at the origin and take the vertical
			// branch.
			switch (nSegment)
			{

				case 0:

					pl[0] = new System.Drawing.Point(nL, nT);

					pl[1] = new System.Drawing.Point(nR, nT);

					fVertical = false;

					break;

				case 1:

					pl[0] = new System.Drawing.Point(nL, nM);

					pl[1] = new System.Drawing.Point(nR, nM);

					fVertical = false;

					break;

				case 2:

					pl[0] = new System.Drawing.Point(nL, nB);

					pl[1] = new System.Drawing.Point(nR, nB);

					fVertical = false;

					break;

				case 3:

					pl[0] = new System.Drawing.Point(nL, nT);

					pl[1] = new System.Drawing.Point(nL, nM);

					break;

				case 4:

					pl[0] = new System.Drawing.Point(nR, nT);

					pl[1] = new System.Drawing.Point(nR, nM);

					break;

				case 5:

					pl[0] = new System.Drawing.Point(nL, nM);

					pl[1] = new System.Drawing.Point(nL, nB);

					break;

				case 6:

					pl[0] = new System.Drawing.Point(nR, nM);

					pl[1] = new System.Drawing.Point(nR, nB);

					break;



			}



			// Each segment becomes a hexagon pointed at the two end points. A vertical segment
			// bulges LineWidth to the left and right, starting LineWidth in from each end, so it
			// is 2 × LineWidth wide.
			if (fVertical)

			{

				System.Drawing.Size deltaWidth = new System.Drawing.Size(nSegWidth, nSegWidth);

				System.Drawing.Size deltaHeight = new System.Drawing.Size(nSegWidth, -nSegWidth);



				System.Drawing.Point[] pts = new System.Drawing.Point[6];

				pts[0] = pl[0];

				pts[1] = pl[0] + deltaWidth;

				pts[2] = pl[1] + deltaHeight;

				pts[3] = pl[1];

				pts[4] = pl[1] - deltaWidth;

				pts[5] = pl[0] - deltaHeight;



				g.FillPolygon(brush, pts);

			}

			else

			{

				// Pulling horizontal tips in by one pixel leaves a gap where they would meet the
				// pointed tips of the vertical segments.
				pl[0].X += 1;

				pl[1].X -= 1;



				System.Drawing.Size deltaWidth = new System.Drawing.Size(nSegWidth, nSegWidth);

				// The mirrored height delta makes this hexagon bulge up and down instead of
				// sideways, giving a bar 2 × LineWidth tall.
				System.Drawing.Size deltaHeight = new System.Drawing.Size(-nSegWidth, nSegWidth);



				System.Drawing.Point[] pts = new System.Drawing.Point[6];

				pts[0] = pl[0];

				pts[1] = pl[0] + deltaWidth;

				pts[2] = pl[1] + deltaHeight;

				pts[3] = pl[1];

				pts[4] = pl[1] - deltaWidth;

				pts[5] = pl[0] - deltaHeight;



				g.FillPolygon(brush, pts);

			}

        }



        /// <summary>
        /// The dot is a diamond centred at (Width - LineWidth - 1, Height - LineWidth - 1) with
        /// half-diagonal LineWidth. For a 40 by 60 control with line width 4 the centre is (35,
        /// 55), level with the bottom segment.
        /// </summary>
        protected void PaintDot(System.Drawing.Graphics g, System.Drawing.Pen pen, System.Drawing.Brush brush)

        {

            int nR = Size.Width - nSegWidth - 1;

            int nB = Size.Height - nSegWidth - 1;



            System.Drawing.Point[] pts = new System.Drawing.Point[4];



            pts[0] = new System.Drawing.Point(nR, nB - nSegWidth);

            pts[1] = new System.Drawing.Point(nR - nSegWidth, nB);

            pts[2] = new System.Drawing.Point(nR, nB + nSegWidth);

            pts[3] = new System.Drawing.Point(nR + nSegWidth, nB);



            g.FillPolygon(brush, pts);

        }



        protected void PaintDot(System.Drawing.Graphics g)

        {

            PaintDot(g,System.Drawing.Pens.Black, System.Drawing.Brushes.Black);

        }





        protected override void OnPaint(PaintEventArgs e)

        {

            // The background colour is reset on every paint. Unlit segments use it raised by 10 in
            // each channel, so they show faintly.
            BackColor = System.Drawing.Color.LightSeaGreen;

            System.Drawing.Color clrOff = System.Drawing.Color.FromArgb(BackColor.R + 10, BackColor.G + 10, BackColor.B + 10);



            System.Drawing.Pen pnLightCyan = new System.Drawing.Pen(clrOff);

            System.Drawing.Brush brLightCyan = new System.Drawing.SolidBrush(clrOff);



			System.Drawing.Brush brBackColor = new System.Drawing.SolidBrush(BackColor);

			e.Graphics.FillRectangle(brBackColor, 0, 0, Size.Width, Size.Height);



			// All seven segments are drawn unlit first, so the lit segments drawn next stand out
			// against that pattern.
			for (int iSeg = 0; iSeg < 7; iSeg++)

            {

                PaintSegment(e.Graphics, iSeg, pnLightCyan, brLightCyan);

            }





            // Characters without a case, such as '-', leave only the unlit pattern; '.' lights
            // just the bottom segment.
            switch (nDigit)

            {

                case '0':

                    PaintSegment(e.Graphics, 0);

                    PaintSegment(e.Graphics, 3);

                    PaintSegment(e.Graphics, 4);

                    PaintSegment(e.Graphics, 5);

                    PaintSegment(e.Graphics, 6);

                    PaintSegment(e.Graphics, 2);



                    break;

                case '1':

                    PaintSegment(e.Graphics, 4);

                    PaintSegment(e.Graphics, 6);

                    break;

                case '2':

                    PaintSegment(e.Graphics, 0);

                    PaintSegment(e.Graphics, 4);

                    PaintSegment(e.Graphics, 1);

                    PaintSegment(e.Graphics, 5);

                    PaintSegment(e.Graphics, 2);

                    break;

                case '3':

                    PaintSegment(e.Graphics, 0);

                    PaintSegment(e.Graphics, 4);

                    PaintSegment(e.Graphics, 1);

                    PaintSegment(e.Graphics, 6);

                    PaintSegment(e.Graphics, 2);

                    break;

                case '4':

                    PaintSegment(e.Graphics, 3);

                    PaintSegment(e.Graphics, 4);

                    PaintSegment(e.Graphics, 1);

                    PaintSegment(e.Graphics, 6);

                    break;

                case '5':

                    PaintSegment(e.Graphics, 0);

                    PaintSegment(e.Graphics, 3);

                    PaintSegment(e.Graphics, 1);

                    PaintSegment(e.Graphics, 6);

                    PaintSegment(e.Graphics, 2);

                    break;

                case '6':

                    PaintSegment(e.Graphics, 0);

                    PaintSegment(e.Graphics, 3);

                    PaintSegment(e.Graphics, 1);

                    PaintSegment(e.Graphics, 5);

                    PaintSegment(e.Graphics, 6);

                    PaintSegment(e.Graphics, 2);

                    break;

                case '7':

                    PaintSegment(e.Graphics, 0);

                    PaintSegment(e.Graphics, 4);

                    PaintSegment(e.Graphics, 6);

                    break;

                case '8':

                    PaintSegment(e.Graphics, 0);

                    PaintSegment(e.Graphics, 1);

                    PaintSegment(e.Graphics, 2);

                    PaintSegment(e.Graphics, 3);

                    PaintSegment(e.Graphics, 4);

                    PaintSegment(e.Graphics, 5);

                    PaintSegment(e.Graphics, 6);

                    break;

                case '9':

                    PaintSegment(e.Graphics, 0);

                    PaintSegment(e.Graphics, 1);

                    PaintSegment(e.Graphics, 2);

                    PaintSegment(e.Graphics, 3);

                    PaintSegment(e.Graphics, 4);

                    PaintSegment(e.Graphics, 6);

                    break;

                case '.':

                    PaintSegment(e.Graphics, 2);

                    break;



            }



            if (bDot==true)

            {

                PaintDot(e.Graphics);

            }



            base.OnPaint (e);

        }

    }

}
