/*
 * Defines the LF voltmeter measurement: a settings object holding one averaging time, a results
 * object holding three value containers (channel 1, channel 2 and a combined two-channel set), and
 * the test that ties them together. The test constructor creates the settings first and hands them
 * to the results, so both share one settings instance. Edits to the averaging time call back into
 * the owning test through OnSettingsChanged, while the result containers are plain value holders
 * filled by field-by-field copying. Before the base command setup runs, the test writes its
 * frequency factors and receiver switch routing into the selected device.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Reflection;

using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.Helper;

using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;

namespace Velteto.BodeAnalyzer.Measurement.LFVoltmeter
{
    /// <summary> 
    /// 
    /// LfVoltmeterTest.Test (derived from Measurement.BaseTest) describes the 
    /// configuration process in order to display its data on the GUI
    /// 
    /// </summary> 
    public class LFVoltmeterTest : BaseTest
    {
        #region ---Settings & Results---

        /// <summary> 
        /// 
        /// LfVoltmeterTest.TestSettings implements (ITestSettings, ICustomXMLSerializable, 
        /// ICalibrationXMLSerializable) to serach/save/load and proceed test settings from/to the GUI and XML's
        /// 
        /// </summary> 
        public class TestSettings : BaseTestSettings, ITestSettings, ICustomXMLSerializable, ICalibrationXMLSerializable
        {

            // global settings member
            private double  m_lfAvgTime = 1.0;
            /// <summary>The Settings constructor stores its main reference to the Measurement object</summary>
            public TestSettings(ITest test) : base(test, false, "Velteto.BodeAnalyzer.Measurement.Measurement") { }
            #region properties

            /// <summary>
            /// The Range attribute gives 0 to 10 seconds and DoubleFormat shows three decimals with
            /// unit "s"; the setter itself does no bounds check, so a value outside that range is
            /// stored as given unless whatever reads the attribute rejects it first.
            /// </summary>
            [TypeConverter(typeof(DoubleAttConverter))]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [DoubleFormat("0.000 ", "s", true)]
            [Range(0.0, 10.0)]
            public double AveragingTime
            {
                get { return m_lfAvgTime; }
                set
                {
                    // The equality check stops a repeat of the same value, such as the grid
                    // committing 1.0 again, from firing a settings-changed round trip through the
                    // test.
                    if (m_lfAvgTime == value) return;
                    m_lfAvgTime = value;
                    // mTest is the test passed to the constructor; the null check lets a settings
                    // object built without a test still take a new value, just without notifying
                    // anyone.
                    if (mTest != null) mTest.OnSettingsChanged();
                }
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

            #region ICalibrationXMLSerializable Members

            void ICalibrationXMLSerializable.WriteCalibrationToXML(XmlWriter writer,
                CalibrationType type)
            {
                throw new NotImplementedException();
            }

            void ICalibrationXMLSerializable.LoadCalibrationFromXML(XmlReader reader,
                CalibrationType type)
            {
                throw new NotImplementedException();
            }

            #endregion
        }

        /// <summary> 
        /// 
        /// LfVoltmeterTest.TestResults implements (ITestResults, ICustomXMLSerializable) to make the
        /// LF Voltmeter a valid measurement which can be loaded/saved and displayed in the GUI.
        /// 
        /// </summary> 
        public class TestResults
            : GlobalizedObject, ITestResults, ICustomXMLSerializable
        {
            // data members here
            private SingleChannelMeasurement m_CH1;
            /// <summary>
            /// CH1 and CH2 each hold one channel's voltages and frequency, while CH12 holds the
            /// combined values that are shown with unit V².
            /// </summary>
            private SingleChannelMeasurement m_CH2;
            private DoubleChannelMeasurement m_CH12;
            /// <summary>Results may need to know some settings</summary>
            private TestSettings m_Settings;

            /// <summary> 
            /// Default Constructor - initialize member
            /// </summary> 
            public TestResults(TestSettings settings) : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                // All three containers are created here and never replaced, so the CH1, CH2 and
                // CH12 getters never return null.
                m_CH1 = new SingleChannelMeasurement();
                m_CH2 = new SingleChannelMeasurement();
                m_CH12 = new DoubleChannelMeasurement();
                m_Settings = settings;
            }
            // access single channel measurements
            public SingleChannelMeasurement CH1 { get { return m_CH1; } }
            /// <summary>
            /// The getters hand out the live container objects, not copies, so a caller that sets
            /// VoltageRMS on CH1 changes this result directly.
            /// </summary>
            public SingleChannelMeasurement CH2 { get { return m_CH2; } }
            public DoubleChannelMeasurement CH12 { get { return m_CH12; } }

            #region ITestResults Members

            // sync function for derivations of Measurement::ResultBase -> like Measurement::TestResults
            public void CopyValues(object obj)
            {
                // The as cast yields null for a null argument or for any other result type, and in
                // that case nothing is copied and no error is raised.
                TestResults src = obj as TestResults;
                if (src != null)
                {
                    // Values are copied into the existing containers instead of swapping
                    // references, so any object that earlier fetched CH1, CH2 or CH12 keeps seeing
                    // current data.
                    m_CH1.CopyValues(src.m_CH1);
                    m_CH2.CopyValues(src.m_CH2);
                    m_CH12.CopyValues(src.m_CH12);
                }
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

            #region Settings-Members

            public void OnSettingsChanged()
            {
            }

            public void OnSettingsChanged(double[] frequencies)
            {
            }
            #endregion
        }

        #region ---SubContainers (MeasurementValues + Displaydata)---

        /// <summary> 
        /// 
        /// Data container: One channel  
        /// 
        /// </summary> 
        public class SingleChannelMeasurement
            : GlobalizedObject
        {
            // data members here
            private double m_lfVoltageRMS;
            private double m_lfVoltagePP;
            private double m_lfVoltagePosPeak;
            private double m_lfVoltageNegPeak;
            private double m_lfVoltageAvg;
            private double m_lfFrequency;

            /// <summary>
            /// Every instance starts from the same fixed sample values until CopyValues or the
            /// setters overwrite them.
            /// </summary>
            public SingleChannelMeasurement()
                : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                // init data
                m_lfVoltageRMS = 1;
                // The defaults describe a 1 V RMS sine at 50 Hz: positive peak 1.414 is 1 × √2,
                // peak-to-peak 2.828 is 2 × 1.414, the negative peak mirrors the positive one and
                // the average is 0.
                m_lfVoltagePP = 2.828;
                m_lfVoltagePosPeak = 1.414;
                m_lfVoltageNegPeak = -1.414;
                m_lfVoltageAvg = 0;
                m_lfFrequency = 50;
            }

            /// <summary>
            /// All six fields are read straight from obj, so obj must not be null; the copy is
            /// one-way and leaves obj unchanged.
            /// </summary>
            public void CopyValues(SingleChannelMeasurement obj)
            {
                m_lfVoltageRMS = obj.m_lfVoltageRMS;
                m_lfVoltagePP = obj.m_lfVoltagePP;
                m_lfVoltagePosPeak = obj.m_lfVoltagePosPeak;
                m_lfVoltageNegPeak = obj.m_lfVoltageNegPeak;
                m_lfVoltageAvg = obj.m_lfVoltageAvg;
                m_lfFrequency = obj.m_lfFrequency;
            }

            #region property

            /// <summary>
            /// Like every value in this container, the setter stores the number as given with no
            /// change notification and no check against the other voltages, so PP, peaks and RMS
            /// can disagree if set separately.
            /// </summary>
            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.0000 ", "V", true)]
            [Order(0)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            public double VoltageRMS
            {
                get { return m_lfVoltageRMS; }
                set
                {
                    m_lfVoltageRMS = value;
                }
            }

            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.0000 ", "V", true)]
            [Order(1)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            public double VoltagePP
            {
                get { return m_lfVoltagePP; }
                set
                {
                    m_lfVoltagePP = value;
                }
            }

            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.0000 ", "V", true)]
            [Order(2)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            public double VoltagePosPeak
            {
                get { return m_lfVoltagePosPeak; }
                set
                {
                    m_lfVoltagePosPeak = value;
                }
            }

            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.0000 ", "V", true)]
            [Order(3)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            public double VoltageNegPeak
            {
                get { return m_lfVoltageNegPeak; }
                set
                {
                    m_lfVoltageNegPeak = value;
                }
            }

            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.0000 ", "V", true)]
            [Order(4)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            public double VoltageAverage
            {
                get { return m_lfVoltageAvg; }
                set
                {
                    m_lfVoltageAvg = value;
                }
            }

            /// <summary>
            /// Frequency uses the same four-decimal format as the voltages but with unit Hz, and
            /// comes last through Order(5).
            /// </summary>
            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.0000 ", "Hz", true)]
            [Order(5)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            public double Frequency
            {
                get { return m_lfFrequency; }
                set
                {
                    m_lfFrequency = value;
                }
            }
            #endregion
        }

        /// <summary> 
        /// 
        /// Data container: Two Channels  
        /// 
        /// </summary> 
        public class DoubleChannelMeasurement 
            : GlobalizedObject
        {
            // data members here
            private double m_lfVoltagePosPeak;
            private double m_lfVoltageNegPeak;
            private double m_lfVoltageAvg;

            /// <summary>
            /// Only peaks and average exist here; there is no RMS, peak-to-peak or frequency for
            /// the combined channels.
            /// </summary>
            public DoubleChannelMeasurement()
                : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                // init data
                m_lfVoltagePosPeak = 1.414;
                // These start at the same ±1.414 and 0 as the single-channel peaks, though
                // displayed with unit V².
                m_lfVoltageNegPeak = -1.414;
                m_lfVoltageAvg = 0;
            }

            /// <summary>
            /// As with the single-channel copy, obj must not be null because its three fields are
            /// read directly.
            /// </summary>
            public void CopyValues(DoubleChannelMeasurement obj)
            {
                m_lfVoltagePosPeak = obj.m_lfVoltagePosPeak;
                m_lfVoltageNegPeak = obj.m_lfVoltageNegPeak;
                m_lfVoltageAvg = obj.m_lfVoltageAvg;
            }
            #region property
            /// <summary>
            /// None of the three properties here carries an Order attribute, unlike the
            /// single-channel ones, so their position in the grid follows the grid's own default
            /// ordering.
            /// </summary>
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.0000 ", "V²", true)]
            public double VoltagePosPeak
            {
                get { return m_lfVoltagePosPeak; }
                set
                {
                    m_lfVoltagePosPeak = value;
                }
            }

            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.0000 ", "V²", true)]
            public double VoltageNegPeak
            {
                get { return m_lfVoltageNegPeak; }
                set
                {
                    m_lfVoltageNegPeak = value;
                }
            }

            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.0000 ", "V²", true)]
            public double VoltageAverage
            {
                get { return m_lfVoltageAvg; }
                set
                {
                    m_lfVoltageAvg = value;
                }
            }

            #endregion
        }
        #endregion

        #endregion

        #region Test Functions

        /// <summary> 
        /// 
        /// Constructor of a voltmeter test
        /// 
        /// </summary> 
        /// 
        /// <param name="testID"> 
        /// 
        /// the ID of the test
        ///  
        /// </param> 
        /// <param name="form"> 
        /// 
        /// the TestForm
        ///  
        /// </param> 
        /// <param name="doc"> 
        /// 
        /// the related doc
        ///  
        /// </param> 
        public LFVoltmeterTest(int testID, ITestForm form, BodeDoc doc)
            : base(testID, form, doc)
        {
            // construct my test settings/results specific derivation, where "this" represents the Measurement;
            // the "Settings" constructor is called before the "Results" one
            mSettings = new TestSettings(this);
            // The settings object created on the line above is passed to the results; creating the
            // results first would hand them a null settings reference.
            mResults = new TestResults(mSettings as TestSettings);
            // The measurement type is set once both objects exist and tells the rest of the
            // program which kind of test this is.
            mMeasurementType = MeasurementType.LFVoltmeter;
        }

        /// <summary>
        /// Template to overload and create the image that is show at the pre-hardware wiring step
        /// </summary>
        /// <param name="deviceSettings">The settings of the external connected hardware that has to be set by the user (from the Device XML file)</param>
        /// <returns>The wiring pic to show</returns>
        public override Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
        {
            // Any failure here, including a missing resource whose null stream makes the Bitmap
            // constructor throw, is caught and turned into a null return, so callers must cope
            // with having no wiring picture.
            try
            {
                Assembly assembly = GetType().Assembly;
                Stream imageStream = assembly.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.noInput.wmf");
                return new Bitmap(imageStream);
            }
            catch
            {
                return null;
            }
        }

        /// <summary> 
        /// 
        /// tell the ReceiverSettingsChanger what settings are fixed -> add to base class implementation
        /// 
        /// </summary> 
        public override void SaveFixedSettings()
        {
            // The base call comes first, so the two switch assignments below take precedence over
            // any switch values it set.
            base.SaveFixedSettings();
            // add custom implementation
            mDocRef.SelectedDevice.DeviceSetup.SwitchCH1 = ReceiverSwitch1.CH1;
            // Receiver switch 1 is routed to CH1 and switch 2 to CH2 on the selected device's
            // setup, fixing both inputs for this test.
            mDocRef.SelectedDevice.DeviceSetup.SwitchCH2 = ReceiverSwitch2.CH2;
        }

        protected override void InitMembersAndSetupCommand()
        {
            // K1 = 1 and K2 = 0 are written to the shared device frequency setup before the base
            // call, so the base command setup sees these factors rather than ones left by an
            // earlier test.
            mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
            mDocRef.SelectedDevice.FrequencySetup.K2 = 0;

            base.InitMembersAndSetupCommand();
        }

        /// <summary>
        /// The body is empty, so no value from this test's settings, including the averaging time,
        /// is written into the device setup at this point.
        /// </summary>
        public override void UpdateDevicSetupWithTestSettings()
        {
            // empty by default
        }   

        /// <summary> 
        /// 
        /// does not need the timeout because of short readTime but it could be used to set K1/K2 supplement
        /// 
        /// </summary> 
        /// 
        /// <returns> 
        /// 
        /// read done timer span
        ///  
        /// </returns> 
        public override TimeSpan ThreadSafeWork()
        {
            // 0x4E20 is 20000 ticks; at 100 ns per TimeSpan tick that is 2 ms.
            return new TimeSpan(0x4E20L);
        }

        public override int ThreadSafeEval(int sampleAmount)
        {
            // The result is 2 whatever sampleAmount is passed in.
            return 2;
        }

        /// <summary> 
        /// 
        /// the default averaging function handles only complex results -> so we overload it
        /// 
        /// </summary> 
        public override void CopyAVGToResultset()
        {
            throw new NotImplementedException("You have to Implement CopyAVGToResultset(..)");
        }

        /// <summary> 
        /// 
        /// during calibration-start test assumes that calibration data member are present
        /// 
        /// </summary> 
        public override void CreateCalibrationObjects()
        {
            // Clearing first means each call leaves exactly two entries, both null, instead of
            // adding two more to whatever was already in the list.
            mCalData.Clear();
            mCalData.Add(null);
            mCalData.Add(null);
        }

        #endregion
    }
}
