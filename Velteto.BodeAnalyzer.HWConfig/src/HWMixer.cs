/*
 * Draws a 20-pixel square mixer symbol with a plus sign at its centre. It is bound to no property
 * and starts with ElementStatus set to false.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.HWConfig
{
	public class HWMixer : HWBaseElement
	{
		public HWMixer() : base(null, "", null)
		{
			Size = new System.Drawing.Size(20, 20);

			ElementStatus = false;
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			
			Graphics theGraphics = e.Graphics;

			// Width-1 and Height-1 keep the right and bottom edges of the outline inside the
			// control.
			Rectangle rec = new Rectangle(0, 0, Width - 1, Height - 1);
			theGraphics.DrawRectangle(mPen, rec);

			int cx = Width / 2; 
			int cy = Height / 2;

			theGraphics.DrawLine(mPen, cx, cy-5, cx, cy+5);		//vertical
			theGraphics.DrawLine(mPen, cx-5, cy, cx+5, cy);		//horizontal
		}
	}
}
