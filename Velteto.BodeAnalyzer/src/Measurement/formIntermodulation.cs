/*
 * Shows intermodulation results as a table of read-only rows inside a results group box, with a
 * chart below it. The constructor creates the IntermodulationTest and hooks its overload events,
 * and InitForm builds the controls once. InitForm makes one row per result entry, made of a name
 * label, a voltage box and a power box, and lines each column up under its header label.
 * UpdatePanel refreshes every row, the chart and the overload text. UpdateResults first copies a
 * supplied results object into the test's own results, then refreshes the rows and the chart. The
 * nested PropertyTextBox binds a TextBox to one named property and shows it through that
 * property's converter.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Controls;

namespace Velteto.BodeAnalyzer.Measurement
{
    namespace Intermodulation
    {
		public class formIntermodulation : BaseTestForm
		{
            private System.Windows.Forms.Panel panel;

            private System.ComponentModel.Container components = null;
            /// <summary>
            /// The arrays are sized to the number of result entries at InitForm. Inside this class,
            /// PropertyTextBox refers to the nested type declared below.
            /// </summary>
            PropertyLabel[] leadText;
            PropertyTextBox[] percentText;
            PropertyTextBox[] dbText;
            /// <summary>
            /// Created after the result rows and docked to fill chartPanel, which the designer
            /// places below the group box.
            /// </summary>
            IntermodulationChart intermodChart;
            private System.Windows.Forms.Label textBoxVoltage;
            private System.Windows.Forms.Label textBoxPower;
            private System.Windows.Forms.Label textBoxHeader;
            private System.Windows.Forms.Panel chartPanel;
            private System.Windows.Forms.GroupBox groupBoxResults;

            public formIntermodulation(BodeApplication app)
                : base(app)
			{
                // The test is created at construction, so InitForm can read its Settings and
                // Results.
                mTest = new IntermodulationTest(this, app.Document);
                mTest.OnCH1Overload += new OnOverloadDelegate(OnCH1Overload);
                mTest.OnCH2Overload += new OnOverloadDelegate(OnCH2Overload);
                bInitialized = false;
            }

            private bool bInitialized = false;

            public override void InitForm()
            {
                // Later calls return at once, so rows and the chart are added to their containers
                // only once.
                if (bInitialized)
                    return;
                bInitialized = true;

                InitializeComponent();

                Settings s = mTest.Settings;
                IntermodulationTest.TestResults r = mTest.Results as IntermodulationTest.TestResults;

                this.ResumeLayout(false);
                // The row count follows the results, so UpdatePanel and UpdateResults loop over
                // leadText.Length and not a fixed number.
                leadText = new PropertyLabel[r.Intermodulation.Count];
                percentText = new PropertyTextBox[r.Intermodulation.Count];
                dbText = new PropertyTextBox[r.Intermodulation.Count];

                for (int i = 0; i < r.Intermodulation.Count; i++)
                {
                    // The entries are passed without a cast, so the Intermodulation indexer must
                    // yield a type that converts to ICustomTypeDescriptor.
                    leadText[i] = new PropertyLabel(r.Intermodulation[i], "Name");
                    percentText[i] = new PropertyTextBox(r.Intermodulation[i], "Voltage");
                    dbText[i] = new PropertyTextBox(r.Intermodulation[i], "dBm");

                    groupBoxResults.Controls.Add(percentText[i]);
                    groupBoxResults.Controls.Add(leadText[i]);
                    groupBoxResults.Controls.Add(dbText[i]);

                    // textBoxPower is at Y 24, so row 0 sits at 44 and row i at 44 + 30·i; row 2,
                    // for example, sits at 104.
                    int topy = textBoxPower.Location.Y + 20 + i * 30;
                    leadText[i].BackColor = SystemColors.Control;
                    leadText[i].BorderStyle = System.Windows.Forms.BorderStyle.None;
                    // Each column copies the X position and width of its header label (header,
                    // Voltage, Power), so moving a header in the designer also moves its column.
                    leadText[i].Location = new System.Drawing.Point(textBoxHeader.Location.X, topy + 3);
                    leadText[i].Name = "leadText";
                    leadText[i].Size = new System.Drawing.Size(textBoxHeader.Size.Width, 13);
                    leadText[i].TabIndex = 2;
                    leadText[i].TextAlign = System.Drawing.ContentAlignment.MiddleRight;

                    percentText[i].Location = new System.Drawing.Point(textBoxVoltage.Location.X, topy);
                    percentText[i].Name = "percentText";
                    percentText[i].Size = new System.Drawing.Size(textBoxVoltage.Size.Width, 20);
                    percentText[i].TabIndex = 3;
                    percentText[i].TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                    percentText[i].ReadOnly = true;

                    dbText[i].Location = new System.Drawing.Point(textBoxPower.Location.X, topy);
                    dbText[i].Name = "dbText";
                    dbText[i].Size = new System.Drawing.Size(textBoxPower.Size.Width, 20);
                    dbText[i].TabIndex = 3;
                    dbText[i].TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                    dbText[i].ReadOnly = true;
                }
                intermodChart = new IntermodulationChart();
                intermodChart.Dock = System.Windows.Forms.DockStyle.Fill;
                intermodChart.Location = new System.Drawing.Point(0, 0);
                intermodChart.Size = new System.Drawing.Size(100, 100);
                intermodChart.TabIndex = 3;
                chartPanel.Controls.Add(intermodChart);

                // Init is called only after the chart has been added to chartPanel.
                intermodChart.Init();
            }

            /// <summary> 
            /// Clean up any resources being used.
            /// </summary>
            protected override void Dispose( bool disposing )
			{
				if( disposing )
				{
					if(components != null)
					{
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}
			#region Windows Form Designer generated code
			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
                this.panel = new System.Windows.Forms.Panel();
                this.chartPanel = new System.Windows.Forms.Panel();
                this.groupBoxResults = new System.Windows.Forms.GroupBox();
                this.textBoxVoltage = new System.Windows.Forms.Label();
                this.textBoxPower = new System.Windows.Forms.Label();
                this.textBoxHeader = new System.Windows.Forms.Label();
                panel.SuspendLayout();
                groupBoxResults.SuspendLayout();
                this.SuspendLayout();
                // 
                // panel
                // 
                this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                this.panel.Controls.Add(this.chartPanel);
                this.panel.Controls.Add(this.groupBoxResults);
                this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
                this.panel.Location = new System.Drawing.Point(0, 0);
                this.panel.Name = "panel";
                this.panel.Size = new System.Drawing.Size(552, 514);
                this.panel.TabIndex = 1;
                // 
                // chartPanel
                // 
                this.chartPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.chartPanel.BackColor = System.Drawing.SystemColors.Control;
                this.chartPanel.Location = new System.Drawing.Point(8, 304);
                this.chartPanel.Name = "chartPanel";
                this.chartPanel.Size = new System.Drawing.Size(544, 205);
                this.chartPanel.TabIndex = 2;
                // 
                // groupBoxResults
                // 
                this.groupBoxResults.Controls.Add(this.textBoxVoltage);
                this.groupBoxResults.Controls.Add(this.textBoxPower);
                this.groupBoxResults.Controls.Add(this.textBoxHeader);
                this.groupBoxResults.Location = new System.Drawing.Point(8, 8);
                this.groupBoxResults.Name = "groupBoxResults";
                this.groupBoxResults.Size = new System.Drawing.Size(376, 296);
                this.groupBoxResults.TabIndex = 1;
                this.groupBoxResults.TabStop = false;
                this.groupBoxResults.Text = "Results";
                // 
                // textBoxVoltage
                // 
                this.textBoxVoltage.BackColor = System.Drawing.SystemColors.Control;
                this.textBoxVoltage.Location = new System.Drawing.Point(128, 24);
                this.textBoxVoltage.Name = "textBoxVoltage";
                this.textBoxVoltage.Size = new System.Drawing.Size(96, 13);
                this.textBoxVoltage.TabIndex = 0;
                this.textBoxVoltage.Text = "Voltage";
                this.textBoxVoltage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                // 
                // textBoxPower
                // 
                this.textBoxPower.BackColor = System.Drawing.SystemColors.Control;
                this.textBoxPower.Location = new System.Drawing.Point(240, 24);
                this.textBoxPower.Name = "textBoxPower";
                this.textBoxPower.Size = new System.Drawing.Size(96, 13);
                this.textBoxPower.TabIndex = 0;
                this.textBoxPower.Text = "Power into 50O";
                this.textBoxPower.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                // 
                // textBoxHeader
                // 
                this.textBoxHeader.BackColor = System.Drawing.SystemColors.Control;
                this.textBoxHeader.Location = new System.Drawing.Point(16, 24);
                this.textBoxHeader.Name = "textBoxHeader";
                this.textBoxHeader.Size = new System.Drawing.Size(96, 13);
                this.textBoxHeader.TabIndex = 0;
                this.textBoxHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                // 
                // formIntermodulation
                // 
                this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
                this.ClientSize = new System.Drawing.Size(552, 514);
                this.Controls.Add(this.panel);
                this.Name = "formIntermodulation";
                panel.ResumeLayout(false);
                groupBoxResults.ResumeLayout(false);
                this.ResumeLayout(false);

			}
            #endregion

            public override System.Windows.Forms.Panel Panel
            {
                get { return panel;  }
            }

            public override void InitPanel()
            {
            }

            public override void UpdatePanel()
            {
                // All three arrays have the same length, so leadText.Length bounds the other two.
                for (int i = 0; i < leadText.Length; i++)
                {
                    leadText[i].UpdateValue();
                    percentText[i].UpdateValue();
                    dbText[i].UpdateValue();
                }
                intermodChart.Update(mTest.Results as IntermodulationTest.TestResults);
                intermodChart.UpdateOverload(GetOverloadText());
            }

            /// <summary>
            /// Takes the results as object and casts them with "as"; the values are copied into the
            /// test's existing results object and not swapped in, so the row bindings made in
            /// InitForm stay valid.
            /// </summary>
            public void UpdateResults(object obj)
            {
                IntermodulationTest.TestResults r = obj as IntermodulationTest.TestResults;

                (mTest.Results as IntermodulationTest.TestResults).CopyValues(r);
                for (int i = 0; i < leadText.Length; i++)
                {
                    leadText[i].UpdateValue();
                    percentText[i].UpdateValue();
                    dbText[i].UpdateValue();
                }
                // Unlike UpdatePanel, this refresh leaves the chart's overload text unchanged.
                intermodChart.Update(mTest.Results as IntermodulationTest.TestResults);
            }

            public override string TestName
            {
                get
                {
                    // A new ResourceManager is built on each read, with the same resource base
                    // name as the harmonics form and a different key.
                    System.Resources.ResourceManager rm = new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", mTest.GetType().Assembly);
                    return rm.GetString("MeasTypeIntermodulation");
                }
            }
            /// <summary>
            /// A TextBox that shows one property of an object through its type descriptor, so
            /// values are formatted by that property's TypeConverter and not by ToString.
            /// </summary>
            public class PropertyTextBox : TextBox
            {
                /// <summary>
                /// Set only when the constructor finds a property with the requested name;
                /// otherwise it stays null.
                /// </summary>
                private PropertyDescriptor m_Prop;
                private ICustomTypeDescriptor m_Obj;

                /// <summary>
                /// The only C'TOR function. The caller specifies the parent object (obj) that must support
                /// the "ICustomTypeDescriptor" interface and the PropertyName that is required to be handled here
                /// </summary>
                public PropertyTextBox(ICustomTypeDescriptor obj, string att)
                {
                    m_Obj = obj;
                    m_Prop = null;

                    // Property names are compared exactly, which is case-sensitive; with no break
                    // in the loop, the last match in the collection wins.
                    PropertyDescriptorCollection props = m_Obj.GetProperties();
                    foreach (PropertyDescriptor p in props)
                    {
                        if (p.Name == att)
                            m_Prop = p;
                    }
                    // If no property matches, the box is left empty and UpdateValue is not called.
                    if (m_Prop == null)
                        return;

                    UpdateValue();
                }
                /// <summary>
                /// Call this only on a box whose property was found, since it reads
                /// m_Prop.Converter and m_Prop.GetValue.
                /// </summary>
                public void UpdateValue()
                {
                    // The context carries the property descriptor, so the converter can use the
                    // property's metadata when it formats the value.
                    TypeDescriptorContext ctx = new TypeDescriptorContext(m_Prop);
                    string val = m_Prop.Converter.ConvertToString(ctx, m_Prop.GetValue(m_Obj));
                    this.Text = val;
                    // Update repaints the box at once rather than waiting for the next paint
                    // message, so the value shows even while the UI thread stays busy.
                    this.Update();
                }
            }
		}
	}
}
