/*
 * Hosts a chart ActiveX control that fills this user control and draws intermodulation levels as
 * bars. Init sets up one diagram with eight labelled slots and a fixed -80 to 2 dB axis. Update
 * then writes six result levels into those slots, each relative to the larger of the f1 and f2
 * levels. Init should run before Update, since Update draws into diagram 0 as Init prepares it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace Velteto.BodeAnalyzer.Measurement.Intermodulation
{
	/// <summary>
	/// Adds the cts chart activex control.
	/// </summary>
	public class IntermodulationChart : System.Windows.Forms.UserControl
	{
		#region Constructors

		public IntermodulationChart()
		{
			InitializeComponent();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Creates the chart and docks it to fill this control. It writes the non-public AxHost
		/// licenseKey field through reflection before EndInit finishes the control's
		/// initialization.
		/// </summary>
		private void InitializeComponent()
		{
			this.ctsChart = new AxVELTETO.CTSChartNDS.AxCTSChart();
			Type type = typeof(System.Windows.Forms.AxHost);
			FieldInfo fi = type.GetField("licenseKey",System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			// 
			// ctsChart
			// 
			this.ctsChart.Location = new System.Drawing.Point(0, 0);
			this.ctsChart.Size = new System.Drawing.Size(100, 100);
			this.ctsChart.Dock = DockStyle.Fill;
			this.Controls.Add(this.ctsChart);
			fi.SetValue(this.ctsChart, "YOUR_CTSCHART_LICENSE_KEY");
			((System.ComponentModel.ISupportInitialize)(this.ctsChart)).EndInit();
			this.Name = "IntermodulationChart";
			this.Size = new System.Drawing.Size(150, 131);
		

		}

		/// <summary>
		/// called on right click in control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnChartContextMenu(object sender, AxVELTETO.CTSChartNDS._DCTSChartEvents_ContextMenuEvent e)
		{
		}

		/// <summary>
		/// A public method that initializes the chart.
		/// </summary>
		public void Init() 
		{
			ctsChart.Caption = "";
			ctsChart.ShowSelection = false;

			ctsChart.NumDiagrams = 1;

			ctsChart.Cursor1Enabled = false;
			ctsChart.Cursor2Enabled = false;
			ctsChart.ShowXScrollbar = false;

			ctsChart.EnableInternalContextMenu = false;
			// Right clicks go to OnChartContextMenu, which is empty; each call to Init adds one
			// more subscription.
			ctsChart.ContextMenuEvent += new AxVELTETO.CTSChartNDS._DCTSChartEvents_ContextMenuEventHandler(this.OnChartContextMenu);
      //Caption-Font spezifizieren
      ctsChart.CaptionFont = new Font("Arial", 30f, FontStyle.Bold);

			// Slots 0 to 7 carry the product labels, and slots 1 and 6 stay unlabelled as gaps;
			// Update fills the same slot numbers.
			VELTETO.CTSChartNDS.ITSDiagram igram = ctsChart.Diagram(0);
			igram.Type = 6; 
			igram.RelativeSize = 1; 
			igram.MinimumHeight = 1; 
			igram.ShowName = false; 
			igram.set_TickLabel(0, "f2-f1"); 
			igram.set_TickLabel(1, ""); 
			igram.set_TickLabel(2, "2f1-f2"); 
			igram.set_TickLabel(3, "f1"); 
			igram.set_TickLabel(4, "f2"); 
			igram.set_TickLabel(5, "2f2-f1"); 
			igram.set_TickLabel(6, ""); 
			igram.set_TickLabel(7, "f2+f1"); 

			VELTETO.CTSChartNDS.ITSAxis vaxis = igram.YAxis(0);
			VELTETO.CTSChartNDS.ITSAxis haxis = igram.XAxis();
			haxis.Type = 4; 
			vaxis.Type = 4; 
			// The level axis is pinned to -80..2 dB with rezoom and zooming off, so the view does
			// not follow the data.
			vaxis.Begin = vaxis.Min = -80; 			
			vaxis.End = vaxis.Max = 2;		
			vaxis.RezoomToMinMax = false;

			ctsChart.XName = ""; 
			ctsChart.XUnit = ""; 
			vaxis.Name = "Level"; 
			vaxis.Unit = "dB"; 
			ctsChart.EnableXZooming = false; 
			vaxis.EnableZooming = false;

			// X runs from -0.5 to 7.5, so slots 0..7 are centred with half a slot of margin at
			// each end.
			ctsChart.XMin = ctsChart.XBegin = -0.5; 			
			ctsChart.XMax = ctsChart.XEnd = 7.5; 
			
		}
		
		/// <summary>
		/// Public method to update chart
		/// </summary>
    /// <param name="Results"></param>
		public void Update(IntermodulationTest.TestResults Results) 
		{

			VELTETO.CTSChartNDS.ITSDiagram igram = ctsChart.Diagram(0);
			igram.NumSignals = 1;

			VELTETO.CTSChartNDS.ITSSignal isignal = igram.Signals(0);

			isignal.Type		= 7; 
			isignal.BarBaseLine = -80;			
			isignal.ClearAll();
			isignal.EnableFill	= true;
			isignal.FillColor	= 255;

			// Each level is taken relative to the larger of f1 (index 2) and f2 (index 3), so the
			// stronger tone plots at 0 dB. For example, f1 -10 dBm, f2 -12 dBm and a product at
			// -50 dBm give bars of 0, -2 and -40. Intermodulation needs at least six entries.
			double maximum = Math.Max(Results.Intermodulation[2].dBm, Results.Intermodulation[3].dBm);
			
			isignal.SetBarData( 0, Results.Intermodulation[0].dBm - maximum, (Results.Intermodulation[0].dBm - maximum).ToString() ); 
			isignal.SetBarData( 1, -80, "" );                      
			isignal.SetBarData( 2, Results.Intermodulation[1].dBm - maximum, (Results.Intermodulation[1].dBm - maximum).ToString() ); 
			isignal.SetBarData( 3, Results.Intermodulation[2].dBm - maximum, (Results.Intermodulation[2].dBm - maximum).ToString() ); 
			isignal.SetBarData( 4, Results.Intermodulation[3].dBm - maximum, (Results.Intermodulation[3].dBm - maximum).ToString() ); 
			isignal.SetBarData( 5, Results.Intermodulation[4].dBm - maximum, (Results.Intermodulation[4].dBm - maximum).ToString() ); 
			isignal.SetBarData( 6, -80, "" );                      
			isignal.SetBarData( 7, Results.Intermodulation[5].dBm - maximum, (Results.Intermodulation[5].dBm - maximum).ToString() ); 

			ctsChart.Invalidate();

		}

		public void UpdateOverload(string text)
		{
			// Overload text appears as a chart watermark, separate from the bars that Update
			// draws.
			ctsChart.SetWatermark(5, text, false);
		}
		#endregion

		#region Members

		private AxVELTETO.CTSChartNDS.AxCTSChart ctsChart;

		#endregion
	}
}
