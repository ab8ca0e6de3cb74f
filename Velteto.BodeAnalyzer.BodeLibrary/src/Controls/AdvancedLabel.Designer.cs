namespace Velteto.BodeAnalyzer.Controls
{
    partial class AdvancedLabel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedLabel));
            this.label = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.buttonContext = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label
            // 
            this.label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.label.BackColor = System.Drawing.SystemColors.Control;
            this.label.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label.Location = new System.Drawing.Point(3, 5);
            this.label.Margin = new System.Windows.Forms.Padding(0);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(99, 13);
            this.label.TabIndex = 0;
            this.label.Text = "label ";
            this.label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label.Click += new System.EventHandler(this.label_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "SelectEntries.PNG");
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.ShowImageMargin = false;
            this.contextMenuStrip.Size = new System.Drawing.Size(36, 4);
            this.contextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.contextMenuStrip_Closed);
            this.contextMenuStrip.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.contextMenuStrip_Closing);
            this.contextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
            // 
            // buttonContext
            // 
            this.buttonContext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonContext.AutoSize = true;
            this.buttonContext.Image = global::Velteto.BodeAnalyzer.BodeLibrary.Properties.Resources.arrowDown;
            this.buttonContext.Location = new System.Drawing.Point(105, 0);
            this.buttonContext.Name = "buttonContext";
            this.buttonContext.Size = new System.Drawing.Size(19, 23);
            this.buttonContext.TabIndex = 1;
            this.buttonContext.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonContext.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonContext.UseVisualStyleBackColor = true;
            this.buttonContext.Click += new System.EventHandler(this.buttonContext_Click);
            // 
            // AdvancedLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label);
            this.Controls.Add(this.buttonContext);
            this.Name = "AdvancedLabel";
            this.Size = new System.Drawing.Size(124, 23);
            this.Load += new System.EventHandler(this.AdvancedLabel_Load);
            this.Resize += new System.EventHandler(this.AdvancedLabel_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label;
        private System.Windows.Forms.Button buttonContext;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ImageList imageList1;
    }
}
