/*
 * Runs a two-tone intermodulation measurement: TestSettings holds the two source frequencies,
 * TestResults keeps eight named voltage levels, and IntermodulationTest steps the selected
 * device's FrequencySetup through six K1/K2 coefficient pairs. Each ThreadSafeWork call sets one
 * pair, sends one task tagged with the step number and advances mTestStep cyclically.
 * ThreadSafeEval matches returned results by test point to the same index, scales the channel 2
 * magnitude by a precomputed per-step factor and derives IP2 and IP3. The pair order in
 * UpdateCorrectionFactors, ThreadSafeWork and the result list must stay identical.
 */
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI.Globalization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;

namespace Velteto.BodeAnalyzer.Measurement.Intermodulation
{
    public class IntermodulationTest : BaseTest
    {
        /// <summary>
        /// Holds the two source frequencies shown in the property grid; changing either one
        /// notifies the owning test.
        /// </summary>
        public class TestSettings : BaseTestSettings, ITestSettings, ICustomXMLSerializable, ICalibrationXMLSerializable
        {
            /// <summary>
            /// Default 1 MHz for the first tone and 1.1 MHz for the second, both inside the
            /// declared 10 Hz to 30 MHz range.
            /// </summary>
            private double mSourceFrequency1 = 1000000;
            private double mSourceFrequency2 = 1100000;

            public TestSettings(ITest test) : base(test, false, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
            }

            [DoubleFormatAttribute("0.000 ", "Hz", true), TypeConverter(typeof(DoubleAttConverter)), OrderAttribute(0), RangeAttribute(10.0, 30000000.0), Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            public double SourceFrequency1
            {
                get
                {
                    return this.mSourceFrequency1;
                }
                set
                {
                    // Returning on an unchanged value keeps OnSettingsChanged, which makes the
                    // test recompute its correction factors, from running for no change.
                    if (this.mSourceFrequency1 == value)
                    {
                        return;
                    }
                    this.mSourceFrequency1 = value;
                    // mTest may be null, in which case the new value is stored without
                    // notification.
                    if (this.mTest != null)
                    {
                        this.mTest.OnSettingsChanged();
                    }
                }
            }

            [DoubleFormatAttribute("0.000 ", "Hz", true), TypeConverter(typeof(DoubleAttConverter)), OrderAttribute(1), RangeAttribute(10.0, 30000000.0), Editor("Velteto.BodeAnalyzer.UI.Editor.TextEditor", "System.Drawing.Design.UITypeEditor")]
            public double SourceFrequency2
            {
                get
                {
                    return this.mSourceFrequency2;
                }
                set
                {
                    if (this.mSourceFrequency2 == value)
                    {
                        return;
                    }
                    this.mSourceFrequency2 = value;
                    if (this.mTest != null)
                    {
                        this.mTest.OnSettingsChanged();
                    }
                }
            }

            /// <summary>
            /// Rewrites the RangeAttribute limits of the property descriptors whose names match the
            /// check below with the calibration data's Fmin and Fmax, so the editor range follows
            /// the calibrated frequency span instead of the fixed 10 Hz to 30 MHz.
            /// </summary>
            public override void UpdatePropertiesMinMax(CalibrationData calData)
            {
                base.UpdatePropertiesMinMax(calData);
                PropertyDescriptorCollection properties = base.GetProperties();
                foreach (PropertyDescriptor pd in properties)
                {
                    if (pd.Name == "SourceFrequency" || pd.Name == "SourceFrequency2")
                    {
                        // The as cast yields null if a matched descriptor carries no
                        // RangeAttribute, and the next line would then throw.
                        RangeAttribute range = pd.Attributes[typeof(RangeAttribute)] as RangeAttribute;
                        range.Maximum = calData.Fmax;
                        range.Minimum = calData.Fmin;
                    }
                }
            }

            #region ICustomXMLSerializable Member

            void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            #endregion

            #region ICalibrationXMLSerializable Member

            void ICalibrationXMLSerializable.WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
            {
                throw new NotImplementedException();
            }

            void ICalibrationXMLSerializable.LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
            {
                throw new NotImplementedException();
            }

            #endregion
        }

        /// <summary>
        /// Eight Measurement entries built once in the constructor; indices 0 to 5 are measured
        /// directly and 6 and 7 are computed from them in ThreadSafeEval.
        /// </summary>
        public class TestResults : GlobalizedObject, ITestResults, ICustomXMLSerializable
        {

