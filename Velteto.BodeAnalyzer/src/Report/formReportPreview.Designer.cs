using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;

using PerpetuumSoft.Framework.Drawing;
using PerpetuumSoft.Reporting.Components;
using PerpetuumSoft.Reporting.DOM;
using PerpetuumSoft.Reporting.View;
using PerpetuumSoft.Reporting.Windows.Forms;

using Velteto.BodeAnalyzer.Report;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.Forms;

using PaperKind = PerpetuumSoft.Reporting.DOM.PaperKind;
using Action = PerpetuumSoft.Reporting.Windows.Forms.Action;

namespace Velteto.BodeAnalyzer.Report
{
    public class formReportPreview : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Fields

        // transformation helpers
        private ReportTransformationHelper reportTransformationHelper;

        // Letter size 8.5 inch × 11 inch (215.9 × 279.4 mm)
        private const double LetterWidth = 21.59;
        private const double LetterHeight = 27.94;

        // private fields
        private System.Drawing.Printing.PaperKind mLastPaperKind;
        private static PrinterSettings printerSettings = null;

        #endregion // Fields

        #region Internal classes

        private class ReportTransformationHelper
        {
            #region Properties

            // Contains all reports and the corresponding Move regions and vectors.
            public List<ReportTransformation> ReportTransformations
            {
                get { return mReportTransformations; }
                set { mReportTransformations = value; }
            }

            // target paper format
            public PaperKind TransformToPaperKind
            {
                get { return mTransformToPaperKind; }
                set { mTransformToPaperKind = value; }
            }

            #endregion // Properties

            #region Fields

            private List<ReportTransformation> mReportTransformations;
            private PaperKind mTransformToPaperKind;

            #endregion // Fields 

            #region Constructors

            public ReportTransformationHelper(PaperKind transformToPaperKind)
            {
                mTransformToPaperKind = transformToPaperKind;

                mReportTransformations = new List<ReportTransformation>();
            }

            public ReportTransformationHelper()
            {
                mReportTransformations = new List<ReportTransformation>();
            }

            #endregion // Constructors 

            #region Public presentation methods

            // Transformation routine of any type of report control.
            public Vector TransformVector(string key, ReportControl control)
            {
                if (null == mReportTransformations)
                {
                    return new Vector(0, 0);
                }

                int i;

                for (i = 0; i < mReportTransformations.Count; i++)
                {
                    if (mReportTransformations[i].Name == key && mTransformToPaperKind == mReportTransformations[i].PaperKind)
                    {
                        string name = control.Name;
                        int j;

                        for (j = 0; j < mReportTransformations[i].MoveRegion.Count; j++)
                        {
                            if (ControlInRect(mReportTransformations[i].MoveRegion[j].SnapRectangle, control))
                            {
                                return mReportTransformations[i].MoveRegion[j].MoveVector;
                            }
                        }

                        break;
                    }
                }

                return new Vector(0, 0);
            }

            #endregion // Public presentation methods

            #region Private methods

            private bool ControlInRect(RectangleF rec, ReportControl control)
            {
                //Convert size units to cm
                Vector size = control.Size.ConvertUnits(Unit.InternalUnit, Unit.Centimeter);

                //Convert location units to cm
                Vector loc = control.Location.ConvertUnits(Unit.InternalUnit, Unit.Centimeter);

                double r_x1 = rec.X;
                double r_x2 = r_x1 + rec.Width;
                double r_y1 = rec.Y;
                double r_y2 = r_y1 + rec.Height;

                // 1----
                // |   |
                // ----2
                // This rectangle has two corners. The comparison will be based on the corners only.

                // Compare by left up corner
                double c_x1 = loc.X;
                double c_x2 = loc.X + size.Width;
                double c_y1 = loc.Y;
                double c_y2 = loc.Y + size.Height;

                if (
                    (c_x1 >= r_x1 && c_x1 <= r_x2)
                    &&
                    (c_x2 >= r_x1 && c_x2 <= r_x2)
                    &&
                    (c_y1 >= r_y1 && c_y1 <= r_y2)
                    &&
                    (c_y2 >= r_y1 && c_y2 <= r_y2)
                )
                {
                    return true;
                }

                return false;
            }

            #endregion // Private methods
        }

        private class ReportTransformation
        {
            #region Public Properties

            public string Name { get { return mName; } set { mName = value; } }
            public PaperKind PaperKind { get { return mPaperKind; } set { mPaperKind = value; } }
            public List<MoveRegion> MoveRegion { get { return mMoveRegions; } set { mMoveRegions = value; } }

