/*
 * Shows a number as a row of SevenSegmentDigit child controls followed by two stacked labels.
 * Setting DigitCount rebuilds the children in a fixed order: the digits first, then the unit
 * label, then the extra label. Because of that order, OnPaint can treat Controls[0..DigitCount-1]
 * as digits. Each paint lays the children out from the current size and spreads the characters of
 * Value.ToString() over the digits. Value and Unit repaint at once, while LineWidth and Border
 * take effect only on the next paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.Controls
{
	public class SevenSegmentDisplay : System.Windows.Forms.Control
	{
		private int nDigitCount;
		private int nSegWidth;
		private int nBorder;
		private double lfValue;
		private string szUnit;

		private System.Windows.Forms.Label labelUnit;
		private System.Windows.Forms.Label labelAdditional;

		public SevenSegmentDisplay()
		{
			nBorder = 3;
			// Goes through the property so the child digits and labels are created; nBorder is set
			// before this line.
			DigitCount=3;
			// Zero means the line width is derived from the digit width during OnPaint.
			nSegWidth=0;
			lfValue=0.0;
		}

		#region Properties

		public int DigitCount
		{
			get { return nDigitCount; }
			set 
			{
				// Remove all controls
				Controls.Clear();

				nDigitCount=value;

				// Add new controls
				for (int i=0; i<nDigitCount; i++)
				{
					Controls.Add(new Velteto.BodeAnalyzer.Controls.SevenSegmentDigit());
				}

				labelUnit = new Label();
				labelUnit.TextAlign = ContentAlignment.MiddleCenter;
				Controls.Add(labelUnit);

				labelAdditional = new Label();
				labelAdditional.TextAlign = ContentAlignment.MiddleCenter;
				Controls.Add(labelAdditional);

				Invalidate();
			}
		}
		public double Value 
		{
			get { return lfValue; }
			set 
			{
				lfValue = value; 
				Refresh(); 
			}
		}
		public string Unit
		{
			get { return szUnit; }
			set 
			{
				szUnit = value; 
				Refresh();
			}
		}
		public int LineWidth 
		{
			get { return nSegWidth; }
			set 
			{
				nSegWidth = value; 
			}
		}
		public int Border
		{
			get { return nBorder; }
			set { nBorder = value; }
		}


		#endregion

		#region Methods

		protected override void OnPaint(PaintEventArgs e)
		{
			int nWidth;
			string szNumber;
			int nPos;


			// The width is split into DigitCount+1 equal columns, and the last column holds the
			// labels. For example, Width 206, Border 3 and 3 digits give 200/4 = 50.
			nWidth = (Size.Width - 2 * nBorder) / (nDigitCount+1);

			int nLeft = nBorder;

			// Prepare the number
			szNumber = lfValue.ToString();
			nPos = 0;


			// Set digits
			for (int i = 0; i < nDigitCount; i++)
			{
				SevenSegmentDigit segment = Controls[i] as SevenSegmentDigit;
				segment.Location = new Point (nLeft, nBorder);
				segment.Size = new Size(nWidth, Size.Height -2 * nBorder);

				if (nSegWidth > 0)
				{
					segment.LineWidth = nSegWidth;
				}
				else
				{
					// Automatic thickness is a tenth of the digit width, so a 50-pixel digit gets
					// 5.
					segment.LineWidth = segment.Size.Width / 10;
				}
				
				// Check if a number is left
				if (nPos >= szNumber.Length)
				{
					// Padding digits never show a dot.
					segment.Digit = '0';
					segment.DrawDot = false;
				}
				else
				{
					// Each character fills one digit, and a following '.' or ',' is folded into
					// that digit's dot instead of taking a digit of its own. For example, "1.5" on
					// 3 digits shows '1' with a dot, then '5', then a padding '0'. Characters past
					// the last digit are not shown.
					segment.Digit = szNumber[nPos++];
					segment.DrawDot = false;
					// Check for dot
					if (nPos < szNumber.Length)
					{
						if (szNumber[nPos] == '.' || szNumber[nPos] == ',')
						{
							nPos++;
							segment.DrawDot = true;
						}
					}
				}
				segment.Invalidate();
				nLeft += nWidth;
			}

			labelUnit.Location = new Point(nLeft, nBorder);
			labelAdditional.Location = new Point(nLeft, nBorder + (Size.Height - 2 * nBorder) / 2);
			// Both labels are half the inner height tall and one column plus twice the border
			// wide.
			labelUnit.Size = labelAdditional.Size = new Size(nWidth + 2 * nBorder, (Size.Height - 2 * nBorder) / 2);

			labelUnit.Text = szUnit;
			// The font shrinks as the text gets longer, and Math.Max keeps an empty text from
			// dividing by zero. For example, a 50-pixel column with "Hz" gives 50/1.2/2, about
			// 20.8 points.
			labelUnit.Font = new Font("Microsoft Sans Serif", (float)(nWidth/1.2 / Math.Max(1, labelUnit.Text.Length)));

			labelAdditional.Text = "RMS";
			labelAdditional.Font = new Font("Microsoft Sans Serif", (float)(nWidth/1.2 / Math.Max(1, labelAdditional.Text.Length)));

			labelUnit.Invalidate();
			labelAdditional.Invalidate();

			base.OnPaint (e);
		}

		protected override void OnResize(EventArgs e)
		{
			// Invalidating makes OnPaint run the layout again for the new size.
			Invalidate();
			base.OnResize (e);
		}

		#endregion
	}
}
