// Automation client example: what a script does after CreateObject("VELTETO.BodeAnalyzer").
// Run: mono examples/AutomationClient/bin/Debug/AutomationClient.exe
using System;
using System.Globalization;
using System.IO;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.Measurement;

static class Program
{
    static int Main()
    {
        IAutoBodeApplication bode = new BodeApplication();
        IAutoDocument doc = bode.Document;
        Console.WriteLine("{0} {1}", bode.Name, bode.Version);

        // Devices: scan, select and initialise the first one, internal calibration.
        doc.Devices.ScanForDevices();
        Console.WriteLine("Devices found: {0}", doc.Devices.Count);
        if (doc.Devices.Count < 1)
        {
            return 1;
        }
        IAutoBodeDevice device = doc.Devices[1];
        device.SelectAndInit();
        Console.WriteLine("Device {0} ({1}), internal calibration of {2}", device.SerialNumber, device.DeviceType, device.LastInternalDeviceCalibrationDate);

        // A gain/phase sweep from 100 Hz to 1 MHz, 11 points.
        IAutoMeasurement sweep = doc.Measurements.AddFrequencySweepMeasurement();
        sweep.FrequencySweepSettings.SetMeasurementTypeGain();
        sweep.FrequencySweepSettings.StartFrequency = 100;
        sweep.FrequencySweepSettings.StopFrequency = 1e6;
        sweep.FrequencySweepSettings.SweepMode = Velteto.BodeAnalyzer.Measurement.Sweep.SweepMode.Logarithmic;
        sweep.FrequencySweepSettings.NumberOfPoints = 11;
        // The network sits between the output and channel 2 (50 ohm input); channel 1 is the reference.
        sweep.DeviceSettings.Channels[2].Termination50Ohm = true;
        sweep.Execute();
        PrintSweep(sweep.Results);

        // Single frequency: gain at 10 kHz, then the impedance of the stand-in's DUT.
        IAutoMeasurement gain = doc.Measurements.AddSingleFrequencyMeasurement(BaseTest.MeasurementMode.Gain);
        gain.SingleFrequencySettings.SourceFrequency = 10e3;
        gain.DeviceSettings.Channels[2].Termination50Ohm = true;
        gain.Execute();
        Console.WriteLine("Single frequency 10 kHz: {0:F2} dB, {1:F1} deg", gain.Results[1].AbsDB, gain.Results[1].ArgDeg);

        IAutoMeasurement impedance = doc.Measurements.AddSingleFrequencyMeasurement(BaseTest.MeasurementMode.Impedance);
        impedance.SingleFrequencySettings.SourceFrequency = 10e3;
        impedance.Execute();
        Console.WriteLine("Impedance 10 kHz: Rs = {0:G4} ohm, Cs = {1:G4} F", impedance.Results[1].Rs, impedance.Results[1].Cs);

        // User calibration (thru) of the sweep, saved and loaded again.
        string calFile = Path.Combine(Path.GetTempPath(), "AutomationClient.mcal");
        Console.WriteLine("User gain calibration: {0}", sweep.UserCalibration.ExecuteGainPhase());
        Console.WriteLine("Saved: {0}, loaded: {1}, in use: {2}", sweep.SaveCalibration(calFile), sweep.LoadCalibration(calFile), sweep.UserCalibration.GainPhaseEnabled);

        // Wrong calls that the interface checks.
        try
        {
            IAutoMeasurement none = doc.Measurements[doc.Measurements.Count + 1];
        }
        catch (Exception e)
        {
            Console.WriteLine("Index out of range: {0}: {1}", e.GetType().Name, e.Message);
        }
        device.SwitchSourceOff();
        ((BodeApplication)bode).Dispose();
        try
        {
            IAutoMeasurements gone = doc.Measurements;
        }
        catch (Exception e)
        {
            Console.WriteLine("Detached object: {0}", e.Message);
        }
        bode.Quit();
        return 0;
    }

    /// <summary>Measured gain and phase next to the stand-in's series R-C (100 ohm, 100 nF) into 50 ohm.</summary>
    static void PrintSweep(IAutoResults results)
    {
        double[] f = results.GetFrequencies();
        double[] db = results.GetValues(ResultType.AbsDB);
        double[] deg = results.GetValues(ResultType.ArgDeg);
        Console.WriteLine("{0,12} {1,10} {2,10} {3,10} {4,10}", "f/Hz", "gain/dB", "phase/deg", "exp. dB", "exp. deg");
        for (int i = 0; i < f.Length; i++)
        {
            double w = 2 * Math.PI * f[i];
            // H = 50 / (50 + R + 1/(j w C))
            double re = 150.0, im = -1.0 / (w * 100e-9);
            double mag = 50.0 / Math.Sqrt(re * re + im * im);
            double phase = -Math.Atan2(im, re) * 180 / Math.PI;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,12:G6} {1,10:F2} {2,10:F1} {3,10:F2} {4,10:F1}", f[i], db[i], deg[i], 20 * Math.Log10(mag), phase));
        }
    }
}
