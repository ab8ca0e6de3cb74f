namespace Velteto.BodeAnalyzer.UI
{
    partial class MainFrame
    {
        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFrame));
            this.contextMenuStripToolBars = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemMainFunction1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemMeasurementModes1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemUserCalibration1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemProbeCalibration1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemTraceFunctions1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemCommentFunctions1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemEnableAllToolbars1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripUserCal = new System.Windows.Forms.ToolStrip();
            this.toolStripSplitButtonCalibration = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonGainCalOnOff = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonImpCalOnOff = new System.Windows.Forms.ToolStripButton();
            this.lfvoltmeterToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.transientToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripCommentFunction = new System.Windows.Forms.ToolStrip();
            this.commentToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.commentBoldtoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.commentItalictoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.commentUnderlinetoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.fontToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.fontSizeToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripTraceFunction = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonAVG = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonAVGTR1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAVGTR2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAVGReset = new System.Windows.Forms.ToolStripButton();
            this.toolStripMainFunctions = new System.Windows.Forms.ToolStrip();
            this.newToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.openToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonPrintDefault = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrinterPreview = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.reconnectToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.configurationToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.continuousToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.singleToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.stopToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonSpeedyNormal = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSpeedyHigh = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.helpToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripProbeCal = new System.Windows.Forms.ToolStrip();
            this.toolStripSplitButtonCorrection = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonGainCorOnOff = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonImpCorOnOff = new System.Windows.Forms.ToolStripButton();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuStripMain = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openRecentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.clearThisListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.printDialogToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.measurementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gainPhaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.impedanceReflectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.frequencySweepToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.frequencySweepExternalCouplerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.frequencySweepImpedanceAdaptersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spectrumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.harmonicsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lFVoltmeterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.transientRecorderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lFSpectrumAnalyzerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.continuousMeasurementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.singleMeasurementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopMeasurementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.speedModeNormalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.speedModeHighToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.internalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.externalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.searchAndReconnectDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetInternalCalibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrationToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.broadbandCorrectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.deviceCalibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traceFunctionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetAverageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolbarsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemMainFunction = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemMeasurementModes = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemUserCalibration = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemProbeCalibration = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemTraceFunctions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemCommentFunctions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemEnableAllToolbars = new System.Windows.Forms.ToolStripMenuItem();
            this.testsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testingWordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testingGraphicsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.testWieringToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testingReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.harmonicsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.lFSpectrumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.measLFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testingFiltersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testingClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateAccessViolationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.sToolStripMenuItemAverage = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
            this.calibratonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pauseTestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resumeTestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exceptionFormToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pauseMeasurementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resumeMeasurementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.bode100InTheWebToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contactVELTETOLabToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendBodefileToSupportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.test1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMeasurementModes = new System.Windows.Forms.ToolStrip();
            this.gainToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.impedanceToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.sweepToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.sweepExternalCouplerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.sweepImpedanceAdapterToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.spectrumtoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.harmonicToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.lfspectrumanalyzerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.flowLayoutPanelToolStrips = new System.Windows.Forms.FlowLayoutPanel();
            this.splitterToolStrips = new System.Windows.Forms.Splitter();
            this.statusStripMain = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusAVGTR1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusMAXTR1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusMINTR1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusOFFTR1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusAVGTR2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusMINTR2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusMAXTR2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusOFFTR2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusText = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusExternalGainCalibration = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusExternalImpCalibration = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripSourceStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusOverload1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusOverlaod2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusInternalCalibrationDate = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusDevice = new System.Windows.Forms.ToolStripStatusLabel();
            this.panelContainer = new System.Windows.Forms.Panel();
            this.clickableSplitterMain = new Velteto.BodeAnalyzer.Controls.ClickableSplitter();
            this.propertyPanel = new Velteto.BodeAnalyzer.Controls.PropertyPanel();
            this.contextMenuStripToolBars.SuspendLayout();
            this.toolStripUserCal.SuspendLayout();
            this.toolStripCommentFunction.SuspendLayout();
            this.toolStripTraceFunction.SuspendLayout();
            this.toolStripMainFunctions.SuspendLayout();
            this.toolStripProbeCal.SuspendLayout();
            this.menuStripMain.SuspendLayout();
            this.toolStripMeasurementModes.SuspendLayout();
            this.flowLayoutPanelToolStrips.SuspendLayout();
            this.statusStripMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStripToolBars
            // 
            this.contextMenuStripToolBars.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemMainFunction1,
            this.toolStripMenuItemMeasurementModes1,
            this.toolStripMenuItemUserCalibration1,
            this.toolStripMenuItemProbeCalibration1,
            this.toolStripMenuItemTraceFunctions1,
            this.toolStripMenuItemCommentFunctions1,
            this.toolStripMenuItem8,
            this.toolStripMenuItemEnableAllToolbars1});
            this.contextMenuStripToolBars.Name = "contextMenuStripToolBars";
            this.contextMenuStripToolBars.Size = new System.Drawing.Size(184, 164);
            // 
            // toolStripMenuItemMainFunction1
            // 
            this.toolStripMenuItemMainFunction1.Checked = true;
            this.toolStripMenuItemMainFunction1.CheckOnClick = true;
            this.toolStripMenuItemMainFunction1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemMainFunction1.Name = "toolStripMenuItemMainFunction1";
            this.toolStripMenuItemMainFunction1.Size = new System.Drawing.Size(183, 22);
            this.toolStripMenuItemMainFunction1.Text = "Main Functions";
            this.toolStripMenuItemMainFunction1.Click += new System.EventHandler(this.toolStripMenuItemMainFunction1_Click);
            // 
            // toolStripMenuItemMeasurementModes1
            // 
            this.toolStripMenuItemMeasurementModes1.Checked = true;
            this.toolStripMenuItemMeasurementModes1.CheckOnClick = true;
            this.toolStripMenuItemMeasurementModes1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemMeasurementModes1.Name = "toolStripMenuItemMeasurementModes1";
            this.toolStripMenuItemMeasurementModes1.Size = new System.Drawing.Size(183, 22);
            this.toolStripMenuItemMeasurementModes1.Text = "Measurement Mode";
            this.toolStripMenuItemMeasurementModes1.Click += new System.EventHandler(this.toolStripMenuItemMeasurementModes1_Click);
            // 
            // toolStripMenuItemUserCalibration1
            // 
            this.toolStripMenuItemUserCalibration1.Checked = true;
            this.toolStripMenuItemUserCalibration1.CheckOnClick = true;
            this.toolStripMenuItemUserCalibration1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemUserCalibration1.Name = "toolStripMenuItemUserCalibration1";
            this.toolStripMenuItemUserCalibration1.Size = new System.Drawing.Size(183, 22);
            this.toolStripMenuItemUserCalibration1.Text = "User Calibration";
            this.toolStripMenuItemUserCalibration1.Click += new System.EventHandler(this.toolStripMenuItemUserCalibration1_Click);
            // 
            // toolStripMenuItemProbeCalibration1
            // 
            this.toolStripMenuItemProbeCalibration1.Checked = true;
            this.toolStripMenuItemProbeCalibration1.CheckOnClick = true;
            this.toolStripMenuItemProbeCalibration1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemProbeCalibration1.Name = "toolStripMenuItemProbeCalibration1";
            this.toolStripMenuItemProbeCalibration1.Size = new System.Drawing.Size(183, 22);
            this.toolStripMenuItemProbeCalibration1.Text = "Probe Calibration";
            this.toolStripMenuItemProbeCalibration1.Click += new System.EventHandler(this.toolStripMenuItemProbeCalibration1_Click);
            // 
            // toolStripMenuItemTraceFunctions1
            // 
            this.toolStripMenuItemTraceFunctions1.Checked = true;
            this.toolStripMenuItemTraceFunctions1.CheckOnClick = true;
            this.toolStripMenuItemTraceFunctions1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemTraceFunctions1.Name = "toolStripMenuItemTraceFunctions1";
            this.toolStripMenuItemTraceFunctions1.Size = new System.Drawing.Size(183, 22);
            this.toolStripMenuItemTraceFunctions1.Text = "Trace Functions";
            this.toolStripMenuItemTraceFunctions1.Click += new System.EventHandler(this.toolStripMenuItemTraceFunctions1_Click);
            // 
            // toolStripMenuItemCommentFunctions1
            // 
            this.toolStripMenuItemCommentFunctions1.Checked = true;
            this.toolStripMenuItemCommentFunctions1.CheckOnClick = true;
            this.toolStripMenuItemCommentFunctions1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemCommentFunctions1.Name = "toolStripMenuItemCommentFunctions1";
            this.toolStripMenuItemCommentFunctions1.Size = new System.Drawing.Size(183, 22);
            this.toolStripMenuItemCommentFunctions1.Text = "Comment Functions";
            this.toolStripMenuItemCommentFunctions1.Click += new System.EventHandler(this.toolStripMenuItemCommentFunctions1_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(180, 6);
            // 
            // toolStripMenuItemEnableAllToolbars1
            // 
            this.toolStripMenuItemEnableAllToolbars1.Name = "toolStripMenuItemEnableAllToolbars1";
            this.toolStripMenuItemEnableAllToolbars1.Size = new System.Drawing.Size(183, 22);
            this.toolStripMenuItemEnableAllToolbars1.Text = "Enable all Toolbars";
            this.toolStripMenuItemEnableAllToolbars1.Click += new System.EventHandler(this.toolStripMenuItemEnableAllToolbars1_Click);
            // 
            // toolStripUserCal
            // 
            this.toolStripUserCal.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripUserCal.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.toolStripUserCal.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripUserCal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSplitButtonCalibration,
            this.toolStripSeparator8,
            this.toolStripButtonGainCalOnOff,
            this.toolStripButtonImpCalOnOff});
            this.toolStripUserCal.Location = new System.Drawing.Point(631, 0);
            this.toolStripUserCal.Name = "toolStripUserCal";
            this.toolStripUserCal.Size = new System.Drawing.Size(240, 25);
            this.toolStripUserCal.TabIndex = 3;
            // 
            // toolStripSplitButtonCalibration
            // 
            this.toolStripSplitButtonCalibration.Image = global::Velteto.BodeAnalyzer.Properties.Resources.UserCalibration;
            this.toolStripSplitButtonCalibration.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripSplitButtonCalibration.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButtonCalibration.Name = "toolStripSplitButtonCalibration";
            this.toolStripSplitButtonCalibration.Size = new System.Drawing.Size(120, 22);
            this.toolStripSplitButtonCalibration.Text = "User Calibration...";
            this.toolStripSplitButtonCalibration.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripSplitButtonCalibration.Click += new System.EventHandler(this.OnClickCalibration);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonGainCalOnOff
            // 
            this.toolStripButtonGainCalOnOff.CheckOnClick = true;
            this.toolStripButtonGainCalOnOff.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonGainCalOnOff.Enabled = false;
            this.toolStripButtonGainCalOnOff.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonGainCalOnOff.Image")));
            this.toolStripButtonGainCalOnOff.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonGainCalOnOff.Name = "toolStripButtonGainCalOnOff";
            this.toolStripButtonGainCalOnOff.Size = new System.Drawing.Size(59, 22);
            this.toolStripButtonGainCalOnOff.Text = "GAIN Off";
            this.toolStripButtonGainCalOnOff.ToolTipText = "Switch User Gain/Phase Calibration On/Off";
            this.toolStripButtonGainCalOnOff.Click += new System.EventHandler(this.OnClickGainCalOnOff);
            this.toolStripButtonGainCalOnOff.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintGainCalOnOff);
            // 
            // toolStripButtonImpCalOnOff
            // 
            this.toolStripButtonImpCalOnOff.CheckOnClick = true;
            this.toolStripButtonImpCalOnOff.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonImpCalOnOff.Enabled = false;
            this.toolStripButtonImpCalOnOff.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonImpCalOnOff.Image")));
            this.toolStripButtonImpCalOnOff.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonImpCalOnOff.Name = "toolStripButtonImpCalOnOff";
            this.toolStripButtonImpCalOnOff.Size = new System.Drawing.Size(52, 22);
            this.toolStripButtonImpCalOnOff.Text = "IMP Off";
            this.toolStripButtonImpCalOnOff.ToolTipText = "Switch User Impedance Calibration On/Off";
            this.toolStripButtonImpCalOnOff.Click += new System.EventHandler(this.OnClickImpCalOnOff);
            this.toolStripButtonImpCalOnOff.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintImpCalOnOff);
            // 
            // lfvoltmeterToolStripButton
            // 
            this.lfvoltmeterToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.lfvoltmeterToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Cancel16;
            this.lfvoltmeterToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lfvoltmeterToolStripButton.Name = "lfvoltmeterToolStripButton";
            this.lfvoltmeterToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.lfvoltmeterToolStripButton.Text = "LF Voltmeter";
            this.lfvoltmeterToolStripButton.ToolTipText = "LF Voltmeter";
            this.lfvoltmeterToolStripButton.Visible = false;
            this.lfvoltmeterToolStripButton.Click += new System.EventHandler(this.OnVoltmeter);
            // 
            // transientToolStripButton
            // 
            this.transientToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.transientToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Cancel16;
            this.transientToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.transientToolStripButton.Name = "transientToolStripButton";
            this.transientToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.transientToolStripButton.Text = "Transient Recorder";
            this.transientToolStripButton.ToolTipText = "Transient Recorder";
            this.transientToolStripButton.Visible = false;
            this.transientToolStripButton.Click += new System.EventHandler(this.OnTransientRecorder);
            // 
            // toolStripCommentFunction
            // 
            this.toolStripCommentFunction.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripCommentFunction.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.toolStripCommentFunction.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripCommentFunction.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.commentToolStripButton,
            this.commentBoldtoolStripButton,
            this.commentItalictoolStripButton,
            this.commentUnderlinetoolStripButton,
            this.fontToolStripComboBox,
            this.fontSizeToolStripComboBox});
            this.toolStripCommentFunction.Location = new System.Drawing.Point(602, 0);
            this.toolStripCommentFunction.Name = "toolStripCommentFunction";
            this.toolStripCommentFunction.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolStripCommentFunction.Size = new System.Drawing.Size(26, 25);
            this.toolStripCommentFunction.TabIndex = 7;
            // 
            // commentToolStripButton
            // 
            this.commentToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.commentToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.balloon_icon_blue_pen;
            this.commentToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.commentToolStripButton.Name = "commentToolStripButton";
            this.commentToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.commentToolStripButton.Text = "Add Comment";
            this.commentToolStripButton.Click += new System.EventHandler(this.commentToolStripButton_Click);
            // 
            // commentBoldtoolStripButton
            // 
            this.commentBoldtoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.commentBoldtoolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.bold;
            this.commentBoldtoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.commentBoldtoolStripButton.Name = "commentBoldtoolStripButton";
            this.commentBoldtoolStripButton.Size = new System.Drawing.Size(23, 22);
            this.commentBoldtoolStripButton.Text = "Bold";
            this.commentBoldtoolStripButton.Visible = false;
            this.commentBoldtoolStripButton.Click += new System.EventHandler(this.commentBoldtoolStripButton_Click);
            // 
            // commentItalictoolStripButton
            // 
            this.commentItalictoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.commentItalictoolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.italic;
            this.commentItalictoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.commentItalictoolStripButton.Name = "commentItalictoolStripButton";
            this.commentItalictoolStripButton.Size = new System.Drawing.Size(23, 22);
            this.commentItalictoolStripButton.Text = "Italic";
            this.commentItalictoolStripButton.Visible = false;
            this.commentItalictoolStripButton.Click += new System.EventHandler(this.commentItalictoolStripButton_Click);
            // 
            // commentUnderlinetoolStripButton
            // 
            this.commentUnderlinetoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.commentUnderlinetoolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.underline;
            this.commentUnderlinetoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.commentUnderlinetoolStripButton.Name = "commentUnderlinetoolStripButton";
            this.commentUnderlinetoolStripButton.Size = new System.Drawing.Size(23, 22);
            this.commentUnderlinetoolStripButton.Text = "Underline";
            this.commentUnderlinetoolStripButton.Visible = false;
            this.commentUnderlinetoolStripButton.Click += new System.EventHandler(this.commentUnderlinetoolStripButton_Click);
            // 
            // fontToolStripComboBox
            // 
            this.fontToolStripComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fontToolStripComboBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fontToolStripComboBox.Name = "fontToolStripComboBox";
            this.fontToolStripComboBox.Size = new System.Drawing.Size(121, 25);
            this.fontToolStripComboBox.Visible = false;
            this.fontToolStripComboBox.DropDownClosed += new System.EventHandler(this.fontToolStripComboBox_DropDownClosed);
            this.fontToolStripComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.fontToolStripComboBox_KeyDown);
            // 
            // fontSizeToolStripComboBox
            // 
            this.fontSizeToolStripComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fontSizeToolStripComboBox.DropDownWidth = 75;
            this.fontSizeToolStripComboBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fontSizeToolStripComboBox.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26",
            "28",
            "36",
            "48",
            "72"});
            this.fontSizeToolStripComboBox.Name = "fontSizeToolStripComboBox";
            this.fontSizeToolStripComboBox.Size = new System.Drawing.Size(75, 25);
            this.fontSizeToolStripComboBox.Visible = false;
            this.fontSizeToolStripComboBox.DropDownClosed += new System.EventHandler(this.fontSizeToolStripComboBox_DropDownClosed);
            // 
            // toolStripTraceFunction
            // 
            this.toolStripTraceFunction.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripTraceFunction.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.toolStripTraceFunction.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripTraceFunction.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAVG,
            this.toolStripSeparator13,
            this.toolStripButtonAVGTR1,
            this.toolStripButtonAVGTR2,
            this.toolStripButtonAVGReset});
            this.toolStripTraceFunction.Location = new System.Drawing.Point(0, 25);
            this.toolStripTraceFunction.Name = "toolStripTraceFunction";
            this.toolStripTraceFunction.Size = new System.Drawing.Size(306, 25);
            this.toolStripTraceFunction.TabIndex = 6;
            // 
            // toolStripButtonAVG
            // 
            this.toolStripButtonAVG.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Avg12transparent;
            this.toolStripButtonAVG.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripButtonAVG.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAVG.Name = "toolStripButtonAVG";
            this.toolStripButtonAVG.Size = new System.Drawing.Size(120, 22);
            this.toolStripButtonAVG.Text = "Trace Functions...";
            this.toolStripButtonAVG.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripButtonAVG.Click += new System.EventHandler(this.toolStripButtonAVG_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonAVGTR1
            // 
            this.toolStripButtonAVGTR1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonAVGTR1.Enabled = false;
            this.toolStripButtonAVGTR1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAVGTR1.Image")));
            this.toolStripButtonAVGTR1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAVGTR1.Name = "toolStripButtonAVGTR1";
            this.toolStripButtonAVGTR1.Size = new System.Drawing.Size(77, 22);
            this.toolStripButtonAVGTR1.Text = "TR1 AVG Off";
            this.toolStripButtonAVGTR1.Click += new System.EventHandler(this.toolStripButtonAVGTR1_Click);
            // 
            // toolStripButtonAVGTR2
            // 
            this.toolStripButtonAVGTR2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonAVGTR2.Enabled = false;
            this.toolStripButtonAVGTR2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAVGTR2.Image")));
            this.toolStripButtonAVGTR2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAVGTR2.Name = "toolStripButtonAVGTR2";
            this.toolStripButtonAVGTR2.Size = new System.Drawing.Size(77, 22);
            this.toolStripButtonAVGTR2.Text = "TR2 AVG Off";
            this.toolStripButtonAVGTR2.Click += new System.EventHandler(this.toolStripButtonAVGTR2_Click);
            // 
            // toolStripButtonAVGReset
            // 
            this.toolStripButtonAVGReset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAVGReset.Enabled = false;
            this.toolStripButtonAVGReset.Image = global::Velteto.BodeAnalyzer.Properties.Resources.resetAVG;
            this.toolStripButtonAVGReset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAVGReset.Name = "toolStripButtonAVGReset";
            this.toolStripButtonAVGReset.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonAVGReset.Text = "Reset Trace Functions";
            this.toolStripButtonAVGReset.Click += new System.EventHandler(this.toolStripButtonAVGReset_Click);
            this.toolStripButtonAVGReset.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripStatusAVGTRX_Paint);
            // 
            // toolStripMainFunctions
            // 
            this.toolStripMainFunctions.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripMainFunctions.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.toolStripMainFunctions.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMainFunctions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripButton,
            this.openToolStripButton,
            this.saveToolStripButton,
            this.toolStripSeparator6,
            this.toolStripButtonPrintDefault,
            this.toolStripButtonPrinterPreview,
            this.toolStripSeparator4,
            this.reconnectToolStripButton,
            this.toolStripSeparator16,
            this.configurationToolStripButton,
            this.toolStripSeparator7,
            this.continuousToolStripButton,
            this.singleToolStripButton,
            this.stopToolStripButton,
            this.toolStripSeparator3,
            this.toolStripButtonSpeedyNormal,
            this.toolStripButtonSpeedyHigh,
            this.toolStripSeparator15,
            this.helpToolStripButton});
            this.toolStripMainFunctions.Location = new System.Drawing.Point(0, 0);
            this.toolStripMainFunctions.Name = "toolStripMainFunctions";
            this.toolStripMainFunctions.Size = new System.Drawing.Size(338, 25);
            this.toolStripMainFunctions.TabIndex = 1;
            this.toolStripMainFunctions.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripMain_ItemClicked);
            this.toolStripMainFunctions.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripMain_Paint);
            // 
            // newToolStripButton
            // 
            this.newToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.newToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Document;
            this.newToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripButton.Name = "newToolStripButton";
            this.newToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.newToolStripButton.Text = "&New";
            this.newToolStripButton.Click += new System.EventHandler(this.OnClickFileNew);
            // 
            // openToolStripButton
            // 
            this.openToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.openToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Open;
            this.openToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripButton.Name = "openToolStripButton";
            this.openToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.openToolStripButton.Text = "&Open";
            this.openToolStripButton.Click += new System.EventHandler(this.OnClickFileOpen);
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Save;
            this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.saveToolStripButton.Text = "&Save";
            this.saveToolStripButton.Click += new System.EventHandler(this.OnClickFileSave);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonPrintDefault
            // 
            this.toolStripButtonPrintDefault.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPrintDefault.Image = global::Velteto.BodeAnalyzer.Properties.Resources.printer3_16;
            this.toolStripButtonPrintDefault.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPrintDefault.Name = "toolStripButtonPrintDefault";
            this.toolStripButtonPrintDefault.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonPrintDefault.Text = "Print document";
            this.toolStripButtonPrintDefault.Click += new System.EventHandler(this.toolStripButtonPrintDefault_Click);
            // 
            // toolStripButtonPrinterPreview
            // 
            this.toolStripButtonPrinterPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPrinterPreview.Image = global::Velteto.BodeAnalyzer.Properties.Resources.printPreview16;
            this.toolStripButtonPrinterPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPrinterPreview.Name = "toolStripButtonPrinterPreview";
            this.toolStripButtonPrinterPreview.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonPrinterPreview.Text = "Printer Preview";
            this.toolStripButtonPrinterPreview.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // reconnectToolStripButton
            // 
            this.reconnectToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.reconnectToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.SearchDevice;
            this.reconnectToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.reconnectToolStripButton.Name = "reconnectToolStripButton";
            this.reconnectToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.reconnectToolStripButton.Text = "Search and Reconnect Device";
            this.reconnectToolStripButton.ToolTipText = "Search and Reconnect Device";
            this.reconnectToolStripButton.Click += new System.EventHandler(this.OnSearchAndReconnectDevice);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(6, 25);
            // 
            // configurationToolStripButton
            // 
            this.configurationToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.configurationToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("configurationToolStripButton.Image")));
            this.configurationToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.configurationToolStripButton.Name = "configurationToolStripButton";
            this.configurationToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.configurationToolStripButton.Text = "Device Configuration...";
            this.configurationToolStripButton.ToolTipText = "Device Configuration...";
            this.configurationToolStripButton.Click += new System.EventHandler(this.OnClickConfigurationInternal);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // continuousToolStripButton
            // 
            this.continuousToolStripButton.Checked = true;
            this.continuousToolStripButton.CheckOnClick = true;
            this.continuousToolStripButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.continuousToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.continuousToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Play;
            this.continuousToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.continuousToolStripButton.Name = "continuousToolStripButton";
            this.continuousToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.continuousToolStripButton.Text = "Continuous Measurement (F5)";
            this.continuousToolStripButton.Click += new System.EventHandler(this.OnContinousMeasurement);
            // 
            // singleToolStripButton
            // 
            this.singleToolStripButton.CheckOnClick = true;
            this.singleToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.singleToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Pause;
            this.singleToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.singleToolStripButton.Name = "singleToolStripButton";
            this.singleToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.singleToolStripButton.Text = "Single Measurement (F6)";
            this.singleToolStripButton.Click += new System.EventHandler(this.OnSingleMeasurement);
            // 
            // stopToolStripButton
            // 
            this.stopToolStripButton.CheckOnClick = true;
            this.stopToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.stopToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Stop;
            this.stopToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.stopToolStripButton.Name = "stopToolStripButton";
            this.stopToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.stopToolStripButton.Text = "Stop Measurement (F7)";
            this.stopToolStripButton.Click += new System.EventHandler(this.OnStopMeasurement);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonSpeedyNormal
            // 
            this.toolStripButtonSpeedyNormal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSpeedyNormal.Image = global::Velteto.BodeAnalyzer.Properties.Resources.normal_speed;
            this.toolStripButtonSpeedyNormal.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.toolStripButtonSpeedyNormal.Name = "toolStripButtonSpeedyNormal";
            this.toolStripButtonSpeedyNormal.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSpeedyNormal.Text = "Improved Measurement time ";
            this.toolStripButtonSpeedyNormal.Click += new System.EventHandler(this.OnSpeedMode);
            // 
            // toolStripButtonSpeedyHigh
            // 
            this.toolStripButtonSpeedyHigh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSpeedyHigh.Image = global::Velteto.BodeAnalyzer.Properties.Resources.high_speed;
            this.toolStripButtonSpeedyHigh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSpeedyHigh.Name = "toolStripButtonSpeedyHigh";
            this.toolStripButtonSpeedyHigh.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSpeedyHigh.Text = "toolStripButton1";
            this.toolStripButtonSpeedyHigh.Click += new System.EventHandler(this.OnSpeedMode);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(6, 25);
            // 
            // helpToolStripButton
            // 
            this.helpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.helpToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Help;
            this.helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.helpToolStripButton.Name = "helpToolStripButton";
            this.helpToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.helpToolStripButton.Text = "He&lp (F1)";
            this.helpToolStripButton.Click += new System.EventHandler(this.OnClickHelpContents);
            // 
            // toolStripProbeCal
            // 
            this.toolStripProbeCal.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripProbeCal.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.toolStripProbeCal.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripProbeCal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSplitButtonCorrection,
            this.toolStripSeparator9,
            this.toolStripButtonGainCorOnOff,
            this.toolStripButtonImpCorOnOff});
            this.toolStripProbeCal.Location = new System.Drawing.Point(871, 0);
            this.toolStripProbeCal.Name = "toolStripProbeCal";
            this.toolStripProbeCal.Size = new System.Drawing.Size(248, 25);
            this.toolStripProbeCal.TabIndex = 4;
            // 
            // toolStripSplitButtonCorrection
            // 
            this.toolStripSplitButtonCorrection.Image = global::Velteto.BodeAnalyzer.Properties.Resources.ProbeCalibration;
            this.toolStripSplitButtonCorrection.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripSplitButtonCorrection.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButtonCorrection.Name = "toolStripSplitButtonCorrection";
            this.toolStripSplitButtonCorrection.Size = new System.Drawing.Size(128, 22);
            this.toolStripSplitButtonCorrection.Text = "Probe Calibration...";
            this.toolStripSplitButtonCorrection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripSplitButtonCorrection.Click += new System.EventHandler(this.OnClickCorrection);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonGainCorOnOff
            // 
            this.toolStripButtonGainCorOnOff.CheckOnClick = true;
            this.toolStripButtonGainCorOnOff.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonGainCorOnOff.Enabled = false;
            this.toolStripButtonGainCorOnOff.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonGainCorOnOff.Name = "toolStripButtonGainCorOnOff";
            this.toolStripButtonGainCorOnOff.Size = new System.Drawing.Size(59, 22);
            this.toolStripButtonGainCorOnOff.Text = "GAIN Off";
            this.toolStripButtonGainCorOnOff.ToolTipText = "Switch Probe Gain/Phase Calibration On/Off";
            this.toolStripButtonGainCorOnOff.Click += new System.EventHandler(this.OnClickGainCorOnOff);
            this.toolStripButtonGainCorOnOff.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintGainCorOnOff);
            // 
            // toolStripButtonImpCorOnOff
            // 
            this.toolStripButtonImpCorOnOff.CheckOnClick = true;
            this.toolStripButtonImpCorOnOff.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonImpCorOnOff.Enabled = false;
            this.toolStripButtonImpCorOnOff.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonImpCorOnOff.Name = "toolStripButtonImpCorOnOff";
            this.toolStripButtonImpCorOnOff.Size = new System.Drawing.Size(52, 22);
            this.toolStripButtonImpCorOnOff.Text = "IMP Off";
            this.toolStripButtonImpCorOnOff.ToolTipText = "Switch Probe Impedance Calibration On/Off";
            this.toolStripButtonImpCorOnOff.Click += new System.EventHandler(this.OnClickImpCorOnOff);
            this.toolStripButtonImpCorOnOff.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintImpCorOnOff);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "B1C";
            this.saveFileDialog.FileName = "BodeTest.Bode";
            this.saveFileDialog.Filter = "Bode100 Configuration (*.B1C)|*.b1c|All files|*.*";
            this.saveFileDialog.Title = "Save";
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "B1C";
            this.openFileDialog.Filter = "Bode100 Configuration (*.B1C)|*.b1c|All files|*.*";
            this.openFileDialog.Title = "Open";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(214, 6);
            // 
            // menuStripMain
            // 
            this.menuStripMain.AllowDrop = true;
            this.menuStripMain.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.measurementToolStripMenuItem,
            this.configurationToolStripMenuItem,
            this.calibrationToolStripMenuItem,
            this.traceToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.testToolStripMenuItem});
            this.menuStripMain.Location = new System.Drawing.Point(0, 0);
            this.menuStripMain.Name = "menuStripMain";
            this.menuStripMain.Size = new System.Drawing.Size(1264, 24);
            this.menuStripMain.TabIndex = 6;
            this.menuStripMain.Text = "menuStrip1";
            this.menuStripMain.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuStripMain_ItemClicked);
            this.menuStripMain.DragDrop += new System.Windows.Forms.DragEventHandler(MainFrame_DragDrop);
            this.menuStripMain.DragEnter += new System.Windows.Forms.DragEventHandler(MainFrame_DragEnter);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.openRecentToolStripMenuItem,
            this.toolStripSeparator,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator2,
            this.printDialogToolStripMenuItem1,
            this.printPreviewToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            this.fileToolStripMenuItem.DropDownOpening += new System.EventHandler(this.fileToolStripMenuItem_DropDownOpening);
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Document;
            this.newToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.newToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.newToolStripMenuItem.Text = "&New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.OnClickFileNew);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Open;
            this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.openToolStripMenuItem.Text = "&Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.OnClickFileOpen);
            // 
            // openRecentToolStripMenuItem
            // 
            this.openRecentToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator18,
            this.clearThisListToolStripMenuItem});
            this.openRecentToolStripMenuItem.Name = "openRecentToolStripMenuItem";
            this.openRecentToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.openRecentToolStripMenuItem.Text = "Open Recent";
            this.openRecentToolStripMenuItem.DropDownOpening += new System.EventHandler(this.openRecentToolStripMenuItem_DropDownOpening);
            // 
            // toolStripSeparator18
            // 
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            this.toolStripSeparator18.Size = new System.Drawing.Size(141, 6);
            // 
            // clearThisListToolStripMenuItem
            // 
            this.clearThisListToolStripMenuItem.Name = "clearThisListToolStripMenuItem";
            this.clearThisListToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.clearThisListToolStripMenuItem.Text = "Clear this List";
            this.clearThisListToolStripMenuItem.Click += new System.EventHandler(this.clearThisListToolStripMenuItem_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(152, 6);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Save;
            this.saveToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.OnClickFileSave);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.saveAsToolStripMenuItem.Text = "Save &As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.OnClickFileSaveAs);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(152, 6);
            // 
            // printDialogToolStripMenuItem1
            // 
            this.printDialogToolStripMenuItem1.Image = global::Velteto.BodeAnalyzer.Properties.Resources.printer3_16;
            this.printDialogToolStripMenuItem1.Name = "printDialogToolStripMenuItem1";
            this.printDialogToolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.printDialogToolStripMenuItem1.Size = new System.Drawing.Size(155, 22);
            this.printDialogToolStripMenuItem1.Text = "&Print...";
            this.printDialogToolStripMenuItem1.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // printPreviewToolStripMenuItem
            // 
            this.printPreviewToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.printPreview16;
            this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
            this.printPreviewToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.printPreviewToolStripMenuItem.Text = "Print Pre&view";
            this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(152, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.OnClickFileExit);
            // 
            // measurementToolStripMenuItem
            // 
            this.measurementToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.gainPhaseToolStripMenuItem,
            this.impedanceReflectionToolStripMenuItem,
            this.frequencySweepToolStripMenuItem,
            this.frequencySweepExternalCouplerToolStripMenuItem,
            this.frequencySweepImpedanceAdaptersToolStripMenuItem,
            this.spectrumToolStripMenuItem,
            this.harmonicsToolStripMenuItem,
            this.lFVoltmeterToolStripMenuItem,
            this.transientRecorderToolStripMenuItem,
            this.lFSpectrumAnalyzerToolStripMenuItem,
            this.toolStripMenuItem3,
            this.continuousMeasurementToolStripMenuItem,
            this.singleMeasurementToolStripMenuItem,
            this.stopMeasurementToolStripMenuItem,
            this.toolStripSeparator14,
            this.speedModeNormalToolStripMenuItem,
            this.speedModeHighToolStripMenuItem});
            this.measurementToolStripMenuItem.Name = "measurementToolStripMenuItem";
            this.measurementToolStripMenuItem.Size = new System.Drawing.Size(92, 20);
            this.measurementToolStripMenuItem.Text = "&Measurement";
            // 
            // gainPhaseToolStripMenuItem
            // 
            this.gainPhaseToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.GainPhase;
            this.gainPhaseToolStripMenuItem.Name = "gainPhaseToolStripMenuItem";
            this.gainPhaseToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.gainPhaseToolStripMenuItem.Text = "&Gain/Phase";
            this.gainPhaseToolStripMenuItem.Click += new System.EventHandler(this.OnGainPhase);
            // 
            // impedanceReflectionToolStripMenuItem
            // 
            this.impedanceReflectionToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Impedance;
            this.impedanceReflectionToolStripMenuItem.Name = "impedanceReflectionToolStripMenuItem";
            this.impedanceReflectionToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.impedanceReflectionToolStripMenuItem.Text = "&Impedance/Reflection";
            this.impedanceReflectionToolStripMenuItem.Click += new System.EventHandler(this.OnImpedanceReflection);
            // 
            // frequencySweepToolStripMenuItem
            // 
            this.frequencySweepToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Sweep;
            this.frequencySweepToolStripMenuItem.Name = "frequencySweepToolStripMenuItem";
            this.frequencySweepToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.frequencySweepToolStripMenuItem.Text = "Frequency &Sweep";
            this.frequencySweepToolStripMenuItem.Click += new System.EventHandler(this.OnSweep);
            // 
            // frequencySweepExternalCouplerToolStripMenuItem
            // 
            this.frequencySweepExternalCouplerToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.SweepExternalCoupler;
            this.frequencySweepExternalCouplerToolStripMenuItem.Name = "frequencySweepExternalCouplerToolStripMenuItem";
            this.frequencySweepExternalCouplerToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.frequencySweepExternalCouplerToolStripMenuItem.Text = "Frequency Sweep (&External Coupler)";
            this.frequencySweepExternalCouplerToolStripMenuItem.Click += new System.EventHandler(this.OnSweepExternalCoupler);
            // 
            // frequencySweepImpedanceAdaptersToolStripMenuItem
            // 
            this.frequencySweepImpedanceAdaptersToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.SweepImpedanceAdapter;
            this.frequencySweepImpedanceAdaptersToolStripMenuItem.Name = "frequencySweepImpedanceAdaptersToolStripMenuItem";
            this.frequencySweepImpedanceAdaptersToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.frequencySweepImpedanceAdaptersToolStripMenuItem.Text = "Frequency Sweep (Im&pedance Adapter)";
            this.frequencySweepImpedanceAdaptersToolStripMenuItem.Click += new System.EventHandler(this.OnSweepImpedanceAdapters);
            // 
            // spectrumToolStripMenuItem
            // 
            this.spectrumToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Intermodulation;
            this.spectrumToolStripMenuItem.Name = "spectrumToolStripMenuItem";
            this.spectrumToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.spectrumToolStripMenuItem.Text = "Sp&ectrum";
            this.spectrumToolStripMenuItem.Visible = false;
            this.spectrumToolStripMenuItem.Click += new System.EventHandler(this.OnSpectrum);
            this.spectrumToolStripMenuItem.EnabledChanged += new System.EventHandler(this.spectrumToolStripMenuItem_EnabledChanged);
            // 
            // harmonicsToolStripMenuItem
            // 
            this.harmonicsToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Harmonics;
            this.harmonicsToolStripMenuItem.Name = "harmonicsToolStripMenuItem";
            this.harmonicsToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.harmonicsToolStripMenuItem.Text = "&Harmonics";
            this.harmonicsToolStripMenuItem.Visible = false;
            this.harmonicsToolStripMenuItem.Click += new System.EventHandler(this.OnHarmonic);
            // 
            // lFVoltmeterToolStripMenuItem
            // 
            this.lFVoltmeterToolStripMenuItem.Name = "lFVoltmeterToolStripMenuItem";
            this.lFVoltmeterToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.lFVoltmeterToolStripMenuItem.Text = "LF &Voltmeter";
            this.lFVoltmeterToolStripMenuItem.Visible = false;
            this.lFVoltmeterToolStripMenuItem.Click += new System.EventHandler(this.OnVoltmeter);
            // 
            // transientRecorderToolStripMenuItem
            // 
            this.transientRecorderToolStripMenuItem.Name = "transientRecorderToolStripMenuItem";
            this.transientRecorderToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.transientRecorderToolStripMenuItem.Text = "&Transient Recorder";
            this.transientRecorderToolStripMenuItem.Visible = false;
            this.transientRecorderToolStripMenuItem.Click += new System.EventHandler(this.OnTransientRecorder);
            // 
            // lFSpectrumAnalyzerToolStripMenuItem
            // 
            this.lFSpectrumAnalyzerToolStripMenuItem.Name = "lFSpectrumAnalyzerToolStripMenuItem";
            this.lFSpectrumAnalyzerToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.lFSpectrumAnalyzerToolStripMenuItem.Text = "LF Spectrum &Analyzer";
            this.lFSpectrumAnalyzerToolStripMenuItem.Visible = false;
            this.lFSpectrumAnalyzerToolStripMenuItem.Click += new System.EventHandler(this.OnLFSpectrum);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(278, 6);
            // 
            // continuousMeasurementToolStripMenuItem
            // 
            this.continuousMeasurementToolStripMenuItem.Checked = true;
            this.continuousMeasurementToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.continuousMeasurementToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Play;
            this.continuousMeasurementToolStripMenuItem.Name = "continuousMeasurementToolStripMenuItem";
            this.continuousMeasurementToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.continuousMeasurementToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.continuousMeasurementToolStripMenuItem.Text = "&Continuous Measurement";
            this.continuousMeasurementToolStripMenuItem.Click += new System.EventHandler(this.OnContinousMeasurement);
            // 
            // singleMeasurementToolStripMenuItem
            // 
            this.singleMeasurementToolStripMenuItem.Enabled = false;
            this.singleMeasurementToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Pause;
            this.singleMeasurementToolStripMenuItem.Name = "singleMeasurementToolStripMenuItem";
            this.singleMeasurementToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F6;
            this.singleMeasurementToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.singleMeasurementToolStripMenuItem.Text = "Si&ngle Measurement";
            this.singleMeasurementToolStripMenuItem.Click += new System.EventHandler(this.OnSingleMeasurement);
            // 
            // stopMeasurementToolStripMenuItem
            // 
            this.stopMeasurementToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Stop;
            this.stopMeasurementToolStripMenuItem.Name = "stopMeasurementToolStripMenuItem";
            this.stopMeasurementToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.stopMeasurementToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.stopMeasurementToolStripMenuItem.Text = "Sto&p Measurement";
            this.stopMeasurementToolStripMenuItem.Click += new System.EventHandler(this.OnStopMeasurement);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(278, 6);
            // 
            // speedModeNormalToolStripMenuItem
            // 
            this.speedModeNormalToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.normal_speed;
            this.speedModeNormalToolStripMenuItem.Name = "speedModeNormalToolStripMenuItem";
            this.speedModeNormalToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.speedModeNormalToolStripMenuItem.Text = "Imp&roved Measurement time";
            this.speedModeNormalToolStripMenuItem.Click += new System.EventHandler(this.OnSpeedMode);
            // 
            // speedModeHighToolStripMenuItem
            // 
            this.speedModeHighToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.high_speed;
            this.speedModeHighToolStripMenuItem.Name = "speedModeHighToolStripMenuItem";
            this.speedModeHighToolStripMenuItem.Size = new System.Drawing.Size(281, 22);
            this.speedModeHighToolStripMenuItem.Text = "Imp&roved Measurement Time";
            this.speedModeHighToolStripMenuItem.Click += new System.EventHandler(this.OnSpeedMode);
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.internalToolStripMenuItem,
            this.externalToolStripMenuItem,
            this.toolStripMenuItem1,
            this.searchAndReconnectDeviceToolStripMenuItem,
            this.resetInternalCalibrationToolStripMenuItem});
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Size = new System.Drawing.Size(93, 20);
            this.configurationToolStripMenuItem.Text = "&Configuration";
            this.configurationToolStripMenuItem.DropDownOpening += new System.EventHandler(this.configurationToolStripMenuItem_DropDownOpening);
            // 
            // internalToolStripMenuItem
            // 
            this.internalToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("internalToolStripMenuItem.Image")));
            this.internalToolStripMenuItem.Name = "internalToolStripMenuItem";
            this.internalToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.internalToolStripMenuItem.Text = "&Device Configuration...";
            this.internalToolStripMenuItem.Click += new System.EventHandler(this.OnClickConfigurationInternal);
            // 
            // externalToolStripMenuItem
            // 
            this.externalToolStripMenuItem.Name = "externalToolStripMenuItem";
            this.externalToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.externalToolStripMenuItem.Text = "&Connection Setup...";
            this.externalToolStripMenuItem.Click += new System.EventHandler(this.OnClickConfigurationExternal);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(240, 6);
            // 
            // searchAndReconnectDeviceToolStripMenuItem
            // 
            this.searchAndReconnectDeviceToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.SearchDevice;
            this.searchAndReconnectDeviceToolStripMenuItem.Name = "searchAndReconnectDeviceToolStripMenuItem";
            this.searchAndReconnectDeviceToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.searchAndReconnectDeviceToolStripMenuItem.Text = "&Search and Reconnect Device";
            this.searchAndReconnectDeviceToolStripMenuItem.Click += new System.EventHandler(this.OnSearchAndReconnectDevice);
            // 
            // resetInternalCalibrationToolStripMenuItem
            // 
            this.resetInternalCalibrationToolStripMenuItem.Name = "resetInternalCalibrationToolStripMenuItem";
            this.resetInternalCalibrationToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.resetInternalCalibrationToolStripMenuItem.Text = "Clear &Internal Device Calibration";
            this.resetInternalCalibrationToolStripMenuItem.Click += new System.EventHandler(this.OnResetInternalCalibration);
            // 
            // calibrationToolStripMenuItem
            // 
            this.calibrationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.calibrationToolStripMenuItem1,
            this.broadbandCorrectionToolStripMenuItem,
            this.toolStripSeparator17,
            this.deviceCalibrationToolStripMenuItem});
            this.calibrationToolStripMenuItem.Name = "calibrationToolStripMenuItem";
            this.calibrationToolStripMenuItem.Size = new System.Drawing.Size(77, 20);
            this.calibrationToolStripMenuItem.Text = "C&alibration";
            // 
            // calibrationToolStripMenuItem1
            // 
            this.calibrationToolStripMenuItem1.Image = global::Velteto.BodeAnalyzer.Properties.Resources.UserCalibration;
            this.calibrationToolStripMenuItem1.Name = "calibrationToolStripMenuItem1";
            this.calibrationToolStripMenuItem1.Size = new System.Drawing.Size(213, 22);
            this.calibrationToolStripMenuItem1.Text = "&User Calibration...";
            this.calibrationToolStripMenuItem1.Click += new System.EventHandler(this.OnClickCalibration);
            // 
            // broadbandCorrectionToolStripMenuItem
            // 
            this.broadbandCorrectionToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.ProbeCalibration;
            this.broadbandCorrectionToolStripMenuItem.Name = "broadbandCorrectionToolStripMenuItem";
            this.broadbandCorrectionToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.broadbandCorrectionToolStripMenuItem.Text = "&Probe Calibration...";
            this.broadbandCorrectionToolStripMenuItem.Click += new System.EventHandler(this.OnClickCorrection);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            this.toolStripSeparator17.Size = new System.Drawing.Size(210, 6);
            // 
            // deviceCalibrationToolStripMenuItem
            // 
            this.deviceCalibrationToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.InternalDeviceCalibration;
            this.deviceCalibrationToolStripMenuItem.Name = "deviceCalibrationToolStripMenuItem";
            this.deviceCalibrationToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.deviceCalibrationToolStripMenuItem.Text = "&Internal Device Calibration";
            this.deviceCalibrationToolStripMenuItem.Click += new System.EventHandler(this.OnClickDeviceCalibration);
            // 
            // traceToolStripMenuItem
            // 
            this.traceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.traceFunctionsToolStripMenuItem,
            this.resetAverageToolStripMenuItem});
            this.traceToolStripMenuItem.Name = "traceToolStripMenuItem";
            this.traceToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.traceToolStripMenuItem.Text = "T&race";
            // 
            // traceFunctionsToolStripMenuItem
            // 
            this.traceFunctionsToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Avg12transparent;
            this.traceFunctionsToolStripMenuItem.Name = "traceFunctionsToolStripMenuItem";
            this.traceFunctionsToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.traceFunctionsToolStripMenuItem.Text = "Trace &Functions...";
            this.traceFunctionsToolStripMenuItem.Click += new System.EventHandler(this.traceFunctionsToolStripMenuItem_Click);
            // 
            // resetAverageToolStripMenuItem
            // 
            this.resetAverageToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.resetAVG;
            this.resetAverageToolStripMenuItem.Name = "resetAverageToolStripMenuItem";
            this.resetAverageToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.resetAverageToolStripMenuItem.Text = "&Reset Trace Functions";
            this.resetAverageToolStripMenuItem.Click += new System.EventHandler(this.resetAverageToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem,
            this.toolStripMenuItem6,
            this.toolbarsToolStripMenuItem,
            this.testsToolStripMenuItem,
            this.testingToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
            this.optionsToolStripMenuItem.Text = "&Options...";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.OnClickOptions);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(122, 6);
            // 
            // toolbarsToolStripMenuItem
            // 
            this.toolbarsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemMainFunction,
            this.toolStripMenuItemMeasurementModes,
            this.toolStripMenuItemUserCalibration,
            this.toolStripMenuItemProbeCalibration,
            this.toolStripMenuItemTraceFunctions,
            this.toolStripMenuItemCommentFunctions,
            this.toolStripMenuItem7,
            this.toolStripMenuItemEnableAllToolbars});
            this.toolbarsToolStripMenuItem.Name = "toolbarsToolStripMenuItem";
            this.toolbarsToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
            this.toolbarsToolStripMenuItem.Text = "Toolbars";
            // 
            // toolStripMenuItemMainFunction
            // 
            this.toolStripMenuItemMainFunction.Checked = true;
            this.toolStripMenuItemMainFunction.CheckOnClick = true;
            this.toolStripMenuItemMainFunction.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemMainFunction.Name = "toolStripMenuItemMainFunction";
            this.toolStripMenuItemMainFunction.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemMainFunction.Text = "Main Function";
            this.toolStripMenuItemMainFunction.Click += new System.EventHandler(this.toolStripMenuItemMainFunction_Click);
            // 
            // toolStripMenuItemMeasurementModes
            // 
            this.toolStripMenuItemMeasurementModes.Checked = true;
            this.toolStripMenuItemMeasurementModes.CheckOnClick = true;
            this.toolStripMenuItemMeasurementModes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemMeasurementModes.Name = "toolStripMenuItemMeasurementModes";
            this.toolStripMenuItemMeasurementModes.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemMeasurementModes.Text = "Measurement Modes";
            this.toolStripMenuItemMeasurementModes.Click += new System.EventHandler(this.toolStripMenuItemMeasurementModes_Click);
            // 
            // toolStripMenuItemUserCalibration
            // 
            this.toolStripMenuItemUserCalibration.Checked = true;
            this.toolStripMenuItemUserCalibration.CheckOnClick = true;
            this.toolStripMenuItemUserCalibration.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemUserCalibration.Name = "toolStripMenuItemUserCalibration";
            this.toolStripMenuItemUserCalibration.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemUserCalibration.Text = "User Calibration";
            this.toolStripMenuItemUserCalibration.Click += new System.EventHandler(this.toolStripMenuItemUserCalibration_Click);
            // 
            // toolStripMenuItemProbeCalibration
            // 
            this.toolStripMenuItemProbeCalibration.Checked = true;
            this.toolStripMenuItemProbeCalibration.CheckOnClick = true;
            this.toolStripMenuItemProbeCalibration.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemProbeCalibration.Name = "toolStripMenuItemProbeCalibration";
            this.toolStripMenuItemProbeCalibration.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemProbeCalibration.Text = "Probe Calibration";
            this.toolStripMenuItemProbeCalibration.Click += new System.EventHandler(this.toolStripMenuItemProbeCalibration_Click);
            // 
            // toolStripMenuItemTraceFunctions
            // 
            this.toolStripMenuItemTraceFunctions.Checked = true;
            this.toolStripMenuItemTraceFunctions.CheckOnClick = true;
            this.toolStripMenuItemTraceFunctions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemTraceFunctions.Name = "toolStripMenuItemTraceFunctions";
            this.toolStripMenuItemTraceFunctions.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemTraceFunctions.Text = "Trace Functions";
            this.toolStripMenuItemTraceFunctions.Click += new System.EventHandler(this.toolStripMenuItemTraceFunctions_Click);
            // 
            // toolStripMenuItemCommentFunctions
            // 
            this.toolStripMenuItemCommentFunctions.Checked = true;
            this.toolStripMenuItemCommentFunctions.CheckOnClick = true;
            this.toolStripMenuItemCommentFunctions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemCommentFunctions.Name = "toolStripMenuItemCommentFunctions";
            this.toolStripMenuItemCommentFunctions.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemCommentFunctions.Text = "Comment Functions";
            this.toolStripMenuItemCommentFunctions.Click += new System.EventHandler(this.toolStripMenuItemCommentFunctions_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(183, 6);
            // 
            // toolStripMenuItemEnableAllToolbars
            // 
            this.toolStripMenuItemEnableAllToolbars.Name = "toolStripMenuItemEnableAllToolbars";
            this.toolStripMenuItemEnableAllToolbars.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemEnableAllToolbars.Text = "Enable all Toolbars";
            this.toolStripMenuItemEnableAllToolbars.Click += new System.EventHandler(this.toolStripMenuItemEnableAllToolbars_Click);
            // 
            // testsToolStripMenuItem
            // 
            this.testsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.testingWordToolStripMenuItem,
            this.testingGraphicsToolStripMenuItem1,
            this.testWieringToolStripMenuItem,
            this.testingReportToolStripMenuItem,
            this.toolStripMenuItem4,
            this.harmonicsToolStripMenuItem1,
            this.lFSpectrumToolStripMenuItem,
            this.measLFToolStripMenuItem,
            this.testingFiltersToolStripMenuItem,
            this.testingClipboardToolStripMenuItem,
            this.generateAccessViolationToolStripMenuItem,
            this.toolStripSeparator11,
            this.toolStripMenuItem5,
            this.toolStripSeparator12,
            this.sToolStripMenuItemAverage,
            this.toolStripMenuItem10,
            this.calibratonToolStripMenuItem,
            this.pauseTestToolStripMenuItem,
            this.resumeTestToolStripMenuItem});
            this.testsToolStripMenuItem.Name = "testsToolStripMenuItem";
            this.testsToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
            this.testsToolStripMenuItem.Text = "Debug";
            // 
            // testingWordToolStripMenuItem
            // 
            this.testingWordToolStripMenuItem.Name = "testingWordToolStripMenuItem";
            this.testingWordToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.testingWordToolStripMenuItem.Text = "testing word";
            this.testingWordToolStripMenuItem.Click += new System.EventHandler(this.testingWordToolStripMenuItem_Click);
            // 
            // testingGraphicsToolStripMenuItem1
            // 
            this.testingGraphicsToolStripMenuItem1.Name = "testingGraphicsToolStripMenuItem1";
            this.testingGraphicsToolStripMenuItem1.Size = new System.Drawing.Size(210, 22);
            this.testingGraphicsToolStripMenuItem1.Text = "testing graphics";
            this.testingGraphicsToolStripMenuItem1.Click += new System.EventHandler(this.testingGraphicsToolStripMenuItem1_Click);
            // 
            // testWieringToolStripMenuItem
            // 
            this.testWieringToolStripMenuItem.Name = "testWieringToolStripMenuItem";
            this.testWieringToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.testWieringToolStripMenuItem.Text = "test pics";
            this.testWieringToolStripMenuItem.Click += new System.EventHandler(this.testWieringToolStripMenuItem_Click);
            // 
            // testingReportToolStripMenuItem
            // 
            this.testingReportToolStripMenuItem.Name = "testingReportToolStripMenuItem";
            this.testingReportToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.testingReportToolStripMenuItem.Text = "Testing Report";
            this.testingReportToolStripMenuItem.Click += new System.EventHandler(this.testingReportToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(207, 6);
            // 
            // harmonicsToolStripMenuItem1
            // 
            this.harmonicsToolStripMenuItem1.Name = "harmonicsToolStripMenuItem1";
            this.harmonicsToolStripMenuItem1.Size = new System.Drawing.Size(210, 22);
            this.harmonicsToolStripMenuItem1.Text = "Meas. Harmonics";
            this.harmonicsToolStripMenuItem1.Click += new System.EventHandler(this.harmonicsToolStripMenuItem1_Click);
            // 
            // lFSpectrumToolStripMenuItem
            // 
            this.lFSpectrumToolStripMenuItem.Name = "lFSpectrumToolStripMenuItem";
            this.lFSpectrumToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.lFSpectrumToolStripMenuItem.Text = "Meas. LF Spectrum";
            this.lFSpectrumToolStripMenuItem.Click += new System.EventHandler(this.lFSpectrumToolStripMenuItem_Click);
            // 
            // measLFToolStripMenuItem
            // 
            this.measLFToolStripMenuItem.Name = "measLFToolStripMenuItem";
            this.measLFToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.measLFToolStripMenuItem.Text = "Meas. LF Voltmeter";
            this.measLFToolStripMenuItem.Click += new System.EventHandler(this.measLFToolStripMenuItem_Click);
            // 
            // testingFiltersToolStripMenuItem
            // 
            this.testingFiltersToolStripMenuItem.Name = "testingFiltersToolStripMenuItem";
            this.testingFiltersToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.testingFiltersToolStripMenuItem.Text = "Testing Filters";
            this.testingFiltersToolStripMenuItem.Click += new System.EventHandler(this.testingFiltersToolStripMenuItem_Click);
            // 
            // testingClipboardToolStripMenuItem
            // 
            this.testingClipboardToolStripMenuItem.Name = "testingClipboardToolStripMenuItem";
            this.testingClipboardToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.testingClipboardToolStripMenuItem.Text = "Testing Clipboard";
            this.testingClipboardToolStripMenuItem.Click += new System.EventHandler(this.testingClipboardToolStripMenuItem_Click);
            // 
            // generateAccessViolationToolStripMenuItem
            // 
            this.generateAccessViolationToolStripMenuItem.Name = "generateAccessViolationToolStripMenuItem";
            this.generateAccessViolationToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.generateAccessViolationToolStripMenuItem.Text = "Generate Access Violation";
            this.generateAccessViolationToolStripMenuItem.Click += new System.EventHandler(this.generateAccessViolationToolStripMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(207, 6);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(210, 22);
            this.toolStripMenuItem5.Text = "Debug Helper";
            this.toolStripMenuItem5.Click += new System.EventHandler(this.toolStripMenuItem5_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(207, 6);
            // 
            // sToolStripMenuItemAverage
            // 
            this.sToolStripMenuItemAverage.Name = "sToolStripMenuItemAverage";
            this.sToolStripMenuItemAverage.Size = new System.Drawing.Size(210, 22);
            this.sToolStripMenuItemAverage.Text = "AVG Debug";
            this.sToolStripMenuItemAverage.Click += new System.EventHandler(this.sToolStripMenuItem_Click);
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(207, 6);
            // 
            // calibratonToolStripMenuItem
            // 
            this.calibratonToolStripMenuItem.Name = "calibratonToolStripMenuItem";
            this.calibratonToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.calibratonToolStripMenuItem.Text = "Calibraton";
            this.calibratonToolStripMenuItem.Click += new System.EventHandler(this.calibratonToolStripMenuItem_Click);
            // 
            // pauseTestToolStripMenuItem
            // 
            this.pauseTestToolStripMenuItem.Name = "pauseTestToolStripMenuItem";
            this.pauseTestToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.pauseTestToolStripMenuItem.Text = "Pause Test";
            this.pauseTestToolStripMenuItem.Click += new System.EventHandler(this.pauseTestToolStripMenuItem_Click);
            // 
            // resumeTestToolStripMenuItem
            // 
            this.resumeTestToolStripMenuItem.Name = "resumeTestToolStripMenuItem";
            this.resumeTestToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.resumeTestToolStripMenuItem.Text = "Resume Test";
            this.resumeTestToolStripMenuItem.Click += new System.EventHandler(this.resumeTestToolStripMenuItem_Click);
            // 
            // testingToolStripMenuItem
            // 
            this.testingToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exceptionFormToolStripMenuItem,
            this.pauseMeasurementToolStripMenuItem,
            this.resumeMeasurementToolStripMenuItem});
            this.testingToolStripMenuItem.Name = "testingToolStripMenuItem";
            this.testingToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
            this.testingToolStripMenuItem.Text = "Testing";
            this.testingToolStripMenuItem.Visible = false;
            // 
            // exceptionFormToolStripMenuItem
            // 
            this.exceptionFormToolStripMenuItem.Name = "exceptionFormToolStripMenuItem";
            this.exceptionFormToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.exceptionFormToolStripMenuItem.Text = "Exception Form";
            this.exceptionFormToolStripMenuItem.Click += new System.EventHandler(this.exceptionFormToolStripMenuItem_Click);
            // 
            // pauseMeasurementToolStripMenuItem
            // 
            this.pauseMeasurementToolStripMenuItem.Name = "pauseMeasurementToolStripMenuItem";
            this.pauseMeasurementToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.pauseMeasurementToolStripMenuItem.Text = "Pause measurement";
            this.pauseMeasurementToolStripMenuItem.Click += new System.EventHandler(this.pauseMeasurementToolStripMenuItem_Click);
            // 
            // resumeMeasurementToolStripMenuItem
            // 
            this.resumeMeasurementToolStripMenuItem.Name = "resumeMeasurementToolStripMenuItem";
            this.resumeMeasurementToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.resumeMeasurementToolStripMenuItem.Text = "Resume Measurement";
            this.resumeMeasurementToolStripMenuItem.Click += new System.EventHandler(this.resumeMeasurementToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.toolStripSeparator10,
            this.bode100InTheWebToolStripMenuItem,
            this.contactVELTETOLabToolStripMenuItem,
            this.sendBodefileToSupportToolStripMenuItem,
            this.checkForUpdatesToolStripMenuItem,
            this.toolStripSeparator5,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Help;
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            this.contentsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.contentsToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.contentsToolStripMenuItem.Text = "&Help";
            this.contentsToolStripMenuItem.Click += new System.EventHandler(this.OnClickHelpContents);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(217, 6);
            // 
            // bode100InTheWebToolStripMenuItem
            // 
            this.bode100InTheWebToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.VeltetoWeb;
            this.bode100InTheWebToolStripMenuItem.Name = "bode100InTheWebToolStripMenuItem";
            this.bode100InTheWebToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.bode100InTheWebToolStripMenuItem.Text = "VELTETO Lab &Website";
            this.bode100InTheWebToolStripMenuItem.Click += new System.EventHandler(this.bode100InTheWebToolStripMenuItem_Click);
            // 
            // contactVELTETOLabToolStripMenuItem
            // 
            this.contactVELTETOLabToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.ContactVeltetoLab;
            this.contactVELTETOLabToolStripMenuItem.Name = "contactVELTETOLabToolStripMenuItem";
            this.contactVELTETOLabToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.contactVELTETOLabToolStripMenuItem.Text = "&Contact VELTETO Lab";
            this.contactVELTETOLabToolStripMenuItem.Click += new System.EventHandler(this.contactVELTETOLabToolStripMenuItem_Click);
            // 
            // sendBodefileToSupportToolStripMenuItem
            // 
            this.sendBodefileToSupportToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.SendBodeFileToSupport;
            this.sendBodefileToSupportToolStripMenuItem.Name = "sendBodefileToSupportToolStripMenuItem";
            this.sendBodefileToSupportToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.sendBodefileToSupportToolStripMenuItem.Text = "&Send \"Bode File\" to Support";
            this.sendBodefileToSupportToolStripMenuItem.Click += new System.EventHandler(this.sendBodefileToSupportToolStripMenuItem_Click);
            // 
            // checkForUpdatesToolStripMenuItem
            // 
            this.checkForUpdatesToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.OnlineUpdate;
            this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            this.checkForUpdatesToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.checkForUpdatesToolStripMenuItem.Text = "Check Online for Updates";
            this.checkForUpdatesToolStripMenuItem.Click += new System.EventHandler(this.checkForUpdatesToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(217, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.aboutToolStripMenuItem.Text = "&About...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.OnClickHelpAbout);
            // 
            // testToolStripMenuItem
            // 
            this.testToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.test1ToolStripMenuItem});
            this.testToolStripMenuItem.Name = "testToolStripMenuItem";
            this.testToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
            this.testToolStripMenuItem.Text = "Test";
            this.testToolStripMenuItem.Visible = false;
            // 
            // test1ToolStripMenuItem
            // 
            this.test1ToolStripMenuItem.Name = "test1ToolStripMenuItem";
            this.test1ToolStripMenuItem.Size = new System.Drawing.Size(99, 22);
            this.test1ToolStripMenuItem.Text = "test1";
            this.test1ToolStripMenuItem.Click += new System.EventHandler(this.test1ToolStripMenuItem_Click);
            // 
            // toolStripMeasurementModes
            // 
            this.toolStripMeasurementModes.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripMeasurementModes.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.toolStripMeasurementModes.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMeasurementModes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.gainToolStripButton,
            this.impedanceToolStripButton,
            this.sweepToolStripButton,
            this.sweepExternalCouplerToolStripButton,
            this.sweepImpedanceAdapterToolStripButton,
            this.spectrumtoolStripButton,
            this.harmonicToolStripButton,
            this.lfvoltmeterToolStripButton,
            this.transientToolStripButton,
            this.lfspectrumanalyzerToolStripButton});
            this.toolStripMeasurementModes.Location = new System.Drawing.Point(338, 0);
            this.toolStripMeasurementModes.Name = "toolStripMeasurementModes";
            this.toolStripMeasurementModes.Size = new System.Drawing.Size(264, 25);
            this.toolStripMeasurementModes.TabIndex = 2;
            // 
            // gainToolStripButton
            // 
            this.gainToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.gainToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.GainPhase;
            this.gainToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.gainToolStripButton.Name = "gainToolStripButton";
            this.gainToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.gainToolStripButton.Text = "Gain/Phase";
            this.gainToolStripButton.ToolTipText = "Gain/Phase";
            this.gainToolStripButton.Click += new System.EventHandler(this.OnGainPhase);
            // 
            // impedanceToolStripButton
            // 
            this.impedanceToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.impedanceToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Impedance;
            this.impedanceToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.impedanceToolStripButton.Name = "impedanceToolStripButton";
            this.impedanceToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.impedanceToolStripButton.Text = "Impedance/Reflection";
            this.impedanceToolStripButton.ToolTipText = "Impedance/Reflection";
            this.impedanceToolStripButton.Click += new System.EventHandler(this.OnImpedanceReflection);
            // 
            // sweepToolStripButton
            // 
            this.sweepToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sweepToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Sweep;
            this.sweepToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sweepToolStripButton.Name = "sweepToolStripButton";
            this.sweepToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.sweepToolStripButton.Text = "Frequency Sweep";
            this.sweepToolStripButton.ToolTipText = "Frequency Sweep";
            this.sweepToolStripButton.Click += new System.EventHandler(this.OnSweep);
            // 
            // sweepExternalCouplerToolStripButton
            // 
            this.sweepExternalCouplerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sweepExternalCouplerToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.SweepExternalCoupler;
            this.sweepExternalCouplerToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sweepExternalCouplerToolStripButton.Name = "sweepExternalCouplerToolStripButton";
            this.sweepExternalCouplerToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.sweepExternalCouplerToolStripButton.Text = "Frequency Sweep (External Coupler)";
            this.sweepExternalCouplerToolStripButton.Click += new System.EventHandler(this.OnSweepExternalCoupler);
            // 
            // sweepImpedanceAdapterToolStripButton
            // 
            this.sweepImpedanceAdapterToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sweepImpedanceAdapterToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.SweepImpedanceAdapter;
            this.sweepImpedanceAdapterToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sweepImpedanceAdapterToolStripButton.Name = "sweepImpedanceAdapterToolStripButton";
            this.sweepImpedanceAdapterToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.sweepImpedanceAdapterToolStripButton.Text = "Frequency Sweep (Impedance Adapter)";
            this.sweepImpedanceAdapterToolStripButton.Click += new System.EventHandler(this.OnSweepImpedanceAdapters);
            // 
            // spectrumtoolStripButton
            // 
            this.spectrumtoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.spectrumtoolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Intermodulation;
            this.spectrumtoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.spectrumtoolStripButton.Name = "spectrumtoolStripButton";
            this.spectrumtoolStripButton.Size = new System.Drawing.Size(23, 22);
            this.spectrumtoolStripButton.Text = "Intermodulation";
            this.spectrumtoolStripButton.ToolTipText = "Spectrum";
            this.spectrumtoolStripButton.Visible = false;
            this.spectrumtoolStripButton.Click += new System.EventHandler(this.OnSpectrum);
            // 
            // harmonicToolStripButton
            // 
            this.harmonicToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.harmonicToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Harmonics;
            this.harmonicToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.harmonicToolStripButton.Name = "harmonicToolStripButton";
            this.harmonicToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.harmonicToolStripButton.Text = "Harmonics";
            this.harmonicToolStripButton.ToolTipText = "Harmonics";
            this.harmonicToolStripButton.Visible = false;
            this.harmonicToolStripButton.Click += new System.EventHandler(this.OnHarmonic);
            // 
            // lfspectrumanalyzerToolStripButton
            // 
            this.lfspectrumanalyzerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.lfspectrumanalyzerToolStripButton.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Cancel16;
            this.lfspectrumanalyzerToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lfspectrumanalyzerToolStripButton.Name = "lfspectrumanalyzerToolStripButton";
            this.lfspectrumanalyzerToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.lfspectrumanalyzerToolStripButton.Text = "LF Spectrum Analyzer";
            this.lfspectrumanalyzerToolStripButton.ToolTipText = "LF Spectrum Analyzer";
            this.lfspectrumanalyzerToolStripButton.Visible = false;
            this.lfspectrumanalyzerToolStripButton.Click += new System.EventHandler(this.OnLFSpectrum);
            // 
            // flowLayoutPanelToolStrips
            // 
            this.flowLayoutPanelToolStrips.AllowDrop = true;
            this.flowLayoutPanelToolStrips.AutoSize = true;
            this.flowLayoutPanelToolStrips.ContextMenuStrip = this.contextMenuStripToolBars;
            this.flowLayoutPanelToolStrips.Controls.Add(this.toolStripMainFunctions);
            this.flowLayoutPanelToolStrips.Controls.Add(this.toolStripMeasurementModes);
            this.flowLayoutPanelToolStrips.Controls.Add(this.toolStripCommentFunction);
            this.flowLayoutPanelToolStrips.Controls.Add(this.splitterToolStrips);
            this.flowLayoutPanelToolStrips.Controls.Add(this.toolStripUserCal);
            this.flowLayoutPanelToolStrips.Controls.Add(this.toolStripProbeCal);
            this.flowLayoutPanelToolStrips.Controls.Add(this.toolStripTraceFunction);
            this.flowLayoutPanelToolStrips.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanelToolStrips.Location = new System.Drawing.Point(0, 24);
            this.flowLayoutPanelToolStrips.Name = "flowLayoutPanelToolStrips";
            this.flowLayoutPanelToolStrips.Size = new System.Drawing.Size(1264, 50);
            this.flowLayoutPanelToolStrips.TabIndex = 7;
            this.flowLayoutPanelToolStrips.DragDrop += new System.Windows.Forms.DragEventHandler(MainFrame_DragDrop);
            this.flowLayoutPanelToolStrips.DragEnter += new System.Windows.Forms.DragEventHandler(MainFrame_DragEnter);
            // 
            // splitterToolStrips
            // 
            this.splitterToolStrips.Enabled = false;
            this.splitterToolStrips.Location = new System.Drawing.Point(628, 0);
            this.splitterToolStrips.Margin = new System.Windows.Forms.Padding(0);
            this.splitterToolStrips.Name = "splitterToolStrips";
            this.splitterToolStrips.Size = new System.Drawing.Size(3, 25);
            this.splitterToolStrips.TabIndex = 8;
            this.splitterToolStrips.TabStop = false;
            // 
            // statusStripMain
            // 
            this.statusStripMain.BackColor = System.Drawing.SystemColors.Control;
            this.statusStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusAVGTR1,
            this.toolStripStatusMAXTR1,
            this.toolStripStatusMINTR1,
            this.toolStripStatusOFFTR1,
            this.toolStripStatusAVGTR2,
            this.toolStripStatusMINTR2,
            this.toolStripStatusMAXTR2,
            this.toolStripStatusOFFTR2,
            this.toolStripStatusLabel1,
            this.toolStripStatusText,
            this.toolStripStatusExternalGainCalibration,
            this.toolStripStatusExternalImpCalibration,
            this.toolStripSourceStatus,
            this.toolStripStatusOverload1,
            this.toolStripStatusOverlaod2,
            this.toolStripStatusInternalCalibrationDate,
            this.toolStripStatusDevice});
            this.statusStripMain.Location = new System.Drawing.Point(0, 897);
            this.statusStripMain.Name = "statusStripMain";
            this.statusStripMain.Padding = new System.Windows.Forms.Padding(1, 0, 15, 0);
            this.statusStripMain.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.statusStripMain.ShowItemToolTips = true;
            this.statusStripMain.Size = new System.Drawing.Size(1264, 25);
            this.statusStripMain.TabIndex = 8;
            this.statusStripMain.Text = "statusStrip1";
            // 
            // toolStripStatusAVGTR1
            // 
            this.toolStripStatusAVGTR1.AutoSize = false;
            this.toolStripStatusAVGTR1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusAVGTR1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusAVGTR1.Image = global::Velteto.BodeAnalyzer.Properties.Resources.avgCurve;
            this.toolStripStatusAVGTR1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStatusAVGTR1.Name = "toolStripStatusAVGTR1";
            this.toolStripStatusAVGTR1.Size = new System.Drawing.Size(10, 20);
            this.toolStripStatusAVGTR1.Text = "TR1:  --/--";
            this.toolStripStatusAVGTR1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripStatusAVGTR1.ToolTipText = "Process Depth Trace 1";
            this.toolStripStatusAVGTR1.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripStatusAVGTR1_Paint);
            // 
            // toolStripStatusMAXTR1
            // 
            this.toolStripStatusMAXTR1.AutoSize = false;
            this.toolStripStatusMAXTR1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusMAXTR1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusMAXTR1.Image = global::Velteto.BodeAnalyzer.Properties.Resources.maxCurve;
            this.toolStripStatusMAXTR1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStatusMAXTR1.Name = "toolStripStatusMAXTR1";
            this.toolStripStatusMAXTR1.Size = new System.Drawing.Size(10, 20);
            this.toolStripStatusMAXTR1.Text = "TR1:  --/--";
            this.toolStripStatusMAXTR1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripStatusMAXTR1.ToolTipText = "Process Depth Trace 1";
            this.toolStripStatusMAXTR1.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripStatusAVGTR1_Paint);
            // 
            // toolStripStatusMINTR1
            // 
            this.toolStripStatusMINTR1.AutoSize = false;
            this.toolStripStatusMINTR1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusMINTR1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusMINTR1.Image = global::Velteto.BodeAnalyzer.Properties.Resources.minCurve;
            this.toolStripStatusMINTR1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStatusMINTR1.Name = "toolStripStatusMINTR1";
            this.toolStripStatusMINTR1.Size = new System.Drawing.Size(10, 20);
            this.toolStripStatusMINTR1.Text = "TR1:  --/--";
            this.toolStripStatusMINTR1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripStatusMINTR1.ToolTipText = "Process Depth Trace 1";
            this.toolStripStatusMINTR1.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripStatusAVGTR1_Paint);
            // 
            // toolStripStatusOFFTR1
            // 
            this.toolStripStatusOFFTR1.AutoSize = false;
            this.toolStripStatusOFFTR1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusOFFTR1.Enabled = false;
            this.toolStripStatusOFFTR1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusOFFTR1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStatusOFFTR1.Name = "toolStripStatusOFFTR1";
            this.toolStripStatusOFFTR1.Size = new System.Drawing.Size(10, 20);
            this.toolStripStatusOFFTR1.Text = "TR1:  AVG Off";
            this.toolStripStatusOFFTR1.ToolTipText = "Process Depth Trace 1";
            this.toolStripStatusOFFTR1.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripStatusAVGTR1_Paint);
            // 
            // toolStripStatusAVGTR2
            // 
            this.toolStripStatusAVGTR2.AutoSize = false;
            this.toolStripStatusAVGTR2.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusAVGTR2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusAVGTR2.Image = global::Velteto.BodeAnalyzer.Properties.Resources.avgCurve;
            this.toolStripStatusAVGTR2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStatusAVGTR2.Name = "toolStripStatusAVGTR2";
            this.toolStripStatusAVGTR2.Size = new System.Drawing.Size(10, 20);
            this.toolStripStatusAVGTR2.Text = "TR2:  --/--";
            this.toolStripStatusAVGTR2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripStatusAVGTR2.ToolTipText = "Process Depth Trace 2";
            this.toolStripStatusAVGTR2.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripStatusAVGTR2_Paint);
            // 
            // toolStripStatusMINTR2
            // 
            this.toolStripStatusMINTR2.AutoSize = false;
            this.toolStripStatusMINTR2.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusMINTR2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusMINTR2.Image = global::Velteto.BodeAnalyzer.Properties.Resources.minCurve;
            this.toolStripStatusMINTR2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStatusMINTR2.Name = "toolStripStatusMINTR2";
            this.toolStripStatusMINTR2.Size = new System.Drawing.Size(10, 20);
            this.toolStripStatusMINTR2.Text = "TR2:  --/--";
            this.toolStripStatusMINTR2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripStatusMINTR2.ToolTipText = "Process Depth Trace 2";
            this.toolStripStatusMINTR2.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripStatusAVGTR2_Paint);
            // 
            // toolStripStatusMAXTR2
            // 
            this.toolStripStatusMAXTR2.AutoSize = false;
            this.toolStripStatusMAXTR2.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusMAXTR2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusMAXTR2.Image = global::Velteto.BodeAnalyzer.Properties.Resources.maxCurve;
            this.toolStripStatusMAXTR2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStatusMAXTR2.Name = "toolStripStatusMAXTR2";
            this.toolStripStatusMAXTR2.Size = new System.Drawing.Size(10, 20);
            this.toolStripStatusMAXTR2.Text = "TR2:  --/--";
            this.toolStripStatusMAXTR2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripStatusMAXTR2.ToolTipText = "Process Depth Trace 2";
            this.toolStripStatusMAXTR2.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripStatusAVGTR2_Paint);
            // 
            // toolStripStatusOFFTR2
            // 
            this.toolStripStatusOFFTR2.AutoSize = false;
            this.toolStripStatusOFFTR2.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusOFFTR2.Enabled = false;
            this.toolStripStatusOFFTR2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusOFFTR2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStatusOFFTR2.Name = "toolStripStatusOFFTR2";
            this.toolStripStatusOFFTR2.Size = new System.Drawing.Size(10, 20);
            this.toolStripStatusOFFTR2.Text = "TR2:  AVG Off";
            this.toolStripStatusOFFTR2.ToolTipText = "Process Depth Trace 2";
            this.toolStripStatusOFFTR2.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripStatusAVGTR2_Paint);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Enabled = false;
            this.toolStripStatusLabel1.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(84, 20);
            this.toolStripStatusLabel1.Text = "<- Sorry for that";
            this.toolStripStatusLabel1.Visible = false;
            // 
            // toolStripStatusText
            // 
            this.toolStripStatusText.Name = "toolStripStatusText";
            this.toolStripStatusText.Size = new System.Drawing.Size(704, 20);
            this.toolStripStatusText.Spring = true;
            this.toolStripStatusText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusExternalGainCalibration
            // 
            this.toolStripStatusExternalGainCalibration.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusExternalGainCalibration.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.toolStripStatusExternalGainCalibration.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusExternalGainCalibration.ForeColor = System.Drawing.Color.Transparent;
            this.toolStripStatusExternalGainCalibration.Name = "toolStripStatusExternalGainCalibration";
            this.toolStripStatusExternalGainCalibration.Size = new System.Drawing.Size(19, 20);
            this.toolStripStatusExternalGainCalibration.Text = "G";
            this.toolStripStatusExternalGainCalibration.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripStatusExternalGainCalibration_Paint);
            // 
            // toolStripStatusExternalImpCalibration
            // 
            this.toolStripStatusExternalImpCalibration.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusExternalImpCalibration.ForeColor = System.Drawing.Color.Transparent;
            this.toolStripStatusExternalImpCalibration.Name = "toolStripStatusExternalImpCalibration";
            this.toolStripStatusExternalImpCalibration.Size = new System.Drawing.Size(14, 20);
            this.toolStripStatusExternalImpCalibration.Text = "I";
            this.toolStripStatusExternalImpCalibration.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripStatusExternalImpCalibration_Paint);
            // 
            // toolStripSourceStatus
            // 
            this.toolStripSourceStatus.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripSourceStatus.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripSourceStatus.ForeColor = System.Drawing.Color.Transparent;
            this.toolStripSourceStatus.Name = "toolStripSourceStatus";
            this.toolStripSourceStatus.Size = new System.Drawing.Size(85, 20);
            this.toolStripSourceStatus.Text = "Source: AUTO";
            this.toolStripSourceStatus.ToolTipText = "Source Status";
            this.toolStripSourceStatus.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintSourceStatus);
            // 
            // toolStripStatusOverload1
            // 
            this.toolStripStatusOverload1.AutoSize = false;
            this.toolStripStatusOverload1.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripStatusOverload1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusOverload1.Name = "toolStripStatusOverload1";
            this.toolStripStatusOverload1.Size = new System.Drawing.Size(85, 20);
            this.toolStripStatusOverload1.ToolTipText = "Overload Indicator CH1";
            this.toolStripStatusOverload1.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintOverloadCH1);
            // 
            // toolStripStatusOverlaod2
            // 
            this.toolStripStatusOverlaod2.AutoSize = false;
            this.toolStripStatusOverlaod2.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripStatusOverlaod2.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusOverlaod2.Name = "toolStripStatusOverlaod2";
            this.toolStripStatusOverlaod2.Size = new System.Drawing.Size(85, 20);
            this.toolStripStatusOverlaod2.ToolTipText = "Overload Indicator CH2";
            this.toolStripStatusOverlaod2.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintOverloadCH2);
            // 
            // toolStripStatusInternalCalibrationDate
            // 
            this.toolStripStatusInternalCalibrationDate.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusInternalCalibrationDate.Enabled = false;
            this.toolStripStatusInternalCalibrationDate.Image = global::Velteto.BodeAnalyzer.Properties.Resources.InternalDeviceCalibration;
            this.toolStripStatusInternalCalibrationDate.Name = "toolStripStatusInternalCalibrationDate";
            this.toolStripStatusInternalCalibrationDate.Size = new System.Drawing.Size(91, 20);
            this.toolStripStatusInternalCalibrationDate.Text = "Int. Def. Cal.";
            this.toolStripStatusInternalCalibrationDate.ToolTipText = "Last Internal Device Calibration";
            this.toolStripStatusInternalCalibrationDate.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintInternalCalibrationDate);
            // 
            // toolStripStatusDevice
            // 
            this.toolStripStatusDevice.AutoSize = false;
            this.toolStripStatusDevice.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripStatusDevice.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusDevice.Name = "toolStripStatusDevice";
            this.toolStripStatusDevice.Size = new System.Drawing.Size(85, 20);
            this.toolStripStatusDevice.ToolTipText = "Device Connection Status";
            this.toolStripStatusDevice.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintDeviceStatus);
            // 
            // panelContainer
            // 
            this.panelContainer.AllowDrop = true;
            this.panelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContainer.Location = new System.Drawing.Point(293, 74);
            this.panelContainer.Name = "panelContainer";
            this.panelContainer.Size = new System.Drawing.Size(971, 823);
            this.panelContainer.TabIndex = 11;
            this.panelContainer.DragDrop += new System.Windows.Forms.DragEventHandler(MainFrame_DragDrop);
            this.panelContainer.DragEnter += new System.Windows.Forms.DragEventHandler(MainFrame_DragEnter);
            // 
            // clickableSplitterMain
            // 
            this.clickableSplitterMain.Location = new System.Drawing.Point(290, 74);
            this.clickableSplitterMain.MaxSizeOfSplitter = 290;
            this.clickableSplitterMain.MinExtra = 5;
            this.clickableSplitterMain.MinSize = 5;
            this.clickableSplitterMain.Name = "clickableSplitterMain";
            this.clickableSplitterMain.Size = new System.Drawing.Size(3, 823);
            this.clickableSplitterMain.TabIndex = 10;
            this.clickableSplitterMain.TabStop = false;
            // 
            // propertyPanel
            // 
            this.propertyPanel.AllowDrop = true;
            this.propertyPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.propertyPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.propertyPanel.Location = new System.Drawing.Point(0, 74);
            this.propertyPanel.Name = "propertyPanel";
            this.propertyPanel.Size = new System.Drawing.Size(290, 823);
            this.propertyPanel.TabIndex = 9;
            this.propertyPanel.DragDrop += new System.Windows.Forms.DragEventHandler(MainFrame_DragDrop);
            this.propertyPanel.DragEnter += new System.Windows.Forms.DragEventHandler(MainFrame_DragEnter);
            // 
            // MainFrame
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(1264, 922);
            this.Controls.Add(this.panelContainer);
            this.Controls.Add(this.clickableSplitterMain);
            this.Controls.Add(this.propertyPanel);
            this.Controls.Add(this.statusStripMain);
            this.Controls.Add(this.flowLayoutPanelToolStrips);
            this.Controls.Add(this.menuStripMain);
            this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::Velteto.BodeAnalyzer.Properties.Settings.Default, "MainWindowLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Location = global::Velteto.BodeAnalyzer.Properties.Settings.Default.MainWindowLocation;
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "MainFrame";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "VELTETO Lab - Bode Analyzer Suite";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.Load += new System.EventHandler(this.OnLoadMainForm);
            this.Shown += new System.EventHandler(this.MainFrame_Shown);
            this.SizeChanged += new System.EventHandler(this.MainFrame_SizeChanged);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(MainFrame_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(MainFrame_DragEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainFrame_KeyDown);
            this.contextMenuStripToolBars.ResumeLayout(false);
            this.toolStripUserCal.ResumeLayout(false);
            this.toolStripUserCal.PerformLayout();
            this.toolStripCommentFunction.ResumeLayout(false);
            this.toolStripCommentFunction.PerformLayout();
            this.toolStripTraceFunction.ResumeLayout(false);
            this.toolStripTraceFunction.PerformLayout();
            this.toolStripMainFunctions.ResumeLayout(false);
            this.toolStripMainFunctions.PerformLayout();
            this.toolStripProbeCal.ResumeLayout(false);
            this.toolStripProbeCal.PerformLayout();
            this.menuStripMain.ResumeLayout(false);
            this.menuStripMain.PerformLayout();
            this.toolStripMeasurementModes.ResumeLayout(false);
            this.toolStripMeasurementModes.PerformLayout();
            this.flowLayoutPanelToolStrips.ResumeLayout(false);
            this.flowLayoutPanelToolStrips.PerformLayout();
            this.statusStripMain.ResumeLayout(false);
            this.statusStripMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
