/*
 * Hosts a low-frequency spectrum test in a Windows Forms window. The constructor creates the test
 * bound to this form and the application's document, hooks both channel overload events, builds a
 * sweep chart panel and then initialises the form, while the chart properties pass through to that
 * panel.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Velteto.BodeAnalyzer.Measurement.LFSpectrum
{
    public class formLFSpectrum : BaseTestForm
    {
        #region Members
        protected Chart.GChartPanel gChartPanel;
        private IContainer components = null;
        #endregion

        #region Constructors
        public formLFSpectrum(int testIdx, BodeApplication app)
            : base(testIdx, app)
        {
            // The test must exist before its overload events can be hooked on the next lines.
            mTest = new LFSpectrumTest(testIdx, this, app.Document);
            mTest.OnCH1Overload += new OnOverloadDelegate(OnCH1Overload);
            mTest.OnCH2Overload += new OnOverloadDelegate(OnCH2Overload);

            // Both chart properties read and write this panel, so they depend on it being set
            // here.
            gChartPanel = new Chart.GChartPanel(true, 2, Chart.GChartPanel.GChartPanelType.Sweep, false);

            InitializeComponent();
        }
        #endregion

        #region Properties
        public override bool EnhancedChartOptions
        {
            set
            {
                // The panel is written only when the value changes.
                if (gChartPanel.EnhancedChartOptions != value)
                {
                    gChartPanel.EnhancedChartOptions = value;
                }
            }
            get
            {
                return gChartPanel.EnhancedChartOptions;
            }
        }

        public override Chart.ChartConstantsEnums.ChartRenderEngine RenderingEngine
        {
            set
            {
                // The rendering engine is always written, even if it is unchanged.
                gChartPanel.RenderingEngine = value;
            }
            get
            {
                return gChartPanel.RenderingEngine;
            }
        }
        #endregion

        #region Methods

        #region Protected
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                // Managed components are freed only on explicit disposal, while the base class is
                // disposed in both cases.
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
    
        #endregion

        #region Private
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "formLFSpectrum";
        }
        #endregion
        #endregion
    }
}
