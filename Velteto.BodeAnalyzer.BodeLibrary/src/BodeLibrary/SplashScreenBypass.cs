/*
 * Defines a borderless, fully transparent form that stays out of the taskbar; the splash screen
 * creates and shows it only when it detects Windows 2000.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.BodeLibrary
{
	public class SplashScreenBypass : Form
	{
		private System.ComponentModel.IContainer components = null;

		public SplashScreenBypass()
		{
			InitializeComponent();
		}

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
			this.SuspendLayout();
			// 
			// SplashScreenBypass
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SplashScreenBypass";
			this.Opacity = 0D;
			this.ShowInTaskbar = false;
			this.Text = "SplashScreenBypass";
			this.ResumeLayout(false);
		}
	}
}
