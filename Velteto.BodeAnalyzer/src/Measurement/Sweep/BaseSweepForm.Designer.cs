#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Bode;

using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.Properties;

using System.Numerics;

#endregion Using Directives

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
	public partial class BaseSweepForm : BaseTestForm
	{
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseSweepForm));
            this.saveExportFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.checkBoxMemActive_TR1_1 = new System.Windows.Forms.CheckBox();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.checkBoxMemActive_TR1_2 = new System.Windows.Forms.CheckBox();
            this.panel = new System.Windows.Forms.Panel();
            this.clickableSplitter1 = new Velteto.BodeAnalyzer.Controls.ClickableSplitter();
            this.htmlRichTextBoxComment = new HtmlRichText.HtmlRichTextBox();
            this.chartPanel = new System.Windows.Forms.Panel();
            this.splitter1 = new Velteto.BodeAnalyzer.Controls.ClickableSplitter();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.checkBoxEnableTrace1 = new Velteto.BodeAnalyzer.Forms.BorderCheckBox();
            this.tabControlTrace1 = new Velteto.BodeAnalyzer.Forms.TraceTabControl();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel12 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonTrace1Style = new System.Windows.Forms.Button();
            this.comboBoxColorPicker1 = new OfficePickers.ColorPicker.ComboBoxColorPicker();
            this.label1 = new System.Windows.Forms.Label();
            this.labelMeas1 = new System.Windows.Forms.Label();
            this.comboBoxMeas1 = new System.Windows.Forms.ComboBox();
            this.labelDisplay1 = new System.Windows.Forms.Label();
            this.labelFormat1 = new System.Windows.Forms.Label();
            this.multiPaneControlTR1_Y = new Kerido.Controls.MultiPaneControl();
            this.multiPanePageTR1_Y1 = new Kerido.Controls.MultiPanePage();
            this.multiPanePageTR1_Y2 = new Kerido.Controls.MultiPanePage();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.labelYmax1 = new System.Windows.Forms.Label();
            this.textBoxYmax1 = new System.Windows.Forms.TextBox();
            this.labelYmin1 = new System.Windows.Forms.Label();
            this.textBoxYmin1 = new System.Windows.Forms.TextBox();
            this.multiPaneControlTR1_Scale = new Kerido.Controls.MultiPaneControl();
            this.multiPanePageTR1_Scale1 = new Kerido.Controls.MultiPanePage();
            this.multiPanePageTR1_Scale3 = new Kerido.Controls.MultiPanePage();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.radioButtonYLin1 = new System.Windows.Forms.RadioButton();
            this.radioButtonYLog1 = new System.Windows.Forms.RadioButton();
            this.radioButtonYLogAbs1 = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.multiPanePageTR1_Scale2 = new Kerido.Controls.MultiPanePage();
            this.buttonDataMem1 = new System.Windows.Forms.Button();
            this.comboBoxFormat1 = new Velteto.BodeAnalyzer.ControlsLibrary.EnableComboBox();
            this.comboBoxDisplay1 = new Velteto.BodeAnalyzer.ControlsLibrary.EnableComboBox();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.checkBoxUnwrappedStop1 = new System.Windows.Forms.CheckBox();
            this.checkBoxUnwrappedStart1 = new System.Windows.Forms.CheckBox();
            this.textBoxUnwrappedPhaseStart1 = new System.Windows.Forms.TextBox();
            this.textBoxUnwrappedPhaseStop1 = new System.Windows.Forms.TextBox();
            this.labelUnwrappedPStart1 = new System.Windows.Forms.Label();
            this.labelUnwrappedPStop1 = new System.Windows.Forms.Label();
            this.label_Space1 = new System.Windows.Forms.Label();
            this.checkBoxUnwrapped1 = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tabPageMemory1 = new System.Windows.Forms.TabPage();
            this.memorySettingsControlTrace1 = new Bode.Controls.MemorySettingsControl();
            this.checkBoxEnableTrace2 = new Velteto.BodeAnalyzer.Forms.BorderCheckBox();
            this.tabControlTrace2 = new Velteto.BodeAnalyzer.Forms.TraceTabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel13 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonTrace2Style = new System.Windows.Forms.Button();
            this.comboBoxColorPicker2 = new OfficePickers.ColorPicker.ComboBoxColorPicker();
            this.label2 = new System.Windows.Forms.Label();
            this.labelMeas2 = new System.Windows.Forms.Label();
            this.comboBoxMeas2 = new System.Windows.Forms.ComboBox();
            this.labelDisplay2 = new System.Windows.Forms.Label();
            this.labelFormat2 = new System.Windows.Forms.Label();
            this.multiPaneControlTR2_Y = new Kerido.Controls.MultiPaneControl();
            this.multiPanePageTR2_Y1 = new Kerido.Controls.MultiPanePage();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.labelYmax2 = new System.Windows.Forms.Label();
            this.textBoxYmax2 = new System.Windows.Forms.TextBox();
            this.labelYmin2 = new System.Windows.Forms.Label();
            this.textBoxYmin2 = new System.Windows.Forms.TextBox();
            this.multiPanePageTR2_Y2 = new Kerido.Controls.MultiPanePage();
            this.multiPaneControlTR2_Scale = new Kerido.Controls.MultiPaneControl();
            this.multiPanePageTR2_Scale1 = new Kerido.Controls.MultiPanePage();
            this.multiPanePageTR2_Scale3 = new Kerido.Controls.MultiPanePage();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.label4 = new System.Windows.Forms.Label();
            this.radioButtonYLin2 = new System.Windows.Forms.RadioButton();
            this.radioButtonYLog2 = new System.Windows.Forms.RadioButton();
            this.radioButtonYLogAbs2 = new System.Windows.Forms.RadioButton();
            this.multiPanePageTR2_Scale2 = new Kerido.Controls.MultiPanePage();
            this.buttonDataMem2 = new System.Windows.Forms.Button();
            this.comboBoxDisplay2 = new Velteto.BodeAnalyzer.ControlsLibrary.EnableComboBox();
            this.comboBoxFormat2 = new Velteto.BodeAnalyzer.ControlsLibrary.EnableComboBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.checkBoxUnwrapped2 = new System.Windows.Forms.CheckBox();
            this.checkBoxUnwrappedStart2 = new System.Windows.Forms.CheckBox();
            this.checkBoxUnwrappedStop2 = new System.Windows.Forms.CheckBox();
            this.label_Space2 = new System.Windows.Forms.Label();
            this.labelUnwrappedPStart2 = new System.Windows.Forms.Label();
            this.labelUnwrappedPStop2 = new System.Windows.Forms.Label();
            this.textBoxUnwrappedPhaseStop2 = new System.Windows.Forms.TextBox();
            this.textBoxUnwrappedPhaseStart2 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tabPageMemory2 = new System.Windows.Forms.TabPage();
            this.memorySettingsControlTrace2 = new Bode.Controls.MemorySettingsControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.radioDiagram1 = new System.Windows.Forms.RadioButton();
            this.radioDiagram2 = new System.Windows.Forms.RadioButton();
            this.buttonSaveData = new System.Windows.Forms.Button();
            this.panel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tabControlTrace1.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel12.SuspendLayout();
            this.multiPaneControlTR1_Y.SuspendLayout();
            this.multiPanePageTR1_Y2.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.multiPaneControlTR1_Scale.SuspendLayout();
            this.multiPanePageTR1_Scale3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabPageMemory1.SuspendLayout();
            this.tabControlTrace2.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel13.SuspendLayout();
            this.multiPaneControlTR2_Y.SuspendLayout();
            this.multiPanePageTR2_Y1.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            this.multiPaneControlTR2_Scale.SuspendLayout();
            this.multiPanePageTR2_Scale3.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tabPageMemory2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel10.SuspendLayout();
            this.SuspendLayout();
            // 
            // saveExportFileDialog
            // 
            this.saveExportFileDialog.DefaultExt = "csv";
            this.saveExportFileDialog.FileName = "bodeExport1.csv";
            resources.ApplyResources(this.saveExportFileDialog, "saveExportFileDialog");
            // 
            // checkBoxMemActive_TR1_1
            // 
            resources.ApplyResources(this.checkBoxMemActive_TR1_1, "checkBoxMemActive_TR1_1");
            this.checkBoxMemActive_TR1_1.Name = "checkBoxMemActive_TR1_1";
            this.checkBoxMemActive_TR1_1.UseVisualStyleBackColor = true;
            // 
            // radioButton1
            // 
            resources.ApplyResources(this.radioButton1, "radioButton1");
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.TabStop = true;
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // radioButton2
            // 
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.TabStop = true;
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // checkBoxMemActive_TR1_2
            // 
            resources.ApplyResources(this.checkBoxMemActive_TR1_2, "checkBoxMemActive_TR1_2");
            this.checkBoxMemActive_TR1_2.Name = "checkBoxMemActive_TR1_2";
            this.checkBoxMemActive_TR1_2.UseVisualStyleBackColor = true;
            // 
            // panel
            // 
            this.panel.Controls.Add(this.clickableSplitter1);
            this.panel.Controls.Add(this.htmlRichTextBoxComment);
            this.panel.Controls.Add(this.chartPanel);
            this.panel.Controls.Add(this.splitter1);
            this.panel.Controls.Add(this.panel1);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";
            // 
            // clickableSplitter1
            // 
            resources.ApplyResources(this.clickableSplitter1, "clickableSplitter1");
            this.clickableSplitter1.MaxSizeOfSplitter = 300;
            this.clickableSplitter1.Name = "clickableSplitter1";
            this.clickableSplitter1.TabStop = false;
            this.clickableSplitter1.LocationChanged += new System.EventHandler(this.clickableSplitter1_LocationChanged);
            // 
            // htmlRichTextBoxComment
            // 
            resources.ApplyResources(this.htmlRichTextBoxComment, "htmlRichTextBoxComment");
            this.htmlRichTextBoxComment.Name = "htmlRichTextBoxComment";
            this.htmlRichTextBoxComment.Text = global::Velteto.BodeAnalyzer.Measurement.Measurement.CopyFromZoomDescription;
            this.htmlRichTextBoxComment.SelectionChanged += new System.EventHandler(this.htmlRichTextBoxComment_SelectionChanged);
            this.htmlRichTextBoxComment.KeyDown += new System.Windows.Forms.KeyEventHandler(this.htmlRichTextBoxComment_KeyDown);
            this.htmlRichTextBoxComment.TextChanged += new System.EventHandler(this.htmlRichTextBoxComment_TextChanged);
            // 
            // chartPanel
            // 
            resources.ApplyResources(this.chartPanel, "chartPanel");
            this.chartPanel.Name = "chartPanel";
            this.chartPanel.Resize += new System.EventHandler(this.chartPanel_Resize);
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.MaxSizeOfSplitter = 215;
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            this.splitter1.SplitterMoving += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoving);
            this.splitter1.LocationChanged += new System.EventHandler(this.splitter1_LocationChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.tableLayoutPanel7);
            this.panel1.Name = "panel1";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.checkBoxEnableTrace1, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.tabControlTrace1, 0, 1);
            this.tableLayoutPanel7.Controls.Add(this.checkBoxEnableTrace2, 0, 2);
            this.tableLayoutPanel7.Controls.Add(this.tabControlTrace2, 0, 3);
            this.tableLayoutPanel7.Controls.Add(this.groupBox1, 0, 4);
            this.tableLayoutPanel7.Controls.Add(this.buttonSaveData, 0, 5);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // checkBoxEnableTrace1
            // 
            resources.ApplyResources(this.checkBoxEnableTrace1, "checkBoxEnableTrace1");
            this.checkBoxEnableTrace1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.checkBoxEnableTrace1.BoderColor = System.Drawing.Color.Black;
            this.checkBoxEnableTrace1.BoderStyle = System.Windows.Forms.ButtonBorderStyle.Solid;
            this.checkBoxEnableTrace1.Name = "checkBoxEnableTrace1";
            this.checkBoxEnableTrace1.UseVisualStyleBackColor = false;
            this.checkBoxEnableTrace1.Click += new System.EventHandler(this.OnDisplayChanged);
            // 
            // tabControlTrace1
            // 
            resources.ApplyResources(this.tabControlTrace1, "tabControlTrace1");
            this.tabControlTrace1.AllEnabled = false;
            this.tabControlTrace1.Controls.Add(this.tabPage5);
            this.tabControlTrace1.Controls.Add(this.tabPage6);
            this.tabControlTrace1.Controls.Add(this.tabPageMemory1);
            this.tabControlTrace1.Multiline = true;
            this.tabControlTrace1.Name = "tabControlTrace1";
            this.tabControlTrace1.SelectedIndex = 0;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.tabPage5, "tabPage5");
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel12, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.labelMeas1, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.comboBoxMeas1, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.labelDisplay1, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.labelFormat1, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.multiPaneControlTR1_Y, 0, 4);
            this.tableLayoutPanel3.Controls.Add(this.multiPaneControlTR1_Scale, 0, 5);
            this.tableLayoutPanel3.Controls.Add(this.buttonDataMem1, 0, 6);
            this.tableLayoutPanel3.Controls.Add(this.comboBoxFormat1, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.comboBoxDisplay1, 1, 2);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // tableLayoutPanel12
            // 
            resources.ApplyResources(this.tableLayoutPanel12, "tableLayoutPanel12");
            this.tableLayoutPanel12.Controls.Add(this.buttonTrace1Style, 1, 0);
            this.tableLayoutPanel12.Controls.Add(this.comboBoxColorPicker1, 0, 0);
            this.tableLayoutPanel12.Name = "tableLayoutPanel12";
            // 
            // buttonTrace1Style
            // 
            this.buttonTrace1Style.BackgroundImage = global::Velteto.BodeAnalyzer.Properties.Resources.MoreArrow;
            resources.ApplyResources(this.buttonTrace1Style, "buttonTrace1Style");
            this.buttonTrace1Style.Name = "buttonTrace1Style";
            this.buttonTrace1Style.TabStop = false;
            this.buttonTrace1Style.UseVisualStyleBackColor = true;
            this.buttonTrace1Style.EnabledChanged += new System.EventHandler(this.buttonTrace1Style_EnabledChanged);
            this.buttonTrace1Style.Click += new System.EventHandler(this.buttonTrace1Style_Click);
            // 
            // comboBoxColorPicker1
            // 
            this.comboBoxColorPicker1.Color = System.Drawing.Color.Black;
            resources.ApplyResources(this.comboBoxColorPicker1, "comboBoxColorPicker1");
            this.comboBoxColorPicker1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxColorPicker1.DropDownHeight = 1;
            this.comboBoxColorPicker1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxColorPicker1.DropDownWidth = 1;
            this.comboBoxColorPicker1.FormattingEnabled = true;
            this.comboBoxColorPicker1.Items.AddRange(new object[] {
            resources.GetString("comboBoxColorPicker1.Items"),
            resources.GetString("comboBoxColorPicker1.Items1"),
            resources.GetString("comboBoxColorPicker1.Items2"),
            resources.GetString("comboBoxColorPicker1.Items3")});
            this.comboBoxColorPicker1.Name = "comboBoxColorPicker1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // labelMeas1
            // 
            resources.ApplyResources(this.labelMeas1, "labelMeas1");
            this.labelMeas1.Name = "labelMeas1";
            // 
            // comboBoxMeas1
            // 
            resources.ApplyResources(this.comboBoxMeas1, "comboBoxMeas1");
            this.comboBoxMeas1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMeas1.Items.AddRange(new object[] {
            resources.GetString("comboBoxMeas1.Items"),
            resources.GetString("comboBoxMeas1.Items1"),
            resources.GetString("comboBoxMeas1.Items2"),
            resources.GetString("comboBoxMeas1.Items3")});
            this.comboBoxMeas1.Name = "comboBoxMeas1";
            // 
            // labelDisplay1
            // 
            resources.ApplyResources(this.labelDisplay1, "labelDisplay1");
            this.labelDisplay1.Name = "labelDisplay1";
            // 
            // labelFormat1
            // 
            resources.ApplyResources(this.labelFormat1, "labelFormat1");
            this.labelFormat1.Name = "labelFormat1";
            // 
            // multiPaneControlTR1_Y
            // 
            resources.ApplyResources(this.multiPaneControlTR1_Y, "multiPaneControlTR1_Y");
            this.multiPaneControlTR1_Y.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel3.SetColumnSpan(this.multiPaneControlTR1_Y, 2);
            this.multiPaneControlTR1_Y.Controls.Add(this.multiPanePageTR1_Y1);
            this.multiPaneControlTR1_Y.Controls.Add(this.multiPanePageTR1_Y2);
            this.multiPaneControlTR1_Y.Name = "multiPaneControlTR1_Y";
            this.multiPaneControlTR1_Y.SelectedPage = this.multiPanePageTR1_Y1;
            this.multiPaneControlTR1_Y.TabStop = false;
            // 
            // multiPanePageTR1_Y1
            // 
            resources.ApplyResources(this.multiPanePageTR1_Y1, "multiPanePageTR1_Y1");
            this.multiPanePageTR1_Y1.Name = "multiPanePageTR1_Y1";
            // 
            // multiPanePageTR1_Y2
            // 
            resources.ApplyResources(this.multiPanePageTR1_Y2, "multiPanePageTR1_Y2");
            this.multiPanePageTR1_Y2.Controls.Add(this.tableLayoutPanel8);
            this.multiPanePageTR1_Y2.Name = "multiPanePageTR1_Y2";
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.labelYmax1, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.textBoxYmax1, 1, 0);
            this.tableLayoutPanel8.Controls.Add(this.labelYmin1, 0, 1);
            this.tableLayoutPanel8.Controls.Add(this.textBoxYmin1, 1, 1);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // labelYmax1
            // 
            resources.ApplyResources(this.labelYmax1, "labelYmax1");
            this.labelYmax1.Name = "labelYmax1";
            // 
            // textBoxYmax1
            // 
            resources.ApplyResources(this.textBoxYmax1, "textBoxYmax1");
            this.textBoxYmax1.Name = "textBoxYmax1";
            // 
            // labelYmin1
            // 
            resources.ApplyResources(this.labelYmin1, "labelYmin1");
            this.labelYmin1.Name = "labelYmin1";
            // 
            // textBoxYmin1
            // 
            resources.ApplyResources(this.textBoxYmin1, "textBoxYmin1");
            this.textBoxYmin1.Name = "textBoxYmin1";
            // 
            // multiPaneControlTR1_Scale
            // 
            resources.ApplyResources(this.multiPaneControlTR1_Scale, "multiPaneControlTR1_Scale");
            this.multiPaneControlTR1_Scale.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel3.SetColumnSpan(this.multiPaneControlTR1_Scale, 2);
            this.multiPaneControlTR1_Scale.Controls.Add(this.multiPanePageTR1_Scale1);
            this.multiPaneControlTR1_Scale.Controls.Add(this.multiPanePageTR1_Scale3);
            this.multiPaneControlTR1_Scale.Controls.Add(this.multiPanePageTR1_Scale2);
            this.multiPaneControlTR1_Scale.Name = "multiPaneControlTR1_Scale";
            this.multiPaneControlTR1_Scale.SelectedPage = this.multiPanePageTR1_Scale1;
            this.multiPaneControlTR1_Scale.TabStop = false;
            // 
            // multiPanePageTR1_Scale1
            // 
            resources.ApplyResources(this.multiPanePageTR1_Scale1, "multiPanePageTR1_Scale1");
            this.multiPanePageTR1_Scale1.Name = "multiPanePageTR1_Scale1";
            // 
            // multiPanePageTR1_Scale3
            // 
            this.multiPanePageTR1_Scale3.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.multiPanePageTR1_Scale3, "multiPanePageTR1_Scale3");
            this.multiPanePageTR1_Scale3.Name = "multiPanePageTR1_Scale3";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.radioButtonYLin1, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.radioButtonYLog1, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.radioButtonYLogAbs1, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.label3, 0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // radioButtonYLin1
            // 
            resources.ApplyResources(this.radioButtonYLin1, "radioButtonYLin1");
            this.radioButtonYLin1.Name = "radioButtonYLin1";
            this.radioButtonYLin1.TabStop = true;
            this.radioButtonYLin1.UseVisualStyleBackColor = true;
            // 
            // radioButtonYLog1
            // 
            resources.ApplyResources(this.radioButtonYLog1, "radioButtonYLog1");
            this.radioButtonYLog1.Name = "radioButtonYLog1";
            this.radioButtonYLog1.TabStop = true;
            this.radioButtonYLog1.UseVisualStyleBackColor = true;
            // 
            // radioButtonYLogAbs1
            // 
            resources.ApplyResources(this.radioButtonYLogAbs1, "radioButtonYLogAbs1");
            this.radioButtonYLogAbs1.Name = "radioButtonYLogAbs1";
            this.radioButtonYLogAbs1.TabStop = true;
            this.radioButtonYLogAbs1.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // multiPanePageTR1_Scale2
            // 
            resources.ApplyResources(this.multiPanePageTR1_Scale2, "multiPanePageTR1_Scale2");
            this.multiPanePageTR1_Scale2.Name = "multiPanePageTR1_Scale2";
            // 
            // buttonDataMem1
            // 
            resources.ApplyResources(this.buttonDataMem1, "buttonDataMem1");
            this.tableLayoutPanel3.SetColumnSpan(this.buttonDataMem1, 2);
            this.buttonDataMem1.Name = "buttonDataMem1";
            this.buttonDataMem1.UseMnemonic = false;
            // 
            // comboBoxFormat1
            // 
            resources.ApplyResources(this.comboBoxFormat1, "comboBoxFormat1");
            this.comboBoxFormat1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxFormat1.DropDownHeight = 220;
            this.comboBoxFormat1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFormat1.ForbiddenItemColor = System.Drawing.SystemColors.GrayText;
            this.comboBoxFormat1.ForbiddenItemSelectorColor = System.Drawing.SystemColors.ControlLight;
            this.comboBoxFormat1.FormattingEnabled = true;
            this.comboBoxFormat1.Name = "comboBoxFormat1";
            // 
            // comboBoxDisplay1
            // 
            resources.ApplyResources(this.comboBoxDisplay1, "comboBoxDisplay1");
            this.comboBoxDisplay1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxDisplay1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDisplay1.ForbiddenItemColor = System.Drawing.SystemColors.GrayText;
            this.comboBoxDisplay1.ForbiddenItemSelectorColor = System.Drawing.SystemColors.ControlLight;
            this.comboBoxDisplay1.FormattingEnabled = true;
            this.comboBoxDisplay1.Name = "comboBoxDisplay1";
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.tabPage6, "tabPage6");
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.tableLayoutPanel1);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.checkBoxUnwrappedStop1, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxUnwrappedStart1, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.textBoxUnwrappedPhaseStart1, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.textBoxUnwrappedPhaseStop1, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelUnwrappedPStart1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelUnwrappedPStop1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label_Space1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxUnwrapped1, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label5, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // checkBoxUnwrappedStop1
            // 
            resources.ApplyResources(this.checkBoxUnwrappedStop1, "checkBoxUnwrappedStop1");
            this.checkBoxUnwrappedStop1.Name = "checkBoxUnwrappedStop1";
            this.checkBoxUnwrappedStop1.UseVisualStyleBackColor = true;
            this.checkBoxUnwrappedStop1.CheckedChanged += new System.EventHandler(this.checkBoxUnwrappedStop1_CheckedChanged);
            // 
            // checkBoxUnwrappedStart1
            // 
            resources.ApplyResources(this.checkBoxUnwrappedStart1, "checkBoxUnwrappedStart1");
            this.checkBoxUnwrappedStart1.Name = "checkBoxUnwrappedStart1";
            this.checkBoxUnwrappedStart1.UseVisualStyleBackColor = true;
            this.checkBoxUnwrappedStart1.CheckedChanged += new System.EventHandler(this.checkBoxUnwrappedStart1_CheckedChanged);
            // 
            // textBoxUnwrappedPhaseStart1
            // 
            resources.ApplyResources(this.textBoxUnwrappedPhaseStart1, "textBoxUnwrappedPhaseStart1");
            this.textBoxUnwrappedPhaseStart1.Name = "textBoxUnwrappedPhaseStart1";
            // 
            // textBoxUnwrappedPhaseStop1
            // 
            resources.ApplyResources(this.textBoxUnwrappedPhaseStop1, "textBoxUnwrappedPhaseStop1");
            this.textBoxUnwrappedPhaseStop1.Name = "textBoxUnwrappedPhaseStop1";
            // 
            // labelUnwrappedPStart1
            // 
            resources.ApplyResources(this.labelUnwrappedPStart1, "labelUnwrappedPStart1");
            this.labelUnwrappedPStart1.Name = "labelUnwrappedPStart1";
            // 
            // labelUnwrappedPStop1
            // 
            resources.ApplyResources(this.labelUnwrappedPStop1, "labelUnwrappedPStop1");
            this.labelUnwrappedPStop1.Name = "labelUnwrappedPStop1";
            // 
            // label_Space1
            // 
            resources.ApplyResources(this.label_Space1, "label_Space1");
            this.label_Space1.Name = "label_Space1";
            // 
            // checkBoxUnwrapped1
            // 
            resources.ApplyResources(this.checkBoxUnwrapped1, "checkBoxUnwrapped1");
            this.checkBoxUnwrapped1.Name = "checkBoxUnwrapped1";
            this.checkBoxUnwrapped1.UseVisualStyleBackColor = true;
            this.checkBoxUnwrapped1.CheckedChanged += new System.EventHandler(this.checkBoxUnwrapped1_CheckedChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // tabPageMemory1
            // 
            this.tabPageMemory1.Controls.Add(this.memorySettingsControlTrace1);
            resources.ApplyResources(this.tabPageMemory1, "tabPageMemory1");
            this.tabPageMemory1.Name = "tabPageMemory1";
            this.tabPageMemory1.UseVisualStyleBackColor = true;
            // 
            // memorySettingsControlTrace1
            // 
            this.memorySettingsControlTrace1.DefaultStyleHandler = null;
            resources.ApplyResources(this.memorySettingsControlTrace1, "memorySettingsControlTrace1");
            this.memorySettingsControlTrace1.Name = "memorySettingsControlTrace1";
            this.memorySettingsControlTrace1.StyleHandler = null;
            this.memorySettingsControlTrace1.MemoryStyleChanged += new System.EventHandler(this.memorySettingsControlTrace1_StyleChanged);
            this.memorySettingsControlTrace1.MemoryVisualStyleChanged += new System.EventHandler(this.memorySettingsControlTrace1_StyleChanged);
            // 
            // checkBoxEnableTrace2
            // 
            resources.ApplyResources(this.checkBoxEnableTrace2, "checkBoxEnableTrace2");
            this.checkBoxEnableTrace2.BackColor = SystemColors.ControlLight;
            this.checkBoxEnableTrace2.BoderColor = System.Drawing.Color.Black;
            this.checkBoxEnableTrace2.BoderStyle = System.Windows.Forms.ButtonBorderStyle.Solid;
            this.checkBoxEnableTrace2.Name = "checkBoxEnableTrace2";
            this.checkBoxEnableTrace2.UseVisualStyleBackColor = false;
            this.checkBoxEnableTrace2.Click += new System.EventHandler(this.OnDisplayChanged);
            // 
            // tabControlTrace2
            // 
            resources.ApplyResources(this.tabControlTrace2, "tabControlTrace2");
            this.tabControlTrace2.AllEnabled = false;
            this.tabControlTrace2.Controls.Add(this.tabPage1);
            this.tabControlTrace2.Controls.Add(this.tabPage2);
            this.tabControlTrace2.Controls.Add(this.tabPageMemory2);
            this.tabControlTrace2.Name = "tabControlTrace2";
            this.tabControlTrace2.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.tableLayoutPanel5);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel13, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.labelMeas2, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.comboBoxMeas2, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.labelDisplay2, 0, 2);
            this.tableLayoutPanel5.Controls.Add(this.labelFormat2, 0, 3);
            this.tableLayoutPanel5.Controls.Add(this.multiPaneControlTR2_Y, 0, 4);
            this.tableLayoutPanel5.Controls.Add(this.multiPaneControlTR2_Scale, 1, 5);
            this.tableLayoutPanel5.Controls.Add(this.buttonDataMem2, 0, 6);
            this.tableLayoutPanel5.Controls.Add(this.comboBoxDisplay2, 1, 2);
            this.tableLayoutPanel5.Controls.Add(this.comboBoxFormat2, 1, 3);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // tableLayoutPanel13
            // 
            resources.ApplyResources(this.tableLayoutPanel13, "tableLayoutPanel13");
            this.tableLayoutPanel13.Controls.Add(this.buttonTrace2Style, 1, 0);
            this.tableLayoutPanel13.Controls.Add(this.comboBoxColorPicker2, 0, 0);
            this.tableLayoutPanel13.Name = "tableLayoutPanel13";
            // 
            // buttonTrace2Style
            // 
            this.buttonTrace2Style.BackgroundImage = global::Velteto.BodeAnalyzer.Properties.Resources.MoreArrow;
            resources.ApplyResources(this.buttonTrace2Style, "buttonTrace2Style");
            this.buttonTrace2Style.Name = "buttonTrace2Style";
            this.buttonTrace2Style.TabStop = false;
            this.buttonTrace2Style.UseVisualStyleBackColor = true;
            this.buttonTrace2Style.EnabledChanged += new System.EventHandler(this.buttonTrace2Style_EnabledChanged);
            this.buttonTrace2Style.Click += new System.EventHandler(this.buttonTrace2Style_Click);
            // 
            // comboBoxColorPicker2
            // 
            resources.ApplyResources(this.comboBoxColorPicker2, "comboBoxColorPicker2");
            this.comboBoxColorPicker2.Color = System.Drawing.Color.Black;
            this.comboBoxColorPicker2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxColorPicker2.DropDownHeight = 1;
            this.comboBoxColorPicker2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxColorPicker2.DropDownWidth = 1;
            this.comboBoxColorPicker2.FormattingEnabled = true;
            this.comboBoxColorPicker2.Items.AddRange(new object[] {
            resources.GetString("comboBoxColorPicker2.Items"),
            resources.GetString("comboBoxColorPicker2.Items1"),
            resources.GetString("comboBoxColorPicker2.Items2"),
            resources.GetString("comboBoxColorPicker2.Items3")});
            this.comboBoxColorPicker2.Name = "comboBoxColorPicker2";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Name = "label2";
            // 
            // labelMeas2
            // 
            resources.ApplyResources(this.labelMeas2, "labelMeas2");
            this.labelMeas2.Name = "labelMeas2";
            // 
            // comboBoxMeas2
            // 
            resources.ApplyResources(this.comboBoxMeas2, "comboBoxMeas2");
            this.comboBoxMeas2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMeas2.Items.AddRange(new object[] {
            resources.GetString("comboBoxMeas2.Items"),
            resources.GetString("comboBoxMeas2.Items1"),
            resources.GetString("comboBoxMeas2.Items2"),
            resources.GetString("comboBoxMeas2.Items3")});
            this.comboBoxMeas2.Name = "comboBoxMeas2";
            // 
            // labelDisplay2
            // 
            resources.ApplyResources(this.labelDisplay2, "labelDisplay2");
            this.labelDisplay2.Name = "labelDisplay2";
            // 
            // labelFormat2
            // 
            resources.ApplyResources(this.labelFormat2, "labelFormat2");
            this.labelFormat2.Name = "labelFormat2";
            // 
            // multiPaneControlTR2_Y
            // 
            resources.ApplyResources(this.multiPaneControlTR2_Y, "multiPaneControlTR2_Y");
            this.multiPaneControlTR2_Y.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel5.SetColumnSpan(this.multiPaneControlTR2_Y, 2);
            this.multiPaneControlTR2_Y.Controls.Add(this.multiPanePageTR2_Y1);
            this.multiPaneControlTR2_Y.Controls.Add(this.multiPanePageTR2_Y2);
            this.multiPaneControlTR2_Y.Name = "multiPaneControlTR2_Y";
            this.multiPaneControlTR2_Y.SelectedPage = this.multiPanePageTR2_Y1;
            this.multiPaneControlTR2_Y.TabStop = false;
            // 
            // multiPanePageTR2_Y1
            // 
            resources.ApplyResources(this.multiPanePageTR2_Y1, "multiPanePageTR2_Y1");
            this.multiPanePageTR2_Y1.BackColor = System.Drawing.Color.Transparent;
            this.multiPanePageTR2_Y1.Controls.Add(this.tableLayoutPanel9);
            this.multiPanePageTR2_Y1.Name = "multiPanePageTR2_Y1";
            // 
            // tableLayoutPanel9
            // 
            resources.ApplyResources(this.tableLayoutPanel9, "tableLayoutPanel9");
            this.tableLayoutPanel9.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel9.Controls.Add(this.labelYmax2, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.textBoxYmax2, 1, 0);
            this.tableLayoutPanel9.Controls.Add(this.labelYmin2, 0, 1);
            this.tableLayoutPanel9.Controls.Add(this.textBoxYmin2, 1, 1);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            // 
            // labelYmax2
            // 
            resources.ApplyResources(this.labelYmax2, "labelYmax2");
            this.labelYmax2.BackColor = System.Drawing.Color.Transparent;
            this.labelYmax2.Name = "labelYmax2";
            // 
            // textBoxYmax2
            // 
            resources.ApplyResources(this.textBoxYmax2, "textBoxYmax2");
            this.textBoxYmax2.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxYmax2.Name = "textBoxYmax2";
            // 
            // labelYmin2
            // 
            resources.ApplyResources(this.labelYmin2, "labelYmin2");
            this.labelYmin2.BackColor = System.Drawing.Color.Transparent;
            this.labelYmin2.Name = "labelYmin2";
            // 
            // textBoxYmin2
            // 
            resources.ApplyResources(this.textBoxYmin2, "textBoxYmin2");
            this.textBoxYmin2.Name = "textBoxYmin2";
            // 
            // multiPanePageTR2_Y2
            // 
            resources.ApplyResources(this.multiPanePageTR2_Y2, "multiPanePageTR2_Y2");
            this.multiPanePageTR2_Y2.Name = "multiPanePageTR2_Y2";
            // 
            // multiPaneControlTR2_Scale
            // 
            resources.ApplyResources(this.multiPaneControlTR2_Scale, "multiPaneControlTR2_Scale");
            this.multiPaneControlTR2_Scale.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel5.SetColumnSpan(this.multiPaneControlTR2_Scale, 2);
            this.multiPaneControlTR2_Scale.Controls.Add(this.multiPanePageTR2_Scale1);
            this.multiPaneControlTR2_Scale.Controls.Add(this.multiPanePageTR2_Scale3);
            this.multiPaneControlTR2_Scale.Controls.Add(this.multiPanePageTR2_Scale2);
            this.multiPaneControlTR2_Scale.Name = "multiPaneControlTR2_Scale";
            this.multiPaneControlTR2_Scale.SelectedPage = this.multiPanePageTR2_Scale1;
            this.multiPaneControlTR2_Scale.TabStop = false;
            // 
            // multiPanePageTR2_Scale1
            // 
            resources.ApplyResources(this.multiPanePageTR2_Scale1, "multiPanePageTR2_Scale1");
            this.multiPanePageTR2_Scale1.Name = "multiPanePageTR2_Scale1";
            // 
            // multiPanePageTR2_Scale3
            // 
            this.multiPanePageTR2_Scale3.Controls.Add(this.tableLayoutPanel6);
            resources.ApplyResources(this.multiPanePageTR2_Scale3, "multiPanePageTR2_Scale3");
            this.multiPanePageTR2_Scale3.Name = "multiPanePageTR2_Scale3";
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.radioButtonYLin2, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.radioButtonYLog2, 1, 1);
            this.tableLayoutPanel6.Controls.Add(this.radioButtonYLogAbs2, 1, 2);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Name = "label4";
            // 
            // radioButtonYLin2
            // 
            resources.ApplyResources(this.radioButtonYLin2, "radioButtonYLin2");
            this.radioButtonYLin2.BackColor = System.Drawing.Color.Transparent;
            this.radioButtonYLin2.Name = "radioButtonYLin2";
            this.radioButtonYLin2.TabStop = true;
            this.radioButtonYLin2.UseVisualStyleBackColor = false;
            // 
            // radioButtonYLog2
            // 
            resources.ApplyResources(this.radioButtonYLog2, "radioButtonYLog2");
            this.radioButtonYLog2.Name = "radioButtonYLog2";
            this.radioButtonYLog2.TabStop = true;
            this.radioButtonYLog2.UseVisualStyleBackColor = true;
            // 
            // radioButtonYLogAbs2
            // 
            resources.ApplyResources(this.radioButtonYLogAbs2, "radioButtonYLogAbs2");
            this.radioButtonYLogAbs2.Name = "radioButtonYLogAbs2";
            this.radioButtonYLogAbs2.TabStop = true;
            this.radioButtonYLogAbs2.UseVisualStyleBackColor = true;
            // 
            // multiPanePageTR2_Scale2
            // 
            resources.ApplyResources(this.multiPanePageTR2_Scale2, "multiPanePageTR2_Scale2");
            this.multiPanePageTR2_Scale2.Name = "multiPanePageTR2_Scale2";
            // 
            // buttonDataMem2
            // 
            resources.ApplyResources(this.buttonDataMem2, "buttonDataMem2");
            this.buttonDataMem2.AutoEllipsis = true;
            this.tableLayoutPanel5.SetColumnSpan(this.buttonDataMem2, 2);
            this.buttonDataMem2.Name = "buttonDataMem2";
            this.buttonDataMem2.UseMnemonic = false;
            // 
            // comboBoxDisplay2
            // 
            resources.ApplyResources(this.comboBoxDisplay2, "comboBoxDisplay2");
            this.comboBoxDisplay2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxDisplay2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDisplay2.ForbiddenItemColor = System.Drawing.SystemColors.GrayText;
            this.comboBoxDisplay2.ForbiddenItemSelectorColor = System.Drawing.SystemColors.ControlLight;
            this.comboBoxDisplay2.FormattingEnabled = true;
            this.comboBoxDisplay2.Name = "comboBoxDisplay2";
            // 
            // comboBoxFormat2
            // 
            resources.ApplyResources(this.comboBoxFormat2, "comboBoxFormat2");
            this.comboBoxFormat2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxFormat2.DropDownHeight = 220;
            this.comboBoxFormat2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFormat2.ForbiddenItemColor = System.Drawing.SystemColors.GrayText;
            this.comboBoxFormat2.ForbiddenItemSelectorColor = System.Drawing.SystemColors.ControlLight;
            this.comboBoxFormat2.FormattingEnabled = true;
            this.comboBoxFormat2.Name = "comboBoxFormat2";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox3);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.tableLayoutPanel2);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel2.Controls.Add(this.checkBoxUnwrapped2, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.checkBoxUnwrappedStart2, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.checkBoxUnwrappedStop2, 2, 2);
            this.tableLayoutPanel2.Controls.Add(this.label_Space2, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.labelUnwrappedPStart2, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.labelUnwrappedPStop2, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.textBoxUnwrappedPhaseStop2, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.textBoxUnwrappedPhaseStart2, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.label6, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // checkBoxUnwrapped2
            // 
            resources.ApplyResources(this.checkBoxUnwrapped2, "checkBoxUnwrapped2");
            this.checkBoxUnwrapped2.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxUnwrapped2.Name = "checkBoxUnwrapped2";
            this.checkBoxUnwrapped2.UseVisualStyleBackColor = false;
            this.checkBoxUnwrapped2.CheckedChanged += new System.EventHandler(this.checkBoxUnwrapped2_CheckedChanged);
            // 
            // checkBoxUnwrappedStart2
            // 
            resources.ApplyResources(this.checkBoxUnwrappedStart2, "checkBoxUnwrappedStart2");
            this.checkBoxUnwrappedStart2.Name = "checkBoxUnwrappedStart2";
            this.checkBoxUnwrappedStart2.UseVisualStyleBackColor = true;
            this.checkBoxUnwrappedStart2.CheckedChanged += new System.EventHandler(this.checkBoxUnwrappedStart2_CheckedChanged);
            // 
            // checkBoxUnwrappedStop2
            // 
            resources.ApplyResources(this.checkBoxUnwrappedStop2, "checkBoxUnwrappedStop2");
            this.checkBoxUnwrappedStop2.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxUnwrappedStop2.Name = "checkBoxUnwrappedStop2";
            this.checkBoxUnwrappedStop2.UseVisualStyleBackColor = false;
            this.checkBoxUnwrappedStop2.CheckedChanged += new System.EventHandler(this.checkBoxUnwrappedStop2_CheckedChanged);
            // 
            // label_Space2
            // 
            resources.ApplyResources(this.label_Space2, "label_Space2");
            this.label_Space2.Name = "label_Space2";
            // 
            // labelUnwrappedPStart2
            // 
            resources.ApplyResources(this.labelUnwrappedPStart2, "labelUnwrappedPStart2");
            this.labelUnwrappedPStart2.BackColor = System.Drawing.Color.Transparent;
            this.labelUnwrappedPStart2.Name = "labelUnwrappedPStart2";
            // 
            // labelUnwrappedPStop2
            // 
            resources.ApplyResources(this.labelUnwrappedPStop2, "labelUnwrappedPStop2");
            this.labelUnwrappedPStop2.Name = "labelUnwrappedPStop2";
            // 
            // textBoxUnwrappedPhaseStop2
            // 
            resources.ApplyResources(this.textBoxUnwrappedPhaseStop2, "textBoxUnwrappedPhaseStop2");
            this.textBoxUnwrappedPhaseStop2.Name = "textBoxUnwrappedPhaseStop2";
            // 
            // textBoxUnwrappedPhaseStart2
            // 
            resources.ApplyResources(this.textBoxUnwrappedPhaseStart2, "textBoxUnwrappedPhaseStart2");
            this.textBoxUnwrappedPhaseStart2.Name = "textBoxUnwrappedPhaseStart2";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tabPageMemory2
            // 
            this.tabPageMemory2.Controls.Add(this.memorySettingsControlTrace2);
            resources.ApplyResources(this.tabPageMemory2, "tabPageMemory2");
            this.tabPageMemory2.Name = "tabPageMemory2";
            this.tabPageMemory2.UseVisualStyleBackColor = true;
            // 
            // memorySettingsControlTrace2
            // 
            this.memorySettingsControlTrace2.DefaultStyleHandler = null;
            resources.ApplyResources(this.memorySettingsControlTrace2, "memorySettingsControlTrace2");
            this.memorySettingsControlTrace2.Name = "memorySettingsControlTrace2";
            this.memorySettingsControlTrace2.StyleHandler = null;
            this.memorySettingsControlTrace2.MemoryStyleChanged += new System.EventHandler(this.memorySettingsControlTrace2_StyleChanged);
            this.memorySettingsControlTrace2.MemoryVisualStyleChanged += new System.EventHandler(this.memorySettingsControlTrace2_StyleChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox1.Controls.Add(this.tableLayoutPanel10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = global::Velteto.BodeAnalyzer.Measurement.Measurement.CopyFromZoomDescription;
            // 
            // tableLayoutPanel10
            // 
            resources.ApplyResources(this.tableLayoutPanel10, "tableLayoutPanel10");
            this.tableLayoutPanel10.Controls.Add(this.radioDiagram1, 0, 0);
            this.tableLayoutPanel10.Controls.Add(this.radioDiagram2, 0, 1);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            // 
            // radioDiagram1
            // 
            resources.ApplyResources(this.radioDiagram1, "radioDiagram1");
            this.radioDiagram1.Name = "radioDiagram1";
            this.radioDiagram1.TabStop = true;
            // 
            // radioDiagram2
            // 
            resources.ApplyResources(this.radioDiagram2, "radioDiagram2");
            this.radioDiagram2.Name = "radioDiagram2";
            this.radioDiagram2.TabStop = true;
            // 
            // buttonSaveData
            // 
            resources.ApplyResources(this.buttonSaveData, "buttonSaveData");
            this.buttonSaveData.Name = "buttonSaveData";
            this.buttonSaveData.Click += new System.EventHandler(this.OnSaveData);
            // 
            // BaseSweepForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel);
            this.Name = "BaseSweepForm";
            this.panel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.tabControlTrace1.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel12.ResumeLayout(false);
            this.multiPaneControlTR1_Y.ResumeLayout(false);
            this.multiPaneControlTR1_Y.PerformLayout();
            this.multiPanePageTR1_Y2.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.tableLayoutPanel8.PerformLayout();
            this.multiPaneControlTR1_Scale.ResumeLayout(false);
            this.multiPanePageTR1_Scale3.ResumeLayout(false);
            this.multiPanePageTR1_Scale3.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.tabPage6.ResumeLayout(false);
            this.tabPage6.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tabPageMemory1.ResumeLayout(false);
            this.tabControlTrace2.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel13.ResumeLayout(false);
            this.multiPaneControlTR2_Y.ResumeLayout(false);
            this.multiPaneControlTR2_Y.PerformLayout();
            this.multiPanePageTR2_Y1.ResumeLayout(false);
            this.multiPanePageTR2_Y1.PerformLayout();
            this.tableLayoutPanel9.ResumeLayout(false);
            this.tableLayoutPanel9.PerformLayout();
            this.multiPaneControlTR2_Scale.ResumeLayout(false);
            this.multiPanePageTR2_Scale3.ResumeLayout(false);
            this.multiPanePageTR2_Scale3.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tabPageMemory2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel10.ResumeLayout(false);
            this.tableLayoutPanel10.PerformLayout();
            this.ResumeLayout(false);

        }
    } // end class BaseSweepForm ...
} // end namespace Velteto.BodeAnalyzer.Measurement.Sweep
