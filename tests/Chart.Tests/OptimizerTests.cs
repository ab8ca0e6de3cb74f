/*
 * Two panel tests on a trace falling from 0 dB to -60 dB. The first turns Auto optimize on before
 * feeding the sweep, then checks that the resulting range reaches both the panel's Y range and the
 * chart's Y axis 1. The second clicks Optimize in the chart menu while a cursor is on, then checks
 * that the plot control takes the new minimum and paints again.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Velteto.Chart;
using Xunit;

namespace Chart.Tests
{
    /// <summary>Auto-optimize of a sweep chart: the optimizer's range reaches the trace's Y axis.</summary>
    public class OptimizerTests
    {
        [Fact]
        public void AutoOptimizeBringsTheCurveIntoView()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = PanelTests.ShowPanel(form);
                BaseSweep chart = panel.GetBaseSweep(0);
                // Set before feeding, so the range checked below comes from optimizing the fed
                // data and not from a menu click.
                chart.Optimizer.Activated = true;
                PanelTests.Feed(panel, 1, f => -20 * Math.Log10(f / 100)); // 0 dB at 100 Hz down to -60 dB at 100 kHz
                RangeMinMax y = panel.GetYRange(0, ChartConstantsEnums.BodeChartTypes.SweepFrequency);
                Assert.Equal(-60, y.Begin, 6);
                Assert.Equal(0, y.End, 6);
                Assert.Equal(-60, chart.GetYAxisBottom(1), 6);
                Assert.Equal(0, chart.GetYAxisTop(1), 6);
            }
        }

        /// <summary>With a cursor on, Optimize in the chart's menu redraws the chart in the new Y range at once.</summary>
        [Fact]
        public void OptimizeRedrawsWhileACursorIsOn()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = PanelTests.ShowPanel(form);
                var chart = (Control)panel.GetBaseSweep(0);
                Pesgo pesgo = PanelTests.Find<Pesgo>(chart)[0];
                PanelTests.Feed(panel, 1, f => -20 * Math.Log10(f / 100));
                panel.UpdateCursorEnabled(0, true);
                panel.UpdateCursorGrid(0, PanelTests.Freqs[10]);
                panel.UpdateCursor(0);
                // Lets the redraws from the cursor setup finish first, so the paint counter below
                // counts only what follows the click.
                Application.DoEvents();
                int paints = 0;
                pesgo.Paint += (s, e) => paints++;
                chart.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == LocalizedStrings.menuItemOptimize).PerformClick();
                Application.DoEvents();
                // -60 is the trace's lowest value, so the plot's manual Y minimum was refitted to
                // the data.
                Assert.Equal(-60, pesgo.PeGrid.Configure.ManualMinY, 6);
                Assert.True(paints > 0, "redrawn");
            }
        }
    }
}
