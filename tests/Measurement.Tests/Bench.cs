using System;
using System.IO;
using System.Threading;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Impedance;
using Velteto.BodeAnalyzer.Measurement.SingleFrequency;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler;
using Velteto.BodeAnalyzer.Measurement.SweepImpedanceAdapter;
using Xunit;

namespace Measurement.Tests
{
    /// <summary>
    /// One program connected to the simulated Bode 100, as an automation client starts it: the
    /// default configuration, device scan, firmware, EEPROM and internal calibration. The loader
    /// hands a device to one application per process, so every test shares this one.
    /// </summary>
    public static class Bench
    {
        private static BodeApplication sApp;
        private static readonly object sLock = new object();

        public static BodeApplication App
        {
            get
            {
                lock (sLock)
                {
                    if (sApp == null)
                    {
                        BodeApplication app = new BodeApplication();
                        app.ScanAndSelectFirstDevice();
                        app.InitDevice(false, null);
                        Assert.True(app.IsOnline, "the simulated device did not come online");
                        // the five measurements of the main window, made as the document's form
                        // factory makes them for an automation client
                        BaseTestForm[] forms =
                        {
                            new formSingleFrequency(0, app), new formImpedance(1, app), new formSweep(2, app),
                            new formSweepExternalCoupler(3, app), new formSweepImpedanceAdapters(4, app)
                        };
                        foreach (BaseTestForm form in forms)
                        {
                            form.InitFormAutomation();
                            ((ITestSettings)form.Test.Settings).UpdatePropertiesMinMax(app.Document.CalibrationData);
                            if (form.Test.Settings is BaseSweepTest.BaseSweepTestSettings)
                                ((BaseSweepTest.BaseSweepTestSettings)form.Test.Settings).UpdateFrequencies();
                            app.Document.TestForms.Add(form);
                        }
                        sApp = app;
                    }
                    return sApp;
                }
            }
        }

        public static BaseTest Select(MeasurementType type)
        {
            Assert.True(App.SelectMeasurement((int)type, true));
            return (BaseTest)App.Document.SelectedTest;
        }

        /// <summary>Runs one single measurement of the selected test to its end.</summary>
        public static void MeasureOnce(BaseTest test, int timeoutMs = 40000)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            OnSingleMeasurementFinishedDelegate handler = () => done.Set();
            // the results go back into the test as the main window hands them over
            OnNewResultsDelegate results = r => App.CallOnNewResultsFromRunningTest(r);
            test.OnSingleMeasurementFinished += handler;
            test.OnNewResultsEvent += results;
            try
            {
                test.SingleMeasurement = true;
                App.StartTesting(true);
                Assert.True(done.WaitOne(timeoutMs), "the measurement did not finish");
            }
            finally
            {
                App.StopTesting(true);
                test.OnSingleMeasurementFinished -= handler;
                test.OnNewResultsEvent -= results;
            }
        }

        public static double DB(double mag)
        {
            return 20.0 * Math.Log10(mag);
        }
    }
}
