/*
 * Shows an output element with a level box bound to a named property of the given object. The
 * constructor finds that property by name, builds a level label, the text box and a caption label,
 * then loads the value. While any sweep flag is set, UpdateValue disables the box and shows a mode
 * word in place of the stored level. Pressing Enter in the box or leaving the element converts the
 * text back and stores it. Painting also syncs the controls' enabled state and draws a vertical
 * line ending in an arc.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.HWConfig
{
	/// <summary>
	/// Summary description for HWOutput.
	/// </summary>
	public class HWOutput : HWBaseElement
	{
		SelectTextBox mValueBoxLevel;
		Label mLabelLevel;
		
        Label mTextLabel;

		/// <summary>
		/// This class keeps its own reference to the object and to the descriptor found by name in
		/// the constructor. The level box reads and writes only through these two.
		/// </summary>
		ICustomTypeDescriptor mObjectLs;
		PropertyDescriptor mPropDescriptorLs;

		private string mValueShapedLevelText = "Shaped";
		string mValueLevelText = "Fixed";

		public HWOutput(ICustomTypeDescriptor obj, string propertyValue, string resourceKey) : base(obj, propertyValue, resourceKey)
		{
			mObjectLs = obj;
			
			PropertyDescriptorCollection propertyDescriptors;

			if(mObjectLs != null)
			{
				propertyDescriptors = mObjectLs.GetProperties();
				foreach(PropertyDescriptor pd in propertyDescriptors)
				{
					if(pd.Name == propertyValue)
					{
						mPropDescriptorLs = pd;
						break;
					}
				}
			
				// If obj has no property of that name, the constructor returns here. The size is
				// never set and no controls are created, so mValueBoxLevel stays null, which
				// OnPaint checks for.
				if(mPropDescriptorLs == null)
					return;
			}

			Size = new System.Drawing.Size(160, 80);

			System.Resources.ResourceManager rMan = new System.Resources.ResourceManager("Velteto.BodeAnalyzer.HWConfig.HWConfigRes", GetType().Assembly);

			mLabelLevel = new Label();
			mLabelLevel.Text = rMan.GetString ("level");
			mLabelLevel.Size = new Size(45, 18);
			mLabelLevel.TextAlign = ContentAlignment.MiddleRight;
			mLabelLevel.Location = new Point(0, 0);

			mValueBoxLevel = new SelectTextBox();
			mValueBoxLevel.Size = new System.Drawing.Size(70, 18);
			mValueBoxLevel.Location = new Point(0, 18);
            mValueBoxLevel.AcceptsReturn = true;
            mValueBoxLevel.KeyPress += new KeyPressEventHandler(OnKeyPress);
			
            
            
            mTextLabel = new Label();
            mTextLabel.Text = Text;
            mTextLabel.Size = new System.Drawing.Size(70, 18);
            mTextLabel.Location = new Point(50, 60);
            mTextLabel.TextAlign = ContentAlignment.MiddleCenter;

			// Loads the stored level before the controls are added. With a null obj no descriptor
			// is found, so the box stays empty.
			UpdateValue();

			Controls.Add(mLabelLevel);
			Controls.Add(mValueBoxLevel);
            Controls.Add(mTextLabel);
		}

		

		public override void UpdateValue()
		{
			if(mPropDescriptorLs != null)
			{	
				try
				{
					TypeDescriptorContext typeDesContextLs = new TypeDescriptorContext(mPropDescriptorLs);

					string valueLs = mPropDescriptorLs.Converter.ConvertToString(typeDesContextLs, mPropDescriptorLs.GetValue(mObjectLs));

					// In any sweep mode the box is disabled and shows one of two fixed words,
					// chosen by UseShapedLevel, instead of the stored level.
					if(IsSweep || IsSweepExternalCoupler || IsSweepImpAdapters)
					{
						mValueBoxLevel.Enabled = false;
						mValueBoxLevel.Text = (UseShapedLevel ? mValueShapedLevelText : mValueLevelText);
					}
					else
						mValueBoxLevel.Text = valueLs;
						
				}
				catch(Exception exc)
				{
					string str = exc.Message;
				}
					
			}

			base.UpdateValue ();
		}
		
		//set new property value by entry in text box
		bool SetPropertyValueSave(bool bForceUpdate)
		{
			if(mPropDescriptor != null)
			{
				TypeDescriptorContext typeDesContext = new TypeDescriptorContext(mPropDescriptor);
			
				try
				{
					object valueRs = mPropDescriptor.Converter.ConvertFromString(typeDesContext, mValueBoxLevel.Text);
					mPropDescriptor.SetValue(mObject, valueRs);
					UpdateValue();
				}
				catch(System.FormatException)
				{
					if(bForceUpdate)
						UpdateValue();
					return false;
				}
			}
			return true;
		}

		//set new property value by entry in text box
		bool SetPropertyValue(bool bForceUpdate)
		{
			if(mPropDescriptorLs != null)
			{
				TypeDescriptorContext typeDesContextLs = new TypeDescriptorContext(mPropDescriptorLs);
				
				try
				{
					// If the converter cannot parse the text it throws FormatException, and the
					// method returns false. Only when forced does UpdateValue put the stored value
					// back into the box.
					object valueLs = mPropDescriptorLs.Converter.ConvertFromString(typeDesContextLs, mValueBoxLevel.Text);
					mPropDescriptorLs.SetValue(mObjectLs, valueLs);
					UpdateValue();
				}
				catch(System.FormatException)
				{
					if(bForceUpdate)
						UpdateValue();
					return false;
				}
			}
			return true;
		}

		protected override void OnLeave(EventArgs e)
		{
			// Leaving forces a refresh, so unparsable text is replaced by the stored value.
			SetPropertyValue(true);
		}

		protected void OnKeyPress(object nonesense, KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r')
			{
				// Handled is true only when the value was stored, which swallows the Enter. On a
				// parse failure the key stays unhandled and the typed text is left for correction.
				e.Handled = SetPropertyValue(false);
			}
			else
				base.OnKeyPress(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

            if (mValueBoxLevel != null)
            {
                // Repeats the sweep check on every paint, so the box stays disabled in sweep modes
                // even when ElementStatus is true.
                if (IsSweep || IsSweepExternalCoupler || IsSweepImpAdapters)
                {
                    mValueBoxLevel.Enabled = false;
                }
                else
                {
                    mValueBoxLevel.Enabled = ElementStatus;
                }
                mLabelLevel.Enabled = ElementStatus;
            }

			// Draws a centre line down to y=50, then the top half of a 10-pixel circle starting at
			// y=51.
			e.Graphics.DrawLine(mPen, Width/2, 0, Width/2, 50);
			e.Graphics.DrawArc(mPen, Width/2-5, 51, 10, 10, 180, 180);
		}
	}
}
