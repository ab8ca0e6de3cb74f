/*
 * Upgrades a companion XML file from 42 to 43 format with an embedded XSLT stylesheet, then passes
 * the result to the next step. run sets the shared debug flag, calls convert and forwards only a
 * non-null result to the successor, so the caller gets the last step's output. convert loads and
 * compiles the stylesheet anew on each call, writes indented UTF-8 text, and can dump that text to
 * the temp folder.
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
    /// <summary>
    /// Companion-file step from 42 to 43: unlike the plain variant, it does no Tg scaling
    /// post-processing before handing off to the 43-to-44 step.
    /// </summary>
    class Converter42To43BOA : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter43To44BOA();
            StringBuilder returnStringBuilder = null;
            // This must be set before convert runs, because convert reads the flag to decide
            // whether to write the dump file.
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
            // Passing true builds the transform with debug information; the transform is recreated
            // on every call.
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            xsltDoc.LoadXml(Resources.bodefile42_to_43_boa);
            XsltSettings xsltSettings = new XsltSettings();
            // The 42-to-43 companion stylesheet needs script support, like the 41-to-42 one.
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
                // When the transform fails, the exception leaves the method here, so no partial
                // text is returned or dumped.
                xmlWriter.Close();
                throw transformException;
            }



            if (WRITE_CONV_FILES_TO_TEMP)
            {
                //write file to temp
                string path = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile.42to43.boa.xml";
                // The file name is fixed, so each debug run overwrites the previous dump.
                File.WriteAllText(path, writer.ToString(), System.Text.Encoding.UTF8);
            }
            
            // The text is returned as it came from the XSLT writer, including its UTF-8
            // declaration.
            return new StringBuilder(writer.ToString());
        }

        public override bool hasToConvert()
        {
            // Always true, so run transforms every input it gets.
            return true;
        }
    }
}
