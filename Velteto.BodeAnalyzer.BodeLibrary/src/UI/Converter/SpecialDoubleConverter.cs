using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms.Design;
using Velteto.BodeAnalyzer.UI.Attributes;
using System;

namespace Velteto.BodeAnalyzer.UI.Converter
{
  /// <summary>
  /// Converter for double values (ampitudes)
  /// Converts the double to a string with multiplicators (e.g. m, µ, n, p, ...) and a unit. The unit and the format
  /// (e.g. 0.00) can be set as properties
  /// </summary>
  public class SpecialDoubleConverter : DoubleConverter
  {
    /// <summary>
    /// Static: every constructor's Init rebuilds this one table, which all converter instances
    /// share.
    /// </summary>
    protected static Multiplicator[] m_Multiplicators;

    /// <summary>
    /// Format specifier for output to string
    /// </summary>
    public string Format
    {
      get { return m_Format; }
      set { m_Format = value; }
    }
    protected string m_Unit = "";
    /// <summary>
    /// The trailing blank separates the number from prefix and unit, as in "1.23 mV".
    /// </summary>
    protected string m_Format = "0.00 ";

    /// <summary>
    /// Unit for output to string
    /// </summary>
    public string Unit
    {
      get { return m_Unit; }
      set { m_Unit = value; }
    }

    protected bool m_ShowMultiplicators;

    /// <summary>
    /// Switch for using multiplicators (i,e. mV instead of V) in the output-string
    /// </summary>
    public bool ShowMultiplicators
    {
      get { return m_ShowMultiplicators; }
      set { m_ShowMultiplicators = value; }
    }

    protected bool m_bThrowException;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="format">
    /// Format-Specifier for string output of double values, i.e. "0.00 " (trailing blanks are
    /// needed because of: multiplicators and unit will be appended)
    /// </param>
    /// <param name="unit">Unit for string output of double values i.e. "s", "Hz" or "dB"</param>
    /// <param name="multiplicators">output with multiplicators?</param>
    /// <param name="bThrowException">
    /// Defines the behavior if the number value entered can´t be converted.
    /// True:    Exterior exception is thrown
    /// false:   Old value (in context) or "0" will be returned.
    /// </param>
    public SpecialDoubleConverter( string format, string unit, bool multiplicators, bool bThrowException )
    {
      Init( format, unit, multiplicators );
      m_bThrowException = bThrowException;
    }
    /// <summary>
    /// Constructor of the chart's cursor table (e.g. <c>(format, unit, useMilliUnits)</c> or
    /// <c>(format, unit, useMilliUnits: true, convertToMilliUnit: true)</c>).
    /// </summary>
    /// <param name="useMilliUnits">output with multiplicators (m, µ, k, ...)?</param>
    /// <param name="convertToMilliUnit">false keeps the value in its base unit even if useMilliUnits is set</param>
    /// <param name="bThrowException">see the other constructor</param>
    public SpecialDoubleConverter( string format, string unit, bool useMilliUnits, bool convertToMilliUnit = true, bool bThrowException = true )
      : this( format, unit, useMilliUnits && convertToMilliUnit, bThrowException )
    {
    }
    /// <summary>
    /// Initialises all class variables
    /// </summary>
    /// <param name="format">
    /// Format-Specifier for string output of double values, i.e. "0.00 " (trailing blanks are
    /// needed because of: multiplicators and unit will be appended)
    /// </param>
    /// <param name="unit">Unit for string output of double values i.e. "s", "Hz" or "dB"</param>
    /// <param name="multiplicators">output with multiplicators?</param>
    private void Init(string format, string unit, bool multiplicators)
    {
      m_Unit = unit;
      m_Format = format;
      m_ShowMultiplicators = multiplicators;
      // Order matters. Entries ascend by factor, output takes the first entry that fits, parsing
      // takes the first letter found, and ParseString falls back to index 6, which must stay the
      // factor-1 entry. Micro lists "µ" and "u" so either one is read, while output always writes
      // the first letter, "µ".
      m_Multiplicators = new Multiplicator[]
                      {
                        new Multiplicator("Atto",   "a",     0.000000000000000001),
                        new Multiplicator("Femto",  "f",     0.000000000000001),
                        new Multiplicator("Pico",   "p",     0.000000000001),
                        new Multiplicator("Nano",   "n",     0.000000001),
                        new Multiplicator("Micro",  "µu",    0.000001),
                        new Multiplicator("Milli",  "m",     0.001),
                        new Multiplicator("<none>", "",      1),
                        new Multiplicator("Kilo",   "k",     1000),
                        new Multiplicator("Mega",   "M",     1000000),
                        new Multiplicator("Giga",   "G",     1000000000),
                        new Multiplicator("Tera",   "T",     1000000000000),
                        new Multiplicator("Peta",   "P",     1000000000000000)
                      };
    }

