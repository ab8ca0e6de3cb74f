/*
 * Chooses the first converter for a document by reading its version. The version comes from an
 * attribute of the first node under the root, and the BOA extension on the reader's base URI
 * decides the format. BOA and non-BOA documents map to separate converter families, and each
 * converter then links to its successors itself. While parsing, the manager also reads the
 * selected test index from the first BodeDocument element among the document element's children.
 * Loading the XPathDocument consumes the reader, so the same reader cannot be read through again
 * for the conversion itself.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Linq;
using Velteto.BodeAnalyzer.BodeCommon;

namespace Velteto.BFC
{
    
    class ConverterManager
    {
        //defaults
        BodeConstants.FileVers mFileVersion = BodeConstants.FileVers.Version_None;
        /// <summary>
        /// Set only when a BodeDocument element with attributes is found, and left at 0 otherwise.
        /// </summary>
        private int mSelectedTestIndex;

        public Converter getFirstConverterInChain(XmlReader reader)
        {
            parseXMLFileInformation(reader);

            BodeConstants.FileVers lastVersion = Enum.GetValues(typeof(BodeConstants.FileVers)).Cast<BodeConstants.FileVers>().Last();
            // The check is a plain EndsWith on the base URI, so a reader with an empty base URI
            // counts as non-BOA.
            bool isBoa = reader.BaseURI.EndsWith("."+Constants.FILENAME_BOA_EXTENSION);

            if (isBoa)
            {
                // Versions 20, 23, 274 and 29 all start at the same converter. Any unlisted
                // version returns null, meaning no converter applies.
                switch (mFileVersion)
                {
                    case BodeConstants.FileVers.Version_20:
                    case BodeConstants.FileVers.Version_23:
                    case BodeConstants.FileVers.Version_274:
                    case BodeConstants.FileVers.Version_29:
                        return new Converter20To30BOA();
                    case BodeConstants.FileVers.Version_30:
                        return new Converter30To31BOA();
                    case BodeConstants.FileVers.Version_31:
                        return new Converter31To32BOA();
                    case BodeConstants.FileVers.Version_32:
                        return new Converter32To33BOA();
                    case BodeConstants.FileVers.Version_33:
                        return new Converter33To40BOA();
                    case BodeConstants.FileVers.Version_34:
                        return new Converter40To41BOA();
                    case BodeConstants.FileVers.Version_36:
                        return new Converter41To42BOA();
                    case BodeConstants.FileVers.Version_39:
                        return new Converter42To43BOA();
                    case BodeConstants.FileVers.Version_41:
                        return new Converter43To44BOA();
                    case BodeConstants.FileVers.Version_43:
                        // Version 43 maps to a converter whose run returns null, so these
                        // documents get no converted output.
                        return new Converter44To50BOA();
                    default:
                        return null;
                }
            }
            else
            {
                // This mapping differs from the BOA one. For example, Version_20 starts here at
                // Converter23To30, and Version_15 has no BOA counterpart.
                switch (mFileVersion)
                {
                    case BodeConstants.FileVers.Version_15:
                        return new Converter20To21();
                    case BodeConstants.FileVers.Version_20:
                        return new Converter23To30();
                    case BodeConstants.FileVers.Version_30:
                        return new Converter30To31();
                    case BodeConstants.FileVers.Version_31:
                        return new Converter31To32();
                    case BodeConstants.FileVers.Version_32:
                        return new Converter32To33();
                    case BodeConstants.FileVers.Version_33:
                        return new Converter33To40();
                    case BodeConstants.FileVers.Version_34:
                        return new Converter40To41();
                    case BodeConstants.FileVers.Version_36:
                        return new Converter41To42();
                    case BodeConstants.FileVers.Version_39:
                        return new Converter42To43();
                    case BodeConstants.FileVers.Version_41:
                        return new Converter43To44();
                    case BodeConstants.FileVers.Version_43:
                        return new Converter44To50();
                    default:
                        return null;
                }
            }
        }

        private void parseXMLFileInformation(XmlReader reader)
        {
            // Loading the XPathDocument reads the whole input before navigation starts.
            XPathDocument doc = new XPathDocument(reader);
            XPathNavigator nav = doc.CreateNavigator();
            nav.MoveToRoot();
            // The navigator moves to the root's first child node, which is expected to carry the
            // version attribute.
            nav.MoveToFirstChild(); // move to first element


            // Parse xml version attributes like version number, date, etc
            if (nav.HasAttributes == true)
            {
                // A missing version attribute gives GetAttribute an empty string, so the result
                // depends on how ConvertFileVersionFromXml treats that.
                mFileVersion = BodeFileConverter.ConvertFileVersionFromXml(nav.GetAttribute(Constants.FILENAME_XML_VERSION, "")); 
            }

            // Parse xml version children
            if (nav.HasChildren == true)
            {
                // The scan for BodeDocument starts at the first child of that node and walks its
                // siblings.
                nav.MoveToFirstChild();
                GetNodeInfo(nav);
            }
        }

        /// <summary>
        /// Walks forward through siblings recursively until a node named BodeDocument is found. The
        /// recursion goes one level deeper per preceding sibling.
        /// </summary>
        private void GetNodeInfo(XPathNavigator nav)
        {
            if (nav.Name.CompareTo(Constants.FILE_XML_INFO_BODE_DOCUMENT) == 0)
            {
                string returnString = string.Empty;

                if (nav.HasAttributes == true)
                {
                    try
                    {
                        // A missing attribute yields an empty string, and Parse fails on it, so
                        // the index becomes 0. "3" gives 3, and "x" gives 0.
                        mSelectedTestIndex = Int32.Parse(nav.GetAttribute(Constants.FILE_XML_INFO_SELECTED_TEST_INDEX, ""));
                    }
                    catch (Exception)
                    {
                        mSelectedTestIndex = 0;
                    }
                }
            }
            else
            {
                // When no sibling is left, the walk ends without changing the index.
                if (nav.MoveToNext())
                {
                    GetNodeInfo(nav);
                }
            }
        }
    }
}
