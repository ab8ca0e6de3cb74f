/*
 * Defines an RF spectrum measurement test and its nested settings and results types. TestSettings
 * stores, per channel, a trace switch, a Y range and a max-hold flag, plus a frequency window and
 * two bandwidths. Every setter reports changes to the owning test through mTest.OnSettingsChanged.
 * Center and span are not stored: they are derived from start and stop, and setting them moves
 * both edges. The test builds its settings first and passes them to its results, and it sets
 * device frequency factors before running the base setup. XML save and load throw for both nested
 * types.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Xml;
using System.ComponentModel;

using VELTETO.Bode100API;
using VELTETO.Bode100API.Helper;

using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Files;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.BaseTest;
using Velteto.BodeAnalyzer.Config;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Calibration.SingleCalibration;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Device.Setup.Autodetect;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Exceptions;
using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI.Editor;
using Velteto.BodeAnalyzer.UI.Globalization;


namespace Velteto.BodeAnalyzer.Measurement.RFSpectrum
{
  public class RFSpectrumTest : BaseTest.BaseTest
  {
    public class TestSettings : BaseTestSettings, ITestSettings, ICustomXMLSerializable
    {
      #region Constructor

      /// <summary>
      /// Fields are assigned directly rather than through the setters, so building the settings
      /// raises no OnSettingsChanged. Channel 1 starts visible and channel 2 hidden.
      /// </summary>
      public TestSettings(ITest test)
        : base(test, false, "Velteto.BodeAnalyzer.Measurement.Measurement")
      {
        m_eTraceCH1 = OnOff.On;
        m_lfYMinCH1 = 0;
        m_lfYMaxCH1 = 10;
        m_eMaxHoldCH1 = OnOff.Off;

        m_eTraceCH2 = OnOff.Off;
        m_lfYMinCH2 = 0;
        m_lfYMaxCH2 = 10;
        m_eMaxHoldCH2 = OnOff.Off;

        m_lfStartFrequency = 0;
        m_lfStopFrequency = 30e6;
        m_lfResolutionBandwidth = 10e3;
        m_lfVideoBandwidth = 1000;
      }
      #endregion


      #region Properties

      [TypeConverter (typeof (OnOffEnumConverter))]
      [Order (0)]
      public OnOff TraceCH1
      {
        get
        {
          return m_eTraceCH1;
        }

        set
        {
          // An unchanged value returns early, so listeners get no notification for a no-op
          // assignment.
          if (m_eTraceCH1 == value)
          {
            return;
          }
          m_eTraceCH1 = value;
          mTest.OnSettingsChanged();
        }
      }

      [Order (1)]
      [DoubleFormat ("0.000 ", "V", true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Range (0, 100)]
      [Editor ("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof (System.Drawing.Design.UITypeEditor))]
      [TypeConverter (typeof (DoubleAttConverter))]
      public double YMinCH1
      {
        get
        {
          return m_lfYMinCH1;
        }

        // Keeps YMin below YMax by swapping when needed: if the value is below YMax it becomes the
        // minimum; otherwise the old maximum becomes the minimum and the value becomes the
        // maximum. With 0..10, setting YMin to 15 gives 10..15. Unlike the OnOff setters, this one
        // always notifies.
        set
        {
          if (m_lfYMaxCH1 > value)
          {
            m_lfYMinCH1 = value;
          }
          else
          {
            m_lfYMinCH1 = m_lfYMaxCH1;
            m_lfYMaxCH1 = value;
          }
          mTest.OnSettingsChanged();
        }
      }

      [Order (2)]
      [DoubleFormat ("0.000 ", "V", true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Range (0, 100)]
      [Editor ("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof (System.Drawing.Design.UITypeEditor))]
      [TypeConverter (typeof (DoubleAttConverter))]
      public double YMaxCH1
      {
        get
        {
          return m_lfYMaxCH1;
        }

        // Mirror of YMinCH1: a value at or below YMin pushes the old minimum up to the maximum.
        // With 2..10, setting YMax to 1 gives 1..2.
        set
        {
          if (m_lfYMinCH1 < value)
          {
            m_lfYMaxCH1 = value;
          }
          else
          {
            m_lfYMaxCH1 = m_lfYMinCH1;
            m_lfYMinCH1 = value;
          }
          mTest.OnSettingsChanged();
        }
      }

      [Order (3)]
      [TypeConverter (typeof (OnOffEnumConverter))]
      public OnOff MaxHoldCH1
      {
        get
        {
          return m_eMaxHoldCH1;
        }

        set
        {
          if (m_eMaxHoldCH1 == value)
          {
            return;
          }
          m_eMaxHoldCH1 = value;
          mTest.OnSettingsChanged();
        }
      }

      [Order (4)]
      [TypeConverter (typeof (OnOffEnumConverter))]
      public OnOff TraceCH2
      {
        get
        {
          return m_eTraceCH2;
        }

        set
        {
          if (m_eTraceCH2 == value)
          {
            return;
          }
          m_eTraceCH2 = value;
          mTest.OnSettingsChanged();
        }
      }

      [Order (5)]
      [DoubleFormat ("0.000 ", "V", true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Range (0, 100)]
      [Editor ("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof (System.Drawing.Design.UITypeEditor))]
      [TypeConverter (typeof (DoubleAttConverter))]
      public double YMinCH2
      {
        get
        {
          return m_lfYMinCH2;
        }

        set
        {
          // Same ordering rule as YMinCH1, applied to channel 2's range.
          if (m_lfYMaxCH2 > value)
          {
            m_lfYMinCH2 = value;
          }
          else
          {
            m_lfYMinCH2 = m_lfYMaxCH2;
            m_lfYMaxCH2 = value;
          }
          mTest.OnSettingsChanged();
        }
      }

      [Order (6)]
      [DoubleFormat ("0.000 ", "V", true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Range (0, 100)]
      [Editor ("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof (System.Drawing.Design.UITypeEditor))]
      [TypeConverter (typeof (DoubleAttConverter))]
      public double YMaxCH2
      {
        get
        {
          return m_lfYMaxCH2;
        }

        set
        {
          // Same ordering rule as YMaxCH1, applied to channel 2's range.
          if (m_lfYMinCH2 < value)
          {
            m_lfYMaxCH2 = value;
          }
          else
          {
            m_lfYMaxCH2 = m_lfYMinCH2;
            m_lfYMinCH2 = value;
          }
          mTest.OnSettingsChanged();
        }
      }

      [Order ( 7)]
      [TypeConverter (typeof (OnOffEnumConverter))]
      public OnOff MaxHoldCH2
      {
        get
        {
          return m_eMaxHoldCH2;
        }

        set
        {
          if (m_eMaxHoldCH2 == value)
          {
            return;
          }
          m_eMaxHoldCH2 = value;
          mTest.OnSettingsChanged();
        }
      }

      /// <summary>
      /// Start and stop are the only stored frequency state; CenterFrequency and FrequencySpan are
      /// computed from them.
      /// </summary>
      [Order (8)]
      [DoubleFormat ("0.000 ", "Hz", true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Range (10, 30e6)]
      [Editor ("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof (System.Drawing.Design.UITypeEditor))]
      [TypeConverter (typeof (DoubleAttConverter))]
      public double StartFrequency
      {
        get
        {
          return m_lfStartFrequency;
        }

        set
        {
          if (m_lfStartFrequency == value)
          {
            return;
          }
          m_lfStartFrequency = value;
          mTest.OnSettingsChanged();
        }
      }

      [Order (9)]
      [DoubleFormat ("0.000 ", "Hz", true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Range (10, 30e6)]
      [Editor ("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof (System.Drawing.Design.UITypeEditor))]
      [TypeConverter (typeof (DoubleAttConverter))]
      public double StopFrequency
      {
        get
        {
          return m_lfStopFrequency;
        }

        set
        {
          if (m_lfStopFrequency == value)
          {
            return;
          }
          m_lfStopFrequency = value;
          mTest.OnSettingsChanged();
        }
      }

      [Order (10)]
      [DoubleFormat ("0.000 ", "Hz", true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Range (10, 30e6)]
      [Editor ("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof (System.Drawing.Design.UITypeEditor))]
      [TypeConverter (typeof (DoubleAttConverter))]
      public double CenterFrequency
      {
        get
        {
          // The midpoint of the window; the defaults 0..30e6 Hz give 15e6 Hz.
          return ( m_lfStartFrequency + m_lfStopFrequency ) / 2.0;
        }

        set
        {
          if (CenterFrequency == value)
          {
            return;
          }
          // Shifts both edges by the difference between the new and current center, so the span is
          // kept. From 0..30e6 Hz, setting 20e6 Hz moves both edges by 5e6 to give 5e6..35e6 Hz.
          double l_fOld = value - CenterFrequency;
          m_lfStartFrequency = m_lfStartFrequency + l_fOld;
          m_lfStopFrequency = m_lfStopFrequency + l_fOld;
          mTest.OnSettingsChanged();
        }
      }

      [Order (11)]
      [DoubleFormat ("0.000 ", "Hz", true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Range (10, 30e6)]
      [Editor ("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof (System.Drawing.Design.UITypeEditor))]
      [TypeConverter (typeof (DoubleAttConverter))]
      public double FrequencySpan
      {
        get
        {
          return m_lfStopFrequency - m_lfStartFrequency;
        }

        set
        {
          if (FrequencySpan == value)
          {
            return;
          }
          // Keeps the current center and places the edges half the new span on each side. With
          // 5e6..35e6 Hz (center 20e6), setting a span of 10e6 Hz gives 15e6..25e6 Hz.
          double l_fCenter = CenterFrequency;
          m_lfStartFrequency = l_fCenter - value / 2.0;
          m_lfStopFrequency = l_fCenter + value / 2.0;
          mTest.OnSettingsChanged();
        }
      }

      [Order (12)]
      [DoubleFormat ("0.000 ", "Hz", true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Range (1, 10000)]
      [Editor ("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof (System.Drawing.Design.UITypeEditor))]
      [TypeConverter (typeof (DoubleAttConverter))]
      public double ResolutionBandwidth
      {
        get
        {
          return m_lfResolutionBandwidth;
        }

        set
        {
          if (m_lfResolutionBandwidth == value)
          {
            return;
          }
          m_lfResolutionBandwidth = value;
          mTest.OnSettingsChanged();
        }
      }

      [Order (13)]
      [DoubleFormat ("0.000 ", "Hz", true)]
      [Velteto.BodeAnalyzer.UI.Attributes.Range (1, 1000)]
      [Editor ("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof (System.Drawing.Design.UITypeEditor))]
      [TypeConverter (typeof (DoubleAttConverter))]
      public double VideoBandwidth
      {
        get
        {
          return m_lfVideoBandwidth;
        }

        set
        {
          if (m_lfVideoBandwidth == value)
          {
            return;
          }
          m_lfVideoBandwidth = value;
          mTest.OnSettingsChanged();
        }
      }
      #endregion


      #region Methods

      /// <summary>
      /// After the base update, replaces the Range limits on the four frequency properties with the
      /// calibration's Fmin and Fmax. The Y ranges and the two bandwidths keep their fixed Range
      /// attributes. The cast yields the RangeAttribute that each of these four properties
      /// declares.
      /// </summary>
      public override void UpdatePropertiesMinMax(CalibrationData calData)
      {
        base.UpdatePropertiesMinMax(calData);

        PropertyDescriptorCollection l_oProps = GetProperties();

        foreach (PropertyDescriptor pd in l_oProps)
        {
          if (pd.Name == "StartFrequency" || pd.Name == "StopFrequency" || 
              pd.Name == "CenterFrequency" || pd.Name == "FrequencySpan")
          {
            Velteto.BodeAnalyzer.UI.Attributes.RangeAttribute l_oRange = ( pd.Attributes[ typeof ( Velteto.BodeAnalyzer.UI.Attributes.RangeAttribute )] as Velteto.BodeAnalyzer.UI.Attributes.RangeAttribute );
            l_oRange.Maximum = calData.Fmax;
            l_oRange.Minimum = calData.Fmin;
          }
        }
      }

      #endregion


      #region Members
      private OnOff m_eTraceCH1;
      private double m_lfYMinCH1;
      private double m_lfYMaxCH1;
      private OnOff m_eMaxHoldCH1;

      private OnOff m_eTraceCH2;
      private double m_lfYMinCH2;
      private double m_lfYMaxCH2;
      private OnOff m_eMaxHoldCH2;

      private double m_lfStartFrequency;
      private double m_lfStopFrequency;
      private double m_lfResolutionBandwidth;
      private double m_lfVideoBandwidth;

      #endregion


      #region ICustomXMLSerializable Members

      /// <summary>
      /// Both XML methods throw, so these settings cannot be written or read through
      /// ICustomXMLSerializable.
      /// </summary>
      void ICustomXMLSerializable.WriteToXML(System.Xml.XmlWriter writer)
      {
        throw new Exception("The method or operation is not implemented.");
      }

      void ICustomXMLSerializable.LoadFromXML(System.Xml.XmlReader reader)
      {
        throw new Exception("The method or operation is not implemented.");
      }

      #endregion
    }



    /// <summary>
    /// Holds one complex measurement value, stored as ComplexDB and exposed as ComplexUI, together
    /// with the settings it was created with.
    /// </summary>
    public class TestResults : GlobalizedObject, ITestResults, ICustomXMLSerializable
    {
      #region Constructors

      public TestResults(TestSettings settings): base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
      {
        m_cmpMeas = new ComplexDB();
        m_Settings = settings;
      }
      #endregion

      public ComplexUI Measurement
      {
        get
        {
          return m_cmpMeas;
        }
      }

      #region Methods
      public void CopyValues(object obj)
      {
        // Copies only when obj is a TestResults; null or any other type leaves this object
        // unchanged without an error.
        TestResults l_obj = obj as TestResults;
        if ( l_obj != null)
        {
          m_cmpMeas.CopyValues(l_obj.m_cmpMeas);
        }
      }


			public void OnSettingsChanged() 
      {

      }

      #endregion


      #region Members
      private ComplexDB m_cmpMeas;
      private TestSettings m_Settings;
      #endregion


      #region ICustomXMLSerializable Members

      void ICustomXMLSerializable.WriteToXML(System.Xml.XmlWriter writer)
      {
        throw new Exception("The method or operation is not implemented.");
      }

      void ICustomXMLSerializable.LoadFromXML(System.Xml.XmlReader reader)
      {
        throw new Exception("The method or operation is not implemented.");
      }

      #endregion
    }

    #region Constructor

    /// <summary>
    /// The settings get this test so that their setters notify it. The results are built after the
    /// settings because they take them. User calibration data comes from the document.
    /// </summary>
    public RFSpectrumTest(ITestForm form, BodeDoc doc) : base(form, doc)
    {
      mSettings = new TestSettings(this);
      mResults = new TestResults(mSettings as TestSettings);
      mUserCalibrationData = doc.CalibrationData.UserCalData;
      mMeasurementType = MeasurementType.RFSpectrum;
    }
    #endregion

    #region Methods

    protected override void InitMembersAndSetupCommand()
    {
      // These frequency setup factors are set before the base call so that the base setup sees
      // them.
      mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
      mDocRef.SelectedDevice.FrequencySetup.K2 = 0;

      base.InitMembersAndSetupCommand();
    }


    public override Bitmap ExternalSetupImage(DeviceSetup actualSetup)
    {
      try
      {
        // Loads the wiring picture from an embedded resource. A missing resource or an image load
        // error is caught and yields null, so callers must handle a null image.
        Assembly assembly = GetType().Assembly;
        Stream stream = assembly.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.noInput.wmf");
        return new Bitmap(stream);
      }
      catch
      {
        return null;
      }
    }
    #endregion

    #region ThreadSafeWork & ThreadSafeEval

    /// <summary>
    /// Returns the fixed value 2 without touching the device, settings or results.
    /// </summary>
    public override int ThreadSafeWork()
    {
      return 2;
    }

    /// <summary>
    /// Returns the fixed value 2 for any sampleAmount.
    /// </summary>
    public override int ThreadSafeEval(int sampleAmount)
    {
      return 2;
    }

    #endregion
  }
}
