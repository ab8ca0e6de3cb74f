/*
 * Shows one property of a type-descriptor object as read-only text, formatted by that property's
 * converter. The value is read only in the constructor and in UpdateValue, so the owner must call
 * UpdateValue to refresh it.
 */
using Velteto.BodeAnalyzer.Helper;
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Velteto.BodeAnalyzer.Controls
{
    public class PropertyLabel : Label
    {
        #region Members
        PropertyDescriptor m_Prop;
        ICustomTypeDescriptor m_Obj;
        #endregion
        #region Constructor
        public PropertyLabel(ICustomTypeDescriptor obj, string att)
            : base()
        {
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
        #endregion

        #region Methods
        public void UpdateValue()
        {
            if (m_Prop != null)
            {
                TypeDescriptorContext context = new TypeDescriptorContext(m_Prop);
                // The converter receives a context built from the descriptor. Text is set only
                // when the property was found; an unbound label keeps its text.
                string s = m_Prop.Converter.ConvertToString(context, m_Prop.GetValue(m_Obj));
                Text = s;
            }
            Update();
        }

        #endregion
    }
}
