/*
 * Runs the broadband calibration dialog by mapping each start button (open, short, load, gain) and
 * the current measurement type to a calibration type, then handing the run to the base dialog.
 * Before a run, InitStartCalibration clears that step's available, use and warning flags on the
 * shared probe calibration object. After a run, SelectCalibration switches the matching correction
 * back on. OnPaint reads the same flags to colour the status labels, so flag changes are followed
 * by Invalidate or Refresh. A cloned snapshot of the calibration object backs the undo and
 * difference checks.
 */
using System;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Measurement;

namespace Velteto.BodeAnalyzer.Calibration
{
    /// <summary>
    /// Broadband-Kalibrierungsdialog
    /// </summary>
    public class BroadbandCalDialog : BaseCalibrationDialog
    {
        /// <summary>
        /// Builds only the designer container and attaches no calibration object, so the
        /// calibration and status methods need the other constructor.
        /// </summary>
        public BroadbandCalDialog()
        {
            InitializeComponent();
        }

        public BroadbandCalDialog(BodeApplication app, String helpPath, String helpTopic, MeasurementType measType):
            base(app.Calibrator, helpPath, helpTopic)
        {
            InitializeComponent();

            this.mBroadCalData = null;

            this.mMeasType = measType;
            this.mBodeApp = app;


            // The cast throws InvalidCastException if the calibrator's probe calibration does not
            // implement IBoradbandCalDataUI; the field then refers to that shared object itself,
            // not a copy.
            this.mBroadCalData = (IBoradbandCalDataUI)this.mBodeApp.Calibrator.ProbeCalibration;
            // Fill the Rload and Tshort text boxes from the same probe calibration object.
            this.SetRLoadTextBox(mBodeApp.Calibrator.ProbeCalibration);
            this.SetTshortTextBox(mBodeApp.Calibrator.ProbeCalibration);

            this.saveFileDialog1 = new SaveFileDialog();
            this.saveFileDialog1.InitialDirectory = Convert.ToString(Environment.SpecialFolder.Personal);
            this.saveFileDialog1.Filter = Properties.Resources.FilterProbeCalFiles;
            this.saveFileDialog1.FilterIndex = 1;

            this.openFileDialog1 = new OpenFileDialog();
            this.openFileDialog1.Filter = Properties.Resources.FilterProbeCalFiles;
            this.openFileDialog1.FilterIndex = 1;

            // Only the caption depends on the measurement type here; a type not listed, such as
            // SweepImpAdapters, keeps its current caption.
            switch (measType)
            {
                case MeasurementType.SweepExternalCoupler:
                    this.Text = Properties.Resources.BroadbandCorrectionExternalCouplerCaption;
                    break;

                case MeasurementType.SingleFrequency:
                case MeasurementType.Impedance:
                case MeasurementType.Sweep:
                    this.Text = Properties.Resources.BroadbandCorrectionCaption;
                    break;
            }
            // Must come after mMeasType is set, because the enabled groups are decided from it.
            EnableControls();
        }

        /// <summary>
        /// Sweep disables only the impedance group, Impedance and SweepExternalCoupler disable only
        /// the gain group, and any other type, e.g. SingleFrequency, enables both.
        /// </summary>
        protected override void EnableControls()
        {
            if (mMeasType == MeasurementType.Sweep)
            {
                groupBoxImp.Enabled = false;
            }
            else
            {
                groupBoxImp.Enabled = true;
            }

            if (mMeasType == MeasurementType.Impedance || mMeasType == MeasurementType.SweepExternalCoupler)
            {
                groupBoxGain.Enabled = false;
            }
            else
            {
                groupBoxGain.Enabled = true;
            }
        }

