/*
 * Editable combo box bound to one named property. The list offers the converter's standard values,
 * and free text is written back when an item is selected, when focus leaves, or when Enter is
 * pressed. Each write converts the text with the property's converter and ignores format and
 * overflow failures. On leave or Enter the object's value is then redisplayed, so rejected text is
 * replaced by the current value.
 */
using System;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.Controls
{
	using System.ComponentModel;

	using Helper;
	public class PropertyTextComboBox : ComboBox

	{

		private PropertyDescriptor m_Prop;

		private ICustomTypeDescriptor m_Obj;



		public PropertyTextComboBox(ICustomTypeDescriptor obj, string att)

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



			// DropDown style allows typing values outside the standard list.
			DropDownStyle = ComboBoxStyle.DropDown;



			FillList();



			UpdateValue();



			SelectedIndexChanged += new EventHandler(OnIndexChanged);

		}

		public void FillList()

		{

			if (m_Prop != null)

			{

				TypeConverter.StandardValuesCollection v = m_Prop.Converter.GetStandardValues(null);

				foreach (object o in v)

				{

					this.Items.Add((object)o.ToString());

				}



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



		protected override void OnLeave(EventArgs e)

		{

			if (m_Prop != null)

			{

				TypeDescriptorContext d = new TypeDescriptorContext(m_Prop);



				try

				{

					m_Prop.SetValue(m_Obj, m_Prop.Converter.ConvertFromString(d, this.Text));



				}

				catch (System.FormatException)

				{

				}

				catch (System.OverflowException)

				{

				}

				base.OnLeave(e);



				UpdateValue();

			}

		}

		protected override void OnKeyPress(KeyPressEventArgs e)

		{

			if (m_Prop != null)

			{

				// Character 13 is carriage return, sent by the Enter key.
				if (e.KeyChar == 13)

				{

					TypeDescriptorContext d = new TypeDescriptorContext(m_Prop);

					try

					{

						m_Prop.SetValue(m_Obj, m_Prop.Converter.ConvertFromString(d, this.Text));



					}

					catch (System.FormatException)

					{

					}

					catch (System.OverflowException)

					{

					}

					UpdateValue();



					// After committing, every PropertyPanel among the ancestors, not just the
					// nearest, is asked to refresh its values.
					Control c = Parent;

					while (c != null)

					{

						if (c is PropertyPanel)

						{

							(c as PropertyPanel).UpdateValues();

						}

						c = c.Parent;



					}

					// Marking the key handled stops the control's default processing of Enter when
					// the base handler runs.
					e.Handled = true;

				}

			}



			base.OnKeyPress(e);



		}

	}



}
