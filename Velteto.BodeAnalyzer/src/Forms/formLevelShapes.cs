/*
 * Edits a shaped output level (a list of frequency points, each with a delta level added to one
 * reference level) in a grid, and previews the result as a chart trace. The constructor snapshots
 * the selected test's LevelSetup so that Cancel, or closing the form any way other than the OK and
 * Cancel tool strip items, can restore it. Typing in the grid and adding, moving or deleting
 * points on the chart both end in the grid. SyncFormWithLevelObject then writes the grid back into
 * that shared LevelSetup, and AddSignalNew redraws the chart from a temporary copy of the grid.
 * Load must run InitializeRefLevel, InitializeDataGridView and InitChartPanel in that order, and
 * chart events are subscribed only after the chart has been filled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Options;
using Velteto.BodeAnalyzer.Clipboard;
using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Report;
using Velteto.Chart;
using static Velteto.Chart.ChartConstantsEnums;
using Velteto.BodeAnalyzer.BodeCommon.PhaseMargin;
using Velteto.BodeAnalyzer.Properties;
using PerpetuumSoft.Reporting.Components;
using PerpetuumSoft.Reporting.View;
using BodeHelper = Velteto.BodeAnalyzer.BodeHelper;
using LevelList = Velteto.BodeAnalyzer.Device.Setup.LevelList;

namespace Velteto.BodeAnalyzer.Forms
{
	/// <summary>
	/// Summary description for formShapedLevel.
	/// </summary>
	public class formLevelShapes : System.Windows.Forms.Form
	{
		#region GUI Controls

		private System.Windows.Forms.PrintDialog printDialog1;

		private ImageList imageList1;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		private NiceLine niceLine1;
		private TextBox textBoxRefLevel;
		private Label label1;
		private DataGridView dataGridView1;
		private DataGridViewTextBoxColumn ColumnFrequ;
		private DataGridViewTextBoxColumn ColumndBmInput;
		private DataGridViewTextBoxColumn ColumndBmCalculated;
		private DataGridViewImageColumn ColumnAutoChanged;
		private NiceLine niceLine2;
		private Panel panelForChart;
		private ContextMenuStrip contextMenuStripLevelsCell;
		private ToolStripMenuItem toolStripMenuItemFirstOfStep;
		private ToolStripMenuItem toolStripMenuItemSecondOfStep;
		private ToolStripMenuItem toolStripMenuItemDelete;
		#endregion GUI Controls

		/// <summary>
		/// Grid column indexes: frequency, typed delta level, computed output level (read-only) and
		/// the status icon. The frequency cell's Tag also holds the row's step index, a long that
		/// orders two rows sharing one frequency.
		/// </summary>
		private const int mFreqCol = 0;
		private const int mLevelInputCol = 1;
		private const int mLevelCalcCol = 2;
		private const int mLevelImgCol = 3;

		/// <summary>
		/// mfMin/mfMax is the full frequency range and mfLeft/mfRight the measurement range. The
		/// constructor orders each pair, so min &lt;= max even if the caller swaps them.
		/// </summary>
		double mfMin;
		double mfMax;
		double mfLeft;
		double mfRight;
		/// <summary>
		/// Output level limits in dBm: CalcLevel clamps every computed level into this range, and
		/// the reference text box accepts values only within it.
		/// </summary>
		double mdBmMin;
		double mdBmMax;
		
		/// <summary>
		/// The selected test's LevelSetup, edited in place by SyncFormWithLevelObject; the rest of
		/// the application sees every change at once.
		/// </summary>
		LevelSetup mLevelSetup;

		/// <summary>
		/// Row pair found by SetContextForStepOptions for SwapSteps: the clicked row and the other
		/// row with the same frequency; -1 when no pair was found.
		/// </summary>
		int mStepSelRow;
		int mStepCompRow;
		Color mTraceColor = Color.Red;
		/// <summary>
		/// Escape closes the form through CancelButton only while this is false; CellValidating
		/// resets it to false.
		/// </summary>
		bool mValidatingShapes;
		/// <summary>
		/// Set by CellEndEdit and consumed by dataGridView1_Enter, so the Enter that follows an
		/// edit does not jump to the first cell.
		/// </summary>
		bool mEditEnded;
		/// <summary>
		/// Cell text captured in CellValidating before a change: index 0 is the frequency column
		/// and index 1 the delta column. CellValidated writes it back if updating the row throws.
		/// </summary>
		string[] mLevelListUndoValues;
		/// <summary>
		/// Copy of mLevelSetup taken by SaveActualLevelState in the constructor;
		/// UndoChangesInLevelObject restores from it.
		/// </summary>
		LevelSetup mlevelSetupBeforeChanged;

		BodeApplication mBodeApp;
		string mFileName;
		private Panel panel1;
		private PerpetuumSoft.Reporting.Components.ReportManager reportManager1;
		private PerpetuumSoft.Reporting.Components.InlineReportSlot inlineReportSlotLevelShape;
		IContainer components;
		/// <summary>
		/// Chooses the chart's x range: Full uses mfMin..mfMax, Measurement uses mfLeft..mfRight.
		/// It starts as Measurement, matching the radio button checked in the designer.
		/// </summary>
		DrawRange mDrawRange;
		private BindingSource bindingSource1;
		/// <summary>
		/// Cell being edited, set in CellBeginEdit and reset to -1 in CellEndEdit.
		/// </summary>
		int mCurrentRowCellIndex = -1;
		int mCurrentColCellIndex = -1;
		BodeClipboarding mBodeClip;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem fileToolStripMenuItem;
		private ToolStripMenuItem printToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem okToolStripMenuItem;
		private ToolStripMenuItem helpToolStripMenuItem;
		private ToolStripMenuItem contentsToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripMenuItem aboutToolStripMenuItem;
		private NiceLine niceLine3;
		private ToolStrip toolStrip1;
		private ToolStripButton toolStripButtonOk;
		private ToolStripButton toolStripButtonCancel;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripButton toolStripButtonPrint;
		private ToolStripButton toolStripButtonPrintPreview;
		private ToolStripSeparator toolStripSeparator;
		private ToolStripButton helpToolStripButton;
		private ToolStripMenuItem printPreviewToolStripMenuItem;
		private ToolStripMenuItem cancelToolStripMenuItem;
		private ToolStripMenuItem bode100WebsiteToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private Panel panel2;
		private RadioButton radioButtonMeasurementRange;
		private RadioButton radioButtonFullFrequencyRange;
		/// <summary>
		/// Chart sweep type derived from the constructor's SweepMode; any mode other than
		/// logarithmic is drawn linear.
		/// </summary>
		SweepModeLinLog mSweepMode;

		/// <summary>
		/// based on measurement mode
		/// </summary>
		private GChartPanel gChartPanel;

		/// <summary>
		/// Saves the actual level state. Neccessary for the cancel button.
		/// </summary>
		/// <returns>true on success.</returns>
		bool SaveActualLevelState()
		{
			// Builds a new LevelSetup with new Level objects made from each level's values, so
			// later edits to mLevelSetup.Levels do not reach the snapshot.
			mlevelSetupBeforeChanged = new LevelSetup();

			mlevelSetupBeforeChanged.testMe();

			mlevelSetupBeforeChanged.LeveldBm = mLevelSetup.LeveldBm;
			mlevelSetupBeforeChanged.UseShapedLevel = mLevelSetup.UseShapedLevel;
			for (int i = 0; i < mLevelSetup.Levels.Count; i++)
			{
				mlevelSetupBeforeChanged.Levels.Add(new Level(mLevelSetup.Levels[i].Frequency, mLevelSetup.Levels[i].LeveldB, mLevelSetup, mLevelSetup.Levels[i].StepIndex));
			}

			return true;
		}
		/// <summary>
		/// Using the data in the former saved instance of LevelSetup to
		/// undo all changes. Neccessary for the cancel function.
		/// </summary>
		/// <returns>true on sucsess.</returns>
		bool UndoChangesInLevelObject()
		{
			// Restores the reference level and the shaped-level flag, then rebuilds the list from
			// new Level objects. The snapshot is left untouched, so Cancel followed by the closing
			// handler can restore from it a second time.
			mLevelSetup.LeveldBm = mlevelSetupBeforeChanged.LeveldBm;
			mLevelSetup.UseShapedLevel = mlevelSetupBeforeChanged.UseShapedLevel;
			// Clearing first is required; otherwise the restored levels would be appended to the
			// edited ones.
			mLevelSetup.Levels.Clear();
			for (int i = 0; i < mlevelSetupBeforeChanged.Levels.Count; i++)
			{
				mLevelSetup.Levels.Add(new Level(mlevelSetupBeforeChanged.Levels[i].Frequency, mlevelSetupBeforeChanged.Levels[i].LeveldB, mLevelSetup, mlevelSetupBeforeChanged.Levels[i].StepIndex));
			}

			return true;
		}

		/// <summary>
		/// Syncs the data in the form with the LevelSetup object.
		/// </summary>
		/// <returns></returns>
		bool SyncFormWithLevelObject()
		{
			// The reference text is parsed first, and text that cannot be parsed counts as 0 dBm.
			// RecalculateLevels then refreshes every calculated cell and icon for that level
			// before the rows are copied into the shared list.
			mLevelSetup.LeveldBm = LevelSetup.GetRefLevel(textBoxRefLevel.Text) ?? 0;
			// update the calculated levels
			RecalculateLevels(mLevelSetup.LeveldBm);
			string freq;
			string lvl;
			mLevelSetup.Levels.Clear();
			long stepIndex;
			// Rows with an empty frequency, delta or calculated cell are skipped; this always
			// includes the grid's trailing new row.
			for (int i = 0; i < dataGridView1.Rows.Count; i++)
			{
				if (dataGridView1[mLevelInputCol, i].Value != null && dataGridView1[mFreqCol, i].Value != null && dataGridView1[mLevelCalcCol, i].Value != null)
				{
					freq = dataGridView1[mFreqCol, i].Value.ToString();
					lvl = dataGridView1[mLevelInputCol, i].Value.ToString();
					string lvlCalc = dataGridView1[mLevelCalcCol, i].Value.ToString();
					stepIndex = 0;
					if (dataGridView1[mFreqCol, i].Tag != null)
					{
						// The step index stamped into the frequency cell's Tag goes with the
						// level, so two levels at the same frequency keep their order.
						stepIndex = (long)dataGridView1[mFreqCol, i].Tag;
					}
					mLevelSetup.Levels.AddLevel(freq, lvl, mLevelSetup, stepIndex);
				}
			}
			return true;
		}

		public formLevelShapes(double fMin, double fMax, double fLeft, double fRight, double dBmMin, double dBmMax, BodeApplication bodeApp, string fileName
			,
			SweepMode sweepMode
			)
		{
			/*
			 * 
			 * Add labels and chart to be compliant with idea of sweeping tests
			 */
			try
			{
				// Math.Min/Max order each pair, so fMin 1e6 with fMax 10 still gives mfMin 10 and
				// mfMax 1e6.
				mfMin = Math.Min(fMin, fMax);
				mfMax = Math.Max(fMin, fMax);
				mfLeft = Math.Min(fLeft, fRight);
				mfRight = Math.Max(fLeft, fRight);
				mdBmMin = dBmMin;
				mdBmMax = dBmMax;
				mBodeApp = bodeApp;
				mFileName = fileName;
				mDrawRange = DrawRange.Measurement;
				switch (sweepMode)
				{
					case SweepMode.Linear:
						mSweepMode = SweepModeLinLog.Linear;
						break;
					case SweepMode.Logarithmic:
						mSweepMode = SweepModeLinLog.Logarithmic;
						break;
					default:
						mSweepMode = SweepModeLinLog.Linear;
						break;
				}
				// If the selected test is not a BaseTest, the as-cast yields null and the property
				// access throws. The catch below then shows the message instead of opening a
				// working form.
				mLevelSetup = (mBodeApp.Document.SelectedTest as BaseTest).LevelSetup;
				// The snapshot is taken before any control exists, so Cancel returns to the state
				// the form was opened with.
				SaveActualLevelState();

				InitializeComponent();
				InitializeChartPanel();
				dataGridView1.StandardTab = false;
				// Wraps the designer's text box in a DoubleTextBox limited to dBmMin..dBmMax; the
				// handlers below are attached to the wrapping instance.
				textBoxRefLevel = new DoubleTextBox(textBoxRefLevel);
				textBoxRefLevel.TextAlign = HorizontalAlignment.Right;
				(textBoxRefLevel as DoubleTextBox).Initialize(dBmMin, dBmMax, " dBm");
				(textBoxRefLevel as DoubleTextBox).ThrowOnEnterPressed = true;
				(textBoxRefLevel as DoubleTextBox).SelectAllOnEnterPressed = false;
				textBoxRefLevel.Validated += new EventHandler(textBoxRefLevel_Validated);
				textBoxRefLevel.Leave += new EventHandler(textBoxRefLevel_Leave);
				textBoxRefLevel.KeyPress += new KeyPressEventHandler(textBoxRefLevel_KeyPress);
				// BodeClipboarding receives the form's window handle; reading Handle creates the
				// window if it does not exist yet.
				mBodeClip = new BodeClipboarding(Handle);
			}
			catch (Exception ex)
			{
				// Any failure during construction is only reported. The form is still created,
				// possibly without its chart or wrapped text box.
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void InitializeChartPanel()
		{
			// The chart panel is created in code and docked into panelForChart. It must exist
			// before Load calls InitChartPanel.
			this.gChartPanel = new Velteto.Chart.GChartPanel(false,
					1,
					Velteto.Chart.GChartPanel.GChartPanelType.LevelShapes,
					true);
			// Thresholds is assigned again further down with the empty provider t1; the later
			// assignment is the one that stays.
			gChartPanel.Thresholds = new BaseSweepForm.TestChartThresholds(mBodeApp);
			GChartPanel.ThresholdsProvider t1 = new GChartPanel.ThresholdsProvider();
			gChartPanel.GetBaseSweep(0).SetFreqLevelFormatter(Level.GetFrequencyFormatter(),
						Level.GetLevelFormatter());
			gChartPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
			gChartPanel.CursorCalculation = Velteto.Chart.GChartPanel.CursorCalculations.Disabled;
			gChartPanel.CursorTablePosition = LegendLocation.AboveLeft;
			gChartPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			gChartPanel.EnhancedChartOptions = false;
			gChartPanel.GridLineColor = System.Drawing.Color.LightGray;
			gChartPanel.Location = new System.Drawing.Point(0, 0);
			gChartPanel.Name = "gChartPanel";
			gChartPanel.PhaseMargin = PhaseMargin.Off;
			gChartPanel.RenderingEngine = ChartRenderEngine.GDIPlus;
			gChartPanel.ShowCursorGrid = true;
			gChartPanel.ShowCursorTable = false;
			gChartPanel.Size = new Size(439, 258);
			gChartPanel.TabIndex = 12;
			gChartPanel.TabStop = false;
			gChartPanel.Thresholds = t1;
			gChartPanel.TickLineColor = System.Drawing.Color.LightGray;
			gChartPanel.TickTypeDegree = TickTypeDegree.Default;
			gChartPanel.TickTypeRad = TickTypeRad.Default;
			// The chart settings start out spanning the full range mfMin..mfMax.
			gChartPanel.Settings.StartFrequency = mfMin;
			gChartPanel.Settings.StopFrequency = mfMax;
			this.panelForChart.Controls.Add(gChartPanel);
		}
		/// <summary>
		/// this method should be called when opening any measurement test, to display it's data as relevant its type.
		/// </summary>
		public void InitChartPanel()
		{
			// configure general features
			BaseSweep chartSweep = gChartPanel.GetBaseSweep(0);
			// Level's formatters are used for chart labels, so chart values read the same way as
			// the grid text.
			chartSweep.SetFreqLevelFormatter(Level.GetFrequencyFormatter(), Level.GetLevelFormatter());
			gChartPanel.GridLineColor = BodeHelper.GridLineColor;
			gChartPanel.TickLineColor = BodeHelper.GridLineColor;

			// Cursors, the cursor grid and the legend are turned off; this chart only shows and
			// edits the level points.
			gChartPanel.ShowCursorGrid = false;
			chartSweep.ShowChartLegend = false;
			chartSweep.ShowDataCursor(0, false);

			System.Windows.Forms.ContextMenu c = (gChartPanel.GetBaseSweep(0) as Velteto.Chart.ChartSweep).ContextMenu;
			// Menu items are hidden by matching their localized captions, so the match depends on
			// LocalizedStrings holding the captions the chart menu uses.
			foreach (MenuItem mi in c.MenuItems)
			{
				if (mi.Text.Contains(LocalizedStrings.menuItemCursor1))
				{
					mi.Visible = false;
				}
				if (mi.Text.Contains(LocalizedStrings.menuItemCursor2))
				{
					mi.Visible = false;
				}
				if (mi.Text.Contains(LocalizedStrings.menuItemCopyData))
				{
					mi.Visible = false;
				}
				if (mi.Text.Contains(LocalizedStrings.menuItemAddAnnotation))
				{
					mi.Visible = false;
				}
				if (mi.Text.Contains(LocalizedStrings.menuItemDeleteAnnotation))
				{
					mi.Visible = false;
				}
			}
			ContextMenu cm = (gChartPanel.GetBaseSweep(0) as Velteto.Chart.ChartSweep).ContextMenu;
			// Old data is cleared before the ranges and settings are applied; AddSignalNew
			// supplies the real points later.
			chartSweep.ResetData();
			string freqLabelUnit = "Hz";
			string freqLabel = "f";
			string levLabelUnit = "dBm";
			double chartXStart = mfMin;
			double chartXEnd = mfMax;
			double displayXStart = mfMin;
			double displayXEnd = mfMax;
			double levStart = mdBmMin;
			double levEnd = mdBmMax;
			string levLabel = "";
			// frequency settings
			chartSweep.Labels.Update(
				freqLabelUnit,
				freqLabel,
				levLabelUnit,
				levLabel);
			// Two NaN frequencies give the chart valid settings before any level points have been
			// loaded.
			SetupChartSettings(new double[2] { double.NaN, double.NaN });
			SetupChartTracesSettings();

			//init range with limits
			SetXYRange(new RangeMinMax(chartXStart, displayXStart, chartXEnd, displayXEnd), new RangeMinMax(levStart - .3, levStart - .3, levEnd + .3, levEnd + .3));
			// The inner frame marks the measurement range and the allowed output level range
			// inside the wider chart.
			SetXYRangeInnerFrame(new RangeMinMax(mfLeft, mfLeft, mfRight, mfRight), new RangeMinMax(mdBmMin, mdBmMin, mdBmMax, mdBmMax));
			gChartPanel.InitChart();
			chartSweep.AllowGraphicalInteraction = AllowGraphicalInteraction.All;

			//Subscribe to datapoint events after the chart is filled from existing datapoints, and never unsubscribe until this point. 
			SubscribeEvents();
		}
		private void SubscribeEvents()
		{
			// Handlers are removed before they are added, so a repeated call does not attach them
			// twice.
			gChartPanel.GetBaseSweep(0).DataPointAdded -= OnShapedLevelAdded;
			gChartPanel.GetBaseSweep(0).DataPointDeleted -= OnShapedLevelDeleted;
			gChartPanel.GetBaseSweep(0).DataPointMoved -= OnShapedLevelMoved;
			dataGridView1.Enter -= dataGridView1_Enter;

			//Subscribe & initialize
			gChartPanel.GetBaseSweep(0).DataPointAdded += OnShapedLevelAdded;
			gChartPanel.GetBaseSweep(0).DataPointDeleted += OnShapedLevelDeleted;
			gChartPanel.GetBaseSweep(0).DataPointMoved += OnShapedLevelMoved;
			gChartPanel.GetBaseSweep(0).DataPointSelected += OnShapedLevelSelected;
			dataGridView1.Enter += dataGridView1_Enter;
		}

		void dataGridView1_Enter(object sender, EventArgs e)
		{
			// Entering the grid always starts at the first cell. Rows[0] exists because the grid
			// keeps a trailing new row. Mono raises Enter again when an edit begins and its
			// editing control takes the focus, and once more when the edit has ended (after
			// CellEndEdit, before a new row takes what was typed into it); that edit stays in its
			// own cell.
			if (!dataGridView1.IsCurrentCellInEditMode && !mEditEnded)
				dataGridView1.CurrentCell = dataGridView1.Rows[0].Cells[0];
			// The flag set by CellEndEdit is consumed here; the next plain Enter moves to the
			// first cell again.
			mEditEnded = false;
		}

		void OnShapedLevelSelected(double freq, double lev)
		{
			// Count - 1 skips the trailing new row. A match needs both the formatted frequency and
			// the formatted output level to equal the chart point.
			for (int i = 0; i < dataGridView1.Rows.Count - 1; i++)
			{
				DataGridViewRow row = dataGridView1.Rows[i];
				if (row.Cells[0].Value.ToString() == Level.GetFormattedFrequncy(freq)
					&& row.Cells[2].Value.ToString() == Level.GetFormattedCalcLevel(lev))
				{
					// The current cell ends on the row's delta column, which is the value the user
					// edits.
					dataGridView1.CurrentCell = row.Cells[0];
					dataGridView1.CurrentCell = row.Cells[1];
					break;
				}
			}
		}
		void OnShapedLevelAdded(double freq, double lev, System.Drawing.Point cursor)
		{
			// Clicks outside the plot rectangle add nothing.
			if (!gChartPanel.GetBaseSweep(0).GetRectGraph().Contains(cursor))
			{
				return;
			}
			// The chart gives an absolute output level; the grid stores the delta from the
			// reference level. For example, a click at -10 dBm with a -20 dBm reference stores a
			// delta of 10.
			double olivLev = LevelSetup.GetRefLevel(textBoxRefLevel.Text) ?? 0;
			// Cloning row 0 gives the new row the grid's cell types; its values are set right
			// after.
			DataGridViewRow row = dataGridView1.Rows[0].Clone() as DataGridViewRow;
			row.Cells[0].Value = freq;
			row.Cells[1].Value = lev - olivLev;

			// Adding the row raises RowsAdded, which stamps the current ticks into the frequency
			// Tag as its step index.
			dataGridView1.Rows.Add(row);
			// The calculated level, formatted delta, icon and clamped, formatted frequency are
			// filled in before the row is read back below.
			SetCalcLevelColumn(mLevelCalcCol, row.Index, lev - olivLev);
			SetLevelColumn(mLevelInputCol, row.Index);
			SetImageColumn(mLevelImgCol, row.Index, lev - olivLev);
			SetFrequencyColumn(mFreqCol, row.Index);
			dataGridView1.CurrentCell = row.Cells[0];
			// If the grid refuses to change the current cell, the exception is ignored so the
			// point is still drawn and stored.
			try
			{
				dataGridView1.CurrentCell = row.Cells[1];
			}
			catch (Exception)
			{

			}
			// The chart is redrawn from the grid. The new point is then selected using the values
			// parsed back from the stored cells, which may be clamped.
			AddSignalNew(0);
			gChartPanel.GetBaseSweep(0).SetSelectedDataPoint(
				Level.GetFrequncy(dataGridView1.Rows[row.Index].Cells[mFreqCol].Value.ToString()).Value,
				Level.GetCalcLevel(dataGridView1.Rows[row.Index].Cells[mLevelCalcCol].Value.ToString()).Value
				);
			SyncFormWithLevelObject();
		}
		void OnShapedLevelMoved(double[] freq, double[] lev)
		{
			// freq[0] is the point's old frequency; freq[1] and lev[1] are its new position. Only
			// the first row whose frequency matches the old one is changed.
			double olivLev = LevelSetup.GetRefLevel(textBoxRefLevel.Text) ?? 0;
			for (int i = 0; i < dataGridView1.Rows.Count - 1; i++)
			{
				DataGridViewRow row = dataGridView1.Rows[i];
				if (row.Cells[0].Value.ToString() == Level.GetFormattedFrequncy(freq[0]))
				{
					// The delta is the new absolute level minus the reference, as in
					// OnShapedLevelAdded. The cells are then reformatted, recalculated and
					// clamped.
					row.Cells[0].Value = freq[1];
					row.Cells[1].Value = lev[1] - olivLev;
					SetLevelColumn(mLevelInputCol, row.Index);
					SetImageColumn(mLevelImgCol, row.Index, lev[1] - olivLev);
					SetCalcLevelColumn(mLevelCalcCol, row.Index, lev[1] - olivLev);
					SetFrequencyColumn(mFreqCol, row.Index);
					dataGridView1.CurrentCell = row.Cells[0];
					try
					{
						dataGridView1.CurrentCell = row.Cells[1];
					}
					catch (Exception)
					{

					}
					break;
				}
			}
			// Refresh repaints the changed cells before the levels are synced.
			dataGridView1.Refresh();
			SyncFormWithLevelObject();
		}
		void OnShapedLevelDeleted(double freq, double lev)
		{
			// The row is found by comparing formatted frequency and output level with the deleted
			// point, skipping the new row.
			for (int i = 0; i < dataGridView1.Rows.Count - 1; i++)
			{
				DataGridViewRow row = dataGridView1.Rows[i];
				if (row.Cells[0].Value.ToString() == Level.GetFormattedFrequncy(freq) && row.Cells[2].Value.ToString() == Level.GetFormattedCalcLevel(lev))
				{
					// RemoveAt raises RowsRemoved, whose handler already redraws and syncs; the
					// sync below runs again after it.
					dataGridView1.Rows.RemoveAt(i);
					break;
				}
			}
			SyncFormWithLevelObject();
		}

		/// <summary>
		/// Called when we need to set X and Y range in GChartPanel
		/// </summary>
		/// <param name="xRange"></param>
		/// <param name="yRange"></param>
		private void SetXYRange(RangeMinMax xRange, RangeMinMax yRange)
		{
			double xRangeMin = xRange.Min;
			double xRangeMax = xRange.Max;
			double xRangeBegin = xRange.Begin;
			double xRangeEnd = xRange.End;

			// A Begin of 0 counts as unset. Begin and End are clamped into Min..Max, so Min 10,
			// Max 1e6 and Begin 0 give Begin 10.
			if (xRange.Begin == 0 || xRange.Begin < xRangeMin)
			{
				xRange.Begin = xRangeMin;
			}

			if (xRange.End == 0 || xRange.End > xRangeMax)
			{
				xRange.End = xRangeMax;
			}

			// common zooming state
			bool zoomState = gChartPanel.CalculateSweepXZoomingState(xRange);

			// Apply zooming state if it's changed
			gChartPanel.SetChartZoomingStateX(0, zoomState, BodeChartTypes.SweepFrequency);
			// Apply new ranges
			gChartPanel.SetXYRange(xRange, yRange, 0, BodeChartTypes.SweepFrequency);
		}

		public void SetXYRangeInnerFrame(RangeMinMax xRange, RangeMinMax yRange)
		{
			gChartPanel.SetXYRangeInnerFrame(0, xRange, yRange);
		}

		public BodeApplication Application
		{
			get
			{
				return mBodeApp;
			}
		}

		public ChartRenderEngine RenderingEngine
		{
			get { return gChartPanel.RenderingEngine; }
			set { gChartPanel.RenderingEngine = value; }
		}

		void OnChartRangeChanged(object sender, ChartRangeChangedEventArgs e)
		{
			//// X boundaries
			RangeMinMax xRange = new RangeMinMax();

			double min;
			double max;
			// The limits follow the selected draw range, so zooming never leaves the current
			// range.
			if (mDrawRange == DrawRange.Full)
			{
				min = this.mfMin;
				max = this.mfMax;
			}
			else
			{
				min = mfLeft;
				max = mfRight;
			}
			// Sometimes sender is equal 2 and X, Y == null,
			// therefore, sometimes X or Y == null, and it's necessary to use last X or(and) Y;
			if (e.X == null)
			{
				xRange.Begin = min;
				xRange.End = max;
				xRange.Min = min;
				xRange.Max = max;

			}
			else
			{
				xRange = new RangeMinMax(min, e.X.Begin, max, e.X.End);
			}

			// Zooming state
			if (xRange.Begin != mfMin || xRange.End != mfMax)
			{
				gChartPanel.SetChartZoomingStateX(0, true, BodeChartTypes.SweepFrequency);
			}
			else
			{
				gChartPanel.SetChartZoomingStateX(0, false, BodeChartTypes.SweepFrequency);
			}

			RangeMinMax yRange;
			if (e.Y == null)
			{
				// The y range is padded by 1 dB on each side here, while InitChartPanel uses 0.3
				// dB.
				yRange = new RangeMinMax(mdBmMin - 1, mdBmMin - 1, mdBmMax + 1, mdBmMax + 1);
			}
			else
			{
				yRange = new RangeMinMax(mdBmMin - 1, e.Y.Begin, mdBmMax + 1, e.Y.End);
			}
			SetXYRange(xRange, yRange);
			// The view range is updated before a redraw of sweep 0 is requested.
			gChartPanel.GetBaseSweep(0).UpdateViewRange();
			gChartPanel.ChartUpdater.RequestUpdate(0, true);
		}

		private void SetupChartSettings(double[] frequArr)
		{
			SweepSettings sweepSettings = new SweepSettings(gChartPanel);

			// Chart type determination
			sweepSettings.SweepMode = mSweepMode;

			// Frequencies
			sweepSettings.StartFrequency = mfMin;
			sweepSettings.StopFrequency = mfMax;
			// The frequency count always equals the array length; InitChartPanel passes two NaN
			// entries and AddSignalNew passes the real level frequencies.
			sweepSettings.FrequencyCount = frequArr.Length;
			sweepSettings.Frequencies = frequArr;
			sweepSettings.selectedTraces = SelectedTraces.Trace1;
			sweepSettings.DiagramCount = 1;

			// The panel is updated only when the settings differ from the current ones.
			if (!gChartPanel.Settings.Equals(sweepSettings))
			{
				gChartPanel.UpdateSettings(sweepSettings);
			}
		}
		private void SetupChartTracesSettings()
		{
			bool traceEnabled = true;
			MeasurementMode measurementMode = MeasurementMode.Gain;
			DisplayMode displayMode = DisplayMode.Data;
			FormatMode formatMode = FormatMode.Real;
			// A clone is edited so the comparison below still sees the unchanged original.
			SweepTraceSettings traceSettings = gChartPanel.GetTraceSettings(1).Clone() as SweepTraceSettings;
			traceSettings.Measurement = measurementMode;
			traceSettings.StyleHandler.TraceStyle.Color = mTraceColor;
			traceSettings.Display = displayMode;
			traceSettings.Format = formatMode;
			traceSettings.TraceIsEnabled = traceEnabled;
			if (!gChartPanel.GetTraceSettings(1).Equals(traceSettings))
			{
				gChartPanel.UpdateTraceSettings(traceSettings, 0);
			}

			// Each handler is removed before it is added, so repeated calls keep exactly one
			// subscription.
			gChartPanel.GetBaseSweep(0).OnChartRangeChangedEvent -= OnChartRangeChanged;
			gChartPanel.GetBaseSweep(0).OnChartRangeChangedEvent += OnChartRangeChanged;

			gChartPanel.GetBaseSweep(0).OnCopyToClipboardAdvancedSweepEvent -= sweepChart_OnCopyToClipboardAdvancedSweepEvent;
			gChartPanel.GetBaseSweep(0).OnCopyToClipboardAdvancedSweepEvent += sweepChart_OnCopyToClipboardAdvancedSweepEvent;
			gChartPanel.GetBaseSweep(0).CopyDataToClipboard -= sweepChart_CopyDataToClipboard;
			gChartPanel.GetBaseSweep(0).CopyDataToClipboard += sweepChart_CopyDataToClipboard;
		}
		protected void sweepChart_CopyDataToClipboard(object sender, EventArgs e)
		{
			// Chart data is copied as tab-separated text.
			BodeClipboardData.CopyDataToClipboard(sender as Velteto.Chart.IChart, null, "\t");
		}

		private void textBoxRefLevel_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter in an editable reference box applies the level and redraws immediately,
			// without waiting for the box to lose focus.
			if ((!(textBoxRefLevel as DoubleTextBox).ReadOnly)
				&& (e.KeyChar == '\r'))
			{
				UpdateRefLevel();
				LoadChartSignals2();
			}
		}
		private void dataGridView1_CellLeave(object sender, DataGridViewCellEventArgs e)
		{
			int colIndex = e.ColumnIndex;
			int rowIndex = e.RowIndex;
		}

		#region Form Methods

		private void EnableFormCancelButton(bool enable)
		{
			// While a cell fails validation CancelButton is cleared, so Escape cannot close the
			// form through it.
			if (enable)
			{
				this.CancelButton = this.buttonCancel;
			}
			else
			{
				this.CancelButton = null;
			}
		}

		private void dataGridView1_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			// The column is taken from DisplayIndex, which equals the column index while the
			// columns keep their designer order.
			int col = e.Column.DisplayIndex;
			string aStr = string.Empty;
			string bStr = string.Empty;
			double aNum = 0;
			double bNum = 0;
			long aStep = 0;
			long bStep = 0;
			DataGridView dgv = (DataGridView)sender;
			// The icon column sorts by the icon number stored in each cell's Tag ("1" green, "2"
			// red), not by the image.
			if (col == mLevelImgCol)
			{
				aStr = dgv[col, e.RowIndex1].Tag == null ? string.Empty : dgv[col, e.RowIndex1].Tag.ToString();
				bStr = dgv[col, e.RowIndex2].Tag == null ? string.Empty : dgv[col, e.RowIndex2].Tag.ToString();
			}
			else
			{
				aStr = dgv[col, e.RowIndex1].Value == null ? string.Empty : dgv[col, e.RowIndex1].Value.ToString();
				bStr = dgv[col, e.RowIndex2].Value == null ? string.Empty : dgv[col, e.RowIndex2].Value.ToString();
			}

			if (col == mFreqCol)
			{
				if (dgv[col, e.RowIndex1].Tag != null)
				{
					aStep = (long)dgv[col, e.RowIndex1].Tag;
				}
				if (dgv[col, e.RowIndex2].Tag != null)
				{
					bStep = (long)dgv[col, e.RowIndex2].Tag;
				}
				// Empty or unparsable cells become double.MinValue, so they sort first in
				// ascending order.
				aNum = Level.GetFrequncy(aStr) ?? double.MinValue;
				bNum = Level.GetFrequncy(bStr) ?? double.MinValue;
			}
			if (col == mLevelInputCol || col == mLevelCalcCol)
			{
				aNum = Level.GetLevel(aStr) ?? double.MinValue;
				bNum = Level.GetLevel(bStr) ?? double.MinValue;
			}
			if (col == mLevelImgCol)
			{
				if (!double.TryParse(aStr, out aNum))
				{
					aNum = double.MinValue;
				}
				if (!double.TryParse(bStr, out bNum))
				{
					bNum = double.MinValue;
				}
			}
			if (string.IsNullOrEmpty(aStr))
			{
				aNum = double.MinValue;
			}
			if (string.IsNullOrEmpty(bStr))
			{
				bNum = double.MinValue;
			}
			e.SortResult = aNum.CompareTo(bNum);
			// Equal values fall back to the step index. Only the frequency column reads one,
			// because aStep and bStep stay 0 for the other columns. For example, two 1 kHz rows
			// with tags 300 and 500 sort 300 first.
			if (e.SortResult == 0)
			{
				e.SortResult = aStep.CompareTo(bStep);
			}


			// Handled tells the grid to use SortResult instead of its own text comparison.
			e.Handled = true;
		}
		#region Initialize of the 'Datagrid'
		private void InitializeRefLevel()
		{
			// The text box shows the stored reference level in the LevelSetup's own format.
			textBoxRefLevel.Text = LevelSetup.GetFormattedRefLevel(mLevelSetup.LeveldBm);
		}

		private void InitializeDataGridViewImages()
		{
			// we always want the last row to be empty
			for (int i = 0; i < dataGridView1.Rows.Count - 1; i++)
			{
				// Grid row i matches mLevelSetup.Levels[i] here only because
				// InitializeDataGridView calls this before it sorts the grid.
				SetCellImage(dataGridView1[mLevelImgCol, i], CalcLevelIcon(mLevelSetup.Levels[i].LeveldB, mLevelSetup.LeveldBm));
			}
		}
		private void InitializeDataGridView()
		{

			// Mono raises RowsRemoved for Clear (.NET does not), and its handler would rebuild the
			// stored levels from the still empty grid.
			dataGridView1.RowsRemoved -= dataGridView1_RowsRemoved;
			dataGridView1.Rows.Clear();
			dataGridView1.RowsRemoved += dataGridView1_RowsRemoved;
			// Each Rows.Add raises RowsAdded, which stamps the current ticks into the frequency
			// Tag. The stored step index then overwrites that value.
			for (int i = 0; i < mLevelSetup.Levels.Count; i++)
			{
				string[] str = mLevelSetup.Levels.GetLevelStringRepresentation(i);
				dataGridView1.Rows.Add(str);
				dataGridView1[mFreqCol, i].Tag = mLevelSetup.Levels.GetStepIndex(i);
			}
			InitializeDataGridViewImages();
			dataGridView1.VirtualMode = false;
			// Rows are sorted by frequency, and rows with equal frequency by step index, through
			// dataGridView1_SortCompare.
			dataGridView1.Sort(dataGridView1.Columns[mFreqCol], System.ComponentModel.ListSortDirection.Ascending);
		}
		#endregion 'Datagrid'
		/// <summary>
		/// Calculates wether the level +reflevel is on valid dB
		/// </summary>
		/// <param name="level"></param>
		/// <param name="refLevel"></param>
		/// <returns>1 if valid</returns>
		private int CalcLevelIcon(double level, double refLevel)
		{
			// Icon 1 (green) when clamping leaves level + refLevel unchanged, 2 (red) when it was
			// clamped. For example, with a 0 dBm maximum, a -5 dBm reference and a delta of 8 the
			// sum is 3, which clamps to 0, so the icon is 2.
			if ((level + refLevel) == CalcLevel(level, refLevel))
			{
				return 1;
			}
			return 2;
		}
		private void SetCellImage(DataGridViewCell dgvCell, int levelIcon)
		{
			// The icon number is also stored as text in Tag, which is what SortCompare reads for
			// this column.
			dgvCell.Value = imageList1.Images[levelIcon];
			dgvCell.Tag = levelIcon.ToString();
			string str = string.Empty;
			switch (levelIcon)
			{
				case 1:
					str = BodeAnalyzer.Properties.Resources.ShapedLevelMessageGreen;
					break;
				case 2:
					str = BodeAnalyzer.Properties.Resources.ShapedLevelMessageRed;
					break;
				default:
					str = string.Empty;
					break;
			}
			dgvCell.ToolTipText = str;
		}
		private double CalcLevel(double level, double refLevel)
		{
			// Clamps the absolute output level into mdBmMin..mdBmMax. With limits -30..0, a -10
			// dBm reference and a delta of -25 give -35, which becomes -30.
			double olivLev = level + refLevel;
			if (olivLev > mdBmMax)
			{
				olivLev = mdBmMax;
			}
			if (olivLev < mdBmMin)
			{
				olivLev = mdBmMin;
			}
			return olivLev;

		}
		private double CalcFrequency(double freq)
		{
			// Clamps a frequency into mfMin..mfMax; CheckCellFrequncy and SetFrequencyColumn rely
			// on it.
			if (freq > mfMax)
			{
				return mfMax;
			}
			if (freq < mfMin)
			{
				return mfMin;
			}
			return freq;
		}
		private void RecalculateLevels(double refLevel)
		{
			DataGridViewRowCollection c = dataGridView1.Rows;
			// All rows are visited, but the new row has no delta and is skipped.
			foreach (DataGridViewRow row in c)
			{
				string str = "";
				if (row.Cells[mLevelInputCol].Value != null)
				{
					// An unparsable delta gives an empty string here, so double.Parse throws
					// FormatException. UpdateRefLevel catches it and undoes the text box.
					str = Level.GetLevel(row.Cells[mLevelInputCol].Value.ToString()).ToString();
					row.Cells[mLevelCalcCol].Value = Level.GetFormattedCalcLevel(CalcLevel(double.Parse(str), refLevel));
					SetCellImage(row.Cells[mLevelImgCol], CalcLevelIcon(double.Parse(str), refLevel));
				}
			}
		}
		#endregion Form Methods

		private void formLevelShapes_Load(object sender, System.EventArgs e)
		{
			// When the report slot finishes rendering, the result opens in a modal preview window.
			inlineReportSlotLevelShape.RenderCompleted += new EventHandler(reportSlot_RenderCompleted);

			try
			{
				// The grid is filled before the chart because AddSignalNew builds the chart from
				// the grid.
				InitializeRefLevel();
				InitializeDataGridView();
				InitChartPanel();
				// This draws the level points for the initial draw range.
				performActionsOnFrequencyRangeChanged(mDrawRange);

			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void SetChartDisplayRange()
		{
		}
		private double calcChartBegin()
		{
			if (mLevelSetup.Levels != null && mLevelSetup.Levels.Count > 0)
			{
				// The shared level list is sorted in place by frequency as a side effect.
				mLevelSetup.Levels.Sort(LevelList.LevelComparer.SortingFields.Frequency, LevelList.LevelComparer.SortAscDesc.Asc);
				double diffStart = Math.Abs(mLevelSetup.Levels[0].Frequency - mfMin);
				double diffEnd = Math.Abs(mLevelSetup.Levels[mLevelSetup.Levels.Count - 1].Frequency - mfMax);
				// smallDiff is the smaller of the two gaps to the range ends, or the other gap
				// when the smaller one is 0.
				double smallDiff = (Math.Min(diffStart, diffEnd) != 0) ? Math.Min(diffStart, diffEnd) : (diffStart != 0) ? diffStart : diffEnd;
				double calcChartBegin = mLevelSetup.Levels[0].Frequency;
				if (diffStart > 0)
				{
					// The start moves left by 10% of smallDiff. With range 10..1000 and levels
					// 100..900 the gaps are 90 and 100, so smallDiff is 90 and the start is 100 -
					// 9 = 91, which is never below mfMin.
					calcChartBegin -= smallDiff * 10 / 100;
				}
				return Math.Max(mfMin, calcChartBegin);
			}
			return mfMin;
		}
		private double calcChartEnd()
		{
			if (mLevelSetup.Levels != null && mLevelSetup.Levels.Count > 0)
			{
				mLevelSetup.Levels.Sort(LevelList.LevelComparer.SortingFields.Frequency, LevelList.LevelComparer.SortAscDesc.Asc);
				double diffStart = Math.Abs(mLevelSetup.Levels[0].Frequency - mfMin);
				double diffEnd = Math.Abs(mLevelSetup.Levels[mLevelSetup.Levels.Count - 1].Frequency - mfMax);
				double smallDiff = (Math.Min(diffStart, diffEnd) != 0) ? Math.Min(diffStart, diffEnd) : (diffStart != 0) ? diffStart : diffEnd;
				double calcChartEnd = mLevelSetup.Levels[mLevelSetup.Levels.Count - 1].Frequency;
				if (diffEnd > 0)
				{
					// Using the same numbers, the end is 900 + 9 = 909, never above mfMax.
					calcChartEnd += smallDiff * 10 / 100;
				}
				return Math.Min(mfMax, calcChartEnd);
			}
			return mfMax;
		}
		private void AddSignalNew(int signalID)
		{
			// The chart is built from a temporary LevelSetup filled from the grid, so drawing
			// never changes mLevelSetup.
			List<double> frequArr = new List<double>();
			List<double> amplArr = new List<double>();
			double drawFullRange1 = 0;

			double drawFullRange2 = 0;

			// The x range follows the draw range radio buttons.
			if (mDrawRange == DrawRange.Full)
			{
				drawFullRange1 = mfMin;
				drawFullRange2 = mfMax;
			}
			else
			{
				drawFullRange1 = mfLeft;
				drawFullRange2 = mfRight;
			}
			LevelSetup tmpLevelSetup = new LevelSetup();
			loadDataFromForm(tmpLevelSetup);

			tmpLevelSetup.UseShapedLevel = true;
			if (tmpLevelSetup.Levels.Count == 0)
			{
				// With no levels the chart data is cleared; two flat points may still be added
				// below.
				gChartPanel.GetBaseSweep(0).ResetData(true);
			}

			RangeMinMax xRange = new RangeMinMax();
			RangeMinMax yRange = new RangeMinMax();
			// The current y range is kept and only the x range is replaced.
			yRange = gChartPanel.GetYRange(0, BodeChartTypes.SweepFrequency);
			xRange = gChartPanel.GetXRange(0, BodeChartTypes.SweepFrequency);

			// Set selected Options to internal X and Y range
			xRange.Begin = drawFullRange1;
			xRange.End = drawFullRange2;
			xRange.Min = drawFullRange1;
			xRange.Max = drawFullRange2;

			gChartPanel.SetXYRange(xRange, yRange, 0, BodeChartTypes.SweepFrequency);
			SetXYRangeInnerFrame(xRange, new RangeMinMax(mdBmMin, mdBmMin, mdBmMax, mdBmMax));

			// Levels at the range ends are looked up before the sort below.
			Level[] lvls = tmpLevelSetup.Levels.FindLevel(mfMin);
			Level[] lvlss = tmpLevelSetup.Levels.FindLevel(mfMax);
			tmpLevelSetup.Levels.Sort(LevelList.LevelComparer.SortingFields.Frequency, LevelList.LevelComparer.SortAscDesc.Asc);
			if (tmpLevelSetup.Levels.Count > 0)
			{
				// A point at the fixed negative frequency, carrying the first level's delta and
				// step index 0, is placed first so the trace runs flat to the left edge. It is
				// inserted unless FindLevel's first hit already lies at or below that frequency.
				if (lvls == null || lvls.GetLength(0) == 0 || lvls[0].Frequency > -1073741824d)
				{
					tmpLevelSetup.Levels.Insert(0, new Level(-1073741824d, tmpLevelSetup.Levels[0].LeveldB, tmpLevelSetup, 0));
				}
				// Likewise a point 30e6 above mfMax carrying the last level's delta is appended,
				// so the trace runs flat past the right edge.
				if (lvlss == null || lvlss.GetLength(0) == 0 || lvlss[0].Frequency < (mfMax + 30e6))
				{
					tmpLevelSetup.Levels.Insert(tmpLevelSetup.Levels.Count, new Level(mfMax + 30e6, tmpLevelSetup.Levels[tmpLevelSetup.Levels.Count - 1].LeveldB, tmpLevelSetup, DateTime.Now.Ticks));
				}
			}
			else
			{
				// With an empty list, two flat points at 0 are drawn only when the chart already
				// holds signals.
				if (gChartPanel.ChartMapper.Signals.Count != 0)
				{
					tmpLevelSetup.Levels.Add(new Level(-1073741824d, 0, tmpLevelSetup));
					tmpLevelSetup.Levels.Add(new Level(mfMax + 30e6, 0, tmpLevelSetup));
				}
			}
			// absData has one row per level with three columns: frequency, absolute output level
			// in dBm and the row index.
			int[] pntrCntr = new int[2] { tmpLevelSetup.Levels.Count, 3 };
			Array absData = Array.CreateInstance(typeof(double), pntrCntr);
			double[] settingFreqs = new double[tmpLevelSetup.Levels.Count];
			for (int i = 0; i < tmpLevelSetup.Levels.Count; i++)
			{
				absData.SetValue(tmpLevelSetup.Levels[i].Frequency, i, 0);
				absData.SetValue(tmpLevelSetup.Levels[i].CalcLeveldBm, i, 1);
				absData.SetValue((double)i, i, 2);

				settingFreqs[i] = tmpLevelSetup.Levels[i].Frequency;
			}

			// setup chart settings
			SetupChartSettings(settingFreqs);
			gChartPanel.InitChart();
			BaseSweep _bs = gChartPanel.GetBaseSweep(0);
			_bs.UpdateValue(0, absData);
		}
		private void LoadChartSignals2()
		{
			AddSignalNew(0);
		}
		private void UpdateRefLevel()
		{
			try
			{
				// Parses, recalculates every row, then rewrites the text in canonical format;
				// unparsable text counts as 0.
				double refLevel = LevelSetup.GetRefLevel(textBoxRefLevel.Text) ?? 0;
				RecalculateLevels(refLevel);
				textBoxRefLevel.Text = LevelSetup.GetFormattedRefLevel(refLevel);
			}
			catch (FormatException)
			{
				// A FormatException from RecalculateLevels restores the previous text.
				textBoxRefLevel.Undo();
			}
		}
		private void textBoxRefLevel_Leave(object sender, System.EventArgs e)
		{
			UpdateRefLevel();
			LoadChartSignals2();
		}
		private void dataGridView1_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			// A 1x1 bitmap fills the icon cell until SetCellImage sets the real icon.
			dataGridView1[mLevelImgCol, e.RowIndex].Value = new Bitmap(1, 1);
			// The current ticks become the row's step index, so a row added later gets a larger
			// index and sorts after an earlier row with the same frequency.
			dataGridView1[mFreqCol, e.RowIndex].Tag = DateTime.Now.Ticks;
		}

		private void dataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			// A row removal re-enables OK and full chart interaction, which a failed frequency
			// check may have disabled.
			if (!this.toolStripButtonOk.Enabled)
			{
				toolStripButtonOk.Enabled = true;
				gChartPanel.GetBaseSweep(0).AllowGraphicalInteraction = AllowGraphicalInteraction.All;
			}

			UpdateRefLevel();
			LoadChartSignals2();
			// Syncing is skipped when no rows at all are left.
			if (dataGridView1.Rows.Count != 0)
			{
				SyncFormWithLevelObject();
			}
		}

		/// <summary>
		/// Fills the given LevelSetup object with all levels in the datagridview.
		/// </summary>
		private void loadDataFromForm(LevelSetup ls)
		{
			// Rows with an empty frequency, delta or calculated cell are left out, and each level
			// keeps its step index from the frequency Tag.
			ls.LeveldBm = Level.GetLevel(textBoxRefLevel.Text) ?? 0;

			ls.Levels.Clear();
			for (int i = 0; i < dataGridView1.Rows.Count; i++)
			{
				/*
				 * In order to be compliant level setup xml, the three values should be always a Valid value. otherwise
				 * we get out of array bounderis exception, since no arary is built with less than three values
				 *  
				 */
				if (dataGridView1[mLevelInputCol, i].Value != null && dataGridView1[mFreqCol, i].Value != null && dataGridView1[mLevelCalcCol, i].Value != null)
				{
					string freq = dataGridView1[mFreqCol, i].Value.ToString();
					string lvl = dataGridView1[mLevelInputCol, i].Value.ToString();
					string lvlCalc = dataGridView1[mLevelCalcCol, i].Value.ToString();
					long stepIndex = 0;
					if (dataGridView1[mFreqCol, i].Tag != null)
					{
						stepIndex = (long)dataGridView1[mFreqCol, i].Tag;
					}
					ls.Levels.AddLevel(freq, lvl, ls, stepIndex);
				}
			}
			// LeveldBm ends as the reference text parsed by Level.GetCalcLevel, or 0 when that
			// returns null.
			ls.LeveldBm = 0;
			double? c = Level.GetCalcLevel(textBoxRefLevel.Text);
			if (c != null)
			{
				ls.LeveldBm = (Level.GetCalcLevel(textBoxRefLevel.Text)) ?? 0;
			}
		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// Close raises FormClosing, which decides whether the snapshot is restored.
			Close();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// The snapshot is restored before closing; the closing handler may restore it once
			// more.
			UndoChangesInLevelObject();
			Close();
		}
		private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			// Mono keeps an emptied cell as "" where .NET stores null, which is what the code
			// below takes for an empty cell.
			if (string.Empty.Equals(dataGridView1[e.ColumnIndex, e.RowIndex].Value))
				dataGridView1[e.ColumnIndex, e.RowIndex].Value = null;
			// Mono also raises CellValidated before it stores the typed value (.NET after), so a
			// typed delta is formatted here as CellValidated formats it on .NET; RecalculateLevels
			// below can't read a text with no number in it.
			if (e.ColumnIndex == mLevelInputCol)
				SetLevelColumn(e.ColumnIndex, e.RowIndex);
			// The same for a typed frequency, and the preview is redrawn with the stored value.
			UpdateDataGridRow(e.ColumnIndex, e.RowIndex);
			//Any error message should be destroyed after the everytime the user end editing a cell
			//so that an error msg disapers if correction is made and no exist if the value stayed wrong
			dataGridView1.Rows[e.RowIndex].ErrorText = string.Empty;
			if (e.ColumnIndex == mFreqCol)
			{
				SetChartDisplayRange();
			}
			// After the cell has been normalized, the grid is written back to the shared levels.
			SyncFormWithLevelObject();
			mCurrentRowCellIndex = -1;
			mCurrentColCellIndex = -1;
			// Tells dataGridView1_Enter that the next Enter follows an edit.
			mEditEnded = true;
			// The chart selects the point belonging to the edited row once both of its values are
			// present.
			if (dataGridView1.Rows[e.RowIndex].Cells[0].Value != null && dataGridView1.Rows[e.RowIndex].Cells[2].Value != null)
			{
				gChartPanel.GetBaseSweep(0).SetSelectedDataPoint(Level.GetFrequncy(dataGridView1.Rows[e.RowIndex].Cells[0].Value.ToString()).Value,
					Level.GetCalcLevel(dataGridView1.Rows[e.RowIndex].Cells[2].Value.ToString()).Value);
			}
		}
		private void CheckCellLevel(DataGridViewCellValidatingEventArgs newValue)
		{


		}

		private void CheckCellFrequncy(string formattedValue, int rowIndex)
		{
			try
			{
				string err = string.Empty;
			}
			catch (Exception)
			{
				throw;
			}
		}
		private void CheckCellFrequncy(DataGridViewCellValidatingEventArgs newValue)
		{
			string err = string.Empty;
			try
			{
				// An empty frequency passes; the new row and cleared cells are allowed.
				if (!string.IsNullOrEmpty(newValue.FormattedValue.ToString().Trim()))
				{
					// A negative result is reported as a negative frequency error.
					double freq = Level.GetFrequncy(newValue.FormattedValue.ToString(), 0);
					int cnt = 1;
					if (freq >= 0)//if this test is passed then it is a number, and it could also convert to double
					{
						// The clamped value is compared, so typing 5 Hz with mfMin 10 counts
						// against rows already at 10 Hz.
						double formattedFreq = CalcFrequency(freq);
						for (int i = 0; i < dataGridView1.Rows.Count; i++)
						{
							if (i != newValue.RowIndex)
							{
								if (dataGridView1.Rows[i].Cells[mFreqCol].Value != null)
								{
									double freqToCheck = Level.GetFrequncy(dataGridView1.Rows[i].Cells[mFreqCol].Value.ToString(), 0);
									if (freqToCheck > 0)
									{
										if (formattedFreq == freqToCheck)
										{
											dataGridView1.Rows[i].ErrorText = "";
											// cnt starts at 1 for the edited cell, so a third row
											// with the same frequency gives cnt 3 and an error: at
											// most two rows may share a frequency (a step). The
											// message says whether the value was typed as is or
											// clamped to the minimum or maximum.
											cnt++;
											if (cnt > 2)
											{

												if (freq == formattedFreq)
												{
													err = BodeAnalyzer.Properties.Resources.ErrorProviderNotMoreThanTwoFreq;
												}
												else if (freq < formattedFreq)
												{
													err = BodeAnalyzer.Properties.Resources.ErrorProviderNotMoreThanTwoFreqCannotSetToMin;
												}
												else
												{
													err = BodeAnalyzer.Properties.Resources.ErrorProviderNotMoreThanTwoFreqCannotSetToMax;
												}
											}
										}
									}
								}
							}
						}
					}
					else
					{
						err = BodeAnalyzer.Properties.Resources.ErrorProviderNoNegativeFreq;
					}
				}
				if (!string.IsNullOrEmpty(err))
				{
					// The error keeps the cell in validation, disables OK and, unless the cell is
					// being edited, limits the chart to moving points.
					dataGridView1.Rows[newValue.RowIndex].ErrorText = err;
					newValue.Cancel = true;
					toolStripButtonOk.Enabled = false;
					if (!dataGridView1.Rows[newValue.RowIndex].Cells[newValue.ColumnIndex].IsInEditMode)
					{
						gChartPanel.GetBaseSweep(0).AllowGraphicalInteraction = AllowGraphicalInteraction.Move;
					}
				}
				else
				{
					// A passing value clears the row error and restores OK and full chart
					// interaction.
					newValue.Cancel = false;
					dataGridView1.Rows[newValue.RowIndex].ErrorText = "";
					toolStripButtonOk.Enabled = true;
					gChartPanel.GetBaseSweep(0).AllowGraphicalInteraction = AllowGraphicalInteraction.All;
				}
			}
			catch (Exception ex)
			{
				// An exception is shown as the row error but does not cancel validation.
				dataGridView1.Rows[newValue.RowIndex].ErrorText = ex.Message;
				newValue.Cancel = false;
			}
		}

		private void dataGridView1_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if (mLevelListUndoValues == null)
			{
				// Math.Max(0, 1) + 1 gives an array of length 2, one entry each for the frequency
				// and delta columns.
				mLevelListUndoValues = new string[Math.Max(0, 1) + 1];
			}
			// The current value is recorded before any check, so CellValidated can put it back.
			string oldValue = (dataGridView1[e.ColumnIndex, e.RowIndex].Value == null) ? string.Empty : dataGridView1[e.ColumnIndex, e.RowIndex].Value.ToString();
			mValidatingShapes = false;
			try
			{
				if (e.ColumnIndex == mLevelInputCol)
				{
					mLevelListUndoValues[1] = oldValue;
				}
				if (e.ColumnIndex == mFreqCol)
				{
					mLevelListUndoValues[0] = oldValue;
				}
				// no need to check calced value because, it's read only anyway
				// or it's check will cause an exception!
				//
				if (e.ColumnIndex == mFreqCol)
				{
					// Only the frequency column is checked; the calculated column is read-only.
					CheckCellFrequncy(e);
				}
				if (e.ColumnIndex == mLevelInputCol)
				{
					CheckCellLevel(e);
				}
				// A cancelled validation removes CancelButton until a cell validates.
				EnableFormCancelButton(!e.Cancel);
			}
			catch (FormatException)
			{
				// do nothing
			}
			catch 
			{
				throw;
			}
		}
		/// <summary>
		/// Set the frequency in the 'DataGridView' to a possible and existing value
		/// </summary>
		private double SetFrequencyColumn(DataGridViewCellEventArgs newValue)
		{
			return SetFrequencyColumn(newValue.ColumnIndex, newValue.RowIndex);
		}
		/// <summary>
		/// Set the frequency in the 'DataGridView' to a possible and existing value
		/// </summary>
		private double SetFrequencyColumn(int colIndex, int rowIndex)
		{
			// An empty cell stays empty and returns 0; otherwise the value is clamped into
			// mfMin..mfMax and rewritten in canonical format.
			string oldValue = dataGridView1[mFreqCol, rowIndex].Value == null ? string.Empty : dataGridView1[colIndex, rowIndex].Value.ToString();
			//Do not trim for a zero string, the grid's validation system treats " " if a null value
			double newLevel = Level.GetFrequncy(oldValue, 0);
			if (!string.IsNullOrEmpty(oldValue))
			{
				newLevel = (CalcFrequency(newLevel));
				dataGridView1[mFreqCol, rowIndex].Value = Level.GetFormattedFrequncy(newLevel);
			}
			return newLevel;
		}
		/// <summary>
		/// Sets the level in the 'level' column to a valid value.
		/// </summary>
		private double SetLevelColumn(DataGridViewCellEventArgs newValue)
		{
			return SetLevelColumn(newValue.ColumnIndex, newValue.RowIndex);
		}
		/// <summary>
		/// Sets the level in the 'level' column to a valid value.
		/// </summary>
		private double SetLevelColumn(int colIndex, int rowIndex)
		{
			// An empty cell stays empty and returns 0; otherwise the delta is rewritten in
			// canonical format and returned.
			string oldValue = dataGridView1[mLevelInputCol, rowIndex].Value == null ? string.Empty : dataGridView1[colIndex, rowIndex].Value.ToString();
			//Do not trim for a zero string, the grid's validation system treats " " if a null value
			double newLevel = Level.GetLevel(oldValue, 0);
			//if the text is empty, then we receive 0 in 'newLevel' and the text remains ""
			if (!string.IsNullOrEmpty(oldValue))
			{
				dataGridView1[mLevelInputCol, rowIndex].Value = Level.GetFormattedLevel(newLevel);
			}
			return newLevel;
		}
		/// <summary>
		/// Sets the calculatedLevel in the 'calc-level' column
		/// </summary>
		private double SetCalcLevelColumn(DataGridViewCellEventArgs newValue, double newLevel)
		{
			return SetCalcLevelColumn(newValue.ColumnIndex, newValue.RowIndex, newLevel);
		}

		private bool IsDataGridRowLevelColumnEmpty(int rowIndex)
		{
			// A delta cell counts as empty when it is null or holds "".
			if ((dataGridView1[mLevelInputCol, rowIndex].Value != null) && !(dataGridView1[mLevelInputCol, rowIndex].Value.ToString() == string.Empty))
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Sets the calculatedLevel in the 'calc-level' column
		/// </summary>
		private double SetCalcLevelColumn(int colIndex, int rowIndex, double newLevel)
		{
			// With an empty delta, 0 is returned and the calculated cell is left as is. Otherwise
			// it shows the delta plus the reference, clamped by CalcLevel.
			double newCalcLevel = 0;
			if (!IsDataGridRowLevelColumnEmpty(rowIndex))
			{
				double refLevel = LevelSetup.GetRefLevel(textBoxRefLevel.Text, 0);
				newCalcLevel = CalcLevel(newLevel, refLevel);
				dataGridView1[mLevelCalcCol, rowIndex].Value = Level.GetFormattedCalcLevel(newCalcLevel);
			}
			return newCalcLevel;
		}
		/// <summary>
		/// Sets the correct images into the image column
		/// </summary>
		/// <param name="newValue"></param>
		/// <param name="newLevel"></param>
		/// <returns></returns>
		private int SetImageColumn(DataGridViewCellEventArgs newValue, double newLevel)
		{
			return SetImageColumn(newValue.ColumnIndex, newValue.RowIndex, newLevel);
		}
		/// <summary>
		/// Sets the correct images into the image column
		/// </summary>
		/// <param name="colIndex"></param>
		/// <param name="rowIndex"></param>
		/// <param name="newLevel"></param>
		/// <returns></returns>
		private int SetImageColumn(int colIndex, int rowIndex, double newLevel)
		{
			// Returns 0 and leaves the icon cell untouched when there is no delta; otherwise
			// returns and shows icon 1 or 2.
			if (IsDataGridRowLevelColumnEmpty(rowIndex))
			{
				return 0;
			}
			double refLevel = LevelSetup.GetRefLevel(textBoxRefLevel.Text, 0);
			int levelIcon = (CalcLevelIcon(newLevel, refLevel));
			SetCellImage(dataGridView1[mLevelImgCol, rowIndex], levelIcon);
			return levelIcon;
		}
		private void UpdateDataGridRow(int colIndex, int rowIndex)
		{
			double newLevel = 0;

			// A frequency edit only clamps and reformats. A level edit reformats the delta and
			// refreshes the calculated cell and icon. The chart is redrawn in either case.
			if (colIndex == mFreqCol)
			{
				SetFrequencyColumn(colIndex, rowIndex);
			}
			if (colIndex == mLevelCalcCol || colIndex == mLevelInputCol)
			{
				newLevel = SetLevelColumn(colIndex, rowIndex);
				SetCalcLevelColumn(colIndex, rowIndex, newLevel);
				SetImageColumn(colIndex, rowIndex, newLevel);
			}

			LoadChartSignals2();
		}
		private void dataGridView1_CellValidated(object sender, DataGridViewCellEventArgs e)
		{
			int colIndex = e.ColumnIndex;
			int rowIndex = e.RowIndex;
			DataGridView dgv = (DataGridView)sender;
			// Header cells, with negative indexes, are ignored.
			if (colIndex < 0 && rowIndex < 0)
			{
				return;
			}
			// Only cells still in edit mode are updated, so a cell that is merely left unchanged
			// is not rewritten.
			if (!dgv[colIndex, rowIndex].IsInEditMode)
			{
				return;
			}
			try
			{
				UpdateDataGridRow(colIndex, rowIndex);
				EnableFormCancelButton(true);
			}
			catch (Exception)
			{
				// If updating throws, the frequency or delta cell gets its value from before the
				// edit and any other cell is cleared.
				if (e.ColumnIndex < mLevelListUndoValues.GetLength(0))
				{
					dataGridView1[e.ColumnIndex, e.RowIndex].Value = mLevelListUndoValues[e.ColumnIndex];
				}
				else
				{
					dataGridView1[e.ColumnIndex, e.RowIndex].Value = null;
				}
			}
		}
		private void DisableContextMenuStripLevelItems()
		{
			// All items are hidden first, so each menu shows only the one item chosen for the
			// click.
			foreach (ToolStripItem item in this.contextMenuStripLevelsCell.Items)
			{
				item.Visible = false;
			}
		}
		private void EnableLevelContext(int itemIndex, MouseEventArgs mousePos)
		{
			DisableContextMenuStripLevelItems();
			// The item index follows the designer order: 0 Set as First, 1 Set as Second, 2
			// Delete.
			contextMenuStripLevelsCell.Items[itemIndex].Visible = true;
			contextMenuStripLevelsCell.Show(dataGridView1, mousePos.X, mousePos.Y);
		}
		private void EnableLevelContextSteps(StepSetAs setAs, MouseEventArgs mousePos)
		{
			EnableLevelContext((int)setAs, mousePos);
		}

		private enum StepSetAs
		{
			/// <summary>
			/// The values equal the context menu item indexes they select.
			/// </summary>
			First = 0,
			Second = 1,
		}
		private enum DrawRange { Measurement, Full }
		private void EnableLevelContextDelete(MouseEventArgs mousePos)
		{
			EnableLevelContext(2, mousePos);
		}
		private bool isOneRowSelected(out int selectedRow)
		{
			// Returns true only when exactly one cell is selected; a second selected cell returns
			// false at once.
			int selRow = -1;
			if (dataGridView1.SelectedCells.Count > 0)
			{
				for (int i = 0; i < dataGridView1.SelectedCells.Count; i++)
				{
					if (selRow < 0)
					{
						selRow = dataGridView1.SelectedCells[0].RowIndex;
					}
					else
					{
						selectedRow = selRow;
						return false;
					}
				}
				if (selRow < 0)
				{
					selectedRow = selRow;
					return false;
				}
			}
			else
			{
				selectedRow = selRow;
				return false;
			}
			selectedRow = selRow;
			return true;
		}

		private void ChangeStepPoints()
		{
			// Both menu items swap the same pair; the chart is then redrawn with the new order.
			SwapSteps();
			LoadChartSignals2();
		}
		private void toolStripMenuItemFirstOfStep_Click(object sender, EventArgs e)
		{
			ChangeStepPoints();
		}
		private void toolStripMenuItemSecondOfStep_Click(object sender, EventArgs e)
		{
			ChangeStepPoints();
		}
		private void SwapSteps()
		{
			// Swapping the two step indexes reverses which row of the pair counts as first. The
			// sync then stores the new indexes in the shared levels.
			if (mStepCompRow >= 0 && mStepSelRow >= 0)
			{
				long aStep = dataGridView1[mFreqCol, mStepSelRow].Tag == null ? (long)0 : (long)dataGridView1[mFreqCol, mStepSelRow].Tag;
				long bStep = dataGridView1[mFreqCol, mStepCompRow].Tag == null ? (long)0 : (long)dataGridView1[mFreqCol, mStepCompRow].Tag;
				dataGridView1[mFreqCol, mStepSelRow].Tag = bStep;
				dataGridView1[mFreqCol, mStepCompRow].Tag = aStep;
				SyncFormWithLevelObject();
			}
		}

		private void dataGridView1_KeyPress(object sender, KeyPressEventArgs e)
		{

			// Escape clicks the CancelButton while one is set, which restores the snapshot and
			// closes the form.
			const char cESC = (char)27;
			//// exit form by Esc key
			if (e.KeyChar == cESC && !mValidatingShapes)
			{
				if (CancelButton != null)
				{
					CancelButton.PerformClick();
				}
			}
		}
		private void dataGridView1_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			// Mono shows what was typed into the new row only once its edit has ended and the
			// current cell goes on to the next new row (.NET adds that row as the typing begins),
			// so the row above is updated here as CellValidated updates it on .NET.
			if (e.RowIndex > 0 && e.RowIndex == dataGridView1.NewRowIndex)
			{
				UpdateDataGridRow(mFreqCol, e.RowIndex - 1);
				UpdateDataGridRow(mLevelInputCol, e.RowIndex - 1);
			}
			// Entering a row with both frequency and output level selects its point on the chart.
			if (dataGridView1.Rows[e.RowIndex].Cells[0].Value != null && dataGridView1.Rows[e.RowIndex].Cells[2].Value != null)
			{
				double frq = (double)Level.GetFrequncy(dataGridView1.Rows[e.RowIndex].Cells[0].Value.ToString());
				double lvl = (double)Level.GetCalcLevel(dataGridView1.Rows[e.RowIndex].Cells[2].Value.ToString());
				gChartPanel.GetBaseSweep(0).SetSelectedDataPoint(frq, lvl);
			}
		}
		private bool DataGridViewRowsSelected()
		{
			// True when any selected row other than the new row exists.
			bool flag = false;
			if (dataGridView1.SelectedRows.Count > 0)
			{
				foreach (DataGridViewRow row in dataGridView1.SelectedRows)
				{
					if (!row.IsNewRow)
					{
						flag = true;
						break;
					}
				}
			}
			return flag;
		}

		private void SetContextForStepOptions(int selColIndex, int selRowIndex, MouseEventArgs mousePos)
		{
			// A step menu appears only for a selected frequency cell that is not being edited.
			if (selColIndex<0
				||selRowIndex<0)
			{
				return;
			}
			if (!dataGridView1[selColIndex, selRowIndex].Selected)
			{
				return;
			}
			if (selColIndex != mFreqCol)
			{
				return;
			}
			if (dataGridView1.Rows[selRowIndex].Cells[selColIndex].IsInEditMode)
			{
				return;
			}
			// The pair is reset so SwapSteps does nothing unless a pair is found below.
			mStepCompRow = -1;
			mStepSelRow = -1;
			int selectedRow = 0;
			if (isOneRowSelected(out selectedRow))
			{
				if (dataGridView1[mFreqCol, selectedRow].Value != null)
				{
					/*
					 * start with the given row and switch through all others to find a possible step also needed values by both rows
					 * - The value of the cell FreqCol is bigger than zero
					 * - Since there can be more and less than 3 fields, there has to be a tag file assigned to the freq-cell
					 */
					double mainFreqValue = Level.GetFrequncy(dataGridView1[mFreqCol, selectedRow].Value.ToString(), 0);
					long mainStepIndex = 0;
					if (dataGridView1[mFreqCol, selectedRow].Tag != null)
					{
						mainStepIndex = (long)dataGridView1[mFreqCol, selectedRow].Tag;
					}
					double otherFreqValue = 0;
					// Only positive frequencies are paired; the first other row with an equal
					// frequency is used.
					if (mainFreqValue > 0)
					{
						for (int i = 0; i < dataGridView1.Rows.Count; i++)
						{
							if (!i.Equals(selectedRow))
							{
								if (dataGridView1[mFreqCol, i].Value != null)
								{
									otherFreqValue = Level.GetFrequncy(dataGridView1[mFreqCol, i].Value.ToString(), 0);
									if (otherFreqValue > 0)
									{
										if (otherFreqValue.Equals(mainFreqValue))
										{
											long otherStepIndex = 0;
											if (dataGridView1[mFreqCol, i].Tag != null)
											{
												otherStepIndex = (long)dataGridView1[mFreqCol, i].Tag;
											}
											// If the other row has the larger step index, the
											// clicked row is first and "Set as Second" is offered;
											// if smaller, "Set as First". With equal indexes no
											// menu is shown, though the pair is still stored.
											if (otherStepIndex>mainStepIndex)
											{
												EnableLevelContextSteps(StepSetAs.Second, mousePos);
											}
											else if (otherStepIndex < mainStepIndex)
											{
												EnableLevelContextSteps(StepSetAs.First, mousePos);
											}
											//Store the structure to find both elements quickly on a outerfunction (just a utility for quickstart)
											mStepSelRow = selectedRow;
											mStepCompRow = i;
											return;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		private void dataGridView1_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				DataGridView.HitTestInfo hitTest = dataGridView1.HitTest(e.X, e.Y);
				// A right click on a row header with real rows selected shows only Delete.
				if (hitTest.Type == DataGridViewHitTestType.RowHeader && DataGridViewRowsSelected())
				{
					EnableLevelContextDelete(e);
					return;
				}
				if (hitTest.Type == DataGridViewHitTestType.Cell)
				{
					int selRowIndex = hitTest.RowIndex;
					int selColIndex = hitTest.ColumnIndex;
					if (selRowIndex >= 0 && selColIndex >= 0)
					{
						SetContextForStepOptions(selColIndex, selRowIndex, e);
					}
				}
			}

		}
		private void sweepChart_OnCopyToClipboardAdvancedSweepEvent(object sender, EventArgs e)
		{
			try
			{
				// The clipboard helper is set up for an advanced copy before the report data is
				// loaded.
				mBodeClip.AdvancedClipping = true;
				mBodeClip.IsGainMode = false;
				mBodeClip.IsReflectionMode = false;
				mBodeClip.MeasurementType = MeasurementType.SingleFrequency;
				BaseSweep bs = sender as BaseSweep;
				int traceIndex = bs.IsTraceNumber;
				if (Application != null)
				{
					ReportData reportData = new ReportData(false);
					// Report data for the selected test provides the level shape data that is
					// copied along with the chart image.
					reportData.CollectData(Application, Application.Document.SelectedTestIdx);
					this.gChartPanel.ChartMapper.NumberOfWorkingAxis(traceIndex - 1);
					mBodeClip.LoadDataSources(reportData.LevelShapeData, null);
					BaseSweep bs2 = sender as BaseSweep;
					mBodeClip.Copy(bs2, bs2.ChartSize.Width, bs2.ChartSize.Height);
				}
			}
			catch (Exception ex)
			{
				// Copy failures are shown, not thrown.
				MessageBox.Show(ex.Message, BodeAnalyzer.Properties.Resources.MsgBoxCaptionBodeClipboarding, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			int currentRow = dataGridView1.SelectedRows.Count;
			// Each removed row raises RowsRemoved, which redraws and syncs; the new row cannot be
			// removed and is skipped.
			if (dataGridView1.SelectedRows != null && dataGridView1.SelectedRows.Count > 0)
			{
				foreach (DataGridViewRow row in dataGridView1.SelectedRows)
				{
					if (!row.IsNewRow)
					{
						dataGridView1.Rows.Remove(row);
					}
				}
				SyncFormWithLevelObject();
			}
		}
		private void dataGridView1_RowErrorTextNeeded(object sender, DataGridViewRowErrorTextNeededEventArgs e)
		{
			// The row's error text is shown in a message box.
			MessageBox.Show(e.ErrorText);
		}

		private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
		{
			// The grid's designer-assigned menu is cleared on every mouse press, so it never opens
			// by itself; MouseUp shows items by hand.
			dataGridView1.ContextMenuStrip = null;
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}
		private void ShowHelp()
		{
			Help.ShowHelp(this, BodeHelp.HelpPath, HelpNavigator.TableOfContents);
		}

		private void formLevelShapes_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			ShowHelp();
		}
		private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
		{
			PrintForm(BodeAnalyzer.Report.formReportTest.PrintingType.PrinterPreview);
		}
		void reportSlot_RenderCompleted(object sender, EventArgs e)
		{
			IReportSource report = sender as IReportSource;
			//open report viewer
			using (PreviewForm viewer = new PreviewForm(report))
			{
				viewer.WindowState = FormWindowState.Normal;
				viewer.ShowDialog(this);
			}
		}
		private bool ActualizeDataBeforePrinting()
		{
			// Printing is refused while a cell is being edited, because its value is not yet in
			// the grid.
			if (dataGridView1.IsCurrentCellInEditMode)
			{
				MessageBox.Show(BodeAnalyzer.Properties.Resources.MsgBoxShapedLevelNoPrintingBecauseListviewInEditMode, BodeAnalyzer.Properties.Resources.MsgBoxCaptionShapedLevel, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			// The reference level and grid are applied to the shared levels before the report
			// reads them.
			this.UpdateRefLevel();
			this.SyncFormWithLevelObject();
			return true;
		}
		private void printToolStripButton_Click(object sender, System.EventArgs e)
		{
			PrintForm(BodeAnalyzer.Report.formReportTest.PrintingType.PrintDialog);
		}
		private void PrintForm(BodeAnalyzer.Report.formReportTest.PrintingType pType)
		{
			try
			{
				if (ActualizeDataBeforePrinting())
				{
					// The chart is copied to the clipboard at 100 times its on-screen size in each
					// dimension and pasted into a RichTextBox, whose RTF goes into the report
					// data.
					Size chartSize = this.gChartPanel.GetBaseSweep(0).ChartSize;
					Int32 width = chartSize.Width * 100;
					Int32 height = this.gChartPanel.GetBaseSweep(0).ChartSize.Height * 100;
					this.gChartPanel.GetBaseSweep(0).Copy2Clipboard(width, height);
					System.Windows.Forms.RichTextBox ribbonBoxForChart = new RichTextBox();
					ribbonBoxForChart.Paste();

					ReportData reportData = new ReportData(false);
					reportData.CollectData(mBodeApp, mBodeApp.Document.SelectedTestIdx);
					reportData.FileName = mFileName;
					reportData.LevelShapeData.Chart = ribbonBoxForChart.Rtf;


					// Show followed by Hide creates the report form's window before the report is
					// prepared.
					formReportTest f = new formReportTest(pType);
					f.Show();
					f.Hide();

					f.PrepareShapedLevelReport(mBodeApp.Document.SelectedTest.MeasType, reportData);
				}
			}
			catch
			{
				throw;
			}
		}

		private void textBoxRefLevel_Validated(object sender, EventArgs e)
		{
			// Leaving the reference box with a valid value writes it and the grid to the shared
			// levels.
			SyncFormWithLevelObject();

		}

		private void dataGridView1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			mCurrentRowCellIndex = e.RowIndex;
			mCurrentColCellIndex = e.ColumnIndex;
			// While a cell is edited the chart takes no mouse input, so chart changes cannot mix
			// with the open edit.
			gChartPanel.GetBaseSweep(0).AllowGraphicalInteraction = AllowGraphicalInteraction.None;
		}

		private void toolStripButtonOk_Click(object sender, EventArgs e)
		{
			// Mono deselects a clicked tool strip button before its Click (.NET keeps it selected
			// under the mouse), and FormClosing takes an unselected OK for the 'X' button.
			toolStripButtonOk.Select();
			Close();
		}

		private void toolStripButtonCancel_Click(object sender, EventArgs e)
		{
			// Restores the snapshot, then closes; the Cancel button's Selected state makes the
			// closing handler restore it again.
			UndoChangesInLevelObject();
			Close();
		}

		private void printDefaultToolStripButton_Click(object sender, EventArgs e)
		{
			// PrintForm checks the edit state again before printing to the default printer.
			if (ActualizeDataBeforePrinting())
				PrintForm(BodeAnalyzer.Report.formReportTest.PrintingType.Print);
		}

		private void bode100WebsiteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			BodeWebSite.Show();
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AboutFormNew af = new AboutFormNew();
			// The about window is shown modeless with this form as its owner.
			af.Show(this);
		}

		private void formLevelShapes_FormClosing(object sender, FormClosingEventArgs e)
		{
			//undo all changes if the form was closed using the 'X' button
			if (!(
					toolStripButtonOk.Selected
					|| okToolStripMenuItem.Pressed
					|| toolStripButtonCancel.Selected
					|| cancelToolStripMenuItem.Pressed
				))
			{
				// The snapshot is restored unless an OK or Cancel tool strip button is Selected or
				// one of their menu items is Pressed. Any other close, including the 'X' button
				// and the plain OK button, undoes every change.
				UndoChangesInLevelObject();
			}
		}

		private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}
		private void OnFrequencyRangeChanged(object sender, EventArgs e)
		{
			// Both radio buttons share this Click handler, and only the checked one acts. A name
			// containing "Full" selects the full range, and anything else the measurement range.
			if ((sender as RadioButton).Checked)
			{
				DrawRange rangeID = DrawRange.Measurement;
				if (((sender as RadioButton).Name).Contains(DrawRange.Full.ToString())) rangeID = DrawRange.Full;
				mDrawRange = rangeID;
				this.performActionsOnFrequencyRangeChanged(rangeID);
			}
		}
		private void performActionsOnFrequencyRangeChanged(DrawRange drawRange)
		{
			// The redraw reads mDrawRange, which the caller has already set.
			LoadChartSignals2();
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components holds the image list, context menu, report manager, report slot and
			// binding source created with it.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Initializes the form's components
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formLevelShapes));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.textBoxRefLevel = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.ColumnFrequ = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumndBmInput = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumndBmCalculated = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnAutoChanged = new System.Windows.Forms.DataGridViewImageColumn();
			this.contextMenuStripLevelsCell = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItemFirstOfStep = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemSecondOfStep = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.panelForChart = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.reportManager1 = new PerpetuumSoft.Reporting.Components.ReportManager(this.components);
			this.inlineReportSlotLevelShape = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.okToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cancelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.bode100WebsiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonOk = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonCancel = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonPrint = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonPrintPreview = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.helpToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.radioButtonMeasurementRange = new System.Windows.Forms.RadioButton();
			this.radioButtonFullFrequencyRange = new System.Windows.Forms.RadioButton();
			this.panel2 = new System.Windows.Forms.Panel();
			this.niceLine2 = new Velteto.BodeAnalyzer.Controls.NiceLine();
			this.niceLine1 = new Velteto.BodeAnalyzer.Controls.NiceLine();
			this.niceLine3 = new Velteto.BodeAnalyzer.Controls.NiceLine();
			this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.contextMenuStripLevelsCell.SuspendLayout();
			this.panel1.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
			this.SuspendLayout();
			// 
			// printDialog1
			// 
			this.printDialog1.UseEXDialog = true;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			// The image list stream is not in the tree: a strip of three blank placeholders stands in.
			if (this.imageList1.Images.Count == 0) this.imageList1.Images.AddStrip(new System.Drawing.Bitmap(48, 16));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "greenIndication16d.png");
			this.imageList1.Images.SetKeyName(2, "redIndication16d.png");
			// 
			// buttonOk
			// 
			this.buttonOk.Location = new System.Drawing.Point(382, 2);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(23, 23);
			this.buttonOk.TabIndex = 5;
			this.buttonOk.Text = "&OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(411, 2);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(23, 23);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(440, 2);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(23, 23);
			this.buttonHelp.TabIndex = 7;
			this.buttonHelp.Text = "&Help...";
			this.buttonHelp.UseVisualStyleBackColor = true;
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// textBoxRefLevel
			// 
			this.textBoxRefLevel.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxRefLevel.Location = new System.Drawing.Point(89, 1);
			this.textBoxRefLevel.Name = "textBoxRefLevel";
			this.textBoxRefLevel.Size = new System.Drawing.Size(117, 20);
			this.textBoxRefLevel.TabIndex = 0;
			this.textBoxRefLevel.Text = "0 dBm";
			this.textBoxRefLevel.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxRefLevel.Leave += new System.EventHandler(this.textBoxRefLevel_Leave);
			this.textBoxRefLevel.Validated += new System.EventHandler(this.textBoxRefLevel_Validated);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(-3, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(86, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "Reference Level";
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowDrop = true;
			this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnFrequ,
            this.ColumndBmInput,
            this.ColumndBmCalculated,
            this.ColumnAutoChanged});
			this.dataGridView1.ContextMenuStrip = this.contextMenuStripLevelsCell;
			this.dataGridView1.Location = new System.Drawing.Point(0, 27);
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.RowHeadersWidth = 50;
			this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dataGridView1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.dataGridView1.Size = new System.Drawing.Size(546, 163);
			this.dataGridView1.TabIndex = 1;
			this.dataGridView1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView1_CellBeginEdit);
			this.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
			this.dataGridView1.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEnter);
			this.dataGridView1.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellLeave);
			this.dataGridView1.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValidated);
			this.dataGridView1.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridView1_CellValidating);
			this.dataGridView1.RowErrorTextNeeded += new System.Windows.Forms.DataGridViewRowErrorTextNeededEventHandler(this.dataGridView1_RowErrorTextNeeded);
			this.dataGridView1.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGridView1_RowsAdded);
			this.dataGridView1.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dataGridView1_RowsRemoved);
			this.dataGridView1.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.dataGridView1_SortCompare);
			this.dataGridView1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dataGridView1_KeyPress);
			this.dataGridView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseDown);
			this.dataGridView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseUp);
			// 
			// ColumnFrequ
			// 
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.ColumnFrequ.DefaultCellStyle = dataGridViewCellStyle1;
			this.ColumnFrequ.FillWeight = 122.5042F;
			this.ColumnFrequ.HeaderText = "Frequency";
			this.ColumnFrequ.Name = "ColumnFrequ";
			this.ColumnFrequ.ToolTipText = "Frequency";
			// 
			// ColumndBmInput
			// 
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.ColumndBmInput.DefaultCellStyle = dataGridViewCellStyle2;
			this.ColumndBmInput.FillWeight = 122.5042F;
			this.ColumndBmInput.HeaderText = "Delta Level";
			this.ColumndBmInput.Name = "ColumndBmInput";
			this.ColumndBmInput.ToolTipText = "Delta Level";
			// 
			// ColumndBmCalculated
			// 
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle3.BackColor = System.Drawing.Color.WhiteSmoke;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.InactiveCaption;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.ControlText;
			this.ColumndBmCalculated.DefaultCellStyle = dataGridViewCellStyle3;
			this.ColumndBmCalculated.FillWeight = 122.5042F;
			this.ColumndBmCalculated.HeaderText = "Output Level";
			this.ColumndBmCalculated.Name = "ColumndBmCalculated";
			this.ColumndBmCalculated.ReadOnly = true;
			this.ColumndBmCalculated.ToolTipText = "Output Level";
			// 
			// ColumnAutoChanged
			// 
			this.ColumnAutoChanged.FillWeight = 16F;
			this.ColumnAutoChanged.HeaderText = "";
			this.ColumnAutoChanged.MinimumWidth = 16;
			this.ColumnAutoChanged.Name = "ColumnAutoChanged";
			this.ColumnAutoChanged.ReadOnly = true;
			this.ColumnAutoChanged.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.ColumnAutoChanged.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.ColumnAutoChanged.ToolTipText = "Output Level in defined range";
			// 
			// contextMenuStripLevelsCell
			// 
			this.contextMenuStripLevelsCell.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemFirstOfStep,
            this.toolStripMenuItemSecondOfStep,
            this.toolStripMenuItemDelete});
			this.contextMenuStripLevelsCell.Name = "contextMenuStripLevels";
			this.contextMenuStripLevelsCell.Size = new System.Drawing.Size(147, 70);
			// 
			// toolStripMenuItemFirstOfStep
			// 
			this.toolStripMenuItemFirstOfStep.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItemFirstOfStep.Image")));
			this.toolStripMenuItemFirstOfStep.Name = "toolStripMenuItemFirstOfStep";
			this.toolStripMenuItemFirstOfStep.Size = new System.Drawing.Size(146, 22);
			this.toolStripMenuItemFirstOfStep.Text = "Set as First";
			this.toolStripMenuItemFirstOfStep.Click += new System.EventHandler(this.toolStripMenuItemFirstOfStep_Click);
			// 
			// toolStripMenuItemSecondOfStep
			// 
			this.toolStripMenuItemSecondOfStep.Image = global::Velteto.BodeAnalyzer.Properties.Resources.slope_top16;
			this.toolStripMenuItemSecondOfStep.Name = "toolStripMenuItemSecondOfStep";
			this.toolStripMenuItemSecondOfStep.Size = new System.Drawing.Size(146, 22);
			this.toolStripMenuItemSecondOfStep.Text = "Set as Second";
			this.toolStripMenuItemSecondOfStep.Click += new System.EventHandler(this.toolStripMenuItemSecondOfStep_Click);
			// 
			// toolStripMenuItemDelete
			// 
			this.toolStripMenuItemDelete.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Delete16;
			this.toolStripMenuItemDelete.Name = "toolStripMenuItemDelete";
			this.toolStripMenuItemDelete.Size = new System.Drawing.Size(146, 22);
			this.toolStripMenuItemDelete.Text = "Delete";
			this.toolStripMenuItemDelete.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// panelForChart
			// 
			this.panelForChart.Location = new System.Drawing.Point(16, 330);
			this.panelForChart.Name = "panelForChart";
			this.panelForChart.Size = new System.Drawing.Size(546, 320);
			this.panelForChart.TabIndex = 13;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.dataGridView1);
			this.panel1.Controls.Add(this.textBoxRefLevel);
			this.panel1.Location = new System.Drawing.Point(16, 78);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(546, 190);
			this.panel1.TabIndex = 14;
			// 
			// reportManager1
			// 
			this.reportManager1.DataSources = new PerpetuumSoft.Reporting.Components.ObjectPointerCollection(new string[] {
            "ShapedLevel"}, new object[] {
            this.bindingSource1});
			this.reportManager1.OwnerForm = this;
			this.reportManager1.Reports.AddRange(new PerpetuumSoft.Reporting.Components.ReportSlot[] {
            this.inlineReportSlotLevelShape});
			// 
			// inlineReportSlotLevelShape
			// 
			this.inlineReportSlotLevelShape.DocumentStream = resources.GetString("inlineReportSlotLevelShape.DocumentStream");
			this.inlineReportSlotLevelShape.ReportName = "";
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(574, 24);
			this.menuStrip1.TabIndex = 18;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printToolStripMenuItem,
            this.printPreviewToolStripMenuItem,
            this.toolStripSeparator3,
            this.okToolStripMenuItem,
            this.cancelToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// printToolStripMenuItem
			// 
			this.printToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.printer3_16;
			this.printToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.printToolStripMenuItem.Name = "printToolStripMenuItem";
			this.printToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
			this.printToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
			this.printToolStripMenuItem.Text = "&Print...";
			this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripButton_Click);
			// 
			// printPreviewToolStripMenuItem
			// 
			this.printPreviewToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.printPreview16;
			this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
			this.printPreviewToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
			this.printPreviewToolStripMenuItem.Text = "Print Pre&view";
			this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(146, 6);
			// 
			// okToolStripMenuItem
			// 
			this.okToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.ok16Button;
			this.okToolStripMenuItem.Name = "okToolStripMenuItem";
			this.okToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
			this.okToolStripMenuItem.Text = "&OK";
			this.okToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonOk_Click);
			// 
			// cancelToolStripMenuItem
			// 
			this.cancelToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Cancel16Button;
			this.cancelToolStripMenuItem.Name = "cancelToolStripMenuItem";
			this.cancelToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
			this.cancelToolStripMenuItem.Text = "&Cancel";
			this.cancelToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonCancel_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.toolStripSeparator5,
            this.bode100WebsiteToolStripMenuItem,
            this.toolStripSeparator1,
            this.aboutToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
			this.helpToolStripMenuItem.Text = "&Help";
			// 
			// contentsToolStripMenuItem
			// 
			this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
			this.contentsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
			this.contentsToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
			this.contentsToolStripMenuItem.Text = "&Contents";
			this.contentsToolStripMenuItem.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(194, 6);
			// 
			// bode100WebsiteToolStripMenuItem
			// 
			this.bode100WebsiteToolStripMenuItem.Image = global::Velteto.BodeAnalyzer.Properties.Resources.VeltetoWeb;
			this.bode100WebsiteToolStripMenuItem.Name = "bode100WebsiteToolStripMenuItem";
			this.bode100WebsiteToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
			this.bode100WebsiteToolStripMenuItem.Text = "VELTETO Lab &Website";
			this.bode100WebsiteToolStripMenuItem.Click += new System.EventHandler(this.bode100WebsiteToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(194, 6);
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
			this.aboutToolStripMenuItem.Text = "&About...";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonOk,
            this.toolStripButtonCancel,
            this.toolStripSeparator2,
            this.toolStripButtonPrint,
            this.toolStripButtonPrintPreview,
            this.toolStripSeparator,
            this.helpToolStripButton});
			this.toolStrip1.Location = new System.Drawing.Point(0, 24);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(574, 25);
			this.toolStrip1.TabIndex = 19;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripButtonOk
			// 
			this.toolStripButtonOk.Image = global::Velteto.BodeAnalyzer.Properties.Resources.ok16Button;
			this.toolStripButtonOk.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonOk.Name = "toolStripButtonOk";
			this.toolStripButtonOk.Size = new System.Drawing.Size(43, 22);
			this.toolStripButtonOk.Text = "&OK";
			this.toolStripButtonOk.Click += new System.EventHandler(this.toolStripButtonOk_Click);
			// 
			// toolStripButtonCancel
			// 
			this.toolStripButtonCancel.Image = global::Velteto.BodeAnalyzer.Properties.Resources.Cancel16Button;
			this.toolStripButtonCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonCancel.Name = "toolStripButtonCancel";
			this.toolStripButtonCancel.Size = new System.Drawing.Size(63, 22);
			this.toolStripButtonCancel.Text = "&Cancel";
			this.toolStripButtonCancel.Click += new System.EventHandler(this.toolStripButtonCancel_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButtonPrint
			// 
			this.toolStripButtonPrint.Image = global::Velteto.BodeAnalyzer.Properties.Resources.printer3_16;
			this.toolStripButtonPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonPrint.Name = "toolStripButtonPrint";
			this.toolStripButtonPrint.Size = new System.Drawing.Size(52, 22);
			this.toolStripButtonPrint.Tag = "Print document";
			this.toolStripButtonPrint.Text = "&Print";
			this.toolStripButtonPrint.Click += new System.EventHandler(this.printDefaultToolStripButton_Click);
			// 
			// toolStripButtonPrintPreview
			// 
			this.toolStripButtonPrintPreview.Image = global::Velteto.BodeAnalyzer.Properties.Resources.printPreview16;
			this.toolStripButtonPrintPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonPrintPreview.Name = "toolStripButtonPrintPreview";
			this.toolStripButtonPrintPreview.Size = new System.Drawing.Size(96, 22);
			this.toolStripButtonPrintPreview.Text = "Print Pre&view";
			this.toolStripButtonPrintPreview.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
			// 
			// toolStripSeparator
			// 
			this.toolStripSeparator.Name = "toolStripSeparator";
			this.toolStripSeparator.Size = new System.Drawing.Size(6, 25);
			// 
			// helpToolStripButton
			// 
			this.helpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.helpToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("helpToolStripButton.Image")));
			this.helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.helpToolStripButton.Name = "helpToolStripButton";
			this.helpToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.helpToolStripButton.Text = "He&lp";
			this.helpToolStripButton.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// radioButtonMeasurementRange
			// 
			this.radioButtonMeasurementRange.AutoSize = true;
			this.radioButtonMeasurementRange.Checked = true;
			this.radioButtonMeasurementRange.Location = new System.Drawing.Point(0, 3);
			this.radioButtonMeasurementRange.Name = "radioButtonMeasurementRange";
			this.radioButtonMeasurementRange.Size = new System.Drawing.Size(124, 17);
			this.radioButtonMeasurementRange.TabIndex = 20;
			this.radioButtonMeasurementRange.TabStop = true;
			this.radioButtonMeasurementRange.Text = "&Measurement Range";
			this.radioButtonMeasurementRange.UseVisualStyleBackColor = true;
			this.radioButtonMeasurementRange.Click += new System.EventHandler(this.OnFrequencyRangeChanged);
			// 
			// radioButtonFullFrequencyRange
			// 
			this.radioButtonFullFrequencyRange.AutoSize = true;
			this.radioButtonFullFrequencyRange.Location = new System.Drawing.Point(134, 3);
			this.radioButtonFullFrequencyRange.Name = "radioButtonFullFrequencyRange";
			this.radioButtonFullFrequencyRange.Size = new System.Drawing.Size(129, 17);
			this.radioButtonFullFrequencyRange.TabIndex = 21;
			this.radioButtonFullFrequencyRange.Text = "F&ull Frequency Range";
			this.radioButtonFullFrequencyRange.UseVisualStyleBackColor = true;
			this.radioButtonFullFrequencyRange.Click += new System.EventHandler(this.OnFrequencyRangeChanged);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.radioButtonMeasurementRange);
			this.panel2.Controls.Add(this.radioButtonFullFrequencyRange);
			this.panel2.Location = new System.Drawing.Point(16, 302);
			this.panel2.Margin = new System.Windows.Forms.Padding(0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(546, 23);
			this.panel2.TabIndex = 22;
			// 
			// niceLine2
			// 
			this.niceLine2.Caption = "Preview Output Level";
			this.niceLine2.CaptionMarginSpace = 0;
			this.niceLine2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.niceLine2.Location = new System.Drawing.Point(6, 283);
			this.niceLine2.Name = "niceLine2";
			this.niceLine2.Size = new System.Drawing.Size(556, 15);
			this.niceLine2.TabIndex = 10;
			// 
			// niceLine1
			// 
			this.niceLine1.Caption = "Frequencies";
			this.niceLine1.CaptionMarginSpace = 0;
			this.niceLine1.Location = new System.Drawing.Point(7, 10);
			this.niceLine1.Name = "niceLine1";
			this.niceLine1.Size = new System.Drawing.Size(450, 15);
			this.niceLine1.TabIndex = 8;
			// 
			// niceLine3
			// 
			this.niceLine3.Caption = "Output Level";
			this.niceLine3.CaptionMarginSpace = 0;
			this.niceLine3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.niceLine3.Location = new System.Drawing.Point(6, 59);
			this.niceLine3.Name = "niceLine3";
			this.niceLine3.Size = new System.Drawing.Size(556, 15);
			this.niceLine3.TabIndex = 17;
			// 
			// bindingSource1
			// 
			this.bindingSource1.DataSource = typeof(Velteto.BodeAnalyzer.Report.LevelShapeData);
			// 
			// formLevelShapes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(574, 662);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.menuStrip1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.niceLine2);
			this.Controls.Add(this.panelForChart);
			this.Controls.Add(this.niceLine1);
			this.Controls.Add(this.niceLine3);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonHelp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "formLevelShapes";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Shaped Level";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formLevelShapes_FormClosing);
			this.Load += new System.EventHandler(this.formLevelShapes_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.formLevelShapes_HelpRequested);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.contextMenuStripLevelsCell.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion Windows Form Designer generated code
	}
}
