/*
 * Draws a 75 by 30 end element: a centred label showing the element text, with a small arc across
 * the top centre.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.HWConfig
{
	public class HWEndElement : HWBaseElement
	{
        Label mTextLabel;

		public HWEndElement(string resourceKey) : base(null, "", resourceKey)
		{
            Size = new System.Drawing.Size(75, 30);

            mTextLabel = new Label();
            mTextLabel.Text = Text;
            mTextLabel.Size = new Size(75, 18);
            mTextLabel.Location = new Point(2, 10);
            mTextLabel.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(mTextLabel);

        }

        public string TextKey
        {
            // Write-only. It replaces the label text with the resource text for the given key.
            set{ mTextLabel.Text = GetResoureText(value); }
        }

		protected override void OnPaint(PaintEventArgs e)
		{
            // The label colour is copied from mColor before each paint so it follows the element's
            // current colour.
            mTextLabel.ForeColor = mColor;
			base.OnPaint (e);
			
			e.Graphics.DrawArc(mPen, Width/2-5, 0, 10, 10, 180, 180);
		}

	}
}
