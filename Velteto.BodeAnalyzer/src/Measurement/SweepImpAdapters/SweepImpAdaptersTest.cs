using System.Drawing;
using System.IO;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement.Sweep;

namespace Velteto.BodeAnalyzer.Measurement.SweepImpAdapters
{
    /// <summary>
    /// Frequency sweep of an impedance measured with an impedance adapter (SMD/THT fixture) on the receiver inputs.
    /// </summary>
    public class SweepImpAdaptersTest : BaseInputSweepTest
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

        public override Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
        {
            try
            {
                Stream s = this.GetType().Assembly.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.sweepImpAdapter.png");
                return new Bitmap(s);
            }
            catch { return null; }
        }

        public override void SaveFixedSettings()
        {
            // besides the input switches: the adapter is read through 1 MOhm at 0 dB; the attenuators are set per point
            mDeviceSettingsManager.DeviceSettings.GainSettings.ImpedanceSwitchCH1 = ImpedanceSwitch.Meg1;
            mDeviceSettingsManager.DeviceSettings.GainSettings.ImpedanceSwitchCH2 = ImpedanceSwitch.Meg1;
            mDeviceSettingsManager.DeviceSettings.GainSettings.AttenuatorCH1 = Attenuator.dB0;
            mDeviceSettingsManager.DeviceSettings.GainSettings.AttenuatorCH2 = Attenuator.dB0;
            base.SaveFixedSettings();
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
