/*
 * Runs a frequency sweep as a test, one test point per call to the work thread and one batch of
 * results per call to the eval thread. The work side sets the source frequency, level, channel
 * switches and ranges for the next point and sends the commands through the task handler. When the
 * task type is Both, it measures gain over the whole frequency list and then impedance. The eval
 * side turns each raw channel pair into calibrated gain or impedance, feeds the averagers and
 * fires result packages. Per-frequency calibration lists are rebuilt on settings changes and read
 * during eval; a shared lock and an ignore flag keep both sides from seeing a half-built list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Threading;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Automation;
using System.Drawing;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeCommon.PhaseMargin;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
	public partial class BaseSweepTest : BaseTest
	{
		/// <summary>
		/// Index of the frequency point the work thread will send next; wraps to 0 after the last
		/// point.
		/// </summary>
		protected int mNextTestPoint;
		/// <summary>
		/// Test point of the last result element evaluated; SetTestSettingsToResumePoint restarts
		/// the sweep from here.
		/// </summary>
		private int mLastReceivedTestPoint;
		/// <summary>
		/// Set after the first full gain pass of a Both sweep, so the impedance pass may send the
		/// final command at its last point.
		/// </summary>
		private bool mSendImmediatePossible;
		/// <summary>
		/// True when the pass now running is the final one: from the first call for a single task
		/// type, or from the last point of the impedance pass for Both. With SingleMeasurement it
		/// lets the last point carry the immediate command and stop the sweep.
		/// </summary>
		private bool mSendLastCommand;
		/// <summary>
		/// Task type of the pass being sent (Gain or Impedance, never Both).
		/// </summary>
		private MeasTaskType mCurrType;

		// a mTestPoint received in the last action via thread safe eval
		private MeasTaskType mLastReceivedMeasTaskType;
		
		/// <summary>
		/// aktuelle HP Kalibrierung
		/// </summary>
		protected List<Complex> mInternalCal;
		/// <summary>
		/// Each calibration and correction list below holds one entry per sweep frequency, in
		/// frequency order, so a result's TestPoint indexes it directly.
		/// </summary>
		protected List<Complex> mFRAMCal;
		protected List<Complex> mBroadbandCor;

		/// <summary>
		/// High Power Korrekturfaktoren für die Bereiche für die ganze Probe
		/// </summary>
		protected List<Complex> mHPCorrection;

		/// <summary>
		///  High Power Korrekturfaktoren für die Bereiche für die Messung CH1
		/// </summary>
		protected List<Complex> mHPCorrectionCH1;

		/// <summary>
		/// High Power Korrekturfaktoren für die Bereiche für die Messung CH2
		/// </summary>
		protected List<Complex> mHPCorrectionCH2;

		// Variablen für die Impedanzkalibierung
		protected List<Complex> mAlphaCal;
		/// <summary>
		/// Impedance calibration terms paired by index: alpha, Rr and Rf are filled together from
		/// one call per frequency.
		/// </summary>
		protected List<Complex> mRrCal;
		protected List<Complex> mRfCal;

		/// <summary>
		/// Probe correction terms for impedance, filled like the calibration terms above.
		/// </summary>
		protected List<Complex> mAlphaCor;
		protected List<Complex> mRrCor;
		protected List<Complex> mRfCor;

		/// <summary>
		/// Ratio Channel2 / Channel1 of the element being evaluated; written only inside the
		/// calibration lock in ThreadSafeEval.
		/// </summary>
		private Complex mk;

		/// <summary>
		/// No Result in Result-List
		/// </summary>
		private bool mIgnoreResults;
		/// <summary>
		/// Guards mIgnoreResults between the thread that rebuilds calibration and the result
		/// thread.
		/// </summary>
		private Mutex mIgnoreResultsMutex;
		/// <summary>
		/// Held while the calibration lists are rebuilt and while ThreadSafeEval indexes them, so
		/// eval never reads a list that has been cleared but not yet refilled.
		/// </summary>
		private readonly object mCalibrationLock = new object();

		/// <summary>
		/// Running averages for gain and impedance; their line-increase events are forwarded to
		/// this test's listeners.
		/// </summary>
		private Average mAverageGain;
		private Average mAverageImpedance;
		private PhaseMargin mPhaseMargin;
		
		/// <summary>
		/// CreateTestResults must run first: ResetTestState reads the two traces of mResults. The
		/// base version throws, so a derived class must override it. The averagers share the
		/// settings' frequency array and are given it again before each use in ThreadSafeEval.
		/// </summary>
		public BaseSweepTest(int testID, Velteto.BodeAnalyzer.Measurement.ITestForm form, Velteto.BodeAnalyzer.BodeDoc doc) : base(testID, form, doc)
		{
			CreateTestResults();

			mMeasurementType = Velteto.BodeAnalyzer.Measurement.MeasurementType.Sweep;
			ResetTestState();

			mInternalCal = new List<Complex>();
			mFRAMCal = new List<Complex>();
			mHPCorrection = new List<Complex>();
			mHPCorrectionCH1 = new List<Complex>();
			mHPCorrectionCH2 = new List<Complex>();

			mAlphaCal = new List<Complex>();
			mRrCal = new List<Complex>();
			mRfCal = new List<Complex>();


			mBroadbandCor = new List<Complex>();
			mAlphaCor = new List<Complex>();
			mRrCor = new List<Complex>();
			mRfCor = new List<Complex>();
			

			mIgnoreResults = false;
			mIgnoreResultsMutex = new Mutex();

			// Initialize the Averagefunction
			mAverageGain = new Average(MeasTaskType.Gain);
			mAverageImpedance = new Average(MeasTaskType.Impedance);
			mAverageGain.Frequencies = (mSettings as BaseSweepTestSettings).Frequencies;
			mAverageImpedance.Frequencies = (mSettings as BaseSweepTestSettings).Frequencies;
			
			mAverageGain.OnAverageLineIncreaseEvent += new Average.OnAverageLineIncreaseDelegate(mAverage_OnAverageLineIncreaseEvent);
			mAverageImpedance.OnAverageLineIncreaseEvent += new Average.OnAverageLineIncreaseDelegate(mAverage_OnAverageLineIncreaseEvent);

			mLevelSetup = new LevelSetup();
			InitializePhaseMargin();
			
		} // BaseSweepTest
		/// <summary>
		/// Detaches the forwarding handlers from both averagers; delegate removal matches on target
		/// and method, so fresh delegate instances find the ones added in the constructor.
		/// </summary>
		~BaseSweepTest() {
			mAverageGain.OnAverageLineIncreaseEvent -= new Average.OnAverageLineIncreaseDelegate(mAverage_OnAverageLineIncreaseEvent);
			mAverageImpedance.OnAverageLineIncreaseEvent -= new Average.OnAverageLineIncreaseDelegate(mAverage_OnAverageLineIncreaseEvent);

		}

		public override PhaseMargin PhaseMarginType
		{
			get
			{
				return mPhaseMargin;
			}
		}

		/// <summary>
		/// Sollte nur in der Suchlauf zeitweise überschrieben wert
		/// ansonsten soll auf die Immediate im 
		/// CommandSetup zugegriffen werden
		/// </summary>
		public override double[] Frequencies
		{
			// Reads the current frequency list straight from the sweep settings on every call.
			get {
				BaseSweepTestSettings mSweepSettings = mSettings as BaseSweepTestSettings;
				return mSweepSettings.Frequencies;
			}
		}

		/// <summary>
		/// Relays an averager's progress with this test added as the source test.
		/// </summary>
		private void mAverage_OnAverageLineIncreaseEvent(object sender, int maxLine, int currentLine) {
			FireOnAverageLineIncrease(sender, maxLine, currentLine, this);
		}

		private void mAverage_OnAverageSettingsChangedEvent(object sender, EventArgs e)
		{
			FireOnAverageSettingsChanged(sender, e);
		}
	
		
		public MeasTaskType CurrentTaskType {
			get { return mCurrType; }
		}

		public MeasTaskType LastReceivedTaskType
		{
			get;
			private set;
		}
		public Velteto.BodeAnalyzer.Device.Setup.LevelSetup LevelSetupSweep
		{
			get
			{
				return mLevelSetup;
			}
			set
			{
				mLevelSetup = value;
			}
		}

		public Average AVGGain { get { return mAverageGain; } }
		public Average AVGImpedance { get { return mAverageImpedance; } }

		/// <summary>
		/// Every read and write takes the mutex, so the work and result threads see one consistent
		/// value.
		/// </summary>
		protected bool IgnoreResults {
			get { 
				bool copyOfValue = false;
				mIgnoreResultsMutex.WaitOne();
				copyOfValue = mIgnoreResults;
				mIgnoreResultsMutex.ReleaseMutex();
				return copyOfValue;
			}
			set {
				mIgnoreResultsMutex.WaitOne();
				mIgnoreResults = value;
				mIgnoreResultsMutex.ReleaseMutex();
			}
		}

		#region CSV

		/// <summary>
		/// Get the Header of the CVS File.
		/// </summary>
		/// <param name="seperator"></param>
		/// <param name="formatProvider"></param>
		/// <returns></returns>
		public string GetSettingsCSVString(string seperator, IFormatProvider formatProvider) {

			// Builds a text block: device header, the current date and time of this call, sweep
			// settings, device setup, then an optional comment section, each separated by dashed
			// rules.
			StringBuilder tmpStringBuilder = new StringBuilder();

			tmpStringBuilder.Append("---Measurement Setup-----------------------------------------------------------------");
			tmpStringBuilder.AppendLine();

			tmpStringBuilder.Append(((mFormRef as BaseTestForm).Application.Document.SelectedDevice.GetCSVString(seperator, formatProvider)));

			tmpStringBuilder.AppendLine();
			// Settings from the measurement values saved with it
			tmpStringBuilder.Append("Date: ");
			tmpStringBuilder.Append(DateTime.Now.ToShortDateString());
			tmpStringBuilder.AppendLine();
			tmpStringBuilder.Append("Time: ");
			tmpStringBuilder.Append(System.DateTime.Now.ToShortTimeString());
			tmpStringBuilder.AppendLine();

			tmpStringBuilder.Append((mSettings as BaseSweepTestSettings).GetCSVString(seperator, formatProvider));
			tmpStringBuilder.AppendLine();
			tmpStringBuilder.Append(mDocRef.SelectedDevice.DeviceSetup.GetCSVString(seperator, formatProvider));
			tmpStringBuilder.AppendLine();
			// The comment section is appended only when the selected test's comment text is not
			// empty and the CSV option for comments is on.
			tmpStringBuilder.Append("-------------------------------------------------------------------------------------");

			// add comments if there is any and if the user wants them to be added
			if ((mDocRef.SelectedTest.Comments as TestComments).CommentPlainText != "" && Properties.Options.Default.CSVIncludeComments) {
				tmpStringBuilder.AppendLine();
				tmpStringBuilder.Append("Comment:");
				tmpStringBuilder.AppendLine();
				tmpStringBuilder.Append((mDocRef.SelectedTest.Comments as TestComments).CommentPlainText);
				tmpStringBuilder.AppendLine();
				tmpStringBuilder.Append("-------------------------------------------------------------------------------------");
			}
			return tmpStringBuilder.ToString();
		}

		#endregion

		#region SettingsChangeHelper Commad zeugs

		/// <summary>
		/// Prepare the BodeTest for Measurement or View
		/// </summary>
		protected void ResetTestState() {
			// Starts sending at point 0 with no final-command state, so the next pass begins
			// fresh.
			mNextTestPoint = 0;
			mLastReceivedTestPoint = 0;
			mSendLastCommand = false;
			mSendImmediatePossible = false;

			// A Both sweep always starts with its gain pass.
			MeasTaskType testTaskType = (mSettings as BaseSweepTestSettings).TaskType;
			mCurrType = testTaskType;
			if (testTaskType == MeasTaskType.Both) {
				mCurrType = MeasTaskType.Gain;
			}

			// Clears the new-data flags and marks a restart on both traces; the loop assumes Trace
			// has at least two entries.
			TestResults testResult = (mResults as TestResults);
			for (int i = 0; i < 2; i++) {
				testResult.Trace[i].NewImpedance = false;
				testResult.Trace[i].NewGainPhase = false;
				testResult.Trace[i].MeasurementRestarted = true;
			}
		}


		/// <summary>
		/// Resumes from the last point actually evaluated, not the last one sent, so that point is
		/// measured again with the task type it had.
		/// </summary>
		protected override void SetTestSettingsToResumePoint() {
			base.SetTestSettingsToResumePoint();
			mNextTestPoint = mLastReceivedTestPoint;
			mSendLastCommand = false;
			mSendImmediatePossible = false;
			mCurrType = mLastReceivedMeasTaskType;
		}

		/// <summary>
		/// The base version throws; every concrete sweep test must create its TestResults here.
		/// </summary>
		protected virtual void CreateTestResults() {
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Rebuilds the settings and replaces mResults with a fresh TestResults sized from them,
		/// dropping any earlier results.
		/// </summary>
		public void ReinitSettings() {
			InitTestSettings();
			mResults = new TestResults((mSettings as BaseSweepTestSettings));
		}


		/// <summary>
		/// Order matters: frequencies first, then the calibration lists for them, then state reset
		/// and point 0 parameters, then the handler reset and the results notice.
		/// </summary>
		public void InitTestAfterLoad() {
			(mSettings as BaseSweepTestSettings).UpdateFrequencies();
			UpdateCalibrationAndCorrectionFactors();
			ResetTestState();
			SetTestParameterSweep(mNextTestPoint);
			mMeasTaskHandler.Reset();
			mResults.OnSettingsChanged();
		}

		#endregion

		/// <summary>
		/// Overrides to provide the test's individual setup image (depending on its external hardware)
		/// </summary>
		/// <param name="deviceSettings">currently selected device settings</param>
		/// <returns>test setup bitmap</returns>
		public override Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings) {
			// The base version throws; a derived test must supply its own image.
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Copies the current level into the common device settings before the base class saves
		/// them.
		/// </summary>
		public override void SaveFixedSettings() {
			mDeviceSettingsManager.DeviceSettings.CommonSettings.LeveldBm = LevelSetup.LeveldBm;
			base.SaveFixedSettings();
		}

		/// <summary>
		/// Implements the behaviour to update the loaded Device Setup with
		/// the Test's setup.
		/// 
		/// Sweep: Never Should Do it
		/// </summary>
		public override void UpdateDevicSetupWithTestSettings() { }

		/// <summary>
		/// Applies the channel and frequency setup for the point the work thread will send next.
		/// </summary>
		public override void SetTestParameters() {
			SetTestParameterSweep(mNextTestPoint);
		}

		/// <summary>
		/// Channel setup and measurement parameters for a test point
		/// </summary>
		/// <param name="point">test point (=sweep point index)</param>
		protected virtual void SetTestParameterSweep(int point) {
			// Set the Source Frequency directly to the correct Frequency Point
			// Frequency = the new freq to measure
			if ((mSettings as BaseSweepTestSettings).FrequencyCount > 0) {
				// With an empty frequency list the source frequency is left as it was.
				mDocRef.SelectedDevice.DeviceSetup.Source1Frequency = (mSettings as BaseSweepTestSettings).GetFrequency(point);
			}

			// Passes true and the sweep type to the frequency setup for this point's measurement.
			mDocRef.SelectedDevice.FrequencySetup.ChangeSelectiveFrequency(true, mMeasurementType);

			// Impedance: both channel inputs are turned off and both impedance bridges on, each
			// bridge flag being the inverse of its channel flag. Ranges come from the impedance
			// attenuator settings.
			if (mCurrType == MeasTaskType.Impedance) {
				mDocRef.SelectedDevice.CommandSetup.Command.Ch1On = false;
				mDocRef.SelectedDevice.CommandSetup.Command.ImpedanceBridgeCh1 = !mDocRef.SelectedDevice.CommandSetup.Command.Ch1On;
				mDocRef.SelectedDevice.CommandSetup.Command.Ch2On = false;
				mDocRef.SelectedDevice.CommandSetup.Command.ImpedanceBridgeCh2 = !mDocRef.SelectedDevice.CommandSetup.Command.Ch2On;

				if (mDocRef.SelectedTest != null) {
					mDocRef.SelectedDevice.CommandSetup.SetRangeCH1(
						mDocRef.SelectedTest.DeviceSettingsManager.DeviceSettings.ImpedanceSettings.AttenuatorCH1);
					mDocRef.SelectedDevice.CommandSetup.SetRangeCH2(
						mDocRef.SelectedTest.DeviceSettingsManager.DeviceSettings.ImpedanceSettings.AttenuatorCH2);
				}
			}
			else {
				// Gain: each channel is on when its receiver switch selects that channel, and its
				// bridge is the inverse. Nothing changes when no test is selected.
				if (mDocRef.SelectedTest != null) {
					mDocRef.SelectedDevice.CommandSetup.Command.Ch1On = (mDocRef.SelectedTest.DeviceSettingsManager.DeviceSettings.GainSettings.SwitchCH1 == ReceiverSwitch1.CH1);
					mDocRef.SelectedDevice.CommandSetup.Command.ImpedanceBridgeCh1 = !mDocRef.SelectedDevice.CommandSetup.Command.Ch1On;
					mDocRef.SelectedDevice.CommandSetup.Command.Ch2On = (mDocRef.SelectedTest.DeviceSettingsManager.DeviceSettings.GainSettings.SwitchCH2 == ReceiverSwitch2.CH2);
					mDocRef.SelectedDevice.CommandSetup.Command.ImpedanceBridgeCh2 = !mDocRef.SelectedDevice.CommandSetup.Command.Ch2On;

					mDocRef.SelectedDevice.CommandSetup.SetRangeCH1(
						mDocRef.SelectedTest.DeviceSettingsManager.DeviceSettings.GainSettings.AttenuatorCH1);
					mDocRef.SelectedDevice.CommandSetup.SetRangeCH2(
						mDocRef.SelectedTest.DeviceSettingsManager.DeviceSettings.GainSettings.AttenuatorCH2);
				}
			}
		}

		/// <summary>
		/// Rebuilds every per-frequency list from the document's calibration data. IgnoreResults is
		/// raised for the whole rebuild and ThreadSafeEval checks it, so batches arriving meanwhile
		/// are dropped rather than indexed into empty lists.
		/// </summary>
		public override void UpdateCalibrationAndCorrectionFactors() {
			lock (mCalibrationLock) {
			// Raised inside the lock so eval either sees the flag or waits for the lock.
			IgnoreResults = true;

			BaseSweepTestSettings sweepSettings = mSettings as BaseSweepTestSettings;
			// The user calibration data is resized and given the same frequencies, so its
			// per-point lookups align with TestPoint.
			UserCalibrationData.FrequencyCount = sweepSettings.FrequencyCount;
			
			Complex c,d,e;
			
			for (int i = 0; i < sweepSettings.FrequencyCount; i++)
			{
				UserCalibrationData.SetFrequency(sweepSettings.GetFrequency(i), i);
			}

			// Clear all Arrays
			mInternalCal.Clear();
			mFRAMCal.Clear();
			mHPCorrection.Clear();
			mHPCorrectionCH1.Clear();
			mHPCorrectionCH2.Clear();

			mAlphaCal.Clear();
			mRrCal.Clear();
			mRfCal.Clear();

			mBroadbandCor.Clear();
			mAlphaCor.Clear();
			mRrCor.Clear();
			mRfCor.Clear();
			
			// Update the calibration and correction factors

			for (int i = 0; i < sweepSettings.FrequencyCount; i++) {
				// The algorithm for this frequency depends on the bandwidth's Z frequency, the
				// calibration Eta and the integration setting; it selects which HP gain
				// corrections apply.
				AlgoType algo = FrequencySetup.GetAlgorithm(sweepSettings.GetFrequency(i),
															(int)FrequencySetup.GetZFrequency(mDocRef.SelectedDevice.DeviceSetup.Bandwidth),
															MeasurementType.Sweep,
															mDocRef.CalibrationData.Eta,
															mDocRef.SelectedDevice.FrequencySetup.UseIntegrationMethod);


				// Gain
				mInternalCal.Add(mDocRef.CalibrationData.GetInternalGainCalibrationCorrection(sweepSettings.GetFrequency(i), mDocRef.SelectedDevice.FrequencySetup.ActualZFreq));
				// Internal and FRAM gain factors; ThreadSafeEval divides the raw gain by their
				// product.
				mFRAMCal.Add(mDocRef.CalibrationData.GetFRAMGainCorrection(sweepSettings.GetFrequency(i), (mDocRef.SelectedDevice.DeviceSetup.SwitchCH1 == ReceiverSwitch1.CH1)));
				mHPCorrection.Add(mDocRef.CalibrationData.GetHPGainCorrection(sweepSettings.GetFrequency(i), (mDocRef.SelectedDevice.DeviceSetup.SwitchCH1 == ReceiverSwitch1.CH1), algo));
				mHPCorrectionCH2.Add(mDocRef.CalibrationData.GetHPGainCorrectionCH2(sweepSettings.GetFrequency(i), algo));

				// m_HPCorrectionCH1: Allows Autoscale in 2 Channel Mode
				Complex HPCorrection = new Complex(1, 0);

				// CH1 HP correction is only looked up when receiver switch 1 is on CH1; otherwise
				// the entry stays 1 + 0i so that index still exists and has no effect.
				if (mDocRef.SelectedDevice.DeviceSetup.SwitchCH1 == ReceiverSwitch1.CH1) {
					// Ch2 out->in
					HPCorrection = mDocRef.CalibrationData.GetHPGainCorrectionCH1(sweepSettings.GetFrequency(i), algo);
				}
				mHPCorrectionCH1.Add(HPCorrection);

				

				// Impedance
				c = new Complex();
				// c, d and e receive alpha, Rr and Rf in that order and are added to the matching
				// lists.
				d = new Complex();
				e = new Complex();
				mDocRef.CalibrationData.GetInternalImpedanceCalibrationCorrection(sweepSettings.GetFrequency(i), mDocRef.SelectedDevice.FrequencySetup.ActualZFreq, out c, out d, out e);
				mAlphaCal.Add(c);
				mRrCal.Add(d);
				mRfCal.Add(e);

				// Broadband probe gain correction, used in eval when no user gain calibration is
				// active.
				mBroadbandCor.Add(ProbeCalibrationData.GetGainCorrection(sweepSettings.GetFrequency(i), mDocRef.CalibrationData.Fmax, mDocRef.SelectedDevice.FrequencySetup.ActualZFreq));

				c = new Complex();
				d = new Complex();
				e = new Complex();
				// Probe impedance correction terms, again returned as alpha, Rr and Rf.
				ProbeCalibrationData.GetImpedanceCorrectionFactors(sweepSettings.GetFrequency(i), mDocRef.CalibrationData.Fmax, mDocRef.SelectedDevice.FrequencySetup.ActualZFreq, out c, out d, out e);
				mAlphaCor.Add(c);
				mRrCor.Add(d);
				mRfCor.Add(e);
				
				
			}

			// Lowered still inside the lock, after every list has FrequencyCount entries.
			IgnoreResults = false;
			}
		} // UpdateCalibrationAndCorrectionFactors
		
		
		/// <summary>
		/// The base version throws; each derived test sets its own measurement type here, and
		/// InitMembersAndSetupCommand calls it first.
		/// </summary>
		protected virtual void SetMeasurementType() {
			throw new NotImplementedException("SetMeasurementType");
		}

		/// <summary>
		/// Sets the frequency constants K1 = 1 and K2 = 0, resets the sweep and refreshes the UI
		/// before the base setup. The calibration lists are built last, once frequencies and device
		/// setup are final.
		/// </summary>
		protected override void InitMembersAndSetupCommand() {
			SetMeasurementType();

			mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
			mDocRef.SelectedDevice.FrequencySetup.K2 = 0;

			ResetTestState();

			// Under automation the frequency list is not regenerated here.
			if (!mDocRef.Automation) {
				(mSettings as BaseSweepTestSettings).UpdateFrequencies();
			}

			mFormRef.UpdateUI(true);


			// Load the MeasTaskHandler and reset it
			base.InitMembersAndSetupCommand();


			UpdateCalibrationAndCorrectionFactors();
		}

		protected override void SettingsChanged() {
			SettingsChanged(true);
		}
		/// <summary>
		/// Follows the same order as a fresh start: frequencies, levels and phase unwrap limits,
		/// averages, calibration lists, reset to point 0, point setup, handler reset. Listeners are
		/// told last, so they see the rebuilt state.
		/// </summary>
		protected override void SettingsChanged(bool frequencyUpdate) {
			if (frequencyUpdate) {
				(mSettings as BaseSweepTestSettings).UpdateFrequencies();
			}
			double freqMax = Document.CalibrationData.Fmin;
			double freqMin = Document.CalibrationData.Fmax;

			// The level table is recomputed over the calibrated frequency range, with log or
			// linear spacing taken from the sweep mode.
			mLevelSetup.UpdateLevels(freqMax, freqMin, (mSettings as BaseSweepTestSettings).SweepMode == SweepMode.Logarithmic);
			(Form as BaseSweepForm).UnwrappedPhaseOnStartStopFrequChanged((mSettings as BaseSweepTestSettings).StartFrequency, (mSettings as BaseSweepTestSettings).StopFrequency);

			// Update all Averages
			(mSettings as BaseSweepTestSettings).setAverageMode((mSettings as BaseSweepTestSettings).AverageDeep, (mSettings as BaseSweepTestSettings).AverageDeepInf, (mSettings as BaseSweepTestSettings).AverageTypeTr[0], (mSettings as BaseSweepTestSettings).AverageTypeTr[1], true);
			(mSettings as BaseSweepTestSettings).setAverageModeOnOff((mSettings as BaseSweepTestSettings).UseAverageTypes[0], (mSettings as BaseSweepTestSettings).UseAverageTypes[1]);
			
			FireOnAverageSettingsChanged(this, null);


			// Update the device settings and recalculate the the correction factors
			UpdateCalibrationAndCorrectionFactors();

			// Any point in progress is abandoned; the next work call starts at point 0 with a
			// reset task type.
			ResetTestState();

			SetTestParameterSweep(mNextTestPoint);
			mMeasTaskHandler.Reset();

			MeasType.ToString();

			// Fire a Settings Change Event
			FireOnTestSettingsChanged();

		}

		/// <summary>
		/// Calculates the level resulting from the current settings and frequency of current test point
		/// </summary>
		/// <param name="testPoint"></param>
		/// <returns></returns>
		public override double CalculateLevel(int testPoint) {
			// Looks up the point's frequency and delegates, so both overloads give the same level
			// for the same frequency.
			double freq = (mSettings as BaseSweepTestSettings).GetFrequency(testPoint);
			return CalculateLevel(freq);
		}

		public override double CalculateLevel(double freq) {
			// Get Level
			return LevelSetup.GetCalcLevel(freq, (mSettings as BaseSweepTestSettings).SweepMode == SweepMode.Logarithmic);
		}

		/// <summary>
		/// The base version throws; derived tests copy the averages into their own result set.
		/// </summary>
		public override void CopyAVGToResultset() {
			throw new NotImplementedException("You have to Implement CopyAVGToResultset(..)");
		}

		#region threadsafework


		protected override void ThreadSafeWorkPreTask() { }

		/// <summary>
		/// Sends one test point per call and returns the wait before the next call. A zero span
		/// means stop: either no device is selected or a single measurement has sent its last
		/// point.
		/// </summary>
		protected override TimeSpan ThreadSafeWorkMainTask() {
			try {
				// Wenn beim Setzen der Frequency oder Setting ein Fehler gemeldet wird
				if (mDocRef.SelectedDevice == null) {
					// Without a device nothing is sent and zero is returned.
					return new TimeSpan(0);
				}
				MeasTask task;

				// A single task type runs as one repeated pass, so every point of it counts as
				// part of the final pass.
				MeasTaskType taskType = (mSettings as BaseSweepTestSettings).TaskType;
				if (taskType != MeasTaskType.Both) {
					mCurrType = taskType;
					mSendLastCommand = true;
				}
				// if both mesurements should be taken consecutivly and the calculations can be 
				// performed beforehand
				else if (mSendImmediatePossible && mNextTestPoint == (mSettings as BaseSweepTestSettings).FrequencyCount - 1) {
					// Both: after the gain pass, the last impedance point (FrequencyCount − 1)
					// marks the final pass.
					mSendLastCommand = true;
				}

				// The channel and frequency setup must be applied before the task captures the
				// frequency setup.
				SetTestParameterSweep(mNextTestPoint);

				// when measuring one single point the last one contains the delay and measure command
				bool sendImmediateCommand = (mNextTestPoint == (mSettings as BaseSweepTestSettings).FrequencyCount - 1) && SingleMeasurement &&
												mSendLastCommand;
				
				// The immediate command goes only with the last point of the final pass in a
				// single measurement; the task records point, type and that flag.
				task = new MeasTask(mDocRef.SelectedDevice.FrequencySetup, mNextTestPoint, sendImmediateCommand, mCurrType);

				// start measurement

				// HierShoudl commands shape set levle, level and channel command will be updated
				mDocRef.SelectedDevice.DeviceSetup.LeveldBm = CalculateLevel(mNextTestPoint);
				// Level is recomputed for this point; the level command is reinitialised with true
				// under automation or when source 1 is on.
				mDocRef.SelectedDevice.CommandSetup.ReInitCommandSetupLevel((Document.Automation || mDocRef.SelectedDevice.CommandSetup.Command.Source1On));

				bool forceNotchOff = true;

				if (mDocRef.SelectedDevice.DeviceSetup.BandwidthDouble == 3000.0 ||
					mDocRef.SelectedDevice.DeviceSetup.BandwidthDouble == 1000.0) {
					forceNotchOff = true;
				}

				if (mDocRef.SelectedDevice.FrequencySetup.UseIntegrationMethod == true) {
					forceNotchOff = true;
				}



				// The delay decision is made per point by the frequency setup.
				mDocRef.SelectedDevice.FrequencySetup.UseDelay = mDocRef.SelectedDevice.FrequencySetup.ShouldUseDelay(mNextTestPoint); 


				// The flag mNextTestPoint == 0 tells the handler this is the first point of a
				// pass.
				mMeasTaskHandler.SendCommands(sendImmediateCommand, mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency, mDocRef.SelectedDevice.FrequencySetup.ExecutionTimeNew, task,
					(double)mDocRef.SelectedDevice.DeviceSetup.ProbeCH1, (double)mDocRef.SelectedDevice.DeviceSetup.ProbeCH2, mNextTestPoint == 0, forceNotchOff);

				// increment counters
				mNextTestPoint++;
				// Example for Both with FrequencyCount = 3: gain at points 0, 1, 2, then wrap to 0
				// and switch to impedance with mSendImmediatePossible set. Impedance at point 2
				// sets mSendLastCommand, and a single measurement then returns zero here.
				if (mNextTestPoint >= (mSettings as BaseSweepTestSettings).FrequencyCount) {
					mNextTestPoint = 0;
					// A single measurement ends after its final pass; the task type is not
					// toggled.
					if (SingleMeasurement && mSendLastCommand) {
						return TimeSpan.Zero;
					}
					// In a continuous Both sweep the passes alternate gain, impedance, gain and so
					// on.
					if (taskType == MeasTaskType.Both) {
						mCurrType = (mCurrType == MeasTaskType.Gain) ? MeasTaskType.Impedance : MeasTaskType.Gain;
						mSendImmediatePossible = true;
					}
				}

				// 10000 ticks is one millisecond until the next point.
				return new TimeSpan(10000);
			}
			catch (IndexOutOfRangeException e) {
				// An index error is traced and the sweep keeps running with the normal delay.
				Trace.WriteLine("BaseSweepTest.ThreadSafeWorkMainTask: Exception occured: " + e.Message);
				return new TimeSpan(10000);
			}
		} // ThreadSafeWorkMainTask

		protected override void ThreadSafeWorkPostTask() { }

		#endregion

		#region threadsafeeval


		/// <summary>
		/// Wird im ResultThread ausgeführt.
		/// Eval sampling results from each method systematic and add also the
		/// secundary sweep lines to primary sweep lines
		/// Calc Gain and Impedance
		/// </summary>
		/// <param name="sampleAmount">number fo samples to process in this step</param>
		/// <returns>amount of remaining samples or -1 if error</returns>
		public override int ThreadSafeEval(int sampleAmount) {
			// Returns -1 without a device or task handler; past that check it returns 1 whether or
			// not results were produced.
			if (mDocRef.SelectedDevice == null || mMeasTaskHandler == null) {
				return -1;
			}

			// Results are only processed when the handler fills mResultList from the sample
			// buffer; attenuator settings are passed for the channel scaling.
			if (mMeasTaskHandler.EvalSampleBuffer(sampleAmount, mResultList, false, mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH1, mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH2)) {
				// If Exception on Switch Testpoint is 1Hz
				try {
					// Only the first element's TestPoint is range-checked. Later out-of-range
					// indexes throw and are caught below, and nothing from that batch is fired.
					if (!IgnoreResults && mResultList[0].TestPoint < (mSettings as BaseSweepTestSettings).FrequencyCount) {
						// Counts elements per type so each package is sized for exactly its own
						// results; a type with no elements gets no package.
						int tmpGainTasks = 0;

						// Calclulate the amount of gain and impedance datasets
						foreach (ResultElement element in mResultList) {
							if (element.MeasTaskType == MeasTaskType.Gain) {
								++tmpGainTasks;
							}
						}
						int tmpImpedanceTasks = (mResultList.Count - tmpGainTasks);

						TestResults.ResultPackage tmpGainDatasets = null;
						TestResults.ResultPackage tmpImpedanceDatasets = null;

						// if this package contains gain measurements create it
						if (tmpGainTasks > 0) {
							tmpGainDatasets = new TestResults.ResultPackage(tmpGainTasks, (mSettings as BaseSweepTestSettings).FrequencyCount, MeasTaskType.Gain);
						}

						// if this package contains impedance measurements create it
						if (tmpImpedanceTasks > 0) {
							tmpImpedanceDatasets = new TestResults.ResultPackage(tmpImpedanceTasks, (mSettings as BaseSweepTestSettings).FrequencyCount, MeasTaskType.Impedance);
						}

						// Add all results to Arrray
						lock (mCalibrationLock) {
						// Everything that indexes the calibration lists runs inside the lock. Each
						// element yields mk = Channel2 / Channel1 before the per-type correction.
						foreach (ResultElement resultElement in mResultList) {


							// Calaculate mK value for both measurement types
							mk = resultElement.Channel2 / resultElement.Channel1;
							// Get Gain
							if (resultElement.MeasTaskType == MeasTaskType.Gain) {
								// Gain is divided by internal × FRAM calibration for its point.
								mk = mk / (mInternalCal[resultElement.TestPoint] * mFRAMCal[resultElement.TestPoint]);

								// Apply Gain Calibration to mk 
								if (UserCalibrationData.UseGainCalibration && UserCalibrationData.GainCalibrationAvailable) {
									// User gain calibration takes priority; the probe broadband
									// correction is used only when user calibration is off or
									// unavailable.
									mk = mk / UserCalibrationData.GetGainCalibration(resultElement.TestPoint, mDocRef.SelectedDevice.FrequencySetup.ActualZFreq);
								}
								else if (ProbeCalibrationData.UseGainCalibration && ProbeCalibrationData.GainCalibrationAvailable) {
									// Probe calibration is active and available
									mk = mk / mBroadbandCor[resultElement.TestPoint];
								}

								// Add measurment to Average
								mAverageGain.Frequencies = (mSettings as BaseSweepTestSettings).Frequencies;
								// The point is added to the averager only when gain averaging is
								// in use; average, min and max for both traces are read back in
								// either case.
								if (mAverageGain.GainInUse) {
									mAverageGain.SetArrayActLine(mk.Real, mk.Imag, resultElement.TestPoint);
								}

								// Channle 1
								tmpGainDatasets.AddAverageMeasurement(resultElement.TestPoint,
									mAverageGain.GetAverageTR(0, resultElement.TestPoint),
									mAverageGain.GetAverageTR(1, resultElement.TestPoint),
									mAverageGain.GetMinTR(0, resultElement.TestPoint),
									mAverageGain.GetMaxTR(0, resultElement.TestPoint),
									mAverageGain.GetMinTR(1, resultElement.TestPoint),
									mAverageGain.GetMaxTR(1, resultElement.TestPoint),
									mAverageGain.AverageTypeTr,
									mAverageGain.UseAverageTypes
									);

								// Set ActLine into Result Data Set
								double tmpFreqTmp = (mSettings as BaseSweepTestSettings).Frequencies[resultElement.TestPoint];
								// The corrected mk is stored as the point's raw value, tagged with
								// its frequency.
								ComplexDBTg measVal = new ComplexDBTg(mk.Real, mk.Imag, 0, (tmpFreqTmp));
								tmpGainDatasets.AddMeasurement(resultElement.TestPoint, measVal);
							}

							// Get Impedance
							if (resultElement.MeasTaskType == MeasTaskType.Impedance) {
								Complex mz, mz2;
								// Impedance uses the uncorrected mk: mz = (mk + α·Rr) / (α +
								// mk·Rf) with the internal calibration terms of this point.
								mz = (mk + (mAlphaCal[resultElement.TestPoint] * mRrCal[resultElement.TestPoint])) / (mAlphaCal[resultElement.TestPoint] + (mk * mRfCal[resultElement.TestPoint]));

								// Copy to temp, because KxKal is needed in the next cycle again
								mz2 = new Complex(mz);

								// User impedance calibration, applied with the same formula and
								// its own α, Rr and Rf, takes priority over the probe correction
								// terms.
								if (UserCalibrationData.UseImpedanceCalibration && UserCalibrationData.ImpedanceCalibrationAvailable) {
									// UserCalibration is active and available
									mz = (mz + (UserCalibrationData.GetAlpha(resultElement.TestPoint, mDocRef.SelectedDevice.FrequencySetup.ActualZFreq) * UserCalibrationData.GetRr(resultElement.TestPoint, mDocRef.SelectedDevice.FrequencySetup.ActualZFreq))) / (UserCalibrationData.GetAlpha(resultElement.TestPoint, mDocRef.SelectedDevice.FrequencySetup.ActualZFreq) + (mz * UserCalibrationData.GetRf(resultElement.TestPoint, mDocRef.SelectedDevice.FrequencySetup.ActualZFreq)));
								}
								else if (ProbeCalibrationData.UseImpedanceCalibration && ProbeCalibrationData.ImpedanceCalibrationAvailable) {
									// Probe Calibration is actie and available
									mz = (mz + (mAlphaCor[resultElement.TestPoint] * mRrCor[resultElement.TestPoint])) / (mAlphaCor[resultElement.TestPoint] + (mz * mRfCor[resultElement.TestPoint]));
								}

								//Get value of mz
								Complex mz_temp = 50.0 * (1.0 + mz) / (1.0 - mz);

								// The value averaged and stored is mz_temp = 50·(1 + mz) / (1 −
								// mz) from the line above; for example mz = 0 gives 50 and mz = −1
								// gives 0.
								mAverageImpedance.Frequencies = (mSettings as BaseSweepTestSettings).Frequencies;
								if (mAverageImpedance.ImpedanceInUse) {
									mAverageImpedance.SetArrayActLine(mz_temp.Real, mz_temp.Imag, resultElement.TestPoint);
								}

								// Add to result lists
								tmpImpedanceDatasets.AddAverageMeasurement(resultElement.TestPoint,
									mAverageImpedance.GetAverageTR(0, resultElement.TestPoint),
									mAverageImpedance.GetAverageTR(1, resultElement.TestPoint),
									mAverageImpedance.GetMinTR(0, resultElement.TestPoint),
									mAverageImpedance.GetMaxTR(0, resultElement.TestPoint),
									mAverageImpedance.GetMinTR(1, resultElement.TestPoint),
									mAverageImpedance.GetMaxTR(1, resultElement.TestPoint),
									mAverageImpedance.AverageTypeTr,
									mAverageImpedance.UseAverageTypes
									);
								double tmpFreqTmp = (mSettings as BaseSweepTestSettings).Frequencies[resultElement.TestPoint];
								ComplexDBTg measVal = new ComplexDBTg(mz_temp.Real, mz_temp.Imag, 0, (tmpFreqTmp));
								// add Measurement result

								tmpImpedanceDatasets.AddMeasurement(resultElement.TestPoint, measVal);
							}

							// Set for each processed element, so after the loop they hold the
							// batch's last point and type for resuming.
							mLastReceivedTestPoint = resultElement.TestPoint;
							mLastReceivedMeasTaskType = resultElement.MeasTaskType;

						} // foreach (ResultElement resultElement in mResultList)
						}

						// Trigger the event so that the application loads the results into its objects
						if (tmpGainDatasets != null) {
							// Gain and impedance packages are fired separately, gain first, and
							// only when the batch contained that type.
							int tmpSize = tmpGainDatasets.Size;
							FireOnNewResults(tmpGainDatasets);
						}
						if (tmpImpedanceDatasets != null) {
							int tmpSize = tmpImpedanceDatasets.Size;
							FireOnNewResults(tmpImpedanceDatasets);
						}
					} // if IgnoreResults == false
				}
				catch (IndexOutOfRangeException e) {
					// Array and list index errors are traced and the batch is dropped; the task
					// type below is still updated.
					Trace.WriteLine("BaseSweepTest.ThreadSafeEval: exception occured: " + e.Message);
				}
				catch (ArgumentOutOfRangeException e) {
					Trace.WriteLine("BaseSweepTest.ThreadSafeEval: exception occured: " + e.Message);
				}
			} // if (mMeasTaskHandler.EvalSampleBuffer(sampleAmount, m_resultList, true))

			// Recorded from the raw list even when results were ignored, unlike
			// mLastReceivedMeasTaskType.
			if (mResultList.Count > 0) {
				LastReceivedTaskType = mResultList[mResultList.Count - 1].MeasTaskType;
			}

			// Returns 1 on every path that gets past the null check.
			return 1;
		} // ThreadSafeEval

		/// <summary>
		/// Base implementation
		/// </summary>
		public override void OnNewResults(object obj) {
			// Completion is only tracked in a single measurement whose final pass has started.
			base.OnNewResults(obj);
			// Packages can arrive in pieces, so completion is judged by where the last piece ends.
			if (SingleMeasurement && mSendLastCommand) {
				// obj is not one huge package object but only a part of it
				TestResults.ResultPackage package = obj as TestResults.ResultPackage;
				if (package != null) {
					if ((mSettings as BaseSweepTestSettings).TaskType == MeasTaskType.Both && package.TaskType == MeasTaskType.Gain) {
						return;
					}
					// Example: FrequencyCount = 100, a package with StartIndex 90 and Size 10
					// answers through point 100 and completes the measurement. In a Both sweep
					// gain packages are skipped above, so only the impedance pass can finish it.
					int answeredTestPoints = package.StartIndex + package.Size;
					// SingleMeasurementCompleted prevents the finish handler from running twice
					// for the same measurement.
					if (answeredTestPoints == (mSettings as BaseSweepTestSettings).FrequencyCount && !SingleMeasurementCompleted) {
						if ((mFormRef as Form).Owner != null) {
							mFormRef.ImmediatelyUpdateUI(false);
						}
						// The UI is refreshed first, only when the form has an owner; then the
						// flag is set and the finish handler runs.
						mSingleMeasurementCompleted = true;

						OnSingleMeasurementFinishedHandler();
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Update methods for Averages
		/// </summary>
		/// <param name="depth"></param>
		/// <param name="depthIsInfinity"></param>
		public override void SetAVGSettings(int depth, bool depthIsInfinity, AVGType typeTR1, AVGType typeTR2, bool resetAVGArray) {
			(Settings as BaseSweepTestSettings).setAverageMode(depth, depthIsInfinity, typeTR1, typeTR2, resetAVGArray);
		}

		/// <summary>
		/// Delegates to the sweep settings, which also own the average mode setters.
		/// </summary>
		public override bool GetAVGInUse() {
			return (Settings as BaseSweepTestSettings).GetAVGInUse();
		}

		/// <summary>
		/// Turns averaging on or off per trace through the sweep settings.
		/// </summary>
		public override void SetAVGSettingsAverageMode(bool tr1On, bool tr2On) {
			(Settings as BaseSweepTestSettings).setAverageModeOnOff(tr1On, tr2On);
		}

		#region PhaseMargin
		#endregion
	}
}
