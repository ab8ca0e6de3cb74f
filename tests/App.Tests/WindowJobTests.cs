using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Forms;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Report;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.Chart;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The main window's jobs on a sweep as the program (not automation) has them: the report,
    /// the shaped level dialog, the print preview and the sweep chart's units and copies. In the collection of AppTests, ordered by
    /// name like it, so AppTests' measuring test runs first.
    /// </summary>
    [Collection("Test collection for App.Tests.AppTests")]
    [TestCaseOrderer("App.Tests.ByName", "App.Tests")]
    public class WindowJobTests
    {
        /// <summary>The sweep window of the default configuration, selected and set up as MainFrame.Init does.</summary>
        internal static BaseSweepForm OpenSweepForm()
        {
            BodeApplication app = AppTests.OpenDefault();
            app.SelectMeasurement((int)MeasurementType.Sweep, true);
            BaseSweepForm form = (BaseSweepForm)app.Document.TestForms[(int)MeasurementType.Sweep];
            form.InitPanel(-1);
            return form;
        }

        /// <summary>The sweep window of a new document that opens the file the form's document is saved to (as File › Save, then File › Open).</summary>
        internal static BaseSweepForm SaveAndOpenInANewDocument(BaseSweepForm form, string fileName)
        {
            string file = Path.Combine(Path.GetTempPath(), fileName);
            form.Application.Serialize(file);
            BodeApplication reopened = AppTests.NewProgramApplication();
            reopened.DeSerialize(ref file);
            return (BaseSweepForm)reopened.Document.TestForms[(int)MeasurementType.Sweep];
        }

        internal static T Find<T>(BaseSweepForm form, string name) where T : Control
        {
            return (T)form.Panel.Controls.Find(name, true)[0];
        }

        /// <summary>The report data of the sweep, as the main window collects it.</summary>
        private static ReportData SweepReportData(BaseSweepForm form)
        {
            ReportData data = new ReportData();
            data.CollectData(form.Application, (int)MeasurementType.Sweep);
            return data;
        }

        [Fact]
        public void ReportOfASweepHoldsThePictureOfItsChart()
        {
            ReportData data = SweepReportData(OpenSweepForm());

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

        /// <summary>The shaped level dialog as MainFrame.OnShapedLevelClicked opens it, shown, and its grid.</summary>
        private static formLevelShapes OpenShapedLevel(BodeApplication app, out DataGridView grid)
        {
            formLevelShapes form = new formLevelShapes(1, 50e6, 100e3, 30e6, -27, 13, app, "", SweepMode.Linear);
            form.Show();
            grid = (DataGridView)form.Controls.Find("dataGridView1", true).Single();
            return form;
        }

        [Fact]
        public void ShapedLevelKeepsASecondTypedRowOnTheToolbarOk()
        {
            BodeApplication app = AppTests.OpenDefault();
            app.SelectMeasurement((int)MeasurementType.Sweep, true);
            DataGridView grid;
            using (formLevelShapes form = OpenShapedLevel(app, out grid))
            {
                grid.Focus();
                Edit(grid, 0, 0, "1M");
                Edit(grid, 1, 0, "-10");
                Edit(grid, 0, 1, "5M");
                Edit(grid, 1, 1, "-20");
                Assert.Equal("5.000 MHz", grid[0, 1].Value);

                // the toolbar's OK, clicked with the mouse
                ToolStrip toolStrip = (ToolStrip)form.Controls.Find("toolStrip1", true).Single();
                System.Drawing.Rectangle ok = toolStrip.Items["toolStripButtonOk"].Bounds;
                foreach (string name in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                    typeof(ToolStrip).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(toolStrip,
                        new object[] { new MouseEventArgs(name == "OnMouseMove" ? MouseButtons.None : MouseButtons.Left, 1, ok.X + 5, ok.Y + 5, 0) });
            }
            LevelList levels = ((BaseTest)app.Document.SelectedTest).LevelSetup.Levels;
            Assert.Equal(new[] { 1e6, 5e6 }, levels.Select(l => l.Frequency));
            Assert.Equal(new[] { -10.0, -20.0 }, levels.Select(l => l.LeveldB));
        }

        [Fact]
        public void ShapedLevelShowsTheStoredPointsWhenReopened()
        {
            BodeApplication app = AppTests.OpenDefault();
            app.SelectMeasurement((int)MeasurementType.Sweep, true);
            LevelSetup setup = ((BaseTest)app.Document.SelectedTest).LevelSetup;
            setup.Levels.AddLevel(1e6, -10, setup, 1);
            setup.Levels.AddLevel(5e6, -20, setup, 2);
            DataGridView grid;
            using (formLevelShapes form = OpenShapedLevel(app, out grid))
            {
                Assert.Equal("5.000 MHz", grid[0, 1].Value);
                Assert.Equal(2, setup.Levels.Count);
                form.Close();
            }
            // closed with 'X': the restored points follow a later reference level
            setup.LeveldBm += 3;
            Assert.Equal(setup.LeveldBm - 10, setup.Levels[0].CalcLeveldBm);
        }

        [Fact]
        public void PrintFromThePreviewRunsThePreviewsPrint()
        {
            BaseSweepForm form = OpenSweepForm();
            ReportData data = SweepReportData(form);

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
                    report.PrepareMeasurementReport(form.Application, (int)MeasurementType.Sweep, data);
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

        /// <summary>The cursor table and copied data take the unit of the format chosen in the trace panel.</summary>
        [Fact]
        public void SweepChartUnitFollowsTheTraceFormat()
        {
            BaseSweepForm form = OpenSweepForm();
            GChartPanel chart = Find<GChartPanel>(form, "gChartPanel");
            Assert.Equal(string.Empty, chart.getChartLabels(0).YUnit);

            Find<ComboBox>(form, "comboBoxFormat1").SelectedItem = BaseTest.FormatMode.Phase;
            Assert.Equal("°", chart.getChartLabels(0).YUnit);
            Assert.Equal("TR1: Phase", chart.GetGrid()[0, 2].Value.ToString());
        }

        /// <summary>The chart menu's "Copy with settings" puts the sweep's settings on the clipboard.</summary>
        [Fact]
        public void CopyWithSettingsCopiesTheSweepSettings()
        {
            BaseSweepForm form = OpenSweepForm();
            BaseSweep sweep = Find<GChartPanel>(form, "gChartPanel").GetActiveBaseSweep(0) as BaseSweep;
            Clipboard.Clear();
            sweep.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == LocalizedStrings.menuItemCopyWithSettings).PerformClick();

            Assert.Contains("Start frequency\t", Clipboard.GetText());
        }

        /// <summary>After a zoom into the chart, "Copy from zoom" makes the zoomed range the sweep's start and stop.</summary>
        [Fact]
        public void CopyFromZoomTakesTheZoomedRange()
        {
            BaseSweepForm form = OpenSweepForm();
            BaseSweepTest.BaseSweepTestSettings settings = (BaseSweepTest.BaseSweepTestSettings)form.Test.Settings;
            BaseSweep sweep = Find<GChartPanel>(form, "gChartPanel").GetActiveBaseSweep(0) as BaseSweep;
            Range zoom = sweep.ZoomingXAxis(1e6, true, false);
            Assert.Equal(ToggleMode.Enabled, settings.CopyFromZoom);
            // Reset axes: nothing to copy
            sweep.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == LocalizedStrings.menuItemResetAxes).PerformClick();
            Assert.Equal(ToggleMode.Disabled, settings.CopyFromZoom);
            zoom = sweep.ZoomingXAxis(1e6, true, false);

            // what the property panel's button does
            settings.CopyFromZoom = ToggleMode.Triggered;
            Assert.Equal(zoom.Begin, settings.StartFrequency, 3);
            Assert.Equal(zoom.End, settings.StopFrequency, 3);
        }

        /// <summary>A finished sweep of the given gain, stored with trace 1's Data -> Memory.</summary>
        private static void SweepToMemory(BaseSweepForm form, double gain)
        {
            AppTests.OneSweep((BaseSweepTest)form.Test, gain);
            form.ImmediatelyUpdatePanel();
            // a button clicks only while it is shown
            form.Show();
            Find<Button>(form, "buttonDataMem1").PerformClick();
        }

        /// <summary>What a signal of trace 1 shows in the chart at the sweep's middle frequency.</summary>
        private static double Shown(BaseSweepForm form, ChartConstantsEnums.SignalType type, string id)
        {
            GChartPanel panel = Find<GChartPanel>(form, "gChartPanel");
            double[] f = ((BaseSweepTest.TestResults)form.Test.Results).Frequency;
            panel.ChartMapper.GetSignal(1, type, id, out short chart, out short subset);
            return ((BaseSweep)panel.GetActiveBaseSweep(chart)).GetValue(subset, f[f.Length / 2]);
        }

        /// <summary>Data -> Memory keeps a sweep; the Display combo shows the next sweep divided by it, or both.</summary>
        [Fact]
        public void DataToMemoryKeepsTheSweepForDataDividedByMemory()
        {
            BaseSweepForm form = OpenSweepForm();
            // no sweep has finished yet
            Assert.False(Find<Button>(form, "buttonDataMem1").Enabled);
            SweepToMemory(form, 0.25);
            AppTests.OneSweep((BaseSweepTest)form.Test, 0.5);

            ComboBox display = Find<ComboBox>(form, "comboBoxDisplay1");
            display.SelectedItem = BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory;
            Assert.Equal(2.0, Shown(form, ChartConstantsEnums.SignalType.Calc, ChartMapper.CalcId(ChartConstantsEnums.DisplayMode.DataDivideByMemory, 1)), 6);
            display.SelectedItem = BaseSweepTest.TestResults.DisplayMode.DataAndMemory;
            Assert.Equal(0.25, Shown(form, ChartConstantsEnums.SignalType.Memory, ChartMapper.MemoryId(1, 1)), 6);
        }

        /// <summary>The memory slot and the display mode come back after Save and Open.</summary>
        [Fact]
        public void MemorySlotComesBackAfterSaveAndOpen()
        {
            BaseSweepForm form = OpenSweepForm();
            SweepToMemory(form, 0.25);
            Find<ComboBox>(form, "comboBoxDisplay1").SelectedItem = BaseSweepTest.TestResults.DisplayMode.Memory;

            BaseSweepForm shown = SaveAndOpenInANewDocument(form, "App.Tests.memory.bodex");
            // as MainFrame.OpenFile shows the selected test
            shown.ImmediatelyUpdateUI(true);
            Assert.Equal(BaseSweepTest.TestResults.DisplayMode.Memory, Find<ComboBox>(shown, "comboBoxDisplay1").SelectedItem);
            Assert.Equal(0.25, Shown(shown, ChartConstantsEnums.SignalType.Memory, ChartMapper.MemoryId(1, 1)), 6);
        }

        /// <summary>A chart comment added and moved comes back, at its new place, when a new document opens the saved file.</summary>
        [Fact]
        public void ChartCommentComesBackAtItsPlaceAfterSaveAndOpen()
        {
            BaseSweepForm form = OpenSweepForm();
            form.Show();
            BaseSweep sweep = Find<GChartPanel>(form, "gChartPanel").GetActiveBaseSweep(0) as BaseSweep;
            Action<BaseSweep, string, MouseButtons, Point> mouse = (chart, name, button, at) => typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(chart.Controls.OfType<Pesgo>().Single(), new object[] { new MouseEventArgs(button, 1, at.X, at.Y, 0) });
            mouse(sweep, "OnMouseMove", MouseButtons.None, new Point(100, 80));
            sweep.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == LocalizedStrings.menuItemAddAnnotation).PerformClick();
            // dragged from its marker to (200, 120)
            mouse(sweep, "OnMouseMove", MouseButtons.None, new Point(100, 80));
            mouse(sweep, "OnMouseMove", MouseButtons.Left, new Point(200, 120));
            PointF moved = sweep.TransformPixelToGraph(new Point(200, 120), false);

            BaseSweepForm shown = SaveAndOpenInANewDocument(form, "App.Tests.comment.bodex");
            shown.Show();
            sweep = Find<GChartPanel>(shown, "gChartPanel").GetActiveBaseSweep(0) as BaseSweep;
            mouse(sweep, "OnMouseDown", MouseButtons.Right, sweep.TransformGraphToPixels(moved, false));
            Assert.True(sweep.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == LocalizedStrings.menuItemDeleteAnnotation).Visible);
        }
    }
}
