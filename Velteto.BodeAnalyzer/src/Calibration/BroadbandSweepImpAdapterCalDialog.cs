/*
 * Defines probe-calibration correction data for impedance adapters and a broadband correction
 * dialog that only works in the impedance-adapter sweep mode. The data class starts from factory
 * RLoad and TShort values and reports the probe calibration type name. The dialog binds to the
 * application calibrator's probe calibration, shows its RLoad and TShort values, and enables only
 * the impedance controls. Saving and loading both go through the application's serializer with the
 * probe calibration type, so the dialog never handles the file format itself.
 */
using System;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Properties;

namespace Velteto.BodeAnalyzer.Calibration
{
    public class BroadbandSweepImpAdapterCorrectionData : BroadbandCorrectionData, ICustomXMLSerializable, IBroadbandCalibrationData
    {
        public BroadbandSweepImpAdapterCorrectionData(double fmin, double fmax)
            : base(fmin, fmax)
        {
            // GUI-side RLoad and TShort start from the impedance adapter factory settings.
            mRLoadGUI = FactorySettings.RLoadImpAdapter;
            mTshortGUI = FactorySettings.TShortImpAdapter;
        }

        protected override void InitCalibrationTypeName()
        {
            // Uses the probe calibration XML name, matching the ProbeCalibration type the dialog
            // passes when saving and loading.
            mCalibrationTypeName = Velteto.BFC.Constants.xmlProbeCalibrationData;
        }
    }

    /// <summary>
    /// This class defines the UI of the broadband correction dialog
    /// in impedance adapter mode.
    /// </summary>
    public class BroadbandImpAdapterCalDialog : BroadbandCalDialog
    {
        #region members
        private BaseSweepTest.BaseSweepTestSettings mSweepSettings;
        #endregion


        #region c'tors

        /// <summary>
        /// Leaves the calibration binding and sweep settings unset; only the other constructor
        /// prepares the dialog for use.
        /// </summary>
        public BroadbandImpAdapterCalDialog()
        {
        }

        public BroadbandImpAdapterCalDialog(BodeApplication app, string helpPath, string helpTopic,
                                                    MeasurementType measType, BaseSweepTest.BaseSweepTestSettings sweepSettings)
            : base(app, helpPath, helpTopic, measType)
        {
            mSweepSettings = sweepSettings;
            
            mBodeApp = app;
            // The save dialog opens in the user's Personal folder with the first filter, the probe
            // calibration one, selected (FilterIndex is 1-based).
            saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            saveFileDialog1.Filter = Resources.FilterProbeCalFiles;
            saveFileDialog1.FilterIndex = 1;
            // Any measurement type other than SweepImpAdapters throws here, before any controls
            // are enabled.
            switch (mMeasType)
            {
                case MeasurementType.SweepImpAdapters:
                    // The cast throws InvalidCastException if the probe calibration object does
                    // not implement this UI interface.
                    mBroadCalData = (IBoradbandCalDataUI)mBodeApp.Calibrator.ProbeCalibration;
                    SetRLoadTextBox(mBodeApp.Calibrator.ProbeCalibration);
                    SetTshortTextBox(mBodeApp.Calibrator.ProbeCalibration);
                    Text = Resources.BroadbandCorrectionImpAdapterCaption;
                    break;
                default:
                    throw new NotImplementedException("Only possible for impedance adapter mode!");
            }
            EnableControls();
        }
        #endregion

        protected override void EnableControls()
        {
            // Gain settings don't apply in this mode, so only the impedance group stays editable.
            groupBoxGain.Enabled = false;
            groupBoxImp.Enabled = true;
        }
        

        protected override void WriteDataToXml(string path)
        {
            mBodeApp.SerializeCalibrationData(path, CalibrationType.ProbeCalibration);
        }


        protected override void LoadDataFromXml(string path)
        {
            try
            {
                mBodeApp.DeSerializeCalibrationData(path, CalibrationType.ProbeCalibration);
                // Repaints the dialog after the calibrator's probe data has been reloaded.
                Refresh();
            }
            catch (Exception e)
            {
                // Load failures are reported as an error message instead of propagating to the
                // caller.
                ShowMessageDialog(MessageWindoLevel.ERROR, e.Message);
            }
        }
    }
}
