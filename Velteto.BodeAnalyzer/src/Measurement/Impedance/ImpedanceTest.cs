/*
 * Measures impedance at a single source frequency by dividing channel 2 by channel 1 for each
 * result element of the impedance task. Each ratio is corrected with internal calibration factors,
 * then with user or probe factors, and the corrected values are averaged and converted into the
 * impedance held by TestResults. UpdateCalibrationAndCorrectionFactors caches the factors in
 * fields that ThreadSafeEval reads, and it runs during setup and again on each settings change.
 * TestResults keeps only the impedance and derives admittance and reflection from it. It writes
 * its XML in two parts: a TestResults element and a separate data stream obtained from
 * SerializationManager.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using Velteto.BFC;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.Serialization;

namespace Velteto.BodeAnalyzer.Measurement.Impedance
{
    /// <summary>
    /// A simple 0th order calibration and averaging algorithm.
    /// </summary>
    public class ImpedanceTest : BaseSingleFreqTest
    {
        #region TestSettings

        /// <summary>
        /// The setup container for the impedance test.
        /// </summary>
        public class TestSettings : BaseSingleFreqTestSettings, ITestSettings, ICustomXMLSerializable, ICalibrationXMLSerializable
        {

            #region Construction and Setup

            /// <summary>
            /// Passes the test and a fixed flag and string to the base settings class, then calls
            /// init() once base construction has finished.
            /// </summary>
            public TestSettings(ITest test)
                : base(test, false, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                init();
            }

            #endregion
        } 

        #endregion

        #region ImpedanceTest.TestResults

        public class TestResults : BaseSingleFreqTestResults, ITestResults, ICustomXMLSerializable
        {
            #region Construction and Setup

            /// <summary>
            /// Starts with an impedance of 1+1j, so the derived properties return values before any
            /// measurement has been stored.
            /// </summary>
            public TestResults(TestSettings settings) : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                m_cmpImpedance = new ComplexUI(1, 1);
                m_Settings = settings;
                mAutomationSelection = ImpType.Impedance;
            } 
            #endregion


            public enum ImpType { Impedance, Admittance, Reflection};

            /// <summary>
            /// Chooses which derived value AutoResultForSelection returns; it defaults to Impedance
            /// in the constructor and is written to and read from XML as the enum's name.
            /// </summary>
            public ImpType AutoSelectedImpType
            {
                get { return mAutomationSelection; }
                set { mAutomationSelection = value; }
            }

            public ComplexUI AutoResultForSelection
            {
                get
                {
                    switch (mAutomationSelection)
                    {
                        case ImpType.Impedance:
                            return Impedance;
                        case ImpType.Admittance:
                            return Admittance;
                        case ImpType.Reflection:
                            return Reflection;
                    }
                    // Reached only for an ImpType value outside the three named members, for
                    // example one cast from an integer.
                    return null;
                }
            }


            public ComplexUI Impedance
            {
                // Each read wraps the stored value in a new ComplexDB carrying the ohm unit; the
                // setter stores the given object itself.
                get { return new ComplexDB(m_cmpImpedance) { Unit = "\u03A9" }; }
                set { m_cmpImpedance = value; }
            }

            public ComplexUI Admittance
            {
                // Computed on every read as 1/Z, so an impedance of 50+0j gives 0.02+0j siemens.
                get { return new ComplexDB(1 / m_cmpImpedance) { Unit = "S" }; }
            }

            public ComplexDBVswr Reflection
            {
                get
                {
                    // Reflection = (Z - Z0) / (Z + Z0)
                    // where Z0 denotes the reference resistance
                    ComplexUI cmpZ0 = new ComplexUI(m_Settings.ReferenceResistance, 0);

                    ComplexDBVswr refl = new ComplexDBVswr();
                    // Uses the reference resistance from the linked settings rather than a
                    // constant; with Z = 100+0j and Z0 = 50 this gives 50/150, about 0.333.
                    refl = new ComplexDBVswr((m_cmpImpedance - cmpZ0) / (m_cmpImpedance + cmpZ0));
                    refl.Unit = "";
                    return refl;
                }
            }

            private ComplexUI m_cmpImpedance;

            private ImpType mAutomationSelection;

            /// <summary>
            /// Instance of the test settings used for referneces to the actual settigns parameters.
            /// </summary>
            private ImpedanceTest.TestSettings m_Settings;

            /// <summary>
            /// Copies only the impedance reference from another TestResults; the selection is left
            /// unchanged, and any other object type is ignored.
            /// </summary>
            public override void CopyValues(object obj)
            {
                TestResults tr = obj as TestResults;

                if (tr != null)
                {
                    this.m_cmpImpedance = tr.m_cmpImpedance;
                }
            }

            //##############################################################################
            public override void OnSettingsChanged()
            {
            }

            //##############################################################################
            public override void OnSettingsChanged(double[] frequencies)
            {
            }

            #region IXmlSerializable Members

            /// <summary>
            /// Writes the selection and a MeasurementData element whose file attribute is a
            /// placeholder name. The impedance itself goes to the writer that SerializationManager
            /// returns for that same name, and it is not written at all when no writer is returned.
            /// </summary>
            public override void WriteToXML(XmlWriter writer)
            {
                writer.WriteStartElement(Constants.xmlTestResults);

                writer.WriteElementString(Constants.xmlAutoSelection, mAutomationSelection.ToString());

                // LoadFromXML reads the impedance back through SerializationManager using the name
                // stored in this attribute, so the attribute must be written even though its value
                // is fixed.
                string fileName = Constants.xmlFileAttrDefaultValue;     // this name only for marking, will not be used

                writer.WriteStartElement(Constants.xmlMeasurementData);
                writer.WriteAttributeString(Constants.xmlFileAttr, fileName);
                writer.WriteEndElement();
                
                writer.WriteEndElement(); // TestResults

                XmlWriter rwriter = SerializationManager.Instance.GetXmlWriter(fileName);
                if (rwriter != null)
                {
                    rwriter.WriteStartElement(Constants.xmlData);

                    rwriter.WriteStartAttribute(Constants.xmlCountAttr);
                    rwriter.WriteString(Constants.xmlCountAttrDefaultValue);
                    rwriter.WriteEndAttribute();
                    rwriter.WriteStartAttribute(Constants.xmlNameAttr);
                    rwriter.WriteString(Constants.xmlNameAttrDefaultValue);
                    rwriter.WriteEndAttribute();
                 
                    ((ICustomXMLSerializable)m_cmpImpedance).WriteToXML(rwriter);

                    rwriter.WriteEndElement();
                    rwriter.Flush();
                }
            }

            /// <summary>
            /// Reads elements in the order WriteToXML writes them: the start element, the
            /// selection, then the MeasurementData element. The impedance is loaded into the
            /// existing m_cmpImpedance object instead of a new one.
            /// </summary>
            public override void LoadFromXML(XmlReader reader)
            {

                if (!reader.IsStartElement(Constants.xmlTestResults))
                    throw new XmlException(Resources.ExceptionXMLWrongStartElement + Constants.xmlTestResults);

                reader.ReadStartElement();



                
                // The string must be the exact enum name written by WriteToXML;
                // XmlReadImpTypeFromString throws otherwise.
                mAutomationSelection = XmlReadImpTypeFromString(reader.ReadElementContentAsString());

                // Checks the attributes of the MeasurementData element the reader is now on;
                // without a file attribute the stored impedance is kept.
                if (reader.AttributeCount > 0)
                {
                    reader.MoveToFirstAttribute();
                    string measFile = reader.ReadContentAsString();
                    using (XmlReader rreader = SerializationManager.Instance.GetXmlReader(measFile))
                        if (rreader != null)
                        {
                            rreader.Read();
                            ((ICustomXMLSerializable)m_cmpImpedance).LoadFromXML(rreader);
                        }
                }
                reader.Read();
                
            }


            /// <summary>
            /// Matching is exact and case-sensitive, so "impedance" throws an XmlException instead
            /// of mapping to Impedance.
            /// </summary>
            public static ImpType XmlReadImpTypeFromString(string type)
            {
                switch (type)
                {
                    case "Impedance": return TestResults.ImpType.Impedance;
                    case "Admittance": return TestResults.ImpType.Admittance;
                    case "Reflection": return TestResults.ImpType.Reflection;
                }
                throw new XmlException("Wrong impedance type string.");
            }

            #endregion
        }
        #endregion ImpedanceTest.TestResults

        /// <summary>
        /// Holds the most recent channel 2 / channel 1 ratio computed in ThreadSafeEval.
        /// </summary>
        private Complex mk;
        /// <summary>
        /// The three Cal factors come from the internal calibration data, and the three Cor factors
        /// come from probe calibration. Both sets are refreshed only by
        /// UpdateCalibrationAndCorrectionFactors.
        /// </summary>
        private Complex mAlphaCal;
        private Complex mRrCal;
        private Complex mRfCal;
        private Complex mAlphaCor;
        private Complex mRrCor;
        private Complex mRfCor;
        /// <summary>
        /// Time of the last published result; it starts at DateTime's default value, so the first
        /// evaluation with data is compared against a very long elapsed time.
        /// </summary>
        private DateTime mStartTime;


        /// <summary>
        /// Initializes a new instance of the ImpedanceTest class.
        /// </summary>
        /// <param name="testID"></param>
        /// <param name="form"></param>
        /// <param name="doc"></param>
        public ImpedanceTest(int testID, ITestForm form, BodeDoc doc)
            : base(testID, form, doc)
        {
            // Settings must exist before the results are created, because TestResults keeps a
            // reference to them for the reference resistance. The device setup is built only after
            // the measurement type has been set.
            InitTestSettings();
            mResults = new TestResults(mSettings as TestSettings);
            mMeasurementType = MeasurementType.Impedance;
            mTestDeviceSetup = new DeviceSetup(mDocRef, mMeasurementType);
        }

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
            mDeviceSettingsManager = new BodeDeviceSettingsManager(this, BodeDeviceSettingsManager.GUIVisibility.Impedance, false);
        }

        #region BaseTest Members
        /// <summary>
        /// Sets the frequency switches and the calibration type before the base initialization, and
        /// computes the factors only after the device has been switched to impedance measurement.
        /// </summary>
        protected override void InitMembersAndSetupCommand()
        {
            // preset the selection switch to one as there is no need for more than one frequency measurement...
            mDocRef.SelectedDevice.FrequencySetup.K1 = 1;
            mDocRef.SelectedDevice.FrequencySetup.K2 = 0;

            UserCalibrationData.SetCurrentType(MeasurementType.Impedance);
            base.InitMembersAndSetupCommand();

            mDocRef.SelectedDevice.DeviceSetup.MeasurementType = MeasurementType.Impedance;
            UpdateCalibrationAndCorrectionFactors();
        }

        protected override void SettingsChanged()
        {
            // Calibration factors depend on the source frequency, so they are recomputed after the
            // base class has applied the change.
            base.SettingsChanged();
            // recalculate correction factors...
            UpdateCalibrationAndCorrectionFactors();
        }

        protected override void ThreadSafeWorkPreTask()
        {
            base.ThreadSafeWorkPreTask();
            if (mDeviceSettingsManager != null)
            {
                // Runs after the base pre-task, so the receiver bandwidth from the settings
                // manager replaces whatever the device setup held.
                mDocRef.SelectedDevice.DeviceSetup.Bandwidth = mDeviceSettingsManager.ReceiverBandwidth;
            }
        }

        /// <summary>
        /// Returns the wait before the next cycle, or zero when no device is selected.
        /// </summary>
        protected override TimeSpan ThreadSafeWorkMainTask()
        {           
            if (mDocRef.SelectedDevice == null) return TimeSpan.Zero; 

            MeasTask task = new MeasTask(mDocRef.SelectedDevice.FrequencySetup, 0, IsLastTask, MeasTaskType.Impedance);
            // Sets the output level for the single test point (index 0) before the command setup
            // is reinitialized with it.
            mDocRef.SelectedDevice.DeviceSetup.LeveldBm = CalculateLevel(0);
            mDocRef.SelectedDevice.CommandSetup.ReInitCommandSetupLevel(Document.Automation || mDocRef.SelectedDevice.CommandSetup.Command.Source1On);
            mDocRef.SelectedDevice.FrequencySetup.UseDelay = false;
            mMeasTaskHandler.SendCommands(SingleMeasurement, mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency, mDocRef.SelectedDevice.FrequencySetup.ExecutionTimeNew, task, (int)mDocRef.SelectedDevice.DeviceSetup.ProbeCH1, (int)mDocRef.SelectedDevice.DeviceSetup.ProbeCH2, SingleMeasurement);
            if (SingleMeasurement)
            {
                return TimeSpan.Zero;
            }
            // 20000 ticks of 100 ns each is a 2 ms pause between continuous measurement cycles.
            return new TimeSpan(20000); // seems to be avoiding strange jumps of data      
        }

        /// <summary>
        /// Loads the embedded wiring picture; any failure, including a missing resource, returns
        /// null instead of throwing.
        /// </summary>
        public override System.Drawing.Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings)
        {
            try
            {
                Assembly assembly = this.GetType().Assembly;
                Stream s = assembly.GetManifestResourceStream("Velteto.BodeAnalyzer.WiringPics.impedance.png");
                return new System.Drawing.Bitmap(s);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Fixes source 2 off, the receiver switches for impedance measurement and AC coupling on
        /// both channels before the base class saves the settings.
        /// </summary>
        public override void SaveFixedSettings()
        {
            mDeviceSettingsManager.DeviceSettings.CommonSettings.Source2On = false;
            mDeviceSettingsManager.DeviceSettings.CommonSettings.Source2Frequency = 0;

            mDeviceSettingsManager.DeviceSettings.ImpedanceSettings.SwitchCH1 = ReceiverSwitch1.SourceVoltage;
            mDeviceSettingsManager.DeviceSettings.ImpedanceSettings.SwitchCH2 = ReceiverSwitch2.OutputVoltage;
            mDeviceSettingsManager.DeviceSettings.GainSettings.CouplingSwitchCH1 = CouplingSwitch.AC;
            mDeviceSettingsManager.DeviceSettings.GainSettings.CouplingSwitchCH2 = CouplingSwitch.AC;

            base.SaveFixedSettings();
        }

        /// <summary>
        /// Registers a single user calibration frequency at index 0 and then fills the cached
        /// internal and probe factor fields for the current selective and Z frequencies.
        /// </summary>
        public override void UpdateCalibrationAndCorrectionFactors()
        {
            ImpedanceTest.TestSettings settings = this.mSettings as TestSettings;

            UserCalibrationData.FrequencyCount = 1;
            UserCalibrationData.SetFrequency(settings.SourceFrequency, 0);
            mDocRef.CalibrationData.GetInternalImpedanceCalibrationCorrection(mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency, mDocRef.SelectedDevice.FrequencySetup.ActualZFreq, out mAlphaCal, out mRrCal, out mRfCal);
            ProbeCalibrationData.GetImpedanceCorrectionFactors(mDocRef.SelectedDevice.FrequencySetup.SelectivFrequency, mDocRef.CalibrationData.Fmax, mDocRef.SelectedDevice.FrequencySetup.ActualZFreq, out mAlphaCor, out mRrCor, out mRfCor);
        } 
        #endregion

        #region ITest Members

        /// <summary>
        /// Returns a one-element array holding the source frequency.
        /// </summary>
        public override double[] Frequencies
        {
            get
            {

                return new double[] { (Settings as TestSettings).SourceFrequency };
            }
        } 
        #endregion

        #region Impedance Eval
        /// <summary>
        /// Returns -1 when no device or task handler is available and 0 in every other case,
        /// including when the sample buffer yields no result.
        /// </summary>
        public override int  ThreadSafeEval(int sampleAmount)
        {

            if (mDocRef.SelectedDevice == null || mMeasTaskHandler == null) return -1;

            if (mMeasTaskHandler.EvalSampleBuffer(sampleAmount, mResultList, false, mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH1, mDocRef.SelectedDevice.DeviceSetup.AttenuatorCH2))
            {
                Complex cmpImpedanceSum = new Complex();
                Complex cmpImpedance;

                int count = 0;
                foreach (ResultElement rangeResult in mResultList)
                {
                    int point = rangeResult.TestPoint;

                    if (rangeResult.MeasTaskType == MeasTaskType.Impedance)
                    {

                        // With mAlphaCal = 1, mRrCal = 0 and mRfCal = 0, the next line leaves the
                        // value unchanged, so cmpImpedance equals this ratio.
                        mk = rangeResult.Channel2 / rangeResult.Channel1;
                        cmpImpedance = (mk + mAlphaCal * mRrCal) / (mAlphaCal + mk * mRfCal);

                        // User calibration takes precedence: probe correction is applied only when
                        // user calibration is off or unavailable, so at most one of the two runs.
                        if ((UserCalibrationData.UseImpedanceCalibration) && (UserCalibrationData.ImpedanceCalibrationAvailable))
                        {
                            cmpImpedance = (cmpImpedance + UserCalibrationData.GetAlpha(0, Document.SelectedDevice.FrequencySetup.ActualZFreq) * UserCalibrationData.GetRr(0, Document.SelectedDevice.FrequencySetup.ActualZFreq))
                                         / (UserCalibrationData.GetAlpha(0, Document.SelectedDevice.FrequencySetup.ActualZFreq) + cmpImpedance * UserCalibrationData.GetRf(0, Document.SelectedDevice.FrequencySetup.ActualZFreq));
                        }
                        else if ((ProbeCalibrationData.UseImpedanceCalibration) && (ProbeCalibrationData.ImpedanceCalibrationAvailable))
                        {
                            cmpImpedance = (cmpImpedance + mAlphaCor * mRrCor) / (mAlphaCor + cmpImpedance * mRfCor);
                        }

                        cmpImpedanceSum += cmpImpedance;
                        count++;
                        // In automation only the first impedance element is used, so count stays
                        // at 1.
                        if (mDocRef.Automation)
                        {

                            break;
                        }
                    }
                }

                // Publishes only when at least one impedance element was found and either the
                // update interval has passed since the last publish or automation is active.
                if (count > 0 && ((DateTime.Now - mStartTime > mUpdateTimeSpan) || mDocRef.Automation))
                {

                    Complex cmpAvgImpedance = cmpImpedanceSum / count;
                    // An averaged value of 0.2+0j gives 50 * 1.2 / 0.8 = 75+0j.
                    Complex cmpImpResult = 50 * (1 + cmpAvgImpedance) / (1 - cmpAvgImpedance);
                    ((TestResults)mResults).Impedance = new ComplexUI(cmpImpResult.Real, cmpImpResult.Imag);
                    mStartTime = System.DateTime.Now;

                    if (SingleMeasurement)
                    {
                        // In single-measurement mode, the completed flag lets the result be
                        // published and the finished handler be called only once.
                        if (!SingleMeasurementCompleted)
                        {
                            mSingleMeasurementCompleted = true;
                            FireOnNewResults(mResults);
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
        #endregion

        public override void CopyAVGToResultset()
        {
            // no averaging implemented for this one nor is needed...
            throw new System.NotImplementedException("You have to Implement CopyAVGToResultset(..)");
        }


        /// <summary>
        /// Clears the list first so that repeated calls do not add duplicates, then adds the user
        /// calibration object and the broadband correction object, which covers the calibration
        /// data's frequency range.
        /// </summary>
        public override void CreateCalibrationObjects()
        {
            // create all the calibration objects
            mCalData.Clear();
            mCalData.Add(new UserCalibrationData());
            mCalData.Add(new BroadbandCorrectionData(mDocRef.CalibrationData.Fmin, mDocRef.CalibrationData.Fmax));
        } 
    }
}
