/*
 * Shows a labelled drop-down for a property whose type converter offers standard values, and
 * writes the chosen value back to the property. FillList loads those values as strings once, at
 * construction. UpdateValue selects the current value; while IsSweepImpAdapters is set, it instead
 * hides the list behind a disabled text box reading Auto. OnIndexChanged converts the selected
 * text back and sets the property.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.HWConfig
{
  public class HWAttn : HWBaseElement
  {
    private const string mValueAutoText = "Auto";

    private ComboBox mValueBox;
    private TextBox mValueText;
    private Label mTextLabel;

    public HWAttn(ICustomTypeDescriptor obj, string property, string resourceKey)
      : base(obj, property, resourceKey)
    {
      this.Size = new Size(70, 45);

      mValueBox = new ComboBox();
      mValueBox.Size = new Size(56, 18);
      mValueBox.Location = new Point(7, 18);
      mValueBox.DropDownStyle = ComboBoxStyle.DropDownList;
      mValueBox.SelectedIndexChanged += new EventHandler(OnIndexChanged);
      this.Controls.Add(mValueBox);

      mValueText = new TextBox();
      // The text box takes the combo box's size and place, so UpdateValue shows exactly one of the
      // two at a time.
      mValueText.Size = new Size(mValueBox.Size.Width, mValueBox.Size.Height);
      mValueText.Location = new Point(mValueBox.Location.X, mValueBox.Location.Y);
      this.Controls.Add(mValueText);

      mTextLabel = new Label();
      mTextLabel.Size = new Size(56, 18);
      mTextLabel.Location = new Point(7, 1);
      mTextLabel.TextAlign = ContentAlignment.MiddleCenter;
      mTextLabel.Text = Text;
      this.Controls.Add(mTextLabel);

      FillList();

      UpdateValue();
    }

    public void FillList()
    {
      if(mPropDescriptor != null)
      {
        // The converter must supply standard values; null entries are skipped and the rest are
        // added as their ToString text.
        TypeConverter.StandardValuesCollection vals = (TypeConverter.StandardValuesCollection)mPropDescriptor.Converter.GetStandardValues();
        foreach (object val in vals)
        {
          if (val != null)
            mValueBox.Items.Add(val.ToString());
        }
      }
    }

    public override void UpdateValue()
    {
      if(mPropDescriptor != null)
      {
        TypeDescriptorContext context = new TypeDescriptorContext(mPropDescriptor);
        string selectedValString = mPropDescriptor.Converter.ConvertToString(context,
                                                                mPropDescriptor.GetValue(mObject));
        if(IsSweepImpAdapters)
        {
          mValueBox.Visible = false;
          mValueText.Visible = true;
          mValueText.Enabled = false;
          mValueText.Text = mValueAutoText;
        }
        else
        {
          mValueText.Visible = false;
          mValueBox.Visible = true;
          // With the drop-down list style, setting Text selects the item whose text matches the
          // converted value.
          mValueBox.Text = selectedValString;
        }
      }

      base.UpdateValue();
    }


    protected void OnIndexChanged(object sender, EventArgs e)
    {
      // The combo text is converted back to the property's type. UpdateStatus is not called here,
      // so downstream elements keep their status.
      Object newvalue = mPropDescriptor.Converter.ConvertFrom(mValueBox.Text);
      mPropDescriptor.SetValue(mObject, newvalue);
      Update();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
      e.Graphics.DrawRectangle(mPen, rect);

    }
  }
}