            /// <summary>
            /// One named voltage level; the stored magnitude is shown both in volts and as a dBm
            /// value derived from it.
            /// </summary>
            public class Measurement : GlobalizedObject
            {
                private string m_szName;
                private double m_lfMagnitude;

                public Measurement(string szName) : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
                {
                    this.m_szName = szName;
                    this.m_lfMagnitude = 0;
                }

                public Measurement(string szName, double lfMagnitude) : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
                {
                    this.m_szName = szName;
                    this.m_lfMagnitude = lfMagnitude;
                }

                public string Name
                {
                    get
                    { return m_szName; }
                    set
                    { m_szName = value; }
                }

                [DoubleFormatAttribute("0.000 ", "V", true)]
                [TypeConverter(typeof(DoubleAttConverter))]
                public double Voltage
                {
                    get
                    { return m_lfMagnitude; }
                    set
                    {
                        m_lfMagnitude = value;
                    }
                }

                [DoubleFormatAttribute("0.00 ", "dBm", false), TypeConverter(typeof(DoubleAttConverter))]
                public double dBm
                {
                    // Power into 50 ohms in milliwatts, expressed in dB: for 0.275 V, 0.275² / 50
                    // × 1000 = 1.5125 mW, and 10 × log10(1.5125) ≈ 1.80 dBm. A magnitude of 0
                    // gives negative infinity.
                    get
                    { return 10 * Math.Log10(m_lfMagnitude * m_lfMagnitude / 50.0 * 1000); }
                }

                /// <summary>
                /// Copies both the name and the magnitude, so the target takes over the source's
                /// label as well.
                /// </summary>
                public void CopyValues(Measurement obj)
                {
                    this.m_szName = obj.m_szName;
                    this.m_lfMagnitude = obj.m_lfMagnitude;
                }
            }

            private TestSettings mSettings;
            private List<Measurement> mMeasurementList;

            public List<Measurement> Intermodulation
            {
                get
                {
                    return this.mMeasurementList;
                }
            }

            public TestResults(TestSettings settings) : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                this.mSettings = settings;
                this.mMeasurementList = new List<Measurement>();
                // The list order fixes the meaning of each index used in ThreadSafeEval, so the
                // case numbers here must match the test points there.
                for (int i = 0; i < 8; i++)
                {
                    string description = "";
                    switch (i)
                    {
                        case 0:
                            {
                                description = Velteto.BodeAnalyzer.Measurement.Measurement.LevelF1;
                                break;
                            }
                        case 1:
                            {
                                description = Velteto.BodeAnalyzer.Measurement.Measurement.LevelF2;
                                break;
                            }
                        case 2:
                            {
                                description = Velteto.BodeAnalyzer.Measurement.Measurement.LevelF2MINUSF1;
                                break;
                            }
                        case 3:
                            {
                                description = Velteto.BodeAnalyzer.Measurement.Measurement.LevelF2PLUSF1;
                                break;
                            }
                        case 4:
                            {
                                description = Velteto.BodeAnalyzer.Measurement.Measurement.Level2F1MINUSF2;
                                break;
                            }
                        case 5:
                            {
                                description = Velteto.BodeAnalyzer.Measurement.Measurement.Level2F2MINUSF1;
                                break;
                            }
                        case 6:
                            {
                                description = Velteto.BodeAnalyzer.Measurement.Measurement.LevelIP2;
                                break;
                            }
                        case 7:
                            {
                                description = Velteto.BodeAnalyzer.Measurement.Measurement.LevelIP3;
                                break;
                            }
                    }
                    // Initial voltages fall by 0.025 V per index: index 0 gets (30 − 2.5) / 100 =
                    // 0.275 V, index 7 gets (30 − 20) / 100 = 0.1 V.
                    this.mMeasurementList.Add(new Measurement(description, (30 - 2.5 * (i + 1)) / 100.0));
                }
                this.OnSettingsChanged();
            }

            #region ITestResults Members

            public void OnSettingsChanged()
            {
            }

            public void OnSettingsChanged(double[] frequencies)
            {
            }

