using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velteto.Chart;
using Xunit;

namespace Chart.Tests
{
    public class LogZoomTests
    {
        /// <summary>Zooming a logarithmic sweep in around its middle shows exactly the returned range from the left to the right edge of the plot.</summary>
        [Fact]
        public void ZoomedLogSweepShowsTheZoomRange()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = PanelTests.ShowPanel(form);
                PanelTests.Feed(panel, 1, f => -20 * Math.Log10(f / 100));
                BaseSweep sweep = panel.GetActiveBaseSweep(0) as BaseSweep;
                var range = sweep.ZoomingXAxis(PanelTests.Freqs[25], true, false);
                Application.DoEvents();
                int width = sweep.GetRectAxis().Width;
                Assert.InRange(sweep.GetPixelXCoordinate(range.Begin), -2, 2);
                Assert.InRange(sweep.GetPixelXCoordinate(range.End), width - 2, width + 2);
            }
        }

        /// <summary>After a zoom, the chart menu's X axis › Reset shows the whole sweep again, Y axis › Reset the trace's whole Y range and Optimize the whole sweep with its Y fitted.</summary>
        [Fact]
        public void AxisResetsShowTheWholeAxisAgain()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = PanelTests.ShowPanel(form);
                PanelTests.Feed(panel, 1, f => -20 * Math.Log10(f / 100));
                BaseSweep sweep = panel.GetActiveBaseSweep(0) as BaseSweep;
                Action<string> reset = axis => sweep.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == axis)
                    .MenuItems.Cast<MenuItem>().First(m => m.Text == LocalizedStrings.menuItemReset).PerformClick();
                RangeMinMax x = panel.GetXRange(0, sweep.ChartType), y = panel.GetYRange(0, sweep.ChartType);
                sweep.ZoomingXAxis(PanelTests.Freqs[25], true, false);
                reset(LocalizedStrings.menuItemXAxis);
                int width = sweep.GetRectAxis().Width;
                Assert.InRange(sweep.GetPixelXCoordinate(x.Min), -2, 2);
                Assert.InRange(sweep.GetPixelXCoordinate(x.Max), width - 2, width + 2);

                sweep.ZoomingYAxis((y.Begin + y.End) / 2, 0, true, false);
                reset(LocalizedStrings.menuItemYAxis);
                Assert.InRange(sweep.TransformGraphToPixels(new PointF(1000, (float)y.End), false).Y - sweep.GetRectGraph().Top, -2, 2);

                // Optimize on a zoom with the optimised range stored (as after an auto-optimised sweep): with Auto optimize on, then off
                sweep.Optimizer.Activated = true;
                for (int i = 0; i < 2; i++)
                {
                    sweep.ZoomingXAxis(PanelTests.Freqs[25], true, false);
                    sweep.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == LocalizedStrings.menuItemOptimize).PerformClick();
                    Assert.InRange(sweep.GetPixelXCoordinate(x.Max), width - 2, width + 2);
                    Assert.InRange(sweep.TransformGraphToPixels(new PointF(100, 0), false).Y - sweep.GetRectGraph().Top, -2, 2);
                }
            }
        }
    }
}
