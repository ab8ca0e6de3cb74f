namespace Bode.Controls
{
  partial class MemorySettingsControl
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.contextMenuStripStyle = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.buttonDataMem = new System.Windows.Forms.Button();
      this.tableStyles = new XPTable.Models.Table();
      this.columnModelStyles = new XPTable.Models.ColumnModel();
      this.textColumnId = new XPTable.Models.TextColumn();
      this.checkBoxColumnActive = new XPTable.Models.CheckBoxColumn();
      this.checkBoxColumnVisible = new XPTable.Models.CheckBoxColumn();
      this.textColumnName = new XPTable.Models.TextColumn();
      ((System.ComponentModel.ISupportInitialize)(this.tableStyles)).BeginInit();
      this.SuspendLayout();
      // 
      // contextMenuStripStyle
      // 
      this.contextMenuStripStyle.Name = "contextMenuStripStyle";
      this.contextMenuStripStyle.Size = new System.Drawing.Size(61, 4);
      // 
      // buttonDataMem
      // 
      this.buttonDataMem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonDataMem.AutoEllipsis = true;
      this.buttonDataMem.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.buttonDataMem.Location = new System.Drawing.Point(3, 199);
      this.buttonDataMem.Name = "buttonDataMem";
      this.buttonDataMem.Size = new System.Drawing.Size(172, 26);
      this.buttonDataMem.TabIndex = 12;
      this.buttonDataMem.Text = "Data -> Memory";
      this.buttonDataMem.Click += new System.EventHandler(this.buttonDataMem_Click);
      this.buttonDataMem.UseMnemonic = false;
      // 
      // tableStyles
      // 
      this.tableStyles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tableStyles.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.tableStyles.ColumnModel = this.columnModelStyles;
      this.tableStyles.ColumnResizing = false;
      this.tableStyles.ContextMenuStrip = this.contextMenuStripStyle;
      this.tableStyles.EnableHeaderContextMenu = false;
      this.tableStyles.EnableToolTips = true;
      this.tableStyles.GridColor = System.Drawing.SystemColors.ActiveBorder;
      this.tableStyles.GridLines = XPTable.Models.GridLines.Both;
      this.tableStyles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.tableStyles.HoverTime = 100;
      this.tableStyles.Location = new System.Drawing.Point(0, 0);
      this.tableStyles.Name = "tableStyles";
      this.tableStyles.Size = new System.Drawing.Size(178, 193);
      this.tableStyles.TabIndex = 0;
      this.tableStyles.Text = "table1";
      this.tableStyles.ToolTipAutomaticDelay = 250;
      this.tableStyles.ToolTipAutoPopDelay = 2500;
      this.tableStyles.ToolTipInitialDelay = 250;
      this.tableStyles.ToolTipShowAlways = true;
      this.tableStyles.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tableStyles_MouseDown);
      // 
      // columnModelStyles
      // 
      this.columnModelStyles.Columns.AddRange(new XPTable.Models.Column[] {
            this.textColumnId,
            this.checkBoxColumnActive,
            this.checkBoxColumnVisible,
            this.textColumnName});
      // 
      // textColumnId
      // 
      this.textColumnId.Editable = false;
      this.textColumnId.Text = "#";
      this.textColumnId.Width = 20;
      // 
      // checkBoxColumnActive
      // 
      this.checkBoxColumnActive.CheckStyle = XPTable.Models.CheckBoxColumnStyle.TickMark;
      this.checkBoxColumnActive.Text = "A";
      this.checkBoxColumnActive.ToolTipText = "Active";
      this.checkBoxColumnActive.Width = 16;
      // 
      // checkBoxColumnVisible
      // 
      this.checkBoxColumnVisible.Text = "V";
      this.checkBoxColumnVisible.ToolTipText = "Visible";
      this.checkBoxColumnVisible.Width = 16;
      // 
      // textColumnName
      // 
      this.textColumnName.Text = "Name";
      this.textColumnName.Width = 109;
      // 
      // MemorySettingsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.buttonDataMem);
      this.Controls.Add(this.tableStyles);
      this.Name = "MemorySettingsControl";
      this.Size = new System.Drawing.Size(178, 228);
      ((System.ComponentModel.ISupportInitialize)(this.tableStyles)).EndInit();
      this.ResumeLayout(false);
    }

    private XPTable.Models.Table tableStyles;
    private XPTable.Models.ColumnModel columnModelStyles;
    private XPTable.Models.TextColumn textColumnId;
    private XPTable.Models.CheckBoxColumn checkBoxColumnActive;
    private XPTable.Models.CheckBoxColumn checkBoxColumnVisible;
    private XPTable.Models.TextColumn textColumnName;
    private System.Windows.Forms.ContextMenuStrip contextMenuStripStyle;
    private System.Windows.Forms.Button buttonDataMem;
  }
}
