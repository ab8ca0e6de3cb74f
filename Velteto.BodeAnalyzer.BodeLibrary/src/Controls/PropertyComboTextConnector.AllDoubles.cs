/*
 * Connects a combo box and a text box to the Double properties of one nested GlobalizedObject
 * property, in both directions. The constructor finds the named property and fills the combo box
 * with the display names of the Double-typed properties of its value, ordered by OrderAttribute.
 * Choosing an entry stores its descriptor and shows its converted text, and the text box's
 * Validating event writes edited text back through that descriptor's converter. Update re-reads
 * the selected value so the box can be refreshed from outside while keeping the user's selection.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.UI.Attributes;

namespace Velteto.BodeAnalyzer.Controls
{
    /// <summary>
    /// Zusammenfassung für PropertyComboTextConnector.
    /// </summary>
    public class PropertyComboTextConnector
    {
        public PropertyComboTextConnector( ICustomTypeDescriptor obj, string att, ComboBox comboBox, TextBox textBox )
        {
            m_Obj = obj;
            m_comboBox = comboBox;
            m_textBox = textBox;
            m_prop = null;
            m_SelectedProp = null;

            // DropDownList ensures Text is always one of the added display names, so the lookup by
            // DisplayName in OnComboBoxChanged finds a descriptor.
            m_textBox.TextAlign = HorizontalAlignment.Right;
            m_comboBox.SelectedIndexChanged += new EventHandler(OnComboBoxChanged);
            m_textBox.Validating += new CancelEventHandler(OnTextBoxChanged);
            m_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
     
            PropertyDescriptorCollection mDescriptors = m_Obj.GetProperties();
            foreach( PropertyDescriptor pd in mDescriptors )
            {
                if( pd.Name == att )
                {
                    m_prop = pd;
                    m_Value = m_prop.GetValue(m_Obj);
                    break;
                }
            }

            if( m_prop == null ) return;
            int highestOrder;
            int highestOrderPos;
            int i;

            object propObj = m_prop.GetValue(m_Obj);

            // Properties des GlobalizedObject abfragen
            GlobalizedObject mts = propObj as GlobalizedObject;
            PropertyDescriptorCollection valueProps = mts.GetProperties();

            // Sortierung nach Order
            ArrayList orderList = new ArrayList();
            ArrayList propList = new ArrayList();
            foreach( PropertyDescriptor tvProp in valueProps )
            {
                // Entries without an OrderAttribute get order -1 and so come before those with
                // order 0 or more.
                if( tvProp.PropertyType.Name == "Double" )
                {
                    propList.Add(tvProp.DisplayName);
                    bool found = false;
                    foreach( Attribute att3 in tvProp.Attributes )
                    {
                        if( att3 is OrderAttribute )
                        {
                            orderList.Add((att3 as OrderAttribute).Order);
                            found = true;
                            break;
                        }
                    }
                    if( !found )
                    {
                        orderList.Add(-1);
                    }
                }
            }

            // Items in ComboBox schreiben
            while( orderList.Count > 0 )
            {
                // Repeatedly takes the smallest remaining order; with orders [2, -1, 2] for A, B,
                // C the list becomes B, A, C, and ties keep their original order.
                highestOrder = (int)orderList[0];
                highestOrderPos = 0;
                for( i=1; i<orderList.Count; i++ )
                {
                    if( highestOrder > (int)orderList[i] )
                    {
                        highestOrder = (int)orderList[i];
                        highestOrderPos = i;
                    }
                }
                m_comboBox.Items.Add(propList[highestOrderPos]);
                propList.RemoveAt(highestOrderPos);
                orderList.RemoveAt(highestOrderPos);
            }
        }

        protected void OnComboBoxChanged( object sender, EventArgs e )
        {
            // The nested object is fetched again on every change, so a value replaced on the owner
            // since construction is picked up.
            object obj = m_prop.GetValue(m_Obj);
            PropertyDescriptorCollection mDescriptors = (obj as GlobalizedObject).GetProperties();
            foreach( PropertyDescriptor pd in mDescriptors )
            {          
                if( pd.DisplayName == m_comboBox.Text )
                {
                    // Remembering the descriptor is what enables writing back in OnTextBoxChanged
                    // and refreshing in Update; until a selection is made both do nothing.
                    m_SelectedProp = pd;
                    TypeDescriptorContext tc = new TypeDescriptorContext(pd);
                    string str = pd.Converter.ConvertToString( tc, pd.GetValue( obj ) );
                    m_textBox.Text = str;
                    break;
                }
            }
            // Update writes the same text again, but through the path that restores the caret and
            // selection.
            this.Update();
        }

        protected void OnTextBoxChanged( object sender, CancelEventArgs e )
        {
            // Writing back is skipped when validation was already cancelled, the box is read-only
            // or nothing has been selected yet.
            if( !e.Cancel && !m_textBox.ReadOnly && m_SelectedProp != null )
            {
                // Text that the converter cannot parse makes ConvertFrom throw, and that exception
                // leaves the Validating handler.
                object value = m_SelectedProp.Converter.ConvertFrom(m_textBox.Text);
                // The value is set on the nested object read from the owner now, not on a cached
                // copy.
                m_SelectedProp.SetValue( m_prop.GetValue(m_Obj), value );
                string str = m_textBox.Text;
            }
        }

        public void Update()
        {
            if( m_SelectedProp == null ) return;

            object obj = m_prop.GetValue(m_Obj);
            TypeDescriptorContext tc = new TypeDescriptorContext(m_SelectedProp);
            string str = m_SelectedProp.Converter.ConvertToString( tc, m_SelectedProp.GetValue(obj) );
            // Replacing Text resets the caret, so the selection is saved first and restored only
            // when neither value is -1.
            int selectionStart = m_textBox.SelectionStart;
            int selectionLength = m_textBox.SelectionLength;
            m_textBox.Text = str;
            if( selectionStart != -1 && selectionLength != -1 )
            {
                m_textBox.SelectionStart = selectionStart;
                m_textBox.SelectionLength = selectionLength;
            }
        }

        public TextBox m_textBox;
        public ComboBox m_comboBox;

        private PropertyDescriptor m_prop;
        private PropertyDescriptor m_SelectedProp;
        private ICustomTypeDescriptor m_Obj;

        private object m_Value;
    }
}
