using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Automation;
using System;
using System.Collections;

namespace Velteto.BodeAnalyzer
{
    /// <summary>
    /// Collection of all measurements in the Measurement list
    /// </summary>
    public class BaseTestFormCollection : CollectionBase, IAutomatedObject
    {
        private IAutomationObject mAutomationTests;

        private BodeApplication mApp;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="app">Reference to the application object.</param>
        public BaseTestFormCollection(BodeApplication app)
        {
            this.mApp = app;
        }
        
        /// <summary>
        /// Reference to the application object.
        /// </summary>
        public BodeApplication Application
        {
            get
            {
                return this.mApp;
            }
        }

        /// <summary>
        /// Indexed property.
        /// </summary>
        /// <param name="Index">Index</param>
        /// <returns>Measurement form</returns>
        public BaseTestForm  this[int Index]
        {
            set
            {
                 // Writing past the end pads the list with empty forms first. Setting index 5 on a
                 // 2-item list adds forms at 2..5, then replaces index 5.
                 if (this.List.Count <= Index)
                 {
                     //automatically fill list if the index is to high
                     for( int i=this.Count; i<=Index; i++)
                     {
                         List.Add(new BaseTestForm());
                     }
                 }
                 this.List[Index] = value ;
            }
            get
            {
                return (BaseTestForm) this.List[Index] ;
            }
        }

        /// <summary>
        /// Add a measurement to the list
        /// </summary>
        /// <param name="testform">Measurement form</param>
        public void Add(BaseTestForm testform)
        {
            // A form is only added when the application has a document with calibration data.
            // Otherwise the call returns without adding anything.
            if(mApp!=null && mApp.Document!=null && mApp.Document.CalibrationData != null)
            {
                if(testform.Test != null )
                {
                    // A test whose Settings is null is not added.
                    if(testform.Test.Settings != null)
                    {
                        ((ITestSettings)(testform.Test.Settings)).UpdatePropertiesMinMax(mApp.Document.CalibrationData);
                        ((BaseTest)(testform.Test)).UpdateNewDeviceReferences();
                        ((BaseTest)(testform.Test)).UserCalibration.ResetGainState();
                        ((BaseTest)(testform.Test)).UserCalibration.ResetImpedanceState();
                        ((BaseTest)(testform.Test)).ProbeCalibration.ResetGainState();
                        ((BaseTest)(testform.Test)).ProbeCalibration.ResetImpedanceState();
                        // The form is added only after its property limits are refit to the
                        // current calibration and its user and probe calibration states are reset.
                        List.Add(testform);
                        return;
                    }
                }
                else
                {
                    List.Add(testform);
                    return;
                }
            }


        }


        /// <summary>
        /// Search if a Test of a specific type exists
        /// </summary>
        /// <param name="t">Test type</param>
        /// <returns>Test index</returns>
        public int SearchTest(Type t)
        {
            int result = -1;
            if (this != null && this.Count > 0)
            {
                for (int i = 0; i < this.Count; i++)
                {   
                    // This compares the form's exact type, not its test's, so subclasses of t do
                    // not match. The first match wins.
                    if (this[i].GetType() == t)
                    {
                        return i; 
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Count Measurements of Form
        /// </summary>
        /// <param name="t">Test type</param>
        /// <returns>Count number</returns>
        public int CountTests(Type t)
        {

            int result = 0;
            if (this != null && this.Count > 0)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    // Unlike SearchTest, this compares the type of the form's Test.
                    if (this[i].Test.GetType() == t)
                    {
                        result += 1;    
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Search if a a presence of a specific Impedance Test exists
        /// </summary>
        /// <param name="impType">Test type</param>
        /// <returns>Test index</returns>
        public int SearchTestImpedance(Measurement.Impedance.ImpedanceTest.TestResults.ImpType impType)
        {
            int result = -1;
            try
            {
                if (this != null && this.Count > 0)
                {
                    for (int i = 0; i < this.Count; i++)
                    {
                        // Only forms whose exact type is formImpedance are checked. The first one
                        // whose auto-selected impedance type matches is returned.
                        if (this[i].GetType() == typeof(Measurement.Impedance.formImpedance))
                        {
                            if (((Measurement.Impedance.ImpedanceTest.TestResults)(this[i].Test.Results)).AutoSelectedImpType == impType )
                            {
                                result = i;
                                return result;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure while checking, such as a results object of another type, reports
                // "not found".
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Remove a measurement from the list
        /// </summary>
        /// <param name="testform">Mesaurement object</param>
        public void Remove(BaseTestForm testform)
        {
            // The form's automation wrapper is released before the form leaves the list.
            testform.DetachAutomation();
            List.Remove(testform);
        }

        /// <summary>
        /// Get index of a searched item
        /// </summary>
        /// <param name="item">Element of the list (BaseTestForm)</param>
        /// <returns>Index</returns>
        public int IndexOf(Object item)
        {
            return List.IndexOf(item);
        }

        /// <summary>
        /// Search if an item exists in the list
        /// </summary>
        /// <param name="item">Element of the list (BaseTestForm)</param>
        /// <returns>True False</returns>
        public bool Contains(Object item)
        {
            return List.Contains(item);
        }

        /// <summary>
        /// Clear the list
        /// </summary>
        public new void Clear()
        {
            // Each form's automation is released before the list is emptied.
            foreach (BaseTestForm t in this)
            {
                t.DetachAutomation();
            }
            base.Clear();
            // The selection is reset to -1 because no tests are left to select.
            mApp.Document.SelectedTestIdx = -1;
        }

        #region IAutomatedObject Members

        public IAutomationObject AutomationObject
        {
            get 
            {
                // The wrapper is created on first access and then reused until DetachAutomation.
                if (this.mAutomationTests == null)
                {
                    this.mAutomationTests = new MeasurementCollection(this);
                }
                return this.mAutomationTests;
            }
        }

        public void DetachAutomation()
        {
            if (this.mAutomationTests != null)
            {
                // Dropping the cached wrapper makes the next AutomationObject access build a new
                // one.
                this.mAutomationTests.Detach();
                this.mAutomationTests = null;
            }
            // Automation of the contained forms is released as well.
            foreach (BaseTestForm t in this)
            {
                t.DetachAutomation();
            }
        }

        #endregion
    }
}
