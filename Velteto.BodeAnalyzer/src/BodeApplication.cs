/*
 * Top-level application object that owns the document, the firmware loader and the calibrator,
 * connects to an analyzer, runs measurements and saves or loads configuration files. The
 * constructor builds the loader, then the document around it, then the calibrator around the
 * document. A device is chosen by ScanAndSelectFirstDevice or SelectDevice, and InitDevice then
 * runs SetUpDevice to download firmware, read calibration data from the device and run internal
 * calibration. Measurements run on a dedicated thread created by StartTesting and ended by
 * StopTesting. Serialize and DeSerialize go through SerializationManager and the document's XML
 * methods, and FileChanged re-serializes into memory and compares the result with the file on
 * disk.
 */
namespace Velteto.BodeAnalyzer
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Runtime.InteropServices;

    using BFC = Velteto.BFC;

    using Velteto.BodeAnalyzer;
    using Velteto.BodeAnalyzer.BodeCommon;
    using Velteto.BodeAnalyzer.Calibration;
    using Velteto.BodeAnalyzer.Device;
    using Velteto.BodeAnalyzer.Device.Setup;
    using Velteto.BodeAnalyzer.FWLoader;
    using Velteto.BodeAnalyzer.Measurement;
    using Velteto.BodeAnalyzer.Measurement.Sweep;
    using Velteto.BodeAnalyzer.Serialization;
    using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
    using Velteto.BodeAnalyzer.BodeLibrary.Exceptions;
    using Velteto.BodeAnalyzer.Properties;
    using Velteto.BodeAnalyzer.Forms;
    using Velteto.BodeAnalyzer.UI;
    using Velteto.BodeAnalyzer.Automation;

    using Ionic.Zip;

    /// <summary>
    /// Top Level BodeApplication for standalone or embedded application
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("VELTETO.BodeAnalyzer")]
    [Guid("A2EF9EBE-931A-445b-9EEF-29F335F58507")]
    public class BodeApplication
        : AutoBase, IDisposable, IAutoBodeApplication
    {
        /// <summary>
        /// Delegate for EventHandling
        /// </summary>
        /// <param name="error"></param>
        public delegate void InternalCalibrationFailedDelegate(string error);
        /// <summary>
        /// Called, when internal calibration fails. Parameter contains a description of the error
        /// </summary>
        public event InternalCalibrationFailedDelegate InternalCalibrationFailedEvent;

        /// <summary>
        /// Name and filepath for the Bode100 Firmware
        /// </summary>
        private readonly string FirmwareFileBode = "\\Firmware\\Bode.hex";

        /// <summary>
        /// Name and filepath for the FRA Firmware
        /// </summary>
        private readonly string FirmwareFileFRA = "\\Firmware\\FRANALYZER.hex";

        /// <summary>
        /// Default File Name for the DefaultConfigration
        /// </summary>
        private readonly string DefaultConfigurationFileName = "BodeDefaultConfiguration.bodex";

        /// <summary>
        /// File Name for the LastSessionConfiguration file
        /// </summary>
        private readonly string LastSessionConfigurationFileName = "BodeLastSessionConfiguration.bodex";
        /// <summary>
        /// File Name for the DefaultTestSettings file
        /// </summary>
        private readonly string DefaultTestSettingsFileName = "BodeDefaultTestSettings.xml";
        /// <summary>
        /// File Name for the LastSessionTestningSettings file
        /// </summary>
        private readonly string LastSessionTestSettingsFileName = "BodeLastSessionTestSettings.xml";

        /// <summary>
        /// Registry key of the application path for FRA devices
        /// </summary>
        private readonly string RegistryAppPathKeyFRA = "FRAnalyzer.exe";

        /// <summary>
        /// Returned unchanged by DefaultDeviceSerialNumber.
        /// </summary>
        private const string mDefaultDeviceSerialNumber = "Demo";

        /// <summary>
        /// Two-space indentation shared by DefaultXmlWriterSettings and the writer settings built
        /// in SerializeCalibrationData, so both kinds of file are laid out the same way.
        /// </summary>
        private const string IndentChars = "  ";

        /// <summary>
        /// Automatically converted files that are required for this file format version will be written to the temp path of the operating system.
        /// </summary>
        public static readonly bool WRITE_CONV_FILES_TO_TEMP = false;

        /// <summary>
        /// Private member object BodeDoc
        /// </summary>
        private BodeDoc mDocument;

        /// <summary>
        /// Private member object TestThreadData
        /// </summary>
        private TestThreadData mTestThreadData;

        /// <summary>
        /// Private member object Thread
        /// </summary>
        private Thread mTestThread;

        /// <summary>
        /// Private member object Calibrator
        /// </summary>
        private Calibrator mCalibrator;

        /// <summary>
        /// Private member variable for the FiremwareLoader
        /// </summary>
        private BodeFWLoader mFirmwareLoader;

        /// <summary>
        /// Private member object AutoResetEvent. Used to synchronize after an error has occured during device setup
        /// </summary>
        private AutoResetEvent mInitDeviceFinished;

        /// <summary>
        /// Private member bool is defined if the device is online or not
        /// </summary>
        private bool mIsOnline = false;

        /// <summary>
        /// Set in the constructor from BodeVersion.ConfigPath(), and the directory is created there
        /// if it is missing. The configuration and test-settings paths are built by plain string
        /// concatenation with this value, with no separator inserted, so any separator between
        /// directory and file name has to be part of this value already.
        /// </summary>
        private string mUserAppDataDirPath;

        private string mBodeFileSoftwareVersion = "0.0.0.0";
        /// <summary>
        /// Set by DeSerialize to the path of the file produced by converting an older format, or to
        /// empty when nothing was converted. When it is not blank, FileChanged compares against
        /// this file instead of the path it is given. DeSerialize has a local variable with the
        /// same name, so it assigns this field through this.
        /// </summary>
        string convertedTempFile = string.Empty;

        /// <summary>
        /// Returned and replaced by the automation Name property. The constructor sets a fixed
        /// default.
        /// </summary>
        private string mName;
        /// <summary>
        /// Plain storage behind Owner. Nothing in this class reads it.
        /// </summary>
        private object mOwner;

        /// <summary>
        /// Implementation of standard Constructor
        /// </summary>
        public BodeApplication()
        {
            // Runs first, before the BodeDoc below is created.
            TestFormFactory.ClearList();
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var version = assembly.GetName().Version;

            var verString = version.ToString();

            // Creates the directory returned by UserConfigFilePath, but only for the Bode
            // executable and for the automation host.
            CreateUserConfigPath();

            var userConfigFilePath = UserConfigFilePath;

            var currentDir = AppDomain.CurrentDomain.BaseDirectory;

            // Every configuration and test-settings path is built from this directory, so it is
            // created here, before any of those properties can be read.
            mUserAppDataDirPath = BodeVersion.ConfigPath();
            if (!Directory.Exists(mUserAppDataDirPath))
            {
                Directory.CreateDirectory(mUserAppDataDirPath);
            }

            //Create Firmwareloader
            mFirmwareLoader = new BodeFWLoader();

            //Create BodeDoc
            mDocument = new BodeDoc(mFirmwareLoader, this);
            // True when the process is neither the Bode nor the FRAnalyzer executable. That covers
            // the case where the class is created through COM by another host.
            mDocument.Automation = IsExeAutomationInterface;



            // Starts unsignaled. SetUpDevice signals it in its finally block only when it got a
            // progress callback. InitDevice waits on it only in that same case, so each Set has
            // exactly one matching wait.
            mInitDeviceFinished = new AutoResetEvent(false);

            //Create Calibrator
            mCalibrator = new Calibrator(mDocument);

            // Default value returned by the automation Name property until a client replaces it.
            mName = "MyBodeApplication";
        }

        public object Owner
        {
            get { return mOwner; }
            set { mOwner = value; }
        }

        public event DeviceRemovedDelegate OnDeviceRemoved;

        /// <summary>
        /// Called by OnRemoveDevice after SetDisconnectedState. Subscribers therefore already see
        /// the zero device selected and IsOnline false.
        /// </summary>
        protected void OnDeviceRemovedHandler()
        {
            if (OnDeviceRemoved != null)
            {
                OnDeviceRemoved();
            }
        }

        public event EventHandler StopMeasurementRequested;

        /// <summary>
        /// The application does not stop anything itself here; it only tells subscribers that a
        /// stop is wanted. A null argument is replaced by EventArgs.Empty, and with no subscribers
        /// the call does nothing.
        /// </summary>
        public void RequestMeasurementStop(EventArgs e = null)
        {
            if (this.StopMeasurementRequested != null)
            {
                if (e == null)
                    e = EventArgs.Empty;

                StopMeasurementRequested(this, e);
            }
        }

        public event EventHandler StartMeasurementRequested;

        /// <summary>
        /// Counterpart of RequestMeasurementStop: it only raises StartMeasurementRequested,
        /// replacing a null argument with EventArgs.Empty.
        /// </summary>
        public void RequestMeasurementStart(EventArgs e = null)
        {
            if (this.StartMeasurementRequested != null)
            {
                if (e == null)
                    e = EventArgs.Empty;

                StartMeasurementRequested(this, e);
            }
        }

        #region IBodeApplication Members

        /// <summary>
        /// The document's automation object, cast with as. The property returns null if that object
        /// does not implement IAutoDocument.
        /// </summary>
        IAutoDocument IAutoBodeApplication.Document
        {
            get { return mDocument.AutomationObject as IAutoDocument; }
        }

        string IAutoBodeApplication.Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        string IAutoBodeApplication.Version
        {
            // Reads the version of the executing assembly on every call instead of caching it.
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// Only forces a garbage collection and waits for pending finalizers. It does not dispose
        /// the document or release any device.
        /// </summary>
        void IAutoBodeApplication.Quit()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        #endregion
        /// <summary>
        /// Dispose the object
        /// </summary>
        public void Dispose()
        {
            // Detaches automation from the document and then drops the reference. After this,
            // Document returns null, and methods that use it throw.
            Trace.WriteLine("BodeApp Dispose ......");

            mDocument.DetachAutomation();
            mDocument = null;
        }

        /// <summary>
        /// Compares the process friendly name with BodeConstants.BodeExeName, uppercasing both
        /// sides so case does not matter.
        /// </summary>
        private bool IsExeBode
        {
            get
            {
                string appName = AppDomain.CurrentDomain.FriendlyName.ToUpper();
                if (string.Equals(appName, BodeConstants.BodeExeName.ToUpper()))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Same comparison as IsExeBode, but against the FRAnalyzer executable name.
        /// </summary>
        private bool IsExeFRAnalyzer
        {
            get
            {
                string appName = AppDomain.CurrentDomain.FriendlyName.ToUpper();
                if (string.Equals(appName, BodeConstants.FRAnalyzerExeName.ToUpper()))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The automation case is whatever is left: any process whose name matches neither
        /// executable.
        /// </summary>
        private bool IsExeAutomationInterface
        {
            get
            {
                if (IsExeBode)
                {
                    return false;
                }
                if (IsExeFRAnalyzer)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Chooses the configuration directory by host. The Bode executable uses
        /// BodeVersion.ConfigPath(). FRAnalyzer uses the directory of the per-user
        /// roaming-and-local configuration file reported by ConfigurationManager. An automation
        /// host uses BodeVersion.ConfigPathCommon().
        /// </summary>
        public string UserConfigFilePath
        {
            get
            {
                string userCommonAppDataPath = string.Empty;
                if (IsExeBode)
                {
                    userCommonAppDataPath = BodeVersion.ConfigPath();
                }
                else if (IsExeFRAnalyzer)
                {
                    userCommonAppDataPath = Path.GetDirectoryName(
                                            ConfigurationManager
                                            .OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath);
                }
                else
                {
                    // Automation Interface
                    userCommonAppDataPath = BodeVersion.ConfigPathCommon();
                }

                return userCommonAppDataPath;
            }
        }

        /// <summary>
        /// Public accessor to Document object (read only)
        /// </summary>
        public BodeDoc Document
        {
            // Read-only access to the document. Returns null after Dispose.
            get { return mDocument; }
        }

        /// <summary>
        /// Public accessor to Calibrator object (read only)
        /// </summary>
        public Calibrator Calibrator
        {
            // Calibrator created in the constructor around the same document. SelectDevice and
            // SetDisconnectedState keep its DevId in step with the selected device.
            get { return mCalibrator; }
        }

        /// <summary>
        /// Indicates wether the device is online or not (read only)
        /// </summary>
        public bool IsOnline
        {
            // Set true only by SelectDevice with a non-null device, and reset to false by
            // SetDisconnectedState.
            get { return mIsOnline; }
        }

        /// <summary>
        /// Read only property for accessing the default configuration file
        /// Creates a file from resource if it does not exists
        /// </summary>
        public string DefaultConfigurationFilePath
        {
            // If the file is missing, it is written once from the embedded
            // BodeDefaultConfiguration resource. An existing file is never overwritten, so user
            // edits survive.
            get
            {
                string fileName = mUserAppDataDirPath + DefaultConfigurationFileName;
                if (!File.Exists(fileName))
                {
                    File.WriteAllBytes(fileName, Resources.BodeDefaultConfiguration);
                }

                return fileName;
            }
        }

        /// <summary>
        /// Read only property  for accessing the LastSession configuration file
        /// Creates a file from resource if it does not exists
        /// </summary>
        public string LastSessionConfigurationFilePath
        {
            // Seeded from the same default-configuration resource the first time it is read, so a
            // first start loads the defaults as the "last session".
            get
            {
                string fileName = mUserAppDataDirPath + LastSessionConfigurationFileName;
                if (!File.Exists(fileName))
                {
                    File.WriteAllBytes(fileName, Resources.BodeDefaultConfiguration);
                }

                return fileName;
            }
        }

        /// <summary>
        /// Unlike the two configuration paths, this only builds the path and never creates the
        /// file. Callers must handle a file that does not exist.
        /// </summary>
        public string DefaultTestSettingsFilePath
        {
            get
            {
                return mUserAppDataDirPath + DefaultTestSettingsFileName;
            }
        }

        /// <summary>
        /// Path only, like DefaultTestSettingsFilePath. No file is created here.
        /// </summary>
        public string LastSessionTestSettingsFilePath
        {
            get
            {
                return mUserAppDataDirPath + LastSessionTestSettingsFileName;
            }
        }

        public string DefaultDeviceSerialNumber
        {
            get
            {
                return mDefaultDeviceSerialNumber;
            }
        }

        /// <summary>
        /// Read only property which indicatre if the measurent is running or not
        /// </summary>
        public bool TestRunning
        {
            // True only when a test thread has been set up, it holds a test, and that test reports
            // Running. Before the first StartTesting this is false.
            get { return mTestThreadData != null && mTestThreadData.Test != null && mTestThreadData.Test.Running; }
        }

        /// <summary>
        /// Private member for Firmwareloader
        /// </summary>
        protected BodeFWLoader FirmwareLoader
        {
            get { return mFirmwareLoader; }
        }

        /// <summary>
        /// Creates the directory for the Bode executable and for the automation host. For
        /// FRAnalyzer no directory is created here.
        /// </summary>
        public void CreateUserConfigPath()
        {
            if (IsExeAutomationInterface || IsExeBode)
            {
                var appName = UserConfigFilePath;
                if (!Directory.Exists(appName))
                {
                    Directory.CreateDirectory(appName);
                }
            }
        }

        /// <summary>
        /// Method for updating the calibrator with the setup values of the seleted measurement
        /// </summary>
        public void UpdateCalibratorWithSelectedMeasurementSetup()
        {
            // Copies the selected device's setup into the calibrator's measurement setup. It needs
            // Document.SelectedDevice to be set.
            mCalibrator.MeasurementSetup.CopyValues(this.Document.SelectedDevice.DeviceSetup);
        }

        /// <summary>
        /// Forwards new results to the running test
        /// </summary>
        /// <param name="results"></param>
        public void CallOnNewResultsFromRunningTest(object results)
        {
            // Results that arrive while no test is running are dropped without notice.
            if (TestRunning)
            {
                mTestThreadData.Test.OnNewResults(results);
            }

        }

        /// <summary>
        /// Method used to scan avaible devices
        /// </summary>
        public void ScanAndSelectFirstDevice()
        {
            // The finally block makes SelectDevice run even when the scan throws. With no device
            // chosen, SelectDevice falls back to the disconnected state, and the exception still
            // propagates after that.
            BodeDevice selectedDevice = null;
            try
            {
                Trace.WriteLine("ScanAndSelectFirstDevice ...");
                this.Document.ConnectedDevices.ScanForDevices();
                Trace.WriteLine("ScanAndSelectFirstDevice finished successfully!");
                 
                //iterate through the list
                //and select the first device not yet selected in another Bode100 Series Analyzer tab
                foreach (BodeDevice device in Document.ConnectedDevices)
                {
                    // UsedDevices is static, so it is shared by every BodeApplication in the
                    // process. For example, with devices A and B connected and A already used by
                    // another instance, this instance picks B. If every device is already used,
                    // selectedDevice stays null.
                    if (!BodeFWLoader.UsedDevices.Contains(device.SerialNumber))
                    {
                        selectedDevice = device;
                        break;
                    }
                }
            }
            finally
            {
                SelectDevice(selectedDevice);
            }
        }

        /// <summary>
        /// A non-null device becomes the selected device, its serial number is added to the shared
        /// UsedDevices list, and the calibrator takes its DeviceID. Null leads to
        /// SetDisconnectedState. Nothing in this method removes a serial number from UsedDevices.
        /// </summary>
        public void SelectDevice(BodeDevice device)
        {
            if (device != null)
            {
                mIsOnline = true;
                Document.SelectedDevice = device;
                BodeFWLoader.UsedDevices.Add(device.SerialNumber);
                mCalibrator.DevId = device.DeviceID;
            }
            else
            {
                SetDisconnectedState();
            }
        }

        /// <summary>
        /// IndexOf gives -1 for a form that is not in the list. The overload below rejects that
        /// index and returns false.
        /// </summary>
        public bool SelectMeasurement(BaseTestForm testForm, bool forceSelection = false)
        {
            int selectedIdx = Document.TestForms.IndexOf(testForm);
            return SelectMeasurement(selectedIdx, forceSelection);
        }

        /// <summary>
        /// Out-of-range ids return false; for example, with three forms, id 3 is rejected. Choosing
        /// the index that is already selected returns true without reapplying anything, unless
        /// forceSelection is set. On an actual change, the test's settings are pushed into the
        /// device setup and its fixed settings are saved.
        /// </summary>
        public bool SelectMeasurement(int id, bool forceSelection = false)
        {
            if (id < 0 || id >= Document.TestForms.Count)
            {
                return false;
            }

            if (id != Document.SelectedTestIdx || forceSelection)
            {
                Document.SelectedTestIdx = id;
                if (Document.SelectedTest != null)
                {
                    Document.SelectedTest.UpdateDevicSetupWithTestSettings();
                    Document.SelectedTest.SaveFixedSettings();
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the frequency limits from the document's calibration data to the settings of
        /// every form's test. Each setting object is reached through an as-cast to ITestSettings.
        /// </summary>
        public void CheckFrequencyEntries()
        {
            foreach (BaseTestForm form in Document.TestForms)
            {
                (form.Test.Settings as ITestSettings).UpdatePropertiesMinMax(Document.CalibrationData);
            }
        }

        /// <summary>
        /// Refreshes all min/max limits after calibration data has been read from the device.
        /// SetUpDevice calls it after internal calibration.
        /// </summary>
        public void UpdatePropertiesWithDataFromFRAM()
        {
            // A temporary DeviceSetup runs its limit update against the current calibration data.
            // The object is not kept afterwards.
            var dummyDev = new DeviceSetup(Document);
            dummyDev.UpdatePropertiesMinMax(Document.CalibrationData);

            //modify all tests with max-min values that eventually have been changed due to internal calibration as well

            foreach (BaseTestForm form in Document.TestForms)
            {
                // Forms without a test are skipped here, unlike in CheckFrequencyEntries.
                if (form.Test != null)
                {
                    (form.Test.Settings as ITestSettings).UpdatePropertiesMinMax(Document.CalibrationData);
                }
            }
        }

        /// <summary>
        /// Method to set up the device
        /// including a possible firmware upgrade
        /// </summary>
        /// <param name="showProgressDialog"></param>
        /// <param name="dialogOwner"></param>
        public virtual void InitDevice(bool showProgressDialog, IWin32Window dialogOwner)
        {
            // While setup runs, a device-removed notice goes to OnRemoveDeviceDuringStartUp, which
            // also aborts calibration, instead of the normal handler. Removing first means the
            // startup handler is subscribed only once. The normal handler is restored at the end
            // of the method, whether or not the device was online.
            Trace.WriteLine("InitDevice started ...");
            BodeFWLoader.OnRemoveDeviceHandler -= this.OnRemoveDevice;
            BodeFWLoader.OnRemoveDeviceHandler += this.OnRemoveDeviceDuringStartUp;

            // When offline, nothing is set up; only the handler swap and restore take place.
            if (IsOnline)
            {
                if (showProgressDialog)
                {
                    // An existing splash form is reused as the progress display. Only without one
                    // is a ProgressWindow created and shown modally.
                    IProgressCallback progressCallback = BodeAnalyzer.UI.SplashScreen.SplashForm;
                    if (progressCallback == null)
                        progressCallback = new ProgressWindow();
                    
                    // Setup runs on a pool thread so that the calling thread can show the modal
                    // progress dialog meanwhile.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(SetUpDevice), progressCallback);

                    //start setup dialog if needed
                    if (progressCallback is ProgressWindow)
                    {
                        (progressCallback as ProgressWindow).Text = Resources.ConnectProgressDialogCaption;
                        (progressCallback as ProgressWindow).ShowDialog(dialogOwner);
                    }

                    // Blocks until SetUpDevice signals in its finally block. When the splash form
                    // is the progress display, no modal dialog is shown, so the caller waits here
                    // for the whole setup.
                    this.mInitDeviceFinished.WaitOne();
                }
                else
                {
                    // Runs on the calling thread without progress. SetUpDevice then does not
                    // signal mInitDeviceFinished, and nothing waits for it.
                    SetUpDevice(null);
                }

                // IsOnline is checked again because any failure in SetUpDevice switches to the
                // disconnected state. Source states are refreshed only when a selected test exists
                // and is not running.
                if (IsOnline && Document.SelectedTest != null && !Document.SelectedTest.Running)
                {
                    Document.SelectedDevice.DeviceSetup.UpdateSourcesState();
                }
            }

            // Puts the normal device-removed handler back in place of the startup one.
            BodeFWLoader.OnRemoveDeviceHandler -= this.OnRemoveDeviceDuringStartUp;
            BodeFWLoader.OnRemoveDeviceHandler += this.OnRemoveDevice;
        }

        /// <summary>
        /// For canceling the firmware update while downloading.
        /// Must be set back if this state should not be continued afterwards
        /// </summary>
        internal void SetDisconnectedState()
        {
            // A copy of the currently selected device is taken before the list is cleared. Its
            // setup is then copied onto the zero device, so the user's settings survive a
            // disconnect or a cancelled setup.
            BodeDevice dummy = null;
            // Tests the device count, not whether SelectedDevice is set, before copying the
            // selected device.
            if (Document.ConnectedDevices.Count > 0)
            {
                dummy = new BodeDevice(Document.SelectedDevice);
            }

            mIsOnline = false;
            Document.ConnectedDevices.Clear();
            Document.ConnectedDevices.Add(Document.ZeroDevice);
            Document.SelectedDevice = Document.ConnectedDevices[0];
            // -1 is the calibrator's device id whenever no real device is selected.
            mCalibrator.DevId = -1;

            if (dummy != null)
            {
                Document.SelectedDevice.CopyDeviceSetup(dummy);
            }
        }

        /// <summary>
        /// Method to fire the the internal Calibration Failed Event
        /// </summary>
        /// <param name="error"></param>
        private void FireInternalCalibrationFailedEvent(string error)
        {
            // Raised from SetUpDevice's finally block. When setup ran through InitDevice with
            // progress, handlers run on the pool thread, not the UI thread.
            if (InternalCalibrationFailedEvent != null)
            {
                InternalCalibrationFailedEvent(error);
            }
        }

        /// <summary>
        /// Method to inform the test and the developer gui tab about the new calibrated data
        /// </summary>
        private void reinitProbeCalibrationData()
        {
            // Every test that has probe calibration data is re-initialised over the range from
            // CalculateProbeCalStartFrequency up to the calibrator's Fmax.
            for (int idx = 0; idx < Document.TestForms.Count; idx++)
            {
                if (Document.TestForms[idx].Test.ProbeCalibrationData != null)
                {
                    Document.TestForms[idx].Test.ProbeCalibrationData.Init(CalculateProbeCalStartFrequency(Document.TestForms[idx].Test), Calibrator.CalibrationData.Fmax);
                }
            }
        }

        /// <summary>
        /// Starting frequency for probe calibration. If the test already has gain or impedance
        /// probe calibration, it is the first stored calibration frequency (10 when none is
        /// stored). Otherwise it is 10 when MinMeasFrequency is at least 10, and 1 below that. The
        /// result is never below the calibrator's Fmin. Example: MinMeasFrequency 1, no probe
        /// calibration, Fmin 10 gives 1, raised to 10. Example: MinMeasFrequency 100, gain
        /// calibration stored from 50, Fmin 1 gives 50.
        /// </summary>
        private double CalculateProbeCalStartFrequency(ITest test)
        {
            double minMeasFrequency = (test.Settings as BaseTestSettings).MinMeasFrequency;
            // Used when the probe calibration data holds no frequencies.
            double minProbeCalFrequency = 10;
            double minProbeCalPreferedFrequency = Calibrator.CalibrationData.Fmin;
            if (test.ProbeCalibrationData.Frequencies != null && test.ProbeCalibrationData.Frequencies.Length > 0)
            {
                minProbeCalFrequency = (double) test.ProbeCalibrationData.Frequencies[0];
            }
            if (minMeasFrequency >= 10)
            {
                //typical System BNC to Circuit
                if (test.ProbeCalibrationData.GainCalibrationAvailable || test.ProbeCalibrationData.ImpedanceCalibrationAvailable)
                {
                    minProbeCalPreferedFrequency = minProbeCalFrequency;
                }
                else
                {
                    minProbeCalPreferedFrequency = 10;
                }
            }
            else
            {
                //Transmission and Gain Phase
                if (test.ProbeCalibrationData.GainCalibrationAvailable || test.ProbeCalibrationData.ImpedanceCalibrationAvailable)
                {
                    minProbeCalPreferedFrequency = minProbeCalFrequency;
                }
                else
                {
                    minProbeCalPreferedFrequency = 1;
                }
            }
            return  Math.Max(minProbeCalPreferedFrequency, Calibrator.CalibrationData.Fmin);
        }

        /// <summary>
        /// Runs the whole connect sequence: choose firmware by device type, download it, read
        /// calibration data from the device's FRAM, check the hardware identifier, then run
        /// internal calibration. Each failure branch calls SetDisconnectedState and records
        /// errorMessage. The finally block ends the progress display, signals InitDevice and raises
        /// the failure event once.
        /// </summary>
        private void SetUpDevice(object progressCallback)
        {
            IProgressCallback progress = progressCallback as IProgressCallback;

            String errorMessage = String.Empty;

            try
            {
                //Infform the Progress-Display
                if (progress != null)
                {
                    progress.Begin(0, 100);
                }

                int customerVID;
                int customerPID;
                String firmwareFilename; // That's the file name as inside the package
                byte customerIdentifier;

                // The device type decides the USB ids, the firmware file and the hardware
                // identifier that the FRAM data must report.
                DeviceType deviceType = Document.SelectedDevice.DeviceType;

                if (deviceType == DeviceType.FRA)
                {
                    customerVID = 0xF002;
                    customerPID = 2; //usb id value for the FRA loader
                    firmwareFilename = FirmwareFileFRA;
                    customerIdentifier = 0x59;
                }
                else if (deviceType == DeviceType.Bode100)
                {
                    customerVID = 0xF000;
                    customerPID = 1; //usb id value for the Bode100 loader
                    firmwareFilename = FirmwareFileBode;
                    customerIdentifier = 0xE5;
                }
                else if (deviceType == DeviceType.Bode200)
                {
                    customerVID = 0xF000;
                    customerPID = 1;
                    firmwareFilename = FirmwareFileBode;
                    customerIdentifier = 0xA3;
                }
                else
                {
                    //No Bode100 connected
                    SetDisconnectedState();
                    // Any device type other than FRA, Bode100 or Bode200 leaves the application
                    // disconnected. The return still passes through the finally block, and
                    // errorMessage is empty here, so no failure event is raised.
                    Trace.WriteLine("No Bode100 or FRA device connected.");
                    return;
                }

                if (deviceType == DeviceType.FRA)
                {
                    // Changes a static key that later registry lookups also read. It is not set
                    // back afterwards.
                    BodeConstants.RegistryAppPathKey = RegistryAppPathKeyFRA;
                }
                // The firmware file names start with a backslash and are appended directly to this
                // path, so the path must not end with a separator; the fallback trims one for that
                // reason.
                String sAppExePath = RegistryAccess.GetApplicationPath(BodeConstants.RegistryAppPathKey);
                // No registry entry (clean machine, Mono): the firmware lies beside the exe.
                if (string.IsNullOrEmpty(sAppExePath)) sAppExePath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
                Trace.WriteLine("DownloadFirmware: "+sAppExePath + firmwareFilename);

                //now really download the Firmware
                FirmwareErrorCode firmwareDownloadStatus = mFirmwareLoader.DownloadFirmware(
                    Document.SelectedDevice.DeviceID,   //Device Number to check for.
                    0x1557,
                    customerVID,
                    customerPID,
                    sAppExePath + firmwareFilename);

                // Any download result other than Success goes to the last else branch and ends
                // with the download-failed message.
                if (firmwareDownloadStatus == FirmwareErrorCode.Success)
                {
                    Trace.WriteLine("DownloadFirmware: Successfully finished");
                    if (progress != null)
                    {
                        // Cancellation is checked between the firmware download and the FRAM read.
                        // Cancelling here disconnects and raises no event, because errorMessage is
                        // still empty.
                        if (progress.IsAborting)
                        {
                            SetDisconnectedState();
                            return;
                        }
                        else
                        {
                            Trace.WriteLine(
                                "Setting up Device with Fmin = " + Document.CalibrationData.Fmin.ToString());
                            progress.SetText(Resources.CalDialogInternalCalibraton + "...");
                            progress.StepTo(5);
                        }
                    }

                    byte firmwareId;
                    byte currentHardware;
                    Trace.WriteLine("ReadCalibrationDataFromFRAM: Start ...");
                    // Fills the document's calibration data from FRAM and reports the hardware
                    // identifier. The identifier must equal customerIdentifier chosen above; for
                    // example, a device detected as Bode200 must report 0xA3.
                    if (Document.CalibrationData.ReadCalibrationDataFromFRAM(Document.SelectedDevice.DeviceID, out firmwareId, out currentHardware))
                    {
                        Trace.WriteLine("ReadCalibrationDataFromFRAM: Succssesfully finished");
                        if (currentHardware == customerIdentifier)
                        {
                            //check abort flag again
                            if (progress != null && progress.IsAborting)
                            {
                                SetDisconnectedState();
                                return;
                            }

                            // The same progress object, possibly null, is passed on so calibration
                            // can report progress and notice cancellation.
                            mCalibrator.InternalCalibration(progressCallback);

                            if (progress != null)
                            {
                                // When cancelled during calibration, an error message is kept only
                                // if the calibrator also flagged an error. A plain cancel raises
                                // no event.
                                if (progress.IsAborting)
                                {
                                    SetDisconnectedState();
                                    if(mCalibrator.ErrorDuringCalibration)
                                        errorMessage = mCalibrator.ErrorDuringCalibrationDescription;    
                                }

                            }

                            // A calibration error also disconnects. A generic resource text is
                            // used when the calibrator gave no description, so the event never
                            // carries an empty message.
                            if (mCalibrator.ErrorDuringCalibration)
                            {
                                SetDisconnectedState();
                                errorMessage = mCalibrator.ErrorDuringCalibrationDescription;
                                if (String.IsNullOrEmpty(errorMessage))
                                {
                                    errorMessage = Resources.InternalCalCommonError;

                                }
                            }


                            // Runs even after a calibration error, so the limits follow whatever
                            // calibration data was read from FRAM.
                            UpdatePropertiesWithDataFromFRAM();

                            Trace.WriteLine("InternalCalibration: Succssesfully finished");
                        }
                        else
                        {
                            SetDisconnectedState();
                            errorMessage = Resources.InternalCalFailedWrongHardware;
                        }
                        // Runs after any successful FRAM read, including the wrong-hardware case.
                        reinitProbeCalibrationData();
                    }
                    else
                    {
                        SetDisconnectedState();
                        errorMessage = Resources.InternalCalFailedCorruptFRAM;
                    }

                    // Assigns the current index to itself so the document's SelectedTestIdx setter
                    // runs again after setup.
                    Document.SelectedTestIdx = Document.SelectedTestIdx;
                }
                else
                { 
                    SetDisconnectedState();
                    Trace.WriteLine("1.1 DownloadFirmware failed");
                    errorMessage = Resources.InternalCalFailedDownloadFirmwareFailed;
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (ThreadInterruptedException)
            {
            }
            finally
            {
                // mInitDeviceFinished is signalled only when progress was given, which matches the
                // only case in which InitDevice waits on it.
                if (progress != null)
                {
                    progress.End();
                    mInitDeviceFinished.Set();
                }

                // Raised for every recorded failure, including those reached after an early
                // return, because this is the finally block.
                if (!String.IsNullOrEmpty(errorMessage))
                {
                    FireInternalCalibrationFailedEvent(errorMessage);
                }
            }
        }

        /// <summary>
        /// Used in Automation interface!
        /// </summary>
        public void DisableAutoOptimize()
        {
            // For automation clients: switches AutoOptimize off on every sweep form. Null entries
            // and other form types are skipped.
            if (Document.TestForms.Count > 0)
            {
                for (int i = 0; i < Document.TestForms.Count; i++)
                {
                    if (Document.TestForms[i] != null 
                        && Document.TestForms[i] is BaseSweepForm)
                    {
                        (Document.TestForms[i] as BaseSweepForm).AutoOptimize = false;
                    }
                }
            }
        }

        /// <summary>
        /// Method to start the testing in a separate thread
        /// </summary>
        public void StartTesting(bool callStartThreadMethod, bool evenInOfflineMode)
        {
            // Does nothing, silently, when offline, unless evenInOfflineMode is set. The three
            // sweep measurement types clear both result traces before the new run.
            try
            {
                if (IsOnline || evenInOfflineMode)
                {
                    if (Document.SelectedTest.MeasType == MeasurementType.Sweep)
                    {
                        ((Document.SelectedTest.Results as BaseSweepTest.TestResults).Trace[0]).ResetData();
                        ((Document.SelectedTest.Results as BaseSweepTest.TestResults).Trace[1]).ResetData();
                    }
                    else if (Document.SelectedTest.MeasType == MeasurementType.SweepExternalCoupler)
                    {
                        ((Document.SelectedTest.Results as BaseSweepTest.TestResults).Trace[0]).ResetData();
                        ((Document.SelectedTest.Results as BaseSweepTest.TestResults).Trace[1]).ResetData();
                    }
                    else if (Document.SelectedTest.MeasType == MeasurementType.SweepImpAdapters)
                    {
                        ((Document.SelectedTest.Results as BaseSweepTest.TestResults).Trace[0]).ResetData();
                        ((Document.SelectedTest.Results as BaseSweepTest.TestResults).Trace[1]).ResetData();
                    }

                    // Replaces the previous test data and thread references. StopTesting,
                    // PauseTesting and ResumeTesting act only on this latest one.
                    mTestThreadData = new TestThreadData(Document.SelectedTest);
                    mTestThread = new Thread(this.mTestThreadData.Work);
                    // The tick count makes the thread name differ between runs.
                    mTestThread.Name = "Test-Thread-" + DateTime.Now.Ticks.ToString();

                    // When requested, StartTest runs on the calling thread before the worker
                    // thread starts, so it is finished before Work begins.
                    if (callStartThreadMethod)
                    {
                        this.mTestThreadData.Test.StartTest();
                    }

                    mTestThread.Start();
                }
            }
            catch
            {
                throw;
            }
        }

        public void StartTesting(bool callStartThreadMethod)
        {
            StartTesting(callStartThreadMethod, false);
        }

        /// <summary>
        /// Method to stop the running testing thread
        /// </summary>
        public void StopTesting(bool resetEngine)
        {
            try
            {

                if (mTestThread != null)
                {
                    this.mTestThreadData.Test.StopTest(resetEngine);
                    if (!mTestThread.IsAlive)
                    {
                        return;
                    }

                    mTestThread.Join();
                }

                mTestThread = null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void PauseTesting()
        {
            // Pauses the test of the latest StartTesting. Before any start, mTestThreadData is
            // null.
            mTestThreadData.Test.PauseTest();
        }

        public void ResumeTesting()
        {
            // Continues the latest test from the point where it paused.
            mTestThreadData.Test.ResumeTestFromLastPoint();
        }

        /// <summary>
        /// Method for implicit disconnection of Device (for example if the USB cable gets unplugged)
        /// Reacts on a device remove event of the Driver
        /// </summary>
        private void OnRemoveDevice(object sender, EventArgs e)
        {
            // Normal handler while a device is in use. It stops the test without resetting the
            // engine, does not join the thread, then disconnects and notifies OnDeviceRemoved
            // subscribers, in that order.
            if (mTestThread != null)
            {
                this.mTestThreadData.Test.StopTest(false);
            }

            mTestThread = null;

            SetDisconnectedState();

            OnDeviceRemovedHandler();
        }

        /// <summary>
        /// Method for implicit disconnection of Device (for example if the USB cable gets unplugged)
        /// Reacts on a device remove event during startup
        /// </summary>
        private void OnRemoveDeviceDuringStartUp(object sender, EventArgs e)
        {
            // Startup handler: switches to the disconnected state and aborts the calibrator, so
            // the internal calibration running inside SetUpDevice can stop.
            SetDisconnectedState();
            mCalibrator.AbortCalibration();
        }

        /// <summary>
        /// public fucntion to serialize the state of the application. Used for Configuration
        /// </summary>
        /// <param name="filename"></param>
        public void Serialize(string filename)
        {
            //Reset Serializationmanager before writing
            SerializationManager.Instance.Reset(SerializationManager.SMReset.Writer);

            //create target file
            FileStream fs = File.Open(filename, FileMode.Create, FileAccess.Write, FileShare.Write);
            //create Xml-Writer
            using (XmlWriter writer = XmlWriter.Create(fs, this.DefaultXmlWriterSettings))
            {
                //write Document to xml-stream
                this.Serialize(writer);
            }

            //Additionally export the big ASCII-Converter File, that was earlier a static part of the XML file to an ZIP file
            SerializationManager.Instance.MemoryToFile(filename);
        }

        /// <summary>
        /// Method to run the serialization
        /// </summary>
        public void Serialize(System.Xml.XmlWriter writer)
        {
            ((ICustomXMLSerializable)mDocument).WriteToXML(writer);
        }

        /// <summary>
        /// Returns a new settings object on each call, so a caller that changes it cannot affect
        /// other writers. UTF-8, indented, with an XML declaration.
        /// </summary>
        public XmlWriterSettings DefaultXmlWriterSettings
        {
            get
            {
                return new XmlWriterSettings()
                       {
                           Indent = true,
                           IndentChars = IndentChars,
                           CloseOutput = true,
                           CheckCharacters = true,
                           ConformanceLevel = ConformanceLevel.Document,
                           Encoding = System.Text.Encoding.UTF8,
                           NewLineHandling = System.Xml.NewLineHandling.Replace,
                           NewLineOnAttributes = false,
                           OmitXmlDeclaration = false,
                       };
            }
        }

        /// <summary>
        /// Public method to serialize the calibration data only
        /// </summary>
        /// <param name="fileName"></param>
        public void SerializeCalibrationData(String fileName, CalibrationType type)
        {
            // Built by hand with the same values as DefaultXmlWriterSettings.
            XmlWriterSettings writerSettings = new XmlWriterSettings();

            writerSettings.Indent = true;
            writerSettings.IndentChars = IndentChars;
            writerSettings.CloseOutput = true;
            writerSettings.CheckCharacters = true;
            writerSettings.ConformanceLevel = ConformanceLevel.Document;
            writerSettings.Encoding = System.Text.Encoding.UTF8;
            writerSettings.NewLineHandling = System.Xml.NewLineHandling.Replace;
            writerSettings.NewLineOnAttributes = false;
            writerSettings.OmitXmlDeclaration = false;

            try
            {
                using (XmlWriter writer = XmlWriter.Create(fileName, writerSettings))
                {
                    // Root element with file version "1.0" and the assembly version. Every type
                    // other than ProbeCalibration is written as user calibration. The timestamp is
                    // written as UTC date and time in the current culture's short formats, and the
                    // document then writes the calibration itself.
                    writer.WriteStartElement(BFC.Constants.xmlBodeAnalyzerCalibration);
                    writer.WriteAttributeString(BFC.Constants.xmlFileVersion, "1.0");
                    writer.WriteAttributeString(BFC.Constants.xmlSoftwarVersion,
                                                System.Reflection.Assembly.GetExecutingAssembly().GetName().Version
                                                    .ToString());

                    if (type == CalibrationType.ProbeCalibration)
                    {
                        writer.WriteElementString(BFC.Constants.xmlCalibrationType,
                                                  BFC.Constants.xmlCalibrationTypeProbe);
                    }
                    else
                    {
                        writer.WriteElementString(BFC.Constants.xmlCalibrationType, BFC.Constants.xmlCalibrationTypeUser);
                    }

                    writer.WriteStartElement(BFC.Constants.xmlTimeStamp);
                    writer.WriteAttributeString(BFC.Constants.xmlDate, System.DateTime.UtcNow.ToShortDateString());
                    writer.WriteAttributeString(BFC.Constants.xmlTime, System.DateTime.UtcNow.ToShortTimeString());
                    writer.WriteEndElement();

                    ((ICalibrationXMLSerializable)mDocument).WriteCalibrationToXML(writer, type);

                    writer.WriteEndElement();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// public property for File Version
        /// </summary>
        public BodeConstants.FileVers BodeFileVersion { get; set; }

        /// <summary>
        /// New reader settings on each call, skipping comments and whitespace.
        /// </summary>
        public XmlReaderSettings XmlReaderSettings
        {
            get
            {
                return new XmlReaderSettings()
                       {
                           IgnoreComments = true,
                           IgnoreWhitespace = true,
                       };
            }
        }

        public bool ConvertXmlNewVersion(string filename)
        {
            try
            {
                bool doConvert = false;
                XmlReaderSettings xSettings = new XmlReaderSettings();
                xSettings.IgnoreComments = true;
                xSettings.IgnoreWhitespace = true;

                using (XmlReader reader = XmlReader.Create(filename, xSettings))
                {
                    if (!reader.IsStartElement("BodeAnalyzerMeasurementSetup"))
                    {
                        throw new XmlException("Can't convert " + filename + " to new version");
                    }
                    else
                    {
                        //do read attribute file version
                        reader.MoveToFirstAttribute();
                        reader.MoveToAttribute("SoftwareVersion");
                        string readSoftwareVersion = reader.ReadContentAsString();
                        // Both '.' and ',' separate parts, and empty parts are dropped, so "1,5"
                        // reads as major 1, minor 5.
                        string[] tokensVersion = readSoftwareVersion.Split(new string[] { ".", "," },
                                                                            StringSplitOptions.RemoveEmptyEntries);
                        int majorVersion = 0;
                        int minorVersion = 0;
                        if (tokensVersion.GetLength(0) > 1)
                        {
                            majorVersion = Int32.Parse(tokensVersion[0]);
                            minorVersion = Int32.Parse(tokensVersion[1]);

                            if (majorVersion < 2)
                            {
                                doConvert = true;
                            }
                            else if (majorVersion == 2 && minorVersion < 2)
                            {
                                doConvert = true;
                            }
                        }
                        reader.Close();
                    }
                }
                return doConvert;

            }
            catch
            {
                throw;
            }
        }

        public string BodeFileSoftwareVersion
        {
            get { return mBodeFileSoftwareVersion; }
            set
            {
                mBodeFileSoftwareVersion = value;
            }
        }

        public int BodeFileSoftwareVersionMajorId
        {
            get
            {
                if (String.IsNullOrEmpty(mBodeFileSoftwareVersion))
                {
                    return -1;
                }
                else
                {
                    string[] tokensVersion = mBodeFileSoftwareVersion.Split(new char[] { '.', ',' });
                    if (tokensVersion == null)
                    {
                        return -1;
                    }

                    if (tokensVersion.Length < 0)
                    {
                        return -1;
                    }

                    int majorVersionNo = 0;
                    if (Int32.TryParse(tokensVersion[0], out majorVersionNo))
                    {
                        return majorVersionNo;
                    }
                    else
                    {
                        return -1;
                    }

                }

            }
        }

        public int BodeFileSoftwareVersionMinorId
        {
            get
            {
                if (String.IsNullOrEmpty(mBodeFileSoftwareVersion))
                {
                    return -1;
                }
                else
                {
                    string[] tokensVersion = mBodeFileSoftwareVersion.Split(new char[] { '.', ',' });
                    if (tokensVersion == null)
                    {
                        return -1;
                    }

                    if (tokensVersion.Length < 2)
                    {
                        return -1;
                    }

                    int minorVersionNo = 0;
                    if (Int32.TryParse(tokensVersion[1], out minorVersionNo))
                    {
                        return minorVersionNo;
                    }
                    else
                    {
                        return -1;
                    }

                }
            }
        }

        public int BodeFileSoftwareVersionMinorId2
        {
            get
            {
                if (String.IsNullOrEmpty(mBodeFileSoftwareVersion))
                {
                    return -1;
                }
                else
                {
                    string[] tokensVersion = mBodeFileSoftwareVersion.Split(new char[] { '.', ',' });
                    if (tokensVersion == null)
                    {
                        return -1;
                    }

                    if (tokensVersion.Length < 3)
                    {
                        return -1;
                    }

                    int minorVersionNo = 0;
                    if (Int32.TryParse(tokensVersion[2], out minorVersionNo))
                    {
                        return minorVersionNo;
                    }
                    else
                    {
                        return -1;
                    }

                }

            }
        }


        /// <summary>
        /// Checks whether a file holds the same measurements, in the same order, as the document in
        /// memory. For each BodeTest element in the file it takes the fourth dot-separated part of
        /// the element's first attribute. It compares these with the fourth part of each automation
        /// measurement's AutomatedObject text; for example, "a.b.c.d" yields "d". Different counts
        /// or any differing pair give false. A value with fewer than four parts throws.
        /// </summary>
        public bool DeSerializeChecker(string filename)
        {
            //create XmlReaderSettings       
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreWhitespace = true;

            char[] splitChar = new char[] { '.' };

            List<string> oldFileMeasureList = new List<string>();
            List<string> newMemoryMeasureList = new List<string>();

            XmlReader reader = XmlReader.Create(filename, readerSettings);
            try
            {
                // Skips the declaration and any other nodes before the first element.
                while (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                }

                while (!reader.EOF)
                {
                    if (reader.IsStartElement("BodeTest"))
                    {
                        if (reader.HasAttributes)
                        {
                            // The first attribute is used whatever its name.
                            string attr = reader.GetAttribute(0);
                            oldFileMeasureList.Add(attr.Split(splitChar)[3]);
                        }
                        
                    }
                    reader.Read();
                }
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            for (int i = 0; i < ((IAutoDocument)Document.AutomationObject).Measurements.Count; i++)
            {
                // The measurement collection is indexed from 1, hence i + 1.
                string attr = ((IAutoDocument)Document.AutomationObject).Measurements[i + 1].AutomatedObject.ToString();
                newMemoryMeasureList.Add(attr.Split(splitChar)[3]);
            }

            if (oldFileMeasureList.Count != newMemoryMeasureList.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < oldFileMeasureList.Count; i++)
                {
                    if (oldFileMeasureList[i] != newMemoryMeasureList[i])
                    {
                        return false;
                    }
                }
            }

            return true;            
        }

        /// <summary>
        /// Maps a "major.minor" file version to FileVers. "3.2" gives Version3_2, and "2" is read
        /// as 2.0. Three or more parts ("3.2.1"), non-numeric parts, or a pair with no case below
        /// (such as 5.1) throw XmlException.
        /// </summary>
        public static BodeConstants.FileVers ConvertFileVersionFromXml(string xmlFileVersion)
        {
            string[] tokens = xmlFileVersion.Split(new char[] { '.', ',' });

            // [mm].[nn]
            if (tokens == null || tokens.Length > 2) // only numbers may be combined by '.'
            {
                throw new XmlException("Wrong File Version Number: " + xmlFileVersion);
            }

            int[] versionpair = new int[2];

            if (!Int32.TryParse(tokens[0], out versionpair[0])) // check if value could be read and placed in int
            {
                throw new XmlException("Wrong File Version Number: " + xmlFileVersion);
            }

            if (tokens.Length == 2)
            {
                if (!Int32.TryParse(tokens[1], out versionpair[1]))// check if value could be read and placed in int
                {
                    throw new XmlException("Wrong File Version Number: " + xmlFileVersion);
                }
            }
            else
            {
                versionpair[1] = 0;
            }

            if (versionpair[0] == 1 && versionpair[1] == 0)
            {
                return BodeConstants.FileVers.Version1_0;
            }
            if (versionpair[0] == 1 && versionpair[1] == 1)
            {
                return BodeConstants.FileVers.Version1_1;
            }
            if (versionpair[0] == 2 && versionpair[1] == 0)
            {
                return BodeConstants.FileVers.Version2_0;
            }
            if (versionpair[0] == 2 && versionpair[1] == 1)
            {
                return BodeConstants.FileVers.Version2_1;
            }
            if (versionpair[0] == 2 && versionpair[1] == 2)
            {
                return BodeConstants.FileVers.Version2_2;
            }
            if (versionpair[0] == 2 && versionpair[1] == 3)
            {
                return BodeConstants.FileVers.Version2_3;
            }
            if (versionpair[0] == 3 && versionpair[1] == 0)
            {
                return BodeConstants.FileVers.Version3_0;
            }
            if (versionpair[0] == 3 && versionpair[1] == 1)
            {
                return BodeConstants.FileVers.Version3_1;
            }
            if (versionpair[0] == 3 && versionpair[1] == 2)
            {
                return BodeConstants.FileVers.Version3_2;
            }
            if (versionpair[0] == 3 && versionpair[1] == 3)
            {
                return BodeConstants.FileVers.Version3_3;
            }
            if (versionpair[0] == 3 && versionpair[1] == 4)
            {
                return BodeConstants.FileVers.Version3_4;
            }
            if (versionpair[0] == 4 && versionpair[1] == 0)
            {
                return BodeConstants.FileVers.Version3_4;
            }
            if (versionpair[0] == 4 && versionpair[1] == 1)
            {
                return BodeConstants.FileVers.Version4_1;
            }
            if (versionpair[0] == 4 && versionpair[1] == 2)
            {
                return BodeConstants.FileVers.Version4_2;
            }
            if (versionpair[0] == 4 && versionpair[1] == 3)
            {
                return BodeConstants.FileVers.Version4_3;
            }
            if (versionpair[0] == 4 && versionpair[1] == 4)
            {
                return BodeConstants.FileVers.Version4_4;
            }
            if (versionpair[0] == 5 && versionpair[1] == 0)
            {
                return BodeConstants.FileVers.Version5_0;
            }

            throw new XmlException(String.Format(BodeFileConverter.Properties.Resources.FileNumberToNewException, xmlFileVersion.ToString()));
        }

        /// <summary>
        /// Deserializes the state of the application, including all measurements and all settings
        /// </summary>
        /// <param name="filename"></param>
        public void DeSerialize(ref string filename)
        {
            //create XmlReaderSettings
            string extension = Path.GetExtension(filename).ToLower();
            // Path that is actually read. It starts as the opened file and is replaced by the
            // converter's output for older formats.
            string convertedTempFile = filename;
            bool readFileIsCompressed = false;
            bool convertedFile = false;

            if (extension.Equals(@".bode".ToLower()) || extension.Equals(@".bodz".ToLower()))
            {
                convertedTempFile = BFC.BodeFileConverter.Convert(filename, WRITE_CONV_FILES_TO_TEMP);

                //add new file extension after successfully converting the binary file to new format
                filename = System.IO.Path.ChangeExtension(filename, @".bodex");
                readFileIsCompressed = true;
            }
            else if (extension.Equals(@".boa".ToLower()))
            {
                convertedTempFile = BFC.BodeFileConverter.Convert(filename, WRITE_CONV_FILES_TO_TEMP);

                //add new file extension after successfully converting the binary file to new format
                filename = System.IO.Path.ChangeExtension(filename, @".boax");
                convertedFile = true;
            }
            else if (extension.Equals(@".bodex".ToLower()))
            {
                readFileIsCompressed = true;
            }
            else if (extension.Equals(@".boax".ToLower()))
            {
                convertedFile = true;
            }

            // FileChanged compares with the converted file, not with the older-format file opened.
            this.convertedTempFile = convertedTempFile == filename ? string.Empty : convertedTempFile;

            // A null result from the converter ends loading quietly, with the document left
            // unchanged.
            if (convertedTempFile == null)
            {
                return;
            }

            if (!readFileIsCompressed && !convertedFile)
            {
                throw new InvalidOperationException("File is not a BODE file");
            }

            //Initialize serialization manager after potential conversion and setting file names etc.
            SerializationManager.Instance.InitializeReader(convertedTempFile, convertedFile);

            ((ICustomXMLSerializable)mDocument).LoadFromXML(null);

            // Automation clients start with no measurement selected. Otherwise the stored
            // selection is forced, which pushes its settings into the device setup.
            if (Document.Automation)
            {
                Document.SelectedTestIdx = -1;
            }
            if (Document.SelectedTestIdx >= 0)
            {
                SelectMeasurement(Document.SelectedTestIdx, true);
            }

            // Every sweep form gets its zoom modes switched off and its cursor grid rebuilt after
            // loading.
            foreach (BaseTestForm form in Document.TestForms)
            {
                if (form is formSweep)
                {
                    (form as formSweep).SetAllZoomModes(false);
                    (form as formSweep).InitCursorGrid();
                }
                else if (form is BaseSweepForm)
                {
                    (form as BaseSweepForm).SetAllZoomModes(false);
                    (form as BaseSweepForm).InitCursorGrid();
                }
            }
        }

        /// <summary>
        /// Deserializes the calibration data only
        /// This is for Backaward Compatibility only, new data is automatically stored in the config
        /// </summary>
        /// <param name="fileName"></param>
        public void DeSerializeCalibrationData(String fileName, CalibrationType type)
        {
            //create XmlReaderSettings
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreWhitespace = true;

            XmlReader reader = null;

            bool entryFound = false;
            // Runs until LoadCalibrationFromXML has returned without throwing.
            while (reader == null || entryFound != true)
            {
                reader = XmlReader.Create(fileName, readerSettings);
                //move to first element
                while (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                }

                if (!(reader.IsStartElement(BFC.Constants.xmlBodeAnalyzerCalibration)))
                {
                    throw new XmlException(Resources.ExceptionXMLWrongStartCalibFiles + Resources.ExceptionXMLAbortReading);
                }

                //do read mandatory attributes
                reader.MoveToFirstAttribute();
                string version = reader.Value;
                reader.MoveToNextAttribute();

                reader.ReadStartElement();

                reader.MoveToFirstAttribute();
                reader.MoveToNextAttribute();
                reader.Read();
                try
                {
                    ((ICalibrationXMLSerializable)mDocument).LoadCalibrationFromXML(reader, type);
                    entryFound = true;
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message);
                }
            }
        }

        /// <summary>
        /// Writes straight to the last-session file through Serialize, which creates or truncates
        /// it. The resource seeding of LastSessionConfigurationFilePath is not involved.
        /// </summary>
        internal void SerializeLastSessionConfiguration()
        {
            //serialize current Configuration only
            Serialize(mUserAppDataDirPath + LastSessionConfigurationFileName);
        }

        private void SerializeLevelSettings(string filePath)
        {
            int levelCount = (Document.TestForms[2].Test as BaseTest).LevelSetup.Levels.Count;
            
        }

        /// <summary>
        /// Reports whether the current state differs from a saved file. It serializes the document
        /// into memory, packs it the way Serialize does, and opens both archives. It compares the
        /// number of XML entries, then the entry names, then each XML document with IsEqual while
        /// ignoring the listed attributes. Any exception, including the mismatch exception thrown
        /// by the compare helpers or an unreadable file, counts as changed. The wait cursor is
        /// reset in finally.
        /// </summary>
        internal bool FileChanged(string currentFile)
        {
            ZipFile currentFileZip = null;
            ZipFile writtenZip = null;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                MemoryStream ms = new MemoryStream();

                //serialize current configration
                XmlWriter writer = XmlWriter.Create(ms, this.DefaultXmlWriterSettings);

                this.Serialize(writer);
                // The writer is not disposed, so it must be flushed before the stream is rewound,
                // or ms would not hold the full XML.
                writer.Flush();

                //insert into zip
                ms.Seek(0, SeekOrigin.Begin);

                // The in-memory result must be a ZIP archive, since it is opened below with
                // ZipFile.Read. BestSpeed is chosen because the archive is only compared, never
                // saved.
                SerializationManager.Instance.MemoryToStream(ms, Ionic.Zlib.CompressionLevel.BestSpeed);

                ms.Seek(0, SeekOrigin.Begin);
                // The manager's writer state is reset once the comparison copy is built, as
                // Serialize(filename) also does before writing.
                SerializationManager.Instance.Reset(SerializationManager.SMReset.Writer);

                currentFileZip = ZipFile.Read(ms);
                // The converted file is compared when an older format was opened, because a state
                // saved in the new format is never expected to match the original.
                writtenZip = ZipFile.Read(string.IsNullOrWhiteSpace(convertedTempFile) ? currentFile : convertedTempFile);

                // Counts entries whose names contain ".xml", case-insensitively. Different counts
                // mean a change, without opening any entry.
                int currentZipXmlCount = currentFileZip.Entries.ToList()
                                       .FindAll(e => e.FileName.ToLower().Contains(".xml"))
                                       .Count;

                int writtenZipXmlCount = writtenZip.Entries.ToList()
                                       .FindAll(e => e.FileName.ToLower().Contains(".xml"))
                                       .Count;

                if (currentZipXmlCount != writtenZipXmlCount)
                {
                    return true;
                }

                Dictionary<string, ZipEntry> current = new Dictionary<string, ZipEntry>();
                Dictionary<string, ZipEntry> written = new Dictionary<string, ZipEntry>();

                // current gets every entry of the in-memory archive, while written gets only XML
                // entries that also exist in current. An XML entry found only on disk means a
                // change right away.
                foreach (var entry in currentFileZip)
                {
                    current.Add(entry.FileName, entry);
                }
                foreach (var entry in writtenZip)
                {
                    if (entry.FileName.ToLower().Contains(".xml"))
                    {
                        if (current.ContainsKey(entry.FileName))
                        {
                            written.Add(entry.FileName, entry);
                        }
                        else
                        {
                            return true;
                        }
                    }
                }


                // Every key of current, including any non-XML entry, must also be in written,
                // otherwise the state counts as changed.
                foreach (var item in current)
                {
                    if (!written.ContainsKey(item.Key))
                    {
                        return true;
                    }
                }

                //get a list of all attributes that should be ignored
                //by search in all elements of current
                List<string> attributeExceptions = new List<string>()
                                         {
                                             "FileVersion",
                                             "SoftwareVersion",
                                             "UTCTimeStamp",
                                             "SerialNumber",
                                         };

                // Each entry pair is loaded into fresh XDocuments. IsEqual removes matched parts
                // from them, which does not affect the archives.
                foreach (var item in current)
                {
                    MemoryStream ms1 = new MemoryStream();
                    item.Value.Extract(ms1);
                    ms1.Seek(0, SeekOrigin.Begin);
                    System.Xml.Linq.XDocument doc1 = System.Xml.Linq.XDocument.Load(ms1);
                    MemoryStream ms2 = new MemoryStream();
                    written[item.Key].Extract(ms2);
                    ms2.Seek(0, SeekOrigin.Begin);
                    System.Xml.Linq.XDocument doc2 = System.Xml.Linq.XDocument.Load(ms2);

                    if (!BodeApplication.IsEqual(doc1.Root, doc2.Root, attributeExceptions))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return true;
            }
            finally
            {
                if (currentFileZip != null)
                {
                    currentFileZip.Dispose();
                }
                if (writtenZip != null)
                {
                    writtenZip.Dispose();
                }

                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Compares two XML elements recursively. Names listed in exceptions are not compared by value.
        /// Throws a BodeFileMissmatchFoundException when a difference is found.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="exceptions"></param>
        /// <returns></returns>
        private static bool IsEqual(System.Xml.Linq.XElement left, System.Xml.Linq.XElement right, List<string> exceptions = null)
        {
            if (exceptions == null)
            {
                exceptions = new List<string>();
            }

            foreach (var attr in left.Attributes().ToArray())
            {
                CompareAttribute(left, right, attr, exceptions);
            }
            foreach (var attr in right.Attributes().ToArray())
            {
                CompareAttribute(right, left, attr, exceptions);
            }
            // Only compares text when neither side has children. CompareTo on strings is
            // culture-sensitive.
            if (!left.HasElements && !right.HasElements)
                    if (left.Value.CompareTo(right.Value) != 0) // the total line can be compared with string comparison
                    return false;

            foreach (var desc in left.Elements().ToArray())
            {
                CompareDescendants(right, desc, exceptions);
            }
            foreach (var desc in right.Elements().ToArray())
            {
                CompareDescendants(left, desc, exceptions);
            }

            return true;
        }

        /// <summary>
        /// An attribute missing on the other element throws, even if its name is in exceptions. A
        /// differing value throws only for names outside exceptions. Afterwards the attribute is
        /// removed from both elements, so the reverse pass does not see it again.
        /// </summary>
        private static void CompareAttribute(System.Xml.Linq.XElement left, System.Xml.Linq.XElement right, System.Xml.Linq.XAttribute a, List<string> exceptions)
        {
            if (right.Attribute(a.Name) == null)
            {
                throw new BodeFileMissmatchFoundException(a.Name.LocalName);
            }
            else if (!exceptions.Contains(a.Name.LocalName) && right.Attribute(a.Name) != null && right.Attribute(a.Name).Value != a.Value)
            {
                throw new BodeFileMissmatchFoundException(a.Name.LocalName);
            }

            right.SetAttributeValue(a.Name, null);
            left.SetAttributeValue(a.Name, null);
        }

        /// <summary>
        /// Looks for a matching element among all descendants of right, at any depth, with the same
        /// local name. For a name in exceptions, the first such descendant is removed without
        /// comparison. Otherwise the first one that IsEqual matches is removed. d is always removed
        /// from its own parent, so the reverse pass only meets elements left unmatched.
        /// </summary>
        private static void CompareDescendants(System.Xml.Linq.XElement right, System.Xml.Linq.XElement d, List<string> exceptions)
        {
            // the descendants check are tricky: Each equal element gets removed from the XMLs !
            // So the pairs will be found and identified easily
            if (!exceptions.Contains(d.Name.LocalName) 
                && !right.Descendants(d.Name.LocalName).Any(rd => IsEqual(rd, d, exceptions)))
            {
                throw new BodeFileMissmatchFoundException(d.Name.LocalName);
            }
            if (exceptions.Contains(d.Name.LocalName))
            {
                right.Descendants(d.Name.LocalName).First().Remove();
            }
            else
            {
                right.Descendants(d.Name.LocalName).First(rd => IsEqual(rd, d, exceptions)).Remove();
            }
            d.Remove();
        }

        /// <summary>
        /// Holds the test run by the worker thread that StartTesting creates. The thread's entry
        /// point is Work.
        /// </summary>
        private class TestThreadData
        {
            private ITest MyTest;

            public TestThreadData(ITest test)
            {
                MyTest = test;
            }

            /// <summary>
            /// Runs the test only when the document has a selected device. Every exception,
            /// including a thread abort, is caught, so the worker thread ends quietly and failures
            /// are not passed on to the caller.
            /// </summary>
            public void Work()
            {

                try
                {
                    if (MyTest.Document.SelectedDevice != null)
                    {
                        MyTest.Work();

                    }
                }
                catch (ThreadAbortException)
                {

                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Exposes the wrapped test, which StopTesting, PauseTesting, ResumeTesting and
            /// TestRunning use.
            /// </summary>
            public ITest Test { get { return MyTest; } }
        }
    }
}
