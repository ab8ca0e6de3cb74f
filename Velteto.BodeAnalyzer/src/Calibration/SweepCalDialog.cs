/*
 * Runs user calibration for sweep measurements. The constructor picks the caption and enabled
 * group boxes from the measurement type. Each start button passes its own handler to
 * performCalibration, which turns the handler's method name into a CalibratorCalType for the base
 * class's PerformingCalibration. InitStartCalibration matches the same method-name strings to
 * clear flags on the shared ICalDataUI object, and SelectCalibration sets use flags on that
 * object. Frequencies come from the sweep settings, and saved data goes through the application
 * object as user calibration, so renaming a start handler would break the matching by name.
 */
using System;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Measurement;
using System.Threading;
using static Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest;
using Velteto.BodeAnalyzer.Properties;

namespace Velteto.BodeAnalyzer.Calibration
{
    public partial class SweepCalDialog : BaseCalibrationDialog
    {
        /// <summary>
        /// Set only by the parameterized constructor; with the parameterless constructor it stays
        /// null, and GetFrequenciesToCalibrate would fail on a null reference.
        /// </summary>
        private BaseSweepTestSettings mSweepSettings;

        /// <summary>
        /// Only builds the controls; no application, calibration data or sweep settings are
        /// attached.
        /// </summary>
        public SweepCalDialog()
        {
            InitializeComponent();
        }

        public SweepCalDialog(BodeApplication app, string helpPath, string helpTopic, BaseSweepTestSettings sweepSettings, MeasurementType measType)
            : base(app.Calibrator, helpPath, helpTopic)
        {
            InitializeComponent();
            mMeasType = measType;
            mBodeApp = app;
            // A hard cast, so a UserCalibration object that does not implement ICalDataUI throws
            // InvalidCastException here.
            mCalData = (ICalDataUI)mBodeApp.Calibrator.UserCalibration;

            SetRLoadTextBox(mBodeApp.Calibrator.UserCalibration);
            SetTshortTextBox(mBodeApp.Calibrator.UserCalibration);

            // The save dialog opens in the user's Personal folder, while the open dialog sets no
            // initial directory; FilterIndex is 1-based, so both select the first filter.
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.saveFileDialog1.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            this.saveFileDialog1.Filter = Resources.FilterUserCalFiles;
            this.saveFileDialog1.FilterIndex = 1;

            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialog1.Filter = Resources.FilterUserCalFiles;
            this.openFileDialog1.FilterIndex = 1;

            // Any measurement type not listed falls back to the plain sweep caption.
            switch(measType)
            {
                case MeasurementType.Sweep:
                    this.Text = Resources.CalSweepCaption;
                    break;
                case MeasurementType.SweepExternalCoupler:
                    this.Text = Resources.CalSweepExternalCouplerCaption;
                    break;
                case MeasurementType.SweepImpAdapters:
                    this.Text = Resources.CalSweepImpAdapterCaption;
                    break;
                default:
                    this.Text = Resources.CalSweepCaption;
                    break;
            }
           
            
            mSweepSettings = sweepSettings;
            // Called last because it branches on mMeasType, which is assigned above.
            EnableControls();
        }

        #region Base Overrides
        protected override void EnableControls()
        {
            // Gain calibration is offered only when the type is neither external coupler nor
            // impedance adapters.
            switch (mMeasType)
            {
                case MeasurementType.SweepExternalCoupler:
                case MeasurementType.SweepImpAdapters:
                    groupBoxGain.Enabled = false;
                    break;
                default:
                    groupBoxGain.Enabled = true;
                    break;
            }
     
            groupBoxImp.Enabled = true;
        }

        /// <summary>
        /// Clears every availability, use and warning flag for both impedance and gain.
        /// </summary>
        protected override void DisableCalibration()
        {
            mCalData.OpenAvailable = false;
            mCalData.ShortAvailable = false;
            mCalData.LoadAvailable = false;
            mCalData.UseImpedanceCalibration = false;
            mCalData.ImpWarningActive = false;

            mCalData.GainCalibrationAvailable = false;
            mCalData.UseGainCalibration = false;
            mCalData.GainWarningActive = false;
        }

        /// <summary>
        /// methodName is a start handler's name. Any of the three impedance runs clears only its
        /// own standard's availability but switches off impedance use and warning. A gain run
        /// touches only gain flags. Unknown names change nothing, but the dialog is still
        /// repainted.
        /// </summary>
        protected override void InitStartCalibration(string methodName)
        {
            switch (methodName)
            {
                case "OnClickOpenStart":
                    mCalData.OpenAvailable = false;
                    mCalData.UseImpedanceCalibration = false;
                    mCalData.ImpWarningActive = false;
                    break;
                case "OnClickShortStart":
                    mCalData.ShortAvailable = false;
                    mCalData.UseImpedanceCalibration = false;
                    mCalData.ImpWarningActive = false;
                    break;
                case "OnClickLoadStart":
                    mCalData.LoadAvailable = false;
                    mCalData.UseImpedanceCalibration = false;
                    mCalData.ImpWarningActive = false;
                    break;
                case "OnClickGainStart":
                    mCalData.GainCalibrationAvailable = false;
                    mCalData.UseGainCalibration = false;
                    mCalData.GainWarningActive = false;
                    break;
            }
            Invalidate();
        }
        #region Calibration selection algorithms

        /// <summary>
        /// Only ever sets the flag to true; it never clears it when impedance data is unavailable.
        /// </summary>
        private void AutoSelectImpedanceCal()
        {
            if (mCalData.ImpedanceCalibrationAvailable)
            {
                mCalData.UseImpedanceCalibration = true;
            }
        }

