/*
 * Links a combo box of the double-valued sub-properties of one property's value to a seven-segment
 * display showing the chosen one. The constructor reads the named property's value as a
 * GlobalizedObject and gathers each double sub-property's display name with its Order attribute.
 * It adds them to the combo box in ascending order. Choosing an entry calls Update, which finds
 * the sub-property by display name, formats it and splits the text into number and unit for the
 * display.
 */
using System;

using System.Collections;

using System.ComponentModel;


using System.Windows.Forms;



using Velteto.BodeAnalyzer.Helper;



namespace Velteto.BodeAnalyzer.Controls

{
	public class PropertyComboSevenSegmentConnector

	{

		PropertyDescriptor m_prop;

		public SevenSegmentDisplay m_textBox;

		public ComboBox m_comboBox;

		ICustomTypeDescriptor m_Obj;



		public PropertyComboSevenSegmentConnector(ICustomTypeDescriptor obj, string att, ComboBox comboBox, SevenSegmentDisplay textBox)

		{

			m_Obj = obj;

			m_comboBox = comboBox;

			m_textBox = textBox;



			m_prop = null;



			m_comboBox.SelectedIndexChanged += new EventHandler(OnComboBoxChanged);



			m_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;



			PropertyDescriptorCollection c = m_Obj.GetProperties();



			foreach (PropertyDescriptor p in c)

			{

				// There is no break here, so if names repeat, the last match wins.
				if (p.Name == att)

				{

					m_prop = p;

				}

			}



			if (m_prop == null)

			{

				return;

			}



			Object o = m_prop.GetValue(m_Obj);



			PropertyDescriptorCollection c2 = (o as Velteto.BodeAnalyzer.UI.Globalization.GlobalizedObject).GetProperties();

			ArrayList orders = new ArrayList();



			ArrayList txtProps = new ArrayList();

			foreach (PropertyDescriptor p2 in c2)

			{

				if (p2.PropertyType.Name == "Double")

				{

					txtProps.Add(p2.DisplayName);

					bool fOK = false;



					foreach (Attribute a in p2.Attributes)

					{

						if (a is Velteto.BodeAnalyzer.UI.Attributes.OrderAttribute)

						{

							orders.Add((a as Velteto.BodeAnalyzer.UI.Attributes.OrderAttribute).Order);

							fOK = true;

							break;

						}

					}



					if (!fOK)

					{

						// Entries without an Order attribute get -1, so they sort ahead of any
						// entry with a non-negative order.
						orders.Add(-1);

					}

				}

			}



			// sort by orders

			while (orders.Count > 0)

			{

				// Selection sort: each pass removes the smallest remaining order together with its
				// name, and ties keep list order. Orders 2,-1,2 add the names at positions 1,0,2.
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

			Update();

		}



		public void Update()

		{

			Object o = m_prop.GetValue(m_Obj);



			PropertyDescriptorCollection c2 = (o as Velteto.BodeAnalyzer.UI.Globalization.GlobalizedObject).GetProperties();



			foreach (PropertyDescriptor p2 in c2)

			{

				if (p2.DisplayName == m_comboBox.Text)

				{

					TypeDescriptorContext d = new TypeDescriptorContext(p2);

					string szValue = p2.Converter.ConvertToString(d, p2.GetValue(o));



					string unit = "";

					double value = 0;

					// Splits at the last space: "1.5 V" gives value 1.5 and unit "V". With no
					// space, the value stays 0 and the unit stays empty.
					for (int i = 0; i < szValue.Length; i++)

					{

						if (szValue[i] == ' ')

						{

							unit = szValue.Substring(i + 1);

							value = double.Parse(szValue.Substring(0, i));

						}

					}



					m_textBox.Value = value;

					m_textBox.Unit = unit;

				}

			}



		}

	}

}
