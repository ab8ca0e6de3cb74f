/*
 * Hosts a CTS ActiveX chart, filling the whole control, and draws harmonic levels as a bar chart.
 * The constructor creates the chart, sets its license key through reflection and finishes
 * initialisation. Init configures a single diagram with one bar slot per harmonic. UpdateHarmonics
 * then redraws the bars as percent or dB, and UpdateOverload writes a watermark text onto the
 * chart.
 */
namespace Velteto.BodeAnalyzer.Measurement.Harmonics
{
    using AxVELTETO.CTSChartNDS;
    using HarmonicsTest;
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    public class HarmonicsChart : UserControl
    {
        private AxCTSChart ctsChart;

        public HarmonicsChart()
        {
            this.InitializeComponent();
            this.ctsChart = new AxCTSChart();
            // Reads AxHost's non-public licenseKey field, which is written below before EndInit is
            // called.
            FieldInfo field = typeof(AxHost).GetField("licenseKey", BindingFlags.NonPublic | BindingFlags.Instance);
            this.ctsChart.Location = new Point(0, 0);
            this.ctsChart.Size = new Size(100, 100);
            this.ctsChart.Dock = DockStyle.Fill;
            this.Controls.Add(this.ctsChart);
            field.SetValue(this.ctsChart, "YOUR_CHART_LICENSE_KEY");
            this.ctsChart.EndInit();
        }

        /// <summary>
        /// Sets the control's name and default size of 150×131 pixels.
        /// </summary>
        private void InitializeComponent()
        {
            base.Name = "HarmonicsChart";
            base.Size = new System.Drawing.Size(150, 0x83);
        }
         
        /// <summary>
        /// Subscribed in Init; its empty body means a chart context-menu event causes no action
        /// here.
        /// </summary>
        private void OnChartContextMenu(object sender, _DCTSChartEvents_ContextMenuEvent e)
        {
        }

        public void Init(string unit, double max)
        {
            // In the Symbol font the letter W is drawn as Ω, so the axis font is switched and the
            // unit text becomes "W".
            if (unit == "Ω")
            {
                Font font = new Font("Symbol", 10f);
                this.ctsChart.AxisFont = font;
                unit = "W";
            }
            this.ctsChart.Caption = "";
            this.ctsChart.ShowSelection = false;
            this.ctsChart.NumDiagrams = 1;
            this.ctsChart.Cursor1Enabled = false;
            this.ctsChart.Cursor2Enabled = false;
            this.ctsChart.ShowXScrollbar = false;
            this.ctsChart.EnableInternalContextMenu = false;
            this.ctsChart.ContextMenuEvent += new _DCTSChartEvents_ContextMenuEventHandler(this.OnChartContextMenu);
            this.ctsChart.CaptionFont = new Font("Arial", 30f, FontStyle.Bold);
            ITSDiagram diagram = this.ctsChart.Diagram(0);

            const short CIRCLE_DIAGRAM = 6;
            diagram.Type = CIRCLE_DIAGRAM;
            diagram.RelativeSize = 1;
            diagram.MinimumHeight = 1;
            diagram.ShowName = false;
            // Labels ten tick positions "K1" to "K10".
            for (short i = 0; i < 10; i += 1)
            {
                diagram.set_TickLabel(i, "K" + ((i + 1)));
            }
            ITSAxis axis = diagram.YAxis(0);
            ITSAxis axis2 = diagram.XAxis();
            const int LOGARITHMIC = 4;
            axis2.Type = LOGARITHMIC;
            axis.Type = LOGARITHMIC;
            axis.Min = 0.0;
            axis.RezoomToMinMax = false;
            this.ctsChart.XUnit = unit;
            axis.Unit = unit;
            this.ctsChart.XName = "";
            axis.Name = "";
            this.ctsChart.EnableXZooming = false;
            axis.EnableZooming = false;
            // Bars sit at integer positions, so the range runs half a slot beyond each end: max =
            // 10 gives −0.5 to 9.5.
            this.ctsChart.XMin = this.ctsChart.XBegin = -0.5;
            this.ctsChart.XMax = this.ctsChart.XEnd = max - 0.5;
        }

        /// <summary>
        /// Plots harmonics 1 to max from Harmonics[1..max]; entry 0 is never read, so the list
        /// needs at least max + 1 items.
        /// </summary>
        public void UpdateHarmonics(int max, System.Collections.Generic.List<HarmonicsTest.TestResults.Harmonic> Harmonics, bool bPercent)
        {
            ITSDiagram diagram = this.ctsChart.Diagram(0);
            diagram.NumSignals = 1;
            this.ctsChart.XMin = this.ctsChart.XBegin = -0.5;
            this.ctsChart.XMax = this.ctsChart.XEnd = max - 0.5;
            ITSAxis axis = diagram.YAxis(0);
            axis.RezoomToMinMax = false;
            axis.Min = axis.Max = 0.0;
            // Percent scale spans 0 to 105; dB scale spans −80 to 0.
            if (bPercent)
            {
                axis.Begin = 0.0;
                axis.End = 105.0;
            }
            else
            {
                axis.Begin = -80.0;
                axis.End = 0.0;
            }
            ITSSignal signal = diagram.Signals(0);

            const short BAR = 7;
            signal.Type = BAR;
            if (bPercent)
            {
                // The baseline matches the bottom of the chosen axis, so bars grow upward from it.
                signal.BarBaseLine = 0.0;
            }
            else
            {
                signal.BarBaseLine = -80.0;
            }
            // Old bars are cleared before the new ones are set.
            signal.ClearAll();
            signal.EnableFill = true;
            signal.FillColor = 255;
            for (short i = 0; i < max; i++)
            {
                if (bPercent)
                {
                    // Bar i shows entry i + 1 with its value as a two-decimal percent label.
                    signal.SetBarData(i, Harmonics[i + 1].Percent, Harmonics[i + 1].Percent.ToString("0.00") + " %");
                }
                else
                {
                    signal.SetBarData(i, Harmonics[i + 1].dB, Harmonics[i + 1].dB.ToString("0.0") + " dB");
                }
            }
            this.ctsChart.Invalidate();
        }

        public void UpdateOverload(string text)
        {
            this.ctsChart.SetWatermark(5, text, false);
        }
    }
}
