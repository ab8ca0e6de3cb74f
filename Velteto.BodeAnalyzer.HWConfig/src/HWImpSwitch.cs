/*
 * Shows an enum-valued property as a two-position switch element. The constructor takes the enum's
 * member names as the switch states, and UpdateValue reads the current value as a string through
 * the property's converter. Painting draws the switch on whichever side has an input connector,
 * with the blade tilted when the value equals the second name. A click flips between the first two
 * names, writes the converted value back to the object and asks the parent to repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.HWConfig
{
	public class HWImpSwitch : HWBaseElement
	{
		string mCurrentSwitchPos;
        string[] mSwitchStates;

        public HWImpSwitch(ICustomTypeDescriptor obj, string property, string resourceKey) : base(obj, property, resourceKey)
		{
            Size = new System.Drawing.Size(75, 50);

            // Enum.GetNames throws if the property type is not an enum. The code reads indexes 0
            // and 1, so the enum needs at least two members.
            mSwitchStates = Enum.GetNames(mPropDescriptor.PropertyType);

			UpdateValue();
		}

	
		public override void UpdateValue()
		{
			if(mPropDescriptor != null)
			{
				TypeDescriptorContext typeDesContext = new TypeDescriptorContext(mPropDescriptor);

				// The string is compared with the enum names by value, so it matches a position
				// only when the converter returns the plain member name.
				mCurrentSwitchPos = mPropDescriptor.Converter.ConvertToString(typeDesContext, mPropDescriptor.GetValue(mObject));
			}

			base.UpdateValue();
		}
	
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			Graphics g = e.Graphics;

            Pen pen = mPen;

            // When the element is active, the pen takes the active colour only in the first
            // position and the inactive colour otherwise. When the element is inactive, mPen is
            // kept.
            if(mElementStatus)
            {
                if ((mCurrentSwitchPos == mSwitchStates[0]) && mElementStatus)
                {
                    pen = new Pen(ActiveColor, 1);
                }
                else
                {
                    pen = new Pen(InActiveColor, 1);
                }
            }


			//if input connector right side, draw complete input layout @ right side
			if(mConRight.Count > 0)
			{
				// Input positions are in parent coordinates, so subtracting this control's
				// Location.Y gives the row inside the control. Example: an input at Y=130 on a
				// control at Y=100 gives y0=30.
				Point tmp = mInputs[mConRight[0]].Position;
				int y0 = tmp.Y - Location.Y;

				
				g.DrawString(Text, mFont, pen.Brush, 7, (y0-20));

				Rectangle r = new Rectangle(35, y0 - 9, 30, 15);
				if(Enabled)
					e.Graphics.FillRectangle(SystemBrushes.Window, r);
				else
					e.Graphics.FillRectangle(SystemBrushes.Control, r);

				// The dash style applies only to the box outline and is reset at once, because
				// mPen also draws the contacts and blade below.
				mPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				e.Graphics.DrawRectangle(mPen, r);
				mPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

				// Draws a short bar at the left edge, a lead to x=10, then a 20 by 10 box from
				// x=10 to x=30 centred on y0.
				g.DrawLine(pen, 1, y0-5, 1, y0+5);
				g.DrawLine(pen, 1, y0, 10, y0);

				g.DrawLine(pen, 10, y0-5, 10, y0+5);
				g.DrawLine(pen, 10, y0-5, 30, y0-5);
				g.DrawLine(pen, 10, y0+5, 30, y0+5);
				g.DrawLine(pen, 30, y0-5, 30, y0+5);

				g.DrawLine(pen, 30, y0, 40, y0);

				// Two 4-pixel contacts sit at x=40 and x=55. The blade runs from 55 to 44, 6
				// pixels up in the second position and flat otherwise.
				g.DrawEllipse(mPen, 40, y0-2, 4, 4);
				g.DrawEllipse(mPen, 55, y0-2, 4, 4);

				g.DrawLine(mPen, 59, y0, Width, y0);

				if(mCurrentSwitchPos == mSwitchStates[1])
                    g.DrawLine(mPen, 55, y0, 44, y0-6);
				else
					g.DrawLine(mPen, 55, y0, 44, y0);
			}

			//if input connnector left side, draw complete input layout @ left side
			else if(mConLeft.Count > 0)
			{
				// Mirror of the right-side layout, with every x measured back from Width.
				Point tmp = mInputs[mConLeft[0]].Position;
				int y0 = tmp.Y - Location.Y;

				g.DrawString(Text, mFont, pen.Brush, Width-30, (y0-20));

				Rectangle r = new Rectangle(Width-63, y0 - 9, 28, 15);
				if(Enabled)
					e.Graphics.FillRectangle(SystemBrushes.Window, r);
				else
					e.Graphics.FillRectangle(SystemBrushes.Control, r);

				mPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				e.Graphics.DrawRectangle(mPen, r);
				mPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

				g.DrawLine(pen, Width-1, y0-5, Width-1, y0+5);
				g.DrawLine(pen, Width-1, y0, Width-10, y0);

				g.DrawLine(pen, Width-10, y0-5, Width-10, y0+5);
				g.DrawLine(pen, Width-10, y0-5, Width-30, y0-5);
				g.DrawLine(pen, Width-10, y0+5, Width-30, y0+5);
				g.DrawLine(pen, Width-30, y0-5, Width-30, y0+5);

				g.DrawLine(pen, Width-30, y0, Width-40, y0);

				g.DrawEllipse(mPen, Width-44, y0-2, 4, 4);
				g.DrawEllipse(mPen, Width-59, y0-2, 4, 4);
				g.DrawLine(mPen, Width-59, y0, 0, y0);

				if(mCurrentSwitchPos == mSwitchStates[1])
					g.DrawLine(mPen, Width-54, y0, Width-44, y0-6);
				else
					g.DrawLine(mPen, Width-54, y0, Width-44, y0);
			}
		}

		/// <summary>
		/// Overriden Method
		/// </summary>
		public override void Element_Click(object sender, EventArgs e)
		{
			//toggle output state
			if(mCurrentSwitchPos == mSwitchStates[0])
				mCurrentSwitchPos = mSwitchStates[1];
			else
				mCurrentSwitchPos = mSwitchStates[0];

		
			// After the toggle above, ConvertFrom turns the chosen name back into an enum value
			// before it is stored on the object.
			object objectValue = mPropDescriptor.Converter.ConvertFrom(mCurrentSwitchPos);

			mPropDescriptor.SetValue(mObject, objectValue);
			// mCurrentSwitchPos already holds the new position, so the next paint draws it without
			// another UpdateValue call.
			UpdateStatus();
			//update structure view
			Parent.Invalidate();
		}


	}
}
