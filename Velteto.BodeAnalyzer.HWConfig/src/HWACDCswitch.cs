/*
 * Draws a two-position switch bound to an enum-typed property and toggles that property on click.
 * The constructor reads the enum's names, and UpdateValue reads the property's current value into
 * mCurrentSwitchPos as one of those names. OnPaint draws the symbol from that name. Element_Click
 * flips the name, writes it back through the property's converter, pushes status downstream and
 * asks the parent panel to repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.HWConfig
{
  public class HWACDCSwitch : HWBaseElement
  {
    private string mCurrentSwitchPos;
    /// <summary>
    /// Names of the bound property's enum type as Enum.GetNames returns them; indexes 0 and 1 are
    /// the two switch positions.
    /// </summary>
    private string[] mSwitchStates;


    public HWACDCSwitch(System.ComponentModel.ICustomTypeDescriptor obj, string property,string resourceKey)
      : base(obj, property, resourceKey)
    {
      Size = new Size(50, 70);

      // The property type must be an enum with at least two names, since only indexes 0 and 1 are
      // used.
      mSwitchStates = Enum.GetNames(mPropDescriptor.PropertyType);

      UpdateValue();
    }

    public override void UpdateValue()
    {
      if(mPropDescriptor != null)
      {
        TypeDescriptorContext context = new TypeDescriptorContext(mPropDescriptor);
        mCurrentSwitchPos = mPropDescriptor.Converter.ConvertToString(context,
                                                                mPropDescriptor.GetValue(mObject));
      }

      base.UpdateValue();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      Graphics g = e.Graphics;
      int locx = Width / 2;

      Pen activePen = mPen;

      if (mElementStatus)
      {
        // The left branch is drawn in the active colour only while the first name is selected and
        // the element is active. Otherwise it uses the inactive colour; when the element is
        // inactive, mPen already carries that colour.
        if (mCurrentSwitchPos == mSwitchStates[0] && ElementStatus)
        {
          activePen = new Pen(HWBaseElement.ActiveColor, 1.0f);
        }
        else
        {
          activePen = new Pen(HWBaseElement.InActiveColor, 1.0f); 
        }
      }

      // With the 50-pixel width, locx is 25, so the label starts at x 27 below the symbol and the
      // dashed box sits at x 28, y 7, 15 by 36 pixels.
      e.Graphics.DrawString(mCurrentSwitchPos, mFont, mBrush, locx + 2, 52);
      Rectangle r = new Rectangle(locx + 3, 7, 15, 36);

      if (Enabled)
        e.Graphics.FillRectangle(SystemBrushes.Window, r);
      else
        e.Graphics.FillRectangle(SystemBrushes.Control, r);
      // mPen is used by every later stroke in this method, so the dash style is set only for the
      // box and put back to solid right after.
      mPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
      e.Graphics.DrawRectangle(mPen, r);
      mPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

      g.FillEllipse(mPen.Brush, locx - 2, 0, 4, 4);
      g.DrawArc(mPen, locx - 2, 0, 4, 3, 0, 360);
      g.DrawLine(activePen, locx - 2, 2, locx - 10, 2);
      g.DrawLine(activePen, locx - 10, 2, locx - 10, 23);
      g.DrawLine(activePen, locx - 3, 23, locx - 17, 23);
      g.DrawLine(activePen, locx - 3, 27, locx - 17, 27);
      g.DrawLine(activePen, locx - 10, 27, locx - 10, 48);
      g.DrawLine(activePen, locx - 2, 48, locx - 10, 48);

      g.DrawLine(mPen, locx + 2, 2, locx + 10, 2);
      g.DrawLine(mPen, locx + 10, 2, locx + 10, 13);
      g.DrawEllipse(mPen, locx + 8, 13, 4, 4);
      g.DrawEllipse(mPen, locx + 8, 33, 4, 4);
      g.DrawLine(mPen, locx + 10, 37, locx + 10, 48);
      g.DrawLine(mPen, locx + 2, 48, locx + 10, 48);

      g.FillEllipse(mPen.Brush, locx - 2, 46, 4, 4);
      g.DrawArc(mPen, locx - 2, 46, 4, 3, 0, 360);
      g.DrawLine(mPen, locx, 50, locx, Height - 1);

      // When the second name is selected, the blade is drawn straight between the contacts at y 17
      // and 33. Otherwise it is drawn slanted to x locx + 15.
      if (mCurrentSwitchPos == mSwitchStates[1])
        g.DrawLine(mPen, locx + 10, 17, locx + 10, 33);
      else
        g.DrawLine(mPen, locx + 10, 17, locx + 15, 33);
    }
        
    
    public override void Element_Click(Object sender, EventArgs e)
    {
      // Any value other than the first name switches to the first name, including a value beyond
      // the first two.
      if (mCurrentSwitchPos == mSwitchStates[0])
      {
        mCurrentSwitchPos = mSwitchStates[1];
      }
      else
      {
        mCurrentSwitchPos = mSwitchStates[0];
      }

      // The name is converted back to the enum value before it is written. UpdateStatus then
      // pushes the new state to downstream elements, and Parent.Invalidate repaints the panel so
      // its connectors and labels follow.
      Object newvalue = mPropDescriptor.Converter.ConvertFrom(mCurrentSwitchPos);
      mPropDescriptor.SetValue(mObject, newvalue);
      UpdateStatus();

        Parent.Invalidate();
    }







  }
}
