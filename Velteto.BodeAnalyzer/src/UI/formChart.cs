/*
 * Shows a chart in a window: the constructor applies the designer settings, then builds in code a
 * form-filling panel that holds a ChartPanel whose first diagram's name is hidden. Layout on the
 * form and the panel is suspended while the child controls are configured.
 */
using System.Windows.Forms; 
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Controls; 
using VELTETO.CTSChartNDS;


namespace Velteto.BodeAnalyzer.UI
{
	public class formChart : System.Windows.Forms.Form
	{
	    private System.Windows.Forms.Panel panel; 
	    private System.ComponentModel.Container components = null;
        private ChartPanel chartPanel = null;  

        public formChart()
		{
            // Runs before InitializeMyComponents, so the 584x501 client size is already set when
            // the panel and chart get the same size.
            InitializeComponent();
            InitializeMyComponents();
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        
        //*******************************************************//
        //* Methods needed only for the form designer           *//
        //*******************************************************//

        #region Windows Form Designer Code
        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(584, 501);
			
			this.Name = "formChart";
			this.Text = "formChart";
		}
		#endregion

        private void InitializeMyComponents()
        {
            this.SuspendLayout();

            panel = new System.Windows.Forms.Panel();
            chartPanel = new ChartPanel();  

            panel.SuspendLayout();

            panel.Controls.Add(this.chartPanel);
            // Fill docking makes the panel follow the form's client area, so the location and size
            // below only hold until layout runs.
            panel.Dock = System.Windows.Forms.DockStyle.Fill;
            panel.Location = new System.Drawing.Point(0, 0);
			panel.Name = "ChartPanelContainer";
			panel.Size = new System.Drawing.Size(584, 501);
			panel.TabIndex = 0;
            
            ITSDiagram diagram = chartPanel.GetChart().Diagram(0);
            diagram.ShowName = false;

            chartPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            chartPanel.Location = new System.Drawing.Point(0, 0);
            chartPanel.Name = "My ChartPanel";
            chartPanel.Size = new System.Drawing.Size(584, 501);
            chartPanel.TabIndex = 0;

            this.Controls.Add(panel);

            // Passing false resumes layout without forcing an immediate pass, so docking takes
            // effect at the next layout.
            panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
	}
}