    #region System.ComponentModel.TypeConverter-classes
    public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
    {
      // only accepts strings
      if (sourceType == typeof(string))
      {
        return true;
      }
      return base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
    {
      return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// converts an ouput-string to double (example inputs: "10mV", "20.000ms", "23x", "-44 µV", "1,3G Hz" )
    /// </summary>
    /// <remarks><para>
    /// Removes the unit-string and the first multiplicator found, then collects all characters
    /// that can form a number and converts them to the corresponding number.
    /// </para></remarks>
    /// <param name="value">Input (string)</param>
    /// <returns>Value (double)</returns>
    public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      // value must not be null, since GetType() is called on it.
      if (value.GetType() == typeof(string))
      {
        // evaluate additional attributes
        if (context != null)
        {
          // The first DoubleFormatAttribute overwrites format, unit and prefix flag on this
          // instance, and the new values stay for later calls.
          foreach (Attribute attribute in context.PropertyDescriptor.Attributes)
          {
            if (attribute is DoubleFormatAttribute)
            {
              m_Format = (string)(((DoubleFormatAttribute)attribute).Format);
              m_Unit = (string)(((DoubleFormatAttribute)attribute).Unit);
              m_ShowMultiplicators = (bool)(((DoubleFormatAttribute)attribute).UseMult);
              break;
            }
          }
        }

        double res = 0;

        try
        {
          res = ParseString((string)value);
        }
        catch (Exception)
        {
          try
          {
            // A value from the base parser is returned as is and skips the Range clamp below.
            return base.ConvertFrom(context, culture, value);
          }
          catch (Exception)
          {
          }
          // Without the exception flag, conversion goes on with res at 0, which is then clamped:
          // with a range of 1 to 10 the result is 1.
          if (m_bThrowException)
          {
            throw new FormatException();
          }
        }

        if (context != null)
        {
          // evaluate additional attributes, search for Range
          bool bRangeAttribute;
          double min, max;
          bRangeAttribute = false;
          min=max=0.0;

          // There is no break here, so with several RangeAttributes the last one counts.
          foreach (Attribute attribute in context.PropertyDescriptor.Attributes)
          {
            if (attribute is RangeAttribute)
            {
              bRangeAttribute = true;
              min = (double)(((RangeAttribute)attribute).Minimum);
              max = (double)(((RangeAttribute)attribute).Maximum);
            }
          }
          if (bRangeAttribute)
          {
            // Clamps to [min, max]: 150 with a range of 0 to 100 gives 100. If min exceeds max,
            // min wins because Max is applied last.
            res = Math.Max( Math.Min(max, res), min);
          }
        }
        return res;
      }
      else
      {
        return base.ConvertFrom(context, culture, value);
      }
    }
    /// <summary>
    /// converts an string-expression with unit and multiplicator into a number
    /// </summary>
    /// <remarks><para>
    /// Removes the unit-string and the first multiplicator found, then collects all characters
    /// that can form a number and converts them to the corresponding number.
    /// </para></remarks>
    /// <param name="text">the number-string to be parsed i.e. 10.3 mV</param>
    /// <returns>the parsed number in double format</returns>
    private double ParseString(string text)
    {
      double timeSeconds;
      if (TryParseTimeString(text, out timeSeconds)) return timeSeconds;

      string text2 = text;

      // The unit is removed before the prefix search so its letters are not taken as a prefix;
      // otherwise the "p" of "p.u." would count as pico.
      if (m_Unit != "")
        text2 = text2.Replace(m_Unit, "");

      // Commas then become decimal points, so "1,3" reads as 1.3. A thousands separator gets the
      // same treatment, so "1,300" also reads as 1.3.
      text2 = text2.Trim();

      // inputs are always parsed in en-US culture
      CultureInfo ci = new CultureInfo("en-US");

      //replace comma with decimal point
      text2 = text2.Replace(",", ci.NumberFormat.NumberDecimalSeparator);

      // determine multiplicator
      Multiplicator mult = null;
      // The first match wins, from atto upward, and every occurrence of that letter is blanked.
      // Case matters: "m" is milli, "M" is mega. A stray "a" left in the text, e.g. from a unit
      // spelled differently from m_Unit, is taken as atto. "-44 µV" with unit "V" leaves "-44 µ",
      // matches Micro and returns -4.4e-5; "1,3G Hz" returns 1.3e9.
      foreach (Multiplicator multiplicator in m_Multiplicators)
      {
        for (int i = 0; i < multiplicator.Text.Length; i++)
          if (text2.IndexOf(multiplicator.Text[i]) != -1)
          {
            mult = multiplicator;
            text2 = text2.Replace(multiplicator.Text[i], ' ');
            break;
          }
        if (mult != null)
          break;
      }
      // default = <none>
      if (mult == null)
        mult = (Multiplicator)m_Multiplicators.GetValue(6);

      {
        char[] charArr;
        double result;
        charArr = text2.ToCharArray();

        string temp = "";
        System.Text.StringBuilder numberString = new System.Text.StringBuilder();

        {
          //search all characters that can build a valid number and concat them
          bool bCanBeExponential = true;
          foreach(char c in charArr)
          {
            // Keeps digits, signs, commas, points and only the first E or e; everything else is
            // dropped, so "23x" reads as 23 and "1e3e" as 1e3.
            if ( Char.IsNumber(c) || ((c.ToString().ToUpper() == "E") && (bCanBeExponential == true)) || (c == '-' ||  c == '+' ||  c == ',' | c == '.') )
            {
            if (c.ToString().ToUpper() == "E")
              {
                bCanBeExponential = false;
                numberString.Append( 'e', 1  ); // char to string
              }
              else
              {
                numberString.Append( c, 1  ); // char to string
              }
            }
          }


          temp = numberString.ToString();

          NumberStyles style = NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign;

          result = 0;
          bool bOk;
          // Text with no number in it fails here; ConvertFrom then throws or returns 0, as
          // bThrowException says.
          bOk = double.TryParse(temp, style, ci, out result);
          if (!bOk)
            throw new FormatException();

          return result * mult.Factor;
        }
      }
    }
    /// <summary>
    /// Reads text written by GetValueAsTimeString back into seconds.
    /// </summary>
    private bool TryParseTimeString(string text, out double seconds)
    {
      seconds = 0.0;
      if (m_Unit.CompareTo("s") != 0) return false;

      string[] names = { "Tage", "Std", "Min" };
      double[] factors = { 86400.0, 3600.0, 60.0 };
      string rest = text;
      bool found = false;

      for (int i = 0; i < names.Length; i++)
      {
        int pos = rest.IndexOf(names[i]);
        if (pos < 0) continue;
        seconds += double.Parse(rest.Substring(0, pos).Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture) * factors[i];
        rest = rest.Substring(pos + names[i].Length);
        found = true;
      }

      if (!found) return false;

      rest = rest.Trim();
      if (rest != "") seconds += ParseString(rest);

      return true;
    }
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (context != null)
      {
        // evaluate additional attributes
        foreach (Attribute attribute in context.PropertyDescriptor.Attributes)
        {
          // Unlike ConvertFrom there is no break, so the last DoubleFormatAttribute wins. The
          // fields stay changed on the instance.
          if (attribute is DoubleFormatAttribute)
          {
            m_Format = (string)(((DoubleFormatAttribute)attribute).Format);
            m_Unit = (string)(((DoubleFormatAttribute)attribute).Unit);
            m_ShowMultiplicators = (bool)(((DoubleFormatAttribute)attribute).UseMult);
          }
        }
      }

      // get value as double
      if ((destinationType == typeof(string)) && (value.GetType() == typeof(double)))
      {
        {
          // value as double
          double dval = (double)value;
          // value as string
          string sval = "";

          // multiplikator suchen; wenn es nicht schon die passende potenz=1 ist; oder einheit ist regelbeschraenkt
          if (m_ShowMultiplicators && dval != 0 && (m_Unit.CompareTo("%") != 0) && (m_Unit.CompareTo("x") != 0))
          {
            // Reached only for nonzero values whose unit is neither "%" nor "x", so
            // PercentConverter output is never scaled despite its flag.
            foreach (Multiplicator multiplicator in m_Multiplicators)
            {
              // special handling for time units (s)
              if ((multiplicator.Factor >= 1) && (m_Unit.CompareTo("s") == 0))
              {
                sval = GetValueAsTimeString(dval);
                break;
              }

              // Magnitude in this prefix's units. The sign stays in dval, so a negative value gets
              // the same prefix as its positive counterpart.
              double valTest = Math.Abs((double)dval) / multiplicator.Factor;

              // when multiplicator-value corresponds to its selected format
              double valFormated = 0;
              // Rounds valTest through the output format first, so a value that would print as
              // 1000 moves on to the next prefix. 999.96 V with "0.0 " becomes 1000.0 at factor 1
              // and then prints as "1.0 kV". If the formatted text does not parse, the unrounded
              // value is kept.
              bool bRes = Double.TryParse(valTest.ToString(m_Format, culture), NumberStyles.Any, culture, out valFormated);
              if (bRes)
              {
                valTest = valFormated;
              }

              // The table is walked from the smallest factor up, so the first prefix that leaves a
              // value from 1 to just under 1000 wins. Magnitudes below 1e-18 or from 1e18 up match
              // no entry, leave sval empty and print unscaled.
              if ((valTest >= 1) && (valTest < 1000))
              {
                dval = dval / multiplicator.Factor;
                if (multiplicator.Text.Length > 0)
                {
                  sval = dval.ToString(m_Format, culture) + multiplicator.Text[0] + m_Unit;
                  break;
                }
                else
                {
                  sval = dval.ToString(m_Format, culture) + m_Unit;
                  break;
                }
              }
            }
          }

          // no multiplicator selected ?  /  Outside beyond the object ranking….
          if (sval.Length == 0)
            sval = dval.ToString(m_Format, culture) + m_Unit;

          return sval;
        }
      }
      else
      {
        // Strings pass through unchanged whatever the destination type.
        if (value.GetType() == typeof(string))
        {
          return (string)value;
        }
        else
        {
          return base.ConvertTo(context, culture, value, destinationType);
        }
      }
    }

