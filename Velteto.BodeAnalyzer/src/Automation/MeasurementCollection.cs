using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Measurement.Impedance;
using Velteto.BodeAnalyzer.Device.Setup;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// The object that contains a number of measurements of type <see cref="ISweepMeasurement"/> and
    /// <see cref="ISingleFreqMeasurement"/>.
    /// The measurements can be accessed either directly with its index or by iterating over the whole 
    /// collection with a foreach loop.
    /// Even though the object can holds an unlimited number of measurements, it has a default limit of 20
    /// measurements.
    /// This limit can be overruled with the <see cref="MaxMeasurements"/> property.
    /// </summary>
    [Guid("D7238D5E-8A65-4403-BCE6-CDD85E8716BA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class MeasurementCollection : AutoBase, IAutoMeasurements, IAutomationObject
    {
        #region Members

        /// <summary>
        /// The standard maximal number of measurements a <see cref="IAutoMeasurements"/> object can contain
        /// at once.
        /// </summary>
        private const int MaxMeasurementsDefault = 20;

        private List<string> mTestList = new List<string>();
        private BaseTestFormCollection mTests;
        private int mMaxMeasurements;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of the class that takes in a parameter the collection of the tests. This constructor
        /// is never called by any user, but only by the <see cref="Analyzer"/> object when it creates the
        /// <see cref="MeasurementCollection"/> property.
        /// </summary>
        /// <param name="testColl">
        /// <see cref="BaseTestFormCollection"/> tab pages containing all the measurements in the form.
        /// </param>
        public MeasurementCollection(BaseTestFormCollection testColl)
            : base()
        {
            this.mTests = testColl;
            // Every new collection starts with the default limit of 20 until MaxMeasurements is
            // set.
            this.mMaxMeasurements = MaxMeasurementsDefault;
        }
        #endregion

        #region IAutomationObject Members

        /// <summary>
        /// Returns a reference to the underlying <see cref="BaseTestFormCollection"/> object.
        /// </summary>
        public IAutomatedObject AutomatedObject
        {
            get { return this.mTests; }
        }

        /// <summary>
        /// Releases the reference to the underlying object. This function is called if the
        /// <see cref="Analyzer"/> object or the main form closes and sets the reference to the underlying
        /// object to null.
        /// </summary>
        public void Detach()
        {
            // After detaching, every member that calls CheckExistance works on a null collection.
            mTests = null;
        }
        #endregion

        #region IAutoMeasurements interface implementation
        /// <summary>
        /// This function gets the  <see cref="IAutoMeasurement"/> object with the given index, including
        /// its automation interface.
        /// </summary>
        /// <param name="Index">
        /// The index of the measurement object that should retrieved.
        /// </param>
        /// <returns>
        /// The <see cref="IAutoMeasurement"/> with the measurement object underneath.
        /// </returns>
        public IAutoMeasurement this[int Index]
        {
            get
            {
                // Every public member begins with this check on the form collection, since it
                // becomes null after Detach.
                CheckExistance(this.mTests);
                // Script indices are 1-based while the underlying collection is 0-based, so index
                // 1 reads the first measurement; index 0 or Count+1 falls outside the collection.
                BaseTestForm bf = this.mTests[Index - 1];
                if (bf == null) return null;
                return (IAutoMeasurement)bf.AutomationObject;
            }
        }

        /// <summary>
        /// The function belonging to the foreach loop.
        /// </summary>
        /// <returns>
        /// The function returns an enumerator over the  <see cref="IAutoMeasurement"/> objects.
        /// </returns>
        public IEnumerator GetEnumerator()
        {
            CheckExistance(mTests);
            return new AutomationEnumerator(this.mTests.GetEnumerator());
        }

        /// <summary>
        /// This function returns the index of a  <see cref="IAutoMeasurement"/> object.
        /// </summary>
        /// <param name="item">
        /// The measurement whose index should be returned.
        /// </param>
        /// <returns>
        /// Index of the measurement.
        /// </returns>
        public int IndexOf(object item)
        {
            CheckExistance(mTests);
            // The item must implement IAutomationObject; any other object makes this cast throw
            // instead of returning 0.
            IAutomatedObject innerObject = ((IAutomationObject)item).AutomatedObject;
            // Shifts the 0-based position back to the 1-based numbering used by the indexer, so a
            // measurement that is not found yields 0 rather than -1.
            return mTests.IndexOf(innerObject) + 1;
        }

        /// <summary>
        /// This function checks whether a  <see cref="IAutoMeasurement"/> object exists.
        /// </summary>
        /// <param name="item">
        /// The measurement that should be checked for existence.
        /// </param>
        /// <returns>
        /// boolean whether the measurement exists or not.
        /// </returns>
        public bool Contains(object item)
        {
            CheckExistance(mTests);
            // Comparison is made on the wrapped object, so two different automation wrappers over
            // the same measurement count as the same item.
            IAutomatedObject innerObject = ((IAutomationObject)item).AutomatedObject;
            return mTests.Contains(innerObject);
        }

        /// <summary>
        /// This property returns the number of measurements in the measurement collection.
        /// </summary>
        public int Count
        {
            get
            {
                CheckExistance(mTests);
                return mTests.Count;
            }
        }

        /// <summary>
        /// This function removes all measurements from the measurement collection.
        /// </summary>
        public void Clear()
        {
            CheckExistance(mTests);
            // Running measurements are stopped before the collection is emptied, so no test keeps
            // working on a form that has already been removed.
            for (int i = 0; i < mTests.Count; i++)
            {
                ITest test = mTests[i].Test;
                if (test != null && test.Running)
                {
                    test.StopTest(true);
                }
            }

            // Both lists are cleared together so the next added measurement starts from an empty
            // type list, matching an empty collection.
            mTests.Clear();
            mTestList.Clear();
        }

        /// <summary>
        /// This function Adds a new single frequency measurement of type  <see cref="ISingleFreqMeasurement"/>
        /// to the measurement collection openedTestPlan.
        /// Using this method allows to add one of the following modes of measurement:
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// Gain Measurement: Measures the ratio of the output signal <c>V<sub>out</sub></c> and the input
        /// signal <c>V<sub>in</sub>, g = 20 log |V<sub>out</sub>/V<sub>in</sub>|</c>
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// Impedance Measurement: Measures the impedance <c>|Z| = |V<sub>DUT</sub> / I<sub>DUT</sub>|</c> of
        /// an Device-Under-Test. <c>V<sub>DUT</sub></c> is the voltage across the DUT and
        /// <c>I<sub>DUT</sub></c> is the current through it.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// Admittance Measurement: Measures the admittance <c>|Ad| = |I<sub>DUT</sub> /
        /// V<sub>DUT</sub>|</c> of an Device-Under-Test.
        /// <c>V<sub>DUT</sub></c> is the voltage across the DUT and <c>I<sub>DUT</sub></c> is the current
        /// through it.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// Reflection Measurement: Measures the reflection  <c>|Re| = |V<sub>DUT</sub> - V<sub>ref</sub>| /
        /// (V<sub>DUT</sub> + V<sub>ref</sub>)</c> of an Device-Under-Test.
        /// <c>V<sub>DUT</sub></c> is the voltage across the DUT and <c>V<sub>ref</sub></c> is the voltage
        /// across the 50 Ohm reference resistor which is in series with the DUT.
        /// </description>
        /// </item>
        /// </list>
        /// </summary>
        /// <param name="measMode">
        /// This parameter takes one value of the <see cref="BaseTest.MeasurementMode"/> enumeration and
        /// specifies which mode the device should operate in the measurement.
        /// </param>
        /// <returns>
        /// The  <see cref="IAutoMeasurement"/> object handle.
        /// </returns>
        IAutoMeasurement IAutoMeasurements.AddSingleFrequencyMeasurement
            (BaseTest.MeasurementMode measMode)
        {
            CheckExistance(mTests);
            try
            {
                // The limit is checked before anything is created: at the limit the caller
                // receives null rather than an exception. With the default limit of 20, the 21st
                // add returns null.
                if (mTests != null && mTests.Count >= mMaxMeasurements) return null;

                switch (measMode)
                {
                    case BaseTest.MeasurementMode.Gain:
                        // The type name is appended before the factory call, which receives the
                        // whole list together with the current count.
                        mTestList.Add("SingleFreqTest");
                        // mTests.Count is read before the new form is added, so the first
                        // measurement gets 0, the second 1, and so on.
                        BaseTestForm testForm = TestFormFactory.Get(mTests.Count, mTestList, mTests.Application);
                        testForm.InitFormAutomation();
                        // Limits are refreshed from the current calibration data before the form
                        // joins the collection, so a script never sees unadjusted ranges.
                        (testForm.Test.Settings as ITestSettings).UpdatePropertiesMinMax(mTests.Application.Document.CalibrationData);
                        mTests.Add(testForm);
                        return (IAutoMeasurement)testForm.AutomationObject;

                    case BaseTest.MeasurementMode.Impedance:
                        // Impedance, admittance and reflection share one test type; only the
                        // result type selected below tells them apart.
                        mTestList.Add("ImpedanceTest");
                        testForm = TestFormFactory.Get(mTests.Count, mTestList, mTests.Application);
                        testForm.InitFormAutomation();
                        (testForm.Test.Settings as ITestSettings).UpdatePropertiesMinMax(mTests.Application.Document.CalibrationData);
                        (testForm.Test.Results as ImpedanceTest.TestResults).AutoSelectedImpType = ImpedanceTest.TestResults.ImpType.Impedance;
                        mTests.Add(testForm);
                        return (IAutoMeasurement)testForm.AutomationObject;

                    case BaseTest.MeasurementMode.Admittance:
                        mTestList.Add("ImpedanceTest");
                        testForm = TestFormFactory.Get(mTests.Count, mTestList, mTests.Application);
                        testForm.InitFormAutomation();
                        (testForm.Test.Settings as ITestSettings).UpdatePropertiesMinMax(mTests.Application.Document.CalibrationData);
                        (testForm.Test.Results as ImpedanceTest.TestResults).AutoSelectedImpType = ImpedanceTest.TestResults.ImpType.Admittance;
                        mTests.Add(testForm);
                        return (IAutoMeasurement)testForm.AutomationObject;

                    case BaseTest.MeasurementMode.Reflection:
                        mTestList.Add("ImpedanceTest");
                        testForm = TestFormFactory.Get(mTests.Count, mTestList, mTests.Application);
                        testForm.InitFormAutomation();
                        (testForm.Test.Settings as ITestSettings).UpdatePropertiesMinMax(mTests.Application.Document.CalibrationData);
                        (testForm.Test.Results as ImpedanceTest.TestResults).AutoSelectedImpType = ImpedanceTest.TestResults.ImpType.Reflection;
                        mTests.Add(testForm);
                        return (IAutoMeasurement)testForm.AutomationObject;

                    default:
                        // Any mode other than the four handled ones is rejected without adding to
                        // the collection.
                        Exception ex = new Exception("The measurement mode parameter is not valid.");
                        throw ex;
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// This function Adds a new frequency sweep measurement of type
        /// <see cref="ISweepMeasurement"/> to the measurement collection openedTestPlan.
        /// </summary>
        /// <returns>
        /// The <see cref="IAutoMeasurement"/> object handle.
        /// </returns>
        IAutoMeasurement IAutoMeasurements.AddFrequencySweepMeasurement()
        {
            CheckExistance(mTests);
            if (mTests != null && mTests.Count >= mMaxMeasurements) return null;
            // Sweeps need a selected device, unlike the single-frequency path which has no such
            // check; the test happens before the type name is recorded, so a refused call leaves
            // mTestList unchanged.
            if (!mTests.Application.IsOnline)
            {
                Exception e = new Exception("You have to select a device before you can add a measurement.");
                throw e;
            }

            // Unlike the single-frequency modes, a sweep also updates its frequencies, selects
            // gain as its only display and loads calibration and correction factors before it is
            // added.
            mTestList.Add("SweepTest");
            BaseTestForm testForm = TestFormFactory.Get(mTests.Count, mTestList, mTests.Application);
            testForm.InitFormAutomation();
            (testForm.Test.Settings as ITestSettings).UpdatePropertiesMinMax(mTests.Application.Document.CalibrationData);
            (testForm.Test.Settings as SweepTest.TestSettings).UpdateFrequencies();
            (testForm as formSweep).SelectGainOnly();
            (testForm.Test as SweepTest).UpdateCalibrationAndCorrectionFactors();
            mTests.Add(testForm);
            return (IAutoMeasurement)testForm.AutomationObject;
        }

        /// <summary>
        /// This function Adds a new frequency sweep measurement of type
        /// <see cref="ISweepMeasurement"/> to the measurement collection openedTestPlan.
        /// </summary>
        /// <returns>
        /// The <see cref="IAutoMeasurement"/> object handle.
        /// </returns>
        IAutoMeasurement IAutoMeasurements.AddFrequencySweepExtCouplerMeasurement()
        {
            CheckExistance(mTests);
            if (mTests != null && mTests.Count >= mMaxMeasurements) return null;
            if (!mTests.Application.IsOnline)
            {
                Exception e = new Exception("You have to select a device before you can add a measurement.");
                throw e;
            }

            // The external-coupler sweep follows the same order as the plain sweep but shows
            // reflection only.
            mTestList.Add("SweepTestExternalCoupler");
            BaseTestForm testForm = TestFormFactory.Get(mTests.Count, mTestList, mTests.Application);
            testForm.InitFormAutomation();
            (testForm.Test.Settings as ITestSettings).UpdatePropertiesMinMax(mTests.Application.Document.CalibrationData);
            (testForm.Test.Settings as BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler.TestSettings).UpdateFrequencies();
            (testForm as BodeAnalyzer.Measurement.SweepExternalCoupler.formSweepExternalCoupler).SelectReflectionOnly();
            (testForm.Test as BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler).UpdateCalibrationAndCorrectionFactors();
            mTests.Add(testForm);
            return (IAutoMeasurement)testForm.AutomationObject;
        }

        
        /// <summary>
        /// This function Adds a new frequency sweep measurement for impedance adapters of type
        /// <see cref="ISweepMeasurement"/> to the measurement collection openedTestPlan.
        /// </summary>
        /// <returns>
        /// The <see cref="IAutoMeasurement"/> object handle.
        /// </returns>
        IAutoMeasurement IAutoMeasurements.AddFrequencySweepImpAdapterMeasurement()
        {
            CheckExistance(mTests);
            if (mTests != null && mTests.Count >= mMaxMeasurements) return null;
            if (!mTests.Application.IsOnline)
            {
                Exception e = new Exception("You have to select a device before you can add a measurement.");
                throw e;
            }

            // The impedance-adapter sweep fixes its connection setup to SMD components before the
            // frequencies are computed, then shows reflection only.
            mTestList.Add("SweepImpAdaptersTest");
            BaseTestForm testForm = TestFormFactory.Get(mTests.Count, mTestList, mTests.Application);
            testForm.InitFormAutomation();
            (testForm.Test.Settings as ITestSettings).UpdatePropertiesMinMax(mTests.Application.Document.CalibrationData);
            (testForm.Test.Settings as BaseTestSettings).ConnectionSetupSwitch = ConnectionSetup.SMDComponents;
            (testForm.Test.Settings as BodeAnalyzer.Measurement.SweepImpAdapters.SweepImpAdaptersTest.TestSettings).UpdateFrequencies();
            (testForm as BodeAnalyzer.Measurement.SweepImpedanceAdapter.formSweepImpedanceAdapters).SelectReflectionOnly();
            (testForm.Test as BodeAnalyzer.Measurement.SweepImpAdapters.SweepImpAdaptersTest).UpdateCalibrationAndCorrectionFactors();
            mTests.Add(testForm);
            return (IAutoMeasurement)testForm.AutomationObject;
        }
        #endregion

        /// <summary>
        /// Gets / sets the maximal number of measurements the
        /// <see cref="Velteto.BodeAnalyzer.Automation.Definition.Collection.IAutoMeasurements"/> object can
        /// contain at once.
        /// </summary>
        public int MaxMeasurements
        {
            get { return this.mMaxMeasurements; }
            // The value is stored as given. Lowering it below the current count does not remove
            // measurements; it only makes further adds return null until measurements are cleared.
            set { this.mMaxMeasurements = value; }
        }

        /// <summary>
        /// Sets the number of measurements in the form collection back to its standard limit, which is
        /// <see cref="MaxMeasurementsDefault"/>.
        /// </summary>
        /// <returns>
        /// The new <see cref="MaxMeasurements"/> limit.
        /// </returns>
        public int SetMaxMeasurementsToDefault()
        {
            // Restores the limit of 20 and returns it, so a caller can read the active limit in
            // the same call.
            this.mMaxMeasurements = MaxMeasurementsDefault;
            return mMaxMeasurements;
        }
    }
}