            #endregion // Public Properties

            #region Fields

            private string mName;
            private List<MoveRegion> mMoveRegions;
            private PaperKind mPaperKind;

            #endregion // Fields

            #region Constructors

            public ReportTransformation(string name, PaperKind paperKind)
            {
                mName = name;
                mPaperKind = paperKind;
                mMoveRegions = new List<MoveRegion>();
            }

            public ReportTransformation(string name)
            {
                mName = name;
                mPaperKind = PaperKind.Letter;
                mMoveRegions = new List<MoveRegion>();
            }

            #endregion // Constructors
        }

        private class MoveRegion
        {
            #region Public Properties

            public Vector MoveVector { get { return mMoveVector; } set { mMoveVector = value; } }
            public RectangleF SnapRectangle { get { return mSnapRectangle; } set { mSnapRectangle = value; } }

            #endregion // Public Properties

            #region Fields

            private Vector mMoveVector;
            private RectangleF mSnapRectangle;

            #endregion // Fields

            #region Constructors

            public MoveRegion(RectangleF snapRectangle, Vector moveVector)
            {
                mMoveVector = moveVector;
                mSnapRectangle = snapRectangle;
            }

            #endregion // Constructors
        }
        #endregion // Internal classes

        private void InitializeReportTransformations()
        {
            reportTransformationHelper = new ReportTransformationHelper(PaperKind.A4);

            ReportTransformation c = new ReportTransformation("Impedance");
            c.MoveRegion.Add(new MoveRegion(new RectangleF(10.0f, 2.2f, 9.5f, 17.0f), new Vector(-0.9, 0)));
            c.MoveRegion.Add(new MoveRegion(new RectangleF(19.8f, -2.0f, 8.8f, 22.4f), new Vector(-1.8, 0)));
            reportTransformationHelper.ReportTransformations.Add(c);
        }

        #region Constructor

        public formReportPreview(IReportSource source)
        {
            InitializeComponent();

            // Loads Paper presentation transformations
            this.InitializeReportTransformations();

            new Action(reportViewer1.Actions,
                formReportTest.PrintingType.PrintDialog.ToString(),
                "Printing from Dialog",
                "Printing from Dialog",
                false,
                new System.EventHandler(this.PrintDialog_Execute)
            );

            reportViewer1.Actions[formReportTest.PrintingType.PrintDialog.ToString()].Executing +=
                     new Action.ExecutingEventHandler(PrintDialog_FromAction);

            reportViewer1.Source = source;

            reportViewer1.Source.GetReportParameter +=
                new GetReportParameterEventHandler(reportSlot_GetReportParameter);

            reportViewer1.Actions[formReportTest.PrintingType.Print.ToString()].Executing +=
                    new Action.ExecutingEventHandler(Print_FromAction);
        }

        #endregion // Constructor

        private void PrintDialog_Execute(Object sender, EventArgs e)
        {
            throw new Exception("PrintDialog_Execute is not implemented");
        }

