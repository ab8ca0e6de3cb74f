using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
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
                // a Shift step right from the last point stays there
                double last = PanelTests.Freqs.Last();
                Assert.Equal(last, ((ChartSweep)panel.GetBaseSweep(0)).GetNextReallyAvailableFrequencyInChart(last, BaseSweep.MoveDirection.Right), 6);
            }
        }

        /// <summary>A frequency typed into cursor 1's table cell moves the cursor there; one typed into the delta cell puts cursor 2 that far above it.</summary>
        [Fact]
        public void FrequencyTypedIntoTheCursorTableMovesTheCursor()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = PanelTests.ShowPanel(form);
                PanelTests.Feed(panel, 1, f => -20 * Math.Log10(f / 100));
                panel.UpdateCursorEnabled(0, true);
                var grid = panel.GetGrid();
                Action<int, string> type = (row, text) =>
                {
                    var rc = grid[row, 1].AbsoluteRectangle;
                    Invoke(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, rc.X + 5, rc.Y + 5, 0));
                    var box = PanelTests.Find<TextBox>(grid)[0];
                    box.Text = text;
                    Invoke(box, "OnKeyDown", new KeyEventArgs(Keys.Return));
                };
                type(1, "5k");
                Assert.Equal(5000, panel.GetFrequencyFromCursorGrid(0), 6);
                Assert.Equal("5.000 kHz", grid[1, 1].Value.ToString());
                // its value cell reads the trace there: -20 log(5k / 100) = -34 dB
                Assert.InRange(double.Parse(grid[1, 2].Value.ToString().Split(' ')[0], CultureInfo.InvariantCulture), -34.2, -33.8);
                // a text with no number leaves the cursor where it was
                type(1, "abc");
                Assert.Equal(5000, panel.GetFrequencyFromCursorGrid(0), 6);

                panel.UpdateCursorEnabled(1, true);
                type(3, "1k");
                Assert.Equal(6000, panel.GetFrequencyFromCursorGrid(1), 6);
            }
        }

        /// <summary>A frequency typed for a cursor that is off switches it on there; one beyond the sweep is clamped to its end.</summary>
        [Fact]
        public void FrequencyTypedForAnOffCursorOrBeyondTheSweep()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = PanelTests.ShowPanel(form);
                PanelTests.Feed(panel, 1, f => -20 * Math.Log10(f / 100));
                var grid = panel.GetGrid();
                Action<string> type = text =>
                {
                    var rc = grid[1, 1].AbsoluteRectangle;
                    Invoke(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, rc.X + 5, rc.Y + 5, 0));
                    var box = PanelTests.Find<TextBox>(grid)[0];
                    box.Text = text;
                    Invoke(box, "OnKeyDown", new KeyEventArgs(Keys.Return));
                };
                type("5k");
                Assert.True(((SourceGrid.CellCheckBox)grid[1, 0]).Checked);
                Assert.Equal("5.000 kHz", grid[1, 1].Value.ToString());
                type("1G");
                Assert.Equal(panel.GetXRange(0, ChartConstantsEnums.BodeChartTypes.SweepFrequency).Max, panel.GetFrequencyFromCursorGrid(0), 6);
            }
        }

        /// <summary>A cursor on a point that has no value yet leaves its cell empty, as the chart draws no point there.</summary>
        [Fact]
        public void CursorOnAPointWithoutValueShowsNone()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = PanelTests.ShowPanel(form);
                PanelTests.Feed(panel, 1, f => 1.0);
                // a new sweep begins: its points have no values yet
                panel.ResetChartSettings();
                panel.UpdateCursorEnabled(0, true);
                panel.UpdateCursorGrid(0, PanelTests.Freqs[10]);
                panel.UpdateGrid();
                Assert.Null(panel.getCursorAsString()[2]);
            }
        }

        static void Invoke(object o, string method, EventArgs e)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { e });
        }
    }
}
