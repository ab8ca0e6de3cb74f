/*
 * Converts a BOA document from format 43 to 44 with the embedded BOA stylesheet, and is the last
 * working step of the BOA chain. Run sets no successor, stores the debug flag in the static field
 * shared by the converters, and returns this step's output directly. The stylesheet is loaded with
 * default settings, so no scripts are enabled. A debug copy goes to a fixed temp file when the
 * flag is on.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.XPath;
using System.Xml.Xsl;
using BodeFileConverter.Properties;
using Velteto.BodeAnalyzer.BodeCommon;

namespace Velteto.BFC
{
    class Converter43To44BOA : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            // Clearing the successor makes run return this step's output without forwarding it.
            _successor = null;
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
            xsltDoc.LoadXml(Resources.bodefile43_to_44_boa);
            // Only default settings are used here, unlike converters that set EnableScript and
            // pass an XmlUrlResolver.
            xslt.Load(xsltDoc);
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.Encoding = Encoding.UTF8;
            StringWriterWithEncoding writer = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter xmlWriter = XmlWriter.Create(
                writer,
                xmlWriterSettings);
            XmlReader xmlReader = XmlReader.Create(new StringReader(readerString.ToString()));
             try
             {
                  // A failing transform closes the writer and passes the exception up, so the
                  // caller gets no document.
                  xslt.Transform(xmlReader, xmlWriter);
             }
             catch (Exception transformException)
 
             {
                  xmlWriter.Close();
                  throw transformException;
             }
            if (WRITE_CONV_FILES_TO_TEMP)
            {
                //write file to temp
                string path = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile.43to44.boa.xml";
                File.WriteAllText(path, writer.ToString(), System.Text.Encoding.UTF8);
            }
            
            return new StringBuilder(writer.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }
    }
}
