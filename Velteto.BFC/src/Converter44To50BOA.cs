/*
 * A converter that converts nothing. Run clears the shared debug flag and returns null for any
 * input, and hasToConvert reports false.
 */
using System;
using System.Text;
using System.Xml.XPath;
using System.Xml.Xsl;
using BodeFileConverter.Properties;
using Velteto.BodeAnalyzer.BodeCommon;

namespace Velteto.BFC
{
    class Converter44To50BOA : Converter
    {
        public override StringBuilder run(StringBuilder reader, bool enableDebug)
        {
            _successor = null;
            Converter.WRITE_CONV_FILES_TO_TEMP = false;
            // A null result leaves the caller with nothing to pass along.
            return null;
        }

        public override StringBuilder convert(StringBuilder readerString)
        {
            return null;
        }

        public override bool hasToConvert()
        {
            return false;
        }
    }
}
