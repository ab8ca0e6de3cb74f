using System;
using System.Linq;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Velteto.Chart;
using Xunit;

namespace Chart.Tests
{
    public class CursorTests
    {
        /// <summary>Cursor 1 set on the grid is drawn as a line on the trace; a Shift step moves it to the next swept frequency.</summary>
        [Fact]
        public void CursorMovesAlongTheTrace()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = PanelTests.ShowPanel(form);
                PanelTests.Feed(panel, 1, f => -20 * Math.Log10(f / 100));
                panel.UpdateCursorEnabled(0, true);
                double f0 = PanelTests.Freqs[10];
                panel.UpdateCursorGrid(0, f0);
                panel.UpdateCursor(0);
                Application.DoEvents();
                var chart = PanelTests.Find<Pesgo>(panel)[0];
                Func<int, bool> lineAt = i => Enumerable.Range(0, chart.PeAnnotation.Line.XAxis.Length())
                    .Any(k => Math.Abs(chart.PeAnnotation.Line.XAxis[k] - PanelTests.Freqs[i]) < 1e-6 * PanelTests.Freqs[i]);
                Assert.True(lineAt(10), "cursor line at its frequency");

                double next = panel.CalculateCursorMoveTarget(0, BaseSweep.MoveDirection.Right, true);
                Assert.Equal(PanelTests.Freqs[11], next, 6);
                panel.UpdateCursorGrid(0, next);
                panel.UpdateCursor(0);
                Assert.True(lineAt(11), "cursor line moved to the next point");
                Assert.False(lineAt(10));
            }
        }
    }
}
