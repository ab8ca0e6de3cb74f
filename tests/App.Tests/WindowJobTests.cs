using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Forms;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Report;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The main window's jobs on a sweep as the program (not automation) has them: the report,
    /// the shaped level dialog and the print preview. In the collection of AppTests, ordered by
    /// name like it, so AppTests' measuring test runs first.
    /// </summary>
    [Collection("Test collection for App.Tests.AppTests")]
    [TestCaseOrderer("App.Tests.ByName", "App.Tests")]
    public class WindowJobTests
    {
        /// <summary>The report data of the default configuration's sweep, its window set up as the program has it.</summary>
        private static ReportData SweepReportData(BodeApplication app)
        {
            app.SelectMeasurement((int)MeasurementType.Sweep, true);
            // As MainFrame.Init does for every sweep window.
            ((BaseSweepForm)app.Document.TestForms[(int)MeasurementType.Sweep]).InitPanel(-1);

            ReportData data = new ReportData();
            data.CollectData(app, (int)MeasurementType.Sweep);
            return data;
        }

        [Fact]
        public void ReportOfASweepHoldsThePictureOfItsChart()
        {
            ReportData data = SweepReportData(AppTests.OpenDefault());

            Assert.StartsWith(@"{\rtf1{\pict\pngblip", data.DataSweep.RTFTrace1String);
        }

        /// <summary>Types text into a cell of the grid as the user does: begin the edit, type, end it.</summary>
        private static void Edit(DataGridView grid, int column, int row, string text)
        {
            grid.CurrentCell = grid[column, row];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.EndEdit();
        }

        [Fact]
        public void ShapedLevelGridTakesAWrongOrEmptyDelta()
        {
            BodeApplication app = AppTests.OpenDefault();
            app.SelectMeasurement((int)MeasurementType.Sweep, true);
            // As MainFrame.OnShapedLevelClicked opens it.
            using (formLevelShapes form = new formLevelShapes(1, 50e6, 100e3, 30e6, -27, 13, app, "", SweepMode.Linear))
            {
                form.Show();
                DataGridView grid = (DataGridView)form.Controls.Find("dataGridView1", true).Single();
                grid.Focus();
                Edit(grid, 0, 0, "10k");
                Edit(grid, 1, 0, "100k");
                Assert.Equal("13.00 dBm", grid[2, 0].Value);
                Assert.Equal(Velteto.BodeAnalyzer.Properties.Resources.ShapedLevelMessageRed, grid[3, 0].ToolTipText);

                Edit(grid, 1, 0, "");
                Assert.Null(grid[1, 0].Value);
                // a text with no number reads as 0 dB
                Edit(grid, 1, 0, "abc");
                Assert.Equal("0.00 dB", grid[1, 0].Value);
            }
        }

        [Fact]
        public void PrintFromThePreviewRunsThePreviewsPrint()
        {
            BodeApplication app = AppTests.OpenDefault();
            ReportData data = SweepReportData(app);

            StringWriter trace = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(trace);
            Trace.Listeners.Add(listener);
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                formReportPreview preview = Application.OpenForms.OfType<formReportPreview>().FirstOrDefault();
                if (preview == null)
                    return;
                timer.Stop();
                preview.Controls["reportViewer1"].Controls.OfType<ToolStrip>().Single().Items["Print"].PerformClick();
                preview.Close();
            };
            timer.Start();
            try
            {
                // As MainFrame.PrintMeasurement does for File › Print Preview.
                using (formReportTest report = new formReportTest(formReportTest.PrintingType.PrinterPreview))
                {
                    report.Show();
                    report.Hide();
                    report.PrepareMeasurementReport(app, (int)MeasurementType.Sweep, data);
                }
            }
            finally
            {
                timer.Dispose();
                Trace.Listeners.Remove(listener);
            }
            // There is no printer here: the preview's own print reports that on the trace.
            Assert.Contains("formReportPreview.SetPaperFormatAndPrint", trace.ToString());
        }
    }
}
