/*
 * Runs a low-frequency spectrum measurement. LFSpectrumTest fixes the receiver hardware settings
 * and picks the CH2 calibration factors for the current attenuator. On each worker cycle it sends
 * one measurement command and advances a point index that wraps at the frequency count.
 * ThreadSafeEval packs the evaluated channel-2 values into a ResultPackage and publishes it as new
 * results. The nested TestSettings holds the sweep limits, bandwidths and point count, and its
 * frequency, bandwidth and count setters call back into the test, which then rebuilds frequencies,
 * calibration and device parameters in a fixed order. TestResults keeps two TraceResults, each
 * backed by a SpectrumCollection that stores measured and memory values and recomputes group delay
 * from neighbouring points as values are written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.BodeAnalyzer.Measurement.LFSpectrum
{
	/// <summary>
	/// Drives one LF spectrum measurement through the BaseTest lifecycle, holding the send
	/// position, the CH2 correction pair and the nested settings and results types.
	/// </summary>
	public class LFSpectrumTest : 
        BaseTest
	{
        //= true => enables developers-testing-code
		private const bool debug = true;

		/// <summary>
		/// ThreadSafeWork advances this index and wraps it to 0 at FrequencyCount, and
		/// ResetTestState returns it to 0.
		/// </summary>
		private int mNextTestPoint; //index in frequency-array
		/// <summary>
		/// SetTestSettingsToResumePoint copies this value into mNextTestPoint, so sending restarts
		/// from it.
		/// </summary>
		private int mLastReceivedTestPoint;

        //some measurements can do block measurements, flag indicating if unfinished measurement needs block sending too
        private bool mSendImmediatePossible;
        //flag used during sending command to device, to indicate if the next measurement-point will need a new command
        private bool mSendLastCommand;
		//is true, when measurement points shall be ignored when results are received
		private bool mIgnoreResults;
		//mutex used to access mIgnoreResults from within different threads
		private System.Threading.Mutex mIgnoreResultsMutex;

		/// <summary>
		/// Correction pair passed to the spectrum evaluation. Element 0 holds the gain factor and
		/// element 1 the offset factor for the current CH2 attenuator, and
		/// UpdateCalibrationAndCorrectionFactors fills both.
		/// </summary>
		private double[] mLFCorrectionCH2 = new double[2];

		/// <summary>
		/// The results are built from the settings created just before them, so the settings must
		/// exist first. ResetTestState then zeroes the point counters before any command is sent.
		/// </summary>
		public LFSpectrumTest( int testID, ITestForm form, BodeDoc doc )
            : base( testID, form, doc )
		{
			mSettings = new TestSettings( this );
			mResults = new TestResults( mSettings as TestSettings );
			mMeasurementType = MeasurementType.LFSpectrum;

			ResetTestState();
			mIgnoreResults = false;
			mIgnoreResultsMutex = new System.Threading.Mutex();
		}

		/// <summary>
		/// This property allows a thread safe accessing of mIgnoreResults.
		/// </summary>
		private bool IgnoreResults
		{
			get
			{
				bool result = false;
				// WaitOne blocks while another thread holds the mutex. The value is copied to a
				// local so the mutex can be released before returning, and both calls run on the
				// same thread, as a Mutex requires.
				mIgnoreResultsMutex.WaitOne();
				result = mIgnoreResults;
				mIgnoreResultsMutex.ReleaseMutex();
				return result;
			}
			set
			{
				mIgnoreResultsMutex.WaitOne();
				mIgnoreResults = value;
				mIgnoreResultsMutex.ReleaseMutex();
			}
		}

        /// <summary>
        /// Clears the point counters and both block-sending flags, so the next command starts at
        /// point 0 and is built from scratch.
        /// </summary>
        private void ResetTestState()
        {           
            mNextTestPoint = 0;
            mLastReceivedTestPoint = 0;
            mSendLastCommand = false;
            mSendImmediatePossible = false;
        }

        /// <summary>
        /// This test supplies no external setup image.
        /// </summary>
        public override System.Drawing.Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
        {
            return null;
        }

        public string GetSettingsCSVString(string seperator, IFormatProvider formatProvider)
        {
            return "null";
        }

        /// <summary>
        /// Rebuilds state after a document is loaded, in the same order as SettingsChanged. It also
        /// lets the results resize their traces and rebuild the frequency axis from the loaded
        /// settings.
        /// </summary>
        public void InitTestAfterLoad()
        {
            (mSettings as TestSettings).UpdateFrequencies();
            // The frequency array is rebuilt first because SetTestParameterLFSpectrum below reads
            // it through GetFrequency. ResetTestState runs before that call, so the parameters are
            // built for point 0.
            UpdateCalibrationAndCorrectionFactors();
            ResetTestState();
            SetTestParameterLFSpectrum(mNextTestPoint);
            mMeasTaskHandler.Reset();
            mResults.OnSettingsChanged();
        }

        protected override void InitTestSettings()
        {
            mSettings = new TestSettings(this);
        }

		protected override void SetTestSettingsToResumePoint()
		{
            base.SetTestSettingsToResumePoint();
			// Resuming restarts at the last point whose result arrived. Both flags are cleared so
			// the next command is built fresh.
			mNextTestPoint = mLastReceivedTestPoint;
			this.mSendLastCommand = false;
			this.mSendImmediatePossible = false;
		}


		/// <summary>
		/// Replaces both objects together. The new results are bound to the new settings instance,
		/// so the old pair is not mixed with the new one.
		/// </summary>
		public void ReinitSettings()
		{
			mSettings = new TestSettings(this);
			mResults = new TestResults(mSettings as TestSettings);
		}

		public override void SaveFixedSettings()
		{
			// Forces the fixed receiver configuration before the base class stores it: second
			// source off at 0 Hz, each receiver switch on its own channel, AC coupling, and the 30
			// dB attenuator on both channels.
			mDeviceSettingsManager.DeviceSettings.CommonSettings.Source2On = false;
			mDeviceSettingsManager.DeviceSettings.CommonSettings.Source2Frequency = 0.0;
			mDeviceSettingsManager.DeviceSettings.GainSettings.SwitchCH1 = ReceiverSwitch1.CH1;
			mDeviceSettingsManager.DeviceSettings.GainSettings.SwitchCH2 = ReceiverSwitch2.CH2;
			mDeviceSettingsManager.DeviceSettings.GainSettings.CouplingSwitchCH1 = CouplingSwitch.AC;
			mDeviceSettingsManager.DeviceSettings.GainSettings.CouplingSwitchCH2 = CouplingSwitch.AC;
			mDeviceSettingsManager.DeviceSettings.GainSettings.AttenuatorCH1 = Attenuator.dB30;
			mDeviceSettingsManager.DeviceSettings.GainSettings.AttenuatorCH2 = Attenuator.dB30;

			base.SaveFixedSettings();
		}

		protected override void InitMembersAndSetupCommand()
		{
			//always use SOURCE_1
			mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
			// K1 = 1 and K2 = 0 are set before the base setup runs, so the command it builds uses
			// source 1 only. Calibration factors are refreshed afterwards for the attenuator then
			// in the device setup.
			mDocRef.SelectedDevice.FrequencySetup.K2 = 0;

			base.InitMembersAndSetupCommand();
			UpdateCalibrationAndCorrectionFactors();
		}

		public override void UpdateDevicSetupWithTestSettings()
		{

		}

		public override void SetTestParameters()
		{
			SetTestParameterLFSpectrum(mNextTestPoint);
		}

		/// <summary>
		/// Writes the source-1 frequency from the settings' frequency array and the receiver
		/// channel flags into the device command.
		/// </summary>
		private void SetTestParameterLFSpectrum(int point)
		{
			point = 0;

			mDocRef.SelectedDevice.DeviceSetup.Source1Frequency = (mSettings as TestSettings).GetFrequency(point);
			mDocRef.SelectedDevice.FrequencySetup.ChangeSelectiveFrequency(true, mMeasurementType);

			// A channel is switched on only when its receiver switch points to its own input. The
			// impedance-bridge flag is always the opposite of that on-flag, so each channel has
			// exactly one of the two set.
			mDocRef.SelectedDevice.CommandSetup.Command.Ch1On = (mDocRef.SelectedDevice.DeviceSetup.SwitchCH1 == ReceiverSwitch1.CH1);
			mDocRef.SelectedDevice.CommandSetup.Command.ImpedanceBridgeCh1 = !mDocRef.SelectedDevice.CommandSetup.Command.Ch1On;
			mDocRef.SelectedDevice.CommandSetup.Command.Ch2On = (mDocRef.SelectedDevice.DeviceSetup.SwitchCH2 == ReceiverSwitch2.CH2);
			mDocRef.SelectedDevice.CommandSetup.Command.ImpedanceBridgeCh2 = !mDocRef.SelectedDevice.CommandSetup.Command.Ch2On;

			// The measurement ranges follow the attenuators currently in the device setup.
			mDocRef.SelectedDevice.CommandSetup.SetRangeCH1(
				mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH1);

			mDocRef.SelectedDevice.CommandSetup.SetRangeCH2(
				mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH2);
		}

		protected override void SettingsChanged(bool frequencyUpdate)
		{
			// With frequencyUpdate false, the existing frequency array is kept. The rest of the
			// sequence runs in either case, and the task handler is reset only after the device
			// parameters have been rewritten.
			if (frequencyUpdate)
				(mSettings as TestSettings).UpdateFrequencies();

			UpdateCalibrationAndCorrectionFactors();
			ResetTestState();
			SetTestParameterLFSpectrum(mNextTestPoint);
            mMeasTaskHandler.Reset();
		}

		protected override void InitDeviceSettingsManager()
		{
			mDeviceSettingsManager = new BodeDeviceSettingsManager(this, 
				BodeDeviceSettingsManager.GUIVisibility.Gain, true);   //always two-port
		}

		/// <summary>
		/// Same sequence as SettingsChanged(true): the frequency array is always rebuilt here.
		/// </summary>
		protected override void SettingsChanged()
		{
			(mSettings as TestSettings).UpdateFrequencies();

			UpdateCalibrationAndCorrectionFactors();
			ResetTestState();
			SetTestParameterLFSpectrum(mNextTestPoint);
            mMeasTaskHandler.Reset();
		}

		/// <summary>
		/// Optimize Calibration and Correction factors for live measurement.
		/// </summary>
		public override void UpdateCalibrationAndCorrectionFactors()
		{
			// Picks the CH2 gain and offset factors for the CH2 attenuator. A value outside the
			// five cases leaves both entries as they were, and they are zero before the first
			// match.
			switch (mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH2)
			{
				case Attenuator.dB0:
					mLFCorrectionCH2[0] = mDocRef.CalibrationData.AFGainFactorCH2DB0;
					mLFCorrectionCH2[1] = mDocRef.CalibrationData.AFOffsetFactorCH2DB0;
					break;
				case Attenuator.dB10:
					mLFCorrectionCH2[0] = mDocRef.CalibrationData.AFGainFactorCH2DB10;
					mLFCorrectionCH2[1] = mDocRef.CalibrationData.AFOffsetFactorCH2DB10;
					break;
				case Attenuator.dB20:
					mLFCorrectionCH2[0] = mDocRef.CalibrationData.AFGainFactorCH2DB20;
					mLFCorrectionCH2[1] = mDocRef.CalibrationData.AFOffsetFactorCH2DB20;
					break;
				case Attenuator.dB30:
					mLFCorrectionCH2[0] = mDocRef.CalibrationData.AFGainFactorCH2DB30;
					mLFCorrectionCH2[1] = mDocRef.CalibrationData.AFOffsetFactorCH2DB30;
					break;
				case Attenuator.dB40:
					mLFCorrectionCH2[0] = mDocRef.CalibrationData.AFGainFactorCH2DB40;
					mLFCorrectionCH2[1] = mDocRef.CalibrationData.AFOffsetFactorCH2DB40;
					break;
			}
		}

		public override void CreateCalibrationObjects()
		{
			// Rebuilds the calibration list from scratch. It holds a user calibration entry
			// followed by a broadband correction spanning the calibration data's Fmin to Fmax.
			mCalData.Clear();
			mCalData.Add(new UserCalibrationData());
			mCalData.Add(new BroadbandCorrectionData(mDocRef.CalibrationData.Fmin, mDocRef.CalibrationData.Fmax));
		}

		public override TimeSpan ThreadSafeWork()
		{
			// One send cycle. It rebuilds the parameters, forces source 1 through K1, recomputes
			// the selective frequency, and then sends a command tagged with the current point.
			SetTestParameterLFSpectrum(mNextTestPoint);
			mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
			mDocRef.SelectedDevice.FrequencySetup.ChangeSelectiveFrequency(true, mMeasurementType);

			// The task carries mNextTestPoint before the increment below, so each result can be
			// matched to the point that was sent.
			MeasTask task = new MeasTask(mDocRef.SelectedDevice.FrequencySetup,
				mNextTestPoint, false, MeasTaskType.Other);
			mMeasTaskHandler.SendCommands(false,
				mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency,
				mDocRef.SelectedDevice.FrequencySetup.ExecutionTimeNew,
				task, (int)mDocRef.SelectedDevice.DeviceSetup.ProbeCH1,
				(int)mDocRef.SelectedDevice.DeviceSetup.ProbeCH2, false);

			// With the default 2048 points, the index reaches 2048 after point 2047 and is reset
			// to 0, so the sweep repeats continuously.
			mNextTestPoint++;
			if (mNextTestPoint >= (mSettings as TestSettings).FrequencyCount)
			{
				mNextTestPoint = 0;
			}

            // 20000 ticks of 100 ns each, which is 2 ms, returned to the caller.
            return new TimeSpan(20000L);
        }

		/// <summary>
		/// Evaluates sampleAmount samples using the CH2 correction pair, the bandwidths and the CH2
		/// attenuator. Results are packaged and published only when the evaluation reports success.
		/// </summary>
		public override int ThreadSafeEval(int sampleAmount)
		{
			// Both bandwidths are cast to uint below, which drops the fraction: an RBW of 34.7 Hz
			// is passed as 34.
			double RBW = (mSettings as TestSettings).ResolutionBandwidth;
			double VBW = (mSettings as TestSettings).VideoBandwidth;

			if (mMeasTaskHandler.EvalSampleBufferSpectrum(sampleAmount, mResultList,
				mLFCorrectionCH2, (uint)RBW, (uint)VBW, mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH2))
			{
				//The order of measurement points in this test-object is decreasing or increasing -> all results can be evaluated immediately
				TestResults.ResultPackage pack = null;
				// The list is counted first because ResultPackage needs its capacity at
				// construction. Adding more values than this count would overrun its array.
				int nNumber = 0;
				foreach (ResultElement element in mResultList)
					nNumber++;
				// MaxIndex is set to the full point count, while Size grows with each
				// AddMeasurement. Only channel 2 of each element is stored, converted to
				// ComplexDBTg.
				pack = new TestResults.ResultPackage(nNumber, (mSettings as TestSettings).FrequencyCount, MeasTaskType.Gain);
                foreach (ResultElement element in mResultList)
                {
                    Complex complex = element.Channel2;
                    ComplexDBTg cm = new ComplexDBTg(complex.Real, complex.Imag);
                    // AddMeasurement keeps only the first element's TestPoint. The receiving trace
                    // writes the following values at consecutive indices, so the list must arrive
                    // in ascending point order.
                    pack.AddMeasurement(element.TestPoint, cm);
                }
				if (pack != null)
					FireOnNewResults(pack);
			}

			return 2;
		}

		public override void OnNewResults(object obj)
		{
            base.OnNewResults(obj);
		}

		#region Test Settings

		/// <summary>
		/// Sweep settings for the LF spectrum test. Frequency, bandwidth and count setters ignore
		/// an unchanged value; otherwise they notify the owning test, which rebuilds frequencies,
		/// calibration and device parameters. When mTest is null they only store the value.
		/// </summary>
		public class TestSettings : LFSpectrumTestSettings
		{
			private double[] m_lfFrequency;
			private double m_lfZoomStartFrequency;   
			private double m_lfZoomStopFrequency;
			/// <summary>
			/// The defaults are a 10 Hz start, 34 Hz resolution bandwidth, 1000 Hz video bandwidth
			/// and 2048 points.
			/// </summary>
			private double m_lfStartFrequency = 10;  
			private double m_lfResolutionBandwidth = 34;  
			private double m_lfVideoBandwidth = 1000;  
			private MeasTaskType m_eTaskType = MeasTaskType.Both;
			private int m_FrequencyCount = 2048;

			/// <summary>
			/// When true, UpdateFrequencies rebuilds the frequency array.
			/// TestResults.OnSettingsChanged(double[]) clears this flag, so the existing array is
			/// left alone.
			/// </summary>
			private bool mAutoCalcFrequencies = true;   

			/// <summary>
			/// The receiver channels; their values index TestResults.Trace.
			/// </summary>
			public enum Channel
			{
				CH1 = 0,
				/// <summary>
				/// CH2 takes the value 1, matching the second slot of the two-element trace array.
				/// </summary>
				CH2
			}
		
			#region Constructors


			public TestSettings()
			{
			}

			public TestSettings(ITest test) : base(test)
			{

			}

			#endregion constructors

            public PropertyDescriptorCollection getPropertyDescriptor()
            {
                return TypeDescriptor.GetProperties(this);
            }

			public void CopySerializedValues(TestSettings settings)
			{
				// Copies only the start, stop, task type and point count. Bandwidths, zoom limits
				// and the auto-calc flag are not copied, and no change notification is raised.
				m_lfStartFrequency = settings.m_lfStartFrequency;
				m_lfStopFrequency = settings.m_lfStopFrequency;
				m_eTaskType = settings.m_eTaskType;
				m_FrequencyCount = settings.m_FrequencyCount;
			}

			public string GetCSVString(string seperator, IFormatProvider formatProvider)
			{
                // Builds one line of the form "Start Frequency: value", separator, "Stop
                // Frequency: value", and so on. Each value is formatted by its property's type
                // converter.
                StringBuilder strBldr = new StringBuilder();
                PropertyDescriptorCollection propColl = base.GetProperties();

                strBldr.Append("Start Frequency: ");
                AddPropertyCSVString(strBldr, propColl, "StartFrequency", formatProvider);
                strBldr.Append(seperator);
                strBldr.Append("Stop Frequency: ");
                AddPropertyCSVString(strBldr, propColl, "StopFrequency", formatProvider);
                strBldr.Append(seperator);
                strBldr.Append("Number of Points: ");
				AddPropertyCSVString(strBldr, propColl, "FrequencyCount", formatProvider);
				strBldr.Append(seperator);
				strBldr.Append("Reference Resistance: ");
				AddPropertyCSVString(strBldr, propColl, "ReferenceResistance", formatProvider);
				return strBldr.ToString();
			}

		
            public override double MinMeasFrequency
            {
                get
                {
                    return 1.0;
                }
            }   

			/// <summary>
			/// Converts one Setting to csv string and appends is to stringBuilder
			/// </summary>
			/// <param name="csvString">StringBuilder to append information to</param>
			/// <param name="propCollection">Properties to search for the property</param>
			/// <param name="propertyName">Name of the property (category browse attribute)</param>
			/// <param name="formatProvider">information about culture specific string formatting</param>
			private void AddPropertyCSVString(StringBuilder csvString, PropertyDescriptorCollection propCollection, string propertyName, IFormatProvider formatProvider)
			{
				// Scans linearly and stops at the first descriptor whose Name matches exactly.
				// When nothing matches, nothing is appended after the label.
				foreach (PropertyDescriptor desc in propCollection)
				{
					if (desc.Name == propertyName)
					{
						TypeDescriptorContext context = new TypeDescriptorContext(desc);
						// formatProvider is cast directly to CultureInfo, so any other
						// IFormatProvider throws InvalidCastException.
						csvString.Append(desc.Converter.ConvertToString(context, (System.Globalization.CultureInfo)formatProvider, desc.GetValue(this)));
						break;
					}
				}
			}

            [XmlIgnore] // this Settings item is linked to a document item -> do not save it, but rely on it that it is part of the documents-device-settings
            [Order(1)]
            [TypeConverter(typeof(AttenuatorEnumConverter))]
            public Attenuator AttenuatorCH2
            {
                // Reads and writes go straight to the document's device setup, so the settings
                // value and the device value cannot diverge.
                get { return mTest.Document.SelectedDevice.DeviceSetup.AttenuatorCH2; }
                set
                {
                    // An unchanged value returns before any work. Otherwise the device command is
                    // reinitialised first, and the settings-changed sequence then picks the
                    // calibration factors for the new attenuator.
                    if (mTest != null)
                    {
                        if (mTest.Document.SelectedDevice.DeviceSetup.AttenuatorCH2 == value)
                            return;
                        mTest.Document.SelectedDevice.DeviceSetup.AttenuatorCH2 = value;
                        mTest.ReInitDeviceCommand();
                        mTest.OnSettingsChanged();
                    }
                }
            }

            [Order(1)]
            [DoubleFormat("0.000 ", "Hz", true)]
            [TypeConverter(typeof(DoubleAttConverter))]
			[Range(0.0, 25E03)]
			[Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
			public double StartFrequency
			{
				get { return m_lfStartFrequency; }
				set
				{
					if (m_lfStartFrequency != value)
					{
						// Rounding happens before the span check, so 995.4 is stored as 995. The
						// equality test above compares the unrounded value, so setting 995.4 over
						// a stored 995 still runs the check.
						m_lfStartFrequency = Math.Round(value);  // 0 cent precision for LF

						// A span below minSpan is widened by moving the start, keeping the sweep
						// direction. If minSpan were 10 and the stop 1000, a requested start of
						// 995 becomes 990. Below minFreq, the start is pinned to minFreq and the
						// stop moved to minFreq + minSpan.
						if (Math.Abs(FrequencySpan) < minSpan) // if frequen span is too small
						{
							if (FrequencySpan >= 0)  // capture last direction of span and expand it at one end respectively
							{
								m_lfStartFrequency = StopFrequency - minSpan;
								if (m_lfStartFrequency < minFreq)
								{
									m_lfStartFrequency = minFreq;
									m_lfStopFrequency = minFreq + minSpan;
								}
							}
							else  // decreasing order
							{
								// In a decreasing sweep the start is placed minSpan above the
								// stop. Past maxFreq, the start is pinned to maxFreq and the stop
								// set minSpan below it.
								m_lfStartFrequency = StopFrequency + minSpan;
								if (m_lfStartFrequency > maxFreq)
								{
									m_lfStartFrequency = maxFreq;
									m_lfStopFrequency = maxFreq - minSpan;
								}
							}
						}

                        if (mTest != null)
						    mTest.OnSettingsChanged();
					}
				}
			}

            [Order(2)]
            [DoubleFormat("0.000 ", "Hz", true)]
            [TypeConverter(typeof(DoubleAttConverter))]
			[Range(0.0, 25E03)]
			[Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
			public double StopFrequency
			{
				get { return m_lfStopFrequency; }
				set
				{
					if (m_lfStopFrequency != value)
					{
						// Mirrors StartFrequency, but here the stop end moves. If minSpan were 10
						// and the start 1000, a requested stop of 1004 in an increasing sweep
						// becomes 1010. Past maxFreq, the stop is pinned to maxFreq and the start
						// pulled to maxFreq - minSpan.
						m_lfStopFrequency = Math.Round(value);  // 0 cent precision for LF

						if (Math.Abs(FrequencySpan) < minSpan) // if frequen span is too small
						{
							if (FrequencySpan >= 0)  // capture last direction of span and expand it at one end respectively
							{
								m_lfStopFrequency = StartFrequency + minSpan;
								if (m_lfStopFrequency > maxFreq)
								{
									m_lfStopFrequency = maxFreq;
									m_lfStartFrequency = maxFreq - minSpan;
								}
							}
							else  // decreasing order
							{
								// In a decreasing sweep the stop is placed minSpan below the
								// start. Below minFreq, both ends are pinned from minFreq upward.
								m_lfStopFrequency = StartFrequency - minSpan;
								if (m_lfStopFrequency < minFreq)
								{
									m_lfStopFrequency = minFreq;
									m_lfStartFrequency = minFreq + minSpan;
								}
							}
						}

                        if (mTest != null)
						    mTest.OnSettingsChanged();
					}
				}
			}

			[DoubleFormat("0.000 ", "Hz", true)]
            [TypeConverter(typeof(DoubleAttConverter))]
			[Range(0.0, 25E03)]
			[Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [Order(3)]
			public double CenterFrequency
			{
				// Derived rather than stored: the midpoint of start and stop.
				get { return (m_lfStartFrequency + m_lfStopFrequency) / 2.0; }
				set
				{
					if (CenterFrequency != value)
					{
						// Both ends move by the same shift, so the span is kept. A 100 to 300 Hz
						// sweep given a center of 500 shifts by 300, to 400 to 600 Hz. No rounding
						// or limit check is applied here.
						double shift = value - CenterFrequency;
						m_lfStartFrequency = m_lfStartFrequency + shift;
						m_lfStopFrequency = m_lfStopFrequency + shift;

						if (mTest != null)
							mTest.OnSettingsChanged();
					}
				}
			}

			
			[Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [Order(4)]
			[DoubleFormat("0.000 ", "Hz", true)]
            [TypeConverter(typeof(DoubleAttConverter))]
			[Range(0.0, 25E03)]
			public double FrequencySpan
			{
				// Signed: negative when the sweep runs from high to low frequency.
				get { return m_lfStopFrequency - m_lfStartFrequency; }
				set
				{
					if (FrequencySpan != value)
					{
						// The center is kept and each end is placed half the span away from it.
						// Center 200 with a new span of 100 gives 150 to 250 Hz. A negative span
						// reverses the sweep direction.
						double f0s = CenterFrequency;
						m_lfStartFrequency = f0s - value / 2; // omit rounding here to avoid unnecessary error
						m_lfStopFrequency = f0s + value / 2;

						if (mTest != null)
							mTest.OnSettingsChanged();
					}
				}
			}

			[DoubleFormat("0.000 ", "Hz", true)]
			[Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            [Order(5)]
			[Range(1.0, 1000.0)]
            [TypeConverter(typeof(DoubleAttConverter))]
			public double ResolutionBandwidth
			{
				get { return m_lfResolutionBandwidth; }
				set
				{
					// ThreadSafeEval reads this value on every call, so a change applies from the
					// next evaluated buffer.
					if (m_lfResolutionBandwidth != value)
					{
						m_lfResolutionBandwidth = value;

						if (mTest != null)
							mTest.OnSettingsChanged();
					}
				}
			}
			       
            [Order(6)]
			[Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
			[DoubleFormat("0.000 ", "Hz", true)]
			[Range(0.0, 1000.0)]
            [TypeConverter(typeof(DoubleAttConverter))]
			public double VideoBandwidth
			{
				get { return m_lfVideoBandwidth; }
				set
				{
					// Also read on every ThreadSafeEval call, and passed to the evaluation as a
					// whole number of hertz.
					if (m_lfVideoBandwidth != value)
					{
						m_lfVideoBandwidth = value;

						if (mTest != null)
							mTest.OnSettingsChanged();
					}
				}
			} 

            [Order(7)]
			[Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
			[Range(10, 16501)]
            [TypeConverter(typeof(FreqCountIntConverter))]
			public override int FrequencyCount
			{
				get
				{
				    return m_FrequencyCount;
				}
				set
				{
					// The count sizes the frequency array, both trace buffers and the display
					// axis, and it is the wrap point of the send index. A change triggers the full
					// rebuild.
					if (m_FrequencyCount != value)
					{
						m_FrequencyCount = value;

						if (mTest != null)
							mTest.OnSettingsChanged();
					}
				}
			}


			public bool AutoCalcFrequencies
			{
				get { return mAutoCalcFrequencies; }
				set { mAutoCalcFrequencies = value; }
			}

			public double ZoomStartFrequency
			{
				set { m_lfZoomStartFrequency = value; }
			}

			public double ZoomStopFrequency
			{
				set { m_lfZoomStopFrequency = value; }
			}
			public void SetFstopToFmax()
			{
				// Sets the stop directly. This bypasses rounding and the minimum-span check and
				// raises no notification, so nothing is rebuilt until the next change
				// notification.
				m_lfStopFrequency = maxFreq;  // maximum frequency limited by instrument limits
			}

			public double GetMaxFrequency()
			{
				// TestResults uses this value to clamp display-axis frequencies.
				return maxFreq;  // maximum frequency limited by instrument limits
            }

			/// <summary>
			/// Provides read only access to the muted frequency array. 
			/// </summary>
			public double[] Frequencies
			{
				// Returns the array itself and is null until UpdateFrequencies first allocates it.
				// Since each rebuild allocates a new array, a held reference does not see later
				// rebuilds.
				get { return m_lfFrequency; }
			}

			public override double GetFrequency(int n)
			{
				// The array is built on first use, so callers need not call UpdateFrequencies
				// beforehand. n must be below FrequencyCount.
				if (m_lfFrequency == null)
					UpdateFrequencies();

				return m_lfFrequency[n];
			}

			/// <summary>
			/// Updates the frequency array, called after calculation of starting frequencies
			/// </summary>
			public void UpdateFrequencies()
			{
                bool tempOK = true;

				
				// A new array of FrequencyCount entries is allocated only when auto-calculation is
				// on. Otherwise the current array is kept, whether null or not.
				if (mAutoCalcFrequencies == true)
				{

					int lineNumber = FrequencyCount;
					m_lfFrequency = new double[lineNumber];

					for (int i = 0; i < lineNumber; i++)
					{
						if (tempOK)
						{
							m_lfFrequency[i] = StartFrequency;
						}
						else
						{
							double lei_frequency = Math.Log10(StartFrequency);
							double hei_frequency = Math.Log10(StopFrequency);

							double actFrequency = lei_frequency + (hei_frequency - lei_frequency) /
								(lineNumber - 1) * i;
							actFrequency = Math.Pow(10, actFrequency);
							m_lfFrequency[i] = (actFrequency > maxFreq)
								? maxFreq
							    : actFrequency;
						}
					}
				}
			}


			/// <summary>
			/// Used internally during testing, or by XMLLoader ony.
			/// </summary>
			public MeasTaskType TaskType
			{
				get { return m_eTaskType; }
				set
				{
					// Stores the value without notifying the test, unlike the sweep settings.
					if (m_eTaskType != value)
					{
						m_eTaskType = value;
					}
				}
			}

			public override void UpdatePropertiesMinMax(CalibrationData calData)
			{
			}

            #region ICustomXMLSerializable Members

            public override void WriteToXML(XmlWriter writer)
            {

            }

            public override void LoadFromXML(XmlReader reader)
            {

            }

            #endregion
        }
		#endregion Test Settings

		#region TestResults

		/// <summary>
		/// Display data for the two receiver traces and the frequency axis they are plotted
		/// against. Either OnSettingsChanged overload rebuilds the axis, and incoming result
		/// packages are routed to the CH1 trace.
		/// </summary>
		public class TestResults : 
            GlobalizedObject, 
            ITestResults, 
            ICustomXMLSerializable
		{
			private TestSettings mSettings;

			private ComplexDB m_cmpMeas; //complex measurement value

			private TraceResults[] m_Trace;

			private double[] m_lfX;  // frequency values used in display implementation of the needed diagrams

			private DiagramStyle m_DiagramStyle;

			public TestResults()
                : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
			{
            }

			public TestResults(TestSettings settings) : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
			{
				// The traces must exist before OnSettingsChanged runs, because it sizes each of
				// them and builds the axis. CH1 is drawn red and CH2 blue.
				mSettings = settings;
				m_cmpMeas = new ComplexDB();

				m_Trace = new TraceResults[2];
				m_Trace[(int)TestSettings.Channel.CH1] = new TraceResults(mSettings, 0);
				m_Trace[(int)TestSettings.Channel.CH2] = new TraceResults(mSettings, 1);

				m_Trace[(int)TestSettings.Channel.CH1].Color = Color.Red;
				m_Trace[(int)TestSettings.Channel.CH2].Color = Color.Blue;

				m_DiagramStyle = DiagramStyle.Auto;
				OnSettingsChanged();
			}

			public void CopySerializedData(TestResults results)
			{
				// Copies the diagram style and, for each trace, its modes, colour and enabled
				// flag. Measured values are not copied.
				this.m_DiagramStyle = results.m_DiagramStyle;
				this.m_Trace[(int)TestSettings.Channel.CH1].CopySerializedData(results.m_Trace[(int)TestSettings.Channel.CH1]);
				this.m_Trace[(int)TestSettings.Channel.CH2].CopySerializedData(results.m_Trace[(int)TestSettings.Channel.CH2]);
			}

			public TraceResults[] Trace
			{
				get { return m_Trace; }
				set { m_Trace = value; }
			}

			public double[] Frequency
			{
				get { return m_lfX; }
			}

            public ComplexUI Measurement
            {
                get { return m_cmpMeas; }
            }

			public DiagramStyle DiagramStyle
			{
                get
                {
                    return m_DiagramStyle;
                }
                set
                {
                    switch (value)
                    {
                        default:
                            m_DiagramStyle = value;
                            break;
                    }
                }
			}

			public void CopyValues(object obj)
			{
				// Objects that are not a ResultPackage are ignored.
				TestResults.ResultPackage pack = obj as TestResults.ResultPackage;
				if (pack != null)
					m_Trace[(int)TestSettings.Channel.CH1].CopyValues(pack);
			}

			public void OnSettingsChanged()
			{
				// Meas & Memory & Math
				mSettings.AutoCalcFrequencies = true;
				int i = 0;
				for (i = 0; i < m_Trace.GetLength(0); i++)
				{
                    m_Trace[i].Count = mSettings.FrequencyCount;
					m_Trace[i].DisplayMode = TestResults.DisplayMode.Data;
				}

				// Common
				m_lfX = new double[mSettings.FrequencyCount];

				int numberOfFrequencies = mSettings.FrequencyCount;
				double lei_frequency = mSettings.StartFrequency;
                double actLen = mSettings.FrequencySpan;
				double fmax = mSettings.GetMaxFrequency();
				// With start 10, span 990 and 100 points, the step is 990 / 99 = 10, giving 10,
				// 20, up to 1000 Hz. The short index covers the Range attribute's upper bound of
				// 16501.
				for (short index = 0; index < numberOfFrequencies; index++)
				{
					double actFrequency = lei_frequency + actLen /
						(numberOfFrequencies - 1) * index;
					m_lfX[index] = (actFrequency > fmax) ? fmax : actFrequency;
				}
			}

			public void OnSettingsChanged(double[] frequencies)
			{
				// Meas & Memory & Math
				mSettings.AutoCalcFrequencies = false;

				m_lfX = new double[mSettings.FrequencyCount];

				int numberOfFrequencies = mSettings.FrequencyCount;
				for (short index = 0; index < numberOfFrequencies; index++)
				{
					double actFrequency = frequencies[index];
					m_lfX[index] = actFrequency;
				}
			}

            #region ICustomXMLSerializable Members

            public void WriteToXML(XmlWriter writer)
            {

            }

            public void LoadFromXML(XmlReader reader)
            {

            }

            #endregion

			#region Result Package

			/// <summary>
			/// Result Package for the measurement point resalt!
			/// </summary>
			public class ResultPackage
			{
				private MeasTaskType m_taskType;
				private int m_nFirstPoint;
				private int m_nSize;
				private int m_nMaxIndex;
				private ComplexDBTg[] m_Values;

				/// <summary>
				/// Initializes a new instance of the ResultPackage class.
				/// </summary>
				/// <param name="nSize"></param>
				/// <param name="nMaxIndex"></param>
				/// <param name="measType"></param>
				public ResultPackage(int nSize, int nMaxIndex, MeasTaskType measType)
				{
					// StartIndex stays -1 until the first AddMeasurement. Size counts the values
					// actually added, which can be below the nSize capacity.
					m_nFirstPoint = -1;
					m_nSize = 0;
					m_taskType = measType;
					m_nMaxIndex = nMaxIndex;
					m_Values = new ComplexDBTg[nSize];
				}

				/// <summary>
				/// Add a measurement to the result package!
				/// </summary>
				/// <remarks>
				/// ATTENTION!!!!
				/// The measurements must be given started by lower Idx, index is incremented in this method!
				/// If in one result package are measurements with lower and higher indexes the implementation must be adapted!!!
				/// </remarks> 
				/// <param name="nIndex"></param>
				/// <param name="theValue"></param>
				public void AddMeasurement(int nIndex, ComplexDBTg theValue)
				{
					// Only the first index is kept, and later nIndex values are not stored. Each
					// value is appended at Size, so more than nSize calls overruns the array.
					if (m_nFirstPoint == -1)
					{
						m_nFirstPoint = nIndex;
					}
					m_Values[m_nSize] = theValue;
					m_nSize++;
				}
				#region Properties
				public ComplexDBTg[] Values
				{
					get { return m_Values; }
				}

				public MeasTaskType TaskType
				{
					get { return m_taskType; }
				}
				public int StartIndex
				{
					get { return m_nFirstPoint; }
					set { m_nFirstPoint = value; }
				}

				public int MaxIndex
				{
					get { return m_nMaxIndex; }
					set { m_nMaxIndex = value; }
				}

				public int Size
				{
					get { return m_nSize; }
				}
				#endregion
			}

			#endregion Result Package

			#region Trace Results
			/// <summary>
			/// One trace's values, display settings and chart comments, with the values held in
			/// Spectrum. Count must be set before CopyValues, because setting it creates the
			/// invalid-index list that CopyValues appends to.
			/// </summary>
			public class TraceResults : ICustomXMLSerializable
			{
				public readonly SpectrumCollection Spectrum;

				private TraceResults[] m_Trace;
				private bool m_bEnabled;
				private bool m_bMeasurementRestarted;
				private int m_nIndex;
				private System.Drawing.Color m_Color;
				/// <summary>
				/// Indices written since the last resize or ResetData, in write order, with
				/// duplicates kept.
				/// </summary>
				private List<int> m_nInvalid;
				private List<ChartComment> m_Comments;

				private DisplayMode m_eDisplay;
				private BaseTest.MeasurementMode m_eMeasurement;
				private BaseTest.FormatMode  m_eFormat;
				private ReadOutMode m_ReadOutMode;

				public TraceResults()
				{
					// This constructor creates no Spectrum, so Count, ReadMode and the indexer
					// need the other constructor.
					m_bMeasurementRestarted = true;
					m_nIndex = 0;
				}

				public TraceResults(TestSettings Settings, int index)
				{
					m_nIndex = index;
					m_eMeasurement = BaseTest.MeasurementMode.Gain;
					m_eDisplay = DisplayMode.Data;
					m_eFormat = BaseTest.FormatMode.Mag;
					m_Color = System.Drawing.Color.Red;
					Spectrum = new SpectrumCollection(Settings, this);
					m_bEnabled = true;
					m_bMeasurementRestarted = true;
					// ReadMode is assigned after Spectrum is created because its setter forwards
					// the value to Spectrum.
					ReadMode = ReadOutMode.Measurement;
					m_Comments = new List<ChartComment>(10);
				}

				public ReadOutMode ReadMode
				{
					get
					{
						return m_ReadOutMode;
					}
					set
					{
						m_ReadOutMode = value;
						Spectrum.ReadMode = value;
					}
				}

				public void CopySerializedData(TraceResults trace)
				{
					this.m_eMeasurement = trace.m_eMeasurement;
					this.m_eDisplay = trace.m_eDisplay;
					this.m_eFormat = trace.m_eFormat;
					this.m_Color = trace.m_Color;
					this.m_bEnabled = trace.m_bEnabled;
				}

				public TraceResults[] Trace
				{
					get { return m_Trace; }
					set { m_Trace = value; }
				}

				public bool Enabled
				{
					get { return m_bEnabled; }
					set { m_bEnabled = value; }
				}

				public DisplayMode DisplayMode
				{
					get
					{
						return m_eDisplay;
					}
					set { m_eDisplay = value; }
				}

				public BaseTest.MeasurementMode MeasurementMode
				{
					get
					{
						return m_eMeasurement;
					}
					set
					{
						m_eMeasurement = value;
					}
				}

				public BaseTest.FormatMode FormatMode
				{
					get 
					{ 
						return m_eFormat;
					}
					set
					{
						m_eFormat = value;
					}
				}

				public BaseCollection CurrentCollection
				{
					get { return Spectrum; }
				}

				public BaseTest.FormatMode[] FormatList
				{
					get { return CurrentCollection.FormatList; }
				}

				public List<ChartComment> Comments
				{
					get
					{
						return m_Comments;
					}
				}

				[XmlIgnore]
				public System.Drawing.Color Color
				{
					get { return m_Color; }
					set { m_Color = value; }
				}

				[XmlIgnore]
				public int Index
				{
					get { return m_nIndex; }
				}

				[XmlIgnore]
				public string Name
				{
					get
					{
						return GetDisplayName(DispNameType.Name);
					}
				}

				[XmlIgnore]
				public string NameData
				{
					get
					{
						return GetDisplayName(DispNameType.Data);
					}
				}

				public string NameMemory
				{
					get
					{
						return GetDisplayName(DispNameType.Memory);
					}
				}

				[XmlIgnore]
				public int Count
				{
					get
					{
						return Spectrum.Count;
					}
					set
					{
						// Resizing resets the invalid list and replaces Spectrum's buffer, which
						// also drops its memory.
						m_nInvalid = new List<int>();
						if (Spectrum != null)
						{
							Spectrum.Count = value;
						}
					}
				}

				public bool MeasurementRestarted
				{
					get { return m_bMeasurementRestarted; }
					set
					{
						if (m_bMeasurementRestarted != value)
						{
							m_bMeasurementRestarted = value;
						}
					}
				}

				/// <summary>
				/// Builds labels such as "TR1: Mag(Gain)" for trace index 0 in Data mode with Mag
				/// format. The Name variant skips the prefix and gives "Mag(Gain)". MagDB shares
				/// the Mag label, and PhaseRad shares the Phase label.
				/// </summary>
				private string GetDisplayName(DispNameType type)
				{
					string strName = "";
					String strType = "";
					int index = Index + 1;
					string strCh = "TR" + index;
					if (type != DispNameType.Name)
					{
						switch (this.DisplayMode)
						{
							// In DataAndMemory the prefix depends on whether the data or the
							// memory name was asked for. DataMinusMemory is labelled
							// "(Data/Memory)".
							case DisplayMode.DataAndMemory:
								if (type == DispNameType.Data)
									strName = strCh + ": ";
								else if (type == DispNameType.Memory)
									strName = strCh + "(Memory): ";
								break;
							case DisplayMode.DataMinusMemory:
								strName = strCh + "(Data/Memory): ";
								break;
							case DisplayMode.Memory:
								strName = strCh + "(Memory): ";
								break;
							case DisplayMode.Data:
								strName = strCh + ": ";
								break;
							default:
								// Other display modes, such as DataDivideByMemory, get no prefix.
								strName = "";
								break;
						}
					}

					switch (MeasurementMode)
					{
						case BaseTest.MeasurementMode.Gain:
							strType = "Gain";
							break;
						case BaseTest.MeasurementMode.Impedance:
							strType = "Impedance";
							break;
						case BaseTest.MeasurementMode.Admittance:
							strType = "Admittance"; 
							break;
						case BaseTest.MeasurementMode.Reflection:
							strType = "Reflection";
							break;
					}

					switch (FormatMode)
					{
						case BaseTest.FormatMode.Real:
							strType = strName + "Real(" + strType + ")";
							break;
						case BaseTest.FormatMode.Imag:
							strType = strName + "Imag(" + strType + ")";
							break;
						case BaseTest.FormatMode.Mag:
							strType = strName + "Mag(" + strType + ")";
							break;
						case BaseTest.FormatMode.MagDB:
							strType = strName + "Mag(" + strType + ")";
							break;
						case BaseTest.FormatMode.Phase:
							strType = strName + "Phase(" + strType + ")";
							break;
						case BaseTest.FormatMode.PhaseRad:
							strType = strName + "Phase(" + strType + ")";
							break;
						case BaseTest.FormatMode.Tg:
							strType = strName + "Tg(" + strType + ")";
							break;
						case BaseTest.FormatMode.VSWR:
							strType = strName + "VSWR(" + strType + ")";
							break;
						default:
							strType = strName + strType;
							break;
					}

					if (strType.Substring(strType.Length - 1, 1) == "(")
						strType = strType.Remove(strType.Length - 1);
					
					return strType;
				}

				public void ResetData()
				{
					// Clears only the invalid-index list; stored values stay.
					m_nInvalid = new List<int>();
				}

				public void ResetMemory()
				{
				}

				public void ResetAll()
				{
				}

				/// <summary>
				/// Copies the Results fo one Measurement information to the internal trace-arrays
				/// </summary>
				/// <param name="obj">the result package describing the measurement task results</param>
				public void CopyValues(ResultPackage obj)
				{
					// Writes at StartIndex and the following indices, wrapping to 0 at the buffer
					// end. StartIndex 2046 with Size 4 in a 2048-point trace writes 2046, 2047, 0
					// and 1.
					int idx = obj.StartIndex;
					int nCount = obj.Size;
					int nSize = Spectrum.Count;

					for (int i = 0; i < nCount; i++)
					{
						// Each write goes through Spectrum's indexer, which also refreshes group
						// delay, and every written index is logged as invalid.
						Spectrum[idx] = obj.Values[i];
						m_nInvalid.Add(idx);
						idx++;
						if(idx >= nSize)
							idx = 0;
					}
				}

				[XmlIgnore]
				public List<int> InvalidIdx
				{
					get { return m_nInvalid; }
				}

				#region Normalizing, Memory Functions

				/// <summary>
				/// Copies the current trace to the memory.
				/// </summary>
				public void CopyToMemory()
				{
					Spectrum.CopyToMemory();
				}

				/// <summary>
				/// Retruns true if the memory for the current trace was filled.
				/// </summary>
				public bool IsMemoryValid()
				{
					return Spectrum.IsMemoryValid();
				}

				/// <summary>
				/// Deletes the memory
				/// </summary>
				public void DeleteMemory()
				{
					Spectrum.DeleteMemory();
				}
				#endregion

				public ComplexDBTg this[int index]
				{
					// Reads through the current collection, which applies this trace's
					// DisplayMode.
					get { return CurrentCollection[index]; }
				}

				public enum ReadOutMode
				{
					Measurement = 0,
					Memory = 1
				}

				private enum DispNameType
				{
					Name,
					Memory,
					Data
				}

				#region ICustomXMLSerializable Members

				public void WriteToXML(XmlWriter writer)
				{

				}

				public void LoadFromXML(XmlReader reader)
				{

				}

				#endregion

				#region ChartComment Class

				public class ChartComment : ICustomXMLSerializable
				{
					public ChartComment()
					{
						// The frequency starts as NaN, the position at the origin, and the trace
						// index at 0.
						Trace = 0;
						Text = "No Comment";
						Frequency = Double.NaN;
						X = 0.0;
						Y = 0.0;
					}
					public ChartComment(String text, Double freq, Double x, Double y)
					{
						// Trace is not assigned here and keeps its default of 0.
						Text = text;
						Frequency = freq;
						X = x;
						Y = y;
					}

					public override String ToString()
					{
						// Formats as frequency, colon and text, for example "1000: peak". The
						// number is formatted with the current culture.
						return Frequency.ToString() + ": " + Text;
					}

					private String mText;

					private Double mFrequency;
					private Double mX;
					private Double mY;

					public Double Y
					{
						get { return mY; }
						set { mY = value; }
					}

					public Double X
					{
						get { return mX; }
						set { mX = value; }
					}

					public Double Frequency
					{
						get { return mFrequency; }
						set { mFrequency = value; }
					}

					public String Text
					{
						get { return mText; }
						set { mText = value; }
					}

					int mTrace;

					[XmlIgnore]
					public int Trace
					{
						get { return mTrace; }
						set { mTrace = value; }
					}

					#region ICustomXMLSerializable Members

					public void WriteToXML(XmlWriter writer)
					{
						
					}

					public void LoadFromXML(XmlReader reader)
					{
						
					}

					#endregion
				}

				#endregion
				/// <summary>
				/// Holds measured values in m_Meas and an optional memory snapshot in m_Mem. m_Mem
				/// is null whenever no memory exists, and memory-based display modes then read as
				/// null.
				/// </summary>
				public class BaseCollection : ICustomXMLSerializable
				{
					protected ComplexDBTg[] m_Meas;
					protected ComplexDBTg[] m_Mem;
					protected TraceResults mResults;
					protected BaseTest.FormatMode[] m_FormatList;
					protected ReadOutMode m_ReadOutMode;

					public BaseCollection()
					{

					}

					internal BaseCollection(TraceResults results)
					{
						m_Meas = null;
						m_Mem = null;
						m_FormatList = null;
						// The value buffer is allocated only once Count is set.
						mResults = results;
					}

					/// <summary>
					/// In reflection measurement there is a possibility to share the same memory 2 traces
					/// In this case the memory normalazing needs to be processed
					/// otherwise the original value is passed out 
					/// </summary>
					/// <param name="index"></param>
					/// <param name="result"></param>
					/// <returns></returns>
					public virtual bool CalculateReflectionNormalizedQuotient(int index, out ComplexDBTg result)
					{
						// The base version returns false, so DataMinusMemory falls through to
						// plain subtraction.
						result = new ComplexDBTg();
						return false;
					}

					public virtual ComplexDBTg this[int index, DisplayMode measMode]
					{
						get
						{
							ComplexDBTg result;
							// Modes without a case, such as DataDivideByMemory, return null.
							// DataAndMemory returns the measurement or the memory depending on
							// ReadMode.
							switch (measMode)
							{
								case DisplayMode.Data:
									return m_Meas[index];
								case DisplayMode.Memory:
									if (m_Mem == null) return null;
									return m_Mem[index];
								case DisplayMode.DataMinusMemory:
									if (m_Mem == null)
										return null;

									// Reflection with shared Memory 
									if (CalculateReflectionNormalizedQuotient(index, out result))
										return result;

									return m_Meas[index] - m_Mem[index];
								case DisplayMode.DataAndMemory:
									if (m_ReadOutMode == ReadOutMode.Measurement)
										return m_Meas[index];

									if (m_Mem == null)
										return null;
									return m_Mem[index];
								default:
									return null;
							}
						}
						// data setter function
						set
						{
							// Writes always go to the measurement buffer, whatever the display
							// mode.
							m_Meas[index] = value;
						}
					}

					public virtual ComplexDBTg this[int index]
					{
						// Uses the owning trace's current DisplayMode.
						get { return this[index, mResults.DisplayMode]; }
						set
						{
							// Out-of-range writes are dropped silently instead of throwing, while
							// reads are not range-checked.
							if (index >= 0 && index < m_Meas.Length)
								m_Meas[index] = value;
						}
					}

					public virtual int Count
					{
						get { return m_Meas.Length; }
						set
						{
							// Each slot gets its own new ComplexDBTg, so the buffer holds no
							// nulls. Memory is discarded because it no longer matches the new
							// size.
							m_Meas = new ComplexDBTg[value];
							for (int i = 0; i < value; i++)
							{
								m_Meas[i] = new ComplexDBTg();
							}
							m_Mem = null;
						}
					}

					#region Normalizing, Memory Functions

					/// <summary>
					/// Copies the trace into the memory
					/// </summary>
					public void CopyToMemory()
					{
						// A new array of the same length receives the current elements.
						m_Mem = new ComplexDBTg[m_Meas.Length];
						m_Meas.CopyTo(m_Mem, 0);
					}

					/// <summary>
					/// Returns if the memory was initialized
					/// </summary>
					/// <returns></returns>
					public bool IsMemoryValid()
					{
						return !(m_Mem == null);
					}

					/// <summary>
					/// Deletes the memory
					/// </summary>
					public void DeleteMemory()
					{
						m_Mem = null;
					}

					public BaseTest.FormatMode[] FormatList
					{
						get { return m_FormatList; }
					}

					public TraceResults ResultReference
					{
						get { return mResults; }
					}

					public ReadOutMode ReadMode
					{
						get { return m_ReadOutMode; }
						set { m_ReadOutMode = value; }
					}
					#endregion

					#region ICustomXMLSerializable Members

					public void WriteToXML(XmlWriter writer)
					{

					}

					public void LoadFromXML(XmlReader reader)
					{

					}

					#endregion
				}

				/// <summary>
				/// Adds group delay to the base collection. Each write recomputes Tg at
				/// neighbouring points from the phase of adjacent measurements over their frequency
				/// difference, taken from the settings' frequency array.
				/// </summary>
				public class SpectrumCollection : BaseCollection
				{
					private TestSettings mSettings;

					public SpectrumCollection()
					{

					}

					internal SpectrumCollection(TestSettings settings, TraceResults results) : base(results)
					{
						mSettings = settings;
						// The four formats offered for spectrum traces.
						m_FormatList = new BaseTest.FormatMode[4] { BaseTest.FormatMode.Mag, BaseTest.FormatMode.MagDB, 
														 BaseTest.FormatMode.Real, BaseTest.FormatMode.Imag};
					}

					#region indexer stuff
					/// <summary>
					/// tg related settings are adjusted here: index element is not matched with complex value element!!! so the most important functionality is implemented here
					/// </summary>
					/// <param name="index"></param>
					/// <returns></returns>
					public override ComplexDBTg this[int index]
					{
						set
						{
							// Writing index i completes the neighbourhood of i - 1, whose central
							// difference uses points i - 2 and i. Writing 5 therefore updates Tg
							// at 4 from points 3 and 5. The last point has no successor, so
							// writing it also computes its own Tg.
							base[index] = value;
							CalculateAndSeTg(index - 1);
							if (index == (m_Meas.Length - 1))
								CalculateAndSeTg(index);
						}
					}

					/// <summary>
					/// display related settings are adjusted here
					/// </summary>
					/// <param name="index"></param>
					/// <returns></returns>
					public override ComplexDBTg this[int index, DisplayMode measMode]
					{
						set
						{
							// Same rule as the single-index setter. The base setter writes to the
							// measurement buffer regardless of mode.
							base[index, measMode] = value;
							CalculateAndSeTg(index - 1);
							if (index == (m_Meas.Length - 1))
								CalculateAndSeTg(index);
						}
					}

					/// <summary>
					/// Calculates the group delay according to:
					/// Tg = PHASE / (2 * PI * f)
					/// </summary>
					/// <param name="k"></param>
					private void CalculateAndSeTg(int k)
					{
						// k of -1, from a write to index 0, does nothing. Point 0 uses the forward
						// pair 0 and 1, the last point the backward pair k - 1 and k, and inner
						// points the central pair.
						if (k >= 0)
						{
							if (k == 0)
							{
								// The phase of the quotient, in radians, divided by 2 pi times the
								// frequency distance gives the delay. With points 10 Hz apart, a
								// phase difference of 0.0628 rad gives 0.0628 / (2 pi * 10), about
								// 1 ms.
								ComplexDB cmp = new ComplexDBTg(m_Meas[0] / m_Meas[1]);

								m_Meas[k].Tg = (cmp.ArgRad / (2 * Math.PI * (mSettings.GetFrequency(1) - mSettings.GetFrequency(0))));
							}
							else if (k == m_Meas.Length - 1)
							{
								ComplexDB cmp = new ComplexDBTg(m_Meas[k - 1] / m_Meas[k]);
								m_Meas[k].Tg = (cmp.ArgRad / (2 * Math.PI * (mSettings.GetFrequency(k) - mSettings.GetFrequency(k-1))));
							}
							else
								CalcTg(k);
						}
					}

					private void CalcTg(int k)
					{
						if (k >= (m_Meas.Length + 1))
							return;

						// Central difference over points k - 1 and k + 1, so the frequency
						// distance spans two steps.
						ComplexDB cmp = new ComplexDBTg(m_Meas[k - 1] / m_Meas[k + 1]);
						m_Meas[k].Tg = (cmp.ArgRad / (2.0 * Math.PI * (mSettings.GetFrequency(k + 1) - mSettings.GetFrequency(k - 1))));
					}
					#endregion indexer stuff        

				}
			}
			#endregion Trace Results

			/// <summary>
			/// BaseCollection's indexer has cases only for Data, Memory, DataAndMemory and
			/// DataMinusMemory; the other modes read as null there.
			/// </summary>
			public enum DisplayMode
			{
				Data,				// measuring
				Memory,				// Memory
				DataAndMemory,		// measuring and Memory
				DataDivideByMemory,	// data divide memory
				DataMinusMemory,	// data minus memory
				DataPlusMemory,		// data plus memory 
				DataMultiplyByMemory	// data multiply memory 
			}
		}
		#endregion TestResults

		/// <summary>
		/// TestResults' constructor sets Auto as the starting style.
		/// </summary>
		public enum DiagramStyle
		{
			AlwaysTwo,
			Auto
		}
	}
}
