using System;

namespace Velteto.Chart
{
    /// <summary>
    /// Holds all information to identify a Signal(Data/Memory/Calc) in a chart
    /// </summary>
    public class ChartSignal
    {
        private ChartConstantsEnums.SignalType type;
        private string id;
        private int traceNumber;
        private short subset;

        /// <summary>
        /// Only traces 1 and 2 are accepted, with the same check as ChartMapper.CheckTrace.
        /// </summary>
        public ChartSignal(int traceNumber, short subset, ChartConstantsEnums.SignalType type, string id)
        {
            if (traceNumber < 1 || traceNumber > 2)
            {
                throw new ArgumentException("Only Trace 1 or Trace 2 possible");
            }

            this.traceNumber = traceNumber;
            this.subset = subset;
            this.id = id;
            this.type = type;
        }

        public int TraceNumber
        {
            get { return traceNumber; }
        }

        public short Subset
        {
            get { return subset; }
            // Subset is the only field that can change after construction.
            set { subset = value; }
        }

        public string ID
        {
            get { return id; }
        }

        public ChartConstantsEnums.SignalType Type
        {
            get { return type; }
        }

        /// <summary>True for the signals of stored memories.</summary>
        public bool IsMemSignal
        {
            get { return Type == ChartConstantsEnums.SignalType.Memory; }
        }

        /// <summary>
        /// checks if to ChartSignals are equal
        /// </summary>
        /// <param name="chartSignal">ChartSignal to compare with</param>
        /// <returns>true/false for yes/no</returns>
        public bool Equals(ChartSignal chartSignal)
        {
            // Also compares subset, so the same signal with a renumbered subset counts as unequal.
            if (id == chartSignal.id &&
                subset.Equals(chartSignal.subset) &&
                traceNumber.Equals(chartSignal.traceNumber) &&
                type.Equals(chartSignal.type))
            {
                return true;
            }

            return false;
        }
    }
}
