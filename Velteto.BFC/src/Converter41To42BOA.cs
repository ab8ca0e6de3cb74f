/*
 * Runs one step of the BOA conversion chain. The document goes through the embedded 41-to-42 BOA
 * stylesheet, and the result is passed on to a Converter42To43BOA instance. The run method creates
 * the successor, stores the debug flag in the static field shared by all converters, converts, and
 * then forwards the text. When debugging is enabled, convert also writes its output to the temp
 * folder.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.XPath;
using System.Xml.Xsl;
using BodeFileConverter.Properties;

namespace Velteto.BFC
{
    class Converter41To42BOA : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter42To43BOA();
            StringBuilder returnStringBuilder = null;
            // The flag is static on Converter, so whichever run call sets it last decides for
            // every convert that follows in the chain.
            Converter.WRITE_CONV_FILES_TO_TEMP = enableDebug;
            
            if (hasToConvert())
            {
                returnStringBuilder = convert(reader);
            }

            // A null result stops the chain here, so the successor never sees a missing document.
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
            xsltDoc.LoadXml(Resources.bodefile41_to_42_boa);
            XsltSettings xsltSettings = new XsltSettings();
            // Script blocks in the stylesheet only run with EnableScript set, and the
            // XmlUrlResolver lets it load referenced files.
            xsltSettings.EnableScript = true;
            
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
                // The writer is closed before the exception goes on to the caller, so no partially
                // written output is returned.
                xmlWriter.Close();
                throw transformException;
            }



            if (WRITE_CONV_FILES_TO_TEMP)
            {
                //write file to temp
                string path = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile.41to42.boa.xml";
                File.WriteAllText( path, writer.ToString(), System.Text.Encoding.UTF8);
            }
            
            return new StringBuilder(writer.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }
    }
}
