using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Report;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The main window's report of a sweep as the program (not automation) has it. In the
    /// collection of AppTests, ordered by name like it, so AppTests' measuring test runs first.
    /// </summary>
    [Collection("Test collection for App.Tests.AppTests")]
    [TestCaseOrderer("App.Tests.ByName", "App.Tests")]
    public class WindowJobTests
    {
        [Fact]
        public void ReportOfASweepHoldsThePictureOfItsChart()
        {
            BodeApplication app = AppTests.OpenDefault();
            app.SelectMeasurement((int)MeasurementType.Sweep, true);
            // As MainFrame.Init does for every sweep window.
            ((BaseSweepForm)app.Document.TestForms[(int)MeasurementType.Sweep]).InitPanel(-1);

            ReportData data = new ReportData();
            data.CollectData(app, (int)MeasurementType.Sweep);

            Assert.StartsWith(@"{\rtf1{\pict\pngblip", data.DataSweep.RTFTrace1String);
        }
    }
}
