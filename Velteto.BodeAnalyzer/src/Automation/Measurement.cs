namespace Velteto.BodeAnalyzer.Automation
{
    using Velteto.BodeAnalyzer.BodeLibrary;
    using Velteto.BodeAnalyzer.BodeCommon;
    using Velteto.BodeAnalyzer.Measurement;
    using Velteto.BodeAnalyzer.Measurement.Impedance;
    using Velteto.BodeAnalyzer.Measurement.SingleFrequency;
    using Velteto.BodeAnalyzer.Measurement.Sweep;
    using Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler;
    using Velteto.BodeAnalyzer.Measurement.SweepImpAdapters;
    using BCTestSettings = Velteto.BodeAnalyzer.Measurement.BaseSingleFreqTest.BaseSingleFreqTestSettings;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Xml;
    using System.Xml.Linq;
    using BMTestSettings = Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest.BaseSweepTestSettings;
    using HelperComplex = Velteto.BodeAnalyzer.Helper;
    using SweepSettings = Velteto.BodeAnalyzer.Measurement.Sweep.SweepTest.TestSettings;
    using SweepResults = Velteto.BodeAnalyzer.Measurement.Sweep.SweepTest.TestResults;
    using ExtSweepSettings = Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler.TestSettings;

    /// <summary>
    /// This class represents a measurement from the Automation Interface
    /// </summary>
    [ComVisible(true)]
    [Guid("ADD55369-99DF-41a1-B840-91FD25E3F406")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Measurement : AutoBase, IAutoMeasurement, IAutomationObject
    {
        #region constants and members

        /// <summary>
        /// This is a constant that is used for the timeout calculation.
        /// 
        /// This const is a seconds value that is used to calculate the timeout
        /// for a measurement. This value defines the timeout each measurement
        /// may need additionally to the calculated measurement time. This value
        /// is necessary to cover the time the measurement needs to start and to
        /// shutdown (depending on the systems performance).
        /// </summary>
        public const int AdditionalTestTimeout = 10000;

        /// <summary>
        /// This is a constant that is used for the timeout calculation.
        /// 
        /// This is a multiplication factor that is used to multipl the calculated
        /// timeout for single frequency and impedance measurements with. Otherwise
        /// the measurement may time out due to the measurement is only able to send
        /// 8 measuring points per second. So this value needs to multiplied with the
        /// time that is calculated for that single measurement to support lower
        /// systems.
        /// </summary>
        public const double TestTimeoutPointFactor = 4.5;

        /// <summary>
        /// This is a reference to the test form this automation interface
        /// measurement is associated with.
        /// </summary>
        private Velteto.BodeAnalyzer.Measurement.BaseTestForm mTestForm;

        /// <summary>
        /// This is a reference to the application running the test.
        /// 
        /// It is determinate before the test is executed, because during the
        /// Teardown the test form is set to null!
        /// </summary>
        private BodeApplication mBodeApp;

        /// <summary>
        /// This is an Object that is used to signal if the measurement is
        /// finished.
        /// 
        /// During the start action of a measurement this variable will be
        /// reseted to signal state false and during the stop action this
        /// variable will be set to signal state true. By using this state we
        /// determine that the measurement is finished and the Execute methods
        /// may return.
        /// </summary>
        private AutoResetEvent mSignalMeasFinished;

        /// <summary>
        /// This is the value of the measured maximum overload value of channel 1.
        /// This value will be determined during the test run time.
        /// </summary>
        private double mOverloadValueCh1;

        /// <summary>
        /// This is the value of the measured maximum overload value of channel 2.
        /// This value will be determined during the test run time.
        /// </summary>
        private double mOverloadValueCh2;

        /// <summary>
        /// This is an object that indicates of an error occured while
        /// execution the current test. This value will also be set to true
        /// during test run time if an overload was recognized or the test
        /// was stopped by the user.
        /// </summary>
        private bool mErrorDuringTest;

        /// <summary>
        /// This is a collection of results from the current test.
        /// 
        /// This collection holds the measured data of the current test.
        /// </summary>
        private Velteto.BodeAnalyzer.Automation.ResultCollection mResults;

        /// <summary>
        /// This is the wrapper for the current test settings.
        /// 
        /// This object is created in the constructor.
        /// </summary>
        private Velteto.BodeAnalyzer.Automation.FrequencySweepSettings mSweepSettings;

        /// <summary>
        /// This is a reference to the setting wrapper of the current test
        /// settings of type SingleFrequencySettings. This member will be set
        /// during the test execution.
        /// </summary>
        private Velteto.BodeAnalyzer.Automation.SingleFrequencySettings mSingleFrequencySetting;
        #endregion

        #region ctors
        /// <summary>
        /// This constructor creates a new measurement using the commited test
        /// form.
        /// This constructor is needed to initialize the measurement by the
        /// current running test form.
        /// </summary>
        /// <param name="testForm">
        /// This is the test form the Automation Interface should be used for.
        /// </param>
        public Measurement(Velteto.BodeAnalyzer.Measurement.BaseTestForm testForm)
        {
            this.mTestForm = testForm;
            this.mSignalMeasFinished = new AutoResetEvent(false);
            this.mResults = new ResultCollection();
            this.mSweepSettings = new FrequencySweepSettings(testForm);
            this.mSingleFrequencySetting = new SingleFrequencySettings(testForm);
            this.mOverloadValueCh1 = 0.0;
            // Both overload maxima start at zero, so reading an overload level before any run
            // returns 0.0.
            this.mOverloadValueCh2 = 0.0;
            // The application is captured now because Teardown later sets the test form to null.
            // Registration checks need the document even when the form is gone.
            this.mBodeApp = this.mTestForm.Application;
        }
        #endregion

        #region interface IAutomationObject implementation

        /// <summary>
        /// Returns reference to the measurement test form.
        /// 
        /// Through this we are able to get the whole test form contents
        /// of our measurement. Currently this is not used but may be
        /// helpful if more Automation Interface extensions are made.
        /// </summary>
        public IAutomatedObject AutomatedObject
        {
            get
            {
                return this.mTestForm;
            }
        }

        /// <summary>
        /// This method detaches the Automation Interface from its connection
        /// to the measurement.
        /// </summary>
        public void Detach()
        {
            // After Detach, every member that calls CheckExistance on the form fails. Callbacks
            // still attached would then reach a null form.
            this.mTestForm = null;
        }
        #endregion

        /// <summary>
        /// This property returns the measurement name as used in Bode Analyzer
        /// Suite (e.g. "Gain/Phase 100 Hz") through the Automation Interface.
        /// </summary>
        public string Name
        {
            get
            {
                CheckExistance(this.mTestForm);

                return this.mTestForm.TestName;
            }
        }

        /// <summary>
        /// This property returns the resulting value collection of the current
        /// test through the Automation Interface.
        /// </summary>
        public IAutoResults Results
        {
            get
            {
                CheckExistance(this.mTestForm);

                return this.mResults;
            }
        }

        /// <summary>
        /// This method calculates the timeout of the measurement.
        /// 
        /// This method calculates the time this measurement will run during
        /// execution. Based on that value we are able to calculate the timeout
        /// we need for our execute function.
        /// </summary>
        /// <param name="measType">The measurement type that should be calculated (single or sweep measurement)</param>
        /// <param name="safetyFactor">This value multiplies the calculated timeout for a better support of systems with low performance.</param>
        /// <returns>The needed timeout of that measurement in milliseconds.</returns>
        private int CalculateMeasurementTimeout(Velteto.BodeAnalyzer.Measurement.MeasurementType measType, double safetyFactor)
        {
            // init variables we need for calculation of the timeout
            double calcValue = 0.0;
            double stopFrequency = 0.0;

            // we need some special handling for those measurements
            switch (measType)
            {
                case Velteto.BodeAnalyzer.Measurement.MeasurementType.SingleFrequency:
                case Velteto.BodeAnalyzer.Measurement.MeasurementType.Impedance:
                case Velteto.BodeAnalyzer.Measurement.MeasurementType.Sweep:
                case Velteto.BodeAnalyzer.Measurement.MeasurementType.SweepExternalCoupler:
                case Velteto.BodeAnalyzer.Measurement.MeasurementType.SweepImpAdapters:
                    {
                        if (measType == Velteto.BodeAnalyzer.Measurement.MeasurementType.Sweep || 
                            measType == Velteto.BodeAnalyzer.Measurement.MeasurementType.SweepExternalCoupler || 
                            measType == Velteto.BodeAnalyzer.Measurement.MeasurementType.SweepImpAdapters)
                        {
                            // use the info about the frequency settings
                            // without these numbers the timeout would be too big

                            // init variables
                            calcValue = 0;
                            stopFrequency = 0;
                            int frequencyCount = 0;
                            switch (measType)
                            {
                                case Velteto.BodeAnalyzer.Measurement.MeasurementType.Sweep:
                                    frequencyCount = (this.mTestForm.Test.Settings as SweepSettings).FrequencyCount;
                                    break;
                                case Velteto.BodeAnalyzer.Measurement.MeasurementType.SweepExternalCoupler:
                                    frequencyCount = (this.mTestForm.Test.Settings as Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler.TestSettings).FrequencyCount;
                                    break;
                                case Velteto.BodeAnalyzer.Measurement.MeasurementType.SweepImpAdapters:
                                    frequencyCount = (this.mTestForm.Test.Settings as BMTestSettings).FrequencyCount;
                                    break;
                            }
                            
                            
                            for (int i = 0; i < frequencyCount; i++)
                            {
                                // ok get a frequency values out of the current settings
                                double freqValue = 0;
                                switch (measType)
                                {
                                    case Velteto.BodeAnalyzer.Measurement.MeasurementType.Sweep:
                                        freqValue = (this.mTestForm.Test.Settings as SweepSettings).GetFrequency(i);
                                        break;
                                    case Velteto.BodeAnalyzer.Measurement.MeasurementType.SweepExternalCoupler:
                                        freqValue = (this.mTestForm.Test.Settings as Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler.TestSettings).GetFrequency(i);
                                        break;
                                    case Velteto.BodeAnalyzer.Measurement.MeasurementType.SweepImpAdapters:
                                        freqValue = (this.mTestForm.Test.Settings as BMTestSettings).GetFrequency(i);
                                        break;
                                }
                                

                                // re setup the device for the current frequency
                                this.mTestForm.Application.Document.SelectedDevice.FrequencySetup.K1 = 1;
                                this.mTestForm.Application.Document.SelectedDevice.FrequencySetup.K2 = 0;
                                this.mTestForm.Application.Document.SelectedDevice.DeviceSetup.Source1Frequency = freqValue;
                                this.mTestForm.Application.Document.SelectedDevice.FrequencySetup.ChangeSelectiveFrequency(true, measType);

                                // in theory we should calculate for each measurment
                                // but we do faster calculation by using the stop frequency.
                                // On devices 2402 and higher this leads
                                // to a negative timeout because HMC4xx offset
                                // calculation can theoretically lead to a negative
                                // ExecutionTime. This will be prevent b< using the StopFrequency.
                                stopFrequency = this.mTestForm.Application.Document.SelectedDevice.FrequencySetup.CurrentStopFrequency;
                                // Every point is timed at the current stop frequency rather than
                                // at freqValue; see the note above on negative execution times.
                                calcValue += this.mTestForm.Application.Document.SelectedDevice.FrequencySetup.CalculateExecutionTime(stopFrequency);
                            }

                            // consider that we work with milliseconds
                            calcValue /= this.mTestForm.Application.Document.SelectedDevice.FrequencySetup.ADClockFrequency;

                            // multiply this entire value with the safty factor
                            calcValue *= safetyFactor;

                            // rescale from seconds to milliseconds
                            calcValue *= 1000;
                        }
                        else
                        {
                            calcValue = this.mTestForm.Application.Document.SelectedDevice.DeviceSetup.MeasurementPeriod * 1000;
                            calcValue *= TestTimeoutPointFactor;
                            
                            // AdditionalTestTimeout is named in seconds in its summary but is
                            // added here as 10000 milliseconds, and callers add it a second time.
                            calcValue += AdditionalTestTimeout;

                            // we do not use the safty factor in this case because 
                            // TestTimeoutPointFactor do not correlate to the device used
                        }

                        // The cast truncates toward zero. Very large sweeps could exceed
                        // Int32.MaxValue, and the resulting int would then be used as the wait
                        // timeout.
                        return (int)calcValue;
                    }

                default:
                    throw new NotImplementedException("CalculateMeasurementTimeout not implemented for MeasurementType " + measType);
            }
        }
        
        /// <summary>
        /// This method executes the measurement.
        /// 
        /// This method starts to execute a measurement depending on early made settings
        /// like device type. This method blocks the execution of function following it in
        /// code until the measurement is finished. A timeout of this method is calculated
        /// internally based on the measurement to avoid cases that the function never
        /// returns to opening application.
        /// NOTE: CircuitTest.BusyTestRunning() has to return false to execute the measurement.
        /// 
        /// The current test form will be frozen during the measurement and is grayed out.
        /// When the measurement is finished this form will be enabled again.
        /// </summary>
        /// <returns>True if measurement finishes within timeout and no overload etc. occurred, false in all other cases</returns>
        public bool Execute()
        {
            // device dependend settings should be made before calling this method!
            CheckExistance(this.mTestForm);

            if (this.mTestForm.Application.SelectMeasurement(this.mTestForm, false))
            {
                // default is to calculate a timeout but consider that the
                // application may open in tray app mode
                int millisecondsTimeout = CalculateMeasurementTimeout(this.mTestForm.Test.MeasType, 5.0);

                // we have to add another timeout of "AdditionalTestTimeout"
                // because the measurement needs some seconds to start
                millisecondsTimeout += Velteto.BodeAnalyzer.Automation.Measurement.AdditionalTestTimeout;

                Trace.WriteLine("AutoMeasurement: Execute with timeout " + millisecondsTimeout);
                return ExecuteMeasurement(millisecondsTimeout);
            }

            return false;
        }

        /// <summary>
        /// This method executes the measurement with a custom timeout.
        /// 
        /// The current test form will be frozen during the measurement and is grayed out.
        /// When the measurement is finished this form will be enabled again.
        /// </summary>
        /// <param name="millisecondsTimeout">The timeout value in milliseconds.</param>
        /// <returns>True if measurement finishes within timeout and no overload etc. occurred, false in all other cases</returns> 
        public bool Execute2(int millisecondsTimeout)
        {
            // device dependend settings should be made before calling this method!
            CheckExistance(this.mTestForm);

            if (this.mTestForm.Application.SelectMeasurement(this.mTestForm, false))
            {
                try
                {
                    Trace.WriteLine("AutoMeasurement: Execute2 with timeout " + millisecondsTimeout);
                    // if the timeout is lower or equals to 0 we
                    // need to calculate one for safty reasons
                    if (millisecondsTimeout < 1)
                    {
                        millisecondsTimeout = CalculateMeasurementTimeout(this.mTestForm.Test.MeasType, 5.0);

                        // we have to add another timeout of "AdditionalTestTimeout"
                        // because the measurement needs some seconds to start
                        millisecondsTimeout += Velteto.BodeAnalyzer.Automation.Measurement.AdditionalTestTimeout;
                    }

                    return ExecuteMeasurement(millisecondsTimeout);
                }
                catch (Exception exc)
                {
                    Trace.WriteLine("AutoMeasurement: Exception in Execute2: " + exc.Message);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Indicates if everything is set and the measurement is executable.
        /// </summary>
        public bool IsReadyExecute
        {
            get 
            {
                CheckExistance(this.mTestForm);

                // no test is running or the attached test is running and connected with the engine
                if (this.mBodeApp.Document.AutomationInterfaceRegisteredTest == this.mTestForm.TestID)
                {
                    return true;
                }
                else if (this.mBodeApp.Document.AutomationInterfaceRegisteredTest == -1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// This method loads a .mcal calibration file from a given path
        /// into the current measurement.
        /// </summary>
        /// <param name="filename">Filename and path of the calibration file to be loaded</param>
        /// <returns>True if loading succeeds, false in all other cases</returns>
        public bool LoadCalibration(string filename)
        {
            // device dependend settings should be made before calling this method!
            // otherwise the user cal data could be wrong (see BODEBYTE-4905 for details)
            CheckExistance(this.mTestForm);

            try
            {
                if (this.mTestForm.Application.SelectMeasurement(this.mTestForm, false))
                {
                    // The reader is opened before the count check, which reloads the same file
                    // separately through XDocument. A file that cannot be opened throws here, and
                    // the catch turns that into false.
                    using (XmlReader reader = XmlReader.Create(filename, Velteto.BFC.Constants.XmlReaderSettings))
                    {
                        if (CheckCorrectnessOfCalibrationFile(filename))
                        {
                            // we use this because we do not want to use a
                            // user calibration dialog in automation mode
                            this.mTestForm.Test.CalibrationManager.LoadFromXML(reader);
                        
                            // Only in automation mode are all available calibrations switched on
                            // after loading, because no dialog lets the user choose them.
                            if (this.mBodeApp.Document.Automation)
                            {
                                EnableCalibrations(this.mTestForm.Test);
                            }

                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("AutoMeasurement.SaveCalibration: Exception occured: " + exc.Message);
                return false;
            }

        }

        /// <summary>
        /// This method saves a .mcal calibration file from the currently used
        /// user cal data to a given path.
        /// </summary>
        /// <param name="filename">Filename and path of the calibration file to be saved</param>
        /// <returns>True if saving succeeds, false in all other cases</returns>
        public bool SaveCalibration(string filename)
        {
            // device dependend settings should be made before calling this method!
            // otherwise the user cal data could be wrong (see BODEBYTE-4905 for details)
            CheckExistance(this.mTestForm);

            try
            {
                if (CheckCalibrationFile(filename))
                {
                    if (this.mTestForm.Application.SelectMeasurement(this.mTestForm, false))
                    {
                        using (XmlWriter writer = XmlWriter.Create(filename, Velteto.BFC.Constants.XmlWriterSettings))
                        {
                            this.mTestForm.Test.CalibrationManager.WriteToXML(writer);
                        }

                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine("AutoMeasurement.SaveCalibration: Exception occured: " + exc.Message);
                return false;
            }

            return false;
        }

        /// <summary>
        /// This method prepares and starts the measurement for that this object is 
        /// connected to. This method will do nothing but preparations for the measurement.
        /// Only the defined variables for gain, phase, impedance and frequency, that shall
        /// be measured later in a cool down execution will be determined.
        /// 
        /// This method is useful if there are multiple measurements to be done but some of them
        /// may cause a heating on the bode analyzer. So if used with CoolDownExecute right time
        /// waiting can be archived by automation only.
        /// </summary>
        public bool WarmUpExecute()
        {
            bool registered = false;
            try
            {
                CheckExistance(this.mTestForm);

                if (this.mTestForm.Application.SelectMeasurement(this.mTestForm, false) && 
                    !this.mTestForm.Application.TestRunning &&
                    this.mTestForm.Application.Document.AutomationInterfaceRegisteredTest == -1)
                {
                    // register Engine for our Test
                    this.mBodeApp.Document.AutomationInterfaceRegisteredTest = this.mTestForm.TestID;
                    registered = true;

                    bool isValid = IsExecutionAllowed();
                    Trace.WriteLine("AutoMeasurement.HeatupEngine: Is Execution allowed = " + isValid);
                    if (!isValid)
                    {
                        this.mBodeApp.Document.AutomationInterfaceRegisteredTest = -1;
                        return false;
                    }

                    // The finer timer resolution set here is undone only in CoolDownExecute, so
                    // every successful warm-up needs a matching cool-down.
                    if (BodeHelper.AutomationInterfaceChangeTimerResolution)
                    {
                        SpeedingUpSleep.SetMin();
                    }

                    // ok set automation back to defaults
                    this.mErrorDuringTest = false;
                    this.mOverloadValueCh1 = 0.0;
                    this.mOverloadValueCh2 = 0.0;

                    // set test to single measurement: Test is used as part of automation
                    this.mTestForm.Test.SingleMeasurement = true;

                    // ok wake up the engine and start testing ...
                    Trace.WriteLine("AutoMeasurement.HeatupEngine: Start testing ....");
                    // StartTesting wakes the engine. The measurement itself only runs when
                    // ExecuteMeasurementWithRunningEngine calls AwakeTest.
                    this.mTestForm.Application.StartTesting(true);
                    Thread.Sleep(10);
                    return true;
                }
            }
            catch (Exception)
            {
                if (registered)
                {
                    this.mBodeApp.Document.AutomationInterfaceRegisteredTest = -1;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// This method runs a measurement that was prepared by the engine through WarmUpExecute already.
        /// This measurement will unregister the engine for this measurement and finish the execution under
        /// standard conditions.
        /// 
        /// This method is useful if there are multiple measurements to be done but some of them
        /// may case a heating on the bode analyzer. So if used with WarupUpExecute right time for
        /// waiting cam be archived by automation only.
        /// </summary>
        public bool CoolDownExecute()
        {
            // The public cool-down resets the registration to -1 so the engine is free again. The
            // error variant is used only from OnTestError.
            return this.CoolDownExecute(false);
        }

        /// <summary>
        /// Checks a .mcal calibration file for the correct amount of frequencies.
        /// </summary>
        /// <param name="filename">filename and path of the calibration file to be checked</param>
        /// <returns>True if the amount of frequencies matches the amount of measurement point the respective test wants to measure, false in all other cases</returns>
        private bool CheckCorrectnessOfCalibrationFile(string filename)
        {
            try
            {
                if (this.mTestForm.Test != null)
                {
                    // A single-frequency test expects exactly one frequency element in the file.
                    // Other tests expect as many as their Frequencies array holds. A file whose
                    // count differs by even one is rejected without loading.
                    int frequencyCount = 1;
                    if (!(this.mTestForm.Test.Settings is BCTestSettings))
                    {
                        frequencyCount = this.mTestForm.Test.Frequencies.Length;
                    }
                    XDocument doc = XDocument.Load(filename);
                    IEnumerable<XElement> elements = doc.Elements(Velteto.BFC.Constants.xmlTestCalibration).Elements(Velteto.BFC.Constants.xmlUserCalibrationData);
                    // Descendants is used, so frequency elements at any depth under the user
                    // calibration data are counted, not only direct children.
                    IEnumerable<XElement> frequencies =
                            from elem in elements.Descendants()
                            where elem.Name.LocalName.Equals(Velteto.BFC.Constants.xmlFrequency)
                            select elem;

                    int xmlFrequencyCount = frequencies.Count();

                    if (frequencyCount == xmlFrequencyCount)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("AutoMeasurement.CheckCorrectnessOfCalibrationFile: Exception occured: " + exc.StackTrace);
                return false;
            }
        }

        private void EnableCalibrations(Velteto.BodeAnalyzer.Measurement.ITest test)
        {
            if (test.UserCalibration.GainCalibrationAvailable)
            { test.UserCalibration.UseGainCalibration = true; }
            if (test.UserCalibration.ImpedanceCalibrationAvailable)
            { test.UserCalibration.UseImpedanceCalibration = true; }
            if (test.ProbeCalibration.GainCalibrationAvailable)
            { test.ProbeCalibration.UseGainCalibration = true; }
            if (test.ProbeCalibration.ImpedanceCalibrationAvailable)
            { test.ProbeCalibration.UseImpedanceCalibration = true; }
        }

        /// <summary>
        /// Checks a calibration file.
        /// </summary>
        /// <param name="filename">filename and path of the calibration file to be used for the respective circuit test form</param>
        /// <returns>True is the file seems to be a valid calibration file, false in all other cases</returns>
        private bool CheckCalibrationFile(string filename)
        {
            try
            {
                // The extension test is a substring match that ignores case. Any path containing
                // ".mcal" anywhere passes, for example "a.mcal.bak".
                if (!filename.ToLower().Contains(".mcal"))
                {
                    return false;
                }

                // A bare file name has an empty directory name. Directory.Exists returns false for
                // it, so saving to the working directory without a path is refused.
                string path = Path.GetDirectoryName(filename);

                if (!Directory.Exists(path))
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// This method runs a measurement that was prepared by the engine through WarmUpExecute already.
        /// This measurement will unregister the engine for this measurement and finish the execution under
        /// standard conditions.
        /// 
        /// This method is useful if there are multiple measurements to be done but some of them
        /// may case a heating on the bode analyzer. So if used with WarupUpExecute right time for
        /// waiting cam be archived by automation only.
        /// </summary>
        /// <param name="dueToError">Indicates that the cool down should be hard - which means intermediate errors are tolareted or not</param>
        private bool CoolDownExecute(bool dueToError)
        {
            try
            {
                CheckExistance(this.mTestForm);

                if (this.mTestForm.Application.SelectMeasurement(this.mTestForm, false))
                {
                    if (this.mBodeApp.Document.AutomationInterfaceRegisteredTest == this.mTestForm.TestID)
                    {
                        Trace.WriteLine("AutoMeasurement.CoolDownExecute .....");
                        this.mTestForm.Application.StopTesting(true);

                        // unregister the Engine
                        if (dueToError)
                        {
                            // Int32.MinValue marks an engine stopped by an error. It is distinct
                            // from -1, the free state, so ExecuteMeasurement will neither start
                            // nor reuse the engine afterwards.
                            mBodeApp.Document.AutomationInterfaceRegisteredTest = Int32.MinValue;
                        }
                        else
                        {
                            this.mBodeApp.Document.AutomationInterfaceRegisteredTest = -1;
                        }

                        if (BodeHelper.AutomationInterfaceChangeTimerResolution)
                        {
                            SpeedingUpSleep.UnsetMin();
                        }
                    }
                    else
                    {
                        // Whatever test held the registration, it is released to -1 here before
                        // returning false. The trace line below therefore always logs -1, not the
                        // previous owner.
                        this.mBodeApp.Document.AutomationInterfaceRegisteredTest = -1;

                        // we have to read out the registered test our because another
                        // measurement may be running and we do not want to unregister the
                        // engine for that
                        Trace.WriteLine("AutoMeasurement: Cannot unregister the engine with ID = " + this.mBodeApp.Document.AutomationInterfaceRegisteredTest + " because it is not connected to the measurement with ID = " + this.mTestForm.TestID + "!");
                        return false;
                    }

                    return true;
                }

                return false;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("AutoMeasurement: Cannot unregister the engine with ID = " + this.mBodeApp.Document.AutomationInterfaceRegisteredTest + " because an exception occurred '" + exc + "'");
                return false;
            }
            finally
            {
                FinishExecution();
            }
        }

        /// <summary>
        /// This is the worker method of the execution methods.
        /// This executes a measurement and interrupts the current function until the
        /// measurement stops to run. During the execution of this measurement the whole
        /// test form is disabled to avoid any usage of it.
        /// Before starting the execution this function check if the measurement is executable.
        /// E.g. a formLine is set to be testing, every other measurment may not be executabled
        /// and return false. A reason for this may be that the engine is allready heated up
        /// to do the final measurement.
        /// </summary>
        /// <param name="timeout">Timout in milliseconds after that this method returns in any case.</param>
        /// <returns>True if measurement finishes successfully within the timeout and no overload etc. occurred, false in all other cases</returns>
        private bool ExecuteMeasurement(int timeout)
        {
            CheckExistance(this.mTestForm);

            // see if measurement is selected
            if (this.mTestForm.Application.SelectMeasurement(this.mTestForm, false))
            {
                // no test is running
                if (this.mBodeApp.Document.AutomationInterfaceRegisteredTest == this.mTestForm.TestID)
                {
                    return ExecuteMeasurementWithRunningEngine(timeout);
                }
                else if (this.mBodeApp.Document.AutomationInterfaceRegisteredTest == -1)
                {
                    return ExecuteMeasurementWithEngineStartup(timeout);
                }
                else
                {
                    Trace.WriteLine("AutoMeasurement: Cannot perform an execution for mesurement with ID = " + this.mTestForm.TestID + " because the engine is already connected to measurement with ID = " + this.mBodeApp.Document.AutomationInterfaceRegisteredTest);
                    return false;
                }
            }

            return false;
        }

        private bool ExecuteMeasurementWithRunningEngine(int timeout)
        {
            try
            {
                CheckExistance(this.mTestForm);
                
                // ok set automation back to default
                this.mErrorDuringTest = true;
                this.mResults = new ResultCollection();
                this.mOverloadValueCh1 = 0.0;
                this.mOverloadValueCh2 = 0.0;


                // This path needs an engine already started by WarmUpExecute; if no test is
                // running, nothing is attached and the method returns false because the error flag
                // is still true.
                if (this.mTestForm.Application.SelectMeasurement(this.mTestForm, false) && this.mTestForm.Application.TestRunning)
                {
                    bool isValid = IsExecutionAllowed();
                    Trace.WriteLine("AutoMeasurement.ExecuteMeasurementWithRunningEngine: Is Execution allowed = " + isValid);
                    if (!isValid)
                    {
                        return false;
                    }

                    // measurement is either a selective frequency measurement or a test itself. so just start it.
                    // use testing events for watchmen ...
                    this.mTestForm.Test.OnNewResultsEvent += new OnNewResultsDelegate(OnNewResults);
                    this.mTestForm.Test.OnCH1Overload += new OnOverloadDelegate(OnOverloadCH1);
                    this.mTestForm.Test.OnCH2Overload += new OnOverloadDelegate(OnOverloadCH2);
                    this.mTestForm.Test.OnTestError += new OnTestErrorDelegate(OnTestError);
                    this.mTestForm.Test.OnSingleMeasurementFinished += new OnSingleMeasurementFinishedDelegate(OnMeasurementFinished);

                    this.mErrorDuringTest = false;
                    this.mSignalMeasFinished.Reset();
                    this.mTestForm.Test.AwakeTest();

                    // wait for signaled end of measurement
                    if (!this.mSignalMeasFinished.WaitOne(timeout, false))
                    {
                        // do we run into the timeout?
                        this.mErrorDuringTest = true;
                    }
                    else
                    {
                        // read out the data we need
                        SyncResults(isValid);

                        if (!isValid)
                        {
                            this.mErrorDuringTest = true;
                        }
                    }

                    // remove the handles
                    this.mTestForm.Test.OnNewResultsEvent -= new OnNewResultsDelegate(OnNewResults);
                    this.mTestForm.Test.OnCH1Overload -= new OnOverloadDelegate(OnOverloadCH1);
                    this.mTestForm.Test.OnCH2Overload -= new OnOverloadDelegate(OnOverloadCH2);
                    this.mTestForm.Test.OnTestError -= new OnTestErrorDelegate(OnTestError);
                    this.mTestForm.Test.OnSingleMeasurementFinished -= new OnSingleMeasurementFinishedDelegate(OnMeasurementFinished);
                }

                // The engine is deliberately not stopped here; it stays registered to this
                // measurement until CoolDownExecute unregisters it, so several runs can reuse one
                // warmed-up engine.
                return !this.mErrorDuringTest;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                FinishExecution();
            }
        }

        private bool ExecuteMeasurementWithEngineStartup(int timeout)
        {
            try
            {
                Trace.WriteLine("=============== AutoMeasurement.ExecuteMeasurement Statistics =================================");
                Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: Document.TestForms.Count = " + this.mBodeApp.Document.TestForms.Count);
                if (this.mTestForm is Velteto.BodeAnalyzer.Measurement.Sweep.formSweep)
                {
                    Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: SweepTest.TestSettings.FrequencyCount = " + (this.mTestForm.Test.Settings as SweepSettings).FrequencyCount);
                    Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: SweepTest.TestSettings.StartFrequency = " + (this.mTestForm.Test.Settings as SweepSettings).StartFrequency);
                    Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: SweepTest.TestSettings.StopFrequency = " + (this.mTestForm.Test.Settings as SweepSettings).StopFrequency);
                    Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: SweepTest.TestSettings.ReceiverBandwidth = " + (this.mTestForm.Test.Settings as SweepSettings).ReceiverBandwidth);
                }
                Trace.WriteLine("===============================================================================================");
                Trace.WriteLine("AutoMeasurement.ExecuteMeasurement with timeout = " + timeout + ") started ....");
                CheckExistance(mTestForm);
                if (mTestForm.Application.SelectMeasurement(mTestForm, false))
                {
                    // measurement not running ?
                    if (!mTestForm.Application.TestRunning)
                    {
                        bool isValid = IsExecutionAllowed();
                        Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: Is Execution allowed = " + isValid);
                        if (!isValid)
                        {
                            return false;
                        }

                        // SetMin and UnsetMin are paired inside this method. An exception between
                        // them goes to the catch block and skips UnsetMin.
                        if (BodeHelper.AutomationInterfaceChangeTimerResolution)
                        {
                            SpeedingUpSleep.SetMin();
                        }

                        // ok set automation back to defaults
                        this.mErrorDuringTest = false;
                        this.mOverloadValueCh1 = 0.0;
                        this.mOverloadValueCh2 = 0.0;

                        // set test to single measurement: Test is used as part of automation
                        this.mTestForm.Test.SingleMeasurement = true;

                        // measurement is either a selective frequency measurement or a test itself. so just start it.
                        // use testing events for watchmen ...
                        this.mTestForm.Test.OnNewResultsEvent += new OnNewResultsDelegate(OnNewResults);
                        this.mTestForm.Test.OnCH1Overload += new OnOverloadDelegate(OnOverloadCH1);
                        this.mTestForm.Test.OnCH2Overload += new OnOverloadDelegate(OnOverloadCH2);
                        this.mTestForm.Test.OnTestError += new OnTestErrorDelegate(OnTestError);
                        this.mTestForm.Test.OnSingleMeasurementFinished += new OnSingleMeasurementFinishedDelegate(OnMeasurementFinished);

                        Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: Start testing ....");

                        // The event is reset before StartTesting, not after, because the finished
                        // signal may arrive before the wait begins; an AutoResetEvent that is
                        // already set lets WaitOne return at once, so a reset after starting could
                        // swallow that signal and force a full timeout.
                        this.mSignalMeasFinished.Reset();
                        mTestForm.Application.StartTesting(true);

                        // wait for signaled end of measurement
                        if (!this.mSignalMeasFinished.WaitOne(timeout, false))
                        {
                            // do we run into the timeout?
                            Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: ERROR 'Measurement timeout!'");
                            this.mErrorDuringTest = true;
                        }

                        Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: Stop testing");
                        mTestForm.Application.StopTesting(true);

                        // remove the handles
                        this.mTestForm.Test.OnNewResultsEvent -= new OnNewResultsDelegate(OnNewResults);
                        this.mTestForm.Test.OnCH1Overload -= new OnOverloadDelegate(OnOverloadCH1);
                        this.mTestForm.Test.OnCH2Overload -= new OnOverloadDelegate(OnOverloadCH2);
                        this.mTestForm.Test.OnTestError -= new OnTestErrorDelegate(OnTestError);
                        this.mTestForm.Test.OnSingleMeasurementFinished -= new OnSingleMeasurementFinishedDelegate(OnMeasurementFinished);

                        // read out the data we need
                        SyncResults(isValid);

                        if (!isValid)
                        {
                            this.mErrorDuringTest = true;
                        }

                        if (BodeHelper.AutomationInterfaceChangeTimerResolution)
                        {
                            SpeedingUpSleep.UnsetMin();
                        }

                        Trace.WriteLine("AutoMeasurement.ExecuteMeasurement finised. ErrorDuringTest = " + this.mErrorDuringTest);
                        return !this.mErrorDuringTest;
                    }
                    else
                    {
                        Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: ERROR 'Test is running'");
                    }
                }
                else
                {
                    Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: ERROR 'Measurement could not be selected'");
                }

                return false;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: ERROR 'I run into an exception: " + exc.Message + ";" + exc.StackTrace + "'");
                return false;
            }
            finally
            {
                FinishExecution();
            }

        }

        /// <summary>
        /// This property returns the settings wrapper for configuration of the
        /// current test settings. This is only valid for frequency sweep
        /// measurements. So we have to check here that this is a valid call and
        /// throw a corresponding error message if this is called in wrong measurement
        /// context.
        /// </summary>
        public IAutoFreqSweepSetting FrequencySweepSettings
        {
            get
            {
                CheckExistance(this.mTestForm);

                SelectMeasurement();

                // The sweep wrapper is served for any test whose settings derive from the base
                // sweep settings, including the external-coupler and adapter sweeps.
                if (!(this.mTestForm.Test.Settings is BMTestSettings))
                {
                    Exception exc = null;

                    // this is an exception ...
                    exc = new Exception("This property is only available for a frequency sweep test.");

                    // throw it
                    throw exc;
                }

                return this.mSweepSettings;
            }
        }

        /// <summary>
        /// This property returns the settings wrapper for configuration of the
        /// current test settings. This is only valid for single frequency
        /// measurements. So we have to check here that this is a valid call and
        /// throw a corresponding error message if this is called in wrong measurement
        /// context.
        /// </summary>
        public IAutoSingleFreqSetting SingleFrequencySettings
        {
            get
            {
                CheckExistance(this.mTestForm);

                SelectMeasurement();

                if (!(this.mTestForm.Test.Settings is BCTestSettings))
                {
                    Exception exc = null;

                    // this is an exception ...
                    exc = new Exception("This property is only available for a single frequency gain/phase or impedance test.");

                    // throw it
                    throw exc;
                }

                return this.mSingleFrequencySetting;
            }
        }

        /// <summary>
        /// This property returns the overload level of the current measurement
        /// of channel 1.
        /// </summary>
        public double OverloadLevelCH1
        {
            get
            {
                CheckExistance(this.mTestForm);

                return this.mOverloadValueCh1;
            }
        }

        /// <summary>
        /// This property returns the overload level of the current measurement
        /// of channel 2.
        /// </summary>
        public double OverloadLevelCH2
        {
            get
            {
                CheckExistance(this.mTestForm);

                return this.mOverloadValueCh2;
            }
        }

        /// <summary>
        /// This property returns the current used user calibration of this
        /// measurement or sets a new user calibration used for this
        /// measurement.
        /// </summary>
        public IAutoCalibration UserCalibration
        {
            get
            {
                CheckExistance(this.mTestForm);
                // The SelectMeasurement result is ignored here, unlike in SelectMeasurement().
                // SetAutoCalType still runs even if selection fails.
                this.mTestForm.Application.SelectMeasurement(this.mTestForm, false);

                // check if measurement is same as the already loaded one
                this.mTestForm.Application.Calibrator.SetAutoCalType(Velteto.BodeAnalyzer.BodeLibrary.Enumerations.CalibrationType.UserCalibration,
                                                                     this.mTestForm.Test.MeasType,
                                                                     this.mTestForm,
                                                                     (this.mTestForm.Test.Settings as Velteto.BodeAnalyzer.Measurement.BaseTestSettings).ConnectionSetupSwitch);

                return (IAutoCalibration)this.mTestForm.Application.Calibrator.AutomationObject;
            }
        }

        /// <summary>
        /// This property returns the current used probe calibration of this
        /// measurement or sets a new probe calibration used for this
        /// measurement.
        /// </summary>
        public IAutoCalibration ProbeCalibration
        {
            get 
            {
                CheckExistance(this.mTestForm);
                this.mTestForm.Application.SelectMeasurement(this.mTestForm, false);

                // check if measurement is same as the already loaded one
                this.mTestForm.Application.Calibrator.SetAutoCalType(   Velteto.BodeAnalyzer.BodeLibrary.Enumerations.CalibrationType.ProbeCalibration, 
                                                                        this.mTestForm.Test.MeasType, 
                                                                        this.mTestForm,
                                                                        (this.mTestForm.Test.Settings as Velteto.BodeAnalyzer.Measurement.BaseTestSettings).ConnectionSetupSwitch);

                return (IAutoCalibration)this.mTestForm.Application.Calibrator.AutomationObject;
            }
        }

        /// <summary>
        /// This property returns the current device setting of the measurement.
        /// </summary>
        public IAutoDeviceSettings DeviceSettings
        {
            get 
            {
                CheckExistance(this.mTestForm);
                CheckExistance(this.mTestForm.Test);

                // ensures that our measurement is selected
                this.mTestForm.Application.SelectMeasurement(this.mTestForm, false);

                return (IAutoDeviceSettings)this.mTestForm.Test.DeviceSettingsManager.AutomationObject;
            } 
        }

        /// <summary>
        /// This method finishes a measurement execution by switching of the
        /// source.
        /// </summary>
        private void FinishExecution()
        {
            Trace.WriteLine("Switching off the source after finishing the measurement.");
            // FinishExecution runs in every finally block, including after the engine is left
            // running for a warm-up. The form may already be detached, so it is checked for null.
            // A negative DeviceID means no device is selected, so there is no source to switch
            // off.
            if ((this.mTestForm != null) && (this.mTestForm.Application.Document.SelectedDevice.DeviceID >= 0))
            {
                (this.mTestForm.Application.Document.SelectedDevice.AutomationObject as IAutoBodeDevice).SwitchSourceOff();
            }
        }

        /// <summary>
        /// Keeps the highest overload value seen in this run, since it is reset to 0.0 at every
        /// start. A value above 1 marks the run as failed, while values up to 1 are only recorded.
        /// For example events of 0.4, 1.2 and 0.8 leave 1.2 stored and the run failed.
        /// </summary>
        private void OnOverloadCH1(double overloadValue)
        {
            mOverloadValueCh1 = Math.Max(overloadValue, mOverloadValueCh1);

            // The limit is strictly greater than 1, so a value of exactly 1.0 still counts as a
            // pass.
            if (mOverloadValueCh1 > 1)
            {
                Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: ERROR 'I run into an overload in Channel 1' (" + mOverloadValueCh1 + ")");
                this.mErrorDuringTest = true;
            }
        }

        /// <summary>
        /// Same rule as channel 1: the maximum is kept and any value above 1 fails the run.
        /// </summary>
        private void OnOverloadCH2(double overloadValue)
        {
            mOverloadValueCh2 = Math.Max(overloadValue, mOverloadValueCh2);

            if (mOverloadValueCh2 > 1)
            {
                Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: ERROR 'I run into an overload in Channel 2' (" + mOverloadValueCh2 + ")");
                this.mErrorDuringTest = true;
            }
        }

        /// <summary>
        /// Raised by the test on failure. It cools the engine down with the hard variant, so the
        /// registration becomes Int32.MinValue rather than -1, then wakes the waiting Execute call.
        /// Because the registration is then neither -1 nor any test ID, IsReadyExecute returns
        /// false and later executions are refused until a normal CoolDownExecute resets it to -1.
        /// </summary>
        private void OnTestError()
        {
            // unregister the Engine
            CoolDownExecute(true);

            Trace.WriteLine("AutoMeasurement.ExecuteMeasurement: ERROR 'I run into a TEST ERROR'");
            this.mErrorDuringTest = true;
            this.mSignalMeasFinished.Set();
        }

        private void OnNewResults(object obj)
        {
            this.mTestForm.Application.CallOnNewResultsFromRunningTest(obj);
        }

        /// <summary>
        /// This is a callbackmethod that is invoked on a new data event by the
        /// Bode Analyzer Suite application and the runnig measurement.
        /// It forwards the new data and signals that the measurement is finished.
        /// </summary>
        private void OnNewResultsWithSignallingFinished(object obj)
        {
            // Forwards the data and also ends the wait. It is not attached by any Execute path,
            // which use OnMeasurementFinished to signal the end instead.
            OnNewResults(obj);
            this.mSignalMeasFinished.Set();
        }

        private void OnMeasurementFinished()
        {
            this.mSignalMeasFinished.Set();
        }

        private void SelectMeasurement()
        {
            CheckExistance(this.mTestForm);

            // Every settings getter selects the measurement first, so the wrappers always read the
            // settings of the form shown.
            if (!this.mTestForm.Application.SelectMeasurement(this.mTestForm, false))
            {
                // oops .... this should not be happen .....
                // but we do not know what we are working with benn scripted only
                // this means if somebody translates some measurements during the
                // misrun, this may happen ....
                throw new Exception("Initialization Error. Could not select measurement.");
            }
        }

        /// <summary>
        /// Checks to see if it is reasonable to execute the given measurement.
        /// Currently it is only checked fo external coupling measurements 
        /// whether a user calibration is loaded or not
        /// </summary>
        /// <returns>True if execution seems reasonable, false in all other cases</returns>
        private bool IsExecutionAllowed()
        {
            // External-coupler and impedance-adapter sweeps are refused unless an impedance
            // calibration is in use in either the probe or the user calibration data. All other
            // tests are always allowed.
            bool isValid = false;
            if (this.mTestForm.Test is Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler ||
                this.mTestForm.Test is Velteto.BodeAnalyzer.Measurement.SweepImpAdapters.SweepImpAdaptersTest)
            {
                bool useProbeCal = this.mTestForm.Application.Calibrator.Document.CurrentProbeCalData.UseImpedanceCalibration;
                bool useUserCal = this.mTestForm.Application.Calibrator.Document.CurrentUserCalData.UseImpedanceCalibration;
                if (useUserCal || useProbeCal)
                {
                    isValid = true;
                }
            }
            else
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// The old collection is cleared in place when one exists, so a caller holding the earlier
        /// Results reference sees the new data. The Execute paths, however, replace mResults before
        /// this is called.
        /// </summary>
        private void SyncResults(bool isValid)
        {
            if (this.mResults == null)
            {
                this.mResults = new ResultCollection();
            }
            else
            {
                this.mResults.Clear();
            }

            // When execution was not allowed, the collection is still cleared, so Results reports
            // empty rather than data from an earlier run.
            if (isValid)
            {
                if (this.mTestForm.Test is SingleFreqTest)
                {
                    this.mResults.Add(new HelperComplex.ComplexDBTg(((this.mTestForm.Test.Results as SingleFreqTest.TestResults).Measurement)), (this.mTestForm.Test.Settings as SingleFreqTest.TestSettings).SourceFrequency, this.mResults.NullDataValue);
                }

                if (this.mTestForm.Test is ImpedanceTest)
                {
                    double freq = (this.mTestForm.Test.Settings as ImpedanceTest.TestSettings).SourceFrequency;

                    double real = (this.mTestForm.Test.Results as ImpedanceTest.TestResults).AutoResultForSelection.Real;
                    double imag = (this.mTestForm.Test.Results as ImpedanceTest.TestResults).AutoResultForSelection.Imag;
                    string unit = (this.mTestForm.Test.Results as ImpedanceTest.TestResults).AutoResultForSelection.Unit;
                    HelperComplex.ComplexDBTg result = new HelperComplex.ComplexDBTg(real, imag);
                    ((HelperComplex.ComplexUI)result).Unit = unit;
                    // The frequency is attached to the result only for impedance and admittance.
                    // Other impedance result types keep the frequency that the ComplexDBTg
                    // constructor set.
                    if (((this.mTestForm.Test.Results as ImpedanceTest.TestResults).AutoSelectedImpType == Velteto.BodeAnalyzer.Measurement.Impedance.ImpedanceTest.TestResults.ImpType.Impedance) || ((this.mTestForm.Test.Results as ImpedanceTest.TestResults).AutoSelectedImpType == Velteto.BodeAnalyzer.Measurement.Impedance.ImpedanceTest.TestResults.ImpType.Admittance))
                    {
                        result.f = freq;
                    }

                    Velteto.BodeAnalyzer.Measurement.Impedance.ImpedanceTest.TestResults.ImpType impType = (this.mTestForm.Test.Results as ImpedanceTest.TestResults).AutoSelectedImpType;
                    AddResults(impType, result, (this.mTestForm.Test.Settings as ImpedanceTest.TestSettings).SourceFrequency);
                }

                if (this.mTestForm.Test is SweepTest)
                {
                    IMeasurementCollection measList = (this.mTestForm.Test.Results as Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest.TestResults).Trace[0].CurrentCollection;
                    double[] freqList = (this.mTestForm.Test.Settings as SweepTest.TestSettings).Frequencies;
                    Velteto.BodeAnalyzer.Measurement.BaseTest.MeasurementMode measMode = (this.mTestForm.Test.Results as Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest.TestResults).Trace[0].MeasurementMode;
                    // Iterates over the measured count, not the frequency count. This assumes the
                    // frequency array has at least as many entries as there are measurements;
                    // freqList[count] throws otherwise.
                    for (int count = 0; count < measList.Count; count++)
                    {
                        AddResults(measMode, measList[count, 0], freqList[count]);
                    }
                }

                if (this.mTestForm.Test is SweepTestExternalCoupler)
                {
                    IMeasurementCollection measList = (this.mTestForm.Test.Results as Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest.TestResults).Trace[0].CurrentCollection;
                    double[] freqList = (this.mTestForm.Test.Settings as SweepTestExternalCoupler.TestSettings).Frequencies;
                    Velteto.BodeAnalyzer.Measurement.BaseTest.MeasurementMode measMode = (this.mTestForm.Test.Results as Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest.TestResults).Trace[0].MeasurementMode;
                    for (int count = 0; count < measList.Count; count++)
                    {
                        AddResults(measMode, measList[count, 0], freqList[count]);
                    }
                }

                if (this.mTestForm.Test is Velteto.BodeAnalyzer.Measurement.SweepImpAdapters.SweepImpAdaptersTest)
                {
                    IMeasurementCollection measList = (this.mTestForm.Test.Results as Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest.TestResults).Trace[0].CurrentCollection;
                    double[] freqList = (this.mTestForm.Test.Settings as SweepImpAdaptersTest.TestSettings).Frequencies;
                    Velteto.BodeAnalyzer.Measurement.BaseTest.MeasurementMode measMode = (this.mTestForm.Test.Results as Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest.TestResults).Trace[0].MeasurementMode;
                    for (int count = 0; count < measList.Count; count++)
                    {
                        AddResults(measMode, measList[count, 0], freqList[count]);
                    }
                }
            }
        }

        private void AddResults(Velteto.BodeAnalyzer.Measurement.BaseTest.MeasurementMode measMode, HelperComplex.ComplexDBTg result, double frequency)
        {
            if (measMode == Velteto.BodeAnalyzer.Measurement.BaseTest.MeasurementMode.Impedance)
            {
                this.mResults.Add(new HelperComplex.ComplexAIImpedance(result), frequency, this.mResults.NullDataValue);
            }
            else if (Velteto.BodeAnalyzer.Measurement.BaseTest.MeasurementMode.Admittance == measMode)
            {
                this.mResults.Add(new HelperComplex.ComplexAIAdmittance(result), frequency, this.mResults.NullDataValue);
            }
            else
            {
                this.mResults.Add(new HelperComplex.ComplexDBTg(result), frequency, this.mResults.NullDataValue);
            }
        }

        private void AddResults(Velteto.BodeAnalyzer.Measurement.Impedance.ImpedanceTest.TestResults.ImpType impType, HelperComplex.ComplexDBTg result, double frequency)
        {
            if (ImpedanceTest.TestResults.ImpType.Impedance == impType)
            {
                this.mResults.Add(new HelperComplex.ComplexAIImpedance(result), frequency, this.mResults.NullDataValue);
            }
            else if (ImpedanceTest.TestResults.ImpType.Admittance == impType)
            {
                this.mResults.Add(new HelperComplex.ComplexAIAdmittance(result), frequency, this.mResults.NullDataValue);
            }
            else
            {
                this.mResults.Add(new HelperComplex.ComplexDBTg(result), frequency, this.mResults.NullDataValue);
            }
        }

    }
}
