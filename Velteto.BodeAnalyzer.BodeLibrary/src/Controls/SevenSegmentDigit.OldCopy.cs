/*
 * Draws one character as a seven-segment digit on a LightSeaGreen background. OnPaint first fills
 * the background, then paints all seven segments in a slightly lighter shade as unlit outlines. It
 * then repaints the segments of the current digit in black, and adds a diamond dot at the bottom
 * right when DrawDot is set. Each PaintSegment call works out the segment geometry again from the
 * control's current Size and LineWidth. Segments 0, 1 and 2 are the top, middle and bottom bars; 3
 * and 4 are the upper left and right bars; 5 and 6 are the lower left and right bars.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.Controls
{
	public class SevenSegmentDigit : System.Windows.Forms.Control
	{
		/// <summary>
		/// Character to show; any character other than '0' to '9' or '.' lights no segment.
		/// </summary>
		private char nDigit;
		private bool bDot;
		/// <summary>
		/// Segment thickness in pixels; it is also the inset from the top and left edges.
		/// </summary>
		private int nSegWidth;
		public char Digit 
		{
			get { return nDigit; }
			set { nDigit = value; }
		}
		public bool DrawDot
		{
			get { return bDot; }
			set { bDot = value; }
		}
		public int LineWidth 
		{
			get { return nSegWidth; }
			set { nSegWidth = value; }
		}

		public SevenSegmentDigit()
		{
			nSegWidth = 3;
		}

		protected void PaintSegment(Graphics g, int nSegment)
		{
			PaintSegment(g, nSegment, Pens.Black,Brushes.Black);
		}

		/// <summary>
		/// Bounds come from Size: nRight keeps 3*LineWidth+1 pixels free at the right for the dot.
		/// For example, Width 40, Height 60 and LineWidth 3 give nRight 30, nBottom 56 and nMiddle
		/// 28, so the top bar runs from (3,3) to (30,3).
		/// </summary>
		protected void PaintSegment(Graphics g, int nSegment, Pen pen, Brush brush)
		{
			int nRight, nBottom, nMiddle;
			int b=nSegWidth;
			nRight=Size.Width-3*nSegWidth-1;
			nBottom=Size.Height-nSegWidth-1;
			nMiddle=nBottom/2;


			Point[] p;
			p=new Point[2];

			//	int nSegment - Segment to paint from 0 (top) to 6 (bottom right)
			bool bHorizontal = false;
			switch (nSegment )
			{
				case 0:
					p[0]=new Point(b,b);
					p[1]=new Point(nRight,b);
					bHorizontal = true;
					break;
				case 1:
					p[0]=new Point(b,nMiddle);
					p[1]=new Point(nRight,nMiddle);
					bHorizontal = true;
					break;
				case 2:
					p[0]=new Point(b,nBottom);
					p[1]=new Point(nRight,nBottom);
					bHorizontal = true;
					break;
				case 3:
					p[0]=new Point(b,b);
					p[1]=new Point(b,nMiddle);
					bHorizontal = false;
					break;
				case 4:
					p[0]=new Point(nRight,b);
					p[1]=new Point(nRight,nMiddle);
					bHorizontal = false;
					break;
				case 5:
					p[0]=new Point(b,nMiddle);
					p[1]=new Point(b,nBottom);
					bHorizontal = false;
					break;
				case 6:
					p[0]=new Point(nRight,nMiddle);
					p[1]=new Point(nRight,nBottom);
					bHorizontal = false;
					break;
			}

			if (bHorizontal == false)
			{
				Size sizeDiff1, sizeDiff2;
				Point[] p2;
				sizeDiff1 = new Size(nSegWidth, nSegWidth);
				sizeDiff2 = new Size(nSegWidth, -nSegWidth);

				// Builds a hexagon that is 2*LineWidth wide, with pointed tips LineWidth long at
				// both endpoints. For example, segment 3 at LineWidth 3 gives
				// (3,3),(6,6),(6,25),(3,28),(0,25),(0,6).
				p2 = new Point[6] {p[0],p[0] + sizeDiff1, p[1]+sizeDiff2,p[1],p[1]-sizeDiff1, p[0]-sizeDiff2};
				g.FillPolygon(brush,p2);
			}
			else
			{
				// Each end is pulled in one pixel so that a bar's tip does not touch the tip of a
				// vertical segment that shares the same corner point.
				p[0].X += 1;
				p[1].X -= 1;
				Size sizeDiff3, sizeDiff4;
				sizeDiff3 = new Size(nSegWidth, nSegWidth);
				sizeDiff4 = new Size(-nSegWidth, nSegWidth);

				Point[] p3;
				// The same pointed hexagon as for vertical bars, turned sideways, so the tips lie
				// at the left and right ends and the thickness runs vertically.
				p3 = new Point[6] {p[0],p[0] + sizeDiff3, p[1]+sizeDiff4,p[1],p[1]-sizeDiff3,p[0]-sizeDiff4};
				g.FillPolygon(brush,p3);
			}
		}

		/// <summary>
		/// The diamond is centred at (Width-LineWidth-1, Height-LineWidth-1) with a half-diagonal
		/// of LineWidth. It lands in the right margin that PaintSegment leaves free.
		/// </summary>
		protected void PaintDot(Graphics g, Pen pen, Brush brush)
		{
			int nRight, nBottom;
			nRight=Size.Width-nSegWidth-1;
			nBottom=Size.Height-nSegWidth-1;
			// Paint the dot
			Point [] pDot;
			pDot = new Point[4];
			pDot[0] = new Point(nRight, nBottom - nSegWidth);
			pDot[1] = new Point(nRight - nSegWidth, nBottom);
			pDot[2] = new Point(nRight, nBottom + nSegWidth);
			pDot[3] = new Point(nRight + nSegWidth, nBottom);
			g.FillPolygon(brush, pDot);
		}

		protected void PaintDot(Graphics g)
		{
			PaintDot(g, Pens.Black, Brushes.Black);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// BackColor is reset on every paint, so any value a caller assigns is replaced.
			this.BackColor = Color.LightSeaGreen;
			Color color = this.BackColor;
			// The unlit shade raises each channel by 10. LightSeaGreen (32,178,170) becomes
			// (42,188,180), which keeps every channel within the 0 to 255 range.
			color = Color.FromArgb(color.R + 10, BackColor.G + 10, BackColor.B + 10);

			Pen p = new Pen(color);
			Brush b = new SolidBrush(color);
			Brush b2 = new SolidBrush(this.BackColor);
			e.Graphics.FillRectangle(b2, 0, 0, Size.Width, Size.Height);
			// Always draw all empty lines
			for (int i = 0; i < 7; i++)
			{
				// The unlit segments go down first, so the black segments drawn after them cover
				// them.
				PaintSegment(e.Graphics, i, p, b);
			}
			// '.' lights only the bottom bar, and an unmatched character leaves just the unlit
			// outlines.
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
			// The dot is drawn last, on top of every segment.
			if (bDot == true)
			{
				PaintDot(e.Graphics);
			}
			base.OnPaint(e);
		}
	}
}
