using System.Collections.Generic;
using System.ComponentModel;

namespace Velteto.BodeAnalyzer.UI.Converter
{
  /// <summary>
  /// Int32 converter with an optional list of suggested values (as strings). The list is not
  /// exclusive: the property panel shows it in an editable combo box, so other numbers may be
  /// typed.
  /// </summary>
  public class SpecialIntConverter : Int32Converter
  {
    private List<string> m_StandardValues;

    public SpecialIntConverter()
    {
    }

    /// <summary>
    /// Suggested values, shown in the given order.
    /// </summary>
    public List<string> StandardValues
    {
      get { return m_StandardValues; }
      set { m_StandardValues = value; }
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return m_StandardValues != null;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return false;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      if (m_StandardValues == null)
      {
        return base.GetStandardValues(context);
      }
      return new StandardValuesCollection(m_StandardValues.ToArray());
    }
  }
}
