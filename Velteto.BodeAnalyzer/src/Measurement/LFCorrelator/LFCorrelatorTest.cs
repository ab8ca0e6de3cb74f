/*
 * Defines an LF correlator measurement test together with its settings and results objects. The
 * constructor creates a TestSettings bound to the test and a TestResults that keeps those
 * settings, and it takes the user calibration data from the document. TestSettings holds an on/off
 * switch and a lower and upper limit for channel 1, channel 2 and the cross trace, plus a cross
 * start and stop time. Its setters report changes to the owning test through OnSettingsChanged.
 * TestResults holds one complex measurement value, which CopyValues can overwrite from another
 * TestResults. Setup fixes the device's frequency factors K1 and K2 before the base setup runs.
 */
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI.Editor;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.UI.PropertyGridHelper;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace Velteto.BodeAnalyzer.Measurement.LFCorrelator
{
    ///<summary>
    /// Summary description for LFCorrelatorTest.
    /// class for measuring correlation factor and cross spectrum
    ///</summary>
    public class LFCorrelatorTest : BaseTest
    {
        ///<summary>
        /// LFCorrelatorTest constructor
        ///</summary>
        ///<param name="form"></param>
        ///<param name="doc"></param>
        public LFCorrelatorTest(ITestForm form, BodeDoc doc)
            : base(form, doc)
        {
            // The settings must exist before the results are built, because TestResults stores the
            // settings object it is handed.
            mSettings = new TestSettings(this);
            mResults = new TestResults((object)mSettings as TestSettings);
            // Read from the document once, when the test is constructed.
            mUserCalibrationData = doc.CalibrationData.UserCalData;
            base.mMeasurementType = MeasurementType.LFCorrelator;
        }

        /// <summary>
        /// ExternalSetupImage returns actual measurement wiring diagram
        /// </summary>
        /// <param name="actualSetup"></param>
        /// <returns></returns>
        public override Bitmap ExternalSetupImage(DeviceSetup actualSetup)
        {
            Bitmap img = null;
            try
            {
                //Show the image of your setup
                Assembly assembly = this.GetType().Assembly;
                // The resource name is fixed, so the same image is returned whatever actualSetup
                // describes.
                System.IO.Stream file = assembly.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.noInput.wmf");
                img = new Bitmap(file);
            }
            catch
            {
                // Any failure while loading, such as a missing resource stream reaching the Bitmap
                // constructor, makes the method return null instead of throwing.
                img = null;
            }
            return img;
        }

		/// <summary>
		/// The InitMembers function initializes the measurement test class' member variables.
		/// </summary>
		protected override void InitMembersAndSetupCommand()
		{
            // These assignments come before the base call, so whatever
            // base.InitMembersAndSetupCommand builds from the device setup already sees K1 = 1 and
            // K2 = 0.
            mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
            mDocRef.SelectedDevice.FrequencySetup.K2 = 0;
            base.InitMembersAndSetupCommand();
		}

		/// <summary>
		/// The ThreadSafeWork function sends the commands to the graph controller
		/// which are thread safe (i.e. no display and document update)
		/// </summary>
		/// <returns>the requested amount of thread safe work</returns>
		public override int ThreadSafeWork()
		{
			return 2;
		}

		/// <summary>
		/// The ThreadSafeEval function evaluates site data which are thread safe
		/// </summary>
		/// <returns>the requested amount of thread safe work</returns>
		public override int ThreadSafeEval(int sampleAmount)
		{
			return 2;
		}


		///-------------------------------------------------------------------------
		/// <summary>
		/// Test settings include the ones modified by the user 
		/// usually the start- and stop frequency or start level as well as 
		/// the channel and display setting.
		/// </summary>
		public class TestSettings : BaseTestSettings, ITestSettings, ICustomXMLSerializable
		{
			/// <summary>
			/// Limits for the channels are formatted in V and those for the cross trace in V². The
			/// constructor defaults are CH1 on, CH2 and cross off, and every limit pair set from
			/// -10 to 10.
			/// </summary>
			private OnOff   m_eTraceCH1;
			private double  m_lfYMinCH1;
			private double  m_lfYMaxCH1;
			private OnOff   m_eTraceCH2;
			private double  m_lfYMinCH2;
			private double  m_lfYMaxCH2;    
			private OnOff   m_eTraceCross;
			private double  m_lfYMinCross;
			private double  m_lfYMaxCross; 
            /// <summary>
            /// Start and stop of the cross range are formatted in seconds and default to 0 and 1.
            /// Unlike the limit pairs, no setter keeps start below stop.
            /// </summary>
            private double m_lfCrossStart;
            private double m_lfCrossStop;
   
            #region Settings editable in Property grid
   
			///-------------------------------------------------------------------------
			/// <summary>
			/// initializes the settings object with default values or IDs.
			/// </summary>
			/// <param name="test">The test the settings object belongs to</param>
			public TestSettings(ITest test) : base( test, false, "Velteto.BodeAnalyzer.Measurement.Measurement" )
			{
                m_eTraceCH1			= OnOff.On;
                m_lfYMinCH1			= -10f;			
                m_lfYMaxCH1			= 10f;			
                m_eTraceCH2			= OnOff.Off;			
                m_lfYMinCH2			= -10f;
                m_lfYMaxCH2			= 10f;			
                m_eTraceCross		= OnOff.Off;
                m_lfYMinCross		= -10f;
                m_lfYMaxCross		= 10f;
                m_lfCrossStart      = 0;
                m_lfCrossStop       = 1;
			}


            [TypeConverter(typeof(OnOffEnumConverter)), Order(Index = 0)]
            public OnOff TraceCH1
            {
                get
                {
                    return m_eTraceCH1;
                }
                set
                {
                    // Assigning the current value returns early, so no change notification reaches
                    // the test.
                    if (m_eTraceCH1 == value) return;
                    m_eTraceCH1 = value;
                    mTest.OnSettingsChanged();
                }
            }
            [TypeConverter(typeof(DoubleAttConverter))]
            [Order(Index = 1)]
            [DoubleFormat("0.000 ", "V", true)]
            [Range(-1000000, 1000000)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof(System.Drawing.Design.UITypeEditor))]
            public double YMinCH1
            {
                get
                {
                    return m_lfYMinCH1;
                }
                set
                {
                    // A new minimum below the current maximum is stored directly. Otherwise the
                    // old maximum becomes the minimum and the new value becomes the maximum. For
                    // example, with min -10 and max 10, setting 15 gives min 10 and max 15;
                    // setting 10 gives min 10 and max 10.
                    if (m_lfYMaxCH1 > value)
                        m_lfYMinCH1 = value;
                    else
                    {
                        m_lfYMinCH1 = m_lfYMaxCH1;
                        m_lfYMaxCH1 = value;
                    }
                    // The limit setters notify the test even when nothing changed, unlike the
                    // trace switches and the cross start and stop.
                    mTest.OnSettingsChanged();
                }
            }
            [TypeConverter(typeof(DoubleAttConverter))]
            [Order(Index = 2)]
            [DoubleFormat("0.000 ", "V", true)]
            [Range(-1000000, 1000000)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof(System.Drawing.Design.UITypeEditor))]
            public double YMaxCH1
            {
                get
                {
                    return m_lfYMaxCH1;
                }
                set
                {
                    // A new maximum above the current minimum is stored directly. Otherwise the
                    // old minimum becomes the maximum and the new value becomes the minimum. For
                    // example, with min -10 and max 10, setting -20 gives min -20 and max -10.
                    if (m_lfYMinCH1 < value)
                        m_lfYMaxCH1 = value;
                    else
                    {
                        m_lfYMaxCH1 = m_lfYMinCH1;
                        m_lfYMinCH1 = value;
                    }
                    mTest.OnSettingsChanged();
                }
            }
            [TypeConverter(typeof(OnOffEnumConverter)), Order(Index = 3)]
            public OnOff TraceCH2
            {
                get
                {
                    return m_eTraceCH2;
                }
                set
                {
                    if (m_eTraceCH2 == value) return;
                    m_eTraceCH2 = value;
                    mTest.OnSettingsChanged();
                }
            }
            [TypeConverter(typeof(DoubleAttConverter))]
            [Order(Index = 4)]
            [DoubleFormat("0.000 ", "V", true)]
            [Range(-1000000, 1000000)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof(System.Drawing.Design.UITypeEditor))]
            public double YMinCH2
            {
                get
                {
                    return m_lfYMinCH2;
                }
                set
                {
                    // Uses the same swap rule as YMinCH1, applied to the channel 2 pair.
                    if (m_lfYMaxCH2 > value)
                        m_lfYMinCH2 = value;
                    else
                    {
                        m_lfYMinCH2 = m_lfYMaxCH2;
                        m_lfYMaxCH2 = value;
                    }
                    mTest.OnSettingsChanged();
                }
            }
            [TypeConverter(typeof(DoubleAttConverter))]
            [Order(Index = 5)]
            [DoubleFormat("0.000 ", "V", true)]
            [Range(-1000000, 1000000)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof(System.Drawing.Design.UITypeEditor))]
            public double YMaxCH2
            {
                get
                {
                    return m_lfYMaxCH2;
                }
                set
                {
                    // Uses the same swap rule as YMaxCH1, applied to the channel 2 pair.
                    if (m_lfYMinCH2 < value)
                        m_lfYMaxCH2 = value;
                    else
                    {
                        m_lfYMaxCH2 = m_lfYMinCH2;
                        m_lfYMinCH2 = value;
                    }
                    mTest.OnSettingsChanged();
                }
            }
            [TypeConverter(typeof(OnOffEnumConverter)), Order(Index = 6)]
            public OnOff TraceCross
            {
                get
                {
                    return m_eTraceCross;
                }
                set
                {
                    if (m_eTraceCross == value) return;
                    m_eTraceCross = value;
                    mTest.OnSettingsChanged();
                }
            }
            [TypeConverter(typeof(DoubleAttConverter))]
            [Order(Index = 7)]
            [DoubleFormat("0.000 ", "V²", true)]
            [Range(-1000000, 1000000)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof(System.Drawing.Design.UITypeEditor))]
            public double YMinCross
            {
                get
                {
                    return m_lfYMinCross;
                }
                set
                {
                    // Uses the same swap rule as YMinCH1, applied to the cross limits, so the
                    // cross pair stays ordered too.
                    if (m_lfYMaxCross > value)
                        m_lfYMinCross = value;
                    else
                    {
                        m_lfYMinCross = m_lfYMaxCross;
                        m_lfYMaxCross = value;
                    }
                    mTest.OnSettingsChanged();
                }
            }
            [TypeConverter(typeof(DoubleAttConverter))]
            [Order(Index = 8)]
            [DoubleFormat("0.000 ", "V²", true)]
            [Range(-1000000, 1000000)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof(System.Drawing.Design.UITypeEditor))]
            public double YMaxCross
            {
                get
                {
                    return m_lfYMaxCross;
                }
                set
                {
                    // Uses the same swap rule as YMaxCH1, applied to the cross limits.
                    if (m_lfYMinCross < value)
                        m_lfYMaxCross = value;
                    else
                    {
                        m_lfYMaxCross = m_lfYMinCross;
                        m_lfYMinCross = value;
                    }
                    mTest.OnSettingsChanged();
                }
            }

            [Order(Index = 9)]
            [TypeConverter(typeof(DoubleAttConverter))]
            [Range(-10, 10)]
            [DoubleFormat("0.000 ", "s", true)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof(System.Drawing.Design.UITypeEditor))]
            public double CrossStart
            {
                get
                {
                    return m_lfCrossStart;
                }
                set
                {
                    // Only a real change is stored and reported. Setting the current value does
                    // nothing.
                    if (m_lfCrossStart != value)
                    {
                        m_lfCrossStart = value;
                        mTest.OnSettingsChanged();
                    }
                }
            }
            [TypeConverter(typeof(DoubleAttConverter))]
            [Order(Index = 10)]
            [DoubleFormat("0.000 ", "s", true)]
            [Range(-10, 10)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", typeof(System.Drawing.Design.UITypeEditor))]
            public double CrossStop
            {
                get
                {
                    return m_lfCrossStop;
                }
                set
                {
                    // Only a real change is stored and reported. Stop may be set below start
                    // without any adjustment.
                    if (m_lfCrossStop != value)
                    {
                        m_lfCrossStop = value;
                        mTest.OnSettingsChanged();
                    }
                }
            }

            #endregion

			#region ICustomXMLSerializable Members
			void ICustomXMLSerializable.WriteToXML(System.Xml.XmlWriter writer)
			{
				throw new Exception("The method or operation is not implemented.");
			}
   
			void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
			{
				throw new Exception("The method or operation is not implemented.");
			}
			#endregion
		}

		
		///-------------------------------------------------------------------------
		/// <summary>
		/// The TestResults include the actual measured results like values or arrays.
		/// </summary>
        public class TestResults : GlobalizedObject, ITestResults, ICustomXMLSerializable
        {
            /// <summary>
            /// Created once in the constructor and afterwards only overwritten in place by
            /// CopyValues, so Measurement keeps returning the same instance.
            /// </summary>
            private ComplexDB m_cmpMeas;

            TestSettings m_Settings;

            #region Measurement Results in Graph
            public ComplexUI Measurement
            {
                get
                {
                    return m_cmpMeas;
                }
            }
            #endregion

            #region Constructor / Initialization

            public TestResults(TestSettings settings)
                : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                m_cmpMeas = new ComplexDB();
                m_Settings = settings;
            }
            #endregion

            #region CopyValues, ClearValues and OnSettingsChanged functions

            public void CopyValues(object obj)
            {
                // Anything that is not a TestResults, including null, is ignored without error and
                // leaves the current measurement unchanged.
                TestResults meas = obj as TestResults;
                if (meas != null)
                {
                    // Copies the values into the existing object instead of sharing the other
                    // result's instance, so the two results stay independent of later changes made
                    // through this field.
                    m_cmpMeas.CopyValues(meas.m_cmpMeas);
                }
            }

            public void OnSettingsChanged()
            {}
            #endregion

            #region ICustomXMLSerializable Members
            void ICustomXMLSerializable.WriteToXML(System.Xml.XmlWriter writer)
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
