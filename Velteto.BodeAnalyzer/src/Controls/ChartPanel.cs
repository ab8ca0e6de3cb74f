/*
 * A user control that stacks a cursor readout grid above a charting ActiveX control, with a
 * splitter between them so the user can resize the grid area. It replaces the chart's built-in
 * context menu with its own menu for zoom mode, axis optimize and reset, grid lines and clipboard
 * copy. The constructor order matters: the chart must exist and be configured before InitGrid,
 * because the grid reads the cursor colours and ends with a first UpdateGrid call that reads the
 * chart. UpdateGrid is the hub that cursor drags, checkbox toggles and frequency edits all lead
 * into. The menu handlers act on the diagram recorded in zoomedDiagram when the menu opened,
 * raising AxisChanged or handing the reset to a subscriber of the Reset events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;

using VELTETO.CTSChartNDS;

using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Forms;

namespace Velteto.BodeAnalyzer.Controls
{
	/// <summary>
	/// Summary description for ChartPanel.
	/// </summary>
	public class ChartPanel : System.Windows.Forms.UserControl
	{
				

		/// <summary>
		/// Fires, if an axes range is changed via gui
		/// </summary>
		public event EventHandler AxisChanged;

		/// <summary>
		/// Fires, if the user wants to reset the Y axis via context menu
		/// </summary>
		public event EventHandler ResetYAxis;

		/// <summary>
		/// Fires, if the user wants to reset the X axis via context menu
		/// </summary>
		public event EventHandler ResetXAxis;

		/// <summary>
		/// Fires, if the user wants to reset the locus via context menu
		/// </summary>
		public event EventHandler ResetPolarAxis;


		/// <summary>
		/// panel1 holds the grid and is docked to the top; panel2 holds the chart and fills the
		/// rest. Both are created in InitializeMyComponents, not by the designer code.
		/// </summary>
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;

		/// <summary>
		/// The readout is 4 rows by 6 columns. Row 0 holds headers, rows 1 and 2 hold the cursors,
		/// and row 3 holds the C2-C1 delta. Column 0 holds labels, column 1 the frequency, columns
		/// 2-3 trace 1 and columns 4-5 trace 2.
		/// </summary>
		private SourceGrid.Grid grid;
		private System.Windows.Forms.Splitter splitter;
		private System.Windows.Forms.MenuItem menuItemZoom;
		private System.Windows.Forms.MenuItem menuItemOptimizeAll;
		private System.Windows.Forms.ContextMenu contextMenuCTSChart;
		private System.Windows.Forms.MenuItem menuItemResetLocus;
		private System.Windows.Forms.MenuItem menuItemXAxis;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItemYAxis;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem4;
		private AxVELTETO.CTSChartNDS.AxCTSChart ctsChart;
		private System.Windows.Forms.MenuItem menuItemGrid;
		private System.Windows.Forms.MenuItem menuItemGridCart;
		private System.Windows.Forms.MenuItem menuItemGridPolar;
		private System.Windows.Forms.MenuItem menuItemProperties;
		private System.Windows.Forms.MenuItem menuItemSeparator1;
		private System.Windows.Forms.MenuItem menuItemSeparator2;
		private System.Windows.Forms.MenuItem menuItemSeparator3;
		private System.Windows.Forms.MenuItem menuItem1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// These mirror the checkbox cells [1,0] and [2,0]. UpdateGrid reloads them on every
		/// refresh and copies them to the chart's Cursor1Enabled and Cursor2Enabled.
		/// </summary>
		private bool[] bShowCursor = new bool[] { true, true };
		/// <summary>
		/// This is the position under the last right-button press, read from the hit diagram's
		/// cursor (Y from curve 0). It is updated only when that press hit both a diagram and a
		/// signal, and OnAddComment uses it.
		/// </summary>
		private double clickX = 0, clickY = 0;
		/// <summary>
		/// These hold the raw diagram and signal indices from the last right-button press, and may
		/// be -1 when nothing was hit.
		/// </summary>
		private int clickDiag=0, clickSig=0;
		/// <summary>
		/// This is the index of the diagram under the last opened context menu, and it starts at 0.
		/// It is assigned only in OnChartContextMenu, which returns before assigning when no
		/// diagram was hit.
		/// </summary>
		private short zoomedDiagram = 0;

		/// <summary>
		/// The chart must be created before InitChart and InitGrid, since both read or write chart
		/// properties.
		/// </summary>
		public ChartPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();			

			// set the ChartPanel itself
			InitializeMyComponents();

			// set chart properties
			InitChart();

			// set grid properties
			InitGrid();
		}

		// disables the enter button on the form if we have focus
		// so that the message box is displayed
		protected override bool IsInputKey(Keys keyData)
		{
			// This answers false for every key, not only Enter, so the control never claims Tab,
			// arrows or Enter as its own input.
			return false;
		}

		#region Public Methods

		/// <summary>
		/// This returns the live chart instance, so callers add and configure diagrams and signals
		/// directly on it.
		/// </summary>
		public AxVELTETO.CTSChartNDS.AxCTSChart GetChart()
		{
			return ctsChart;
		}

		/// <summary>
		/// This returns the live readout grid itself.
		/// </summary>
		public SourceGrid.Grid GetGrid()
		{
			return grid;
		}
		#endregion

		#region Private Methods


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is never assigned anything but null here. The chart, grid, panels and
			// splitter sit in Controls and are disposed along with the control by base.Dispose.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{this.contextMenuCTSChart = new System.Windows.Forms.ContextMenu();
			this.menuItemZoom = new System.Windows.Forms.MenuItem();
			this.menuItemOptimizeAll = new System.Windows.Forms.MenuItem();
			this.menuItemResetLocus = new System.Windows.Forms.MenuItem();
			this.menuItemXAxis = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemYAxis = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator1 = new System.Windows.Forms.MenuItem();
			this.menuItemGrid = new System.Windows.Forms.MenuItem();
			this.menuItemGridCart = new System.Windows.Forms.MenuItem();
			this.menuItemGridPolar = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator3 = new System.Windows.Forms.MenuItem();
			this.menuItemProperties = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// contextMenuCTSChart
			// 
			this.contextMenuCTSChart.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								 this.menuItemZoom,
																								 this.menuItemOptimizeAll,
																								 this.menuItemResetLocus,
																								 this.menuItemXAxis,
																								 this.menuItemYAxis,
																								 this.menuItemSeparator1,
																								 this.menuItemGrid,
																								 this.menuItemSeparator2,
																								 this.menuItem4,
																								 this.menuItemSeparator3,
																								 this.menuItemProperties,
																								 this.menuItem1});
			// 
			// menuItemZoom
			// 
			this.menuItemZoom.Index = 0;
			this.menuItemZoom.Text = "Zoom Mode";
			this.menuItemZoom.Click += new EventHandler(this.OnZoom);
			// 
			// menuItemOptimizeAll
			// 
			this.menuItemOptimizeAll.Index = 1;
			this.menuItemOptimizeAll.Text = "Optimize";
			this.menuItemOptimizeAll.Click += new EventHandler(this.OnOptimizeAll);
			// 
			// menuItemResetLocus
			// 
			this.menuItemResetLocus.Index = 2;
			this.menuItemResetLocus.Text = "Reset Axes";
			this.menuItemResetLocus.Click += new EventHandler(this.OnOptimizeLocus);
			// 
			// menuItemXAxis
			// 
			this.menuItemXAxis.Index = 3;
			this.menuItemXAxis.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItem3,
																						   this.menuItem2});
			this.menuItemXAxis.Text = "X-Axis";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 0;
			this.menuItem3.Text = "Optimize";
			this.menuItem3.Click += new EventHandler(this.OnOptimizeX);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "Reset";
			this.menuItem2.Click += new EventHandler(this.OnResetX);
			// 
			// menuItemYAxis
			// 
			this.menuItemYAxis.Index = 4;
			this.menuItemYAxis.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItem6,
																						   this.menuItem5});
			this.menuItemYAxis.Text = "Y-Axis";
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 0;
			this.menuItem6.Text = "Optimize";
			this.menuItem6.Click += new EventHandler(this.OnOptimizeY);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.Text = "Reset";
			this.menuItem5.Click += new EventHandler(this.OnResetY);
			// 
			// menuItemSeparator1
			// 
			this.menuItemSeparator1.Index = 5;
			this.menuItemSeparator1.Text = "-";
			// 
			// menuItemGrid
			// 
			this.menuItemGrid.Index = 6;
			this.menuItemGrid.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemGridCart,
																						  this.menuItemGridPolar});
			this.menuItemGrid.Text = "Grid";
			// 
			// menuItemGridCart
			// 
			this.menuItemGridCart.Index = 0;
			this.menuItemGridCart.Text = "Cartesian";
			this.menuItemGridCart.Click += new EventHandler(this.OnGridCartesian);
			// 
			// menuItemGridPolar
			// 
			this.menuItemGridPolar.Index = 1;
			this.menuItemGridPolar.Text = "Polar";
			this.menuItemGridPolar.Click += new EventHandler(this.OnGridPolar);
			// 
			// menuItemSeparator2
			// 
			this.menuItemSeparator2.Index = 7;
			this.menuItemSeparator2.Text = "-";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 8;
			this.menuItem4.Text = "Copy to Clipboard";
			this.menuItem4.Click += new EventHandler(this.OnCopyToClipboard);
			// 
			// menuItemSeparator3
			// 
			this.menuItemSeparator3.Index = 9;
			this.menuItemSeparator3.Text = "-";
			this.menuItemSeparator3.Visible = false;
			// 
			// menuItemProperties
			// 
			this.menuItemProperties.Index = 10;
			this.menuItemProperties.Text = "Properties...";
			this.menuItemProperties.Visible = false;
			this.menuItemProperties.Click += new EventHandler(this.OnProperties);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 11;
			this.menuItem1.Text = "Add Comment...";
			this.menuItem1.Visible = false;
			this.menuItem1.Click += new EventHandler(this.OnAddComment);
			// 
			// ChartPanel
			// 
			this.Name = "ChartPanel";
			this.Size = new System.Drawing.Size(150, 36);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// This builds the chart, the two panels, the splitter and the grid by hand, and attaches
		/// the chart's cursor and range events.
		/// </summary>
		private void InitializeMyComponents()
		{
			// More info about OCX creation
			// http://support.microsoft.com/default.aspx?scid=kb;en-us;328313

			// do not receive TAB as a key in this form 
			// so that the switch between the diagrams works
			TabStop = false;

			// create the chart
			this.ctsChart = new AxVELTETO.CTSChartNDS.AxCTSChart();
			// Together with TabStop = false on the panel itself, this keeps Tab from stopping
			// inside the chart.
			this.ctsChart.TabStop = false;
			#region OCX Creation
			//licensing of OCX
			//set the private license key field of AxHost
			FieldInfo field = typeof(AxHost).GetField("licenseKey", BindingFlags.NonPublic | BindingFlags.Instance);
			field.SetValue(this.ctsChart, "LICENSE_KEY_PLACEHOLDER");
			#endregion

			// create the two panels and the splitter
			panel1 = new System.Windows.Forms.Panel();
			this.splitter = new System.Windows.Forms.Splitter();
			panel2 = new System.Windows.Forms.Panel();
			this.grid = new SourceGrid.Grid();
			panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctsChart)).BeginInit();
			// Layout is suspended and the chart's BeginInit is open until EndInit below, so its
			// properties are applied as one batch once it is parented and has a ContainingControl.
			this.SuspendLayout();

			// 
			// panel1
			// 
			panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			panel1.Controls.Add(grid);
			panel1.Dock = System.Windows.Forms.DockStyle.Top;
			panel1.Location = new System.Drawing.Point(0, 0);
			panel1.Name = "panel1";
			// This height is only the starting size of the grid area; the splitter below lets the
			// user change it.
			panel1.Size = new System.Drawing.Size(528, 84);
			panel1.TabIndex = 0;
			// 
			// splitter
			// 
			this.splitter.Cursor = System.Windows.Forms.Cursors.HSplit;
			this.splitter.Dock = System.Windows.Forms.DockStyle.Top;
			// Docked controls ignore these locations; the docking pass places them.
			this.splitter.Location = new System.Drawing.Point(0, 100);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(528, 3);
			this.splitter.TabIndex = 1;
			this.splitter.TabStop = false;
			// 
			// panel2
			// 
			panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			panel2.Controls.Add(this.ctsChart);

			panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			panel2.Location = new System.Drawing.Point(0, 103);
			panel2.Name = "panel2";
			panel2.Size = new System.Drawing.Size(528, 329);
			panel2.TabIndex = 2;
			// 
			// ctsChart
			// 
			this.ctsChart.ContainingControl = this;
			// The chart fills panel2, so resizing through the splitter resizes the chart.
			this.ctsChart.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctsChart.Location = new System.Drawing.Point(0, 0);
			this.ctsChart.Size = new System.Drawing.Size(524, 325);
			this.ctsChart.TabIndex = 3;

			// Dragging a cursor in the chart raises CursorMoved, which refreshes the readout
			// through UpdateGrid.
			this.ctsChart.CursorMoved += new System.EventHandler(this.OnCursorMoved);
			this.ctsChart.RangeChanged +=new EventHandler(ctsChart_RangeChanged);
			
			// grid


			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid.Location = new System.Drawing.Point(0, 0);
			this.grid.Name = "Grid";
			this.grid.Size = new System.Drawing.Size(524, 100);
			this.grid.TabIndex = 4;
			this.grid.BackColor = System.Drawing.SystemColors.Control;

			
			// 
			// ChartPanel
			// 
			this.Controls.Add(panel2);
			// Add order drives docking: WinForms docks from the last-added control backwards. So
			// panel1 takes the top edge, the splitter goes under it and panel2 fills the
			// remainder. Reordering these lines would move the splitter relative to the grid.
			this.Controls.Add(this.splitter);
			this.Controls.Add(panel1);
			this.Name = "ChartPanel";
			this.Size = new System.Drawing.Size(528, 432);
			panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ctsChart)).EndInit();
			this.ResumeLayout(false);


		}

		/// <summary>
		/// The chart starts with no diagrams; the host adds them through GetChart. The cursor
		/// colours set here are copied into the grid's checkbox cells by InitGrid, which runs next.
		/// </summary>
		private void InitChart()
		{
			// set the single cursor
			ctsChart.Caption = "";
			ctsChart.ShowSelection = false;
			ctsChart.NumDiagrams = 0;
			ctsChart.Cursor1LineWidth = 2;
			ctsChart.Cursor2LineWidth = 2;
			ctsChart.Cursor1Color = Color.LightCoral;
			ctsChart.Cursor2Color = Color.LightBlue;

			// internal context menu is disabled
			// to enable users own context menu
			ctsChart.EnableInternalContextMenu = false;
			// With the internal menu off, this event is what opens this control's own menu (see
			// OnChartContextMenu).
			ctsChart.ContextMenuEvent +=new AxVELTETO.CTSChartNDS._DCTSChartEvents_ContextMenuEventHandler(OnChartContextMenu);
			// A right press is recorded first, so OnAddComment later knows where the menu was
			// opened.
			ctsChart.RButtonDownEx +=new AxVELTETO.CTSChartNDS._DCTSChartEvents_RButtonDownExEventHandler(ctsChart_RButtonDownEx);
		}

		/// <summary>
		/// The indices are stored even when they are -1; the positions are only refreshed on a full
		/// hit, otherwise the old clickX and clickY stay.
		/// </summary>
		private void ctsChart_RButtonDownEx(object sender, AxVELTETO.CTSChartNDS._DCTSChartEvents_RButtonDownExEvent e)
		{
			clickDiag = e.nDiag;
			clickSig = e.nSig;
			if( e.nDiag != -1 && e.nSig != -1 ) 
			{
				clickX = ctsChart.Diagram(e.nDiag).GetCursorXValue();
				clickY = ctsChart.Diagram(e.nDiag).GetCursorYValue(0);
			}
		}

		/// <summary>
		/// This fills the 4x6 readout with headers, cursor checkboxes, frequency editors and empty
		/// value cells, then applies shared visual properties and widths.
		/// </summary>
		private void InitGrid()
		{
			grid.Rows=4;
			grid.Cols=6;
			grid.FixedRows = 1;


			grid.FixedCols = 1;
			grid.Selection.SelectionMode = SourceGrid.GridSelectionMode.Cell;
			grid.AutoStretchColumnsToFitWidth = false;

			grid.GridContextMenu = SourceGrid.GridContextMenu.Copy;

			//
			// headers
			//

			// empty top left cell
			this.grid[0,0]=new SourceGrid.CellHeader();

			this.grid[0,1]=new SourceGrid.CellHeader("Frequency");
			this.grid[0,2]=new SourceGrid.CellHeader("Trace 1");
			// Each trace header spans its two value columns, so cells [0,3] and [0,5] are empty
			// placeholders under the span.
			this.grid[0,2].ColSpan = 2;
			this.grid[0,3]=new SourceGrid.CellHeader();

			this.grid[0,4]=new SourceGrid.CellHeader("Trace 2");
			this.grid[0,4].ColSpan = 2;
			this.grid[0,5]=new SourceGrid.CellHeader();

			//
			// cursor 1 and cursor 2
			//
			SourceGrid.CellCheckBox check;
			// Both cursors start unchecked, so the UpdateGrid call at the end of InitGrid switches
			// both chart cursors off. Toggling a box raises ValueChanged, which goes to
			// check_Click and then to UpdateGrid.
			this.grid[1,0] = (check=new SourceGrid.CellCheckBox("Cursor 1", false));check.ValueChanged+=new EventHandler(check_Click);
			this.grid[1,0].ImageAlignment = ContentAlignment.MiddleLeft;
			// The label cell takes the cursor's line colour, so the row matches its cursor in the
			// chart.
			this.grid[1,0].BackColor = ctsChart.Cursor1Color;

			// One editor model is shared by the frequency cells [1,1] and [2,1]. It types the
			// value as double and parses and formats it through ScaleableDoubleConverter with the
			// "0.000 " format and the Hz unit.
			SourceGrid.Models.EditorTextBox editor = new SourceGrid.Models.EditorTextBox();

			ScaleableDoubleConverter xConverter = new ScaleableDoubleConverter("0.000 ", "Hz", true);

			// register type conveter for that editor

			editor.CellType = typeof(double);
			editor.AllowNull = false;
			editor.DefaultValue = 0.0m;
			editor.TypeConverter = xConverter;

			this.grid[1,1] = new SourceGrid.Cell("");
			this.grid[1,1].Model = editor;
			// Finishing an edit moves chart cursor 1 to the entered frequency (see
			// cursor1_Changed).
			this.grid[1,1].EditEnded +=new EventHandler(cursor1_Changed);

			this.grid[1,2] = new SourceGrid.Cell("");
			this.grid[1,3] = new SourceGrid.Cell("");
			this.grid[1,4] = new SourceGrid.Cell("");
			this.grid[1,5] = new SourceGrid.Cell("");

			this.grid[2,0] = (check=new SourceGrid.CellCheckBox("Cursor 2", false));check.ValueChanged+=new EventHandler(check_Click);
			this.grid[2,0].ImageAlignment = ContentAlignment.MiddleLeft;
			this.grid[2,0].BackColor = ctsChart.Cursor2Color;

			this.grid[2,1] = new SourceGrid.Cell("");
			this.grid[2,1].Model = editor;
			this.grid[2,1].EditEnded +=new EventHandler(cursor2_Changed);

			this.grid[2,2] = new SourceGrid.Cell("");
			this.grid[2,3] = new SourceGrid.Cell("");
			this.grid[2,4] = new SourceGrid.Cell("");
			this.grid[2,5] = new SourceGrid.Cell("");

			//
			// delta
			//
			this.grid[3,0] = new SourceGrid.Cell("delta C2-C1");			
			// The delta row's frequency cell shows cursor 2 minus cursor 1, written by UpdateGrid.
			this.grid[3,1] = new SourceGrid.Cell("");
			this.grid[3,2] = new SourceGrid.Cell("");
			this.grid[3,3] = new SourceGrid.Cell("");
			this.grid[3,4] = new SourceGrid.Cell("");
			this.grid[3,5] = new SourceGrid.Cell("");

			// workaround
			// cell might be locked
			SourceGrid.CellVisualProperties vdelta =
						new SourceGrid.CellVisualProperties(false);
			// These flags are OR'ed into one EditableMode value. The same vdelta object is
			// assigned to every non-header cell below, including both frequency editors, so
			// changing it changes all of them.
			vdelta.EditableMode = (SourceGrid.EditableMode)(
				(int)SourceGrid.EditableMode.Focus | 
				(int)SourceGrid.EditableMode.AnyKey |
				(int)SourceGrid.EditableMode.F2Key | 
				(int)SourceGrid.EditableMode.SingleClick
				);
			vdelta.FocusBackColor = Color.Black;
			vdelta.FocusForeColor = Color.White;
			vdelta.TextAlignment = ContentAlignment.MiddleRight;

			//set row heights
			for (int i=0; i < 4; i++) grid.SetRowHeight(i, 20);

			// delta for all the other cells
			for (int col = 1; col < grid.Cols; col++)
				for (int row = 1; row < grid.Rows; row++) 
					grid[row, col].VisualProperties = vdelta;

			// set the labels
			UpdateGrid();			

			// set the column width
			for (int col = 0; col < 6; col++) 
				grid.AutoSizeColumn(col, col < 1 ? 70 : 90);  

			// do not wrap the text in the grid

			for (int col = 0; col < 6; col++)
			{
				// Trace of this loop: on the first outer pass the inner loop walks col 0..3 and
				// leaves col at 4. The outer increment then makes it 5, so the inner loop never
				// runs again. Only header cells [0,0] to [0,3] get WordWrap = false.
				int row = 0;
				while(col < 4)
				{
					grid[row, col].WordWrap = false;
					col++;
				}
			}

			
		}


		/// <summary>
		/// This applies a typed cursor 1 frequency to the chart, ticks the cursor 1 checkbox and
		/// refreshes the readout, which rewrites [1,1] in the converter's format.
		/// </summary>
		private void cursor1_Changed(object sender, EventArgs e)
		{
			ScaleableDoubleConverter xConverter = new ScaleableDoubleConverter("0.000 ", "Hz", true);
			try
			{
				// The entry is clamped into [XMin, XMax]; with XMin 10 and XMax 1e6, an entry of 5
				// places the cursor at 10. Any exception in this block is swallowed, so the steps
				// after the failing one are skipped.
				ctsChart.Cursor1XValue = Math.Min(ctsChart.XMax, Math.Max(ctsChart.XMin, (double)this.grid[1,1].Value));
				((SourceGrid.CellCheckBox)(this.grid[1,0])).Checked =true;
				UpdateGrid();
			}
			catch
			{}
		}

		/// <summary>
		/// This does the same as cursor1_Changed for cursor 2, using cells [2,1] and [2,0].
		/// </summary>
		private void cursor2_Changed(object sender, EventArgs e)
		{
			ScaleableDoubleConverter xConverter = new ScaleableDoubleConverter("0.000 ", "Hz", true);
			try
			{
				ctsChart.Cursor2XValue = Math.Min(ctsChart.XMax, Math.Max(ctsChart.XMin, (double)this.grid[2,1].Value));
				((SourceGrid.CellCheckBox)(this.grid[2,0])).Checked =true;
				UpdateGrid();
			}
			catch
			{}
		}

		/// <summary>
		/// Each cursor drag in the chart re-runs the full readout refresh.
		/// </summary>
		private void OnCursorMoved(object sender, System.EventArgs e)
		{
			UpdateGrid();
		}

		/// <summary>
		/// This opens the custom menu only when at least one diagram is enabled and the click hit
		/// one. It adapts the items to that diagram's type, tidies the separators and shows the
		/// menu at the mouse.
		/// </summary>
		private void OnChartContextMenu(object sender, AxVELTETO.CTSChartNDS._DCTSChartEvents_ContextMenuEvent e)
		{
			// no signal was drawn
			int nDisplayedDiagrams = 0;
			short i;
			// This counts the enabled diagrams; with none, no menu is shown at all.
			for (i=0; i<ctsChart.NumDiagrams; i++)
				if (ctsChart.Diagram(i).Enable)
					nDisplayedDiagrams++;

			if (nDisplayedDiagrams == 0)
				return;

			// A click outside any diagram shows nothing and leaves zoomedDiagram at its previous
			// value.
			if (e.nDiag == -1)
				return;

			zoomedDiagram = e.nDiag;

			// hide the grid for normal diagrams
			menuItemGrid.Visible = false;
			// show the axis items
			if (zoomedDiagram > -1)
			{
				ITSDiagram diag = ctsChart.Diagram(zoomedDiagram);
				// Locus diagrams get the combined reset and the Grid submenu; other diagrams get
				// the separate X and Y submenus. The Grid submenu was hidden just above, so it
				// only reappears for a locus.
				if (diag.Type == (short)VELTETO.CTSChartNDS.TSDiagramTypes.TSDiag_Locus)
				{
					menuItemXAxis.Visible = false;
					menuItemYAxis.Visible = false;
					menuItemResetLocus.Visible = true;
					menuItemGrid.Visible = true;
				}
				else
				{
					menuItemXAxis.Visible = true;
					menuItemYAxis.Visible = true;
					menuItemResetLocus.Visible = false;
				}
				ITSAxis axis = diag.XAxis();

				// The check marks come from the X axis, because OnGridPolar writes only the X
				// axis.
				menuItemGridCart.Checked = axis.ShowGridLines;
				menuItemGridPolar.Checked = axis.ShowPolarGrid;

			}
			System.Drawing.Point pos = MousePosition;
			// MousePosition is in screen coordinates; Show below needs a point relative to this
			// control.
			System.Drawing.Point localPos = this.PointToClient(pos);

			// last item:
			// sets the item visible, so that it does not remain invisible
			int j;
			// Every separator is made visible again first, because an earlier opening may have
			// hidden some of them.
			for (j=0; j < contextMenuCTSChart.MenuItems.Count; j++)
				if (contextMenuCTSChart.MenuItems[j].Text == "-")
					contextMenuCTSChart.MenuItems[j].Visible = true;

			// kills all dupilcate separators
			bool lastSeparator = true;
			// lastSeparator starts true, so a leading separator is hidden, and so is any separator
			// with no visible item since the previous one. For a non-locus diagram the Grid item
			// is hidden, so sep1 stays and sep2 is hidden.
			for (int m=0; m < contextMenuCTSChart.MenuItems.Count; m++)
			{
				if (contextMenuCTSChart.MenuItems[m].Text == "-")
				{
					if (lastSeparator)
						contextMenuCTSChart.MenuItems[m].Visible = false;
					lastSeparator = true;
				}
				else if (contextMenuCTSChart.MenuItems[m].Text != "-" && contextMenuCTSChart.MenuItems[m].Visible == true)
					lastSeparator = false;
			}

			// kill all separators after the last item
			for (int m=contextMenuCTSChart.MenuItems.Count - 1; m >=0 ; m--)
			{
				// This walks back from the end and hides separators until the first visible item.
				// For a locus, Properties and Add Comment are hidden, so sep3 is hidden and Copy
				// to Clipboard stops the walk.
				if (contextMenuCTSChart.MenuItems[m].Text != "-" && contextMenuCTSChart.MenuItems[m].Visible == true)
					break;
				if (contextMenuCTSChart.MenuItems[m].Text == "-")
					contextMenuCTSChart.MenuItems[m].Visible = false;
			}

			// The check mark reflects the chart's current zoom mode each time the menu opens.
			menuItemZoom.Checked = ctsChart.GetZoomMode();
			contextMenuCTSChart.Show(this, localPos);

		}

		private void OnGridSelectSignal1(object sender, System.EventArgs e)
		{
			UpdateGrid();
		}

		private void OnGridSelectSignal2(object sender, System.EventArgs e)
		{
			UpdateGrid();
		}

		/// <summary>
		/// Both arguments are ignored; the refresh reads cursor positions from the chart itself.
		/// </summary>
		public void UpdateGrid(double x1, double x2)
		{
			UpdateGrid();
		}

		/// <summary>
		/// This rewrites every readout cell from the chart: the frequencies in column 1, then the
		/// trace columns from signals tagged through user-info slots, then blanks for unchecked
		/// cursors, and finally it pushes the checkbox states to the chart cursors.
		/// </summary>
		private void UpdateGrid()
		{
			double cursorX1 = ctsChart.Cursor1XValue;
			double cursorX2 = ctsChart.Cursor2XValue;
			double xBegin = ctsChart.XBegin;
			double xEnd = ctsChart.XEnd;

			ScaleableDoubleConverter xConverter = new ScaleableDoubleConverter("0.000 ", "Hz", true);

			grid[1,1].Value = xConverter.ConvertToString(cursorX1);
			grid[2,1].Value = xConverter.ConvertToString(cursorX2);
			// The delta is signed; with cursor 1 at 2 kHz and cursor 2 at 1 kHz it shows -1 kHz.
			grid[3,1].Value = xConverter.ConvertToString(cursorX2 - cursorX1);

			bShowCursor[0] = ((SourceGrid.CellCheckBox)(this.grid[1,0])).Checked;
			bShowCursor[1] = ((SourceGrid.CellCheckBox)(this.grid[2,0])).Checked;


			bool[] alreadySet = new bool[] {false, false};
			for (short i=0;i<ctsChart.NumSignals;i++)
			{
				ITSSignal signal = ctsChart.Signals(i);
				// Tag CursorNumber 1 or 2 selects the trace. Columns cursorNumber*2 and
				// cursorNumber*2+1 give 2-3 for trace 1 and 4-5 for trace 2.
				int cursorNumber = signal.get_UserInfo((int)Constant.UserInfo.CursorNumber);
				int diagramNumber = signal.get_UserInfo((int)Constant.UserInfo.DiagramNumber);

				if (cursorNumber == 1 || cursorNumber == 2)
				{
					if (diagramNumber > -1)
					{
						// Within one refresh, only the first enabled signal per trace fills its
						// columns. The clearing branch below ignores alreadySet, so a later signal
						// with a negative diagram number blanks a trace filled earlier in the
						// loop.
						if (!signal.Enable|| alreadySet[cursorNumber-1])
							continue;
						alreadySet[cursorNumber-1] = true;

						switch(signal.get_UserInfo((int)Constant.UserInfo.Type))
						{
							// Type 1 is a real-valued trace: its values go in the right column and
							// the left one is blanked.
							case 1:
							{
								double value1 = signal.GetValue(cursorX1);
								double value2 = signal.GetValue(cursorX2);

								int index = signal.YUnit.IndexOf("#");
								// Only the unit text before '#' is shown, so "dB#1" displays "dB".
								// "W" is shown as Ω, and metric prefixes are turned off for an
								// empty unit and for dB.
								string unit = index == -1 ? signal.YUnit : signal.YUnit.Substring(0, index);
								if (unit == "W")
									unit = "Ω";

								bool prefix =true;
								if (unit == "" || unit == "dB")
									prefix =false;

								SpecialDoubleConverter converter = 
									new SpecialDoubleConverter("0.00 ", unit, prefix, true);

								grid[1,cursorNumber*2].Value = "";
								grid[1,cursorNumber*2+1].Value = converter.ConvertToString(value1);
								grid[2,cursorNumber*2].Value = "";
								grid[2,cursorNumber*2+1].Value = converter.ConvertToString(value2);
								grid[3,cursorNumber*2].Value = "";
								grid[3,cursorNumber*2+1].Value = converter.ConvertToString(value2 - value1);

								break;
							}
							// Type 2 is complex: the real and imaginary parts come from the two
							// signals whose indices are stored in the Re and Im tags, and the
							// columns show magnitude and phase.
							case 2:
							{
								ITSSignal signalReal = ctsChart.Signals(
									(short)signal.get_UserInfo((int)Constant.UserInfo.SignalNumberRe));
								ITSSignal signalImag = ctsChart.Signals(
									(short)signal.get_UserInfo((int)Constant.UserInfo.SignalNumberIm));

								ComplexUI value1 = 
									new ComplexUI(signalReal.GetValue(cursorX1), signalImag.GetValue(cursorX1));
								ComplexUI value2 = 
									new ComplexUI(signalReal.GetValue(cursorX2), signalImag.GetValue(cursorX2));

								int index = signal.YUnit.IndexOf("#");
								string unit = index == -1 ? signal.YUnit : signal.YUnit.Substring(0, index);
								if (unit == "W")
									unit = "Ω";

								bool prefix =true;
								if (unit == "" || unit == "dB")
									prefix =false;

								SpecialDoubleConverter converter = 
									new SpecialDoubleConverter("0.00 ", unit, prefix, true);

								SpecialDoubleConverter converter2 = 
									new SpecialDoubleConverter("0.00 ", "°", false, true);


								grid[1,cursorNumber*2].Value = converter.ConvertToString(value1.Abs);
								grid[1,cursorNumber*2+1].Value = converter2.ConvertToString(value1.ArgDeg);
								grid[2,cursorNumber*2].Value = converter.ConvertToString(value2.Abs);
								grid[2,cursorNumber*2+1].Value = converter2.ConvertToString(value2.ArgDeg);
								// The delta row is the magnitude and angle of the complex
								// difference, not the difference of the magnitudes.
								grid[3,cursorNumber*2].Value = converter.ConvertToString((value2 - value1).Abs);;
								grid[3,cursorNumber*2+1].Value = converter2.ConvertToString((value2 - value1).ArgDeg);

								break;
							}
							// Type 3 turns the Re and Im values into an impedance through
							// ConvertToSmith and shows its real and imaginary parts in Ω.
							case 3:
							{
								ITSSignal signalReal = ctsChart.Signals(
									(short)signal.get_UserInfo((int)Constant.UserInfo.SignalNumberRe));
								ITSSignal signalImag = ctsChart.Signals(
									(short)signal.get_UserInfo((int)Constant.UserInfo.SignalNumberIm));

								ComplexUI value1 = 
									ConvertToSmith(new ComplexUI(signalReal.GetValue(cursorX1), 
										signalImag.GetValue(cursorX1)));
								ComplexUI value2 = 
									ConvertToSmith(new ComplexUI(signalReal.GetValue(cursorX2), signalImag.GetValue(cursorX2)));                                    

								string unit = "Ω";

								SpecialDoubleConverter converter = 
									new SpecialDoubleConverter("0.00 ", unit, true, true);

								grid[1,cursorNumber*2].Value = converter.ConvertToString(value1.Real);
								grid[1,cursorNumber*2+1].Value = converter.ConvertToString(value1.Imag);
								grid[2,cursorNumber*2].Value = converter.ConvertToString(value2.Real);
								grid[2,cursorNumber*2+1].Value = converter.ConvertToString(value2.Imag);
								grid[3,cursorNumber*2].Value = converter.ConvertToString((value2 - value1).Real);
								grid[3,cursorNumber*2+1].Value = converter.ConvertToString((value2 - value1).Imag);

								break;
							}
						}
					}
					else
					{
						for(int i1 = 1; i1<=3;i1++)
						{
							grid[i1,cursorNumber*2].Value = "";
							grid[i1,cursorNumber*2+1].Value = "";
						}					
					}
				}
			}

			// An unchecked cursor blanks its own row and the delta row in columns 1-5, so the
			// delta shows only when both cursors are on.
			if (bShowCursor[0] == false)
			{
				for (int col=1;col<6;col++)
				{
					grid[1,col].Value = "";
					grid[3,col].Value = "";
				}
			}
			if (bShowCursor[1] == false)
			{
				for (int col=1;col<6;col++)
				{					
					grid[2,col].Value = "";
					grid[3,col].Value = "";
				}
			}
			
			bShowCursor[1] = ((SourceGrid.CellCheckBox)(this.grid[2,0])).Checked;

			// The chart cursors follow the checkboxes here, which is how the unchecked defaults
			// set in InitGrid take effect.
			ctsChart.Cursor1Enabled = bShowCursor[0];
			ctsChart.Cursor2Enabled = bShowCursor[1];
		}

		/// <summary>
		/// This maps a reflection coefficient Γ to impedance as (1+Γ)/(1-Γ)·Z0, with Z0 the
		/// SmithReference of a diagram whose X axis shows a Smith grid. When several do, the last
		/// one in the loop wins. For example, Γ=0.5 and Z0=50 gives 1.5/0.5·50 = 150.
		/// </summary>
		private ComplexUI ConvertToSmith(ComplexUI rF)
		{
			ComplexUI pNew = new ComplexUI();
			for (short i=0; i<ctsChart.NumDiagrams; i++)
			{
				ITSDiagram diag = ctsChart.Diagram(i);
				ITSAxis pAx = diag.XAxis();
				if (pAx.ShowSmithGrid)
				{
					ComplexUI VSWR = new ComplexUI(pAx.SmithReference,0);
					pNew = (1 + rF)/(1 - rF) * VSWR;
				}
			}
			return pNew;
		}

		private void OnZoom(object sender, System.EventArgs e)
		{
			// Each call flips the chart's zoom mode; the menu check is refreshed from GetZoomMode
			// the next time the menu opens.
			ctsChart.TriggerZoomMode();
		}

		private void OnOptimizeX(object sender, System.EventArgs e)
		{
			if (zoomedDiagram < 0)
			{
				ctsChart.RezoomYAxis();
				return;
			}
			
			// X begin and end live on the chart, not on a diagram, so this restores the full data
			// range for all diagrams at once.
			ctsChart.XBegin = ctsChart.XMin;
			ctsChart.XEnd = ctsChart.XMax;
			
			ctsChart.Invalidate();
			OnAxisChanged(null);
		}

		/// <summary>
		/// This rescales only the Y axis of the diagram the menu was opened on, then reports the
		/// change.
		/// </summary>
		private void OnOptimizeY(object sender, System.EventArgs e)
		{
			if (zoomedDiagram < 0)
			{
				ctsChart.RezoomYAxis();
				return;
			}

			ITSDiagram diag = ctsChart.Diagram(zoomedDiagram);
			diag.RezoomYAxis();			
			OnAxisChanged(null);
		}

		/// <summary>
		/// When a subscriber exists, it gets a ChartPanelEventArgs with zoomedDiagram and does the
		/// reset itself. The built-in rezoom and AxisChanged run only without subscribers.
		/// </summary>
		private void OnResetX(object sender, System.EventArgs e)
		{
			if (ResetXAxis != null)
			{
				ChartPanelEventArgs args = new ChartPanelEventArgs(this.zoomedDiagram);
				ResetXAxis(this, args);

				return;


			}

			ctsChart.RezoomXAxis();
	
			OnAxisChanged(null);


		}

		/// <summary>
		/// This follows the same hand-off as OnResetX. The built-in path sets the hit diagram's Y
		/// axis back to its Min and Max.
		/// </summary>
		private void OnResetY(object sender, System.EventArgs e)
		{
			if (ResetYAxis != null)
			{
				ChartPanelEventArgs args = new ChartPanelEventArgs(this.zoomedDiagram);
				ResetYAxis(this, args);

				return;
			}

			// no diagram!
			// the axis of the diagram is unknown
			if (zoomedDiagram < 0)
			{
				ctsChart.RezoomYAxis();
				return;
			}
		
			ITSDiagram diag = ctsChart.Diagram(zoomedDiagram);
			ITSAxis diagAxis = diag.YAxis();
			diagAxis.Begin = diagAxis.Min;
			diagAxis.End = diagAxis.Max;

			OnAxisChanged(null);
		}

		/// <summary>
		/// This follows the same hand-off as the other resets. The built-in path gives both locus
		/// axes the Y axis's Min and Max, so the plot keeps equal scales.
		/// </summary>
		private void OnOptimizeLocus(object sender, System.EventArgs e)
		{
			if (ResetPolarAxis != null)
			{
				ChartPanelEventArgs args = new ChartPanelEventArgs(this.zoomedDiagram);
				ResetPolarAxis(this, args);

				return;
			}

			if (zoomedDiagram >= 0)
			{
				ITSDiagram diag = ctsChart.Diagram(zoomedDiagram);
				ITSAxis diagAxis = diag.YAxis();
				ITSAxis diagAxis2 = diag.XAxis();
				// set both axes to the same value
				diagAxis.Begin = diagAxis2.Begin = diagAxis.Min;
				diagAxis.End = diagAxis2.End = diagAxis.Max;

				OnAxisChanged(null);
			}
		}
		/// <summary>
		/// For a locus, this fits both axes to the real and imaginary data of its cartesian
		/// signals; otherwise it fits the X range and each Y axis to its trace data. Each range
		/// gets a 5% margin on both ends, e.g. yMin -0.2 and yMax 0.8 give -0.25 to 0.85.
		/// </summary>
		private void OnOptimizeAll(object sender, System.EventArgs e)
		{
			if (zoomedDiagram >= 0)
			{
				ITSDiagram diag = ctsChart.Diagram(zoomedDiagram);

				if (diag.Type == (short)TSDiagramTypes.TSDiag_Locus)
				{
					double xMin = -1.0, xMax = 1.0, yMin = -1.0, yMax = 1.0;
					for (short i = 0; i < diag.NumSignals; i++)
					{
						ITSSignal signal = diag.Signals(i);
						if (signal.Type == (short)VELTETO.CTSChartNDS.TSSignalTypes.TSSig_Cartesian)
						{
							// A cartesian locus signal points through its Re and Im tags to the
							// chart-level signals holding the two parts. Their extremes over the
							// full XMin..XMax give the X and Y bounds.
							short signalRe = (short)signal.get_UserInfo((int)Constant.UserInfo.SignalNumberRe);
							short signalIm = (short)signal.get_UserInfo((int)Constant.UserInfo.SignalNumberIm);
							
							ITSSignal signal1 = this.ctsChart.Signals(signalRe);
							ITSSignal signal2 = this.ctsChart.Signals(signalIm);
							
							double minValue = signal1.GetMinYValue(ctsChart.XMin, ctsChart.XMax);
							double maxValue = signal1.GetMaxYValue(ctsChart.XMin, ctsChart.XMax);
							
							// The bounds are seeded only when the cartesian signal is at index 0;
							// otherwise its extremes merge with the -1..1 defaults.
							if (i == 0)
							{
								xMin = minValue;
								xMax = maxValue;
							}
							else
							{
								xMin = Math.Min(xMin, minValue);
								xMax = Math.Max(xMax, maxValue);
							}	

							minValue = signal2.GetMinYValue(ctsChart.XMin, ctsChart.XMax);
							maxValue = signal2.GetMaxYValue(ctsChart.XMin, ctsChart.XMax);

							if (i == 0)
							{
								yMin = minValue;
								yMax = maxValue;
							}
							else
							{
								yMin = Math.Min(yMin, minValue);
								yMax = Math.Max(yMax, maxValue);
							}	
						
						}
					}

					ITSAxis diagAxisY = diag.YAxis();
					ITSAxis diagAxisX = diag.XAxis();

					diagAxisY.Begin = yMin - 0.05 * (yMax - yMin);
					diagAxisY.End = yMax + 0.05 * (yMax - yMin);

					diagAxisX.Begin = xMin - 0.05 * (xMax - xMin);
					diagAxisX.End = xMax + 0.05 * (xMax - xMin);					
				}
				else
				{
					// due to rouding erors, no autosize is possible
					ctsChart.XBegin = ctsChart.XMin;
					ctsChart.XEnd = ctsChart.XMax;

					// optimize all axes
					ITSAxis[] axis = new ITSAxis[2] {diag.YAxis(0), diag.YAxis(1)};
					double[] xMin = new double[2] {-1.0, -1.0};
					double[] xMax = new double[2] {1.0, 1.0};
					bool[] alreadySet = new bool[2] {false, false};
					for (short i = 0; i < diag.NumSignals; i++)
					{
						ITSSignal signal = diag.Signals(i);
						if (signal.get_UserInfo((int)Constant.UserInfo.CursorNumber) == 1||
							signal.get_UserInfo((int)Constant.UserInfo.CursorNumber) == 2)
						{ 
							if (signal.get_UserInfo((int)Constant.UserInfo.Type) == 1 &&
								signal.Enable)
							{
								int yAxis = 0;
								if (axis[1] != null)
								{
									// A signal goes to axis 0 when its unit equals that axis's
									// unit, else to axis 1. A '#n' suffix overrides this, so
									// "dB#1" selects axis 1. Without a second Y axis, everything
									// goes to axis 0.
									yAxis = (signal.YUnit == axis[0].Unit ? 0 : 1);
									int index = signal.YUnit.IndexOf("#");
									yAxis = index == -1 ? yAxis : int.Parse(signal.YUnit.Substring(index + 1));
								}
								double minValue = signal.GetMinYValue(ctsChart.XMin, ctsChart.XMax);
								double maxValue = signal.GetMaxYValue(ctsChart.XMin, ctsChart.XMax);

								if (!alreadySet[yAxis])
								{
									xMin[yAxis] = minValue;
									xMax[yAxis] = maxValue;
									alreadySet[yAxis] = true;
								}
								else
								{
									xMin[yAxis] = Math.Min(xMin[yAxis], minValue);
									xMax[yAxis] = Math.Max(xMax[yAxis], maxValue);
								}
							}
						}
					}
					// An axis with no matching signal keeps the -1..1 defaults and ends up at -1.1
					// to 1.1.
					for (short i = 0; i < 2; i++)
					{
						if (axis[i] != null)
						{
							axis[i].Begin = xMin[i] - 0.05 * (xMax[i] - xMin[i]);
							axis[i].End = xMax[i] + 0.05 * (xMax[i] - xMin[i]);
						}
					}
				}
				ctsChart.Invalidate();
				OnAxisChanged(null);
			}
			else
				ctsChart.ZoomAll();
		}
		
		/// <summary>
		/// The event argument is passed through unchanged; every call in this control passes null.
		/// </summary>
		protected void OnAxisChanged(EventArgs e)
		{
			if (AxisChanged != null)
				AxisChanged(this, e);
		}

		private void ctsChart_RangeChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// This copies the chart as a picture, sized by diagram type. Locus diagrams use 10 by 10
		/// and the others 15 by 7.5, with the height multiplied by the number of enabled diagrams
		/// in the last branch.
		/// </summary>
		private void OnCopyToClipboard(object sender, System.EventArgs e)
		{
			if (zoomedDiagram != -1)
			{
				// determin height of the plot
				ITSDiagram diag1 = ctsChart.Diagram(zoomedDiagram);
				// Here 1 - zoomedDiagram picks the other diagram of a pair (0 gives 1, 1 gives 0),
				// so the chart is assumed to hold two diagrams.
				ITSDiagram diag2 = ctsChart.Diagram((short)(1-zoomedDiagram));
				
				// The other diagram is hidden just for the copy and its previous Enable state is
				// restored afterwards.
				bool original = diag2.Enable;
				diag2.Enable = false;
				if (diag1.Type == (short)VELTETO.CTSChartNDS.TSDiagramTypes.TSDiag_Locus)
					ctsChart.CopyToClipboard(10.0, 10.0);
				else
					ctsChart.CopyToClipboard(15.0, 7.5);
				diag2.Enable = original;
			}
			else
			{
				ITSDiagram diag1 = ctsChart.Diagram((short)0);
				ITSDiagram diag2 = ctsChart.Diagram((short)1);
				// With both diagrams enabled and not locus, the copy is 15 by 15.
				int number = (diag1.Enable ? 1 : 0) + (diag2.Enable ? 1 : 0);
				if (diag1.Type == (short)VELTETO.CTSChartNDS.TSDiagramTypes.TSDiag_Locus &&
					diag2.Type == (short)VELTETO.CTSChartNDS.TSDiagramTypes.TSDiag_Locus)
					ctsChart.CopyToClipboard(10.0, 10*number);
				else
					ctsChart.CopyToClipboard(15.0, 7.5*number);
			}
		}

		private void OnGridCartesian(object sender, System.EventArgs e)
		{
			if (zoomedDiagram >= 0)
			{
				// The menu check is toggled first and then written to both axes, so the two axes
				// end up with the same setting even if they differed before.
				menuItemGridCart.Checked = !menuItemGridCart.Checked;

				ITSDiagram diag = ctsChart.Diagram(zoomedDiagram);
				ITSAxis axis = diag.YAxis();
				ITSAxis axisX = diag.XAxis();

				axis.ShowGridLines = axisX.ShowGridLines = menuItemGridCart.Checked;

				ctsChart.Invalidate();
			}
		}

		private void OnGridPolar(object sender, System.EventArgs e)
		{
			if (zoomedDiagram >= 0)
			{
				menuItemGridPolar.Checked = !menuItemGridPolar.Checked;

				ITSDiagram diag = ctsChart.Diagram(zoomedDiagram);
				ITSAxis axisX = diag.XAxis();

				// The polar grid is stored on the X axis only, which is where OnChartContextMenu
				// reads it from.
				axisX.ShowPolarGrid = menuItemGridPolar.Checked;

				ctsChart.Invalidate();
			}
		}

		private void OnProperties(object sender, System.EventArgs e)
		{
			if (zoomedDiagram >= 0)
			{
				ITSDiagram diag = ctsChart.Diagram(zoomedDiagram);
				ITSAxis axisX = diag.XAxis();
				ITSAxis axis = diag.YAxis();

				bool isLocus = false;
				if (diag.Type == (short)VELTETO.CTSChartNDS.TSDiagramTypes.TSDiag_Locus)
					isLocus = true;

				double xBegin, xEnd;
				// A locus has its own X axis range; other diagrams share the chart-level X range.
				if (isLocus == false)
				{
					xBegin = ctsChart.XBegin;
					xEnd = ctsChart.XEnd;
				}
				else
				{
					xBegin = axisX.Begin;
					xEnd = axisX.End;
				}

				double begin = axis.Begin;
				double end = axis.End;

				// The dialog receives the current X and Y ranges and whether the diagram is a
				// locus.
				formDiagZoom dlg = new formDiagZoom(xBegin, xEnd, begin, end, isLocus);
				dlg.ShowDialog();
			}
		}

		/// <summary>
		/// Toggling a cursor checkbox refreshes the readout, which also switches the chart cursor
		/// on or off.
		/// </summary>
		private void check_Click(object sender, EventArgs e)
		{
			UpdateGrid();			
		}

		private void OnAddComment(object sender, System.EventArgs e)
		{
			// This uses the diagram, signal and position from the last right-button press. Nothing
			// happens when that press missed either a diagram or a signal.
			if (clickDiag >= 0 && clickSig >= 0)
			{
				this.ctsChart.Diagram((short)(clickDiag)).Signals((short)(clickSig)).AddComment(clickX, clickY, "Hallo", 304);
				
			}
		}
		#endregion
		
	}

}
