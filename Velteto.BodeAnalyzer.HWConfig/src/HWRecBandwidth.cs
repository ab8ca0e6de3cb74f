/*
 * Shows a receiver bandwidth element with three parts stacked top to bottom: a drop-down bound to
 * the element's own property, an editable DUT delay box and a read-only measurement period label.
 * The constructor places each control below the previous one using a running vertical offset, then
 * sets the height to the total. The list is filled from the property converter's standard values.
 * The other two properties are found on the same object by the fixed names "DUTDelay" and
 * "MeasurementPeriod". UpdateValue pushes all three values into the controls; picking from the
 * list, pressing Enter or leaving the element writes values back.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.HWConfig
{
    public class HWRecBandwidth : HWBaseElement
    {
        SelectTextBox mTextBoxDUTDelay;
        ComboBox mComboBoxBandwidth;
        Label mLabelBandW;
        Label mLabelDUTdelay;
        Label mLabelMeasurementPeriod;
        Label mLabelValueMeasurementPeriod;
        
        PropertyDescriptor mPropDescriptorDUTdelay;
        PropertyDescriptor mPropDescriptorMeasurementPeriod;

        public HWRecBandwidth(ICustomTypeDescriptor obj, string property, string resourceKey)
            : base(obj, property, resourceKey)
        {
            System.Resources.ResourceManager rMan = new System.Resources.ResourceManager("Velteto.BodeAnalyzer.HWConfig.HWConfigRes", GetType().Assembly);

            Size = new System.Drawing.Size(90, 150);

            // verticalLocation is the top of the next control. defaultVerticalOffset separates a
            // label from its control, and offset separates one group from the next. Example: if
            // the first label reports height 30, the combo box goes to y=32.
            int verticalLocation = 0;
            int defaultVerticalOffset = 2;
            int offset = 4;

            mLabelBandW = new Label();
            mLabelBandW.Text = rMan.GetString("bandwidth2");
            mLabelBandW.Size = new Size(90, 30);
            // Setting AutoSize after Size lets the label fit its text, so the height read below
            // may differ from 30.
            mLabelBandW.AutoSize = true;
            mLabelBandW.Location = new Point(0, verticalLocation);

            verticalLocation += mLabelBandW.Size.Height + defaultVerticalOffset;

            mComboBoxBandwidth = new ComboBox();
            mComboBoxBandwidth.Size = new Size(78, 18);
            mComboBoxBandwidth.Location = new Point(1, verticalLocation);
            // DropDownList lets the user pick only listed entries; typed text is not possible.
            mComboBoxBandwidth.DropDownStyle = ComboBoxStyle.DropDownList;

            verticalLocation += mComboBoxBandwidth.Size.Height + offset;

            mLabelDUTdelay = new Label();
            mLabelDUTdelay.Text = rMan.GetString("DUTDelay");
            mLabelDUTdelay.Size = new Size(80, 20);
            mLabelDUTdelay.TextAlign = ContentAlignment.BottomLeft;

            mLabelDUTdelay.Location = new Point(0, verticalLocation);
            verticalLocation += mLabelDUTdelay.Size.Height + defaultVerticalOffset;

            mTextBoxDUTDelay = new SelectTextBox();
            mTextBoxDUTDelay.Size = new System.Drawing.Size(78, 18);
            mTextBoxDUTDelay.Location = new Point(1, verticalLocation);
            mTextBoxDUTDelay.AcceptsReturn = true;
            mTextBoxDUTDelay.KeyPress += new KeyPressEventHandler(OnKeyPress);

            verticalLocation += mTextBoxDUTDelay.Size.Height + offset;


            mLabelMeasurementPeriod = new Label();
            mLabelMeasurementPeriod.Text = rMan.GetString("MeasurementPeriod2");
            mLabelMeasurementPeriod.AutoSize = true;
            mLabelMeasurementPeriod.TextAlign = ContentAlignment.TopLeft;
            mLabelMeasurementPeriod.Location = new Point(0, verticalLocation);

            // No gap is added here, so the value label sits directly under its caption.
            verticalLocation += mLabelMeasurementPeriod.Size.Height;
                        
            mLabelValueMeasurementPeriod = new Label();
            mLabelValueMeasurementPeriod.Size = new Size(80, 20);
            mLabelValueMeasurementPeriod.TextAlign = ContentAlignment.BottomLeft;
            mLabelValueMeasurementPeriod.Location = new Point(0, verticalLocation);

            verticalLocation += mLabelValueMeasurementPeriod.Size.Height;

            // Replaces the initial 150 height with the stacked total; the width stays 90.
            Size = new Size(Size.Width, verticalLocation);

            // FillList uses only the base descriptor and selects the first entry. This happens
            // before the change handler is attached, so the initial selection writes nothing back.
            FillList();

            if (mObject != null)
            {
                PropertyDescriptorCollection propertyDescriptors = mObject.GetProperties();
                foreach (PropertyDescriptor pd in propertyDescriptors)
                {
                    if (pd.Name == "DUTDelay")
                    {
                        mPropDescriptorDUTdelay = pd;
                        break;
                    }
                }

                // If obj has no DUTDelay property, the constructor stops here. UpdateValue, the
                // handler hookup and every Controls.Add are skipped, so the element shows no child
                // controls.
                if (mPropDescriptorDUTdelay == null)
                    return;
            }

            if (mObject != null)
            {
                PropertyDescriptorCollection propertyDescriptors = mObject.GetProperties();
                foreach (PropertyDescriptor pd in propertyDescriptors)
                {
                    if (pd.Name == "MeasurementPeriod")
                    {
                        mPropDescriptorMeasurementPeriod = pd;
                        break;
                    }
                }

                // The same early stop applies when MeasurementPeriod is missing; nothing is added
                // even though the DUTDelay descriptor was found.
                if (mPropDescriptorMeasurementPeriod == null)
                    return;
            }

            UpdateValue();
            // The handler is attached only after UpdateValue has set the list from the stored
            // value, so the initial load does not write that value back.
            mComboBoxBandwidth.SelectedIndexChanged += new System.EventHandler(OnIndexChanged);

            Controls.Add(mLabelBandW);
            Controls.Add(mComboBoxBandwidth);

            Controls.Add(mLabelDUTdelay);
            Controls.Add(mTextBoxDUTDelay);

            Controls.Add(mLabelMeasurementPeriod);
            Controls.Add(mLabelValueMeasurementPeriod);


        }

        //fill combo box with given values
        public void FillList()
        {
            if (mPropDescriptor != null)
            {
                // Standard values are requested with a null context, and each entry is listed by
                // its ToString text. Setting SelectedIndex to 0 throws if the collection was
                // empty.
                TypeConverter.StandardValuesCollection scColl = mPropDescriptor.Converter.GetStandardValues(null);

                foreach (object value in scColl)
                {
                    mComboBoxBandwidth.Items.Add(value.ToString());
                }

                mComboBoxBandwidth.SelectedIndex = 0;
            }
        }
     
        public override void UpdateValue()
        {
            if(mPropDescriptor != null)
            {	
                TypeDescriptorContext typeDesContext = new TypeDescriptorContext(mPropDescriptor);
			
                string value = mPropDescriptor.Converter.ConvertToString(typeDesContext, mPropDescriptor.GetValue(mObject));
            
                // Setting Text on a DropDownList selects the entry with matching text, so the
                // converter's string should match one of the texts added by FillList.
                mComboBoxBandwidth.Text = value;	            
            }

            if (mPropDescriptorDUTdelay != null)
            {
                TypeDescriptorContext typeDesContextDUTdelay = new TypeDescriptorContext(mPropDescriptorDUTdelay);

                string valueDUTdelay = mPropDescriptorDUTdelay.Converter.ConvertToString(typeDesContextDUTdelay, mPropDescriptorDUTdelay.GetValue(mObject));

                mTextBoxDUTDelay.Text = valueDUTdelay;	
                
            }

            if (mPropDescriptorMeasurementPeriod != null)
            {
                TypeDescriptorContext typeDesContextMeasurementPeriod = new TypeDescriptorContext(mPropDescriptorMeasurementPeriod);

                string valueMeasurementPeriod = mPropDescriptorMeasurementPeriod.Converter.ConvertToString(
                    typeDesContextMeasurementPeriod, mPropDescriptorMeasurementPeriod.GetValue(mObject));

                // The period is only displayed; this class never writes it back.
                mLabelValueMeasurementPeriod.Text = valueMeasurementPeriod;
            }
            
            base.UpdateValue();
        }

        protected void OnIndexChanged(object sender, System.EventArgs e)
        {
            // ConvertFrom parses the selected text back into the property type. UpdateValue then
            // refreshes all three controls, which also replaces any unsaved text in the delay box
            // with the stored delay.
            object value = mPropDescriptor.Converter.ConvertFrom(mComboBoxBandwidth.Text);
            mPropDescriptor.SetValue(mObject, value);

            UpdateValue();
        }

        //set new property value by entry in text box
        bool SetPropertyValueDUTdelay(bool bForceUpdate)
        {
            if (mPropDescriptorDUTdelay != null)
            {
                TypeDescriptorContext typeDesContextDUTdelay = new TypeDescriptorContext(mPropDescriptorDUTdelay);

                try
                {
                    // Unparsable text throws FormatException and the method returns false. Only
                    // when forced does UpdateValue restore the stored delay in the box.
                    object valueLs = mPropDescriptorDUTdelay.Converter.ConvertFromString(typeDesContextDUTdelay, mTextBoxDUTDelay.Text);
                    mPropDescriptorDUTdelay.SetValue(mObject, valueLs);
                    UpdateValue();
                }
                catch (System.FormatException)
                {
                    if (bForceUpdate)
                        UpdateValue();
                    return false;
                }
            }
            return true;
        }

        protected override void OnLeave(EventArgs e)
        {
            // Leaving the element forces a refresh, so invalid delay text is replaced by the
            // stored value.
            SetPropertyValueDUTdelay(true);
        }

        protected void OnKeyPress(object nonesense, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // Handled is true only after a successful store, swallowing the Enter. On failure
                // the typed text is kept for correction.
                e.Handled = SetPropertyValueDUTdelay(false);
            }
            else
                base.OnKeyPress(e);
        }
	
    }
}
