/*
 * A TextBox bound to one property of a type-descriptor object. UpdateValue loads the converter's
 * text into Text, keeps a copy to detect edits, and reads the PropertyDescriptionAttribute into
 * DescriptionIndex and DescriptionType. Edits are written back on leaving the box, on Return, or
 * through UpdateValueFromControl. The text is converted once without a context and once with a
 * descriptor context. When the two results' strings differ, the value from the context conversion
 * is stored and OnValueOverruledEvent reports both. After Return, every PropertyPanel ancestor
 * refreshes all of its controls.
 */
using Velteto.BodeAnalyzer.Helper;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.Controls
{
    public class PropertyTextBox : TextBox
    {
        #region Delegates and events
        /// <summary>
        /// valueSelected is the string from the conversion without context, and valueOverruled is
        /// the string from the conversion with context.
        /// </summary>
        public delegate void OnValueOverruledDelegate(object sender, object valueSelected, object valueOverruled);

        public event OnValueOverruledDelegate OnValueOverruledEvent;
        private void FireOnValueOverruled(object sender, object valueSelected, object valueOverruled)
        {
            if (OnValueOverruledEvent != null)
                OnValueOverruledEvent(sender, valueSelected, valueOverruled);
        }
        #endregion
        #region Members
        PropertyDescriptor m_Prop;
        ICustomTypeDescriptor m_Obj;
        /// <summary>
        /// The text last loaded from the property; Text is compared with it to decide whether the
        /// user edited the box.
        /// </summary>
        string m_orgText;
        bool m_valueOverruled = false;
        int m_DescIndex = 0;
        /// <summary>
        /// UpdateValue resets this to Label once the property is bound. Only an unbound box still
        /// reports AdvancedLabel.
        /// </summary>
        Type m_DescType = typeof(AdvancedLabel);

        #endregion

        string mOriginalText;

        #region Properties
        public string OriginalText
        {
            get
            {
                // While focused, this gives the text captured on entering the box. Otherwise it
                // gives the current text, so PerformChanges never sees a difference in an
                // unfocused box.
                return (Focused ? mOriginalText : Text);
            }
        }
        public PropertyTextBox(ICustomTypeDescriptor obj, string att)
            : base()
        {
            AcceptsReturn = true;
            m_Obj = obj;
            m_Prop = null;
            PropertyDescriptorCollection pdc = m_Obj.GetProperties();
            foreach (PropertyDescriptor pd in pdc)
            {
                if (pd.Name == att)
                {
                    m_Prop = pd;
                    break;
                }
            }
            if (m_Prop == null)
            {
                return;
            }
            UpdateValue();
        }

        public string PropName
        {
            // Valid only when the constructor found the property; otherwise m_Prop is null.
            get { return m_Prop.Name; }
        }
        public int DescriptionIndex
        {
            get { return m_DescIndex; }
        }
        public Type DescriptionType
        {
            get { return m_DescType; }
        }

        public bool ValueOverruled
        {
            get { return m_valueOverruled; }
        }
        #endregion
        #region Methods
        public void UpdateValue()
        {
            if (m_Prop != null)
            {
                string name = m_Prop.Name;
                TypeDescriptorContext context = new TypeDescriptorContext(m_Prop);
                string s = m_Prop.Converter.ConvertToString(context, m_Prop.GetValue(m_Obj));

                // Setting both keeps a freshly loaded box from counting as edited.
                Text = m_orgText = s;

                // The defaults are restored on every refresh. The first
                // PropertyDescriptionAttribute of that exact type wins.
                m_DescIndex = 0;
                m_DescType = typeof(Label);

                for (int i = 0; i < m_Prop.Attributes.Count; i++)
                {
                    Attribute attribute = m_Prop.Attributes[i];
                    if (attribute.GetType() == typeof(Velteto.BodeAnalyzer.UI.Attributes.PropertyDescriptionAttribute))
                    {
                        m_DescIndex = (int)(attribute as Velteto.BodeAnalyzer.UI.Attributes.PropertyDescriptionAttribute).DescriptionIndex;
                        m_DescType = (Type)(attribute as Velteto.BodeAnalyzer.UI.Attributes.PropertyDescriptionAttribute).DescriptionType;
                        break;
                    }
                }
            }
            Update();
        }

        public void UpdateValueFromControl()
        {
            // Only FormatException and OverflowException are swallowed, and they leave the
            // property unchanged. m_orgText is not refreshed here, so callers follow with
            // UpdateValue to reload it.
            if (m_Prop != null && !ReadOnly && Text != m_orgText)
            {
                TypeDescriptorContext context = new TypeDescriptorContext(m_Prop);
                try
                {
                    String noConText = m_Prop.Converter.ConvertFromString(null, Text).ToString();
                    String withContext = m_Prop.Converter.ConvertFromString(context, Text).ToString();

                    // The value is stored before the comparison, so OnValueOverruledEvent fires
                    // after the property has already changed.
                    m_Prop.SetValue(m_Obj, m_Prop.Converter.ConvertFromString(context, this.Text));

                    if (!(noConText.Equals(withContext)))
                    {
                        FireOnValueOverruled(this, noConText, withContext);
                    }

                }

                catch (FormatException) { }
                catch (OverflowException) { }

            }
        }

        protected override void OnLeave(EventArgs e)
        {
            // Writing and then reloading replaces the typed text with the converter's formatting
            // of the stored value.
            if (m_Prop != null && !ReadOnly && Text != m_orgText)
            {
                UpdateValueFromControl();
                UpdateValue();
            }
            base.OnLeave(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            // Snapshot used by OriginalText while focus stays in the box.
            mOriginalText = Text;
            base.OnEnter(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
                SelectAll();
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (m_Prop != null && !ReadOnly)
            {
                // Unlike UpdateValueFromControl, an overruled value is re-parsed from the context
                // result's string rather than from Text.
                if (e.KeyChar == (char)Keys.Return)
                {
                    TypeDescriptorContext context = new TypeDescriptorContext(m_Prop);
                    try
                    {
                        String noConText = (m_Prop.Converter.ConvertFromString(null, this.Text)).ToString();
                        String withContext = (m_Prop.Converter.ConvertFromString(context, this.Text)).ToString();
                        
                        if (!(noConText.Equals(withContext)))
                        {
                            m_Prop.SetValue(m_Obj, m_Prop.Converter.ConvertFromString(context, withContext));
                            FireOnValueOverruled(this, noConText, withContext);
                        }
                            
                        else
                            m_Prop.SetValue(m_Obj, m_Prop.Converter.ConvertFromString(context, this.Text));
                    }
                    catch (FormatException) { }
                    catch (OverflowException) { }
                    // This runs even after a swallowed parse error, so invalid input is replaced
                    // by the current stored value.
                    UpdateValue();
                    // Every PropertyPanel ancestor refreshes all of its controls, and that refresh
                    // includes this box again. Other properties that the write changed are shown
                    // at once.
                    Control control = Parent;
                    while (control != null)
                    {
                        if (control is PropertyPanel)
                        {
                            (control as PropertyPanel).UpdateValues();
                        }
                        control = control.Parent;
                    }
                    // Marking the key handled keeps the default processing of Return from running
                    // after this handling.
                    e.Handled = true;
                }

            }
            base.OnKeyPress(e);
        }
        #endregion
    }
}
