/*
 * Drives a sweep chart panel inside a real, shown form and checks what it paints and how it
 * reacts. ShowPanel builds the panel and applies a 51-point log sweep. Feed and FeedComplex push
 * value tables through the mapper's data signal into the matching base sweep and redraw it. Find
 * and CountPixels then locate the drawn chart controls and count pixels near a trace colour. The
 * order matters: the form is shown and settings are applied before InitChart, and
 * Application.DoEvents runs after each change so pending paints happen before pixels are read.
 * These helpers are internal static so the other chart test classes can reuse them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Velteto.Chart;
using Xunit;

namespace Chart.Tests
{
    /// <summary>The sweep panel as a measurement form uses it, drawn under Xvfb.</summary>
    public class PanelTests
    {
        /// <summary>
        /// Log-spaced sweep: the exponent i·3/50 runs from 0 to 3, so Freqs[0] = 100 Hz and
        /// Freqs[50] = 100 kHz, and each step multiplies by 10^0.06 ≈ 1.148.
        /// </summary>
        internal static readonly double[] Freqs = Enumerable.Range(0, 51).Select(i => 100 * Math.Pow(10, i * 3.0 / 50)).ToArray();

        /// <summary>A shown panel with a log sweep of 51 points for both traces on their own diagrams.</summary>
        internal static GChartPanel ShowPanel(Form form)
        {
            // Docking to Fill gives the charts the 900×800 form area to draw in.
            var panel = new GChartPanel(true, 2, GChartPanel.GChartPanelType.Sweep, false) { Dock = DockStyle.Fill };
            form.Controls.Add(panel);
            form.Show();
            // The settings mirror Freqs exactly: start and stop are its first and last entries,
            // the count is 51 and the list is the array itself.
            var settings = new SweepSettings(panel)
            {
                SweepMode = ChartConstantsEnums.SweepModeLinLog.Logarithmic,
                StartFrequency = Freqs[0],
                StopFrequency = Freqs[Freqs.Length - 1],
                FrequencyCount = Freqs.Length,
                Frequencies = Freqs,
                SelectedTraces = ChartConstantsEnums.SelectedTraces.Both,
                DiagramCount = 2
            };
            // The settings are applied before InitChart so the charts are built for this sweep.
            // DoEvents then processes pending layout and paint messages before the caller inspects
            // anything.
            panel.UpdateSettings(settings);
            panel.InitChart();
            Application.DoEvents();
            return panel;
        }

        /// <summary>Feeds trace (1 or 2) with y(f) the way the sweep form does: through the mapper's data signal.</summary>
        internal static void Feed(GChartPanel panel, int trace, Func<double, double> y)
        {
            short sweep, subset;
            // GetSignal gives back the sweep index and subset that hold this trace's data; a
            // negative subset means the trace has no data signal.
            panel.ChartMapper.GetSignal(trace, ChartConstantsEnums.SignalType.Data, ChartMapper.DataId(trace), out sweep, out subset);
            Assert.True(subset >= 0, "trace " + trace + " has no data signal");
            // Each row holds the frequency, y(f) and the point index, one row per entry of Freqs.
            var values = new double[Freqs.Length, 3];
            for (int i = 0; i < Freqs.Length; i++)
            {
                values[i, 0] = Freqs[i];
                values[i, 1] = y(Freqs[i]);
                values[i, 2] = i;
            }
            // UpdateValue replaces the subset's whole table; FullyRefreshNew and DoEvents then
            // make the new curve visible before any pixels are counted.
            panel.GetActiveBaseSweep(sweep).UpdateValue(subset, values);
            panel.GetActiveBaseSweep(sweep).FullyRefreshNew();
            Application.DoEvents();
        }

        /// <summary>
        /// Depth-first search below root, parents before their children. It returns visible
        /// controls of type T and always recurses, even into invisible controls, so a visible T
        /// under a hidden parent is still found. The root itself is never tested.
        /// </summary>
        internal static List<T> Find<T>(Control root) where T : Control
        {
            var found = new List<T>();
            foreach (Control c in root.Controls)
            {
                if (c is T && c.Visible) found.Add((T)c);
                found.AddRange(Find<T>(c));
            }
            return found;
        }

        /// <summary>
        /// Renders the control at its own size and counts pixels whose R, G and B each differ from
        /// the target by less than 40, ignoring alpha. For a target of (255,0,0), the pixel
        /// (220,30,10) counts but (210,0,0) does not, because 45 ≥ 40.
        /// </summary>
        internal static int CountPixels(Control chart, Color color)
        {
            using (var bmp = new Bitmap(chart.Width, chart.Height))
            {
                chart.DrawToBitmap(bmp, new Rectangle(0, 0, chart.Width, chart.Height));
                int n = 0;
                for (int x = 0; x < bmp.Width; x++)
                    for (int yy = 0; yy < bmp.Height; yy++)
                    {
                        Color p = bmp.GetPixel(x, yy);
                        if (Math.Abs(p.R - color.R) < 40 && Math.Abs(p.G - color.G) < 40 && Math.Abs(p.B - color.B) < 40) n++;
                    }
                return n;
            }
        }

        /// <summary>Feeds trace 1 of a polar-type chart with a complex response h(f) = 1 / (1 + j f/1k).</summary>
        internal static void FeedComplex(GChartPanel panel)
        {
            short sweep, subset;
            panel.ChartMapper.GetSignal(1, ChartConstantsEnums.SignalType.Data, ChartMapper.DataId(1), out sweep, out subset);
            var values = new double[Freqs.Length, 3];
            for (int i = 0; i < Freqs.Length; i++)
            {
                // h = 1/(1 + jw) with w = f/1000 splits into real 1/(1+w²) and imaginary
                // −w/(1+w²); at 1 kHz this gives 0.5 and −0.5. Here the first two columns hold the
                // complex value, not the frequency.
                double w = Freqs[i] / 1000, den = 1 + w * w;
                values[i, 0] = 1 / den;
                values[i, 1] = -w / den;
                values[i, 2] = i;
            }
            panel.GetActiveBaseSweep(sweep).UpdateValue(subset, values);
            panel.GetActiveBaseSweep(sweep).FullyRefreshNew();
            Application.DoEvents();
        }

        [Fact]
        public void PanelSwitchesToPolarSmithAndNyquist()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = ShowPanel(form);
                // The trace colour is read once, before any type switch, and is used to recognise
                // the curve on all three chart types.
                Color c1 = panel.GetTraceSettings(1).StyleHandler.TraceStyle.Color;
                // as in a trace memory of an older version: no style for cursor 1
                panel.GetTraceSettings(1).StyleHandler.CursorStyles.RemoveAll(s => s.CursorId == 0);
                // Cursor 0 is placed at Freqs[10] ≈ 398 Hz, so UpdateCursor later has to handle a
                // cursor that has no style entry.
                panel.UpdateCursorEnabled(0, true);
                panel.UpdateCursorGrid(0, Freqs[10]);
                var steps = new[]
                {
                    ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar,
                    ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith,
                    ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist
                };
                foreach (var type in steps)
                {
                    // Each switch is followed by InitChart; the assertion then confirms the chart
                    // type was actually taken over.
                    panel.GetBaseSweep(0).FireOnDiagramChanged(type);
                    panel.InitChart();
                    Assert.Equal(type, panel.GetBaseSweep(0).ChartType);
                    FeedComplex(panel);
                    var polar = Find<Pepso>(panel);
                    // Exactly one visible polar-type control must exist after each switch.
                    Assert.Single(polar);
                    Assert.True(CountPixels(polar[0], c1) > 40, type + " curve");
                    // UpdateCursor runs on every chart type while cursor 0's style is missing, and
                    // an exception here fails the test.
                    panel.UpdateCursor(0);
                }
            }
        }

        [Fact]
        public void PanelWithTwoTracesDrawsBothCurves()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = ShowPanel(form);
                // Trace 1 falls 20 dB per decade, from 0 at 100 Hz to −60 at 100 kHz. Trace 2 is
                // 10·sin(log10 f), going from about 9.1 to about −9.6, so the two curves differ in
                // shape.
                Feed(panel, 1, f => -20 * Math.Log10(f / 100));
                Feed(panel, 2, f => 10 * Math.Sin(Math.Log10(f)));
                var charts = Find<Pesgo>(panel);
                Assert.Equal(2, charts.Count);
                Color c1 = panel.GetTraceSettings(1).StyleHandler.TraceStyle.Color;
                Color c2 = panel.GetTraceSettings(2).StyleHandler.TraceStyle.Color;
                // Pixel counts are summed over both diagrams, so the test does not depend on which
                // diagram a trace is drawn on; each colour needs more than 100 matching pixels.
                Assert.True(CountPixels(charts[0], c1) + CountPixels(charts[1], c1) > 100, "trace 1 curve");
                Assert.True(CountPixels(charts[0], c2) + CountPixels(charts[1], c2) > 100, "trace 2 curve");
            }
        }

        /// <summary>A comment stays through a re-initialisation of the charts (each sweep, each format change) until a new document, and a right click on its marker offers Delete annotation instead of Add annotation.</summary>
        [Fact]
        public void RightClickOnACommentOffersDeleteAnnotation()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = ShowPanel(form);
                Feed(panel, 1, f => -20 * Math.Log10(f / 100));
                var chart = (Control)panel.GetActiveBaseSweep(0);
                Pesgo pesgo = Find<Pesgo>(chart)[0];
                // Finds a context-menu entry by its localized text; First throws if the entry is
                // missing.
                Func<string, MenuItem> item = text => chart.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == text);
                // Calls Control's protected OnMouseMove or OnMouseDown by reflection on the inner
                // chart at (300,200), raising its mouse handlers without real input.
                Action<string, MouseButtons> mouse = (name, button) => typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(pesgo, new object[] { new MouseEventArgs(button, 1, 300, 200, 0) });
                // The pointer is moved to (300,200) first, the same point the right click uses
                // later, so the annotation and the click land at one spot.
                mouse("OnMouseMove", MouseButtons.None);
                item(LocalizedStrings.menuItemAddAnnotation).PerformClick();
                // This InitChart sits between adding the comment and the right click, so the menu
                // check also covers the re-initialisation.
                panel.InitChart();
                mouse("OnMouseDown", MouseButtons.Right);
                Assert.True(item(LocalizedStrings.menuItemDeleteAnnotation).Visible);
                Assert.False(item(LocalizedStrings.menuItemAddAnnotation).Visible);

                // a new document or an opened file (the sweep form's ResetCommentAnnotations) starts without it
                ((BaseSweep)chart).DeleteAnnotations();
                // After DeleteAnnotations, a right click at the same point must offer Add again,
                // and the panel's comment list must be empty.
                mouse("OnMouseDown", MouseButtons.Right);
                Assert.True(item(LocalizedStrings.menuItemAddAnnotation).Visible);
                Assert.Empty(panel.ChartComments);
            }
        }

        /// <summary>The chart updater's timer asks for the redraw on a pool thread; the chart is invalidated on the UI thread only.</summary>
        [Fact]
        public void TimedRedrawRunsOnTheUiThread()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = ShowPanel(form);
                Pesgo pesgo = Find<Pesgo>(panel)[0];
                // −1 marks "not yet invalidated"; any real managed thread id is positive.
                int ui = Thread.CurrentThread.ManagedThreadId, invalidatedOn = -1;
                pesgo.Invalidated += (s, e) => invalidatedOn = Thread.CurrentThread.ManagedThreadId;
                panel.ChartUpdater.RequestUpdate(0, false);
                // Polls for at most 200 × 10 ms ≈ 2 s and pumps messages on each pass, so work
                // queued for the UI thread can run; the loop stops as soon as the handler has
                // fired.
                for (int i = 0; i < 200 && invalidatedOn < 0; i++)
                {
                    Thread.Sleep(10);
                    Application.DoEvents();
                }
                // If no invalidation came, −1 never equals the UI thread id and the test fails.
                Assert.Equal(ui, invalidatedOn);
            }
        }

        [Fact]
        public void CopyingTheChartLeavesTheOhmInItsAxisLabel()
        {
            using (var form = new Form { Width = 900, Height = 800 })
            {
                var panel = ShowPanel(form);
                var chart = (Control)panel.GetActiveBaseSweep(0);
                Pesgo pesgo = Find<Pesgo>(chart)[0];
                // The label carries the Ohm sign, so a label changed during the copy would show up
                // in the exact comparison below.
                string label = "|Z| / " + Velteto.BodeAnalyzer.BodeLibrary.UnicodeCharacters.Ohm;
                pesgo.PeString.YAxisLabel = label;
                ((BaseSweep)chart).Copy2Clipboard(300, 200);
                Assert.Equal(label, pesgo.PeString.YAxisLabel);
            }
        }
    }
}
