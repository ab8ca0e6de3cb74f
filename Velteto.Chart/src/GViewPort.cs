/*
 * Holds a start/end range taken from a diag scale and round-trips it through XML as a ViewPort
 * element with Start and End attributes.
 */
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Controls;
using System.Xml;

namespace Velteto.Chart
{
    public class GViewPort : IViewPort
    {
        private const string xmlViewPort = "ViewPort";
        private const string xmlStart = "Start";
        private const string xmlEnd = "End";

        /// <summary>
        /// Takes the ordered bounds, so a scale with Start 100 and End 10 gives start 10 and end
        /// 100; the setters below do not keep this order.
        /// </summary>
        public GViewPort( IDiagScale d )
        {
            this.start = d.StartOrdered;
            this.end = d.EndOrdered;
        }

        #region ICustomXMLSerializable Members

        void ICustomXMLSerializable.WriteToXML( XmlWriter writer )
        {
            writer.WriteStartElement( xmlViewPort );
            writer.WriteAttributeString( xmlStart, XmlConvert.ToString( this.start ) );
            writer.WriteAttributeString( xmlEnd, XmlConvert.ToString( this.end ) );
            writer.WriteEndElement();
        }

        void ICustomXMLSerializable.LoadFromXML( XmlReader reader )
        {
            if( !reader.IsStartElement( xmlViewPort ) )
                throw new XmlException( "Wrong start element for DiagScale type." );

            // Attributes are read by position, not by name: the first becomes start and the second
            // end, matching the order WriteToXML writes them.
            reader.MoveToFirstAttribute();
            this.start = reader.ReadContentAsDouble();

            reader.MoveToNextAttribute();
            this.end = reader.ReadContentAsDouble();

            // Moves the reader on past this element.
            reader.Read();
        }

        #endregion

        double start;
        double end;

        #region IViewPort Members

        public double Start
		{
			get { return this.start; }
            set { this.start = value; }
        }

        public double End
		{
            get { return this.end; }
            set { this.end = value; }
		}

		#endregion
	}
}
