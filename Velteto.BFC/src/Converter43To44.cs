/*
 * Converts a non-BOA document from format 43 to 44 by applying the embedded stylesheet. No
 * successor is set, so the chain ends here, and run returns this step's output. The stylesheet is
 * loaded with default settings, so unlike some earlier steps it gets no script support and no URL
 * resolver. When the shared static debug flag is on, the result is also copied to a fixed file in
 * the temp folder.
 */
using BodeFileConverter.Properties;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Velteto.BFC
{
    class Converter43To44 : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            // A null successor makes the forwarding check below always false, so the chain stops
            // at this converter.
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
            xsltDoc.LoadXml(Resources.bodefile43_to_44);
            // With the default load, scripts are not enabled and no resolver is passed for
            // external references.
            xslt.Load(xsltDoc);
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
                // If the transform fails, the writer is closed and the exception goes to the
                // caller instead of a result.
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
                string path = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile.43to44.xml";
                File.WriteAllText(path, writer.ToString(), System.Text.Encoding.UTF8);
            }

            // The text written by the XmlWriter becomes the input of the caller, or the final
            // result.
            return new StringBuilder(writer.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }
    }
}
