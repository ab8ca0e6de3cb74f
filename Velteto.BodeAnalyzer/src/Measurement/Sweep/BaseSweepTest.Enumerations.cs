using System;
using System.Xml;
using System.Timers;

using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BFC;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    ///<summary>Sweep Series: Bode100 Engine</summary>
    public partial class BaseSweepTest : BaseTest
    {
        #region Nested Classes and Enumerations

        /// <summary>Test results.</summary>
        public partial class TestResults : GlobalizedObject, ITestResults, ICustomXMLSerializable
        {
            /// <summary>Test cursor array.</summary>
            public partial class TestCursorArray : ICustomXMLSerializable
            {
                /// <summary>Gets the specified cursor.</summary>
                public TestCursor this[int index]
                {
                    get
                    {
                        // Index checks come from the array itself; an index outside 0 to Length -
                        // 1 throws IndexOutOfRangeException.
                        return mCursors[index];
                    }
                    set
                    {
                        mCursors[index] = value;
                    }
                }

                /// <summary>Gets the number of cursors.</summary>
                public int Length
                {
                    get
                    {
                        return mCursors.Length;
                    }
                }

                ///<summary>Gets or sets the type of interpolation used to calculate cursor values.</summary>
                public Velteto.Chart.GChartPanel.CursorCalculations CursorCalculations
                {
                    get { return mCursorCalculations; }
                    set { mCursorCalculations = value; }
                }

                /// <summary>Saves the state of the object to the specified XML writer.</summary>
                public void WriteToXML(XmlWriter writer)
                {
                    writer.WriteStartElement(Constants.xmlCursors);
                    // The count is written before the cursor elements because LoadFromXML sizes
                    // the array from it before reading any child.
                    writer.WriteAttributeString(Constants.xmlCount, XmlConvert.ToString(mCursors.Length));
                    writer.WriteAttributeString(Constants.xmlCursorCalculations, XmlConvert.ToString((int)mCursorCalculations));
                    // Cursors are written in array order and read back in the same order, so index
                    // positions survive a save and load.
                    foreach (TestCursor item in mCursors)
                        ((ICustomXMLSerializable)item).WriteToXML(writer);
                    writer.WriteEndElement();
                }

                /// <summary>Loads the state of the object from the specified XML reader.</summary>
                public void LoadFromXML(XmlReader reader)
                {
                    // Older files have no cursors element, so two default cursors are created and
                    // the reader is left untouched for whatever element follows.
                    if (!reader.IsStartElement(Constants.xmlCursors))
                    {
                        // This is an old file that doesn't have any information about the cursors, therefore initialize
                        // it with the default value.
                        Initialize(2);
                        return;
                    }

                    // The count attribute decides how many cursors Initialize creates, so it must
                    // be read before the array is rebuilt; a missing attribute makes
                    // XmlConvert.ToInt32 throw rather than fall back to a default.
                    int cursorCount = XmlConvert.ToInt32(reader.GetAttribute(Constants.xmlCount));
                    // The interpolation mode is stored as the integer value of the enum, so
                    // reordering CursorCalculations members would change what saved files load as.
                    mCursorCalculations = (Chart.GChartPanel.CursorCalculations)XmlConvert.ToInt32(reader.GetAttribute(Constants.xmlCursorCalculations));

                    // Initialize runs before the start element is consumed because the loop below
                    // needs an array of exactly the saved length, one slot per child element.
                    Initialize(cursorCount);
                    reader.ReadStartElement();
                    foreach (TestCursor cursor in mCursors)
                    {
                        ((ICustomXMLSerializable)cursor).LoadFromXML(reader);
                        // Each cursor leaves the reader on its own node, so this Read moves on to
                        // the next sibling before the next cursor or the closing element.
                        reader.Read();
                    }

                    // This assumes the file holds exactly as many cursor elements as the count
                    // attribute says; a mismatch leaves the reader off the closing element and
                    // ReadEndElement throws.
                    reader.ReadEndElement();
                }
            }
            #region Enumerations

            /// <summary>Display Mode</summary>
            public enum DisplayMode
            {
                /// <summary>Measurement Signal</summary>
                Data,
                /// <summary>Memory Channel</summary>
                Memory,
                /// <summary>Measurement Signal and Memory Channel</summary>
                DataAndMemory,
                /// <summary>Data [Ch1;Ch2] / Memory [Ch1,Ch2]</summary>
                DataDivideByMemory,
                /// <summary>Data [Ch1,Ch2] * Memory [Ch1,Ch2]</summary>
                DataMultiplyByMemory,
                /// <summary>Data [Ch1,Ch2] + Memory [Ch1,Ch2]</summary>
                DataPlusMemory,
                /// <summary>Data [Ch1,Ch2] - Memory [Ch1,Ch2]</summary>
                DataMinusMemory
            }

            #endregion

        }

        #region Enumerations

        /// <summary>Diagram Style</summary>
        public enum DiagramStyle
        {
            /// <summary>Always Two</summary>
            AlwaysTwo,
            /// <summary>Auto</summary>
            Auto,
        }

        /// <summary>Memory Initialization Type</summary>
        public enum MemoryInit
        {
            /// <summary>Null</summary>
            Null,
            /// <summary>Default</summary>
            Default,
            /// <summary>Measurement</summary>
            Measurement
        }

        #endregion


        #endregion
    }
}
