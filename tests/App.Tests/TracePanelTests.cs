using System.IO;
using System.Windows.Forms;
using Kerido.Controls;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.Chart;
using Xunit;
using static App.Tests.WindowJobTests;

namespace App.Tests
{
    /// <summary>
    /// The sweep window's trace panel (Y boxes, Y scale and diagram buttons, unwrapped phase,
    /// cursors), driven as the user drives it. In the collection of AppTests, ordered by name like it.
    /// </summary>
    [Collection("Test collection for App.Tests.AppTests")]
    [TestCaseOrderer("App.Tests.ByName", "App.Tests")]
    public class TracePanelTests
    {
        /// <summary>The box beside the label, in the label's row.</summary>
        private static DoubleTextBox BoxBeside(BaseSweepForm form, string label)
        {
            Label labelControl = Find<Label>(form, label);
            TableLayoutPanel table = (TableLayoutPanel)labelControl.Parent;
            return (DoubleTextBox)table.GetControlFromPosition(1, table.GetRow(labelControl));
        }

        /// <summary>Each trace shows its own Y max box beside "Y max", and a value entered there is the top of its axis.</summary>
        [Fact]
        public void EachTraceShowsItsYMaxAboveItsYMin()
        {
            BaseSweepForm form = OpenSweepForm();
            Find<CheckBox>(form, "checkBoxEnableTrace2").Checked = true;
            GChartPanel chart = Find<GChartPanel>(form, "gChartPanel");
            for (int i = 0; i < 2; i++)
            {
                DoubleTextBox max = BoxBeside(form, "labelYmax" + (i + 1));
                Control page = max.Parent.Parent;
                Assert.Same(page, ((MultiPaneControl)page.Parent).SelectedPage);
                // typed into Y max and entered
                max.UpdateValue(90);
                Assert.Equal(90, chart.GetYRange(i, ChartConstantsEnums.BodeChartTypes.SweepFrequency).End);
            }
        }

        /// <summary>Trace 2's unwrapped phase: 1M typed beside "Start" and 10M beside "Stop" are its start and stop.</summary>
        [Fact]
        public void Trace2UnwrappedStartAndStopBoxesAreInTheirRows()
        {
            BaseSweepForm form = OpenSweepForm();
            Find<CheckBox>(form, "checkBoxEnableTrace2").Checked = true;
            Find<CheckBox>(form, "checkBoxUnwrapped2").Checked = true;
            Find<CheckBox>(form, "checkBoxUnwrappedStart2").Checked = true;
            BoxBeside(form, "labelUnwrappedPStart2").UpdateValue(1e6);
            Find<CheckBox>(form, "checkBoxUnwrappedStop2").Checked = true;
            BoxBeside(form, "labelUnwrappedPStop2").UpdateValue(1e7);
            BaseSweepTest.TestResults.TraceResults trace = ((BaseSweepTest.TestResults)form.Test.Results).Trace[1];
            Assert.Equal(1e6, trace.UnwrappedPhaseStartFrequency);
            Assert.Equal(1e7, trace.UnwrappedPhaseStopFrequency);
            Assert.Equal("10.000 MHz", BoxBeside(form, "labelUnwrappedPStop2").Text);
            // the sweep now stops below it: the unwrapped phase stops where the sweep stops
            ((BaseSweepTest.BaseSweepTestSettings)form.Test.Settings).StopFrequency = 5e6;
            Assert.Equal(5e6, trace.UnwrappedPhaseStopFrequency);
        }

        /// <summary>Y max 90 and Y min -100 typed on a Phase trace come back when a new document opens the saved file.</summary>
        [Fact]
        public void TypedYLimitsSurviveSaveAndOpen()
        {
            BaseSweepForm form = OpenSweepForm();
            Find<ComboBox>(form, "comboBoxFormat1").SelectedItem = BaseTest.FormatMode.Phase;
            BoxBeside(form, "labelYmax1").UpdateValue(90);
            BoxBeside(form, "labelYmin1").UpdateValue(-100);

            form = SaveAndOpenInANewDocument(form, "App.Tests.ylimits.bodex");
            form.ImmediatelyUpdateUI(true);
            RangeMinMax y = Find<GChartPanel>(form, "gChartPanel").GetYRange(0, ChartConstantsEnums.BodeChartTypes.SweepFrequency);
            Assert.Equal(-100, y.Begin);
            Assert.Equal(90, y.End);
        }

        /// <summary>Trace 2 on, a Log Y scale, two diagrams, unwrapped phase from 1 MHz and both cursors come back with File › Open.</summary>
        [Fact]
        public void TracePanelSettingsAndCursorsSurviveSaveAndOpen()
        {
            BaseSweepForm form = OpenSweepForm();
            Find<CheckBox>(form, "checkBoxEnableTrace2").Checked = true;
            Find<RadioButton>(form, "radioButtonYLog1").Checked = true;
            Find<RadioButton>(form, "radioDiagram2").Checked = true;
            Find<CheckBox>(form, "checkBoxUnwrapped1").Checked = true;
            Find<CheckBox>(form, "checkBoxUnwrappedStart1").Checked = true;
            BoxBeside(form, "labelUnwrappedPStart1").UpdateValue(1e6);
            // both cursors ticked in the table, cursor 1 typed at 2 MHz
            GChartPanel chart = Find<GChartPanel>(form, "gChartPanel");
            chart.UpdateCursorEnabled(0, true);
            chart.UpdateCursorEnabled(1, true);
            chart.UpdateCursorGrid(0, 2e6);

            form = SaveAndOpenInANewDocument(form, "App.Tests.panel.bodex");
            form.ImmediatelyUpdateUI(true);
            chart = Find<GChartPanel>(form, "gChartPanel");
            Assert.True(Find<CheckBox>(form, "checkBoxEnableTrace2").Checked);
            Assert.True(Find<RadioButton>(form, "radioButtonYLog1").Checked);
            Assert.Equal(BaseSweep.YAxisScaleControl.Log, ((BaseSweep)chart.GetActiveBaseSweep(0)).YScale);
            Assert.True(Find<RadioButton>(form, "radioDiagram2").Checked);
            Assert.True(Find<CheckBox>(form, "checkBoxUnwrappedStart1").Checked);
            Assert.Equal("1.000 MHz", BoxBeside(form, "labelUnwrappedPStart1").Text);
            Assert.True(chart.GridCursorChecked(0) && chart.GridCursorChecked(1));
            Assert.Equal(2e6, chart.GetFrequencyFromCursorGrid(0));
        }
    }
}
