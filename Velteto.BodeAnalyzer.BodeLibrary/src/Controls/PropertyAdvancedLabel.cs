/*
 * Shows one boolean property of a type-descriptor object as the selected index of an
 * AdvancedLabel: true selects index 1 and false selects index 0. The constructor looks the
 * property up by name. If no property matches, the label stays unbound and UpdateValue only
 * repaints it.
 */
using Velteto.BodeAnalyzer.Helper;
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Velteto.BodeAnalyzer.Controls
{
    public class PropertyAdvancedLabel : AdvancedLabel
    {
        #region Members
        ICustomTypeDescriptor m_Obj;
        PropertyDescriptor m_Prop;
        #endregion
        #region Constructor
        public PropertyAdvancedLabel(ICustomTypeDescriptor obj, string att)
            : base()
        {
            m_Obj = obj;
            m_Prop = null;
            PropertyDescriptorCollection pdc = m_Obj.GetProperties();
            foreach (PropertyDescriptor pd in pdc)
            {
                // The match is exact and case-sensitive, and the first matching descriptor wins.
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
                // The value is turned into text by the property's own converter, with a context
                // built from the descriptor.
                string s = m_Prop.Converter.ConvertToString(context, m_Prop.GetValue(m_Obj));
                bool isB;
                // If the text does not parse as a boolean, the current index stays as it is.
                // Parsing ignores case and surrounding whitespace.
                if (bool.TryParse(s, out isB))
                {
                    SetIndex(isB ? 1 : 0);
                }
            }
            Update();
        }
        #endregion
    }
}
