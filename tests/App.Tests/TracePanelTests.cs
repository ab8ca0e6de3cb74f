using System.Windows.Forms;
using Kerido.Controls;
using Velteto.BodeAnalyzer.Controls;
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
    }
}
