/*
 * Test form for the LF voltmeter that shows three readings, CH1, CH2 and CH12, each as a combo box
 * above a seven-segment display. The constructor creates the LFVoltmeterTest, builds the designer
 * controls and adds a display to each channel panel. It then binds each combo box and display pair
 * to a named property of the test results through a PropertyComboSevenSegmentConnector.
 * UpdatePanel refreshes all three connectors, and a resize handler splits the panel width into
 * three equal columns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Controls;


namespace Velteto.BodeAnalyzer.Measurement.LFVoltmeter
{
	/// <summary>
	/// Summary description for formLFVoltmeter.
	/// </summary>
	public class formLFVoltmeter : BaseTestForm
	{
		private System.Windows.Forms.Panel panel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region TestSetup Controls

		private System.Windows.Forms.GroupBox groupBoxCH1;
		private System.Windows.Forms.ComboBox comboBoxCH1;
		private System.Windows.Forms.Panel panelCH1;
		private SevenSegmentDisplay lcdCH1;

		private System.Windows.Forms.GroupBox groupBoxCH2;
		private System.Windows.Forms.ComboBox comboBoxCH2;
		private System.Windows.Forms.Panel panelCH2;
		private SevenSegmentDisplay lcdCH2;
			
		private System.Windows.Forms.GroupBox groupBoxCH12;
		private System.Windows.Forms.ComboBox comboBoxCH12;
		private System.Windows.Forms.Panel panelCH12;
		private SevenSegmentDisplay lcdCH12;
			

		#endregion

		PropertyComboSevenSegmentConnector connCH1;
		PropertyComboSevenSegmentConnector connCH2;
		PropertyComboSevenSegmentConnector connCH12;

		/// <summary>
		/// Order matters: the test is created first because the connectors take mTest.Results,
		/// InitializeComponent must create the channel panels before AddLCD fills them, and the
		/// displays must exist before the connectors are built around them.
		/// </summary>
		public formLFVoltmeter(int testId, BodeApplication app) : base(testId, app)
		{
			mTest = new LFVoltmeterTest(testId, this, app.Document);

			mTest.OnCH1Overload += new OnOverloadDelegate(OnCH1Overload);
			mTest.OnCH2Overload += new OnOverloadDelegate(OnCH2Overload);
				
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			AddLCD(out lcdCH1, panelCH1);
			AddLCD(out lcdCH2, panelCH2);
			AddLCD(out lcdCH12, panelCH12);

			connCH1 = new PropertyComboSevenSegmentConnector(mTest.Results, "CH1", comboBoxCH1, lcdCH1);
			connCH2 = new PropertyComboSevenSegmentConnector(mTest.Results, "CH2", comboBoxCH2, lcdCH2);
			connCH12 = new PropertyComboSevenSegmentConnector(mTest.Results, "CH12", comboBoxCH12, lcdCH12);
		}

		

		/// <summary>
		/// Creates a display that fills the given panel and hands it back through the out
		/// parameter, so the caller's field refers to the control placed in that panel.
		/// </summary>
		private void AddLCD(out SevenSegmentDisplay lcd, Panel panel)
		{
			lcd = new SevenSegmentDisplay();
			lcd.DigitCount = 4;
			lcd.Value = 5.3524;
			lcd.Dock = DockStyle.Fill;
			lcd.BackColor = Color.Blue;
			lcd.ForeColor = Color.Yellow;
			panel.Controls.Add(lcd);

		}

		/// <summary>
		/// The container is disposed only on an explicit Dispose call; the base class is disposed
		/// in both cases.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Testsetup Initialization
		private void InitializeComponent()
		{
			this.panel = new System.Windows.Forms.Panel();
			this.groupBoxCH1 = new System.Windows.Forms.GroupBox();
			this.comboBoxCH1 = new System.Windows.Forms.ComboBox();
			this.panelCH1 = new System.Windows.Forms.Panel();
			this.groupBoxCH2 = new System.Windows.Forms.GroupBox();
			this.comboBoxCH2 = new System.Windows.Forms.ComboBox();
			this.panelCH2 = new System.Windows.Forms.Panel();
			this.groupBoxCH12 = new System.Windows.Forms.GroupBox();
			this.comboBoxCH12 = new System.Windows.Forms.ComboBox();
			this.panelCH12 = new System.Windows.Forms.Panel();		
			this.panel.SuspendLayout();
			this.groupBoxCH1.SuspendLayout();
			this.groupBoxCH2.SuspendLayout();
			this.groupBoxCH12.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel
			// 
			this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel.Controls.Add(this.groupBoxCH1);
			this.panel.Controls.Add(this.groupBoxCH2);
			this.panel.Controls.Add(this.groupBoxCH12);
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel.Location = new System.Drawing.Point(0,0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(656,189);
			this.panel.TabIndex = 0;
			this.panel.Resize+=new EventHandler(OnPanelResize);
			// 
			// groupBoxCH1
			// 
			this.groupBoxCH1.Controls.Add(this.comboBoxCH1);
			this.groupBoxCH1.Controls.Add(this.panelCH1);
			this.groupBoxCH1.Location = new System.Drawing.Point(8,8);
			this.groupBoxCH1.Name = "groupBoxCH1";
			this.groupBoxCH1.Size = new System.Drawing.Size(208,168);
			this.groupBoxCH1.TabIndex = 0;
			this.groupBoxCH1.TabStop = false;
			this.groupBoxCH1.Text = "Channel 1";
			// 
			// comboBoxCH1
			// 
			this.comboBoxCH1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.comboBoxCH1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCH1.Location = new System.Drawing.Point(8,24);
			this.comboBoxCH1.Name = "comboBoxCH1";
			this.comboBoxCH1.Size = new System.Drawing.Size(192,21);
			this.comboBoxCH1.TabIndex = 1;
			// 
			// panelCH1
			// 
			this.panelCH1.Anchor = ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.panelCH1.BackColor = System.Drawing.Color.SlateGray;
			this.panelCH1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCH1.Location = new System.Drawing.Point(8,56);
			this.panelCH1.Name = "panelCH1";
			this.panelCH1.Size = new System.Drawing.Size(192,100);
			this.panelCH1.TabIndex = 0;			
			// 
			// groupBoxCH2
			// 
			this.groupBoxCH2.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.groupBoxCH2.Controls.Add(this.comboBoxCH2);
			this.groupBoxCH2.Controls.Add(this.panelCH2);
			this.groupBoxCH2.Location = new System.Drawing.Point(224,8);
			this.groupBoxCH2.Name = "groupBoxCH2";
			this.groupBoxCH2.Size = new System.Drawing.Size(208,168);
			this.groupBoxCH2.TabIndex = 0;
			this.groupBoxCH2.TabStop = false;
			this.groupBoxCH2.Text = "Channel 2";
			// 
			// comboBoxCH2
			// 
			this.comboBoxCH2.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.comboBoxCH2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCH2.Location = new System.Drawing.Point(8,24);
			this.comboBoxCH2.Name = "comboBoxCH2";
			this.comboBoxCH2.Size = new System.Drawing.Size(192,21);
			this.comboBoxCH2.TabIndex = 1;
			// 
			// panelCH2
			// 
			this.panelCH2.Anchor = ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.panelCH2.BackColor = System.Drawing.Color.LightSeaGreen;
			this.panelCH2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCH2.Location = new System.Drawing.Point(8,56);
			this.panelCH2.Name = "panelCH2";
			this.panelCH2.Size = new System.Drawing.Size(192,100);
			this.panelCH2.TabIndex = 0;
			// 
			// groupBoxCH12
			// 
			this.groupBoxCH12.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.groupBoxCH12.Controls.Add(this.comboBoxCH12);
			this.groupBoxCH12.Controls.Add(this.panelCH12);
			this.groupBoxCH12.Location = new System.Drawing.Point(440,8);
			this.groupBoxCH12.Name = "groupBoxCH12";
			this.groupBoxCH12.Size = new System.Drawing.Size(208,168);
			this.groupBoxCH12.TabIndex = 0;
			this.groupBoxCH12.TabStop = false;
			this.groupBoxCH12.Text = "Channel 1";
			// 
			// comboBoxCH12
			// 
			this.comboBoxCH12.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.comboBoxCH12.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCH12.Location = new System.Drawing.Point(8,24);
			this.comboBoxCH12.Name = "comboBoxCH12";
			this.comboBoxCH12.Size = new System.Drawing.Size(192,21);
			this.comboBoxCH12.TabIndex = 1;
			// 
			// panelCH12
			// 
			this.panelCH12.Anchor = ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.panelCH12.BackColor = System.Drawing.Color.LightSeaGreen;
			this.panelCH12.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCH12.Location = new System.Drawing.Point(8,56);
			this.panelCH12.Name = "panelCH12";
			this.panelCH12.Size = new System.Drawing.Size(192,100);
			this.panelCH12.TabIndex = 0;
			// 
			// formLFVoltmeter
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5,13);
			this.ClientSize = new System.Drawing.Size(656,189);
			this.Controls.Add(this.panel);
			this.Name = "formLFVoltmeter";
			this.Text = "formLFVoltmeter";
			this.panel.ResumeLayout(false);
			this.groupBoxCH1.ResumeLayout(false);
			this.groupBoxCH2.ResumeLayout(false);
			this.groupBoxCH12.ResumeLayout(false);
			this.ResumeLayout(false);
		}
#endregion

		/// <summary>
		/// Returns the outer panel that holds all three channel groups.
		/// </summary>
		public override System.Windows.Forms.Panel Panel
		{
			get
			{
				return this.panel;
			}
		}

		public override void InitPanel(int traceIndex = -1)
		{
		}

		/// <summary>
		/// Refreshes the three channels through their connectors, in the order CH1, CH2, CH12.
		/// </summary>
		public override void UpdatePanel()
		{
			connCH1.Update();
			connCH2.Update();
			connCH12.Update();
		}

		public override string TestName
		{
			get
			{
				// A new ResourceManager is built on every read; it looks up the measurement
				// resource table in the assembly that contains the test type.
				System.Resources.ResourceManager resMan = new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", mTest.GetType().Assembly);
				return resMan.GetString("MeasTypeLFVoltmeter");
			}
		}

		/// <summary>
		/// Splits the panel width into three equal columns after a 32-pixel allowance for margins
		/// and gaps; for a 656-pixel panel, (656 - 32) / 3 = 208, so the groups land at X = 8, 224
		/// and 440, as in the designer layout.
		/// </summary>
		private void OnPanelResize(object sender, EventArgs e)
		{
			Size size = panel.Size;
			size.Width -= 32;
			size.Width /= 3;
			// Height is the smaller of the form's height less 13 and half the column width plus
			// the display's top offset; a 208 width gives 104 + 56 = 160.
			size.Height = Math.Min(Size.Height-13, size.Width / 2 + panelCH1.Location.Y);

			groupBoxCH1.Size = size;
			groupBoxCH1.PerformLayout();

			Point location = new Point();
			
			location = groupBoxCH2.Location;
			// Each following group starts one column width plus an 8-pixel gap to the right of the
			// previous one, and keeps its own Y.
			location.X = groupBoxCH1.Location.X + size.Width + 8;
			groupBoxCH2.Location = location;
			groupBoxCH2.Size = size;
			
			location = groupBoxCH12.Location;
			location.X = groupBoxCH2.Location.X+size.Width+8;
			groupBoxCH12.Location = location;
			groupBoxCH12.Size = size;
			
			// Redraws the displays after their panels have been resized through the group boxes'
			// anchors.
			lcdCH1.Update();
			lcdCH2.Update();
			lcdCH12.Update();
		}

	}
}