    /// <summary>
    /// Converts a time-value/-interval given in seconds as a time-string, i.e. a time of day or
    /// fractions within a day.
    /// </summary>
    /// <param name="currentValue">value/interval in seconds to convert</param>
    /// <returns>string in format dd hh mm ss.ss</returns>
    protected string GetValueAsTimeString(double currentValue)
    {
      string valueText = "";

      // 1 day = 24 * 60 * 60 sec = 86400 sec
      int days = (int)(currentValue / 86400.0);
      // For non-negative input the remainder stays below one day. Negative input gives negative
      // fields, none of which is printed.
      currentValue -= days * 86400.0;

      // 1 hour = 60 * 60 sec = 3600 sec
      int hours = (int)(currentValue / 3600.0);
      currentValue -= hours * 3600.0;

      // 1 min = 60 sec
      int mins = (int)(currentValue / 60.0);

      // rest = seconds
      double secs = currentValue - mins * 60.0;

      if (days > 0)
      {
        valueText = days.ToString("0 Tage");
      }

      // && binds tighter than ||: hours show when nonzero, or as a padded "00 Std" when days
      // precede and minutes or seconds follow. 90061 s gives "1 Tage 01 Std 01 Min 1 s"; 86400 s
      // gives "1 Tage" alone.
      if ((hours > 0) || (valueText.Length > 0) && ((mins > 0) || (secs > 0)))
      {
        if (valueText.Length > 0)
        {
          valueText += " ";
          valueText += hours.ToString("00 Std");
        }
        else
        {
          valueText += hours.ToString("0 Std");
        }
      }

      // Same pattern: minutes show when nonzero, or as "00 Min" between a larger field and nonzero
      // seconds.
      if ((mins > 0) || (valueText.Length > 0) && (secs > 0))
      {
        if (valueText.Length > 0)
        {
          valueText += " ";
          valueText += mins.ToString("00 Min");
        }
        else
        {
          valueText += mins.ToString("0 Min");
        }
      }

      // Zero seconds are left out, so 3600 s gives "1 Std". Seconds use the converter's format
      // plus unit, so "0 " and "s" print 30.4 as "30 s".
      if (secs > 0)
      {
        if (valueText.Length > 0) valueText += " ";
        valueText += secs.ToString(m_Format + m_Unit);
      }

      return valueText;
    }
    #endregion

