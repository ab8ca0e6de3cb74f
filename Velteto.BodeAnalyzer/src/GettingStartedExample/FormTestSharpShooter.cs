/*
 * Runs a small standalone Windows Forms demo of the PerpetuumSoft reporting components.
 * InitializeComponent builds an empty Customers table with Name and Phone columns and registers
 * its data set with the report manager as CustomersDataSet. It also sets up two report slots: one
 * loads its template from the form's resources, and the other holds an inline one-page template
 * with a single text box. The Design button opens the report designer on the resource template.
 * The Preview button calls Prepare on the inline slot, and the RenderCompleted handler attached in
 * Load then shows the result in a maximized modal preview.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using PerpetuumSoft.Reporting.Components;
using PerpetuumSoft.Reporting.View;

#endregion

namespace GettingStartedExample
{
    /// <summary>
    ///     Summary description for FormTestSharpShooter.
    /// </summary>
    public class FormTestSharpShooter : Form
    {
        /// <summary>
        /// </summary>
        private DataSet dataSet1;

        /// <summary>
        /// </summary>
        private DataTable dataTable1;

        /// <summary>
        /// </summary>
        private DataColumn dataColumn1;

        /// <summary>
        /// </summary>
        private DataColumn dataColumn2;

        /// <summary>
        /// </summary>
        private Button button1;

        /// <summary>
        /// </summary>
        private Button button2;

        /// <summary>
        /// </summary>
        private ReportManager reportManager1;

        private InlineReportSlot reportSlot;

        private IContainer components;

        private InlineReportSlot inlineReportSlot1;

        /// <summary>
        ///     Initializes a new instance of the <see cref="FormTestSharpShooter" /> class.
        /// </summary>
        public FormTestSharpShooter()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Clean any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components created with this.components, including the report manager and both
            // slots, are disposed only on an explicit Dispose and not on the finalizer path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormTestSharpShooter));
            this.dataSet1 = new System.Data.DataSet();
            this.dataTable1 = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.reportManager1 = new PerpetuumSoft.Reporting.Components.ReportManager(this.components);
            this.reportSlot = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            this.inlineReportSlot1 = new PerpetuumSoft.Reporting.Components.InlineReportSlot(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataSet1
            // 
            this.dataSet1.DataSetName = "NewDataSet";
            this.dataSet1.Locale = new System.Globalization.CultureInfo("en-US");
            this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTable1});
            // 
            // dataTable1
            // 
            this.dataTable1.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2});
            this.dataTable1.TableName = "Customers";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "Name";
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "Phone";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(24, 16);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Design";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(144, 16);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "Preview";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // reportManager1
            // 
            this.reportManager1.DataSources = new PerpetuumSoft.Reporting.Components.ObjectPointerCollection(new string[] {
            "CustomersDataSet"}, new object[] {
            this.dataSet1});
            this.reportManager1.OwnerForm = this;
            this.reportManager1.Reports.AddRange(new PerpetuumSoft.Reporting.Components.ReportSlot[] {
            this.reportSlot,
            this.inlineReportSlot1});
            this.reportManager1.StringRegKey = "{REGISTRATION-KEY-PLACEHOLDER}";
            // 
            // reportSlot
            // 
            this.reportSlot.DocumentStream = resources.GetString("reportSlot.DocumentStream");
            this.reportSlot.ReportName = "Template";
            this.reportSlot.StyleSheet = null;
            // 
            // inlineReportSlot1
            // 
            this.inlineReportSlot1.DocumentStream = "<?xml version=\"1.0\" encoding=\"utf-16\" standalone=\"yes\"?><root type=\"PerpetuumSoft.Re" +
    "porting.DOM.Document\" id=\"1\" version=\"2\" Name=\"doc1\" GridStep=\"59.055118560791016" +
    "\" IsTemplate=\"true\"><StyleSheet type=\"PerpetuumSoft.Reporting.DOM.StyleSheet\" id" +
    "=\"2\"><Styles type=\"PerpetuumSoft.Reporting.DOM.StyleCollection\" id=\"3\" /></Styl" +
    "eSheet><Parameters type=\"PerpetuumSoft.Reporting.DOM.ParameterCollection\" id=\"4\" " +
    "/><Pages type=\"PerpetuumSoft.Reporting.DOM.PageCollection\" id=\"5\"><Item type=\"Pe" +
    "rpetuumSoft.Reporting.DOM.Page\" id=\"6\" Location=\"0;0\" Margins=\"118.110237121582; " +
    "141.732284545898; 177.16535949707; 118.110237121582\" Name=\"page1\" Size=\"2480.31496" +
    "06299212;3507.8740157480315\"><Controls type=\"PerpetuumSoft.Reporting.DOM.ReportCont" +
    "rolCollection\" id=\"7\"><Item type=\"PerpetuumSoft.Reporting.DOM.TextBox\" id=\"8\" Locat" +
    "ion=\"236.22047424316406;295.27559280395508\" Text=\"Hello World\" Name=\"textBox1\" Siz" +
    "e=\"1771.6535568237305;413.38582992553711\"><DataBindings type=\"PerpetuumSoft.Reporti" +
    "ng.DOM.ReportDataBindingCollection\" id=\"9\" /></Item></Controls><DataBindings type=" +
    "\"PerpetuumSoft.Reporting.DOM.ReportDataBindingCollection\" id=\"10\" /></Item></Pages" +
    "></root>";
            this.inlineReportSlot1.ReportName = "HelloWorld";
            this.inlineReportSlot1.StyleSheet = null;
            // 
            // FormTestSharpShooter
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(242, 49);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormTestSharpShooter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GettingStartedExample";
            this.Load += new System.EventHandler(this.FormTestSharpShooter_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        ///     The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // Runs the message loop until this form closes, which ends the application.
            Application.Run(new FormTestSharpShooter());
        }

        private void FormTestSharpShooter_Load(object sender, EventArgs e)
        {
            // The handler is attached at load time rather than in InitializeComponent. Once
            // rendering started by button2's Prepare call finishes, control arrives here.
            inlineReportSlot1.RenderCompleted += this.inlineReportSlot1_RenderCompleted;
        }

        private void inlineReportSlot1_RenderCompleted(object sender, EventArgs e)
        {
            try
            {
                if(inlineReportSlot1 != null)
                {
                    PreviewForm preview = new PreviewForm(inlineReportSlot1);
                    // ShowDialog with this form as owner blocks until the preview window is
                    // closed.
                    preview.WindowState = FormWindowState.Maximized;
                    preview.ShowDialog(this);
                }
            }
            catch(Exception ex)
            {
                // Any failure while creating or showing the preview is reported in a message box
                // with its stack trace and does not propagate to the event's caller.
                MessageBox.Show(ex.StackTrace, "Errormessage");
            }
        }

        /// <summary>
        ///     Handles the button2.Clicked event.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            try
            {
                // Prepare only renders the inline template; the preview window is opened by the
                // RenderCompleted handler, not by this method.
                inlineReportSlot1.Prepare();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, "Errormessage");
            }
        }


        /// <summary>
        ///     Handles the button1.Clicked event.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Opens the designer on the slot whose DocumentStream was read from the form's
            // resources in InitializeComponent.
            reportSlot.DesignTemplate();
        }


        /// <summary>
        ///     Handles the reportSlot.RenderCompleted event.
        /// </summary>
        private void reportSlot_RenderCompleted(object sender, EventArgs e)
        {
            try
            {
                // The using block disposes the preview form as soon as the modal dialog returns.
                using (var previewForm = new PreviewForm(reportSlot))
                {
                    previewForm.WindowState = FormWindowState.Maximized;
                    previewForm.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
            }
        }
    }
}
