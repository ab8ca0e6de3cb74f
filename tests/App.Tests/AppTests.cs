/*
 * Drives BodeApplication as the program and as an automation client, with the simulated Bode 100
 * behind the driver: it saves and reopens configuration files, feeds a made-up sweep into the
 * sweep test and reads it back from the chart, writes CSV and clipboard text, collects report
 * data, and runs automation calls and their errors. OpenDefault builds each program-mode
 * application from the default configuration file, and OneSweep hands results to a sweep test
 * through the same entry its evaluation uses. The simulated device and Options.Default are shared
 * by the whole process, so StartsOfflineWithoutDevice plugs the device back in within a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.Clipboard;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.Report;
using Velteto.BodeAnalyzer.UI;
using Velteto.Chart;
using Velteto.USBIODriver;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace App.Tests
{
    /// <summary>
    /// Runs the tests of a class in the order of their names: the one that measures on the
    /// stand-in device runs before the others create applications of their own in this process.
    /// </summary>
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            // OrderBy is stable, so cases of one method keep their order; by name,
            // AutomationMeasurementFromXmlIsJudgedByItsDeviation sorts first among AppTests.
            return testCases.OrderBy(t => t.TestMethod.Method.Name);
        }
    }

    /// <summary>
    /// The program as MainFrame and an automation client join it: files, start, CSV, clipboard,
    /// report and automation. The test host is not BodeAnalyzer.exe, so BodeApplication runs in
    /// automation mode, as for any client.
    /// </summary>
    [TestCaseOrderer("App.Tests.ByName", "App.Tests")]
    public class AppTests
    {
        private static string TempFile(string name)
        {
            // Fixed names in the temp folder, so each run overwrites the files of the previous
            // one.
            return Path.Combine(Path.GetTempPath(), "App.Tests." + name);
        }

        /// <summary>A BodeApplication as the program (BodeAnalyzer.exe) has it, not in automation mode.</summary>
        internal static BodeApplication NewProgramApplication()
        {
            BodeApplication app = new BodeApplication();
            app.Document.Automation = false;
            return app;
        }

        /// <summary>The default configuration, opened through the program's own serializer.</summary>
        internal static BodeApplication OpenDefault()
        {
            BodeApplication app = NewProgramApplication();
            string file = app.DefaultConfigurationFilePath;
            // The path goes in by ref; the caller here does not read it back.
            app.DeSerialize(ref file);
            return app;
        }

        private static BaseSweepTest.BaseSweepTestSettings SweepSettings(BodeApplication app)
        {
            // TestForms is indexed by the MeasurementType value; the cast throws if that slot
            // holds settings of another kind.
            return (BaseSweepTest.BaseSweepTestSettings)app.Document.TestForms[(int)MeasurementType.Sweep].Test.Settings;
        }

        [Fact]
        public void SavedFileOpensAgainWithItsSettings()
        {
            BodeApplication app = OpenDefault();
            // The default configuration holds five test forms.
            Assert.Equal(5, app.Document.TestForms.Count);
            SweepSettings(app).StartFrequency = 1234.0;
            string file = TempFile("roundtrip.bodex");
            app.Serialize(file);
            // FileChanged compares the document with the saved file: false right after Serialize,
            // true once StartFrequency moves from 1234 to 2000.
            Assert.False(app.FileChanged(file));

            SweepSettings(app).StartFrequency = 2000.0;
            Assert.True(app.FileChanged(file));

            BodeApplication reopened = NewProgramApplication();
            reopened.DeSerialize(ref file);
            // The reopened application sees 1234, the saved value, not the 2000 set after saving.
            Assert.Equal(1234.0, SweepSettings(reopened).StartFrequency);
        }

        /// <summary>One sweep of the given gain, handed to the test as its evaluation hands it over.</summary>
        internal static void OneSweep(BaseSweepTest sweep, double gain)
        {
            // The package is sized from the test's own frequency grid, so point i belongs to
            // frequency f[i].
            double[] f = ((BaseSweepTest.TestResults)sweep.Results).Frequency;
            var package = new BaseSweepTest.TestResults.ResultPackage(f.Length, f.Length, MeasTaskType.Gain);
            for (int i = 0; i < f.Length; i++)
            {
                // The one value v fills every averaged and raw slot of point i, so whichever the
                // chart reads, it sees the given gain.
                ComplexDBTg v = new ComplexDBTg(gain, 0.0, 0, f[i]);
                package.AddAverageMeasurement(i, v, v, v, v, v, v, new[] { AVGType.DATA, AVGType.DATA }, new[] { false, false });
                package.AddMeasurement(i, v);
            }
            // Results arrive here as they do from the evaluation, so the sweep stores and shows
            // them like measured data.
            sweep.OnNewResults(package);
        }

        [Fact]
        public void ReopenedSweepShowsItsPointsInTheChart()
        {
            BodeApplication app = OpenDefault();
            app.SelectMeasurement((int)MeasurementType.Sweep, true);
            BaseSweepTest sweep = (BaseSweepTest)app.Document.TestForms[(int)MeasurementType.Sweep].Test;
            double[] f = ((BaseSweepTest.TestResults)sweep.Results).Frequency;
            OneSweep(sweep, 0.5);
            string file = TempFile("sweep.bodex");
            app.Serialize(file);

            BodeApplication reopened = NewProgramApplication();
            reopened.DeSerialize(ref file);
            BaseSweepForm form = (BaseSweepForm)reopened.Document.TestForms[(int)MeasurementType.Sweep];
            // as MainFrame.OpenFile shows the selected test
            form.ImmediatelyUpdateUI(true);

            GChartPanel panel = (GChartPanel)form.Controls.Find("gChartPanel", true)[0];
            // Finds the chart and subset that hold the data signal of trace 1.
            panel.ChartMapper.GetSignal(1, ChartConstantsEnums.SignalType.Data, ChartMapper.DataId(1), out short chart, out short subset);
            // Read at the middle frequency, e.g. index 100 of 201 points, and compared to six
            // decimal places.
            Assert.Equal(0.5, ((BaseSweep)panel.GetActiveBaseSweep(chart)).GetValue(subset, f[f.Length / 2]), 6);

            // shown in dB, the chart holds the same points in the new format
            ((System.Windows.Forms.ComboBox)form.Controls.Find("comboBoxFormat1", true)[0]).SelectedItem = BaseTest.FormatMode.MagDB;
            panel.ChartMapper.GetSignal(1, ChartConstantsEnums.SignalType.Data, ChartMapper.DataId(1), out chart, out subset);
            // After the switch to MagDB, the same point reads 20·log10(0.5), about -6.0206 dB.
            Assert.Equal(20 * Math.Log10(0.5), ((BaseSweep)panel.GetActiveBaseSweep(chart)).GetValue(subset, f[f.Length / 2]), 6);
        }

        [Fact]
        public void StartsOfflineWithoutDevice()
        {
            // The device leaves the shared simulated bus before MainFrame starts, so startup finds
            // none; finally plugs it in again for the tests that follow in this process.
            SimulatedBode100.Device.Unplug();
            try
            {
                using (MainFrame frame = new MainFrame(null))
                {
                    SplashScreen.CloseForm();
                    Assert.False(frame.BodeApplication.IsOnline);
                    // Without a device, the document selects its ZeroDevice.
                    Assert.Same(frame.BodeApplication.Document.ZeroDevice, frame.BodeApplication.Document.SelectedDevice);
                }
            }
            finally
            {
                SimulatedBode100.Device.PlugIn();
            }
        }

        [Fact]
        public void CsvUsesTheOptionsSeparatorsOneRowPerPoint()
        {
            BodeApplication app = OpenDefault();
            BaseSweepTest sweep = (BaseSweepTest)app.Document.TestForms[(int)MeasurementType.Sweep].Test;
            int points = ((BaseSweepTest.TestResults)sweep.Results).Frequency.Length;
            string file = TempFile("sweep.csv");

            // Options.Default is process-wide; the writer gets its separators passed in rather
            // than reading them.
            Options.Default.CSValueSeparator = ";";
            Options.Default.CSVDecimalSeparator = ",";
            // A copy of InvariantCulture with only the decimal separator replaced, so 1234.5 is
            // written as 1234,5.
            CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = Options.Default.CSVDecimalSeparator;
            new CSVWriter(Options.Default.CSValueSeparator, culture).WriteFrequencySweepData(file, "comment", sweep);

            string[] lines = File.ReadAllLines(file);
            Assert.Equal("comment", lines[0]);
            Assert.StartsWith("Frequency (Hz);", lines[1]);
            // Two header lines, the comment and the captions, then one row per frequency point.
            Assert.Equal(points, lines.Length - 2);
            int columns = lines[1].Split(';').Length;
            Assert.All(lines.Skip(2), row => Assert.Equal(columns, row.Split(';').Length));
            // The first data row holds no dot, so the comma from the options was used for
            // decimals.
            Assert.DoesNotContain(".", lines[2]);
        }

        [Fact]
        public void ClipboardTextHasOneCaptionAndValuePerLine()
        {
            BodeClipboarding clip = new BodeClipboarding(IntPtr.Zero);
            GeneralTestData general = new GeneralTestData();
            general.DUTdelay = "0 s";
            general.DUTdelayLabel = "DUT Delay";
            general.DeviceSerialNumber = "SIM100";
            clip.LoadDataSources(null, general);

            string[] lines = clip.GetText().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // The value of DUTdelay is shown under the caption in DUTdelayLabel, separated by a
            // tab, and the label field gets no line of its own.
            Assert.Contains("DUT Delay\t0 s", lines);
            // DeviceSerialNumber has no label field, so its line starts with the field name.
            Assert.Contains("DeviceSerialNumber\tSIM100", lines);
            Assert.DoesNotContain(lines, l => l.StartsWith("DUTdelayLabel"));
        }

        [Fact]
        public void ReportDataHoldsTheSelectedMeasurement()
        {
            BodeApplication app = OpenDefault();
            app.SelectMeasurement((int)MeasurementType.Sweep, true);
            SweepSettings(app).StartFrequency = 1000.0;

            ReportData data = new ReportData(false);
            data.FileName = "report.bodex";
            data.CollectData(app, (int)MeasurementType.Sweep);

            Assert.Equal("report.bodex", data.DataGeneral.FileName);
            Assert.NotNull(data.DataSweep);
            // The start frequency of 1000.0 Hz appears formatted as "1.000 kHz".
            Assert.Equal("1.000 kHz", data.DataSweep.StartFrequency);
        }

        [Fact]
        public void AutomationMeasurementFromXmlIsJudgedByItsDeviation()
        {
            // Built through the automation interface, as a client would build it, with the
            // simulated device selected and initialised before the XML is loaded.
            IAutoBodeApplication bode = new BodeApplication();
            bode.Document.Devices.ScanForDevices();
            bode.Document.Devices[1].SelectAndInit();
            string xml = TempFile("measurements.xml");
            // Gain at 10 kHz of the stand-in's series R-C (100 ohm, 100 nF) into 50 ohm: -12.82 dB.
            new XDocument(new XElement("Test",
                new XElement("SingleFrequencyMeasurement", new XAttribute("measMode", "Gain"),
                    new XElement("SingleFrequencySettings",
                        new XElement("SourceFrequency", new XAttribute("value", "10000.0"))),
                    new XElement("DeviceSettings",
                        new XElement("Channels", new XAttribute("index", "2"),
                            new XElement("Termination50Ohm", new XAttribute("value", "True")))),
                    new XElement("ExpectedResult",
                        new XElement("LinearDeviation",
                            new XElement("TargetProperty", new XAttribute("value", "AbsDB")),
                            new XElement("TargetValue", new XAttribute("value", "-12.82")),
                            new XElement("MaxDeviation", new XAttribute("value", "0.2")))))))
                .Save(xml);

            // the same file on a machine with a comma as its decimal separator
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as decimal separator, yet "10000.0" and "-12.82" must still read
            // as written; finally restores the culture even if loading throws.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Dictionary<IAutoMeasurement, Velteto.BodeAnalyzer.Automation.Interfaces.IDeviation> loaded;
            try
            {
                loaded = MeasurementManager.LoadTestFromXml((BodeDocument)bode.Document, xml);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // Single throws unless the file gave exactly one measurement.
            IAutoMeasurement measurement = loaded.Keys.Single();
            Assert.Equal(10000.0, measurement.SingleFrequencySettings.SourceFrequency);
            Assert.True(measurement.DeviceSettings.Channels[2].Termination50Ohm);
            // Execute measures on the simulated device.
            Assert.True(measurement.Execute());
            Assert.True(AutoResultChecker.SimpleValidate(measurement.Results, loaded[measurement]));
            // Against a target of -10 dB with 0.2 allowed, the same result of about -12.82 dB is
            // 2.82 dB off and fails.
            Assert.False(AutoResultChecker.SimpleValidate(measurement.Results, new LinearDeviation("AbsDB", -10.0, 0.2)));
        }

        [Fact]
        public void WrongAutomationCallsGiveTheCodesErrors()
        {
            BodeApplication app = new BodeApplication();
            IAutoDocument doc = ((IAutoBodeApplication)app).Document;

            // With no device selected, adding a measurement is refused with this message.
            Exception noDevice = Assert.ThrowsAny<Exception>(() => doc.Measurements.AddFrequencySweepMeasurement());
            Assert.Equal("You have to select a device before you can add a measurement.", noDevice.Message);
            // The mode value 7 is refused with its own message.
            Exception mode = Assert.ThrowsAny<Exception>(() => doc.Measurements.AddSingleFrequencyMeasurement((BaseTest.MeasurementMode)7));
            Assert.Equal("The measurement mode parameter is not valid.", mode.Message);

            IAutoMeasurement gain = doc.Measurements.AddSingleFrequencyMeasurement(BaseTest.MeasurementMode.Gain);
            // With one measurement added, index 2 is out of range.
            Assert.ThrowsAny<ArgumentOutOfRangeException>(() => doc.Measurements[2]);

            app.Dispose();
            // After Dispose, the document interface taken earlier throws on use.
            Exception detached = Assert.ThrowsAny<Exception>(() => doc.Measurements);
            Assert.Equal("Automation object not connected any more.", detached.Message);
        }
    }
}