        /// <summary>
        /// The keys are the start handler names; for the step about to run it clears its performed
        /// flag, its use flag and its warning flag, so the step shows as not performed and its
        /// correction is off until a run sets them again. An unknown name changes nothing.
        /// </summary>
        protected override void InitStartCalibration(String methodName)
        {
            switch (methodName)
            {
                case "OnClickOpenStart":
                    mBroadCalData.OpenAvailable = false;
                    mBroadCalData.UseImpedanceCalibration = false;
                    mBroadCalData.ImpWarningActive = false;
                    break;
                case "OnClickShortStart":
                    mBroadCalData.ShortAvailable = false;
                    mBroadCalData.UseImpedanceCalibration = false;
                    mBroadCalData.ImpWarningActive = false;
                    break;
                case "OnClickLoadStart":
                    mBroadCalData.LoadAvailable = false;
                    mBroadCalData.UseImpedanceCalibration = false;
                    mBroadCalData.ImpWarningActive = false;
                    break;
                case "OnClickGainStart":
                    mBroadCalData.GainCalibrationAvailable = false;
                    mBroadCalData.UseGainCalibration = false;
                    mBroadCalData.GainWarningActive = false;
                    break;
            }

            // Invalidate schedules OnPaint, which turns the cleared step's label to the red
            // not-performed text.
            this.Invalidate();
        }

        /// <summary>
        /// Store the UNDO state of the calibration oject
        /// 
        /// Place it here in case the best place is in the Calibration oject
        /// </summary>
        public override void SaveUndoState()
        {
            // Snapshot via Clone; the 'as' cast yields null if the clone is not a
            // BaseCalibrationData, and both UndoLastCalibration and
            // CheckDiffernceToLastCalibration read this field.
            mUndoCalibrationData = mBroadCalData.Clone() as BaseCalibrationData;
        }

        /// <summary>
        /// Restore the UNDO state of the calibration oject
        /// </summary>
        public override void UndoLastCalibration()
        {
            // Copies the snapshot back into the shared object instead of replacing the reference,
            // then re-reads Rload and Tshort into their text boxes.
            mBroadCalData.LoadFrom(mUndoCalibrationData);
            this.textBoxRload.UpdateValue();
            this.textBoxTshort.UpdateValue();
        }

