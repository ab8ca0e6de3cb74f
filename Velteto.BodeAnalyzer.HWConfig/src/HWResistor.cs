/*
 * Draws a 68 by 25 resistor symbol: a 10-pixel-wide rectangle centred horizontally over the full
 * height, with the element text at the top left.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.HWConfig
{
	public class HWResistor : HWBaseElement
	{
		public HWResistor(string resourceKey) : base(null, "", resourceKey)
		{
			
			Size = new System.Drawing.Size(68, 25);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			
			// Width/2-5 centres the rectangle: 68/2-5 = 29, so it spans x 29 to 39.
			Rectangle rec = new Rectangle(Width/2-5, 0, 10, Height-1);
            e.Graphics.DrawRectangle(mPen, rec);
			e.Graphics.DrawString(Text, mFont, mBrush, 0, 0);
		}
		


	}
}
