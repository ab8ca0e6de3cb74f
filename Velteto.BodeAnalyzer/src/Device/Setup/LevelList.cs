using System;
using System.Collections.Generic;
using System.Linq;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    /// <summary>
    /// The points of a shaped output level.
    /// </summary>
    public class LevelList : List<Level>
    {
        public class LevelComparer : IComparer<Level>
        {
            public enum SortingFields
            {
                Frequency,
                Level,
                StepIndex
            }

            public enum SortAscDesc
            {
                Asc,
                Desc
            }

            private readonly SortingFields mField;
            private readonly SortAscDesc mAscDesc;

            public LevelComparer(SortingFields field, SortAscDesc ascDesc)
            {
                mField = field;
                mAscDesc = ascDesc;
            }

            public int Compare(Level x, Level y)
            {
                int result;
                switch (mField)
                {
                    case SortingFields.Level:
                        result = x.LeveldB.CompareTo(y.LeveldB);
                        break;
                    case SortingFields.StepIndex:
                        result = x.StepIndex.CompareTo(y.StepIndex);
                        break;
                    default:
                        result = x.Frequency.CompareTo(y.Frequency);
                        // points of one step keep their order
                        if (result == 0)
                            result = x.StepIndex.CompareTo(y.StepIndex);
                        break;
                }
                return (mAscDesc == SortAscDesc.Asc) ? result : -result;
            }
        }

        public void AddLevel(double freq, double leveldB, LevelSetup owner, long stepIndex)
        {
            Add(new Level(freq, leveldB, owner, stepIndex));
        }

        /// <summary>
        /// Adds a point given as formatted texts (as shown in the level grid). Unreadable texts are skipped.
        /// </summary>
        public bool AddLevel(string freq, string leveldB, LevelSetup owner, long stepIndex)
        {
            double? f = Level.GetFrequncy(freq);
            double? l = Level.GetLevel(leveldB);
            if (f == null || l == null)
                return false;
            Add(new Level(f.Value, l.Value, owner, stepIndex));
            return true;
        }

        /// <summary>
        /// All points at the given frequency.
        /// </summary>
        public Level[] FindLevel(double freq)
        {
            return FindAll(l => l.Frequency == freq).ToArray();
        }

        /// <summary>
        /// The texts of the level grid's columns: frequency, level (dB), calculated level (dBm).
        /// </summary>
        public string[] GetLevelStringRepresentation(int index)
        {
            Level l = this[index];
            return new string[]
            {
                Level.GetFormattedFrequncy(l.Frequency),
                Level.GetFormattedLevel(l.LeveldB),
                Level.GetFormattedCalcLevel(l.CalcLeveldBm)
            };
        }

        public long GetStepIndex(int index)
        {
            return this[index].StepIndex;
        }

        public void Sort(LevelComparer.SortingFields field, LevelComparer.SortAscDesc ascDesc)
        {
            // a stable sort, so points that compare equal keep their order
            List<Level> sorted = this.OrderBy(l => l, new LevelComparer(field, ascDesc)).ToList();
            Clear();
            AddRange(sorted);
        }
    }
}
