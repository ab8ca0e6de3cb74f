/*
 * Draws an 80 by 40 receiver box, outlined with the element pen, with its text placed at 10% of
 * the width and 35% of the height.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.HWConfig
{
	public class HWReceiver : HWBaseElement
	{
		public HWReceiver(string resourceKey) : base(null, "", resourceKey)
		{
			Size = new System.Drawing.Size(80, 40);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Rectangle rec = new Rectangle(0, 0, Width - 1, Height - 1);
			// Uses integer math: 80*10/100 = 8 and 40*35/100 = 14.
			e.Graphics.DrawString(Text, mFont, mBrush, (Width * 10 / 100), (Height * 35 / 100));
			e.Graphics.DrawRectangle(mPen, rec);
        }
		
	}
}
