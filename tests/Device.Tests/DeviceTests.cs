/*
 * Drives one simulated Bode 100 through the program's own firmware loader and measurement engine.
 * The first test finds the device, refuses a wrong firmware file, loads the right one and reads
 * the EEPROM. It then queues three measurement commands and checks each command's channel-2 over
 * channel-1 ratio against the simulated network. Samples are sorted by command number as the
 * engine's event hands them over, and a single-bin Fourier sum per channel turns them into that
 * ratio. The unplug test pulls the device while the engine runs and plugs it back in at the end,
 * since every test uses the same device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Engine;
using Velteto.BodeAnalyzer.FWLoader;
using Velteto.USBIODriver;
using Xunit;

namespace Device.Tests
{
    /// <summary>
    /// The device path as the program joins it (BodeFWLoader, Bode100Engine), against the
    /// simulated Bode 100 behind the USB driver stand-in. All tests share that one device.
    /// </summary>
    public class DeviceTests
    {
        private const double DdsClock = SimulatedBode100.DDSClock;
        private const double SampleRate = SimulatedBode100.SampleRate;
        private static readonly string FirmwareFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Firmware", "Bode.hex");

        /// <summary>
        /// Tuning word for frequency f: f as a fraction of DdsClock, scaled to 2^32 and rounded.
        /// Freq inverts it, so Freq(Word(f)) is the frequency the device really makes, off from f
        /// by at most half of DdsClock / 2^32.
        /// </summary>
        private static uint Word(double f) { return (uint)Math.Round(f * 4294967296.0 / DdsClock); }
        private static double Freq(uint w) { return w * DdsClock / 4294967296.0; }

        private static DeviceConfiguration Command(ushort number, double f, bool rf, bool immediate)
        {
            DeviceConfiguration c = new DeviceConfiguration();
            c.CommandNumber = number;
            c.ExecutionTime = 5000;
            c.FrequencyDDS1word = Word(f);
            c.Source1On = true;
            c.SignalLevelDDS1 = 1.0;
            c.Ch1On = true;
            c.Ch2On = true;
            c.Ch250 = true;
            c.CalOpen = false;          // external device under test, not the internal standards
            c.MeasureRFSignals = rf;
            // With rf on, the demodulator word is the signal's word plus that of 1 kHz, so the
            // mixed signal arrives at 1 kHz; otherwise a fixed word is used.
            c.FrequencyDemodulatorWord = rf ? Word(f) + Word(1000.0) : 2863u;
            c.SendImmediate = immediate;
            return c;
        }

        private static void WaitFor(Func<bool> condition, int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // Polls every 20 ms. The condition is checked once more after the loop, so one that
            // turns true right at the deadline still passes.
            while (!condition() && sw.ElapsedMilliseconds < ms)
                Thread.Sleep(20);
            Assert.True(condition(), "timed out");
        }

        /// <summary>Channel 2 over channel 1 at frequency f (sign: -1 direct, +1 after the mixer).</summary>
        private static Complex Ratio(List<Sample> s, double f, int sign)
        {
            double re1 = 0, im1 = 0, re2 = 0, im2 = 0;
            for (int n = 0; n < s.Count; n++)
            {
                // One Fourier bin at f per channel. No scaling is needed, because taking the ratio
                // of the two sums cancels it, along with the source's own amplitude and phase.
                // With the demodulator 1 kHz above the signal, the difference tone carries the
                // signal's phase negated, which the +1 sign undoes.
                double x = sign * 2.0 * Math.PI * f * n / SampleRate;
                re1 += s[n].ValueChannel1 * Math.Cos(x); im1 += s[n].ValueChannel1 * Math.Sin(x);
                re2 += s[n].ValueChannel2 * Math.Cos(x); im2 += s[n].ValueChannel2 * Math.Sin(x);
            }
            return new Complex(re2, im2) / new Complex(re1, im1);
        }

        private static void AssertClose(Complex expected, Complex actual)
        {
            Assert.InRange(actual.Magnitude / expected.Magnitude, 0.99, 1.01);
            // IEEERemainder wraps the phase difference into -π..π, so phases on either side of ±π,
            // such as 3.14 and -3.14, differ by about 0.003 rather than 6.28.
            Assert.InRange(Math.IEEERemainder(actual.Phase - expected.Phase, 2 * Math.PI), -0.01, 0.01);
        }

        [Fact]
        public void FindsLoadsReadsAndMeasuresTheNetwork()
        {
            SimulatedBode100.Device.PlugIn();
            Assert.Equal(SimulatedBode100.LoaderProductId, SimulatedBode100.Device.ProductId);

            bool removed = false;
            EventHandler onRemove = (o, e) => removed = true;
            // a second program in the process (another tab, an automation client) has its own loader
            using (BodeFWLoader other = new BodeFWLoader())
            using (BodeFWLoader loader = new BodeFWLoader())
            {
                loader.EnumerateDevices();
                Assert.Equal(1, loader.DeviceCount);
                Assert.Equal("SIM100", BodeFWLoader.GetSerialNumber(0));
                Assert.Equal(DeviceType.Bode100, BodeFWLoader.ConnectedDevices[0].Type);

                // a wrong file is refused and leaves the device free for the right one
                Assert.Equal(FirmwareErrorCode.WrongFirmwareFile, loader.DownloadFirmware(0, 0x1557, 0xF000, 1, "Bode.txt"));
                BodeFWLoader.OnRemoveDeviceHandler += onRemove;
                Assert.Equal(FirmwareErrorCode.Success, loader.DownloadFirmware(0, 0x1557, 0xF000, 1, FirmwareFile));
                BodeFWLoader.OnRemoveDeviceHandler -= onRemove;
                // the re-enumeration during the download is muted for every loader
                Assert.False(removed);
                Assert.Equal(SimulatedBode100.RunningProductId, SimulatedBode100.Device.ProductId);
            }

            byte[] eeprom;
            using (Bode100Engine reader = new Bode100Engine(0, false))
                Assert.True(reader.ReadEEPROMData(out eeprom));
            Assert.Equal(0xE5, eeprom[12]);

            // an engine closed before its first DataReset does not hang
            Thread close = new Thread(new Bode100Engine(0, true).Dispose);
            close.IsBackground = true;
            close.Start();
            Assert.True(close.Join(5000));

            Dictionary<int, List<Sample>> byCommand = new Dictionary<int, List<Sample>>();
            Bode100Engine engine = new Bode100Engine(0, true);
            engine.OnSamplesReadyHandler += (o, e) =>
            {
                // The handler and WaitFor both take this lock, as the handler may run on the
                // engine's thread while the test thread polls.
                lock (byCommand)
                    for (int i = 0; i < e.SampleCount; i++)
                    {
                        // GetNextSample hands out one sample per read, so it is read exactly
                        // e.SampleCount times per event.
                        Sample s = engine.GetNextSample;
                        if (!byCommand.ContainsKey(s.CommandNumber))
                            byCommand[s.CommandNumber] = new List<Sample>();
                        byCommand[s.CommandNumber].Add(s);
                    }
            };
            try
            {
                engine.DataReset();
                engine.CommandReset();
                engine.SendMeasureCommand(Command(1, 1000.0, false, false));     // direct sampling
                engine.SendMeasureCommand(new DeviceConfiguration(Command(2, 1.0e6, true, false)));  // a copy, mixed to 1 kHz
                engine.SendMeasureCommand(Command(3, 1000.0, false, true));      // flushes the queue
                // Command 3 is sent last, so once its samples appear the test takes commands 1 and
                // 2 as finished.
                WaitFor(() => { lock (byCommand) return byCommand.ContainsKey(3); }, 5000);
            }
            finally
            {
                // Disposed in finally so the engine stops even when the wait times out.
                engine.Dispose();
            }

            // execution time 5000, counted down to zero: 5001 pairs
            Assert.Equal(5001, byCommand[1].Count);
            Assert.Equal(5001, byCommand[2].Count);
            // These are the frequencies the device really produced after tuning-word rounding, so
            // the Fourier bins line up with the samples.
            double f1 = Freq(Word(1000.0)), f2 = Freq(Word(1.0e6));
            AssertClose(SimulatedBode100.DutTransfer50(f1), Ratio(byCommand[1], f1, -1));
            // Command 2 is compared with the network at 1 MHz but analysed at the 1 kHz it was
            // mixed down to.
            AssertClose(SimulatedBode100.DutTransfer50(f2), Ratio(byCommand[2], Freq(Word(1000.0)), +1));
        }

        [Fact]
        public void FullBuffersCanBeRead()
        {
            // Capacity 1 and one added item, so each buffer is completely full before it is read.
            SampleBuffer samples = new SampleBuffer(1);
            samples.Add(7, 0, 0);
            Assert.Equal(7, samples.NextSample.CommandNumber);
            DataBuffer data = new DataBuffer(1);
            data.Add(new int[] { 7 });
            Assert.Equal(7, data.GetNextSample()[0]);
        }

        [Fact]
        public void UnpluggedDeviceTakesTheEngineOfflineWithoutAnException()
        {
            SimulatedBode100 device = SimulatedBode100.Device;
            // Plugged in first, so the test starts from a connected device whatever earlier tests
            // left.
            device.PlugIn();
            bool removed = false;
            EventHandler onRemove = (o, e) => removed = true;
            using (BodeFWLoader loader = new BodeFWLoader())
            {
                Assert.Equal(FirmwareErrorCode.Success, loader.DownloadFirmware(0, 0x1557, 0xF000, 1, FirmwareFile));
                // Subscribed only after the download, so only the unplug below can set the flag.
                BodeFWLoader.OnRemoveDeviceHandler += onRemove;
                Bode100Engine engine = new Bode100Engine(0, true);
                int received = 0;
                engine.OnSamplesReadyHandler += (o, e) =>
                {
                    for (int i = 0; i < e.SampleCount; i++) { Sample s = engine.GetNextSample; }
                    Interlocked.Add(ref received, e.SampleCount);
                };
                try
                {
                    engine.DataReset();
                    engine.CommandReset();
                    // Samples arriving show that the engine is running before the device is
                    // pulled.
                    WaitFor(() => received > 0, 3000);

                    device.Unplug();
                    // Statuses now say the device is gone: ErrorHandling takes the engine offline
                    // and throws nothing.
                    engine.DataReset();
                    Assert.False(engine.IsOnline);
                    WaitFor(() => removed, 2000);
                    Assert.Equal(FirmwareErrorCode.NoDeviceConnected, loader.DownloadFirmware(0, 0x1557, 0xF000, 1, FirmwareFile));
                    loader.EnumerateDevices();
                    Assert.Equal(0, loader.DeviceCount);
                    engine.Dispose();
                }
                finally
                {
                    BodeFWLoader.OnRemoveDeviceHandler -= onRemove;
                    // Re-plugged so later tests on the shared device find it connected.
                    device.PlugIn();
                }
            }
        }
    }
}
