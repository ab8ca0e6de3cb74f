/*
 * Drives a measurement on a worker thread and saves and loads the test as XML. The constructor
 * builds the parts in a fixed order, because each step depends on the one before: first the task
 * handler and its start event, then the subclass settings and device settings manager, then the
 * calibration data and the calibration manager. Work loops on a worker thread: it waits on
 * mStartSendingSignal, calls ThreadSafeWork under the monitor of this, and sleeps for the span
 * that call returns. PauseTest and StopTest hand off with that loop through Monitor.Wait/Pulse and
 * the shared mState and mPauseTest fields. Engine callbacks fill the sample buffer and pass the
 * count to ThreadSafeEval.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Xml;
using System.Drawing;
using System.Runtime.InteropServices;

using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Serialization;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Engine;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.BodeCommon.FIFO;
using Velteto.BodeAnalyzer.BodeCommon.PhaseMargin;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;

using Velteto.BodeAnalyzer.UI.Globalization;

namespace Velteto.BodeAnalyzer.Measurement
{
    public abstract class BaseTest : GlobalizedObject, ITest, ICustomXMLSerializable, ICalibrationXMLSerializable
    {
        #region Enums
        /// <summary>
        /// Exposed to COM with a fixed GUID, so these numeric values are visible to COM clients;
        /// renumbering them changes what those clients receive.
        /// </summary>
        [ComVisible(true), GuidAttribute("A4DAD7BA-BB86-4590-98B1-0BEE25289C01")]
        public enum MeasurementMode
        {
            Gain = 0,
            Impedance = 1,
            Admittance = 2,
            Reflection = 3
        }

        /// <summary>
        /// Values are numbered explicitly, so each format keeps its number if the members are
        /// reordered.
        /// </summary>
        public enum FormatMode
        {
            Real = 0,
            Imag = 1,
            Mag = 2,
            MagDB = 3,
            Phase = 4,
            PhaseRad = 5,
            Tg = 6,
            Polar = 7,
            Smith = 8,
            VSWR = 9,

            // impedance
            Rs = 10,
            Ls = 11,
            Cs = 12,
            Rp = 13,
            Lp = 14,
            Cp = 15,
            Q = 16,
            QTg = 17,
            PhaseMargin = 18,
            Nyquist = 19
        }

        /// <summary>
        /// Pause handshake: PauseTest sets requested and waits on the monitor. Work then resets the
        /// start signal, sets granted and pulses. ResumeTest returns the flag to inactive. While
        /// the flag is granted, OnWriteContinue does not re-arm the signal.
        /// </summary>
        private enum ePauseTest
        {
            requested = 0,
            granted = 1,
            inactive = 2
        }
        #endregion

        #region Measurement public constants & Delegates
        public const int MinLevel = -27;
        public const int MaxLevel = 13;
        /// <summary>
        /// Used by ReinitProbeCalibrationFrequencies. A lowest sweep frequency below 10 starts the
        /// probe calibration at 1; otherwise it starts at 10.
        /// </summary>
        public const double MinFrequencyDefault = 10;

        public delegate void OnAverageLineIncreaseDelegate(object sender, int maxLine, int currentLine, 
                                                           object test);
        public delegate void OnAverageSettingsChangedDelegate(object sender, EventArgs e);
        #endregion

        #region Measurement protected members
        protected ITestForm mFormRef;
        protected ITestSettings mSettings;
        protected ITestResults mResults;
        protected ITestComments mComments;
        /// <summary>
        /// Pre-sized with two null slots, so Count is already 2 when InitCalibrationManager checks
        /// it. Index 0 is cast to the user calibration and index 1 to the probe calibration. A slot
        /// that is still null is passed on as null, because casting null succeeds.
        /// </summary>
        protected List<BaseCalibrationData> mCalData = new List<BaseCalibrationData>(2){null, null};
        /// <summary>
        /// Written under the monitor of this by Work, AwakeTest and StopTest. OnWriteContinue reads
        /// it without taking the lock.
        /// </summary>
        protected WorkState mState;
        protected BodeDeviceSettingsManager mDeviceSettingsManager;
        protected BodeCalibrationManager mCalibrationManager;
        protected IBode100 mBodeEngine;
        /// <summary>
        /// Filled by OnSamplesReady and handed by ref to the MeasTaskHandler that InitMeasurement
        /// creates. Its length is fixed once in the constructor.
        /// </summary>
        protected Sample[] mSampleBuffer;
        /// <summary>
        /// Manual-reset event that the Work loop waits on. StartTest, ResumeTest and
        /// OnWriteContinue set it. Work resets it when it grants a pause and when it leaves the
        /// loop.
        /// </summary>
        protected System.Threading.ManualResetEvent mStartSendingSignal;
        protected MeasTaskHandler mMeasTaskHandler;
        protected List<ResultElement> mResultList;
        protected BodeDoc mDocRef;
        protected DeviceSetup mRestoreSetup;
        protected DeviceSetup mTestDeviceSetup;
        protected MeasurementType mMeasurementType;
        protected IBroadbandCalibrationData mProbeCalibrationData;
        protected LevelSetup mLevelSetup;
        protected System.TimeSpan mUpdateTimeSpan;
        protected bool mEnableCursorCalculations;
        /// <summary>
        /// Cleared by AwakeTest. It is read only through SingleMeasurementCompleted, which also
        /// checks the automation registration.
        /// </summary>
        protected bool mSingleMeasurementCompleted;
        #endregion

        #region Measurement private members
        /// <summary>
        /// Compared with Document.AutomationInterfaceRegisteredTest. When the two match, Work parks
        /// the test in Idle instead of Stopped.
        /// </summary>
        private int mTestID;
        private bool mSingleMeasurement;
        private ePauseTest mPauseTest = ePauseTest.inactive;
        #endregion

        #region Measurement events
        public event OnNewResultsDelegate OnNewResultsEvent;
        public event OnOverloadDelegate OnCH2Overload;
        public event OnOverloadDelegate OnCH1Overload;
        public event OnTestErrorDelegate OnTestError;
        public event OnTestSettingsChangedDelegate OnTestSettingsChangedEvent;
        public event OnResumeSingleMeasurementDelegate OnResumeSingleMeasurementEvent;
        public event OnAverageLineIncreaseDelegate OnAverageLineIncreaseEvent;
        public event OnAverageSettingsChangedDelegate OnAverageSettingsChangedEvent;
        public event OnSingleMeasurementFinishedDelegate OnSingleMeasurementFinished;
        #endregion

        #region Measurement constructors
        public BaseTest(int testID, ITestForm form, BodeDoc doc)
            : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
        {
            mTestID = testID;

            this.mFormRef = form;
            this.mDocRef = doc;

            // Allocated before InitMeasurement runs, because that method passes this array by ref
            // to the new task handler.
            this.mSampleBuffer = new Sample[4480];
            this.mComments = new TestComments(false, "", "", "");

            // These virtual calls run from the base constructor, so subclass overrides execute
            // before any derived constructor body runs and see only the derived field
            // initializers. CreateCalibrationObjects must fill mCalData before
            // InitCalibrationManager reads it.
            this.InitMeasurement();
            this.InitTestSettings();
            this.InitDeviceSettingsManager();
            this.CreateCalibrationObjects();
            this.InitCalibrationManager();

            // The next line casts Settings with "as": if the settings object is not a
            // BaseTestSettings, the cast yields null and the assignment throws.
            this.mLevelSetup = new LevelSetup();
            (this.Settings as BaseTestSettings).ConnectionSetupSwitch = ConnectionSetup.Standard;
        }
        #endregion

        #region Measurement class interface functions

        #region TestInit methods
        /// <summary>
        /// Subclasses create mSettings and mDeviceSettingsManager here. With the empty base
        /// versions, InitCalibrationManager throws during construction.
        /// </summary>
        protected virtual void InitTestSettings() { }
        protected virtual void InitDeviceSettingsManager() { }

        /// <summary>
        /// Precondition: the device settings manager, the settings and two calibration slots must
        /// all exist. In any other case the method throws instead of leaving mCalibrationManager
        /// null.
        /// </summary>
        protected virtual void InitCalibrationManager()
        {
            if (mDeviceSettingsManager != null && 
                mSettings != null && 
                mCalData != null &&
                mCalData.Count == 2)
            {
                // The slot order matters. An object of the wrong type in either slot throws
                // InvalidCastException here.
                IUserCalibrationData calData = (IUserCalibrationData)mCalData[0];
                IBroadbandCalibrationData calProbeData = (IBroadbandCalibrationData)mCalData[1];

                mCalibrationManager = new BodeCalibrationManager(mDeviceSettingsManager, 
                                                                 calData, 
                                                                 calProbeData);
            }
            else
            {
                throw new NullReferenceException("InitCalibrationManager Exception: The CalibrationManager " +
                                                 "needs a predefined DeviceSettingsManager together with " +
                                                 "correctly spezified TestSettings to work properly");
            }
        }
        #endregion class interface functions

        public abstract System.Drawing.Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings);
        /// <summary>
        /// Called from the constructor before InitCalibrationManager. It must put the user
        /// calibration at index 0 and the probe calibration at index 1 of mCalData.
        /// </summary>
        public abstract void CreateCalibrationObjects();

        #region virtual Measurement class specific functions
        /// <summary>
        /// Both CalculateLevel overloads throw unless a subclass overrides them.
        /// </summary>
        public virtual double CalculateLevel(int testPoint)
        {
            throw new NotImplementedException("CalculateLevel has to be implemented by its classes");
        }

        public virtual double CalculateLevel(double frequency)
        {
            throw new NotImplementedException("CalculateLevel has to be implemented by its classes");
        }

        public virtual bool EnableCursorCalculations
        {
            get { return mEnableCursorCalculations; }
        }

        public virtual bool MustRunCalibrated
        {
            get { return false; }
        }

        public BodeCalibrationManager CalibrationManager
        {
            get { return mCalibrationManager; }
        }

        public BodeDeviceSettingsManager DeviceSettingsManager
        {
            get { return mDeviceSettingsManager; }
        }

        public virtual bool SupportsCursorCalcualtions
        {
            get 
            {
                return false;
            }
        }

        /// <summary>
        /// True when the manager supports both gain and impedance, or when its GUI visibility is
        /// Gain. False when no manager exists.
        /// </summary>
        public bool SupportsGainMeasurement
        {
            get
            {
                return mDeviceSettingsManager != null &&
                    (mDeviceSettingsManager.SupportingGainAndImpedance ||
                    mDeviceSettingsManager.GUIVisiblity == BodeDeviceSettingsManager.GUIVisibility.Gain);
            }
        }

        public virtual Velteto.BodeAnalyzer.BodeCommon.PhaseMargin.PhaseMargin PhaseMarginType
        {
            get { return Velteto.BodeAnalyzer.BodeCommon.PhaseMargin.PhaseMargin.MagnitudePhase; }
        }

        /// <summary>
        /// The sweep only has to yield positive bounds. For example, a sweep of 5..1e6 gives fMin 1
        /// because 5 &lt; 10. A sweep of 100..1e6 gives fMin 10. fMax is always replaced by the
        /// document calibration's Fmax, not by the sweep maximum.
        /// </summary>
        public void ReinitProbeCalibrationFrequencies()
        {
            double fMin = -1;
            double fMax = -1;
            GetMinMaxFrequency(ref fMin, ref fMax);

            // When there are no frequencies, both values stay -1 and the probe calibration is left
            // untouched.
            if (fMin > 0 && fMax > 0)
            {
                fMin = (fMin < MinFrequencyDefault) ? 1 : MinFrequencyDefault;
                fMax = Document.CalibrationData.Fmax;
                ProbeCalibrationData.InitFrequencies(fMin, fMax);
            }
        }

        /// <summary>
        /// Both bounds are reset to -1 first, so the ref inputs are ignored. The base Frequencies
        /// returns null, which gives -1/-1.
        /// </summary>
        public void GetMinMaxFrequency(ref double fMin, ref double fMax)
        {
            fMin = -1;
            fMax = -1;

            if (Frequencies != null)
            {
                double[] frequencies = Frequencies;

                if (frequencies != null && frequencies.Length > 0)
                {
                    // Array.Sort reorders, in place, whatever array Frequencies returned. For
                    // example, {1000, 10, 100} becomes {10, 100, 1000}, so fMin is 10 and fMax is
                    // 1000.
                    System.Array.Sort(frequencies);
                    fMin = frequencies[0];
                    fMax = frequencies[frequencies.Length - 1];
                }
            }
        }

        /// <summary>
        /// Mirrors SupportsGainMeasurement, but checks for Impedance visibility.
        /// </summary>
        public bool SupportsImpedanceMeasurement
        {
            get
            {
                return mDeviceSettingsManager != null &&
                    (mDeviceSettingsManager.SupportingGainAndImpedance ||
                    mDeviceSettingsManager.GUIVisiblity == BodeDeviceSettingsManager.GUIVisibility.Impedance);
            }
        }

        public int TestID
        {
            get { return mTestID; }
            set { mTestID = value; }
        }
        #endregion class specific functions

        #region Measurement public methods

        /// <summary>
        /// Can be called again to rebuild the task handler. It unhooks the overload handlers from
        /// the previous handler and disposes the old start event before creating new ones.
        /// </summary>
        public void InitMeasurement()
        {
            // With no selected device, nothing is created. mMeasTaskHandler, mStartSendingSignal
            // and mResultList keep their previous values, which are null on the first call from
            // the constructor.
            if (mDocRef.SelectedDevice == null)
                return;

            if (mMeasTaskHandler != null)
            {
                // Removing through a new delegate instance works because delegates compare equal
                // when their target and method match.
                mMeasTaskHandler.OnCH1Overload -= new OnOverloadDelegate(this.OnCh1OverloadHandler);
                mMeasTaskHandler.OnCH2Overload -= new OnOverloadDelegate(this.OnCh2OverloadHandler);

                mMeasTaskHandler = null;

                if(this.mStartSendingSignal != null)
                {
                    this.mStartSendingSignal.Dispose();
                    this.mStartSendingSignal = null;
                }
            }

            // Created unsignalled, so Work does no measuring until StartTest or ResumeTest sets
            // the event.
            this.mStartSendingSignal = new System.Threading.ManualResetEvent(false);

            this.mUpdateTimeSpan = new TimeSpan(0, 0, 0, 0, 500);

            bool getSampleData = false;

            // The handler receives the same sample array, the start event and the document's
            // calibration data. getSampleData is passed as false.
            mMeasTaskHandler = new MeasTaskHandler(mDocRef, mDocRef.SelectedDevice.CommandSetup.Command, 
                                                   ref mSampleBuffer, mStartSendingSignal, 
                                                   mDocRef.CalibrationData, getSampleData);

            mResultList = new List<ResultElement>();

            mRestoreSetup = new DeviceSetup(mDocRef);
            
            // Overloads reported by the handler are forwarded to this test's OnCH1Overload and
            // OnCH2Overload events.
            mMeasTaskHandler.OnCH1Overload += new OnOverloadDelegate(this.OnCh1OverloadHandler);
            mMeasTaskHandler.OnCH2Overload += new OnOverloadDelegate(this.OnCh2OverloadHandler);
        }

        public FifoBuffer<Bode100Engine.LogCommand> OfflineCommandList
        {
            // ShutdownEngine sets the handler's engine to null, so this property needs an engine
            // that InitDriver has set.
            get { return mMeasTaskHandler.BodeEngine.OfflineBuffer; }
        }

        /// <summary>
        /// When a device is replaced, all
        /// depending references have to be updated
        /// </summary>
        public void UpdateNewDeviceReferences()
        {
            // Passes the newly selected device's command to the existing handler instead of
            // rebuilding everything through InitMeasurement. Without a handler it does nothing.
            if (mMeasTaskHandler != null)
            {
                mMeasTaskHandler.UpdateCommandRefernce(mDocRef.SelectedDevice.CommandSetup.Command);
            }
        }

        protected void FireOnAverageLineIncrease(object sender, int maxLine, int currentLine, object test)
        {
            if (OnAverageLineIncreaseEvent != null)
            {
                OnAverageLineIncreaseEvent(sender, maxLine, currentLine, test);
            }
        }

        protected void FireOnAverageSettingsChanged(object sender, EventArgs e)
        {
            if (OnAverageSettingsChangedEvent != null)
            {
                OnAverageSettingsChangedEvent(sender, e);
            }
        }

        /// <summary>
        /// Callback which is called when there is a Cannel 1 overload
        /// </summary>
        protected void OnCh1OverloadHandler(double overloadValue)
        {
            if (OnCH1Overload != null)
                OnCH1Overload(overloadValue);
        }

        /// <summary>
        /// Raised by ResumeTest when a stopped single measurement is resumed, before the handler
        /// reset and the signal.
        /// </summary>
        protected void OnResumeSingleMeasurement(WorkState state)
        {
            if (OnResumeSingleMeasurementEvent != null)
            {
                OnResumeSingleMeasurementEvent(state);
            }
        }

        /// <summary>
        /// Callback which is called when there is a Cannel 2 overload
        /// </summary>
        protected void OnCh2OverloadHandler(double overloadValue)
        {
            // invoke event to inform forms
            if (OnCH2Overload != null)
                OnCH2Overload(overloadValue);
        }

        protected void OnSingleMeasurementFinishedHandler()
        {
            if (OnSingleMeasurementFinished != null)
                OnSingleMeasurementFinished();
        }

        public virtual void UpdateCalibrationAndCorrectionFactors()
        {
        }

        public bool SingleMeasurement
        {
            get { return mSingleMeasurement; }
            set { mSingleMeasurement = value; }
        }

        /// <summary>
        /// Throws in sweep mode. In single mode it is true only when this test is the one
        /// registered with the automation interface and the completion flag is set.
        /// </summary>
        protected bool SingleMeasurementCompleted
        {
            get
            {
                if(!SingleMeasurement)
                {
                    throw new Exception("Sweep measurements cannot be checked for single measurement completion");
                }
                
                return ((Document.AutomationInterfaceRegisteredTest == TestID) && mSingleMeasurementCompleted);
            }
        }

        public MeasurementType MeasType
        {
            get { return mMeasurementType; }
        }

        public IBode100 BodeEngine
        {
            get { return mBodeEngine; }
        }

        public BodeDoc Document
        {
            get { return mDocRef; }
        }

        public ITestForm Form
        {
            get { return this.mFormRef; }
        }

        public virtual double[] Frequencies
        {
            get { return null; }
        }

        /// <summary>
        /// Each calibration accessor below returns null while no calibration manager exists.
        /// </summary>
        public BaseCalibrationData UserCalibration
        {
            get
            {
                if (mCalibrationManager == null)
                    return null;

                // The cast throws InvalidCastException if the manager's user calibration does not
                // derive from BaseCalibrationData.
                return (BaseCalibrationData)mCalibrationManager.UserCalibration;
            }
        }

        public IUserCalibrationData UserCalibrationData
        {
            get
            {
                if (mCalibrationManager == null)
                    return null;

                return mCalibrationManager.UserCalibration;
            }
        }

        public BaseCalibrationData ProbeCalibration
        {
            get
            {
                if (mCalibrationManager == null)
                    return null;

                // Same rule as UserCalibration: the cast throws if the probe calibration is not a
                // BaseCalibrationData.
                return (BaseCalibrationData)mCalibrationManager.ProbeCalibration;
            }
        }

        public IBroadbandCalibrationData ProbeCalibrationData
        {
            get
            {
                if (mCalibrationManager == null)
                    return null;

                return mCalibrationManager.ProbeCalibration;
            }
        }

        public LevelSetup LevelSetup
        {
            get { return mLevelSetup; }
        }

        public virtual void UpdateDevicSetupWithTestSettings()
        { }

        /// <summary>
        /// Updates the device setup from the manager first. Source states on the selected device
        /// are refreshed only outside automation.
        /// </summary>
        public virtual void SaveFixedSettings()
        {
            mDeviceSettingsManager.ActualizeDeviceSetup();
            if(!Document.Automation)
            {
                mDocRef.SelectedDevice.DeviceSetup.UpdateSourcesState();
            }
        }

        /// <summary>
        /// mTestDeviceSetup is not assigned in this class, so a subclass must create it before
        /// either copy direction is used.
        /// </summary>
        public void TestDeviceSettingsToDeviceSettings()
        {
            mDocRef.SelectedDevice.DeviceSetup.CopyValues(mTestDeviceSetup);
        }

        public void DeviceSettingsToTestDeviceSettings()
        {
            mTestDeviceSetup.CopyValues(mDocRef.SelectedDevice.DeviceSetup);
        }

        /// <summary>
        /// Order: listeners are told first about a stopped single measurement. The handler is then
        /// reset if requested. Last, the pause flag is cleared and the start signal is set, which
        /// lets Work call ThreadSafeWork again.
        /// </summary>
        public void ResumeTest(bool resetMeasTaskHandler = false)
        {
            if (mState == WorkState.Stopped && SingleMeasurement)
            {
                OnResumeSingleMeasurement(mState);
            }

            if (resetMeasTaskHandler)
            {
                mMeasTaskHandler.Reset();
            }
            mPauseTest = ePauseTest.inactive;
            mStartSendingSignal.Set();
        }

        /// <summary>
        /// Used by the automation interface to request another single measurement. Work parks a
        /// registered test in Idle after it finishes, and this method switches it back to Running.
        /// Outside automation it throws.
        /// </summary>
        public void AwakeTest()
        {
            if(!Document.Automation)
            {
                throw new Exception("Only Available in Automation Interface");
            }

            WorkState state = WorkState.Stopped;

            // Only the state snapshot is taken under the lock. The registration and single-mode
            // checks that follow run outside it.
            Monitor.Enter(this);
            state = mState;
            Monitor.Exit(this);

            // Set the state to running when it is in idle mode 
            if (state == WorkState.Idle && SingleMeasurement && Document.AutomationInterfaceRegisteredTest == TestID)
            {
                // The completion flag is cleared before the state changes to Running, so a
                // completion reported afterwards belongs to the new run.
                mSingleMeasurementCompleted = false;
                Monitor.Enter(this);
                mState = WorkState.Running;
                Monitor.Exit(this);
            }
        }

        public void ResumeTestFromLastPoint()
        {
            // Array.Initialize does not clear the buffer. It only calls a value type's
            // parameterless constructor on each element, if the type has one.
            mSampleBuffer.Initialize();
            mMeasTaskHandler.Reset();

            // The command setup is initialised before the subclass moves settings to the resume
            // point. SetTestParameters then applies those settings to the frequency setup.
            mDocRef.SelectedDevice.CommandSetup.InitCommandSetup();
            SetTestSettingsToResumePoint();

            // reset driver for changed deviceID
            SetTestParameters();

            Monitor.Enter(this);
            WorkState montitorState = mState;
            Monitor.Exit(this);

            // A stopped test that still has an engine is restarted through the application before
            // the signal is set below.
            if ((montitorState == WorkState.Stopped) && (mBodeEngine != null))
            {
               this.mDocRef.TestForms.Application.StartTesting(false);
            }

            ResumeTest();
            mFormRef.UpdatePropertyGrid();
        }

        /// <summary>
        /// Reinit Command on device
        /// </summary>
        public void ReInitDeviceCommand()
        {
            // PauseTest blocks only while the worker is Running. It then resets the engine
            // commands before everything is rebuilt from the last point.
            PauseTest();
            ResumeTestFromLastPoint();
        }

        protected virtual void SetTestSettingsToResumePoint()
        {}

        /// <summary>
        /// Start the Test by initiate all member
        /// </summary>
        public void StartTest()
        {
            // The device's Fstop maximum is updated before the members and the command setup are
            // prepared. Setting the signal then releases Work.
            mDocRef.SelectedDevice.UpdateFstopMax();
            InitMembersAndSetupCommand();
            mStartSendingSignal.Set();
        }

        protected virtual void InitMembersAndSetupCommand()
        {
            // Settings are pushed into the device setup first, so SetTestParameters and
            // InitCommandSetup below work from current values.
            UpdateDevicSetupWithTestSettings();

            mSampleBuffer.Initialize();
            mMeasTaskHandler.Reset();

            // Creates a new engine for the selected device ID. InitDriver hooks the engine's
            // sample, corrupt-block and write-available events and hands it to the task handler.
            this.InitDriver(mDocRef.SelectedDevice.DeviceID);

            // reset driver for changed deviceID
            SetTestParameters();

            // Under automation, source 1 is switched on before the command setup is built.
            if (mDocRef.Automation)
            {
                // first turn active source on
                mDocRef.SelectedDevice.DeviceSetup.Source1On = true;
                mDocRef.SelectedDevice.DeviceSetup.Source1State = SourceState.On;
            }

            mDocRef.SelectedDevice.CommandSetup.InitCommandSetup();
        }

        /// <summary>
        /// When Running, sets requested and blocks in Monitor.Wait, which releases the lock, until
        /// Work grants the pause and pulses. In any other state it returns at once. In both cases
        /// the engine's command queue is reset afterwards, outside the lock.
        /// </summary>
        public void PauseTest()
        {
            Monitor.Enter(this);
            if (mState == WorkState.Running)
            {
                mPauseTest = ePauseTest.requested;
                Monitor.Wait(this);
            }
            Monitor.Exit(this);

            if (mBodeEngine != null)
                mBodeEngine.CommandReset();
        }

        public void StopTest(bool resetEngine)
        {
            // Unregistering first means Work, on its next pass, ends in Stopped instead of falling
            // back to Idle.
            if (Document.AutomationInterfaceRegisteredTest == TestID)
            {
                Document.AutomationInterfaceRegisteredTest = -1;
            }

            if (resetEngine && mBodeEngine != null)
                mBodeEngine.CommandReset();

            Monitor.Enter(this);

            // Setting Stopped ends the while loop in Work. The Wait returns after Work's final
            // Pulse. A test that is already stopped is not waited on.
            if (mState != WorkState.Stopped)
            {
                mState = WorkState.Stopped;
                Monitor.Wait(this);
            }

            Monitor.Exit(this);

            // The engine is shut down only after the worker loop has been released. It is disposed
            // only when resetEngine is true.
            ShutdownEngine(resetEngine);

            System.Threading.Thread.Sleep(200);
        }
        #endregion

        #region Measurement worker thread mehtod
        public void Work()
        {
            Monitor.Enter(this);
            // A test registered with the automation interface starts in Idle. It loops without
            // measuring until AwakeTest sets Running.
            mState = WorkState.Running;
            if (Document.AutomationInterfaceRegisteredTest == TestID)
            {
                mState = WorkState.Idle;
            }
            WorkState localWorkState = mState;
            Monitor.Exit(this);

            // Relies on the numeric order of WorkState: the loop continues for any state that
            // compares above Stopped.
            while (localWorkState > WorkState.Stopped)
            {
                // The wait has a 100 ms timeout, so state changes from StopTest or AwakeTest are
                // picked up even when nobody sets the signal.
                if (mStartSendingSignal.WaitOne(100, false))
                {
                    Monitor.Enter(this);
                    // The default span of 2 ms is used when no work runs, as in Idle.
                    TimeSpan updateTime = new TimeSpan(2 * TimeSpan.TicksPerMillisecond);
                    if (localWorkState == WorkState.Running)
                    {
                        // ThreadSafeWork runs while the monitor is held, so PauseTest, StopTest
                        // and AwakeTest block until it returns. A returned TimeSpan.Zero means the
                        // measurement has finished.
                        updateTime = ThreadSafeWork();
                    }
                    if (updateTime == TimeSpan.Zero)
                    {
                        mState = WorkState.Stopped;

                        // When the measurement has finished, an ordinary test stops and the loop
                        // ends. The automation-registered test drops to Idle with a 2 ms sleep and
                        // waits for AwakeTest.
                        if (Document.AutomationInterfaceRegisteredTest == TestID)
                        {
                            mState = WorkState.Idle;
                            updateTime = new TimeSpan(2 * TimeSpan.TicksPerMillisecond);
                        }
                    }

                    localWorkState = mState;
                    Monitor.Exit(this);

                    // Sleeps outside the lock, so other threads can change mState during the
                    // pause.
                    System.Threading.Thread.Sleep(updateTime);
                }
                else
                {
                    Monitor.Enter(this);
                    localWorkState = mState;
                    Monitor.Exit(this);
                }

                // When a pause is requested, the signal is reset so no further work runs, and
                // granted is recorded. Pulse then wakes PauseTest from its Monitor.Wait.
                if (mPauseTest == ePauseTest.requested)
                {
                    Monitor.Enter(this);
                    mStartSendingSignal.Reset();
                    mPauseTest = ePauseTest.granted;
                    Monitor.Pulse(this);
                    Monitor.Exit(this);
                }
            }
            // On exit, the signal is reset and Pulse releases a StopTest waiting in Monitor.Wait.
            Monitor.Enter(this);
            mStartSendingSignal.Reset();
            Monitor.Pulse(this);
            Monitor.Exit(this);
        }
        #endregion

        #region Measurement worker thread virtual methods
        public virtual void SetTestParameters()
        {
            // Base behaviour: reapplies the selective frequency for the current measurement type.
            // Overrides can add their own parameters.
            mDocRef.SelectedDevice.FrequencySetup.ChangeSelectiveFrequency(true, mMeasurementType);
        }

        /// <summary>
        /// Pauses first, so settings never change while ThreadSafeWork runs. The task handler is
        /// reset twice: once in SettingsChanged and again in ResumeTest. Results and the UI are
        /// updated after the worker has resumed.
        /// </summary>
        public void OnSettingsChanged()
        {
            this.PauseTest();

            this.UpdateDevicSetupWithTestSettings();
            this.SettingsChanged();

            ResumeTest(resetMeasTaskHandler: true);

            mResults.OnSettingsChanged();

            mFormRef.UpdatePropertyGrid();
            mFormRef.UpdateUI(true);
        }

        /// <summary>
        /// Variant for a new frequency list. It calls SettingsChanged(false), resumes without a
        /// second handler reset, passes the frequencies to the results, and updates the UI before
        /// the property grid.
        /// </summary>
        public void OnSettingsChanged(double[] frequencys)
        {
            this.PauseTest();

            this.UpdateDevicSetupWithTestSettings();
            this.SettingsChanged(false);

            ResumeTest();

            mResults.OnSettingsChanged(frequencys);

            mFormRef.UpdateUI(false);
            mFormRef.UpdatePropertyGrid();
        }

        /// <summary>
        /// Base version: reapplies the test parameters and resets the task handler if one exists.
        /// </summary>
        protected virtual void SettingsChanged()
        {
            this.SetTestParameters();

            if (mMeasTaskHandler != null)
            {
                mMeasTaskHandler.Reset();
            }
        }

        /// <summary>
        /// Called from OnSettingsChanged(double[]) with false. The base version does the same as
        /// the parameterless overload.
        /// </summary>
        protected virtual void SettingsChanged(bool updateFrequencies)
        {
            this.SetTestParameters();

            if (mMeasTaskHandler != null)
            {
                mMeasTaskHandler.Reset();
            }
        }

        /// <summary>
        /// Results are copied in every case, but the UI is refreshed only when the form has an
        /// owner. The form must be a Windows Forms Form, because an "as" cast to another type
        /// yields null and reading Owner then throws.
        /// </summary>
        public virtual void OnNewResults(object obj)
        {
            mResults.CopyValues(obj);

            if ((mFormRef as System.Windows.Forms.Form).Owner != null)
            {
                mFormRef.UpdateUI(false);
            }
        }

        /// <summary>
        /// Same as OnNewResults, but it asks the form for an immediate update.
        /// </summary>
        public virtual void OnNewImmediateResults(object obj)
        {
            mResults.CopyValues(obj);

            if ((mFormRef as System.Windows.Forms.Form).Owner != null)
            {
                mFormRef.ImmediatelyUpdateUI(false);
            }
        }
        #endregion virtual methods

        #region Measurement properties
        public bool Running
        {
            get
            {
                // False when there is no engine, such as before InitDriver or after
                // ShutdownEngine.
                return mBodeEngine != null && mBodeEngine.IsOnline;
            }
        }

        public GlobalizedObject Settings
        {
            get { return mSettings as GlobalizedObject; }
        }

        public GlobalizedObject Results
        {
            get { return mResults as GlobalizedObject; }
        }

        public GlobalizedObject Comments
        {
            get { return mComments as GlobalizedObject; }
        }
        #endregion Properties

        #region Measurement protected methods
        protected void InitDriver(int devId)
        {
            // Creates a new engine for the given device ID and replaces the mBodeEngine reference.
            mBodeEngine = new Bode100Engine(devId, true);
            mBodeEngine.OnSamplesReadyHandler += new EventHandler<SamplesReadyEventArgs>(this.OnSamplesReady);
            mBodeEngine.OnCorruptSampleBlockHandler += new EventHandler<CorruptSampleBlockEventArgs>(this.OnCorruptData);
            mBodeEngine.OnWriteBufferAvailableHandler += new EventHandler(this.OnWriteContinue);

            // The task handler shares this engine, and ShutdownEngine clears it again.
            mMeasTaskHandler.BodeEngine = mBodeEngine;

            // The data and command queues are reset before the engine is used.
            mBodeEngine.DataReset();
            mBodeEngine.CommandReset();
        }

        protected void FireOnNewResults(object results)
        {
            if (OnNewResultsEvent != null)
                OnNewResultsEvent(results);
        }

        protected void FireOnTestSettingsChanged()
        {
            // invoke event to inform forms
            if (OnTestSettingsChangedEvent != null)
                OnTestSettingsChangedEvent();
        }

        /// <summary>
        /// Callback which called when the device
        /// has free space in its own cache
        /// </summary>
        private void OnWriteContinue(object sender, EventArgs e)
        {
            // Re-arms the worker loop when the device has room for more commands, except after a
            // stop or while a pause is granted. Both fields are read without the lock.
            if (this.mState != WorkState.Stopped && this.mPauseTest != ePauseTest.granted)
            {
                mStartSendingSignal.Set();
            }
        }

        /// <summary>
        /// Callback which collected the samples
        /// from the engines buffer and signals
        /// that they are new available
        /// </summary>
        private void OnSamplesReady(object sender, SamplesReadyEventArgs e)
        {
            // With no task to feed, incoming samples are discarded from the engine buffer and
            // nothing is evaluated.
            if (mMeasTaskHandler.IsTaskAvailable == false)
            {
                mBodeEngine.ClearSampleBuffer();
                return;
            }

            int sampleCount = e.SampleCount;
            
            if (this.mSampleBuffer != null)
            {
                // dont want manage with new memory
                for (int i = 0; i < sampleCount; ++i)
                {
                    try
                    {
                        // While the task handler is reading the buffer, no sample is pulled for
                        // this index, and the slot keeps its previous value.
                        if (!mMeasTaskHandler.ReadingSampleBuffer)
                        {
                            // GetNextSample is a property that yields the next sample from the
                            // engine on each read.
                            this.mSampleBuffer[i] = this.mBodeEngine.GetNextSample;
                        }
                        else
                        {
                            Trace.WriteLine(@"BaseTest: OnSamplesReady: Cannot fill SampleBuffer");
                        }
                    }
                    catch (InvalidOperationException invEX)
                    {
                        Trace.WriteLine(invEX);
                        // On InvalidOperationException the same index is retried, index 0 too.
                        // If the exception keeps recurring this loop never ends.
                        --i;
                    }
                    catch (Exception)
                    {
                    }
                }

                // ThreadSafeEval receives the engine's full count, including indices that were
                // skipped or whose read failed in the generic catch.
                this.ThreadSafeEval(sampleCount);
            }
        }

        /// <summary>
        /// Any corrupt sample block is reported as OnTestError without details.
        /// </summary>
        private void OnCorruptData(object sender, CorruptSampleBlockEventArgs e)
        {
            // invoke event to inform forms
            if (OnTestError != null)
                OnTestError();
        }

        /// <summary>
        /// Closes the interface to the sampling engine.
        /// </summary>
        protected void ShutdownEngine(bool doDispose)
        {
            // Handlers are removed, and the handler's engine reference is cleared, before the
            // engine is optionally disposed and dropped.
            if (mBodeEngine != null)
            {
                mBodeEngine.OnSamplesReadyHandler -= new EventHandler<SamplesReadyEventArgs>(this.OnSamplesReady);
                mBodeEngine.OnCorruptSampleBlockHandler -= new EventHandler<CorruptSampleBlockEventArgs>(this.OnCorruptData);
                mBodeEngine.OnWriteBufferAvailableHandler -= new EventHandler(this.OnWriteContinue);

                mMeasTaskHandler.BodeEngine = null;

                // Without doDispose the engine is only dereferenced, not disposed.
                if (doDispose)
                    ((IDisposable)mBodeEngine).Dispose();
                mBodeEngine = null;
            }
        }
        #endregion methods

        #region Measurement protected virtual methodes
        /// <summary>
        /// Throws unless a subclass supports averaging.
        /// </summary>
        public virtual void CopyAVGToResultset()
        {
            throw new NotImplementedException("You have to Implement CopyAVGToResultset(..)");
        }

        protected virtual void ThreadSafeWorkPreTask()
        {  }

        /// <summary>
        /// Subclasses must override this. The base version asserts and returns 1 ms.
        /// </summary>
        protected virtual TimeSpan ThreadSafeWorkMainTask()
        {
            Trace.Assert(false, "You must add override of ThreadSafeWork!", "" );
            return new TimeSpan(TimeSpan.TicksPerMillisecond);
        }

        protected virtual void ThreadSafeWorkPostTask()
        { }

        /// <summary>
        /// Called by Work while it holds the monitor. The returned span is how long Work sleeps,
        /// and TimeSpan.Zero ends the measurement.
        /// </summary>
        public virtual TimeSpan ThreadSafeWork()
        {
            this.ThreadSafeWorkPreTask();
            TimeSpan timeout = this.ThreadSafeWorkMainTask();
            this.ThreadSafeWorkPostTask();

            return timeout;
        }

        /// <summary>
        /// Called from OnSamplesReady with the number of samples just read; the return value is not
        /// used there. The base version asserts.
        /// </summary>
        public virtual int ThreadSafeEval(int sampleAmount)
        {
            Trace.Assert(false, "You must add override of ThreadSafeEval!", "");
            return 1;
        }

        public virtual void SetAVGSettings(int depth, bool depthIsInfinity, AVGType typeTR1, AVGType typeTR2, bool resetAVGArray)
        {
            // only used within vna base test class
        }

        /// <summary>
        /// Throws unless overridden.
        /// </summary>
        public virtual bool GetAVGInUse()
        {
            throw new NotImplementedException("GetAVGInUse()");
        }

        public virtual void SetAVGSettingsAverageMode(bool tr1On, bool tr2On)
        {
            // only used within vna base test class
        }

        /// <summary>
        /// All averaging accessors from here to AVGSettingsModeTR2 throw in the base class, and
        /// AveragingSupported returns false here.
        /// </summary>
        public virtual int AVGSettingsDepth
        {
            get { throw new NotImplementedException("AVGSettingsDepth"); }
        }

        public virtual int AVGSettingsActDepthTr1
        {
            get { throw new NotImplementedException("AVGSettingsActDepth"); }
            set { throw new NotImplementedException("AVGSettingsActDepth"); }
        }

        public virtual int AVGSettingsActDepthTr2
        {
            get { throw new NotImplementedException("AVGSettingsActDepth"); }
            set { throw new NotImplementedException("AVGSettingsActDepth"); }
        }

        public virtual bool AVGSettingsDepthIsInfinite
        {
            get { throw new NotImplementedException("AVGSettingsDepth"); }
        }

        public virtual AVGType AVGSettingsTypeTR1
        {
            get { throw new NotImplementedException("AVGSettingsDepth"); }
        }

        public virtual AVGType AVGSettingsTypeTR2
        {
            get { throw new NotImplementedException("AVGSettingsDepth"); }
        }

        public virtual bool AVGSettingsModeTR1
        {
            get { throw new NotImplementedException("AVGSettingsDepth"); }
        }

        public virtual bool AVGSettingsModeTR2
        {
            get { throw new NotImplementedException("AVGSettingsDepth"); }
        }

        public virtual bool AveragingSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Both traces default to Gain unless a subclass overrides them.
        /// </summary>
        public virtual MeasurementMode MeasurementModeTR1
        {
            get { return MeasurementMode.Gain; }
        }

        public virtual MeasurementMode MeasurementModeTR2
        {
            get { return MeasurementMode.Gain; }
        }
        #endregion virtual methods

        #region Measurement Virutal Methods for XML serialization
        /// <summary>
        /// Called only at the end of WriteCalibrationToXML.
        /// </summary>
        protected virtual void WriteAdditionalDataToXML(System.Xml.XmlWriter writer)
        {
            // only used within vna base test class
        }

        /// <summary>
        /// Called at the end of LoadFromXML with the caller's reader.
        /// </summary>
        protected virtual void LoadAdditionalDataFromXML(System.Xml.XmlReader reader)
        {
            // only used within vna base test class
        }
        #endregion Measurement 

        #region Measurement class methods to support the test XML file format and serialisation
        /// <summary>
        /// Each section goes to its own writer obtained from SerializationManager, and a section
        /// whose writer is null is skipped. The section order and contents must match what
        /// LoadFromXML reads back.
        /// </summary>
        public void WriteToXML(XmlWriter writer)
        {
            XmlWriter writerUI = SerializationManager.Instance.GetXmlWriter(SerializationManager.Type.ui);
            if (writerUI != null)
            {
                // UI section: the form's state and then the comments, inside one wrapping element.
                writerUI.WriteStartElement(Velteto.BFC.Constants.xmlUISettings);
                ((ICustomXMLSerializable)this.Form).WriteToXML(writerUI);
                mComments.WriteToXML(writerUI);
                writerUI.WriteEndElement();
                writerUI.Flush(); 
            }

            XmlWriter writerSetting = SerializationManager.Instance.GetXmlWriter(SerializationManager.Type.settings);
            if (writerSetting != null)
            {
                // The concrete test type is stored as an attribute. The measurement type and the
                // single flag come first, because LoadFromXML reads them by position.
                writerSetting.WriteStartElement(Velteto.BFC.Constants.xmlBodeTest);
                writerSetting.WriteAttributeString(Velteto.BFC.Constants.xmlTestType, this.GetType().ToString());

                writerSetting.WriteElementString(Velteto.BFC.Constants.xmlMeasurementType, mMeasurementType.ToString());
                writerSetting.WriteElementString(Velteto.BFC.Constants.xmlSingleMeasurement, XmlConvert.ToString(mSingleMeasurement));

                // write common testsettings
                ((ICustomXMLSerializable)mSettings).WriteToXML(writerSetting);

                ((ICustomXMLSerializable)mLevelSetup).WriteToXML(writerSetting);
                ((ICustomXMLSerializable)mDeviceSettingsManager.DeviceSettings).WriteToXML(writerSetting);

                writerSetting.WriteEndElement();
                writerSetting.Flush();
            }

            // No wrapping element is written around the calibration data here. The calibration
            // manager writes its own content.
            XmlWriter writerCalibration = SerializationManager.Instance.GetXmlWriter(SerializationManager.Type.calibration);
            if (writerCalibration != null)
            {
                ((ICustomXMLSerializable)mCalibrationManager).WriteToXML(writerCalibration);

                writerCalibration.Flush();
            }

            // Results are written last, matching the read order.
            XmlWriter writerResults = SerializationManager.Instance.GetXmlWriter(SerializationManager.Type.results);
            if (writerResults != null)
            {
                mResults.WriteToXML(writerResults);
                writerResults.Flush();
            }
        }

        public void LoadFromXML(XmlReader reader)
        {
            ((BaseTestForm)this.Form).ResetCommentAnnotations();

            XmlReader readerUI = SerializationManager.Instance.GetXmlReader(SerializationManager.Type.ui);
            // Advances past the first node before the form parses its part.
            readerUI.Read(); // skip this defnition

            try
            {
                ((ICustomXMLSerializable)this.Form).LoadFromXML(readerUI);
                // Any failure while loading comments resets them to empty text and disables them;
                // the load goes on.
                try
                {
                    mComments.LoadFromXML(readerUI);
                }
                catch (Exception)
                {
                    // Comments.LoadFromXML throws an error when the Node doesn't exist
                    // this is NOT an error.
                    mComments.CommentPlainText = "";
                    mComments.CommentRTFText = "";
                    mComments.Enabled = false;
                }
            }
            catch (Exception e)
            {
                // Other UI load failures are rethrown as XmlException carrying only the message.
                throw new XmlException(e.Message);
            }

            if (readerUI != null)
            {
                readerUI.Close();
                readerUI = null;
            }

            XmlReader readerSettings = SerializationManager.Instance.GetXmlReader(SerializationManager.Type.settings);
            readerSettings.Read(); // skip this definition
            String valueString = readerSettings.Value;

            // Read by position in the order WriteToXML wrote them: measurement type, single flag,
            // test settings, level setup, then device settings.
            mMeasurementType = DeviceSetup.XmlReadMeasurementTypeFromString(readerSettings.ReadElementContentAsString());
            mSingleMeasurement = readerSettings.ReadElementContentAsBoolean();

            ((ICustomXMLSerializable)mSettings).LoadFromXML(readerSettings);
            
            ((ICustomXMLSerializable)mLevelSetup).LoadFromXML(readerSettings);

            // Once the device settings have loaded, the test settings' Level is synced from the
            // loaded level setup.
            try
            {
                ((ICustomXMLSerializable)mDeviceSettingsManager.DeviceSettings).LoadFromXML(readerSettings);
                (this.Settings as BaseTestSettings).Level = this.LevelSetup.LeveldBm;
            }
            catch (Exception e)
            {
                throw new XmlException(e.Message);
            }

            if (readerSettings != null)
            {
                readerSettings.Close();
                readerSettings = null;
            }

            XmlReader readerCalibration;
            try
            {
                // Any failure while reading calibration is rethrown as XmlException carrying only
                // the message.
                readerCalibration = SerializationManager.Instance.GetXmlReader(SerializationManager.Type.calibration);
                ((ICustomXMLSerializable)mCalibrationManager).LoadFromXML(readerCalibration);

                if (readerCalibration != null)
                {
                    readerCalibration.Close();
                    readerCalibration = null;
                }
            }
            catch (Exception e)
            {
                throw new XmlException(e.Message);
            }

            // Results are loaded last, then the chart is initialised from them.
            XmlReader readerResults = SerializationManager.Instance.GetXmlReader(SerializationManager.Type.results);
            mResults.LoadFromXML(readerResults);

            if (readerResults != null)
            {
                readerResults.Close();
                readerResults = null;
            }

            ((BaseTestForm)this.Form).InitChartFirstTime();

            LoadAdditionalDataFromXML(reader);
        }

        /// <summary>
        /// Writes into the caller's writer inside one test element: the test type attribute, then
        /// settings, device settings and the calibration manager, then any extra subclass data.
        /// </summary>
        public void WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
        {
            writer.WriteStartElement(Velteto.BFC.Constants.xmlBodeTest);

            writer.WriteAttributeString(Velteto.BFC.Constants.xmlTestType, this.GetType().ToString());

            ((ICalibrationXMLSerializable)mSettings).WriteCalibrationToXML(writer, type);

            ((ICalibrationXMLSerializable)mDeviceSettingsManager.DeviceSettings).WriteCalibrationToXML(writer, type);

            ((ICalibrationXMLSerializable)mCalibrationManager).WriteCalibrationToXML(writer, type);

            WriteAdditionalDataToXML(writer);

            writer.WriteEndElement();
            writer.Flush();
        }

        public void LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
        {
            // Rejects input that is not positioned on the test element.
            if (!reader.IsStartElement(Velteto.BFC.Constants.xmlBodeTest))
                throw new XmlException(BodeAnalyzer.Properties.Resources.ExceptionXMLWrongStartBodeTest +
                                       BodeAnalyzer.Properties.Resources.ExceptionXMLAbortReading);

            // Steps onto the type attribute without checking it. ReadStartElement then moves into
            // the element's content.
            reader.MoveToFirstAttribute();
            reader.ReadStartElement();

            try
            {
                ((ICalibrationXMLSerializable)mSettings).LoadCalibrationFromXML(reader, type);
            }
            catch (Exception e)
            {
                // Each part's failure is rethrown as a plain Exception carrying only the message.
                // The parts are read in the order WriteCalibrationToXML wrote them.
                throw new Exception(e.Message);
            }

            try
            {
                ((ICalibrationXMLSerializable)mDeviceSettingsManager.DeviceSettings).LoadCalibrationFromXML(reader, type);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            try
            {
                ((ICalibrationXMLSerializable)mCalibrationManager).LoadCalibrationFromXML(reader, type);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            // Consumes the closing test element.
            reader.ReadEndElement();
        }
        #endregion Measurement XML methodes
        #endregion methods

        #region Measurement embedded class
        /// <summary>
        /// Holds the comment in plain, RTF and HTML form, plus an enabled flag. LoadFromXML in the
        /// outer class resets it on a failed load.
        /// </summary>
        public class TestComments : GlobalizedObject, ITestComments, ICustomXMLSerializable
        {
            #region Member declarations
            private string m_commentRTFText;
            private string m_commentPlainText;
            /// <summary>
            /// HTML text is kept only in memory. WriteToXML writes the enabled flag, the plain text
            /// and the RTF text.
            /// </summary>
            private string m_commentHTMLText;
            private bool m_enabled;
            #endregion Member declarations

            #region Constructor and destructor
            public TestComments(bool enabled, string commentPlainText,
            string commentRTFText, string commentHTMLText)
                : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                m_enabled = enabled;
                m_commentPlainText = commentPlainText;
                m_commentRTFText = commentRTFText;
                m_commentHTMLText = commentHTMLText;
            }
            #endregion Constructor and destructor

            #region Properties
            public string CommentPlainText
            {
                get{ return m_commentPlainText; }
                set { m_commentPlainText = value; }
            }
            public string CommentRTFText
            {
                get { return m_commentRTFText; }
                set { m_commentRTFText = value; }
            }
            public string CommentHTMLText
            {
                get { return m_commentHTMLText; }
                set { m_commentHTMLText = value; }
            }

            public bool Enabled
            {
                get { return m_enabled; }
                set { m_enabled = value; }
            }
            #endregion Properties

            #region Public Method XML serialization
            void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
            {
                // Element order is enabled, plain text, RTF text. LoadFromXML reads them by
                // position, so the order must not change.
                writer.WriteStartElement(Velteto.BFC.Constants.xmlTestComments);
                writer.WriteElementString(Velteto.BFC.Constants.xmlEnabled, XmlConvert.ToString(m_enabled));
                writer.WriteElementString(Velteto.BFC.Constants.xmlCommentPlainText, m_commentPlainText);
                writer.WriteElementString(Velteto.BFC.Constants.xmlCommentRTFText, m_commentRTFText);
                writer.WriteEndElement();
            }

            void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
            {
                // Throws when the reader is not on the comments element. The outer LoadFromXML
                // treats that as "no comments".
                if (!reader.IsStartElement(Velteto.BFC.Constants.xmlTestComments))
                    throw new XmlException(BodeAnalyzer.Properties.Resources.ExceptionXMLWrongStartElement + 
                                           Velteto.BFC.Constants.xmlTestComments);

                // read start element and also the attributes
                reader.ReadStartElement();

                // The child elements are read by position, without checking their names.
                Enabled = reader.ReadElementContentAsBoolean();
                CommentPlainText = reader.ReadElementContentAsString();
                CommentRTFText = reader.ReadElementContentAsString();

                // Consumes the closing comments element, leaving the reader after this section.
                reader.ReadEndElement();
            }
            #endregion Method
        }
        #endregion Embedded Class
    }
}
