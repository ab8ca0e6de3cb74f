/*
 * Binds a drop-down-list combo box to one named property of a type-descriptor object. The
 * constructor finds the property, fills the list from its converter's standard values and shows
 * the current value. It then hooks selection changes, so each pick is converted back and written
 * to the object. If no property matches the name, the constructor returns early and the box stays
 * empty and unhooked.
 */
using System;
using System.Windows.Forms;
namespace Velteto.BodeAnalyzer.Controls
{
	using System.ComponentModel;

	using Helper;

	public class PropertyComboBox : ComboBox

	{

		private PropertyDescriptor m_Prop;

		private ICustomTypeDescriptor m_Obj;



		public PropertyComboBox(ICustomTypeDescriptor obj, string att)

		{

			m_Obj = obj;

			m_Prop = null;



			PropertyDescriptorCollection c = m_Obj.GetProperties();



			foreach (PropertyDescriptor p in c)

			{

				if (p.Name == att)

				{

					m_Prop = p;

					break;

				}

			}



			if (m_Prop == null)

			{

				return;

			}



			DropDownStyle = ComboBoxStyle.DropDownList;



			FillList();



			UpdateValue();



			// Hooked last, so that setting SelectedIndex in FillList and the Text set in
			// UpdateValue do not write back to the object.
			SelectedIndexChanged += new EventHandler(OnIndexChanged);

		}

		public void FillList()

		{

			if (m_Prop != null)

			{

				TypeConverter.StandardValuesCollection v = m_Prop.Converter.GetStandardValues(null);



				foreach (object o in v)

				{

					if (o != null)

					{

						this.Items.Add((object)o.ToString());

					}

				}



				SelectedIndex = 0;



				// Lists under 20 entries shrink the drop-down to fit; 5 values give 5 visible
				// rows, and 30 keep the default.
				if (v.Count < 20)

				{

					MaxDropDownItems = v.Count;

				}

			}

		}



		public void UpdateValue()

		{

			// Fill Property Field



			if (m_Prop != null)

			{

				TypeDescriptorContext d = new TypeDescriptorContext(m_Prop);

				string szValue = m_Prop.Converter.ConvertToString(d, m_Prop.GetValue(m_Obj));

				Text = szValue;



			}



			Update();

		}



		protected void OnIndexChanged(object sender, EventArgs e)

		{

			try

			{

				object o = m_Prop.Converter.ConvertFrom(this.Text);



				m_Prop.SetValue(m_Obj, o);



			}

			catch (System.FormatException)

			{

			}

			catch (System.OverflowException)

			{

			}



			Update();



		}



	}



}
