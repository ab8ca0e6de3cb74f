using System;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    /// <summary>
    /// What the external-coupler sweep and the impedance-adapter sweep share.
    /// The reflection is measured through the receiver inputs CH1 (reference) and CH2 (reflected
    /// wave), so the impedance task uses the inputs instead of the internal bridge, and the
    /// internal bridge calibration does not apply; the user open/short/load calibration of the
    /// test corrects it.
    /// </summary>
    public abstract class BaseInputSweepTest : BaseSweepTest
    {
        protected BaseInputSweepTest(int testId, ITestForm form, BodeDoc doc)
            : base(testId, form, doc)
        {
        }

        protected override void CreateTestResults()
        {
            mResults = new BaseSweepTest.TestResults(mSettings as BaseSweepTestSettings);
        }

        public override Boolean SupportsCursorCalcualtions
        {
            get { return true; }
        }

        public override void SaveFixedSettings()
        {
            mDeviceSettingsManager.DeviceSettings.CommonSettings.Source2On = false;
            mDeviceSettingsManager.DeviceSettings.CommonSettings.Source2Frequency = 0;
            mDeviceSettingsManager.DeviceSettings.GainSettings.SwitchCH1 = ReceiverSwitch1.CH1;
            mDeviceSettingsManager.DeviceSettings.GainSettings.SwitchCH2 = ReceiverSwitch2.CH2;
            mDeviceSettingsManager.DeviceSettings.GainSettings.CouplingSwitchCH1 = CouplingSwitch.AC;
            mDeviceSettingsManager.DeviceSettings.GainSettings.CouplingSwitchCH2 = CouplingSwitch.AC;
            base.SaveFixedSettings();
        }

        protected override void SetMeasurementType()
        {
            mDocRef.SelectedDevice.DeviceSetup.MeasurementType = mMeasurementType;
        }

        protected override void InitDeviceSettingsManager()
        {
            mDeviceSettingsManager = new BodeDeviceSettingsManager(this, BodeDeviceSettingsManager.GUIVisibility.Gain, false);
        }

        /// <summary>
        /// Both tasks measure through the receiver inputs.
        /// </summary>
        protected override void SetTestParameterSweep(int point)
        {
            base.SetTestParameterSweep(point);
            if (CurrentTaskType == MeasTaskType.Impedance && mDocRef.SelectedTest != null)
            {
                BodeDeviceSettingsGain gain = mDocRef.SelectedTest.DeviceSettingsManager.DeviceSettings.GainSettings;
                mDocRef.SelectedDevice.CommandSetup.Command.Ch1On = (gain.SwitchCH1 == ReceiverSwitch1.CH1);
                mDocRef.SelectedDevice.CommandSetup.Command.ImpedanceBridgeCh1 = !mDocRef.SelectedDevice.CommandSetup.Command.Ch1On;
                mDocRef.SelectedDevice.CommandSetup.Command.Ch2On = (gain.SwitchCH2 == ReceiverSwitch2.CH2);
                mDocRef.SelectedDevice.CommandSetup.Command.ImpedanceBridgeCh2 = !mDocRef.SelectedDevice.CommandSetup.Command.Ch2On;
                mDocRef.SelectedDevice.CommandSetup.SetRangeCH1(gain.AttenuatorCH1);
                mDocRef.SelectedDevice.CommandSetup.SetRangeCH2(gain.AttenuatorCH2);
            }
        }

        /// <summary>
        /// The internal bridge calibration is replaced by the neutral factors (alpha 1, Rr 0, Rf 0).
        /// </summary>
        public override void UpdateCalibrationAndCorrectionFactors()
        {
            base.UpdateCalibrationAndCorrectionFactors();
            for (int i = 0; i < mAlphaCal.Count; i++)
            {
                mAlphaCal[i] = new Complex(1.0, 0.0);
                mRrCal[i] = new Complex(0.0, 0.0);
                mRfCal[i] = new Complex(0.0, 0.0);
            }
        }
    }
}
