/*
 * Gain sweep built on the base sweep test: it creates its own settings and the base results,
 * forces fixed switch and coupling positions, and rebuilds frequency-dependent state whenever
 * settings change. A settings change recomputes the frequency list when asked, then the levels and
 * averaging modes, fires the averaging event, recomputes the correction factors, resets the test
 * state and positions the sweep at the next test point before resetting the task handler.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device.Setup;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    public class SweepTest : BaseSweepTest
    {

        #region Constructor
        public SweepTest(int testId, ITestForm form, BodeDoc doc)
            : base(testId, form, doc)
        {
        }
        #endregion

        #region InitSettings
        protected override void InitTestSettings()
        {
            // The TestSettings created here is the nested sweep class declared at the end of this
            // file.
            mSettings = new TestSettings(this);
        }



        #endregion

        #region CreateTestResults
        protected override void CreateTestResults()
        {
            // Uses the base sweep results directly; the cast gives null if mSettings is not a
            // BaseSweepTestSettings.
            mResults = new BaseSweepTest.TestResults(mSettings as BaseSweepTestSettings);
        }
        #endregion

        #region ExternalSetupImage
        public override Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
        {
            try
            {
                System.Reflection.Assembly a = this.GetType().Assembly;
                Stream s;
                // Same rule as the single-frequency test: CH1 on SourceVoltage selects the
                // internal picture, and any exception makes the method return null.
                if (deviceSettings.GainSettings.SwitchCH1 == ReceiverSwitch1.SourceVoltage)
                {
                    s = a.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.sweepInternal.png");
                }
                else
                {
                    s = a.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.sweepExternal.png");
                }
                return new Bitmap(s);
            }
            catch { return null; }
        }
        #endregion

        #region SupportsCursorCalcualtions
        /// <summary>
        /// Indicates if the test is capable of performing the cursor calculations.
        /// </summary>
        public override Boolean SupportsCursorCalcualtions
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region SaveFixedSettings
        public override void SaveFixedSettings()
        {
            // Beyond the gain-side fixes shared with the single-frequency test, the impedance
            // switches are also forced to SourceVoltage and OutputVoltage.
            mDeviceSettingsManager.DeviceSettings.CommonSettings.Source2On = false;
            mDeviceSettingsManager.DeviceSettings.CommonSettings.Source2Frequency = 0;
            mDeviceSettingsManager.DeviceSettings.GainSettings.SwitchCH2 = ReceiverSwitch2.CH2;
            mDeviceSettingsManager.DeviceSettings.ImpedanceSettings.SwitchCH1 = ReceiverSwitch1.SourceVoltage;
            mDeviceSettingsManager.DeviceSettings.ImpedanceSettings.SwitchCH2 = ReceiverSwitch2.OutputVoltage;

            mDeviceSettingsManager.DeviceSettings.GainSettings.CouplingSwitchCH1 = CouplingSwitch.AC;
            mDeviceSettingsManager.DeviceSettings.GainSettings.CouplingSwitchCH2 = CouplingSwitch.AC;
            base.SaveFixedSettings();
        }
        #endregion

        #region UpdateDeviceSetupWithTestSettings
        /// <summary>
        /// Overwritten - no need to update.
        /// </summary>
        public override void UpdateDevicSetupWithTestSettings()
        {
            // nothing to update for sweeps
        }
        #endregion

        #region InitDeviceSettingsManager
        protected override void InitDeviceSettingsManager()
        {
            // Gain section visible, with true as the flag where the single-frequency test passes
            // false.
            mDeviceSettingsManager = new BodeDeviceSettingsManager(this, BodeDeviceSettingsManager.GUIVisibility.Gain, true);
        }
        #endregion

        #region SetMeasurementType
        protected override void SetMeasurementType()
        {
            mDocRef.SelectedDevice.DeviceSetup.MeasurementType = MeasurementType.Sweep;
        }
        #endregion

        #region InitMembersAndSetupCommand
        protected override void InitMembersAndSetupCommand()
        {
            base.InitMembersAndSetupCommand();
        }
        #endregion

        #region SettingsChanged
        protected override void SettingsChanged()
        {
            // Without an argument, a settings change always includes rebuilding the frequency
            // list.
            SettingsChanged(true);
        }
        #endregion

        protected override void SettingsChanged(bool frequencyUpdate)
        {
            // With false the frequency list is kept, but levels, averaging, calibration and test
            // state are still rebuilt.
            if (frequencyUpdate)
            {
                (mSettings as TestSettings).UpdateFrequencies();
            }
            Double minFreq = mDocRef.CalibrationData.Fmin;
            Double maxFreq = mDocRef.CalibrationData.Fmax;

            // Levels are updated over the calibrated Fmin..Fmax range, with the log flag taken
            // from whether the sweep mode is Logarithmic.
            LevelSetup.UpdateLevels(minFreq, maxFreq, ((mSettings as TestSettings).SweepMode == SweepMode.Logarithmic) ? true : false);
            (Form as formSweep).UnwrappedPhaseOnStartStopFrequChanged((mSettings as TestSettings).StartFrequency, (mSettings as TestSettings).StopFrequency);

            (mSettings as TestSettings).setAverageMode((mSettings as TestSettings).AverageDeep,
                                                        (mSettings as TestSettings).AverageDeepInf,
                                                        (mSettings as TestSettings).AverageTypeTr[0],
                                                        (mSettings as TestSettings).AverageTypeTr[1], true);
            (mSettings as TestSettings).setAverageModeOnOff((mSettings as TestSettings).UseAverageTypes[0],
                                                            (mSettings as TestSettings).UseAverageTypes[1]);
            FireOnAverageSettingsChanged(this, null);
            UpdateCalibrationAndCorrectionFactors();
            // ResetTestState runs before SetTestParameterSweep reads mNextTestPoint, so the
            // parameters come from whatever point the reset leaves, and the task handler is reset
            // last.
            ResetTestState();
            SetTestParameterSweep(mNextTestPoint);
            mMeasTaskHandler.Reset();
        }

        public override void CreateCalibrationObjects()
        {
            mCalData.Clear();
            // Uses the sweep variant of the user calibration, followed by broadband correction
            // over Fmin..Fmax.
            mCalData.Add(new UserSweepCalibrationData());
            mCalData.Add(new BroadbandCorrectionData(mDocRef.CalibrationData.Fmin, mDocRef.CalibrationData.Fmax));
        }

        /// <summary>
        /// TestSetting specific for the Sweep Test.
        /// </summary>
        public class TestSettings : BaseSweepTest.BaseSweepTestSettings
        {

            /// <summary>
            /// Lets the settings be created without an owning test.
            /// </summary>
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
