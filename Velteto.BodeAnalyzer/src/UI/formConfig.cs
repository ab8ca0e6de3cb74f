/*
 * Runs a modal two-tab configuration dialog for the document's selected test. The Device
 * Configuration tab hosts a hardware panel built from the device settings, plus an optional
 * Gain/Phase versus Impedance/Reflection choice. The Connection Setup tab shows a wiring picture
 * and two probe combo boxes bound to the gain settings. The constructor must run first; SetTest
 * then refreshes the device setup from the test settings, shows or hides selectors by measurement
 * type, applies the panel defaults and refreshes the Connection Setup tab. Repaints refresh the
 * hardware panel, and entering the second tab or changing the adapter redraws the wiring picture.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;



using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer.HWConfig;
using Velteto.BodeAnalyzer.Device.Setup;

using Velteto.BodeAnalyzer.Measurement;


namespace Velteto.BodeAnalyzer.UI
{
	/// <summary>
	/// Summary description for formConfig.
	/// </summary>
	public class formConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabInternal;
		private System.Windows.Forms.TabPage tabExternal;
		/// <summary>
		/// Maps SelectTab page numbers to pages; it is filled in the constructor once
		/// InitializeComponent has created the pages.
		/// </summary>
		private System.Windows.Forms.TabPage[] tab;
		private System.Windows.Forms.Button buttonOK;
		/// <summary>
		/// Both probe combo boxes are built in the constructor, not the designer, because they need
		/// the device settings; they are null before that point.
		/// </summary>
		private Velteto.BodeAnalyzer.Controls.PropertyComboBox propertyComboBoxExternal1;
		private Velteto.BodeAnalyzer.Controls.PropertyComboBox propertyComboBoxExternal2;
		/// <summary>
		/// Every panel call in this form goes through this field; the constructor points it at the
		/// same object as theInternalPanelOneSource.
		/// </summary>
		private IHWConfigPanel theInternalPanel;
		private IHWConfigPanel theInternalPanelOneSource;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label labelExternal1;
		private System.Windows.Forms.Label labelExternal2;
		private System.Windows.Forms.PictureBox pictureBoxExternalWiring;
		private BodeDoc mDocRef;
		private Button buttonCancel;
		private Button buttonHelp;
		private RadioButton radioButtonReflection;
		private RadioButton radioButtonGain;
		private Panel panelHardwareConfig;
		private Panel panelSelection;
		private Label label1;
		private RadioButton radioButtonWired;
		private Label labelAdapter;
		private RadioButton radioButtonSMD;
		private Panel panelWiredAdapters;
		private string mHelpPath;
		/// <summary>
		/// Settings shown and edited by the dialog; when null, it is filled from the selected
		/// test's own settings before use.
		/// </summary>
		private MeasurementDeviceSettings mDeviceSettings = null;

		/// <summary>
		/// doc and its SelectedTest are dereferenced here, so neither may be null; deviceSettings
		/// may be.
		/// </summary>
		public formConfig(string helPath, BodeDoc doc, MeasurementDeviceSettings deviceSettings)
		{
			mHelpPath = helPath;
			mDocRef = doc;

			mDeviceSettings = deviceSettings;
	
			InitializeComponent();
			// This must follow InitializeComponent, because the pages it stores are created there.
			this.tab = new TabPage[2];
			this.tab[0]=this.tabInternal;
			this.tab[1]=this.tabExternal;

			// A null settings argument falls back to the selected test's own device settings.
			if (mDeviceSettings == null)
			{
				mDeviceSettings = mDocRef.SelectedTest.DeviceSettingsManager.DeviceSettings;
			}

			theInternalPanelOneSource = new Bode100HWConfigPanel(mDeviceSettings, mDocRef);
			theInternalPanel = theInternalPanelOneSource;
			// The panel is added through an as-cast, so its implementation has to be a Panel to
			// appear on the tab.
			this.panelHardwareConfig.Controls.Add(theInternalPanel as Panel);


			// Non-sweep tests have no gain/reflection choice, so Gain/Phase is forced.
			if (mDocRef.SelectedTest.MeasType != MeasurementType.Sweep)
			{
				panelSelection.Visible = false;
				radioButtonGain.Checked = true;
			}

			// The combo boxes are bound by property name to the gain settings, one per channel.
			this.propertyComboBoxExternal1 = new PropertyComboBox(mDeviceSettings.GainSettings, "ProbeCH1");
			// Each probe combo box sits below its label, offset by 3 pixels plus its own preferred
			// height.
			this.propertyComboBoxExternal1.Location = new System.Drawing.Point(this.labelExternal1.Location.X, this.labelExternal1.Location.Y + 3 + this.propertyComboBoxExternal1.PreferredHeight);
			this.propertyComboBoxExternal2 = new PropertyComboBox(mDeviceSettings.GainSettings, "ProbeCH2");
			// Worked example: with labelExternal2 at (356, 342) and a preferred height of 21, the
			// box lands at (356, 366).
			this.propertyComboBoxExternal2.Location = new System.Drawing.Point(this.labelExternal2.Location.X, this.labelExternal2.Location.Y + 3 + this.propertyComboBoxExternal2.PreferredHeight);

			this.tabExternal.Controls.Add(this.propertyComboBoxExternal1);
			this.tabExternal.Controls.Add(this.propertyComboBoxExternal2);

			// Same refresh as OnPaint, so the panel is correct before the first paint.
			theInternalPanel.UpdatePanel(mDocRef.SelectedTest.MeasType.ToString(), SelectedTestUseShapedLevel());
		}

		#region IFocusToIHM Members

		/// <summary>
		/// 0 selects Device Configuration and 1 Connection Setup; any other value throws.
		/// </summary>
		public void SelectTab(int nPage)
		{
			this.tabControl.SelectedTab=tab[nPage];
		}

		#endregion

		/// <summary>
		/// SetTest calls this only for sweep tests, to choose between gain and reflection defaults.
		/// </summary>
		private bool SweepModeShowGain()
		{

			// Gain is reported only while the selection panel is enabled and Gain/Phase is
			// checked; otherwise reflection is assumed.
			if (panelSelection.Enabled)
			{
				if (this.radioButtonGain.Checked)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
			
		}

		/// <summary>
		/// SetTest reads and writes the adapter choice through this property.
		/// </summary>
		private ConnectionSetup ConnectionSetupSwitchOfSelectedTest
		{
			get
			{
				// Settings must be a BaseTestSettings; otherwise the cast yields null and the
				// access throws.
				return (this.mDocRef.SelectedTest.Settings as BaseTestSettings).ConnectionSetupSwitch;
			}
			set
			{
				(this.mDocRef.SelectedTest.Settings as BaseTestSettings).ConnectionSetupSwitch = value;
			}
		}

		/// <summary>
		/// Resets the dialog to the selected test's defaults; the Gain/Phase and Reflection click
		/// handlers rerun it after each choice.
		/// </summary>
		public void SetTest()
		{
			// The device setup is refreshed from the test settings first, so the panel defaults
			// and the wiring picture below are built from current values.
			this.mDocRef.SelectedTest.UpdateDevicSetupWithTestSettings();
			panelWiredAdapters.Visible = false;

			if (mDocRef.SelectedTest.MeasType == MeasurementType.SweepImpAdapters)
			{
				panelWiredAdapters.Visible = true;
				// Setting either radio button here raises
				// radioButtonConnectionSetup_CheckedChanged, which writes the switch back and
				// redraws the wiring picture.
				if (ConnectionSetupSwitchOfSelectedTest == ConnectionSetup.SMDComponents)
				{
					radioButtonSMD.Checked = true;
					// The opposite button is also set explicitly, so both stay consistent whatever
					// order their events fire in.
					radioButtonWired.Checked = !radioButtonSMD.Checked;
				}
				else if (ConnectionSetupSwitchOfSelectedTest == ConnectionSetup.WiredComponents)
				{
					radioButtonWired.Checked = true;
					radioButtonSMD.Checked = !radioButtonWired.Checked;
				}
				else
				{
					// When the switch holds any other value, the test takes whichever button is
					// checked. On a fresh dialog the designer has Wired checked, so
					// WiredComponents is written.
					if (radioButtonSMD.Checked)
					{
						ConnectionSetupSwitchOfSelectedTest = ConnectionSetup.SMDComponents;
					}
					else
					{
						ConnectionSetupSwitchOfSelectedTest = ConnectionSetup.WiredComponents;
					}
				}
			}

			// Only plain sweeps offer the gain/reflection choice.
			if (mDocRef.SelectedTest.MeasType == MeasurementType.Sweep)
			{
				panelSelection.Visible = true;
			}
			else
			{
				panelSelection.Visible = false;
			}

			if (mDocRef.SelectedTest.MeasType == MeasurementType.Sweep)
			{
				bool ShowGain = SweepModeShowGain();
				theInternalPanel.SetDefaultTestConfigForSweep(ShowGain);
			}
			else
			{
				// Non-sweep types take defaults chosen by measurement type alone.
				theInternalPanel.SetDefaultTestConfig(this.mDocRef.SelectedTest.MeasType);
			}

			// Runs last so the wiring picture and probe combo boxes reflect the channel routing
			// just set on the internal panel.
			UpdateExternalTab();
		}

		/// <summary>
		/// The panel interprets sourceNumber; this form adds no range check.
		/// </summary>
		public HWConfig.HWSource GetSource(int sourceNumber)
		{
			return theInternalPanel.GetSource(sourceNumber);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Only designer components are disposed here; the panel and combo boxes go with the
			// form's control tree.
			if( disposing ) {
				if(components != null) {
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
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabInternal = new System.Windows.Forms.TabPage();
			this.panelHardwareConfig = new System.Windows.Forms.Panel();
			this.panelSelection = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.radioButtonGain = new System.Windows.Forms.RadioButton();
			this.radioButtonReflection = new System.Windows.Forms.RadioButton();
			this.tabExternal = new System.Windows.Forms.TabPage();
			this.radioButtonSMD = new System.Windows.Forms.RadioButton();
			this.radioButtonWired = new System.Windows.Forms.RadioButton();
			this.labelAdapter = new System.Windows.Forms.Label();
			this.pictureBoxExternalWiring = new System.Windows.Forms.PictureBox();
			this.labelExternal2 = new System.Windows.Forms.Label();
			this.labelExternal1 = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.panelWiredAdapters = new System.Windows.Forms.Panel();
			this.tabControl.SuspendLayout();
			this.tabInternal.SuspendLayout();
			this.panelSelection.SuspendLayout();
			this.tabExternal.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxExternalWiring)).BeginInit();
			this.panelWiredAdapters.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabInternal);
			this.tabControl.Controls.Add(this.tabExternal);
			this.tabControl.Location = new System.Drawing.Point(8, 16);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(666, 443);
			this.tabControl.TabIndex = 3;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tabInternal
			// 
			this.tabInternal.Controls.Add(this.panelHardwareConfig);
			this.tabInternal.Controls.Add(this.panelSelection);
			this.tabInternal.Location = new System.Drawing.Point(4, 22);
			this.tabInternal.Name = "tabInternal";
			this.tabInternal.Size = new System.Drawing.Size(658, 417);
			this.tabInternal.TabIndex = 1;
			this.tabInternal.Text = "Device Configuration";
			this.tabInternal.UseVisualStyleBackColor = true;
			// 
			// panelHardwareConfig
			// 
			this.panelHardwareConfig.Location = new System.Drawing.Point(4, 37);
			this.panelHardwareConfig.Name = "panelHardwareConfig";
			this.panelHardwareConfig.Size = new System.Drawing.Size(654, 377);
			this.panelHardwareConfig.TabIndex = 4;
			// 
			// panelSelection
			// 
			this.panelSelection.Controls.Add(this.label1);
			this.panelSelection.Controls.Add(this.radioButtonGain);
			this.panelSelection.Controls.Add(this.radioButtonReflection);
			this.panelSelection.Location = new System.Drawing.Point(3, 3);
			this.panelSelection.Name = "panelSelection";
			this.panelSelection.Size = new System.Drawing.Size(655, 36);
			this.panelSelection.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 13);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(74, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Measurement:";
			// 
			// radioButtonGain
			// 
			this.radioButtonGain.AutoSize = true;
			this.radioButtonGain.Checked = true;
			this.radioButtonGain.Location = new System.Drawing.Point(90, 11);
			this.radioButtonGain.Name = "radioButtonGain";
			this.radioButtonGain.Size = new System.Drawing.Size(82, 17);
			this.radioButtonGain.TabIndex = 0;
			this.radioButtonGain.TabStop = true;
			this.radioButtonGain.Text = "Gain/Phase";
			this.radioButtonGain.UseVisualStyleBackColor = true;
			this.radioButtonGain.Click += new System.EventHandler(this.radioButtonGain_Click);
			// 
			// radioButtonReflection
			// 
			this.radioButtonReflection.AutoSize = true;
			this.radioButtonReflection.Location = new System.Drawing.Point(188, 11);
			this.radioButtonReflection.Name = "radioButtonReflection";
			this.radioButtonReflection.Size = new System.Drawing.Size(131, 17);
			this.radioButtonReflection.TabIndex = 1;
			this.radioButtonReflection.Text = "Impedance/Reflection";
			this.radioButtonReflection.UseVisualStyleBackColor = true;
			this.radioButtonReflection.Click += new System.EventHandler(this.radioButtonReflection_Click);
			this.radioButtonReflection.CheckedChanged += new System.EventHandler(this.radioButtonReflection_CheckedChanged);
			// 
			// tabExternal
			// 
			this.tabExternal.BackColor = System.Drawing.Color.Transparent;
			this.tabExternal.Controls.Add(this.panelWiredAdapters);
			this.tabExternal.Controls.Add(this.pictureBoxExternalWiring);
			this.tabExternal.Controls.Add(this.labelExternal2);
			this.tabExternal.Controls.Add(this.labelExternal1);
			this.tabExternal.Location = new System.Drawing.Point(4, 22);
			this.tabExternal.Name = "tabExternal";
			this.tabExternal.Size = new System.Drawing.Size(658, 417);
			this.tabExternal.TabIndex = 2;
			this.tabExternal.Text = "Connection Setup";
			this.tabExternal.UseVisualStyleBackColor = true;
			// 
			// radioButtonSMD
			// 
			this.radioButtonSMD.AutoSize = true;
			this.radioButtonSMD.Location = new System.Drawing.Point(121, 5);
			this.radioButtonSMD.Name = "radioButtonSMD";
			this.radioButtonSMD.Size = new System.Drawing.Size(49, 17);
			this.radioButtonSMD.TabIndex = 5;
			this.radioButtonSMD.Text = "SMD";
			this.radioButtonSMD.UseVisualStyleBackColor = true;
			this.radioButtonSMD.CheckedChanged += new System.EventHandler(this.radioButtonConnectionSetup_CheckedChanged);
			// 
			// radioButtonWired
			// 
			this.radioButtonWired.AutoSize = true;
			this.radioButtonWired.Checked = true;
			this.radioButtonWired.Location = new System.Drawing.Point(56, 5);
			this.radioButtonWired.Name = "radioButtonWired";
			this.radioButtonWired.Size = new System.Drawing.Size(53, 17);
			this.radioButtonWired.TabIndex = 4;
			this.radioButtonWired.TabStop = true;
			this.radioButtonWired.Text = "Wired";
			this.radioButtonWired.UseVisualStyleBackColor = true;
			this.radioButtonWired.CheckedChanged += new System.EventHandler(this.radioButtonConnectionSetup_CheckedChanged);
			// 
			// labelAdapter
			// 
			this.labelAdapter.AutoSize = true;
			this.labelAdapter.Location = new System.Drawing.Point(3, 7);
			this.labelAdapter.Name = "labelAdapter";
			this.labelAdapter.Size = new System.Drawing.Size(47, 13);
			this.labelAdapter.TabIndex = 3;
			this.labelAdapter.Text = "Adapter:";
			// 
			// pictureBoxExternalWiring
			// 
			this.pictureBoxExternalWiring.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxExternalWiring.Location = new System.Drawing.Point(9, 37);
			this.pictureBoxExternalWiring.Name = "pictureBoxExternalWiring";
			this.pictureBoxExternalWiring.Size = new System.Drawing.Size(640, 302);
			this.pictureBoxExternalWiring.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxExternalWiring.TabIndex = 2;
			this.pictureBoxExternalWiring.TabStop = false;
			// 
			// labelExternal2
			// 
			this.labelExternal2.Location = new System.Drawing.Point(356, 342);
			this.labelExternal2.Name = "labelExternal2";
			this.labelExternal2.Size = new System.Drawing.Size(176, 20);
			this.labelExternal2.TabIndex = 1;
			this.labelExternal2.Text = "Channel 2 External Probe";
			this.labelExternal2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelExternal1
			// 
			this.labelExternal1.Location = new System.Drawing.Point(132, 342);
			this.labelExternal1.Name = "labelExternal1";
			this.labelExternal1.Size = new System.Drawing.Size(176, 20);
			this.labelExternal1.TabIndex = 0;
			this.labelExternal1.Text = "Channel 1 External Probe";
			this.labelExternal1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(296, 465);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(72, 24);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(374, 465);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(73, 24);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(599, 465);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(75, 24);
			this.buttonHelp.TabIndex = 2;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new System.EventHandler(this.OnHelpButtonClick);
			// 
			// panelWiredAdapters
			// 
			this.panelWiredAdapters.Controls.Add(this.labelAdapter);
			this.panelWiredAdapters.Controls.Add(this.radioButtonSMD);
			this.panelWiredAdapters.Controls.Add(this.radioButtonWired);
			this.panelWiredAdapters.Location = new System.Drawing.Point(9, 7);
			this.panelWiredAdapters.Name = "panelWiredAdapters";
			this.panelWiredAdapters.Size = new System.Drawing.Size(640, 30);
			this.panelWiredAdapters.TabIndex = 6;
			// 
			// formConfig
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(686, 501);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.tabControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(596, 475);
			this.Name = "formConfig";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Configuration";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequest);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.formConfig_KeyDown);
			this.tabControl.ResumeLayout(false);
			this.tabInternal.ResumeLayout(false);
			this.panelSelection.ResumeLayout(false);
			this.panelSelection.PerformLayout();
			this.tabExternal.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxExternalWiring)).EndInit();
			this.panelWiredAdapters.ResumeLayout(false);
			this.panelWiredAdapters.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		#region OnPaint
		private bool SelectedTestUseShapedLevel()
		{
			bool retValue = false;
			// Only the three sweep types carry a level setup, and for them the selected test must
			// be a BaseSweepTest; all other types report false.
			if
				(
				(mDocRef.SelectedTest.MeasType == MeasurementType.Sweep)
				||
				(mDocRef.SelectedTest.MeasType == MeasurementType.SweepExternalCoupler)
				||
				(mDocRef.SelectedTest.MeasType == MeasurementType.SweepImpAdapters)
				)
			{
				retValue=((this.mDocRef.SelectedTest as Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest).LevelSetup.UseShapedLevel);
			}
			return retValue;
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			// The internal panel is refreshed on every repaint so it follows measurement type and
			// shaped level changes made elsewhere.
			theInternalPanel.UpdatePanel(mDocRef.SelectedTest.MeasType.ToString(), SelectedTestUseShapedLevel());
			base.OnPaint (e);
		}
		#endregion OnPaint

		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Only tabControl is wired to this handler, so the cast always yields it.
			TabControl t=sender as TabControl;
			// Index 1 is the Connection Setup tab, matching tab[1]; it is refreshed on entry
			// because the Device Configuration tab may have changed the routing.
			if (t.SelectedIndex==1)
			{
				UpdateExternalTab();
			}
		}

		/// <summary>
		/// Redraws the wiring picture and enables each probe box only when its channel is routed to
		/// its external input.
		/// </summary>
		private void UpdateExternalTab()
		{
			// Same lazy fallback as in the constructor, for when this runs without settings set.
			if (mDeviceSettings == null)
			{
				mDeviceSettings = mDocRef.SelectedTest.DeviceSettingsManager.DeviceSettings;
			}

			pictureBoxExternalWiring.Image = mDocRef.SelectedTest.ExternalSetupImage(mDeviceSettings);
			// Forces a repaint so the new image shows at once.
			pictureBoxExternalWiring.Invalidate();
			// enable/disable the comboboxes depending on the state of the previous tab
			if (mDeviceSettings.hasGainSettings==true)
			{
				// Channel 1's box is enabled only when SwitchCH1 is CH1. Any other switch value,
				// or no gain settings at all, disables the box and its label.
				this.propertyComboBoxExternal1.Enabled=(((mDeviceSettings.GainSettings.SwitchCH1 == ReceiverSwitch1.CH1)));
			}
			else
			{
				this.propertyComboBoxExternal1.Enabled=(false);
			}
			this.labelExternal1.Enabled=this.propertyComboBoxExternal1.Enabled;
			// Refreshed whether or not the box was enabled, so the value matches the settings even
			// when greyed out.
			this.propertyComboBoxExternal1.UpdateValue();
			if (mDeviceSettings.hasGainSettings==true)
			{
				this.propertyComboBoxExternal2.Enabled=((mDeviceSettings.GainSettings.SwitchCH2 == ReceiverSwitch2.CH2));
			}
			else
			{
				this.propertyComboBoxExternal2.Enabled=(false);
			}
			this.labelExternal2.Enabled=this.propertyComboBoxExternal2.Enabled;
			this.propertyComboBoxExternal2.UpdateValue();
		}

		private void ShowConfigHelp()
		{
			// Both the Help button and F1 open this same topic.
			Help.ShowHelp(this, mHelpPath, HelpNavigator.Topic, "Bode100.ConfiguringBode100.htm");
		}

		private void OnHelpButtonClick(object sender, EventArgs e)
		{
			ShowConfigHelp();
		}

		private void OnHelpRequest(object sender, HelpEventArgs hlpevent)
		{
			ShowConfigHelp();
		}

		/// <summary>
		/// The button's DialogResult and the form's CancelButton close the dialog, so this handler
		/// adds nothing.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
		}
		/// <summary>
		/// SweepModeShowGain reads the new check state when SetTest runs.
		/// </summary>
		private void radioButtonGain_Click(object sender,  EventArgs e)
		{
			SetTest();
		}
		private void radioButtonReflection_Click(object sender, EventArgs e)
		{
			SetTest();
		}

		private void radioButtonBoth_CheckedChanged(object sender, EventArgs e)
		{

		}
		private void radioButtonBoth_Click(object sender,  EventArgs e)
		{
			SetTest();
		}


		private void radioButtonReflection_CheckedChanged(object sender, EventArgs e)
		{

		}

		private void formConfig_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is on, so Escape reaches the form even when a child control has focus.
			if (e.KeyCode == Keys.Escape)
			{
				// Setting DialogResult on a modal form closes it with Cancel, the same as the
				// Cancel button.
				this.DialogResult = DialogResult.Cancel;
			}
		}

		private void radioButtonConnectionSetup_CheckedChanged(object sender, EventArgs e)
		{
			// Both adapter radio buttons share this handler, so one switch raises it twice, once
			// for the button being cleared and once for the one being checked; only the checked
			// one is written.
			if (this.mDocRef.SelectedTest is Measurement.Sweep.BaseSweepTest)
			{
				if (radioButtonWired.Checked)
				{
					(((this.mDocRef.SelectedTest as Measurement.Sweep.BaseSweepTest).Settings as BaseTestSettings)).ConnectionSetupSwitch = ConnectionSetup.WiredComponents;
				}
				if (radioButtonSMD.Checked)
				{
					(((this.mDocRef.SelectedTest as Measurement.Sweep.BaseSweepTest).Settings as BaseTestSettings)).ConnectionSetupSwitch = ConnectionSetup.SMDComponents;
				}
			}
			else
			{
				BaseTestSettings baseSettings = this.mDocRef.SelectedTest.Settings as BaseTestSettings;
				if (baseSettings != null)
				{
					baseSettings.ConnectionSetupSwitch = ConnectionSetup.Standard;
				}
			}

			if (mDeviceSettings == null)
			{
				mDeviceSettings = mDocRef.SelectedTest.DeviceSettingsManager.DeviceSettings;
			}

			// The picture follows the adapter choice just written into the test settings.
			pictureBoxExternalWiring.Image = mDocRef.SelectedTest.ExternalSetupImage(mDeviceSettings);
		}

		/// <summary>
		/// The button's DialogResult of OK closes the dialog; this handler adds nothing.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
		}
	}
}
