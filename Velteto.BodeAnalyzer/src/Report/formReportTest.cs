/*
 * Turns measurement results into printed or previewed reports using PerpetuumSoft templates held
 * by a form that is never visibly shown, since it has zero opacity and no taskbar entry. Five
 * binding sources are registered with the report manager under fixed data-source names that the
 * templates bind to. The two public Prepare methods load parts of a ReportData into those binding
 * sources, pick a template slot and pass it to PrintingTheReport. GetReportSlot picks the template
 * from the measurement type, the page count and whether the default printer's paper is A4; the
 * page count comes from the sweep chart style. PrintingTheReport prepares the slot and then either
 * shows formReportPreview modally or prints through it, depending on the PrintingType given at
 * construction.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Properties;
using PerpetuumSoft.Reporting.Components;
using PerpetuumSoft.Reporting.View;

#endregion

namespace Velteto.BodeAnalyzer.Report
{
    /// <summary>
    ///     Summary description for formReportTest.
    /// </summary>
    public class formReportTest : Form
    {
        /// <summary>
        ///     Type of the printing device.
        /// </summary>
        public enum PrintingType
        {
            /// <summary>
            ///     Print On Local printer.
            /// </summary>
            Print = 0,

            /// <summary>
            ///     Print On Local printer.
            /// </summary>
            PrintDialog,

            /// <summary>
            ///     Print On Printer and Preview.
            /// </summary>
            PrinterPreview
        };

        /// <summary>
        /// </summary>
        private PrintingType mDirectPrint;

        /// <summary>
        /// </summary>
        private MeasurementType mMeasType;

        public int tbsize = 7;

        private PrintDialog printDialogReport;

        private System.ComponentModel.IContainer components;

        private BindingSource bindingSource1;

        private ReportManager reportManager1;

        private InlineReportSlot inlineReportSlot1;

        private BindingSource bindingSource2;

        #region Controls

        /// <summary>
        /// A4 template used for one-page reports of all three sweep measurement types.
        /// </summary>
        private InlineReportSlot inlineReportSlotSweep;

        private BindingSource bindingSource3;

        private InlineReportSlot inlineReportSlotSingleFrequ;
        private InlineReportSlot inlineReportSlotImpedance;

        #endregion

        /// <summary>
        /// A4 template for sweep reports whose chart style needs two pages.
        /// </summary>
        private InlineReportSlot inlineReportSlotSweep2;

        private BindingSource bindingSource4;
        private InlineReportSlot inlineReportSlotLevelShape;
        private BindingSource bindingSourceShapedLevel;

        #region PerpetuumSoft Controls

        private ReportViewer reportViewer1;

        #endregion

        /// <summary>
        /// GetReportSlot picks this instead of inlineReportSlotSweep whenever the default paper is
        /// not A4. The other fields ending in Let pair with their A4 slots in the same way.
        /// </summary>
        private InlineReportSlot inlineReportSlotSweepLet;

        private InlineReportSlot inlineReportSlotSweep2Let;

        private InlineReportSlot inlineReportSlotSingleFrequLet;

        private InlineReportSlot inlineReportSlotImpedanceLet;

        private InlineReportSlot inlineReportSlotLevelShapeLet;

        /// <summary>
        ///     Initialize component binding sources.
        /// </summary>
        private void InitializeComponentBindingSources()
        {
            // Binding to types gives the report manager a schema before any real data exists, and
            // the Prepare methods later replace each DataSource with an instance. This must run
            // after InitializeComponent, which creates the binding sources.
            bindingSource1.DataSource = typeof(SingleFreqTestData);
            bindingSource2.DataSource = typeof(SweepTestData);
            bindingSource3.DataSource = typeof(ImpedanceTestData);
            bindingSource4.DataSource = typeof(GeneralTestData);
            bindingSourceShapedLevel.DataSource = typeof(LevelShapeData);
        }


        /// <summary>
        ///     Initializes a new instance of the <see cref="formReportTest" /> class.
        /// </summary>
        public formReportTest()
        {
            InitializeComponent();
            InitializeComponentBindingSources();
        }


        /// <summary>
        ///     Initializes a new instance of the <see cref="formReportTest" /> class with printing option.
        /// </summary>
        /// <param name="printingTo">Printing Type.</param>
        public formReportTest(PrintingType printingTo)
        {
            // When the parameterless constructor is used instead, mDirectPrint keeps its zero
            // value, Print.
            InitializeComponent();
            InitializeComponentBindingSources();
            mDirectPrint = printingTo;
        }


        private void formReportTest_Load(object sender, EventArgs e)
        {
            // reportSlot_RenderCompleted returns at once, so these subscriptions add no behaviour
            // to rendering.
            inlineReportSlot1.RenderCompleted += reportSlot_RenderCompleted;
            inlineReportSlotSweep.RenderCompleted += reportSlot_RenderCompleted;
            inlineReportSlotImpedance.RenderCompleted += reportSlot_RenderCompleted;
            inlineReportSlotSingleFrequ.RenderCompleted += reportSlot_RenderCompleted;
        }

        /// <summary>
        ///     Printing the report.
        /// </summary>
        /// <param name="slot">The Report slot.</param>
        private void PrintingTheReport(ReportSlot slot)
        {
            // Only PrinterPreview opens a modal preview; both Print and PrintDialog go through
            // directPrint.
            if (mDirectPrint == PrintingType.PrinterPreview)
            {
                printPreview(slot);
            }
            else
            {
                directPrint(slot);
            }
        }


        /// <summary>
        ///     Prepares the Shaped Level Report
        /// </summary>
        /// <param name="measType">Measurement Type.</param>
        /// <param name="data">The Shaped Level Data.</param>
        public void PrepareShapedLevelReport(MeasurementType measType, object data)
        {
            try
            {
                // mMeasType is set before printing because the parameter handler reads it while
                // the slot is being prepared.
                mMeasType = measType;
                // The handler is attached only for this one print and removed right after it, so
                // repeated calls do not stack handlers on the slot.
                inlineReportSlotLevelShape.GetReportParameter += inlineReportSlotLevelShape_GetReportParameter;
                // data must be a ReportData, otherwise the cast yields null and the property
                // access throws. The empty catch below swallows that and any other exception, so
                // the call then ends without printing and without telling the caller.
                bindingSource4.DataSource = (data as ReportData).DataGeneral;
                bindingSourceShapedLevel.DataSource = (data as ReportData).LevelShapeData;

                PrintingTheReport(inlineReportSlotLevelShape);
                inlineReportSlotLevelShape.GetReportParameter -= inlineReportSlotLevelShape_GetReportParameter;
            }
            catch (Exception)
            {
            }
        }

        private string GetReportMeasurementMode() 
        {
            // Only the three sweep types have a label; every other measurement type gives an empty
            // MeasurementMode parameter.
            switch (mMeasType)
            {
                case MeasurementType.Sweep:
                    return "Sweep";
                case MeasurementType.SweepExternalCoupler:
                    return "Sweep External Coupler";
                case MeasurementType.SweepImpAdapters:
                    return "Sweep Impedance Adapter";
            }
            return string.Empty;
        }

        private void inlineReportSlotLevelShape_GetReportParameter(object sender, GetReportParameterEventArgs e)
        {
            // Writes the label for mMeasType into the report parameter looked up by the name
            // MeasurementMode.
            e.Parameters["MeasurementMode"].Value = GetReportMeasurementMode();
        }

        /// <summary>
        ///     Gets the report slot.
        /// </summary>
        /// <param name="measType">Measurement Type.</param>
        /// <param name="numPages">Number of page.</param>
        /// <param name="ps">Printer Settings.</param>
        /// <returns>The report slot.</returns>
        public ReportSlot GetReportSlot(MeasurementType measType, int numPages, PrinterSettings ps)
        {
            ReportSlot rs = null;
            bool a4;
            try
            {
                // A new PrinterSettings describes the system default printer, so the layout choice
                // follows that printer's default paper size.
                a4 = ps.DefaultPageSettings.PaperSize.Kind == PaperKind.A4;
            }
            catch (InvalidPrinterException)
            {
                a4 = true; // no printer installed: the report is laid out on A4
            }

            // Example: Sweep with numPages 2 on A4 paper returns inlineReportSlotSweep2, and on
            // any other paper returns inlineReportSlotSweep2Let. For the sweep types, a numPages
            // other than 1 or 2 leaves rs null, and so does any measurement type not listed here.
            switch (measType)
            {
                case MeasurementType.Sweep:

                    if (numPages == 1)
                    {
                        if (a4)
                        {
                            rs = inlineReportSlotSweep;
                        }
                        else
                        {
                            rs = inlineReportSlotSweepLet;
                        }
                    }
                    else if (numPages == 2)
                    {
                        if (a4)
                        {
                            rs = inlineReportSlotSweep2;
                        }
                        else
                        {
                            rs = inlineReportSlotSweep2Let;
                        }
                    }

                    break;
                case MeasurementType.SweepExternalCoupler:

                    if (numPages == 1)
                    {
                        if (a4)
                        {
                            rs = inlineReportSlotSweep;
                        }
                        else
                        {
                            rs = inlineReportSlotSweepLet;
                        }
                    }
                    else if (numPages == 2)
                    {
                        if (a4)
                        {
                            rs = inlineReportSlotSweep2;
                        }
                        else
                        {
                            rs = inlineReportSlotSweep2Let;
                        }
                    }

                    break;
                case MeasurementType.SweepImpAdapters:

                    if (numPages == 1)
                    {
                        if (a4)
                        {
                            rs = inlineReportSlotSweep;
                        }
                        else
                        {
                            rs = inlineReportSlotSweepLet;
                        }
                    }
                    else if (numPages == 2)
                    {
                        if (a4)
                        {
                            rs = inlineReportSlotSweep2;
                        }
                        else
                        {
                            rs = inlineReportSlotSweep2Let;
                        }
                    }

                    break;
                // Single-frequency and impedance reports ignore numPages and have one template per
                // paper choice.
                case MeasurementType.SingleFrequency:
                    if (a4)
                    {
                        rs = inlineReportSlotSingleFrequ;
                    }
                    else
                    {
                        rs = inlineReportSlotSingleFrequLet;
                    }

                    break;
                case MeasurementType.Impedance:
                    if (a4)
                    {
                        rs = inlineReportSlotImpedance;
                    }
                    else
                    {
                        rs = inlineReportSlotImpedanceLet;
                    }

                    break;
            }

            // Unmatched cases return null, and PrintingTheReport then throws when it calls Prepare
            // on that null slot.
            return rs;
        }


        /// <summary>
        ///     Prepares the measurement report.
        /// </summary>
        /// <param name="bodeApp">The BodeApplication.</param>
        /// <param name="index">The measurement index.</param>
        /// <param name="data">The Measurement Data.</param>
        public void PrepareMeasurementReport(BodeApplication bodeApp, int index, object data)
        {
            // data must be a ReportData, otherwise every as-cast below yields null and the first
            // property access throws; this method has no catch.
            ReportSlot rs = null;

            // Setting The General Data.
            bindingSource4.DataSource = (data as ReportData).DataGeneral;

            // Printer Settings
            var ps = new PrinterSettings();

            #region Binding the Sorce of Reporting according to the measurement type

            // The value stays 0 for single-frequency and impedance tests, which GetReportSlot
            // accepts because it does not read the page count for those types.
            var reportPages = 0;
            // The measurement type is read from the application's selected test, not from data, so
            // both must describe the same test for the bound data to fit the chosen template.
            switch (bodeApp.Document.SelectedTest.MeasType)
            {
                case MeasurementType.Sweep:
                    bindingSource2.DataSource = (data as ReportData).DataSweep;
                    // Example: ChartStyle 9 gives 2 pages and, on A4, the Sweep2 template;
                    // ChartStyle 3 gives 1 page and the one-page Sweep template.
                    reportPages = NumberOfReportPages((data as ReportData).DataSweep.ChartStyle);
                    break;
                case MeasurementType.SweepExternalCoupler:
                    bindingSource2.DataSource = (data as ReportData).DataSweep;
                    reportPages = NumberOfReportPages((data as ReportData).DataSweep.ChartStyle);
                    break;
                case MeasurementType.SweepImpAdapters:
                    bindingSource2.DataSource = (data as ReportData).DataSweep;
                    reportPages = NumberOfReportPages((data as ReportData).DataSweep.ChartStyle);
                    break;
                case MeasurementType.SingleFrequency:
                    bindingSource1.DataSource = (data as ReportData).DataSingleFrequ;
                    break;
                case MeasurementType.Impedance:
                    bindingSource3.DataSource = (data as ReportData).DataImpedance;
                    break;
            }

            #endregion


            // The binding sources are filled before the slot is chosen and prepared, so the report
            // reads this call's data.
            rs = GetReportSlot(bodeApp.Document.SelectedTest.MeasType, reportPages, ps);

            PrintingTheReport(rs);
        }


        /// <summary>
        ///     Gets the number of report pages.
        /// </summary>
        /// <param name="chartStyle">Chart Style.</param>
        /// <returns>Number of pages.</returns>
        private int NumberOfReportPages(int chartStyle)
        {
            // Chart styles 6, 9 and 12 need the two-page layout, and every other value, including
            // unknown ones, falls back to one page.
            switch (chartStyle)
            {
                case 6:
                    return 2;

                case 9:
                    return 2;

                case 12:
                    return 2;
            }

            return 1;
        }

        private void reportSlot_RenderCompleted(object sender, EventArgs e)
        {
            return;
        }


        /// <summary>
        ///     Directs the printing device.
        /// </summary>
        /// <param name="slot">The report slot.</param>
        private void directPrint(ReportSlot slot)
        {
            // Prepare builds the report from the current binding-source data before the slot is
            // handed to formReportPreview.
            slot.Prepare();

            using (var rpw = new formReportPreview(slot))
            {
                // mDirectPrint here is Print or PrintDialog, because PrinterPreview is routed to
                // printPreview. The using block disposes the unshown form once printing returns.
                rpw.PrintWithoutPreview(mDirectPrint);
            }
        }


        /// <summary>
        ///     Prints the preview.
        /// </summary>
        /// <param name="slot">The report slot.</param>
        private void printPreview(ReportSlot slot)
        {
            slot.Prepare();
            using (var rpw = new formReportPreview(slot))
            {
                // Blocks until the preview is closed, with this form as its owner.
                rpw.ShowDialog(this);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Clean any resources being used.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes the report manager, report slots and binding
            // sources created with that container.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }


        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formReportTest));
            this.reportManager1 = new PerpetuumSoft.Reporting.Components.ReportManager(this.components);
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSource2 = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSource3 = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSource4 = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSourceShapedLevel = new System.Windows.Forms.BindingSource(this.components);
            this.inlineReportSlot1 = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            this.inlineReportSlotSweep = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            this.inlineReportSlotSweep2 = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            this.inlineReportSlotSingleFrequ = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            this.inlineReportSlotImpedance = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            this.inlineReportSlotLevelShape = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            this.inlineReportSlotSweepLet = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            this.inlineReportSlotSweep2Let = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            this.inlineReportSlotSingleFrequLet = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            this.inlineReportSlotImpedanceLet = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            this.inlineReportSlotLevelShapeLet = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            this.printDialogReport = new System.Windows.Forms.PrintDialog();
            this.reportViewer1 = new PerpetuumSoft.Reporting.View.ReportViewer();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceShapedLevel)).BeginInit();
            this.SuspendLayout();
            // 
            // reportManager1
            // 
            this.reportManager1.DataSources = new PerpetuumSoft.Reporting.Components.ObjectPointerCollection(new string[] {
            "SingleFreqData",
            "SweepData",
            "ImedanceData",
            "GeneralData",
            "ShapedLevel"}, new object[] {
            this.bindingSource1,
            this.bindingSource2,
            this.bindingSource3,
            this.bindingSource4,
            this.bindingSourceShapedLevel});
            this.reportManager1.OwnerForm = this;
            this.reportManager1.Reports.AddRange(new PerpetuumSoft.Reporting.Components.ReportSlot[] {
            this.inlineReportSlot1,
            this.inlineReportSlotSweep,
            this.inlineReportSlotSweep2,
            this.inlineReportSlotSingleFrequ,
            this.inlineReportSlotImpedance,
            this.inlineReportSlotLevelShape,
            this.inlineReportSlotSweepLet,
            this.inlineReportSlotSweep2Let,
            this.inlineReportSlotSingleFrequLet,
            this.inlineReportSlotImpedanceLet,
            this.inlineReportSlotLevelShapeLet});
            // 
            // inlineReportSlot1
            // 
            this.inlineReportSlot1.DocumentStream = resources.GetString("inlineReportSlot1.DocumentStream");
            this.inlineReportSlot1.ReportName = "Slot1";
            // 
            // inlineReportSlotSweep
            // 
            this.inlineReportSlotSweep.DocumentStream = resources.GetString("inlineReportSlotSweep.DocumentStream");
            this.inlineReportSlotSweep.ReportName = "Sweep";
            // 
            // inlineReportSlotSweep2
            // 
            this.inlineReportSlotSweep2.DocumentStream = resources.GetString("inlineReportSlotSweep2.DocumentStream");
            this.inlineReportSlotSweep2.ReportName = "Sweep2";
            // 
            // inlineReportSlotSingleFrequ
            // 
            this.inlineReportSlotSingleFrequ.DocumentStream = resources.GetString("inlineReportSlotSingleFrequ.DocumentStream");
            this.inlineReportSlotSingleFrequ.ReportName = "SingleFrequ";
            // 
            // inlineReportSlotImpedance
            // 
            this.inlineReportSlotImpedance.DocumentStream = resources.GetString("inlineReportSlotImpedance.DocumentStream");
            this.inlineReportSlotImpedance.ReportName = "Impedance";
            // 
            // inlineReportSlotLevelShape
            // 
            this.inlineReportSlotLevelShape.DocumentStream = resources.GetString("inlineReportSlotLevelShape.DocumentStream");
            this.inlineReportSlotLevelShape.ReportName = "LevelShape";
            // 
            // inlineReportSlotSweepLet
            // 
            this.inlineReportSlotSweepLet.DocumentStream = resources.GetString("inlineReportSlotSweepLet.DocumentStream");
            this.inlineReportSlotSweepLet.ReportName = "SweepLet";
            // 
            // inlineReportSlotSweep2Let
            // 
            this.inlineReportSlotSweep2Let.DocumentStream = resources.GetString("inlineReportSlotSweep2Let.DocumentStream");
            this.inlineReportSlotSweep2Let.ReportName = "Sweep2Let";
            // 
            // inlineReportSlotSingleFrequLet
            // 
            this.inlineReportSlotSingleFrequLet.DocumentStream = resources.GetString("inlineReportSlotSingleFrequLet.DocumentStream");
            this.inlineReportSlotSingleFrequLet.ReportName = "singleFrequLet";
            // 
            // inlineReportSlotImpedanceLet
            // 
            this.inlineReportSlotImpedanceLet.DocumentStream = resources.GetString("inlineReportSlotImpedanceLet.DocumentStream");
            this.inlineReportSlotImpedanceLet.ReportName = "ImpedanceLet";
            // 
            // inlineReportSlotLevelShapeLet
            // 
            this.inlineReportSlotLevelShapeLet.DocumentStream = Resources.MailSupport;
            this.inlineReportSlotLevelShapeLet.ReportName = "LevelShapeLet";
            // 
            // printDialogReport
            // 
            this.printDialogReport.UseEXDialog = true;
            // 
            // reportViewer1
            // 
            this.reportViewer1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.reportViewer1.Location = new System.Drawing.Point(13, 13);
            this.reportViewer1.Name = "reportViewer1";
            this.reportViewer1.PageIndex = 0;
            this.reportViewer1.Size = new System.Drawing.Size(443, 284);
            this.reportViewer1.SplashForm = null;
            this.reportViewer1.TabIndex = 0;
            this.reportViewer1.ViewMode = PerpetuumSoft.Reporting.View.ViewMode.Normal;
            // 
            // formReportTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(116, 4);
            this.Controls.Add(this.reportViewer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "formReportTest";
            this.Opacity = 0D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "formReportTest";
            this.Load += new System.EventHandler(this.formReportTest_Load);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceShapedLevel)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
