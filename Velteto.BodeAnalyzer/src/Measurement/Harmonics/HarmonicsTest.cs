/*
 * Runs a harmonic distortion measurement. A stepping routine sets the harmonic number K1 and
 * recomputes the selective frequency, and an evaluation routine turns the returned channel 2
 * amplitudes into per-unit shares and a THD value. TestSettings holds the source frequency and the
 * highest harmonic order, and notifies the owning test when either changes; that notification
 * leads to the per-harmonic channel 2 correction factors being recomputed. ThreadSafeWork and
 * ThreadSafeEval share test point numbers: each step sends one measurement task whose test point
 * equals the harmonic number minus one, and evaluation maps that test point back to the matching
 * voltage field. Completed cycles are published through TestResults, a fixed list of THD,
 * fundamental and harmonics 2 to 10.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.UI.Attributes;
using System.Xml;



namespace Velteto.BodeAnalyzer.Measurement.Harmonics
{
  public class HarmonicsTest : BaseTest
  {
    /// <summary>
    /// Settings shown in a property grid; OrderAttribute fixes the display order, and each setter
    /// notifies the test only when the value actually changes.
    /// </summary>
    public class TestSettings : BaseTestSettings, ITestSettings, ICustomXMLSerializable, ICalibrationXMLSerializable
    {
      #region Fields

      /// <summary>
      /// Default source frequency of 1 MHz. The editable range starts at 10 Hz to 30 MHz and is
      /// replaced by the calibration limits in UpdatePropertiesMinMax.
      /// </summary>
      private double mSourceFrequency = 1000000.0;
      private HarmonicOrder m_nOrder = HarmonicOrder.n5;

      #endregion

      public TestSettings(ITest test)
        : base(test, false, "Velteto.BodeAnalyzer.Measurement.Measurement")
      {
      }

      [OrderAttribute(0)]
      [DoubleFormatAttribute("0.000 ", "Hz", true)]
      [System.ComponentModel.TypeConverter(typeof(UI.Converter.DoubleAttConverter))]
      [Range(10.0, 30000000.0)]
      [System.ComponentModel.Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
      public double SourceFrequency
      {
        get { return mSourceFrequency; }
        set
        {
          // Equal values return early, so assigning the current value does not call
          // OnSettingsChanged on the test.
          if (mSourceFrequency == value) return;
          mSourceFrequency = value;
          // mTest may be null, in which case the value is stored without any notification.
          if (mTest != null) mTest.OnSettingsChanged();
        }
      }

      /// <summary>
      /// The numeric value of this enum is compared against step and test point indexes, so
      /// harmonic n is the last one measured when MaxOrder converts to n.
      /// </summary>
      [OrderAttribute(1)]
      [System.ComponentModel.TypeConverter(typeof(UI.Converter.MaxOrderEnumConverter))]
      public HarmonicOrder MaxOrder
      {
        get { return m_nOrder; }
        set
        {
          if (m_nOrder == value) return;
          m_nOrder = value;
          if (mTest != null) mTest.OnSettingsChanged();
        }
      }

      /// <summary>
      /// Replaces the SourceFrequency range with the calibrated Fmin and Fmax by editing the
      /// RangeAttribute found on its property descriptor.
      /// </summary>
      public override void UpdatePropertiesMinMax(CalibrationData calData)
      {
        base.UpdatePropertiesMinMax(calData);

        System.ComponentModel.PropertyDescriptorCollection tColl = GetProperties();
        foreach(System.ComponentModel.PropertyDescriptor pDesc in tColl)
        {
          if(pDesc.Name == "SourceFrequency")
          {
            // The as-cast yields null for a descriptor without a RangeAttribute; SourceFrequency
            // declares one, and the assignments below read it.
            RangeAttribute tRangeAtt = pDesc.Attributes[typeof(RangeAttribute)] as RangeAttribute;
            tRangeAtt.Maximum = calData.Fmax;
            tRangeAtt.Minimum = calData.Fmin;
          }
        }
      }

      void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
      {
        throw new System.Exception("The method or operation is not implemented.");
      }

      void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
      {
        throw new System.Exception("The method or operation is not implemented.");
      }

      void ICalibrationXMLSerializable.WriteCalibrationToXML(XmlWriter writer, BodeLibrary.Enumerations.CalibrationType type)
      {
        throw new NotImplementedException();
      }

      void ICalibrationXMLSerializable.LoadCalibrationFromXML(XmlReader reader, BodeLibrary.Enumerations.CalibrationType type)
      {
        throw new NotImplementedException();
      }

    }

    /// <summary>
    /// Result set of eleven Harmonic rows in a fixed order: index 0 is THD, index 1 is the
    /// fundamental, and indexes 2 to 10 are the harmonics of that order. ThreadSafeEval writes
    /// these rows by index.
    /// </summary>
    public class TestResults : UI.Globalization.GlobalizedObject, ITestResults, ICustomXMLSerializable
    {
      #region Fields

      private TestSettings mSettings;
      private System.Collections.Generic.List<Harmonic> mHarmonicList;

      #endregion

      #region Constructor

      public TestResults(TestSettings settings)
        : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
      {
        mSettings = settings;
        mHarmonicList = new System.Collections.Generic.List<Harmonic>();
        // Builds placeholder rows whose magnitude falls by 2.5 points per index: i = 0 gives (30 -
        // 2.5) / 100 = 0.275, and i = 10 gives 0.025, each with uEff 0.1.
        for (int i = 0; i <= 10; i++)
        {
          string szName;
          if (i == 0) szName = "THD";
          else if (i == 1) szName = "FUND";
          else szName = "f" + i.ToString();
          mHarmonicList.Add(new Harmonic(szName, (30.0 - (2.5 * (i + 1))) / 100.0, 0.1));
        }
      }

      #endregion

      /// <summary>
      /// One row of the result table. The magnitude is stored once as a per-unit ratio and exposed
      /// as pu, Percent and dB.
      /// </summary>
      public class Harmonic : UI.Globalization.GlobalizedObject
      {
        private string m_szName = "";
        private double m_lfMagnitude = 0.0;
        private double m_uEff = 0.0;

        public Harmonic(string szName)
          : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
        {
          m_szName = szName;
          m_lfMagnitude = 0.0;
          m_uEff = 0.0;
        }

        public Harmonic(string szName, double lfMagnitude, double uEff)
          : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
        {
          m_szName = szName;
          m_lfMagnitude = lfMagnitude;
          m_uEff = uEff;
        }

        /// <summary>
        /// Copies the name as well as the values, so the target row takes on the source row's
        /// label.
        /// </summary>
        public void CopyValues(Harmonic obj)
        {
          m_lfMagnitude = obj.m_lfMagnitude;
          m_szName = obj.m_szName;
          m_uEff = obj.m_uEff;
        }

        public string Name
        {
          get
          {
            return m_szName;
          }
          set
          {
            m_szName = value;
          }
        }

        [System.ComponentModel.TypeConverter(typeof(UI.Converter.DoubleAttConverter))]
        [DoubleFormatAttribute("0.00 ", "%", false)]
        public double Percent
        {
          get
          {
            // Percent and pu share one field: a Percent of 27.5 stores 0.275.
            return m_lfMagnitude * 100.0;
          }
          set
          {
            m_lfMagnitude = value / 100.0;
          }
        }

        [DoubleFormatAttribute("0.00 ", "%", false)]
        [System.ComponentModel.TypeConverter(typeof(UI.Converter.DoubleAttConverter))]
        public double pu
        {
          get
          {
            return m_lfMagnitude;
          }
          set
          {
            m_lfMagnitude = value;
          }
        }

        [DoubleFormatAttribute("0.0 ", "dB", false)]
        [System.ComponentModel.TypeConverter(typeof(UI.Converter.DoubleAttConverter))]
        public double dB
        {
          get
          {
            // Gives the amplitude ratio in decibels as 20·log10 of the per-unit value: 0.1 gives
            // -20 dB, and a zero magnitude gives negative infinity.
            return 20.0 * Math.Log10(m_lfMagnitude);
          }
        }

        [System.ComponentModel.TypeConverter(typeof(UI.Converter.DoubleAttConverter))]
        [DoubleFormatAttribute("0.000 ", "mV", false)]
        public double uEff
        {
          get
          {
              return m_uEff;
          }
          set
          {
            m_uEff = value;
          }
        }
      }

      #region ITestResults Member

      public System.Collections.Generic.List<Harmonic> Harmonics
      {
        get
        {
          return mHarmonicList;
        }
      }

      /// <summary>
      /// Copies row by row over this list's length; both lists are built by the constructor with
      /// eleven rows. Any object that is not a TestResults is ignored.
      /// </summary>
      public void CopyValues(object obj)
      {
        TestResults r = obj as TestResults;
        if (r != null)
        {
          for (int i = 0; i < mHarmonicList.Count; i++)
          {
            mHarmonicList[i].CopyValues(r.mHarmonicList[i]);
          }
        }
      }

      public void OnSettingsChanged()
      {
      }

      public void OnSettingsChanged(double[] frequencies)
      {
      }

      #endregion

      void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
      {
        throw new System.Exception("The method or operation is not implemented.");
      }

      void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
      {
        throw new System.Exception("The method or operation is not implemented.");
      }
    }

    #region Fields

    /// <summary>
    /// Index of the next harmonic to request: step n sends K1 = n + 1 with test point n.
    /// </summary>
    private int mTestStep;
    /// <summary>
    /// Corrected channel 2 amplitudes of the fundamental (mU1) through harmonic 10 (mU10). Entries
    /// above MaxOrder keep the last value written to them, which is zero at first.
    /// </summary>
    private double mU1;
    private double mU2;
    private double mU3;
    private double mU4;
    private double mU5;
    private double mU6;
    private double mU7;
    private double mU8;
    private double mU9;
    private double mU10;
    /// <summary>
    /// Running sum of squared amplitudes of harmonics 2 and up for the current cycle. It is reset
    /// once the cycle's last test point has been evaluated.
    /// </summary>
    double mSum = 0.0;
    /// <summary>
    /// Channel 2 gain correction for each harmonic, indexed by harmonic number minus 1.
    /// </summary>
    double[] mCorrectionCh2 = null;
    /// <summary>
    /// Time of the last published result. At its default value it lies far in the past, so the
    /// elapsed time seen by the first complete cycle is very large.
    /// </summary>
    private DateTime mStartTime;

    #endregion

    #region constructor
    public HarmonicsTest(int testID, ITestForm form, BodeDoc doc)
      : base(testID, form, doc)
    {
      mSettings = new TestSettings(this);
      mResults = new TestResults((TestSettings)mSettings);
      mMeasurementType = MeasurementType.Harmonics;
      mCorrectionCh2 = new double[10];
      // mMeasurementType must be set first, because each factor is read at the selective frequency
      // computed for this measurement type.
      UpdateCorrectionFactors();
    }
    #endregion

    #region Overrides of BaseTest
    /// <summary>
    /// Loads the wiring picture from an embedded resource. Any failure, including a missing
    /// resource, returns null instead of throwing.
    /// </summary>
    public override Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
    {
      try
      {
        Assembly myAssembly = GetType().Assembly;
        Stream myStream = myAssembly.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.gainPhaseInternal.png");
        return new Bitmap(myStream);
      }
      catch
      {
        return null;
      }
    }

    protected override void InitMembersAndSetupCommand()
    {
      // Starts from harmonic 1 with K2 = 0 before the base prepares the command, since
      // UpdateCorrectionFactors and the stepping routine leave K1 at other values.
      mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
      mDocRef.SelectedDevice.FrequencySetup.K2 = 0;

      base.InitMembersAndSetupCommand();
    }

    /// <summary>
    /// Fixes the signal path after the base settings are saved: second source off, CH1 on the
    /// source voltage, CH2 on its input, and both channels AC coupled.
    /// </summary>
    public override void SaveFixedSettings()
    {
      base.SaveFixedSettings();
      mDocRef.SelectedDevice.DeviceSetup.Source2On = false;
      mDocRef.SelectedDevice.DeviceSetup.Source2Frequency = 0.0;
      mDocRef.SelectedDevice.DeviceSetup.SwitchCH1 = ReceiverSwitch1.SourceVoltage;
      mDocRef.SelectedDevice.DeviceSetup.SwitchCH2 = ReceiverSwitch2.CH2;
      mDocRef.SelectedDevice.DeviceSetup.CouplingSwitchCH1 = CouplingSwitch.AC;
      mDocRef.SelectedDevice.DeviceSetup.CouplingSwitchCH2 = CouplingSwitch.AC;
    }

    public override void UpdateDevicSetupWithTestSettings()
    {
      mDocRef.SelectedDevice.DeviceSetup.Source1Frequency = ((TestSettings)mSettings).SourceFrequency;
    }

    /// <summary>
    /// For harmonics 1 to 10, sets K1, recomputes the selective frequency and reads the CH2 gain
    /// deviation there. It then scales that value by the RF or AF calibration correction, depending
    /// on MeasureRFSignals. K1 is left at 10 afterwards.
    /// </summary>
    private void UpdateCorrectionFactors()
    {
      for (int i = 0; i < 10; i++)
      {
        mDocRef.SelectedDevice.FrequencySetup.K1 = (i + 1);
        mDocRef.SelectedDevice.FrequencySetup.ChangeSelectiveFrequency(true, mMeasurementType);
        mCorrectionCh2[i] = mDocRef.CalibrationData.GetGainDeviationCH2(
          mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency,
          mDocRef.SelectedDevice.CommandSetup.Command.MeasureRFSignals);
        if (mDocRef.SelectedDevice.CommandSetup.Command.MeasureRFSignals)
        {
          mCorrectionCh2[i] *= mDocRef.CalibrationData.RFGainCalibrationCorrectionCH2;
        }
        else
        {
          mCorrectionCh2[i] *= mDocRef.CalibrationData.AFGainCalibrationCorrectionCH2;
        }
      }
    }

    protected override void SettingsChanged()
    {
      base.SettingsChanged();
      // Recomputed after each settings change so the factors follow the current device setup and
      // RF or AF mode.
      UpdateCorrectionFactors();
    }

    /// <summary>
    /// Sends one measurement for the current K1. The MeasTask carries mTestStep as its test point,
    /// which ThreadSafeEval uses to route the returned value.
    /// </summary>
    private void SendTestStep()
    {
      mDocRef.SelectedDevice.FrequencySetup.ChangeSelectiveFrequency(true, mMeasurementType);
      MeasTask mt = new MeasTask(mDocRef.SelectedDevice.FrequencySetup, mTestStep, false, MeasTaskType.Other);
      mMeasTaskHandler.SendCommands(
        false,
        mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency,
        mDocRef.SelectedDevice.FrequencySetup.ExecutionTimeNew,
        mt,
        (double)mDocRef.SelectedDevice.DeviceSetup.ProbeCH1,
        (double)mDocRef.SelectedDevice.DeviceSetup.ProbeCH2, false);

    }

    public override TimeSpan ThreadSafeWork()
    {
      // Measures one harmonic per call. The step that measures harmonic n returns to 0 when the
      // numeric value of MaxOrder equals n, and step 9 (harmonic 10) always wraps. Example: with
      // MaxOrder worth 4, the steps run 0, 1, 2, 3 and then 0 again.
      switch (mTestStep)
      {
        // Step 0 does not check MaxOrder, so every cycle measures at least the fundamental and
        // harmonic 2.
        case 0:
          mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
          SendTestStep();
          mTestStep = 1;
          break;
        case 1:
          mDocRef.SelectedDevice.FrequencySetup.K1 = 2;
          SendTestStep();

          if (((TestSettings)mSettings).MaxOrder == (HarmonicOrder)(mTestStep + 1))
            mTestStep = 0;
          else
            mTestStep = 2;

          break;
        case 2:
          mDocRef.SelectedDevice.FrequencySetup.K1 = 3;
          SendTestStep();

          if (((TestSettings)mSettings).MaxOrder == (HarmonicOrder)(mTestStep + 1))
            mTestStep = 0;
          else
            mTestStep = 3;
          break;
        case 3:
          mDocRef.SelectedDevice.FrequencySetup.K1 = 4;
          SendTestStep();

          if (((TestSettings)mSettings).MaxOrder == (HarmonicOrder)(mTestStep + 1))
            mTestStep = 0;
          else
            mTestStep = 4;
          break;
        case 4:
          mDocRef.SelectedDevice.FrequencySetup.K1 = 5;
          SendTestStep();

          if (((TestSettings)mSettings).MaxOrder == (HarmonicOrder)(mTestStep + 1))
            mTestStep = 0;
          else
            mTestStep = 5;
          break;
        case 5:
          mDocRef.SelectedDevice.FrequencySetup.K1 = 6;
          SendTestStep();

          if (((TestSettings)mSettings).MaxOrder == (HarmonicOrder)(mTestStep + 1))
            mTestStep = 0;
          else
            mTestStep = 6;
          break;
        case 6:
          mDocRef.SelectedDevice.FrequencySetup.K1 = 7;
          SendTestStep();

          if (((TestSettings)mSettings).MaxOrder == (HarmonicOrder)(mTestStep + 1))
            mTestStep = 0;
          else
            mTestStep = 7;
          break;
        case 7:
          mDocRef.SelectedDevice.FrequencySetup.K1 = 8;
          SendTestStep();

          if (((TestSettings)mSettings).MaxOrder == (HarmonicOrder)(mTestStep + 1))
            mTestStep = 0;
          else
            mTestStep = 8;
          break;
        case 8:
          mDocRef.SelectedDevice.FrequencySetup.K1 = 9;
          SendTestStep();

          if (((TestSettings)mSettings).MaxOrder == (HarmonicOrder)(mTestStep + 1))
            mTestStep = 0;
          else
            mTestStep = 9;
          break;
        case 9:
          mDocRef.SelectedDevice.FrequencySetup.K1 = 10;
          SendTestStep();
          mTestStep = 0;
          break;
      }
      // 20000 ticks of 100 ns each, which is 2 ms.
      return new TimeSpan(20000);
    }

    /// <summary>
    /// Evaluates a sample buffer and routes each result by its test point to the matching harmonic
    /// field, after channel 2 correction. When the test point of harmonic MaxOrder arrives, it
    /// normalizes all amplitudes to the total RMS and publishes, at most once per mUpdateTimeSpan.
    /// </summary>
    public override int ThreadSafeEval(int sampleAmount)
    {
      if (mMeasTaskHandler.EvalSampleBuffer(sampleAmount, mResultList, false, mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH1, mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH2))
      {
        foreach (ResultElement r in mResultList)
        {
          switch (r.TestPoint)
          {
            case 0:
              // The fundamental is kept out of mSum, which holds only the distortion components.
              mU1 = r.Channel2.Abs * mCorrectionCh2[0];
              break;
            case 1:
              mU2 = r.Channel2.Abs * mCorrectionCh2[1];
              // NaN amplitudes are left out of the sum, so a NaN reading does not make the THD
              // NaN; the field itself still holds the NaN.
              if (!double.IsNaN(mU2)) mSum += mU2 * mU2;
              break;
            case 2:
              mU3 = r.Channel2.Abs * mCorrectionCh2[2];
              if (!double.IsNaN(mU3)) mSum += mU3 * mU3;
              break;
            case 3:
              mU4 = r.Channel2.Abs * mCorrectionCh2[3];
              if (!double.IsNaN(mU4)) mSum += mU4 * mU4;
              break;
            case 4:
              mU5 = r.Channel2.Abs * mCorrectionCh2[4];
              if (!double.IsNaN(mU5)) mSum += mU5 * mU5;
              break;
            case 5:
              mU6 = r.Channel2.Abs * mCorrectionCh2[5];
              if (!double.IsNaN(mU6)) mSum += mU6 * mU6;
              break;
            case 6:
              mU7 = r.Channel2.Abs * mCorrectionCh2[6];
              if (!double.IsNaN(mU7)) mSum += mU7 * mU7;
              break;
            case 7:
              mU8 = r.Channel2.Abs * mCorrectionCh2[7];
              if (!double.IsNaN(mU8)) mSum += mU8 * mU8;
              break;
            case 8:
              mU9 = r.Channel2.Abs * mCorrectionCh2[8];
              if (!double.IsNaN(mU9)) mSum += mU9 * mU9;
              break;
            case 9:
              mU10 = r.Channel2.Abs * mCorrectionCh2[9];
              if (!double.IsNaN(mU10)) mSum += mU10 * mU10;
              break;
          }

          // Test point MaxOrder - 1 closes a cycle; for example, a MaxOrder worth 3 closes on test
          // point 2.
          if (r.TestPoint + 1 == (int)((TestSettings)mSettings).MaxOrder)
          {
            if (DateTime.Now - mStartTime > mUpdateTimeSpan)
            {
              // Worked example: U1 = 1.0, U2 = 0.3 and U3 = 0.4 give mSum = 0.25 and a total of
              // sqrt(1.25) ≈ 1.118. The fundamental then reads 0.894 pu, and THD reads 0.5 / 1.118
              // ≈ 0.447 pu.
              double total_result = Math.Sqrt(mU1 * mU1 + mSum);
              TestResults res = (TestResults)mResults;
              res.Harmonics[1].pu = mU1 / total_result;
              res.Harmonics[2].pu = mU2 / total_result;
              res.Harmonics[3].pu = mU3 / total_result;
              res.Harmonics[4].pu = mU4 / total_result;
              res.Harmonics[5].pu = mU5 / total_result;
              res.Harmonics[6].pu = mU6 / total_result;
              res.Harmonics[7].pu = mU7 / total_result;
              res.Harmonics[8].pu = mU8 / total_result;
              res.Harmonics[9].pu = mU9 / total_result;
              res.Harmonics[10].pu = mU10 / total_result;
              // The THD row is the distortion RMS divided by the total RMS, not by the fundamental
              // alone.
              res.Harmonics[0].pu = Math.Sqrt(mSum) / total_result;

              // The THD row has no voltage of its own, so its uEff is set to 0.
              res.Harmonics[0].uEff = 0.0;
              res.Harmonics[1].uEff = mU1;
              res.Harmonics[2].uEff = mU2;
              res.Harmonics[3].uEff = mU3;
              res.Harmonics[4].uEff = mU4;
              res.Harmonics[5].uEff = mU5;
              res.Harmonics[6].uEff = mU6;
              res.Harmonics[7].uEff = mU7;
              res.Harmonics[8].uEff = mU8;
              res.Harmonics[9].uEff = mU9;
              res.Harmonics[10].uEff = mU10;
              FireOnNewResults(mResults);
              mStartTime = DateTime.Now;
            }
            // Reset on every closed cycle, whether or not it was published, so each published
            // value comes from a single cycle's harmonics.
            mSum = 0.0;
          }
        }
      }

      return 1;
    }

    public override void CopyAVGToResultset()
    {
      throw new NotImplementedException("You have to Implement CopyAVGToResultset(..)");
    }

    public override void CreateCalibrationObjects()
    {
      // Leaves exactly two empty calibration slots.
      mCalData.Clear();
      mCalData.Add(null);
      mCalData.Add(null);
    }
    #endregion
  }
}
