/*
 * Tests run the program's Calibrator against the simulated Bode 100 that Bench shares. They cover
 * the internal calibration and its file, a thru gain calibration, open, short and load on a sweep
 * and on the impedance port, the undo that a cancelled calibration dialog relies on, and the
 * Cancel button of the impedance calibration dialog. The network under test is swapped through
 * environment variables, set by Standard or through the port file, and later calibrations and
 * measurements pick them up. Each test selects its mode, through Bench.Select or
 * ModeTests.SetupSweep, before calibrating. Because all tests share one application, most of them
 * put back the correction flags and variables they change in finally blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Forms;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Impedance;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Xunit;

namespace Measurement.Tests
{
    /// <summary>
    /// Internal device calibration and user calibration through the program's Calibrator, as the
    /// calibration dialogs and the device set-up run them, on the simulated Bode 100.
    /// </summary>
    public class CalibrationTests
    {
        /// <summary>A progress display that can cancel the work after a number of steps.</summary>
        private sealed class Progress : IProgressCallback
        {
            /// <summary>
            /// The number of StepTo or Increment calls at which IsAborting turns true; Progress(1)
            /// aborts on the first step, Progress(3) on the third, and the default int.MaxValue
            /// lets a calibration run to its end.
            /// </summary>
            private readonly int mAbortAfter;
            /// <summary>
            /// Counts every reported step, whichever value is passed with it; the values themselves
            /// are ignored.
            /// </summary>
            private int mSteps;
            /// <summary>
            /// Once set, it is never cleared, so an instance that has aborted stays aborting and is
            /// used for one calibration only.
            /// </summary>
            private bool mAborting;

            public Progress(int abortAfter = int.MaxValue) { mAbortAfter = abortAfter; }
            public void Begin(int minimum, int maximum) { }
            public void Begin() { }
            public void SetRange(int minimum, int maximum) { }
            public void SetText(string text) { }
            /// <summary>
            /// The count is raised before it is compared: with an abort limit of 3, steps one and
            /// two pass and the third sets the flag.
            /// </summary>
            public void StepTo(int val) { if (++mSteps >= mAbortAfter) mAborting = true; }
            public void Increment(int val) { StepTo(val); }
            public bool IsAborting { get { return mAborting; } }
            public void AbortWork() { mAborting = true; }
            public void End() { }
        }

        /// <summary>
        /// Runs an external calibration of the given type over the current frequency list of a
        /// sweep. The sweep has to be the selected measurement, and its list must already be
        /// computed, because the Calibrator is first refreshed from the selected measurement's
        /// setup.
        /// </summary>
        private static void Calibrate(BaseSweepTest test, CalibratorCalType type, IProgressCallback progress)
        {
            Bench.App.UpdateCalibratorWithSelectedMeasurementSetup();
            Bench.App.Calibrator.ExternalCalibration(((BaseSweepTest.BaseSweepTestSettings)test.Settings).Frequencies, type, progress);
        }

        /// <summary>
        /// The internal calibration is measured when no file exists, is read from the file when one
        /// does, and leaves no calibration marked in progress when it is cancelled.
        /// </summary>
        [Fact]
        public void InternalCalibrationWritesItsFileReadsItBackAndClearingRemovesIt()
        {
            Calibrator cal = Bench.App.Calibrator;
            CalibrationData data = Bench.App.Document.CalibrationData;
            string file = data.InternalCalibrationData.FileLocation;

            // Removing the file first means the next InternalCalibration has to measure, and the
            // assert also checks that the removal succeeded.
            Assert.True(cal.RemoveInternalCalibrationFile());
            Assert.False(File.Exists(file));

            // A null progress callback runs the calibration without a progress display.
            cal.InternalCalibration(null);
            Assert.False(cal.ErrorDuringCalibration, cal.ErrorDuringCalibrationDescription);
            Assert.True(File.Exists(file));
            // The first internal gain correction, expected to be close to unity, between 0.9 and
            // 1.1 in magnitude.
            Complex measured = data.InternalGainCalibration[0];
            Assert.InRange(measured.Abs, 0.9, 1.1);

            // the next start reads the file instead of measuring
            data.InternalGainCalibration[0] = new Complex(2.0, 0.0);
            // The 2.0 written above can only be replaced by the earlier value, matched to 9
            // decimals, if this call read the file back.
            cal.InternalCalibration(null);
            Assert.Equal(measured.Real, data.InternalGainCalibration[0].Real, 9);
            Assert.Equal(measured.Imag, data.InternalGainCalibration[0].Imag, 9);
            // a read the user cancels leaves no calibration in progress
            cal.InternalCalibration(new Progress(1));
            // Progress(1) aborts at the first reported step, and the in-progress flag has to be
            // cleared again afterwards.
            Assert.False(data.InternalCalibrationData.CalibrationInProgress);
        }

        /// <summary>
        /// The correction is taken on the network itself, so dividing by it makes the network read
        /// 0 dB and 0 degrees, within 0.5 dB and 3 degrees.
        /// </summary>
        [Fact]
        public void ThruCalibrationMakesTheNetworkZeroDbAndOffRestoresTheRawResult()
        {
            BaseSweepTest test = ModeTests.SetupSweep(MeasurementType.Sweep, 1000.0, 100000.0, 5, SweepMode.Logarithmic);
            BaseCalibrationData user = test.UserCalibration;
            try
            {
                // No Standard is set, so the default simulated network is connected while the thru
                // calibration is taken.
                Calibrate(test, CalibratorCalType.ExternalGain, new Progress());
                Assert.False(Bench.App.Calibrator.ErrorDuringCalibration);
                Assert.True(user.GainCalibrationAvailable);

                user.UseGainCalibration = true;
                Bench.MeasureOnce(test);
                for (int i = 0; i < 5; i++)
                {
                    Assert.InRange(ModeTests.Gain(test, i).AbsDB, -0.5, 0.5);
                    Assert.InRange(ModeTests.Gain(test, i).ArgDeg, -3.0, 3.0);
                }

                // With the correction off, the raw result at the first point must again match the
                // simulator's own transfer model, within 0.5 dB.
                user.UseGainCalibration = false;
                Bench.MeasureOnce(test);
                double f = ((BaseSweepTest.TestResults)test.Results).Frequency[0];
                Assert.InRange(ModeTests.Gain(test, 0).AbsDB - Bench.DB(Velteto.USBIODriver.SimulatedBode100.DutTransfer50(f).Magnitude), -0.5, 0.5);
            }
            finally
            {
                // The application is shared, so the correction is switched off even when an assert
                // fails.
                user.UseGainCalibration = false;
            }
        }

        /// <summary>
        /// The load step is measured on a 100 ohm resistor. The correction therefore maps that
        /// resistor onto the nominal load value RLoadGUI, while the uncorrected reading stays near
        /// 100 ohm.
        /// </summary>
        [Fact]
        public void OpenShortLoadCalibrationTakesTheLoadAsItsResistance()
        {
            BaseSweepTest test = ModeTests.SetupSweep(MeasurementType.Sweep, 1000.0, 100000.0, 3, SweepMode.Logarithmic);
            ((BaseSweepForm)test.Form).SelectImpedanceOnly();
            BaseCalibrationData user = test.UserCalibration;
            try
            {
                // the standards are connected in place of the network: open, short, and a 100 ohm
                // resistor used as the load, while the calibration takes the load to be RLoadGUI
                Standard("1e12", "1e3");
                // Each Standard call has to come before the step that measures it: open, then
                // short, then load.
                Calibrate(test, CalibratorCalType.ExternalImpedanceOpen, new Progress());
                Standard("1e-6", "1e3");
                Calibrate(test, CalibratorCalType.ExternalImpedanceShort, new Progress());
                Standard("100", "1e3");
                Calibrate(test, CalibratorCalType.ExternalImpedanceLoad, new Progress());
                Assert.True(user.ImpedanceCalibrationAvailable);

                // the 100 ohm resistor, measured with and without the calibration
                user.UseImpedanceCalibration = true;
                Bench.MeasureOnce(test);
                // Read-out is set to the raw measurement; index [1, 0] is the middle of the three
                // logarithmic points, at 10 kHz.
                BaseSweepTest.TestResults.TraceResults trace = ((BaseSweepTest.TestResults)test.Results).Trace[0];
                trace.ReadMode = BaseSweepTest.TestResults.TraceResults.ReadOutMode.Measurement;
                // Corrected, the resistor reads as RLoadGUI within 3 percent, because it was the
                // load the calibration was taken on.
                Assert.InRange(trace[1, 0].Real, user.RLoadGUI * 0.97, user.RLoadGUI * 1.03);

                user.UseImpedanceCalibration = false;
                Bench.MeasureOnce(test);
                // The same trace object is read again after the new measurement. Uncorrected, it
                // shows the resistor's own 97 to 103 ohm.
                Assert.InRange(trace[1, 0].Real, 97.0, 103.0);
            }
            finally
            {
                // Clearing both variables returns the simulator to its default network for the
                // tests that follow.
                Standard(null, null);
                user.UseImpedanceCalibration = false;
                ((BaseSweepForm)test.Form).SelectGainOnly();
            }
        }

        /// <summary>
        /// A gain calibration that the user aborts partway, inside a sweep calibration dialog, is
        /// rolled back to the earlier calibration by UndoLastCalibration.
        /// </summary>
        [Fact]
        public void CancelledCalibrationLeavesThePreviousOneInForce()
        {
            BaseSweepTest test = ModeTests.SetupSweep(MeasurementType.Sweep, 1000.0, 100000.0, 5, SweepMode.Logarithmic);
            // A complete calibration first, so there is one in force to protect.
            Calibrate(test, CalibratorCalType.ExternalGain, new Progress());
            // The current ZFrequency of the device set-up, needed to read the stored gain
            // correction point by point.
            ZFrequency zf = Bench.App.Document.SelectedDevice.FrequencySetup.ActualZFreq;
            Complex[] before = GainCalibration(test, zf);

            using (SweepCalDialog dialog = new SweepCalDialog(Bench.App, string.Empty, string.Empty,
                (BaseSweepTest.BaseSweepTestSettings)test.Settings, MeasurementType.Sweep))
            {
                // as the main window runs the dialog: snapshot, calibration, Cancel gives it back
                dialog.SaveUndoState();
                Standard("1e12", "1e3");
                // Taken on the open standard and aborted at the third step; the assert after it
                // shows that the first point was already overwritten.
                Calibrate(test, CalibratorCalType.ExternalGain, new Progress(3));
                Standard(null, null);
                Assert.NotEqual(before[0].Real, GainCalibration(test, zf)[0].Real);
                // Restores the snapshot that SaveUndoState took before the aborted calibration.
                dialog.UndoLastCalibration();
            }

            Complex[] after = GainCalibration(test, zf);
            for (int i = 0; i < before.Length; i++)
            {
                // Every point must match the snapshot to 9 decimals, and the calibration must
                // still be marked available.
                Assert.Equal(before[i].Real, after[i].Real, 9);
                Assert.Equal(before[i].Imag, after[i].Imag, 9);
            }
            Assert.True(test.UserCalibration.GainCalibrationAvailable);
        }

        [Fact]
        public void OpenShortLoadOnThePortCorrectTheImpedanceToTheNetworks()
        {
            // Impedance mode measures one frequency, 100 kHz, so the calibration below is given a
            // one-element frequency list.
            ImpedanceTest test = (ImpedanceTest)Bench.Select(MeasurementType.Impedance);
            ((ImpedanceTest.TestSettings)test.Settings).SourceFrequency = 100000.0;
            Bench.App.UpdateCalibratorWithSelectedMeasurementSetup();
            double[] f = { 100000.0 };
            // A temporary file named by VELTETO_SIM_PORT_FILE holds the name of the standard that
            // is on the port.
            string port = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("VELTETO_SIM_PORT_FILE", port);
            // a standard put on the port as a user plugs it in, then its calibration step
            void Plug(string standard, CalibratorCalType step)
            {
                File.WriteAllText(port, standard);
                Bench.App.Calibrator.ExternalCalibration(f, step, new Progress());
            }
            try
            {
                Plug("open", CalibratorCalType.ExternalImpedanceOpen);
                Plug("short", CalibratorCalType.ExternalImpedanceShort);
                Plug("load", CalibratorCalType.ExternalImpedanceLoad);
                // Emptying the file takes the standard off the port again before the corrected
                // measurement.
                File.WriteAllText(port, string.Empty);
                Assert.True(test.UserCalibration.ImpedanceCalibrationAvailable);

                test.UserCalibration.UseImpedanceCalibration = true;
                Bench.MeasureOnce(test);
                // DutImpedance takes an angular frequency: 2·π·100 kHz, about 628,319 rad/s.
                Velteto.USBIODriver.Complex z = Velteto.USBIODriver.SimulatedBode100.DutImpedance(2.0 * Math.PI * 100000.0);
                ComplexUI m = ((ImpedanceTest.TestResults)test.Results).Impedance;
                Assert.InRange(m.Real, z.Re * 0.98, z.Re * 1.02);
                // The bounds are written for a negative z.Im, as a series R-C network gives:
                // 1.02·z.Im is then the lower end and 0.98·z.Im the upper one.
                Assert.InRange(m.Imag, z.Im * 1.02, z.Im * 0.98);
            }
            finally
            {
                test.UserCalibration.UseImpedanceCalibration = false;
                // Setting the variable to null removes it from the process environment before the
                // file is deleted.
                Environment.SetEnvironmentVariable("VELTETO_SIM_PORT_FILE", null);
                File.Delete(port);
            }
        }

        [Fact]
        public void CancelClosesTheCalibrationDialog()
        {
            Bench.Select(MeasurementType.Impedance);
            Bench.App.UpdateCalibratorWithSelectedMeasurementSetup();
            Exception thrown = null;
            // UI-thread exceptions that Windows Forms routes to Application.ThreadException are
            // recorded, so the test can assert that none occurred.
            ThreadExceptionEventHandler caught = (s, e) => thrown = e.Exception;
            Application.ThreadException += caught;
            // Created before the try block so that the finally block can dispose of it.
            ImpedanceCalDialog dialog = new ImpedanceCalDialog(Bench.App, string.Empty, string.Empty);
            try
            {
                // as the main window opens it, with Cancel pressed once it is up (a dialog that
                // stays open is ended another way, so the test can fail instead of waiting)
                dialog.Shown += (s, e) =>
                {
                    ((Button)dialog.Controls.Find("buttonCancel", true)[0]).PerformClick();
                    // If Cancel did not close the dialog, Abort ends ShowDialog, so the equality
                    // check fails instead of the test blocking.
                    if (dialog.Visible)
                        dialog.DialogResult = DialogResult.Abort;
                };
                dialog.SaveUndoState();
                // ShowDialog blocks on the test thread until the Shown handler's click closes the
                // dialog.
                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                Assert.Null(thrown);
            }
            finally
            {
                Application.ThreadException -= caught;
                dialog.Dispose();
            }
        }

        [Fact]
        public void CancelServesTheRunningCalibrationsProgressWhileItWaits()
        {
            Bench.Select(MeasurementType.Impedance);
            Bench.App.UpdateCalibratorWithSelectedMeasurementSetup();
            ImpedanceCalDialog dialog = new ImpedanceCalDialog(Bench.App, string.Empty, string.Empty);
            // Reflection takes the dialog's private AutoResetEvent, so the test can hold it as a
            // running calibration would.
            AutoResetEvent finished = (AutoResetEvent)typeof(BaseCalibrationDialog)
                .GetField("mCalibrationFinished", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            bool served = false;
            Stopwatch watch = Stopwatch.StartNew();
            try
            {
                // a calibration runs (it holds the run token); while Cancel, pressed twice as in a
                // double click, waits for it, its data collector reports a step through StepTo,
                // then it returns as CallbackMethod does. A step not served, or a press still
                // waiting, is let go after 10 s, so the test fails instead of hanging.
                dialog.Shown += (s, e) =>
                {
                    Button cancel = (Button)dialog.Controls.Find("buttonCancel", true)[0];
                    // Waiting takes the event's signal, and an AutoResetEvent resets after one
                    // waiter passes, so every Cancel press now has to wait until it is set again.
                    finished.WaitOne();
                    new Thread(() =>
                    {
                        // The pause gives the Cancel presses time to begin waiting before the step
                        // is reported.
                        Thread.Sleep(300);
                        // StepTo runs on a separate thread, as a data collector would call it; if
                        // it cannot complete while Cancel waits, the Join times out.
                        Thread collector = new Thread(() => dialog.StepTo(3)) { IsBackground = true };
                        collector.Start();
                        // served is true only if StepTo returned within 10 s.
                        served = collector.Join(10000);
                        // Releases one waiter, as a calibration does when it finishes.
                        finished.Set();
                        // A second Set after 10 s frees a press that is still waiting, so the test
                        // ends, and the elapsed-time check then fails.
                        Thread.Sleep(10000);
                        finished.Set();
                    }) { IsBackground = true }.Start();
                    // BeginInvoke queues a second click on the message loop, to run after the
                    // synchronous click below, as in a double click.
                    dialog.BeginInvoke(new MethodInvoker(cancel.PerformClick));
                    cancel.PerformClick();
                    if (dialog.Visible)
                        dialog.DialogResult = DialogResult.Abort;
                };
                dialog.SaveUndoState();
                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                Assert.True(served, "the step was not served while Cancel waited");
                // Under 10 s means that no press needed the fallback Set.
                Assert.True(watch.ElapsedMilliseconds < 10000, "a second Cancel kept waiting");
            }
            finally
            {
                dialog.Dispose();
            }
        }

        /// <summary>
        /// Reads the stored gain correction at every sweep point for the given ZFrequency, so it
        /// can be compared before and after an undo.
        /// </summary>
        private static Complex[] GainCalibration(BaseSweepTest test, ZFrequency zf)
        {
            IUserCalibrationData user = (IUserCalibrationData)test.UserCalibration;
            Complex[] values = new Complex[((BaseSweepTest.BaseSweepTestSettings)test.Settings).FrequencyCount];
            for (int i = 0; i < values.Length; i++)
                values[i] = user.GetGainCalibration(i, zf);
            return values;
        }

        /// <summary>Connects another device under test (series R and C) to the simulated analyzer.</summary>
        private static void Standard(string r, string c)
        {
            // A null value deletes the variable, which restores the default network.
            Environment.SetEnvironmentVariable("VELTETO_SIM_DUT_R", r);
            Environment.SetEnvironmentVariable("VELTETO_SIM_DUT_C", c);
        }
    }
}
