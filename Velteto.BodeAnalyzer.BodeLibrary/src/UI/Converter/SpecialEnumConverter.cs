using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace Velteto.BodeAnalyzer.UI.Converter
{
  /// <summary>
  /// Enum converter that shows display names instead of the enum identifiers. NameList[i] is the
  /// name of the i-th enum value in the order of Enum.GetValues (ascending values). Without a
  /// NameList, or for a value without a name in it, the enum identifier is used.
  /// The standard values are the display names themselves, because the property combo boxes fill
  /// their lists with ToString() of each standard value and match the text of ConvertToString.
  /// </summary>
  public class SpecialEnumConverter : EnumConverter
  {
    private string[] m_NameList;

    public SpecialEnumConverter(Type type)
      : this(type, null)
    {
    }

    public SpecialEnumConverter(Type type, string[] nameList)
      : base(type)
    {
      m_NameList = nameList;
    }

    /// <summary>
    /// Display names, one for each enum value in the order of Enum.GetValues.
    /// </summary>
    public string[] NameList
    {
      get { return m_NameList; }
      set { m_NameList = value; }
    }

    private Array EnumValues
    {
      get { return Enum.GetValues(EnumType); }
    }

    private string DisplayName(int index)
    {
      if (m_NameList != null && index >= 0 && index < m_NameList.Length && m_NameList[index] != null)
      {
        return m_NameList[index];
      }
      return EnumValues.GetValue(index).ToString();
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      ArrayList names = new ArrayList();
      for (int i = 0; i < EnumValues.Length; i++)
      {
        names.Add(DisplayName(i));
      }
      return new StandardValuesCollection(names);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = value as string;
      if (text != null)
      {
        text = text.Trim();
        Array values = EnumValues;
        for (int i = 0; i < values.Length; i++)
        {
          if (string.Equals(DisplayName(i), text, StringComparison.Ordinal))
          {
            return values.GetValue(i);
          }
        }
        for (int i = 0; i < values.Length; i++)
        {
          if (string.Equals(DisplayName(i), text, StringComparison.OrdinalIgnoreCase))
          {
            return values.GetValue(i);
          }
        }
      }
      // enum identifiers and numbers
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value != null)
      {
        // a display name (e.g. a standard value) stays as it is
        if (value is string)
        {
          return value;
        }
        if (value.GetType() == EnumType || value is IConvertible)
        {
          object enumValue = value.GetType() == EnumType ? value : Enum.ToObject(EnumType, value);
          int index = Array.IndexOf(EnumValues, enumValue);
          if (index >= 0)
          {
            return DisplayName(index);
          }
        }
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
