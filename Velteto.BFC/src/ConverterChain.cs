/*
 * Upgrades an XML document held in a StringBuilder through a fixed sequence of format steps. Each
 * transforming step applies one XSLT stylesheet taken from the project's string resources. Every
 * class's run creates its successor, calls convert only when hasToConvert returns true, and passes
 * the result down, so one call to run on a transforming class drives all later steps and returns
 * the final text. Two paths are wired here: Converter20To21 into Converter23To30 and on through
 * Converter41To42 to Converter42To43, and a BOA path from Converter20To30BOA through
 * Converter41To42BOA. Most transforming steps copy the run flag enableDebug into
 * WRITE_CONV_FILES_TO_TEMP so that convert can also save each intermediate result to the temp
 * folder.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace Velteto.BFC
{
    /// <summary>
    /// A link that changes nothing: convert returns its input as is, hasToConvert answers false,
    /// and run links to Converter11To20.
    /// </summary>
    class Converter10To11 : Converter
    {
        /// <summary>
        /// The successor is created here on every call, so the order of the chain is fixed in code
        /// and cannot be chosen by the caller.
        /// </summary>
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter11To20();
            StringBuilder fileOut = null;

            // hasToConvert decides whether this step does any work; it returns false here, so
            // convert is skipped and fileOut keeps its null value.
            if (hasToConvert())
            {
                fileOut = convert(reader);
            }

            // The successor only receives output that this step produced; the fileOut check
            // decides whether the next step runs at all.
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        /// <summary>
        /// Returns the same StringBuilder instance, not a copy, so any later change to the result
        /// also changes the caller's builder.
        /// </summary>
        public override StringBuilder convert(StringBuilder reader)
        {
            return reader;
        }

        public override bool hasToConvert()
        {
            return false;
        }

    }

    /// <summary>
    /// Another link that changes nothing, built like Converter10To11; its run creates
    /// Converter20To21 as its successor.
    /// </summary>
    class Converter11To20 : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter20To21();
            StringBuilder fileOut = null;

            // hasToConvert returns false, so convert is not called and fileOut stays null for the
            // check below.
            if (hasToConvert())
            {
                fileOut = convert(reader);
            }

            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder reader)
        {
            return reader;
        }

        public override bool hasToConvert()
        {
            return false;
        }

    }

    /// <summary>
    /// The first transforming step on the main path: it applies the resource bodefile10_to_20 and
    /// links straight to Converter23To30, so Converter21To22 and Converter22To23 are not reached
    /// from here.
    /// </summary>
    class Converter20To21 : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            // The successor is Converter23To30, which also handles input that comes from
            // Converter22To23.
            _successor = new Converter23To30();
            StringBuilder fileOut = null;
            // The flag must be set before convert runs, because convert reads it to decide whether
            // to write the temp copy.
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        /// <summary>
        /// Compiles the embedded stylesheet on each call, streams the whole input text through it
        /// into an in-memory writer, and returns the output as a new builder; the input builder is
        /// only read.
        /// </summary>
        public override StringBuilder convert(StringBuilder readerString)
        {
            // Passing true asks XslCompiledTransform to generate debug information for the
            // stylesheet; this is separate from the enableDebug flag of run and is fixed for every
            // step.
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            // The stylesheet text comes from a string resource and is parsed in memory. Text that
            // is not well-formed XML throws XmlException here, and valid XML that is not valid
            // XSLT throws XsltException at Load.
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile10_to_20);
            xslt.Load(xsltDoc);

            // Indent makes the output readable. Encoding in these settings does not decide the
            // declared encoding, because an XmlWriter created over a TextWriter takes the encoding
            // from that writer.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;

            // For the reason above, the encoding declared in the output is read from this
            // TextWriter's Encoding property, not from settings.Encoding.
            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            // The input is re-parsed from its full string form; a null readerString throws here,
            // before any transform starts.
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));

            try
            {
                // Transform writes the whole result into sw, which then holds the converted
                // document for both the temp copy and the return value.
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                // The writer is closed before the exception goes up, so no temp file is written
                // and no result is returned for a failed step.
                writer.Close();
                throw e;
            }

            // The copy is written only after a successful transform. The name holds the step tag,
            // so each run overwrites the same file, for example
            // <temp>/_ConvertetOutPutFile.10to20.xml for this step.
            if (WRITE_CONV_FILES_TO_TEMP)
            {
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "10to20" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            // A fresh builder holds the transformed text and becomes the next step's input.
            return new StringBuilder(sw.ToString());
        }

        /// <summary>
        /// Always true, so every call to run transforms in this step.
        /// </summary>
        public override bool hasToConvert()
        {
            return true;
        }
    }

    /// <summary>
    /// The first step of the BOA path: it applies the resource bodefile20_to_30_boa and links to
    /// Converter30To31BOA. No class in this file creates it, so a caller starts the BOA path here.
    /// </summary>
    class Converter20To30BOA : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            // From here the successors stay on the BOA path and never join the main path.
            _successor = new Converter30To31BOA();

            StringBuilder fileOut = null;
            // Copies the debug flag before convert reads it.
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            // Converter30To31BOA runs only on output from this step, and its result replaces
            // fileOut as the value returned to the caller.
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        /// <summary>
        /// Same pipeline as Converter20To21.convert: compile the stylesheet, transform the whole
        /// input, optionally save a copy to temp, and return a new builder.
        /// </summary>
        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            // This is the BOA variant of the stylesheet; a stylesheet that does not compile fails
            // here, before the input is read.
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile20_to_30_boa);
            xslt.Load(xsltDoc);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;

            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));

            try
            {
                // Any error in the stylesheet or the input stops the whole chain, since no later
                // step runs after an exception.
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }

            if (WRITE_CONV_FILES_TO_TEMP)
            {
                // The tag "20to30.boa" gives the file name _ConvertetOutPutFile.20to30.boa.xml,
                // kept apart from the main path's 20to30 file.
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "20to30.boa" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }
    }

    /// <summary>
    /// A link that changes nothing, linking to Converter22To23. Converter20To21 skips it, so it
    /// runs only when a caller starts the chain at this class.
    /// </summary>
    class Converter21To22 : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter22To23();
            StringBuilder fileOut = null;

            // hasToConvert returns false, so convert is not called and fileOut stays null.
            if (hasToConvert())
            {
                fileOut = convert(reader);
            }

            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder reader)
        {
            return reader;
        }

        public override bool hasToConvert()
        {
            return false;
        }

    }

    /// <summary>
    /// A link that changes nothing, like Converter21To22, whose successor is Converter23To30.
    /// </summary>
    class Converter22To23 : Converter
    {       
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter23To30();
            StringBuilder fileOut = null;
            if (hasToConvert())
            {
                fileOut = convert(reader);
            }

            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        /// <summary>
        /// Hands back the caller's own builder, unchanged.
        /// </summary>
        public override StringBuilder convert(StringBuilder reader)
        {
            return reader;
        }

        public override bool hasToConvert()
        {
            return false;
        }

    }

    /// <summary>
    /// A main-path step that applies the resource bodefile20_to_30 and links to Converter30To31.
    /// Both Converter20To21 and Converter22To23 create it as their successor.
    /// </summary>
    class Converter23To30 : Converter
    {        
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter30To31();

            StringBuilder fileOut = null;
            // Set before convert, which reads the flag after the transform.
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            // This check tests the incoming reader, not fileOut. Since convert either returns a
            // new builder or throws, fileOut is always set by the time this line is reached.
            if (_successor != null && reader != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            // Loads the main-path stylesheet; the BOA path uses bodefile20_to_30_boa instead.
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile20_to_30);
            xslt.Load(xsltDoc);            

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;

            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));
            
            try
            {
                // The transform reads from reader and writes all of its output into sw through
                // writer.
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }
            
            if (WRITE_CONV_FILES_TO_TEMP)
            {
                // Saved as _ConvertetOutPutFile.20to30.xml in the temp folder, replacing any copy
                // from an earlier run.
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "20to30" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            // This text is what Converter30To31.run receives as its input.
            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }

    }


    /// <summary>
    /// A main-path step that applies bodefile30_to_31 and links to Converter31To32.
    /// </summary>
    class Converter30To31 : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter31To32();

            StringBuilder fileOut = null;
            // The flag is rewritten on each run, so convert uses the value passed by the most
            // recent caller.
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            // Same loading path as the earlier steps: no script is enabled and no resolver is
            // given.
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile30_to_31);
            xslt.Load(xsltDoc);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;

            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));

            try
            {
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }

            if (WRITE_CONV_FILES_TO_TEMP)
            {
                // The tag "30to31" names this step's temp copy.
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "30to31" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }

    }

    /// <summary>
    /// A BOA-path step that applies bodefile30_to_31_boa and links to Converter31To32BOA.
    /// </summary>
    class Converter30To31BOA : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            // The successor is created here, so Converter31To32BOA always follows this step.
            _successor = new Converter31To32BOA();
            StringBuilder fileOut = null;
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            // A BOA-specific stylesheet; its output feeds only BOA-path steps.
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile30_to_31_boa);
            xslt.Load(xsltDoc);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;

            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));

            try
            {
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }

            if (WRITE_CONV_FILES_TO_TEMP)
            {
                // The file name _ConvertetOutPutFile.30to31.boa.xml keeps this copy apart from the
                // main path's 30to31 file.
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "30to31.boa" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }
    }

    /// <summary>
    /// A main-path step that applies bodefile31_to_32 and links to Converter32To33.
    /// </summary>
    class Converter31To32 : Converter
    {

        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter32To33();

            StringBuilder fileOut = null;
            // The flag must be set before convert, which decides on the temp copy after
            // transforming.
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }

            // Like Converter23To30, this check tests reader rather than fileOut. Because convert
            // returns a new builder or throws, fileOut is non-null whenever this line runs.
            if (_successor != null && reader != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            // Loads the 31-to-32 stylesheet from resources as a string.
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile31_to_32);
            xslt.Load(xsltDoc);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;

            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));

            try
            {
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }

            if (WRITE_CONV_FILES_TO_TEMP)
            {
                // The tag "31to32" names this step's temp copy.
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "31to32" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }

    }


    /// <summary>
    /// A BOA-path step that applies bodefile31_to_32_boa and links to Converter32To33BOA.
    /// </summary>
    class Converter31To32BOA : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter32To33BOA();

            StringBuilder fileOut = null;
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            // The next BOA step runs only on output produced here.
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            // A BOA-specific stylesheet for this step.
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile31_to_32_boa);
            xslt.Load(xsltDoc);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;

            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));

            try
            {
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }

            if (WRITE_CONV_FILES_TO_TEMP)
            {
                // The tag "31to32.boa" names this step's temp copy.
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "31to32.boa" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }

    }

    /// <summary>
    /// A main-path step that applies bodefile32_to_33 and links to Converter33To40.
    /// </summary>
    class Converter32To33 : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter33To40();

            StringBuilder fileOut = null;
            // Copies the debug flag before convert reads it.
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            // Loads the 32-to-33 stylesheet from resources.
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile32_to_33);
            xslt.Load(xsltDoc);
            
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;
            
            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));
            
            try
            {
                // The whole input is converted in one call; no partial result is kept if it
                // throws.
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }
            
            if (WRITE_CONV_FILES_TO_TEMP)
            {
                // The tag "32to33" names this step's temp copy.
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "32to33" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }

    }

    /// <summary>
    /// A BOA-path step that applies bodefile32_to_33_boa and links to Converter33To40BOA.
    /// </summary>
    class Converter32To33BOA : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter33To40BOA();

            StringBuilder fileOut = null;
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            // A BOA-specific stylesheet for this step.
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile32_to_33_boa);
            xslt.Load(xsltDoc);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;

            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));

            try
            {
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }

            if (WRITE_CONV_FILES_TO_TEMP)
            {
                // The tag "32to33.boa" names this step's temp copy.
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "32to33.boa" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }

    }

    /// <summary>
    /// A main-path step that applies bodefile33_to_40 and links to Converter40To41.
    /// </summary>
    class Converter33To40 : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter40To41();

            StringBuilder fileOut = null;
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            // Converter40To41's result becomes this method's return value, so the caller gets the
            // end of the chain.
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            // Loads without script or resolver; script is first enabled in the step after this
            // one.
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile33_to_40);
            xslt.Load(xsltDoc);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;
          
            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            string teststring = writer.Settings.Encoding.ToString();
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));

            try
            {
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }

            if (WRITE_CONV_FILES_TO_TEMP)
            {
                // The tag "33to40" names this step's temp copy.
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "33to40" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }

    }

    /// <summary>
    /// A BOA-path step that applies bodefile33_to_40_boa and links to Converter40To41BOA.
    /// </summary>
    class Converter33To40BOA : Converter
    {        
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter40To41BOA();
            StringBuilder fileOut = null;
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            // A BOA-specific stylesheet, loaded without script.
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile33_to_40_boa);
            xslt.Load(xsltDoc);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;

            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));

            try
            {
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }

            if (WRITE_CONV_FILES_TO_TEMP)
            {
                // The tag "33to40.boa" names this step's temp copy.
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "33to40.boa" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }

    }

    /// <summary>
    /// A main-path step that applies bodefile40_to_41 with stylesheet scripting enabled, and links
    /// to Converter41To42.
    /// </summary>
    class Converter40To41 : Converter
    {       
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter41To42();

            StringBuilder fileOut = null;
            // The flag is set from enableDebug before convert reads it.
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();                        
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile40_to_41);
            // Unlike the steps above, this stylesheet is loaded with EnableScript, so msxsl:script
            // blocks in it are compiled and run during the transform.
            XsltSettings xsltSettings = new XsltSettings();
            xsltSettings.EnableScript = true;
            // The XmlUrlResolver lets xsl:import, xsl:include and document() in the stylesheet
            // load external resources; without a resolver those references cannot be loaded.
            xslt.Load(xsltDoc, xsltSettings, new XmlUrlResolver());

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;
           
            
            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            string teststring = writer.Settings.Encoding.ToString();
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));

            try
            {               
                // Script functions in the stylesheet run inside this call, so exceptions they
                // raise surface here as well.
                xslt.Transform(reader,writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }
            if (WRITE_CONV_FILES_TO_TEMP)
            {
                // The tag "40to41" names this step's temp copy.
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "40to41" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }

    }

    /// <summary>
    /// A BOA-path step that applies bodefile40_to_41_boa with scripting enabled, and links to
    /// Converter41To42BOA.
    /// </summary>
    class Converter40To41BOA : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = new Converter41To42BOA();

            StringBuilder fileOut = null;
            // The temp copy is turned off for this step whatever enableDebug says, while
            // enableDebug is still passed on unchanged to Converter41To42BOA.
            WRITE_CONV_FILES_TO_TEMP = false;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            // The BOA chain goes on to Converter41To42BOA with this step's output.
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile40_to_41_boa);
            XsltSettings xsltSettings = new XsltSettings();
            // Scripting is enabled, as in Converter40To41, so msxsl:script blocks in this
            // stylesheet run during the transform.
            xsltSettings.EnableScript = true;
            // The resolver lets the stylesheet's imports, includes and document() calls load
            // external resources.
            xslt.Load(xsltDoc, xsltSettings, new XmlUrlResolver());

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;


            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            string teststring = writer.Settings.Encoding.ToString();
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));

            try
            {
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }
            // Because run sets the flag to false, this block is reached only when convert is
            // called without run and the flag already holds true.
            if (WRITE_CONV_FILES_TO_TEMP)
            {
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "40to41.boa" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }

    }

    /// <summary>
    /// A main-path step that applies bodefile41_to_42 with scripting enabled, and links to
    /// Converter42To43.
    /// </summary>
    class Converter41To42 : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            // Converter42To43 is the successor created for the last main-path step shown here.
            _successor = new Converter42To43();

            StringBuilder fileOut = null;
            // The flag is set from enableDebug before convert reads it.
            WRITE_CONV_FILES_TO_TEMP = enableDebug;

            if (hasToConvert())
            {
                fileOut = convert(reader);
            }
            if (_successor != null && fileOut != null)
                fileOut = _successor.run(fileOut, enableDebug);
            return fileOut;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            XslCompiledTransform xslt = new XslCompiledTransform(true);
            XmlDocument xsltDoc = new XmlDocument();
            xsltDoc.LoadXml(global::BodeFileConverter.Properties.Resources.bodefile41_to_42);
            XsltSettings xsltSettings = new XsltSettings();
            // Scripting is enabled so that msxsl:script blocks in this stylesheet can run.
            xsltSettings.EnableScript = true;
            // The resolver lets imports, includes and document() calls in the stylesheet load
            // external resources.
            xslt.Load(xsltDoc, xsltSettings, new XmlUrlResolver());

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;


            StringWriter sw = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(sw, settings);
            string teststring = writer.Settings.Encoding.ToString();
            XmlReader reader = XmlReader.Create(new StringReader(readerString.ToString()));

            try
            {
                // On failure the writer is closed and the exception goes up, and no later step
                // runs.
                xslt.Transform(reader, writer);
            }
            catch (System.Exception e)
            {
                writer.Close();
                throw e;
            }
            if (WRITE_CONV_FILES_TO_TEMP)
            {
                // The tag "41to42" names this step's temp copy.
                string tempPath = System.IO.Path.GetTempPath() + "_ConvertetOutPutFile." + "41to42" + ".xml";
                File.WriteAllText(tempPath, sw.ToString(), Encoding.UTF8);
            }

            // The new builder holds this step's output and becomes Converter42To43's input.
            return new StringBuilder(sw.ToString());
        }

        public override bool hasToConvert()
        {
            return true;
        }

    }
}
