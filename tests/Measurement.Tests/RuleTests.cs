/*
 * Tests the pieces the measurements are built on: sweep frequency spacing, shaped level
 * interpolation, saving and reopening a document, sweep mean and maximum in Average, the mixer
 * with its filters, and overload readings under the receiver attenuator. Average, Mixer and the
 * filters are built on their own. The other tests go through the shared Bench application and put
 * back in finally blocks the settings they change. Close compares frequency lists within a
 * relative tolerance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.Filters;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.SingleFrequency;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Xunit;

namespace Measurement.Tests
{
    /// <summary>The rules the measurements rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void SweepPointsAreSpacedLinearlyOrLogarithmically()
        {
            // Three logarithmic points from 1 kHz to 100 kHz: the middle one is the geometric
            // mean, √(1000·100000) = 10 kHz.
            BaseSweepTest test = ModeTests.SetupSweep(MeasurementType.Sweep, 1000.0, 100000.0, 3, SweepMode.Logarithmic);
            BaseSweepTest.BaseSweepTestSettings s = (BaseSweepTest.BaseSweepTestSettings)test.Settings;
            Assert.Equal(new[] { 1000.0, 10000.0, 100000.0 }, s.Frequencies, new Close(1e-6));

            // Linear spacing puts the middle point at the arithmetic mean, (1000 + 100000) / 2 =
            // 50500 Hz, once the list is recomputed.
            s.SweepMode = SweepMode.Linear;
            s.UpdateFrequencies();
            Assert.Equal(new[] { 1000.0, 50500.0, 100000.0 }, s.Frequencies, new Close(1e-6));
        }

        [Fact]
        public void ShapedLevelIsInterpolatedBetweenItsPointsAndFlatBeyond()
        {
            BaseSweepTest test = ModeTests.SetupSweep(MeasurementType.Sweep, 1000.0, 100000.0, 3, SweepMode.Logarithmic);
            // A flat level of −10 dBm, shaped by offsets of 0 dB at 1 kHz and −20 dB at 100 kHz.
            LevelSetup levels = test.LevelSetup;
            levels.Levels.Clear();
            levels.LeveldBm = -10.0;
            levels.Levels.AddLevel(1000.0, 0.0, levels, 0);
            levels.Levels.AddLevel(100000.0, -20.0, levels, 1);
            levels.UseShapedLevel = true;
            try
            {
                // logarithmic sweep: halfway in log(f) is 10 kHz
                Assert.Equal(-20.0, test.CalculateLevel(10000.0), 6);
                // Below the first shape point, its 0 dB offset holds: −10 + 0 = −10. At 10 kHz,
                // halfway in log(f), the offset is −10 dB, giving −20.
                Assert.Equal(-10.0, test.CalculateLevel(100.0), 6);
                // Above the last shape point, its −20 dB offset holds: −10 − 20 = −30.
                Assert.Equal(-30.0, test.CalculateLevel(1.0e6), 6);
                // linear spacing interpolates over f
                Assert.Equal(-20.0, levels.GetCalcLevel(50500.0, false), 6);

                levels.UseShapedLevel = false;
                // With shaping off, the flat level is returned at any frequency.
                Assert.Equal(-10.0, test.CalculateLevel(10000.0), 6);
            }
            finally
            {
                // The level set-up is left empty at 0 dBm for the tests that follow.
                levels.UseShapedLevel = false;
                levels.Levels.Clear();
                levels.LeveldBm = 0.0;
            }
        }

        [Fact]
        public void ShapedLevelAndDeviceSettingsSurviveSavingAndOpening()
        {
            BaseSweepTest test = (BaseSweepTest)Bench.Select(MeasurementType.Sweep);
            LevelSetup levels = test.LevelSetup;
            // A level, a shape point with step index 5, and the 30 dB CH2 attenuator are set so
            // that each one can be checked after reading the file back.
            levels.LeveldBm = -7.0;
            levels.UseShapedLevel = true;
            levels.Levels.Clear();
            levels.Levels.AddLevel(1000.0, -3.0, levels, 5);
            Attenuator attenuator = test.DeviceSettingsManager.DeviceSettings.GainSettings.AttenuatorCH2;
            test.DeviceSettingsManager.DeviceSettings.GainSettings.AttenuatorCH2 = Attenuator.dB30;
            // A fixed name in the temporary folder, overwritten on each run.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Measurement.Tests.bodex");
            try
            {
                Bench.App.Serialize(file);
                // A second application reads the file without scanning for a device, since the
                // loader hands the device to one application only.
                Velteto.BodeAnalyzer.BodeApplication reopened = new Velteto.BodeAnalyzer.BodeApplication();
                reopened.DeSerialize(ref file);

                // TestForms is indexed by the MeasurementType value, which holds because Bench
                // adds the five forms in the order 0 to 4.
                BaseSweepTest read = (BaseSweepTest)reopened.Document.TestForms[(int)MeasurementType.Sweep].Test;
                Assert.Equal(-7.0, read.LevelSetup.LeveldBm);
                Assert.True(read.LevelSetup.UseShapedLevel);
                Assert.Equal(-3.0, read.LevelSetup.Levels[0].LeveldB);
                Assert.Equal(5, read.LevelSetup.Levels[0].StepIndex);
                Assert.Equal(Attenuator.dB30, read.DeviceSettingsManager.DeviceSettings.GainSettings.AttenuatorCH2);
            }
            finally
            {
                levels.UseShapedLevel = false;
                levels.Levels.Clear();
                levels.LeveldBm = 0.0;
                test.DeviceSettingsManager.DeviceSettings.GainSettings.AttenuatorCH2 = attenuator;
            }
        }

        [Fact]
        public void SweepAverageIsTheMeanOfTheLastSweeps()
        {
            // The test comment's two lines mean that the expected value is the mean of the last
            // two sweeps.
            Average avg = new Average(MeasTaskType.Gain, 2, 2);
            avg.InUse = true;
            avg.Frequencies = new[] { 1000.0, 2000.0 };
            avg.UseAverageTypes[0] = true;
            // Trace 0 is averaged as AVG on gain, read in the Real format.
            avg.AverageTypeTr[0] = AVGType.AVG;
            avg.Measurement[0] = BaseTest.MeasurementMode.Gain;
            avg.Format[0] = BaseTest.FormatMode.Real;

            // as ThreadSafeEval drives it: each point is stored, then its average read
            double[][] sweeps = { new[] { 1.0, 2.0 }, new[] { 3.0, 6.0 }, new[] { 5.0, 10.0 } };
            ComplexDBTg[] last = new ComplexDBTg[2];
            foreach (double[] sweep in sweeps)
            {
                for (int i = 0; i < 2; i++)
                {
                    // Each point is stored as real and imaginary parts with its index, and its
                    // average is read straight after, as in a running sweep.
                    avg.SetArrayActLine(sweep[i], 0.0, i);
                    last[i] = avg.GetAverageTR(0, i);
                }
            }
            // two lines: the mean of the last two sweeps
            Assert.Equal(4.0, last[0].Real, 6);
            Assert.Equal(8.0, last[1].Real, 6);
        }

        [Theory]
        [InlineData(BaseTest.FormatMode.Polar)]
        [InlineData(BaseTest.FormatMode.PhaseRad)]
        public void SweepMaximumFollowsTheLargestSweep(BaseTest.FormatMode format)
        {
            // Three sweeps at one point, given as magnitude and phase in radians: 1 at 0.1, 3 at
            // 0.5 and 2 at 0.3.
            Average avg = new Average(MeasTaskType.Gain, 1, 3);
            avg.InUse = true;
            avg.Frequencies = new[] { 1000.0 };
            avg.UseAverageTypes[0] = true;
            avg.AverageTypeTr[0] = AVGType.MAX;
            avg.Measurement[0] = BaseTest.MeasurementMode.Gain;
            avg.Format[0] = format;
            ComplexDBTg max = null;
            foreach (double[] v in new[] { new[] { 1.0, 0.1 }, new[] { 3.0, 0.5 }, new[] { 2.0, 0.3 } })
            {
                // Converted to real and imaginary parts before they are stored.
                avg.SetArrayActLine(v[0] * Math.Cos(v[1]), v[0] * Math.Sin(v[1]), 0);
                max = avg.GetMaxTR(0, 0);
            }
            // The sweep with magnitude 3 also has the largest phase, 0.5 rad, so both formats keep
            // it, and its real part is 3·cos 0.5 ≈ 2.633.
            Assert.Equal(3.0 * Math.Cos(0.5), max.Real, 6);
        }

        [Fact]
        public void MixerAndFilterGiveTheRatioOfTwoTones()
        {
            // 50 kHz sampling of a 1 kHz tone, 50 samples per period.
            const double fs = 50000.0, f = 1000.0;
            Mixer mixer = new Mixer(fs);
            mixer.InitMixerSinCos(f);
            IFilter filter = new FilterFactory().GetObject(FilterHelper.FilterSelectionType.StandardFilter, fs);
            filter.InitBasicConstants(Bandwidth.Hz100, f, 100.0);

            double[] y = null;
            // Three filter settling times' worth of samples, so the last output has settled.
            int n = (int)(fs * filter.GetFilterSettlingTime() * 3);
            for (int k = 0; k < n; k++)
            {
                double x = 2.0 * Math.PI * f * k / fs;
                // CH1 is cos x and CH2 is 0.5·cos(x − π/6), so CH2 over CH1 is 0.5 at −30 degrees.
                // The filter outputs are used as two complex values: y[0] + j·y[1] for CH1 and
                // y[2] + j·y[3] for CH2.
                y = filter.Filtering(mixer.MixerStage(Math.Cos(x), 0.5 * Math.Cos(x - Math.PI / 6)));
            }
            // channel 2 over channel 1: 0.5 at -30 degrees
            double re = (y[2] * y[0] + y[3] * y[1]) / (y[0] * y[0] + y[1] * y[1]);
            double im = (y[3] * y[0] - y[2] * y[1]) / (y[0] * y[0] + y[1] * y[1]);
            Assert.Equal(0.5, Math.Sqrt(re * re + im * im), 3);
            // The angle is compared without its sign, so the check holds whichever sign the
            // quadrature output takes.
            Assert.Equal(30.0, Math.Abs(Math.Atan2(im, re) * 180.0 / Math.PI), 1);

            AverageFilter average = new AverageFilter();
            average.InitAverageConstants(3);
            // The first output is 0.0 even for an input of 1.
            Assert.Equal(0.0, average.Filtering(new[] { 1.0, 1.0, 1.0, 1.0 })[0]);
            average.Filtering(new[] { 2.0, 2.0, 2.0, 2.0 });
            // After the inputs 1, 2 and 3, the output is their mean, 2.0.
            Assert.Equal(2.0, average.Filtering(new[] { 3.0, 3.0, 3.0, 3.0 })[0], 9);
        }

        [Fact]
        public void OverloadFollowsTheReceiverAttenuator()
        {
            SingleFreqTest test = (SingleFreqTest)Bench.Select(MeasurementType.SingleFrequency);
            ((SingleFreqTest.TestSettings)test.Settings).SourceFrequency = 10000.0;
            Attenuator attenuator = BodeDeviceSettingsGainAccess(test).AttenuatorCH1;
            // CH1 receives the CH1 input; its previous attenuator setting is restored in the
            // finally block.
            BodeDeviceSettingsGainAccess(test).SwitchCH1 = ReceiverSwitch1.CH1;
            try
            {
                double open = PeakOverload(test, Attenuator.dB0);
                double attenuated = PeakOverload(test, Attenuator.dB20);
                Assert.True(open > 0.0, "no overload reading");
                // 20 dB is an amplitude factor of 10. The range 8 to 12.5 allows roughly ±2 dB,
                // since 20·log10(8) ≈ 18.1 and 20·log10(12.5) ≈ 21.9.
                Assert.InRange(open / attenuated, 8.0, 12.5);
            }
            finally
            {
                BodeDeviceSettingsGainAccess(test).AttenuatorCH1 = attenuator;
            }
        }

        private static Velteto.BodeAnalyzer.BodeDeviceSettingsGain BodeDeviceSettingsGainAccess(BaseTest test)
        {
            return test.DeviceSettingsManager.DeviceSettings.GainSettings;
        }

        /// <summary>The last CH1 overload reading of a continuous measurement.</summary>
        private static double PeakOverload(SingleFreqTest test, Attenuator att)
        {
            // The attenuator is set before the run starts, so the whole run uses it.
            BodeDeviceSettingsGainAccess(test).AttenuatorCH1 = att;
            double last = 0.0;
            // The handler runs whenever the test raises an overload reading, and last keeps only
            // the latest value.
            OnOverloadDelegate handler = v => { lock (test) last = v; };
            test.OnCH1Overload += handler;
            try
            {
                // A continuous measurement, not a single one, so readings keep arriving during the
                // 1.5 s wait.
                test.SingleMeasurement = false;
                Bench.App.StartTesting(true);
                Thread.Sleep(1500);
            }
            finally
            {
                // Stopping in the finally block ensures that a failure does not leave the shared
                // device measuring.
                Bench.App.StopTesting(true);
                test.OnCH1Overload -= handler;
            }
            // 0.0 if no overload event arrived, which the first assert in the test catches for the
            // unattenuated run.
            return last;
        }

        private sealed class Close : IEqualityComparer<double>
        {
            private readonly double mRel;
            public Close(double rel) { mRel = rel; }
            /// <summary>
            /// Relative to the larger magnitude: 1000 and 1000.001 differ by 0.001, and that is
            /// within 1e-6·1000.001, so they are equal.
            /// </summary>
            public bool Equals(double a, double b) { return Math.Abs(a - b) <= mRel * Math.Max(Math.Abs(a), Math.Abs(b)); }
            /// <summary>
            /// A constant hash keeps any hash-based lookup consistent with the tolerant Equals,
            /// because values that are close but not identical would otherwise hash differently.
            /// </summary>
            public int GetHashCode(double a) { return 0; }
        }
    }
}
