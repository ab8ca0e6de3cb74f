/*
 * Runs gain and impedance calibration steps for a measuring device on a background thread, and
 * shows their progress and results in a Windows Forms dialog. A Start handler calls
 * PerformingCalibration, which clears that step's flags, disables the calibration groups and
 * starts AsyncThreadCalibrationWork through delegate BeginInvoke. The calibrator reports progress
 * back through Begin, SetRange and StepTo, and each of these moves the work onto the UI thread.
 * CallbackMethod then clears the running flag, restores the controls, and either reports the
 * failure or raises CalibrationStatusBarUpdate. Last, it gives back the run token that keeps runs
 * from overlapping and lets Cancel wait for a running one. OnPaint turns the data's available
 * flags into green or red step labels, and collapsing the Advanced box moves the lower controls up
 * and checks load resistor and short delay against factory values.
 */
namespace Velteto.BodeAnalyzer.Calibration
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using Velteto.BodeAnalyzer.BodeLibrary;
    using Velteto.BodeAnalyzer.Controls;
    using Velteto.BodeAnalyzer.Forms;
    using Velteto.BodeAnalyzer.Measurement;
    using Velteto.BodeAnalyzer.Properties;
    using Velteto.BodeAnalyzer.UI.Globalization;

    /// <summary>
    /// The calibrator receives this dialog as its IProgressCallback, so progress reaches the form
    /// only through the public callback members. EnableControls and the four Start click handlers
    /// throw until a subclass overrides them.
    /// </summary>
    public class BaseCalibrationDialog : Form, IProgressCallback
    {
        protected double deltaTimeProgressStep;
        protected double deltaTimeProgressStepTicks;
        protected double progressTime;
        protected double progressTimeTicks;
        protected double ProgressStartTimeTicks;
        /// <summary>
        /// Passed as the event arguments each time CalibrationStatusBarUpdate is raised. This class
        /// never assigns it.
        /// </summary>
        public EventArgs e;
        /// <summary>
        /// Backing delegate for CalibrationStatusBarUpdate. Handlers are added and removed through
        /// the compare-and-swap accessors, and the delegate is invoked directly by LoadDataFromXml
        /// and CallbackMethod.
        /// </summary>
        private BaseCalibrationDialog.CalibrationStatusBarUpdateHandler bs;
        /// <summary>
        /// Help file path and topic handed to Help.ShowHelp. Only the three-argument constructor
        /// sets them.
        /// </summary>
        protected string mHelpPath;
        protected string mHelpTopic;
        /// <summary>
        /// Only the three-argument constructor sets this. OnLoad checks it for null;
        /// PerformingCalibration, CancelMenu and the overload handlers use it without a check.
        /// </summary>
        protected Calibrator mCalibrator;
        /// <summary>
        /// This class never assigns mCalData or mBroadCalData. When both are set, the readers
        /// disagree on which comes first: OnLoad and the collapse handler take mCalData,
        /// printTraceMessage takes mBroadCalData, OnPaint reads only mCalData, and
        /// InitStartCalibration writes only mBroadCalData.
        /// </summary>
        protected ICalDataUI mCalData;
        protected IBoradbandCalDataUI mBroadCalData;
        protected MeasurementType mMeasType;
        /// <summary>
        /// Written on the UI thread by PerformingCalibration and read on the worker thread, where
        /// it is handed to ExternalCalibration.
        /// </summary>
        protected CalibratorCalType mSelectedCalType;
        protected BodeApplication mBodeApp;
        /// <summary>
        /// Both boxes stay null until SetRLoadTextBox and SetTshortTextBox run. UndoLastCalibration
        /// calls methods on them directly.
        /// </summary>
        protected PropertyTextBox textBoxRload;
        protected PropertyTextBox textBoxTshort;
        /// <summary>
        /// Becomes true when the user presses OK or Cancel, and nothing in this class resets it.
        /// From then on SetCursor does nothing and a failed run shows no message box.
        /// </summary>
        private bool mManualyStopped;
        private Mutex mManualyStoppedMutex;
        protected double mUndoRloadGUI;
        protected double mUndoTShortGUI;
        /// <summary>
        /// Snapshot taken by SaveUndoState. UndoLastCalibration restores from it, and
        /// CheckDiffernceToLastCalibration compares against it.
        /// </summary>
        protected BaseCalibrationData mUndoCalibrationData;
        /// <summary>
        /// Set on the UI thread by StartCalibration and cleared on the callback thread by
        /// StopCalibration. OnPaint reads it to choose label colours and cursors.
        /// </summary>
        protected bool mCalibrationRunning;
        /// <summary>
        /// Height the Advanced box is treated as having when collapsed. OnLoad subtracts it from
        /// the designer height to get the shift distance.
        /// </summary>
        protected int minHeightAdvanced = 20;
        protected int progressMaximumValue = 30;
        /// <summary>
        /// Pixels the impedance box, progress bar and buttons move up when Advanced collapses.
        /// OnLoad sets it once from the designer height.
        /// </summary>
        protected int deltaCollapsedHeight;
        protected int advancedOriginalHeight;
        protected int advancedOriginalHeightNew;
        /// <summary>
        /// Impedance box height saved before any collapse. SetDynamicSizeNew always computes the
        /// new height from this value, not from the current one, so collapsing twice cannot shrink
        /// the box twice.
        /// </summary>
        protected int impOriginalHeight;
        protected int progressBarOriginalYLocation;
        protected int flowLayoutPanelOriginalYLocation;
        protected int formOriginalHeight;
        /// <summary>
        /// Width is the impedance box width minus 20, and height is the Advanced box height. At
        /// designer sizes that is 309 by 91, the base size SetWarningProviderNew writes back.
        /// </summary>
        protected Size advancedOriginalSize;
        protected Size advancedOriginalSizeNew;
        protected int progressBarOffset;
        protected int progressBarPointShift;
        protected int[] progressCount;
        /// <summary>
        /// Run token. Only one calibration at a time can hold it, and CallbackMethod's finally
        /// block always gives it back.
        /// </summary>
        private AutoResetEvent mCalibrationFinished;
        /// <summary>
        /// Set once through AbortWork and polled through IsAborting. Being a ManualResetEvent, it
        /// stays set after the first abort.
        /// </summary>
        private ManualResetEvent mAbortEvent;
        /// <summary>
        /// Gate that Begin waits on. The last step of OnLoad opens it.
        /// </summary>
        private ManualResetEvent mInitEvent;
        /// <summary>
        /// Delegate instance for the current run. CallbackMethod receives it back as the async
        /// state, calls EndInvoke on it and then clears the field.
        /// </summary>
        protected BaseCalibrationDialog.CalibrationWorker mWorker;
        /// <summary>
        /// Container that owns warningProvider. Dispose frees it.
        /// </summary>
        private IContainer components = null;
        protected GroupBox groupBoxGain;
        private TableLayoutPanel tableLayoutPanelGain;
        protected GroupBox groupBoxImp;
        protected Label labelGainDesc;
        protected Button buttonGainStart;
        protected Label labelGainPerformed;
        private TableLayoutPanel tableLayoutPanelImp;
        protected Button buttonImpOpenStart;
        protected Button buttonImpShortStart;
        protected Button buttonImpLoadStart;
        protected Label labelImpOpenText;
        protected Label labelImpShortText;
        protected Label labelImpLoadText;
        protected Label labelImpDesc;
        protected Label labelGainText;
        protected Label labelImpLoadPerformed;
        protected Label labelImpShortPerformed;
        protected Label labelImpOpenPerformed;
        private FlowLayoutPanel flowLayoutPanelButtons;
        protected Button buttonOk;
        protected ErrorProvider warningProvider;
        protected Button buttonCancel;
        protected ProgressBar progressBarCalibration;
        private CollapsibleGroupBox collapsibleGroupBoxAdvancedNew;
        private TableLayoutPanel tableLayoutPanelAdvancedNew;
        private Label label1;
        private Label label2;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        protected SaveFileDialog saveFileDialog1;
        protected OpenFileDialog openFileDialog1;
        private Button buttonHelp;
        private ToolStripMenuItem helpToolStripMenuItem1;

        /// <summary>
        /// Raised after each successful calibration run and by the base LoadDataFromXml, with the
        /// dialog as sender and the field e as arguments.
        /// </summary>
        public event CalibrationStatusBarUpdateHandler CalibrationStatusBarUpdate
        {
            add
            {
                CalibrationStatusBarUpdateHandler bs = this.bs;
                // Lock-free add. If another thread changed the delegate between the read and the
                // swap, CompareExchange returns that value and the loop retries with it.
                while (true)
                {
                    CalibrationStatusBarUpdateHandler objA = bs;
                    CalibrationStatusBarUpdateHandler handler = (CalibrationStatusBarUpdateHandler) Delegate.Combine(objA, value);
                    bs = Interlocked.CompareExchange<CalibrationStatusBarUpdateHandler>(ref this.bs, handler, objA);
                    if (ReferenceEquals(bs, objA))
                    {
                        return;
                    }
                }
            }
            remove
            {
                CalibrationStatusBarUpdateHandler bs = this.bs;
                // Same compare-and-swap retry as add, using Delegate.Remove.
                while (true)
                {
                    CalibrationStatusBarUpdateHandler objA = bs;
                    CalibrationStatusBarUpdateHandler handler2 = (CalibrationStatusBarUpdateHandler) Delegate.Remove(objA, value);
                    bs = Interlocked.CompareExchange<CalibrationStatusBarUpdateHandler>(ref this.bs, handler2, objA);
                    if (ReferenceEquals(bs, objA))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Leaves mCalibrator, mHelpPath and mHelpTopic null, and subscribes to no overload events.
        /// </summary>
        public BaseCalibrationDialog()
        {
            this.InitializeComponent();
            this.ReInitializeComponent();
            this.mManualyStoppedMutex = new Mutex();
            // The event starts signalled, so the first run takes it without waiting. Each run
            // takes it in AsyncThreadCalibrationWork and CallbackMethod gives it back; CancelMenu
            // waits on it so the dialog closes only after a running calibration has returned.
            this.mCalibrationFinished = new AutoResetEvent(true);
            this.mAbortEvent = new ManualResetEvent(false);
            this.mInitEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Only this constructor hooks the overload events. The parameterless one leaves
        /// mCalibrator null, so OnLoad skips enabling.
        /// </summary>
        public BaseCalibrationDialog(Calibrator calibrator, string helpPath, string helpTopic)
        {
            this.InitializeComponent();
            this.ReInitializeComponent();
            this.mManualyStoppedMutex = new Mutex();
            this.mCalibrationFinished = new AutoResetEvent(true);
            this.mAbortEvent = new ManualResetEvent(false);
            this.mInitEvent = new ManualResetEvent(false);
            this.mCalibrator = calibrator;
            // The overload handlers only write an error description into the calibrator.
            // CallbackMethod reads it back when the run reports failure.
            this.mCalibrator.OnCH1Overload += new OnOverloadDelegate(this.mCalibrator_OnCH1Overload);
            this.mCalibrator.OnCH2Overload += new OnOverloadDelegate(this.mCalibrator_OnCH2Overload);
            this.mHelpPath = helpPath;
            this.mHelpTopic = helpTopic;
        }

        /// <summary>
        /// Sets only the abort event that IsAborting reports. Stopping the running measurement is
        /// left to mCalibrator.AbortCalibration, which CancelMenu calls afterwards.
        /// </summary>
        public void AbortWork()
        {
            // Invoke runs the abort on the UI thread; from the UI thread, as in CancelMenu, it
            // runs at once.
            base.Invoke(new MethodInvoker(this.DoAbortWork));
        }

        /// <summary>
        /// Progress start with a range. It enables Cancel, disables OK, sets the bar's range and
        /// moves the bar to the minimum. Example: Begin(0, 30) leaves the bar at 0 of 0..30 and OK
        /// disabled until EnableAllAfterCall runs.
        /// </summary>
        public void Begin(int minimum, int maximum)
        {
            // Blocks until OnLoad has finished laying out and enabling the controls. Called on the
            // UI thread before Load has run, this never returns.
            this.mInitEvent.WaitOne();
            if (base.InvokeRequired)
            {
                base.Invoke(new RangeInvoker(this.DoBegin), new object[] { minimum, maximum });
            }
            else
            {
                this.DoBegin(minimum, maximum);
            }
        }

        /// <summary>
        /// Progress start without a range. It only enables Cancel and disables OK, and the bar
        /// keeps its old range and value.
        /// </summary>
        public void Begin()
        {
            this.mInitEvent.WaitOne();
            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(this.DoBegin));
            }
            else
            {
                this.DoBegin();
            }
        }

        /// <summary>
        /// Unlike Begin, this does not wait for OnLoad to finish, so it can run before the form is
        /// set up.
        /// </summary>
        public void SetRange(int minimum, int maximum)
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new RangeInvoker(this.DoSetRange), new object[] { minimum, maximum });
            }
            else
            {
                this.DoSetRange(minimum, maximum);
            }
        }

        private void buttonCancel_MouseEnter(object sender, EventArgs e)
        {
        }

        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hook called only from CallbackMethod's catch block, before the controls are re-enabled.
        /// The base version does nothing.
        /// </summary>
        protected virtual void DisableCalibration()
        {
        }

        /// <summary>
        /// Hook called after a successful run, before the controls are re-enabled and before
        /// CheckCalibrationFrequencyMode.
        /// </summary>
        protected virtual void SelectCalibration()
        {
        }

        protected void EnableAllAfterCall()
        {
            // Checks the OK button because this is called from the callback thread. Invoke blocks
            // the caller until the UI thread has run it.
            if (this.buttonOk.InvokeRequired)
            {
                EnableAllDelegate method = new EnableAllDelegate(this.EnableAllAfterCall);
                base.Invoke(method);
            }
            else
            {
                // EnableControls decides which Start buttons come back, and OK is re-enabled in
                // every case. On CallbackMethod's normal paths StopCalibration has already run, so
                // the repaint shows the finished step's label.
                this.EnableControls();
                this.buttonOk.Enabled = true;
                base.Invalidate();
                base.Update();
            }
        }

        protected virtual void EnableControls()
        {
            // Subclasses must override this; OnLoad and every completed run call it.
            throw new NotImplementedException("You have to implement EnableControls().");
        }

        private void helpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.ShowHelp();
        }

        /// <summary>
        /// PerformingCalibration calls this on the UI thread with 0, so the direct branch sets the
        /// step.
        /// </summary>
        public void InitProgressBar(int step)
        {
            if (this.progressBarCalibration.InvokeRequired)
            {
                InitProgressBarCallback method = new InitProgressBarCallback(this.InitProgressBar);
                base.Invoke(method, new object[] { step });
            }
            else
            {
                this.progressBarCalibration.Step = step;
            }
        }

        protected virtual void InitStartCalibration(string methodName)
        {
            // Clears the availability and use flags of the step about to run, so a run that fails
            // or is aborted leaves that step marked not performed. Unknown names clear nothing and
            // only repaint.
            switch (methodName)
            {
                case "OnClickOpenStart":
                    this.mBroadCalData.OpenAvailable = false;
                    this.mBroadCalData.UseImpedanceCalibration = false;
                    this.mBroadCalData.ImpWarningActive = false;
                    break;

                case "OnClickShortStart":
                    this.mBroadCalData.ShortAvailable = false;
                    this.mBroadCalData.UseImpedanceCalibration = false;
                    this.mBroadCalData.ImpWarningActive = false;
                    break;

                case "OnClickLoadStart":
                    this.mBroadCalData.LoadAvailable = false;
                    this.mBroadCalData.UseImpedanceCalibration = false;
                    this.mBroadCalData.ImpWarningActive = false;
                    break;

                case "OnClickGainStart":
                    this.mBroadCalData.GainCalibrationAvailable = false;
                    this.mBroadCalData.UseGainCalibration = false;
                    this.mBroadCalData.GainWarningActive = false;
                    break;
            }
            base.Invalidate();
        }

        private void OnClickButtonCancel(object sender, EventArgs e)
        {
            this.CancelMenu();
        }

        /// <summary>
        /// Runs for the Cancel button and for Escape.
        /// </summary>
        private void CancelMenu()
        {
            // Set before the abort so the failing callback shows no error box and SetCursor stops
            // changing the cursor.
            this.ManualyStopped = true;
            this.AbortWork();
            // Traces the calibration flags as they stand now, before the hardware abort and before
            // waiting for the run.
            this.printTraceMessage("Cancel");
            this.mCalibrator.AbortCalibration();
            if (this.mCalibrationFinished != null)
            {
                // Waits for the running calibration's callback before closing. With no run active,
                // the initial signal is already there and this returns at once. The UI thread
                // serves the run's Invoke calls (progress steps) meanwhile, as an STA wait does on
                // .NET; Mono's WaitOne dispatches nothing. The signal is given back, so a second
                // Cancel or Escape let in by DoEvents, and waiting under this one, returns too.
                while (!this.mCalibrationFinished.WaitOne(10, false))
                {
                    Application.DoEvents();
                }
                this.mCalibrationFinished.Set();
            }
            base.Close();
        }

        private void OnClickButtonHelp(object sender, EventArgs e)
        {
            this.ShowHelp();
        }

        /// <summary>
        /// Writes one trace line describing the flag states when the dialog closes.
        /// </summary>
        private void printTraceMessage(string button)
        {
            string message = string.Empty;
            // Broadband data is used when both are set. With neither, an empty line is traced.
            if (this.mBroadCalData != null)
            {
                message = message + string.Format("ProbeCalibration Dialog closed with {0} -> ", button);
                // Example: with gain available and in use, impedance correction off and only the
                // short step measured, the line ends in "Gain-Cal::True|G:True
                // Imp-Cal::False|S:True|O:False|L:False" after the "closed with OK -> " prefix.
                message = message + string.Format("Gain-Cal::{0}|G:{1} Imp-Cal::{2}|S:{3}|O:{4}|L:{5}", new object[] { this.mBroadCalData.GainCalibrationAvailable.ToString(), this.mBroadCalData.UseGainCalibration.ToString(), this.mBroadCalData.UseImpedanceCalibration.ToString(), this.mBroadCalData.ShortAvailable.ToString(), this.mBroadCalData.OpenAvailable.ToString(), this.mBroadCalData.LoadAvailable.ToString() });
            }
            else if (this.mCalData != null)
            {
                message = message + string.Format("UserCalibration Dialog closed with {0} -> ", button);
                message = message + string.Format("Gain-Cal::{0}|G:{1} Imp-Cal::{2}|S:{3}|O:{4}|L:{5}", new object[] { this.mCalData.GainCalibrationAvailable.ToString(), this.mCalData.UseGainCalibration.ToString(), this.mCalData.UseImpedanceCalibration.ToString(), this.mCalData.ShortAvailable.ToString(), this.mCalData.OpenAvailable.ToString(), this.mCalData.LoadAvailable.ToString() });
            }
            Trace.WriteLine(message);
        }

        private void OnClickButtonOk(object sender, EventArgs e)
        {
            // Marks the dialog stopped so a late callback shows no error box. The button's
            // DialogResult closes the modal dialog.
            this.ManualyStopped = true;
            this.printTraceMessage("OK");
        }

        /// <summary>
        /// Builds the designer controls again for a subclass. It does not rerun
        /// ReInitializeComponent, so the layout baselines keep the values from the constructor.
        /// </summary>
        protected void InitializeBaseComponent()
        {
            this.InitializeComponent();
        }

        protected virtual void LoadDataFromXml(string path)
        {
            // The base version loads nothing and only raises the status update.
            if (this.bs != null)
            {
                this.bs(this, this.e);
            }
        }

        /// <summary>
        /// The File menu item starts disabled and the menu strip hidden, so this handler can run
        /// only after they are enabled.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string fileName = string.Empty;
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                fileName = this.openFileDialog1.FileName;
            }
            // An empty name means the file dialog was cancelled.
            if (fileName != string.Empty)
            {
                this.LoadDataFromXml(fileName);
            }
        }

        /// <summary>
        /// Wired to the gain Start button. An override that passes itself to PerformingCalibration
        /// keeps the method name OnClickGainStart, which is the name InitStartCalibration matches.
        /// The same holds for the three impedance handlers below.
        /// </summary>
        protected virtual void OnClickGainStart(object sender, EventArgs e)
        {
            throw new NotImplementedException("You have to implement OnClickGainStart().");
        }

        protected virtual void OnClickLoadStart(object sender, EventArgs e)
        {
            throw new NotImplementedException("You have to implement OnClickLoadStart().");
        }

        protected virtual void OnClickOpenStart(object sender, EventArgs e)
        {
            throw new NotImplementedException("You have to implement OnClickOpenStart().");
        }

        protected virtual void OnClickShortStart(object sender, EventArgs e)
        {
            throw new NotImplementedException("You have to implement OnClickShortStart().");
        }

        /// <summary>
        /// Lays the form out again from the box's IsCollapsed state, then reruns the factory-value
        /// check, which shows its warning only while the box is collapsed.
        /// </summary>
        protected virtual void OnCklickPlusMinusCollapsibleGroupBoxAdvancedNew(object sender)
        {
            this.collapsibleGroupBoxAdvancedNew.Focus();
            this.SetDynamicSizeNew(this.collapsibleGroupBoxAdvancedNew.IsCollapsed);
            if (this.mCalData != null)
            {
                this.SetWarningProviderNew(this.mCalData.RLoadGUI, this.mCalData.TShortGUI);
            }
            else if (this.mBroadCalData != null)
            {
                this.SetWarningProviderNew(this.mBroadCalData.RLoadGUI, this.mBroadCalData.TShortGUI);
            }
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this.ShowHelp();
        }

        private void OnKeyPressTextBoxRLoad(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // Enter repaints the load label so OnPaint reads the data again. The labels' Region
                // is never set, and .NET repaints the whole form for a null region; Mono throws on
                // it, so this and the handlers below call Invalidate(), which does the same.
                base.Invalidate();
                base.Update();
            }
        }

        private void OnKeyPressTextBoxTshort(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                base.Invalidate();
                base.Update();
            }
        }

        private void OnLeaveTextBoxRLoad(object sender, EventArgs e)
        {
            base.Invalidate();
            base.Update();
        }

        private void OnLeaveTextBoxTshort(object sender, EventArgs e)
        {
            base.Invalidate();
            base.Update();
        }

        /// <summary>
        /// Handles the form's Load event. It collapses the Advanced box, enables controls according
        /// to the device id, checks factory values and then opens the gate for Begin.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            this.collapsibleGroupBoxAdvancedNew.CollapseBoxClickedEvent += new CollapsibleGroupBox.CollapseBoxClickedEventHandler(this.OnCklickPlusMinusCollapsibleGroupBoxAdvancedNew);
            // Read before the box is collapsed, while it still has its full height. At designer
            // sizes this is 0x5b - 20 = 71 pixels.
            this.deltaCollapsedHeight = this.collapsibleGroupBoxAdvancedNew.Size.Height - this.minHeightAdvanced;
            this.collapsibleGroupBoxAdvancedNew.IsCollapsed = true;
            this.SetDynamicSizeNew(this.collapsibleGroupBoxAdvancedNew.IsCollapsed);
            // A DevId below zero disables both calibration groups. Otherwise the subclass's
            // EnableControls must exist, or loading throws.
            if (this.mCalibrator != null)
            {
                if (this.mCalibrator.DevId >= 0)
                {
                    this.EnableControls();
                }
                else
                {
                    this.groupBoxGain.Enabled = false;
                    this.groupBoxImp.Enabled = false;
                }
            }
            if (this.mCalData != null)
            {
                this.SetWarningProviderNew(this.mCalData.RLoadGUI, this.mCalData.TShortGUI);
            }
            else if (this.mBroadCalData != null)
            {
                this.SetWarningProviderNew(this.mBroadCalData.RLoadGUI, this.mBroadCalData.TShortGUI);
            }
            // Releases callers waiting in Begin. It must stay the last step so they never see the
            // form half set up.
            this.mInitEvent.Set();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.mCalData != null)
            {
                string text = Resources.CalPerformedText;
                string str2 = Resources.CalNotPerfomedText;
                // Available steps show performed only when no run is active; during a run they
                // keep their last label. Unavailable steps turn red at once. Nothing is updated
                // when mCalData is null.
                if (this.mCalData.GainCalibrationAvailable)
                {
                    if (!this.mCalibrationRunning)
                    {
                        this.labelGainPerformed.Text = text;
                        this.labelGainPerformed.BackColor = Color.LightGreen;
                    }
                }
                else
                {
                    this.labelGainPerformed.Text = str2;
                    this.labelGainPerformed.BackColor = Color.Tomato;
                }
                if (this.mCalData.ShortAvailable)
                {
                    if (!this.mCalibrationRunning)
                    {
                        this.labelImpShortPerformed.Text = text;
                        this.labelImpShortPerformed.BackColor = Color.LightGreen;
                    }
                }
                else
                {
                    this.labelImpShortPerformed.Text = str2;
                    this.labelImpShortPerformed.BackColor = Color.Tomato;
                }
                if (this.mCalData.OpenAvailable)
                {
                    if (!this.mCalibrationRunning)
                    {
                        this.labelImpOpenPerformed.Text = text;
                        this.labelImpOpenPerformed.BackColor = Color.LightGreen;
                    }
                }
                else
                {
                    this.labelImpOpenPerformed.Text = str2;
                    this.labelImpOpenPerformed.BackColor = Color.Tomato;
                }
                if (this.mCalData.LoadAvailable)
                {
                    if (!this.mCalibrationRunning)
                    {
                        this.labelImpLoadPerformed.Text = text;
                        this.labelImpLoadPerformed.BackColor = Color.LightGreen;
                    }
                }
                else
                {
                    this.labelImpLoadPerformed.Text = str2;
                    this.labelImpLoadPerformed.BackColor = Color.Tomato;
                }
                // The cursor follows the running flag on each repaint, so a repaint during a run
                // brings back the busy cursor on both the form and Cancel.
                if (this.mCalibrationRunning)
                {
                    this.SetWorkingCursors();
                }
                else
                {
                    this.SetNothingToDoCursors();
                }
            }
            base.OnPaint(e);
        }

        private void OnProgressMouseUp(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Shared body of the Start handlers. func identifies the step by its method name, and
        /// calType goes to the calibrator.
        /// </summary>
        protected void PerformingCalibration(OnCalibration func, CalibratorCalType calType)
        {
            try
            {
                // Calibration needs source 1 on. A DevId below zero makes the click do nothing at
                // all.
                if (!this.mCalibrator.Document.SelectedDevice.DeviceSetup.Source1On)
                {
                    MessageBox.Show(Resources.MsgBoxCalFailedBecauseSourceIsOff, Resources.MsgBoxCaptionCalInformation, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else if (this.mCalibrator.DevId >= 0)
                {
                    // Only the handler's method name reaches InitStartCalibration. Renaming an
                    // override here means its flags are no longer cleared.
                    this.InitStartCalibration(func.Method.Name);
                    // Through SetCursor, so the busy cursor is skipped once OK or Cancel has set
                    // ManualyStopped.
                    this.SetCursor(Cursors.AppStarting);
                    this.InitProgressBar(0);
                    // The running flag is set before the worker starts, so a repaint during the
                    // run keeps the labels of available steps as they were, while the cleared step
                    // turns red.
                    this.StartCalibration();
                    this.buttonOk.Enabled = false;
                    this.groupBoxImp.Enabled = false;
                    this.groupBoxGain.Enabled = false;
                    // Must be stored before the worker starts, because AsyncThreadCalibrationWork
                    // reads it on the pool thread.
                    this.mSelectedCalType = calType;
                    this.mWorker = new CalibrationWorker(this.AsyncThreadCalibrationWork);
                    // The delegate passes itself as the async state, so CallbackMethod can call
                    // EndInvoke on the same instance. The callback then runs on the worker's
                    // thread, not on the UI thread.
                    this.mWorker.BeginInvoke(new AsyncCallback(this.CallbackMethod), this.mWorker);
                }
            }
            catch (Exception)
            {
            }
        }

        protected void SetNothingToDoCursors()
        {
            this.Cursor = Cursors.Default;
            this.buttonCancel.Cursor = Cursors.Default;
        }

        protected void SetRLoadTextBox(GlobalizedObject calData)
        {
            // Removes the previous box first, so binding to a new data object does not stack two
            // boxes in cell (1, 0) beside the load resistor label.
            if (this.tableLayoutPanelAdvancedNew.Controls.Contains(this.textBoxRload))
            {
                this.tableLayoutPanelAdvancedNew.Controls.Remove(this.textBoxRload);
            }
            this.textBoxRload = new PropertyTextBox(calData, "RLoadGUI");
            // TableLayoutPanel places the box in its cell and Left|Right anchoring stretches it
            // across column 1, so this location and width only matter until layout runs.
            this.textBoxRload.Location = new Point(0x67, 0xab);
            this.textBoxRload.AcceptsReturn = true;
            this.textBoxRload.TabStop = true;
            this.textBoxRload.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.textBoxRload.Name = "textBoxRload";
            this.textBoxRload.Size = new Size(0x5e, 20);
            this.textBoxRload.TabIndex = 3;
            this.textBoxRload.TextAlign = HorizontalAlignment.Right;
            this.textBoxRload.Leave += new EventHandler(this.OnLeaveTextBoxRLoad);
            this.textBoxRload.KeyPress += new KeyPressEventHandler(this.OnKeyPressTextBoxRLoad);
            this.textBoxRload.Validated += new EventHandler(this.OnValidatedTextBoxRLoad);
            this.tableLayoutPanelAdvancedNew.Controls.Add(this.textBoxRload, 1, 0);
        }

        protected void SetTshortTextBox(GlobalizedObject calData)
        {
            // Same replacement for cell (1, 1), beside the short delay label.
            if (this.tableLayoutPanelAdvancedNew.Controls.Contains(this.textBoxTshort))
            {
                this.tableLayoutPanelAdvancedNew.Controls.Remove(this.textBoxTshort);
            }
            this.textBoxTshort = new PropertyTextBox(calData, "TShortGUI");
            this.textBoxTshort.Location = new Point(0x67, 0x79);
            this.textBoxTshort.AcceptsReturn = true;
            this.textBoxTshort.TabStop = true;
            this.textBoxTshort.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.textBoxTshort.Name = "textBoxTshort";
            this.textBoxTshort.Size = new Size(0x5e, 20);
            this.textBoxTshort.TabIndex = 3;
            this.textBoxTshort.TextAlign = HorizontalAlignment.Right;
            this.textBoxTshort.Leave += new EventHandler(this.OnLeaveTextBoxTshort);
            this.textBoxTshort.KeyPress += new KeyPressEventHandler(this.OnKeyPressTextBoxTshort);
            this.textBoxTshort.Validated += new EventHandler(this.OnValidatedTextBoxTshort);
            this.tableLayoutPanelAdvancedNew.Controls.Add(this.textBoxTshort, 1, 1);
        }

        protected void SetWorkingCursors()
        {
            this.Cursor = Cursors.AppStarting;
            this.buttonCancel.Cursor = Cursors.AppStarting;
        }

        /// <summary>
        /// Collapsing moves the impedance box, progress bar and buttons up by deltaCollapsedHeight,
        /// starting from the positions saved in ReInitializeComponent. At designer sizes that is
        /// 257 -&gt; 186 for the box height, 376 -&gt; 305 for the bar and 405 -&gt; 334 for the
        /// buttons. The form height then follows PreferredSize.
        /// </summary>
        private void SetDynamicSizeNew(bool isCollapsed)
        {
            int num = 0;
            if (isCollapsed)
            {
                num = -1 * this.deltaCollapsedHeight;
            }
            this.groupBoxImp.Size = new Size(this.groupBoxImp.Size.Width, this.impOriginalHeight + num);
            this.progressBarCalibration.Location = new Point(this.progressBarCalibration.Location.X, this.progressBarOriginalYLocation + num);
            this.flowLayoutPanelButtons.Location = new Point(this.flowLayoutPanelButtons.Location.X, this.flowLayoutPanelOriginalYLocation + num);
            this.Size = new Size(this.Size.Width, this.PreferredSize.Height);
        }

        protected void SetWarningProviderNew(double currentRload, double currentTshort)
        {
            // The height stays at the designer height of the Advanced box (91) in every case; only
            // the width changes.
            Size size = new Size(this.advancedOriginalSize.Width, this.advancedOriginalSize.Height);
            int width = 0;
            int num2 = 0;
            width = this.advancedOriginalSize.Width;
            num2 = width - 20;
            // Clears any earlier warning first, so the icon goes away when the values match again
            // or the box is expanded.
            this.warningProvider.SetError(this.collapsibleGroupBoxAdvancedNew, string.Empty);
            size.Width = width;
            // Warns only while collapsed, since then the values cannot be seen. Impedance-adapter
            // data compare against the adapter factory values.
            if (this.collapsibleGroupBoxAdvancedNew.IsCollapsed)
            {
                double rLoad = FactorySettings.RLoad;
                double tShort = FactorySettings.TShort;
                if (this.mCalData != null)
                {
                    if (this.mCalData is UserSweepImpAdapterCalibrationData)
                    {
                        rLoad = FactorySettings.RLoadImpAdapter;
                        tShort = FactorySettings.TShortImpAdapter;
                    }
                }
                else if ((this.mBroadCalData != null) && (this.mBroadCalData is BroadbandSweepImpAdapterCorrectionData))
                {
                    rLoad = FactorySettings.RLoadImpAdapter;
                    tShort = FactorySettings.TShortImpAdapter;
                }
                // Exact double comparison, so any difference, however small, shows the warning.
                if ((currentRload != rLoad) || (currentTshort != tShort))
                {
                    if (this.collapsibleGroupBoxAdvancedNew.Enabled)
                    {
                        string error = Resources.WarningProviderFactorySettingsRLoad_TShort;
                        this.warningProvider.SetIconAlignment(this.collapsibleGroupBoxAdvancedNew, ErrorIconAlignment.TopRight);
                        this.warningProvider.SetError(this.collapsibleGroupBoxAdvancedNew, error);
                        // Narrows the box by 20 pixels to make room for the icon at the top right.
                        // At designer size that is 309 -> 289, since the base width is the
                        // impedance box width of 329 minus 20.
                        size.Width = num2;
                    }
                }
            }
            // Written on every call, so when the warning clears or the box is expanded the width
            // goes back to 309.
            this.collapsibleGroupBoxAdvancedNew.FullSize = new Size(size.Width, size.Height);
        }

        /// <summary>
        /// The caption and icon follow the level. A value outside the three enum members shows no
        /// box but still refreshes the form.
        /// </summary>
        protected void ShowMessageDialog(MessageWindoLevel level, string message)
        {
            switch (level)
            {
                case MessageWindoLevel.ERROR:
                    MessageBox.Show(this, message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    break;

                case MessageWindoLevel.WRNING:
                    MessageBox.Show(this, message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    break;

                case MessageWindoLevel.INFO:
                    MessageBox.Show(this, message, "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    break;
            }
            // Repaints the form at once after the modal box closes.
            base.Refresh();
        }

        /// <summary>
        /// Calls from a background thread are passed to the UI thread with the same argument. Once
        /// the dialog has been stopped by OK or Cancel, every call returns without changing the
        /// cursor, including the reset to Default at the end of CallbackMethod.
        /// </summary>
        protected void SetCursor(Cursor cur)
        {
            if (!this.ManualyStopped)
            {
                if (base.InvokeRequired)
                {
                    SetCursorCallback method = new SetCursorCallback(this.SetCursor);
                    base.Invoke(method, new object[] { cur });
                }
                else
                {
                    this.Cursor = cur;
                }
            }
        }

        /// <summary>
        /// Called on the UI thread by PerformingCalibration before the worker starts.
        /// </summary>
        protected void StartCalibration()
        {
            this.mCalibrationRunning = true;
        }

        /// <summary>
        /// Called on the callback thread. The invalidation queues a repaint, so OnPaint shows the
        /// new flags once the UI thread paints.
        /// </summary>
        protected void StopCalibration()
        {
            this.mCalibrationRunning = false;
            base.Invalidate();
        }

        /// <summary>
        /// Runs on the pool thread. This dialog is passed to ExternalCalibration as the progress
        /// callback, so the calibrator's Begin, SetRange and StepTo calls come back through the
        /// marshalling members above.
        /// </summary>
        protected bool AsyncThreadCalibrationWork()
        {
            try
            {
                double[] freqsToCalibrate;
                // Takes the run token set up in the constructor, so two calibrations never
                // overlap. A second run blocks here until the first one's callback has set the
                // event again.
                this.mCalibrationFinished.WaitOne();
                // The base version returns null, and the null is passed on to ExternalCalibration
                // unchanged.
                freqsToCalibrate = this.GetFrequenciesToCalibrate();
                this.mCalibrator.ExternalCalibration(freqsToCalibrate, this.mSelectedCalType, this);
                // False when the calibrator reports an error. An overload above 1.0 on either
                // channel also leaves a description that the failure message shows.
                return !this.mCalibrator.ErrorDuringCalibration;
            }
            catch
            {
                if (this.mCalibrationFinished != null)
                {
                    // Gives the token back on an exception. The finally block in CallbackMethod
                    // sets it again, and setting an AutoResetEvent twice still leaves only one
                    // signal.
                    this.mCalibrationFinished.Set();
                }
                return false;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread as the BeginInvoke callback. EndInvoke rethrows any
        /// exception the worker did not catch, and the outer catch handles it.
        /// </summary>
        protected void CallbackMethod(IAsyncResult result)
        {
            try
            {
                CalibrationWorker asyncState = (CalibrationWorker) result.AsyncState;
                bool flag = asyncState.EndInvoke(result);
                // Cleared before SelectCalibration and the repaint in EnableAllAfterCall, so
                // OnPaint can turn the finished step green.
                this.StopCalibration();
                if (flag)
                {
                    this.SelectCalibration();
                    this.EnableAllAfterCall();
                    this.CheckCalibrationFrequencyMode();
                    // Status listeners are told only after a run that succeeded.
                    if (this.bs != null)
                    {
                        this.bs(this, this.e);
                    }
                }
                else if (!this.ManualyStopped)
                {
                    this.EnableAllAfterCall();
                    string text = Resources.MsgBoxCalFailed;
                    if (!string.IsNullOrEmpty(this.mCalibrator.ErrorDuringCalibrationDescription))
                    {
                        // Example: when channel 2 overloaded above 1.0, the box shows
                        // MsgBoxCalFailed, a line break, then ErrorDescription filled with the
                        // channel-2 overload text.
                        text = text + Environment.NewLine + string.Format(Resources.ErrorDescription, this.mCalibrator.ErrorDuringCalibrationDescription);
                    }
                    MessageBox.Show(text, Resources.MsgBoxCaptionCalError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                // Reached only when no exception was thrown. The catch path leaves the finished
                // delegate in mWorker.
                this.mWorker = null;
            }
            catch (Exception exception)
            {
                // Also reached when EndInvoke rethrows the worker's exception. In that case
                // StopCalibration has not run, so mCalibrationRunning stays true.
                this.DisableCalibration();
                this.EnableAllAfterCall();
                string message = "Unexpected error occured: " + exception.Message;
                MessageBox.Show(message, Resources.MsgBoxCaptionCalError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                // Always returns the run token, even when the callback itself throws, so a later
                // run or CancelMenu never blocks for good.
                if (this.mCalibrationFinished != null)
                {
                    this.mCalibrationFinished.Set();
                }
                this.SetCursor(Cursors.Default);
            }
        }

        /// <summary>
        /// Frequencies for the next run, read on the worker thread. The base returns null.
        /// </summary>
        protected virtual double[] GetFrequenciesToCalibrate()
        {
            return null;
        }

        private void BaseCalibrationDialog_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Escape reaches this handler from any control and cancels like
            // the Cancel button.
            if (e.KeyCode == Keys.Escape)
            {
                this.CancelMenu();
                base.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Returns the index of the first frequency inside the range; the bounds may be given in
        /// either order. Example: freqs {10, 100, 1000} with range 500..50 gives 1. Returns 0 for
        /// null, when nothing is in range, and when index 0 itself is in range.
        /// </summary>
        protected int CalculateProgressIndexShift(double[] freqs, double rangeStart, double rangeStop)
        {
            int num = 0;
            if (freqs != null)
            {
                for (int i = 0; i < freqs.Length; i++)
                {
                    // Both bounds are inclusive. Example: freqs {10, 100, 1000} with range
                    // 100..1000 gives index 1, since 100 equals the lower bound.
                    if (((freqs[i] >= Math.Min(rangeStart, rangeStop)) && (freqs[i] <= Math.Max(rangeStart, rangeStop))) && (num == 0))
                    {
                        num = i;
                        break;
                    }
                }
                return num;
            }
            return num;
        }

        /// <summary>
        /// Hook called after a successful run, once the controls are enabled again. The base does
        /// nothing.
        /// </summary>
        protected virtual void CheckCalibrationFrequencyMode()
        {
        }

        /// <summary>
        /// IProgressCallback members this dialog does not support. Progress comes only through
        /// Begin, SetRange and StepTo.
        /// </summary>
        public void Increment(int val)
        {
            throw new InvalidOperationException("CalibrationDialog does not support Increment method");
        }

        /// <summary>
        /// Saves the designer layout as the baseline for SetDynamicSizeNew and
        /// SetWarningProviderNew. It must run after InitializeComponent and before any collapse, or
        /// the baseline is already shrunk.
        /// </summary>
        private void ReInitializeComponent()
        {
            this.warningProvider.Icon = Images.ConvertToIcon(SystemIcons.Warning.ToBitmap(), 0x10, 0x10);
            this.collapsibleGroupBoxAdvancedNew.Text = Resources.GroupBoxAdvanced;
            this.impOriginalHeight = this.groupBoxImp.Size.Height;
            this.advancedOriginalSize = new Size(this.groupBoxImp.Size.Width - 20, this.collapsibleGroupBoxAdvancedNew.Size.Height);
            this.advancedOriginalHeightNew = this.collapsibleGroupBoxAdvancedNew.Size.Height;
            this.progressBarOriginalYLocation = this.progressBarCalibration.Location.Y;
            this.flowLayoutPanelOriginalYLocation = this.flowLayoutPanelButtons.Location.Y;
            this.advancedOriginalSizeNew = new Size(this.collapsibleGroupBoxAdvancedNew.Size.Width, this.collapsibleGroupBoxAdvancedNew.Size.Height);
            this.formOriginalHeight = base.Size.Height;
        }

        public void SetText(string text)
        {
            throw new InvalidOperationException("CalibrationDialog does not support SetText method");
        }

        /// <summary>
        /// Reached from the Help button, the Help menu item and the form's help request (F1). The
        /// base opens mHelpTopic in mHelpPath.
        /// </summary>
        private void ShowHelp()
        {
            Help.ShowHelp(this, this.mHelpPath, HelpNavigator.Topic, this.mHelpTopic);
        }

        /// <summary>
        /// Unlike Begin, this does not wait for OnLoad. Out-of-range values are clamped in
        /// DoStepTo.
        /// </summary>
        public void StepTo(int val)
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new StepToInvoker(this.DoStepTo), new object[] { val });
            }
            else
            {
                this.DoStepTo(val);
            }
        }

        public void End()
        {
            throw new InvalidOperationException("CalibrationDialog does not support End method");
        }

        /// <summary>
        /// Designer layout. These sizes are the baselines saved by ReInitializeComponent: impedance
        /// box height 257, Advanced box 310 by 91, progress bar at y 376 and buttons at y 405 in a
        /// 342 by 438 client area. OK closes the dialog through its DialogResult, KeyPreview sends
        /// Escape to the form's KeyDown handler, and the menu strip starts hidden with File
        /// disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(BaseCalibrationDialog));
            this.flowLayoutPanelButtons = new FlowLayoutPanel();
            this.buttonHelp = new Button();
            this.buttonCancel = new Button();
            this.buttonOk = new Button();
            this.groupBoxGain = new GroupBox();
            this.tableLayoutPanelGain = new TableLayoutPanel();
            this.labelGainText = new Label();
            this.labelGainDesc = new Label();
            this.labelGainPerformed = new Label();
            this.buttonGainStart = new Button();
            this.groupBoxImp = new GroupBox();
            this.collapsibleGroupBoxAdvancedNew = new CollapsibleGroupBox();
            this.tableLayoutPanelAdvancedNew = new TableLayoutPanel();
            this.label1 = new Label();
            this.label2 = new Label();
            this.tableLayoutPanelImp = new TableLayoutPanel();
            this.labelImpLoadPerformed = new Label();
            this.labelImpShortPerformed = new Label();
            this.labelImpOpenPerformed = new Label();
            this.buttonImpOpenStart = new Button();
            this.buttonImpShortStart = new Button();
            this.buttonImpLoadStart = new Button();
            this.labelImpOpenText = new Label();
            this.labelImpShortText = new Label();
            this.labelImpLoadText = new Label();
            this.labelImpDesc = new Label();
            this.progressBarCalibration = new ProgressBar();
            this.warningProvider = new ErrorProvider(this.components);
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new ToolStripMenuItem();
            this.openFileDialog1 = new OpenFileDialog();
            this.saveFileDialog1 = new SaveFileDialog();
            this.flowLayoutPanelButtons.SuspendLayout();
            this.groupBoxGain.SuspendLayout();
            this.tableLayoutPanelGain.SuspendLayout();
            this.groupBoxImp.SuspendLayout();
            this.collapsibleGroupBoxAdvancedNew.SuspendLayout();
            this.tableLayoutPanelAdvancedNew.SuspendLayout();
            this.tableLayoutPanelImp.SuspendLayout();
            ((ISupportInitialize) this.warningProvider).BeginInit();
            this.menuStrip1.SuspendLayout();
            base.SuspendLayout();
            this.flowLayoutPanelButtons.Controls.Add(this.buttonHelp);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonCancel);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonOk);
            this.flowLayoutPanelButtons.FlowDirection = FlowDirection.RightToLeft;
            this.flowLayoutPanelButtons.Location = new Point(4, 0x195);
            this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            this.flowLayoutPanelButtons.Size = new Size(0x14f, 0x1d);
            this.flowLayoutPanelButtons.TabIndex = 4;
            this.buttonHelp.Location = new Point(0xfc, 3);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new Size(80, 0x16);
            this.buttonHelp.TabIndex = 6;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new EventHandler(this.buttonHelp_Click);
            this.buttonCancel.Cursor = Cursors.Default;
            this.buttonCancel.Location = new Point(0xa6, 3);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 0x16);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.OnClickButtonCancel);
            this.buttonCancel.MouseEnter += new EventHandler(this.buttonCancel_MouseEnter);
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new Point(80, 3);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(80, 0x16);
            this.buttonOk.TabIndex = 4;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.OnClickButtonOk);
            this.groupBoxGain.Controls.Add(this.tableLayoutPanelGain);
            this.groupBoxGain.Location = new Point(6, 12);
            this.groupBoxGain.Name = "groupBoxGain";
            this.groupBoxGain.Size = new Size(0x149, 0x56);
            this.groupBoxGain.TabIndex = 0;
            this.groupBoxGain.TabStop = false;
            this.groupBoxGain.Text = "Gain/Phase";
            this.tableLayoutPanelGain.ColumnCount = 3;
            this.tableLayoutPanelGain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
            this.tableLayoutPanelGain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
            this.tableLayoutPanelGain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
            this.tableLayoutPanelGain.Controls.Add(this.labelGainText, 0, 1);
            this.tableLayoutPanelGain.Controls.Add(this.labelGainDesc, 0, 0);
            this.tableLayoutPanelGain.Controls.Add(this.labelGainPerformed, 2, 1);
            this.tableLayoutPanelGain.Controls.Add(this.buttonGainStart, 1, 1);
            this.tableLayoutPanelGain.Dock = DockStyle.Fill;
            this.tableLayoutPanelGain.Location = new Point(3, 0x10);
            this.tableLayoutPanelGain.Name = "tableLayoutPanelGain";
            this.tableLayoutPanelGain.RowCount = 2;
            this.tableLayoutPanelGain.RowStyles.Add(new RowStyle(SizeType.Absolute, 34f));
            this.tableLayoutPanelGain.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tableLayoutPanelGain.Size = new Size(0x143, 0x43);
            this.tableLayoutPanelGain.TabIndex = 0;
            this.labelGainText.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.labelGainText.Location = new Point(9, 0x25);
            this.labelGainText.Margin = new Padding(3);
            this.labelGainText.Name = "labelGainText";
            this.labelGainText.Size = new Size(0x5f, 0x16);
            this.labelGainText.TabIndex = 5;
            this.labelGainText.Text = "Thru";
            this.labelGainText.TextAlign = ContentAlignment.MiddleRight;
            this.labelGainDesc.AutoSize = true;
            this.tableLayoutPanelGain.SetColumnSpan(this.labelGainDesc, 3);
            this.labelGainDesc.Location = new Point(3, 3);
            this.labelGainDesc.Margin = new Padding(3);
            this.labelGainDesc.Name = "labelGainDesc";
            this.labelGainDesc.Size = new Size(0x128, 0x1a);
            this.labelGainDesc.TabIndex = 0;
            this.labelGainDesc.Text = "Replace DUT by thru cable. Afterwards press Start to perfom Calibration.";
            this.labelGainPerformed.Anchor = AnchorStyles.Right;
            this.labelGainPerformed.BackColor = Color.Tomato;
            this.labelGainPerformed.Location = new Point(0xda, 0x27);
            this.labelGainPerformed.Margin = new Padding(3);
            this.labelGainPerformed.Name = "labelGainPerformed";
            this.labelGainPerformed.Size = new Size(0x66, 0x16);
            this.labelGainPerformed.TabIndex = 2;
            this.labelGainPerformed.Text = "Not Performed";
            this.labelGainPerformed.TextAlign = ContentAlignment.MiddleCenter;
            this.buttonGainStart.Anchor = AnchorStyles.Right;
            this.buttonGainStart.Location = new Point(0x6f, 0x27);
            this.buttonGainStart.Name = "buttonGainStart";
            this.buttonGainStart.Size = new Size(100, 0x16);
            this.buttonGainStart.TabIndex = 0;
            this.buttonGainStart.Text = "Start";
            this.buttonGainStart.UseVisualStyleBackColor = true;
            this.buttonGainStart.Click += new EventHandler(this.OnClickGainStart);
            this.groupBoxImp.CausesValidation = false;
            this.groupBoxImp.Controls.Add(this.collapsibleGroupBoxAdvancedNew);
            this.groupBoxImp.Controls.Add(this.tableLayoutPanelImp);
            this.groupBoxImp.Location = new Point(6, 0x6c);
            this.groupBoxImp.Name = "groupBoxImp";
            this.groupBoxImp.Size = new Size(0x149, 0x101);
            this.groupBoxImp.TabIndex = 1;
            this.groupBoxImp.TabStop = false;
            this.groupBoxImp.Text = "Impedance";
            this.collapsibleGroupBoxAdvancedNew.BackColor = SystemColors.Control;
            this.collapsibleGroupBoxAdvancedNew.Controls.Add(this.tableLayoutPanelAdvancedNew);
            this.warningProvider.SetError(this.collapsibleGroupBoxAdvancedNew, "warningProvider");
            this.collapsibleGroupBoxAdvancedNew.Location = new Point(9, 0x9f);
            this.collapsibleGroupBoxAdvancedNew.Margin = new Padding(2);
            this.collapsibleGroupBoxAdvancedNew.Name = "collapsibleGroupBoxAdvancedNew";
            this.collapsibleGroupBoxAdvancedNew.Padding = new Padding(2);
            this.collapsibleGroupBoxAdvancedNew.Size = new Size(310, 0x5b);
            this.collapsibleGroupBoxAdvancedNew.TabIndex = 0x10;
            this.collapsibleGroupBoxAdvancedNew.TabStop = false;
            this.collapsibleGroupBoxAdvancedNew.Text = "Advanced";
            this.tableLayoutPanelAdvancedNew.ColumnCount = 3;
            this.tableLayoutPanelAdvancedNew.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35.05535f));
            this.tableLayoutPanelAdvancedNew.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60.1476f));
            this.tableLayoutPanelAdvancedNew.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 4.245283f));
            this.tableLayoutPanelAdvancedNew.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanelAdvancedNew.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanelAdvancedNew.Location = new Point(9, 0x12);
            this.tableLayoutPanelAdvancedNew.Name = "tableLayoutPanelAdvancedNew";
            this.tableLayoutPanelAdvancedNew.RowCount = 2;
            this.tableLayoutPanelAdvancedNew.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tableLayoutPanelAdvancedNew.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tableLayoutPanelAdvancedNew.Size = new Size(0x121, 0x3b);
            this.tableLayoutPanelAdvancedNew.TabIndex = 6;
            this.label1.Anchor = AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(0x1a, 8);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x48, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Load Resistor";
            this.label1.TextAlign = ContentAlignment.MiddleRight;
            this.label2.Anchor = AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(10, 0x26);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x58, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Short Delay Time";
            this.tableLayoutPanelImp.ColumnCount = 3;
            this.tableLayoutPanelImp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33332f));
            this.tableLayoutPanelImp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334f));
            this.tableLayoutPanelImp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334f));
            this.tableLayoutPanelImp.Controls.Add(this.labelImpLoadPerformed, 2, 3);
            this.tableLayoutPanelImp.Controls.Add(this.labelImpShortPerformed, 2, 2);
            this.tableLayoutPanelImp.Controls.Add(this.labelImpOpenPerformed, 2, 1);
            this.tableLayoutPanelImp.Controls.Add(this.buttonImpOpenStart, 1, 1);
            this.tableLayoutPanelImp.Controls.Add(this.buttonImpShortStart, 1, 2);
            this.tableLayoutPanelImp.Controls.Add(this.buttonImpLoadStart, 1, 3);
            this.tableLayoutPanelImp.Controls.Add(this.labelImpOpenText, 0, 1);
            this.tableLayoutPanelImp.Controls.Add(this.labelImpShortText, 0, 2);
            this.tableLayoutPanelImp.Controls.Add(this.labelImpLoadText, 0, 3);
            this.tableLayoutPanelImp.Controls.Add(this.labelImpDesc, 0, 0);
            this.tableLayoutPanelImp.Location = new Point(3, 0x12);
            this.tableLayoutPanelImp.Name = "tableLayoutPanelImp";
            this.tableLayoutPanelImp.RowCount = 4;
            this.tableLayoutPanelImp.RowStyles.Add(new RowStyle(SizeType.Absolute, 34f));
            this.tableLayoutPanelImp.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tableLayoutPanelImp.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tableLayoutPanelImp.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            this.tableLayoutPanelImp.Size = new Size(0x142, 0x7b);
            this.tableLayoutPanelImp.TabIndex = 0;
            this.labelImpLoadPerformed.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.labelImpLoadPerformed.BackColor = Color.Tomato;
            this.labelImpLoadPerformed.Location = new Point(0xd9, 0x61);
            this.labelImpLoadPerformed.Margin = new Padding(3);
            this.labelImpLoadPerformed.Name = "labelImpLoadPerformed";
            this.labelImpLoadPerformed.Size = new Size(0x66, 0x16);
            this.labelImpLoadPerformed.TabIndex = 11;
            this.labelImpLoadPerformed.Text = "Not Performed";
            this.labelImpLoadPerformed.TextAlign = ContentAlignment.MiddleCenter;
            this.labelImpShortPerformed.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.labelImpShortPerformed.BackColor = Color.Tomato;
            this.labelImpShortPerformed.Location = new Point(0xd9, 0x43);
            this.labelImpShortPerformed.Margin = new Padding(3);
            this.labelImpShortPerformed.Name = "labelImpShortPerformed";
            this.labelImpShortPerformed.Size = new Size(0x66, 0x16);
            this.labelImpShortPerformed.TabIndex = 10;
            this.labelImpShortPerformed.Text = "Not Performed";
            this.labelImpShortPerformed.TextAlign = ContentAlignment.MiddleCenter;
            this.labelImpOpenPerformed.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.labelImpOpenPerformed.BackColor = Color.Tomato;
            this.labelImpOpenPerformed.Location = new Point(0xd9, 0x25);
            this.labelImpOpenPerformed.Margin = new Padding(3);
            this.labelImpOpenPerformed.Name = "labelImpOpenPerformed";
            this.labelImpOpenPerformed.Size = new Size(0x66, 0x16);
            this.labelImpOpenPerformed.TabIndex = 9;
            this.labelImpOpenPerformed.Text = "Not Performed";
            this.labelImpOpenPerformed.TextAlign = ContentAlignment.MiddleCenter;
            this.buttonImpOpenStart.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.buttonImpOpenStart.Location = new Point(110, 0x25);
            this.buttonImpOpenStart.Name = "buttonImpOpenStart";
            this.buttonImpOpenStart.Size = new Size(0x65, 0x16);
            this.buttonImpOpenStart.TabIndex = 1;
            this.buttonImpOpenStart.Text = "Start";
            this.buttonImpOpenStart.UseVisualStyleBackColor = true;
            this.buttonImpOpenStart.Click += new EventHandler(this.OnClickOpenStart);
            this.buttonImpShortStart.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.buttonImpShortStart.Location = new Point(110, 0x43);
            this.buttonImpShortStart.Name = "buttonImpShortStart";
            this.buttonImpShortStart.Size = new Size(0x65, 0x16);
            this.buttonImpShortStart.TabIndex = 2;
            this.buttonImpShortStart.Text = "Start";
            this.buttonImpShortStart.UseVisualStyleBackColor = true;
            this.buttonImpShortStart.Click += new EventHandler(this.OnClickShortStart);
            this.buttonImpLoadStart.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.buttonImpLoadStart.Location = new Point(110, 0x61);
            this.buttonImpLoadStart.Name = "buttonImpLoadStart";
            this.buttonImpLoadStart.Size = new Size(0x65, 0x16);
            this.buttonImpLoadStart.TabIndex = 3;
            this.buttonImpLoadStart.Text = "Start";
            this.buttonImpLoadStart.UseVisualStyleBackColor = true;
            this.buttonImpLoadStart.Click += new EventHandler(this.OnClickLoadStart);
            this.labelImpOpenText.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.labelImpOpenText.Location = new Point(9, 0x25);
            this.labelImpOpenText.Margin = new Padding(3);
            this.labelImpOpenText.Name = "labelImpOpenText";
            this.labelImpOpenText.Size = new Size(0x5f, 0x16);
            this.labelImpOpenText.TabIndex = 4;
            this.labelImpOpenText.Text = "Open";
            this.labelImpOpenText.TextAlign = ContentAlignment.MiddleRight;
            this.labelImpShortText.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.labelImpShortText.Location = new Point(9, 0x43);
            this.labelImpShortText.Margin = new Padding(3);
            this.labelImpShortText.Name = "labelImpShortText";
            this.labelImpShortText.Size = new Size(0x5f, 0x16);
            this.labelImpShortText.TabIndex = 5;
            this.labelImpShortText.Text = "Short";
            this.labelImpShortText.TextAlign = ContentAlignment.MiddleRight;
            this.labelImpLoadText.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.labelImpLoadText.Location = new Point(9, 0x61);
            this.labelImpLoadText.Margin = new Padding(3);
            this.labelImpLoadText.Name = "labelImpLoadText";
            this.labelImpLoadText.Size = new Size(0x5f, 0x16);
            this.labelImpLoadText.TabIndex = 6;
            this.labelImpLoadText.Text = "Load";
            this.labelImpLoadText.TextAlign = ContentAlignment.MiddleRight;
            this.labelImpDesc.AutoSize = true;
            this.tableLayoutPanelImp.SetColumnSpan(this.labelImpDesc, 3);
            this.labelImpDesc.Location = new Point(3, 3);
            this.labelImpDesc.Margin = new Padding(3);
            this.labelImpDesc.Name = "labelImpDesc";
            this.labelImpDesc.Size = new Size(0x12d, 0x1a);
            this.labelImpDesc.TabIndex = 8;
            this.labelImpDesc.Text = "Connect the corresponding part and perform the calibration by pressing the start button.";
            this.progressBarCalibration.Location = new Point(6, 0x178);
            this.progressBarCalibration.Name = "progressBarCalibration";
            this.progressBarCalibration.Size = new Size(0x149, 0x15);
            this.progressBarCalibration.TabIndex = 0x10;
            this.warningProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.warningProvider.ContainerControl = this;
            this.warningProvider.Icon = (Icon) manager.GetObject("warningProvider.Icon");
            this.menuStrip1.Dock = DockStyle.None;
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.fileToolStripMenuItem, this.helpToolStripMenuItem });
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(0x59, 0x18);
            this.menuStrip1.TabIndex = 0x11;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.openToolStripMenuItem, this.saveToolStripMenuItem });
            this.fileToolStripMenuItem.Enabled = false;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(0x25, 20);
            this.fileToolStripMenuItem.Text = "&File";
            this.openToolStripMenuItem.Image = Resources.Open;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new Size(100, 0x16);
            this.openToolStripMenuItem.Text = "&Load";
            this.openToolStripMenuItem.Click += new EventHandler(this.openToolStripMenuItem_Click);
            this.saveToolStripMenuItem.Image = Resources.Save;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new Size(100, 0x16);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new EventHandler(this.saveToolStripMenuItem_Click);
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.helpToolStripMenuItem1 });
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new Size(0x2c, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            this.helpToolStripMenuItem1.Image = Resources.Help;
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            this.helpToolStripMenuItem1.Size = new Size(0x63, 0x16);
            this.helpToolStripMenuItem1.Text = "&Help";
            this.helpToolStripMenuItem1.Click += new EventHandler(this.helpToolStripMenuItem1_Click);
            this.openFileDialog1.FileName = "openFileDialog1";
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new Size(0x156, 0x1b6);
            base.Controls.Add(this.menuStrip1);
            base.Controls.Add(this.progressBarCalibration);
            base.Controls.Add(this.groupBoxImp);
            base.Controls.Add(this.groupBoxGain);
            base.Controls.Add(this.flowLayoutPanelButtons);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.KeyPreview = true;
            base.MainMenuStrip = this.menuStrip1;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "BaseCalibrationDialog";
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Calibration and Correction";
            base.Load += new EventHandler(this.OnLoad);
            base.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
            base.KeyDown += new KeyEventHandler(this.BaseCalibrationDialog_KeyDown);
            this.flowLayoutPanelButtons.ResumeLayout(false);
            this.groupBoxGain.ResumeLayout(false);
            this.tableLayoutPanelGain.ResumeLayout(false);
            this.tableLayoutPanelGain.PerformLayout();
            this.groupBoxImp.ResumeLayout(false);
            this.collapsibleGroupBoxAdvancedNew.ResumeLayout(false);
            this.tableLayoutPanelAdvancedNew.ResumeLayout(false);
            this.tableLayoutPanelAdvancedNew.PerformLayout();
            this.tableLayoutPanelImp.ResumeLayout(false);
            this.tableLayoutPanelImp.PerformLayout();
            ((ISupportInitialize) this.warningProvider).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void collapsibleGroupBoxAdvanced_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void collapsibleGroupBoxAdvanced_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            this.ShowHelp();
        }

        /// <summary>
        /// Handles the channel-1 overload event. If both channels overload in one run, the later
        /// call's text overwrites the earlier one, so only one channel is named in the failure
        /// message.
        /// </summary>
        private void mCalibrator_OnCH1Overload(double overloadValue)
        {
            // Only values above 1.0 count. The channel number, 1 or 2, goes into the message.
            if (overloadValue > 1.0)
            {
                this.mCalibrator.ErrorDuringCalibrationDescription = string.Format(Resources.CalibrationErrorCalOverload, 1);
            }
        }

        private void mCalibrator_OnCH2Overload(double overloadValue)
        {
            if (overloadValue > 1.0)
            {
                this.mCalibrator.ErrorDuringCalibrationDescription = string.Format(Resources.CalibrationErrorCalOverload, 2);
            }
        }

        private void OnValidatedTextBoxRLoad(object sender, EventArgs e)
        {
            base.Invalidate();
            base.Update();
        }

        private void OnValidatedTextBoxTshort(object sender, EventArgs e)
        {
            base.Invalidate();
            base.Update();
        }

        public virtual void SaveUndoState()
        {
            // Requires mCalData. UndoLastCalibration and CheckDiffernceToLastCalibration both
            // depend on this snapshot being taken first.
            this.mUndoCalibrationData = this.mCalData.Clone() as BaseCalibrationData;
        }

        /// <summary>
        /// Same flow as the Load item, but it calls WriteDataToXml, which does nothing in the base.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string fileName = string.Empty;
            if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                fileName = this.saveFileDialog1.FileName;
            }
            if (fileName != string.Empty)
            {
                this.WriteDataToXml(fileName);
            }
        }

        protected virtual void WriteDataToXml(string path)
        {
        }

        /// <summary>
        /// Needs SaveUndoState and both text boxes from SetRLoadTextBox and SetTshortTextBox. The
        /// boxes reread their values because the data under them was replaced.
        /// </summary>
        public virtual void UndoLastCalibration()
        {
            this.mCalData.LoadFrom(this.mUndoCalibrationData);
            this.textBoxRload.UpdateValue();
            this.textBoxTshort.UpdateValue();
        }

        /// <summary>
        /// Only the two use flags are compared; other differences from the snapshot are ignored.
        /// </summary>
        public virtual bool CheckDiffernceToLastCalibration()
        {
            return ((this.mCalData.UseGainCalibration != this.mUndoCalibrationData.UseGainCalibration) || (this.mCalData.UseImpedanceCalibration != this.mUndoCalibrationData.UseImpedanceCalibration));
        }

        public bool IsAborting
        {
            get
            {
                // WaitOne(0) polls without blocking. Nothing here resets the event, so once set it
                // stays true for the life of the dialog.
                return ((this.mAbortEvent != null) && this.mAbortEvent.WaitOne(0, false));
            }
        }

        protected bool ManualyStopped
        {
            // Reached from the UI thread and from worker callbacks. The mutex is owned by a
            // thread, so each accessor waits and releases on the same thread.
            get
            {
                bool mManualyStopped = false;
                this.mManualyStoppedMutex.WaitOne();
                mManualyStopped = this.mManualyStopped;
                this.mManualyStoppedMutex.ReleaseMutex();
                return mManualyStopped;
            }
            set
            {
                this.mManualyStoppedMutex.WaitOne();
                this.mManualyStopped = value;
                this.mManualyStoppedMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Runs on the UI thread through AbortWork. The event stays set, so later aborts change
        /// nothing.
        /// </summary>
        private void DoAbortWork()
        {
            if (this.mAbortEvent != null)
            {
                this.mAbortEvent.Set();
            }
        }

        /// <summary>
        /// OK stays disabled for the rest of the run. EnableAllAfterCall turns it back on when the
        /// run finishes.
        /// </summary>
        private void DoBegin()
        {
            this.buttonCancel.Enabled = true;
            this.buttonOk.Enabled = false;
        }

        private void DoBegin(int minimum, int maximum)
        {
            this.DoBegin();
            this.DoSetRange(minimum, maximum);
        }

        /// <summary>
        /// Example: DoSetRange(5, 50) leaves the bar at 5 of 5..50, whatever its earlier value was.
        /// </summary>
        private void DoSetRange(int minimum, int maximum)
        {
            this.progressBarCalibration.Minimum = minimum;
            this.progressBarCalibration.Maximum = maximum;
            // A new range always restarts the bar at its minimum.
            this.progressBarCalibration.Value = this.progressBarCalibration.Minimum;
        }

        /// <summary>
        /// Clamps instead of passing the value on, because ProgressBar.Value throws outside
        /// Minimum..Maximum. With range 0..30, 35 gives 30 and -2 gives 0.
        /// </summary>
        private void DoStepTo(int value)
        {
            if ((value <= this.progressBarCalibration.Maximum) && (value >= this.progressBarCalibration.Minimum))
            {
                this.progressBarCalibration.Value = value;
            }
            else if (value < this.progressBarCalibration.Minimum)
            {
                this.progressBarCalibration.Value = this.progressBarCalibration.Minimum;
            }
            else
            {
                this.progressBarCalibration.Value = this.progressBarCalibration.Maximum;
            }
        }

        /// <summary>
        /// Chooses the caption and icon in ShowMessageDialog: ERROR gives a Hand icon, WRNING an
        /// Exclamation icon and INFO an Asterisk icon.
        /// </summary>
        public enum MessageWindoLevel
        {
            ERROR,
            WRNING,
            INFO
        }

        public delegate void CalibrationStatusBarUpdateHandler(BaseCalibrationDialog d, EventArgs e);

        /// <summary>
        /// Signature of the worker run. It returns true for a successful calibration and is started
        /// with BeginInvoke and finished with EndInvoke in CallbackMethod.
        /// </summary>
        protected delegate bool CalibrationWorker();

        protected delegate void EnableAllDelegate();

        protected delegate void InitProgressBarCallback(int step);

        /// <summary>
        /// Signature of the Start click handlers passed to PerformingCalibration. Only the name of
        /// the target method is used, to pick the flags that InitStartCalibration clears.
        /// </summary>
        protected delegate void OnCalibration(object sender, EventArgs e);

        /// <summary>
        /// Used by Begin and SetRange to pass the two range bounds to the UI thread.
        /// </summary>
        public delegate void RangeInvoker(int min, int max);

        protected delegate void SetCursorCallback(Cursor cur);

        protected delegate void SetProgressBarValueCallback(int value);

        /// <summary>
        /// Used by StepTo to pass the progress value to the UI thread.
        /// </summary>
        public delegate void StepToInvoker(int val);
    }
}
