using System;
using System.Linq;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Controls;
using System.Xml;

namespace Velteto.Chart
{
    /// <summary>
    /// Holds a chart's axis ranges: start and end in x, min and max in y, a polar radius and a
    /// unit. Start and end are kept in the order given; the Ordered properties sort them on read.
    /// </summary>
    public class GDiagScale : IDiagScale
    {
        private const string xmlDiagScale = "DiagScale";
        private const string xmlStart = "Start";
        private const string xmlEnd = "End";
        private const string xmlMin = "Min";
        private const string xmlMax = "Max";
        private const string xmlRadiusPolar = "RadiusPolar";
        private const string xmlUnit = "Unit";

        #region ICustomXMLSerializable Members

        /// <summary>
        /// Writes one DiagScale element whose attributes come in the order Start, End, Min, Max,
        /// RadiusPolar, Unit. LoadFromXML reads them by position, so this order must not change.
        /// </summary>
        void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
        {
            writer.WriteStartElement(xmlDiagScale);
            writer.WriteAttributeString(xmlStart, XmlConvert.ToString(this.start));
            writer.WriteAttributeString(xmlEnd, XmlConvert.ToString(this.end));
            writer.WriteAttributeString(xmlMin, XmlConvert.ToString(this.min));
            writer.WriteAttributeString(xmlMax, XmlConvert.ToString(this.max));
            writer.WriteAttributeString(xmlRadiusPolar, XmlConvert.ToString(this.radiusPolar));
            writer.WriteAttributeString(xmlUnit, this.unit);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads attributes by position, not by name, so a reordered or missing attribute puts
        /// values in the wrong fields or fails to parse.
        /// </summary>
        void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
        {
            if( !reader.IsStartElement(xmlDiagScale) )
                throw new XmlException("Wrong start element for DiagScale type.");

            reader.MoveToFirstAttribute();
            this.start = reader.ReadContentAsDouble();

            reader.MoveToNextAttribute();
            this.end = reader.ReadContentAsDouble();

            reader.MoveToNextAttribute();
            this.min = reader.ReadContentAsDouble();

            reader.MoveToNextAttribute();
            this.max = reader.ReadContentAsDouble();

            // RadiusPolar is optional on read; without it this attribute is taken as Unit and
            // radiusPolar keeps its earlier value.
            reader.MoveToNextAttribute();
            if( reader.Name == xmlRadiusPolar )
            {
                this.radiusPolar = reader.ReadContentAsDouble();
                reader.MoveToNextAttribute();
            }

            this.unit = reader.ReadContentAsString();

            // Moves past the element so the caller's reader stands on the next node.
            reader.Read();
        }

        #endregion

        /// <summary>
        /// Copies the ordered start and end, so the copy always has start &lt;= end even if the
        /// source was reversed.
        /// </summary>
        public GDiagScale( IDiagScale d )
        {
            this.start = d.StartOrdered;
            this.end = d.EndOrdered;
            this.min = d.Min;
            this.max = d.Max;
            this.unit = d.Unit;
            this.radiusPolar = d.RadiusPolar;
        }

        public GDiagScale( double start, double end, double min, double max, string unit )
        {
            this.start = start;
            this.end = end;
            this.min = min;
            this.max = max;
            this.unit = unit;
            // -1 marks a scale with no polar radius.
            this.radiusPolar = -1;
        }

        public GDiagScale( double start, double end, double min, double max, double radiusPolar, string unit )
        {
            this.start = start;
            this.end = end;
            this.min = min;
            this.max = max;
            this.unit = unit;
            this.radiusPolar = radiusPolar;
        }

		#region IDiagScale Members

        double start;
        double end;
        double min;
        double max;
        string unit;
        double radiusPolar;

		/// <summary>
		/// Start value of a diag scale in x direction (always smaller that <see cref="IDiagScale.End"/>)
		/// </summary>
		public double StartOrdered
		{
			// Example: start 10, end 2 gives 2 here and 10 from EndOrdered.
			get { return Math.Min( this.start, this.end ); }
		}

		/// <summary>
		/// Start value of a diag scale in x direction
		/// </summary>
		public double Start
		{
			get { return this.start; }
			set { this.start = value; }
		}

		/// <summary>
		/// End value of a diag scale  in x direction (always greater that <see cref="IDiagScale.Start"/>)
		/// </summary>
		public double EndOrdered
		{
            get { return Math.Max(this.start, this.end); }
		}

		/// <summary>
		/// End value of a diag scale in x direction
		/// </summary>
		public double End
		{
            get { return this.end; }
            set { this.end = value; }
		}

		/// <summary>
		/// The flag has no effect here; the stored value is returned either way.
		/// </summary>
		public double GetMin( bool unwrapped )
		{
			return this.min;
		}

        public double GetMax(bool unwrapped)
		{
            return this.max;
		}

		/// <summary>
		/// Minimum value of a diag scale in y direction
		/// </summary>
		public double Min
		{
            get { return this.min; }
            set { this.min = value; }
        }

		/// <summary>
		/// Maximum value of a diag scale in y direction
		/// </summary>
		public double Max
		{
            get { return this.max; }
            set { this.max = value; }
		}

		/// <summary>
		/// Unit of a diag scale
		/// </summary>
		public string Unit
		{
            get { return this.unit; }
            set { this.unit = value; }
        }

		/// <summary>
		/// Maximum radius within a polar diag in a polar diag (gets/sets a value of -1 in a log diag scale)
		/// </summary>
		public double RadiusPolar
		{
			get { return this.radiusPolar; }
            set { this.radiusPolar = value; }
		}

		#endregion
	}
}
