/*
 * Holds the tool strip visibility flags and the speed mode setting as a tree of small objects, and
 * writes that tree to XML and reads it back through ICustomXMLSerializable. The root owns a
 * Measurement part and a ToolStrips part, and each of those owns its leaf objects. Every level
 * writes its own element and then has its children write theirs in a fixed order. Loading walks
 * the same order with a forward-only XmlReader: each level checks for its element, steps inside,
 * lets the children consume theirs, then steps past one more node. Leaf values travel as one
 * boolean attribute, so a leaf whose element is absent keeps its current value.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Xml.Serialization;
using Velteto.BFC;

namespace Velteto.BodeAnalyzer
{
    /// <summary>
    /// BODE ToolStrip Configuration
    /// </summary>
    public class BodeMenuStrip : ICustomXMLSerializable
    {
        #region Object Declarations
        /// <summary>
        /// Assigned only in the constructor and never replaced, so it is always present when
        /// WriteToXML and LoadFromXML call through it.
        /// </summary>
        private Measurement mMeasurement;
        /// <summary>
        /// Also assigned only in the constructor, although the strips it holds can be swapped
        /// through its own setters.
        /// </summary>
        private ToolStrips mToolStrips;
        #endregion

        #region Constructor
        /// <summary>
        /// Starts with speed mode off and all six strips visible; these values are kept for
        /// anything the loaded XML does not contain.
        /// </summary>
        public BodeMenuStrip()
        {
            this.mMeasurement = new Measurement();
            this.mToolStrips = new ToolStrips();
        }
        #endregion

        #region public Properties
        /// <summary>
        /// Returns the live object, not a copy, so changes made through it show up in the next
        /// WriteToXML.
        /// </summary>
        public ToolStrips ToolStripsItem
        {
            get
            {
                return this.mToolStrips;
            }
        }
        /// <summary>
        /// Same live reference as ToolStripsItem; setting SpeedModeEntry.Enabled here changes what
        /// gets written.
        /// </summary>
        public Measurement MeasurementItem
        {
            get
            {
                return this.mMeasurement;
            }
        }
        #endregion public Properties

        #region ICustomXMLSerializable implementation

        /// <summary>
        /// The interface is implemented explicitly, so these methods are reachable only through an
        /// ICustomXMLSerializable cast, which is why each child is cast before the call.
        /// Measurement is written before the tool strips, and LoadFromXML relies on that same
        /// order.
        /// </summary>
        void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
        {
            this.xmlWriteStartTag(writer);
                ((ICustomXMLSerializable)this.mMeasurement).WriteToXML(writer);
                ((ICustomXMLSerializable)this.mToolStrips).WriteToXML(writer);
            this.xmlWriteEndTag(writer);
        }

        /// <summary>
        /// IsStartElement skips whitespace and comments before comparing the name; if the reader is
        /// on some other element, nothing is read and the current values stay.
        /// </summary>
        void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
        {
            if (reader.IsStartElement(Constants.xmlBodeMenuStrip))
            {
                // Steps from the start tag to the first child so the measurement loader can match
                // its own element.
                reader.Read();
                ((ICustomXMLSerializable)this.mMeasurement).LoadFromXML(reader);
                ((ICustomXMLSerializable)this.mToolStrips).LoadFromXML(reader);
                // Expects the reader to be on this element's end tag once both children have
                // consumed their elements, and moves past it so the caller continues with the next
                // sibling.
                reader.Read();
            }
        }

        /// <summary>
        /// Used by WriteToXML so that this start tag and the end tag from xmlWriteEndTag pair up
        /// around the children.
        /// </summary>
        private void xmlWriteStartTag(XmlWriter writer)
        {
            writer.WriteStartElement(Constants.xmlBodeMenuStrip);
        }

        /// <summary>
        /// Closes whichever element is open on the writer, which is this root only if every child
        /// closed its own element.
        /// </summary>
        private void xmlWriteEndTag(XmlWriter writer)
        {
            writer.WriteEndElement();
        }
        #endregion ICustomXMLSerializable implementation

        #region BODE ToolStrips
        /// <summary>
        /// BODE ToolStrips
        /// </summary>
        public class ToolStrips : ICustomXMLSerializable
        {
            #region Object Declarations
            /// <summary>
            /// Each strip is created in the constructor but can be replaced through its setter;
            /// none may be null when WriteToXML or LoadFromXML runs, because both call through them
            /// without a check.
            /// </summary>
            MainFunctionsStrip mMainFunctionsStrip;
            MeasurementModesStrip mMeasurementModesStrip;
            UserCalibrationStrip mUserCalibrationStrip;
            ProbeCalibrationStrip mProbeCalibrationStrip;
            TraceFunctionStrip mTraceFunctionStrip;
            CommentFunctionStrip mCommentFunctionStrip;
            #endregion

            #region Constructor
            /// <summary>
            /// Every strip starts visible because each parameterless strip constructor sets Visible
            /// to true.
            /// </summary>
            public ToolStrips()
            {
                this.mMainFunctionsStrip = new MainFunctionsStrip();
                this.mMeasurementModesStrip = new MeasurementModesStrip();
                this.mUserCalibrationStrip = new UserCalibrationStrip();
                this.mProbeCalibrationStrip = new ProbeCalibrationStrip();
                this.mTraceFunctionStrip = new TraceFunctionStrip();
                this.mCommentFunctionStrip = new CommentFunctionStrip();
            }
            #endregion public Constructor

            #region public Properties
            /// <summary>
            /// Setting a new object means the next WriteToXML writes that object's state, and
            /// LoadFromXML fills the new object rather than the old one.
            /// </summary>
            public MainFunctionsStrip MainFunctions
            {
                set
                {
                    this.mMainFunctionsStrip = value;
                }
                get
                {
                    return this.mMainFunctionsStrip;
                }
            }
            public MeasurementModesStrip MeasurementModes
            {
                set
                {
                    this.mMeasurementModesStrip = value;
                }
                get
                {
                    return this.mMeasurementModesStrip;
                }
            }
            /// <summary>
            /// User calibration is serialized after probe calibration, not in the order these
            /// properties are declared.
            /// </summary>
            public UserCalibrationStrip UserCalibration
            {
                set
                {
                    this.mUserCalibrationStrip = value;
                }
                get
                {
                    return this.mUserCalibrationStrip;
                }
            }
            /// <summary>
            /// Written and read third, right after the measurement modes strip.
            /// </summary>
            public ProbeCalibrationStrip ProbeCalibration
            {
                set
                {
                    this.mProbeCalibrationStrip = value;
                }
                get
                {
                    return this.mProbeCalibrationStrip;
                }
            }
            public TraceFunctionStrip TraceFunction
            {
                set
                {
                    this.mTraceFunctionStrip = value;
                }
                get
                {
                    return this.mTraceFunctionStrip;
                }
            }
            public CommentFunctionStrip CommentFunction
            {
                set
                {
                    this.mCommentFunctionStrip = value;
                }
                get
                {
                    return this.mCommentFunctionStrip;
                }
            }
            #endregion public Properties

            #region ICustomXMLSerializable implementation

            /// <summary>
            /// The children are written as main functions, measurement modes, probe calibration,
            /// user calibration, trace function, comment function; LoadFromXML repeats exactly this
            /// order.
            /// </summary>
            void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
            {
                this.xmlWriteStartTag(writer);

                    ((ICustomXMLSerializable)this.mMainFunctionsStrip).WriteToXML(writer);
                    ((ICustomXMLSerializable)this.mMeasurementModesStrip).WriteToXML(writer);
                    ((ICustomXMLSerializable)this.mProbeCalibrationStrip).WriteToXML(writer);
                    ((ICustomXMLSerializable)this.mUserCalibrationStrip).WriteToXML(writer);
                    ((ICustomXMLSerializable)this.mTraceFunctionStrip).WriteToXML(writer);
                    ((ICustomXMLSerializable)this.mCommentFunctionStrip).WriteToXML(writer);


                this.xmlWriteEndTag(writer);
            }

            /// <summary>
            /// Each child loader compares its own element name and does nothing on a mismatch, so a
            /// missing strip keeps its value and the next loader tries the same reader position.
            /// Order matters: if user calibration came before probe calibration, the probe loader
            /// would find the user element and skip, and the probe value would not be applied.
            /// </summary>
            void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
            {
                if (reader.IsStartElement(Constants.xmlToolStrip))
                {
                    // Moves from the tool strip start tag onto the first child so the main
                    // functions loader sees its element.
                    reader.Read();

                    ((ICustomXMLSerializable)this.mMainFunctionsStrip).LoadFromXML(reader);
                    ((ICustomXMLSerializable)this.mMeasurementModesStrip).LoadFromXML(reader);
                    ((ICustomXMLSerializable)this.mProbeCalibrationStrip).LoadFromXML(reader);
                    ((ICustomXMLSerializable)this.mUserCalibrationStrip).LoadFromXML(reader);
                    ((ICustomXMLSerializable)this.mTraceFunctionStrip).LoadFromXML(reader);
                    ((ICustomXMLSerializable)this.mCommentFunctionStrip).LoadFromXML(reader);

                    // Meant to step over this element's end tag after the six children have each
                    // consumed their self-closing elements.
                    reader.Read();
                }
            }

            /// <summary>
            /// Paired with xmlWriteEndTag around the six child elements in WriteToXML.
            /// </summary>
            private void xmlWriteStartTag(XmlWriter writer)
            {
                writer.WriteStartElement(Constants.xmlToolStrip);
            }

            /// <summary>
            /// Closes the tool strip element; the children close their own elements before this.
            /// </summary>
            private void xmlWriteEndTag(XmlWriter writer)
            {
                writer.WriteEndElement();
            }
            #endregion ICustomXMLSerializable implementation

            #region MainFunctionsStrip
            /// <summary>
            /// Unlike the other strips it also holds a location, but only Visible is written to and
            /// read from XML.
            /// </summary>
            public class MainFunctionsStrip : ICustomXMLSerializable
            {
                #region Object Declarations
                private bool mVisible;
                /// <summary>
                /// Point is a value type, so both constructors leave this at the origin; it takes
                /// no part in the XML form.
                /// </summary>
                private Point mLocation;
                #endregion

                #region Constructors

                /// <summary>
                /// Sets only visibility; the location stays at its default origin.
                /// </summary>
                public MainFunctionsStrip(bool visible)
                {
                    this.mVisible = visible;
                }
                /// <summary>
                /// Default state when nothing is loaded: visible, location at the origin.
                /// </summary>
                public MainFunctionsStrip()
                {
                    this.mVisible = true;
                    this.mLocation = new Point();
                }

                #endregion Constructors

                #region public Properties

                public bool Visible
                {
                    get { return mVisible; }
                    set { mVisible = value; }
                }
                public Point Location
                {
                    get { return mLocation; }
                    set { mLocation = value; }
                }

                #endregion public Properties

                #region ICustomXMLSerializable implementation

                /// <summary>
                /// Writes a self-closing element whose only attribute is Visible, formatted by
                /// XmlConvert as lowercase true or false.
                /// </summary>
                void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlMainFunctionsStrip);

                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Point));
                    
                    writer.WriteAttributeString("Visible", XmlConvert.ToString(this.Visible));
                    
                    writer.WriteEndElement();
                }

                /// <summary>
                /// Reads the first attribute whatever its name, so Visible must be the first or
                /// only attribute on the element. ReadContentAsBoolean accepts the XML Schema forms
                /// true, false, 1 and 0 and throws on anything else.
                /// </summary>
                void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
                {
                    // An element of the right name with no attributes fails this test and is left
                    // under the reader, so the following loaders see it instead of their own
                    // elements.
                    if (reader.IsStartElement(Constants.xmlMainFunctionsStrip) && reader.AttributeCount >= 1)
                    {
                        reader.MoveToFirstAttribute();
                        this.Visible = reader.ReadContentAsBoolean();
                        // The written element is self-closing, so one Read from its attribute
                        // moves the reader to the node after the element, where the next sibling
                        // loader starts.
                        reader.Read();
                    }

                }

                private void xmlWriteStartTag(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlMainFunctionsStrip);
                }

                private void xmlWriteEndTag(XmlWriter writer)
                {
                    writer.WriteEndElement();
                }
                #endregion ICustomXMLSerializable implementation

            }
            #endregion MainFunctionsStrip

            #region MeasurementModesStrip
            /// <summary>
            /// Same single-attribute pattern as the main functions strip, but without a location.
            /// </summary>
            public class MeasurementModesStrip : ICustomXMLSerializable
            {
                #region Object Declarations
                private bool mVisible;
                #endregion

                #region Constructors

                /// <summary>
                /// Lets a caller build the strip already hidden or shown.
                /// </summary>
                public MeasurementModesStrip(bool visible)
                {
                    this.mVisible = visible;
                }
                public MeasurementModesStrip()
                {
                    this.mVisible = true;
                }

                #endregion Constructors

                #region public Properties

                public bool Visible
                {
                    get { return mVisible; }
                    set { mVisible = value; }
                }

                #endregion public Properties

                #region ICustomXMLSerializable implementation

                /// <summary>
                /// Produces the same shape as the main functions element with this strip's name,
                /// for example a self-closing tag with Visible set to false after the strip was
                /// hidden.
                /// </summary>
                void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlMeasurementModesStrip);

                    writer.WriteAttributeString("Visible", XmlConvert.ToString(this.Visible));

                    writer.WriteEndElement();
                }

                /// <summary>
                /// On a different element it returns without touching Visible, so the object keeps
                /// whatever value it held before the call, not necessarily the default.
                /// </summary>
                void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
                {
                    if (reader.IsStartElement(Constants.xmlMeasurementModesStrip) && reader.AttributeCount >= 1)
                    {
                        reader.MoveToFirstAttribute();
                        this.Visible = reader.ReadContentAsBoolean();
                        // Moves past the self-closing element so the probe calibration loader
                        // starts on the next node.
                        reader.Read();
                    }

                }

                private void xmlWriteStartTag(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlMeasurementModesStrip);
                }

                private void xmlWriteEndTag(XmlWriter writer)
                {
                    writer.WriteEndElement();
                }
                #endregion ICustomXMLSerializable implementation

            }
            #endregion MeasurementModesStrip

            #region UserCalibrationStrip
            /// <summary>
            /// Holds one visibility flag, serialized as the fourth strip, after probe calibration.
            /// </summary>
            public class UserCalibrationStrip : ICustomXMLSerializable
            {
                #region Object Declarations
                private bool mVisible;
                #endregion

                #region Constructors

                public UserCalibrationStrip(bool visible)
                {
                    this.mVisible = visible;
                }
                public UserCalibrationStrip()
                {
                    this.mVisible = true;
                }

                #endregion Constructors

                #region public Properties

                public bool Visible
                {
                    get { return mVisible; }
                    set { mVisible = value; }
                }

                #endregion public Properties

                #region ICustomXMLSerializable implementation

                /// <summary>
                /// Written fourth inside the tool strip element, after the probe calibration
                /// element.
                /// </summary>
                void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlUserCalibrationStrip);

                    writer.WriteAttributeString("Visible", XmlConvert.ToString(this.Visible));

                    writer.WriteEndElement();
                }

                /// <summary>
                /// Matches only its own element name; any other element at this position is left
                /// for the later loaders.
                /// </summary>
                void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
                {
                    if (reader.IsStartElement(Constants.xmlUserCalibrationStrip) && reader.AttributeCount >= 1)
                    {
                        reader.MoveToFirstAttribute();
                        this.Visible = reader.ReadContentAsBoolean();
                        reader.Read();
                    }

                }

                private void xmlWriteStartTag(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlUserCalibrationStrip);
                }

                private void xmlWriteEndTag(XmlWriter writer)
                {
                    writer.WriteEndElement();
                }
                #endregion ICustomXMLSerializable implementation

            }
            #endregion UserCalibrationStrip

            #region ProbeCalibrationStrip
            /// <summary>
            /// Holds one visibility flag, serialized as the third strip, ahead of user calibration.
            /// </summary>
            public class ProbeCalibrationStrip : ICustomXMLSerializable
            {
                #region Object Declarations
                private bool mVisible;
                #endregion

                #region Constructors

                public ProbeCalibrationStrip(bool visible)
                {
                    this.mVisible = visible;
                }
                public ProbeCalibrationStrip()
                {
                    this.mVisible = true;
                }

                #endregion Constructors

                #region public Properties

                public bool Visible
                {
                    get { return mVisible; }
                    set { mVisible = value; }
                }

                #endregion public Properties

                #region ICustomXMLSerializable implementation

                /// <summary>
                /// Writes the Visible attribute the same way as the other strips, so one boolean
                /// parser reads all of them back.
                /// </summary>
                void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlProbeCalibrationStrip);

                    writer.WriteAttributeString("Visible", XmlConvert.ToString(this.Visible));

                    writer.WriteEndElement();
                }

                /// <summary>
                /// Called third in the load order; if the reader already sits on the user
                /// calibration element, this returns without reading.
                /// </summary>
                void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
                {
                    if (reader.IsStartElement(Constants.xmlProbeCalibrationStrip) && reader.AttributeCount >= 1)
                    {
                        reader.MoveToFirstAttribute();
                        this.Visible = reader.ReadContentAsBoolean();
                        // Moves past this self-closing element so the user calibration loader can
                        // match its own element next.
                        reader.Read();
                    }

                }

                private void xmlWriteStartTag(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlProbeCalibrationStrip);
                }

                private void xmlWriteEndTag(XmlWriter writer)
                {
                    writer.WriteEndElement();
                }
                #endregion ICustomXMLSerializable implementation

            }
            #endregion ProbeCalibrationStrip

            #region TraceFunctionStrip
            /// <summary>
            /// Holds one visibility flag, serialized fifth among the six strips.
            /// </summary>
            public class TraceFunctionStrip : ICustomXMLSerializable
            {
                #region Object Declarations
                private bool mVisible;
                #endregion

                #region Constructors

                public TraceFunctionStrip(bool visible)
                {
                    this.mVisible = visible;
                }
                public TraceFunctionStrip()
                {
                    this.mVisible = true;
                }

                #endregion Constructors

                #region public Properties

                public bool Visible
                {
                    get { return mVisible; }
                    set { mVisible = value; }
                }

                #endregion public Properties

                #region ICustomXMLSerializable implementation

                /// <summary>
                /// The attribute value is XmlConvert's text for the flag, giving true when the
                /// strip is shown.
                /// </summary>
                void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlTraceFunctionStrip);

                    writer.WriteAttributeString("Visible", XmlConvert.ToString(this.Visible));

                    writer.WriteEndElement();
                }

                /// <summary>
                /// A value such as yes in the Visible attribute is not a valid XML boolean and
                /// makes ReadContentAsBoolean throw.
                /// </summary>
                void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
                {
                    if (reader.IsStartElement(Constants.xmlTraceFunctionStrip) && reader.AttributeCount >= 1)
                    {
                        reader.MoveToFirstAttribute();
                        this.Visible = reader.ReadContentAsBoolean();
                        reader.Read();
                    }

                }

                private void xmlWriteStartTag(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlTraceFunctionStrip);
                }

                private void xmlWriteEndTag(XmlWriter writer)
                {
                    writer.WriteEndElement();
                }
                #endregion ICustomXMLSerializable implementation

            }
            #endregion TraceFunctionStrip

            #region CommentFunctionStrip
            /// <summary>
            /// Holds one visibility flag; it is the last of the six strips to be written and read.
            /// </summary>
            public class CommentFunctionStrip : ICustomXMLSerializable
            {
                #region Object Declarations
                private bool mVisible;
                #endregion

                #region Constructors

                public CommentFunctionStrip(bool visible)
                {
                    this.mVisible = visible;
                }
                public CommentFunctionStrip()
                {
                    this.mVisible = true;
                }

                #endregion Constructors

                #region public Properties

                public bool Visible
                {
                    get { return mVisible; }
                    set { mVisible = value; }
                }

                #endregion public Properties

                #region ICustomXMLSerializable implementation

                /// <summary>
                /// Last element written inside the tool strip element before the parent closes it.
                /// </summary>
                void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlCommentFunctionStrip);

                    writer.WriteAttributeString("Visible", XmlConvert.ToString(this.Visible));

                    writer.WriteEndElement();
                }

                /// <summary>
                /// Same check as the other strips: right element name and at least one attribute,
                /// otherwise the reader is left where it is.
                /// </summary>
                void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
                {
                    if (reader.IsStartElement(Constants.xmlCommentFunctionStrip) && reader.AttributeCount >= 1)
                    {
                        reader.MoveToFirstAttribute();
                        this.Visible = reader.ReadContentAsBoolean();
                        // After this the reader should be on the tool strip end tag, which the
                        // parent's final Read steps over.
                        reader.Read();
                    }

                }

                private void xmlWriteStartTag(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlCommentFunctionStrip);
                }

                private void xmlWriteEndTag(XmlWriter writer)
                {
                    writer.WriteEndElement();
                }
                #endregion ICustomXMLSerializable implementation

            }
            #endregion CommentFunctionStrip
        }
        #endregion BODE ToolStrips

        #region Measurement
        /// <summary>
        /// Groups the measurement options; it is written before the tool strips inside the root
        /// element and holds only the speed mode entry.
        /// </summary>
        public class Measurement : ICustomXMLSerializable
        {
            #region Object Declarations
            SpeedMode mSpeedModeEntry;
            #endregion

            #region Constructors

            /// <summary>
            /// Speed mode starts disabled, the opposite of the strips, which start visible.
            /// </summary>
            public Measurement()
            {
                this.mSpeedModeEntry = new SpeedMode();
            }
            #endregion Constructors

            #region public Properties

            /// <summary>
            /// Must not be set to null, since both serialization methods call through it without a
            /// check.
            /// </summary>
            public SpeedMode SpeedModeEntry
            {
                set
                {
                    this.mSpeedModeEntry = value;
                }
                get
                {
                    return this.mSpeedModeEntry;
                }
            }

            #endregion public Properties

            #region ICustomXMLSerializable implementation

            /// <summary>
            /// Wraps the single speed mode element inside the measurement element.
            /// </summary>
            void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
            {
                this.xmlWriteStartTag(writer);

                    ((ICustomXMLSerializable)this.mSpeedModeEntry).WriteToXML(writer);

                this.xmlWriteEndTag(writer);
            }

            /// <summary>
            /// Same three steps as the root: match the name, step inside, let the child read, then
            /// step past one more node.
            /// </summary>
            void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
            {
                if (reader.IsStartElement(Constants.xmlMeasurement))
                {
                    // Moves onto the speed mode element so its loader can match it.
                    reader.Read();
                    ((ICustomXMLSerializable)this.mSpeedModeEntry).LoadFromXML(reader);
                    // Expected to consume the measurement end tag, leaving the reader at the tool
                    // strip element for the root's next loader.
                    reader.Read();
                }
            }

            private void xmlWriteStartTag(XmlWriter writer)
            {
                writer.WriteStartElement(Constants.xmlMeasurement);
            }

            private void xmlWriteEndTag(XmlWriter writer)
            {
                writer.WriteEndElement();
            }
            #endregion ICustomXMLSerializable implementation

            #region SpeedMode
            /// <summary>
            /// Serialized like the strips but with an Enabled attribute in place of Visible.
            /// </summary>
            public class SpeedMode : ICustomXMLSerializable
            {
                #region Object Declarations
                private bool mEnabled;
                #endregion

                #region Constructors

                public SpeedMode(bool visible, bool enabled)
                {
                    this.mEnabled = enabled;
                }
                /// <summary>
                /// Default when nothing is loaded: speed mode off.
                /// </summary>
                public SpeedMode()
                {
                    this.mEnabled = false;
                }

                #endregion Constructors

                #region public Properties

                public bool Enabled
                {
                    get { return mEnabled; }
                    set { mEnabled = value; }
                }

                #endregion public Properties

                #region ICustomXMLSerializable implementation

                /// <summary>
                /// Writes a self-closing element carrying Enabled as true or false.
                /// </summary>
                void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlSpeedMode);

                    writer.WriteAttributeString("Enabled", XmlConvert.ToString(this.Enabled));

                    writer.WriteEndElement();
                }

                /// <summary>
                /// Reads the first attribute as the enabled flag regardless of its name, so Enabled
                /// must come first on the element.
                /// </summary>
                void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
                {
                    if (reader.IsStartElement(Constants.xmlSpeedMode) && reader.AttributeCount >= 1)
                    {
                        reader.MoveToFirstAttribute();
                        this.Enabled = reader.ReadContentAsBoolean();
                        // Steps past the self-closing speed mode element so the parent's next Read
                        // lands on the measurement end tag.
                        reader.Read();
                    }

                }

                private void xmlWriteStartTag(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlSpeedMode);
                }

                private void xmlWriteEndTag(XmlWriter writer)
                {
                    writer.WriteEndElement();
                }
                #endregion ICustomXMLSerializable implementation

            }
            #endregion SpeedMode
        }
        #endregion Measurement
    }
}
