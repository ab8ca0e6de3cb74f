/*
 * Resolves and computes the points a sweep trace shows, kept per trace in measured, averaged,
 * minimum, maximum and per-memory-slot arrays of ComplexDBTg. The shorter indexers fill in the
 * average type, display mode and memory slot through initIndexer and forward to the four-argument
 * indexer. That indexer picks the data and memory arrays for the display mode, combines them point
 * by point and passes the result to PerformAdvancedCalculations. PerformAdvancedCalculations
 * attaches a Tg value from neighbouring points and frequencies, plus an unwrapped phase that reads
 * the previous point's value from DataOperMemBuffer, so points should be read in ascending index
 * order within each display mode. Count, SetupMemorySlots and InitMemoryArray size the memory
 * slots from the style handler's memory style count, and CopyToMemory fills the active slot from
 * the current measurement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.UI;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    public partial class BaseSweepTest : BaseTest
    {

        #region "Results"

        // --------------------------------------------
        public partial class TestResults : GlobalizedObject, ITestResults, ICustomXMLSerializable
        {
            public partial class TraceResults : ICustomXMLSerializable
            {

                #region "MeasurementCollection"

                public abstract partial class BaseCollectionSkeleton : GlobalizedObject
                {
                    #region "Data-Init"

                    /// <summary>
                    /// Resolves all three indexer parameters from state: the display mode from the
                    /// trace results, the average type from the settings entry at this trace's
                    /// index, and the memory slot. The average type falls back to AVGType.DATA when
                    /// UseAverageTypes is off for the trace. The slot argument is kept for Data,
                    /// Memory and DataAndMemory, while every combining mode replaces it with the
                    /// active memory trace's id, so a combination always uses the active memory.
                    /// The index parameter is not used.
                    /// </summary>
                    protected void initIndexer(int index, int memorySlot, out AVGType avgType, out int memSlot, out TestResults.DisplayMode measMode)
                    {
                        measMode = this.mResults.DisplayMode;
                        memSlot = memorySlot;
                        avgType = mSettings.AverageTypeTr[mResults.Index];
                        bool addOper = mSettings.UseAverageTypes[mResults.Index];
                        if (!addOper)
                        {
                            avgType = AVGType.DATA;
                        }
                        if (measMode != TestResults.DisplayMode.Data
                            && measMode != TestResults.DisplayMode.Memory
                            && measMode != TestResults.DisplayMode.DataAndMemory)
                        {
                            memSlot = ActiveMemorySlotFromStyleHandler();
                        }
                    }

                    /// <summary>
                    /// For callers that give both display mode and average type: the slot starts at
                    /// -1 and only the combining modes take the active memory trace's id, so Data,
                    /// Memory and DataAndMemory come back with -1.
                    /// </summary>
                    protected void initIndexer(int index, TestResults.DisplayMode measMode, AVGType avgType, out int memSlot)
                    {
                        memSlot = -1;
                        if (measMode != TestResults.DisplayMode.Data
                            && measMode != TestResults.DisplayMode.Memory
                            && measMode != TestResults.DisplayMode.DataAndMemory)
                        {
                            memSlot = ActiveMemorySlotFromStyleHandler();
                        }
                    }

                    /// <summary>
                    /// Same slot rule as the overload above, but the display mode is read from the
                    /// trace results instead of being passed in.
                    /// </summary>
                    protected void initIndexer(int index, AVGType avgType, out TestResults.DisplayMode measMode, out int memSlot)
                    {
                        memSlot = -1;
                        measMode = mResults.DisplayMode;
                        if (measMode != TestResults.DisplayMode.Data
                            && measMode != TestResults.DisplayMode.Memory
                            && measMode != TestResults.DisplayMode.DataAndMemory)
                        {
                            memSlot = ActiveMemorySlotFromStyleHandler();
                        }
                    }

                    /// <summary>
                    /// Empty hook that derived collections can override to prepare the
                    /// per-display-mode unwrapped-phase buffer. defaulValue is the fill value and
                    /// initToDefaults says whether existing contents are reset. It is called with
                    /// false on every read of DataOperMemBuffer and with true at the end of
                    /// InitMemoryArray.
                    /// </summary>
                    protected virtual void InitMemoryOperArray(double defaulValue, bool initToDefaults = true)
                    {

                    }

                    /// <summary>
                    /// Rows are chosen by GetOperArrayIndex and columns by point index, and each
                    /// row keeps the unwrapped phase of every point computed so far in that mode.
                    /// The getter lets the hook allocate without resetting.
                    /// PerformAdvancedCalculations returns null while the buffer is still null.
                    /// </summary>
                    internal virtual double[][] DataOperMemBuffer
                    {
                        get
                        {
                            InitMemoryOperArray(0.0d, false);
                            return m_DataOperMem;
                        }
                    }

                    /// <summary>
                    /// Prefers the primary array and uses the fallback only when the primary is
                    /// null, too short or holds null at that index. For example, with data of
                    /// length 10 and fallback of length 20, index 15 is served from fallback.
                    /// Returns null when neither array has a value.
                    /// </summary>
                    protected ComplexDBTg GetData(int index, ComplexDBTg[] data, ComplexDBTg[] fallbackData)
                    {

                        if (data != null && data.Length > index && data[index] != null)
                        {
                            return data[index];
                        }
                        else if (fallbackData != null && fallbackData.Length > index && fallbackData[index] != null)
                        {
                            return fallbackData[index];
                        }

                        return null;
                    }

                    /// <summary>
                    /// Computes one display point: applies oper to the data value (with fallback)
                    /// and the memory value at index, then sets its Tg, f and ArgRadUnwrapped.
                    /// dispMode only selects the buffer row, so it must be one of the six modes
                    /// GetOperArrayIndex maps; the indexer in this file turns DataAndMemory into
                    /// Data or Memory before calling.
                    /// </summary>
                    protected virtual ComplexDBTg PerformAdvancedCalculations(int index, ComplexDBTg[] data, ComplexDBTg[] fallbackData, ComplexDBTg[] mem, Func<ComplexDBTg, ComplexDBTg, ComplexDBTg> oper, TestResults.DisplayMode dispMode)
                    {
                        if (DataOperMemBuffer == null)
                        {
                            return null;
                        }

                        int dispModeIndex = GetOperArrayIndex(dispMode);

                        // The memory argument is null whenever mem is null, so oper must cope with
                        // a null memory value in Data mode; the identity lambdas used by the
                        // indexer ignore it.
                        ComplexDBTg resultValue = oper(GetData(index, data, fallbackData), mem == null ? null : mem[index]);

                        // In memory-only mode data is null, so the count comes from mem. With
                        // neither array the count is 0, which sends Tg to NaN below.
                        int elementCount = data == null ? (mem == null ? 0 : mem.Length) : data.Length;

                        ComplexDBTg prevValue = resultValue;
                        double prevUnwrapped = 0.0;
                        ComplexDBTg nextValue = resultValue;

                        // The previous point is recomputed from the arrays, but its unwrapped
                        // phase is restored from the buffer entry written when index - 1 was last
                        // computed in this mode. The unwrap is therefore only continuous when
                        // points are read in ascending order.
                        if (index > 0)
                        {
                            prevValue = oper(GetData(index - 1, data, fallbackData), mem == null ? null : mem[index - 1]);
                            prevUnwrapped = this.DataOperMemBuffer[dispModeIndex][index - 1];

                            if (prevValue != null)
                            {
                                prevValue.ArgRadUnwrapped = prevUnwrapped;
                            }
                        }

                        // The next point is only needed for Tg. It stays equal to resultValue when
                        // neither data nor memory reaches index + 1, as at the last point of a
                        // sweep.
                        if (index >= 0)
                        {
                            if (GetData(index + 1, data, fallbackData) != null
                                || (mem != null && mem.Length > index + 1))
                            {
                                nextValue = oper(GetData(index + 1, data, fallbackData), mem == null ? null : mem[index + 1]);
                            }
                        }
                        // Tg uses a one-sided pair at each end of the sweep and the two neighbours
                        // in between. For index 0 it pairs point 0 with point 1 and frequencies 0
                        // and 1; for the last index it pairs that point with the one before it.
                        if (mSettings != null && mSettings.Frequencies != null && elementCount == mSettings.Frequencies.Length)
                        {
                            ComplexDBTg data1 = null, data2 = null;
                            double freqDeriv1 = 0.0;
                            double freqDeriv2 = 0.0;
                            if (index == 0)
                            {
                                data1 = resultValue;
                                data2 = nextValue;
                                freqDeriv1 = this.mSettings.Frequencies[index];
                                freqDeriv2 = this.mSettings.Frequencies[index + 1];
                            }
                            else if (index == mSettings.Frequencies.Length - 1)
                            {
                                data1 = resultValue;
                                data2 = prevValue;
                                freqDeriv1 = this.mSettings.Frequencies[index];
                                freqDeriv2 = this.mSettings.Frequencies[index - 1];
                            }
                            else
                            {
                                data1 = prevValue;
                                data2 = nextValue;
                                if (data1 != null && data2 != null)
                                {
                                    freqDeriv1 = this.mSettings.Frequencies[index - 1];
                                    freqDeriv2 = this.mSettings.Frequencies[index + 1];

                                    // When the next point is NaN or exactly 1 + 0j, the pair falls
                                    // back to the previous point and the current point, with
                                    // frequencies index - 1 and index.
                                    if (double.IsNaN(data2.Real)
                                        || double.IsNaN(data2.Imag)
                                        || (data2.Real == 1.0 && data2.Imag == 0.0))
                                    {//this would indicate that the enxt point could not be measured

                                        data2 = resultValue;
                                        freqDeriv2 = this.mSettings.Frequencies[index];
                                    }
                                }
                            }

                            // If any of the three values is null, Tg keeps whatever value the
                            // point already had.
                            if (data1 != null && data2 != null && resultValue != null)
                            {
                                double tgvalue = CalculateTg(data1, data2, freqDeriv1, freqDeriv2);
                                resultValue.Tg = tgvalue;
                            }
                        }
                        else
                        {
                            // With a length mismatch there are no matching frequencies, so Tg is
                            // marked NaN instead of being computed.
                            if (resultValue != null)
                            {
                                resultValue.Tg = double.NaN;
                            }
                        }


                        // f takes the sweep frequency at the same index, under the same length
                        // rule as Tg.
                        if (mSettings != null && mSettings.Frequencies != null && elementCount == mSettings.Frequencies.Length && resultValue != null)
                        {
                            resultValue.f = mSettings.Frequencies[index];
                        }

                        // The unwrapped phase is computed from this point and the previous one,
                        // then stored in the mode's buffer row so the read of index + 1 can
                        // restore it onto its previous value.
                        if (resultValue != null)
                        {
                            resultValue.ArgRadUnwrapped = mUnwrappedPhaseCalc.CalculateUnwrappedPhase(index, resultValue, prevValue);
                            this.DataOperMemBuffer[dispModeIndex][index] = resultValue.ArgRadUnwrapped;
                        }

                        return resultValue;
                    }

                    /// <summary>
                    /// Maps each display mode to its row in DataOperMemBuffer. DataAndMemory and
                    /// any other mode give -1; the indexer in this file resolves DataAndMemory to
                    /// Data or Memory before calling.
                    /// </summary>
                    private int GetOperArrayIndex(TestResults.DisplayMode dispMode)
                    {

                        switch (dispMode)
                        {
                            case TestResults.DisplayMode.Data:
                                return 0;
                            case TestResults.DisplayMode.DataDivideByMemory:
                                return 1;
                            case TestResults.DisplayMode.DataMinusMemory:
                                return 2;
                            case TestResults.DisplayMode.DataMultiplyByMemory:
                                return 3;
                            case TestResults.DisplayMode.DataPlusMemory:
                                return 4;
                            case TestResults.DisplayMode.Memory:
                                return 5;
                        }

                        return -1;
                    }

                    /// <summary>
                    /// Returns the MemoryId of the style handler's active memory trace, or -1 when
                    /// the results, the style handler or the active trace is null. A slot of -1
                    /// makes the indexer return null for every mode that needs memory.
                    /// </summary>
                    private int ActiveMemorySlotFromStyleHandler()
                    {
                        int value = -1;
                        if (mResults != null && mResults.StyleHandler != null
                            && mResults.StyleHandler.ActiveMemoryTrace != null)
                        {
                            value = mResults.StyleHandler.ActiveMemoryTrace.MemoryId;
                        }
                        return value;
                    }
                    #endregion
                }

                #endregion

                #region "MeasCollection"

                public partial class BaseCollection : BaseCollectionSkeleton, ICustomXMLSerializable, IMeasurementCollection
                {
                    #region "Measurements"

                    //Data and Memory in DV-Values
                    protected ComplexDBTg[] m_Meas = null;
                    //Average, Minumum and Maximum values
                    protected ComplexDBTg[] mAverageMeas = null;
                    protected ComplexDBTg[] mMinimumMeas = null;
                    protected ComplexDBTg[] mMaximumMeas = null;

                    // --------------------
                    protected ComplexDBTg[][] m_Mem2 = null;
                    #endregion

                    #region "Members"

                    protected double mPhiLast;

                    protected double mGLastReal;
                    protected double mGLastImag;

                    protected double mTestVariable;
                    #endregion

                    #region "Constructor"

                    /// <summary>
                    /// Only creates the phase calculator. Settings, results and all arrays stay
                    /// unset, and initIndexer and Count read mResults, so it must be assigned
                    /// before they are used.
                    /// </summary>
                    public BaseCollection()
                    {
                        mUnwrappedPhaseCalc = new UnwrappedPhaseCalculator();
                    }

                    /// <summary>
                    /// Starts with every array null; Count must be set before the indexers, counts
                    /// or memory methods have any points to work on.
                    /// </summary>
                    public BaseCollection(BaseSweepTestSettings settings, TraceResults results)
                        : base(settings, results)
                    {
                        m_Meas = null;
                        m_Mem2 = null;
                        m_FormatList = null;
                        mAverageMeas = null;
                        mMinimumMeas = null;
                        mMaximumMeas = null;
                        mUnwrappedPhaseCalc = new UnwrappedPhaseCalculator();
                        this.mResults = results;
                        this.mSettings = settings;
                    }
                    #endregion

                    #region "Methods"
                    /// <summary>
                    /// returns the raw memory DataArray
                    /// Intended for export purposes so that no calculations/settings like advanced data etc are applied
                    /// </summary>
                    /// <param name="memorySlot">the memory to get</param>
                    /// <returns>the raw array most of the time a complexdbtg[] list (except dv mode)</returns>
                    public ComplexDBTg[] GetRawDataMemory(int memorySlot)
                    {
                        // An out-of-range or unset slot yields null rather than an exception. The
                        // returned array is the stored one, so assigning to its elements changes
                        // the memory slot.
                        if (m_Mem2 == null || memorySlot < 0 || memorySlot >= this.m_Mem2.Length || m_Mem2[memorySlot] == null)
                        {
                            return null;
                        }

                        return this.m_Mem2[memorySlot];
                    }
                    /// <summary>
                    /// returns the raw data array
                    /// Intended for export purposes so that no calculations/settings like advanced data etc are applied
                    /// </summary>
                    /// <param name="avgType">the averagaeType to get</param>
                    /// <returns>the raw Data Array most of the time a ComplexDBTg[] (except dv mode)</returns>
                    public ComplexDBTg[] GetRawData(AVGType avgType)
                    {
                        return GetAVGData(avgType);
                    }
                    /// <summary>
                    /// returns the fallback raw data array
                    /// Intended for export purposes so that no calculations/settings like advanced data etc are applied
                    /// </summary>
                    /// <param name="avgType">the averagaeType to get</param>
                    /// <returns>the raw fallback Data Array most of the time a ComplexDBTg[] (except dv mode)</returns>
                    public ComplexDBTg[] GetRawDataFallback(AVGType avgType)
                    {
                        return GetFallbackData(avgType);
                    }
                    #endregion

                    #region "Indexer"

                    /// <summary>
                    /// Main indexer that all the others forward to. In Data and Memory modes the
                    /// lambdas return the stored object itself, so the Tg, f and unwrapped phase
                    /// set by PerformAdvancedCalculations are written onto the stored point. Modes
                    /// that need memory return null for a negative, out-of-range or unset slot
                    /// instead of throwing.
                    /// </summary>
                    public ComplexDBTg this[int index, AVGType avgType, TestResults.DisplayMode measMode, int memorySlot]
                    {
                        get
                        {
                            ComplexDBTg[] data = GetAVGData(avgType);
                            ComplexDBTg[] fallback = GetFallbackData(avgType);

                            switch (measMode)
                            {
                                case TestResults.DisplayMode.Data:
                                    return PerformAdvancedCalculations(index, data, fallback, null,
                                        (d, m) => d, measMode);

                                // Memory mode passes null for data and fallback, so the result is
                                // the stored memory point.
                                case TestResults.DisplayMode.Memory:
                                    if (m_Mem2 == null || memorySlot < 0 || memorySlot >= this.m_Mem2.Length || m_Mem2[memorySlot] == null)
                                    {
                                        return null;
                                    }

                                    return PerformAdvancedCalculations(index, null, null, m_Mem2[memorySlot],
                                        (d, m) => m, measMode);

                                // DataAndMemory returns one trace per call: m_ReadOutMode 0 reads
                                // data and any other value reads memory. Each is computed under
                                // the Data or Memory buffer row, so it shares the unwrapped-phase
                                // history of that mode.
                                case TestResults.DisplayMode.DataAndMemory:
                                    if (this.m_ReadOutMode == 0)
                                    {
                                        return PerformAdvancedCalculations(index, data, fallback, null,
                                            (d, m) => d, TestResults.DisplayMode.Data);
                                    }
                                    else
                                    {
                                        if (m_Mem2 == null || memorySlot < 0 || memorySlot >= this.m_Mem2.Length || m_Mem2[memorySlot] == null)
                                        {
                                            return null;
                                        }

                                        return PerformAdvancedCalculations(index, null, null, m_Mem2[memorySlot],
                                            (d, m) => m, TestResults.DisplayMode.Memory);
                                    }
                                // The combining modes apply ComplexDBTg's operators to the data
                                // (or fallback) and memory points at the same index. For example,
                                // in DataMinusMemory with memory slot 1, point 10 is data[10] -
                                // m_Mem2[1][10].
                                case TestResults.DisplayMode.DataDivideByMemory:
                                    if (m_Mem2 == null || memorySlot < 0 || memorySlot >= this.m_Mem2.Length || m_Mem2[memorySlot] == null)
                                    {
                                        return null;
                                    }

                                    return PerformAdvancedCalculations(index, data, fallback, m_Mem2[memorySlot],
                                        (d, m) => d / m, measMode);

                                case TestResults.DisplayMode.DataMultiplyByMemory:
                                    if (m_Mem2 == null || memorySlot < 0 || memorySlot >= this.m_Mem2.Length || m_Mem2[memorySlot] == null)
                                    {
                                        return null;
                                    }

                                    return PerformAdvancedCalculations(index, data, fallback, m_Mem2[memorySlot],
                                        (d, m) => d * m, measMode);

                                case TestResults.DisplayMode.DataMinusMemory:
                                    if (m_Mem2 == null || memorySlot < 0 || memorySlot >= this.m_Mem2.Length || m_Mem2[memorySlot] == null)
                                    {
                                        return null;
                                    }

                                    return PerformAdvancedCalculations(index, data, fallback, m_Mem2[memorySlot],
                                        (d, m) => d - m, measMode);

                                case TestResults.DisplayMode.DataPlusMemory:
                                    if (m_Mem2 == null || memorySlot < 0 || memorySlot >= this.m_Mem2.Length || m_Mem2[memorySlot] == null)
                                    {
                                        return null;
                                    }

                                    return PerformAdvancedCalculations(index, data, fallback, m_Mem2[memorySlot],
                                        (d, m) => d + m, measMode);
                            }

                            return null;
                        }
                        // Only Data and Memory can be written. Data writes into the array
                        // GetAVGData returns for avgType, and Memory writes straight into the slot
                        // without range checks, so the slot must already be allocated by
                        // InitMemoryArray and the index must lie within it. Other modes throw
                        // ArgumentException.
                        set
                        {
                            ComplexDBTg[] data = GetAVGData(avgType);

                            switch (measMode)
                            {
                                case TestResults.DisplayMode.Data:
                                    data[index] = value;
                                    break;

                                case TestResults.DisplayMode.Memory:
                                    m_Mem2[memorySlot][index] = value;
                                    break;

                                default:
                                    throw new ArgumentException("Setting values is only possible in the Data- and Memory-Displaymodes");
                            }
                        }
                    }


                    /// <summary>
                    /// Fills in average type and slot through initIndexer, then forwards both reads
                    /// and writes to the four-argument indexer.
                    /// </summary>
                    public ComplexDBTg this[int index, TestResults.DisplayMode measMode, int memorySlot]
                    {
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
                    /// Takes display mode, average type and slot from the current results and
                    /// settings through the first initIndexer overload. The same call can therefore
                    /// return data, memory or a combination, depending on the trace's DisplayMode.
                    /// </summary>
                    public ComplexDBTg this[int index, int memorySlot]
                    {
                        get
                        {
                            TestResults.DisplayMode measMode = TestResults.DisplayMode.Data;
                            int memSlot = memorySlot;
                            AVGType avgType = AVGType.DATA;
                            this.initIndexer(index, memorySlot, out avgType, out memSlot, out measMode);

                            return this[index, avgType, measMode, memSlot];
                        }
                        set
                        {
                            TestResults.DisplayMode measMode = TestResults.DisplayMode.Data;
                            int memSlot = memorySlot;
                            AVGType avgType = AVGType.DATA;
                            this.initIndexer(index, memorySlot, out avgType, out memSlot, out measMode);

                            this[index, avgType, measMode, memSlot] = value;
                        }
                    }

                    /// <summary>
                    /// Uses the given mode and average type. The slot is the active memory trace's
                    /// id for the combining modes and -1 otherwise.
                    /// </summary>
                    public ComplexDBTg this[int index, TestResults.DisplayMode measMode, AVGType avgType]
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
                    /// Reads the display mode from the trace results and uses the given average
                    /// type, resolving the slot the same way as the indexer above.
                    /// </summary>
                    public ComplexDBTg this[int index, AVGType avgType]
                    {
                        get
                        {
                            TestResults.DisplayMode measMode = TestResults.DisplayMode.Data;
                            int memSlot = -1;
                            this.initIndexer(index, avgType, out measMode, out memSlot);

                            return this[index, avgType, measMode, memSlot];
                        }
                        set
                        {
                            TestResults.DisplayMode measMode = TestResults.DisplayMode.Data;
                            int memSlot = -1;
                            this.initIndexer(index, avgType, out measMode, out memSlot);

                            this[index, avgType, measMode, memSlot] = value;
                        }
                    }
                    #endregion

                    #region "Events"

                    /// <summary>
                    /// Keeps the current point count but replaces m_Meas with fresh NaN points,
                    /// which IsDataArrayValid reports as invalid until the last point is written.
                    /// The statistics arrays are rebuilt only if the average array exists, using
                    /// the length of m_Meas, or 0 when m_Meas is null.
                    /// </summary>
                    public void ResetData()
                    {
                        int len = 0;

                        if (m_Meas != null)
                        {
                            len = m_Meas.GetLength(0);
                            m_Meas = new ComplexDBTg[len];

                            for (int i = 0; i < len; i++)
                            {
                                m_Meas[i] = new ComplexDBTg(double.NaN, double.NaN);
                            }
                        }

                        if (mAverageMeas != null)
                        {
                            this.mAverageMeas = new ComplexDBTg[len];
                            this.mMinimumMeas = new ComplexDBTg[len];
                            this.mMaximumMeas = new ComplexDBTg[len];

                            for (int i = 0; i < len; i++)
                            {
                                // The average restarts at NaN here, whereas the Count setter
                                // starts it at 0 + 0j. Minimum and maximum start at the opposite
                                // ends of the double range.
                                mAverageMeas[i] = new ComplexDBTg(double.NaN, double.NaN);
                                mMinimumMeas[i] = new ComplexDBTg(double.MaxValue, double.MaxValue);
                                mMaximumMeas[i] = new ComplexDBTg(double.MinValue, double.MinValue);
                            }
                        }
                    }
                    #endregion

                    #region "Data"

                    /// <summary>
                    /// Length of the array behind a Data or Memory read. A null data array or unset
                    /// slot fails on the length access, a slot outside m_Mem2 fails on the index,
                    /// and any other mode throws NotSupportedException. The count methods below
                    /// rely on catching all of these.
                    /// </summary>
                    protected int ArrayLength(TestResults.DisplayMode dispMode, AVGType avgType, int memSlot)
                    {
                        ComplexDBTg[] data = GetAVGData(avgType);

                        if (dispMode == TestResults.DisplayMode.Data)
                        {
                            return data.Length;
                        }
                        else if (dispMode == TestResults.DisplayMode.Memory)
                        {
                            return m_Mem2[memSlot].Length;
                        }

                        throw new NotSupportedException("DisplayMode " + dispMode.ToString() + " is not supported");
                    }

                    /// <summary>
                    /// Point count of the data array for avgType, or 0 when ArrayLength throws for
                    /// any reason, such as the array not existing yet.
                    /// </summary>
                    public int CountData(AVGType avgType)
                    {
                        try
                        {
                            return ArrayLength(TestResults.DisplayMode.Data, avgType, 0);
                        }
                        catch
                        {
                            return 0;
                        }
                    }

                    /// <summary>
                    /// Point count of memory slot memSlot, or 0 when the slot is null or outside
                    /// m_Mem2. For example, with two slots CountMem(5) returns 0.
                    /// </summary>
                    public int CountMem(int memSlot)
                    {

                        try
                        {
                            return ArrayLength(TestResults.DisplayMode.Memory, AVGType.DATA, memSlot);
                        }
                        catch
                        {
                            return 0;
                        }
                    }

                    /// <summary>
                    /// Setting Count allocates value default points and replaces all memory slots
                    /// with null entries, one per memory style but at least one. It also restarts
                    /// average, minimum and maximum for the new length. Stored memory is lost, so
                    /// Count must be set before copying to memory. Reading returns the length of
                    /// m_Meas, or 0 before it is set.
                    /// </summary>
                    public int Count
                    {
                        set
                        {
                            this.m_Meas = new ComplexDBTg[value];
                            for (int i = 0; i < value; i++)
                            {
                                this.m_Meas[i] = new ComplexDBTg();
                            }
                            SetupMemorySlots(Math.Max(1, this.mResults.StyleHandler.MemoryStyles.Count), false);
                            mAverageMeas = new ComplexDBTg[value];
                            mMinimumMeas = new ComplexDBTg[value];
                            mMaximumMeas = new ComplexDBTg[value];

                            for (int i = 0; i < value; i++)
                            {
                                mAverageMeas[i] = new ComplexDBTg(0.0d, 0.0d);
                                mMinimumMeas[i] = new ComplexDBTg(double.MaxValue, double.MaxValue);
                                mMaximumMeas[i] = new ComplexDBTg(double.MinValue, double.MinValue);
                            }
                        }
                        get
                        {
                            if (this.m_Meas != null)
                            {
                                return this.m_Meas.Length;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }

                    //Initialize the memory Array
                    public void InitMemoryArray(int memSlot, BaseSweepTest.MemoryInit initType)
                    {
                        // First aligns the slot count with the memory style count. Growing keeps
                        // existing slots and adds null ones. Shrinking drops the trailing slots
                        // and returns at once, without initializing memSlot or calling the buffer
                        // hook. For example, with three slots and two styles the third slot is
                        // dropped and nothing else happens.
                        if (m_Mem2 == null || m_Mem2.Length < mResults.StyleHandler.MemoryStyles.Count)
                        {
                            Array.Resize<ComplexDBTg[]>(ref m_Mem2, mResults.StyleHandler.MemoryStyles.Count);
                        }
                        else
                            if (m_Mem2.Length > mResults.StyleHandler.MemoryStyles.Count)
                            {
                                Array.Resize<ComplexDBTg[]>(ref m_Mem2, mResults.StyleHandler.MemoryStyles.Count);
                                return;
                            }

                        // A slot beyond the aligned count is ignored. A slot in range gets a new
                        // array with one entry per measured point, so m_Meas must already exist.
                        if (m_Mem2 != null && m_Mem2.Length > memSlot)
                        {
                            m_Mem2[memSlot] = new ComplexDBTg[this.m_Meas.Length];
                            if (initType == BaseSweepTest.MemoryInit.Measurement)
                            {
                                // The timestamp read and the refresh below use the active memory
                                // trace, whatever memSlot is. A missing timestamp counts as
                                // created now, giving a zero duration.
                                DateTime now = DateTime.Now;
                                DateTime dateTimeCreated = now;
                                if (((BodeCommon.TraceMemory.TraceStyleSettings)this.mResults.StyleHandler.ActiveMemoryTrace).DateTimeCreated.HasValue)
                                {
                                    dateTimeCreated = ((BodeCommon.TraceMemory.TraceStyleSettings)this.mResults.StyleHandler.ActiveMemoryTrace).DateTimeCreated.Value;
                                }
                                TimeSpan duration = now - dateTimeCreated;
                                // CopyTo copies the point references, so the memory slot holds the
                                // same ComplexDBTg objects that m_Meas holds at this moment.
                                this.m_Meas.CopyTo(m_Mem2[memSlot], 0);
                                // A DateTime tick is 100 ns, so 20,000,000 ticks is two seconds. A
                                // copy within two seconds of the stored timestamp keeps it, while
                                // a first copy or a later one stamps the trace with the current
                                // time.
                                if (duration.Ticks < 1 || duration.Ticks > 20000000) // 2 == 2 sec
                                {
                                    ((BodeCommon.TraceMemory.TraceStyleSettings)this.mResults.StyleHandler.ActiveMemoryTrace).DateTimeCreated = DateTime.Now;
                                }
                            }
                            else if (initType == BaseSweepTest.MemoryInit.Default)
                            {
                                for (int i = 0; i < this.m_Mem2[memSlot].Length; i++)
                                {
                                    this.m_Mem2[memSlot][i] = new ComplexDBTg(0.0d, 0.0d);
                                }
                            }
                            else if (initType == BaseSweepTest.MemoryInit.Null)
                            {//do nothing, to get null elements
                            }
                        }

                        // Reached on every path except the shrink, so derived buffers are reset to
                        // match the current slots.
                        InitMemoryOperArray(0.0d, true);
                    }

                    /// <summary>
                    /// Initializes slot number NumberOfMemorySlots() with null points. This only
                    /// adds a slot when the memory style count already exceeds the length of
                    /// m_Mem2, since InitMemoryArray first grows the array to that count.
                    /// </summary>
                    public virtual void AddMemorySlot()
                    {
                        InitMemoryArray(NumberOfMemorySlots(), BaseSweepTest.MemoryInit.Null);
                        return;
                    }

                    /// <summary>
                    /// With the style count already reduced, InitMemoryArray shrinks m_Mem2 and
                    /// returns. If the count has not dropped, the last existing slot is instead
                    /// reset to a new array of null points.
                    /// </summary>
                    public virtual void RemoveMemorySlot()
                    {
                        InitMemoryArray(NumberOfMemorySlots() - 1, BaseSweepTest.MemoryInit.Null);
                        return;
                    }

                    /// <summary>
                    /// Number of entries in m_Mem2, set or not, or 0 before any slots exist.
                    /// </summary>
                    public int NumberOfMemorySlots()
                    {
                        if (this.m_Mem2 != null)
                        {
                            return this.m_Mem2.Length;
                        }
                        else
                        {
                            return 0;
                        }
                    }

                    /// <summary>
                    /// Copies the current measurement into the active memory trace's slot. An
                    /// active memory trace is required, because its MemoryId is read without a null
                    /// check.
                    /// </summary>
                    public virtual void CopyToMemory()
                    {
                        InitMemoryArray(mResults.StyleHandler.ActiveMemoryTrace.MemoryId, BaseSweepTest.MemoryInit.Measurement);
                    }

                    /// <summary>
                    /// Judges the whole array by its last point: valid when that point's real or
                    /// imaginary part is not NaN, which after ResetData happens once a sweep writes
                    /// the final point. A null m_Meas gives false, while an empty array makes Last
                    /// throw InvalidOperationException.
                    /// </summary>
                    public bool IsDataArrayValid()
                    {
                        if (this.m_Meas == null)
                        {
                            return false;
                        }
                        return (
                            !double.IsNaN(this.m_Meas.Last().Real)
                            || !double.IsNaN(this.m_Meas.Last().Imag)
                            );
                    }

                    /// <summary>
                    /// True when the active memory trace's slot exists and OnlyDefaultValues(slot,
                    /// 3) is false. An active trace id outside m_Mem2 throws rather than returning
                    /// false.
                    /// </summary>
                    public bool IsMemoryValid()
                    {
                        return (
                            mResults.StyleHandler.ActiveMemoryTrace != null
                            && m_Mem2[mResults.StyleHandler.ActiveMemoryTrace.MemoryId] != null
                            && !OnlyDefaultValues(m_Mem2[mResults.StyleHandler.ActiveMemoryTrace.MemoryId],3));

                    }

                    /// <summary>
                    /// Nulls every slot up to the memory style count but keeps the array length.
                    /// NumberOfMemorySlots is unchanged, and memory reads return null until a slot
                    /// is filled again.
                    /// </summary>
                    public void DeleteMemory()
                    {
                        for (int j = 0; j < mResults.StyleHandler.MemoryStyles.Count; j++)
                        {
                            m_Mem2[j] = null;
                        }
                    }

                    /// <summary>
                    /// Seeds average, maximum and minimum from the current measurement, returning
                    /// false if any array is null or the lengths differ. The three arrays receive
                    /// the same point references as m_Meas, so they share those ComplexDBTg objects
                    /// until an element is replaced.
                    /// </summary>
                    public bool SetAVGToMeas()
                    {
                        if (this.m_Meas == null)
                        {
                            return false;
                        }

                        if (mAverageMeas == null || this.mMaximumMeas == null || this.mMinimumMeas == null)
                        {
                            return false;
                        }

                        if (this.m_Meas.Length.Equals(this.mAverageMeas.Length))
                        {
                            m_Meas.CopyTo(mAverageMeas, 0);
                            m_Meas.CopyTo(mMaximumMeas, 0);
                            m_Meas.CopyTo(mMinimumMeas, 0);
                        }

                        else
                        {
                            return false;
                        }

                        return true;
                    }

                    /// <summary>
                    /// Replaces m_Mem2 with nrOfSlots null entries, dropping all stored memory.
                    /// With initMemorySlots set and nrOfSlots above zero, each InitMemoryArray call
                    /// first resizes m_Mem2 to the memory style count. After the loop the slot
                    /// count therefore matches the number of memory styles, not nrOfSlots.
                    /// </summary>
                    public void SetupMemorySlots(int nrOfSlots, bool initMemorySlots)
                    {
                        //ALWAYS create everying maxmemorySlots!
                        //to prevent ugly work arounds...
                        this.m_Mem2 = new ComplexDBTg[nrOfSlots][];

                        for (int i = 0; i < nrOfSlots; i++)
                        {
                            if (initMemorySlots)
                            {
                                InitMemoryArray(i, BaseSweepTest.MemoryInit.Null);
                            }
                        }
                    }
                    #endregion
                }
                #endregion
            }
        }
        #endregion
    }
}
