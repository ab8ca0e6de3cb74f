/*
 * Defines a transient recording measurement as a BaseTest subclass, with a nested settings object
 * for display and trigger choices and a nested results object holding one complex measurement
 * value. The constructor builds the settings first and passes them to the results, so both share
 * one settings instance. The BaseTest overrides fix the device setup for this measurement:
 * receiver switches route CH1 and CH2, frequency factors K1 and K2 are set to 1 and 0, and
 * calibration data is reduced to two empty slots. Settings setters report changes back to the
 * owning test through OnSettingsChanged.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Drawing;

using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.UI.Editor;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Measurement.TransientRecorder
{
	public class TransientRecorderTest : BaseTest
	{
		/// <summary>
		/// Settings must exist before results, because the results constructor takes the settings.
		/// The cast back to TestSettings succeeds because mSettings was assigned a TestSettings on
		/// the line before.
		/// </summary>
		public TransientRecorderTest(int testID, ITestForm form, BodeDoc doc)
            : base(testID, form, doc)
		{
            mSettings = new TestSettings(this);
            mResults = new TestResults(mSettings as TestSettings);

            mMeasurementType = MeasurementType.Transient;
		}

		#region BaseTest Overrrider
        /// <summary>
        /// Loads an embedded wiring picture from this assembly's manifest resources. Any exception,
        /// such as the resource stream not being found and Bitmap rejecting the stream, is caught
        /// and turned into null, so callers must handle a missing image.
        /// </summary>
        public override Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
        {
            try
            {
                System.Reflection.Assembly thisExe;
                thisExe = this.GetType().Assembly;
                System.IO.Stream file = thisExe.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.noInput.wmf");
                return new Bitmap(file);
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// The base implementation runs first. The two switch assignments come after it, so CH1 and
        /// CH2 routing are what remain in the device setup when this method returns.
        /// </summary>
        public override void SaveFixedSettings()
        {
            base.SaveFixedSettings();

            mDocRef.SelectedDevice.DeviceSetup.SwitchCH1 = ReceiverSwitch1.CH1;
            mDocRef.SelectedDevice.DeviceSetup.SwitchCH2 = ReceiverSwitch2.CH2;
        }

        /// <summary>
        /// K1 and K2 are written before the base call so that the setup command built by the base
        /// implementation sees these values rather than ones left over from an earlier measurement.
        /// </summary>
        protected override void InitMembersAndSetupCommand()
        {
            mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
            mDocRef.SelectedDevice.FrequencySetup.K2 = 0;

            base.InitMembersAndSetupCommand();
        }

        public override void UpdateDevicSetupWithTestSettings()
        {
        }

        /// <summary>
        /// A TimeSpan tick is 100 ns, so 20000 ticks equal 20000 × 100 ns = 2 ms.
        /// </summary>
        public override System.TimeSpan ThreadSafeWork()
        {
            return new System.TimeSpan(20000L); // 2msec
        }

        /// <summary>
        /// Returns 2 no matter what sampleAmount is passed.
        /// </summary>
        public override int ThreadSafeEval(int sampleAmount)
        {
            return 2;
        }

        public override void CopyAVGToResultset()
        {
            throw new NotImplementedException("You have to Implement CopyAVGToResultset(..)");
        }

        /// <summary>
        /// After this runs the list holds exactly two entries, both null. Code that indexes slot 0
        /// or 1 finds a slot there but no calibration object in it.
        /// </summary>
        public override void CreateCalibrationObjects()
        {
            mCalData.Clear();
            mCalData.Add(null);
            mCalData.Add(null);
        }
		#endregion

        /// <summary>
        /// Holds what the transient recorder shows and how it triggers. The twelve properties carry
        /// Order values 0 through 11. Setters call mTest.OnSettingsChanged only when mTest is
        /// non-null, so an instance built without a test can still be edited.
        /// </summary>
        public class TestSettings : BaseTestSettings, ITestSettings, Velteto.BodeAnalyzer.ICustomXMLSerializable, Velteto.BodeAnalyzer.ICalibrationXMLSerializable
        {
            /// <summary>
            /// Defaults set in the constructor: CH1 trace on and CH2 trace off, both with a ±5 V
            /// window, a 10 ms recording, and an auto trigger on CH1 at 0 V with positive polarity.
            /// </summary>
            private OnOff m_eTraceCH1;
            private double m_lfYMinCH1;
            private double m_lfYMaxCH1;

            private OnOff m_eTraceCH2;
            private double m_lfYMinCH2;
            private double m_lfYMaxCH2;

            private double m_lfRecordingLength;
            private double m_lfTriggerDelay;
            private TriggerSrc m_eTriggerSrc;
            private double m_lfTriggerLevel;
            private Polarity m_ePolarity;
            private TriggerMode m_eTriggerMode;

            /// <summary>
            /// The base constructor receives the owning test, false, and a resource name string.
            /// The field defaults are assigned after that call.
            /// </summary>
            public TestSettings(ITest test)
                : base(test, false, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                m_eTraceCH1 = OnOff.On;
                m_lfYMinCH1 = -5;
                m_lfYMaxCH1 = +5;

                m_eTraceCH2 = OnOff.Off;
                m_lfYMinCH2 = -5;
                m_lfYMaxCH2 = +5;

                // 10 / 1000.0 gives 0.01 s, which is 10 ms.
                m_lfRecordingLength = 10 / 1000.0;
                m_lfTriggerDelay = 0;
                m_eTriggerSrc = TriggerSrc.CH1;
                m_lfTriggerLevel = 0;
                m_ePolarity = Polarity.positive;
                m_eTriggerMode = TriggerMode.auto;
            }

            [Order(0)]
            [TypeConverter(typeof(OnOffEnumConverter))]
            public OnOff TraceCH1
            {
                get { return m_eTraceCH1; }
                set
                {
                    if (m_eTraceCH1 != value)
                    {
                        m_eTraceCH1 = value;
                        if (mTest != null)
                            mTest.OnSettingsChanged();
                    }
                }
            }

            [Range(-1000.0, +1000.0)]
            [Order(1)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.000 ", "V", true)]
            public double YMinCH1
            {
                get { return m_lfYMinCH1; }
                set
                {
                    if (m_lfYMaxCH1 > value)
                        m_lfYMinCH1 = value;
                    else
                    {
                        m_lfYMinCH1 = m_lfYMaxCH1;
                        m_lfYMaxCH1 = value;
                    }
                    if (mTest != null)
                        mTest.OnSettingsChanged();
                }
            }

            [TypeConverter(typeof(DoubleAttConverter))]
            [Range(-1000.0, +1000.0)]
            [Order(2)]
            [DoubleFormat("0.000 ", "V", true)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            public double YMaxCH1
            {
                get { return m_lfYMaxCH1; }
                set
                {
                    if (m_lfYMinCH1 < value)
                        m_lfYMaxCH1 = value;
                    else
                    {
                        m_lfYMaxCH1 = m_lfYMinCH1;
                        m_lfYMinCH1 = value;
                    }
                    if (mTest != null)
                        mTest.OnSettingsChanged();
                }
            }

            [TypeConverter(typeof(OnOffEnumConverter))]
            [Order(3)]
            public OnOff TraceCH2
            {
                get { return m_eTraceCH2; }
                set
                {
                    if (m_eTraceCH2 != value)
                    {
                        m_eTraceCH2 = value;
                        if (mTest != null)
                            mTest.OnSettingsChanged();
                    }
                }
            }

            [TypeConverter(typeof(DoubleAttConverter))]
            [Range(-1000.0, +1000.0)]
            [Order(4)]
            [DoubleFormat("0.000 ", "V", true)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            public double YMinCH2
            {
                get { return m_lfYMinCH2; }
                set
                {
                    if (m_lfYMaxCH2 > value)
                        m_lfYMinCH2 = value;
                    else
                    {
                        m_lfYMinCH2 = m_lfYMaxCH2;
                        m_lfYMaxCH2 = value;
                    }
                    if (mTest != null)
                        mTest.OnSettingsChanged();
                }
            }

            [TypeConverter(typeof(DoubleAttConverter))]
            [Range(-1000.0, +1000.0)]
            [Order(5)]
            [DoubleFormat("0.000 ", "V", true)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            public double YMaxCH2
            {
                get { return m_lfYMaxCH2; }
                set
                {
                    if (m_lfYMinCH2 < value)
                        m_lfYMaxCH2 = value;
                    else
                    {
                        m_lfYMaxCH2 = m_lfYMinCH2;
                        m_lfYMinCH2 = value;
                    }
                    if (mTest != null)
                        mTest.OnSettingsChanged();
                }
            }

            [Range(0.001, 100.0)]
            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.000 ", "s", true)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [Order(6)]
            public double RecordingLength
            {
                get { return m_lfRecordingLength; }
                set
                {
                    if (m_lfRecordingLength != value)
                    {
                        m_lfRecordingLength = value;
                        if (mTest != null)
                            mTest.OnSettingsChanged();
                    }
                }
            }

            [Range(0.001, 100.0)]
            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.000 ", "s", true)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [Order(7)]
            public double TriggerDelay
            {
                get { return m_lfTriggerDelay; }
                set
                {
                    if (m_lfTriggerDelay != value)
                    {
                        m_lfTriggerDelay = value;
                        if (mTest != null)
                            mTest.OnSettingsChanged();
                    }
                }
            }

            [TypeConverter(typeof(TriggerSourceEnumConverter))]
            [Order(8)]
            public TriggerSrc TriggerSource
            {
                get { return m_eTriggerSrc; }
                set
                {
                    if (m_eTriggerSrc != value)
                    {
                        m_eTriggerSrc = value;
                        if (mTest != null)
                            mTest.OnSettingsChanged();
                    }
                }
            }

            [Range(-100.0, 100.0)]
            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.000 ", "V", true)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [Order(9)]
            public double TriggerLevel
            {
                get { return m_lfTriggerLevel; }
                set
                {
                    if (m_lfTriggerLevel != value)
                    {
                        m_lfTriggerLevel = value;
                        if (mTest != null)
                            mTest.OnSettingsChanged();
                    }
                }
            }

            [Order(10)]
            [TypeConverter(typeof(PolarityEnumConverter))]
            public Polarity TriggerPolarity
            {
                get { return m_ePolarity; }
                set
                {
                    if (m_ePolarity != value)
                    {
                        m_ePolarity = value;
                        if (mTest != null)
                            mTest.OnSettingsChanged();
                    }
                }
            }

            [Order(11)]
            [TypeConverter(typeof(TriggerModeEnumConverter))]
            public TriggerMode TriggerMode
            {
                get { return m_eTriggerMode; }
                set
                {
                    if (m_eTriggerMode != value)
                    {
                        m_eTriggerMode = value;
                        if (mTest != null)
                            mTest.OnSettingsChanged();
                    }
                }
            }

            #region ICustomXMLSerializable Members
            void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            #endregion

            #region ICalibrationXMLSerializable Members

            void ICalibrationXMLSerializable.WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
            {
                throw new NotImplementedException();
            }

            void ICalibrationXMLSerializable.LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
            {
                throw new NotImplementedException();
            }

            #endregion
        }

        /// <summary>
        /// Holds the measured value and a reference to the settings it was created with. The base
        /// constructor gets null plus a resource name string.
        /// </summary>
        public class TestResults : GlobalizedObject, ITestResults, ICustomXMLSerializable
        {
            private ComplexDB m_cmpMeas;
            private TransientRecorderTest.TestSettings m_Settings;

            public TestResults(TransientRecorderTest.TestSettings settings)
                : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                // The ComplexDB is created once here and never replaced. Measurement and
                // CopyValues therefore always work on this same instance.
                m_cmpMeas = new ComplexDB();

                m_Settings = settings;
            }

            /// <summary>
            /// Exposes the ComplexDB through its ComplexUI type. Callers see the live object, not a
            /// snapshot.
            /// </summary>
            public ComplexUI Measurement
            {
                get { return m_cmpMeas; }
            }

            #region ITestResults Members
            /// <summary>
            /// Copies only when obj is another TransientRecorderTest.TestResults. Any other type,
            /// including null, is ignored without an error, and the current values stay as they
            /// were.
            /// </summary>
            public void CopyValues(object obj)
            {
                TransientRecorderTest.TestResults t = obj as TransientRecorderTest.TestResults;
                if (t != null)
                {
                    m_cmpMeas.CopyValues(t.m_cmpMeas);
                }
            }

            public void OnSettingsChanged()
            {
            }

            public void OnSettingsChanged(double[] frequencies)
            {
            }
            #endregion

            #region ICustomXMLSerializable Members

            void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            #endregion

        }
	}
}
