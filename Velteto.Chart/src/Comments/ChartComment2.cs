/*
 * Represents one text annotation attached to a chart trace. It holds the text, font size, text
 * position, an optional arrow position, the trace number, and the measurement, display and format
 * modes the annotation belongs to. WriteToXML and LoadFromXML form a pair that write and read a
 * fixed sequence of child elements, so the order in one must match the order in the other. The
 * AnnotationText setter and the AnnotationChartText getter share a small text encoding: "|H"
 * followed by x, y and the text, separated by pipes. This lets a text position travel inside the
 * string itself.
 */
using Velteto.BodeAnalyzer.BodeLibrary;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace Velteto.Chart.Comments
{
    public class ChartComment2 : BodeAnalyzer.ICustomXMLSerializable
    {
        #region private variables
        private String mAnnotationText;
        private Single mFontSize;
        private PointF mTextLocationInGraph;
        /// <summary>
        /// Display, format and measurement modes are written to XML by their enum names and
        /// restored from those names on load.
        /// </summary>
        private ChartConstantsEnums.DisplayMode mDisplayMode;  
        private ChartConstantsEnums.FormatMode mFormatMode;    
        private ChartConstantsEnums.MeasurementMode mMeasMode; 
        private Boolean mHasArrow;
        private PointF mArrowLocationInGraph;
        /// <summary>
        /// Only the values 1 and 2 are recognised by IsTrace1 and IsTrace2; the parameterless
        /// constructor leaves it at -1.
        /// </summary>
        private int mTraceNumber;

        private int mCommentID;
        #endregion
        #region interface ICustomXMLSerializable

        /// <summary>
        /// Writes one chart comment element whose children appear in this order: ID, text, text
        /// location, arrow location, trace number, arrow flag and the three modes. LoadFromXML
        /// reads them back by position, not by name, so adding or moving a child here needs the
        /// same change there. Font size is not part of the output.
        /// </summary>
        public void WriteToXML(XmlWriter writer)
        {
            writer.WriteStartElement(BFC.Constants.xmlChartComment);

            writer.WriteElementString(BFC.Constants.xmlCommentID, XmlConvert.ToString( CommentID ) );
            writer.WriteElementString( BFC.Constants.xmlAnnotationText, AnnotationText );
            // Both locations are stored as X and Y attributes on an element with no content;
            // XmlConvert writes the floats in culture-independent form.
            writer.WriteStartElement(BFC.Constants.xmlTextLocationInGraph);
            writer.WriteAttributeString(BFC.Constants.xmlX, XmlConvert.ToString(TextLocationInGraph.X) );
            writer.WriteAttributeString(BFC.Constants.xmlY, XmlConvert.ToString(TextLocationInGraph.Y) );
            writer.WriteEndElement();

            writer.WriteStartElement(BFC.Constants.xmlArrowLocationInGraph);
            writer.WriteAttributeString(BFC.Constants.xmlX, XmlConvert.ToString(ArrowLocationInGraph.X));
            writer.WriteAttributeString(BFC.Constants.xmlY, XmlConvert.ToString(ArrowLocationInGraph.Y));
            writer.WriteEndElement();

            writer.WriteElementString(BFC.Constants.xmlTraceNumber, XmlConvert.ToString( TraceNumber ) );
            writer.WriteElementString(BFC.Constants.xmlHasArrow, XmlConvert.ToString(HasArrow));
            // Enum values are written with ToString, so the stored text is the member name rather
            // than its numeric value.
            writer.WriteElementString(BFC.Constants.xmlDisplayMode, DisplayMode.ToString() );
            writer.WriteElementString(BFC.Constants.xmlFormatMode, FormatMode.ToString() );
            writer.WriteElementString(BFC.Constants.xmlMeasurementMode, MeasurementMode.ToString() );

           

            writer.WriteEndElement();

        }

        /// <summary>
        /// Expects the reader on the chart comment start element and consumes the children strictly
        /// in the order WriteToXML produced them, ending after the closing tag.
        /// </summary>
        public void LoadFromXML(XmlReader reader)
        {
            reader.ReadStartElement(BFC.Constants.xmlChartComment);

            CommentID = reader.ReadElementContentAsInt();
            // Goes through the AnnotationText setter, so a stored text in the "|H" form would also
            // set the text location, but the location element read next overwrites it.
            AnnotationText = reader.ReadElementContentAsString();

            // The reader now sits on the text location element; the attributes are taken by
            // position, X first then Y, matching the write order.
            reader.MoveToFirstAttribute();
            mTextLocationInGraph.X = XmlHelper.XmlStringToFloat(reader.ReadContentAsString());
            reader.MoveToNextAttribute();
            mTextLocationInGraph.Y = XmlHelper.XmlStringToFloat(reader.ReadContentAsString());
            // Moves from the attribute past the attribute-only element toward the arrow location
            // element.
            reader.Read();

            reader.MoveToFirstAttribute();
            mArrowLocationInGraph.X = XmlHelper.XmlStringToFloat(reader.ReadContentAsString());
            reader.MoveToNextAttribute();
            mArrowLocationInGraph.Y = XmlHelper.XmlStringToFloat(reader.ReadContentAsString());
            reader.Read();

            TraceNumber = reader.ReadElementContentAsInt();
            HasArrow = reader.ReadElementContentAsBoolean();
            // Each mode is restored through EnumExtensions.ConvertEnum from the name written by
            // ToString in WriteToXML.
            DisplayMode = (ChartConstantsEnums.DisplayMode)EnumExtensions.ConvertEnum(DisplayMode, reader.ReadElementContentAsString());
            FormatMode = (ChartConstantsEnums.FormatMode)EnumExtensions.ConvertEnum(FormatMode, reader.ReadElementContentAsString());
            MeasurementMode = (ChartConstantsEnums.MeasurementMode)EnumExtensions.ConvertEnum(MeasurementMode, reader.ReadElementContentAsString());
           
            reader.ReadEndElement();
        }
        #endregion
        
        #region constructors
        /// <summary>
        /// Leaves CommentID and TraceNumber at -1, the text empty and no arrow; font size, text
        /// location and modes keep their default zero values. With trace -1, IsTrace1 and IsTrace2
        /// both report false.
        /// </summary>
        public ChartComment2()
        {
            mCommentID = -1;
            mTraceNumber = -1;
            mHasArrow = false;
            mArrowLocationInGraph = PointF.Empty;
            mAnnotationText = "";


        }
        /// <summary>
        /// Sets trace and modes but no text position or font size, which remain zero.
        /// </summary>
        public ChartComment2(int traceNumber, ChartConstantsEnums.MeasurementMode measMode, ChartConstantsEnums.DisplayMode displayMode, ChartConstantsEnums.FormatMode formatMode)
        {
            mCommentID = -1;
            mTraceNumber = traceNumber;
           
            mDisplayMode = displayMode;
            mFormatMode = formatMode;
            mMeasMode = measMode;
            mAnnotationText = "";
            mHasArrow = false;
            mArrowLocationInGraph = PointF.Empty;

        }

        /// <summary>
        /// Annotation without an arrow: HasArrow is false and the arrow location stays empty.
        /// </summary>
        public ChartComment2(int traceNumber, String annotationText,
                                              ChartConstantsEnums.MeasurementMode measMode,
                                              ChartConstantsEnums.DisplayMode displayMode,
                                              ChartConstantsEnums.FormatMode formatMode,
                                              Single fontSize, PointF TextLocationInGraph)
        {
            mCommentID = -1;
            mTraceNumber = traceNumber;
            mAnnotationText = annotationText;
            mFontSize = fontSize;
            mTextLocationInGraph = TextLocationInGraph;
            mMeasMode = measMode;
            mDisplayMode = displayMode;
            mFormatMode = formatMode;
            mHasArrow = false;
            mArrowLocationInGraph = PointF.Empty;

        }

        /// <summary>
        /// Same as the previous constructor, but this is the only one that sets HasArrow to true.
        /// </summary>
        public ChartComment2(int traceNumber, String annotationText,
                                              ChartConstantsEnums.MeasurementMode measMode,
                                              ChartConstantsEnums.DisplayMode displayMode,
                                              ChartConstantsEnums.FormatMode formatMode,
                                              Single fontSize, PointF TextLocationInGraph, PointF ArrowLocationInGraph)
        {
            mCommentID = -1;
            mTraceNumber = traceNumber;
            mAnnotationText = annotationText;
            mFontSize = fontSize;
            mTextLocationInGraph = TextLocationInGraph;
            mMeasMode = measMode;
            mDisplayMode = displayMode;
            mFormatMode = formatMode;
            mHasArrow = true;
            mArrowLocationInGraph = ArrowLocationInGraph;

        }

        #endregion

        #region public properties
        /// <summary>
        /// Every constructor sets -1; the value changes only through this setter or LoadFromXML.
        /// </summary>
        public int CommentID
        {
            get { return mCommentID; }
            set { mCommentID = value; }
        }

        public System.Boolean IsTrace2
        {
            get { return this.mTraceNumber == 2; }
        }

        public System.Boolean IsTrace1
        {
            get { return this.mTraceNumber == 1; }
        }
        
        /// <summary>
        /// Not for TextOutput!!!
        /// </summary>
        public String AnnotationChartText
        {
            get 
            {
                // With an arrow, the text is prefixed with its own position so the AnnotationText
                // setter can recover it; without one, only the plain text is returned.
                if (this.HasArrow)
                {
                    // Coordinates are formatted with the current culture and any comma is turned
                    // into a dot, so 12,5 becomes 12.5 and matches the invariant parse in the
                    // setter. For location (12.5, 3) and text "Peak" the result is
                    // "|H12.5|3|Peak". It is the text location, not the arrow location, that is
                    // encoded.
                    return string.Format("|H{0}|{1}|{2}",
                                         this.TextLocationInGraph.X.ToString().Replace(",","."),
                                         this.TextLocationInGraph.Y.ToString().Replace(",", "."), this.AnnotationText);


                }
                else
                {
                    return mAnnotationText;
                }
            }
            
        }

        /// <summary>
        /// Accepts either plain text or the "|H" form produced by AnnotationChartText; the setter
        /// never changes HasArrow.
        /// </summary>
        public String AnnotationText
        {
            get { return mAnnotationText; }
            set 
            {
                String sourceForDissAssemblying = value;
                // Empty pieces are dropped, so the leading pipe disappears: "|H12.5|3|Peak" splits
                // into "H12.5", "3" and "Peak".
                String[] items = sourceForDissAssemblying.Split(new String[] { "|" },StringSplitOptions.RemoveEmptyEntries);
                // Fewer than three pieces means plain text, stored unchanged.
                if (items != null && items.GetLength(0) >= 3)
                {
                    // Case is ignored, so a lowercase "h" works too; a first piece not starting
                    // with H keeps the whole value as plain text.
                    if (items[0].ToUpper().StartsWith("H"))
                    {
                        String xOnlyValueString = items[0].Remove(0, 1);
                        String yValueString = items[1];
                        String realText =  items[2];

                        Single xValueValue = 0;
                        Single yValueValue = 0;
                        // A number that fails to parse yields 0 for that coordinate rather than an
                        // error.
                        Single.TryParse(xOnlyValueString, NumberStyles.Float,CultureInfo.InvariantCulture, out xValueValue);
                        Single.TryParse(yValueString, NumberStyles.Float, CultureInfo.InvariantCulture, out yValueValue);


                        // Only the third piece is kept as text, so "|H1|2|a|b" stores "a" and
                        // drops "b".
                        this.mAnnotationText = realText;
                        this.mTextLocationInGraph = new PointF(xValueValue, yValueValue);



                    }
                    else
                    {
                        mAnnotationText = value;
                    }

                }
                else
                {
                    mAnnotationText = value;
                }
              
            }
        }

        public PointF TextLocationInGraph
        {
            get { return mTextLocationInGraph; }
            set { mTextLocationInGraph = value; }
        }
        public ChartConstantsEnums.DisplayMode DisplayMode
        {
            get { return mDisplayMode; }
            set { mDisplayMode = value; }
        }
        public ChartConstantsEnums.FormatMode FormatMode
        {
            get { return mFormatMode; }
            set { mFormatMode = value; }
        }
        public ChartConstantsEnums.MeasurementMode MeasurementMode
        {
            get { return mMeasMode; }
            set { mMeasMode = value; }
        }
        public Boolean HasArrow
        {
            get { return mHasArrow; }
            set { mHasArrow = value; }
        }
        public PointF ArrowLocationInGraph
        {
            get { return mArrowLocationInGraph; }
            set { mArrowLocationInGraph = value; }
        }

        public int TraceNumber
        {
            get { return mTraceNumber; }
            set { mTraceNumber = value; }
        }

        /// <summary>
        /// Changes the three modes together and leaves trace, text and positions untouched.
        /// </summary>
        public void SetKeyValues(ChartConstantsEnums.MeasurementMode measMode,
                                 ChartConstantsEnums.DisplayMode dispMode,
                                 ChartConstantsEnums.FormatMode formatMode)
        {
            this.mMeasMode = measMode;
            this.mDisplayMode = dispMode;
            this.mFormatMode = formatMode;

        }

        #endregion
    }
}
