/*
 * A Windows Forms view for an impedance measurement test that shows three results: impedance,
 * admittance and reflection. Each result has its own group box with two combo/read-only-text
 * readouts and a vector chart that can be switched between a cartesian and a polar variant, and
 * serial and parallel equivalent-circuit controls and a rich-text comment box sit below. InitForm
 * must run before the other members, because it builds the controls, creates both chart variants
 * for each quantity and binds the readouts to the test results. After that, UpdatePanel pushes the
 * current results into the readouts, circuits and active charts, and ResizeComponents lays the
 * boxes out in three equal columns. XML serialization stores the chart type, scaling and combo
 * selections for each quantity, in the fixed order impedance, admittance, reflection. The
 * comment-formatting methods copy the selected RTF into a hidden RichTextBox, edit it one
 * character at a time and paste it back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using HtmlRichText;
using Velteto.BFC;
using Velteto.BodeAnalyzer.Clipboard;
using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.Report;
using Velteto.Chart;
using static Velteto.Chart.ChartConstantsEnums;
using TextBox = System.Windows.Forms.TextBox;
using System.Resources;


namespace Velteto.BodeAnalyzer.Measurement.Impedance
{
    /// <summary>
    /// The test form for impedance measurements. The constructor creates the ImpedanceTest, but
    /// none of the controls exist until InitForm or InitFormAutomation has run, so every other
    /// member assumes one of those has been called.
    /// </summary>
    public class formImpedance : BaseTestForm
    {
        #region Imports

        /// <summary>
        /// Standard Windows clipboard format identifiers for a metafile picture and an enhanced
        /// metafile, for use with the clipboard functions declared below.
        /// </summary>
        public const uint CF_METAFILEPICT = 3;
        public const uint CF_ENHMETAFILE = 14;
        /// <summary>
        /// P/Invoke declarations for Win32 clipboard functions in User32 and enhanced-metafile
        /// functions in GDI32.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern Boolean OpenClipboard(IntPtr hWndNewOwner);
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern Boolean CloseClipboard();
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern IntPtr GetClipboardData(uint format);
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern IntPtr SetClipboardData(uint format, IntPtr hWndNewOwner);
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern Boolean IsClipboardFormatAvailable(uint format);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool EmptyClipboard();
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr hNULL);
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        static extern bool DeleteEnhMetaFile(IntPtr hemf);
        #endregion
        /// <summary>
        /// Hidden scratch RichTextBox shared by GetFontDetails and the ChangeFont* methods. Each
        /// call overwrites its content with the RTF of the current comment selection, so positions
        /// in it start at 0 rather than at SelectionStart.
        /// </summary>
        RichTextBox hRTBTemp = new RichTextBox();

        /// <summary>
        /// Root panel that fills the form and hosts every other control; it is also what the Panel
        /// property returns.
        /// </summary>
        private Panel panel;

        private System.ComponentModel.Container components;

        private Panel chartPanelImp;
        private GroupBox groupBoxImp;
        private TextBox textBoxImp1;
        private ComboBox comboBoxImp2;
        private TextBox textBoxImp2;
        private ComboBox comboBoxImp1;
        private GroupBox groupBoxAdm;
        private TextBox textBoxAdm1;
        private ComboBox comboBoxAdm2;
        private TextBox textBoxAdm2;
        private ComboBox comboBoxAdm1;
        private Panel chartPanelAdm;
        private GroupBox groupBoxRef;
        private ComboBox comboBoxRef1;
        private TextBox textBoxRef1;
        private ComboBox comboBoxRef2;
        private TextBox textBoxRef2;
        private Panel chartPanelRef;

        /// <summary>
        /// Each connector links one combo box, which selects a quantity from a result group, to the
        /// read-only text box next to it. The connectors are created in InitForm even under
        /// automation, and UpdatePanel refreshes all six.
        /// </summary>
        private PropertyComboTextConnector connectorImp1;
        private PropertyComboTextConnector connectorImp2;
        private PropertyComboTextConnector connectorAdm1;
        private PropertyComboTextConnector connectorAdm2;
        private PropertyComboTextConnector connectorRef1;
        private PropertyComboTextConnector connectorRef2;
        /// <summary>
        /// Equivalent-circuit controls. The serial one is fed the impedance result and the parallel
        /// one the admittance result, each together with the source frequency.
        /// </summary>
        private SerialEquivalentCircuit serialEquivalentCircuitImp;
        private ParallelEquivalentCircuit parallelEquivalentCircuitAdm;

        /// <summary>
        /// Guards InitForm against running twice; it is set at the start of InitForm, before any
        /// control exists.
        /// </summary>
        private bool bInitialized;
        /// <summary>
        /// Holds all six chart objects, filled by InitForm in the order impedance cartesian,
        /// impedance polar, admittance cartesian, admittance polar, reflection cartesian,
        /// reflection polar. Slots are filled only when the form is not initialized for automation.
        /// ResizeComponents walks every slot.
        /// </summary>
        Velteto.Chart.BaseVector[] mAllCharts = new Velteto.Chart.BaseVector[6];

        /// <summary>
        /// The chart currently hosted in chartPanelImp. It always refers to one of the two fields
        /// below, and is reassigned by AddToPanel and by the diagram-changed handler. The Adm and
        /// Ref trios below follow the same pattern.
        /// </summary>
        private Velteto.Chart.BaseVector mChartVectorImp;
        private Velteto.Chart.ChartVectorCartesian mChartVectorImpCartesian;
        private Velteto.Chart.ChartVectorPolar mChartVectorImpPolar;

        private Velteto.Chart.BaseVector mChartVectorAdm;
        private Velteto.Chart.ChartVectorCartesian mChartVectorAdmCartesian;
        private Velteto.Chart.ChartVectorPolar mChartVectorAdmPolar;

        private Velteto.Chart.BaseVector mChartVectorRef;
        private Velteto.Chart.ChartVectorCartesian mChartVectorRefCartesian;
        private Velteto.Chart.ChartVectorPolar mChartVectorRefPolar;

        private GroupBox groupBoxParallelCircuit;

        private GroupBox groupBoxSerialCircuit;
        private GroupBox groupBoxEmpty;

        // clipboarding in advanced mode
        BodeClipboarding mBodeClip;
        /// <summary>
        /// Splitter docked at the bottom above the comment box. Its Y position is the limit that
        /// ResizeComponents keeps the lower group boxes above, and moving it triggers a relayout.
        /// </summary>
        private Velteto.BodeAnalyzer.Controls.ClickableSplitter clickableSplitter1;
        private HtmlRichTextBox htmlRichTextBoxComment;
        /// <summary>
        /// Set by GetFontDetails when the selected comment text uses more than one font family; it
        /// is read back through MultipleFontComment.
        /// </summary>
        private Boolean mMutlipleFontComment = false; 

        /// <summary>
        /// Only the test object and its overload events are wired here. Controls, charts and
        /// connectors are built later by InitForm, which is why bInitialized starts out false.
        /// </summary>
        public formImpedance(int testID, BodeApplication app)
            : base(testID, app)
        {
            // mTest is a base-class field. The ImpedanceTest gets this form and the application's
            // document, and its Results and Settings are later cast to ImpedanceTest types
            // throughout this class.
            mTest = new ImpedanceTest(testID, this, app.Document);
            // Test specific event handling
            mTest.OnCH1Overload += new OnOverloadDelegate(OnCH1Overload);
            mTest.OnCH2Overload += new OnOverloadDelegate(OnCH2Overload);

            bInitialized = false;
        }

        /// <summary>
        /// Disposes the designer container when disposing, then lets the base form release the
        /// remaining controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region XML Serialization

        /// <summary>
        /// Writes one child element per quantity between the base start and end markers.
        /// LoadFromXML reads these elements back in exactly this order, so the two sequences must
        /// stay aligned.
        /// </summary>
        public override void WriteToXML(XmlWriter writer)
        {
            WriteXMLStart(writer);

            WriteChartToXML(writer, Velteto.BFC.Constants.xmlImpedance, mChartVectorImp, BaseTest.MeasurementMode.Impedance, comboBoxImp1, comboBoxImp2);
            WriteChartToXML(writer, Velteto.BFC.Constants.xmlAdmittance, mChartVectorAdm, BaseTest.MeasurementMode.Admittance, comboBoxAdm1, comboBoxAdm2);
            WriteChartToXML(writer, Velteto.BFC.Constants.xmlRefelection, mChartVectorRef, BaseTest.MeasurementMode.Reflection, comboBoxRef1, comboBoxRef2);

            WriteXMLEnd(writer);
        }

        /// <summary>
        /// Writes one quantity as an element whose first attribute is the full type name of the
        /// chart class, followed by the chart's own XML and then the two combo selection indexes.
        /// The first-attribute position matters, because LoadChartFromXML reads the attribute with
        /// MoveToFirstAttribute.
        /// </summary>
        private void WriteChartToXML(XmlWriter writer, string elementName, BaseVector chart, BaseTest.MeasurementMode mode, ComboBox combo1, ComboBox combo2)
        {
            writer.WriteStartElement(elementName);
            if (chart != null)
            {
                writer.WriteAttributeString(Velteto.BFC.Constants.xmlChartType, chart.GetType().ToString());
                ((ICustomXMLSerializable)chart).WriteToXML(writer);
            }
            else
            {
                // no chart exists (automation), so write the default scaling
                writer.WriteAttributeString(Velteto.BFC.Constants.xmlChartType, typeof(ChartVectorCartesian).ToString());
                // Without a chart, the default scaling for the given measurement mode is written
                // in place of the chart's XML. The X and Y axis XML therefore appears here just as
                // it would for a real chart.
                DiagScaling scaling = new DiagScaling(BaseTest.FormatMode.Polar, mode);
                Velteto.Chart.ChartAxis axis = new Velteto.Chart.ChartAxis(scaling);
                ((ICustomXMLSerializable)axis.XAxis).WriteToXML(writer);
                ((ICustomXMLSerializable)axis.YAxis).WriteToXML(writer);
            }
            // SelectedIndex is written as an integer, so -1 is stored when nothing is selected.
            // LoadChartFromXML reads Selection1 and then Selection2 back in this same order.
            writer.WriteElementString(Velteto.BFC.Constants.xmlSelection1, XmlConvert.ToString(combo1.SelectedIndex));
            writer.WriteElementString(Velteto.BFC.Constants.xmlSelection2, XmlConvert.ToString(combo2.SelectedIndex));
            writer.WriteEndElement();
        }

        /// <summary>
        /// ReadXMLStart is handled by the base class. ReadStartElement then enters the wrapping
        /// element, the three per-quantity elements are read in the order WriteToXML wrote them,
        /// and ReadEndElement closes the wrapper.
        /// </summary>
        public override void LoadFromXML(XmlReader reader)
        {
            ReadXMLStart(reader);
            reader.ReadStartElement();

            LoadChartFromXML(reader, ref mChartVectorImp, mChartVectorImpCartesian, mChartVectorImpPolar, chartPanelImp, comboBoxImp1, comboBoxImp2);
            LoadChartFromXML(reader, ref mChartVectorAdm, mChartVectorAdmCartesian, mChartVectorAdmPolar, chartPanelAdm, comboBoxAdm1, comboBoxAdm2);
            LoadChartFromXML(reader, ref mChartVectorRef, mChartVectorRefCartesian, mChartVectorRefPolar, chartPanelRef, comboBoxRef1, comboBoxRef2);

            reader.ReadEndElement();
        }

        /// <summary>
        /// Restores one quantity. The chart type attribute is read before ReadStartElement moves
        /// past it. If the active chart is of another type, the stored variant is hosted instead,
        /// and an unrecognized type name falls back to cartesian. The chart then loads its own XML
        /// and redraws, and the axis of the variant not shown is reset. Under automation, where no
        /// chart exists, the scaling elements are only skipped. Because chart is passed by ref, the
        /// caller's active-chart field follows the switch.
        /// </summary>
        private void LoadChartFromXML(XmlReader reader, ref BaseVector chart, ChartVectorCartesian cartesian, ChartVectorPolar polar, Panel chartPanel, ComboBox combo1, ComboBox combo2)
        {
            // Relies on the chart type being the first attribute, as WriteChartToXML writes it.
            reader.MoveToFirstAttribute();
            string chartType = reader.Value;
            reader.ReadStartElement();

            if (chart != null)
            {
                // switch to the stored diagram type
                if (chart.GetType().ToString() != chartType)
                {
                    if (chartType == typeof(ChartVectorCartesian).ToString())
                        chart = cartesian;
                    else if (chartType == typeof(ChartVectorPolar).ToString())
                        chart = polar;
                    else
                        chart = cartesian;
                    // AddToPanel assigns chart to itself through the ref and makes it the only
                    // control in the panel, so the switched chart is both visible and active.
                    AddToPanel(chartPanel, chart, ref chart);
                }
                ((ICustomXMLSerializable)chart).LoadFromXML(reader);
                chart.UpdateChart();

                // After the stored chart is loaded, the other variant's axis is reset, so that
                // variant does not keep an older scaling.
                if (chart is ChartVectorCartesian)
                    polar.ResetAxis();
                else
                    cartesian.ResetAxis();
            }
            else
            {
                // With no chart to load into, the reader keeps advancing while it sits on a
                // DiagScale start element, until it reaches the selection elements.
                while (reader.IsStartElement("DiagScale"))
                {
                    reader.Read();
                }
            }

            // ReadElementContentAsInt consumes the whole element, so the two calls read Selection1
            // and then Selection2 in order.
            combo1.SelectedIndex = reader.ReadElementContentAsInt();
            combo2.SelectedIndex = reader.ReadElementContentAsInt();
            // Closes the per-quantity element opened by ReadStartElement above.
            reader.ReadEndElement();
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel = new System.Windows.Forms.Panel();
            this.clickableSplitter1 = new Velteto.BodeAnalyzer.Controls.ClickableSplitter();
            this.htmlRichTextBoxComment = new HtmlRichText.HtmlRichTextBox();
            this.groupBoxImp = new System.Windows.Forms.GroupBox();
            this.textBoxImp1 = new System.Windows.Forms.TextBox();
            this.comboBoxImp2 = new System.Windows.Forms.ComboBox();
            this.textBoxImp2 = new System.Windows.Forms.TextBox();
            this.comboBoxImp1 = new System.Windows.Forms.ComboBox();
            this.chartPanelImp = new System.Windows.Forms.Panel();
            this.groupBoxEmpty = new System.Windows.Forms.GroupBox();
            this.groupBoxRef = new System.Windows.Forms.GroupBox();
            this.textBoxRef1 = new System.Windows.Forms.TextBox();
            this.comboBoxRef2 = new System.Windows.Forms.ComboBox();
            this.textBoxRef2 = new System.Windows.Forms.TextBox();
            this.comboBoxRef1 = new System.Windows.Forms.ComboBox();
            this.chartPanelRef = new System.Windows.Forms.Panel();
            this.groupBoxSerialCircuit = new System.Windows.Forms.GroupBox();
            this.serialEquivalentCircuitImp = new Velteto.BodeAnalyzer.Controls.SerialEquivalentCircuit();
            this.groupBoxParallelCircuit = new System.Windows.Forms.GroupBox();
            this.parallelEquivalentCircuitAdm = new Velteto.BodeAnalyzer.Controls.ParallelEquivalentCircuit();
            this.groupBoxAdm = new System.Windows.Forms.GroupBox();
            this.textBoxAdm1 = new System.Windows.Forms.TextBox();
            this.comboBoxAdm2 = new System.Windows.Forms.ComboBox();
            this.textBoxAdm2 = new System.Windows.Forms.TextBox();
            this.comboBoxAdm1 = new System.Windows.Forms.ComboBox();
            this.chartPanelAdm = new System.Windows.Forms.Panel();
            this.panel.SuspendLayout();
            this.groupBoxImp.SuspendLayout();
            this.groupBoxRef.SuspendLayout();
            this.groupBoxSerialCircuit.SuspendLayout();
            this.groupBoxParallelCircuit.SuspendLayout();
            this.groupBoxAdm.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel.Controls.Add(this.clickableSplitter1);
            this.panel.Controls.Add(this.htmlRichTextBoxComment);
            this.panel.Controls.Add(this.groupBoxImp);
            this.panel.Controls.Add(this.groupBoxEmpty);
            this.panel.Controls.Add(this.groupBoxRef);
            this.panel.Controls.Add(this.groupBoxSerialCircuit);
            this.panel.Controls.Add(this.groupBoxParallelCircuit);
            this.panel.Controls.Add(this.groupBoxAdm);
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(661, 504);
            this.panel.TabIndex = 0;
            this.panel.Resize += new System.EventHandler(this.OnPanelResize);
            // 
            // clickableSplitter1
            // 
            this.clickableSplitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.clickableSplitter1.Location = new System.Drawing.Point(0, 422);
            this.clickableSplitter1.MinExtra = 0;
            this.clickableSplitter1.MinSize = 5;
            this.clickableSplitter1.Name = "clickableSplitter1";
            this.clickableSplitter1.Size = new System.Drawing.Size(657, 3);
            this.clickableSplitter1.TabIndex = 5;
            this.clickableSplitter1.TabStop = false;
            this.clickableSplitter1.LocationChanged += new System.EventHandler(this.clickableSplitter1_LocationChanged);
            this.clickableSplitter1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.clickableSplitter1_MouseUp_1);
            // 
            // htmlRichTextBoxComment
            // 
            this.htmlRichTextBoxComment.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.htmlRichTextBoxComment.Location = new System.Drawing.Point(0, 425);
            this.htmlRichTextBoxComment.Name = "htmlRichTextBoxComment";
            this.htmlRichTextBoxComment.Size = new System.Drawing.Size(657, 75);
            this.htmlRichTextBoxComment.TabIndex = 4;
            this.htmlRichTextBoxComment.Text = Measurement.CopyFromZoomDescription;
            this.htmlRichTextBoxComment.KeyDown += new System.Windows.Forms.KeyEventHandler(this.htmlRichTextBoxComment_KeyDown);
            this.htmlRichTextBoxComment.SelectionChanged += new System.EventHandler(this.htmlRichTextBoxComment_SelectionChanged);
            this.htmlRichTextBoxComment.TextChanged += new System.EventHandler(this.htmlRichTextBoxComment_TextChanged);
            // 
            // groupBoxImp
            // 
            this.groupBoxImp.Controls.Add(this.textBoxImp1);
            this.groupBoxImp.Controls.Add(this.comboBoxImp2);
            this.groupBoxImp.Controls.Add(this.textBoxImp2);
            this.groupBoxImp.Controls.Add(this.comboBoxImp1);
            this.groupBoxImp.Controls.Add(this.chartPanelImp);
            this.groupBoxImp.Location = new System.Drawing.Point(10, 13);
            this.groupBoxImp.Name = "groupBoxImp";
            this.groupBoxImp.Size = new System.Drawing.Size(208, 263);
            this.groupBoxImp.TabIndex = 0;
            this.groupBoxImp.TabStop = false;
            this.groupBoxImp.Text = "Impedance";
            // 
            // textBoxImp1
            // 
            this.textBoxImp1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxImp1.Location = new System.Drawing.Point(104, 24);
            this.textBoxImp1.Name = "textBoxImp1";
            this.textBoxImp1.ReadOnly = true;
            this.textBoxImp1.Size = new System.Drawing.Size(88, 20);
            this.textBoxImp1.TabIndex = 1;
            this.textBoxImp1.TabStop = false;
            // 
            // comboBoxImp2
            // 
            this.comboBoxImp2.Location = new System.Drawing.Point(16, 56);
            this.comboBoxImp2.Name = "comboBoxImp2";
            this.comboBoxImp2.Size = new System.Drawing.Size(80, 21);
            this.comboBoxImp2.TabIndex = 2;
            // 
            // textBoxImp2
            // 
            this.textBoxImp2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxImp2.Location = new System.Drawing.Point(104, 56);
            this.textBoxImp2.Name = "textBoxImp2";
            this.textBoxImp2.ReadOnly = true;
            this.textBoxImp2.Size = new System.Drawing.Size(88, 20);
            this.textBoxImp2.TabIndex = 3;
            this.textBoxImp2.TabStop = false;
            // 
            // comboBoxImp1
            // 
            this.comboBoxImp1.Location = new System.Drawing.Point(16, 24);
            this.comboBoxImp1.Name = "comboBoxImp1";
            this.comboBoxImp1.Size = new System.Drawing.Size(80, 21);
            this.comboBoxImp1.TabIndex = 0;
            // 
            // chartPanelImp
            // 
            this.chartPanelImp.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.chartPanelImp.Location = new System.Drawing.Point(6, 83);
            this.chartPanelImp.Name = "chartPanelImp";
            this.chartPanelImp.Size = new System.Drawing.Size(196, 172);
            this.chartPanelImp.TabIndex = 1;
            // 
            // groupBoxEmpty
            // 
            this.groupBoxEmpty.Location = new System.Drawing.Point(445, 291);
            this.groupBoxEmpty.Name = "groupBoxEmpty";
            this.groupBoxEmpty.Size = new System.Drawing.Size(208, 128);
            this.groupBoxEmpty.TabIndex = 2;
            this.groupBoxEmpty.TabStop = false;
            // 
            // groupBoxRef
            // 
            this.groupBoxRef.Controls.Add(this.textBoxRef1);
            this.groupBoxRef.Controls.Add(this.comboBoxRef2);
            this.groupBoxRef.Controls.Add(this.textBoxRef2);
            this.groupBoxRef.Controls.Add(this.comboBoxRef1);
            this.groupBoxRef.Controls.Add(this.chartPanelRef);
            this.groupBoxRef.Location = new System.Drawing.Point(445, 13);
            this.groupBoxRef.Name = "groupBoxRef";
            this.groupBoxRef.Size = new System.Drawing.Size(208, 263);
            this.groupBoxRef.TabIndex = 0;
            this.groupBoxRef.TabStop = false;
            this.groupBoxRef.Text = "Reflection";
            // 
            // textBoxRef1
            // 
            this.textBoxRef1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRef1.Location = new System.Drawing.Point(104, 24);
            this.textBoxRef1.Name = "textBoxRef1";
            this.textBoxRef1.ReadOnly = true;
            this.textBoxRef1.Size = new System.Drawing.Size(88, 20);
            this.textBoxRef1.TabIndex = 1;
            this.textBoxRef1.TabStop = false;
            // 
            // comboBoxRef2
            // 
            this.comboBoxRef2.Location = new System.Drawing.Point(16, 56);
            this.comboBoxRef2.Name = "comboBoxRef2";
            this.comboBoxRef2.Size = new System.Drawing.Size(80, 21);
            this.comboBoxRef2.TabIndex = 2;
            // 
            // textBoxRef2
            // 
            this.textBoxRef2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRef2.Location = new System.Drawing.Point(104, 56);
            this.textBoxRef2.Name = "textBoxRef2";
            this.textBoxRef2.ReadOnly = true;
            this.textBoxRef2.Size = new System.Drawing.Size(88, 20);
            this.textBoxRef2.TabIndex = 3;
            this.textBoxRef2.TabStop = false;
            // 
            // comboBoxRef1
            // 
            this.comboBoxRef1.Location = new System.Drawing.Point(16, 24);
            this.comboBoxRef1.Name = "comboBoxRef1";
            this.comboBoxRef1.Size = new System.Drawing.Size(80, 21);
            this.comboBoxRef1.TabIndex = 0;
            // 
            // chartPanelRef
            // 
            this.chartPanelRef.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chartPanelRef.Location = new System.Drawing.Point(6, 83);
            this.chartPanelRef.Name = "chartPanelRef";
            this.chartPanelRef.Size = new System.Drawing.Size(196, 172);
            this.chartPanelRef.TabIndex = 1;
            // 
            // groupBoxSerialCircuit
            // 
            this.groupBoxSerialCircuit.Controls.Add(this.serialEquivalentCircuitImp);
            this.groupBoxSerialCircuit.Location = new System.Drawing.Point(10, 291);
            this.groupBoxSerialCircuit.Name = "groupBoxSerialCircuit";
            this.groupBoxSerialCircuit.Size = new System.Drawing.Size(208, 128);
            this.groupBoxSerialCircuit.TabIndex = 0;
            this.groupBoxSerialCircuit.TabStop = false;
            this.groupBoxSerialCircuit.Text = "Serial equivalent circuit";
            // 
            // serialEquivalentCircuitImp
            // 
            this.serialEquivalentCircuitImp.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
            this.serialEquivalentCircuitImp.Location = new System.Drawing.Point(44, 19);
            this.serialEquivalentCircuitImp.Name = "serialEquivalentCircuitImp";
            this.serialEquivalentCircuitImp.Size = new System.Drawing.Size(121, 103);
            this.serialEquivalentCircuitImp.TabIndex = 4;
            this.serialEquivalentCircuitImp.TabStop = false;
            // 
            // groupBoxParallelCircuit
            // 
            this.groupBoxParallelCircuit.Controls.Add(this.parallelEquivalentCircuitAdm);
            this.groupBoxParallelCircuit.Location = new System.Drawing.Point(229, 291);
            this.groupBoxParallelCircuit.Name = "groupBoxParallelCircuit";
            this.groupBoxParallelCircuit.Size = new System.Drawing.Size(208, 128);
            this.groupBoxParallelCircuit.TabIndex = 1;
            this.groupBoxParallelCircuit.TabStop = false;
            this.groupBoxParallelCircuit.Text = "Parallel equivalent circuit";
            // 
            // parallelEquivalentCircuitAdm
            // 
            this.parallelEquivalentCircuitAdm.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
            this.parallelEquivalentCircuitAdm.Location = new System.Drawing.Point(49, 19);
            this.parallelEquivalentCircuitAdm.Name = "parallelEquivalentCircuitAdm";
            this.parallelEquivalentCircuitAdm.Size = new System.Drawing.Size(111, 103);
            this.parallelEquivalentCircuitAdm.TabIndex = 4;
            this.parallelEquivalentCircuitAdm.TabStop = false;
            // 
            // groupBoxAdm
            // 
            this.groupBoxAdm.Controls.Add(this.textBoxAdm1);
            this.groupBoxAdm.Controls.Add(this.comboBoxAdm2);
            this.groupBoxAdm.Controls.Add(this.textBoxAdm2);
            this.groupBoxAdm.Controls.Add(this.comboBoxAdm1);
            this.groupBoxAdm.Controls.Add(this.chartPanelAdm);
            this.groupBoxAdm.Location = new System.Drawing.Point(229, 13);
            this.groupBoxAdm.Name = "groupBoxAdm";
            this.groupBoxAdm.Size = new System.Drawing.Size(208, 263);
            this.groupBoxAdm.TabIndex = 0;
            this.groupBoxAdm.TabStop = false;
            this.groupBoxAdm.Text = "Admittance";
            // 
            // textBoxAdm1
            // 
            this.textBoxAdm1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAdm1.Location = new System.Drawing.Point(104, 24);
            this.textBoxAdm1.Name = "textBoxAdm1";
            this.textBoxAdm1.ReadOnly = true;
            this.textBoxAdm1.Size = new System.Drawing.Size(88, 20);
            this.textBoxAdm1.TabIndex = 1;
            this.textBoxAdm1.TabStop = false;
            // 
            // comboBoxAdm2
            // 
            this.comboBoxAdm2.Location = new System.Drawing.Point(16, 56);
            this.comboBoxAdm2.Name = "comboBoxAdm2";
            this.comboBoxAdm2.Size = new System.Drawing.Size(80, 21);
            this.comboBoxAdm2.TabIndex = 2;
            // 
            // textBoxAdm2
            // 
            this.textBoxAdm2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAdm2.Location = new System.Drawing.Point(104, 56);
            this.textBoxAdm2.Name = "textBoxAdm2";
            this.textBoxAdm2.ReadOnly = true;
            this.textBoxAdm2.Size = new System.Drawing.Size(88, 20);
            this.textBoxAdm2.TabIndex = 3;
            this.textBoxAdm2.TabStop = false;
            // 
            // comboBoxAdm1
            // 
            this.comboBoxAdm1.Location = new System.Drawing.Point(16, 24);
            this.comboBoxAdm1.Name = "comboBoxAdm1";
            this.comboBoxAdm1.Size = new System.Drawing.Size(80, 21);
            this.comboBoxAdm1.TabIndex = 0;
            // 
            // chartPanelAdm
            // 
            this.chartPanelAdm.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chartPanelAdm.Location = new System.Drawing.Point(6, 83);
            this.chartPanelAdm.Name = "chartPanelAdm";
            this.chartPanelAdm.Size = new System.Drawing.Size(196, 172);
            this.chartPanelAdm.TabIndex = 1;
            // 
            // formImpedance
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(661, 504);
            this.Controls.Add(this.panel);
            this.Name = "formImpedance";
            this.Text = "formSingleFrequency";
            this.panel.ResumeLayout(false);
            this.groupBoxImp.ResumeLayout(false);
            this.groupBoxImp.PerformLayout();
            this.groupBoxRef.ResumeLayout(false);
            this.groupBoxRef.PerformLayout();
            this.groupBoxSerialCircuit.ResumeLayout(false);
            this.groupBoxParallelCircuit.ResumeLayout(false);
            this.groupBoxAdm.ResumeLayout(false);
            this.groupBoxAdm.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region BaseForm Implementation

        /// <summary>
        /// Under automation the six charts were never created, so only the base initialization
        /// runs. Otherwise both variants of every quantity are initialized, including the hidden
        /// ones, so that switching later shows a ready chart.
        /// </summary>
        public override void InitChartFirstTime()
        {
            if (!this.mInitForAutomation)
            {
                this.mChartVectorImpPolar.InitChartFirstTime();
                this.mChartVectorImpCartesian.InitChartFirstTime();

                this.mChartVectorAdmPolar.InitChartFirstTime();
                this.mChartVectorAdmCartesian.InitChartFirstTime();

                this.mChartVectorRefPolar.InitChartFirstTime();
                this.mChartVectorRefCartesian.InitChartFirstTime();
            }
            base.InitChartFirstTime();
        }

        /// <summary>
        /// The getter reads only the admittance cartesian chart. This relies on the setter always
        /// writing the same engine to all six charts.
        /// </summary>
        public override Velteto.Chart.ChartConstantsEnums.ChartRenderEngine RenderingEngine
        {
            get
            {
                return this.mChartVectorAdmCartesian.RenderingEngine;
            }
            set
            {
                this.mChartVectorAdmCartesian.RenderingEngine = value;
                this.mChartVectorAdmPolar.RenderingEngine = value;
                this.mChartVectorImpCartesian.RenderingEngine = value;
                this.mChartVectorImpPolar.RenderingEngine = value;
                this.mChartVectorRefCartesian.RenderingEngine = value;
                this.mChartVectorRefPolar.RenderingEngine = value;
            }
        }

        /// <summary>
        /// The getter reports the active admittance chart. The setter writes each cartesian/polar
        /// pair together, and only when either member of the pair differs from the new value, so
        /// both variants of a quantity stay in step.
        /// </summary>
        public override Boolean EnhancedChartOptions
        {
            get
            {
                return this.mChartVectorAdm.EnhancedChartOptions;
            }
            set
            {
                if (this.mChartVectorAdmCartesian.EnhancedChartOptions != value || this.mChartVectorAdmPolar.EnhancedChartOptions != value)
                {
                    this.mChartVectorAdmCartesian.EnhancedChartOptions = value;
                    this.mChartVectorAdmPolar.EnhancedChartOptions = value;
                }         
                if (this.mChartVectorImpCartesian.EnhancedChartOptions != value || this.mChartVectorImpPolar.EnhancedChartOptions != value)
                {
                    this.mChartVectorImpCartesian.EnhancedChartOptions = value;
                    this.mChartVectorImpPolar.EnhancedChartOptions = value;
                }
                if (this.mChartVectorRefCartesian.EnhancedChartOptions != value || this.mChartVectorRefPolar.EnhancedChartOptions != value)
                {
                    this.mChartVectorRefCartesian.EnhancedChartOptions = value;
                    this.mChartVectorRefPolar.EnhancedChartOptions = value;
                }
            }
        }

        /// <summary>
        /// Same pattern as EnhancedChartOptions: the value is read from the active admittance chart
        /// and written to both variants of each quantity whenever either one differs.
        /// </summary>
        public override Boolean ChartClipboardChangeLineType
        {
            get
            {
                return this.mChartVectorAdm.ChartClipboardChangeLineType;
            }
            set
            {
                if (this.mChartVectorAdmCartesian.ChartClipboardChangeLineType != value || this.mChartVectorAdmPolar.ChartClipboardChangeLineType != value)
                {
                    this.mChartVectorAdmCartesian.ChartClipboardChangeLineType = value;
                    this.mChartVectorAdmPolar.ChartClipboardChangeLineType = value;
                }         
                if (this.mChartVectorImpCartesian.ChartClipboardChangeLineType != value || this.mChartVectorImpPolar.ChartClipboardChangeLineType != value)
                {
                    this.mChartVectorImpCartesian.ChartClipboardChangeLineType = value;
                    this.mChartVectorImpPolar.ChartClipboardChangeLineType = value;
                }
                if (this.mChartVectorRefCartesian.ChartClipboardChangeLineType != value || this.mChartVectorRefPolar.ChartClipboardChangeLineType != value)
                {
                    this.mChartVectorRefCartesian.ChartClipboardChangeLineType = value;
                    this.mChartVectorRefPolar.ChartClipboardChangeLineType = value;
                }
            }
        }

        public override Panel Panel
        {
            get { return panel; }
        }

        /// <summary>
        /// Intentionally empty: this form needs no extra setup when a new test is created.
        /// </summary>
        public override void InitFormOnNew()
        {
        }

        /// <summary>
        /// The flag must be set before InitForm runs, because InitForm uses it to skip creating
        /// charts and the clipboard helper.
        /// </summary>
        public override void InitFormAutomation()
        {
            mInitForAutomation = true;
            InitForm();
        }

        // Functions
        private void AddToPanel(System.Windows.Forms.Panel panel, BaseVector selectedChart, ref BaseVector baseChart)
        {
            // The ref parameter is assigned first so that the caller's active-chart field equals
            // the control being hosted. Clear removes the previous chart only from the panel; the
            // object still lives in its field. Controls[0] is therefore the chart just added, and
            // its Dock of Fill takes precedence over the 100x100 size.
            baseChart = selectedChart;
            panel.Controls.Clear();
            panel.Controls.Add(baseChart);
            panel.Controls[0].Dock = System.Windows.Forms.DockStyle.Fill;
            panel.Controls[0].Location = new System.Drawing.Point(0, 0);
            panel.Controls[0].Size = new System.Drawing.Size(100, 100);
            panel.Controls[0].TabIndex = 5;
            panel.Update();
        }

        /// <summary>
        /// Needed to quadratify the diagram
        /// </summary>
        private void SetChartRegion(int top, int left, int right, int bottom, Panel applyToPanel, Boolean quadratic)
        {
            // Centres a chart panel inside the rectangle top/left/right/bottom, with a 5-pixel
            // margin on every side. Width starts at the usable width and height = width +
            // DeltaHeight; if that is too tall, height becomes the usable height and width =
            // height - DeltaHeight. Example with quadratic true, top 77 and a 208x263 box: the
            // usable area is 198x176, so height 198 > 176 gives 176x176, centred at (104,170),
            // which puts the panel at (16,82).
            int YMargin = 5;
            int DeltaHeight = 0;
            if (quadratic)
            {
                DeltaHeight = 0;
            }
            else
            {
                // We need to decrease the space needed for quadratification because we've represented the
                // ordinate values in decibels instead of multiple integers (will cause the reduce in height)
                var r = mChartVectorImpPolar.GetRectGraph();
                var r2 = mChartVectorImpPolar.GetRect();
                DeltaHeight = Math.Abs(r.Height - r2.Height);
            }

            // Usable size is the available space minus 2 times the margin
            var UsableHeight = bottom - top;
            var UsableWidth = right - left;
            UsableHeight = UsableHeight - (2 * YMargin);
            UsableWidth = UsableWidth - (2 * YMargin);

            // Get the our quadratic chart size
            // Start with the width and step the chart down until height requirement is also suffice
            int width = UsableWidth;
            int height = width + DeltaHeight;

            if (height > UsableHeight)
            {
                height = UsableHeight;
                width = height - DeltaHeight;
            }

            // The middle
            var centerX = (int)((right + left) / 2.0);
            var centerY = (int)((bottom + top) / 2.0);

            var halfWidth = width / 2;
            var halfHeight = height / 2;

            var NewLocation = new Point(centerX - halfWidth, centerY -  halfHeight);
            
            var size = new Size(width, height);

            applyToPanel.Location = NewLocation;
            applyToPanel.Size = size;
        }

        private void SetChartRegionAdmittance(Boolean quadratic)
        {
            // The chart area starts just below the second combo box and extends to the group box's
            // width and height. Coordinates are relative to the group box, which is the chart
            // panel's parent, so left is 0.
            int top = comboBoxAdm2.Location.Y + comboBoxAdm2.Size.Height;
            int left = 0;

            int right = groupBoxAdm.Width;
            int bottom = groupBoxAdm.Height;

            SetChartRegion(top, left, right, bottom, chartPanelAdm, quadratic);
        }

        private void SetChartRegionReflection(Boolean quadratic)
        {

            // Same layout rule as the admittance box: the area runs from below comboBoxRef2 to the
            // edges of groupBoxRef.
            int top = comboBoxRef2.Location.Y + comboBoxRef2.Size.Height;
            int left = 0;

            int right = groupBoxRef.Width;
            int bottom = groupBoxRef.Height;

            SetChartRegion(top, left, right, bottom, chartPanelRef, quadratic);

        }

        private void SetChartRegionImpedance(Boolean quadratic)
        {
            // Same layout rule as the admittance box: the area runs from below comboBoxImp2 to the
            // edges of groupBoxImp.
            int top = comboBoxImp2.Location.Y + comboBoxImp2.Size.Height;
            int left = 0;

            int right = groupBoxImp.Width;
            int bottom = groupBoxImp.Height;

            SetChartRegion(top, left, right, bottom, chartPanelImp, quadratic);

        }

        /// <summary>
        /// Builds the form once. It creates the designer controls and then, unless initializing for
        /// automation, builds both chart variants for each quantity, hosts the cartesian ones,
        /// squares their panels and sets up advanced clipboarding. The connectors are created in
        /// both modes and get default combo selections. Outside automation, the current results are
        /// then pushed into the circuits and charts.
        /// </summary>
        public override void InitForm()
        {
            // needed for double execution in Plot.Open
            if (bInitialized) return;
            // Set before InitializeComponent and the rest, so that a second call returns at once
            // even if it comes from within this method.
            bInitialized = true; // some of the following routines need this

            InitializeComponent();

            // needed to get the procedings resource strings (or better: the right resource manager)
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(formImpedance));

            // In case of initialization for automation we don't need to create new Charts since they are already created from other forms
            //
            if (!this.mInitForAutomation)
            {
                // create chart areas
                // 
                // chartImp
                // 
                mChartVectorImpCartesian = new ChartVectorCartesian(new DiagScaling(BaseTest.FormatMode.Polar, BaseTest.MeasurementMode.Impedance), "diagNameImp");
                // Each chart object takes a fixed slot in mAllCharts. Both variants of a quantity
                // share one diagram-changed handler and one clipboard handler, so a handler
                // identifies the quantity by which handler it is, not by the sender.
                mAllCharts[0] = mChartVectorImpCartesian;
                this.mChartVectorImpCartesian.GridLineColor = BodeHelper.GridLineColor;
                this.mChartVectorImpCartesian.TickLineColor = this.mChartVectorImpCartesian.GridLineColor;
                this.mChartVectorImpCartesian.OnDiagramChangedEvent += new Velteto.Chart.BaseVector.DiagramChangedEventHandler(this.ChartVectorImp_OnDiagramChanged);
                this.mChartVectorImpCartesian.OnCopyToClipboardAdvancedEvent += new Velteto.Chart.BaseVector.CopyToClipboardAdvancedHandler(this.ChartVectorImp_OnCopyToClipboardAdvanced);

                // The polar variant gets the same kind of scaling as the cartesian one, and its
                // title is looked up in this form's resources.
                mChartVectorImpPolar = new ChartVectorPolar(new DiagScaling(BaseTest.FormatMode.Polar, BaseTest.MeasurementMode.Impedance), rm.GetString("diagNameGain"));
                mAllCharts[1] = mChartVectorImpPolar;
                this.mChartVectorImpPolar.TickLineColor = BodeHelper.GridLineColor;
                this.mChartVectorImpPolar.GridLineColor = this.mChartVectorImpPolar.TickLineColor;
                this.mChartVectorImpPolar.OnDiagramChangedEvent += new Velteto.Chart.BaseVector.DiagramChangedEventHandler(this.ChartVectorImp_OnDiagramChanged);
                this.mChartVectorImpPolar.OnCopyToClipboardAdvancedEvent += new Velteto.Chart.BaseVector.CopyToClipboardAdvancedHandler(this.ChartVectorImp_OnCopyToClipboardAdvanced);

                // Cartesian is the initial variant. Through the ref, AddToPanel sets
                // mChartVectorImp, which UpdatePanel and the serialization code use from then on.
                this.AddToPanel(this.chartPanelImp, this.mChartVectorImpCartesian, ref mChartVectorImp);

                // Cartesian diagram form not square
                // Quadratyfy it!
                SetChartRegionImpedance(true);
                

                // chartAdm
                //
                mChartVectorAdmCartesian = new ChartVectorCartesian(new DiagScaling(BaseTest.FormatMode.Polar, BaseTest.MeasurementMode.Admittance), "diagNameAdm");
                // Admittance charts follow the same pattern as the impedance ones: fixed slots 2
                // and 3, shared handlers, and the cartesian variant hosted first.
                mAllCharts[2] = mChartVectorAdmCartesian;
                this.mChartVectorAdmCartesian.GridLineColor = BodeHelper.GridLineColor;
                this.mChartVectorAdmCartesian.TickLineColor = this.mChartVectorAdmCartesian.GridLineColor;
                this.mChartVectorAdmCartesian.OnDiagramChangedEvent += new Velteto.Chart.BaseVector.DiagramChangedEventHandler(this.ChartVectorAdm_OnDiagramChanged);
                this.mChartVectorAdmCartesian.OnCopyToClipboardAdvancedEvent += new Velteto.Chart.BaseVector.CopyToClipboardAdvancedHandler(this.ChartVectorAdm_OnCopyToClipboardAdvanced);

                mChartVectorAdmPolar = new ChartVectorPolar(new DiagScaling(BaseTest.FormatMode.Polar, BaseTest.MeasurementMode.Admittance), rm.GetString("diagNameAdm"));
                mAllCharts[3] = mChartVectorAdmPolar;
                this.mChartVectorAdmPolar.TickLineColor = BodeHelper.GridLineColor;
                this.mChartVectorAdmPolar.GridLineColor = this.mChartVectorAdmPolar.TickLineColor;
                this.mChartVectorAdmPolar.OnDiagramChangedEvent += new Velteto.Chart.BaseVector.DiagramChangedEventHandler(this.ChartVectorAdm_OnDiagramChanged);
                this.mChartVectorAdmPolar.OnCopyToClipboardAdvancedEvent += new Velteto.Chart.BaseVector.CopyToClipboardAdvancedHandler(this.ChartVectorAdm_OnCopyToClipboardAdvanced);

                this.AddToPanel(this.chartPanelAdm, this.mChartVectorAdmCartesian,ref mChartVectorAdm);

                // Cartesian diagram form not square
                // Quadratyfy it!
                SetChartRegionAdmittance(true);


                //
                // chartRef
                // 
                mChartVectorRefCartesian = new ChartVectorCartesian(new DiagScaling(BaseTest.FormatMode.Polar, BaseTest.MeasurementMode.Reflection), "diagNameRef");
                // Reflection charts take slots 4 and 5 and complete mAllCharts.
                mAllCharts[4] = mChartVectorRefCartesian;
                this.mChartVectorRefCartesian.GridLineColor = BodeHelper.GridLineColor;
                this.mChartVectorRefCartesian.TickLineColor = this.mChartVectorRefCartesian.GridLineColor;
                this.mChartVectorRefCartesian.OnDiagramChangedEvent += new Velteto.Chart.BaseVector.DiagramChangedEventHandler(this.ChartVectorRef_OnDiagramChanged);
                this.mChartVectorRefCartesian.OnCopyToClipboardAdvancedEvent += new Velteto.Chart.BaseVector.CopyToClipboardAdvancedHandler(this.ChartVectorRef_OnCopyToClipboardAdvanced);

                mChartVectorRefPolar = new ChartVectorPolar(new DiagScaling(BaseTest.FormatMode.Polar, BaseTest.MeasurementMode.Reflection), rm.GetString("diagNameRef"));
                mAllCharts[5] = mChartVectorRefPolar;
                this.mChartVectorRefPolar.GridLineColor = BodeHelper.GridLineColor;
                this.mChartVectorRefPolar.TickLineColor = this.mChartVectorRefPolar.GridLineColor;
                this.mChartVectorRefPolar.OnDiagramChangedEvent += new Velteto.Chart.BaseVector.DiagramChangedEventHandler(this.ChartVectorRef_OnDiagramChanged);
                this.mChartVectorRefPolar.OnCopyToClipboardAdvancedEvent += new Velteto.Chart.BaseVector.CopyToClipboardAdvancedHandler(this.ChartVectorRef_OnCopyToClipboardAdvanced);

                this.AddToPanel(this.chartPanelRef, this.mChartVectorRefCartesian,ref mChartVectorRef);

                // Cartesian diagram form not square
                // Quadratyfy it!
                SetChartRegionReflection(true);
                
		
            	// init clipboarding
                mBodeClip = new BodeClipboarding(this.Handle);
                // The clipboard helper is built with this form's window handle and is configured
                // for the test's measurement type. PerformAdvancedClipboard reconfigures its mode
                // flags on every copy.
                mBodeClip.AdvancedClipping = true;
                mBodeClip.MeasurementType = mTest.MeasType;

            }

            //
            // connector
            // 
            connectorImp1 = new PropertyComboTextConnector(this.mTest.Results, "Impedance", comboBoxImp1, textBoxImp1);
            // Each connector is bound to a named result group. The two combos in a group start on
            // different entries, so by default they show two different quantities.
            comboBoxImp1.SelectedIndex = 4;

            connectorImp2 = new PropertyComboTextConnector(this.mTest.Results, "Impedance", comboBoxImp2, textBoxImp2);
            comboBoxImp2.SelectedIndex = 5;

            connectorAdm1 = new PropertyComboTextConnector(mTest.Results, "Admittance", comboBoxAdm1, textBoxAdm1);
            comboBoxAdm1.SelectedIndex = 4;

            connectorAdm2 = new PropertyComboTextConnector(mTest.Results, "Admittance", comboBoxAdm2, textBoxAdm2);
            comboBoxAdm2.SelectedIndex = 5;

            connectorRef1 = new PropertyComboTextConnector(mTest.Results, "Reflection", comboBoxRef1, textBoxRef1);
            comboBoxRef1.SelectedIndex = 1;

            connectorRef2 = new PropertyComboTextConnector(mTest.Results, "Reflection", comboBoxRef2, textBoxRef2);
            comboBoxRef2.SelectedIndex = 2;

            // resume layout (otherwise, widgets/ chart will be placed on wrong position)
            ResumeLayout(false);

            // the call for UpdateChart are in designer-designated code - so we have to do it now
            if (!this.mInitForAutomation)
            {
                // Initial push of the current results, the same as the non-automation part of
                // UpdatePanel but without overload text. Reflection is cast to ComplexUI before it
                // reaches the chart.
                this.serialEquivalentCircuitImp.InvalidateAndUpdateControl(((ImpedanceTest.TestResults)this.mTest.Results).Impedance, ((ImpedanceTest.TestSettings)this.mTest.Settings).SourceFrequency);
                mChartVectorImp.UpdateValue(((ImpedanceTest.TestResults)this.mTest.Results).Impedance);
                this.parallelEquivalentCircuitAdm.InvalidateAndUpdateControl(((ImpedanceTest.TestResults)this.mTest.Results).Admittance, ((ImpedanceTest.TestSettings)this.mTest.Settings).SourceFrequency);
                mChartVectorAdm.UpdateValue(((ImpedanceTest.TestResults)this.mTest.Results).Admittance);
                mChartVectorRef.UpdateValue((ComplexUI)((ImpedanceTest.TestResults)this.mTest.Results).Reflection);
            }
        }

        /// <summary>
        /// Copies the sending chart with only the impedance flag set.
        /// </summary>
        private void ChartVectorImp_OnCopyToClipboardAdvanced(object sender, EventArgs e)
        {
            PerformAdvancedClipboard(sender, true, false, false);
        }
        /// <summary>
        /// Runs only when the sender is a chart and the XOR of the three flags is true, which holds
        /// when exactly one flag is set, as each of the three handlers passes. The current comment
        /// HTML is stored into the test's comments first, then report data is collected for the
        /// document's selected test, the clipboard helper is switched to the requested mode with
        /// gain mode off, and the chart is copied at its ChartSize.
        /// </summary>
        private void PerformAdvancedClipboard(object sender, Boolean impedanceMode, Boolean admittanceMode, Boolean reflectionMode)
        {
            if (sender is BaseVector && (impedanceMode ^ admittanceMode ^ reflectionMode))
            {

                // Build some special data
                ((BaseTest.TestComments)this.mTest.Comments).CommentHTMLText = this.htmlRichTextBoxComment.GetHTML(true, true);
                ReportData Data = new ReportData();
                Data.CollectData(this.mTest.Document.BodeApp, this.mTest.Document.SelectedTestIdx);

                this.mBodeClip.AdvancedClipping = true;
                this.mBodeClip.IsGainMode = false;
                this.mBodeClip.IsImpedanceMode = impedanceMode;
                this.mBodeClip.IsAdmittanceMode = admittanceMode;
                this.mBodeClip.IsReflectionMode = reflectionMode;

                // Use them
                this.mBodeClip.LoadDataSources(Data.DataImpedance, Data.DataGeneral);
                BaseVector chart = sender as BaseVector;
                this.mBodeClip.Copy(chart, chart.ChartSize.Width, chart.ChartSize.Height);
            }
        }
        private void ChartVectorAdm_OnCopyToClipboardAdvanced(object sender, EventArgs e)
        {
            PerformAdvancedClipboard(sender, false, true, false);
        }
        /// <summary>
        /// Marks the outgoing chart as changed, then picks the variant for the new chart type and
        /// carries over the other variant's AllowZooming, so the zoom setting survives the switch.
        /// Any other chart type keeps the current variant but re-hosts it. UpdatePanel then pushes
        /// the current values and overload text into whichever chart is now active.
        /// </summary>
        private void ChartVectorImp_OnDiagramChanged(object sender, DiagramChangedEventArgs e)
        {
            mChartVectorImp.DiagramChanged = true;
            if (e.NewChartType == BodeChartTypes.SingleFrequencyPolar)
            {
                mChartVectorImp = mChartVectorImpPolar;
                mChartVectorImpPolar.AllowZooming = mChartVectorImpCartesian.AllowZooming;
            }
            else if (e.NewChartType == BodeChartTypes.SingleFrequencyCartesian)
            {
                mChartVectorImp = mChartVectorImpCartesian;
                mChartVectorImpCartesian.AllowZooming = mChartVectorImpPolar.AllowZooming;
            }
            AddToPanel(chartPanelImp, mChartVectorImp as BaseVector, ref mChartVectorImp);
            this.chartPanelImp.Update();
            this.UpdatePanel();
            
        }

        /// <summary>
        /// Same switching logic as the impedance handler, applied to the admittance panel and its
        /// two variants.
        /// </summary>
        private void ChartVectorAdm_OnDiagramChanged(object sender, DiagramChangedEventArgs e)
        {
            mChartVectorAdm.DiagramChanged = true;
            if (e.NewChartType == BodeChartTypes.SingleFrequencyPolar)
            {
                mChartVectorAdm = mChartVectorAdmPolar;
                mChartVectorAdmPolar.AllowZooming = mChartVectorAdmCartesian.AllowZooming;
            }
            else if (e.NewChartType == BodeChartTypes.SingleFrequencyCartesian)
            {
                mChartVectorAdm = mChartVectorAdmCartesian;
                mChartVectorAdmCartesian.AllowZooming = mChartVectorAdmPolar.AllowZooming;
            }
            AddToPanel(chartPanelAdm, mChartVectorAdm as BaseVector, ref mChartVectorAdm);
            this.chartPanelAdm.Update();
            this.UpdatePanel();
        }
        /// <summary>
        /// Same switching logic as the impedance handler, applied to the reflection panel and its
        /// two variants.
        /// </summary>
        private void ChartVectorRef_OnDiagramChanged(object sender, DiagramChangedEventArgs e)
        {
            mChartVectorRef.DiagramChanged = true;
            if (e.NewChartType == BodeChartTypes.SingleFrequencyPolar)
            {
                mChartVectorRef = mChartVectorRefPolar;
                mChartVectorRefPolar.AllowZooming = mChartVectorRefCartesian.AllowZooming;
            }
            else if (e.NewChartType == BodeChartTypes.SingleFrequencyCartesian)
            {
                mChartVectorRef = mChartVectorRefCartesian;
                mChartVectorRefCartesian.AllowZooming = mChartVectorRefPolar.AllowZooming;
            }
            AddToPanel(chartPanelRef, mChartVectorRef as BaseVector, ref mChartVectorRef);
            this.chartPanelRef.Update();
            this.UpdatePanel();
        }

        /// <summary>
        /// Copies the sending chart with only the reflection flag set.
        /// </summary>
        private void ChartVectorRef_OnCopyToClipboardAdvanced(object sender, EventArgs e)
        {
            PerformAdvancedClipboard(sender, false, false, true);
        }


        /// <summary>
        /// Intentionally empty: this form has no per-trace panel setup.
        /// </summary>
        public override void InitPanel(int traceIndex = -1)
        {
        }

        /// <summary>
        /// The connectors are updated in every mode, since InitForm creates them even under
        /// automation. The circuits and charts exist only outside automation, and each active chart
        /// is null-checked before it receives the overload text and then its value.
        /// </summary>
        public override void UpdatePanel()
        {
            // impedance
            connectorImp1.Update();
            connectorImp2.Update();

            // admittance
            connectorAdm1.Update();
            connectorAdm2.Update();

            // reflection
            connectorRef1.Update();
            connectorRef2.Update();

            if (!mInitForAutomation)
            {
                serialEquivalentCircuitImp.InvalidateAndUpdateControl(((ImpedanceTest.TestResults)mTest.Results).Impedance, ((ImpedanceTest.TestSettings)mTest.Settings).SourceFrequency);                
                if (mChartVectorImp != null)
                {
                    mChartVectorImp.UpdateOverload(GetOverloadText());
                    mChartVectorImp.UpdateValue(((ImpedanceTest.TestResults)mTest.Results).Impedance);
                }

                parallelEquivalentCircuitAdm.InvalidateAndUpdateControl(((ImpedanceTest.TestResults)mTest.Results).Admittance, ((ImpedanceTest.TestSettings)mTest.Settings).SourceFrequency);

                if (mChartVectorAdm != null)
                {
                    mChartVectorAdm.UpdateOverload(GetOverloadText());
                    mChartVectorAdm.UpdateValue(((ImpedanceTest.TestResults)mTest.Results).Admittance);
                }

                if (mChartVectorRef != null)
                {
                    mChartVectorRef.UpdateOverload(GetOverloadText());
                    mChartVectorRef.UpdateValue((ComplexUI)((ImpedanceTest.TestResults)mTest.Results).Reflection);
                }
            }
          
        }

        /// <summary>
        /// Loads the stored comment RTF and shows or hides the comment box and its splitter
        /// according to whether comments are enabled, focusing the box when they are. The relayout
        /// follows because ResizeComponents only clamps against the splitter while the comment box
        /// is visible.
        /// </summary>
        public override void UpdateCommentField()
        {
            this.htmlRichTextBoxComment.Rtf = ((BaseTest.TestComments)this.mTest.Comments).CommentRTFText;
            this.clickableSplitter1.Visible = ((BaseTest.TestComments)this.mTest.Comments).Enabled;
            this.htmlRichTextBoxComment.Visible = ((BaseTest.TestComments)this.mTest.Comments).Enabled;
            if (((BaseTest.TestComments)this.mTest.Comments).Enabled)
            {
                htmlRichTextBoxComment.Select();
            }

            if (!this.InitForAutomation)
                this.ResizeComponents();
        } 
        /// <summary>
        /// Reflects only the most recent GetFontDetails call, which resets the flag and may set it
        /// again.
        /// </summary>
        public override Boolean MultipleFontComment
        {
            get { return this.mMutlipleFontComment; }
        }
        /// <summary>
        /// For a selection of 0 or 1 characters, returns the selection font, or the control font if
        /// there is none. Otherwise the selected RTF is copied into hRTBTemp and read one character
        /// at a time. The name and size come from the first character, and style bits are ANDed
        /// across characters. Example: 'a' Bold and 'b' Bold|Italic gives Bold. A size that differs
        /// anywhere is reported as 1, and a family that differs sets mMutlipleFontComment.
        /// </summary>
        public override System.Drawing.Font GetFontDetails()
        {
            mMutlipleFontComment = false;
            int currentChar = this.htmlRichTextBoxComment.SelectionStart;
            int charCount = this.htmlRichTextBoxComment.SelectionLength;
            int offset = 0;
            if (charCount <= 1)
            {
                if (this.htmlRichTextBoxComment.SelectionFont != null)
                    return this.htmlRichTextBoxComment.SelectionFont;
                return this.htmlRichTextBoxComment.Font;
            }

            // offset stays 0 because hRTBTemp holds only the selection, so index i there is the
            // i-th selected character.
            hRTBTemp.Rtf = this.htmlRichTextBoxComment.SelectedRtf;

            //The style is un-checked for an attribute if all characters doesn't have it!
            //So I begin with all style except strikeout for the "worst" case (all char have strikeout>>>strikeout=true)
            FontStyle fontStyle = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline | FontStyle.Strikeout;

            hRTBTemp.Select(offset, 1);
            String fontName = hRTBTemp.SelectionFont.Name;
            float fontSize = hRTBTemp.SelectionFont.Size;
            fontStyle &= hRTBTemp.SelectionFont.Style;

            for (int i = 1; i < charCount; i++)
            {
                hRTBTemp.Select(offset + i, 1);
                fontStyle &= hRTBTemp.SelectionFont.Style;
                if (fontName != hRTBTemp.SelectionFont.FontFamily.Name)
                {
                    mMutlipleFontComment = true;
                }
                if (fontSize != hRTBTemp.SelectionFont.Size)
                {
                    fontSize = 1;
                }

            }
            return new Font(fontName, fontSize, fontStyle);
        }
        /// <summary>
        /// Accepts a single style flag only, so a combination such as Bold|Italic throws. A
        /// selection of 0 or 1 characters with a known font is changed in place, ORing the flag in
        /// to add or masking it out to remove. Otherwise each character of the scratch copy gets
        /// its own font with only that bit changed, which keeps mixed families and sizes intact,
        /// and the edited RTF replaces the selection.
        /// </summary>
        public override void ChangeFontStyle(System.Drawing.FontStyle style, Boolean add)
        {
            if (style != FontStyle.Bold && style != FontStyle.Italic && style != FontStyle.Strikeout && style != FontStyle.Underline)
                throw new InvalidProgramException("Invalid style parameter to ChangeFontStyle");

            int currentChar = this.htmlRichTextBoxComment.SelectionStart;
            int charCount = this.htmlRichTextBoxComment.SelectionLength;
            int offset = 0;
            if (charCount <= 1 && this.htmlRichTextBoxComment.SelectionFont != null)
            {
                if (add)
                    this.htmlRichTextBoxComment.SelectionFont = new Font(this.htmlRichTextBoxComment.SelectionFont, this.htmlRichTextBoxComment.SelectionFont.Style | style);
                else
                    this.htmlRichTextBoxComment.SelectionFont = new Font(this.htmlRichTextBoxComment.SelectionFont, this.htmlRichTextBoxComment.SelectionFont.Style & ~style);

                return;
            }

            // Also reached when the selection has 0 or 1 characters but SelectionFont is null. The
            // Substring below then needs the selected RTF to be at least 9 characters long.
            hRTBTemp.Rtf = this.htmlRichTextBoxComment.SelectedRtf;

            for (int i = 0; i < charCount; i++)
            {
                hRTBTemp.Select(offset + i, 1);
                if (add)
                {
                    hRTBTemp.SelectionFont = new Font(hRTBTemp.SelectionFont, hRTBTemp.SelectionFont.Style | style);
                }
                else
                {
                    hRTBTemp.SelectionFont = new Font(hRTBTemp.SelectionFont, hRTBTemp.SelectionFont.Style & ~style);
                }
            }


            // When the selected RTF has "\par\r\n" starting nine characters from its end, a
            // newline is appended to the scratch copy before its first charCount characters are
            // selected and pasted back.
            if (this.htmlRichTextBoxComment.SelectedRtf.Substring(this.htmlRichTextBoxComment.SelectedRtf.Length - 9, 6) == "\\par\r\n")
                hRTBTemp.AppendText("\n");
            hRTBTemp.Select(offset, charCount);
            this.htmlRichTextBoxComment.SelectedRtf = hRTBTemp.SelectedRtf;


            // Replacing SelectedRtf moves the selection, so the original start and length are
            // selected again.
            this.htmlRichTextBoxComment.Select(currentChar, charCount);
        }

        /// <summary>
        /// Same per-character pattern as ChangeFontStyle. Only the family is replaced, and each
        /// character keeps its own size and style.
        /// </summary>
        public override void ChangeFont(String fontFamily)
        {
            int currentChar = this.htmlRichTextBoxComment.SelectionStart;
            int charCount = this.htmlRichTextBoxComment.SelectionLength;
            int offset = 0;
            if (charCount <= 1 && this.htmlRichTextBoxComment.SelectionFont != null)
            {
                this.htmlRichTextBoxComment.SelectionFont = new Font(fontFamily, this.htmlRichTextBoxComment.SelectionFont.Size, this.htmlRichTextBoxComment.SelectionFont.Style);
                return;
            }

            hRTBTemp.Rtf = this.htmlRichTextBoxComment.SelectedRtf;

            for (int i = 0; i < charCount; i++)
            {
                hRTBTemp.Select(offset + i, 1);
                hRTBTemp.SelectionFont = new Font(fontFamily, hRTBTemp.SelectionFont.Size, hRTBTemp.SelectionFont.Style);
            }
            if (this.htmlRichTextBoxComment.SelectedRtf.Substring(this.htmlRichTextBoxComment.SelectedRtf.Length - 9, 6) == "\\par\r\n")
                hRTBTemp.AppendText("\n");
            hRTBTemp.Select(offset, charCount);
            this.htmlRichTextBoxComment.SelectedRtf = hRTBTemp.SelectedRtf;

            this.htmlRichTextBoxComment.Select(currentChar, charCount);
              
        }
        /// <summary>
        /// Rejects sizes of zero or less before anything is changed. Each character keeps its own
        /// family and style and gets the new size.
        /// </summary>
        public override void ChangeFontSize(float fontSize)
        {
            if (fontSize <= 0)
                throw new InvalidProgramException("Invalid font size parameter to ChangeFontSize");

            int currentChar = this.htmlRichTextBoxComment.SelectionStart;
            int charCount = this.htmlRichTextBoxComment.SelectionLength;
            int offset = 0;
            if (charCount <= 1 && this.htmlRichTextBoxComment.SelectionFont != null)
            {
                this.htmlRichTextBoxComment.SelectionFont = new Font(this.htmlRichTextBoxComment.SelectionFont.FontFamily, fontSize, this.htmlRichTextBoxComment.SelectionFont.Style);
                return;
            }

            hRTBTemp.Rtf = this.htmlRichTextBoxComment.SelectedRtf;

            for (int i = 0; i < charCount; i++)
            {
                hRTBTemp.Select(offset + i, 1);
                hRTBTemp.SelectionFont = new Font(hRTBTemp.SelectionFont.FontFamily, fontSize, hRTBTemp.SelectionFont.Style);
            }
            if (this.htmlRichTextBoxComment.SelectedRtf.Substring(this.htmlRichTextBoxComment.SelectedRtf.Length - 9, 6) == "\\par\r\n")
                hRTBTemp.AppendText("\n");
            hRTBTemp.Select(offset, charCount);
            this.htmlRichTextBoxComment.SelectedRtf = hRTBTemp.SelectedRtf;

            this.htmlRichTextBoxComment.Select(currentChar, charCount);
        }
        /// <summary>
        /// A short selection with a known font gets SelectionColor directly. Otherwise each
        /// character of the scratch copy is recoloured and the copy replaces the selection,
        /// following the same paste-back steps as the other ChangeFont* methods.
        /// </summary>
        public override void ChangeFontColor(Color newColor)
        {
            int currentChar = this.htmlRichTextBoxComment.SelectionStart;
            int charCount = this.htmlRichTextBoxComment.SelectionLength;
            int offset = 0;
            if (charCount <= 1 && this.htmlRichTextBoxComment.SelectionFont != null)
            {
                this.htmlRichTextBoxComment.SelectionColor = newColor;
                return;
            }

            hRTBTemp.Rtf = this.htmlRichTextBoxComment.SelectedRtf;

            for (int i = 0; i < charCount; i++)
            {
                hRTBTemp.Select(offset + i, 1);
                hRTBTemp.SelectionColor = newColor;
            }
            if (this.htmlRichTextBoxComment.SelectedRtf.Substring(this.htmlRichTextBoxComment.SelectedRtf.Length - 9, 6) == "\\par\r\n")
                hRTBTemp.AppendText("\n");
            hRTBTemp.Select(offset, charCount);
            this.htmlRichTextBoxComment.SelectedRtf = hRTBTemp.SelectedRtf;
            this.htmlRichTextBoxComment.Select(currentChar, charCount);
        }
        /// <summary>
        /// Resource key that TestName looks up.
        /// </summary>
        public override String TestNameKey
        {
            get
            {
                return "MeasTypeImpedance";
            }
        }

        /// <summary>
        /// Builds a ResourceManager for the named resources in the assembly that contains the
        /// test's type, and returns the localized string for TestNameKey. A new manager is created
        /// on every access.
        /// </summary>
        public override String TestName
        {
            get
            {
                Type assebmlyType = this.mTest.GetType();
                ResourceManager resMan = new ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", assebmlyType.Assembly);
                return resMan.GetString(this.TestNameKey);
            }
        }

        #endregion

        protected override void OnResize(EventArgs e)
        {
            base.OnResize (e);
            
        }

        /// <summary>
        /// Any size change of the root panel re-runs the full layout.
        /// </summary>
        private void OnPanelResize(object sender, EventArgs e)
        {
            this.ResizeComponents();
        }

        /// <summary>
        /// Splits the panel into three equal columns: width = (panel width - 20) / 3. Height is the
        /// smaller of the space left above the 130-pixel circuit row and the height a square chart
        /// needs. Example for a 661x504 panel: width 213; 504 - 39 - 130 = 335 against 213 + 77 + 5
        /// = 295, so the height is 295. Admittance goes at X = 228, reflection at 446, and the
        /// circuit boxes at Y = 313.
        /// </summary>
        private void ResizeComponents()
        {
            Size size = this.panel.Size;
            size.Width -= 20;
            size.Width /= 3;
            // The second term is the column width plus the area above the chart (the bottom of
            // comboBoxImp2) plus 5, so the box is no taller than a square chart region needs.
            size.Height = Math.Min(size.Height - this.groupBoxImp.Location.Y * 3 - 130, size.Width + this.comboBoxImp2.Location.Y + this.comboBoxImp2.Size.Height + 5);
            this.groupBoxImp.Size = size;
            this.groupBoxImp.PerformLayout();

            Point location;
            location = new Point();

            location = this.groupBoxAdm.Location;
            // Columns are placed 5 pixels apart, each starting right of the previous one's width.
            location.X = this.groupBoxImp.Location.X + size.Width + 5;
            this.groupBoxAdm.Location = location;
            this.groupBoxAdm.Size = size;

            location = this.groupBoxRef.Location;
            location.X = this.groupBoxAdm.Location.X + size.Width + 5;
            this.groupBoxRef.Location = location;
            this.groupBoxRef.Size = size;
            double width = (double)size.Width;
            double height = 130;
            // +5 --> need space fot group box border
            Point location1 = new Point(this.groupBoxImp.Location.X, this.groupBoxImp.Location.Y + this.groupBoxImp.Size.Height +5);
            Point location2 = new Point(this.groupBoxAdm.Location.X, this.groupBoxImp.Location.Y + this.groupBoxImp.Size.Height +5);

            if (this.htmlRichTextBoxComment.Visible)
            {
                // When the comment box is visible and the lower circuit boxes would reach past the
                // splitter, all three upper boxes are shortened by the overlap and the circuit
                // boxes are placed again. Example: circuit boxes ending at 443 with the splitter
                // at 422 shortens each box by 21.
                if (Convert.ToInt32(Math.Max(location2.Y + this.groupBoxParallelCircuit.Height, location1.Y + this.groupBoxSerialCircuit.Height)) > Convert.ToInt32(clickableSplitter1.Location.Y))
                {
                    this.groupBoxImp.Height -= Convert.ToInt32(Math.Max(location2.Y + this.groupBoxParallelCircuit.Height, location1.Y + this.groupBoxSerialCircuit.Height) - Convert.ToInt32(clickableSplitter1.Location.Y));
                    this.groupBoxAdm.Height -= Convert.ToInt32(Math.Max(location2.Y + this.groupBoxParallelCircuit.Height, location1.Y + this.groupBoxSerialCircuit.Height) - Convert.ToInt32(clickableSplitter1.Location.Y));
                    this.groupBoxRef.Height -= Convert.ToInt32(Math.Max(location2.Y + this.groupBoxParallelCircuit.Height, location1.Y + this.groupBoxSerialCircuit.Height) - Convert.ToInt32(clickableSplitter1.Location.Y));

                    location1 = new Point(this.groupBoxImp.Location.X, this.groupBoxImp.Location.Y + this.groupBoxImp.Size.Height + 5);
                    location2 = new Point(this.groupBoxAdm.Location.X, this.groupBoxImp.Location.Y + this.groupBoxImp.Size.Height + 5);
                }
            }
            this.groupBoxSerialCircuit.Location = location1;
            this.groupBoxSerialCircuit.Size = new Size((int)width, (int)height);
            this.groupBoxParallelCircuit.Location = location2;
            this.groupBoxParallelCircuit.Size = new Size((int)width, (int)height);
            // The placeholder box in the fourth cell of the lower row is hidden on every layout
            // pass.
            this.groupBoxEmpty.Visible = false;


            // Cartesian diagram form not square
            // Quadratyfy it!
            SetChartRegionImpedance(true);
            SetChartRegionAdmittance(true);
            SetChartRegionReflection(true);

            //hide gridlines and tick from the diagram on fast resizing
            if (this.groupBoxImp.Width > 250)
            {
                // Goes over all six charts, including the hidden variants, so a variant switched
                // in later already carries the same grid and label settings.
                for (int i = 0; i < mAllCharts.GetLength(0); i++)
                {
                    mAllCharts[i].ShowTickGridlines = false;
                    mAllCharts[i].LabelFontSize = Velteto.Chart.ChartConstantsEnums.LabelFontSize.Small;
                }
            }
            else
            {
                for (int i = 0; i < mAllCharts.GetLength(0); i++)
                {
                    mAllCharts[i].ShowTickGridlines = false;
                    mAllCharts[i].LabelFontSize = Velteto.Chart.ChartConstantsEnums.LabelFontSize.Small;
                }
                
            }

            // Only the active charts are redrawn, and their overload display is drawn with 0.
            this.mChartVectorImp.Refresh();
            this.mChartVectorRef.Refresh();
            this.mChartVectorAdm.Refresh();
            this.mChartVectorImp.DrawOverload(0);
            this.mChartVectorRef.DrawOverload(0);
            this.mChartVectorAdm.DrawOverload(0);

        }
        
        /// <summary>
        /// Matches the three entries returned by getChartAsRtfString: impedance, admittance and
        /// reflection.
        /// </summary>
        public override int getNumberOfCharts()
        {
            return 3;
        }

        /// <summary>
        /// Copies each active chart to the system clipboard and pastes it into a temporary
        /// RichTextBox to capture its RTF, in the order impedance, admittance, reflection. The
        /// clipboard is left holding the last chart. Any exception makes the whole method return
        /// null rather than a partial array.
        /// </summary>
        public override string[] getChartAsRtfString(ref int style)
        {
            try
            {
                string[] retVal = new string[3] { "", "", "" };

                // Multiplies the chart size passed to Copy2Clipboard; for example, a 200x150
                // ChartSize is passed as 16000x12000.
                int FaktorBildgroesse = 80;

                // The impedance chart's size is used for all three copies.
                Size ps = this.mChartVectorImp.ChartSize;
                this.mChartVectorImp.Copy2Clipboard(ps.Width * FaktorBildgroesse, ps.Height * FaktorBildgroesse);

                RichTextBox rtb = new RichTextBox();
                rtb.Paste();
                retVal[0] = rtb.Rtf.ToString();

                // Clear precedes each later Paste so that the RTF holds only the chart just
                // copied.
                this.mChartVectorAdm.Copy2Clipboard(ps.Width * FaktorBildgroesse, ps.Height * FaktorBildgroesse);
                rtb.Clear();
                rtb.Paste();
                retVal[1] = rtb.Rtf.ToString();

                this.mChartVectorRef.Copy2Clipboard(ps.Width * FaktorBildgroesse, ps.Height * FaktorBildgroesse);
                rtb.Clear();
                rtb.Paste();
                retVal[2] = rtb.Rtf.ToString();



                return retVal;
            }
            catch (Exception)
            {
                return null;
            }
        }
       
        /// <summary>
        /// Returns 12 strings in six pairs, each pair being the value text at the even index and
        /// the combo label at the odd index, in the order Imp1, Imp2, Adm1, Adm2, Ref1, Ref2. For
        /// example, [0] is textBoxImp1 and [1] is comboBoxImp1.
        /// </summary>
        public override String[] CollectMeasurementData()
        {
            String[] descriptions = new String[12];

            //impedance
            descriptions[1] = comboBoxImp1.Text;
            descriptions[0] = textBoxImp1.Text;

            descriptions[3] = comboBoxImp2.Text;
            descriptions[2] = textBoxImp2.Text;

            //admittance
            descriptions[5] = comboBoxAdm1.Text;
            descriptions[4] = textBoxAdm1.Text;

            descriptions[7] = comboBoxAdm2.Text;
            descriptions[6] = textBoxAdm2.Text;

            //reflection
            descriptions[9] = comboBoxRef1.Text;
            descriptions[8] = textBoxRef1.Text;
            descriptions[11] = comboBoxRef2.Text;
            descriptions[10] = textBoxRef2.Text;

            return descriptions;
        }

        /// <summary>
        /// Returns R, L, C and Q from the serial circuit. Only one of L or C is filled, chosen by
        /// the reactance type; any type other than Inductive fills C. The unused slot is an empty
        /// string, and any exception returns null.
        /// </summary>
        public override String[] getEquivalentCircuitImpData()
        {
            try
            {
                string[] values = new string[4];
                values[0] = serialEquivalentCircuitImp.getPropDescriptorR();
                if (serialEquivalentCircuitImp.getReactanceType() == ReactanceType.Inductive)
                {
                    values[1] = serialEquivalentCircuitImp.getPropDescriptorL();
                    values[2] = String.Empty;
                }
                else
                {
                    values[1] = String.Empty;
                    values[2] = serialEquivalentCircuitImp.getPropDescriptorC();
                }
                values[3] = serialEquivalentCircuitImp.getPropDescriptorQ();
                return values;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same layout as getEquivalentCircuitImpData (R, L, C, Q with one of L or C empty), read
        /// from the parallel circuit.
        /// </summary>
        public override String[] getEquivalentCircuitAdmData()
        {
            try
            {
                string[] values = new string[4];
                values[0] = parallelEquivalentCircuitAdm.getPropDescriptorR();
                if (parallelEquivalentCircuitAdm.getReactanceType() == ReactanceType.Inductive)
                {
                    values[1] = parallelEquivalentCircuitAdm.getPropDescriptorL();
                    values[2] = String.Empty;
                }
                else
                {
                    values[1] = String.Empty;
                    values[2] = parallelEquivalentCircuitAdm.getPropDescriptorC();
                }
                values[3] = parallelEquivalentCircuitAdm.getPropDescriptorQ();
                return values;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Repaints the splitter after it has been dragged.
        /// </summary>
        private void clickableSplitter1_MouseUp_1(object sender, MouseEventArgs e)
        {
            this.clickableSplitter1.Invalidate();
        }

        /// <summary>
        /// Caps the comment at 6000 characters. Assigning the truncated Text raises TextChanged
        /// again, and that nested call, now at 6000 characters, stores the text. The plain and RTF
        /// forms are both written to the test's comments on every change.
        /// </summary>
        private void htmlRichTextBoxComment_TextChanged(object sender, System.EventArgs e)
        {
            if (this.htmlRichTextBoxComment.Text.Length > 6000)
            {
                System.Windows.Forms.MessageBox.Show("Sorry, the Comment is limited to 6000 characters!", "The entered comment is too long!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                this.htmlRichTextBoxComment.Text = this.htmlRichTextBoxComment.Text.Remove(6000);
            }
            ((BaseTest.TestComments)this.mTest.Comments).CommentPlainText = this.htmlRichTextBoxComment.Text;
            ((BaseTest.TestComments)this.mTest.Comments).CommentRTFText = this.htmlRichTextBoxComment.Rtf;
        }
        /// <summary>
        /// Every selection move raises the base form's text-changed notification with empty
        /// arguments.
        /// </summary>
        private void htmlRichTextBoxComment_SelectionChanged(object sender, EventArgs e)
        {
            this.OnRichTextBoxTextChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Gives keyboard focus to the comment box.
        /// </summary>
        public override void SelectHRTB()
        {
            this.htmlRichTextBoxComment.Focus();
        }
        /// <summary>
        /// The splitter's position bounds the lower group boxes, so moving it re-runs the layout.
        /// </summary>
        private void clickableSplitter1_LocationChanged(object sender, System.EventArgs e)
        {
            this.ResizeComponents();
        }

        private void htmlRichTextBoxComment_KeyDown(object sender, KeyEventArgs e)
        {// prevent hotkeys caption bold etc. 
            // Ctrl+V inserts only the clipboard's plain text in place of the selection. Marking
            // the event handled keeps the control from running its own paste, so only this
            // plain-text insert takes effect.
            if (e.KeyCode == Keys.V && e.Control)
            { //CTRL +V           
                this.htmlRichTextBoxComment.SelectedText = System.Windows.Forms.Clipboard.GetText();
                e.Handled = true;
            }
        }
    }
}
