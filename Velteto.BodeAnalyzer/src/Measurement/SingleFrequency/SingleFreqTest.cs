/*
 * Runs a single-frequency gain measurement and turns the device's sample buffers into one averaged
 * complex gain. The constructor builds the settings and then the results.
 * UpdateCalibrationAndCorrectionFactors computes correction factors for the current selective
 * frequency whenever setup or settings change. ThreadSafeMainTask sends one gain task per cycle,
 * and ThreadSafeEval divides each raw channel ratio by those factors, averages the ratios and
 * publishes the result no more often than an update interval allows. Saving writes a reference
 * element into the main XML and the complex value into a separate file obtained from
 * SerializationManager; loading follows that reference back.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using Velteto.BFC;
using Velteto.BodeAnalyzer.Serialization;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement.Sweep;



namespace Velteto.BodeAnalyzer.Measurement.SingleFrequency
{
    /// <summary>
    /// Single-frequency variant of the base test; the four Complex correction fields below link the
    /// calibration step to the evaluation step.
    /// </summary>
    public class SingleFreqTest : BaseSingleFreqTest
    {
        public class TestSettings : BaseSingleFreqTest.BaseSingleFreqTestSettings, ITestSettings
        {
            #region constructor

            /// <summary>
            /// Only forwards to the base with a fixed flag and the measurement resource name, then
            /// runs the inherited init() once base construction has finished.
            /// </summary>
            public TestSettings(ITest test)
                : base(test, false, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                init();

            }

            #endregion constructor

        }

        public class TestResults : BaseSingleFreqTest.BaseSingleFreqTestResults, ITestResults
        {
            /// <summary>
            /// Used as the file name for every save, because WriteToXML never picks any other name.
            /// </summary>
            internal static readonly string xmlFileAttrDefaultValue = "measurement.data.gain.xml";

            /// <summary>
            /// The base receives null plus the resource name, and m_cmpMeas is created here so the
            /// Measurement setter and CopyValues always have an instance to write into.
            /// </summary>
            public TestResults(TestSettings settings)
                : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                m_cmpMeas = new ComplexDB();
                m_Settings = settings;
            }

            ComplexDB m_cmpMeas = null;
            SingleFreqTest.TestSettings m_Settings = null;

            /// <summary>
            /// The getter hands out the internal ComplexDB as a ComplexUI.
            /// </summary>
            public ComplexUI Measurement
            {
                get { return m_cmpMeas; }
                set
                {
                    // Copies the real and imaginary parts into the existing instance instead of
                    // replacing it.
                    m_cmpMeas.Real = value.Real;
                    m_cmpMeas.Imag = value.Imag;
                }
            }

            public override void CopyValues(object obj)
            {
                // Only the measurement value is copied, not m_Settings, and an object that is not
                // a TestResults is ignored without an error.
                TestResults resObj = obj as TestResults;
                // CopyValues check
                if (resObj != null)
                {
                    this.m_cmpMeas.CopyValues(resObj.m_cmpMeas);
                }
            }

            #region TestResults - Overrides

            /// <summary>
            /// Left empty because the single stored value does not depend on settings.
            /// </summary>
            public override void OnSettingsChanged()
            {
            }
            /// <summary>
            /// Also empty, since a single-frequency result has no per-frequency arrays to resize.
            /// </summary>
            public override void OnSettingsChanged(double[] frequencies)
            {
            }

            #endregion TestResults - Overloads

            #region ICustomXMLSerializable Methods - Overrides

            /// <summary>
            /// TestResult specific method for writing a certain subset of parameter to a XML file.
            /// The parameters from this subset are stored in members for this class. This way to subset can be maintained
            /// separately and checks can be made.
            /// </summary>
            /// <param name="writer">XMLWriter Object</param>
            public override void WriteToXML(System.Xml.XmlWriter writer)
            {
                // The main document only gets a TestResults element holding a MeasurementData
                // child, whose file attribute names the external data file.
                writer.WriteStartElement(Constants.xmlTestResults);

                string xmlFileAttr = xmlFileAttrDefaultValue;

                writer.WriteStartElement(Constants.xmlMeasurementData);
                writer.WriteAttributeString(Constants.xmlFileAttr, xmlFileAttr);
                writer.WriteEndElement();

                writer.WriteEndElement();

                // When SerializationManager returns no writer, only the reference is written and
                // the measured value is not saved anywhere.
                XmlWriter extXWriter = SerializationManager.Instance.GetXmlWriter(xmlFileAttr);

                if (extXWriter != null)
                {
                    // The external file gets a Data element whose count and name attributes take
                    // constant default values, and the complex value is written inside it.
                    extXWriter.WriteStartElement(Constants.xmlData);
                    extXWriter.WriteStartAttribute(Constants.xmlCountAttr);
                    extXWriter.WriteString(Constants.xmlCountAttrDefaultValue);
                    extXWriter.WriteEndAttribute();
                    extXWriter.WriteStartAttribute(Constants.xmlNameAttr);
                    extXWriter.WriteString(Constants.xmlNameAttrDefaultValue);
                    extXWriter.WriteEndAttribute();

                    // And then write each parameter.
                    ((ICustomXMLSerializable)m_cmpMeas).WriteToXML(extXWriter);

                    extXWriter.WriteEndElement();
                    // Flushed so the data reaches the external file, because this method does not
                    // close or dispose that writer.
                    extXWriter.Flush();
                }
            }

            /// <summary>
            /// Read the measurement data from another xml file, store this in the instance.
            /// </summary>
            /// <param name="reader"></param>
            public override void LoadFromXML(System.Xml.XmlReader reader)
            {
                // Any other start element is rejected with an XmlException whose message ends with
                // the expected element name.
                if (!reader.IsStartElement(Constants.xmlTestResults))
                {
                    throw new System.Xml.XmlException(Properties.Resources.ExceptionXMLWrongStartElement + Constants.xmlTestResults);
                }
                // Consumes the TestResults start tag, which leaves the reader on the
                // MeasurementData element whose attributes are checked next.
                reader.ReadStartElement();

                // Check the file attribute for store of measurement data.
                if (reader.AttributeCount > 0)
                {
                    // Tries the exact attribute name first and then its lowercase form, so files
                    // written with either spelling load.
                    if (!reader.MoveToAttribute(Constants.xmlFileAttr))
                    {
                        reader.MoveToAttribute(Constants.xmlFileAttr.ToLower());
                    }

                    string xmlFileAttr = reader.Value;

                    // The external reader is disposed when the using block ends; a null reader
                    // means the measurement value keeps its current content.
                    using (XmlReader extXReader = SerializationManager.Instance.GetXmlReader(xmlFileAttr))
                    {
                        if (extXReader != null)
                        {
                            extXReader.Read(); // move to <Data>
                            ((ICustomXMLSerializable)m_cmpMeas).LoadFromXML(extXReader);
                        }
                    }
                }
                // Moves the main reader on from the MeasurementData node, so the caller continues
                // after it.
                reader.Read();
            }

            #endregion ICustomXMLSerializable - Overrides
        }

        /// <summary>
        /// These four factors are refreshed together by UpdateCalibrationAndCorrectionFactors;
        /// ThreadSafeEval divides by mInternalCal, mFRAMCal and mBroadbandCor.
        /// </summary>
        private Complex mInternalCal;
        private Complex mFRAMCal;
        private Complex mBroadbandCor;
        private Complex mHPCorrection;

        /// <summary>
        /// Starting at MinValue makes Now minus mStartTime very large, so the first evaluation that
        /// finds gain samples publishes at once.
        /// </summary>
        private DateTime mStartTime = System.DateTime.MinValue;

        /// <summary>
        /// Order matters: settings must exist before TestResults receives them, and
        /// mMeasurementType must be set before it is passed to DeviceSetup.
        /// </summary>
        public SingleFreqTest(int testID, ITestForm form, BodeDoc doc)
            : base(testID, form, doc)
        {
            InitTestSettings();
            mResults = new TestResults(mSettings as TestSettings);
            mMeasurementType = MeasurementType.SingleFrequency;
            mTestDeviceSetup = new Device.Setup.DeviceSetup(mDocRef, mMeasurementType);
        }

        /// <summary>
        /// Called from the constructor before the results are created, which gives the results a
        /// TestSettings instance.
        /// </summary>
        protected override void InitTestSettings()
        {
            mSettings = new TestSettings(this);
        }

        protected override void SetTestSettingsToResumePoint()
        {
            base.SetTestSettingsToResumePoint();
        }

        protected override void InitDeviceSettingsManager()
        {
            // Shows the gain section and passes false, where the sweep test passes true.
            mDeviceSettingsManager = new BodeDeviceSettingsManager(this, BodeDeviceSettingsManager.GUIVisibility.Gain, false);
        }

        protected override void InitMembersAndSetupCommand()
        {
            // K1 and K2 are fixed to 1 and 0 on the frequency setup, and the calibration type is
            // switched, all before the base initialization runs.
            mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
            mDocRef.SelectedDevice.FrequencySetup.K2 = 0;
            ((UserCalibrationData)this.UserCalibrationData).SetCurrentType(MeasurementType.SingleFrequency);
            base.InitMembersAndSetupCommand();
            // Assigned after the base call, so the device setup ends up as SingleFrequency
            // whatever the base left there.
            mDocRef.SelectedDevice.DeviceSetup.MeasurementType = MeasurementType.SingleFrequency;

            // update calibartion and correction
            UpdateCalibrationAndCorrectionFactors();
        }

        protected override void SettingsChanged()
        {
            // The device setup must take the new settings first, because the correction factors
            // computed last read its SelectivFrequency.
            UpdateDevicSetupWithTestSettings();

            base.SettingsChanged();

            UpdateCalibrationAndCorrectionFactors();
        }

        protected override void ThreadSafeWorkPreTask()
        {
        }


        protected override TimeSpan ThreadSafeWorkMainTask()
        {
            // With no device selected nothing is sent and no wait is requested.
            if (mDocRef.SelectedDevice == null)
            {
                return TimeSpan.Zero;
            }

            // One gain task with index 0; IsLastTask is passed through unchanged.
            MeasTask task = new MeasTask(mDocRef.SelectedDevice.FrequencySetup, 0, IsLastTask, MeasTaskType.Gain);

            //Update Level again: When cal routines ran before, level was independant.
            mDocRef.SelectedDevice.DeviceSetup.LeveldBm = CalculateLevel(1);

            //update command setup again because without resource activation since no source is active
            mDocRef.SelectedDevice.CommandSetup.ReInitCommandSetupLevel(Document.Automation ||
            mDocRef.SelectedDevice.CommandSetup.Command.Source1On);

            //Since Levelchange is not sent, Pll is not damped.
            mDocRef.SelectedDevice.FrequencySetup.UseDelay = false;

            // SingleMeasurement is passed as both the first and the last argument, around the
            // frequency, execution time, task and the two probe settings.
            mMeasTaskHandler.SendCommands(SingleMeasurement,
                                          mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency,
                                          mDocRef.SelectedDevice.FrequencySetup.ExecutionTimeNew, task,
                                          (int)mDocRef.SelectedDevice.DeviceSetup.ProbeCH1, (int)mDocRef.SelectedDevice.DeviceSetup.ProbeCH2, SingleMeasurement);

            if (SingleMeasurement) //no infinite wait for complete buffer to fill.
            {
                return TimeSpan.Zero;
            }
            else
            {
                // 20000 ticks of 100 ns is a 2 ms wait before the next cycle in continuous mode.
                return new TimeSpan(20000);
            }
        }

        protected override void ThreadSafeWorkPostTask()
        {
        }

        #region Test Special Properties -------------------------------------------------------------

        // here this is the array that TestForm gets asked for
        public override double[] Frequencies
        {
            get
            {
                // Always a one-element array holding the source frequency from the settings.
                return new double[] { (Settings as TestSettings).SourceFrequency };
            }
        }
        #endregion

        public override Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
        {
            // Any exception, including one raised by a missing resource stream, makes the method
            // return null, so callers must handle a null image.
            try
            {
                Assembly a = this.GetType().Assembly;
                Stream s;
                // The internal wiring picture is chosen when CH1 is switched to SourceVoltage;
                // every other CH1 position gets the external picture.
                if (deviceSettings.GainSettings.SwitchCH1 == ReceiverSwitch1.SourceVoltage)
                {
                    s = a.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.gainPhaseInternal.png");
                }
                else
                {
                    s = a.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.gainPhaseExternal.png");
                }
                return new Bitmap(s);
            }
            catch { return null; }
        }

        public override void SaveFixedSettings()
        {
            // Disallow Source 2
            mDeviceSettingsManager.DeviceSettings.CommonSettings.Source2On = false;
            // The second source's frequency is zeroed together with switching it off.
            mDeviceSettingsManager.DeviceSettings.CommonSettings.Source2Frequency = 0;

            // Make sure ch2 is not on VCXO
            mDeviceSettingsManager.DeviceSettings.GainSettings.SwitchCH2 = ReceiverSwitch2.CH2;

            // Both gain channels are forced to AC coupling.
            mDeviceSettingsManager.DeviceSettings.GainSettings.CouplingSwitchCH1 = CouplingSwitch.AC;
            mDeviceSettingsManager.DeviceSettings.GainSettings.CouplingSwitchCH2 = CouplingSwitch.AC;

            // The base runs last, so it works on the values forced above.
            base.SaveFixedSettings();
        }

        public override void UpdateCalibrationAndCorrectionFactors()
        {
            TestSettings settings = mSettings as TestSettings;
            // The user calibration data is narrowed to one point, with the source frequency at
            // index 0, which ThreadSafeEval reads back as index 0.
            UserCalibrationData.FrequencyCount = 1;
            UserCalibrationData.SetFrequency(settings.SourceFrequency, 0);

            //Gain Correction factors for wi and H1Switch positions
            mFRAMCal = mDocRef.CalibrationData.GetFRAMGainCorrection(mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency,
               mDocRef.SelectedDevice.DeviceSetup.SwitchCH1 == ReceiverSwitch1.CH1);

            //Offset Correction fators for H1Source position
            mInternalCal = mDocRef.CalibrationData.GetInternalGainCalibrationCorrection(
               mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency,
               mDocRef.SelectedDevice.FrequencySetup.ActualZFreq);

            // The algorithm is chosen from the selective frequency, the Z frequency for the
            // current bandwidth truncated to int, the measurement type, Eta and the
            // integration-method flag, and it is passed on to the HP correction.
            AlgoType algorithm = FrequencySetup.GetAlgorithm(mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency,
                                                             (int)FrequencySetup.GetZFrequency(mDocRef.SelectedDevice.DeviceSetup.Bandwidth),
                                                             MeasurementType.SingleFrequency,
                                                             mDocRef.CalibrationData.Eta,
                                                             mDocRef.SelectedDevice.FrequencySetup.UseIntegrationMethod);

            mHPCorrection = mDocRef.CalibrationData.GetHPGainCorrection(
               mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency,
               mDocRef.SelectedDevice.DeviceSetup.SwitchCH1 == ReceiverSwitch1.CH1, algorithm);

            // The broadband factor comes from the probe calibration data, bounded by the
            // calibration Fmax.
            mBroadbandCor = ProbeCalibrationData.GetGainCorrection(
               mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency,
               mDocRef.CalibrationData.Fmax,
               mDocRef.SelectedDevice.FrequencySetup.ActualZFreq);
        }

        public override int ThreadSafeEval(int sampleAmount)
        {
            // Returns -1 when there is no device or task handler, and 0 in every other case.
            if (mDocRef.SelectedDevice == null || mMeasTaskHandler == null)
            {
                return -1;
            }

            // The handler fills mResultList from the sample buffer, using both channel
            // attenuators; nothing is evaluated when it reports false.
            if (mMeasTaskHandler.EvalSampleBuffer(sampleAmount, mResultList, false,
                mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH1, mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH2))
            {
                Complex cmpGain = new Complex();
                Complex resultGain;
                int samplesCounted = 0;

                foreach (ResultElement result in mResultList)
                {
                    if (result.MeasTaskType == MeasTaskType.Gain)
                    {
                        // Raw gain is CH2/CH1 divided by the product of the internal and FRAM
                        // factors; for example CH2 = 2, CH1 = 1 and a product of 1 gives 2+0i.
                        resultGain = (result.Channel2 / result.Channel1) / (mInternalCal * mFRAMCal);

                        // User calibration takes precedence, and the broadband correction is
                        // applied only when the user calibration is not in use or not available,
                        // so at most one of the two is divided out.
                        if (UserCalibrationData.UseGainCalibration && UserCalibrationData.GainCalibrationAvailable)
                        {
                            resultGain /= UserCalibrationData.GetGainCalibration(0, mDocRef.SelectedDevice.FrequencySetup.ActualZFreq);
                        }
                        else if (ProbeCalibrationData.UseGainCalibration && ProbeCalibrationData.GainCalibrationAvailable)
                        {
                            resultGain /= mBroadbandCor;
                        }

                        cmpGain += resultGain;
                        ++samplesCounted;
                        if (mDocRef.Automation)
                        {
                            break; // for single measurement.
                        }
                    }
                }

                // Results are published at most once per update interval, except in automation,
                // where every evaluation with a gain result publishes.
                if (samplesCounted > 0 && ((System.DateTime.Now - mStartTime > mUpdateTimeSpan) || mDocRef.Automation))
                {
                    // Averages the summed samples; for example three samples summing to 3+0i give
                    // 1+0i.
                    cmpGain = cmpGain / samplesCounted;
                    (mResults as TestResults).Measurement = new ComplexUI(cmpGain.Real, cmpGain.Imag);
                    // Restarts the update-interval timer from the moment of publishing.
                    mStartTime = DateTime.Now;

                    if (SingleMeasurement)
                    {
                        // The completed flag is set before the results are fired, so later
                        // evaluations skip this block and the finished handler runs only once per
                        // single measurement.
                        if (!SingleMeasurementCompleted)
                        {
                            mSingleMeasurementCompleted = true;
                            FireOnNewResults(mResults);

                            // single freq needs an extra one... because it is waiting forever for data.
                            OnSingleMeasurementFinishedHandler();
                        }
                    }
                    else
                    {
                        FireOnNewResults(mResults);
                    }

                }

            }
            return 0;
        }

        public override void CopyAVGToResultset()
        {
            throw new System.NotImplementedException("You have to Implement CopyAVGToResultset(..)");
        }

        public override void CreateCalibrationObjects()
        {
            // Rebuilds the list from scratch, with the user calibration first and the broadband
            // correction, limited to Fmin..Fmax, second.
            mCalData.Clear();
            mCalData.Add(new UserCalibrationData());
            mCalData.Add(new BroadbandCorrectionData(mDocRef.CalibrationData.Fmin, mDocRef.CalibrationData.Fmax));
        }
    }
}
