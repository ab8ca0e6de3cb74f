/*
 * Dialog for the external impedance calibration with open, short and load standards, built on
 * BaseCalibrationDialog. The constructor binds it to the application's user calibration through
 * ICalDataUI and enables only the impedance group box. Each of the three start handlers wraps
 * itself in an OnCalibration delegate. performCalibration reads that delegate's method name to
 * choose the calibration type, and InitStartCalibration uses the same names to pick which status
 * label to reset. The callbacks keep the impedance flags on the calibration object consistent, and
 * save and load go through the application's XML serialization of the user calibration.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using Velteto.BodeAnalyzer.BodeLibrary;
using System.Linq;
using System.Numerics;  // used to calculate complex numbers
using Velteto.BodeAnalyzer.BodeCommon;

using Velteto.BodeAnalyzer.Controls;

namespace Velteto.BodeAnalyzer.Calibration
{
	public class ImpedanceCalDialog : BaseCalibrationDialog
	{
		#region private const definitions

		private const int ProgressbarMaxValue = 30;

		#endregion
		
		#region Private data declarations

		private System.ComponentModel.IContainer components;

		#endregion

		#region Constructors

		public ImpedanceCalDialog()
		{
			//
			// Windows.Forms-Klassen-Designer-Unterstützung erforderlich
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// InitializeComponent runs first; mBodeApp must be assigned before the next lines, which
		/// read the calibrator through it.
		/// </summary>
		public ImpedanceCalDialog(BodeApplication app, string helpPath, string helpTopic)
			: base(app.Calibrator, helpPath, helpTopic)
		{
			InitializeComponent();

			mBodeApp = app;

			// The cast throws InvalidCastException if the user calibration does not implement
			// ICalDataUI; the callbacks below change flags only through mCalData.
			mCalData = (ICalDataUI)mBodeApp.Calibrator.UserCalibration;

			SetRLoadTextBox(mBodeApp.Calibrator.UserCalibration);
			SetTshortTextBox(mBodeApp.Calibrator.UserCalibration);

			// Save user calibration data dialog
			saveFileDialog1 = new SaveFileDialog();
			string imppath = Convert.ToString(Environment.SpecialFolder.Personal);
			saveFileDialog1.InitialDirectory = imppath;
			saveFileDialog1.Filter = Properties.Resources.FilterUserCalFiles;
			saveFileDialog1.FilterIndex = 1;

			// Load user calibration data dialog
			openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Filter = Properties.Resources.FilterUserCalFiles;
			openFileDialog1.FilterIndex = 1;

			this.Text = Properties.Resources.CalImpCaption;

			EnableControls();
		}

		#endregion

		#region Own methods

		
		/// <summary>
		/// Leaves only the impedance controls usable; the gain group inherited from the base dialog
		/// stays disabled here.
		/// </summary>
		protected override void EnableControls()
		{
			groupBoxImp.Enabled = true;
			groupBoxGain.Enabled = false;
		}

		private void AutoSelectImpedanceCal()
		{
			if (mCalData.ImpedanceCalibrationAvailable)
			{
				mCalData.UseImpedanceCalibration = true;
			}
		}

		/// <summary>
		/// Stub - gain calibration is not part of this dialog
		/// </summary>
		protected override void OnClickGainStart(object sender, EventArgs e)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		// disables all buttons and labels without checking current state
		private void DisabeleAllBeforeCall()
		{
			buttonOk.Enabled = false;
			this.Cursor = System.Windows.Forms.Cursors.AppStarting;

			groupBoxImp.Enabled = false;
			groupBoxGain.Enabled = false;
		}
		#endregion

        #region "Call backs from BaseCalDialog"

		/// <summary>
		/// Clears the availability of all three standards and switches off impedance use and its
		/// warning, so no earlier open, short or load result stays active; gain flags are not
		/// touched.
		/// </summary>
		protected override void DisableCalibration()
		{
			mCalData.OpenAvailable = false;

			mCalData.ShortAvailable = false;

			mCalData.LoadAvailable = false;

			mCalData.UseImpedanceCalibration = false;

			mCalData.ImpWarningActive = false;
		}

		/// <summary>
		/// Single-point calibration at the current source 1 frequency; a setup at 10000 Hz yields {
		/// 10000 }.
		/// </summary>
		protected override double[] GetFrequenciesToCalibrate()
		{
			return new double[] {mCalibrator.MeasurementSetup.Source1Frequency};
		}

		#endregion

		#region "Custom individual impedance UI response functions"

		/// <summary>
		/// Before any of the three runs, impedance calibration is marked neither used nor
		/// available, so no impedance correction stays on while one standard is being measured
		/// again.
		/// </summary>
		protected override void InitStartCalibration(string methodName)
		{
			mCalData.UseImpedanceCalibration = false;
			mCalData.ImpedanceCalibrationAvailable = false;

			string txtPerformance = Properties.Resources.CalPerformedText;
			
			string txtNotPerformance = Properties.Resources.CalNotPerfomedText;

			Label label = null;

			// The cases must match the handler method names exactly; any other name leaves label
			// null, so no label changes, but the flags above are still cleared.
			switch (methodName)
			{
				case "OnClickOpenStart":
					label = this.labelImpOpenPerformed;
					break;
				case "OnClickShortStart":
					label = this.labelImpShortPerformed;
					break;
				case "OnClickLoadStart":
					label = this.labelImpLoadPerformed;
					break;
			}

			if (label != null)
			{
				label.Text = txtNotPerformance;
				label.BackColor = System.Drawing.Color.Tomato;
				
			}
			this.Invalidate();
		}

		/// <summary>
		/// Only non-gain types are handled here: UseImpedanceCalibration then mirrors
		/// ImpedanceCalibrationAvailable; for ExternalGain the flags stay as the base call left
		/// them.
		/// </summary>
		protected override void SelectCalibration()
		{
			base.SelectCalibration();

			if (mSelectedCalType != CalibratorCalType.ExternalGain)
			{
				if (mCalData.ImpedanceCalibrationAvailable)
				{
					mCalData.UseImpedanceCalibration = true;
				}
				else
				{
					mCalData.UseImpedanceCalibration = false;
				}
			}
		}

		protected override void CheckCalibrationFrequencyMode()
		{
			base.CheckCalibrationFrequencyMode();
		}

		/// <summary>
		/// Maps a start handler's name to its calibration type, and any other name to Undefined;
		/// renaming one of the three handlers makes it map to Undefined without any error.
		/// </summary>
		private CalibratorCalType getCalType(string methodName)
		{
			CalibratorCalType calType = CalibratorCalType.Undefined;
			switch (methodName)
			{
				case "OnClickOpenStart":
					calType = CalibratorCalType.ExternalImpedanceOpen;
					break;
				case "OnClickShortStart":
					calType = CalibratorCalType.ExternalImpedanceShort;
					break;
				case "OnClickLoadStart":
					calType = CalibratorCalType.ExternalImpedanceLoad;
					break;
				default:
					calType = CalibratorCalType.Undefined;
					break;
			}
			return calType;		
		}

		/// <summary>
		/// func.Method.Name is the name of the method the delegate wraps; a delegate on
		/// OnClickShortStart, for example, gives ExternalImpedanceShort.
		/// </summary>
		private void performCalibration(OnCalibration func)
		{
			PerformingCalibration(func, getCalType(func.Method.Name));
		}

		/// <summary>
		/// Performs impedance open calibration.
		/// </summary>
		protected override void OnClickOpenStart(object sender, EventArgs e)
		{
			// The handler passes itself, so the name lookup in performCalibration selects the open
			// standard.
			performCalibration(new OnCalibration(OnClickOpenStart));	
		}

		/// <summary>
		/// Performs impedance short calibration.
		/// </summary>
		protected override void OnClickShortStart(object sender, EventArgs e)
		{
			performCalibration(new OnCalibration(OnClickShortStart));
		}

		/// <summary>
		/// Performs impedance load calibration.
		/// </summary>

		protected override void OnClickLoadStart(object sender, EventArgs e)
		{
			performCalibration(new OnCalibration(OnClickLoadStart));
		}

		protected override void WriteDataToXml(string path)
		{
			mBodeApp.SerializeCalibrationData(path, BodeLibrary.Enumerations.CalibrationType.UserCalibration);
		}

		/// <summary>
		/// A load error is reported as an error message; in this dialog Refresh runs only on that
		/// error path, after ShowMessageDialog returns.
		/// </summary>
		protected override void LoadDataFromXml(string path)
		{
			try
			{
				mBodeApp.DeSerializeCalibrationData(path, BodeLibrary.Enumerations.CalibrationType.UserCalibration);
			}
			catch (Exception ex)
			{
				ShowMessageDialog(MessageWindoLevel.ERROR, ex.Message);
				Refresh();
			}
		}
		#endregion

		#region Windows Form Designer support

		/// <summary>
		/// The container is disposed only on an explicit Dispose call, not from a finalizer; the
		/// base class is disposed in both cases.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
				{
					components.Dispose();
				}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
