using System;
using System.Linq;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    /// <summary>
    /// Sweep results indexed by point, with optional display mode, average type and memory slot.
    /// </summary>
    public interface IMeasurementCollection
    {
        /// <summary>
        /// memorySlot selects a stored copy made by CopyToMemory; slots run from 0 to 8.
        /// </summary>
        ComplexDBTg this[int index, Automation.AVGType avgType, BaseSweepTest.TestResults.DisplayMode measMode, int memorySlot] { get; set; }
        ComplexDBTg[] GetRawDataMemory(int memorySlot);

        /// <summary>
        /// Returns the results which are available at the moement for the given array of the average type. This is normally the 
        /// raw data if the array is not yet ready with averaging or the average data.
        /// </summary>
        /// <param name="avgType"></param>
        /// <returns></returns>
        ComplexDBTg[] GetRawData(Automation.AVGType avgType);

        /// <summary>
        /// Returns the data which are available as result for the requested tyoe independent from the state of the averaging
        /// array. This means that it returns the averaging result or the normal measurement result but not a mix of both.
        /// </summary>
        /// <param name="avgType">the requested data type (only needed to now which gain/impedance mode array to be requested)</param>
        /// <returns>the requested data</returns>
        ComplexDBTg[] GetRawDataFallback(Automation.AVGType avgType);

        /// <summary>
        /// Overloads that leave out avgType or measMode fall back to the current ReadMode and
        /// averaging.
        /// </summary>
        ComplexDBTg this[int index, BaseSweepTest.TestResults.DisplayMode measMode, int memorySlot] { get; set; }
        ComplexDBTg this[int index, int memorySlot] { get; set; }
        ComplexDBTg this[int index, BaseSweepTest.TestResults.DisplayMode measMode, Automation.AVGType avgType] { get; set; }
        ComplexDBTg this[int index, Automation.AVGType avgType] { get; set; }
        bool UseAverage { get; set; }
        Automation.AVGType[] UsedAverageType { get; set; }
        bool[] UseAverageTypes { get; set; }
        /// <summary>
        /// Returns true once average data has been copied into the measurement array.
        /// </summary>
        bool SetAVGToMeas();
        void ResetData();
        /// <summary>
        /// Setting Count resizes the arrays, and ResetData clears them.
        /// </summary>
        int Count { get; set; }
        /// <summary>
        /// inits the memory array with initType which can take on different values. This Array is used for future operation like for copy actual to memory
        /// </summary>
        /// <param name="memSlot">the memory slot to be initialized (0-8)</param>
        /// <param name="initType">the init type which means intensionally different values of the memory for better subtract operation visualization</param>
        void InitMemoryArray(int memSlot, BaseSweepTest.MemoryInit initType);
        /// <summary>
        /// Add and Remove change the slot count reported by NumberOfMemorySlots; SetupMemorySlots
        /// sets it in one call.
        /// </summary>
        void AddMemorySlot();
        void RemoveMemorySlot();
        int NumberOfMemorySlots();
        /// <summary>
        /// Fills the memory arrays from the current data, which IsDataArrayValid should confirm
        /// first.
        /// </summary>
        void CopyToMemory();
        bool IsDataArrayValid();
        bool IsMemoryValid();
        void DeleteMemory();

        void SetupMemorySlots(int nrOfSlots, bool initMemorySlots);
        BaseSweepTest.TestResults.TraceResults.ReadOutMode ReadMode { get; set; }
        UnwrappedPhaseCalculator UnwrappedPhaseCalc { get; }
        /// <summary>
        /// Group delay between two points, worked from the phase difference over the frequency
        /// difference.
        /// </summary>
        double CalculateTg(ComplexDBTg val1, ComplexDBTg val2, double freq1, double freq2);
        /// <summary>
        /// Index and frequency bounds limit phase unwrapping; the Use flags choose which of the two
        /// applies.
        /// </summary>
        int UnwrappedPhaseStartIndex { get; set; }
        int UnwrappedPhaseStopIndex { get; set; }
        bool UseUnwrappedPhaseStartIndex { get; set; }
        bool UseUnwrappedPhaseStopIndex { get; set; }
        double UnwrappedPhaseStartFrequency { get; set; }
        double UnwrappedPhaseStopFrequency { get; set; }

        #region COM related properties
        /// <summary>
        /// The read-only list of formats supported by this test (e.g. ddb, dbm, power)
        /// </summary>
        BaseTest.FormatMode[] FormatList { get; }

        /// <summary>
        /// indirect use of the interface to same instruction as we only want to expose some functions of the reference object
        /// </summary>
        BaseSweepTest.TestResults.TraceResults ResultReference { get; }
        /// <summary>
        /// see above
        /// </summary>
        BaseSweepTest.BaseSweepTestSettings SettingsReference { get; }
        #endregion

        /// <summary>
        /// The unit string depends on both the display mode and the format mode.
        /// </summary>
        string GetUnit(BaseSweepTest.TestResults.DisplayMode displayMode, BaseTest.FormatMode formatMode);
    }
}
