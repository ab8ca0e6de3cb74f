using System;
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
    }
}
