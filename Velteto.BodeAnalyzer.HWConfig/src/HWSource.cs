/*
 * A diagram element for a signal source, bound through property descriptors to a settings object.
 * One boolean property switches the source on and off, a second property holds the source value
 * edited in a text box, and an optional "Source1State" property holds the Auto/On/Off mode chosen
 * with three radio buttons. UpdateValue copies all three properties into the controls, and shows
 * "Sweep" instead of the value while a sweep flag is set. Pressing Enter or leaving the control
 * parses the box text and writes it back. The radio buttons write the state and on/off properties,
 * then refresh the element, its status and the parent panel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Device.Setup;


namespace Velteto.BodeAnalyzer.HWConfig
{
    public class HWSource : HWBaseElement
    {
        /// <summary>
        /// The state property is found by this fixed name rather than by a constructor argument, so
        /// an object without a property of this name leaves the radio buttons unbound.
        /// </summary>
        const string cPropertyNameForState = "Source1State";

        private PropertyDescriptor mPropertyDescriptorValue;
        private PropertyDescriptor mPropertyDescriptorValueForState;

        private SelectTextBox mValueBox;

        /// <summary>
        /// Shown in the box during a sweep; SetPropertyValue compares against it so this
        /// placeholder is never parsed and written back as a value.
        /// </summary>
        private string mValueSweepText = "Sweep";

        private RadioButton mRadioButtonAuto;
        private RadioButton mRadioButtonOn;
        private RadioButton mRadioButtonOff;

        public delegate void OnUpdateValuePerformedDelegate(object sender);
        // This Event can be used for Gui Updates if a Value change in the Harware can not be
        // seen in the Box itselfe.
        public event OnUpdateValuePerformedDelegate OnUpdateValuePerformed;
        /// <summary>
        /// Called from UpdateValue only outside sweep mode, just before the box text is set.
        /// </summary>
        private void FireOnUpdateValuePerformed(object sender)
        {
            if (OnUpdateValuePerformed != null)
                OnUpdateValuePerformed(sender);
        }

        /// <summary>
        /// Builds the controls with On preselected, then looks up the value property by
        /// propertyValue and the state property by its fixed name. If the object is non-null but
        /// lacks the value property, the constructor returns early: UpdateValue is not called and
        /// none of the child controls are added.
        /// </summary>
        public HWSource(ICustomTypeDescriptor obj, string propertyOnOff, string propertyValue, string resourceKey)
            : base(obj, propertyOnOff, resourceKey)
        {
            this.Size = new System.Drawing.Size(140, 65);
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

            mValueBox = new SelectTextBox();
            mValueBox.Size = new System.Drawing.Size(80, 20);
            // Lets Enter reach OnKeyPress as a key press, where it commits the value.
            mValueBox.AcceptsReturn = true;
            mValueBox.KeyPress += OnKeyPress;

            // The radio buttons sit in a column at x=90, 15 pixels apart (y=6, 21, 36), to the
            // right of the 80-pixel value box.
            mRadioButtonAuto = new System.Windows.Forms.RadioButton();
            mRadioButtonAuto.AutoSize = true;
            mRadioButtonAuto.Location = new System.Drawing.Point(90, 6);
            mRadioButtonAuto.Name = "radioButton1";
            mRadioButtonAuto.TabIndex = 0;
            mRadioButtonAuto.TabStop = true;
            mRadioButtonAuto.Text = "Auto";
            mRadioButtonAuto.UseVisualStyleBackColor = true;

            mRadioButtonOn = new System.Windows.Forms.RadioButton();
            mRadioButtonOn.AutoSize = true;
            mRadioButtonOn.Location = new System.Drawing.Point(90, 21);
            mRadioButtonOn.Name = "radioButton2";
            mRadioButtonOn.TabIndex = 0;
            mRadioButtonOn.TabStop = true;
            mRadioButtonOn.Text = "On";
            mRadioButtonOn.UseVisualStyleBackColor = true;

            mRadioButtonOff = new System.Windows.Forms.RadioButton();
            mRadioButtonOff.AutoSize = true;
            mRadioButtonOff.Location = new System.Drawing.Point(90, 36);
            mRadioButtonOff.Name = "radioButton3";
            mRadioButtonOff.TabIndex = 0;
            mRadioButtonOff.TabStop = true;
            mRadioButtonOff.Text = "Off";
            mRadioButtonOff.UseVisualStyleBackColor = true;

            mRadioButtonAuto.Click += new System.EventHandler(this.AutoButton_Click);
            mRadioButtonOn.Click += new System.EventHandler(this.OnButton_Click);
            mRadioButtonOff.Click += new System.EventHandler(this.OffButton_Click);
            
            mRadioButtonOff.Checked = false;
            mRadioButtonAuto.Checked = false;
            mRadioButtonOn.Checked = true;

            if (mObject != null)
            {
                PropertyDescriptorCollection pdc = mObject.GetProperties();
                foreach (PropertyDescriptor pd in pdc)
                {
                    if (pd.Name == propertyValue)
                    {
                        mPropertyDescriptorValue = pd;
                    }
                    if (pd.Name == cPropertyNameForState)
                    {
                        mPropertyDescriptorValueForState = pd;
                    }
                }
                if (mPropertyDescriptorValue == null) return;
            }
            this.UpdateValue();
            this.Controls.Add(mValueBox);

            this.Controls.Add(this.mRadioButtonAuto);
            this.Controls.Add(this.mRadioButtonOn);
            this.Controls.Add(this.mRadioButtonOff);
        }

        /// <summary>
        /// Reads the on/off property into ElementStatus, and the value box is enabled only while it
        /// is true; the cast requires that property to hold a bool. The value and state properties
        /// follow. base.UpdateValue runs last, after the controls reflect the object.
        /// </summary>
        public override void UpdateValue()
        {
            if (mPropDescriptor != null)
            {
                ElementStatus = (bool)mPropDescriptor.GetValue(mObject);
                mValueBox.Enabled = ElementStatus;
            }

            if (mPropertyDescriptorValue != null)
            {
                TypeDescriptorContext context = new TypeDescriptorContext(mPropertyDescriptorValue);
                string strVal = mPropertyDescriptorValue.Converter.ConvertToString(context, mPropertyDescriptorValue.GetValue(mObject));
                
                // Stays null without a state property; null matches no case below, so the default
                // branch shows On.
                string StateString = null;
                if (mPropertyDescriptorValueForState != null)
                    StateString = mPropertyDescriptorValue.Converter.ConvertToString(context, mPropertyDescriptorValueForState.GetValue(mObject));
                

                // Any sweep flag disables the box and replaces its text, overriding the enabled
                // state set from the on/off property above.
                if ((IsSweep) || (IsSweepExternalCoupler) || (IsSweepImpAdapters))
                {
                    mValueBox.Enabled = false;
                    mValueBox.Text = mValueSweepText;
                }
                else
                {
                    FireOnUpdateValuePerformed(this);
                    mValueBox.Text = strVal;
                }

                switch (StateString)
                {
                    case "On":
                        this.mRadioButtonAuto.Checked=false;
                        this.mRadioButtonOn.Checked=true;
                        this.mRadioButtonOff.Checked=false;
                        break;
                    case "Off":
                        this.mRadioButtonAuto.Checked=false;
                        this.mRadioButtonOn.Checked=false;
                        this.mRadioButtonOff.Checked=true;
                        break;
                    case "Auto":
                        this.mRadioButtonAuto.Checked=true;
                        this.mRadioButtonOn.Checked=false;
                        this.mRadioButtonOff.Checked=false;
                        break;
                    // Any other text, including null, selects On, the same as the constructor's
                    // initial choice.
                    default:
                        this.mRadioButtonAuto.Checked = false;
                        this.mRadioButtonOn.Checked = true;
                        this.mRadioButtonOff.Checked = false;
                        break;
                }
                
            }
            base.UpdateValue();
        }

        /// <summary>
        /// Parses the box text with the value property's converter and writes it, then reloads
        /// through UpdateValue so the box shows the value as the converter formats it. Returns true
        /// when nothing was written (no value property, or the box shows the sweep text) or the
        /// write succeeded. Returns false only on FormatException. With bForceUpdate the stored
        /// value is reloaded after a failed parse, discarding the typed text.
        /// </summary>
        bool SetPropertyValue(bool bForceUpdate)
        {
            if (mPropertyDescriptorValue != null && mValueBox.Text != mValueSweepText)
            {

                TypeDescriptorContext context = new TypeDescriptorContext(mPropertyDescriptorValue);
                try
                {
                    object objVal = mPropertyDescriptorValue.Converter.ConvertFromString(context, mValueBox.Text);
                    mPropertyDescriptorValue.SetValue(mObject, objVal);
                    this.UpdateValue();
                }
                catch (System.FormatException)
                {
                    if (bForceUpdate)
                    {
                        this.UpdateValue();
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Leaving the control always commits, and on bad input restores the stored value;
        /// base.OnLeave is not called from here.
        /// </summary>
        protected override void OnLeave(System.EventArgs e)
        {
            this.SetPropertyValue(true);
        }

        /// <summary>
        /// On Enter, e.Handled is true only after a successful commit, and a failed parse leaves
        /// the typed text in the box for correction. Other keys go to the element's own OnKeyPress.
        /// </summary>
        protected void OnKeyPress(object nonesense, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')          // ENTER
            {
                e.Handled = this.SetPropertyValue(false);
                return;
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Draw: the connector stub, the title text and a source symbol (circle with a wave).
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            System.Drawing.Rectangle selectrect = System.Drawing.Rectangle.Empty;
            // The circle's diameter fills the height left after a 20-pixel margin and the box:
            // with Height 65 and a 20-pixel box, pnSize = 65 - 20 - 20 = 25.
            int pnSize = this.Height - 20 - mValueBox.Size.Height;
            int pnNumEllipse = 0;

            // Connector below: the text is at the top, the box at y=16 and the circle under it.
            // With Width 140 the circle is at x = 70 - 12 = 58 and y = 18 + 20 = 38, ending at 63.
            // The 2-pixel stub is drawn at the output's x, converted to control coordinates by
            // subtracting Location.X.
            if (mConBottom.Count > 0)
            {
                mValueBox.Location = new System.Drawing.Point(3, 16);
                selectrect = new System.Drawing.Rectangle(this.Width / 2 - pnSize / 2, 18 + mValueBox.Size.Height, pnSize, pnSize);

                int x = mOutputs[mConBottom[0]].Position.X - this.Location.X;
                e.Graphics.DrawLine(mPen, new System.Drawing.Point(x, this.Size.Height), new System.Drawing.Point(x, this.Size.Height - 2));

                // TEXT
                e.Graphics.DrawString(this.Text, mFont, mBrush, 3, 1);
            }
            else if (mConTop.Count > 0)
            {
                // Connector above: the circle is at y=1 and the box below it at y = 65 - 20 - 16 =
                // 29. The text goes under both at y = 1 + 25 + 4 + 20 = 50.
                mValueBox.Location = new System.Drawing.Point(3, this.Size.Height - mValueBox.Size.Height - 16);
                selectrect = new System.Drawing.Rectangle(this.Width / 2 - pnSize / 2, 1, pnSize, pnSize);

                int x = mOutputs[mConTop[0]].Position.X - this.Location.X;
                e.Graphics.DrawLine(mPen, new System.Drawing.Point(x, 0), new System.Drawing.Point(x, 2));

                // TEXT
                e.Graphics.DrawString(this.Text, mFont, mBrush, 3, selectrect.Y + selectrect.Height + 4 + mValueBox.Height);
            }

            // The base paints before the symbol, so the circle lies on top. With no connector on
            // either side selectrect stays Empty and no symbol is drawn.
            base.OnPaint(e);

            if (selectrect != System.Drawing.Rectangle.Empty)
            {
                if (this.Enabled)
                    e.Graphics.FillEllipse(SystemBrushes.Window, selectrect.X - pnNumEllipse - 1, selectrect.Y, selectrect.Width - 1, selectrect.Height - 1);
                else
                    e.Graphics.FillEllipse(SystemBrushes.Control, selectrect.X - pnNumEllipse - 1, selectrect.Y, selectrect.Width - 1, selectrect.Height - 1);
                    
                e.Graphics.DrawEllipse(mPen, selectrect.X - pnNumEllipse - 1, selectrect.Y, selectrect.Width - 1, selectrect.Height - 1);
                //A bezier line inside the circle
                int bzx = selectrect.X + selectrect.Width / 2 - (9 + pnNumEllipse);
                // The wave starts 9 pixels left of the circle centre and spans 15 pixels, with
                // control points 10 above and below the centre line, giving one full period.
                // pnNumEllipse is 0, so it shifts nothing.
                int bzy = selectrect.Y + selectrect.Height / 2;

                e.Graphics.DrawBezier(mPen, new System.Drawing.Point(bzx, bzy), new System.Drawing.Point(bzx + 5, bzy - 10),
                                      new System.Drawing.Point(bzx + 10, bzy + 10), new System.Drawing.Point(bzx + 15, bzy));
                
            }

        }

        /// <summary>
        /// Empty override: a click on the element body changes nothing; the source is set only
        /// through the radio buttons and the value box.
        /// </summary>
        public override void Element_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Auto writes only the state property; unlike On and Off, it leaves the on/off property,
        /// ElementStatus and connection status untouched and only repaints the parent.
        /// </summary>
        public void AutoButton_Click(object sender, EventArgs e)
        {
            
            this.mRadioButtonAuto.Checked = true;
            this.mRadioButtonOff.Checked = false;
            this.mRadioButtonOn.Checked = false;
            if (mPropertyDescriptorValueForState != null)
            {
                int objVal = (int)SourceState.Auto;
                mPropertyDescriptorValueForState.SetValue(mObject, objVal);
            }
            this.Parent.Invalidate();
        }

        /// <summary>
        /// Writes state On and sets the on/off property true. UpdateValue then reloads the controls
        /// and re-enables the box, UpdateStatus propagates the new state, and the parent repaints
        /// the connectors.
        /// </summary>
        public void OnButton_Click(object sender, EventArgs e)
        {
            
            this.mRadioButtonAuto.Checked = false;
            this.mRadioButtonOff.Checked = false;
            this.mRadioButtonOn.Checked = true;
            if (mPropertyDescriptorValueForState != null)
            {
                int objVal = (int)SourceState.On;
                mPropertyDescriptorValueForState.SetValue(mObject, objVal);
            }
            bool objBool = true;
            mPropDescriptor.SetValue(mObject, objBool);

            this.UpdateValue();
            UpdateStatus();
            this.Parent.Invalidate();
        }

        /// <summary>
        /// Mirrors OnButton_Click with Off and false; the following UpdateValue disables the box
        /// because ElementStatus becomes false.
        /// </summary>
        public void OffButton_Click(object sender, EventArgs e)
        {
            
            this.mRadioButtonAuto.Checked = false;
            this.mRadioButtonOff.Checked = true;
            this.mRadioButtonOn.Checked = false;
            if (mPropertyDescriptorValueForState != null)
            {
                int objVal = (int)SourceState.Off;
                mPropertyDescriptorValueForState.SetValue(mObject, objVal);
            }
            bool objbool = false;
            mPropDescriptor.SetValue(mObject, objbool);

            this.UpdateValue();
            UpdateStatus();
            this.Parent.Invalidate();
        }
    }
}
