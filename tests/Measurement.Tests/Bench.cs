using System;
using System.IO;
using System.Threading;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.USBIODriver;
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
                        string file = app.DefaultConfigurationFilePath;
                        app.DeSerialize(ref file);
                        app.ScanAndSelectFirstDevice();
                        app.InitDevice(false, null);
                        Assert.True(app.IsOnline, "the simulated device did not come online");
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
        public static void MeasureOnce(BaseTest test, int timeoutMs = 120000)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            OnSingleMeasurementFinishedDelegate handler = () => done.Set();
            test.OnSingleMeasurementFinished += handler;
            try
            {
                test.SingleMeasurement = true;
                App.StartTesting(true);
                Assert.True(done.WaitOne(timeoutMs), "the measurement did not finish");
            }
            finally
            {
                App.StopTesting(false);
                test.OnSingleMeasurementFinished -= handler;
            }
        }

        /// <summary>The network of the simulated device into the 50 ohm input at f.</summary>
        public static Complex Network(double f)
        {
            return SimulatedBode100.DutTransfer50(f);
        }

        public static double DB(double mag)
        {
            return 20.0 * Math.Log10(mag);
        }
    }
}
