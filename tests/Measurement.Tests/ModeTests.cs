/*
 * Tests run each of the five measurement modes end to end on the shared Bench application.
 * SetupSweep selects and configures a sweep, Bench.MeasureOnce runs one measurement, and Gain
 * reads a point back. Results are compared with the simulator's own network model, through
 * DutTransfer50 and DutImpedance, within dB, degree or percent tolerances. SetupSweep and Gain are
 * also used by the calibration and rule tests. Because settings persist on the shared application,
 * each sweep test sets all of its sweep parameters again.
 */
using System;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Impedance;
using Velteto.BodeAnalyzer.Measurement.SingleFrequency;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.USBIODriver;
using Complex = Velteto.USBIODriver.Complex;
using Xunit;

namespace Measurement.Tests
{
    /// <summary>
    /// The five measurement modes of the main window, selected and started through
    /// BodeApplication on the simulated Bode 100 (a series R-C network between output and CH2).
    /// </summary>
    public class ModeTests
    {
        /// <summary>
        /// Selects the mode, sets CH2 to 50 ohm, writes the sweep mode and limits, and then
        /// recomputes the frequency list. Without UpdateFrequencies, the Frequencies array that
        /// tests and calibrations read would not follow the new values. The trace display is left
        /// at gain only.
        /// </summary>
        internal static BaseSweepTest SetupSweep(MeasurementType type, double start, double stop, int count, SweepMode mode)
        {
            BaseSweepTest test = (BaseSweepTest)Bench.Select(type);
            test.DeviceSettingsManager.DeviceSettings.GainSettings.ImpedanceSwitchCH2 = ImpedanceSwitch.Ohm50;
            BaseSweepTest.BaseSweepTestSettings s = (BaseSweepTest.BaseSweepTestSettings)test.Settings;
            s.SweepMode = mode;
            s.StartFrequency = start;
            s.StopFrequency = stop;
            s.FrequencyCount = count;
            s.UpdateFrequencies();
            ((BaseSweepForm)test.Form).SelectGainOnly();
            return test;
        }

        /// <summary>
        /// Switches trace 0 to gain and to raw measurement read-out before indexing, so the value
        /// returned is the measured gain at point i, whatever the trace showed before.
        /// </summary>
        internal static ComplexDBTg Gain(BaseSweepTest test, int i)
        {
            BaseSweepTest.TestResults.TraceResults trace = ((BaseSweepTest.TestResults)test.Results).Trace[0];
            trace.MeasurementMode = BaseTest.MeasurementMode.Gain;
            trace.ReadMode = BaseSweepTest.TestResults.TraceResults.ReadOutMode.Measurement;
            return trace[i, 0];
        }

        [Fact]
        public void SweepGivesTheNetworksGainAndPhaseAtEachPoint()
        {
            // Eleven logarithmic points over two decades, five per decade: 1 kHz, about 1.585 kHz,
            // 2.512 kHz and so on, up to 100 kHz.
            BaseSweepTest test = SetupSweep(MeasurementType.Sweep, 1000.0, 100000.0, 11, SweepMode.Logarithmic);
            Bench.MeasureOnce(test);

            double[] f = ((BaseSweepTest.TestResults)test.Results).Frequency;
            Assert.Equal(11, f.Length);
            for (int i = 0; i < f.Length; i++)
            {
                Complex expected = SimulatedBode100.DutTransfer50(f[i]);
                ComplexDBTg g = Gain(test, i);
                Assert.NotNull(g);
                // The magnitude must agree within 0.5 dB; the model's phase, in radians, is
                // converted to degrees and must agree within 2 degrees.
                Assert.InRange(g.AbsDB - Bench.DB(expected.Magnitude), -0.5, 0.5);
                Assert.InRange(g.ArgDeg - expected.Phase * 180.0 / Math.PI, -2.0, 2.0);
            }
        }

