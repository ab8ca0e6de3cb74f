using System;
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
        /// <summary>Shows the value 0.6 + j0.4 times scale and returns how many pixels it turned black.</summary>
        private static int ShowsPoint(BaseVector chart, Control plot, double scale = 1)
        {
            using (var form = new Form { Width = 500, Height = 500 })
            {
                chart.Dock = DockStyle.Fill;
                form.Controls.Add(chart);
                form.Show();
                chart.InitChart();
                int before = PanelTests.CountPixels(plot, Color.Black);
                chart.UpdateValue(new ComplexUI(0.6 * scale, 0.4 * scale));
                chart.UpdateChart();
                Application.DoEvents();
                int drawn = PanelTests.CountPixels(plot, Color.Black) - before;
                Assert.True(drawn > 20, "vector drawn");
                return drawn;
            }
        }

        [Fact]
        public void CartesianChartShowsThePoint()
        {
            var chart = new ChartVectorCartesian(new GDiagScale(-1, 1, -1, 1, 1, ""), "Gain");
            ShowsPoint(chart, PanelTests.Find<Pesgo>(chart)[0]);
        }

        /// <summary>On the impedance form's ±100 scale the arrow looks as it does on the ±1 gain scale, its head a small part of it.</summary>
        [Fact]
        public void ArrowKeepsItsShapeOnTheImpedanceScale()
        {
            Func<double, int> drawn = range =>
            {
                var chart = new ChartVectorCartesian(new GDiagScale(-range, range, -range, range, range, ""), "Impedance");
                return ShowsPoint(chart, PanelTests.Find<Pesgo>(chart)[0], range);
            };
            Assert.InRange(drawn(100), 1, 2 * drawn(1));
        }

        [Fact]
        public void PolarChartShowsThePoint()
        {
            var chart = new ChartVectorPolar(new GDiagScale(-1, 1, -1, 1, 1, ""), "Gain");
            ShowsPoint(chart, PanelTests.Find<Pepso>(chart)[0]);
        }
    }
}
