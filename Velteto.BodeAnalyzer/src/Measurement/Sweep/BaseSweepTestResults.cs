/// <summary>
/// Contains the containers for the results of a BaseSweepTest. 
/// </summary>
namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    using System;
    using System.Xml;
    using Velteto.BodeAnalyzer.Helper;
    using Velteto.BodeAnalyzer.Serialization;
    using Velteto.BodeAnalyzer.UI.Globalization;
    using Velteto.BodeAnalyzer.Automation;
    using Velteto.BodeAnalyzer.Properties;

    using BFC;

    /// <summary>
    /// Container of the results of a BaseSweepTest.
    /// </summary>
    public partial class BaseSweepTest
    {
        /// <summary>
        /// Contains the results of a single trace.
        /// </summary>
        public partial class TestResults : GlobalizedObject, ITestResults, ICustomXMLSerializable
        {
            #region Helper classes

            /// <summary>
            /// Helper class to carry the results of one Sweep to the TestResult object.
            /// Is normally initialized start after start_frequency and copies all values up to stop_frequency.
            /// If no values are present, the block gets an overhaul (copies in original block).
            /// </summary>
            public partial class ResultPackage
            {
                #region Members

                /// <summary>
                /// Type of measurement task.
                /// </summary>
                private MeasTaskType m_taskType;

                /// <summary>
                /// First point of the measurement. Is used as marker where the measurement results are sorted in. Initial value is -1.
                /// </summary>
                private int m_nFirstPoint;

                /// <summary>
                /// The size of the measurement.
                /// </summary>
                private int m_nSize;

                /// <summary>
                /// The max index of the measurement.
                /// </summary>
                private int m_nMaxIndex;

                /// <summary>
                /// All the measurement values.
                /// </summary>
                private ComplexDBTg[] m_Values;
                /// <summary>
                /// These arrays hold the per-point average, minimum and maximum of each trace. They
                /// are filled in parallel with m_nAverageSize as their shared write position.
                /// </summary>
                private ComplexDBTg[] m_AverageValuesTR1;
                private ComplexDBTg[] m_AverageValuesTR2;
                private ComplexDBTg[] m_MinimumValuesTR1;
                private ComplexDBTg[] m_MaximumValuesTR1;
                private ComplexDBTg[] m_MinimumValuesTR2;
                private ComplexDBTg[] m_MaximumValuesTR2;
                private int m_nAverageSize;
                private AVGType[] m_UsedAVGType = new AVGType[2];
                private bool[] m_UseAverageTypes = new bool[2];
                private bool m_UseAverage;
                #endregion

                #region Constructor
                /// <summary>
                /// Initializes a new instance of the <see cref="ResultPackage"/> class.
                /// </summary>
                /// <param name="nSize">Size of the package.</param>
                /// <param name="nMaxIndex">Max. index of the package.</param>
                /// <param name="measType">Type of the measurement.</param>
                public ResultPackage(int nSize, int nMaxIndex, MeasTaskType measType)
                {
                    // No first point yet.
                    m_nFirstPoint = -1;

                    // Size is 0 at this time.
                    m_nSize = 0;
                    m_taskType = measType;
                    m_nMaxIndex = nMaxIndex;
                    // Allocate a new block of memory.
                    m_Values = new ComplexDBTg[nSize];
                    m_AverageValuesTR1 = new ComplexDBTg[nSize];
                    m_AverageValuesTR2 = new ComplexDBTg[nSize];

                    m_MinimumValuesTR1 = new ComplexDBTg[nSize];
                    m_MaximumValuesTR1 = new ComplexDBTg[nSize];

                    m_MinimumValuesTR2 = new ComplexDBTg[nSize];
                    m_MaximumValuesTR2 = new ComplexDBTg[nSize];
                    m_UsedAVGType[0] = AVGType.DATA;
                    m_UsedAVGType[1] = AVGType.DATA;
                    m_UseAverageTypes[0] = false;
                    m_UseAverageTypes[1] = false;
                }
                #endregion

                #region Methods

                /// <summary>
                /// Add a new measurement result.
                /// </summary>
                /// <param name="nIndex">index in result array.</param>
                /// <param name="theValue">new value.</param>
                public void AddMeasurement(int nIndex, ComplexDBTg theValue)
                {
                    // Only the first index is recorded. Values are then stored one after another,
                    // so callers must add points in consecutive sweep order.
                    if (this.m_nFirstPoint == -1)
                    {
                        this.m_nFirstPoint = nIndex;
                    }
                    this.m_Values[m_nSize] = theValue;
                    this.m_nSize++;
                }
                public void AddAverageMeasurement(int nIndex, ComplexDBTg theAVGValueTR1, ComplexDBTg theAVGValueTR2, ComplexDBTg theMinValueTR1, ComplexDBTg theMaxValueTR1, ComplexDBTg theMinValueTR2, ComplexDBTg theMaxValueTR2, AVGType[] usedAVGType, bool[] useAverageTypes)
                {
                    if (this.m_nFirstPoint == -1)
                    {
                        this.m_nFirstPoint = nIndex;
                    }
                    this.m_AverageValuesTR1[m_nAverageSize] = theAVGValueTR1;
                    this.m_AverageValuesTR2[m_nAverageSize] = theAVGValueTR2;

                    this.m_MinimumValuesTR1[m_nAverageSize] = theMinValueTR1;
                    this.m_MaximumValuesTR1[m_nAverageSize] = theMaxValueTR1;

                    this.m_MinimumValuesTR2[m_nAverageSize] = theMinValueTR2;
                    this.m_MaximumValuesTR2[m_nAverageSize] = theMaxValueTR2;
                    this.m_nAverageSize++;
                    // The type and flag arrays are kept by reference, not copied, so later changes
                    // by the caller show up here.
                    this.m_UsedAVGType = usedAVGType;
                    this.m_UseAverageTypes = useAverageTypes;
                }
                #endregion

                #region Properties

                /// <summary>
                /// Gets all the measured values.
                /// </summary>
                /// <value>The values.</value>
                public ComplexDBTg[] Values
                {
                    get { return m_Values; }
                }
                public ComplexDBTg[] AverageValuesTR1
                {
                    get { return m_AverageValuesTR1; }
                }
                #endregion
            }

            #endregion

            #region Members
            private BaseSweepTest.BaseSweepTestSettings mSettings;
            private TestResults.TraceResults[] m_Trace;
            private double[] m_lfX;
            private DiagramStyle m_DiagramStyle;
            private TestCursorArray mCursors = new TestCursorArray();
            #endregion

            #region Constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="TestResults"/> class.
            /// </summary>
            public TestResults()
                : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="TestResults"/> class.
            /// </summary>
            /// <param name="settings">The m_settings.</param>
            public TestResults(BaseSweepTest.BaseSweepTestSettings settings)
                : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
            {
                mSettings = settings;
                // A result always has exactly two traces. LoadFromXML rejects a file whose trace
                // count differs.
                m_Trace = new TestResults.TraceResults[2];
                m_Trace[0] = new TestResults.TraceResults(mSettings, 0);
                m_Trace[1] = new TestResults.TraceResults(mSettings, 1);
                m_DiagramStyle = DiagramStyle.Auto;

                OnSettingsChanged();
            }

            public void CopySerializedData(TestResults results)
            {
                this.m_DiagramStyle = results.m_DiagramStyle;
                this.m_Trace[0].CopySerializedData(results.m_Trace[0]);
                this.m_Trace[1].CopySerializedData(results.m_Trace[1]);
            }
            #endregion

            #region Properties

            /// <summary>
            /// Gets the cursors.
            /// </summary>
            /// <value>The cursors.</value>
            public TestCursorArray Cursors
            {
                get { return this.mCursors; }
            }
            /// <summary>
            /// Gets the results of the traces.
            /// </summary>
            /// <value>The trace.</value>
            public TestResults.TraceResults[] Trace
            {
                get { return this.m_Trace; }
                set { this.m_Trace = value; }
            }

            /// <summary>
            /// Gets the frequency array.
            /// </summary>
            /// <value>The frequency.</value>
            public double[] Frequency
            {
                get { return this.m_lfX; }
            }

            /// <summary>
            /// Gets or sets the drawing sweep result graphics style.
            /// </summary>
            /// <value>The diagram style.</value>
            public DiagramStyle DiagramStyle
            {
                get { return this.m_DiagramStyle; }
                set { this.m_DiagramStyle = value; }
            }
            #endregion

            #region ITestResults Members

            /// <summary>
            /// Is called during SettingsChanged methods to update results objects accordingly.
            /// </summary>
            public void OnSettingsChanged()
            {
                // The frequency axis is rebuilt with the same linear or log10 spacing and maxF
                // clamp as UpdateFrequencies. With a single point, n - 1 is zero.
                mSettings.AutoCalcFrequencies = true;
                for (int i = 0; i < m_Trace.GetLength(0); i++)
                {
                    m_Trace[i].Count = mSettings.FrequencyCount;
                    m_Trace[i].DisplayMode = DisplayMode.Data;
                    // Memory traces are reset here. The overload that takes explicit frequencies
                    // keeps them.
                    m_Trace[i].StyleHandler.ResetMemoryTraces();
                }
                m_lfX = new double[mSettings.FrequencyCount];
                int n = mSettings.FrequencyCount;
                double fStart = mSettings.StartFrequency;
                double fSpan = mSettings.FrequencySpan;
                if (mSettings.SweepMode == SweepMode.Logarithmic)
                {
                    fStart = Math.Log10(mSettings.StartFrequency);
                    fSpan = Math.Log10(mSettings.StopFrequency) - fStart;
                }
                double maxF = mSettings.GetMaxFrequency();
                for (short i = 0; i < n; i++)
                {
                    double f = fStart + (fSpan / (n - 1)) * i;
                    if (mSettings.SweepMode == SweepMode.Logarithmic)
                        f = Math.Pow(10, f);
                    m_lfX[(int)i] = f > maxF ? maxF : f;
                }
            }

            /// <summary>
            /// Is called during SettingsChanged methods to update results objects accordingly.
            /// </summary>
            /// <param name="frequencys">The frequencies already calculated.</param>
            public void OnSettingsChanged(double[] frequencys)
            {
                // The values supplied here are used as they are, except in logarithmic mode, where
                // each one is passed through 10^f.
                mSettings.AutoCalcFrequencies = false;
                for (int i = 0; i < m_Trace.GetLength(0); i++)
                {
                    m_Trace[i].Count = mSettings.FrequencyCount;
                    m_Trace[i].DisplayMode = DisplayMode.Data;
                }
                m_lfX = new double[mSettings.FrequencyCount];
                int n = mSettings.FrequencyCount;

                for (short i = 0; i < n; i++)
                {
                    double f = frequencys[i];
                    if (mSettings.SweepMode == SweepMode.Logarithmic)
                        f = Math.Pow(10, f);
                    m_lfX[(int)i] = f;
                }
            }

            /// <summary>
            /// Copies the results to the TestResult object.
            /// </summary>
            /// <param name="obj">The results object.</param>
            public void CopyValues(object obj)
            {
                ResultPackage result = obj as ResultPackage;

                if (result != null)
                {
                    this.m_Trace[0].CopyValues(result);
                    this.m_Trace[1].CopyValues(result);
                }
            }

            #endregion

            #region ICustomXMLSerializable Members

            /// <summary>
            /// Writes to XML.
            /// </summary>
            /// <param name="writer">The writer.</param>
            void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
            {
                writer.WriteStartElement(Constants.xmlTestResults);
                // Diagram style
                writer.WriteElementString(Constants.xmlDiagramStyle, this.m_DiagramStyle.ToString());
                // TraceArray count
                writer.WriteElementString(Constants.xmlTraceCount, XmlConvert.ToString(m_Trace.Length));
                // Each trace goes to its own file named from xmlFileAttrValue, counting from 1.
                // The main document stores only the file reference.
                int i = 1; // traces start with 1 in tag names
                string strFile;
                XmlWriter dataFileWriter;
                foreach (TestResults.TraceResults tr in m_Trace)
                {
                    strFile = string.Format(Constants.xmlFileAttrValue, i);
                    writer.WriteStartElement(Constants.xmlTraceData);
                    writer.WriteAttributeString(Constants.xmlFileAttr, strFile);
                    writer.WriteEndElement();
                    dataFileWriter = SerializationManager.Instance.GetXmlWriter(strFile);
                    // If no writer is returned, the reference is still written but that trace's
                    // data is not saved.
                    if (dataFileWriter != null)
                    {
                        ((ICustomXMLSerializable)tr).WriteToXML(dataFileWriter);
                        dataFileWriter.Flush();
                    }
                    i++;
                }
                ((ICustomXMLSerializable)mCursors).WriteToXML(writer);
                writer.WriteEndElement();
            }

            /// <summary>
            /// Loads from XML.
            /// </summary>
            /// <param name="reader">The reader.</param>
            void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
            {
                // Trace sizes and the frequency axis are reset from the current settings before
                // reading, so the settings must be loaded first.
                OnSettingsChanged();
                if (!reader.IsStartElement(Constants.xmlTestResults))
                {
                    throw new XmlException(Resources.ExceptionXMLWrongStartElement + Constants.xmlTestResults);
                }

                reader.ReadStartElement();
                // Diagram style
                this.m_DiagramStyle = XmlReadDiagramStyleFromString(reader.ReadElementContentAsString());
                // TraceArray count
                int nCount = reader.ReadElementContentAsInt();
                if (nCount != m_Trace.Length)
                {
                    throw new XmlException("Trace count is not the same as in the file.");
                }
                int i = 1; // traces start with 1 in tag names
                string strFile;
                XmlReader dataFileReader;
                foreach (TestResults.TraceResults tr in m_Trace)
                {
                    strFile = string.Empty;
                    // When there is no file attribute, strFile stays empty, and the trace loader
                    // receives whatever GetXmlReader returns for an empty name.
                    if (reader.AttributeCount > 0)
                    {
                        reader.MoveToFirstAttribute(); // moves to file="ggg"
                        strFile = reader.ReadContentAsString();
                    }
                    // This steps past the trace reference element so the next reference, or the
                    // cursor block, is current.
                    reader.Read(); // to be able to read end element!
                    dataFileReader = SerializationManager.Instance.GetXmlReader(strFile);
                    ((ICustomXMLSerializable)tr).LoadFromXML(dataFileReader);
                    i++;
                    if (dataFileReader != null)
                    {
                        dataFileReader.Close();
                        dataFileReader = null;
                    }
                }
                ((ICustomXMLSerializable)mCursors).LoadFromXML(reader);

                reader.ReadEndElement();
            }
            #endregion

            #region String to element conversion

            /// <summary>
            /// Converts a string to the corresponding diagram mode (Auto or AlwaysTwo).
            /// </summary>
            /// <param name="style">String that specifies the diagram style mode.</param>
            /// <returns>Corresponding toggle mode.</returns>
            public static DiagramStyle XmlReadDiagramStyleFromString(string style)
            {
                // Only "Auto" and "AlwaysTwo" are accepted. Any other value throws.
                switch (style)
                {
                    case "Auto":
                        return DiagramStyle.Auto;
                    case "AlwaysTwo":
                        return DiagramStyle.AlwaysTwo;
                }
                throw new XmlException("Wrong diagram style string.");
            }
            #endregion
        }
    }
}
