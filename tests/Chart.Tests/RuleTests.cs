/*
 * Checks the chart rules that axes and cursors rest on. Range.Round rounds outward on a decade
 * grid. SweepChartOptimizer reports a fitted value range through OptimizeEvent. Values and pixels
 * must map both ways on log and linear axes. Cursor steps must follow the sweep mode, and the
 * polar chart's frequency search must find phase and magnitude values. Every test except the
 * rounding one builds its panel with PanelTests.ShowPanel and works on its 51-point Freqs sweep.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.Chart;
using Velteto.Chart.Optimizer;
using Xunit;

namespace Chart.Tests
{
    /// <summary>The chart rules that the measurements' axes and cursors rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// The third case checks a range below 0.1: 0.012..0.087 widens to 0.01..0.09 on the 0.01
        /// grid.
        /// </summary>
        [Theory]
        [InlineData(0, 140, 0, 140)]          // 0..200 would widen by more than 40 %: one decade finer
        [InlineData(-3.7, 12.2, -4, 13)]      // begin rounds down, end up
        [InlineData(0.012, 0.087, 0.01, 0.09)]
        public void AxisRangeRoundsOutwardsOnTheDecadeGrid(double begin, double end, double rBegin, double rEnd)
        {
            // Results are compared to 9 decimal places so floating-point grid steps do not cause
            // failures.
            Range r = new Range(begin, end).Round();
            Assert.Equal(rBegin, r.Begin, 9);
            Assert.Equal(rEnd, r.End, 9);
        }

        [Fact]
        public void OptimizerFitsTheRangeToTheDataAndFollowsReplacedPoints()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = PanelTests.ShowPanel(form);
                // Only the latest OptimizeEvent arguments are kept, in last; the assertions read
                // the range from them.
                var optimizer = new SweepChartOptimizer(panel, ChartConstants.YNullDataValue);
                optimizer.Init(1, PanelTests.Freqs.Length, 1);
                OptimizeEventArgs last = null;
                optimizer.OptimizeEvent += (s, e) => last = e;
                // Feeds y = −30 + 0.5·i, which gives −30 at i = 0 and −5 at i = 50, so the
                // expected range is −30..−5.
                for (int i = 0; i < PanelTests.Freqs.Length; i++)
                    optimizer.FeedData(i, PanelTests.Freqs[i], -30 + i * 0.5, 1, 0);
                optimizer.Optimize(1, true);
                Assert.NotNull(last);
                Assert.Equal(-30, last.Start, 9);
                Assert.Equal(-5, last.End, 9);

                // The lowest point is measured again at -8: the range follows the new data.
                optimizer.FeedData(0, PanelTests.Freqs[0], -8, 1, 0);
                optimizer.Optimize(1, true);
                // Once point 0 reads −8, the lowest point is i = 1 at −30 + 0.5 = −29.5.
                Assert.Equal(-29.5, last.Start, 9);
                // a window above the sweep holds no point: nothing to report
                optimizer.OptimizeY(1, PanelTests.Freqs[50] * 2, PanelTests.Freqs[50] * 4, true);
                // last still holds −29.5, so this call reported no new range.
                Assert.Equal(-29.5, last.Start, 9);
            }
        }

        [Fact]
        public void ValueAndPixelMapBothWaysOnLogAndLinearAxes()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = PanelTests.ShowPanel(form);
                // Sets diagram 0 to 100 Hz..100 kHz and −10..10. UpdateViewRange applies these
                // limits before any pixel is queried.
                panel.SetXYRange(new RangeMinMax(100, 100, 100000, 100000), new RangeMinMax(-10, -10, 10, 10), 0, ChartConstantsEnums.BodeChartTypes.SweepFrequency);
                BaseSweep sweep = panel.GetBaseSweep(0);
                sweep.UpdateViewRange();
                int p100 = sweep.GetPixelXCoordinate(100), p1k = sweep.GetPixelXCoordinate(1000), p10k = sweep.GetPixelXCoordinate(10000);
                Assert.True(p1k > p100 && p10k > p1k);
                // On a log axis 100 Hz→1 kHz and 1 kHz→10 kHz are both one decade, so their pixel
                // widths may differ only by one pixel of rounding.
                Assert.InRange(Math.Abs((p1k - p100) - (p10k - p1k)), 0, 1);   // decades are equally wide

                Rectangle axis = sweep.GetRectAxis();
                // The pixel from GetPixelXCoordinate is shifted by axis.Left to give a point
                // inside the axis rectangle; Top + 10 keeps the point inside vertically.
                double back = sweep.GetXYFromPoint(new Point(p1k + axis.Left, axis.Top + 10), 0)[0];
                Assert.InRange(back, 1000 / 1.02, 1000 * 1.02);                // one pixel on a 3-decade axis

                // Switches to a linear sweep with just the two end frequencies; 50050 Hz is the
                // midpoint of 100..100000.
                var settings = new SweepSettings(panel)
                {
                    SweepMode = ChartConstantsEnums.SweepModeLinLog.Linear,
                    StartFrequency = 100, StopFrequency = 100000, FrequencyCount = 2, Frequencies = new double[] { 100, 100000 },
                    SelectedTraces = ChartConstantsEnums.SelectedTraces.Both, DiagramCount = 2
                };
                panel.UpdateSettings(settings);
                panel.InitChart();
                // The base sweep is read again after InitChart, not reused from before the
                // rebuild.
                sweep = panel.GetBaseSweep(0);
                int l0 = sweep.GetPixelXCoordinate(100), l1 = sweep.GetPixelXCoordinate(50050), l2 = sweep.GetPixelXCoordinate(100000);
                Assert.InRange(Math.Abs((l1 - l0) - (l2 - l1)), 0, 1);          // linear: equal steps in Hz
            }
        }

        [Fact]
        public void CursorStepsFollowTheSweepMode()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = PanelTests.ShowPanel(form);
                panel.UpdateCursorEnabled(0, true);
                panel.UpdateCursorGrid(0, 1000);
                // CursorOffset lives on a shared singleton, so its old value is saved here and
                // written back at the end.
                double saved = CommonSettings.Instance.CursorOffset;
                double offset = 0.01;
                CommonSettings.Instance.CursorOffset = offset;
                double start = PanelTests.Freqs[0], stop = PanelTests.Freqs.Last();
                // Logarithmic sweep: a step is the offset fraction of the decades, not of the Hz span.
                Assert.Equal(1000 * Math.Pow(stop / start, offset), panel.CalculateCursorMoveTarget(0, BaseSweep.MoveDirection.Right), 6);
                Assert.Equal(1000 / Math.Pow(stop / start, offset), panel.CalculateCursorMoveTarget(0, BaseSweep.MoveDirection.Left), 6);
                CommonSettings.Instance.CursorOffset = saved;
            }
        }

        /// <summary>
        /// Cursor search on the polar chart: h = 1/(1 + j f/1k)^3 turns through -180° (the wrap of
        /// the phase) at f = 1k·tan 60°, and |h| = 1/8 at f = 1k·√3 too; its conjugate (sign -1)
        /// rises through +180° there.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(-1)]
        public void PolarCursorSearchFindsPhaseAcrossTheWrapAndMagnitude(int sign)
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = PanelTests.ShowPanel(form);
                panel.GetBaseSweep(0).FireOnDiagramChanged(ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar);
                panel.InitChart();
                short sweep, subset;
                panel.ChartMapper.GetSignal(1, ChartConstantsEnums.SignalType.Data, ChartMapper.DataId(1), out sweep, out subset);
                var values = new double[PanelTests.Freqs.Length, 3];
                for (int i = 0; i < PanelTests.Freqs.Length; i++)
                {
                    // Cube of 1/(1 + j·sign·f/1k); sign −1 gives the conjugate response.
                    var h = System.Numerics.Complex.Pow(1 / new System.Numerics.Complex(1, sign * PanelTests.Freqs[i] / 1000), 3);
                    values[i, 0] = h.Real;
                    values[i, 1] = h.Imaginary;
                    values[i, 2] = i;
                }
                panel.GetActiveBaseSweep(sweep).UpdateValue(subset, values);
                var polar = (BaseSweepPolar)panel.GetBaseSweep(0);
                // At f = 1k·√3 each factor has magnitude 1/√(1+3) = 1/2 and phase 60°, so the cube
                // has magnitude 1/8 and phase 180°. This gives about 1732 Hz.
                double expected = 1000 * Math.Sqrt(3);
                // Neighbouring sweep points lie about 15 % apart, and the found frequency has to
                // be within 3 % of 1732 Hz.
                Assert.InRange(polar.FindFrequencyOfNext(subset, 180, BaseSweep.FindProperty.ArgDeg, 0), expected * 0.97, expected * 1.03);
                Assert.InRange(polar.FindFrequencyOfNext(subset, 0.125, BaseSweep.FindProperty.Abs, 0), expected * 0.97, expected * 1.03);
                // |h| is at most 1 (about 0.985 at 100 Hz), so a magnitude of 2 is never reached
                // and the search returns NaN.
                Assert.True(double.IsNaN(polar.FindFrequencyOfNext(subset, 2, BaseSweep.FindProperty.Abs, 0)));
            }
        }
    }
}