        #region Event handlers

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            reportViewer1.Actions[formReportTest.PrintingType.PrintDialog.ToString()].ExecuteAction();
        }

        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        /// <summary>
        /// Shows program help
        /// </summary>
        private void ShowHelp()
        {
            Help.ShowHelp(this, BodeHelp.HelpPath, HelpNavigator.TableOfContents);
        }

        /// <summary>
        /// Shows about dialog.
        /// </summary>
        private void ShowAbout()
        {
            AboutFormNew aboutForm = new AboutFormNew();
            aboutForm.ShowDialog(this);
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowAbout();
        }

        private void formReportPreview_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }

            Settings.Default.ReportPreviewWindowSize = this.Size;
            Settings.Default.ReportPreviewLocation = this.Location;
            Settings.Default.Save();
        }

        private void formReportPreview_Load(object sender, EventArgs e)
        {
            this.Size = Settings.Default.ReportPreviewWindowSize;
            this.Location = Settings.Default.ReportPreviewLocation;
        }

        private void bode100WebsiteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BodeWebSite.Show(); 
        }

        /// <summary>
        /// Get printer
        /// </summary>
        /// <returns>null if cancel was pressed</returns>
        private PrinterSettings GetPrinterSettings(bool defaultPrinter)
        {
            PrinterSettings pSettings = printerSettings ?? new PrinterSettings();

            if (defaultPrinter)
            {
                return pSettings;
            }

            using (System.Windows.Forms.PrintDialog PD = new System.Windows.Forms.PrintDialog())
            {
                PD.PrinterSettings = pSettings;

                if (DialogResult.OK == PD.ShowDialog())
                {
                    pSettings = PD.PrinterSettings;
                    printerSettings = pSettings;
                }
                else
                {
                    // cancelled, there is NO printer available
                    pSettings = null;
                }
            }

            return pSettings;
        }

        private PaperKind ConvertPaperKind(System.Drawing.Printing.PaperKind pKind)
        {
            // Initialize matching the value of default
            PerpetuumSoft.Reporting.DOM.PaperKind pFormat = PerpetuumSoft.Reporting.DOM.PaperKind.A4;

            switch (pKind)
            {
                case System.Drawing.Printing.PaperKind.A4:
                    pFormat = PaperKind.A4;
                    break;

                case System.Drawing.Printing.PaperKind.Letter:
                    pFormat = PaperKind.Letter;
                    break;

                default:
                    pFormat = PaperKind.A4;
                    break;
            }

            return pFormat;
        }

        private void SetPaperFormatAndPrint(bool defaultPrinter)
        {
            // Dynamic changing reports without using Page setup first
            try
            {
                // reporttransformations are done here
                ReportPrintDocument printDocument = new ReportPrintDocument();

                // get used printer
                PrinterSettings pSettings = GetPrinterSettings(defaultPrinter);
                if (null == pSettings)
                {
                    return;
                }

                // get used paper format
                PerpetuumSoft.Reporting.DOM.PaperKind pFormat = ConvertPaperKind(pSettings.DefaultPageSettings.PaperSize.Kind);

                // Check the paper format, Letter or A4 are only allowed
                if (pSettings.DefaultPageSettings.PaperSize.Kind != System.Drawing.Printing.PaperKind.Letter &&
                    pSettings.DefaultPageSettings.PaperSize.Kind != System.Drawing.Printing.PaperKind.A4)
                {
                    MessageBox.Show(Resources.MsgBoxWrongPrinterFormat,
                                    Resources.MsgBoxCaptionError,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return;
                }

                // loading and saving of the report design is done here
                PerpetuumSoft.Reporting.DOM.Document reportDocumentOriginal = ((ReportSlot)(object)(reportViewer1.Source)).LoadReport();
                PerpetuumSoft.Reporting.DOM.Document reportDocumentCopy = ((ReportSlot)(object)(reportViewer1.Source)).LoadReport();
                ((ReportSlot)(object)(reportViewer1.Source)).SaveReport(reportDocumentOriginal);

                // Save old Zoom state
                Zoom zoomcopy = new Zoom(reportViewer1.Zoom.Mode, reportViewer1.Zoom.Scale);

                // get printer
                printDocument.PrinterSettings = pSettings;
                printDocument.Source = reportViewer1.Source;

                // Has to be re-rendered because the printer capabilities or format have changed.
                if (this.mLastPaperKind != pSettings.DefaultPageSettings.PaperSize.Kind || null == printDocument.Document)
                {
                    printDocument.Source.RenderDocument();
                }

                this.mLastPaperKind = pSettings.DefaultPageSettings.PaperSize.Kind;

                printDocument.Print();

                ((ReportSlot)(object)(reportViewer1.Source)).SaveReport(reportDocumentCopy);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("formReportPreview.SetPaperFormatAndPrint: Exception occured: " + ex.Message + Environment.NewLine + " (" + ex.ToString() + ")" + ex.StackTrace);
            }
        }
        #endregion // Event handlers

        #region Event triggering

        private void PrintDialog_FromAction(object sender, ExecutingEventArgs e)
        {
            SetPaperFormatAndPrint(false);
            e.Handled = true; // prevent standard action
        }

        private void Print_FromAction(object sender, ExecutingEventArgs e)
        {
            SetPaperFormatAndPrint(true);
            e.Handled = true; // prevent standard action
        }
        #endregion // Event triggering

        public void PrintWithoutPreview(formReportTest.PrintingType printingType)
        {
            // print previews are opened - just return
            if (printingType == formReportTest.PrintingType.PrinterPreview)
            {
                return;
            }
            // print remaining stuff
            reportViewer1.Actions[printingType.ToString()].ExecuteAction();
        }

        private void reportSlot_GetReportParameter(object sender, GetReportParameterEventArgs e)
        {
        }

        #region Windows Form Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Velteto.BodeAnalyzer.Properties.Settings settings1 = new Velteto.BodeAnalyzer.Properties.Settings();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formReportPreview));
            this.reportManager1 = new PerpetuumSoft.Reporting.Components.ReportManager(this.components);
            this.reportViewer1 = new PerpetuumSoft.Reporting.View.ReportViewer();
            this.SuspendLayout();
            // 
            // reportManager1
            // 
            this.reportManager1.DataSources = new PerpetuumSoft.Reporting.Components.ObjectPointerCollection(new string[0], new object[0]);
            this.reportManager1.OwnerForm = this;
            // 
            // reportViewer1
            // 
            this.reportViewer1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.reportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer1.Location = new System.Drawing.Point(0, 0);
            this.reportViewer1.Name = "reportViewer1";
            this.reportViewer1.PageIndex = 0;
            this.reportViewer1.ShowContent = false;
            this.reportViewer1.ShowDesigner = false;
            this.reportViewer1.ShowExport = false;
            this.reportViewer1.ShowNavigator = false;
            this.reportViewer1.ShowOpen = false;
            this.reportViewer1.ShowSave = false;
            this.reportViewer1.Size = new System.Drawing.Size(761, 577);
            this.reportViewer1.SplashForm = null;
            this.reportViewer1.TabIndex = 0;
            this.reportViewer1.ViewMode = PerpetuumSoft.Reporting.View.ViewMode.WholePageWidth;
            // 
            // formReportPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(761, 577);
            this.Controls.Add(this.reportViewer1);
            settings1.CalibrationMode = 1;
            settings1.ChangeTimerResolution = true;
            settings1.ChartGridLineColor = "224;224;224";
            settings1.ChartRenderEngine = "GDIPlus";
            settings1.CleanUpWorkingDir = false;
            settings1.DigitalFilterForMeasurement = 1;
            settings1.EnhancedChartOptions = false;
            settings1.IntMethodDelayIgnoreFrequencysFrom = 1000D;
            settings1.IntMethodDelayMultiplier = 2;
            settings1.IntMethodDelayNumberOfPoints = 10;
            settings1.JumpThresholdLinear = double.NaN;
            settings1.JumpThresholdLog = double.NaN;
            settings1.JumpThresholdNyquist = 0D;
            settings1.JumpThresholdPolar = 0D;
            settings1.JumpThresholdSmith = 0D;
            settings1.MainWindowLocation = new System.Drawing.Point(0, 0);
            settings1.MainWindowSize = new System.Drawing.Size(1024, 768);
            settings1.OLabWebSiteNameMenu = "&Web site";
            settings1.PhaseMarginC1Method = 1;
            settings1.RecentFileDisplayCount = 10;
            settings1.RecentFiles = null;
            settings1.RecentFileSaveCount = 100;
            settings1.ReportPreviewLocation = new System.Drawing.Point(0, 0);
            settings1.ReportPreviewWindowSize = new System.Drawing.Size(769, 611);
            settings1.SettingsKey = Velteto.BodeAnalyzer.Properties.Resources.MailSupport;
            settings1.Testing = false;
            settings1.ToolStripCommentFunctionParentName = Velteto.BodeAnalyzer.Properties.Resources.MailSupport;
            settings1.ToolStripCommentFunctionVisible = true;
            settings1.ToolStripMainFunctionsParentName = Velteto.BodeAnalyzer.Properties.Resources.MailSupport;
            settings1.ToolStripMainFunctionsVisible = true;
            settings1.ToolStripMeasurementModesParentName = Velteto.BodeAnalyzer.Properties.Resources.MailSupport;
            settings1.ToolStripMeasurementModesVisible = true;
            settings1.ToolStripProbeCalParentName = Velteto.BodeAnalyzer.Properties.Resources.MailSupport;
            settings1.ToolStripProbeCalVisible = true;
            settings1.ToolStripTraceFunctionParentName = Velteto.BodeAnalyzer.Properties.Resources.MailSupport;
            settings1.ToolStripTraceFunctionVisible = true;
            settings1.ToolStripUserCalParentName = Velteto.BodeAnalyzer.Properties.Resources.MailSupport;
            settings1.ToolStripUserCalVisible = true;
            settings1.UseWordClipboardIfAvailable = true;
            settings1.WebSite = "http://www.example-maker.example/";
            settings1.WebSiteContact = "http://www.example-maker.example/contact-form/";
            settings1.WriteConverterOutputToFile = false;
            this.DataBindings.Add(new System.Windows.Forms.Binding("Location", settings1, "ReportPreviewLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(674, 557);
            this.Name = "formReportPreview";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Report Preview";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formReportPreview_FormClosing);
            this.Load += new System.EventHandler(this.formReportPreview_Load);
            this.ResumeLayout(false);

        }

        #endregion
        
        private ReportManager reportManager1;
        private PerpetuumSoft.Reporting.View.ReportViewer reportViewer1;
    }
}
