/*
 * Derives trace values from another measurement collection held in mImpedance and stores no
 * samples of its own. Reads go through the four-argument indexer. It picks data, memory or a
 * data-with-memory combination by display mode. It then hands the source's raw, fallback and
 * memory arrays to PerformAdvancedCalculations, together with a lambda that runs each operand
 * through ConvertValue. The shorter indexers first resolve the missing average type, display mode
 * or memory slot through initIndexer and then call that indexer. Writes, Count and the raw-data
 * getters forward to the source unchanged, so the source owns all storage.
 */
using System;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BFC;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    partial class BaseSweepTest
    {
        public partial class TestResults
        {
            public partial class TraceResults
            {
                public partial class BaseCalculationCollection : BaseCollectionSkeleton, IMeasurementCollection, ICustomXMLSerializable
                {
                    /// <summary>
                    /// The source collection that every read and write is delegated to. The
                    /// BaseCollection constructor sets it; the parameterless constructor leaves it
                    /// null.
                    /// </summary>
                    protected IMeasurementCollection mImpedance;

                    /// <summary>
                    /// Leaves mImpedance null, so the indexers, Count and the raw-data getters
                    /// throw until a source is assigned.
                    /// </summary>
                    public BaseCalculationCollection()
                    {
                    }

                    /// <summary>
                    /// Passes the source's settings and result references to the base class, so
                    /// this collection works against the same sweep settings and result as its
                    /// source.
                    /// </summary>
                    public BaseCalculationCollection(BaseCollection dataCollection)
                        : base(dataCollection.SettingsReference, dataCollection.ResultReference)
                    {
                        this.mImpedance = dataCollection;
                        this.m_FormatList = null;
                    }

                    /// <summary>
                    /// Identity hook applied to every value taken from the source before any
                    /// arithmetic. Derived collections override it to turn source values into the
                    /// quantity they show; with this default, the combinations operate on the
                    /// source values as they are.
                    /// </summary>
                    protected virtual ComplexDBTg ConvertValue(ComplexDBTg value)
                    {
                        return value;
                    }

                    /// <summary>
                    /// Forwards the source's operation buffer. The as-cast yields null, and the
                    /// getter throws, when the source is not a BaseCollectionSkeleton.
                    /// </summary>
                    internal override double[][] DataOperMemBuffer
                    {
                        get
                        {
                            return (this.mImpedance as BaseCollectionSkeleton).DataOperMemBuffer;
                        }
                    }

                    /// <summary>
                    /// Data multiplied by memory. Passes the source's data, fallback and
                    /// memory-slot arrays to PerformAdvancedCalculations with a lambda that
                    /// converts both operands before multiplying.
                    /// </summary>
                    protected ComplexDBTg MultiplyTransformed(int index, AVGType avgType, int memorySlot)
                    {
                        // Prepare data for DataOperMem transformation
                        ComplexDBTg m_DataA = ConvertValue(this.mImpedance[index, avgType, DisplayMode.Data, memorySlot]);
                        ComplexDBTg m_MemA = ConvertValue(this.mImpedance[index, avgType, DisplayMode.Memory, memorySlot]);

                        if (index > 0)
                        {
                            ComplexDBTg m_DataB = ConvertValue(this.mImpedance[index - 1, avgType, DisplayMode.Data, memorySlot]);
                            ComplexDBTg m_MemB = ConvertValue(this.mImpedance[index - 1, avgType, DisplayMode.Memory, memorySlot]);
                        }

                        if (index < (this.mImpedance.Count - 1))
                        {
                            ComplexDBTg m_DataC = ConvertValue(this.mImpedance[index + 1, avgType, DisplayMode.Data, memorySlot]);
                            ComplexDBTg m_MemC = ConvertValue(this.mImpedance[index + 1, avgType, DisplayMode.Memory, memorySlot]);
                        }

                        // The mode argument tells PerformAdvancedCalculations which combination is
                        // produced. The lambda receives one data value and one memory value per
                        // point.
                        return this.PerformAdvancedCalculations(index, GetRawData(avgType), GetRawDataFallback(avgType), GetRawDataMemory(memorySlot), (d, m) => (ConvertValue(d) * ConvertValue(m)),
                            DisplayMode.DataMultiplyByMemory);
                    }

                    /// <summary>
                    /// Same pipeline as MultiplyTransformed but with division: converted data is
                    /// divided by converted memory, so the memory trace is the denominator.
                    /// </summary>
                    protected ComplexDBTg DivideTransformed(int index, AVGType avgType, int memorySlot)
                    {
                        // Prepare data for DataOperMem transformation
                        ComplexDBTg m_DataA = ConvertValue(this.mImpedance[index, avgType, DisplayMode.Data, memorySlot]);
                        ComplexDBTg m_MemA = ConvertValue(this.mImpedance[index, avgType, DisplayMode.Memory, memorySlot]);

                        if (index > 0)
                        {
                            ComplexDBTg m_DataB = ConvertValue(this.mImpedance[index - 1, avgType, DisplayMode.Data, memorySlot]);
                            ComplexDBTg m_MemB = ConvertValue(this.mImpedance[index - 1, avgType, DisplayMode.Memory, memorySlot]);
                        }

                        if (index < (this.mImpedance.Count - 1))
                        {
                            ComplexDBTg m_DataC = ConvertValue(this.mImpedance[index + 1, avgType, DisplayMode.Data, memorySlot]);
                            ComplexDBTg m_MemC = ConvertValue(this.mImpedance[index + 1, avgType, DisplayMode.Memory, memorySlot]);
                        }

                        return this.PerformAdvancedCalculations(index, GetRawData(avgType), GetRawDataFallback(avgType), GetRawDataMemory(memorySlot), (d, m) => (ConvertValue(d) / ConvertValue(m)),
                            DisplayMode.DataDivideByMemory);
                    }

                    /// <summary>
                    /// Same pipeline with addition of converted data and converted memory; the
                    /// operand order does not change the intent here.
                    /// </summary>
                    protected ComplexDBTg AddTransformed(int index, AVGType avgType, int memorySlot)
                    {
                        // Prepare data for DataOperMem transformation
                        ComplexDBTg m_DataA = ConvertValue(this.mImpedance[index, avgType, DisplayMode.Data, memorySlot]);
                        ComplexDBTg m_MemA = ConvertValue(this.mImpedance[index, avgType, DisplayMode.Memory, memorySlot]);

                        if (index > 0)
                        {
                            ComplexDBTg m_DataB = ConvertValue(this.mImpedance[index - 1, avgType, DisplayMode.Data, memorySlot]);
                            ComplexDBTg m_MemB = ConvertValue(this.mImpedance[index - 1, avgType, DisplayMode.Memory, memorySlot]);
                        }

                        if (index < (this.mImpedance.Count - 1))
                        {
                            ComplexDBTg m_DataC = ConvertValue(this.mImpedance[index + 1, avgType, DisplayMode.Data, memorySlot]);
                            ComplexDBTg m_MemC = ConvertValue(this.mImpedance[index + 1, avgType, DisplayMode.Memory, memorySlot]);
                        }

                        return this.PerformAdvancedCalculations(index, GetRawData(avgType), GetRawDataFallback(avgType), GetRawDataMemory(memorySlot), (d, m) => (ConvertValue(d) + ConvertValue(m)),
                            DisplayMode.DataPlusMemory);
                    }

                    /// <summary>
                    /// Same pipeline with subtraction. Order matters: the result is data minus
                    /// memory, not memory minus data.
                    /// </summary>
                    protected ComplexDBTg SubtractTransformed(int index, AVGType avgType, int memorySlot)
                    {
                        // Prepare data for DataOperMem transformation
                        ComplexDBTg m_DataA = ConvertValue(this.mImpedance[index, avgType, DisplayMode.Data, memorySlot]);
                        ComplexDBTg m_MemA = ConvertValue(this.mImpedance[index, avgType, DisplayMode.Memory, memorySlot]);

                        if (index > 0)
                        {
                            ComplexDBTg m_DataB = ConvertValue(this.mImpedance[index - 1, avgType, DisplayMode.Data, memorySlot]);
                            ComplexDBTg m_MemB = ConvertValue(this.mImpedance[index - 1, avgType, DisplayMode.Memory, memorySlot]);
                        }

                        if (index < (this.mImpedance.Count - 1))
                        {
                            ComplexDBTg m_DataC = ConvertValue(this.mImpedance[index + 1, avgType, DisplayMode.Data, memorySlot]);
                            ComplexDBTg m_MemC = ConvertValue(this.mImpedance[index + 1, avgType, DisplayMode.Memory, memorySlot]);
                        }

                        return this.PerformAdvancedCalculations(index, GetRawData(avgType), GetRawDataFallback(avgType), GetRawDataMemory(memorySlot), (d, m) => (ConvertValue(d) - ConvertValue(m)),
                            DisplayMode.DataMinusMemory);
                    }

                    /// <summary>
                    /// The raw arrays come straight from the source without ConvertValue.
                    /// Conversion happens only inside the lambdas given to
                    /// PerformAdvancedCalculations.
                    /// </summary>
                    public ComplexDBTg[] GetRawData(AVGType avgType)
                    {
                        return this.mImpedance.GetRawData(avgType);
                    }

                    public ComplexDBTg[] GetRawDataFallback(AVGType avgType)
                    {
                        return this.mImpedance.GetRawDataFallback(avgType);
                    }

                    /// <summary>
                    /// memorySlot selects which stored memory trace of the source is returned.
                    /// </summary>
                    public ComplexDBTg[] GetRawDataMemory(int memorySlot)
                    {
                        return this.mImpedance.GetRawDataMemory(memorySlot);
                    }

                    /// <summary>
                    /// Central dispatcher that every shorter indexer ends in. The four combination
                    /// modes route to the Transformed helpers; Data, Memory and DataAndMemory call
                    /// PerformAdvancedCalculations directly.
                    /// </summary>
                    public ComplexDBTg this[int index, AVGType avgType, DisplayMode measMode, int memorySlot]
                    {
                        get
                        {
                            switch (measMode)
                            {
                                case DisplayMode.DataMultiplyByMemory:
                                    return MultiplyTransformed(index, avgType, memorySlot);
                                case DisplayMode.DataDivideByMemory:
                                    return DivideTransformed(index, avgType, memorySlot);
                                case DisplayMode.DataMinusMemory:
                                    return SubtractTransformed(index, avgType, memorySlot);
                                case DisplayMode.DataPlusMemory:
                                    return AddTransformed(index, avgType, memorySlot);
                                case DisplayMode.Data:
                                    // Data alone passes no memory array, and the lambda ignores m.
                                    return PerformAdvancedCalculations(index, GetRawData(avgType), GetRawDataFallback(avgType), null, (d, m) => (ConvertValue(d)), DisplayMode.Data);
                                case DisplayMode.Memory:
                                    // Memory alone passes null data and fallback arrays, so only
                                    // the memory slot feeds the result.
                                    return PerformAdvancedCalculations(index, null, null, GetRawDataMemory(memorySlot), (d, m) => (ConvertValue(m)), DisplayMode.Memory);
                                case DisplayMode.DataAndMemory:
                                    // DataAndMemory yields one trace per read: the data trace in
                                    // Measurement read-out mode, the memory trace in any other
                                    // mode.
                                    if (m_ReadOutMode == ReadOutMode.Measurement)
                                    {
                                        return PerformAdvancedCalculations(index, GetRawData(avgType), GetRawDataFallback(avgType), null, (d, m) => (ConvertValue(d)), DisplayMode.Data);
                                    }
                                    else
                                    {
                                        return PerformAdvancedCalculations(index, null, null, GetRawDataMemory(memorySlot), (d, m) => (ConvertValue(m)), DisplayMode.Memory);
                                    }
                                default:
                                    // Unlisted modes return null instead of throwing, so callers
                                    // must handle a null point.
                                    return null;
                            }
                        }
                        set
                        {
                            // The setter applies neither the mode's arithmetic nor ConvertValue.
                            // It stores value in the source under the same four arguments.
                            this.mImpedance[index, avgType, measMode, memorySlot] = value;
                        }
                    }

                    /// <summary>
                    /// Gets or sets the measurement value using the current settings "ReadOutMode" and "DataMode" for that index.
                    /// </summary>
                    /// <param name="index">The index of the measurment value (frequency point)</param>
                    /// <returns>Measurement value</returns>
                    public ComplexDBTg this[int index, DisplayMode measMode, int memorySlot]
                    {
                        // initIndexer's out parameters always overwrite the preset avgType and
                        // memSlot. The slot used by the four-argument indexer can therefore differ
                        // from the one passed in.
                        get
                        {
                            int memSlot = memorySlot;
                            AVGType avgType = AVGType.DATA;
                            this.initIndexer(index, measMode, memorySlot, out avgType, out memSlot);
                            return this[index, avgType, measMode, memSlot];
                        }
                        set
                        {
                            int memSlot = memorySlot;
                            AVGType avgType = AVGType.DATA;
                            this.initIndexer(index, measMode, memorySlot, out avgType, out memSlot);
                            this[index, avgType, measMode, memSlot] = value;
                        }
                    }

                    /// <summary>
                    /// Gets or sets the measurement value using the current settings "ReadOutMode" and "DataMode" for that index.
                    /// </summary>
                    /// <param name="index">The index of the measurment value (frequency point)</param>
                    /// <returns>Measurement value</returns>
                    public ComplexDBTg this[int index, AVGType avgType]
                    {
                        // Display mode and memory slot come from initIndexer. The -1 slot is only
                        // an initial value, replaced by the out parameter.
                        get
                        {
                            DisplayMode measMode = DisplayMode.Data;
                            int memorySlot = -1;
                            this.initIndexer(index, avgType, out measMode, out memorySlot);
                            return this[index, avgType, measMode, memorySlot];
                        }
                        set
                        {
                            DisplayMode measMode = DisplayMode.Data;
                            int memorySlot = -1;
                            this.initIndexer(index, avgType, out measMode, out memorySlot);
                            this[index, avgType, measMode, memorySlot] = value;
                        }
                    }

                    /// <summary>
                    /// Gets or sets the measurement value using the current settings "ReadOutMode" and "DataMode" for that index.
                    /// </summary>
                    /// <param name="index">The index of the measurment value (frequency point)</param>
                    /// <returns>Measurement value</returns>
                    public ComplexDBTg this[int index, int memorySlot]
                    {
                        // Resolves average type, slot and display mode from the index and
                        // requested slot, then delegates both get and set to the four-argument
                        // indexer.
                        get
                        {
                            DisplayMode measMode = DisplayMode.Data;
                            int tmpMemorySlot = memorySlot;
                            AVGType avgType = AVGType.DATA;
                            this.initIndexer(index, memorySlot, out avgType, out tmpMemorySlot, out measMode);
                            return this[index, avgType, measMode, tmpMemorySlot];
                        }
                        set
                        {
                            DisplayMode measMode = DisplayMode.Data;
                            int tmpMemorySlot = memorySlot;
                            AVGType avgType = AVGType.DATA;
                            this.initIndexer(index, memorySlot, out avgType, out tmpMemorySlot, out measMode);
                            this[index, avgType, measMode, tmpMemorySlot] = value;
                        }
                    }

                    /// <summary>
                    /// Only the memory slot is resolved here, since the caller fixes both display
                    /// mode and average type.
                    /// </summary>
                    public ComplexDBTg this[int index, DisplayMode measMode, AVGType avgType]
                    {
                        get
                        {
                            int memSlot = -1;
                            this.initIndexer(index, measMode, avgType, out memSlot);
                            return this[index, avgType, measMode, memSlot];
                        }
                        set
                        {
                            int memSlot = -1;
                            this.initIndexer(index, measMode, avgType, out memSlot);
                            this[index, avgType, measMode, memSlot] = value;
                        }
                    }

                    /// <summary>
                    /// Count lives on the source. Setting it changes the source collection's count,
                    /// which is the count this collection reports.
                    /// </summary>
                    public int Count
                    {
                        get
                        {
                            return mImpedance.Count;
                        }
                        set
                        {
                            mImpedance.Count = value;
                        }
                    }
                }
            }
        }
    }
}
