/*
 * A button bound to one property of a type-descriptor object. Its enabled state follows the
 * property's converted text. A click asks the converter for the value of the string "Triggered"
 * and writes that value back. If the named property is not found, the button keeps its default
 * text and never writes.
 */
using Velteto.BodeAnalyzer.Helper;
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Velteto.BodeAnalyzer.Controls
{
    public class PropertyButton : Button
    {
        #region Members
        PropertyDescriptor m_Prop;
        ICustomTypeDescriptor m_Obj;
        #endregion
        #region Constructor
        public PropertyButton(ICustomTypeDescriptor obj, string att, string txt)
            : base()
        {
            m_Obj = obj;
            m_Prop = null;
            // Name is set before the lookup. PropertyPanel.UpdateValues(names) can then find this
            // button by its property name even if the lookup fails.
            Name = att;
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
            Text = txt;
            UpdateValue();
        }
        #endregion

        #region Methods
        public void UpdateValue()
        {
            if (m_Prop != null)
            {
                TypeDescriptorContext context = new TypeDescriptorContext(m_Prop);
                string s = m_Prop.Converter.ConvertToString(context, m_Prop.GetValue(m_Obj));
                // Only the exact, case-sensitive text "Disabled" disables the button; any other
                // value enables it.
                Enabled = s != "Disabled";
            }
            Update();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (m_Prop == null)
            {
                return;
            }
            // The property's converter must accept the string "Triggered". Any exception from the
            // conversion or from SetValue propagates out of the click.
            Object newValue = m_Prop.Converter.ConvertFrom("Triggered");
            m_Prop.SetValue(m_Obj, newValue);
            Update();
        }
        #endregion
    }
}
