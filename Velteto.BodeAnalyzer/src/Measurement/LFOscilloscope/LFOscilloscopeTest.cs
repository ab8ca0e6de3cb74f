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
using Velteto.BodeAnalyzer.UI.Editor;

using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Measurement.LFOscilloscope
{
    /// <summary> 
    /// 
    /// Creates an LF oscilloscope measurement which can be run on the BodeAnalyzer 
    /// with an external set of bnc cables connecting the input.     
    ///    
    /// </summary> 
    public class LFOscilloscopeTest : BaseTest
    {
        #region ---TestSettings---

        /// <summary> 
        /// 
        /// LfOscilloscopeTest.TestSettings implements (ITestSettings, ICustomXMLSerializable, 
        /// ICalibrationXMLSerializable) to make the LF Oscilloscope a valid measurement 
        /// which can be loaded/saved and displayed in the GUI.
        ///  
        /// </summary> 
        public class TestSettings 
            : BaseTestSettings, ITestSettings, ICustomXMLSerializable, ICalibrationXMLSerializable
        {
            // global settings member
            private OnOff           m_eTraceCH1                 = OnOff.On;
            /// <summary>
            /// Both channels start with a symmetric range from -5 V to +5 V. The YMin and YMax
            /// setters keep each channel's minimum below or equal to its maximum.
            /// </summary>
            private double          m_lfYMinCH1                 = -5.0;
            private double          m_lfYMaxCH1                 = +5.0;
            private OnOff           m_eTraceCH2                 = OnOff.Off;
            private double          m_lfYMinCH2                 = -5.0;
            private double          m_lfYMaxCH2                 = +5.0;

            /// <summary>
            /// The default recording length is 0.01 s, which is inside the 1e-3 to 100 s range the
            /// property grid allows.
            /// </summary>
            private double          m_lfRecordingLength         = 0.01;
            private double          m_lfTriggerDelay            = 0.0;
            private TriggerSrc      m_eTriggerSrc               = TriggerSrc.CH1;
            private double          m_lfTriggerLevel            = 0.0;
            private Polarity        m_ePolarity                 = Polarity.positive;
            private TriggerMode     m_eTriggerMode              = TriggerMode.auto;

            /// <summary> 
            /// 
            /// TestSettings Class constructor
            /// 
            /// </summary> 
            /// 
            /// <param name="test"> 
            /// 
            /// the test object
            ///  
            /// </param> 
            public TestSettings(ITest test) 
                : base(test, false, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
            }
            #region properties

            /// <summary>
            /// The Order attribute positions this entry in the property grid. Orders 0 to 11 list
            /// channel 1, then channel 2, then the recording and trigger entries.
            /// </summary>
            [TypeConverter(typeof(OnOffEnumConverter))]    // shows combobox for on off -> remove type converter to show text box with text "On" and "Off"
            [Order(0)]                   // defines the order of the attributes in property grid 
            public OnOff TraceCH1
            {
                get { return m_eTraceCH1; }
                set
                {
                    // Assigning the current value returns early, so selecting the same entry again
                    // does not notify the test.
                    if (m_eTraceCH1 == value)
                        return;

                    m_eTraceCH1 = value;
                    mTest.OnSettingsChanged();
                }
            }

            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.000 ", "V", true)]
            [Range(-1.0e3, 1.0e3)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")] // handles the input in the edit text box
            [Order(1)]
            public double YMinCH1
            {
                get { return m_lfYMinCH1; }
                set
                {
                    // If the new minimum is not below the current maximum, the two limits swap
                    // rather than rejecting the input. Example: with a maximum of 5 V, entering a
                    // minimum of 7 V gives a range of 5 V to 7 V.
                    if (m_lfYMaxCH1 > value)
                    {
                        m_lfYMinCH1 = value;
                    }
                    else
                    {
                        // The old maximum becomes the new minimum before the maximum is
                        // overwritten. Reversing these two assignments would lose the old maximum.
                        m_lfYMinCH1 = m_lfYMaxCH1;
                        m_lfYMaxCH1 = value;
                    }

                    // Unlike the enum setters, this notification also fires when the stored value
                    // did not change, including after a swap.
                    mTest.OnSettingsChanged();
                }
            }

            [TypeConverter(typeof(DoubleAttConverter))]
            [Order(2)]
            [DoubleFormat("0.000 ", "V", true)]
            [Range(-1.0e3, 1.0e3)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")] // handles the input in the edit text box
            public double YMaxCH1
            {
                get { return m_lfYMaxCH1; }
                set
                {
                    // This mirrors YMinCH1. A maximum at or below the current minimum swaps the
                    // limits. Example: with a minimum of -5 V, entering a maximum of -8 V gives a
                    // range of -8 V to -5 V.
                    if (m_lfYMinCH1 < value)
                    {
                        m_lfYMaxCH1 = value;
                    }
                    else
                    {
                        // The old minimum is copied into the maximum first, so it survives before
                        // the minimum takes the new value.
                        m_lfYMaxCH1 = m_lfYMinCH1;
                        m_lfYMinCH1 = value;
                    }

                    mTest.OnSettingsChanged();
                }
            }

            [TypeConverter(typeof(OnOffEnumConverter))]    // shows combobox for on off -> remove type converter to show text box with text "On" and "Off"
            [Order(3)]                   // defines the order of the attributes in property grid 
            public OnOff TraceCH2
            {
                get { return m_eTraceCH2; }
                set
                {
                    // Assigning the current value is ignored, so no settings-changed notification
                    // is raised for it.
                    if (m_eTraceCH2 == value)
                        return;

                    m_eTraceCH2 = value;
                    mTest.OnSettingsChanged();
                }
            }

            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.000 ", "V", true)]
            [Range(-1.0e3, 1.0e3)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")] // handles the input in the edit text box
            [Order(4)]
            public double YMinCH2
            {
                get { return m_lfYMinCH2; }
                set
                {
                    // Channel 2 uses the same swap rule as channel 1. A minimum that is not below
                    // YMaxCH2 becomes the new maximum, and the old maximum becomes the minimum.
                    if (m_lfYMaxCH2 > value)
                    {
                        m_lfYMinCH2 = value;
                    }
                    else
                    {
                        // The old maximum must move into the minimum before the maximum is
                        // overwritten, otherwise it is lost.
                        m_lfYMinCH2 = m_lfYMaxCH2;
                        m_lfYMaxCH2 = value;
                    }

                    mTest.OnSettingsChanged();
                }
            }

            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.000 ", "V", true)]
            [Range(-1.0e3, 1.0e3)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")] // handles the input in the edit text box
            [Order(5)]
            public double YMaxCH2
            {
                get { return m_lfYMaxCH2; }
                set
                {
                    // Channel 2 maximum: a value that is not above YMinCH2 swaps the limits, so
                    // minimum ≤ maximum still holds afterwards.
                    if (m_lfYMinCH2 < value)
                    {
                        m_lfYMaxCH2 = value;
                    }
                    else
                    {
                        // The old minimum is saved into the maximum before the minimum is
                        // replaced.
                        m_lfYMaxCH2 = m_lfYMinCH2;
                        m_lfYMinCH2 = value;
                    }

                    mTest.OnSettingsChanged();
                }
            }

            /// <summary>
            /// The recording length is in seconds, and the property grid limits it to 1e-3 to 100
            /// s.
            /// </summary>
            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.000 ", "s", true)]
            [Range(1e-3, 100)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")] // handles the input in the edit text box
            [Order(6)]
            public double RecordingLength
            {
                get { return m_lfRecordingLength; }
                set
                {
                    // An exact floating-point comparison decides whether anything changed. Only an
                    // identical double skips the notification.
                    if (m_lfRecordingLength == value)
                        return;

                    m_lfRecordingLength = value;
                    mTest.OnSettingsChanged();
                }
            }

            /// <summary>
            /// The trigger delay is in seconds and has the same 1e-3 to 100 s range as the
            /// recording length.
            /// </summary>
            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.000 ", "s", true)]
            [Range(1e-3, 100)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")] // handles the input in the edit text box
            [Order(7)]
            public double TriggerDelay
            {
                get { return m_lfTriggerDelay; }
                set
                {
                    // An identical value returns early without notifying the test.
                    if (m_lfTriggerDelay == value)
                        return;

                    m_lfTriggerDelay = value;
                    mTest.OnSettingsChanged();
                }
            }

            [TypeConverter(typeof(TriggerSourceEnumConverter))]
            [Order(8)]
            public TriggerSrc TriggerSource
            {
                get { return m_eTriggerSrc; }
                set
                {
                    if (m_eTriggerSrc == value)
                        return;

                    m_eTriggerSrc = value;
                    mTest.OnSettingsChanged();
                }
            }

            /// <summary>
            /// The trigger level is in volts with a range of ±100 V. This is narrower than the
            /// ±1000 V allowed for the channel display limits.
            /// </summary>
            [TypeConverter(typeof(DoubleAttConverter))]
            [DoubleFormat("0.000 ", "V", true)]
            [Range(-1.0e2, 1.0e2)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")] // handles the input in the edit text box
            [Order(9)]
            public double TriggerLevel
            {
                get { return m_lfTriggerLevel; }
                set
                {                
                    // An exact double comparison is used, so only the identical value avoids a
                    // settings-changed call.
                    if (m_lfTriggerLevel == value)
                        return;

                    m_lfTriggerLevel = value;
                    mTest.OnSettingsChanged();
                }
            }

            [TypeConverter(typeof(PolarityEnumConverter))]
            [Order(10)]
            public Polarity TriggerPolarity
            {
                get { return m_ePolarity; }
                set
                {
                    // Reselecting the current polarity does not notify the test.
                    if (m_ePolarity == value)
                        return;

                    m_ePolarity = value;
                    mTest.OnSettingsChanged();
                }
            }


            [TypeConverter(typeof(TriggerModeEnumConverter))]
            [Order(11)]
            public TriggerMode TriggerMode
            {
                get { return m_eTriggerMode; }
                set
                {
                    // Reselecting the current trigger mode does not notify the test.
                    if (m_eTriggerMode == value)
                        return;

                    m_eTriggerMode = value;
                    mTest.OnSettingsChanged();
                }
            }

            #endregion
            
            #region ICustomXMLSerializable Members

            void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
            {
                // Saving or loading these settings as XML always throws, so any caller reaching
                // this interface gets an exception.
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
                // Calibration data cannot be written or read for this measurement. Both
                // calibration methods always throw.
                throw new NotImplementedException();
            }

            void ICalibrationXMLSerializable.LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
            {
                throw new NotImplementedException();
            }

            #endregion
        }

        #endregion

        #region ---TestResults---

        /// <summary> 
        /// 
        /// LfOscilloscopeTest.TestResults implements (ITestResults, ICustomXMLSerializable) to make the
        /// LF Oscilloscope a valid measurement which can be loaded/saved and displayed in the GUI.
        ///  
        /// </summary> 
        public class TestResults 
            : GlobalizedObject, ITestResults, ICustomXMLSerializable
        {
            /// <summary>
            /// The result holds a single ComplexDB value, which is exposed through the Measurement
            /// property.
            /// </summary>
            private ComplexDB                               m_cmpMeas;  // no one else is using the test result, so we use the data data type directly (no need for linear calibration)
            private LFOscilloscopeTest.TestSettings m_Settings;
            /// <summary> 
            /// Default Constructor - initialize member
            /// </summary> 
            public TestResults(LFOscilloscopeTest.TestSettings settings) : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                // The container is created once here. CopyValues later overwrites its contents
                // instead of replacing the instance, so references obtained from Measurement stay
                // valid.
                m_cmpMeas = new ComplexDB();
                m_Settings = settings;

            }

            /// <summary> 
            /// 
            /// Standard Getter function.
            /// 
            /// </summary> 
            public Helper.ComplexUI Measurement
            {
                get
                {
                    // The stored ComplexDB is returned through the ComplexUI type, and there is no
                    // setter. Callers read the same instance that CopyValues fills.
                    return m_cmpMeas;
                }
            }

            #region ITestResults Members

            public void CopyValues(object obj)
            {
                // An object that is not an oscilloscope result makes the cast yield null, so the
                // copy is silently skipped and the current values are kept.
                LFOscilloscopeTest.TestResults res = obj as LFOscilloscopeTest.TestResults;
                if (res != null)
                {
                    m_cmpMeas.CopyValues(res.m_cmpMeas);
                }
            }

            #endregion
            #region ICustomXMLSerializable Members

            /// <summary>
            /// Result serialization always throws, so these results cannot be saved or loaded as
            /// XML.
            /// </summary>
            void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            #endregion

            /// <summary>
            /// Changing the settings does not alter the stored results. Both overloads are
            /// intentionally empty.
            /// </summary>
            public void OnSettingsChanged()
            {
            }

            public void OnSettingsChanged(double[] frequencies)
            {
            }
        }

        #endregion

        #region Test Functions

        /// <summary> 
        /// 
        /// base class constructor with standard calls, and sets the measurement type
        /// 
        /// </summary> 
        /// 
        /// <param name="testID"> 
        /// 
        /// the test object
        ///  
        /// </param> 
        /// <param name="form">
        /// 
        /// the GUI test object
        ///  
        /// </param> 
        /// <param name="doc"> 
        /// 
        /// the doc object
        ///  
        /// </param> 
        public LFOscilloscopeTest(int testID, ITestForm form, BodeDoc doc) : base(testID, form, doc)
        {
            // construct my test settings/results specific derivation, where "this" represents the Measurement;
            // the "Settings" constructor is called before the "Results" one
            mSettings   = new TestSettings(this);
            // The settings must exist before the results are created, because the results
            // constructor receives this settings instance.
            mResults    = new TestResults(mSettings as TestSettings);
            // The measurement type identifies this test as the LF oscilloscope.
            mMeasurementType = MeasurementType.LFOscilloscope;
        }

        /// <summary>
        /// Template to overload and create the image that is show at the pre-hardware wiring step
        /// </summary>
        /// <param name="deviceSettings">The settings of the external connected hardware that has to be set by the user (from the Device XML file)</param>
        /// <returns>The wiring pic to show</returns>
        public override Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
        {
            // Any failure while loading the picture results in null rather than an exception.
            try
            {
                Assembly assembly = GetType().Assembly;
                // GetManifestResourceStream returns null when the resource name is not found. The
                // Bitmap constructor then throws, and the catch turns that into a null result.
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
        /// sets the frequency setup factors, then the base class implementation initializes the commands list and callback
        /// 
        /// </summary> 
        protected override void InitMembersAndSetupCommand()
        {
            // The frequency setup factors are set before the base call, because the base
            // implementation builds the command list from the device setup.
            mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
            mDocRef.SelectedDevice.FrequencySetup.K2 = 0;

            // The base call must come last so it sees K1 = 1 and K2 = 0.
            base.InitMembersAndSetupCommand();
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
            // The TimeSpan is built from ticks of 100 ns, so 0x4E20 = 20000 ticks = 2 ms.
            return new TimeSpan(0x4E20);
        }

        public override int ThreadSafeEval(int sampleAmount)
        {
            // The sample amount is ignored, and the method always returns 2.
            return 2;
        }

        /// <summary> 
        /// 
        /// the default averaging function handles only complex results -> so we overload it because we
        /// need the oscilloscope waveform
        /// 
        /// </summary> 
        public override void CopyAVGToResultset()
        {
            // Averaging always throws, so this measurement cannot run a path that copies averaged
            // data into the result set.
            throw new NotImplementedException("You have to Implement CopyAVGToResultset(..)");
        }

        /// <summary> 
        /// 
        /// during calibration-start test assumes that calibration data member are present
        /// 
        /// </summary> 
        public override void CreateCalibrationObjects()
        {
            // The list is cleared first so repeated calibration starts do not pile up entries. It
            // always ends with exactly two entries.
            mCalData.Clear();
            // The two null placeholders exist only so the calibration slots are present. Any code
            // that reads an entry must handle null.
            mCalData.Add(null);
            mCalData.Add(null);
        }


        #endregion
    }
}
