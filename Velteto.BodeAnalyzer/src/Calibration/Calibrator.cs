/*
 * Runs calibration measurements on a connected analyzer and stores the resulting correction values
 * in the document's calibration data. A public entry point (InternalCalibration,
 * ExternalCalibration or ExecuteCalibration) picks a frequency list and a CalibratorCalType.
 * StartCalibration then configures the device, opens an engine and starts a sender thread, while
 * the calling thread blocks on mCalFinished. Engine callbacks (OnSamplesReady, OnCorruptData,
 * OnWriteContinue) run on other threads. They pull samples into the shared buffer and hand them to
 * WorkCalibration or its variants, which store results and set mCalFinished after the last point.
 * Error and abort state is shared across these threads under mSync, and flagging an error also
 * releases the waiting thread.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Engine;
using Velteto.BodeAnalyzer.Forms;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI.Globalization;
using System.Threading;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;
using System.Timers;
#endregion

namespace Velteto.BodeAnalyzer.Calibration
{
    /// <summary>
    /// The class <see cref="Calibrator"/> manages the procedure of measuring a postulated signal depending on
    /// the character of the component in question.
    /// </summary>
    public partial class Calibrator : GlobalizedObject, IAutomatedObject
    {

        #region Enumerations

        /// <summary>
        /// Selects a non-linear calibration variant; mCalType starts at Default.
        /// </summary>
        private enum NonLinearCalType
        {
            Spectrum,
            Harmonics,
            Default
        }

        #endregion

        #region Constants

        /// <summary>
        /// Default calibration window of 1 Hz to 50 GHz; StartCalibration(frequencies, type) passes
        /// it, so any frequency in that span is measured.
        /// </summary>
        public const double FULL_RANGE_CAL_START_FREQUENCY = 1.0;

        public const double FULL_RANGE_CAL_STOP_FREQUENCY = 50000000000.0;

        /// <summary>
        /// Band of 5 kHz to 22.7 kHz that ExternalCalibration measures twice more after the
        /// full-range pass, each time with another ZFrequency.
        /// </summary>
        public const double RF_AF_SWITCH_START_FREQUENCY = 5000;

        public const double RF_AF_SWITCH_STOP_FREQUENCY = 22700;

        #endregion
        #region Private Fields

        /// <summary>
        /// Last automation wrapper handed out by AutomationObject for a user calibration;
        /// DetachAutomation detaches and clears it.
        /// </summary>
        private IAutomationObject mAutomationUserCalibrator;

        /// <summary>
        /// Last automation wrapper handed out by AutomationObject for any other calibration type;
        /// DetachAutomation detaches and clears it.
        /// </summary>
        private IAutomationObject mAutomationProbeCalibrator;

        /// <summary>
        /// Stored by SetAutoCalType and passed into each wrapper AutomationObject builds.
        /// </summary>
        private MeasurementType mAutoMeasType;

        private ConnectionSetup mConnectionSetupSwitch;

        private CalibrationType mAutoCalType = CalibrationType.ProbeCalibration;

        /// <summary>
        /// When true, InternalCalibration measures even if stored data is available;
        /// InternalCalibration clears it again in its finally block, so it applies to one call.
        /// </summary>
        private bool mForceInternalCalibration;

        private BaseTestForm mAutoTestForm;

        /// <summary>
        /// True while the current run is one of the internal gain or impedance types. It turns off
        /// automatic Z-frequency selection and changes the timeout rule, where WorkCalibration
        /// stores results and whether ThreadWork takes the level from the selected test.
        /// </summary>
        private bool mInternal;

        /// <summary>
        /// Set by StartCalibration for External and Broadband runs so AutoZFrequency returns false
        /// and the ZFrequency passed in stays in use; cleared again when the run ends.
        /// </summary>
        private bool mForceNotUsingAutoZFrequency;

        /// <summary>
        /// Inclusive frequency window of the current run; its bounds may come in either order
        /// because every check uses Math.Min and Math.Max. ThreadWork sends only frequencies inside
        /// it, and WorkCalibration ends the run at the last one inside.
        /// </summary>
        private double mFrequencyStartCalibrating = FULL_RANGE_CAL_START_FREQUENCY;

        private double mFrequencyEndCalibrating = FULL_RANGE_CAL_STOP_FREQUENCY;

        private NonLinearCalType mCalType = NonLinearCalType.Default;

        private int mDevId;

        /// <summary>
        /// Index into mFrequencies of the latest result handled by WorkCalibration; reset to 0 at
        /// each run start.
        /// </summary>
        private int mActTestPoint;

        /// <summary>
        /// Sends the measurement commands and evaluates the sample buffer; InitDriver gives it the
        /// engine and CloseDriver takes it away again.
        /// </summary>
        private MeasTaskHandler mTaskHandler;

        /// <summary>
        /// Filled by mTaskHandler.EvalSampleBuffer and walked in WorkCalibration.
        /// </summary>
        private List<ResultElement> mResults;

        private BodeDoc mRefDoc;

        private IBode100 mBodeEngine;

        private DeviceSetup mDeviceSetup;

        private DeviceCommandSetup mCommandSetup;

        private FrequencySetup mFreqSetup;

        /// <summary>
        /// Set by StartCalibration after the sender thread starts and again whenever the engine
        /// reports free write buffer space. ThreadWork waits on it before sending, and the task
        /// handler received it in the constructor. As a ManualResetEvent it stays set once set.
        /// </summary>
        private ManualResetEvent mStartSendingSignal;

        /// <summary>
        /// Auto-reset event the run-owning thread waits on in StartCalibration. It is set by the
        /// last in-range result in WorkCalibration, by every assignment of true to
        /// ErrorDuringCalibration, by AbortCalibration and by corrupt data.
        /// SignallingCalibrationStarted clears a leftover signal before each run.
        /// </summary>
        private AutoResetEvent mCalFinished;

        /// <summary>
        /// Calibration type of the current run; it selects the device setup, the table
        /// WorkCalibration writes and which Work method OnSamplesReady calls.
        /// </summary>
        private CalibratorCalType mType;

        /// <summary>
        /// Gain or Impedance, chosen in StartCalibration and passed into every MeasTask that
        /// ThreadWork builds.
        /// </summary>
        private MeasTaskType mCurrentMeasTaskType;

        private int mSampleCount;

        /// <summary>
        /// Fixed buffer that OnSamplesReady fills from index 0 for each sample block.
        /// </summary>
        private Sample[] mSampleBuffer;

        private double[] mFrequencies;

        /// <summary>
        /// Latest per-point value computed in WorkCalibration from the ratio of channel 2 to
        /// channel 1.
        /// </summary>
        private Complex mk;

        private Thread mSenderThread;

        /// <summary>
        /// Error state shared by the calling, sender, engine-callback and watchdog threads; the
        /// properties read and write it under mSync.
        /// </summary>
        private bool mErrorDuringCalibration;

        /// <summary>
        /// Set by AbortCalibration so ExecuteCalibration starts no further retries; cleared at the
        /// start of ExternalCalibration and InternalCalibration.
        /// </summary>
        private bool mAbortCalibration;

        private string mErrorDuringCalibrationDescription;

        /// <summary>
        /// Target of External results, taken from the selected test in StartCalibration; it stays
        /// null until such a run has started, which CopyCalFrom and WriteImpCalData depend on.
        /// </summary>
        private IUserCalibrationData mUserCalibrationData;

        /// <summary>
        /// Target of Broadband results, taken from the selected test's probe calibration data in
        /// StartCalibration.
        /// </summary>
        private IBroadbandCalibrationData mBroadbandCalibrationData;

        private double mCh1;

        private double mCh2;

        private LevelSetup mLevelSetup;

        /// <summary>
        /// Progress sink set by ExternalCalibration; Calibrator_OnWorkingOnCalibrationPoint reports
        /// to it.
        /// </summary>
        private IProgressCallback mProgressCallback;

        /// <summary>
        /// Steps already used by earlier passes of ExternalCalibration, added to each pass's test
        /// point when progress is reported.
        /// </summary>
        private int mProgressBarOffset;

        /// <summary>
        /// Running percentage for the internal calibration progress bar, advanced by
        /// ProgressStepInternalCal.
        /// </summary>
        private int mCurrentProgressStep;

        /// <summary>
        /// Created by StartWatchingProgress and dropped by StopWatchingProgress, so each run gets
        /// its own watchdog.
        /// </summary>
        private CalibratorWatchDog mCalibratorWatchdog;

        private delegate void OnWorkingOnCalibrationPointDelegate(int workingOnPoint);

        /// <summary>
        /// Guards the error and abort fields. Monitor locks are re-entrant, so the description
        /// setter can call the ErrorDuringCalibration setter while it holds the lock.
        /// </summary>
        private object mSync = new object();


        #endregion

        #region Events

        public event OnOverloadDelegate OnCH1Overload;

        public event OnOverloadDelegate OnCH2Overload;

        /// <summary>
        /// Raised once per evaluated result in WorkCalibration; StartWatchingProgress and
        /// StopWatchingProgress attach and detach the progress handler around each run.
        /// </summary>
        private event OnWorkingOnCalibrationPointDelegate OnWorkingOnCalibrationPoint;

        /// <summary>
        /// Re-raises a channel 1 overload; the constructor subscribes Calibrator_OnCH1Overload to
        /// the public event, so the handler list always includes that handler, which marks the run
        /// as failed.
        /// </summary>
        private void FireOnOverloadCH1(double overloadValue)
        {
            if (OnCH1Overload != null)
            {
                OnCH1Overload(overloadValue);
            }
        }

        private void FireOnOverloadCH2(double overloadValue)
        {
            if (OnCH2Overload != null)
            {
                OnCH2Overload(overloadValue);
            }
        }

        private void FireOnWorkingOnCalibrationPoint(int workingOnPoint)
        {
            if (OnWorkingOnCalibrationPoint != null)
            {
                OnWorkingOnCalibrationPoint(workingOnPoint);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the device, command and frequency setups on the document's calibration data and
        /// routes the task handler's overload events through this object. The device id starts at
        /// -1, so StartCalibration refuses to run until DevId is set.
        /// </summary>
        public Calibrator(BodeDoc doc)
            : base(null, "BodeMidLayer.Measurement.Calibration")
        {
            mDevId = -1;
            mActTestPoint = 0;
            mRefDoc = doc;
            ErrorDuringCalibration = false;
            mInternal = false;
            mDeviceSetup = new DeviceSetup(mRefDoc);
            mCommandSetup = new DeviceCommandSetup(mDeviceSetup, mRefDoc.CalibrationData);
            mFreqSetup = new FrequencySetup(mDeviceSetup, mCommandSetup.Command, mRefDoc.CalibrationData);
            mStartSendingSignal = new ManualResetEvent(false);
            mCalFinished = new AutoResetEvent(false);

            // Allocated before mTaskHandler is built because the handler receives the array by
            // ref.
            mSampleBuffer = new Sample[4480];

            mTaskHandler = new MeasTaskHandler(doc, mCommandSetup.Command, ref mSampleBuffer, mStartSendingSignal, mRefDoc.CalibrationData, false);
            // Task handler overloads go to OnOverloadCH1 and OnOverloadCH2, which re-raise them on
            // this object's public events for both outside subscribers and the handlers below.
            mTaskHandler.OnCH1Overload += new OnOverloadDelegate(OnOverloadCH1);
            mTaskHandler.OnCH2Overload += new OnOverloadDelegate(OnOverloadCH2);

            mResults = new List<ResultElement>();

            // The calibrator listens to its own overload events, so an overload above 1 flags an
            // error and releases the waiting run.
            this.OnCH1Overload += new OnOverloadDelegate(Calibrator_OnCH1Overload);
            OnCH2Overload += new OnOverloadDelegate(Calibrator_OnCH2Overload);

            mFreqSetup.K1 = 1;
            mFreqSetup.K2 = 0;

            this.mLevelSetup = new LevelSetup();

        }

        /// <summary>
        /// Treats a channel 2 overload value above 1 as a calibration error and ignores values of 1
        /// or less. Setting ErrorDuringCalibration also sets mCalFinished, so a waiting
        /// StartCalibration returns at once.
        /// </summary>
        void Calibrator_OnCH2Overload(double overloadValue)
        {
            if (overloadValue > 1)
            {
                int channel = 2;
                this.ErrorDuringCalibration = true;
                // The resource text is formatted with the channel number as its argument.
                ErrorDuringCalibrationDescription = string.Format(Resources.CalibrationErrorCalOverload + " ", channel);
            }
        }

        void Calibrator_OnCH1Overload(double overloadValue)
        {
            if (overloadValue > 1)
            {
                int channel = 1;
                this.ErrorDuringCalibration = true;
                ErrorDuringCalibrationDescription = string.Format(Resources.CalibrationErrorCalOverload + " ", channel);
            }
        }

        #endregion Constructor

        #region Destructor
        /// <summary>
        /// Finalizes an instance of the <see cref="Calibrator"/> class.
        /// </summary>
        ~Calibrator()
        {
        }
        #endregion

        /// <summary>
        /// Stores what AutomationObject needs; call it before reading AutomationObject, since the
        /// getter passes these values into a new wrapper.
        /// </summary>
        public void SetAutoCalType(CalibrationType type,
                MeasurementType measType,
                BaseTestForm testForm,
                ConnectionSetup connectionSetupSwitch)
        {
            mAutoCalType = type;
            mAutoMeasType = measType;
            mAutoTestForm = testForm;
            mConnectionSetupSwitch = connectionSetupSwitch;
        }

        /// <summary>
        /// Each read builds a new Automation.Calibration for the selected test form and replaces
        /// the stored wrapper of the same kind; UserCalibration gives a user wrapper, and any other
        /// type gives a probe wrapper.
        /// </summary>
        public IAutomationObject AutomationObject
        {
            get
            {
                if (mAutoCalType == CalibrationType.UserCalibration)
                {
                    mAutomationUserCalibrator = new Automation.Calibration(mRefDoc.TestForms[mRefDoc.SelectedTestIdx],
                         this,
                        CalibrationType.UserCalibration, mAutoMeasType, mConnectionSetupSwitch);
                    return mAutomationUserCalibrator;
                }

                mAutomationProbeCalibrator = new Automation.Calibration(mRefDoc.TestForms[mRefDoc.SelectedTestIdx],
                    this,
                   CalibrationType.ProbeCalibration, mAutoMeasType, mConnectionSetupSwitch);
                return mAutomationProbeCalibrator;
            }
        }

        /// <summary>
        /// Detaches and clears both stored wrappers and skips a wrapper that was never created.
        /// </summary>
        public void DetachAutomation()
        {
            if (mAutomationUserCalibrator != null)
            {
                mAutomationUserCalibrator.Detach();
                mAutomationUserCalibrator = null;
            }
            if (mAutomationProbeCalibrator != null)
            {
                mAutomationProbeCalibrator.Detach();
                mAutomationProbeCalibrator = null;
            }
        }

        public bool UseIntegrationMethod
        {
            get
            {
                return mFreqSetup.UseIntegrationMethod;
            }
        }

        public bool ForceInternalCalibration
        {
            get
            {
                return mForceInternalCalibration;
            }
            set
            {
                mForceInternalCalibration = value;
            }
        }

        public FrequencySetup FreqSetup
        {
            get
            {
                return mFreqSetup;
            }
        }

        public BodeDoc Document
        {
            get
            {
                return mRefDoc;
            }
        }

        public int DevId
        {
            get { return mDevId; }
            set { mDevId = value; }
        }

        public DeviceSetup MeasurementSetup
        {
            get { return mDeviceSetup; }
        }

        public DeviceSetup DeviceSetup
        {
            get { return mDeviceSetup; }
        }

        /// <summary>
        /// Read from the document's selected test on every call, so the result follows changes in
        /// test selection.
        /// </summary>
        public BaseCalibrationData UserCalibration
        {
            get
            {
                return Document.SelectedTest.UserCalibration;
            }
        }

        public BaseCalibrationData ProbeCalibration
        {
            get
            {
                return Document.SelectedTest.ProbeCalibration;
            }
        }

        /// <summary>
        /// Returns the form stored by SetAutoCalType only while the document is in automation mode;
        /// otherwise null.
        /// </summary>
        public BaseTestForm AutoTestForm
        {
            get
            {
                if (Document.Automation)
                {
                    return mAutoTestForm;
                }
                return null;
            }
        }
        
        /// <summary>
        /// Gets the error during calibration description.
        /// </summary>
        /// <value>The error during calibration description.</value>
        public string ErrorDuringCalibrationDescription
        {
            get
            {
                // Returns an empty string whenever no error is flagged, even if a description was
                // stored.
                string result = string.Empty;
                lock (mSync)
                {
                    result = string.Empty;
                    if (mErrorDuringCalibration)
                    {
                        result = mErrorDuringCalibrationDescription;
                    }
                }
                return result;
            }
            set
            {
                // A non-empty value also flags the error, which sets mCalFinished; an empty value
                // changes only the text and leaves the flag as it is.
                lock (mSync)
                {
                    mErrorDuringCalibrationDescription = value;
                    if (!value.IsEmpty())
                    {
                        ErrorDuringCalibration = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an error occurred during calibration.
        /// </summary>
        public bool ErrorDuringCalibration
        {
            get
            {
                lock (mSync)
                {
                    return mErrorDuringCalibration;
                }
            }
            set
            {
                // Setting true wakes the thread waiting in StartCalibration through mCalFinished.
                // Setting false clears any stored description, so callers reset the flag before
                // writing new text, as InternalCalibration does.
                lock (mSync)
                {
                    mErrorDuringCalibration = value;
                    if (mErrorDuringCalibration)
                    {
                        mCalFinished.Set();
                    }
                    if (!mErrorDuringCalibration)
                    {
                        mErrorDuringCalibrationDescription = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [internal calibration data available].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [internal calibration data available]; otherwise, <c>false</c>.
        /// </value>
        public bool InternalCalibrationDataAvailable
        {
            get
            {
                // True only with calibration data, an internal gain table and a device id other
                // than -1; any exception while reading these is logged and gives false.
                try
                {
                    if ((CalibrationData != null) &&
                        (CalibrationData.InternalGainCalibration != null) &&
                       (DevId != -1))
                        return true;
                    return false;
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Calibrator: Error evaluating internal calibration state: " + e.Message);
                    return false;
                }
            }
        }

        public bool CopyCalFrom(ZFrequency zf, CalibratorCalType calType)
        {
            // Picks the target by the enum name's prefix: External types go to the user
            // calibration data, Broadband types to the broadband data, and all others return
            // false. A target still null because no run has set it, or any other exception, also
            // gives false.
            try
            {
                if (calType.ToString().StartsWith("External"))
                {
                    return mUserCalibrationData.InitCalibrationValues(zf, calType);
                }
                if (calType.ToString().StartsWith("Broadband"))
                {
                    return mBroadbandCalibrationData.InitCalibrationValues(zf, calType);
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void WriteImpCalData(string filePath)
        {
            // Does nothing until a user calibration run has set mUserCalibrationData.
            if (mUserCalibrationData != null)
            {
                this.mUserCalibrationData.WriteImpCalData(filePath);
            }
        }


        #region Properties

        /// <summary>
        /// Gets the calibration data.
        /// </summary>
        /// <value>The calibration data.</value>
        public CalibrationData CalibrationData
        {
            get
            {
                return mRefDoc.CalibrationData;
            }
        }

        /// <summary>
        /// Gets the actual test point.
        /// </summary>
        /// <value>The actual test point.</value>
        public int ActualTestPoint
        {
            get
            {
                return mActTestPoint;
            }
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Called when [overload CH1].
        /// </summary>
        /// <param name="overloadValue">The overload value.</param>
        private void OnOverloadCH1(double overloadValue)
        {
            FireOnOverloadCH1(overloadValue);
        }

        /// <summary>
        /// Called when [overload CH2].
        /// </summary>
        /// <param name="overloadValue">The overload value.</param>
        private void OnOverloadCH2(double overloadValue)
        {
            FireOnOverloadCH2(overloadValue);
        }

        /// <summary>
        /// Called when [samples ready].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Velteto.BodeAnalyzer.Engine.SamplesReadyEventArgs"/> instance containing the event data.</param>
        private void OnSamplesReady(object sender, SamplesReadyEventArgs e)
        {
            // Runs on the engine's callback thread. It copies e.SampleCount samples from the
            // engine into mSampleBuffer from index 0, then calls the Work method matching mType.
            bool first = true;
            // Passed to WorkCalibration as its debug argument; it becomes 210 once a sample with
            // command number 210 appears in the block.
            int debugSpectrumSample = -1;

            if (mSampleBuffer != null)
            {
                for (int i = 0; i < e.SampleCount; i++)
                {
                    try
                    {
                        mSampleBuffer[i] = mBodeEngine.GetNextSample;
                        if (mSampleBuffer[i].CommandNumber == 210)
                        {
                            if (first)
                            {
                                first = false;
                                debugSpectrumSample = 210;
                            }
                        }
                    }
                    catch (InvalidOperationException e1)
                    {
                        Trace.WriteLine(e1);
                        // Repeats the same index so the slot is filled by the next successful
                        // read.
                        i--;
                    }
                }
                // WorkCalibration passes this count to EvalSampleBuffer so only the entries of
                // this block are evaluated.
                mSampleCount = e.SampleCount;

                switch (mType)
                {
                    case CalibratorCalType.NonLinearMeasurement:
                        WorkNonLinearCalibration();
                        break;
                    case CalibratorCalType.IntegrationMethod:
                        WorkIntMethodCalibration();
                        break;
                    default:
                        WorkCalibration(debugSpectrumSample);
                        break;
                }
            }
        }

        /// <summary>
        /// Called when [corrupt data].
        /// </summary>
        /// <param name="senderm">The senderm.</param>
        /// <param name="e">The <see cref="Velteto.BodeAnalyzer.Engine.CorruptSampleBlockEventArgs"/> instance containing the event data.</param>
        private void OnCorruptData(object senderm, CorruptSampleBlockEventArgs e)
        {
            // A non-empty text flags the error through the description setter; mCalFinished is set
            // in any case so the waiting run ends.
            ErrorDuringCalibrationDescription = e.ToString();
            mCalFinished.Set();
        }

        /// <summary>
        /// Aborts the calibration.
        /// </summary>
        public void AbortCalibration()
        {
            // Flags error and abort under the lock and wakes the waiting run. The abort flag stops
            // ExecuteCalibration from starting another retry, and the error flag makes ThreadWork
            // stop at its next frequency.
            lock (mSync)
            {
                mErrorDuringCalibration = true;
                ErrorDuringCalibrationDescription = Resources.CalibrationErrorCalAborted;
                mAbortCalibration = true;
                mCalFinished.Set();
                mTaskHandler.DebugCounter = -1;
            }
        }

        /// <summary>
        /// Called when [write continue].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnWriteContinue(object sender, EventArgs e)
        {
            // Releases mStartSendingSignal whenever the engine reports free write buffer space.
            mStartSendingSignal.Set();
        }

        #endregion Event Handler

        /// <summary>
        /// Closes the driver.
        /// </summary>
        /// <param name="devId">The dev id.</param>
        private void CloseDriver(int devId)
        {
            // Unsubscribes from the engine first so its callbacks stop reaching this calibrator,
            // resets its commands, detaches it from the task handler and then disposes it; without
            // an open engine nothing happens.
            if (mBodeEngine != null)
            {
                mBodeEngine.OnCorruptSampleBlockHandler -= new EventHandler<CorruptSampleBlockEventArgs>(OnCorruptData);
                mBodeEngine.OnSamplesReadyHandler -= new EventHandler<SamplesReadyEventArgs>(OnSamplesReady);
                mBodeEngine.OnWriteBufferAvailableHandler -= new EventHandler(OnWriteContinue);
                mBodeEngine.CommandReset();
                mTaskHandler.BodeEngine = null;
                mBodeEngine.Dispose();
                mBodeEngine = null;
            }
        }

        private void SignallingCalibrationStarted()
        {
            // Clears a leftover signal from an earlier run so the next WaitOne waits for this run.
            mCalFinished.Reset();
        }

        private void SignallingCalibrationFinished()
        {
            // Releases the thread waiting in StartCalibration.
            mCalFinished.Set();
        }

        /// <summary>
        /// Inits the driver.
        /// </summary>
        /// <param name="devId">The dev id.</param>
        private void InitDriver(int devId)
        {
            // Prepares a fresh engine for one run. The task handler is reset and given the engine,
            // and the engine's events are hooked, before the frequency and command setups are
            // initialised and the engine's command and data resets are sent.
            mFreqSetup.MaxStopFrequency = mDeviceSetup.FreqStop;
            mTaskHandler.Reset();
            mSampleBuffer.Initialize();
            mBodeEngine = new Bode100Engine(devId, true);
            mBodeEngine.OnCorruptSampleBlockHandler += new EventHandler<CorruptSampleBlockEventArgs>(OnCorruptData);
            mBodeEngine.OnSamplesReadyHandler += new EventHandler<SamplesReadyEventArgs>(OnSamplesReady);
            mBodeEngine.OnWriteBufferAvailableHandler += new EventHandler(OnWriteContinue);
            mTaskHandler.BodeEngine = mBodeEngine;
            // Uses automatic Z-frequency selection unless the run is internal or a ZFrequency was
            // forced.
            SetTestParametersLinearMeas(AutoZFrequency);
            mCommandSetup.InitCommandSetup();
            mBodeEngine.CommandReset();
            mBodeEngine.DataReset();
        }

        private bool AutoZFrequency
        {
            get
            {
                if (mForceNotUsingAutoZFrequency)
                    return false;
                if (mInternal)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Updates the selective frequency for a sweep measurement, with or without automatic
        /// Z-frequency; ThreadWork calls it for each frequency it sends.
        /// </summary>
        private void SetTestParametersLinearMeas(bool autoZF)
        {
            mFreqSetup.ChangeSelectiveFrequency(autoZF, MeasurementType.Sweep);
        }

        private void SetTestParametersNonLinearMeas(bool autoZF)
        {
            mFreqSetup.ChangeSelectiveFrequency(autoZF, MeasurementType.Harmonics);
        }

        private void SetTestParametersNonLinearMeasSpectrum(bool autoZF)
        {
            mFreqSetup.ChangeSelectiveFrequency(autoZF, MeasurementType.LFSpectrum);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is calibration aborted.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is calibration aborted; otherwise, <c>false</c>.
        /// </value>
        private bool IsCalibrationAborted
        {
            get { lock (mSync) return mAbortCalibration; }
        }

        /// <summary>
        /// Starts the calibration.
        /// </summary>
        /// <param name="freqs">The freqs.</param>
        /// <param name="type">The type.</param>
        private bool ExecuteCalibration(double[] freqs, CalibratorCalType type)
        {
            // Tries StartCalibration up to three times with the device's default Z-frequency over
            // the full range. It stops at the first success or once an abort is flagged and
            // returns false if no attempt succeeds.
            for (int count = 0; count < 3; count++)
            {
                if (IsCalibrationAborted) break;
                if (StartCalibration(freqs, type)) return true;
            }
            return false;
        }


        /// <summary>
        /// Same retry rule with a given ZFrequency and frequency window. Each attempt clears the
        /// error flag when it starts, so only the last attempt's error remains.
        /// </summary>
        public bool ExecuteCalibration(double[] freqs, CalibratorCalType type, ZFrequency zfFreq,
            double startFreq, double stopFreq)
        {
            for (int count = 0; count < 3; count++)
            {
                if (IsCalibrationAborted) break;
                if (StartCalibration(freqs, type, zfFreq, startFreq, stopFreq)) return true;
            }
            return false;
        }

        /// <summary>
        /// Starts the external calibration.
        /// </summary>
        /// <param name="freqs">The freqs.</param>
        /// <param name="calType">Type of the cal.</param>
        /// <param name="progressCallback">The progress callback.</param>
        public void ExternalCalibration(double[] freqs, CalibratorCalType calType, object progressCallback)
        {
            try
            {
                // All work, including every calibration pass, happens only when progressCallback
                // is an IProgressCallback; any other object, or null, returns without measuring.
                mProgressCallback = progressCallback as IProgressCallback;
                if (mProgressCallback != null)
                {
                    int fullRangeCalFreqsCount = FrequenciesWithinRange(freqs, FULL_RANGE_CAL_START_FREQUENCY,
                        FULL_RANGE_CAL_STOP_FREQUENCY);
                    int RFAFSwitchCalFreqsCount = FrequenciesWithinRange(freqs, RF_AF_SWITCH_START_FREQUENCY,
                        RF_AF_SWITCH_STOP_FREQUENCY);
                    // Three passes share one progress bar: the full-range pass counts every
                    // frequency in range, and each of the two switch-band passes counts its
                    // frequencies again. Example: 10, 1000, 10000, 20000 and 100000 Hz give 5 + 2
                    // * 2 = 9 steps.
                    int totalCalibrationPoints = fullRangeCalFreqsCount + 2 * RFAFSwitchCalFreqsCount;
                    mProgressBarOffset = 0;
                    mProgressCallback.Begin(0, totalCalibrationPoints);
                    ErrorDuringCalibration = false;
                    mAbortCalibration = false;
                    bool result = false;
                    // Needs a frequency list and a device id; without them the method returns with
                    // no measurement and no error.
                    if ((freqs != null) && (mDevId > -1))
                    {
                        // Builds the Z-frequency order: the one matching the device bandwidth
                        // first, then every other ZFrequency value in enum order without repeats.
                        ZFrequency zfGivenByDevice = FrequencySetup.GetZFrequency(this.mDeviceSetup.Bandwidth);
                        List<ZFrequency> measAlgos = new List<ZFrequency>();
                        measAlgos.Add(zfGivenByDevice);
                        foreach (ZFrequency z in Enum.GetValues(typeof (ZFrequency)))
                        {
                            if (!measAlgos.Contains(z))
                            {
                                measAlgos.Add(z);
                            }
                        }
                        // First pass covers the full range with the device's own Z-frequency.
                        result = ExecuteCalibration(freqs, calType, measAlgos[0], FULL_RANGE_CAL_START_FREQUENCY,
                            FULL_RANGE_CAL_STOP_FREQUENCY);
                        if ((mProgressCallback != null) && mProgressCallback.IsAborting)
                        {
                            Trace.WriteLine("Execute Calibration (" + calType.ToString() + ") was Aborted");
                            return;
                        }
                        if (result)
                        {

                            // Runs InitCalibrationValues for the first Z-frequency before the
                            // switch band is measured again; its return value is ignored.
                            CopyCalFrom(measAlgos[0], calType);
                            // Moves the progress offset past the first pass's steps so later
                            // passes continue the same bar.
                            mProgressBarOffset = mProgressBarOffset + fullRangeCalFreqsCount;

                            // The second and third passes cover only the 5 kHz to 22.7 kHz band,
                            // each with the next Z-frequency in measAlgos; a failed pass skips the
                            // ones after it.
                            result &= ExecuteCalibration(freqs, calType, measAlgos[1], RF_AF_SWITCH_START_FREQUENCY, RF_AF_SWITCH_STOP_FREQUENCY);
                            if ((mProgressCallback != null) && mProgressCallback.IsAborting)
                            {
                                Trace.WriteLine("Execute Calibration (" + calType.ToString() + ") was Aborted");
                                return;
                            }
                            if (result)
                            {
                                mProgressBarOffset = mProgressBarOffset + RFAFSwitchCalFreqsCount;
                                result &= ExecuteCalibration(freqs, calType, measAlgos[2], RF_AF_SWITCH_START_FREQUENCY, RF_AF_SWITCH_STOP_FREQUENCY);
                                if ((mProgressCallback != null) && mProgressCallback.IsAborting)
                                {
                                    Trace.WriteLine("Execute Calibration (" + calType.ToString() + ") was Aborted");
                                    return;
                                }
                                Trace.WriteLine("Execute Calibration (" + calType.ToString() + ") was OK");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is recorded as the error description, which also flags the error.
                ErrorDuringCalibrationDescription = e.Message;
                Trace.WriteLine("Exception occured in Calibrator.ExternalCalibration: " + e.Message);
            }
        }

        private void StartWatchingProgress()
        {
            // Hooks progress reporting and starts the watchdog with a 30000 ms interval; the
            // watchdog is kept across calls until StopWatchingProgress clears it.
            OnWorkingOnCalibrationPoint += new OnWorkingOnCalibrationPointDelegate(Calibrator_OnWorkingOnCalibrationPoint);
            if (mCalibratorWatchdog == null)
                mCalibratorWatchdog = new CalibratorWatchDog(this, 30000);
            mCalibratorWatchdog.OnSignallingTimeout += new CalibratorWatchDog.OnSignallingTimeoutDelegate(CalibratorWatchdog_OnSignallingTimeout);
            mCalibratorWatchdog.StartWatching(30000);
        }

        private void StopWatchingProgress()
        {
            // Removes the progress handler and timeout subscription and drops the watchdog, so the
            // next run creates a fresh one and handlers do not pile up.
            OnWorkingOnCalibrationPoint -= new OnWorkingOnCalibrationPointDelegate(Calibrator_OnWorkingOnCalibrationPoint);
            if (mCalibratorWatchdog != null)
            {
                mCalibratorWatchdog.StopWatching();
                mCalibratorWatchdog.OnSignallingTimeout -= new CalibratorWatchDog.OnSignallingTimeoutDelegate(CalibratorWatchdog_OnSignallingTimeout);
            }
            mCalibratorWatchdog = null;
        }

        private void CalibratorWatchdog_OnSignallingTimeout()
        {
            // Flags the error, which sets mCalFinished and ends the wait in StartCalibration, then
            // stores the timeout text.
            ErrorDuringCalibration = true;
            ErrorDuringCalibrationDescription = Resources.CalibrationTimeout;
        }

        private void Calibrator_OnWorkingOnCalibrationPoint(int workingOnPoint)
        {
            // Turns the zero-based test point into a one-based step and adds the offset of earlier
            // passes; point 0 with an offset of 5 reports step 6. Ignored when no progress
            // callback is set.
            if (mProgressCallback != null)
            {
                workingOnPoint++;
                int currentPoint = workingOnPoint + mProgressBarOffset;
                mProgressCallback.StepTo(currentPoint);
            }
        }

        private void ProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        private int ProgressStepInternalCal(bool initFirst)
        {
            // Advances the internal calibration percentage by a fixed step. 100 / 12 is integer
            // division giving 8, and (int)(8 + 0.5) stays 8, so each call adds 8. Twelve steps
            // reach 96, and a thirteenth would reach 104, which is capped at 100. initFirst
            // restarts from 0 before adding.
            int localCounter = 13;
            int progressMaxValue = 100;
            if (initFirst)
            { mCurrentProgressStep = 0; }
            double iColSteps = (progressMaxValue) / (localCounter - 1);
            mCurrentProgressStep = mCurrentProgressStep + (int)(iColSteps + 0.5);
            if (mCurrentProgressStep > progressMaxValue)
                mCurrentProgressStep = progressMaxValue;
            return mCurrentProgressStep;
        }

        private int ProgressStep()
        {
            return ProgressStepInternalCal(false);
        }

        private bool ReadInternalCalibration(IProgressCallback callback)
        {
            // Loads internal calibration from the XML file at FileLocation into the document's
            // internal calibration data, reporting 10% before and 100% after. It returns false on
            // abort or on any exception. Exceptions are recorded as the error description, which
            // also flags the error.
            bool result = false;
            XmlReader rd = null;
            try
            {
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the text in the group box if any
                    callback.SetText(Resources.CalDialogInternalCalibratonFromFileStart);
                    // Set the progress bar to 10%
                    callback.StepTo(10);
                }
                string fileName = mRefDoc.CalibrationData.InternalCalibrationData.FileLocation;
                XmlReaderSettings set = new XmlReaderSettings();
                set.IgnoreComments = true;
                set.IgnoreWhitespace = true;
                rd = XmlReader.Create(fileName, set);
                
                ((ICustomXMLSerializable)mRefDoc.CalibrationData.InternalCalibrationData).LoadFromXML(rd);
                // Closed and cleared here on success, so the finally block closes the reader only
                // when loading threw.
                rd.Close();
                rd = null;
                Thread.Sleep(200);
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the text in the group box if any
                    callback.SetText(Resources.CalDialogInternalCalibratonFromFileFinished);
                    // Set the progress bar to 100%
                    callback.StepTo(100);
                }
                Thread.Sleep(300);
                return true;
            }
            catch (InternalCalibrationData.NotFiniteNumberOrZeroException e)
            {
                // Data rejected as not finite or zero gets its own message.
                this.ErrorDuringCalibrationDescription = Resources.InternalCalReadFileFailedDataCorruption;
                result = false;
                Trace.WriteLine(e);
            }
            catch (Exception e)
            {
                ErrorDuringCalibrationDescription = string.Format(Resources.InternalCalExceptionOccured, e.Message);
                result = false;
            }
            finally
            {
                if (rd != null)
                {
                    rd.Close();
                    rd = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Measures all internal calibration tables in a fixed order. DC parts come first, only for
        /// Bode100 or Bode200 data and with up to three tries. Gain follows at the 1k, 2k and 6k
        /// Z-frequencies, then open, short and load impedance at each of them, each with its own
        /// frequency list. After every step a failure or flagged error calls AbortWork, and the
        /// method returns false once the callback reports IsAborting. With no callback, later steps
        /// still run after a failure and the method returns true; a negative device id returns
        /// false at once.
        /// </summary>
        private bool PerformInternalCalibration(IProgressCallback callback)
        {
            Trace.WriteLine("Performing internal calibration started ....");
            if (callback != null)
            {
                SpecialDoubleConverter cvr = new SpecialDoubleConverter("0.0 ", "Hz", true, true);
                // Fmin and Fmax are formatted as Hz strings for the range text shown to the user.
                string fStopStr = cvr.ConvertToString(double.Parse(CalibrationData.Fmax.ToString()));
                string fStartStr = cvr.ConvertToString(double.Parse(CalibrationData.Fmin.ToString()));
                // Set the text in the group box if any
                callback.SetText(string.Format(Resources.CalDialogInternalCalibratonRange, fStartStr, fStopStr));
            }
            if (mDevId > -1)
            {
                bool result = false;
                bool offPerformed = false;

                Trace.WriteLine("Performing internal calibration: Calibrating DC parts.");
                if (CalibrationData.IsBode100 || CalibrationData.IsBode200)
                {
                    result = false;
                    for (int count = 0; count < 3; count++)
                    {
                        result = DoCalibrationFor_DCParts();
                        if (result)
                            break;
                    }
                    if (!result || ErrorDuringCalibration)
                    {
                        if (callback != null)
                            callback.AbortWork();
                    }
                    if (callback != null)
                    {
                        if (callback.IsAborting)
                            return false;
                        // Set the progress bar
                        callback.StepTo(ProgressStepInternalCal(true));
                        // Records that the first progress step was taken, so the gain step below
                        // continues the count instead of restarting it.
                        offPerformed = true;
                    }
                }

                Trace.WriteLine("Performing internal calibration: Calibrating gain " + CalibratorCalType.InternalGainZF1k);
                // InternalGainZF1k is the step for which StartCalibration also calls
                // InitDeviceWithCommand.
                result = ExecuteCalibration(mRefDoc.CalibrationData.InternalFrequencies, CalibratorCalType.InternalGainZF1k);
                if (!result || ErrorDuringCalibration)
                {
                    if (callback != null)
                        callback.AbortWork();
                }
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the progress bar
                    if (offPerformed)
                        callback.StepTo(ProgressStep());
                    else
                        callback.StepTo(ProgressStepInternalCal(true));
                }
                Trace.WriteLine("Performing internal calibration: Calibrating gain " + CalibratorCalType.InternalGainZF2k);
                result = ExecuteCalibration(mRefDoc.CalibrationData.Internal2kZFrequencies, CalibratorCalType.InternalGainZF2k);
                if (!result || ErrorDuringCalibration)
                {
                    if (callback != null)
                        callback.AbortWork();
                }
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the progress bar
                    callback.StepTo(ProgressStep());
                }
                Trace.WriteLine("Performing internal calibration: Calibrating gain " + CalibratorCalType.InternalGainZF6k);
                result = ExecuteCalibration(mRefDoc.CalibrationData.Internal6kZFrequencies, CalibratorCalType.InternalGainZF6k);
                if (!result || ErrorDuringCalibration)
                {
                    if (callback != null)
                        callback.AbortWork();
                }
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the progress bar
                    callback.StepTo(ProgressStep());
                }

                Trace.WriteLine("Performing internal calibration: Calibrating Impedance " + CalibratorCalType.InternalImpedanceOpenZF1k);
                result = ExecuteCalibration(mRefDoc.CalibrationData.InternalFrequencies, CalibratorCalType.InternalImpedanceOpenZF1k);
                if (!result || ErrorDuringCalibration)
                {
                    if (callback != null)
                        callback.AbortWork();
                }
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the progress bar
                    callback.StepTo(ProgressStep());
                }
                Trace.WriteLine("Performing internal calibration: Calibrating Impedance " + CalibratorCalType.InternalImpedanceOpenZF2k);
                result = ExecuteCalibration(mRefDoc.CalibrationData.Internal2kZFrequencies, CalibratorCalType.InternalImpedanceOpenZF2k);
                if (!result || ErrorDuringCalibration)
                {
                    if (callback != null)
                        callback.AbortWork();
                }
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the progress bar
                    callback.StepTo(ProgressStep());
                }
                Trace.WriteLine("Performing internal calibration: Calibrating Impedance " + CalibratorCalType.InternalImpedanceOpenZF6k);
                result = ExecuteCalibration(mRefDoc.CalibrationData.Internal6kZFrequencies, CalibratorCalType.InternalImpedanceOpenZF6k);
                if (!result || ErrorDuringCalibration)
                {
                    if (callback != null)
                        callback.AbortWork();
                }
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the progress bar
                    callback.StepTo(ProgressStep());
                }

                Trace.WriteLine("Performing internal calibration: Calibrating Impedance " + CalibratorCalType.InternalImpedanceShortZF1k);
                result = ExecuteCalibration(mRefDoc.CalibrationData.InternalFrequencies, CalibratorCalType.InternalImpedanceShortZF1k);
                if (!result || ErrorDuringCalibration)
                {
                    if (callback != null)
                        callback.AbortWork();
                }
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the progress bar
                    callback.StepTo(ProgressStep());
                }
                Trace.WriteLine("Performing internal calibration: Calibrating Impedance " + CalibratorCalType.InternalImpedanceShortZF2k);
                result = ExecuteCalibration(mRefDoc.CalibrationData.Internal2kZFrequencies, CalibratorCalType.InternalImpedanceShortZF2k);
                if (!result || ErrorDuringCalibration)
                {
                    if (callback != null)
                        callback.AbortWork();
                }
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the progress bar
                    callback.StepTo(ProgressStep());
                }
                Trace.WriteLine("Performing internal calibration: Calibrating Impedance " + CalibratorCalType.InternalImpedanceShortZF6k);
                result = ExecuteCalibration(mRefDoc.CalibrationData.Internal6kZFrequencies, CalibratorCalType.InternalImpedanceShortZF6k);
                if (!result || ErrorDuringCalibration)
                {
                    if (callback != null)
                        callback.AbortWork();
                }
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the progress bar
                    callback.StepTo(ProgressStep());
                }

                Trace.WriteLine("Performing internal calibration: Calibrating Impedance " + CalibratorCalType.InternalImpedanceLoadZF1k);
                result = ExecuteCalibration(mRefDoc.CalibrationData.InternalFrequencies, CalibratorCalType.InternalImpedanceLoadZF1k);
                if (!result || ErrorDuringCalibration)
                {
                    if (callback != null)
                        callback.AbortWork();
                }
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the progress bar
                    callback.StepTo(ProgressStep());
                }
                Trace.WriteLine("Performing internal calibration: Calibrating Impedance " + CalibratorCalType.InternalImpedanceLoadZF2k);
                result = ExecuteCalibration(mRefDoc.CalibrationData.Internal2kZFrequencies, CalibratorCalType.InternalImpedanceLoadZF2k);
                if (!result || ErrorDuringCalibration)
                {
                    if (callback != null)
                        callback.AbortWork();
                }
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the progress bar
                    callback.StepTo(ProgressStep());
                }
                Trace.WriteLine("Performing internal calibration: Calibrating Impedance " + CalibratorCalType.InternalImpedanceLoadZF6k);
                result = ExecuteCalibration(mRefDoc.CalibrationData.Internal6kZFrequencies, CalibratorCalType.InternalImpedanceLoadZF6k);
                if (!result || ErrorDuringCalibration)
                {
                    if (callback != null)
                        callback.AbortWork();
                }
                if (callback != null)
                {
                    if (callback.IsAborting)
                        return false;
                    // Set the progress bar
                    callback.StepTo(ProgressStep());
                }
                
                // The update time is stamped only after the whole sequence has run.
                Document.CalibrationData.InternalCalibrationData.SetLastUpdateTimeToNow();
                Trace.WriteLine("Performing internal calibration finished successfully.");
                return true;
            }
            Trace.WriteLine("Performing internal calibration aborted: No Device connected!");
            return false;
        }

        /// <summary>
        /// Removes the internal calibration file.
        /// </summary>
        /// <returns></returns>
        public bool RemoveInternalCalibrationFile()
        {
            // Deletes every existing .ical, .ical.error and .ical.error.bac file of the device. A
            // permission error on one file is logged and the loop goes on. Any other exception
            // ends the loop, leaves later files in place and makes the method return false.
            bool result = true;
            try
            {
                List<string> files = InternalCalibrationFiles(true);
                if (files != null)
                {
                    foreach (string filePath in files)
                    {
                        FileInfo fi = new FileInfo(filePath);
                        try
                        {
                            if (fi.Exists)
                                fi.Delete();
                        }
                        catch (System.Security.SecurityException)
                        {
                            Trace.WriteLine("I could not delete the file '" + filePath +
                               "' because the caller does not have the required permission");
                        }
                        catch (Exception)
                        { throw; }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("RemoveInternalCalibrationFile: Exception: " + e.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Gets the existing internal calibration files of the device.
        /// </summary>
        /// <returns></returns>
        public List<string> InternalCalibrationFiles(bool includingBac)
        {
            List<string> files = new List<string>();
            // Asks for the file location with a '*' wildcard so it can serve as a search pattern.
            string filepath = Document.CalibrationData.GetInternalCalibrationFileLocation("*");
            string fullDir = Path.GetDirectoryName(filepath);
            string nameOnly = Path.GetFileName(filepath);
            // Strips the extension from the pattern so that error and backup files match too, and
            // the suffix checks below filter the hits. In this regex the leading dot matches any
            // character, and case is ignored.
            nameOnly = Regex.Replace(nameOnly, ".ical", string.Empty, RegexOptions.IgnoreCase);
            string[] foundFilePaths = Directory.GetFiles(fullDir, nameOnly);
            if (foundFilePaths != null)
            {
                foreach (string filePath in foundFilePaths)
                {
                    // Plain .ical files are always kept; error and backup suffixes only when
                    // includingBac is true.
                    bool isIcalFile = filePath.EndsWith(".ical", StringComparison.OrdinalIgnoreCase);
                    if (includingBac)
                    {
                        isIcalFile |= filePath.EndsWith(".ical.error", StringComparison.OrdinalIgnoreCase);
                        isIcalFile |= filePath.EndsWith(".ical.error.bac", StringComparison.OrdinalIgnoreCase);
                    }
                    if (isIcalFile)
                    {
                        FileInfo fi = new FileInfo(filePath);
                        if (fi.Exists)
                            files.Add(filePath);
                    }
                }
            }
            return files;
        }

        /// <summary>
        /// Started in a new Thread!
        /// Starts the internal calibration.
        /// </summary>
        public void InternalCalibration(object progressCallback)
        {
            // Reads stored internal calibration when file data is available and no new run is
            // forced. Otherwise it measures, and if the file or the database entry was missing and
            // no error is flagged, it writes a new file. Aborts and failures return early, and the
            // finally block clears CalibrationInProgress and the force flag on every exit.
            Trace.WriteLine("Internal Calibration started: (force ical = " + ForceInternalCalibration + ")");
            IProgressCallback callback = progressCallback as IProgressCallback;
            bool calFileExists = false;
            bool databaseExists = false;
            string serialNumber = string.Empty;
            double fmin = -1;
            double fmax = -1;
            bool resultReadCal = false;
            bool resultCalibrate = false;
            // Clears abort, error and description before either path, so state left by an earlier
            // run does not end this one.
            this.mAbortCalibration = false;
            ErrorDuringCalibration = false;
            ErrorDuringCalibrationDescription = string.Empty;
            Document.CalibrationData.InternalCalibrationData.CalibrationInProgress = true;
            try
            {
                // isFileDataAvailable stands left of the &&, so it runs even when a new run is
                // forced, and its out values decide below whether a new file is written.
                if ((Document.CalibrationData.InternalCalibrationData.isFileDataAvailable(out calFileExists, out databaseExists,
                    out serialNumber, out fmin, out fmax)) && (!ForceInternalCalibration))
                {
                    resultReadCal = ReadInternalCalibration(callback);
                    if ((callback != null) && (callback.IsAborting))
                        return;
                    if (!resultReadCal)
                        return;
                    Trace.WriteLine("Internal Calibration from file: " +
                        Document.CalibrationData.InternalCalibrationData.FileLocation +
                        Document.CalibrationData.InternalCalibrationData.FileName);
                }
                else
                {
                    resultCalibrate = PerformInternalCalibration(callback);
                    if ((callback != null) && callback.IsAborting)
                        return;
                    if (!resultCalibrate)
                        return;
                    // A file is written only when the file or the database entry was missing; an
                    // existing file is left as it was after a forced run.
                    if ((!calFileExists) || (!databaseExists))
                    {
                        if (!ErrorDuringCalibration)
                        {
                            this.populateInternalCalibrationToFile();
                            Trace.WriteLine("Internal Calibration: created new internal calibration file");
                        }
                        else
                        {
                            Trace.WriteLine("Internal Calibration: Could not save internal calibration file because an calibration error occured " 
                                + this.ErrorDuringCalibrationDescription);
                        }
                    }
                }
            }
            finally
            {
                Document.CalibrationData.InternalCalibrationData.CalibrationInProgress = false;
                ForceInternalCalibration = false;
            }
        }

        private void populateInternalCalibrationToFile()
        {
            // Writes the internal calibration data to FileLocation as indented UTF-8 XML with a
            // declaration, replacing any existing file; ReadInternalCalibration reads the same
            // location.
            string indentChars = "  ";
            XmlWriterSettings set = new XmlWriterSettings();
            set.Indent = true;
            set.IndentChars = indentChars;
            set.CloseOutput = true;
            set.CheckCharacters = true;
            set.ConformanceLevel = ConformanceLevel.Document;
            set.Encoding = Encoding.UTF8;
            set.NewLineHandling = NewLineHandling.Replace;
            set.NewLineOnAttributes = false;
            set.OmitXmlDeclaration = false;
            
            string fileName = Document.CalibrationData.InternalCalibrationData.FileLocation;

            XmlWriter wr = XmlWriter.Create(fileName, set);
            ((ICustomXMLSerializable)mRefDoc.CalibrationData.InternalCalibrationData).WriteToXML(wr);
            wr.Close();
            wr = null;
        }
    }
}