        /// <summary>
        /// Check if the last calibration is different to the current one
        /// </summary>
        /// <returns></returns>
        public override bool CheckDiffernceToLastCalibration()
        {
            // Only the two use flags are compared, so a change in performed flags or measured data
            // alone reports no difference. Example: UseGainCalibration true now and false in the
            // snapshot returns true.
            if (mBroadCalData.UseGainCalibration != mUndoCalibrationData.UseGainCalibration)
            {
                return true;
            }

            if (mBroadCalData.UseImpedanceCalibration != mUndoCalibrationData.UseImpedanceCalibration)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns impedance correction on only when ImpedanceCalibrationAvailable is set; it never
        /// turns it off.
        /// </summary>
        private void AutoSelectImpedanceCal()
        {
            if (mBroadCalData.ImpedanceCalibrationAvailable)
            {
                mBroadCalData.UseImpedanceCalibration = true;
            }
        }

        protected override Double[] GetFrequenciesToCalibrate()
        {
            // The frequency list comes from the broadband calibration object, not from the
            // selected test.
            return mBroadCalData.CorrectionFrequencies;
        }

        protected override void SelectCalibration()
        {
            base.SelectCalibration();

            // A gain run switches gain correction on directly; an open, short or load run switches
            // impedance correction on only through AutoSelectImpedanceCal.
            if (mSelectedCalType == CalibratorCalType.BroadbandGain)
            {
                mBroadCalData.UseGainCalibration = true;
            }
            else
            {
                AutoSelectImpedanceCal();
            }
        }

        protected override void CheckCalibrationFrequencyMode()
        {
            base.CheckCalibrationFrequencyMode();

            // Both modes start as log and switch to lin together when the first correction
            // frequency is below 10. Example: first frequency 1 gives lin, 10 gives log. Index 0
            // requires a non-empty array, and only that element is checked.
            mBroadCalData.ImpCalFrequencyMode = CalibrationFrequencyMode.log;
            mBroadCalData.GainCalFrequencyMode = CalibrationFrequencyMode.log;

            if (mBroadCalData.CorrectionFrequencies[0]< 10)
            {
                mBroadCalData.ImpCalFrequencyMode = CalibrationFrequencyMode.lin;
                mBroadCalData.GainCalFrequencyMode = CalibrationFrequencyMode.lin;
            }
        }

        /// <summary>
        /// Each start handler passes itself as the delegate, and its method name is what selects
        /// the calibration type.
        /// </summary>
        protected override void OnClickGainStart(object sender, EventArgs e)
        {
            this.performCalibration(OnClickGainStart);
        }

        /// <summary>
        /// Both bounds stay -1 when the selected test has no frequencies; otherwise the array from
        /// Frequencies is sorted in place and its ends are taken. Example: {1000, 10, 100} gives
        /// fMin 10 and fMax 1000.
        /// </summary>
        private void getMinMaxFrequency(ref double fMin, ref double fMax)
        {
            fMin = -1;
            fMax = -1;
            Double[] freqs = mCalibrator.Document.SelectedTest.Frequencies;
            if ((freqs != null) && (freqs.Length > 0))
            {
                Array.Sort(freqs);
                fMin = freqs[0];
                fMax = freqs[freqs.Length - 1];
            }
        }

        /// <summary>
        /// Impedance and Sweep share the plain broadband types, SweepExternalCoupler and
        /// SweepImpAdapters get their own, and gain ignores the measurement type. Any other pair,
        /// such as open with SingleFrequency or an unknown name, falls through to Undefined.
        /// </summary>
        private CalibratorCalType getCalType(String methodName)
        {
            switch (methodName)
            {
                case "OnClickOpenStart":
                    switch (mMeasType)
                    {
                        case MeasurementType.Impedance:
                            return CalibratorCalType.BroadbandImpedanceOpen;

                        case MeasurementType.Sweep:
                            return CalibratorCalType.BroadbandImpedanceOpen;

                        case MeasurementType.SweepExternalCoupler:
                            return CalibratorCalType.BroadbandExternalCouplerImpedanceOpen;

                        case MeasurementType.SweepImpAdapters:
                            return CalibratorCalType.BroadbandImpAdapterImpedanceOpen;
                    }
                    break;
                case "OnClickShortStart":
                    switch (mMeasType)
                    {
                        case MeasurementType.Impedance:
                            return CalibratorCalType.BroadbandImpedanceShort;

                        case MeasurementType.Sweep:
                            return CalibratorCalType.BroadbandImpedanceShort;

                        case MeasurementType.SweepExternalCoupler:
                            return CalibratorCalType.BroadbandExternalCouplerImpedanceShort;

                        case MeasurementType.SweepImpAdapters:
                            return CalibratorCalType.BroadbandImpAdapterImpedanceShort;
                    }
                    break;
                case "OnClickLoadStart":
                    switch (mMeasType)
                    {
                        case MeasurementType.Impedance:
                            return CalibratorCalType.BroadbandImpedanceLoad;

                        case MeasurementType.Sweep:
                            return CalibratorCalType.BroadbandImpedanceLoad;

                        case MeasurementType.SweepExternalCoupler:
                            return CalibratorCalType.BroadbandExternalCouplerImpedanceLoad;

                        case MeasurementType.SweepImpAdapters:
                            return CalibratorCalType.BroadbandImpAdapterImpedanceLoad;
                    }
                    break;
                case "OnClickGainStart":
                    return CalibratorCalType.BroadbandGain;

            }
            return CalibratorCalType.Undefined;
        }

        /// <summary>
        /// Keyed by the same handler names; an unknown name gives an empty string.
        /// </summary>
        private String getCalibrationThreadName(String methodName)
        {
            switch (methodName)
            {
                case "OnClickOpenStart":
                    return "Impedance Open Broadband Calibration Thread";

                case "OnClickShortStart":
                    return "Impedance Short Broadband Calibration Thread";

                case "OnClickLoadStart":
                    return "Impedance Load Broadband Calibration Thread";

                case "OnClickGainStart":
                    return "Gain Broadband Calibration Thread";
            }
            return String.Empty;
        }

        private void performCalibration(OnCalibration func)
        {
            //Need to reinit frequencies because user could have change measurement type in cal-dialog
            //without to run calibration.
            mCalibrator.Document.SelectedTest.ReinitProbeCalibrationFrequencies();

            // The type is looked up from the delegate's method name, so renaming a start handler
            // without changing its string case in getCalType makes the run Undefined.
            this.PerformingCalibration(func, getCalType(func.Method.Name));
        }

        protected override void OnClickOpenStart(object sender, EventArgs e)
        {
            this.performCalibration(OnClickOpenStart);
        }

        protected override void OnClickShortStart(object sender, EventArgs e)
        {
            this.performCalibration(OnClickShortStart);
        }

        protected override void OnClickLoadStart(object sender, EventArgs e)
        {
            this.performCalibration(OnClickLoadStart);
        }

        protected override void OnCklickPlusMinusCollapsibleGroupBoxAdvancedNew(object sender)
        {
            base.OnCklickPlusMinusCollapsibleGroupBoxAdvancedNew(sender);
        }

        /// <summary>
        /// Displayes the performed messages
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Each status label follows one rule: not available shows the red not-performed text;
            // available shows the green performed text only while no calibration is running, and
            // during a run the label is left as it was.
            String tmpStrCalPerformed = Properties.Resources.CalPerformedText;
            String tmpStrCalNotPerfomed = Properties.Resources.CalNotPerfomedText;

            if (mBroadCalData.GainCalibrationAvailable == true)
            {
                if (mCalibrationRunning == false)
                {
                    this.labelGainPerformed.Text = tmpStrCalPerformed;
                    this.labelGainPerformed.BackColor = System.Drawing.Color.LightGreen;
                }
            }
            else
            {
                this.labelGainPerformed.Text = tmpStrCalNotPerfomed;
                this.labelGainPerformed.BackColor = System.Drawing.Color.Tomato;
            }

            if (mBroadCalData.ShortAvailable == true)
            {
                if (mCalibrationRunning == false)
                {
                    this.labelImpShortPerformed.Text = tmpStrCalPerformed;
                    this.labelImpShortPerformed.BackColor = System.Drawing.Color.LightGreen;
                }
            }
            else
            {
                this.labelImpShortPerformed.Text = tmpStrCalNotPerfomed;
                this.labelImpShortPerformed.BackColor = System.Drawing.Color.Tomato;
            }

            if (mBroadCalData.OpenAvailable == true)
            {
                if (mCalibrationRunning == false)
                {
                    this.labelImpOpenPerformed.Text = tmpStrCalPerformed;
                    this.labelImpOpenPerformed.BackColor = System.Drawing.Color.LightGreen;
                }
            }
            else
            {
                this.labelImpOpenPerformed.Text = tmpStrCalNotPerfomed;
                this.labelImpOpenPerformed.BackColor = System.Drawing.Color.Tomato;
            }

            if (mBroadCalData.LoadAvailable == true)
            {
                if (mCalibrationRunning == false)
                {
                    this.labelImpLoadPerformed.Text = tmpStrCalPerformed;
                    this.labelImpLoadPerformed.BackColor = System.Drawing.Color.LightGreen;
                }
            }
            else
            {
                this.labelImpLoadPerformed.Text = tmpStrCalNotPerfomed;
                this.labelImpLoadPerformed.BackColor = System.Drawing.Color.Tomato;
            }

            // Cursors follow mCalibrationRunning on every repaint.
            if (mCalibrationRunning == true)
            {
                SetWorkingCursors();
            }
            else
            {
                SetNothingToDoCursors();
            }
        }

        private void BroadbandCalDialog_Load(object sender, EventArgs e)
        {
        }

        #region Storing and Loading Calibration Data
        protected override void WriteDataToXml(String path)
        {
            // Serialization is handed to the application with the ProbeCalibration type.
            mBodeApp.SerializeCalibrationData(path, CalibrationType.ProbeCalibration);
        }

        protected override void LoadDataFromXml(String path)
        {
            try
            {
                // Any exception while reading is shown as an error message and the dialog stays
                // open; on success Refresh repaints at once so the status labels are redrawn from
                // the calibration flags.
                mBodeApp.DeSerializeCalibrationData(path, CalibrationType.ProbeCalibration);

                this.Refresh();
            }
            catch (Exception ex)
            {
                this.ShowMessageDialog(MessageWindoLevel.ERROR, ex.Message);
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called from Dispose(true), then lets the
            // base release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            // BroadbandCalDialog
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
