/*
 * Builds and wires the application's main window. The constructor shows a splash screen and
 * creates the designer controls. It then creates the BodeApplication, which owns the document and
 * the device, optionally scans for a device, and subscribes to its events so that
 * calibration-driven start and stop requests, device removal and internal calibration failures
 * reach the form. It also prepares the help path, a 200 ms status timer, one device command, the
 * default configuration reader and the icon lists. The user and probe calibration-disabled
 * handlers share DoWeNeedToStopMeasurement, which decides from the test's trace modes and
 * calibration use flags whether a running measurement has to stop. Internal calibration errors are
 * marshalled onto the UI thread, cut to their first sentence, and either shown at once or kept
 * while the form is loading.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Engine;
using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer.Forms;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.Serialization;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;

namespace Velteto.BodeAnalyzer.UI
{
    public partial class MainFrame : Form
    {
        /// <summary>
        /// Flag for a running measurement; it starts out true before any device or test is set up.
        /// </summary>
        private bool mMeasurementRunning = true;
        private bool mPerformChanges = true;
        private BodeApplication mBodeApp;
        /// <summary>
        /// Overload levels for channels 1 and 2; the constructor sets both to 0.5 before any
        /// measurement runs.
        /// </summary>
        private double mCh1Overload;
        private double mCh2Overload;
        /// <summary>
        /// Full path of the help file, built in the constructor from the registry path or from the
        /// executable's directory.
        /// </summary>
        private string mHelpFilePath;
        /// <summary>
        /// Status polling timer; the constructor sets no SynchronizingObject, so Elapsed arrives on
        /// a thread-pool thread and any control access from OnStatusTimer needs marshalling.
        /// </summary>
        private System.Timers.Timer mStatusTimer;
        /// <summary>
        /// These two indexes must match the order in which the constructor adds images to
        /// speedImages: high_speed first, normal_speed second.
        /// </summary>
        private const int HIGH_SPEED_INDEX = 0;
        private const int NORMAL_SPEED_INDEX = 1;
        /// <summary>
        /// These three indexes match the order of mImageListAVG, where the constructor adds AVG,
        /// MIN and MAX in that order.
        /// </summary>
        private const int AVG_INDEX = 0;
        private const int MIN_INDEX = 1;
        private const int MAX_INDEX = 2;
        private Random testRand = new Random(4); // 4 foe doing the test with real data.
        private ImageList speedImages = new ImageList();
        /// <summary>
        /// While true, ShowInternalCalibratonError stores the error in mInternalCalibrationError
        /// instead of opening a message box over a form that is not yet shown.
        /// </summary>
        private bool mFormLoading;
        /// <summary>
        /// First sentence of an internal calibration error that arrived while mFormLoading was
        /// true, kept so it can be reported after loading.
        /// </summary>
        private string mInternalCalibrationError;
        private SweepMeasurementBehaviourAfterCal mStartMeasurementAfterCalibration;
        private string mAvgTr1Counter;
        private string mAvgTr2Counter;
        private string mAvgTr1CounterAfterReset;
        private string mAvgTr2CounterAfterReset;
        /// <summary>
        /// Starting state of the gain and impedance calibration panes in the status bar: a
        /// no-calibration tooltip, the plain label text, a transparent background and dark gray
        /// text.
        /// </summary>
        private string mToolTipStatusGainCal = Resources.CalibTTNoCalibration;
        private string mToolTipStatusImpCal = Resources.CalibTTNoCalibration;
        private string mTextStatusGainCal = Resources.CalibStatusBarGain;
        private string mTextStatusImpCal = Resources.CalibStatusBarImpedance;
        private Color mColorStatusGainCalBack = Color.Transparent;
        private Color mColorStatusImpCalBack = Color.Transparent;
        private Color mColorStatusGainCalFore = Color.DarkGray;
        private Color mColorStatusImpCalFore = Color.DarkGray;
        private ToolStripController mToolStripController;
        /// <summary>
        /// Font and centred StringFormat for text drawn in the status bar; both are created in the
        /// constructor after InitializeComponent.
        /// </summary>
        private Font mStatusBarFont;
        private StringFormat mStatusBarTextFormat;
        private Rectangle testRect;
        private bool mUseIntegrationMethod;
        private bool mShowSaveDialogBeforeOpeningFile = true;
        private formAVGSettings mAvgSettings;
        /// <summary>
        /// Averaging depth, starting at the default line count defined by Average.
        /// </summary>
        private int avgActDeep = Average.DefaultNrOfLines;
        /// <summary>
        /// Command built by DeviceCommandSetup over a DeviceSetup of the application's document; it
        /// is created once in the constructor.
        /// </summary>
        private DeviceConfiguration mCommand;
        /// <summary>
        /// Averaging icons, keyed by the AVGType names so they can be fetched by name as well as by
        /// the AVG, MIN and MAX indexes.
        /// </summary>
        private ImageList mImageListAVG;
        private bool mFileDialogIsOpen;
        private string currentFilePath;
        private AVGType avgTypeTr1;
        private AVGType avgTypeTr2;
        private bool avgTR1On;
        private bool avgTR2On;
        private bool avgDeepIsInfinite;
        private bool avgResetPerformed;
        private bool stopMeasurementOnAVGSettingsChange;

        /// <summary>
        /// The container and controls below are created by InitializeComponent. The constructor
        /// touches splitterToolStrips, flowLayoutPanelToolStrips, clickableSplitterMain,
        /// propertyPanel, statusStripMain and toolStripStatusText only after that call.
        /// </summary>
        private IContainer components;
        private ToolStrip toolStripMainFunctions;
        private ToolStripButton newToolStripButton;
        private ToolStripButton openToolStripButton;
        private ToolStripButton saveToolStripButton;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButton helpToolStripButton;
        private SaveFileDialog saveFileDialog;
        private OpenFileDialog openFileDialog;
        private ToolStripButton reconnectToolStripButton;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton configurationToolStripButton;
        private ToolStripButton continuousToolStripButton;
        private ToolStripButton singleToolStripButton;
        private ToolStripButton stopToolStripButton;
        private ToolStrip toolStripMeasurementModes;
        private ToolStripButton gainToolStripButton;
        private ToolStripButton impedanceToolStripButton;
        private ToolStripButton sweepToolStripButton;
        private ToolStripButton spectrumtoolStripButton;
        private ToolStripButton harmonicToolStripButton;
        private ToolStripButton lfvoltmeterToolStripButton;
        private ToolStripButton transientToolStripButton;
        private ToolStripButton lfspectrumanalyzerToolStripButton;
        private ToolStrip toolStripUserCal;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStrip toolStripProbeCal;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripButton toolStripButtonGainCalOnOff;
        private ToolStripButton toolStripButtonImpCalOnOff;
        private ToolStripButton toolStripButtonGainCorOnOff;
        private ToolStripButton toolStripButtonImpCorOnOff;
        private ToolStripButton toolStripSplitButtonCalibration;
        private ToolStripButton toolStripSplitButtonCorrection;
        private ToolStripButton sweepExternalCouplerToolStripButton;
        private ToolStripButton toolStripButtonPrintDefault;
        private ToolStripButton toolStripButtonPrinterPreview;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolStripButtonSpeedyNormal;
        private ToolStripButton sweepImpedanceAdapterToolStripButton;
        private ToolStrip toolStripTraceFunction;
        private ToolStripButton toolStripButtonAVGTR1;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripButton toolStripButtonAVGTR2;
        private ToolStripButton toolStripButtonAVG;
        private ToolStripSeparator toolStripSeparator15;
        private ToolStripButton toolStripButtonSpeedyHigh;
        private ToolStripButton toolStripButtonAVGReset;
        private ToolStrip toolStripCommentFunction;
        private ToolStripButton commentToolStripButton;
        private ToolStripButton commentBoldtoolStripButton;
        private ToolStripButton commentItalictoolStripButton;
        private ToolStripButton commentUnderlinetoolStripButton;
        private ToolStripComboBox fontToolStripComboBox;
        private ToolStripComboBox fontSizeToolStripComboBox;
        private ContextMenuStrip contextMenuStripToolBars;
        private ToolStripMenuItem toolStripMenuItemMainFunction1;
        private ToolStripMenuItem toolStripMenuItemMeasurementModes1;
        private ToolStripMenuItem toolStripMenuItemUserCalibration1;
        private ToolStripMenuItem toolStripMenuItemProbeCalibration1;
        private ToolStripMenuItem toolStripMenuItemTraceFunctions1;
        private ToolStripMenuItem toolStripMenuItemCommentFunctions1;
        private MenuStrip menuStripMain;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem printDialogToolStripMenuItem1;
        private ToolStripMenuItem printPreviewToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem measurementToolStripMenuItem;
        private ToolStripMenuItem gainPhaseToolStripMenuItem;
        private ToolStripMenuItem impedanceReflectionToolStripMenuItem;
        private ToolStripMenuItem frequencySweepToolStripMenuItem;
        private ToolStripMenuItem frequencySweepExternalCouplerToolStripMenuItem;
        private ToolStripMenuItem frequencySweepImpedanceAdaptersToolStripMenuItem;
        private ToolStripMenuItem spectrumToolStripMenuItem;
        private ToolStripMenuItem harmonicsToolStripMenuItem;
        private ToolStripMenuItem lFVoltmeterToolStripMenuItem;
        private ToolStripMenuItem transientRecorderToolStripMenuItem;
        private ToolStripMenuItem lFSpectrumAnalyzerToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem continuousMeasurementToolStripMenuItem;
        private ToolStripMenuItem singleMeasurementToolStripMenuItem;
        private ToolStripMenuItem stopMeasurementToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripMenuItem speedModeNormalToolStripMenuItem;
        private ToolStripMenuItem speedModeHighToolStripMenuItem;
        private ToolStripMenuItem configurationToolStripMenuItem;
        private ToolStripMenuItem internalToolStripMenuItem;
        private ToolStripMenuItem externalToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem searchAndReconnectDeviceToolStripMenuItem;
        private ToolStripMenuItem calibrationToolStripMenuItem;
        private ToolStripMenuItem calibrationToolStripMenuItem1;
        private ToolStripMenuItem broadbandCorrectionToolStripMenuItem;
        private ToolStripMenuItem traceToolStripMenuItem;
        private ToolStripMenuItem traceFunctionsToolStripMenuItem;
        private ToolStripMenuItem resetAverageToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem6;
        private ToolStripMenuItem toolbarsToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItemMainFunction;
        private ToolStripMenuItem toolStripMenuItemMeasurementModes;
        private ToolStripMenuItem toolStripMenuItemUserCalibration;
        private ToolStripMenuItem toolStripMenuItemProbeCalibration;
        private ToolStripMenuItem toolStripMenuItemTraceFunctions;
        private ToolStripMenuItem toolStripMenuItemCommentFunctions;
        private ToolStripMenuItem testsToolStripMenuItem;
        private ToolStripMenuItem testingWordToolStripMenuItem;
        private ToolStripMenuItem testingGraphicsToolStripMenuItem1;
        private ToolStripMenuItem testWieringToolStripMenuItem;
        private ToolStripMenuItem testingReportToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem harmonicsToolStripMenuItem1;
        private ToolStripMenuItem lFSpectrumToolStripMenuItem;
        private ToolStripMenuItem measLFToolStripMenuItem;
        private ToolStripMenuItem testingFiltersToolStripMenuItem;
        private ToolStripMenuItem testingClipboardToolStripMenuItem;
        private ToolStripMenuItem generateAccessViolationToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem sToolStripMenuItemAverage;
        private ToolStripMenuItem testingToolStripMenuItem;
        private ToolStripMenuItem exceptionFormToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem contentsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem bode100InTheWebToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem testToolStripMenuItem;
        private ToolStripMenuItem test1ToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator16;
        private FlowLayoutPanel flowLayoutPanelToolStrips;
        private StatusStrip statusStripMain;
        private ToolStripStatusLabel toolStripStatusAVGTR1;
        private ToolStripStatusLabel toolStripStatusMAXTR1;
        private ToolStripStatusLabel toolStripStatusMINTR1;
        private ToolStripStatusLabel toolStripStatusOFFTR1;
        private ToolStripStatusLabel toolStripStatusAVGTR2;
        private ToolStripStatusLabel toolStripStatusMINTR2;
        private ToolStripStatusLabel toolStripStatusMAXTR2;
        private ToolStripStatusLabel toolStripStatusOFFTR2;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusText;
        private ToolStripStatusLabel toolStripSourceStatus;
        private ToolStripStatusLabel toolStripStatusOverload1;
        private ToolStripStatusLabel toolStripStatusOverlaod2;
        private ToolStripStatusLabel toolStripStatusDevice;
        private Panel panelContainer;
        private ClickableSplitter clickableSplitterMain;
        private PropertyPanel propertyPanel;
        private Splitter splitterToolStrips;
        private ToolStripMenuItem toolStripMenuItemEnableAllToolbars1;
        private ToolStripMenuItem toolStripMenuItemEnableAllToolbars;
        private ToolStripSeparator toolStripMenuItem8;
        private ToolStripSeparator toolStripMenuItem7;
        private ToolStripStatusLabel toolStripStatusInternalCalibrationDate;
        private ToolStripMenuItem deviceCalibrationToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator17;
        private ToolStripStatusLabel toolStripStatusExternalImpCalibration;
        private ToolStripSeparator toolStripMenuItem10;
        private ToolStripMenuItem calibratonToolStripMenuItem;
        private ToolStripStatusLabel toolStripStatusExternalGainCalibration;
        private ToolStripMenuItem openRecentToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator18;
        private ToolStripMenuItem clearThisListToolStripMenuItem;
        private ToolStripMenuItem contactVELTETOLabToolStripMenuItem;
        private ToolStripMenuItem sendBodefileToSupportToolStripMenuItem;
        private ToolStripMenuItem pauseMeasurementToolStripMenuItem;
        private ToolStripMenuItem resumeMeasurementToolStripMenuItem;
        private ToolStripMenuItem pauseTestToolStripMenuItem;
        private ToolStripMenuItem resumeTestToolStripMenuItem;
        private ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        private ToolStripMenuItem resetInternalCalibrationToolStripMenuItem;

        /// <summary>
        /// Mainframe constructor with defaut configuration parameter.
        /// </summary>
        public MainFrame(string filePath, bool onlineMode = true)
        {
            #region splash screen
            // Splashscreen specific code begins here
            var version = "";
            // Passed to ShowSplashScreen; left false here, so startup does not wait for the user.
            bool waitForUserConfirmationBeforeStartingStartup = false;
            // Short version string of the executable, passed to the splash screen.
            version = BodeVersion.AssemblyVersionEXESimple();

            // The splash text depends on whether a device scan will follow.
            if (onlineMode)
            {
                SplashScreen.StartupText = SplashScreen.SplashStartupText;
            }
            else
            {
                SplashScreen.StartupText = SplashScreen.SplashNoDeviceText;
            }

            // The splash is shown before InitializeComponent and before the device scan, so it
            // stays up while both run.
            SplashScreen.ShowSplashScreen(version, waitForUserConfirmationBeforeStartingStartup, onlineMode);

            // Splashscreen specific code ends here
            #endregion
            Icon = Resources.App;
            // All control fields stay null until this call, so every later line that uses a
            // control depends on it running first.
            InitializeComponent();
            // Arial 8 with text centred both ways, used for status bar text.
            mStatusBarFont = new Font("Arial", 8);
            mStatusBarTextFormat = new System.Drawing.StringFormat();
            mStatusBarTextFormat.Alignment = StringAlignment.Center;
            mStatusBarTextFormat.LineAlignment = StringAlignment.Center;
            // assure, that all tabellets are arranged as a column and complete the 

            // flowlayout panel with a spacer to avoid unused space under the elements.
            Control spacer = this.splitterToolStrips;
            // A flow break after the splitter makes the toolbars below it start on a new row, so
            // the flow panel leaves no unused space beside them.
            flowLayoutPanelToolStrips.SetFlowBreak(spacer, true);

            // The application object holds the document and the device connection. Setting Owner
            // to this form lets it refer back to the main window.
            mBodeApp = new BodeApplication();
            mBodeApp.Owner = this;


            // The device scan happens only in online mode. An EngineException from it is reported
            // in a message box and construction continues without a device. Any other exception
            // propagates out of the constructor.
            try
            {
                if (onlineMode)
                {
                    mBodeApp.ScanAndSelectFirstDevice();
                }
            }
            catch (EngineException)
            {
                System.Windows.Forms.MessageBox.Show(
                    Resources.MsgBoxCouldNotConnectToDevice,
                    Resources.MsgBoxCaptionError,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // These handlers are attached only after the scan, so nothing raised during
            // ScanAndSelectFirstDevice reaches them.
            mBodeApp.OnDeviceRemoved += OnDeviceRemoved;
            mBodeApp.StartMeasurementRequested += (s,e) => { StartMeasurement(false); };    // this start follows calibration
            mBodeApp.StopMeasurementRequested += (s,e) => { StopMeasurement(); };
            // The failure message is passed on to ShowTheInternalCalibratonError, which marshals
            // it onto the UI thread.
            mBodeApp.InternalCalibrationFailedEvent += (msg) => { ShowTheInternalCalibratonError(msg); }; 

            // Stores the file path given on the command line through the CurrentFilePath property.
            CurrentFilePath = filePath;
            mCh1Overload = 0.5;
            mCh2Overload = 0.5;

            // With no registry entry, the path falls back to the base directory with trailing
            // slashes trimmed. For example, a base directory of C:\App\ becomes C:\App, so the
            // join below produces no doubled separator.
            string appPath = RegistryAccess.GetApplicationPath(BodeConstants.RegistryAppPathKey);
            // No registry entry (clean machine, Mono): the files lie beside the exe.
            if (string.IsNullOrEmpty(appPath)) appPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
            // For example, appPath C:\App gives C:\App\Documentation\Bode_Analyzer_Suite_Help.chm;
            // the separator is always a backslash.
            mHelpFilePath = appPath + @"\Documentation\Bode_Analyzer_Suite_Help.chm";
            clickableSplitterMain.ToolTipText = Resources.SplitterToolTipTestSettings;
            // The splitter may open no wider than the property panel's width at construction time.
            clickableSplitterMain.MaxSizeOfSplitter = (int)propertyPanel.Width;

            //init timer for polling device
            mStatusTimer = new System.Timers.Timer(200); // 200ms
            // AutoReset makes the timer fire every 200 ms until stopped. It is only created and
            // subscribed here, not started.
            mStatusTimer.AutoReset = true;
            mStatusTimer.Elapsed += OnStatusTimer;

            // Raising the system timer resolution is applied only when the user setting asks for
            // it.
            if (Settings.Default.ChangeTimerResolution)
            {
                SpeedingUpSleep.SetMin(); // for faster speed UI change
            }

            // the DeviceCommand that will be used at any part of the application execution time
            DeviceSetup deviceSetup = new DeviceSetup(mBodeApp.Document);
            // The second DeviceCommandSetup argument is null here; only the resulting Command is
            // kept.
            DeviceCommandSetup deviceCommandSetup = new DeviceCommandSetup(deviceSetup, null);
            mCommand = deviceCommandSetup.Command;

            // The reader is set up on the default configuration file before UpdateCommonSettings
            // reads common settings from that same file.
            SerializationManager.Instance.InitializeReader(mBodeApp.DefaultConfigurationFilePath, false);
            UpdateCommonSettings(mBodeApp.DefaultConfigurationFilePath); //the common settings file from the very application            

            // The add order fixes the indexes: 0 is high speed and 1 is normal, as
            // HIGH_SPEED_INDEX and NORMAL_SPEED_INDEX expect.
            speedImages.Images.Add(Resources.high_speed);
            speedImages.Images.Add(Resources.normal_speed);

            // Single ImageList for all 3 avg, callouts, indexes got of agenum, need to be same index:
            // 0 - avg curve
            // 1 - min curve
            // 2 - max curve
            mImageListAVG = new ImageList();
            mImageListAVG.Images.Add(AVGType.AVG.ToString(), Resources.avgCurve);
            mImageListAVG.Images.Add(AVGType.MIN.ToString(), Resources.minCurve);
            mImageListAVG.Images.Add(AVGType.MAX.ToString(), Resources.maxCurve);

            // When the IPC client reports that the hardware is in use elsewhere, the form
            // disconnects itself. The steps run on the UI thread through Invoke, which blocks the
            // raising thread until they finish. They stop the measurement, apply pending field
            // changes, put the application in the disconnected state, disable start and stop,
            // refresh the property grid, then clear and repaint the status text.
            Velteto.BodeLibrary.IPC.BodeIPCClient.Instance.BodeHardwareIsInUse += (s, e) =>
            {
                Invoke(new MethodInvoker(() =>
                {
                    StopMeasurement();
                    PerformFieldChanges();
                    mBodeApp.SetDisconnectedState();
                    DisableStartStopControls();
                    UpdateSelectedPropertyGrid();
                    toolStripStatusText.Text = "";
                    statusStripMain.Invalidate();
                }));
            };
        }

        /// <summary>
        /// Event handler that handles the ProbeCalibrationDisabled event.
        /// Stops a running measurement if MustRunCalibrated is true and all calibrations are invalid.
        /// </summary>
        /// <param name="testID">ID of the test</param>
        /// <param name="type">Type of the calibration</param>
        private void CalibrationManager_ProbeCalibrationDisabled(int testID, BodeCalibrationManager.CalibType type)
        {
            // Acts only when the event concerns the currently selected test and that test requires
            // calibration. It passes searchForOtherCalibration as false, so no replacement
            // calibration is switched on here.
            if (mBodeApp.Document.SelectedTestIdx == testID && mBodeApp.Document.SelectedTest.MustRunCalibrated)
            {
                if (DoWeNeedToStopMeasurement(testID, type, false)) StopMeasurement();
            }
        }

        private void ShowTheInternalCalibratonError(string error)
        {
            // Invoke runs ShowInternalCalibratonError on the UI thread and waits for it. When a
            // message box is shown, the calling thread stays blocked until the user closes it.
            Invoke(new MessageInvoker(ShowInternalCalibratonError), error);
        }

        private void ShowInternalCalibratonError(string error)
        {
            // Only the first sentence is kept. For example, "Reference out of range. Retry
            // failed." splits into "Reference out of range" and " Retry failed", and the first
            // part is passed through AddFullStop. An empty string splits into no parts and is left
            // unchanged.
            var errors = error.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (errors != null && errors.Length > 0)
            {
                error = errors[0].AddFullStop();
            }

            if (!mFormLoading)
            {
                // If the resource text is empty, the message box shows it unchanged, without the
                // error description.
                string msg = Properties.Resources.MsgBoxInternalCalFailed;
                if (!string.IsNullOrEmpty(msg))
                {
                    msg = msg.AddFullStop() + Environment.NewLine + Environment.NewLine + string.Format(Properties.Resources.ErrorDescription, error).AddFullStop();
                }
                // The message box is modal and owned by this form.
                MessageBox.Show(this, msg, Properties.Resources.MsgBoxCalFailed, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // During loading, the first sentence is kept instead of being shown.
                mInternalCalibrationError = error;
            }
        }

        /// <summary>
        /// Event handler that handles the UserCalibrationDisabled event.
        /// Stops a running measurement if MustRunCalibrated is true and all calibrations are invalid.
        /// </summary>
        /// <param name="testID">ID of the test</param>
        /// <param name="type">Type of the calibration</param>
        private void CalibrationManager_UserCalibrationDisabled(int testID, BodeCalibrationManager.CalibType type)
        {
            // Same rule as the probe handler: only the selected test, only when it must run
            // calibrated, and without searching for a substitute calibration.
            if (mBodeApp.Document.SelectedTestIdx == testID && mBodeApp.Document.SelectedTest.MustRunCalibrated)
            {
                if (DoWeNeedToStopMeasurement(testID, type, false)) StopMeasurement();
            }
        }
        
        /// <summary>
        /// Checks if a check of all the calibrations is needed.
        /// </summary>
        /// <param name="testID">Test ID</param>
        /// <param name="type">Calibration type which is disabled</param>
        /// <param name="searchForOtherCalibration">if true searches for calibrations that are available</param>
        /// <returns>true if no matching calibration is available and at least one Transmission Test is active</returns>
        /// <remarks>
        /// When a calibration is disabled this method checks if a matching calibration from another slot
        /// can be found and enables this matching calibration according to a specific scheme.
        /// The scheme is: user > probe
        /// </remarks>
        private bool DoWeNeedToStopMeasurement(int testID, BodeCalibrationManager.CalibType type, bool searchForOtherCalibration)
        {
            // Gain calibration matters only if at least one trace measures Gain. If neither user
            // nor probe gain calibration is in use and searching is allowed, the user calibration
            // is enabled if available, else the probe calibration. The result is true when neither
            // is in use afterwards. Example: TR1 in Gain, both off, search true, user available:
            // user is enabled and false is returned. With search false, true is returned.
            if (type == BodeCalibrationManager.CalibType.Gain)
            {
                if (mBodeApp.Document.TestForms[testID].Test.MeasurementModeTR1 == Measurement.BaseTest.MeasurementMode.Gain ||
                    mBodeApp.Document.TestForms[testID].Test.MeasurementModeTR2 == Measurement.BaseTest.MeasurementMode.Gain)
                {
                    if (!mBodeApp.Document.TestForms[testID].Test.UserCalibration.UseGainCalibration && !mBodeApp.Document.TestForms[testID].Test.ProbeCalibration.UseGainCalibration)
                    {
                        if (searchForOtherCalibration)
                        {
                            if (mBodeApp.Document.TestForms[testID].Test.UserCalibration.GainCalibrationAvailable)
                            {
                                mBodeApp.Document.TestForms[testID].Test.UserCalibration.UseGainCalibration = true;
                            }
                            else if (mBodeApp.Document.TestForms[testID].Test.ProbeCalibration.GainCalibrationAvailable)
                            {
                                mBodeApp.Document.TestForms[testID].Test.ProbeCalibration.UseGainCalibration = true;
                            }
                        }
                    }
                    return !(mBodeApp.Document.TestForms[testID].Test.UserCalibration.UseGainCalibration || mBodeApp.Document.TestForms[testID].Test.ProbeCalibration.UseGainCalibration);
                }
            }
            else if (type == BodeCalibrationManager.CalibType.Impedance)
            {
                // Impedance calibration matters when at least one trace is not in Gain mode. For
                // example, TR1 Gain and TR2 Impedance enter this branch, while both traces in Gain
                // skip it. The same user-before-probe order is used when searching.
                if (mBodeApp.Document.TestForms[testID].Test.MeasurementModeTR1 != Measurement.BaseTest.MeasurementMode.Gain ||
                    mBodeApp.Document.TestForms[testID].Test.MeasurementModeTR2 != Measurement.BaseTest.MeasurementMode.Gain)
                {
                    if (!mBodeApp.Document.TestForms[testID].Test.UserCalibration.UseImpedanceCalibration && !mBodeApp.Document.TestForms[testID].Test.ProbeCalibration.UseImpedanceCalibration)
                    {
                        if (searchForOtherCalibration)
                        {
                            if (mBodeApp.Document.TestForms[testID].Test.UserCalibration.ImpedanceCalibrationAvailable)
                            {
                                mBodeApp.Document.TestForms[testID].Test.UserCalibration.UseImpedanceCalibration = true;
                            }
                            else if (mBodeApp.Document.TestForms[testID].Test.ProbeCalibration.ImpedanceCalibrationAvailable)
                            {
                                mBodeApp.Document.TestForms[testID].Test.ProbeCalibration.UseImpedanceCalibration = true;
                            }
                        }
                    }
                    return !(mBodeApp.Document.TestForms[testID].Test.UserCalibration.UseImpedanceCalibration || mBodeApp.Document.TestForms[testID].Test.ProbeCalibration.UseImpedanceCalibration);
                }
            }

            // Reached when the calibration type is neither Gain nor Impedance, or when no trace
            // uses the disabled type. Examples are a Gain type with both traces in non-Gain modes,
            // or an Impedance type with both traces in Gain, so the measurement keeps running.
            return false;
        }
    }
}
