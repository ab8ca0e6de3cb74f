/*
 * Pairs a combo box of a property value's double sub-properties with a text box that shows and
 * edits the chosen one. The constructor lists those sub-properties ordered by their Order
 * attribute. Selecting one stores it in m_SelectedProp, writes its formatted value into the text
 * box and calls Update. When the text box validates, its text is converted by that sub-property's
 * converter and set on the sub-object. Update rewrites the text from the object while keeping the
 * selection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.UI.Attributes;


namespace Velteto.BodeAnalyzer.Controls
{
	public class PropertyComboTextConnector

	{

		PropertyDescriptor m_prop;

		PropertyDescriptor m_SelectedProp;

		public TextBox m_textBox;

		public ComboBox m_comboBox;

		ICustomTypeDescriptor m_Obj;

		object m_Value;



		public PropertyComboTextConnector(ICustomTypeDescriptor obj, string att, ComboBox comboBox, TextBox textBox)

		{

			m_Obj = obj;

			m_comboBox = comboBox;

			m_textBox = textBox;





			m_prop = null;

			m_SelectedProp = null;



			m_textBox.TextAlign = HorizontalAlignment.Right;



			m_comboBox.SelectedIndexChanged += new EventHandler(OnComboBoxChanged);

			m_textBox.Validating += new CancelEventHandler(OnTextBoxChanged);



			m_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;



			PropertyDescriptorCollection c = m_Obj.GetProperties();

			foreach (PropertyDescriptor p in c)

			{

				if (p.Name == att)

				{

					m_prop = p;

					m_Value = m_prop.GetValue(m_Obj);

					break;

				}

			}



			if (m_prop == null)

			{

				return;

			}



			Object o = m_prop.GetValue(m_Obj);



			PropertyDescriptorCollection c2 = (o as GlobalizedObject).GetProperties();

			ArrayList orders = new ArrayList();



			ArrayList txtProps = new ArrayList();



			foreach (PropertyDescriptor p2 in c2)

			{

				if (p2.PropertyType.Name == "Double")

				{

					// Only double sub-properties that carry an Order attribute are listed; the
					// rest are left out.
					foreach (Attribute a in p2.Attributes)

					{

						if (a is OrderAttribute)

						{

							orders.Add((a as OrderAttribute).Order);

							txtProps.Add(p2.DisplayName);

							break;

						}

					}

				}

			}



			// sort by orders

			while (orders.Count > 0)

			{

				// Each pass takes the smallest remaining order, and ties go to the first listed,
				// so orders 3,1,3 add the names at positions 1,0,2.
				int min = (int)orders[0];

				int i_min = 0;

				for (int i = 1; i < orders.Count; i++)

				{

					if (min > (int)orders[i])

					{

						min = (int)orders[i];

						i_min = i;

					}

				}



				m_comboBox.Items.Add(txtProps[i_min]);

				txtProps.RemoveAt(i_min);

				orders.RemoveAt(i_min);

			}

		}



		protected void OnComboBoxChanged(object sender, EventArgs e)

		{

			Object o = m_prop.GetValue(m_Obj);



			PropertyDescriptorCollection c2 = (o as GlobalizedObject).GetProperties();



			foreach (PropertyDescriptor p2 in c2)

			{

				if (p2.DisplayName == m_comboBox.Text)

				{

					m_SelectedProp = p2;

					TypeDescriptorContext d = new TypeDescriptorContext(p2);

					string szValue = p2.Converter.ConvertToString(d, p2.GetValue(o));

					m_textBox.Text = szValue;

					break;

				}

			}

			Update();



		}



		protected void OnTextBoxChanged(object sender, CancelEventArgs e)

		{

			// Does nothing when an earlier handler already cancelled validation, when the box is
			// read-only, or before any entry has been selected.
			if (!e.Cancel)

			{

				if (!m_textBox.ReadOnly && m_SelectedProp != null)

				{

					try

					{

						object sub = m_prop.GetValue(m_Obj);

						// The value is set on the current sub-object, not on m_Obj. Text that
						// fails to parse or overflows throws before SetValue, so the old value
						// stays and validation is not cancelled.
						object o = m_SelectedProp.Converter.ConvertFrom(m_textBox.Text);

						m_SelectedProp.SetValue(sub, o);

					}

					catch (System.FormatException)

					{

					}

					catch (System.OverflowException)

					{

					}

				}

			}

		}



		public void Update()

		{

			if (m_SelectedProp == null)

			{

				return;

			}



			Object o = m_prop.GetValue(m_Obj);



			TypeDescriptorContext d = new TypeDescriptorContext(m_SelectedProp);

			string szValue = m_SelectedProp.Converter.ConvertToString(d, m_SelectedProp.GetValue(o));



			// The selection is saved before Text is replaced, because assigning Text resets the
			// caret; it is restored afterwards.
			int s = m_textBox.SelectionStart;

			int l = m_textBox.SelectionLength;

			m_textBox.Text = szValue;



			// this does not work BUG 4862, so we have to check first,

			// if there is something selected at all -1 means nothing selected

			if (s != -1 && l != -1)

			{

				m_textBox.SelectionStart = s;

				m_textBox.SelectionLength = l;

			}



		}

	}



}
