using System;
using System.Drawing;
using System.IO;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement.Sweep;

namespace Velteto.BodeAnalyzer.Measurement.SweepImpAdapters
{
    /// <summary>
    /// Frequency sweep of an impedance measured with an impedance adapter (SMD/THT fixture) on the receiver inputs.
    /// The reflection is measured through the receiver inputs CH1 (reference) and CH2 (reflected
    /// wave), so the impedance task uses the inputs instead of the internal bridge, and the
    /// internal bridge calibration does not apply; the user open/short/load calibration of this
    /// test corrects it.
    /// </summary>
    public class SweepImpAdaptersTest : BaseSweepTest
    {
        public SweepImpAdaptersTest(int testId, ITestForm form, BodeDoc doc)
            : base(testId, form, doc)
        {
            mMeasurementType = MeasurementType.SweepImpAdapters;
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
                Stream s = this.GetType().Assembly.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.sweepImpAdapter.png");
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
            // the adapter is read through 1 MOhm at 0 dB; the attenuators are set per point
            mDeviceSettingsManager.DeviceSettings.GainSettings.ImpedanceSwitchCH1 = ImpedanceSwitch.Meg1;
            mDeviceSettingsManager.DeviceSettings.GainSettings.ImpedanceSwitchCH2 = ImpedanceSwitch.Meg1;
            mDeviceSettingsManager.DeviceSettings.GainSettings.AttenuatorCH1 = Attenuator.dB0;
            mDeviceSettingsManager.DeviceSettings.GainSettings.AttenuatorCH2 = Attenuator.dB0;
            base.SaveFixedSettings();
        }

        protected override void InitDeviceSettingsManager()
        {
            mDeviceSettingsManager = new BodeDeviceSettingsManager(this, BodeDeviceSettingsManager.GUIVisibility.Gain, false);
        }

        protected override void SetMeasurementType()
        {
            mDocRef.SelectedDevice.DeviceSetup.MeasurementType = MeasurementType.SweepImpAdapters;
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
            mCalData.Add(new UserSweepImpAdapterCalibrationData());
            mCalData.Add(new BroadbandSweepImpAdapterCorrectionData(mDocRef.CalibrationData.Fmin, mDocRef.CalibrationData.Fmax));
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