            /// <summary>
            /// Copies entry by entry over this list's length, so the source must have at least as
            /// many entries; both are built with eight by the constructor. An argument that is not
            /// a TestResults is ignored.
            /// </summary>
            public void CopyValues(object obj)
            {
                TestResults results = obj as TestResults;
                if (results != null)
                {
                    for (int i = 0; i < this.mMeasurementList.Count; i++)
                    {
                        this.mMeasurementList[i].CopyValues(results.mMeasurementList[i]);
                    }
                }
            }
            #endregion

            #region ICustomXMLSerializable Member

            void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            #endregion
        }

        /// <summary>
        /// Index of the next coefficient pair to send, cycling 0 to 5; it also tags the sent task
        /// so the matching result comes back with the same test point.
        /// </summary>
        private int mTestStep;

        /// <summary>
        /// Per-step gain correction multipliers, one per coefficient pair and channel, filled by
        /// UpdateCorrectionFactors.
        /// </summary>
        private double[] mCorrectionCh1;
        private double[] mCorrectionCh2;

        /// <summary>
        /// Time of the last result notification, used to throttle FireOnNewResults.
        /// </summary>
        private DateTime mStartTime;

        public IntermodulationTest(int testID, ITestForm form, BodeDoc doc) : base(testID, form, doc)
        {
            // Settings must exist before the results object, which is handed them.
            this.mSettings = new TestSettings(this);
            this.mResults = new TestResults(mSettings as TestSettings);
            this.mMeasurementType = MeasurementType.Intermodulation;
            // Six entries, one per coefficient pair; the two IP results have no own step and no
            // factor.
            this.mCorrectionCh1 = new double[6];    //no of measurements is 6
            this.mCorrectionCh2 = new double[6];
            // Runs after mMeasurementType is set because that value is passed to
            // ChangeSelectiveFrequency for every pair.
            this.UpdateCorrectionFactors();
        }

        /// <summary>
        /// Loads the wiring picture from an embedded resource; any failure, including a missing
        /// resource whose null stream makes the Bitmap constructor throw, yields null.
        /// </summary>
        public override Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
        {
            try
            {
                Assembly assembly = GetType().Assembly;
                Stream s = assembly.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.gainInternal.wmf");
                return new Bitmap(s);
            }
            catch
            {
                return null;
            }
        }

        #region ITest Members

        /// <summary>
        /// Fixes the receiver routing for this test after the base settings: channel 1 takes the
        /// source voltage, channel 2 its own input, and both are AC coupled.
        /// </summary>
        public override void SaveFixedSettings()
        {
            base.SaveFixedSettings();
            this.mDocRef.SelectedDevice.DeviceSetup.SwitchCH1 = Device.Setup.ReceiverSwitch1.SourceVoltage;
            this.mDocRef.SelectedDevice.DeviceSetup.SwitchCH2 = Device.Setup.ReceiverSwitch2.CH2;
            this.mDocRef.SelectedDevice.DeviceSetup.CouplingSwitchCH1 = Device.Setup.CouplingSwitch.AC;
            this.mDocRef.SelectedDevice.DeviceSetup.CouplingSwitchCH2 = Device.Setup.CouplingSwitch.AC;
        }




        /// <summary>
        /// Sets the first step's pair before the base setup runs, so it starts from the same state
        /// ThreadSafeWork uses for step 0.
        /// </summary>
        protected override void InitMembersAndSetupCommand()
        {
            this.mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
            this.mDocRef.SelectedDevice.FrequencySetup.K2 = 0;
            base.InitMembersAndSetupCommand();
        }

        /// <summary>
        /// Copies both tone frequencies from the settings into the device setup.
        /// </summary>
        public override void UpdateDevicSetupWithTestSettings()
        {
            this.mDocRef.SelectedDevice.DeviceSetup.Source1Frequency = (this.mSettings as TestSettings).SourceFrequency1;
            this.mDocRef.SelectedDevice.DeviceSetup.Source2Frequency = (this.mSettings as TestSettings).SourceFrequency2;
        }

