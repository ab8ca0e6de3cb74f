/*
 * Shows a borderless startup window on its own STA background thread, and lets other threads drive
 * its status text and progress bar while the application initializes. ShowSplashScreen stores the
 * version and display flags in static fields, then starts a thread that runs ShowForm. ShowForm
 * builds the single shared instance, composes its background bitmap, signals initEvent once the
 * window handle exists, and runs the message loop. The progress-callback methods marshal each
 * change onto that thread through Invoke, and the Do-prefixed methods do the work there. Pressing
 * Esc sets abortEvent, which IsAborting and DoEnd read. CloseForm closes the form on its own
 * thread, joins that thread and clears the statics so a new splash can be started.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.BodeLibrary.SplashScreen;
using System.Diagnostics;
using Microsoft.Win32;

namespace Velteto.BodeAnalyzer.UI
{
	/// <summary>
	/// SplashScreen displays a Splash Screen while the App is initializing.Set the
	/// image by changing the SplashScreenGraphic property.
	/// </summary>
	public class SplashScreen : Form, Forms.IProgressCallback
	{
		#region local members

		/// <summary>
		/// Read by the constructor into labelVersion, so it must be stored before the splash thread
		/// builds the form.
		/// </summary>
		private static string ms_sAppVersion;
		private Label labelVersion;
		private Label labelCopyright;
		private Label labelInternalUseOnly;
		private Label labelStatusText;
		private BodeLibrary.SplashScreenBypass frmSplashScreenBypass;
		private Label labelHowToExit;
		private PBar progressBarInternalCalibration;
		private PictureBox pictureBox;
		/// <summary>
		/// ShowForm applies this to the status label only when it is non-empty; setting it after
		/// the form exists does not change the display.
		/// </summary>
		private static string mStartupText;
		/// <summary>
		/// When true, DoEnd closes the form after filling the bar.
		/// </summary>
		private bool requiresClose;
		private System.Collections.ArrayList m_alActualTimes = new System.Collections.ArrayList();

		#endregion

		public SplashScreen()
		{
			InitializeComponent();

			KeyPreview = true;

			// The designer background image is used only to size the client area. It is then
			// cleared because the docked picture box shows the bitmap composed by
			// addBackgroundImage instead.
			Opacity = 1;
			ClientSize = BackgroundImage.Size;
			BackgroundImage = null;

			// This static copy lets the static addBackgroundImage reach the picture box of the
			// single instance.
			ms_PictureBox = pictureBox;

			// Reparenting to the picture box makes each transparent label show the picture box's
			// image behind it, rather than the form's plain background.
			labelVersion.Parent = ms_PictureBox;
			labelStatusText.Parent = ms_PictureBox;
			labelInternalUseOnly.Parent = ms_PictureBox;
			labelHowToExit.Parent = ms_PictureBox;
			labelCopyright.Parent = ms_PictureBox;

			// We want to set the location of the labels with respect to the actual size of the image
			// and not with respect to the screen DPI.
			float dpi;
			using (Graphics g = CreateGraphics())
			{
				dpi = g.DpiX;
			}
			// Example: at 120 DPI, an 8.25 pt font becomes 8.25 * 96 / 120 = 6.6 pt. That renders
			// at the same pixel height that 8.25 pt has at 96 DPI, so the text fits the fixed
			// pixel layout, since AutoScaleMode is None.
			labelCopyright.Font = new Font("Segoe UI", labelCopyright.Font.Size * 96f / dpi, FontStyle.Regular, GraphicsUnit.Point, 0);
			labelVersion.Font = new Font("Segoe UI", labelVersion.Font.Size * 96f / dpi, FontStyle.Regular, GraphicsUnit.Point, 0);
			labelInternalUseOnly.Font = new Font("Segoe UI", labelInternalUseOnly.Font.Size * 96f / dpi, FontStyle.Bold, GraphicsUnit.Point, 0);
			labelHowToExit.Font = new Font("Segoe UI", labelHowToExit.Font.Size * 96f / dpi, FontStyle.Bold, GraphicsUnit.Point, 0);
			labelStatusText.Font = new Font("Segoe UI", labelStatusText.Font.Size * 96f / dpi, FontStyle.Regular, GraphicsUnit.Point, 0);

			progressBarInternalCalibration.BarColor = Color.RoyalBlue;

			// show hidden info "Internal Use only"
			labelInternalUseOnly.Visible = ms_InternalUse;
			labelVersion.Text = ms_sAppVersion;
			labelVersion.Visible = false;
			labelCopyright.Text = BodeVersion.AssemblyCopyrightDLL();

			// The bypass form is created only on Windows 2000; SplashScreen_Load then shows it.
			if(DetermineOSVersionW2k())
			{
				frmSplashScreenBypass = new BodeLibrary.SplashScreenBypass();
			}
		}

		/// <summary>
		/// Returns true only for Win32NT with version 5.0. For example, 5.1 traces XP and 6.1
		/// traces Windows 7, and both return false. Other platforms skip the switch and also return
		/// false; every other case only writes a trace line.
		/// </summary>
		bool DetermineOSVersionW2k()
		{
			OperatingSystem osinfo = Environment.OSVersion;
			bool result = false;

			PlatformID platformid = osinfo.Platform;
			switch (platformid)
			{
				case PlatformID.Win32NT:
					{
						switch (osinfo.Version.Major)
						{
							case 5:
								// W2K
								if (osinfo.Version.Minor == 0)
								{
									result = true;
									Trace.WriteLine("SplashScreen: Operating system W2k detected.");
									break;
								}
								Trace.WriteLine("SplashScreen: Operating system XP detected.");
								break;
							case 6:
								// Vista
								if (osinfo.Version.Minor == 0)
								{
									Trace.WriteLine("SplashScreen: Operating system Vista detected.");
									break;
								}

								// Win7
								if (osinfo.Version.Minor == 1)
								{
									Trace.WriteLine("SplashScreen: Operating system Windows 7 detected.");
									break;
								}

								Trace.WriteLine("SplashScreen: Operating system " + osinfo.Version.Major + "/" + osinfo.Version.Minor + " detected.");
								break;
							default:
								Trace.WriteLine("SplashScreen: Operating system " + osinfo.Version.Major + "/" + osinfo.Version.Minor + " detected.");
								break;
						}
						break;
					}
			}

			return result;
		}

		/// <summary>
		/// Dispose the form
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Let the form clean up itself.
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the form at a fixed 600 x 420 pixels with AutoScaleMode None. The other
		/// controls are added before the picture box, so they sit above it in z-order. The Load and
		/// KeyPress handlers are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreen));
			this.labelVersion = new System.Windows.Forms.Label();
			this.labelCopyright = new System.Windows.Forms.Label();
			this.labelInternalUseOnly = new System.Windows.Forms.Label();
			this.labelStatusText = new System.Windows.Forms.Label();
			this.labelHowToExit = new System.Windows.Forms.Label();
			this.progressBarInternalCalibration = new Velteto.BodeAnalyzer.BodeLibrary.SplashScreen.PBar();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// labelVersion
			// 
			this.labelVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
|  System.Windows.Forms.AnchorStyles.Right)));
			this.labelVersion.BackColor = System.Drawing.Color.Transparent;
			this.labelVersion.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelVersion.ForeColor = System.Drawing.Color.Black;
			this.labelVersion.Location = new System.Drawing.Point(334, 114);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(260, 15);
			this.labelVersion.TabIndex = 4;
			this.labelVersion.Text = "Version";
			this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelCopyright
			// 
			this.labelCopyright.AutoSize = true;
			this.labelCopyright.BackColor = System.Drawing.Color.Transparent;
			this.labelCopyright.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelCopyright.ForeColor = System.Drawing.Color.Black;
			this.labelCopyright.Location = new System.Drawing.Point(382, 82);
			this.labelCopyright.Name = "labelCopyright";
			this.labelCopyright.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.labelCopyright.Size = new System.Drawing.Size(203, 13);
			this.labelCopyright.TabIndex = 5;
			this.labelCopyright.Text = "Copyright © 2005-2013 VELTETO Lab";
			this.labelCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelInternalUseOnly
			// 
			this.labelInternalUseOnly.AutoSize = true;
			this.labelInternalUseOnly.BackColor = System.Drawing.Color.Transparent;
			this.labelInternalUseOnly.Font = new System.Drawing.Font("Segoe UI", 48F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelInternalUseOnly.ForeColor = System.Drawing.Color.DarkRed;
			this.labelInternalUseOnly.Location = new System.Drawing.Point(2, 182);
			this.labelInternalUseOnly.Name = "labelInternalUseOnly";
			this.labelInternalUseOnly.Size = new System.Drawing.Size(557, 86);
			this.labelInternalUseOnly.TabIndex = 6;
			this.labelInternalUseOnly.Text = "Internal Use Only";
			// 
			// labelStatusText
			// 
			this.labelStatusText.AutoSize = true;
			this.labelStatusText.BackColor = System.Drawing.Color.Transparent;
			this.labelStatusText.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelStatusText.ForeColor = System.Drawing.Color.Black;
			this.labelStatusText.Location = new System.Drawing.Point(15, 391);
			this.labelStatusText.Name = "labelStatusText";
			this.labelStatusText.Size = new System.Drawing.Size(82, 15);
			this.labelStatusText.TabIndex = 9;
			this.labelStatusText.Text = "Current Status";
			// 
			// labelHowToExit
			// 
			this.labelHowToExit.BackColor = System.Drawing.Color.Transparent;
			this.labelHowToExit.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelHowToExit.ForeColor = System.Drawing.Color.White;
			this.labelHowToExit.Location = new System.Drawing.Point(291, 362);
			this.labelHowToExit.Name = "labelHowToExit";
			this.labelHowToExit.Size = new System.Drawing.Size(300, 14);
			this.labelHowToExit.TabIndex = 10;
			this.labelHowToExit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// progressBarInternalCalibration
			// 
			this.progressBarInternalCalibration.BarColor = System.Drawing.Color.Empty;
			this.progressBarInternalCalibration.ForeColor = System.Drawing.SystemColors.Highlight;
			this.progressBarInternalCalibration.Location = new System.Drawing.Point(414, 390);
			this.progressBarInternalCalibration.MaximumValue = 100F;
			this.progressBarInternalCalibration.MinimumValue = 0F;
			this.progressBarInternalCalibration.Name = "progressBarInternalCalibration";
			this.progressBarInternalCalibration.Size = new System.Drawing.Size(176, 19);
			this.progressBarInternalCalibration.TabIndex = 11;
			this.progressBarInternalCalibration.Value = 0F;
			// 
			// pictureBox
			// 
			this.pictureBox.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox.Location = new System.Drawing.Point(0, 0);
			this.pictureBox.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(600, 420);
			this.pictureBox.TabIndex = 12;
			this.pictureBox.TabStop = false;
			// 
			// SplashScreen
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.LightGray;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(600, 420);
			this.Controls.Add(this.progressBarInternalCalibration);
			this.Controls.Add(this.labelHowToExit);
			this.Controls.Add(this.labelStatusText);
			this.Controls.Add(this.labelInternalUseOnly);
			this.Controls.Add(this.labelCopyright);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.pictureBox);
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SplashScreen";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Bode Analyzer Suite";
			this.Load += new System.EventHandler(this.SplashScreen_Load);
			this.KeyPress += new KeyPressEventHandler(SplashScreen_KeyPress);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		// we have to enable setting this property
		// the SplashForm member is available after ShowSplashScreen
		// returns and allows this property to be set.
		public string ApplicationVersion
		{
			// Writes the label directly rather than through Invoke as SetText does, and the
			// constructor leaves this label hidden.
			set
			{
				labelVersion.Text = value;
			}
		}

		// static member for creating thread
		public static void ShowSplashScreen(string applicationVersion, bool internalUseOnly, bool onlineMode)
		{
			// The flags are stored on every call, even when a splash already exists; the
			// constructor and addBackgroundImage read them on the splash thread.
			ms_InternalUse = internalUseOnly;
			ms_OnlineMode = onlineMode;

			// A new thread is started only while no splash instance is recorded.
			if (ms_frmSplash == null)
			{
				ms_sAppVersion = applicationVersion;
				// Reset so that callers waiting on initEvent block until the new thread has
				// created its window handle.
				initEvent.Reset();
				ms_oThread = new Thread(new ThreadStart(SplashScreen.ShowForm));
				// A background thread does not keep the process alive, and STA is required for
				// Windows Forms windows.
				ms_oThread.IsBackground = true;
				ms_oThread.SetApartmentState(ApartmentState.STA);
				ms_oThread.Start();
			}
		} // ShowSplashScreen

		public static string StartupText
		{
			get { return mStartupText; }
			set { mStartupText = value; }
		} // StartupText

		/// <summary>
		/// Null until ShowForm assigns it on the splash thread, and null again after CloseForm.
		/// </summary>
		public static SplashScreen SplashForm
		{
			get
			{
				return ms_frmSplash;
			} // get
		} // SplashForm

		static void ShowForm()
		{
			// Constructed on the splash thread, so the window and its controls belong to this
			// thread.
			ms_frmSplash = new SplashScreen();
			if (!string.IsNullOrEmpty(mStartupText))
				ms_frmSplash.SetText(StartupText);

			// The first composition is drawn without the seasonal overlay.
			addBackgroundImage(false);
			// Creates the window handle on this thread so that Invoke works from other threads.
			IntPtr splashHandle = ms_frmSplash.Handle;
			// Begin, SetRange and CloseForm wait on this event until the handle exists.
			initEvent.Set();
			// Blocks this thread in the message loop until the form closes, which is what lets the
			// Join in CloseForm return.
			Application.Run(ms_frmSplash);
		} // ShowForm

		/// <summary>
		/// Each of these properties returns a localized string from the library resources.
		/// </summary>
		public static string SplashAbortInfoText
		{
			get
			{
				return BodeLibrary.Properties.Resources.splashAbortInfo;
			}
		} // SplashAbortInfoText

		public static string SplashAbortingText
		{
			get
			{
				return BodeLibrary.Properties.Resources.splashAborting;
			}
		} // SplashAbortingText

		public static string SplashCalibrationText
		{
			get
			{
				return BodeLibrary.Properties.Resources.splashCalibration;
			}
		} // SplashCalibrationText

		public static string SplashStartupText
		{
			get
			{
				return BodeLibrary.Properties.Resources.splashStartup;
			}
		} // SplashStartupText

		public static string SplashNoDeviceText
		{
			get
			{
				return BodeLibrary.Properties.Resources.splashNoDevice;
			}
		} // SplashNoDeviceText

		public static string SplashCalibrationCompletedText
		{
			get
			{
				return BodeLibrary.Properties.Resources.splashCalibrationCompleted;
			}
		} // SplashCalibrationCompletedText

		public static string SplashPreparingGUIText
		{
			get
			{
				return BodeLibrary.Properties.Resources.splashPreparingGUI;
			}
		} // SplashPreparingGUIText

		public static string SplashCalibrationAbortedText
		{
			get
			{
				return BodeLibrary.Properties.Resources.splashCalibrationAborted;
			}
		} // SplashCalibrationAbortedText

		/// <summary>
		/// Builds a bitmap the size of the text-and-border resource. It draws the main picture at
		/// (1, 110) at its own size: colored in online mode, black and white otherwise. It
		/// optionally draws the seasonal picture over it, then draws the text-and-border overlay
		/// last at the origin, so the overlay covers both. Overlay priority is Beta, then RC, then
		/// SR, then the plain one. Does nothing until the constructor has set ms_PictureBox.
		/// </summary>
		static void addBackgroundImage(bool hiddenPic)
		{
			if (ms_PictureBox == null)
				return;

			bool isBeta = BodeVersion.IsBetaVersion();
			bool isRC = BodeVersion.IsReleaseCandidate();
			bool isSR = BodeVersion.IsServiceRelease();

			// All this is needed to manually compose the pictures each time a new background 
			// image is created

			// Define text & border location
			Point textAndBorderLocation = new Point(0, 0);

			// Define image location
			Point imgDefaultLocation = new Point(1, 110);

			// get size of the text and border pic
			int cTextW = BodeLibrary.Properties.Resources.SplashScreen_TextAndBorder.Width;
			int cTextH = BodeLibrary.Properties.Resources.SplashScreen_TextAndBorder.Height;

			int imgDefaultWidth = BodeLibrary.Properties.Resources.SplashScreen_Pic.Width;

			int imgDefaultHeight = BodeLibrary.Properties.Resources.SplashScreen_Pic.Height;

			// create bitmap
			Bitmap bmp = new Bitmap(cTextW, cTextH);

			using (Graphics g = Graphics.FromImage(bmp))
			{
				if (ms_OnlineMode)
				{
					g.DrawImage(BodeLibrary.Properties.Resources.SplashScreen_Pic,
						imgDefaultLocation.X,
						imgDefaultLocation.Y,
						imgDefaultWidth,
						imgDefaultHeight);

					// The Enter key passes true, which draws the seasonal picture over the main
					// one at the same position and size.
					if (hiddenPic)
					{
						g.DrawImage(SeasonalBackgroundPicture(),
							imgDefaultLocation.X,
							imgDefaultLocation.Y,
							imgDefaultWidth,
							imgDefaultHeight);
					}

					if (isBeta)
					{
						// Express a warning ASAP to the user that it runs currently in Beta mode
						g.DrawImage(BodeLibrary.Properties.Resources.SplashScreen_TextAndBorderBeta,
							textAndBorderLocation.X,
							textAndBorderLocation.Y,
							cTextW,
							cTextH);
					}
					else if (isRC)
					{
						// Express a warning ASAP to the user that it runs currently in RC mode
						g.DrawImage(BodeLibrary.Properties.Resources.SplashScreen_TextAndBorderRC1,
							textAndBorderLocation.X,
							textAndBorderLocation.Y,
							cTextW,
							cTextH);
					}
					else if (isSR)
					{
						// Express a warning ASAP to the user that it runs currently in SR mode
						g.DrawImage(BodeLibrary.Properties.Resources.SplashScreen_TextAndBorderSR1,
							textAndBorderLocation.X,
							textAndBorderLocation.Y,
							cTextW,
							cTextH);
					}
					else
					{
						g.DrawImage(BodeLibrary.Properties.Resources.SplashScreen_TextAndBorder,
							textAndBorderLocation.X,
							textAndBorderLocation.Y,
							cTextW,
							cTextH);
					}

					// Set as the picture box's background so the reparented labels draw on top of
					// it.
					ms_PictureBox.BackgroundImage = bmp;
				}
				else
				{
					g.DrawImage(BodeLibrary.Properties.Resources.SplashScreen_PicBW,
						imgDefaultLocation.X,
						imgDefaultLocation.Y,
						imgDefaultWidth,
						imgDefaultHeight);

					if (hiddenPic)
						g.DrawImage(SeasonalBackgroundPicture(),
							imgDefaultLocation.X,
							imgDefaultLocation.Y,
							imgDefaultWidth,
							imgDefaultHeight);

					if (isBeta)
					{
						// Express a warning ASAP to the user that it runs currently in Beta mode
						g.DrawImage(BodeLibrary.Properties.Resources.SplashScreen_TextAndBorderBeta,
							textAndBorderLocation.X,
							textAndBorderLocation.Y,
							cTextW,
							cTextH);
					}
					else if (isRC)
					{
						// Express a warning ASAP to the user that it runs currently in RC mode
						g.DrawImage(BodeLibrary.Properties.Resources.SplashScreen_TextAndBorderRC1,
							textAndBorderLocation.X,
							textAndBorderLocation.Y,
							cTextW,
							cTextH);
					}
					else if (isSR)
					{
						// Express a warning ASAP to the user that it runs currently in SR mode
						g.DrawImage(BodeLibrary.Properties.Resources.SplashScreen_TextAndBorderSR1,
							textAndBorderLocation.X,
							textAndBorderLocation.Y,
							cTextW,
							cTextH);
					}
					else
					{
						g.DrawImage(BodeLibrary.Properties.Resources.SplashScreen_TextAndBorder,
							textAndBorderLocation.X,
							textAndBorderLocation.Y,
							cTextW,
							cTextH);
					}

					ms_PictureBox.BackgroundImage = bmp;
				}
			}
		}

		/// <summary>
		/// Only month and day are compared, so the year 9999 plays no part. The result is true when
		/// the month is at least 12 and the day is above 1, or the month is at most 1 and the day
		/// is below 15. For example, month 12 day 5 or month 1 day 10 gives the hidden picture,
		/// while month 12 day 1 or any day in month 2 gives the normal one.
		/// </summary>
		static Bitmap SeasonalBackgroundPicture()
		{
			DateTime CarnivalBegin = new DateTime(9999, 12, 1);
			DateTime CarnivalEnd = new DateTime(9999, 1, 15);

			bool dissapearedUAM = ((DateTime.Now.Month >= CarnivalBegin.Month && DateTime.Now.Day > CarnivalBegin.Day) ||
					(DateTime.Now.Month <= CarnivalEnd.Month && DateTime.Now.Day < CarnivalEnd.Day));

			if (dissapearedUAM)
				return BodeLibrary.Properties.Resources.SplashScreen_Hidden;

			return BodeLibrary.Properties.Resources.SplashScreen_Pic;
		}

		/// <summary>
		/// KeyPreview, set in the constructor, routes keys here even when a child control has
		/// focus. This handler runs on the splash thread, so the Invoke inside AbortWork runs
		/// DoAbortWork directly.
		/// </summary>
		void SplashScreen_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Is the ESC key pressed
			if (e.KeyChar == 27)
			{
				SplashScreen.SplashForm.SetText(BodeLibrary.Properties.Resources.splashAborting);
				AbortWork();
			}
			// Return key shows the hidden splashscreen background
			if (e.KeyChar == 13)
			{
				addBackgroundImage(true);
			}
		} // SplashScreen_KeyPress

		/// <summary>
		/// Waits for the handle only if a thread was started, then closes the form on its own
		/// thread. Join then blocks until Application.Run returns. Clearing both statics afterwards
		/// lets ShowSplashScreen start a fresh splash.
		/// </summary>
		public static void CloseForm()
		{
			// Wait till the form is really displayed
			if (ms_oThread != null)
				initEvent.WaitOne();
			if ((ms_frmSplash != null) && (!ms_frmSplash.IsDisposed))
			{
				CloseSplashForm();
			} // if

			ms_oThread.Join();
			ms_oThread = null;
			ms_frmSplash = null;
		} // CloseForm

		// To support calibration progress bar
		public static void setStep(int step)
		{
			// Touches the control directly, so it must run on the splash thread; SetStatus ensures
			// that.
			ms_frmSplash.progressBarInternalCalibration.Value = step;
		}

		/// <summary>
		/// Does nothing while no splash exists; otherwise it marshals setStep onto the splash
		/// thread when called from another thread.
		/// </summary>
		public static void SetStatus(int statusPercent)
		{
			if (ms_frmSplash != null)
			{
				if (ms_frmSplash.InvokeRequired)
				{
					ms_frmSplash.Invoke(new setStepDelegate(setStep), new object[] { statusPercent });
				}
				else
				{
					setStep(statusPercent);
				}
			} // if
		} // SetStatus

		/// <summary>
		/// When called off the splash thread, it re-invokes itself through Invoke. On the splash
		/// thread InvokeRequired is false, so the second pass closes the form, which ends
		/// Application.Run.
		/// </summary>
		static void CloseSplashForm()
		{
			// Make this thread safe
			if (ms_frmSplash.InvokeRequired)
			{
				CloseSplashFormDelegate del = new CloseSplashFormDelegate(CloseSplashForm);
				ms_frmSplash.Invoke(del);
			}
			else
			{
				ms_frmSplash.Close();
			}
		} // CloseSplashForm

		/// <summary>
		/// Shows the bypass form only if the constructor created it for Windows 2000.
		/// </summary>
		private void SplashScreen_Load(object sender, EventArgs e)
		{
			if (frmSplashScreenBypass != null)
				frmSplashScreenBypass.Show();
		}

		#region IProgressCallback members
		/// <summary>
		/// Sets the progress bar's maximum value and steps to its minimum if its owner is an progress bar.
		///	The default range for a progress bar is 1 through 100.
		/// </summary>
		/// <param name="minimum">Minimum value of range</param>
		/// <param name="maximum">Maximum value of range</param>
		private void DoBegin(int minimum, int maximum)
		{
			// The range is set first, which resets the bar to the minimum, and then the abort info
			// text is shown.
			DoBegin();
			DoSetRange(minimum, maximum);
			DoSetExitText(SplashAbortInfoText);
		} // DoBegin

		private void DoBegin()
		{
			ControlBox = true;
		} // DoBegin

		private void DoSetRange(int minimum, int maximum)
		{
			// The int arguments widen to the bar's float properties. Resetting Value to the
			// minimum makes a bar from an earlier run start empty in the new range.
			progressBarInternalCalibration.MinimumValue = minimum;
			progressBarInternalCalibration.MaximumValue = maximum;
			progressBarInternalCalibration.Value = minimum;
		} // DoSetRange

		private void DoSetText(string text)
		{
			labelStatusText.Text = text;
		}

		private void DoSetExitText(string text)
		{
			labelHowToExit.Text = text;
			labelHowToExit.BackColor = Color.Transparent;
		} // DoSetExitText

		private void DoIncrement(int val)
		{
			progressBarInternalCalibration.Increment(val);
		} // DoIncrement

		private void DoStepTo(int val)
		{
			// Each step shows the abort info text again, so it is cleared only after the final
			// step.
			SetExitText(SplashAbortInfoText);
			progressBarInternalCalibration.Value = val;
		} // DoStepTo

		private void DoAbortWork()
		{
			// Signals abortEvent. As a manual-reset event it stays signaled, so every later
			// IsAborting check returns true.
			if (abortEvent != null)
			{
				abortEvent.Set();
			}
		} // DoAbortWork

		/// <summary>
		/// Runs on the splash thread through End. It picks the aborted or completed text from
		/// abortEvent, fills the bar, and clears the exit text after StepTo has shown it again. It
		/// closes the form only when requiresClose is set, then shows the preparing-GUI text. The
		/// nested StepTo and SetText calls run directly because they are already on the UI thread.
		/// </summary>
		private void DoEnd()
		{
			if (IsAborting)
			{
				SetText(SplashCalibrationAbortedText);
			} // if
			else
			{
				SetText(SplashCalibrationCompletedText);
			} // else

			// The cast truncates the float maximum; with the designer's 100F this steps to 100.
			StepTo((int)progressBarInternalCalibration.MaximumValue);

			SetExitText(String.Empty);

			if (requiresClose)
			{
				Close();
			} // if

			SetText(SplashPreparingGUIText);
		} // DoEnd

		/// <summary>
		/// Sets the progress bar's range.
		///	The default range for a progress bar is 1 through 100.
		/// </summary>
		/// <param name="minimum">Minimum value of range</param>
		/// <param name="maximum">Maximum value of range</param>
		public void Begin(
			int minimum,
			int maximum)
		{
			// Invoke blocks the caller until DoBegin has finished on the splash thread.
			initEvent.WaitOne();
			Invoke(new RangeInvoker(DoBegin), new object[] { minimum, maximum });
		} // Begin

		public void AbortWork()
		{
			// Unlike Begin, this does not wait on initEvent, so the window handle must already
			// exist for Invoke to work.
			Invoke(new MethodInvoker(DoAbortWork));
		} // AbortWork

		public void Begin()
		{
			initEvent.WaitOne();
			Invoke(new MethodInvoker(DoBegin));
		} // Begin

		public void SetRange(int minimum, int maximum)
		{
			initEvent.WaitOne();
			Invoke(new RangeInvoker(DoSetRange), new object[] { minimum, maximum });
		} // SetRange

		public delegate void RangeInvoker(int minimum, int maximum);

		/// <summary>
		/// Marshals only when called off the splash thread. DoEnd and the key handler call it on
		/// that thread, where it runs DoSetText directly.
		/// </summary>
		public void SetText(string text)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new SetTextInvoker(DoSetText), new object[] { text });
			} // if
			else
			{
				DoSetText(text);
			}
		} // SetText

		public void SetExitText(string text)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new SetTextInvoker(DoSetExitText), new object[] { text });
			} // if
			else
			{
				DoSetExitText(text);
			}
		} // SetExitText

		public delegate void SetTextInvoker(string text);

		public void Increment(int val)
		{
			// Increment, StepTo and End always go through Invoke and, like AbortWork, do not wait
			// on initEvent.
			Invoke(new IncrementInvoker(DoIncrement), new object[] { val });
		} // Increment

		public delegate void IncrementInvoker(int val);

		public void StepTo(int val)
		{
			Invoke(new StepToInvoker(DoStepTo), new object[] { val });
		} // StepTo

		public delegate void StepToInvoker(int val);

		public bool IsAborting
		{
			get
			{
				// A zero timeout polls without blocking; the result is true once Esc has signaled
				// abortEvent.
				return abortEvent.WaitOne(0, false);
			} // get
		} // IsAborting

		public void End()
		{
			Invoke(new MethodInvoker(DoEnd));
		} // End
		#endregion

		#region Private Members

		private delegate void CloseSplashFormDelegate();
		public delegate void setStepDelegate(int step);
		/// <summary>
		/// The single shared instance, assigned on the splash thread and cleared by CloseForm.
		/// </summary>
		private static SplashScreen ms_frmSplash = null;
		private static Thread ms_oThread = null;

		// Flag for internal use
		private static bool ms_InternalUse = false;

		// online mode shows the colored picture, otherwise the black and white one
		private static bool ms_OnlineMode = true;

		private static PictureBox ms_PictureBox = null;

		/// <summary>
		/// Manual-reset, so once ShowForm sets it, every wait returns immediately until
		/// ShowSplashScreen resets it.
		/// </summary>
		private static ManualResetEvent initEvent = new ManualResetEvent(false);
		private static ManualResetEvent abortEvent = new ManualResetEvent(false);

		private const string REG_KEY_INITIALIZATION  = "Initialization";
		private const string REGVALUE_PB_MILISECOND_INCREMENT = "Increment";
		private const string REGVALUE_PB_PERCENTS = "Percents";

		#endregion

	} //  SplashScreen
}
