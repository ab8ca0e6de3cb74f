/*
 * Exposes a sweep test's averaging settings and measurement modes by reading them from its sweep
 * settings object, and picks the phase-margin mode when the test is set up. The nested settings
 * class holds the sweep frequency range, point count, sweep mode, reference resistance and
 * averaging arrays, mostly wrapped in change notifiers that init creates. Start, stop, center and
 * span setters all write the same start/stop pair, clamp it to the allowed limits, reset the zoom
 * range to cover it, and then tell the owning test that settings changed. An explicit list of
 * frequency points can also be edited point by point; each edit syncs the point count, start and
 * stop back from that list. GetCSVString turns five of the settings into a single separator-joined
 * line.
 */
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.BodeCommon.PhaseMargin;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.UI.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
  public partial class BaseSweepTest : BaseTest
  {
    /// <summary>
    /// Each averaging accessor below expects Settings to be a BaseSweepTestSettings; any other type
    /// makes the as-cast give null and the member access throw.
    /// </summary>
    public override int AVGSettingsDepth
    {
      get
      {
        return (this.Settings as BaseSweepTest.BaseSweepTestSettings).AverageDeep;
      }
    }

    /// <summary>
    /// Slot 0 of the per-trace averaging arrays belongs to trace 1 and slot 1 to trace 2; init
    /// sizes these arrays to exactly two entries.
    /// </summary>
    public override int AVGSettingsActDepthTr1
    {
      get
      {
        return (this.Settings as BaseSweepTest.BaseSweepTestSettings).AverageActDepth[0];
      }
      set
      {
        (this.Settings as BaseSweepTest.BaseSweepTestSettings).AverageActDepth[0] = value;
      }
    }

    public override int AVGSettingsActDepthTr2
    {
      get
      {
        return (this.Settings as BaseSweepTest.BaseSweepTestSettings).AverageActDepth[1];
      }
      set
      {
        (this.Settings as BaseSweepTest.BaseSweepTestSettings).AverageActDepth[1] = value;
      }
    }

    public override bool AVGSettingsDepthIsInfinite
    {
      get
      {
        return (this.Settings as BaseSweepTest.BaseSweepTestSettings).AverageDeepInf;
      }
    }

    /// <summary>
    /// Returns the averaging type chosen for trace 1, which init sets to AVGType.AVG.
    /// </summary>
    public override AVGType AVGSettingsTypeTR1
    {
      get
      {
        return (this.Settings as BaseSweepTest.BaseSweepTestSettings).AverageTypeTr[0];
      }
    }

    public override AVGType AVGSettingsTypeTR2
    {
      get
      {
        return (this.Settings as BaseSweepTest.BaseSweepTestSettings).AverageTypeTr[1];
      }
    }

    /// <summary>
    /// Reads the per-trace flag from UseAverageTypes; the flag array starts as two false entries.
    /// </summary>
    public override bool AVGSettingsModeTR1
    {
      get
      {
        return (this.Settings as BaseSweepTest.BaseSweepTestSettings).UseAverageTypes[0];
      }
    }

    public override bool AVGSettingsModeTR2
    {
      get
      {
        return (this.Settings as BaseSweepTest.BaseSweepTestSettings).UseAverageTypes[1];
      }
    }

    public override bool AveragingSupported
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Reads the mode from the results of the document's selected test, not from this instance's
    /// own results, and needs those results to be TestResults with at least two traces.
    /// </summary>
    public override BaseTest.MeasurementMode MeasurementModeTR1
    {
      get
      {
        return (this.Document.SelectedTest.Results as BaseSweepTest.TestResults).Trace[0].MeasurementMode;
      }
    }

    public override BaseTest.MeasurementMode MeasurementModeTR2
    {
      get
      {
        return (this.Document.SelectedTest.Results as BaseSweepTest.TestResults).Trace[1].MeasurementMode;
      }
    }

    public override void CreateCalibrationObjects()
    {
    }

    /// <summary>
    /// Under automation the phase margin is fixed to Continuous and cursor calculations are
    /// switched off. Otherwise both follow the helper's current phase-margin setting and whether
    /// this test supports cursor calculations.
    /// </summary>
    private void InitializePhaseMargin()
    {
      if (this.Document.Automation)
      {
        this.mPhaseMargin = PhaseMargin.Continuous;
        this.mEnableCursorCalculations = false;
      }
      else
      {
        this.mPhaseMargin = BodeHelper.PhaseMargin;
        this.mEnableCursorCalculations = this.SupportsCursorCalcualtions;
      }
    }

    public partial class BaseSweepTestSettings : BaseSweepModesTestSettings
    {
      /// <summary>
      /// Per-trace flags, indexed like the other averaging arrays (0 = trace 1, 1 = trace 2).
      /// </summary>
      private bool[] mUseAverageTypes = new bool[2];
      /// <summary>
      /// Averaging depth, starting at the library's default number of lines.
      /// </summary>
      private int mAverageDeep = Average.DefaultNrOfLines;
      private ChangeNotifier<double> m_lfStartFrequency;
      private ChangeNotifier<double> m_lfStopFrequency;
      private ChangeNotifier<SweepMode> m_eSweepMode;
      private ChangeNotifier<int> m_FrequencyCount;
      /// <summary>
      /// Explicit list of sweep points. It is a plain array, so changing it raises no notification
      /// by itself; it stays null until FrequencyCount or SetFrequencyRangeValue fills it.
      /// </summary>
      private double[] m_lfFrequency;
      private ChangeNotifier<double> m_lfZoomStartFrequency;
      private ChangeNotifier<double> m_lfZoomStopFrequency;
      private ChangeNotifier<double> mReferenceResistance;
      private ChangeNotifier<Velteto.BodeAnalyzer.UI.Converter.ToggleMode> m_eCopyFromZoom;
      private ChangeNotifier<MeasTaskType> m_eTaskType;
      private ChangeNotifier<bool> mAutoCalcFrequencies;
      private ChangeNotifier<bool[]> mAvgOnAtPressCopy2Mem;
      private ChangeNotifier<AVGType[]> mAverageTypeTr;
      private ChangeNotifier<int[]> mAverageActDepth;
      private bool mAverageDeepInf;

      /// <summary>
      /// Returns the component-model property descriptors of this instance, the same kind of
      /// collection that the CSV export searches by name.
      /// </summary>
      public PropertyDescriptorCollection getPropertyDescriptor()
      {
        return TypeDescriptor.GetProperties((object) this);
      }

      /// <summary>
      /// Both constructors run init, so every notifier field exists before any property is read.
      /// </summary>
      public BaseSweepTestSettings()
      {
        this.init();
      }

      public BaseSweepTestSettings(ITest test)
        : base(test)
      {
        this.init();
      }

      /// <summary>
      /// Copies only the start, stop, task type, sweep mode, point count, reference resistance and
      /// connection setup fields. The zoom range, averaging arrays and the explicit frequency list
      /// stay as they are.
      /// </summary>
      public void CopySerializedValues(BaseSweepTest.BaseSweepTestSettings settings)
      {
        this.m_lfStartFrequency = settings.m_lfStartFrequency;
        this.m_lfStopFrequency = settings.m_lfStopFrequency;
        this.m_eTaskType = settings.m_eTaskType;
        this.m_eSweepMode = settings.m_eSweepMode;
        this.m_FrequencyCount = settings.m_FrequencyCount;
        this.mReferenceResistance = settings.mReferenceResistance;
        this.mConnectionSetupSwitch = settings.mConnectionSetupSwitch;
      }

      /// <summary>
      /// Builds five "label: value" fields in a fixed order (start, stop, point count, sweep mode,
      /// reference resistance) and joins them with the separator.
      /// </summary>
      public string GetCSVString(string seperator, IFormatProvider formatProvider)
      {
        // Each field must be wrapped when the separator equals the decimal separator, because
        // otherwise a value such as "1,5" could not be told apart from two fields. The configured
        // CSV decimal separator is the default basis for this check.
        bool wrap = Properties.Options.Default.CSVDecimalSeparator.Equals(seperator);
        // A CultureInfo provider overrides that default. For example, with separator "," and a
        // culture whose decimal separator is ",", wrap becomes true, whatever the options say.
        if (formatProvider is System.Globalization.CultureInfo)
          wrap = seperator.Equals((formatProvider as System.Globalization.CultureInfo).NumberFormat.NumberDecimalSeparator);
        PropertyDescriptorCollection properties = this.GetProperties();
        List<StringBuilder> objs = new List<StringBuilder>();
        StringBuilder stringBuilder1 = new StringBuilder();
        stringBuilder1.Append("Start Frequency (Hz): ");
        this.AddPropertyCSVString(stringBuilder1, properties, "StartFrequency", formatProvider);
        objs.Add(stringBuilder1);
        StringBuilder stringBuilder2 = new StringBuilder();
        stringBuilder2.Append("Stop Frequency (Hz): ");
        this.AddPropertyCSVString(stringBuilder2, properties, "StopFrequency", formatProvider);
        objs.Add(stringBuilder2);
        StringBuilder stringBuilder3 = new StringBuilder();
        stringBuilder3.Append("Number of Points: ");
        this.AddPropertyCSVString(stringBuilder3, properties, "FrequencyCount", formatProvider);
        objs.Add(stringBuilder3);
        StringBuilder stringBuilder4 = new StringBuilder();
        stringBuilder4.Append("Sweep Mode: ");
        this.AddPropertyCSVString(stringBuilder4, properties, "SweepMode", formatProvider);
        objs.Add(stringBuilder4);
        StringBuilder stringBuilder5 = new StringBuilder();
        stringBuilder5.Append("Reference Resistance (Ohm): ");
        this.AddPropertyCSVString(stringBuilder5, properties, "ReferenceResistance", formatProvider);
        objs.Add(stringBuilder5);
        // The wrap decision is passed in as a delegate, so every builder gets the same flag.
        objs.ForEach(sb => sb.WrapForCSV(() => wrap));
        return string.Join<StringBuilder>(seperator, (IEnumerable<StringBuilder>) objs);
      }

      /// <summary>
      /// Does a linear search by property name and appends the value of the first match only. If no
      /// property has that name, the field is left as its label alone.
      /// </summary>
      private void AddPropertyCSVString(StringBuilder csvString, PropertyDescriptorCollection propCollection, string propertyName, IFormatProvider formatProvider)
      {
        foreach (PropertyDescriptor propCollectionItem in propCollection)
        {
          if (propCollectionItem.Name == propertyName)
          {
            object obj = propCollectionItem.GetValue((object) this);
            // Doubles are formatted through the given provider, so the decimal mark follows it;
            // any other value is appended through its own string form.
            if (obj is double)
              csvString.Append(((double) obj).ToString(formatProvider));
            else
              csvString.Append(obj);
            break;
          }
        }
      }

      /// <summary>
      /// Creates every change notifier first, then assigns default values through them, so the
      /// values are set on notifiers that already exist.
      /// </summary>
      private void init()
      {
        // Start, stop, sweep mode, point count and the zoom pair are created with Notify; the
        // remaining notifiers below use DoNotNotify, so changes to them raise no notification
        // through their notifier.
        this.m_lfStartFrequency = ChangeNotifier.Create<double>((System.Linq.Expressions.Expression<Func<double>>) (() => this.StartFrequency), this.Notify);
        this.m_lfStopFrequency = ChangeNotifier.Create<double>((System.Linq.Expressions.Expression<Func<double>>) (() => this.StopFrequency), this.Notify);
        this.m_eSweepMode = ChangeNotifier.Create<SweepMode>((System.Linq.Expressions.Expression<Func<SweepMode>>) (() => this.SweepMode), this.Notify);
        this.m_FrequencyCount = ChangeNotifier.Create<int>((System.Linq.Expressions.Expression<Func<int>>) (() => this.FrequencyCount), this.Notify);
        this.m_lfZoomStartFrequency = ChangeNotifier.Create<double>((System.Linq.Expressions.Expression<Func<double>>) (() => this.ZoomStartFrequency), this.Notify);
        this.m_lfZoomStopFrequency = ChangeNotifier.Create<double>((System.Linq.Expressions.Expression<Func<double>>) (() => this.ZoomStopFrequency), this.Notify);
        this.mReferenceResistance = ChangeNotifier.Create<double>((System.Linq.Expressions.Expression<Func<double>>) (() => this.ReferenceResistance), this.DoNotNotify);
        this.m_eCopyFromZoom = ChangeNotifier.Create<Velteto.BodeAnalyzer.UI.Converter.ToggleMode>((System.Linq.Expressions.Expression<Func<Velteto.BodeAnalyzer.UI.Converter.ToggleMode>>) (() => this.CopyFromZoom), this.DoNotNotify);
        this.m_eTaskType = ChangeNotifier.Create<MeasTaskType>((System.Linq.Expressions.Expression<Func<MeasTaskType>>) (() => this.TaskType), this.DoNotNotify);
        this.mAutoCalcFrequencies = ChangeNotifier.Create<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.AutoCalcFrequencies), this.DoNotNotify);
        this.mAvgOnAtPressCopy2Mem = ChangeNotifier.Create<bool[]>((System.Linq.Expressions.Expression<Func<bool[]>>) (() => this.AvgOnAtPressCopy2Mem), this.DoNotNotify);
        this.mAverageTypeTr = ChangeNotifier.Create<AVGType[]>((System.Linq.Expressions.Expression<Func<AVGType[]>>) (() => this.AverageTypeTr), this.DoNotNotify);
        this.mAverageActDepth = ChangeNotifier.Create<int[]>((System.Linq.Expressions.Expression<Func<int[]>>) (() => this.AverageActDepth), this.DoNotNotify);
        // The defaults are a sweep from 100 kHz to 30 MHz with 201 points and a 50 Ω reference.
        // Sweep mode is not assigned here, and the frequency list stays null.
        this.m_lfStartFrequency.Value = 100000.0;
        this.m_lfStopFrequency.Value = 30000000.0;
        this.m_FrequencyCount.Value = 201;
        this.mReferenceResistance.Value = 50.0;
        this.m_eCopyFromZoom.Value = Velteto.BodeAnalyzer.UI.Converter.ToggleMode.Disabled;
        this.m_eTaskType.Value = MeasTaskType.Both;
        this.mAutoCalcFrequencies.Value = true;
        // Both averaging arrays are sized to exactly two entries, one per trace, matching the
        // [0]/[1] accessors on the test.
        this.mAvgOnAtPressCopy2Mem.Value = new bool[2];
        this.mAverageTypeTr.Value = new AVGType[2]
        {
          AVGType.AVG,
          AVGType.AVG
        };
        this.mAverageActDepth.Value = new int[2];
        this.mConnectionSetupSwitch = Velteto.BodeAnalyzer.Device.Setup.ConnectionSetup.Standard;
      }

      /// <summary>
      /// Writes the notifier directly. This skips the StopFrequency setter's minimum-span check,
      /// the zoom update and the OnSettingsChanged call.
      /// </summary>
      public void SetFstopToFmax()
      {
        this.m_lfStopFrequency.Value = this.maxFreq;
      }

      /// <summary>
      /// Stored through a DoNotNotify notifier, so changing it raises no notification through the
      /// notifier; it defaults to true.
      /// </summary>
      public bool AutoCalcFrequencies
      {
        get
        {
          return this.mAutoCalcFrequencies.Value;
        }
        set
        {
          this.mAutoCalcFrequencies.Value = value;
        }
      }

      public double GetMaxFrequency()
      {
        return this.maxFreq;
      }

      /// <summary>
      /// Kept in the owning test's level setup rather than in this object, so the owner must be a
      /// BaseTest.
      /// </summary>
      public bool UseShapedLevel
      {
        get
        {
          return (this.mTest as BaseTest).LevelSetup.UseShapedLevel;
        }
        set
        {
          (this.mTest as BaseTest).LevelSetup.UseShapedLevel = value;
        }
      }

      /// <summary>
      /// Start may be above stop, because the setters allow a descending range. For example, start
      /// 1 MHz and stop 100 kHz gives 100 kHz here.
      /// </summary>
      public override double MinMeasFrequency
      {
        get
        {
          return Math.Min(this.StartFrequency, this.StopFrequency);
        }
      }

      /// <summary>
      /// The value lives in the test's level setup and is excluded from XML, so it is not saved
      /// with these settings. Each read also refreshes the level description.
      /// </summary>
      [RangeAttribute(-27.0, 13.0)]
      [TypeConverter(typeof (Velteto.BodeAnalyzer.UI.Converter.DoubleAttConverter))]
      [DoubleFormat("0.00 ", "dBm", true)]
      [PropertyDescription(typeof (Velteto.BodeAnalyzer.Controls.AdvancedLabel), 0)]
      [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
      [Velteto.BodeAnalyzer.UI.Attributes.Order(0)]
      [XmlIgnore]
      public override double Level
      {
        get
        {
          var deviceLevel = this.mTest.Document.SelectedDevice.DeviceSetup.LeveldBm;
          this.UpdatePropertiesLevelDescription();
          return (this.mTest as BaseTest).LevelSetup.LeveldBm;
        }
        set
        {
          // An unchanged level returns early, so the device command is not rebuilt needlessly.
          if ((this.mTest as BaseTest).LevelSetup.LeveldBm == value)
            return;
          (this.mTest as BaseTest).LevelSetup.LeveldBm = value;
          // The new level goes to both the level setup and the device settings manager before the
          // device command is re-initialized, so that command sees the new value.
          this.mTest.DeviceSettingsManager.LeveldBm = value;
          this.mTest.ReInitDeviceCommand();
          this.UpdatePropertiesLevelDescription();
        }
      }

      /// <summary>
      /// Returns a new array holding the same points, so a caller that edits the result leaves the
      /// stored list unchanged.
      /// </summary>
      [RangeAttribute(10.0, 40000000.0)]
      [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
      [DoubleFormat("0.000 ", "Hz", true)]
      [TypeConverter(typeof (Velteto.BodeAnalyzer.UI.Converter.ScaleableDoubleConverter))]
      public double[] GetFrequencyRangeValues()
      {
        int length = this.Frequencies.GetLength(0);
        double[] points = new double[length];
        for (int index = 0; index < this.Frequencies.GetLength(0); ++index)
          points[index] = this.Frequencies[index];
        return points;
      }

      [TypeConverter(typeof (Velteto.BodeAnalyzer.UI.Converter.ScaleableDoubleConverter))]
      [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
      [DoubleFormat("0.000 ", "Hz", true)]
      [RangeAttribute(10.0, 40000000.0)]
      public double GetFrequencyRangeValue(int index)
      {
        // Returns NaN instead of throwing when there is no list or the index is past its end.
        if (this.Frequencies == null || index >= this.Frequencies.GetLength(0))
          return double.NaN;
        return this.Frequencies[index];
      }

      /// <summary>
      /// Sets one sweep point, rounded to whole hertz, and returns the rounded value. It may create
      /// the list or grow it before syncing count, start and stop from the list.
      /// </summary>
      [TypeConverter(typeof (Velteto.BodeAnalyzer.UI.Converter.ScaleableDoubleConverter))]
      [RangeAttribute(10.0, 40000000.0)]
      [DoubleFormat("0.000 ", "Hz", true)]
      [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
      public double SetFrequencyRangeValue(int index, double frequency)
      {
        double num = Math.Round(frequency);
        // A point that already holds the rounded value needs no change, so the method returns
        // right away and the owner is not notified.
        if (this.Frequencies != null && index < this.Frequencies.GetLength(0) && this.Frequencies[index] == num)
          return num;
        // With no list yet, index + 1 entries are made, all equal to the value. For example, index
        // 2 and 1000 Hz give [1000, 1000, 1000].
        if (this.Frequencies == null || this.Frequencies.GetLength(0) == 0)
        {
          double[] numArray = new double[index + 1];
          for (int index1 = 0; index1 < numArray.GetLength(0); ++index1)
            numArray[index1] = num;
          this.m_lfFrequency = numArray;
        }
        else if (index < this.Frequencies.GetLength(0))
        {
          this.Frequencies[index] = num;
        }
        else
        {
          // Setting past the end grows the list to index + 1 entries and keeps the existing
          // points. The slots from the old last point up to the new index are then spread evenly
          // between the old last value and the new value.
          double[] numArray = new double[index + 1];
          for (int index1 = 0; index1 < this.Frequencies.GetLength(0); ++index1)
            numArray[index1] = this.Frequencies[index1];
          double num1 = this.Frequencies[this.Frequencies.GetLength(0) - 1];
          double num2 = num;
          double num3 = Math.Log10(num1);
          double num4 = Math.Log10(num2);
          // num5 counts the old last slot plus every new slot, so it is at least 2 and num5 - 1 is
          // never zero. For example, growing from length 2 to index 4 gives 5 - 2 + 1 = 4.
          int num5 = numArray.GetLength(0) - this.Frequencies.GetLength(0) + 1;
          double num6 = num2 - num1;
          for (int index1 = 0; index1 < num5; ++index1)
          {
            // Linear spacing: with old points [100, 200] and 600 Hz at index 4, the step is 400 /
            // 3, so slots 1 to 4 become 200, 333.33, 466.67 and 600. These filled points are not
            // rounded.
            if (this.SweepMode == SweepMode.Linear)
            {
              numArray[index1 + this.Frequencies.GetLength(0) - 1] = num1 + num6 / (double) (num5 - 1) * (double) index1;
            }
            else
            {
              // Only linear and logarithmic modes fill the new slots; in any other mode they keep
              // the array's default 0.
              if (this.SweepMode != SweepMode.Logarithmic)
                continue;
              // Logarithmic spacing interpolates in log10 and converts back, so the points form a
              // geometric series from the old last value up to the new one.
              double x = num3 + (num4 - num3) / (double) (num5 - 1) * (double) index1;
              double num7 = Math.Pow(10.0, x);
              numArray[index1 + this.Frequencies.GetLength(0) - 1] = num7;
            }
          }
          this.m_lfFrequency = numArray;
        }
        // The notifiers are written directly, so start and stop follow the first and last point
        // without the minimum-span clamping done by the public setters.
        this.m_FrequencyCount.Value = this.Frequencies.GetLength(0);
        this.m_lfStartFrequency.Value = this.Frequencies[0];
        this.m_lfStopFrequency.Value = this.Frequencies[this.Frequencies.GetLength(0) - 1];
        if (this.mTest != null)
          this.mTest.OnSettingsChanged(this.Frequencies);
        return num;
      }

      /// <summary>
      /// Empties the list and sets the count to 0. Start and stop keep their values, and the owner
      /// is notified with the empty list.
      /// </summary>
      public void ClearFrequencyRange()
      {
        this.m_lfFrequency = new double[0];
        this.m_FrequencyCount.Value = 0;
        if (this.mTest == null)
          return;
        this.mTest.OnSettingsChanged(this.Frequencies);
      }

      /// <summary>
      /// Setting the start rounds the value and then keeps the range at least minSpan wide. The
      /// zoom range is then reset to the full range and the owner is notified.
      /// </summary>
      [TypeConverter(typeof (Velteto.BodeAnalyzer.UI.Converter.ScaleableDoubleConverter))]
      [RangeAttribute(10.0, 50000000.0)]
      [NeedsUserRecalibration(true, true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Round(0.0, 999.9999999, 1)]
      [Velteto.BodeAnalyzer.UI.Attributes.Order(0)]
      [DoubleFormat("0.000 ", "Hz", true)]
      [NeedsProbeWarningState(true, true)]
      [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
      [Velteto.BodeAnalyzer.UI.Attributes.RoundDefault(0)]
      public double StartFrequency
      {
        get
        {
          return this.m_lfStartFrequency.Value;
        }
        set
        {
          // The early return compares the raw value, before rounding.
          if (this.m_lfStartFrequency.Value == value)
            return;
          this.m_lfStartFrequency.Value = this.Round(value, "StartFrequency", 0);
          // The sign of the span decides which side of stop the start is pushed to. For example,
          // with stop 1000 and minSpan 10, setting start to 995 gives 990, while setting it to
          // 1003 gives 1010. A span of exactly zero counts as ascending.
          if (Math.Abs(this.FrequencySpan) < this.minSpan)
          {
            if (this.FrequencySpan >= 0.0)
            {
              this.m_lfStartFrequency.Value = this.StopFrequency - this.minSpan;
              // If the push would cross minFreq, start is pinned at minFreq and stop moves up
              // instead, so the span is still minSpan.
              if (this.m_lfStartFrequency.Value < this.minFreq)
              {
                this.m_lfStartFrequency.Value = this.minFreq;
                this.m_lfStopFrequency.Value = this.minFreq + this.minSpan;
              }
            }
            else
            {
              // Descending range: start is placed above stop. If that would pass maxFreq, start is
              // pinned at maxFreq and stop is moved down to keep the span at minSpan.
              this.m_lfStartFrequency.Value = this.StopFrequency + this.minSpan;
              if (this.m_lfStartFrequency.Value > this.maxFreq)
              {
                this.m_lfStartFrequency.Value = this.maxFreq;
                this.m_lfStopFrequency.Value = this.maxFreq - this.minSpan;
              }
            }
          }
          // The zoom range always holds the lower and higher ends in that order, whichever way the
          // sweep runs.
          this.m_lfZoomStartFrequency.Value = Math.Min(this.m_lfStartFrequency.Value, this.m_lfStopFrequency.Value);
          this.m_lfZoomStopFrequency.Value = Math.Max(this.m_lfStartFrequency.Value, this.m_lfStopFrequency.Value);
          if (this.mTest == null)
            return;
          this.mTest.OnSettingsChanged();
        }
      }

      /// <summary>
      /// These zoom setters only store the value. They do no clamping and raise no owner
      /// notification; CopyFromZoom later reads these values back.
      /// </summary>
      public double ZoomStartFrequency
      {
        get
        {
          return this.m_lfZoomStartFrequency.Value;
        }
        set
        {
          this.m_lfZoomStartFrequency.Value = value;
        }
      }

      public double ZoomStopFrequency
      {
        get
        {
          return this.m_lfZoomStopFrequency.Value;
        }
        set
        {
          this.m_lfZoomStopFrequency.Value = value;
        }
      }

      /// <summary>
      /// Mirrors StartFrequency: the value is rounded, the stop is pushed to keep the range at
      /// least minSpan wide, the zoom range is reset and the owner is notified.
      /// </summary>
      [DoubleFormat("0.000 ", "Hz", true)]
      [NeedsUserRecalibration(true, true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Round(0.0, 999.9999999, 1)]
      [NeedsProbeWarningState(true, true)]
      [Order(1)]
      [RangeAttribute(10.0, 50000000.0)]
      [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
      [TypeConverter(typeof (Velteto.BodeAnalyzer.UI.Converter.ScaleableDoubleConverter))]
      [Velteto.BodeAnalyzer.UI.Attributes.RoundDefault(0)]
      public double StopFrequency
      {
        get
        {
          return this.m_lfStopFrequency.Value;
        }
        set
        {
          if (this.m_lfStopFrequency.Value == value)
            return;
          this.m_lfStopFrequency.Value = this.Round(value, "StopFrequency", 0);
          // With start 1000 and minSpan 10, setting stop to 1005 gives 1010 and setting it to 997
          // gives 990. If the push would pass maxFreq or drop below minFreq, that limit pins stop
          // and start moves instead.
          if (Math.Abs(this.FrequencySpan) < this.minSpan)
          {
            if (this.FrequencySpan >= 0.0)
            {
              this.m_lfStopFrequency.Value = this.StartFrequency + this.minSpan;
              if (this.m_lfStopFrequency.Value > this.maxFreq)
              {
                this.m_lfStopFrequency.Value = this.maxFreq;
                this.m_lfStartFrequency.Value = this.maxFreq - this.minSpan;
              }
            }
            else
            {
              this.m_lfStopFrequency.Value = this.StartFrequency - this.minSpan;
              if (this.m_lfStopFrequency.Value < this.minFreq)
              {
                this.m_lfStopFrequency.Value = this.minFreq;
                this.m_lfStartFrequency.Value = this.minFreq + this.minSpan;
              }
            }
          }
          this.m_lfZoomStopFrequency.Value = Math.Max(this.m_lfStartFrequency.Value, this.m_lfStopFrequency.Value);
          this.m_lfZoomStartFrequency.Value = Math.Min(this.m_lfStartFrequency.Value, this.m_lfStopFrequency.Value);
          if (this.mTest == null)
            return;
          this.mTest.OnSettingsChanged();
        }
      }

      /// <summary>
      /// Derived from start and stop and excluded from XML. Setting it moves the range and keeps
      /// its span, including the span's sign.
      /// </summary>
      [XmlIgnore]
      [DoubleFormat("0.000 ", "Hz", true)]
      [TypeConverter(typeof (Velteto.BodeAnalyzer.UI.Converter.ScaleableDoubleConverter))]
      [Velteto.BodeAnalyzer.UI.Attributes.Order(2)]
      [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
      [RangeAttribute(10.0, 30000000.0)]
      public double CenterFrequency
      {
        get
        {
          return (this.m_lfStartFrequency.Value + this.m_lfStopFrequency.Value) / 2.0;
        }
        set
        {
          if (this.CenterFrequency == value)
            return;
          // frequencySpan is half the signed span, so start = center - half and stop = center +
          // half keeps the sweep direction.
          double frequencySpan = this.FrequencySpan / 2.0;
          double num = Math.Abs(frequencySpan);
          // The center is clamped so neither end passes the limits. For example, with span 1000,
          // minFreq 10 and a requested center of 300, the center becomes 510, which gives start 10
          // and stop 1010.
          if (value - num < this.minFreq)
            value = this.minFreq + num;
          if (value + num > this.maxFreq)
            value = this.maxFreq - num;
          this.m_lfStartFrequency.Value = this.Round(value - frequencySpan, "StartFrequency", 0);
          this.m_lfStopFrequency.Value = this.Round(value + frequencySpan, "StopFrequency", 0);
          this.m_lfZoomStartFrequency.Value = Math.Min(this.m_lfStartFrequency.Value, this.m_lfStopFrequency.Value);
          this.m_lfZoomStopFrequency.Value = Math.Max(this.m_lfStartFrequency.Value, this.m_lfStopFrequency.Value);
          if (this.mTest == null)
            return;
          this.mTest.OnSettingsChanged();
        }
      }

      /// <summary>
      /// Excluded from XML. Setting it keeps the center, uses the sign of the value as the
      /// direction, and enforces minSpan and the frequency limits on the half-span.
      /// </summary>
      [DoubleFormat("0.000 ", "Hz", true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Order(3)]
      [TypeConverter(typeof (Velteto.BodeAnalyzer.UI.Converter.ScaleableDoubleConverter))]
      [XmlIgnore]
      [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
      [RangeAttribute(10.0, 30000000.0)]
      public double FrequencySpan
      {
        get
        {
          return this.m_lfStopFrequency.Value - this.m_lfStartFrequency.Value;
        }
        set
        {
          if (this.FrequencySpan == value)
            return;
          double num1 = this.CenterFrequency;
          double num2 = Math.Abs(value / 2.0);
          // num3 is +1 or -1, the sign of the requested span, so a negative span gives start above
          // stop.
          double num3 = value / 2.0 / num2;
          // The half-span is at least minSpan / 2, and is then cut so neither end passes the
          // limits. For example, with center 1000, minFreq 10 and a requested span of 4000, the
          // half-span becomes 990, giving start 10 and stop 1990.
          double num4 = Math.Max(num2, this.minSpan / 2.0);
          if (num1 - num4 < this.minFreq)
            num4 = num1 - this.minFreq;
          if (num1 + num4 > this.maxFreq)
            num4 = this.maxFreq - num1;
          this.m_lfStartFrequency.Value = this.Round(num1 - num4 * num3, "StartFrequency", 0);
          this.m_lfStopFrequency.Value = this.Round(num1 + num4 * num3, "StopFrequency", 0);
          this.m_lfZoomStartFrequency.Value = Math.Min(this.m_lfStartFrequency.Value, this.m_lfStopFrequency.Value);
          this.m_lfZoomStopFrequency.Value = Math.Max(this.m_lfStartFrequency.Value, this.m_lfStopFrequency.Value);
          if (this.mTest == null)
            return;
          this.mTest.OnSettingsChanged();
        }
      }

      /// <summary>
      /// A change notifies the owner. The mode is also read by SetFrequencyRangeValue to space new
      /// points.
      /// </summary>
      [NeedsUserRecalibration(true, true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Order(4)]
      [TypeConverter(typeof (Velteto.BodeAnalyzer.UI.Converter.SweepModeEnumConverter))]
      public SweepMode SweepMode
      {
        get
        {
          return this.m_eSweepMode.Value;
        }
        set
        {
          if (this.m_eSweepMode.Value == value)
            return;
          this.m_eSweepMode.Value = value;
          if (this.mTest == null)
            return;
          this.mTest.OnSettingsChanged();
        }
      }

      /// <summary>
      /// Only the notifier is updated; unlike the frequency setters, the owner test is not
      /// notified.
      /// </summary>
      public MeasTaskType TaskType
      {
        get
        {
          return this.m_eTaskType.Value;
        }
        set
        {
          if (this.m_eTaskType.Value == value)
            return;
          this.m_eTaskType.Value = value;
        }
      }

      /// <summary>
      /// The frequency list is rebuilt on every real change. Setting the current count again
      /// rebuilds only while the list is still null, which is how the first list is produced from
      /// the defaults.
      /// </summary>
      [RangeAttribute(2, 16501)]
      [TypeConverter(typeof (Velteto.BodeAnalyzer.UI.Converter.FreqCountIntConverter))]
      [NeedsUserRecalibration(true, true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Order(5)]
      [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
      public override int FrequencyCount
      {
        get
        {
          return this.m_FrequencyCount.Value;
        }
        set
        {
          if (this.m_FrequencyCount.Value == value)
          {
            if (this.m_lfFrequency != null)
              return;
            this.UpdateFrequencies();
          }
          else
          {
            this.m_FrequencyCount.Value = value;
            this.UpdateFrequencies();
            if (this.mTest == null)
              return;
            this.mTest.OnSettingsChanged();
          }
        }
      }

      /// <summary>
      /// Works as a one-shot action: setting it to Triggered copies the zoom range into start and
      /// stop and then falls back to Disabled. It is excluded from XML.
      /// </summary>
      [XmlIgnore]
      [TypeConverter(typeof (Velteto.BodeAnalyzer.UI.Converter.ToggleActionConverter))]
      [Velteto.BodeAnalyzer.UI.Attributes.Order(6)]
      public Velteto.BodeAnalyzer.UI.Converter.ToggleMode CopyFromZoom
      {
        get
        {
          return this.m_eCopyFromZoom.Value;
        }
        set
        {
          if (this.m_eCopyFromZoom.Value == value)
            return;
          this.m_eCopyFromZoom.Value = value;
          if (this.m_eCopyFromZoom.Value != Velteto.BodeAnalyzer.UI.Converter.ToggleMode.Triggered)
            return;
          // The zoom values are copied as they are, without the rounding or minimum-span checks of
          // the public setters.
          this.m_lfStartFrequency.Value = this.m_lfZoomStartFrequency.Value;
          this.m_lfStopFrequency.Value = this.m_lfZoomStopFrequency.Value;
          // The state goes back to Disabled, so the next Triggered counts as a change and fires
          // the copy again.
          this.m_eCopyFromZoom.Value = Velteto.BodeAnalyzer.UI.Converter.ToggleMode.Disabled;
          if (this.mTest != null)
            this.mTest.OnSettingsChanged();
        }
      }

      /// <summary>
      /// A new value is passed on to the gain and impedance averaging objects of the owning test
      /// when they exist. The owner must be a BaseSweepTest for those steps.
      /// </summary>
      [TypeConverter(typeof (Velteto.BodeAnalyzer.UI.Converter.DoubleAttConverter))]
      [Velteto.BodeAnalyzer.UI.Attributes.Order(1)]
      [RangeAttribute(1.0, 1000.0)]
      [DoubleFormat("0.00 ", "Ω", true)]
      [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
      public double ReferenceResistance
      {
        get
        {
          return this.mReferenceResistance.Value;
        }
        set
        {
          if (this.mReferenceResistance.Value == value)
            return;
          if (this.mTest != null && (this.mTest as BaseSweepTest).AVGGain != null)
            (this.mTest as BaseSweepTest).AVGGain.ReferenceResistance = value;
          if (this.mTest != null && (this.mTest as BaseSweepTest).AVGImpedance != null)
            (this.mTest as BaseSweepTest).AVGImpedance.ReferenceResistance = value;
          // The notifier uses DoNotNotify, so the owner's form is refreshed explicitly afterwards.
          this.mReferenceResistance.Value = value;
          if (this.mTest == null)
            return;
          (this.mTest as BaseTest).Form.UpdateUI(true);
        }
      }
    }
  }
}
