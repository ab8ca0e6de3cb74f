/*
 * Links a drop-down of the numeric properties of one nested GlobalizedObject property to a
 * seven-segment display. The constructor looks up the named property on the given object and fills
 * the combo box with the display names of the Double-typed properties of that property's value,
 * ordered by their OrderAttribute. Each selection change calls Update, which reads the chosen
 * property fresh and splits its converter text into a number and a unit for the display.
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
    /// Zusammenfassung für PropertyComboSevenSegmentConnector.
    /// </summary>
    public class PropertyComboSevenSegmentConnector
    {
        /// <summary>
        /// The combo box is switched to DropDownList so Text always equals one of the added display
        /// names, which Update relies on when it matches by DisplayName.
        /// </summary>
        public PropertyComboSevenSegmentConnector( ICustomTypeDescriptor obj, string att, ComboBox comboBox, SevenSegmentDisplay textBox )
        {
            m_Obj = obj;
            m_comboBox = comboBox;
            m_textBox = textBox;
            m_prop = null;

            m_comboBox.SelectedIndexChanged += new EventHandler(OnComboBoxChanged);
            m_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
     
            PropertyDescriptorCollection mDescriptors = m_Obj.GetProperties();
            // The loop does not stop at a match, so if several descriptors share the name the last
            // one is kept.
            foreach( PropertyDescriptor pd in mDescriptors )
            {
                if( pd.Name == att )
                {
                    m_prop = pd;
                }
            }
            
            // Without a matching property the combo box stays empty, though the event handler is
            // already attached.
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
                // Only Double properties are offered, and one without an OrderAttribute gets order
                // -1, so it sorts ahead of any ordered entry with order 0 or more.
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
                // Selection sort by ascending order: with orders [3, -1, 3] for names A, B, C the
                // items come out B, A, C, and because the comparison is strict, ties keep their
                // original order.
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
            Update();
        }


        public void Update()
        {
            object obj = m_prop.GetValue(m_Obj);
            PropertyDescriptorCollection mDescriptors = (obj as GlobalizedObject).GetProperties();
            foreach( PropertyDescriptor pd in mDescriptors )
            {
                // The descriptor is matched by its localized display name, which is the only key
                // the combo box holds.
                if( pd.DisplayName == m_comboBox.Text )
                {
                    TypeDescriptorContext tc = new TypeDescriptorContext(pd);
                    string str = pd.Converter.ConvertToString( tc, pd.GetValue( obj ) );
            
                    int i=0;
                    string u = "";
                    double z = 0;
                    // The loop runs over the whole string, so the split happens at the last space:
                    // "1.5 kHz" gives z = 1.5 and u = "kHz"; text without a space leaves z = 0 and
                    // an empty unit, and a number part that Double.Parse rejects raises
                    // FormatException.
                    for( ; i<str.Length; i++ )
                    {
                        if( str[i] == ' ' )
                        {
                            u = str.Substring(i+1);
                            z = Double.Parse( str.Substring(0,i) );
                        }
                    }
                    m_textBox.Value = z;
                    m_textBox.Unit = u;
                }
            }
        }

        public SevenSegmentDisplay m_textBox;
        public ComboBox m_comboBox;

        private PropertyDescriptor m_prop;
        private ICustomTypeDescriptor m_Obj;
    }
}
