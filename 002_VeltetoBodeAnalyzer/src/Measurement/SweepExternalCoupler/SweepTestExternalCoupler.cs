using System;
using System.Drawing;
using System.IO;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement.Sweep;

namespace Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler
{
    /// <summary>
    /// Frequency sweep of a reflection measured with an external directional coupler.
    /// The reflection is measured through the receiver inputs CH1 (reference) and CH2 (reflected
    /// wave), so the impedance task uses the inputs instead of the internal bridge, and the
    /// internal bridge calibration does not apply; the user open/short/load calibration of this
    /// test corrects it.
    /// </summary>
    public class SweepTestExternalCoupler : BaseSweepTest
    {
        public SweepTestExternalCoupler(int testId, ITestForm form, BodeDoc doc)
            : base(testId, form, doc)
        {
            mMeasurementType = MeasurementType.SweepExternalCoupler;
        }

        protected override void InitTestSettings()
        {
            mSettings = new TestSettings(this);
        }

        protected override void CreateTestResults()
        {
            mResults = new BaseSweepTest.TestResults(mSettings as BaseSweepTestSettings);
        }

        public override Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
        {
            try
            {
                Stream s = this.GetType().Assembly.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.sweepExternalCoupler.png");
                return new Bitmap(s);
            }
            catch { return null; }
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

        protected override void InitDeviceSettingsManager()
        {
            mDeviceSettingsManager = new BodeDeviceSettingsManager(this, BodeDeviceSettingsManager.GUIVisibility.Gain, false);
        }

        protected override void SetMeasurementType()
        {
            mDocRef.SelectedDevice.DeviceSetup.MeasurementType = MeasurementType.SweepExternalCoupler;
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

        public override void CreateCalibrationObjects()
        {
            mCalData.Clear();
            mCalData.Add(new UserSweepExternalCouplerCalibrationData());
            mCalData.Add(new BroadbandSweepExternalCouplerCorrectionData(mDocRef.CalibrationData.Fmin, mDocRef.CalibrationData.Fmax));
        }

        /// <summary>
        /// TestSetting specific for this sweep test.
        /// </summary>
        public class TestSettings : BaseSweepTest.BaseSweepTestSettings
        {
            public TestSettings()
            {
            }

            public TestSettings(ITest test)
                : base(test)
            {
            }
        }
    }
}
