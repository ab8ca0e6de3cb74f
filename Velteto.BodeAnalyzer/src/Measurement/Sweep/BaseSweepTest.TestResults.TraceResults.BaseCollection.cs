/*
 * Stores the measured sweep points of one trace together with their average, maximum, minimum and
 * memory copies, and moves them to and from XML. WriteToXML emits a SweepData element that only
 * names side files, and writes the point values through writers obtained from
 * SerializationManager. LoadFromXML walks the same element order and opens the named files with
 * matching readers. Helpers size and fill the data-operation buffer, pick averaged values with a
 * fallback to the raw measurement, and compute a point's Tg from neighbouring points and
 * frequencies. Loading reads into the objects already held in m_Meas, so the arrays must be sized
 * to the sweep beforehand.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.BodeCommon.Properties;
using Velteto.BFC;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.Serialization;
using Velteto.BodeAnalyzer.Properties;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    public partial class BaseSweepTest
    {
        public partial class TestResults
        {
            public partial class TraceResults
            {
                public partial class BaseCollection : BaseCollectionSkeleton, ICustomXMLSerializable, IMeasurementCollection
                {
                    /// <summary>
                    /// Ensures there are six operation rows sized to the measurement point count,
                    /// then optionally fills them. Example: with 201 points and a null buffer, the
                    /// result is six rows of 201 doubles, each set to defaulValue.
                    /// </summary>
                    protected override void InitMemoryOperArray(double defaulValue, bool initToDefaults = true)
                    {
                        // A null or empty outer array is grown to six rows; a non-empty one keeps
                        // its row count.
                        if (m_DataOperMem == null || m_DataOperMem.Length == 0)
                        {
                            Array.Resize(ref m_DataOperMem, 6);
                        }

                        // Are they all null (e.g. not initialized)
                        if (m_DataOperMem[0] == null || m_DataOperMem[0].Length != m_Meas.Length)
                        {
                            // Row 0 acts as the check: the rows are revisited only when row 0 is
                            // missing or its length differs from m_Meas.
                            for (int i = 0; i < m_DataOperMem.Length; i++)
                            {
                                if (m_DataOperMem[i] == null || m_DataOperMem[i].Length != m_Meas.Length)
                                {
                                    // Array.Resize allocates a missing row and keeps the leading
                                    // values of an existing one. New elements start at 0 until the
                                    // fill below.
                                    Array.Resize(ref m_DataOperMem[i], m_Meas.Length);
                                }
                            }
                        }

                        // With initToDefaults false, resized rows keep their old values and any
                        // added elements stay 0.
                        if (initToDefaults)
                        {
                            if (m_DataOperMem != null)
                            {
                                for (int i = 0; i < m_DataOperMem.Length; i++)
                                {
                                    if (m_DataOperMem[i] != null)
                                    {
                                        for (int k = 0; k < m_DataOperMem[i].Length; k++)
                                        {
                                            m_DataOperMem[i][k] = defaulValue;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// For averaged types the raw measurement array is the fallback. Plain DATA has
                    /// no fallback and yields null.
                    /// </summary>
                    protected ComplexDBTg[] GetFallbackData(AVGType avgType)
                    {
                        ComplexDBTg[] AVGMeas = null;

                        switch (avgType)
                        {
                            case AVGType.DATA:
                                break;
                            default:
                                AVGMeas = m_Meas;
                                break;
                        }

                        return AVGMeas;
                    }

                    /// <summary>
                    /// Single-point form of the fallback: m_Meas[index] for non-DATA types and null
                    /// for DATA. For the other types, index must lie within m_Meas.
                    /// </summary>
                    protected ComplexDBTg GetFallbackData(AVGType avgType, int index)
                    {
                        ComplexDBTg FallbackData = null;

                        switch (avgType)
                        {
                            case AVGType.DATA:
                                break;
                            default:
                                FallbackData = m_Meas[index];
                                break;
                        }

                        return FallbackData;
                    }

                    /// <summary>
                    /// Gets all Average data.
                    /// </summary>
                    /// <param name="avgType">Type of the AVG.</param>
                    /// <returns>Array of ComplexDBTg values</returns>
                    protected ComplexDBTg[] GetAVGData(AVGType avgType)
                    {
                        ComplexDBTg[] AVGMeas = null;

                        // Each average type maps to its own stored array. An unlisted type, or a
                        // type whose array is not allocated, gives null.
                        switch (avgType)
                        {
                            case AVGType.DATA:
                                AVGMeas = m_Meas;
                                break;
                            case AVGType.AVG:
                                AVGMeas = mAverageMeas;
                                break;
                            case AVGType.MAX:
                                AVGMeas = mMaximumMeas;
                                break;
                            case AVGType.MIN:
                                AVGMeas = mMinimumMeas;
                                break;
                            default:
                                AVGMeas = null;
                                break;
                        }

                        if (AVGMeas == null)
                        {
                            return null;
                        }

                        return AVGMeas;
                    }

                    /// <summary>
                    /// Gets the AVG data.
                    /// </summary>
                    /// <param name="avgType">Type of the AVG.</param>
                    /// <param name="index">The index.</param>
                    /// <returns>AVG Data value or fallback normal measured data if not exist.</returns>
                    protected ComplexDBTg GetAVGDataValue(AVGType avgType, int index)
                    {
                        // Returns null when no array exists for the type or when index is at or
                        // beyond its length.
                        ComplexDBTg[] AVGMeas = GetAVGData(avgType);

                        if (AVGMeas == null)
                        {
                            return null;
                        }

                        if (AVGMeas.Length <= index)
                        {
                            return null;
                        }

                        // A point with no averaged value yet, meaning a null entry or a NaN real
                        // part, is answered with the raw measurement at the same index.
                        if (AVGMeas[index] == null)
                        {
                            return m_Meas[index];
                        }
                        else if (AVGMeas[index].Real.Equals(Double.NaN))
                        {
                            // Double.Equals, unlike ==, treats NaN as equal to NaN, so this test
                            // does catch a NaN real part.
                            return m_Meas[index];
                        }

                        return AVGMeas[index];
                    }

                    /// <summary>
                    /// Picks two points around index and their frequencies, and stores the computed
                    /// Tg on data[index]. Endpoints use a one-sided pair: index 0 uses points 0 and
                    /// 1, and the last index uses itself and the one before. Inner points use a
                    /// central pair that skips the point itself; for example, index 5 uses points 4
                    /// and 6. The sweep needs at least two frequencies, and data must be as long as
                    /// mSettings.Frequencies.
                    /// </summary>
                    private void CalculateTg(int index, ComplexDBTg[] data)
                    {
                        ComplexDBTg A = null;
                        ComplexDBTg B = null;
                        double AF = 0;
                        double BF = 0;

                        if (index == 0)
                        {
                            A = data[index];
                            B = data[index + 1];

                            AF = mSettings.Frequencies[index];
                            BF = mSettings.Frequencies[index + 1];
                        }
                        else if (index == mSettings.Frequencies.Length - 1)
                        {
                            A = data[index];
                            B = data[index - 1];

                            AF = mSettings.Frequencies[index];
                            BF = mSettings.Frequencies[index - 1];
                        }
                        else
                        {
                            A = data[index - 1];
                            B = data[index + 1];

                            AF = mSettings.Frequencies[index - 1];
                            BF = mSettings.Frequencies[index + 1];
                        }

                        // Tg stays unchanged when either neighbour or the point itself is null.
                        if (A != null && B != null && data[index] != null)
                        {
                            double result = CalculateTg(A, B, AF, BF);
                            data[index].Tg = result;
                        }

                    }

                    /// <summary>
                    /// Writes the point values to side files obtained from SerializationManager and
                    /// references them by name from a SweepData element in writer. LoadFromXML
                    /// reads the elements back in the same order.
                    /// </summary>
                    void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
                    {
                        // ResultReference.Index is zero-based; the file names use it plus one.
                        int resultReferenceIndex = ResultReference.Index;

                        // Write the type of the data which is saved.
                        writer.WriteStartElement(Constants.xmlSweepData);
                        writer.WriteAttributeString(Constants.xmlType, this.GetType().ToString());

                        // Write the raw data file.
                        string filename = Constants.xmlFileMeasImpAttrValue;
                        string memFilename = Constants.xmlFileMemImpAttrValue;

                        // Gain-phase collections use their own measurement and memory file-name
                        // patterns instead of the impedance ones.
                        if (this is GainPhaseCollection)
                        {
                            filename = Constants.xmlFileMeasGainAttrValue;
                            memFilename = Constants.xmlFileMemGainAttrValue;
                        }

                        // Example: result index 0 fills the pattern with 1.
                        filename = string.Format(filename, resultReferenceIndex + 1);

                        // The main document records only the data file name; the values go to the
                        // separate writer below.
                        writer.WriteStartElement(Constants.xmlMeasurementData);
                        writer.WriteAttributeString(Constants.xmlFileAttr, filename);
                        writer.WriteEndElement();

                        // A result that was averaged saves the average type recorded for it;
                        // otherwise the plain measurement is written.
                        AVGType avgType = AVGType.DATA;
                        if (this.mUseAverageTypes[resultReferenceIndex])
                        {
                            avgType = mUsedAVGType[resultReferenceIndex];
                        }

                        // Write the measurement data
                        XmlWriter dataWriter = SerializationManager.Instance.GetXmlWriter(filename);
                        // Without a writer for the side file no measurement values are saved,
                        // although the file name is already recorded above.
                        if (dataWriter != null)
                        {
                            dataWriter.WriteStartElement(Constants.xmlData);
                            dataWriter.WriteAttributeString(Constants.xmlNameAttr, Constants.xmlNameAttrDefaultValue);
                            dataWriter.WriteAttributeString(Constants.xmlCount, CountData(avgType).ToString());

                            // Each point is read through the four-argument indexer with
                            // DisplayMode.Data and slot -1, and serializes itself into the side
                            // file.
                            for (int i = 0; i < this.CountData(avgType); i++)
                            {
                                ((ICustomXMLSerializable)this[i, avgType, DisplayMode.Data, -1]).WriteToXML(dataWriter);
                            }

                            dataWriter.WriteEndElement();
                            dataWriter.Flush();
                        }

                        // Write the memory data
                        if (this.m_Mem2 != null)
                        {
                            // The slot count written is the number of memory styles, not the
                            // length of m_Mem2. One MemorySlot element follows per style, even for
                            // empty slots, because the loader steps through slots by position.
                            writer.WriteStartElement(Constants.xmlMemoryData);
                            writer.WriteAttributeString(Constants.xmlMemorySlotCount, mResults.StyleHandler.MemoryStyles.Count.ToString());

                            for (int memorySlot = 0; memorySlot < mResults.StyleHandler.MemoryStyles.Count; memorySlot++)
                            {
                                writer.WriteStartElement(Constants.xmlMemorySlot);
                                if (this.m_Mem2.Length > memorySlot)
                                {
                                    // A slot gets a file attribute only when none of its first
                                    // three points is null, NaN or exactly 1+0i; otherwise its
                                    // element has no attributes.
                                    if (this.m_Mem2[memorySlot] != null && !OnlyDefaultValues(this.m_Mem2[memorySlot], 3))
                                    {
                                        // Both numbers are one-based: result index 0 and slot 2
                                        // give 1 and 3.
                                        filename = string.Format(memFilename, (resultReferenceIndex + 1).ToString(), (memorySlot + 1).ToString());

                                        writer.WriteAttributeString(Constants.xmlFileAttr, filename);

                                        // A slot with no points keeps its file attribute but gets
                                        // no side file.
                                        if (this.CountMem(memorySlot) > 0)
                                        {
                                            dataWriter = SerializationManager.Instance.GetXmlWriter(filename);
                                            if (dataWriter != null)
                                            {
                                                dataWriter.WriteStartElement(Constants.xmlData);

                                                // The slot's style title becomes the name attribute.
                                                // The loader reads it back when the side file's root
                                                // element carries exactly two attributes.
                                                if (this.mResults.StyleHandler.MemoryStyles[memorySlot] != null)
                                                {
                                                    dataWriter.WriteAttributeString(Constants.xmlNameAttr, ((LineStyleSettings)this.mResults.StyleHandler.MemoryStyles[memorySlot]).Title);
                                                }
                                                else
                                                {
                                                    dataWriter.WriteAttributeString(Constants.xmlNameAttr, Constants.xmlNameAttrDefaultValue);
                                                }

                                                dataWriter.WriteAttributeString(Constants.xmlCount, CountMem(memorySlot).ToString());

                                                // Memory points are read with AVGType.DATA and
                                                // DisplayMode.Memory for this slot.
                                                for (int index = 0; index < this.CountMem(memorySlot); index++)
                                                {
                                                    ((ICustomXMLSerializable)this[index, AVGType.DATA, DisplayMode.Memory, memorySlot]).WriteToXML(dataWriter);
                                                }
                                                dataWriter.WriteEndElement();
                                                dataWriter.Flush();
                                            }
                                        }
                                    }
                                }
                                // Closed for every style, so the number of MemorySlot elements
                                // equals the written slot count.
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }

                        // End "SweepData" element.
                        writer.WriteEndElement();
                    }

                    /// <summary>
                    /// Expects the reader on a SweepData start element and throws XmlException
                    /// otherwise. Loads the points into the already-sized arrays and leaves the
                    /// reader past the SweepData end tag.
                    /// </summary>
                    void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
                    {
                        // Check if it is "SweepData" element
                        if (!reader.IsStartElement(Constants.xmlSweepData))
                        {
                            throw new XmlException(Resources.ExceptionXMLWrongStartElement + Constants.xmlSweepData);
                        }
                        
                        reader.MoveToFirstAttribute();

                        XmlReader measReader = null;
                        // After the attribute move, ReadStartElement steps into the content of
                        // SweepData.
                        reader.ReadStartElement(); // Read <SweepData>

                        // Read the raw data file.
                        if (reader.IsStartElement("MeasurementData") && reader.AttributeCount >= 1)
                        {
                            // The first attribute is taken as the file name, matching the single
                            // attribute the writer puts on MeasurementData.
                            reader.MoveToFirstAttribute();
                            string filename = reader.ReadContentAsString();
                            measReader = SerializationManager.Instance.GetXmlReader(filename);

                            // Moves the side reader onto its first node before the points read
                            // their own values.
                            measReader.Read();

                            reader.Read(); // Read past <MeasurementData>
                        }

                        // Read measurement data.
                        int index = 0;
                        // Exactly m_Meas.Length points are read into the existing objects,
                        // whatever count the file states. Each loaded point is also stored at the
                        // same index of the average, maximum and minimum arrays, which must be at
                        // least as long.
                        foreach (ComplexDBTg value in m_Meas)
                        {
                            ((ICustomXMLSerializable)value).LoadFromXML(measReader);
                            mAverageMeas[index] = value;
                            mMaximumMeas[index] = value;
                            mMinimumMeas[index] = value;
                            index++;
                        }

                        if (measReader != null)
                        {
                            measReader.Close();
                            measReader = null;
                        }

                        int memorySlots;
                        // Read the memory data.
                        if (reader.IsStartElement(Constants.xmlMemoryData))
                        {
                            memorySlots = 0;
                            bool isEmpty = false;

                            if (reader.HasAttributes)
                            {
                                // The slot count comes from the MemoryData element and is capped
                                // at MaximumMemorySlots. For example, a file stating 12 with a
                                // maximum of 8 loads slots 0 to 7.
                                memorySlots = Convert.ToInt32(reader.GetAttribute(Constants.xmlMemorySlotCount));

                                if (memorySlots > PublicSettings.Default.MaximumMemorySlots)
                                {
                                    memorySlots = PublicSettings.Default.MaximumMemorySlots;
                                }
                            }

                            // Recorded before stepping in, because an empty element has no end tag
                            // and must not receive ReadEndElement below.
                            if (reader.IsEmptyElement)
                            {
                                isEmpty = true;
                            }

                            if (reader.IsStartElement())
                            {
                                reader.ReadStartElement();
                            }

                            // The slot array is rebuilt with one entry per memory style whenever
                            // its length differs, dropping the slots it held.
                            if (m_Mem2 == null || this.m_Mem2.Length != mResults.StyleHandler.MemoryStyles.Count)
                            {
                                m_Mem2 = new ComplexDBTg[mResults.StyleHandler.MemoryStyles.Count][];
                            }

                            // With no slots in the file, slot 0 is initialized with
                            // MemoryInit.Null.
                            if (memorySlots == 0)
                            {
                                InitMemoryArray(0, MemoryInit.Null);
                            }

                            for (int memorySlot = 0; memorySlot < memorySlots; memorySlot++)
                            {
                                XmlReader memReader = null;
                                string filename = string.Empty;

                                // A slot element without attributes was written as empty. It
                                // yields no reader, and the slot is initialized with
                                // MemoryInit.Null.
                                if (reader.AttributeCount >= 1)
                                {
                                    reader.MoveToFirstAttribute();
                                    filename = reader.ReadContentAsString();
                                    memReader = SerializationManager.Instance.GetXmlReader(filename);
                                }

                                if (memReader != null)
                                {
                                    // Two attributes mean a name and a count were written, so the
                                    // first is taken as the slot's title. Any failure here leaves
                                    // the title unchanged and loading continues.
                                    if (memReader.AttributeCount == 2)
                                    {
                                        try
                                        {
                                            ((LineStyleSettings)mResults.StyleHandler.MemoryStyles[memorySlot]).Title = memReader.GetAttribute(0);
                                        }
                                        catch (Exception)
                                        { }
                                    }

                                    memReader.ReadStartElement();
                                    // InitMemoryArray with MemoryInit.Default runs before the
                                    // points of m_Mem2[memorySlot] are loaded in place.
                                    InitMemoryArray(memorySlot, MemoryInit.Default);

                                    foreach (ComplexDBTg value in m_Mem2[memorySlot])
                                    {
                                        ((ICustomXMLSerializable)value).LoadFromXML(memReader);
                                    }

                                    // Check measurement frequency against memory frequency
                                    {
                                        // Compares each memory point's f with the measurement at
                                        // the same index. A mismatch is only written to the trace
                                        // output, and the loaded memory is kept.
                                        int i = 0;
                                        bool found = false;
                                        foreach (ComplexDBTg value in m_Meas)
                                        {
                                            if (value.f != m_Mem2[memorySlot][i].f)
                                            {
                                                found = true;
                                            }
                                            i++;
                                        }
                                        if (found)
                                        {
                                            System.Diagnostics.Trace.WriteLine("BaseSweepTest.LoadFromXML: Frequency mismatch found!");                                            
                                        }
                                    }
                                }
                                else
                                {
                                    InitMemoryArray(memorySlot, MemoryInit.Null);
                                }

                                if (memReader != null)
                                {
                                    memReader.Close();
                                    memReader = null;
                                }

                                // Advances the main reader past the slot element, so slots are
                                // matched to the file purely by order.
                                reader.Read(); // Read past the memory slot element
                            }

                            // A non-empty MemoryData element has an end tag to consume.
                            if (!isEmpty)
                            {
                                reader.ReadEndElement();
                            }
                        }

                        // Read until "SweepData" end element.
                        reader.ReadEndElement();
                    }

                    /// <summary>
                    /// Returns true as soon as any of the first nrOfValues entries is null, has a
                    /// NaN part or equals exactly 1+0i, and false only when none of them does.
                    /// Example: entries 1+0i, 5+2i, 3+1i give true at the first entry. The array
                    /// needs at least nrOfValues entries.
                    /// </summary>
                    private bool OnlyDefaultValues(ComplexDBTg[] array, int nrOfValues)
                    {
                        for (int i = 0; i < nrOfValues; i++)
                        {
                            if (array[i] == null)
                            {
                                return true;
                            }

                            if (Double.IsNaN(array[i].Real) || Double.IsNaN(array[i].Imag))
                            {
                                return true;
                            }

                            if (array[i].Real.CompareTo(1.0) == 0)
                            {
                                if (array[i].Imag.CompareTo(0.0) == 0)
                                {
                                    return true;
                                }
                            }
                        }

                        return false;
                    }
                }
            }
        }
    }
}
