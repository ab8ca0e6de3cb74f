/*
 * Shows a number on a row of SevenSegmentDigit child controls, followed by two stacked labels for
 * the unit and a fixed caption. DigitCount rebuilds the children, and Value and Unit store their
 * field and refresh. OnPaint then lays out every child from the current size and feeds the
 * number's characters into the digits from the left. A decimal separator that follows a character
 * becomes that digit's dot. Resizing invalidates so the layout is recomputed.
 */
using System;



using System.Windows.Forms;

using System.Drawing;



namespace Velteto.BodeAnalyzer.Controls

{
    public class SevenSegmentDisplay : Control

    {

        int nDigitCount;

        int nSegWidth;

        int nBorder;

        double lfValue;

        String szUnit; 



        private Label labelUnit;

        private Label labelAdditional;



        public SevenSegmentDisplay()

        {

            nBorder = 3;

            // Set through the property, so the digit and label children exist before the first
            // paint.
            DigitCount = 3;

            // Zero means OnPaint uses a tenth of each digit's width as its line width.
            nSegWidth = 0;

            lfValue = 0;

        }

        #region Properties

        public int DigitCount

        {

            get

            {

                return nDigitCount;

            }

            set

            {

                // Children are cleared and added in order, so the first DigitCount controls are
                // the digits that OnPaint reads by index.
                Controls.Clear();

                nDigitCount = value;

                for (int i = 0; i < nDigitCount; i++)

                {

                    Controls.Add(new SevenSegmentDigit());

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

            get

            {

                return lfValue;

            }

            set

            {

                lfValue = value;

                Refresh();

            }

        }



        public string Unit

        {

            get

            {

                return szUnit;

            }

            set

            {

                szUnit = value;

                Refresh();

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



        public int Border

        {

            get

            {

                return nBorder;

            }

            set

            {

                nBorder = value;

            }

        }

        #endregion 



        protected override void OnPaint(PaintEventArgs e)

        {

            // The inner width is split into DigitCount + 1 equal columns, the last for the labels.
            // Width 206 with border 3 and 4 digits gives 200 / 5 = 40 pixels each.
            int nWidth = (Size.Width - 2 * nBorder) / (nDigitCount + 1);

            int nR = nBorder;



            // Formatted with the current culture, so the separator may be '.' or ','; both are
            // checked below.
            string szValue = lfValue.ToString();





            int iValue = 0;

			for (int i = 0; i < nDigitCount; ++i)

            {

                SevenSegmentDigit sd = Controls[i] as SevenSegmentDigit;

				sd.Location = new Point(nR, nBorder);

                sd.Size = new Size(nWidth, (Size.Height - 2 * nBorder));



                if (nSegWidth > 0)

                {

                    sd.LineWidth = nSegWidth;

                }

                else

                {

                    sd.LineWidth = sd.Size.Width / 10;

                }



                // Once the text runs out, the remaining digits show '0'. For 1.5 in three digits
                // the display reads 1 with a dot, then 5, then 0. Characters beyond the last digit
                // are not shown.
                if (iValue >= szValue.Length)

                {

                    sd.Digit = '0';

                    sd.DrawDot = false;

                }

                else

                {

                    sd.Digit = szValue[iValue++];

                    if (iValue < szValue.Length)

                    {

                        if ( szValue[iValue] == '.' || szValue[iValue] == ',')

                        {

                            iValue++;

                            sd.DrawDot = true;

                        }

                        else

                        {

                            sd.DrawDot = false;

                        }

                    }

                    else

                    {

                        sd.DrawDot = false;

                    }

                }



				sd.Invalidate();

				nR += nWidth;

            }



			labelUnit.Location = new Point(nR, nBorder);
			labelAdditional.Location = new Point(nR, nBorder + (Size.Height - 2 * nBorder) / 2 );

			// Each label takes half the inner height.
			labelUnit.Size = labelAdditional.Size = new Size(nWidth + 2 * nBorder, (Size.Height - 2 * nBorder) / 2);



			labelUnit.Text = szUnit;

            // The font shrinks with text length to fit the column: a 40-pixel column with unit
            // "mV" gives 40 / 1.2 / 2 ≈ 16.7 points. Empty text counts as length 1.
            labelUnit.Font = new Font("Microsoft Sans Serif", (float)(nWidth / 1.2 / Math.Max(1, labelUnit.Text.Length)));

            labelAdditional.Text = "RMS";

            labelAdditional.Font = new Font("Microsoft Sans Serif", (float)(nWidth / 1.2 / Math.Max(1, labelAdditional.Text.Length)));

            

            labelUnit.Invalidate();

            labelAdditional.Invalidate();



            base.OnPaint(e);

        }



        protected override void OnResize(EventArgs e)

        {

            Invalidate();

            base.OnResize(e);

        }



    }



}
