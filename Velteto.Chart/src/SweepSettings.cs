/*
 * Holds the sweep a chart panel shows and copies another instance's values only when they differ,
 * so the result of Update tells the caller whether anything changed. Equals compares every value,
 * including the frequency list element by element, with a null list counted as empty. GetHashCode
 * mixes only fields that Equals also checks, so equal settings always hash alike.
 */
using System;
using System.Linq;

namespace Velteto.Chart
{
    /// <summary>
    /// The sweep a panel shows: frequencies, sweep mode, selected traces and diagram count.
    /// </summary>
    public class SweepSettings
    {
        private readonly GChartPanel chartPanel;

        /// <summary>Selected traces; written by the measurement forms, read by the chart updater.</summary>
        public ChartConstantsEnums.SelectedTraces selectedTraces = ChartConstantsEnums.SelectedTraces.None;

        public SweepSettings(GChartPanel chartPanel)
        {
            this.chartPanel = chartPanel;
            SweepMode = ChartConstantsEnums.SweepModeLinLog.Logarithmic;
            StartFrequency = 10;
            StopFrequency = 1e6;
            FrequencyCount = 0;
            // Starts as an empty array rather than null, matching what Update stores when the
            // other instance's list is null.
            Frequencies = new double[0];
            DiagramCount = 1;
            ReferenceResistance = 50;
        }

        public ChartConstantsEnums.SweepModeLinLog SweepMode { get; set; }
        public double StartFrequency { get; set; }
        public double StopFrequency { get; set; }
        public int FrequencyCount { get; set; }
        public double[] Frequencies { get; set; }
        public int DiagramCount { get; set; }
        public double ReferenceResistance { get; set; }

        public ChartConstantsEnums.SelectedTraces SelectedTraces
        {
            get { return selectedTraces; }
            set { selectedTraces = value; }
        }

        /// <summary>True if the 1-based trace is among the selected traces.</summary>
        public bool TraceIsSelected(int traceNumber)
        {
            // Only trace numbers 1 and 2 can ever match; None and any other value give false, e.g.
            // Trace2 with traceNumber 1 returns false.
            switch (selectedTraces)
            {
                case ChartConstantsEnums.SelectedTraces.Both:
                    return traceNumber == 1 || traceNumber == 2;
                case ChartConstantsEnums.SelectedTraces.Trace1:
                    return traceNumber == 1;
                case ChartConstantsEnums.SelectedTraces.Trace2:
                    return traceNumber == 2;
                default:
                    return false;
            }
        }

        /// <summary>Takes over the values of other; true if any value changed.</summary>
        public bool Update(SweepSettings other)
        {
            // Equals checks every field that is copied below, so an unchanged copy returns false
            // without writing anything; a null other also returns false.
            if (other == null || Equals(other))
                return false;
            SweepMode = other.SweepMode;
            StartFrequency = other.StartFrequency;
            StopFrequency = other.StopFrequency;
            FrequencyCount = other.FrequencyCount;
            // The clone keeps later edits to the other instance's array from changing this list; a
            // null array becomes empty, which Equals already treats as equal to null.
            Frequencies = other.Frequencies == null ? new double[0] : (double[])other.Frequencies.Clone();
            DiagramCount = other.DiagramCount;
            ReferenceResistance = other.ReferenceResistance;
            selectedTraces = other.selectedTraces;
            return true;
        }

        public override bool Equals(object obj)
        {
            var other = obj as SweepSettings;
            if (other == null)
                return false;
            // SequenceEqual compares in order, so {1, 2} and {2, 1} differ, while a null and an
            // empty frequency list count as equal.
            return SweepMode == other.SweepMode && StartFrequency == other.StartFrequency && StopFrequency == other.StopFrequency
                && FrequencyCount == other.FrequencyCount && DiagramCount == other.DiagramCount && ReferenceResistance == other.ReferenceResistance
                && selectedTraces == other.selectedTraces
                && (Frequencies ?? new double[0]).SequenceEqual(other.Frequencies ?? new double[0]);
        }

        public override int GetHashCode()
        {
            // The XOR uses only the two frequencies and the count, all of which Equals compares;
            // two settings that differ only in mode, traces or list contents can therefore share a
            // hash.
            return StartFrequency.GetHashCode() ^ StopFrequency.GetHashCode() ^ FrequencyCount;
        }
    }
}
