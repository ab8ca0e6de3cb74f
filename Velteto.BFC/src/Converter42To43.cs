/*
 * Converts a non-BOA document from format 42 to 43 and then hands it to Converter43To44, which
 * ends the chain. First the embedded stylesheet is applied. The output is then loaded into an
 * XmlDocument, and the Tg-format diagram scaling of three sweep test types is edited in place. The
 * edited XML, not the raw stylesheet output, is what gets returned and passed on. The debug copy
 * is written only when the shared static flag is on.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using BodeFileConverter.Properties;

namespace Velteto.BFC
{
    using System.Xml.Linq;

    class Converter42To43 : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            // Converter43To44 sets no successor, so a file entering here goes through exactly two
            // steps.
            _successor = new Converter43To44();
            StringBuilder returnStringBuilder = null;
            Converter.WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                returnStringBuilder = convert(reader);
            }

            if ((_successor != null) && (returnStringBuilder != null))
            {
                returnStringBuilder = _successor.run(returnStringBuilder, enableDebug);
            }
            return returnStringBuilder;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            xsltDoc.LoadXml(Resources.bodefile42_to_43);
            XsltSettings xsltSettings = new XsltSettings();
            xsltSettings.EnableScript = true;
            // Script blocks in the stylesheet run only because EnableScript is set above.
            xslt.Load(xsltDoc, xsltSettings, new XmlUrlResolver());
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.Encoding = Encoding.UTF8;
            StringWriterWithEncoding writer = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter xmlWriter = XmlWriter.Create(
                writer,
                xmlWriterSettings);
            string encoding = xmlWriter.Settings.Encoding.ToString();
            XmlReader xmlReader = XmlReader.Create(new StringReader(readerString.ToString()));
            try
            {
                xslt.Transform(xmlReader, xmlWriter);
            }
            catch (Exception transformException)

            {
                xmlWriter.Close();
                throw transformException;
            }

            // New option Tg scaling
            var output = new XmlDocument();
            // The stylesheet output is parsed again so that attributes can be changed through the
            // DOM.
            output.LoadXml(writer.ToString());
            var docElm = output.DocumentElement;
            // These paths are evaluated relative to the root element, so they match BodeDocument
            // elements that are its children, one path per sweep test type.
            var nodeLists = new[]
                                {
                                    "BodeDocument/BodeTest[@TestType='Velteto.BodeAnalyzer.Measurement.Sweep.SweepTest']/TestUISettings/DiagSettings/DiagScaling[@Format='Tg']", 
                                    "BodeDocument/BodeTest[@TestType='Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler']/TestUISettings/DiagSettings/DiagScaling[@Format='Tg']",
                                    "BodeDocument/BodeTest[@TestType='Velteto.BodeAnalyzer.Measurement.SweepImpAdapters.SweepImpAdaptersTest']/TestUISettings/DiagSettings/DiagScaling[@Format='Tg']"
                                };
            foreach (var nodeList in nodeLists)
            {
                XmlNodeList nodes = docElm.SelectNodes(nodeList);
                // Elements of test types other than these three, or with a Format other than Tg,
                // are left untouched.
                foreach (XmlElement nodeElement in nodes)
                {
                    // Each matched element must carry YScale, Min and Max attributes, because a
                    // missing one makes GetAttributeNode return null and the access throws
                    // NullReferenceException.
                    if (nodeElement.GetAttributeNode("YScale").Value == "Lin")
                    {
                        // Lin scales get the range -0.1 to 1. Log and LogAbs get 1E-11 to 1. Any
                        // other YScale value keeps its range.
                        nodeElement.GetAttributeNode("Min").Value = "-0.1";
                        nodeElement.GetAttributeNode("Max").Value = "1";
                    }
                    if (nodeElement.GetAttributeNode("YScale").Value == "Log" || nodeElement.GetAttributeNode("YScale").Value == "LogAbs")
                    {
                        nodeElement.GetAttributeNode("Min").Value = "1E-11";
                        nodeElement.GetAttributeNode("Max").Value = "1";
                    }
                }
            }

            if (WRITE_CONV_FILES_TO_TEMP)
            {
                //write file to temp
                string path = Path.GetTempPath() + "_ConvertetOutPutFile.42to43.xml";
                // The text is parsed into an XDocument before saving because Save writes indented
                // XML, which makes the debug copy readable.
                var indent = System.Xml.Linq.XDocument.Parse(docElm.OwnerDocument.InnerXml);
                indent.Save(path);
            }

            // InnerXml carries the edits. It is not the indented writer text, since the DOM was
            // loaded without preserving whitespace.
            return new StringBuilder(docElm.OwnerDocument.InnerXml);
        }

        public override bool hasToConvert()
        {
            return true;
        }
    }
}
