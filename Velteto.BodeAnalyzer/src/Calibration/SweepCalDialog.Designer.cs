namespace Velteto.BodeAnalyzer.Calibration
{
    partial class SweepCalDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.warningProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxImp
            // 
            this.groupBoxImp.Margin = new System.Windows.Forms.Padding(48, 22, 48, 22);
            this.groupBoxImp.Padding = new System.Windows.Forms.Padding(48, 22, 48, 22);
            this.groupBoxImp.Size = new System.Drawing.Size(329, 186);
            // 
            // progressBarCalibration
            // 
            this.progressBarCalibration.Location = new System.Drawing.Point(6, 322);
            // 
            // SweepCalDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(342, 383);
            this.Margin = new System.Windows.Forms.Padding(48, 22, 48, 22);
            this.Name = "SweepCalDialog";
            this.Load += new System.EventHandler(this.SweepCalDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.warningProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