        /// <summary>
        /// Copies the sweep's frequency points in index order; for example, FrequencyCount 3 gives
        /// an array holding GetFrequency(0), GetFrequency(1) and GetFrequency(2).
        /// </summary>
        protected override double[] GetFrequenciesToCalibrate()
        {
            double[] result = new double[mSweepSettings.FrequencyCount];
            for(int i = 0; i < mSweepSettings.FrequencyCount; i++)
            {
                result[i] = mSweepSettings.GetFrequency(i);
            }
            return result;
        }


        protected override void SelectCalibration()
        {
            // The base selection runs first; mSelectedCalType is read only after it returns.
            base.SelectCalibration();
            // A gain calibration enables gain use and returns early, so impedance selection is
            // skipped; every other type tries impedance.
            if (mSelectedCalType == CalibratorCalType.ExternalGain)
            {
                mCalData.UseGainCalibration = true;
                return;
            }
            AutoSelectImpedanceCal();
        }


        #endregion

        protected override void CheckCalibrationFrequencyMode()
        {
            base.CheckCalibrationFrequencyMode();
        }

        protected override void OnClickGainStart(object sender, EventArgs e)
        {
            // Passes its own method group, so the delegate's method name is "OnClickGainStart",
            // the string that getCalType and InitStartCalibration match.
            performCalibration(OnClickGainStart);
           
        }
        #endregion
        #region calibration
        /// <summary>
        /// The result depends on both the handler name and the measurement type; for example,
        /// "OnClickShortStart" with SweepImpAdapters gives ExternalImpAdapterImpedanceShort. An
        /// impedance name with any other measurement type breaks out of its switch and returns
        /// Undefined, as does an unknown name.
        /// </summary>
        private CalibratorCalType getCalType(string methodName)
        {
            switch (methodName)
            {
                case "OnClickOpenStart":
                    switch(mMeasType)
                    {
                        case MeasurementType.Sweep:
                            return CalibratorCalType.ExternalImpedanceOpen;
                        case MeasurementType.SweepExternalCoupler:
                            return CalibratorCalType.ExternalExternalCouplerImpedanceOpen;
                        case MeasurementType.SweepImpAdapters:
                            return CalibratorCalType.ExternalImpAdapterImpedanceOpen;
                    }
                   
                    break;
                case "OnClickShortStart":
                    switch (mMeasType)
                    {
                        case MeasurementType.Sweep:
                            return CalibratorCalType.ExternalImpedanceShort;
                        case MeasurementType.SweepExternalCoupler:
                            return CalibratorCalType.ExternalExternalCouplerImpedanceShort;
                        case MeasurementType.SweepImpAdapters:
                            return CalibratorCalType.ExternalImpAdapterImpedanceShort;
                    }
                    break;
                case "OnClickLoadStart":
                    switch (mMeasType)
                    {
                        case MeasurementType.Sweep:
                            return CalibratorCalType.ExternalImpedanceLoad;
                        case MeasurementType.SweepExternalCoupler:
                            return CalibratorCalType.ExternalExternalCouplerImpedanceLoad;
                        case MeasurementType.SweepImpAdapters:
                            return CalibratorCalType.ExternalImpAdapterImpedanceLoad;
                    }
                    break;
                case "OnClickGainStart":
                    return CalibratorCalType.ExternalGain;
            }
            return CalibratorCalType.Undefined;
        }

        /// <summary>
        /// Maps a start handler's name to a readable thread name; unknown names give an empty
        /// string.
        /// </summary>
        private string getCalibrationThreadName(string methodName)
        {
            switch (methodName)
            {
                case "OnClickOpenStart":
                    return "Impedance Open Calibration Thread";
                case "OnClickShortStart":
                    return "Impedance Short Calibration Thread";
                case "OnClickLoadStart":
                    return "Impedance Load Calibration Thread";
                case "OnClickGainStart":
                    return "Gain Calibration Thread";
            }
            return string.Empty;
        }

        private void performCalibration(OnCalibration func)
        {
            // func.Method.Name is the name of the method the delegate points to, which links each
            // button to its calibration type.
            PerformingCalibration(func, getCalType(func.Method.Name));
        }

        protected override void OnClickOpenStart(object sender, EventArgs e)
        {
            performCalibration(OnClickOpenStart);
        }

        protected override void OnClickShortStart(object sender, EventArgs e)
        {
            performCalibration(OnClickShortStart);
        }

        protected override void OnClickLoadStart(object sender, EventArgs e)
        {
            performCalibration(OnClickLoadStart);
        }

        #endregion

        protected override void OnCklickPlusMinusCollapsibleGroupBoxAdvancedNew(object sender)
        {
     
            base.OnCklickPlusMinusCollapsibleGroupBoxAdvancedNew(sender);
        }

        private void SweepCalDialog_Load(object sender, EventArgs e)
        {

        }

        protected override void WriteDataToXml(string path)
        {
            mBodeApp.SerializeCalibrationData(path, BodeLibrary.Enumerations.CalibrationType.UserCalibration);

        }
        protected override void LoadDataFromXml(string path)
        {
         
            try
            {
                // Deserialization comes first so that Refresh and the base method work with the
                // newly loaded calibration data.
                mBodeApp.DeSerializeCalibrationData(path, BodeLibrary.Enumerations.CalibrationType.UserCalibration);
                this.Refresh();
                base.LoadDataFromXml(path);
            }           
            catch (Exception ex)
            {
                ShowMessageDialog(Velteto.BodeAnalyzer.Calibration.BaseCalibrationDialog.MessageWindoLevel.ERROR, ex.Message);
                return;
            }
        }
    }



}
