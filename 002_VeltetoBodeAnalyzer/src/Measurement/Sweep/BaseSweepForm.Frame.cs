using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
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

        /// <summary>The sweep windows have no rich-text comment box, so never several fonts.</summary>
        public override bool MultipleFontComment
        {
            get { return false; }
        }

        /// <summary>
        /// Chart pictures for the report: each shown sweep chart is copied (its clipboard picture)
        /// and handed over as an RTF picture; style tells the report the diagram layout (0: one page).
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
                sweep.Copy2Clipboard(sweep.Width, sweep.Height);
                Image image = System.Windows.Forms.Clipboard.GetImage();
                if (image == null)
                    continue;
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
        /// settings and results, so the element stays empty; on reading, whatever an older file
        /// holds there (and its chart comments) is passed over.
        /// </summary>
        public override void WriteToXML(XmlWriter writer)
        {
            WriteXMLStart(writer);
            WriteXMLEnd(writer);
        }

        public override void LoadFromXML(XmlReader reader)
        {
            ReadXMLStart(reader);
            reader.Skip();
            if (reader.IsStartElement(Velteto.BFC.Constants.xmlChartComments))
            {
                reader.Skip();
            }
        }
    }
}
