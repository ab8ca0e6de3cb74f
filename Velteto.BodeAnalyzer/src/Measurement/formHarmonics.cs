/*
 * Shows a harmonics measurement as a chart plus a column of read-only rows, each row holding a
 * name label, a percent box and a dB box bound to one harmonic result. The constructor creates the
 * HarmonicsTest and hooks its channel overload events. The controls are built later and only once,
 * in InitForm. UpdatePanel then refreshes the rows and the chart from the test's settings and
 * results. The dB/Percent combo box and leaving a percent box both lead back to UpdatePanel, and
 * the combo box choice decides which scale the chart draws.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using VELTETO.CTSChartNDS;

using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Controls;

namespace Velteto.BodeAnalyzer.Measurement
{
    namespace Harmonics
    {
        public class formHarmonics : BaseTestForm
        {
            private System.Windows.Forms.Panel panel;
            private System.Windows.Forms.Panel chartPanel;
            private System.ComponentModel.Container components = null;
            /// <summary>
            /// Chart control created in InitForm and docked into chartPanel, so it fills that
            /// panel.
            /// </summary>
            HarmonicsChart ctsChart;
            /// <summary>
            /// The three row arrays share indices, so slot i holds the label, percent box and dB
            /// box for r.Harmonics[i].
            /// </summary>
            PropertyLabel[] leadText;
            PropertyTextBox[] percentText;
            PropertyTextBox[] dbText;
            private System.Windows.Forms.TextBox textBox1;
            private System.Windows.Forms.ComboBox comboBox1;
            /// <summary>
            /// True when the combo box shows index 1 ("Percent") and false for index 0 ("dB"); it
            /// is passed to the chart on each update.
            /// </summary>
            private bool m_bPercent;

            public formHarmonics(BodeApplication app)
                : base(app)
            {
                // The test and its overload handlers are set up at construction, so mTest exists
                // before InitForm reads its Settings and Results.
                mTest = new HarmonicsTest(this, app.Document);
                mTest.OnCH1Overload += new OnOverloadDelegate(OnCH1Overload);
                mTest.OnCH2Overload += new OnOverloadDelegate(OnCH2Overload);
                bInitialized = false;
            }

            private bool bInitialized = false;

            public override void InitForm()
            {
                // Only the first call builds controls; every later call returns at once, so the
                // rows and chart are never added twice.
                if (bInitialized)
                    return;
                bInitialized = true;

                InitializeComponent();

                Settings s = mTest.Settings;
                HarmonicsTest.TestResults r = mTest.Results as HarmonicsTest.TestResults;

                ctsChart = new HarmonicsChart();
                ctsChart.Dock = System.Windows.Forms.DockStyle.Fill;
                ctsChart.Location = new System.Drawing.Point(0, 0);
                ctsChart.Size = new System.Drawing.Size(100, 100);
                ctsChart.TabIndex = 3;
                chartPanel.Controls.Add(ctsChart);

                this.ResumeLayout(false);
                ctsChart.Init("", 10.0);
                // Eleven slots, index 0 to 10, match the fixed loop in UpdatePanel; the loop below
                // fills one slot per entry in r.Harmonics.
                leadText = new PropertyLabel[11];
                percentText = new PropertyTextBox[11];
                dbText = new PropertyTextBox[11];

                for (int i = 0; i < r.Harmonics.Count; i++)
                {
                    // Each control is bound by property name to the harmonic object and reads its
                    // value through that object's type descriptor.
                    leadText[i] = new PropertyLabel((ICustomTypeDescriptor)r.Harmonics[i], "Name");
                    percentText[i] = new PropertyTextBox((ICustomTypeDescriptor)r.Harmonics[i], "Percent");
                    dbText[i] = new PropertyTextBox((ICustomTypeDescriptor)r.Harmonics[i], "dB");

                    panel.Controls.Add(percentText[i]);
                    panel.Controls.Add(leadText[i]);
                    panel.Controls.Add(dbText[i]);

                    // chartPanel starts at Y 38, so row 0 sits at 58, row 1 at 90 and row 10 at
                    // 378, a 32-pixel pitch.
                    int topy = chartPanel.Location.Y + 20 + i * 32;
                    leadText[i].BackColor = SystemColors.Control;
                    leadText[i].BorderStyle = System.Windows.Forms.BorderStyle.None;
                    // The 13-pixel label is moved down 3 pixels to sit roughly centred beside the
                    // 20-pixel-tall boxes.
                    leadText[i].Location = new System.Drawing.Point(10, topy + 3);
                    leadText[i].Name = "leadText";
                    leadText[i].Size = new System.Drawing.Size(48, 13);
                    leadText[i].TabIndex = 2;
                    leadText[i].TextAlign = System.Drawing.ContentAlignment.MiddleRight;

                    // Columns at X 10, 72 and 136 end before X 208, where chartPanel begins, so
                    // the rows sit left of the chart.
                    percentText[i].Location = new System.Drawing.Point(72, topy);
                    percentText[i].Name = "percentText";
                    percentText[i].Size = new System.Drawing.Size(56, 20);
                    percentText[i].TabIndex = 3;
                    percentText[i].TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                    // Although the box is read-only it can still take focus, and leaving it
                    // triggers a full panel refresh.
                    percentText[i].Leave += new System.EventHandler(this.formHarmonics_TextChanged);
                    percentText[i].ReadOnly = true;

                    dbText[i].Location = new System.Drawing.Point(136, topy);
                    dbText[i].Name = "dbText";
                    dbText[i].Size = new System.Drawing.Size(56, 20);
                    dbText[i].TabIndex = 3;
                    dbText[i].TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                    dbText[i].ReadOnly = true;
                }
                // These steps come last because setting SelectedIndex raises SelectedIndexChanged,
                // which calls UpdatePanel, and that needs the row arrays and the chart to already
                // exist.
                m_bPercent = false;
                comboBox1.SelectedIndex = 0;
            }

            /// <summary> 
            /// Clean up any resources being used.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
            }

            #region Windows Form Designer generated code
            /// <summary>
            /// Required method for Designer support - do not modify
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                this.panel = new System.Windows.Forms.Panel();
                this.comboBox1 = new System.Windows.Forms.ComboBox();
                this.textBox1 = new System.Windows.Forms.TextBox();
                this.chartPanel = new System.Windows.Forms.Panel();
                this.panel.SuspendLayout();
                this.SuspendLayout();
                // 
                // panel
                // 
                this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                this.panel.Controls.Add(this.comboBox1);
                this.panel.Controls.Add(this.textBox1);
                this.panel.Controls.Add(this.chartPanel);
                this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
                this.panel.Location = new System.Drawing.Point(0, 0);
                this.panel.Name = "panel";
                this.panel.Size = new System.Drawing.Size(592, 501);
                this.panel.TabIndex = 1;
                // 
                // comboBox1
                // 
                this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
                this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.comboBox1.Items.AddRange(new object[] {
            "dB",
            "Percent"});
                this.comboBox1.Location = new System.Drawing.Point(463, 11);
                this.comboBox1.Name = "comboBox1";
                this.comboBox1.Size = new System.Drawing.Size(121, 21);
                this.comboBox1.TabIndex = 3;
                this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.OnGraphicFormatChanged);
                // 
                // textBox1
                // 
                this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
                this.textBox1.BackColor = System.Drawing.SystemColors.Control;
                this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this.textBox1.Location = new System.Drawing.Point(364, 14);
                this.textBox1.Name = "textBox1";
                this.textBox1.TabIndex = 2;
                this.textBox1.Text = "Graphic format:";
                // 
                // chartPanel
                // 
                this.chartPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.chartPanel.BackColor = System.Drawing.SystemColors.Control;
                this.chartPanel.Location = new System.Drawing.Point(208, 38);
                this.chartPanel.Name = "chartPanel";
                this.chartPanel.Size = new System.Drawing.Size(384, 462);
                this.chartPanel.TabIndex = 1;
                // 
                // formHarmonics
                // 
                this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
                this.ClientSize = new System.Drawing.Size(592, 501);
                this.Controls.Add(this.panel);
                this.Name = "formHarmonics";
                this.panel.ResumeLayout(false);
                this.ResumeLayout(false);

            }
            #endregion

            #region BaseTestForm implementation

            public override System.Windows.Forms.Panel Panel
            {
                get
                {
                    return panel;
                }
            }

            public override void InitPanel()
            {
            }

            public override void UpdatePanel()
            {
                HarmonicsTest.TestSettings s = mTest.Settings as HarmonicsTest.TestSettings;
                HarmonicsTest.TestResults r = mTest.Results as HarmonicsTest.TestResults;

                for (int i = 0; i <= 10; i++)
                {
                    // Rows up to and including MaxOrder are shown; with MaxOrder 5, rows 0 to 5
                    // are visible and rows 6 to 10 are hidden.
                    leadText[i].Visible = i <= (int)s.MaxOrder;
                    percentText[i].Visible = i <= (int)s.MaxOrder;
                    dbText[i].Visible = i <= (int)s.MaxOrder;

                    leadText[i].UpdateValue();
                    percentText[i].UpdateValue();
                    dbText[i].UpdateValue();
                }

                // The chart gets the same order limit, the full harmonics list and the dB/percent
                // choice.
                ctsChart.UpdateHarmonics((int)s.MaxOrder, (ArrayList)r.Harmonics, m_bPercent);
                ctsChart.UpdateOverload(GetOverloadText());
            }

            #endregion
            public override string TestName
            {
                get
                {
                    // A new ResourceManager is built on each read; the display name comes from the
                    // Measurement resources in the assembly that holds the test type.
                    System.Resources.ResourceManager rm = new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", mTest.GetType().Assembly);
                    return rm.GetString("MeasTypeHarmonics");
                }
            }
            private void OnGraphicFormatChanged(object sender, System.EventArgs e)
            {
                // Index 0 is "dB" and index 1 is "Percent", so only index 1 turns on the percent
                // scale.
                m_bPercent = (comboBox1.SelectedIndex == 1);
                UpdatePanel();
            }

            private void formHarmonics_TextChanged(object sender, System.EventArgs e)
            {
                UpdatePanel();
            }
        }
    }
}
