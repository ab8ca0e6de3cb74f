/*
 * Dialog for the external gain calibration, built on BaseCalibrationDialog, whose callbacks it
 * overrides. The constructor binds it to the application's user calibration through ICalDataUI and
 * enables only the gain group box. A start click hands the handler itself to PerformingCalibration
 * with the ExternalGain type. InitStartCalibration, SelectCalibration and DisableCalibration then
 * keep the gain flags on that calibration object in step with the run. Save and load send the same
 * user calibration through the application's XML serialization.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Velteto.BodeAnalyzer.BodeLibrary;
using System.Linq;
using System.Numerics; // used to calculate complex numbers

using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Properties;

namespace Velteto.BodeAnalyzer.Calibration
{
	/// <summary>
	/// Summary for GainCalDialog.
	/// </summary>
	public class GainCalDialog : BaseCalibrationDialog
	{
		#region Private data declarations

		private System.ComponentModel.IContainer components;

		#endregion

		#region Constructors
		public GainCalDialog()
		{
			//
			// Windows.Forms-Klassen-Designer-Unterstützung erforderlich
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// InitializeComponent runs first so the components container exists before the rest of the
		/// setup.
		/// </summary>
		public GainCalDialog(BodeApplication bodeApp, string helpPath, string helpTopic)
			: base(bodeApp.Calibrator, helpPath, helpTopic)
		{
			InitializeComponent();

			// The cast throws InvalidCastException if the user calibration does not implement
			// ICalDataUI; every callback below reads and writes its flags through mCalData.
			mCalData = (ICalDataUI)bodeApp.Calibrator.UserCalibration;

			SetRLoadTextBox(bodeApp.Calibrator.UserCalibration);
			SetTshortTextBox(bodeApp.Calibrator.UserCalibration);

			mBodeApp = bodeApp;

			this.Text = Resources.CalGainCaption;

			EnableControls();

			// Save user calibration data dialog
			saveFileDialog1 = new SaveFileDialog();
			
			string imppath = Convert.ToString(Environment.SpecialFolder.Personal);
			saveFileDialog1.InitialDirectory = imppath;
			saveFileDialog1.Filter = Resources.FilterUserCalFiles;
			saveFileDialog1.FilterIndex = 1;

			// Load user calibration data dialog
			openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Filter = Resources.FilterUserCalFiles;
			openFileDialog1.FilterIndex = 1;

		
		}
		#endregion



		#region Own methods

		
		/// <summary>
		/// Leaves only the gain controls usable; the impedance group inherited from the base dialog
		/// stays disabled in this dialog.
		/// </summary>
		protected override void EnableControls()
		{
			groupBoxImp.Enabled = false;
			groupBoxGain.Enabled = true;
		}

		private void DisabeleAllBeforeCall()
		{
			buttonOk.Enabled = false;
			groupBoxImp.Enabled = false;
			groupBoxGain.Enabled = false;
		}

		#endregion

		#region "Call backs from BaseCalDialog"

		/// <summary>
		/// Before a gain run, gain calibration is marked neither used nor available, and the status
		/// label shows the not-performed text on red; methodName is not consulted because this
		/// dialog has a single run type.
		/// </summary>
		protected override void InitStartCalibration(string methodName)
		{
			mCalData.UseGainCalibration = false;
			mCalData.GainCalibrationAvailable = false;

			string txtPerformance = Resources.CalPerformedText;

			string txtNotPerformance = Resources.CalNotPerfomedText;

			labelGainPerformed.Text = txtNotPerformance;
			labelGainPerformed.BackColor = System.Drawing.Color.Tomato;

			// Invalidate requests a repaint so the changed label colour shows at once.
			this.Invalidate();
		}

		/// <summary>
		/// Clears both gain flags; the impedance flags are left as they are.
		/// </summary>
		protected override void DisableCalibration()
		{
			mCalData.GainCalibrationAvailable = false;
			mCalData.UseGainCalibration = false;
		}

		/// <summary>
		/// After the base selection, the matching Use flag follows its Available flag: for
		/// ExternalGain, UseGainCalibration becomes true only when a gain calibration is available;
		/// for any other type the impedance pair is handled the same way.
		/// </summary>
		protected override void SelectCalibration() 
		{
			base.SelectCalibration();

			if (mSelectedCalType == CalibratorCalType.ExternalGain)
			{
				if (mCalData.GainCalibrationAvailable)
				{
					mCalData.UseGainCalibration = true;
				}
				else
				{
					mCalData.UseGainCalibration = false;
				}
			}
			else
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
		/// Performs the gain calibration.
		/// </summary>
		protected override void OnClickGainStart(object sender, EventArgs e)
		{
			// The delegate wraps this handler itself; the base class receives it together with the
			// fixed ExternalGain type.
			PerformingCalibration(new OnCalibration(OnClickGainStart), CalibratorCalType.ExternalGain);
		}

		/// <summary>
		/// Calibration covers a single point, the current source 1 frequency of the measurement
		/// setup; a setup at 1000 Hz yields { 1000 }.
		/// </summary>
		protected override double[] GetFrequenciesToCalibrate()
		{
			return new double[] { mCalibrator.MeasurementSetup.Source1Frequency };
		}

		#endregion

		#region "Stubs for impedance calibration functions"
		/// <summary>
		/// Stub - peforms impedance calibration
		/// </summary>
		protected override void OnClickOpenStart(object sender, EventArgs e)
		{
			throw new Exception("The method or operation is not implemented.");		
		}

		/// <summary>
		/// Stub - peforms impedance calibration
		/// </summary>
		protected override void OnClickShortStart(object sender, EventArgs e)
		{
			throw new Exception("The method or operation is not implemented.");		
		}

		/// <summary>
		/// Stub - peforms impedance calibration
		/// </summary>
		protected override void OnClickLoadStart(object sender, EventArgs e)
		{
			throw new Exception("The method or operation is not implemented.");		
		}

		protected override void OnCklickPlusMinusCollapsibleGroupBoxAdvancedNew(object sender)
		{
			base.OnCklickPlusMinusCollapsibleGroupBoxAdvancedNew(sender);
		}


		/// <summary>
		/// Serializes the user calibration set to path through the application object.
		/// </summary>
		protected override void WriteDataToXml(string path)
		{
			mBodeApp.SerializeCalibrationData(path, BodeLibrary.Enumerations.CalibrationType.UserCalibration);
		}

		/// <summary>
		/// Load errors are caught and shown as an error message instead of leaving the dialog;
		/// Refresh runs only after a successful load, to redraw with the loaded data.
		/// </summary>
		protected override void LoadDataFromXml(string path)
		{
			try
			{ 
				mBodeApp.DeSerializeCalibrationData(path, BodeLibrary.Enumerations.CalibrationType.UserCalibration);
				Refresh();
			}
			catch (Exception ex)
			{
				ShowMessageDialog(MessageWindoLevel.ERROR, ex.Message);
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
