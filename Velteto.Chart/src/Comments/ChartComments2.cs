using System;
using System.Collections.Generic;
using System.Xml;
using Velteto.BodeAnalyzer;
using Velteto.Chart;


namespace Velteto.Chart.Comments
{
    ///<summary>
    ///This Class implements the new comments based on my new ChartComment Class
    ///which is easier to understand
    ///</summary>
	public class ChartComments2 : Dictionary<int, ChartComment2>, ICustomXMLSerializable
	{
        /// <summary>
        /// Holds the comments keyed by CommentID, so loading two comments with the same ID throws
        /// on the second Add.
        /// </summary>
        private const string xmlChartComments = "ChartComments";
        private const string xmlCount = "Count";

        public ChartComments2() : base()
        {
        }

        public void WriteToXML(XmlWriter writer)
        {
            writer.WriteStartElement(xmlChartComments);
            writer.WriteAttributeString(xmlCount, XmlConvert.ToString(this.Count));

            foreach (System.Collections.Generic.KeyValuePair<int, ChartComment2> comment in this)
            {
                ((ICustomXMLSerializable)comment.Value).WriteToXML(writer);
            }

            writer.WriteEndElement(); // xmlChartComments
        }

        /// <summary>
        /// Expects the reader on the ChartComments start element, with Count as its first
        /// attribute.
        /// </summary>
        public void LoadFromXML(System.Xml.XmlReader reader)
        {
            this.Clear();

            //==============================================================================
            // moved here from upper level because file
            // contained an empty comments area in some cases
            //==============================================================================
            bool isEmpty = reader.IsEmptyElement; // empty line like this: <ChartComments Count="0" />

            reader.MoveToFirstAttribute();
            int count = XmlConvert.ToInt32(reader.Value);
            // Skips to the first child; for an empty element this already moves past the whole
            // element, so no end tag is read.
            reader.Read(); // switch to next element

            if (!isEmpty)
            {
                // Reads exactly Count children, so a Count that differs from the number of child
                // elements leaves the reader misplaced.
                for (int i = 0; i < count; i++)
                {
                    ChartComment2 comment = new ChartComment2();
                    ((ICustomXMLSerializable)comment).LoadFromXML(reader);

                    base.Add(comment.CommentID, comment);
                }

                reader.ReadEndElement();
            }

        }

    }

}
