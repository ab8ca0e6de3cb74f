using System;
using System.Collections.Generic;
using System.Threading;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Engine;
using Velteto.BodeAnalyzer.Measurement;
using Xunit;

namespace Measurement.Tests
{
    /// <summary>
    /// The LF spectrum evaluation (MeasTaskHandler.EvalSampleBufferSpectrum, as LFSpectrumTest's
    /// ThreadSafeEval calls it) on a sampled channel-2 sine.
    /// </summary>
    public class SpectrumTests
    {
        [Fact]
        public void SineGivesItsCorrectedAmplitudeInItsBinAndTheOffsetAtDC()
        {
            // 1 kHz, 1000 counts, sampled at 50 kHz (20 us); channel-2 correction: gain 2, offset 0.5 V
            Sample[] buffer = new Sample[4480];
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = new Sample(0, 0, (int)Math.Round(1000.0 * Math.Sin(2.0 * Math.PI * 1000.0 * i * 20e-6)));
            BodeApplication app = new BodeApplication();
            MeasTaskHandler handler = new MeasTaskHandler(app.Document, new DeviceConfiguration(), ref buffer,
                new ManualResetEvent(true), app.Document.CalibrationData, false);
            List<ResultElement> result = new List<ResultElement>();

            Assert.True(handler.EvalSampleBufferSpectrum(buffer.Length, result, new double[] { 2.0, 0.5 }, 34, 0, Attenuator.dB30));

            Assert.Equal(2048, result.Count);
            int peak = 0;
            for (int k = 1; k < result.Count; k++)
                if (result[k].Channel2.Real > result[peak].Channel2.Real)
                    peak = k;
            Assert.Equal(82, result[peak].TestPoint);        // 1000 Hz / (50 kHz / 4096)
            Assert.InRange(result[peak].Channel2.Real, 1960.0, 2040.0);
            Assert.InRange(result[0].Channel2.Real, 0.45, 0.55);
            // the next call holds only 384 new samples: no new spectrum yet
            Assert.False(handler.EvalSampleBufferSpectrum(384, result, new double[] { 2.0, 0.5 }, 34, 0, Attenuator.dB30));
        }
    }
}