        /// <summary>
        /// For each of the six pairs in step order, sets K1/K2 on the shared FrequencySetup,
        /// recomputes the selective frequency and looks up each channel's gain deviation there,
        /// then multiplies by the RF or AF overall correction depending on the command's
        /// MeasureRFSignals flag. The loop leaves K1 = −1, K2 = 2 on the device.
        /// </summary>
        private void UpdateCorrectionFactors()
        {
            for (int n = 0; n < 6; n++)
            {
                switch (n)
                {
                    // The pairs line up with the result labels by index, e.g. index 2 is named F2
                    // minus F1 and uses K1 = −1, K2 = 1.
                    case 0:
                        {
                            this.mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
                            this.mDocRef.SelectedDevice.FrequencySetup.K2 = 0;
                            break;
                        }
                    case 1:
                        {
                            this.mDocRef.SelectedDevice.FrequencySetup.K1 = 0;
                            this.mDocRef.SelectedDevice.FrequencySetup.K2 = 1;
                            break;
                        }
                    case 2:
                        {
                            this.mDocRef.SelectedDevice.FrequencySetup.K1 = -1;
                            this.mDocRef.SelectedDevice.FrequencySetup.K2 = 1;
                            break;
                        }
                    case 3:
                        {
                            this.mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
                            this.mDocRef.SelectedDevice.FrequencySetup.K2 = 1;
                            break;
                        }
                    case 4:
                        {
                            this.mDocRef.SelectedDevice.FrequencySetup.K1 = 2;
                            this.mDocRef.SelectedDevice.FrequencySetup.K2 = -1;
                            break;
                        }
                    case 5:
                        {
                            this.mDocRef.SelectedDevice.FrequencySetup.K1 = -1;
                            this.mDocRef.SelectedDevice.FrequencySetup.K2 = 2;
                            break;
                        }
                }
                // Must run after K1/K2 are set, so SelectivFrequency read below belongs to this
                // pair.
                this.mDocRef.SelectedDevice.FrequencySetup.ChangeSelectiveFrequency(true, this.mMeasurementType);

                this.mCorrectionCh1[n] = this.mDocRef.CalibrationData.GetGainDeviationCH1(this.mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency, this.mDocRef.SelectedDevice.CommandSetup.Command.MeasureRFSignals);
                this.mCorrectionCh2[n] = this.mDocRef.CalibrationData.GetGainDeviationCH2(this.mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency, this.mDocRef.SelectedDevice.CommandSetup.Command.MeasureRFSignals);
                if (this.mDocRef.SelectedDevice.CommandSetup.Command.MeasureRFSignals)
                {
                    this.mCorrectionCh1[n] *= this.mDocRef.CalibrationData.RFGainCalibrationCorrectionCH1;
                    this.mCorrectionCh2[n] *= this.mDocRef.CalibrationData.RFGainCalibrationCorrectionCH2;
                }
                else
                {
                    this.mCorrectionCh1[n] *= this.mDocRef.CalibrationData.AFGainCalibrationCorrectionCH1;
                    this.mCorrectionCh2[n] *= this.mDocRef.CalibrationData.AFGainCalibrationCorrectionCH2;
                }
            }
        }

        /// <summary>
        /// Recomputes the factors after the base handling because the tone frequencies, and with
        /// them the selective frequencies, may have changed.
        /// </summary>
        protected override void SettingsChanged()
        {
            base.SettingsChanged();
            this.UpdateCorrectionFactors();
        }

        /// <summary>
        /// Recomputes the selective frequency from the K1/K2 just set and sends one command
        /// carrying the current step number as the task's test point.
        /// </summary>
        private void SendTestStep()
        {
            this.mDocRef.SelectedDevice.FrequencySetup.ChangeSelectiveFrequency(true, this.mMeasurementType);
            MeasTask task = new MeasTask(this.mDocRef.SelectedDevice.FrequencySetup, this.mTestStep, false, MeasTaskType.Other);
            this.mMeasTaskHandler.SendCommands(false, this.mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency, this.mDocRef.SelectedDevice.FrequencySetup.ExecutionTimeNew, task, (double)this.mDocRef.SelectedDevice.DeviceSetup.ProbeCH1, (double)this.mDocRef.SelectedDevice.DeviceSetup.ProbeCH2, false);
        }

