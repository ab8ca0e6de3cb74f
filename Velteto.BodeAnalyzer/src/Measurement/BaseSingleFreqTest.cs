/*
 * Holds the shared base for tests that drive the source at one fixed frequency, plus nested
 * settings and results classes. The settings class keeps the source frequency in the test's
 * DeviceSettingsManager and keeps the reference resistance itself;
 * UpdateDevicSetupWithTestSettings then copies that frequency to the selected device's
 * Source1Frequency. Output level is one constant value for every point, because shaped levels are
 * switched off in the constructor. Evaluation, averaging, calibration objects and the setup image
 * throw here, so each concrete test must supply them. Settings are saved and loaded as XML in a
 * fixed element order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;

using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.Report;
using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI.Editor;
using Velteto.BodeAnalyzer.UI.Globalization;

using Velteto.BFC;


namespace Velteto.BodeAnalyzer.Measurement
{
	/// <summary>
	/// Single-frequency test base; derived tests must override the members below that throw
	/// NotImplementedException.
	/// </summary>
	public class BaseSingleFreqTest : BaseTest
	{
		#region Public Constructors

		public BaseSingleFreqTest(int testID, ITestForm form, BodeDoc doc)
			: base(testID, form, doc)
		{
			// With shaped levels off, CalculateLevel can return the same LevelSetup.LeveldBm for
			// every test point and frequency.
			LevelSetup.UseShapedLevel = false;
		}
		
		#endregion

		#region Protected Methods

		protected override void InitTestSettings()
		{
		}

		protected override void SetTestSettingsToResumePoint()
		{
			// The base restore runs first; the source frequency is then read back from the device
			// settings manager into the settings object.
			base.SetTestSettingsToResumePoint();

			(mSettings as BaseSingleFreqTestSettings).SourceFrequency = DeviceSettingsManager.SourceFrequency;
		}

		protected override void ThreadSafeWorkPreTask()
		{
			base.ThreadSafeWorkPreTask();
		}

		protected bool IsLastTask
		{
			// True only for a single measurement whose test ID differs from the test the document
			// registered for the automation interface.
			get { return SingleMeasurement && (Document.AutomationInterfaceRegisteredTest != TestID); }
		}
		#endregion

		#region Protected Abstract Methods

		protected override TimeSpan ThreadSafeWorkMainTask()
		{
			return base.ThreadSafeWorkMainTask();
		}
		#endregion
		
		#region Virtual Methods

		public override double[] Frequencies
		{
			get { return base.Frequencies; }
		}

		public override Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
		{
			// Calling this base version always throws; each concrete test supplies its own setup
			// image.
			throw new NotImplementedException("You have to Implement ExternalSetupImage(..)");
		}

		public override void SaveFixedSettings()
		{
			base.SaveFixedSettings();
		}


		#endregion

		#region Abstract Methods

		public override void UpdateDevicSetupWithTestSettings()
		{
			// The 'as' cast gives null unless mSettings is a BaseSingleFreqTestSettings, so
			// settings of another type make this line throw.
			mDocRef.SelectedDevice.DeviceSetup.Source1Frequency = (mSettings as BaseSingleFreqTestSettings).SourceFrequency;
		}

		public override double CalculateLevel(int testPoint)
		{
			// Returns the same level whatever the point index, since one frequency is measured.
			return LevelSetup.LeveldBm;
		}

		public override double CalculateLevel(double freq)
		{
			return LevelSetup.LeveldBm;
		}


		public override int ThreadSafeEval(int sampleAmount)
		{
			// Calling this base version always throws; each concrete test supplies its own
			// evaluation.
			throw new NotImplementedException("You have to Implement ThreadSafeEval(..)");
		}

		public override void CopyAVGToResultset()
		{
			throw new NotImplementedException("You have to Implement CopyAVGToResultset(..)");
		}

		public override void CreateCalibrationObjects()
		{
			throw new NotImplementedException("You have to Implement CreateCalibrationObjects(..)");
		}
		#endregion
		#region Test Settings Class
		/// <summary>
		/// Settings for single-frequency tests; the constructor ignores its withoutAttnuators and
		/// resourceTable arguments and always passes false and a fixed resource table, so the
		/// attenuator properties stay visible.
		/// </summary>
		public class BaseSingleFreqTestSettings : BaseTestSettings, ITestSettings, ICustomXMLSerializable, ICalibrationXMLSerializable
		{
			#region Private Fields

			/// <summary>
			/// Backing store for ReferenceResistance, held locally and not in the device settings
			/// manager; it is created only in init().
			/// </summary>
			ChangeNotifier<double> mReferenceResistance;

			public BaseSingleFreqTestSettings(ITest test, bool withoutAttnuators, string resourceTable)
                : base(test, false, "Velteto.BodeAnalyzer.Measurement.Measurement")
			{

            }

			/// <summary>
			/// Level of the output signal.
			/// </summary>
			[DoubleFormat("0.00 ", "dBm", true)]
			[TypeConverter(typeof(DoubleAttConverter))]
			[Range(-27.0, 13.0)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
			[Order(0)]
            [XmlIgnore]
			public override double Level
			{
				// Level is XmlIgnore and lives in the device settings manager, so it is not part
				// of this class's XML.
				get { return mTest.DeviceSettingsManager.LeveldBm; }
				set {
					mTest.DeviceSettingsManager.LeveldBm = value;					
				}
			}

			#endregion Private Fields

			#region Public Methods
			#region Public Fields
			[Round(0.0, 999.9999999, 1)]
            [DoubleFormatAttribute("0.000 ", "Hz", true)]
            [Resolution(0)]
			[Range(10.0, 30000000.0)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [Order(0)]
            [TypeConverter(typeof(ScaleableDoubleConverter))]
            [RoundDefault(0)]
            [NeedsUserRecalibration(true, true)]
            [NeedsProbeWarningState(true, true)]

            public double SourceFrequency
            {
                get { return mTest.DeviceSettingsManager.SourceFrequency; }
                set
                {
                    // An equal value returns early; any other value is stored rounded by the
                    // property's Round and RoundDefault attributes through BaseTestSettings.Round,
                    // with 0 decimals when neither is found.
                    if (mTest.DeviceSettingsManager.SourceFrequency == value)
                        return;
                    mTest.DeviceSettingsManager.SourceFrequency = Round(value, "SourceFrequency", 0);
                }
            }
			#endregion Messung-START


			[TypeConverter(typeof(DoubleAttConverter))]
			[DoubleFormat("0.00 ", "Ω", true)]
			[Range(1.0, 1000.0)]
            [Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [Order(1)]

            public double ReferenceResistance
            {
                get { return mReferenceResistance.Value; }
                set
                {
                    if (mReferenceResistance.Value == value)
                        return;

                    mReferenceResistance.Value = value;
                }
            }

			protected void init()
			{
				// The notifier is created with DoNotNotify, then set to the 50 Ω default, and the
				// connection setup is reset to Standard.
				mReferenceResistance = ChangeNotifier.Create<double>(() => ReferenceResistance, DoNotNotify);
				mReferenceResistance.Value = 50;
				mConnectionSetupSwitch = ConnectionSetup.Standard;
			}
			#endregion Public Methods
			#region Properties

            public override double MinMeasFrequency
            {
                get
                {
                    // With one stimulus frequency, the lowest measured frequency is the source
                    // frequency itself.
                    return SourceFrequency;
                }
            }

			public override void UpdatePropertiesMinMax(CalibrationData calData)
			{
				// The base call narrows the Level range to calData.Pmin..Pmax before the frequency
				// constraints are applied.
				base.UpdatePropertiesMinMax(calData); //LEVEL
				
				// CONSTRAINS AND INVARIANTS
                PropertyDescriptorCollection pdc = GetProperties();
                //STIMULUS FREQUENCY CH1
                foreach (PropertyDescriptor pd in pdc)
                {
                    if (pd.Name == "SourceFrequency"){
                        TypeDescriptorContext context = new TypeDescriptorContext(pd);
                        object value = pd.GetValue(this);

                        // A frequency below calData.Fmin is raised to Fmin through the property's
                        // converter and setter, so it is rounded as well; a value above Fmax is
                        // not changed here.
                        if ((double)value < calData.Fmin)
                            pd.SetValue(this, pd.Converter.ConvertFromString(context, calData.Fmin.ToString()));

				        // The range is narrowed after the current value has been checked, so later
				        // edits in the UI are limited to Fmin..Fmax.
				        RangeAttribute at = pd.Attributes[typeof(RangeAttribute)] as RangeAttribute;
				        at.Maximum = calData.Fmax;
				        at.Minimum = calData.Fmin;
                    }
                }
			}

            #endregion Properties

            #region write Settings XML

			public virtual void WriteToXML(XmlWriter writer)
            {
                WriteXMLStart(writer);
                // Source frequency is written first and reference resistance second; LoadFromXML
                // reads them back by position only, so the two orders must match.
                writer.WriteElementString(Constants.xmlSourceFreq, XmlConvert.ToString(SourceFrequency));
                writer.WriteElementString(Constants.xmlRefResistance, XmlConvert.ToString(mReferenceResistance.Value));
                WriteXMLEnd(writer);
			}

			public virtual void LoadFromXML(XmlReader reader)
			{
				if (!reader.IsStartElement(Constants.xmlTestSettings))
					throw new XmlException(Velteto.BodeAnalyzer.Properties.Resources.ExceptionXMLWrongStartElement + Constants.xmlTestSettings);
				reader.ReadStartElement();
                // Element names are not checked; each value goes through its property setter, so
                // the frequency is rounded again on load.
                SourceFrequency = reader.ReadElementContentAsDouble();
                ReferenceResistance = reader.ReadElementContentAsDouble();
                reader.ReadEndElement();
			}

			#endregion write Settings XML

			#region Calibration Settings
            public virtual void WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
            {
                WriteXMLStart(writer);
                // Writes the same two elements as WriteToXML.
                writer.WriteElementString(Constants.xmlSourceFreq, XmlConvert.ToString(SourceFrequency));
                writer.WriteElementString(Constants.xmlRefResistance, XmlConvert.ToString(mReferenceResistance.Value));
                WriteXMLEnd(writer);
            }

            public virtual void LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
            {
                if (!reader.IsStartElement(Constants.xmlTestSettings))
                    throw new XmlException(Velteto.BodeAnalyzer.Properties.Resources.ExceptionXMLWrongStartElement + Constants.xmlTestSettings);
                reader.ReadStartElement();
                // Both values are read past and dropped, so loading calibration XML leaves the
                // current settings unchanged.
                reader.ReadElementContentAsDouble();
                reader.ReadElementContentAsDouble();
                reader.ReadEndElement();
            }
            #endregion Calibration Settings
		}
		#endregion Test Settings Class

		#region Test Results Class

		/// <summary>
		/// The results of the measurement test.
		/// </summary>
		public class BaseSingleFreqTestResults : GlobalizedObject, ITestResults, ICustomXMLSerializable
		{
			#region Public Constructors

			/// <summary>
			/// Creates a new instance of the BaseSingleFreqTestResults class.
			/// </summary>
			public BaseSingleFreqTestResults(BaseSingleFreqTestResults settings, string resourceTable)
				: base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
			{
			}

			#endregion Public Constructors

			#region Public Methods
			/// <summary>
			/// Copies the property values of the given object.
			/// </summary>
			/// <param name="obj">The source object.</param>
			public virtual void CopyValues(object obj) { }
			/// <summary>
			/// The results class keeps no data: its constructor ignores its arguments, and copy,
			/// change handling and XML methods are empty, so derived results must add their own.
			/// </summary>
			public virtual void OnSettingsChanged() { }
			public virtual void OnSettingsChanged(double[] frequencies) { }
			#endregion Public Methods


            #region Write Results XML
            public virtual void WriteToXML(XmlWriter writer)
            {
            }

            public virtual void LoadFromXML(XmlReader reader)
            {
            }
            #endregion Write Results XML
		}
		#endregion Test Results Class


	}// end: class BaseSingleFreqTest


}
