using System;
using System.Xml;


namespace Velteto.BodeAnalyzer.BodeLibrary
{
    public class XmlHelper
    {
        public static double XmlStringToDouble(string xmlString)
        {
            if (xmlString == "NaN") return Double.NaN;
            return System.Xml.XmlConvert.ToDouble(xmlString);
        }

        public static float XmlStringToFloat(string xmlString)
        {
            if (xmlString == "NaN") return float.NaN;
            // The text is parsed as a double and then narrowed, so digits beyond float precision
            // are lost.
            return (float)System.Xml.XmlConvert.ToDouble(xmlString);
        }
    }
}
