using System;
using System.ComponentModel;
using System.Globalization;

namespace Velteto.BodeAnalyzer.UI.Converter
{
  /// <summary>
  /// Boolean converter with display names: NameList[0] stands for true, NameList[1] for false.
  /// Without a NameList it behaves like the BooleanConverter ("True"/"False").
  /// </summary>
  public class SpecialBooleanConverter : BooleanConverter
  {
    private string[] m_NameList;

    public string[] NameList
    {
      get { return m_NameList; }
      set { m_NameList = value; }
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = value as string;
      if (text != null && m_NameList != null && m_NameList.Length >= 2)
      {
        if (string.Equals(text.Trim(), m_NameList[0], StringComparison.OrdinalIgnoreCase))
          return true;
        if (string.Equals(text.Trim(), m_NameList[1], StringComparison.OrdinalIgnoreCase))
          return false;
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is bool && m_NameList != null && m_NameList.Length >= 2)
      {
        return (bool)value ? m_NameList[0] : m_NameList[1];
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      if (m_NameList != null && m_NameList.Length >= 2)
      {
        return new StandardValuesCollection(new string[] { m_NameList[0], m_NameList[1] });
      }
      return base.GetStandardValues(context);
    }
  }
}
