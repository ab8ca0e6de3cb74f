/*
 * Sets up the reflection sweep that uses an external coupler, on top of the shared input-sweep
 * base. The constructor tags the measurement type, and InitTestSettings supplies this test's
 * settings object. ExternalSetupImage loads the wiring picture from an embedded resource.
 * CreateCalibrationObjects rebuilds the calibration list.
 */
using System.Drawing;
using System.IO;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement.Sweep;

namespace Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler
{
    /// <summary>
    /// Frequency sweep of a reflection measured with an external directional coupler.
    /// </summary>
    public class SweepTestExternalCoupler : BaseInputSweepTest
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

        public override Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
        {
            try
            {
                // If the resource is not found, GetManifestResourceStream yields null and the
                // Bitmap constructor throws; the catch turns that, or any decoding error, into a
                // null image.
                Stream s = this.GetType().Assembly.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.sweepExternalCoupler.png");
                return new Bitmap(s);
            }
            catch { return null; }
        }

        public override void CreateCalibrationObjects()
        {
            // The list is cleared first, so repeated calls leave one user calibration entry and
            // one broadband correction entry, the latter bounded by the document's calibration
            // frequency range.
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