        [Fact]
        public void LogSweepAtOneKilohertzBandwidthRunsPastTenKilohertz()
        {
            // 67 points below the switch to reverse mixing at 10 kHz, measured back to back
            BaseSweepTest test = SetupSweep(MeasurementType.Sweep, 1000.0, 1.0e6, 201, SweepMode.Logarithmic);
            // The bandwidth is saved so that the shared application gets it back after the test.
            Bandwidth bandwidth = test.DeviceSettingsManager.ReceiverBandwidth;
            test.DeviceSettingsManager.ReceiverBandwidth = Bandwidth.kHz1;
            try
            {
                Bench.MeasureOnce(test);
            }
            finally
            {
                test.DeviceSettingsManager.ReceiverBandwidth = bandwidth;
            }

            double[] f = ((BaseSweepTest.TestResults)test.Results).Frequency;
            // 201 points over three decades give point i at 1000·10^(3i/200) Hz. Point 66 is about
            // 9.77 kHz and point 67 about 10.12 kHz, so points 0 to 66, 67 in all, lie below 10
            // kHz. Every point must match within 0.5 dB.
            for (int i = 0; i < f.Length; i++)
                Assert.InRange(Gain(test, i).AbsDB - Bench.DB(SimulatedBode100.DutTransfer50(f[i]).Magnitude), -0.5, 0.5);
        }

        [Fact]
        public void SingleFrequencyGivesGainAndPhaseAtOneFrequency()
        {
            SingleFreqTest test = (SingleFreqTest)Bench.Select(MeasurementType.SingleFrequency);
            // CH2 is set to 50 ohm, as SetupSweep does, so that DutTransfer50 applies.
            test.DeviceSettingsManager.DeviceSettings.GainSettings.ImpedanceSwitchCH2 = ImpedanceSwitch.Ohm50;
            ((SingleFreqTest.TestSettings)test.Settings).SourceFrequency = 20000.0;
            Bench.MeasureOnce(test);

            Complex expected = SimulatedBode100.DutTransfer50(20000.0);
            ComplexUI m = ((SingleFreqTest.TestResults)test.Results).Measurement;
            // Measurement is the complex ratio; its magnitude is converted to dB before the
            // comparison.
            Assert.InRange(Bench.DB(m.Abs) - Bench.DB(expected.Magnitude), -0.5, 0.5);
            Assert.InRange(m.ArgDeg - expected.Phase * 180.0 / Math.PI, -2.0, 2.0);
        }

        [Fact]
        public void ImpedanceGivesTheNetworksImpedance()
        {
            ImpedanceTest test = (ImpedanceTest)Bench.Select(MeasurementType.Impedance);
            ((ImpedanceTest.TestSettings)test.Settings).SourceFrequency = 10000.0;
            Bench.MeasureOnce(test);

            // 2·π·10 kHz, about 62,832 rad/s. The imaginary bounds below assume a negative,
            // capacitive z.Im.
            Complex z = SimulatedBode100.DutImpedance(2.0 * Math.PI * 10000.0);
            ComplexUI m = ((ImpedanceTest.TestResults)test.Results).Impedance;
            Assert.InRange(m.Real, z.Re * 0.95, z.Re * 1.05);
            Assert.InRange(m.Imag, z.Im * 1.05, z.Im * 0.95);
        }

        [Theory]
        [InlineData(MeasurementType.SweepExternalCoupler)]
        [InlineData(MeasurementType.SweepImpAdapters)]
        public void CouplerAndAdapterSweepsRunToTheirResults(MeasurementType type)
        {
            BaseSweepTest test = SetupSweep(type, 1000.0, 100000.0, 5, SweepMode.Logarithmic);
            // as an automation client adds these sweeps: reflection on both traces
            ((BaseSweepForm)test.Form).SelectReflectionOnly();
            // Once reflection is shown, the task type has to be Impedance.
            Assert.Equal(MeasTaskType.Impedance, ((BaseSweepTest.BaseSweepTestSettings)test.Settings).TaskType);
            Bench.MeasureOnce(test);

            BaseSweepTest.TestResults.TraceResults trace = ((BaseSweepTest.TestResults)test.Results).Trace[0];
            trace.ReadMode = BaseSweepTest.TestResults.TraceResults.ReadOutMode.Measurement;
            for (int i = 0; i < 5; i++)
            {
                ComplexDBTg z = trace[i, 0];
                Assert.NotNull(z);
                // For these sweeps only finite values are required, not particular magnitudes; the
                // message names the failing point.
                Assert.False(double.IsNaN(z.Real) || double.IsInfinity(z.Real), "point " + i + ": " + z.Real);
            }
            // The selected test reports the mode that was asked for.
            Assert.Equal(type, test.MeasType);
        }
    }
}