        /// <summary>
        /// Sends the pair for the current step and advances to the next, wrapping from 5 back to 0;
        /// the returned 20000 ticks are 2 ms.
        /// </summary>
        public override TimeSpan ThreadSafeWork()
        {
            switch (mTestStep)
            {
                case 0:
                    this.mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
                    this.mDocRef.SelectedDevice.FrequencySetup.K2 = 0;
                    SendTestStep();
                    this.mTestStep = 1;
                    break;
                case 1:
                    this.mDocRef.SelectedDevice.FrequencySetup.K1 = 0;
                    this.mDocRef.SelectedDevice.FrequencySetup.K2 = 1;
                    SendTestStep();
                    this.mTestStep = 2;
                    break;
                case 2:
                    this.mDocRef.SelectedDevice.FrequencySetup.K1 = -1;
                    this.mDocRef.SelectedDevice.FrequencySetup.K2 = 1;
                    SendTestStep();
                    this.mTestStep = 3;
                    break;
                case 3:
                    this.mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
                    this.mDocRef.SelectedDevice.FrequencySetup.K2 = 1;
                    SendTestStep();
                    this.mTestStep = 4;
                    break;
                case 4:
                    this.mDocRef.SelectedDevice.FrequencySetup.K1 = 2;
                    this.mDocRef.SelectedDevice.FrequencySetup.K2 = -1;
                    SendTestStep();
                    this.mTestStep = 5;
                    break;
                case 5:
                    this.mDocRef.SelectedDevice.FrequencySetup.K1 = -1;
                    this.mDocRef.SelectedDevice.FrequencySetup.K2 = 2;
                    SendTestStep();
                    this.mTestStep = 0;
                    break;
            }
            return new TimeSpan(20000);
        }

        /// <summary>
        /// Evaluates the returned samples; when EvalSampleBuffer reports success, each result's
        /// test point selects the level it updates. Only channel 2 is read here. Always returns 1.
        /// </summary>
        public override int ThreadSafeEval(int sampleAmount)
        {
            if (mMeasTaskHandler.EvalSampleBuffer(sampleAmount, mResultList, false, mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH1, mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH2))
            {
                TestResults results = this.mResults as TestResults;
                foreach (ResultElement result in this.mResultList)
                {
                    switch (result.TestPoint)
                    {
                        case 0:
                            results.Intermodulation[0].Voltage = result.Channel2.Abs * this.mCorrectionCh2[0];
                            break;
                        case 1:
                            results.Intermodulation[1].Voltage = result.Channel2.Abs * this.mCorrectionCh2[1];
                            break;
                        case 2:
                            results.Intermodulation[2].Voltage = result.Channel2.Abs * this.mCorrectionCh2[2];
                            // IP2 is level F1 × level F2 / level F2−F1, using the most recently
                            // stored F1 and F2: with 0.2 V, 0.2 V and 0.002 V it gives 20 V. A
                            // zero divisor yields infinity or NaN.
                            results.Intermodulation[6].Voltage = results.Intermodulation[0].Voltage * results.Intermodulation[1].Voltage / results.Intermodulation[2].Voltage;
                            break;
                        case 3:
                            results.Intermodulation[3].Voltage = result.Channel2.Abs * this.mCorrectionCh2[3];
                            break;
                        case 4:
                            results.Intermodulation[4].Voltage = result.Channel2.Abs * this.mCorrectionCh2[4];
                            // IP3 is level F1 × √(level F2 / level 2F1−F2): with 0.2 V, 0.2 V and
                            // 0.002 V it gives 0.2 × √100 = 2 V.
                            results.Intermodulation[7].Voltage = results.Intermodulation[0].Voltage * Math.Sqrt(results.Intermodulation[1].Voltage / results.Intermodulation[4].Voltage);
                            break;
                        case 5:
                            results.Intermodulation[5].Voltage = result.Channel2.Abs * this.mCorrectionCh2[5];
                            break;
                    }
                }
                // Listeners are notified only once mUpdateTimeSpan has passed since the last
                // notification; results in between are kept and shown with the next one.
                if (DateTime.Now - this.mStartTime > this.mUpdateTimeSpan)
                {
                    this.FireOnNewResults(this.mResults);
                    this.mStartTime = DateTime.Now;
                }
            }
            return 1;
        }

        #endregion

        #region ITest Member

        public override void CopyAVGToResultset()
        {
            throw new NotImplementedException("You have to Implement CopyAVGToResultset(..)");
        }

        /// <summary>
        /// Leaves the calibration list with exactly two null entries.
        /// </summary>
        public override void CreateCalibrationObjects()
        {
            this.mCalData.Clear();
            this.mCalData.Add(null);
            this.mCalData.Add(null);
        }
        #endregion
    }
}
