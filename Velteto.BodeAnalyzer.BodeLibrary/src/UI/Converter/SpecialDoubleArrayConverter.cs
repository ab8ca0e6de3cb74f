using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Velteto.BodeAnalyzer.UI.Converter
{
  /// <summary>
  /// Converts a double[] to and from a list of values separated by ';', each value written and
  /// read with the given element converter (e.g. PercentConverter).
  /// </summary>
  public class SpecialDoubleArrayConverter : TypeConverter
  {
    private const char SEPARATOR = ';';
    private TypeConverter m_ElementConverter;
    private bool m_bThrowException;

    /// <param name="elementConverter">TypeConverter type used for each element</param>
    /// <param name="bThrowException">true: an unreadable element throws; false: it is left out</param>
    public SpecialDoubleArrayConverter(Type elementConverter, bool bThrowException)
    {
      m_ElementConverter = (TypeConverter)Activator.CreateInstance(elementConverter);
      m_bThrowException = bThrowException;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = value as string;
      if (text == null)
        return base.ConvertFrom(context, culture, value);

      List<double> values = new List<double>();
      foreach (string part in text.Split(SEPARATOR))
      {
        if (part.Trim().Length == 0)
          continue;
        try
        {
          values.Add((double)m_ElementConverter.ConvertFrom(null, culture, part));
        }
        catch (Exception)
        {
          if (m_bThrowException)
            throw new FormatException();
        }
      }
      return values.ToArray();
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      double[] values = value as double[];
      if (destinationType == typeof(string) && values != null)
      {
        string[] parts = new string[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
          parts[i] = (string)m_ElementConverter.ConvertTo(null, culture, values[i], typeof(string));
        }
        return string.Join(SEPARATOR + " ", parts);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
