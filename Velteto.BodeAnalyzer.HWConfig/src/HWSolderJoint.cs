/*
 * Draws a 7-pixel junction element. Depending on the constructor flag it shows either a filled dot
 * or lines from each input and output point to its own centre.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.HWConfig
{
	public class HWSolderJoint : HWBaseElement
	{
		bool mDrawSolderJoint;
		public HWSolderJoint(bool drawSolderJoint) : base(null, "", null)
		{
			Size = new System.Drawing.Size(7, 7);

			ElementStatus = false;

			mDrawSolderJoint = drawSolderJoint;
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);			

			Graphics g = e.Graphics;

			if(mDrawSolderJoint)
			{
				g.DrawArc(mPen, 0, 0, Width, Height-1, 0, 360);
				g.FillEllipse(mBrush, 0, 0, Size.Width, Size.Height);
			}
			else
			{
				foreach (ConnectionPointIN conPnt in mInputs.Values)
				{
					DrawConnection(g, conPnt);
				}

				foreach (ConnectionPointOUT conPnt in mOutputs.Values)
				{
					DrawConnection(g, conPnt);
				}
			}
		}

		private void DrawConnection(Graphics grph, ConnectionPointBase connection)
		{
			Point start;
			Point end;
			Point tmp = connection.Position;

			// Point positions are in parent coordinates, so subtracting Location makes them local.
			// Example: a point at (103,50) on an element at (100,47) starts at (3,3), and the
			// centre is (3,3) since 7/2 is 3.
			start = new Point(tmp.X - Location.X, connection.Position.Y - Location.Y);

			Size s = Size;
            end = new Point(s.Width/2, Size.Height/2);
            
            grph.DrawLine(mPen, end, start);

		}
	}
	
}
