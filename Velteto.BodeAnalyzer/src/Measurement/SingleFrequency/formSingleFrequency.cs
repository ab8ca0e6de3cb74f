/*
 * Hosts one single-frequency gain measurement: a result box with two combo/text pairs bound to the
 * test results, a chart panel that shows either a cartesian or a polar vector chart, and a
 * rich-text comment box. The constructor creates the SingleFreqTest. InitForm, or
 * InitFormAutomation, which skips everything chart-related, builds the controls once, creates both
 * charts, shows the cartesian one and binds the result connectors. chartVector always refers to
 * the chart currently inside chartPanel; AddToPanel swaps it on load and on diagram-change events,
 * while shared settings, sizing and label fonts are applied to both charts. The comment-formatting
 * methods copy the selected RTF into the helper box hRTBTemp, change it one character at a time,
 * and paste the result back over the selection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.ComponentModel;
using Velteto.Chart;
using Velteto.BodeAnalyzer.Report;
using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer.Clipboard;
using Velteto.BodeAnalyzer.Helper;
using BFC = Velteto.BFC;
using HtmlRichText;


namespace Velteto.BodeAnalyzer.Measurement.SingleFrequency {
	/// <summary>
	/// Oberfläche für Double-Messung
	/// </summary>
    public class formSingleFrequency : BaseTestForm {
        #region UI-Fields

        /// <summary>
        /// Outer container returned by the Panel property; it fills the form and holds the result
        /// box, the chart panel, the splitter and the comment box, and its Resize event re-runs the
        /// chart layout.
        /// </summary>
        private Panel panel;
        private ClickableSplitter clickableSplitter1;
        private HtmlRichTextBox htmlRichTextBoxComment;

        private System.Windows.Forms.Panel chartPanel;		// Panel für den Chart
        private Chart.BaseVector chartVector;	// kann PolarVector sein oder ChartVector
        
        // PolarVector und ChartVector müssen die selben Controls sein, weil die Margin-Algorithmen der beiden Klassen
        // unterschiedlich arbeiten, und bei gemeinsamen Formularfeldern immer nur einer von Beiden legal ist (=> Assert-Fehler)

        // aus diesem Grund wird immer exclusive das eine oder das andere Control aktiviert (siehe AddToPanel(...))
        private ChartVectorCartesian chartVectorCartesian;
        private ChartVectorPolar chartVectorPolar;

        private GroupBox groupBox1;
        private ComboBox comboBox1;
        private TextBox textBox1;
        /// <summary>
        /// Null until InitForm runs, which is why UpdatePanel checks both connectors before calling
        /// Update.
        /// </summary>
        private PropertyComboTextConnector connector1;
        private ComboBox comboBox2;
        private TextBox textBox2;
        private PropertyComboTextConnector connector2;

        private System.ComponentModel.Container components = null;
        
        /// <summary>
        /// Created only when charts are built, so it stays null in automation mode.
        /// </summary>
        private BodeClipboarding mBodeClip;
        #endregion

        /// <summary>
        /// flag if formular is initialized or not
        /// </summary>
        private bool bInitialized = false;

        /// <summary>
        /// flag if the selected comment text has more than one font
        /// </summary>
        private bool mMutlipleFontComment;

        /// <summary>
        /// temporary rich text box used for formatting the selected comment text
        /// </summary>
        private RichTextBox hRTBTemp = new RichTextBox();

        #region Properties

        // Die Chart-Rendering-Engine kann durch Chart-Objekte definiert sein, (Polar - oder ChartVector sind möglich)
        // diese Eigenschaft allerdings muss unabhängig von den wechelnden Vektor-Diagrammen, durch ein einheitliches kontantes Diagramm definiert sein
        // deswegen setzt die Eigenschaft EnhancedChart unten im SETTER nicht die WERTE AUF chartVector, sondern NUR WERTE von chartVectorCartesian. chartVectorCartesian ist immer vorhanden und sichtbar!!! (chartVectorCartesian==chartVector!!!)

        public override Chart.ChartConstantsEnums.ChartRenderEngine RenderingEngine {
            // The getter reads only the cartesian chart. The setter writes both charts so that a
            // later switch keeps the same engine.
            get { return this.chartVectorCartesian.RenderingEngine; }
            set {
                this.chartVectorCartesian.RenderingEngine = value;
                this.chartVectorPolar.RenderingEngine = value;
            }
        }

        public override bool EnhancedChartOptions {
            get {return this.chartVectorCartesian.EnhancedChartOptions;}
            set {
                // The change test looks only at the cartesian chart; this stays correct as long as
                // both charts are only ever set together through this setter.
                if(this.chartVectorCartesian.EnhancedChartOptions!=value) {
                    this.chartVectorCartesian.EnhancedChartOptions = value; 
                    this.chartVectorPolar.EnhancedChartOptions = value; 
                }
            }
        }

        /// <summary>
        /// Same pattern as EnhancedChartOptions: compare on the cartesian chart, then write both.
        /// </summary>
        public override bool ChartClipboardChangeLineType {
            get { return this.chartVectorCartesian.ChartClipboardChangeLineType; }
            set {
                if (this.chartVectorCartesian.ChartClipboardChangeLineType != value) {
                    this.chartVectorCartesian.ChartClipboardChangeLineType = value;
                    this.chartVectorPolar.ChartClipboardChangeLineType = value;
                }
            }
        }

        /// <summary>
        /// liefert das Panel für ein Gainmeasurement
        /// </summary>
        public override System.Windows.Forms.Panel Panel {
            // Returns the designer panel, which is null before InitForm has called
            // InitializeComponent.
            get {
                return panel;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Only the test object and its overload handlers are set up here; controls and charts wait
        /// for InitForm, which is guarded by bInitialized.
        /// </summary>
        public formSingleFrequency(int testId, BodeApplication app)
            : base(testId, app) {
            mTest = new SingleFreqTest(testId, this, app.Document);
            mTest.OnCH1Overload += OnCH1Overload;
            mTest.OnCH2Overload += OnCH2Overload;
            bInitialized = false;
		}
		#endregion

        #region XML

        /// <summary>
        /// schreibt Chart-Typ, Achsen und Auswahl der Ergebnisfelder ins XML
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteToXML(System.Xml.XmlWriter writer) {
            // Writes, in order: the wrapper start, a gain element with the chart-type attribute,
            // the axis data, selection index 1, selection index 2, the gain end tag and the
            // wrapper end. LoadFromXML reads these by position, so both methods must change
            // together.
            WriteXMLStart(writer);
            writer.WriteStartElement(BFC.Constants.xmlGain);
            if (this.chartVector != null) {
                // Stores the full type name, which LoadFromXML compares with
                // typeof(ChartVectorCartesian) and typeof(ChartVectorPolar).ToString().
                writer.WriteAttributeString(BFC.Constants.xmlChartType, this.chartVector.GetType().ToString());
                ((ICustomXMLSerializable)this.chartVector).WriteToXML(writer);
            } else {
                // ohne Charts (Automation) werden Default-Achsen geschrieben
                writer.WriteAttributeString(BFC.Constants.xmlChartType, typeof(ChartVectorCartesian).ToString());
                // Automation has no charts, so X and Y axes are built from a fresh DiagScaling
                // with the same polar/gain settings InitForm uses. The file then has the same
                // shape as one written with charts.
                IDiagScale diagScale = new DiagScaling(BaseTest.FormatMode.Polar, BaseTest.MeasurementMode.Gain);
                ChartAxis chartAxis = new ChartAxis(diagScale);
                ((ICustomXMLSerializable)chartAxis.XAxis).WriteToXML(writer);
                ((ICustomXMLSerializable)chartAxis.YAxis).WriteToXML(writer);
            }
            // SelectedIndex is written as a plain integer; -1, meaning no selection, is written as
            // is and assigned back on load.
            writer.WriteElementString(BFC.Constants.xmlSelection1, XmlConvert.ToString(this.comboBox1.SelectedIndex));
            writer.WriteElementString(BFC.Constants.xmlSelection2, XmlConvert.ToString(this.comboBox2.SelectedIndex));
            writer.WriteEndElement();
            WriteXMLEnd(writer);
        }

        /// <summary>
        /// lädt Chart-Typ, Achsen und Auswahl der Ergebnisfelder aus dem XML
        /// </summary>
        /// <param name="reader"></param>
        public override void LoadFromXML(System.Xml.XmlReader reader) {
            // Reading is positional: the value of the first attribute after the gain start element
            // is taken as the chart type.
            ReadXMLStart(reader);
            string chartType = "";
            reader.ReadStartElement();
            reader.MoveToFirstAttribute();
            chartType = reader.Value;
            reader.Read();
            if (this.chartVector != null) {
                // The shown chart is replaced only when the stored type differs. An unknown type
                // name falls back to the cartesian chart.
                if (this.chartVector.GetType().ToString() != chartType) {
                    if (chartType == typeof(ChartVectorCartesian).ToString()) {
                        this.chartVector = this.chartVectorCartesian;
                    } else if (chartType == typeof(ChartVectorPolar).ToString()) {
                        this.chartVector = this.chartVectorPolar;
                    } else {
                        this.chartVector = this.chartVectorCartesian;
                    }
                    // Puts the chosen chart into chartPanel and makes it chartVector before its
                    // axes are loaded.
                    this.AddToPanel(this.chartVector);
                }
                ((ICustomXMLSerializable)this.chartVector).LoadFromXML(reader);
                // Achsen des jeweils anderen Charts zurücksetzen
                if (this.chartVector is ChartVectorCartesian) {
                    // Resets the hidden chart's axes so that only the shown chart carries the
                    // loaded axis settings.
                    this.chartVectorPolar.ResetAxis();
                } else {
                    this.chartVectorCartesian.ResetAxis();
                }
            } else {
                // ohne Charts (Automation) werden die Diagrammdaten übersprungen
                while (reader.IsStartElement("DiagScale")) {
                    // Read advances one node at a time, so the loop ends at the first node that is
                    // not a DiagScale start element; the two selection elements must follow at
                    // that point.
                    reader.Read();
                }
            }
            // Indices are read in the order they were written. ReadElementContentAsInt throws on
            // non-integer content, and ComboBox throws on an index outside its items.
            this.comboBox1.SelectedIndex = reader.ReadElementContentAsInt();
            this.comboBox2.SelectedIndex = reader.ReadElementContentAsInt();
            // Consumes two end tags in a row, the gain element's and the enclosing one; this must
            // match what WriteXMLEnd writes.
            reader.ReadEndElement();
            reader.ReadEndElement();
        }
        #endregion


		#region Initialisation
        /// <summary>
        /// InitChart wird als erstes ausgerufen, wenn man einen alten Datensatz geöffnet hat
        /// 
        /// in der Regel wird bei gespeicherten Daten keine Neu-Initialisierung der Charts durchgeführt,
        /// weil im LoadFromXML die Chart- und Achsendaten aus dem File geladen werden => auch einschließlich der Koordinaten, die ein FreshInit setzen würde
        /// 
        /// => doppeltes Laden und Tauchen auf die Controlle => man sah den Sinn nicht!!
        /// 
        /// </summary>
        public override void InitChartFirstTime() {

            // In automation mode InitForm never creates the charts, so both fields are null and
            // must not be touched.
            if(!mInitForAutomation)
            {
                // ReInitalisierung der Vector-Charts
                this.chartVectorCartesian.InitChartFirstTime();
                this.chartVectorPolar.InitChartFirstTime();
            }

            // The base step runs after the charts have been reinitialized.
            base.InitChartFirstTime();
        }
            


        /// <summary>
        /// Intentionally empty.
        /// </summary>
        public override void InitFormOnNew() {
            
            // wird nicht ausgeführt!

        }

        public override void InitFormAutomation() {

            // The flag must be set before InitForm, because InitForm reads it to skip the charts.
            // If InitForm already ran, its guard makes this call do nothing.
            mInitForAutomation = true;

            InitForm();
        }

		public override void InitForm() {
            // Guard against a second run, so controls, charts and connectors are created only once
            // per form.
            if(bInitialized == true) return;

            bInitialized = true;
			//
            // Required for Windows Form Designer support
			//
            InitializeComponent();
            // Text
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(formSingleFrequency));
            

            // Charts werden für die Automation nicht benötigt
            if (!this.mInitForAutomation) {
                // First layout pass, before any chart exists: chartVector is null, so only
                // chartPanel is placed. The quadratic branch is required here because the
                // non-quadratic branch reads chartVectorPolar.
                this.SetChartRegion(true);

                IDiagScale diagScale;
                // Each chart gets its own DiagScaling instance, so axis changes on one chart do
                // not carry over to the other.
                diagScale = new DiagScaling(BaseTest.FormatMode.Polar, BaseTest.MeasurementMode.Gain);
                this.chartVectorCartesian = new ChartVectorCartesian(diagScale, rm.GetString("diagNameGain"));
                this.chartVectorCartesian.GridLineColor = BodeHelper.GridLineColor;
                // Tick lines use the grid color; the polar chart below does the same in the
                // opposite order.
                this.chartVectorCartesian.TickLineColor = this.chartVectorCartesian.GridLineColor;
                // Both charts report to the same two handlers; OnDiagramChanged does the
                // cartesian/polar switch.
                this.chartVectorCartesian.OnDiagramChangedEvent += new BaseVector.DiagramChangedEventHandler(this.OnDiagramChanged);
                this.chartVectorCartesian.OnCopyToClipboardAdvancedEvent += new BaseVector.CopyToClipboardAdvancedHandler(this.vectorChart_OnCopyToClipboardAdvancedEvent);

                diagScale = new DiagScaling(BaseTest.FormatMode.Polar, BaseTest.MeasurementMode.Gain);
                this.chartVectorPolar = new ChartVectorPolar(diagScale, rm.GetString("diagNameGain"));
                this.chartVectorPolar.TickLineColor = BodeHelper.GridLineColor;
                this.chartVectorPolar.GridLineColor = this.chartVectorPolar.TickLineColor;
                this.chartVectorPolar.OnDiagramChangedEvent += new BaseVector.DiagramChangedEventHandler(this.OnDiagramChanged);
                this.chartVectorPolar.OnCopyToClipboardAdvancedEvent += new BaseVector.CopyToClipboardAdvancedHandler(this.vectorChart_OnCopyToClipboardAdvancedEvent);
                // initial charttype = cartesian
                this.AddToPanel(this.chartVectorCartesian);

                this.ResumeLayout(false);

                // The polar chart is not in chartPanel yet, so it takes the shown chart's location
                // and size to be ready for a later swap.
                this.chartVectorPolar.Location = new System.Drawing.Point(this.chartVector.Location.X, this.chartVector.Location.Y);
                this.chartVectorPolar.Size = new System.Drawing.Size(this.chartVector.Size.Width, this.chartVector.Size.Height);

                // The clipboard helper is bound to this form's window handle, which reading Handle
                // creates if it does not exist yet.
                this.mBodeClip = new BodeClipboarding(this.Handle);
                this.mBodeClip.AdvancedClipping = true;
                this.mBodeClip.MeasurementType = this.mTest.MeasType;

                // update chart size, because of resetting labels
                this.SetChartRegion(false);
            }
            #region Resultspanel
            
            // Both connectors display the results' "Measurement" property through their combo/text
            // pair. Indices 1 and 2 are defaults that LoadFromXML overwrites when a file is
            // opened.
            this.connector1 = new PropertyComboTextConnector(this.mTest.Results, "Measurement", this.comboBox1, this.textBox1);
            this.comboBox1.SelectedIndex = 1;
            this.connector2 = new PropertyComboTextConnector(this.mTest.Results, "Measurement", this.comboBox2, this.textBox2);
            this.comboBox2.SelectedIndex = 2;
            #endregion
            // data
            if (!this.mInitForAutomation) {
                // Pushes the current measurement into the shown chart; skipped in automation,
                // where chartVector is null.
                this.chartVector.UpdateValue((this.mTest.Results as SingleFreqTest.TestResults).Measurement);
            }
        }
		#endregion
        #region Windows Form Designer generated code

		/// <summary>
		/// components is never assigned in this class, so the null check skips it and only
		/// base.Dispose does the work.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
                }
            }
			base.Dispose( disposing );
        }


		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent() {
            this.panel = new System.Windows.Forms.Panel();
            this.clickableSplitter1 = new ClickableSplitter();
            this.htmlRichTextBoxComment = new HtmlRichTextBox();
            this.chartPanel = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.panel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel.Controls.Add(this.clickableSplitter1);
            this.panel.Controls.Add(this.htmlRichTextBoxComment);
            this.panel.Controls.Add(this.chartPanel);
            this.panel.Controls.Add(this.groupBox1);
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(520, 564);
            this.panel.TabIndex = 0;
            this.panel.Resize += new System.EventHandler(this.panel_Resize);
            // 
            // clickableSplitter1
            // 
            this.clickableSplitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.clickableSplitter1.Location = new System.Drawing.Point(0, 461);
            this.clickableSplitter1.MinExtra = 0;
            this.clickableSplitter1.MinSize = 5;
            this.clickableSplitter1.Name = "clickableSplitter1";
            this.clickableSplitter1.Size = new System.Drawing.Size(516, 3);
            this.clickableSplitter1.TabIndex = 4;
            this.clickableSplitter1.TabStop = false;
            this.clickableSplitter1.VisibleChanged += new System.EventHandler(this.clickableSplitter1_VisibleChanged);
            this.clickableSplitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.clickableSplitter1_SplitterMoved);
            this.clickableSplitter1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.clickableSplitter1_MouseUp);
            // 
            // htmlRichTextBoxComment
            // 
            this.htmlRichTextBoxComment.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.htmlRichTextBoxComment.Location = new System.Drawing.Point(0, 464);
            this.htmlRichTextBoxComment.Name = "htmlRichTextBoxComment";
            this.htmlRichTextBoxComment.Size = new System.Drawing.Size(516, 96);
            this.htmlRichTextBoxComment.TabIndex = 3;
            this.htmlRichTextBoxComment.Text = global::Velteto.BodeAnalyzer.Measurement.Measurement.CopyFromZoomDescription;
            this.htmlRichTextBoxComment.KeyDown += new System.Windows.Forms.KeyEventHandler(this.htmlRichTextBoxComment_KeyDown);
            this.htmlRichTextBoxComment.SelectionChanged += new System.EventHandler(this.htmlRichTextBoxComment_SelectionChanged);
            this.htmlRichTextBoxComment.TextChanged += new System.EventHandler(this.htmlRichTextBoxComment_TextChanged);
            // 
            // chartPanel
            // 
            this.chartPanel.BackColor = System.Drawing.SystemColors.Control;
            this.chartPanel.Location = new System.Drawing.Point(75, 94);
            this.chartPanel.Name = "chartPanel";
            this.chartPanel.Size = new System.Drawing.Size(371, 300);
            this.chartPanel.TabIndex = 1;
            this.chartPanel.SizeChanged += new System.EventHandler(this.chartPanel_SizeChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Controls.Add(this.comboBox2);
            this.groupBox1.Controls.Add(this.textBox2);
            this.groupBox1.Controls.Add(this.comboBox1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(516, 88);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Result";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(152, 24);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(112, 20);
            this.textBox1.TabIndex = 1;
            this.textBox1.TabStop = false;
            this.textBox1.Text = "textBox1";
            // 
            // comboBox2
            // 
            this.comboBox2.Location = new System.Drawing.Point(16, 56);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(121, 21);
            this.comboBox2.TabIndex = 2;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(152, 56);
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.Size = new System.Drawing.Size(112, 20);
            this.textBox2.TabIndex = 3;
            this.textBox2.TabStop = false;
            this.textBox2.Text = "textBox1";
            // 
            // comboBox1
            // 
            this.comboBox1.Location = new System.Drawing.Point(16, 24);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(121, 21);
            this.comboBox1.TabIndex = 0;
            // 
            // formSingleFrequency
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(520, 564);
            this.Controls.Add(this.panel);
            this.Name = "formSingleFrequency";
            this.Text = "formSingleFrequency";
            this.panel.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

		}
        #endregion
        #region Events

        /// <summary>
        /// Keeps both charts, shown and hidden, at the size of chartPanel whenever the layout
        /// changes it.
        /// </summary>
        private void chartPanel_SizeChanged(object sender, EventArgs e) {
            SyncChartSize();
        }



        /// <summary>
        /// No per-trace panel setup for this measurement.
        /// </summary>
        public override void InitPanel(int traceIndex = -1) {}

        /// <summary>
        /// Safe to call before InitForm or in automation: connectors and chartVector are each
        /// checked for null.
        /// </summary>
        public override void UpdatePanel() {
            if (this.connector1 != null)
                this.connector1.Update();
            if (this.connector2 != null)
                this.connector2.Update();
            // Chart
            if (this.chartVector != null) {
                // Overload text is set before the value, so both reach the chart in the same
                // update.
                this.chartVector.UpdateOverload(GetOverloadText());
                this.chartVector.UpdateValue((this.mTest.Results as SingleFreqTest.TestResults).Measurement);
            }
        }

        /// <summary>
        /// Loads the stored RTF and shows or hides the splitter and comment box together. Changing
        /// the splitter's visibility raises VisibleChanged, which re-runs SetChartRegion so the
        /// chart area adapts.
        /// </summary>
        public override void UpdateCommentField() {

            htmlRichTextBoxComment.Rtf = (mTest.Comments as BaseTest.TestComments).CommentRTFText;

            clickableSplitter1.Visible = (mTest.Comments as BaseTest.TestComments).Enabled;
            htmlRichTextBoxComment.Visible = (mTest.Comments as BaseTest.TestComments).Enabled;

            if ((mTest.Comments as BaseTest.TestComments).Enabled)
            {
                // Focuses the comment box only when comments are enabled, since a hidden control
                // cannot take the selection.
                htmlRichTextBoxComment.Select();
            }

        }

        /// <summary>
        /// Toggles a style on each selected character by XOR: a bold-italic character toggled with
        /// Bold becomes italic only, while a plain one becomes bold. The original selection is
        /// restored afterwards.
        /// </summary>
        private void SetFontStyle(System.Windows.Forms.RichTextBox rtb, System.Drawing.FontStyle style) {
            int start = rtb.SelectionStart;
            int length = rtb.SelectionLength;
            int end = start + length;

            for (int i = start; i < end; i++) {
                rtb.Select(i, 1);
                rtb.SelectionFont = new Font(rtb.SelectionFont, rtb.SelectionFont.Style ^ style);
            }
            rtb.Select(start, length);
        }

        /// <summary>
        /// Gets a flag indicating whether the current style inside the HTML Formatglas Comment is multiple styled
        /// </summary>
        public override bool MultipleFontComment {
            // Set as a side effect of GetFontDetails; it is current only right after that call.
            get {
                return this.mMutlipleFontComment;
            }
        }

        /// <summary>
        /// Describes the current selection's font. For up to one character it returns
        /// SelectionFont, or the box's own Font when SelectionFont is null. For longer selections
        /// it returns the first character's font name, the styles common to every character, and
        /// size 1 whenever any character's size differs.
        /// </summary>
        public override System.Drawing.Font GetFontDetails() {
            mMutlipleFontComment = false;
            int start = htmlRichTextBoxComment.SelectionStart;
            int length = htmlRichTextBoxComment.SelectionLength;
            int firstCharIdx = 0;
            if (length <= 1) {
                if (htmlRichTextBoxComment.SelectionFont != null)
                    return htmlRichTextBoxComment.SelectionFont;
                return htmlRichTextBoxComment.Font;
            }
            // Works on a copy of the selection, so stepping through characters does not move the
            // user's selection in the comment box.
            hRTBTemp.Rtf = htmlRichTextBoxComment.SelectedRtf;
            // Starts with all four style flags. ANDing each character's style keeps only flags
            // shared by all: bold+underline and bold give bold.
            FontStyle fs = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline | FontStyle.Strikeout;
            hRTBTemp.Select(firstCharIdx, 1);
            string fontName = hRTBTemp.SelectionFont.Name;
            float size = hRTBTemp.SelectionFont.Size;
            fs = fs & hRTBTemp.SelectionFont.Style;

            for (int i = 1; i < length; i++) {
                hRTBTemp.Select(firstCharIdx + i, 1);
                fs = fs & hRTBTemp.SelectionFont.Style;
                // Compares each character's family name with the first character's font name and
                // raises the flag on any mismatch; the font returned still uses the first name.
                if (fontName != hRTBTemp.SelectionFont.FontFamily.Name)
                    this.mMutlipleFontComment = true;
                // Size 1 marks differing sizes: for example, 10pt and 12pt characters yield size
                // 1.
                if (size != hRTBTemp.SelectionFont.Size)
                    size = 1f;
            }
            return new Font(fontName, size, fs);
        }

        public override void ChangeFontStyle(System.Drawing.FontStyle style, bool add) {
            // Only a single style flag is accepted; combined values such as Bold|Italic throw.
            if (style != FontStyle.Bold && style != FontStyle.Italic && style != FontStyle.Strikeout && style != FontStyle.Underline) {
                throw new InvalidProgramException("Invalid style parameter to ChangeFontStyle");
            }

            int start = htmlRichTextBoxComment.SelectionStart;
            int length = htmlRichTextBoxComment.SelectionLength;
            int firstCharIdx = 0;

            // Short selections are edited in place. When the selection spans fonts, SelectionFont
            // is null and the per-character path below is used instead.
            if (length <= 1 && htmlRichTextBoxComment.SelectionFont != null) {
                if (add)
                    htmlRichTextBoxComment.SelectionFont = new Font(htmlRichTextBoxComment.SelectionFont, htmlRichTextBoxComment.SelectionFont.Style | style);
                else
                    htmlRichTextBoxComment.SelectionFont = new Font(htmlRichTextBoxComment.SelectionFont, htmlRichTextBoxComment.SelectionFont.Style & ~style);
                return;
            }

            hRTBTemp.Text = htmlRichTextBoxComment.SelectedText;
            hRTBTemp.Rtf = htmlRichTextBoxComment.SelectedRtf;

            // Adding ORs the flag in and removing masks it out: Bold|Underline with Bold removed
            // gives Underline. Each character keeps its own other flags.
            for (int i = 0; i < length; i++) {
                hRTBTemp.Select(firstCharIdx + i, 1);
                if (add)
                    hRTBTemp.SelectionFont = new Font(hRTBTemp.SelectionFont, hRTBTemp.SelectionFont.Style | style);
                else
                    hRTBTemp.SelectionFont = new Font(hRTBTemp.SelectionFont, hRTBTemp.SelectionFont.Style & ~style);
            }
            // Checks whether the six characters starting nine from the end of the selected RTF are
            // a paragraph mark plus CRLF. If so, a newline is appended to the copy so the
            // pasted-back range still ends with that paragraph break.
            if (htmlRichTextBoxComment.SelectedRtf.Substring(htmlRichTextBoxComment.SelectedRtf.Length - 9, 6) == "\\par\r\n")
                hRTBTemp.AppendText("\n");

            // Pastes the formatted characters over the original selection, then re-selects the
            // same range so further formatting applies to it.
            hRTBTemp.Select(firstCharIdx, length);
            htmlRichTextBoxComment.SelectedRtf = hRTBTemp.SelectedRtf;
            htmlRichTextBoxComment.Select(start, length);
        }

        /// <summary>
        /// Replaces only the family; each character keeps its own size and style. Uses the same
        /// copy, edit and paste-back flow as ChangeFontStyle.
        /// </summary>
        public override void ChangeFont(string fontFamily) {
            int start = htmlRichTextBoxComment.SelectionStart;
            int length = htmlRichTextBoxComment.SelectionLength;
            int firstCharIdx = 0;

            if (length <= 1 && htmlRichTextBoxComment.SelectionFont != null) {
                htmlRichTextBoxComment.SelectionFont = new Font(fontFamily, htmlRichTextBoxComment.SelectionFont.Size, htmlRichTextBoxComment.SelectionFont.Style);
                return;
            }

            hRTBTemp.Rtf = htmlRichTextBoxComment.SelectedRtf;
            for (int i = 0; i < length; i++) {
                hRTBTemp.Select(firstCharIdx + i, 1);
                hRTBTemp.SelectionFont = new Font(fontFamily, hRTBTemp.SelectionFont.Size, hRTBTemp.SelectionFont.Style);
            }
            if (htmlRichTextBoxComment.SelectedRtf.Substring(htmlRichTextBoxComment.SelectedRtf.Length - 9, 6) == "\\par\r\n")
                hRTBTemp.AppendText("\n");

            hRTBTemp.Select(firstCharIdx, length);
            htmlRichTextBoxComment.SelectedRtf = hRTBTemp.SelectedRtf;
            htmlRichTextBoxComment.Select(start, length);
        }

        public override void ChangeFontSize(float fontSize) {
            // Zero and negative sizes are rejected before the selection is touched.
            if (fontSize <= 0) {
                throw new InvalidProgramException("Invalid font size parameter to ChangeFontSize");
            }

            int start = htmlRichTextBoxComment.SelectionStart;
            int length = htmlRichTextBoxComment.SelectionLength;
            int firstCharIdx = 0;

            // Keeps family and style and replaces only the size; for multi-font selections each
            // character is changed separately below.
            if (length <= 1 && htmlRichTextBoxComment.SelectionFont != null) {
                htmlRichTextBoxComment.SelectionFont = new Font(htmlRichTextBoxComment.SelectionFont.FontFamily, fontSize, htmlRichTextBoxComment.SelectionFont.Style);
                return;
            }

            hRTBTemp.Rtf = htmlRichTextBoxComment.SelectedRtf;
            for (int i = 0; i < length; i++) {
                hRTBTemp.Select(firstCharIdx + i, 1);
                hRTBTemp.SelectionFont = new Font(hRTBTemp.SelectionFont.FontFamily, fontSize, hRTBTemp.SelectionFont.Style);
            }
            if (htmlRichTextBoxComment.SelectedRtf.Substring(htmlRichTextBoxComment.SelectedRtf.Length - 9, 6) == "\\par\r\n")
                hRTBTemp.AppendText("\n");

            hRTBTemp.Select(firstCharIdx, length);
            htmlRichTextBoxComment.SelectedRtf = hRTBTemp.SelectedRtf;
            htmlRichTextBoxComment.Select(start, length);
        }

        public override void ChangeFontColor(System.Drawing.Color newColor) {
            int start = htmlRichTextBoxComment.SelectionStart;
            int length = htmlRichTextBoxComment.SelectionLength;
            int firstCharIdx = 0;

            // The short path still checks SelectionFont, so a one-character selection with a null
            // font goes through the copy path even for a color change.
            if (length <= 1 && htmlRichTextBoxComment.SelectionFont != null) {
                htmlRichTextBoxComment.SelectionColor = newColor;
                return;
            }

            hRTBTemp.Rtf = htmlRichTextBoxComment.SelectedRtf;
            for (int i = 0; i < length; i++) {
                hRTBTemp.Select(firstCharIdx + i, 1);
                hRTBTemp.SelectionColor = newColor;
            }
            if (htmlRichTextBoxComment.SelectedRtf.Substring(htmlRichTextBoxComment.SelectedRtf.Length - 9, 6) == "\\par\r\n")
                hRTBTemp.AppendText("\n");

            hRTBTemp.Select(firstCharIdx, length);
            htmlRichTextBoxComment.SelectedRtf = hRTBTemp.SelectedRtf;
            htmlRichTextBoxComment.Select(start, length);
        }
        #endregion

        /// <summary>
        /// The resource base name and the test's assembly pick the table; GetString returns null
        /// when TestNameKey is missing.
        /// </summary>
        public override string TestName {
            get {
                System.Resources.ResourceManager rm;
                rm = new System.Resources.ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", this.mTest.GetType().Assembly);
                return rm.GetString(this.TestNameKey);
            }
        }

        /// <summary>
        /// This form exports exactly one chart, the one currently shown.
        /// </summary>
        public override int getNumberOfCharts() {
            return 1;
        }
        /// <summary>
        /// Renders the shown chart to the clipboard at 100 times its size (a 300x200 chart is
        /// passed as 30000x20000) and pastes it into a new RichTextBox to get RTF. This replaces
        /// the clipboard content. Any exception, for example a null chartVector in automation,
        /// returns null. style is not changed.
        /// </summary>
        public override string[] getChartAsRtfString(ref int style) {
            try {
                string[] data = new string[1];
                int scale = 100;
                Size chartSize;
                chartSize = this.chartVector.ChartSize;
                this.chartVector.Copy2Clipboard(chartSize.Width * scale, chartSize.Height * scale);
                RichTextBox rtb = new RichTextBox();
                rtb.Paste();
                data[0] = rtb.Rtf.ToString();
                return data;
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Returns the two selected result names, each followed by its value, in display order.
        /// </summary>
        public override string[] CollectMeasurementData() {
            // Gainbezeichnung + Gainwert + Phasenbezeichnung + Phasenwert
            return new string[] { this.comboBox1.Text, this.textBox1.Text, this.comboBox2.Text, this.textBox2.Text };
        }

        #region Helper

        /// <summary>
        /// Each chart is resized only when its size differs from chartPanel's, so matching charts
        /// get no extra resize.
        /// </summary>
        private void SyncChartSize() {
            if (this.chartVectorCartesian != null) {
                Size oldSize;
                oldSize = this.chartVectorCartesian.Size;
                if (!oldSize.Equals(this.chartPanel.Size)) {
                    this.chartVectorCartesian.Size = new Size(this.chartPanel.Width, this.chartPanel.Height);
                }
            }
            if (this.chartVectorPolar != null) {
                if (!this.chartVectorPolar.Size.Equals(this.chartPanel.Size)) {
                    this.chartVectorPolar.Size = new Size(this.chartPanel.Width, this.chartPanel.Height);
                }
            }
        }

        /// <summary>
        /// fügt im Panel den Chart (und ersetzt vorhandenen Chart)
        /// 
        /// diese Methode wird für die Initialisierung des Charts in InitForm-Methode verwendet
        /// </summary>
        /// <param name="chart"></param>
        private void AddToPanel(BaseVector chart) {
            // Clearing first keeps at most one chart control in chartPanel. Dock Fill then
            // overrides the 100x100 placeholder size, and SyncChartSize also fits the hidden
            // chart.
            this.chartPanel.Controls.Clear();
            this.chartVector = chart;
            this.chartVector.Dock = DockStyle.Fill;
            this.chartVector.Location = new System.Drawing.Point(0, 0);
            this.chartVector.Size = new System.Drawing.Size(100, 100);
            this.chartVector.TabIndex = 3;
            this.chartPanel.Controls.Add(this.chartVector);
            this.chartPanel.Update();
            this.SyncChartSize();

        }
        #endregion

        #region Changed Events

        /// <summary>
        /// fängt mittels Eventhandling den Diagramm-Clicked-Wechsler-Event ab
        /// siehe vectorChart
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDiagramChanged(object sender, DiagramChangedEventArgs e) {

            // gibt Auskunft, ob sich im aktuellen Chart ein "geändertes Setting" befindet, d.h. ob ein Teil des Charts neu gezeichnet werden muss => spätestens bei Switch der Charts wichtig!
            // go back to Change the Chart in Polar Charts shown - auch hier ist das FLAG wichtig für die Oberfläche!
            this.chartVector.DiagramChanged = true;
            // Marks the old chart as changed, then switches only for cartesian-to-polar or
            // polar-to-cartesian and carries over the zoom setting. Any other type pair keeps the
            // current chart but still re-adds and refreshes it.
            if((e.OldChartType == Chart.ChartConstantsEnums.BodeChartTypes.SingleFrequencyCartesian)&(e.NewChartType == Chart.ChartConstantsEnums.BodeChartTypes.SingleFrequencyPolar))
            {
                this.chartVector = this.chartVectorPolar;
                this.chartVector.AllowZooming = this.chartVectorCartesian.AllowZooming;
            }
            else if ((e.OldChartType == Chart.ChartConstantsEnums.BodeChartTypes.SingleFrequencyPolar) & (e.NewChartType == Chart.ChartConstantsEnums.BodeChartTypes.SingleFrequencyCartesian))
            {
                this.chartVector = this.chartVectorCartesian;
                this.chartVector.AllowZooming = this.chartVectorPolar.AllowZooming;
            }

            // Re-adding the chart sets chartVector's docking and resyncs both sizes.
            this.AddToPanel(this.chartVector);
            this.chartPanel.Update();

            // Fills the newly shown chart with the current measurement and overload text, which it
            // did not get while hidden.
            this.UpdatePanel();
        }

        /// <summary>
        /// method to send copy to clipoard data event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void vectorChart_OnCopyToClipboardAdvancedEvent(object sender, EventArgs e)
        {
            // Stores the comment as HTML before collecting report data, so the clipboard copy
            // includes the current comment. The helper is set to gain mode, not reflection mode,
            // and copies the sending chart at its chart size.
            if (sender is BaseVector)
            {
                // HTML-Comment setzen
                (this.mTest.Comments as BaseTest.TestComments).CommentHTMLText = this.htmlRichTextBoxComment.GetHTML(true, true);

                // Report Daten erfassen->als Datenquelle
                ReportData data = new ReportData();
                data.CollectData(this.mTest.Document.BodeApp, this.mTest.Document.SelectedTestIdx);

                this.mBodeClip.AdvancedClipping = true;
                this.mBodeClip.IsGainMode = true;
                this.mBodeClip.IsReflectionMode = false;
                this.mBodeClip.LoadDataSources(data.DataSingleFrequ, data.DataGeneral);
                BaseVector chart = sender as BaseVector;
                mBodeClip.Copy(chart, chart.ChartSize.Width, chart.ChartSize.Height);
            }
        }
        #endregion

        #region Resize

        /// <summary>
        /// event is triggered when panel is resized
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panel_Resize(object sender, System.EventArgs e) {
                // Every panel resize re-centers a square chart area.
                this.SetChartRegion(true);
        }

        /// <summary>
        /// Method to Resize the Chart-Area using best position according to the Panel
        /// 
        /// quadratic = TRUE =>Chart-Area is quadratic shaped!
        /// 
        /// </summary>
        private void SetChartRegion(bool quadratic) {
            // Usable area: from below the result box to above the comment box, whose height is the
            // bottom splitter's SplitPosition, minus 10 px per side. Example: panel 520x564, box
            // bottom 88, no comment gives 500x456; the square is clamped to 456x456, centered at
            // (260,326), so the location is (32,98).
            int intPositionKorrektur = 10;

            int tmpStartY = this.groupBox1.Location.Y + this.groupBox1.Size.Height;
            int tmpStartX = 0;

            int tmpEndX = this.panel.Width;
            int tmpEndY;

            if ((mTest.Comments as BaseTest.TestComments).Enabled)
            {
                // Comment is visisble
                tmpEndY = this.panel.Height - this.clickableSplitter1.SplitPosition;
            }
            else
            {
                tmpEndY = this.panel.Height;
            }

            if (this.chartVector != null)
            {
                // Anchor and Dock are cleared so the explicit location and size below take effect;
                // AddToPanel sets Dock Fill again on the next swap.
                this.chartVector.Anchor = AnchorStyles.None;
                this.chartVector.Dock = DockStyle.None;
            }

            int diffHeigth = 0;

            // The non-quadratic case makes the height exceed the width by the gap between the
            // polar chart's full rectangle and its graph rectangle. It needs chartVectorPolar to
            // exist.
            if (!quadratic)
            {
                //Polarstyle-Berechnung
                Rectangle gr = this.chartVectorPolar.GetRectGraph();
                Rectangle r = this.chartVectorPolar.GetRect();
                diffHeigth = Math.Abs(gr.Height - r.Height);
            }

            int height = tmpEndY - tmpStartY;
            int width = tmpEndX - tmpStartX;
            height = height - (2 * intPositionKorrektur);
            width = width - (2 * intPositionKorrektur);

            int boundingPoxX = width;
            int boundingPoxY = boundingPoxX + diffHeigth;
            // When the area is too low, the height is clamped and the width shrinks by the same
            // extra, keeping that height offset.
            if (boundingPoxY > height)
            {
                boundingPoxY = height;
                boundingPoxX = boundingPoxY - diffHeigth;
            }
            int middlePointX = (int)(((tmpEndX + tmpStartX) / (double)2));
            int middlePointY = (int)(((tmpEndY + tmpStartY) / (double)2));

            int halfBoundingPoxX = (boundingPoxX / 2);
            int halfBoundingPoxY = (boundingPoxY / 2);

            // set new Position of the Vector Chart
            Point newPoint = new System.Drawing.Point(
                middlePointX - halfBoundingPoxX,
                middlePointY - halfBoundingPoxY
                );
            Size newSize = new Size(boundingPoxX, boundingPoxY);
            this.chartPanel.Location = newPoint;
            this.chartPanel.Size = newSize;

            if (this.chartVector != null)
            {
                this.chartVector.Location = new System.Drawing.Point(0, 0);
                this.chartVector.Size = newSize;
            }

            //adjust label font size
            if (this.groupBox1.Width > 250)
            {
                if (this.chartVectorCartesian != null)
                    this.chartVectorCartesian.LabelFontSize = Chart.ChartConstantsEnums.LabelFontSize.Medium;
                if (this.chartVectorPolar != null)
                    this.chartVectorPolar.LabelFontSize = Chart.ChartConstantsEnums.LabelFontSize.Medium;
            }
            else
            {
                if (this.chartVectorCartesian != null)
                    this.chartVectorCartesian.LabelFontSize = Chart.ChartConstantsEnums.LabelFontSize.Small;
                if (this.chartVectorPolar != null)
                    this.chartVectorPolar.LabelFontSize = Chart.ChartConstantsEnums.LabelFontSize.Small;
            }

            //update chart
            if (this.chartVectorCartesian != null)
                this.chartVectorCartesian.UpdateChart();
            if (this.chartVectorPolar != null)
                this.chartVectorPolar.UpdateChart();
        }

        /// <summary>
        /// Alternative layout with a 15 px margin: the side is the smaller of the area's height and
        /// width, and the panel height is that side plus the polar height gap minus 100;
        /// chartVector itself is not resized.
        /// </summary>
        private void SetChartRegionOld() {
            int intPositionKorrektur = 15;

            int tmpStartY = this.groupBox1.Location.Y + this.groupBox1.Size.Height + intPositionKorrektur;
            int tmpStartX = intPositionKorrektur;

            int tmpEndX = this.panel.Width - intPositionKorrektur;
            int tmpEndY = this.panel.Height - intPositionKorrektur;

            Rectangle gr = this.chartVectorPolar.GetRectGraph();
            Rectangle r = this.chartVectorPolar.GetRect();
            int diffHeigth = gr.Height - r.Height;

            int height = tmpEndY - tmpStartY;
            int width = tmpEndX - tmpStartX;
            int boundingPox = (height < width) ? height : width; // Wählt das kleinste Maß aus, damit immer ein quadratisches Bounding-Rechteck generiert werden kann 
            int middlePointX = (int)(((tmpEndX + tmpStartX) / (double)2));
            int middlePointY = (int)(((tmpEndY + tmpStartY) / (double)2));

            int halfBoundingPox = (boundingPox / 2);

            // set new Position of the Vector Chart
            System.Drawing.Point newPoint = new System.Drawing.Point(middlePointX - halfBoundingPox, middlePointY - halfBoundingPox);
            System.Drawing.Size newSize = new System.Drawing.Size(boundingPox, boundingPox + Math.Abs(diffHeigth) - 100);

            this.chartPanel.Location = newPoint;
            this.chartPanel.Size = newSize;
        }

        #endregion

        #region Resize+Size

        private void formSingleFrequency_ResizeEnd(object sender, System.EventArgs e)
        {
            
        }

        private void formSingleFrequency_ResizeBegin(object sender, EventArgs e)
        {
            
        }

        #endregion

        /// <summary>
        /// Selection moves are forwarded as a rich-text change, so listeners can read the new
        /// selection's font through GetFontDetails.
        /// </summary>
        private void htmlRichTextBoxComment_SelectionChanged(object sender, System.EventArgs e) {
            this.OnRichTextBoxTextChanged(EventArgs.Empty);
        }

        /// <summary>
        /// max. 6000 chars restricted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void htmlRichTextBoxComment_TextChanged(object sender, EventArgs e)
        {
            // Keeps only the first 6000 characters. Setting Text raises TextChanged again, and
            // that second pass is under the limit and stores the shortened text.
            if (this.htmlRichTextBoxComment.Text.Length > 6000)
            {
                MessageBox.Show("Sorry, the Comment is limited to 6000 characters!", "The entered comment is too long!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                this.htmlRichTextBoxComment.Text = this.htmlRichTextBoxComment.Text.Remove(6000);
            }


            (this.mTest.Comments as BaseTest.TestComments).CommentPlainText = this.htmlRichTextBoxComment.Text;
            (this.mTest.Comments as BaseTest.TestComments).CommentRTFText = this.htmlRichTextBoxComment.Rtf;

            (this.mTest.Comments as BaseTest.TestComments).CommentPlainText = this.htmlRichTextBoxComment.Text;
            (this.mTest.Comments as BaseTest.TestComments).CommentRTFText = this.htmlRichTextBoxComment.Rtf;
        }

        private void clickableSplitter1_MouseUp(object sender, MouseEventArgs e)
        {
            this.clickableSplitter1.Invalidate(); //neccessary to update drawing of grip line
        }

        public override void SelectHRTB()
        {
            this.htmlRichTextBoxComment.Focus();
        }

        /// <summary>
        /// auto formatted vorbereiten für den Paste-Paste-special Aufruf (strg+shift+v)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void htmlRichTextBoxComment_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+V inserts the clipboard as plain text over the selection; Handled stops the
            // box's own paste. Only Control is checked, so Ctrl+Shift+V does the same.
            if (e.KeyCode == Keys.V && e.Control == true)
            {
                RichTextBox rtb = (RichTextBox)sender;
                rtb.SelectedText = System.Windows.Forms.Clipboard.GetText();
                e.Handled = true;
            }
        }

        private void clickableSplitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Moving the splitter changes the comment height, so the chart area is recomputed.
            this.SetChartRegion(true);
        }

        private void clickableSplitter1_VisibleChanged(object sender, EventArgs e)
        {
            // Showing or hiding the comment changes where the chart area ends, so the layout is
            // recomputed.
            this.SetChartRegion(true);
        }
	}
}
