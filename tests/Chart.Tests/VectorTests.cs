using System.Drawing;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Velteto.BodeAnalyzer.Helper;
using Velteto.Chart;
using Xunit;

namespace Chart.Tests
{
    /// <summary>The single-frequency vector charts show a measured point.</summary>
    public class VectorTests
    {
        private static void ShowsPoint(BaseVector chart, Control plot)
        {
            using (var form = new Form { Width = 500, Height = 500 })
            {
                chart.Dock = DockStyle.Fill;
                form.Controls.Add(chart);
                form.Show();
                chart.InitChart();
                int before = PanelTests.CountPixels(plot, Color.Black);
                chart.UpdateValue(new ComplexUI(0.6, 0.4));
                chart.UpdateChart();
                Application.DoEvents();
                Assert.True(PanelTests.CountPixels(plot, Color.Black) > before + 20, "vector drawn");
            }
        }

        [Fact]
        public void CartesianChartShowsThePoint()
        {
            var chart = new ChartVectorCartesian(new GDiagScale(-1, 1, -1, 1, 1, ""), "Gain");
            ShowsPoint(chart, PanelTests.Find<Pesgo>(chart)[0]);
        }

        [Fact]
        public void PolarChartShowsThePoint()
        {
            var chart = new ChartVectorPolar(new GDiagScale(-1, 1, -1, 1, 1, ""), "Gain");
            ShowsPoint(chart, PanelTests.Find<Pepso>(chart)[0]);
        }
    }
}
