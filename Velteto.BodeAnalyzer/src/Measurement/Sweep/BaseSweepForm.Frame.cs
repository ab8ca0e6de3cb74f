using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.Chart;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    /// <summary>
    /// The members of BaseTestForm that the main window (MainFrame.Init, the comment toolbar),
    /// the document (ui.xml) and the report (ReportData) call on the sweep windows.
    /// </summary>
    public partial class BaseSweepForm
    {
        private ChartConstantsEnums.ChartRenderEngine mRenderingEngine = ChartConstantsEnums.ChartRenderEngine.GDIPlus;
        private bool mEnhancedChartOptions;

        /// <summary>The graphing engine of the chart panel (kept until the panel exists).</summary>
        public override ChartConstantsEnums.ChartRenderEngine RenderingEngine
        {
            get { return gChartPanel != null ? gChartPanel.RenderingEngine : mRenderingEngine; }
            set
            {
                mRenderingEngine = value;
                if (gChartPanel != null)
                {
                    gChartPanel.RenderingEngine = value;
                }
            }
        }

        /// <summary>Enhanced chart edit and clipboard operations of the chart panel.</summary>
        public override bool EnhancedChartOptions
        {
            get { return gChartPanel != null ? gChartPanel.EnhancedChartOptions : mEnhancedChartOptions; }
            set
            {
                mEnhancedChartOptions = value;
                if (gChartPanel != null)
                {
                    gChartPanel.EnhancedChartOptions = value;
                }
            }
        }

        /// <summary>The font toolbar shows the font at the caret of the comment box.</summary>
        public override bool MultipleFontComment
        {
            get { return false; }
        }

        /// <summary>The comment box shows the test's comment while comments are on.</summary>
        public override void UpdateCommentField()
        {
            // An empty comment has no RTF, which the box cannot take as Rtf.
            BaseTest.TestComments comments = mTest.Comments as BaseTest.TestComments;
            if (string.IsNullOrEmpty(comments.CommentRTFText))
                htmlRichTextBoxComment.Text = comments.CommentPlainText;
            else
                htmlRichTextBoxComment.Rtf = comments.CommentRTFText;
            htmlRichTextBoxComment.Visible = comments.Enabled;
        }

        /// <summary>BaseTest.LoadFromXML (File › New, File › Open) calls this first: the charts' comments go.</summary>
        public override void ResetCommentAnnotations()
        {
            if (gChartPanel != null)
                foreach (BaseSweep chart in gChartPanel.Charts)
                    if (chart != null)
                        chart.DeleteAnnotations();
        }

        public override Font GetFontDetails()
        {
            return htmlRichTextBoxComment.SelectionFont ?? htmlRichTextBoxComment.Font;
        }

        public override void ChangeFontStyle(FontStyle fs, bool add)
        {
            Font font = GetFontDetails();
            htmlRichTextBoxComment.SelectionFont = new Font(font, add ? font.Style | fs : font.Style & ~fs);
        }

        public override void ChangeFont(string fontFamily)
        {
            Font font = GetFontDetails();
            htmlRichTextBoxComment.SelectionFont = new Font(fontFamily, font.Size, font.Style);
        }

        public override void ChangeFontSize(float fontSize)
        {
            Font font = GetFontDetails();
            htmlRichTextBoxComment.SelectionFont = new Font(font.FontFamily, fontSize, font.Style);
        }

        /// <summary>
        /// The chart panel shows the sweep of the test: its frequencies and sweep mode, the enabled
        /// traces, two diagrams when the results ask for them or trace 2 is on in another format, and
        /// the legend names of the traces.
        /// </summary>
        private void UpdateChartSweepSettings()
        {
            BaseSweepTest.TestResults results = mTest.Results as BaseSweepTest.TestResults;
            BaseSweepTest.BaseSweepTestSettings settings = mTest.Settings as BaseSweepTest.BaseSweepTestSettings;
            SweepSettings sweepSettings = new SweepSettings(gChartPanel);
            sweepSettings.SweepMode = settings.SweepMode == SweepMode.Logarithmic ? ChartConstantsEnums.SweepModeLinLog.Logarithmic : ChartConstantsEnums.SweepModeLinLog.Linear;
            sweepSettings.StartFrequency = settings.StartFrequency;
            sweepSettings.StopFrequency = settings.StopFrequency;
            sweepSettings.Frequencies = settings.Frequencies;
            sweepSettings.FrequencyCount = settings.Frequencies.Length;
            sweepSettings.ReferenceResistance = settings.ReferenceResistance;
            sweepSettings.SelectedTraces = results.Trace[0].Enabled
                ? (results.Trace[1].Enabled ? ChartConstantsEnums.SelectedTraces.Both : ChartConstantsEnums.SelectedTraces.Trace1)
                : (results.Trace[1].Enabled ? ChartConstantsEnums.SelectedTraces.Trace2 : ChartConstantsEnums.SelectedTraces.None);
            sweepSettings.DiagramCount = (results.DiagramStyle == BaseSweepTest.DiagramStyle.AlwaysTwo || results.Trace[1].Enabled &&
                (results.Trace[0].FormatMode != results.Trace[1].FormatMode || results.Trace[0].MeasurementMode != results.Trace[1].MeasurementMode)) ? 2 : 1;
            for (int i = 0; i < 2; i++)
            {
                // as the Y boxes' handlers do: a changed copy goes to the chart's trace settings
                SweepTraceSettings traceSettings = gChartPanel.GetTraceSettings(i + 1).Clone() as SweepTraceSettings;
                traceSettings.Format = (ChartConstantsEnums.FormatMode)Enum.Parse(typeof(ChartConstantsEnums.FormatMode), results.Trace[i].FormatMode.ToString());
                traceSettings.TraceIsEnabled = results.Trace[i].Enabled;
                traceSettings.Display = (ChartConstantsEnums.DisplayMode)Enum.Parse(typeof(ChartConstantsEnums.DisplayMode), results.Trace[i].DisplayMode.ToString());
                // the chart and the Memory tab show the trace's own styles; a trace without them takes the defaults (the chart's cursors, memory slot 1)
                TraceStyleHandler styles = results.Trace[i].StyleHandler;
                if (styles.CursorStyles.Count == 0)
                    styles.CursorStyles.AddRange(traceSettings.StyleHandler.CursorStyles);
                if (styles.MemoryStyles.Count == 0)
                    styles.MemoryStyles.Add(MemoryTraceStyleSettings.GetDefaultStyle(0, i));
                traceSettings.StyleHandler = (i == 0 ? memorySettingsControlTrace1 : memorySettingsControlTrace2).StyleHandler = styles;
                gChartPanel.UpdateTraceSettings(traceSettings, i);
            }
            gChartPanel.UpdateSettings(sweepSettings);
            for (int i = 0; i < 2; i++)
                gChartPanel.SetChartLegend(i, results.Trace[i].NameData, results.Trace[i].NameMemory);
        }

        /// <summary>
        /// Chart pictures for the report: each shown sweep chart is drawn as it is on screen and
        /// handed over as an RTF picture; style tells the report the diagram layout (0: one page).
        /// </summary>
        public override string[] getChartAsRtfString(ref int style)
        {
            style = 0;
            List<string> pictures = new List<string>();
            for (int i = 0; gChartPanel != null && i < 2; i++)
            {
                BaseSweep sweep = gChartPanel.GetActiveBaseSweep(i) as BaseSweep;
                if (sweep == null || !gChartPanel.TraceIsSelected(i) || (i == 1 && sweep == gChartPanel.GetActiveBaseSweep(0)))
                    continue;
                Bitmap image = new Bitmap(sweep.Width, sweep.Height);
                foreach (System.Windows.Forms.Control part in sweep.Controls)
                    part.DrawToBitmap(image, part.Bounds);
                using (MemoryStream png = new MemoryStream())
                {
                    image.Save(png, ImageFormat.Png);
                    pictures.Add(string.Format(@"{{\rtf1{{\pict\pngblip\picw{0}\pich{1} {2}}}}}", image.Width, image.Height, BitConverter.ToString(png.ToArray()).Replace("-", string.Empty)));
                }
            }
            return pictures.ToArray();
        }

        /// <summary>
        /// The cursor table of the report, from the chart panel's cursor table: cursor 1 (cells
        /// 0-5), cursor 2 (6-11) and the delta row (12-16); empty cells without a chart.
        /// </summary>
        public override string[] getCursorAsString()
        {
            return gChartPanel != null ? gChartPanel.getCursorAsString() : new string[17];
        }

        /// <summary>
        /// UI settings in the document (ui.xml): the TestUISettings element BaseTest expects from
        /// every test form. The sweep windows keep their chart and trace settings in the test's
        /// settings and results; the element holds the axis scalings (DiagSettings, the typed Y
        /// limits), and the chart comments follow it. On reading, the scalings and comments a file
        /// holds there are taken (a file without them gets the defaults, no comments), the rest is
        /// passed over.
        /// </summary>
        public override void WriteToXML(XmlWriter writer)
        {
            WriteXMLStart(writer);
            ((ICustomXMLSerializable)diagSet).WriteToXML(writer);
            WriteXMLEnd(writer);
            if (gChartPanel != null)
                ((ICustomXMLSerializable)gChartPanel.ChartComments).WriteToXML(writer);
        }

        public override void LoadFromXML(XmlReader reader)
        {
            ReadXMLStart(reader);
            using (XmlReader settings = reader.ReadSubtree())
                ((ICustomXMLSerializable)diagSet).LoadFromXML(settings);
            // the file's own Y limits are shown, not optimised away (as a typed limit switches auto-optimize off)
            if (diagSet.Count > 0)
                AutoOptimize = false;
            reader.Skip();
            if (reader.IsStartElement(Velteto.BFC.Constants.xmlChartComments))
            {
                // an empty one (converted files, without Count) holds none; the charts set up for the file draw them (CleanUpAnnotations)
                if (gChartPanel != null && !reader.IsEmptyElement)
                    ((ICustomXMLSerializable)gChartPanel.ChartComments).LoadFromXML(reader);
                else
                    reader.Skip();
            }
        }
    }
}