    #region Multiplicator Class
    /// <summary>
    /// Factor turns the displayed number into the base unit. Text holds the letters accepted on
    /// input, the first of them is written on output, and an empty Text means no prefix.
    /// </summary>
    public class Multiplicator
    {
      private string m_Name;
      private string m_Text;
      private double m_Factor;

      // formal: Multiplicator( "Pico", "p", 0.000000000001);
      public Multiplicator(string name, string text, double factor)
      {
        m_Name = name;
        m_Text = text;
        m_Factor = factor;
      }

      public string Name
      {
        get { return m_Name; }
      }

      public string Text
      {
        get { return m_Text; }
      }

      public double Factor
      {
        get { return m_Factor; }
      }
    }
    #endregion
  }
  //  SpecialDoubleConverter

  /// <summary>
  /// Converter for double values where the value should appear with a unit, and, if necessary,
  /// with a prefix like Giga, Kilo, Milli, Micro, Nano etc.
  /// </summary>
  public class ScaleableDoubleConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public ScaleableDoubleConverter()
      : base("", "", true, true)
    {


    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="format">Format necessary for outputting</param>
    /// <param name="unit">Unit string necessary for outputting</param>
    /// <param name="multiplicators">Should there be printed a prefix before the unit?</param>
    public ScaleableDoubleConverter(string format, string unit, bool multiplicators)
      : base(format, unit, multiplicators, true)
    {

    }

    /// <summary>
    /// Same prefix search as the base class, but the number of decimals depends on the prefix and
    /// on a ResolutionAttribute.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      //default resolution for printing values
      int resolution = 0;

      // evaluate additional attributes
      if (context != null)
      {
        foreach (Attribute attribute in context.PropertyDescriptor.Attributes)
        {
          if (attribute is DoubleFormatAttribute)
          {
            // The attribute's own format is not used here. The format starts at "0.000 " and is
            // reset for each value below, and the Format property keeps whatever the last
            // conversion set.
            Format = "0.000 ";
            m_Unit = (string)(((DoubleFormatAttribute)attribute).Unit);
            m_ShowMultiplicators = (bool)(((DoubleFormatAttribute)attribute).UseMult);
          }
          // Without a ResolutionAttribute, resolution stays 0.
          if (attribute is ResolutionAttribute)
            resolution = (int)(((ResolutionAttribute)attribute).Resolution);

        }
      }

      // get value as double
      if ((destinationType == typeof(string)) && (value.GetType() == typeof(double)))
      {
        {
          // value as double
          double dval = (double)value;
          // value as string
          string sval = "";

          // multiplikator suchen; wenn es nicht schon die passende potenz=1 ist; oder einheit ist regelbeschraenkt
          if (m_ShowMultiplicators && dval != 0 && (m_Unit.CompareTo("%") != 0) && (m_Unit.CompareTo("x") != 0))
          {
            foreach (Multiplicator multiplicator in m_Multiplicators)
            {
              // special handling for time units (s)
              if ((multiplicator.Factor >= 1) && (m_Unit.CompareTo("s") == 0))
              {
                sval = GetValueAsTimeString(dval);
                break;
              }

              if ((Math.Abs((double)dval) / multiplicator.Factor >= 1) && (Math.Abs((double)dval) / multiplicator.Factor < 1000))
              {
                bool bZeroTest = false;

                // special format, for example for harmonic analyser
                double res   = Math.Pow(10.0, Math.Floor((double)(resolution / 3)) * 3.0 + 3.0);
                // Remainder of dval after removing whole multiples of res. Math.Floor keeps it
                // within [0, res), also for negative dval: -1500 with res 1000 leaves 500.
                double valAfterRes = dval - res * Math.Floor(dval / res);
                // True when the remainder is at least res/1000. With resolution 0, 1234567 leaves
                // 567, so the test is true; 2000000 leaves 0.
                if (Math.Floor(1000.0 * valAfterRes / res) > 0.0)
                  bZeroTest = true;

                // Decimal exponent of the prefix less the resolution. With resolution 0, Mega
                // gives 6 and Kilo gives 3.
                double pot = (int)(Math.Log10(multiplicator.Factor));
                pot -= resolution;
                // Extra decimals appear only when pot is above 3 and the residue is nonzero, one
                // group of three for each i = 0, 3, 6… below pot. With pot 6 the format is
                // "0.000000 ", so 1234567 Hz prints as "1.234567 MHz", while 2000000 Hz prints as
                // "2.000 MHz".
                if (pot > 3 && bZeroTest == true)
                  {
                    Format = "0.";
                    for (int i = 0; i < pot; i += 3)
                      Format += "000";
                    Format += " ";
                  }
                else
                {
                  Format = "0.000 ";
                }

                dval = dval / multiplicator.Factor;
                if (multiplicator.Text.Length > 0)
                {
                  sval = dval.ToString(Format, culture) + multiplicator.Text[0] + m_Unit;
                  break;
                }
                else
                {
                  sval = dval.ToString(Format, culture) + m_Unit;
                  break;
                }
              }
            }
          }

          // no multiplicator selected ? / Outside beyond the object ranking….  
          if (sval.Length == 0)
            sval = dval.ToString(Format) + m_Unit;

          return sval;
        }
      }
      else
      {
        if (value.GetType() == typeof(string))
        {
          return (string)value;
        }
        else
        {
          return base.ConvertTo(context, culture, value, destinationType);
        }
      }
    }
  }



  /// <summary>
  /// Converts a double value withour a prefix or a common unit
  /// </summary>
  public class DoubleAttConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public DoubleAttConverter()
      : base("0.0", "", false, true)
    {


    }
  }


  /// <summary>
  /// Converts a voltage double value
  /// The value will appear with a prefix (Giga, Mega, Kilo, Milli, ...) and a unit (Volt)
  /// </summary>
  public class VoltageConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public VoltageConverter()
      : base("0.0 ", "V", true, true)
    {
    }
  }
  /// <summary>
  /// Converts a frequency double value
  /// The value will appear with a prefix (Giga, Mega, Kilo, Milli, ...) and a unit (Hz)
  /// </summary>
  public class FrequencyConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public FrequencyConverter()
      : base("0.0 ", "Hz", true, true)
    {
    }
  }
  /// <summary>
  /// Converts a current double value
  /// The value will appear with a prefix (Giga, Mega, Kilo, Milli, ...) and a unit (Ampere)
  /// </summary>
  public class CurrentConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public CurrentConverter()
      : base("0.0 ", "A", true, true)
    {
    }
  }
  /// <summary>
  /// Converts a resistance double value
  /// The value will appear with a prefix (Giga, Mega, Kilo, Milli, ...) and a unit (Ohm)
  /// </summary>
  public class ResistanceConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public ResistanceConverter()
      : base("0.0 ", "Ω", true, true)
    {
    }
  }
  /// <summary>
  /// Converts a phase double value
  /// The value will appear with a unit (degree)
  /// </summary>
  public class DegreeConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public DegreeConverter()
      : base("0.00 ", "°", false, true)
    {
    }
  }
  /// <summary>
  /// Converts a phase double value
  /// The value will appear with a unit (rad)
  /// </summary>
  public class RadConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public RadConverter()
      : base("0.0000 ", "rad", false, true)
    {
    }
  }
  /// <summary>
  /// Converts an amplitude double value
  /// The value will appear with a unit (dB)
  /// </summary>
  public class dBConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public dBConverter()
      : base("0.00 ", "dB", false, true)
    {
    }
  }
  /// <summary>
  /// Converts a per unit double value
  /// The value will appear with a unit (p.u.), e.g. voltage base 0.92 p.u. 
  /// </summary>
  public class PerUnitConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public PerUnitConverter()
      : base("0.000 ", "p.u.", false, true)
    {
    }
  }
  /// <summary>
  /// Converts a reactive power double value
  /// The value will appear with a prefix (Giga, Mega, Kilo, Milli, ...) and a unit (var)
  /// </summary>
  public class ReactivePowerConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public ReactivePowerConverter()
      : base("0.0 ", "var", true, true)
    {
    }
  }
  /// <summary>
  /// Converts a complex power double value
  /// The value will appear with a prefix (Giga, Mega, Kilo, Milli, ...) and a unit (VA)
  /// </summary>
  public class ComplexPowerConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public ComplexPowerConverter()
      : base("0.0 ", "VA", true, true)
    {
    }
  }

  /// <summary>
  /// Converts a distance double value
  /// The value will appear with a prefix (Giga, Mega, Kilo, Milli, ...) and a unit (m)
  /// </summary>
  public class DistanceConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public DistanceConverter()
      : base("0.0 ", "m", true, true)
    {
    }
  }

  /// <summary>
  /// Converts a percent double value
  /// The value will appear with a prefix (Giga, Mega, Kilo, Milli, ...) and a unit (%)
  /// </summary>
  public class PercentConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public PercentConverter()
      : base("0.0 ", "%", true, true)
    {
    }
  }

  /// <summary>
  /// Converts a time double value
  /// The value will appear with a prefix (Giga, Mega, Kilo, Milli, ...) and a unit (s)
  /// </summary>
  public class TimeConverter : SpecialDoubleConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public TimeConverter()
      : base("0 ", "s", true, true)
    {
    }
  }

  /// <summary>
  /// Converter for arrays of percents
  /// </summary>
  public class PercentArrayConverter : SpecialDoubleArrayConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public PercentArrayConverter()
      : base(typeof(PercentConverter), false)
    {
    }
  }

  /// <summary>
  /// Converter for local IP-Addresses
  /// </summary>
  public class LocalIPAdressConverter : TypeConverter
  {
    /// <summary>
    /// IPHostentry corresponding to the corresponding IP-Adress
    /// </summary>
    private System.Net.IPHostEntry m_hostEntry;

    /// <summary>
    /// determines if IP-Adress 127.0.0.1 will be added to the list 
    /// </summary>
    public bool AddLoopBackAddress
    {
      get { return m_AddLoopBackAddress; }
      set { m_AddLoopBackAddress = value; }
    }
    private bool m_AddLoopBackAddress = true;

    /// <summary>
    /// Constructor
    /// </summary>
    public LocalIPAdressConverter()
    {
      // The DNS lookup runs once, in the constructor, so the list shows the addresses of that
      // moment, and a failed lookup throws from the constructor.
      m_hostEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
    }

    /// <summary>
    /// Is converter support a standard-values-lookup?
    /// </summary>
    /// <param name="context"></param>
    /// <returns>always true</returns>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      // The list is not made exclusive, so an address outside it can still be typed.
      return true;
    }

    /// <summary>
    /// Returns a collection of local IP-Adresses, can containa IP-Adress 127.0.0.1
    /// </summary>
    /// <param name="context"></param>
    /// <returns>Collection of IP-Adresses</returns>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      ArrayList arr = new ArrayList();

      if (m_AddLoopBackAddress)
        arr.Add("127.0.0.1");

      foreach (System.Net.IPAddress hostaddress in m_hostEntry.AddressList)
      {
        arr.Add(hostaddress.ToString());
      }

      StandardValuesCollection ret = new StandardValuesCollection(arr);

      return ret;
    }
  }

  /// <summary>
  /// Converts a ToggeAction enum value to a string (describing the adequat action)
  /// </summary>
  public class ToggleActionConverter : SpecialEnumConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public ToggleActionConverter() : base(typeof(ToggleMode), null)
    {
      NameList = new string[3]
      {
        "Disabled",
        "Enabled",
        "Triggered",
      };
    }
  }

}
