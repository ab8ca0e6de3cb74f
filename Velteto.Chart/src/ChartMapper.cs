// ChartMapper.cs gets informed when 
// - a signal shall be set visible or invisible
// - the views of dataAndMemory setting changes
// - RemoveSignal() gets called when checkbox of memory view gets disabled

using System;
using System.Collections.Generic;
using System.Linq;

namespace Velteto.Chart
{
    /// <summary>
    /// Keeps the chart's signal list, where each entry is identified by trace, type and id, and
    /// assigns each a subset number. Numbering depends on Settings.DiagramCount: with one diagram
    /// numbers run across both traces, with two each trace starts at 0.
    /// </summary>
    public class ChartMapper
    {
        /// <summary>
        /// These strings double as parts of DisplayMode names: PrepareSignals compares mode names
        /// with them, and MathModeId removes DATA_ID and MEMORY_ID from mode names.
        /// </summary>
        public const string MEMORY_ID = "Memory";
        public const string DATA_ID = "Data";
        public const string DATA_AND_MEMORY_ID = "DataAndMemory";
        public const string CALC_ID = "Calc";

        /// <summary>
        /// Kept ordered with trace 1 signals first, then trace 2, each group by ascending subset;
        /// Update and ReOrder restore this order.
        /// </summary>
        private List<ChartSignal> mSignals;
        private GChartPanel chartPanel;

        #region call backs and services

        public static string MathModeId(ChartConstantsEnums.DisplayMode dispMode, string praefix = "", string suffix = "")
        {
            return ChartMapper.MathModeId(dispMode.ToString(), praefix, suffix); // use the converted string version of DataDisplay mode
        } 

        public static string MathModeId(string dispMode, string praefix = "", string suffix = "")
        {
            // "Data" is removed first, then "Memory": "DataDivideByMemory" gives "DivideBy",
            // "DataAndMemory" gives "And", and plain "Data" gives an empty string.
            return praefix + dispMode.Replace(ChartMapper.DATA_ID,"").Replace(ChartMapper.MEMORY_ID, "") + suffix;
        }

        public static string DataId(int traceNumber, string praefix = "", string suffix = "")
        {
            // Trace 2 gives "Data 2" when no prefix or suffix is passed.
            return praefix + "Data " + traceNumber + suffix;
        }

        public static string MemoryId(int memID, int traceNumber, string praefix = "", string suffix = "")
        {
            // memID 2 on trace 1 gives "Memory2 1"; there is no space between the word and memID.
            return praefix + ChartMapper.MEMORY_ID + memID + " " + traceNumber + suffix;
        }

        public static string CalcId(ChartConstantsEnums.DisplayMode dispMode, int traceNumber, string praefix = "", string suffix = "")
        {
            // DataMinusMemory on trace 2 gives "CalcMinus 2".
            return praefix + ChartMapper.CALC_ID + MathModeId(dispMode, "", "") + " " + traceNumber + suffix;
        }


        /// <summary>
        /// Last diagram count the subset numbering was built for; Update and ReOrder compare it
        /// with the live setting and renumber through ChangeChartNumber when they differ.
        /// </summary>
        private ChartConstantsEnums.DiagramCount diagramCount = ChartConstantsEnums.DiagramCount.One;

        #endregion

        #region constructor and properties

        public ChartMapper(GChartPanel chartPanel)
        {
            this.mSignals = new List<ChartSignal>();
            this.chartPanel = chartPanel;
        }

        public List<ChartSignal> Signals
        {
            // Returns the internal list itself, so changes made by callers alter the mapper's
            // state.
            get { return mSignals; }
        }

        #endregion
        /// <summary>
        /// returns the signals that need to be redrawn
        /// in order to update the chart based on the updated baseSweepIndex
        /// </summary>
        /// <param name="baseSweepIndex"></param>
        /// <returns></returns>
        public List<ChartSignal> GetSignalsOfChart(short baseSweepIndex)
        {
        List<ChartSignal> signalsToRedraw;

        // in 1 chart combined mode all signals need to be redrawn
          if (diagramCount == ChartConstantsEnums.DiagramCount.One)
        { // mode combined
          // Returns the internal list, not a copy.
          return mSignals;
         }
         else if (diagramCount == ChartConstantsEnums.DiagramCount.Two)    
         {
           signalsToRedraw = new List<ChartSignal>();
           // With two diagrams, base sweep index 0 selects trace 1 and index 1 selects trace 2.
           signalsToRedraw = mSignals.FindAll(t1 => t1.TraceNumber == (int)(baseSweepIndex + 1));
           return signalsToRedraw;
         }

         // Reached when the cached count is None.
         return new List<ChartSignal>();  // else: do nothing!
        }

        public void GetSignal(int traceNumber, ChartConstantsEnums.SignalType type, string id, out short baseSweepIndex, out short subset)
        {
            CheckTrace(traceNumber);
            // ReOrder renumbers before the lookup, so the subset returned reflects the compacted
            // numbering.
            ReOrder();

            baseSweepIndex = GetBaseSweepIndex((int)traceNumber);

            subset = -1; // default

            for (short i = 0; i < mSignals.Count; i++)
            {
                if (mSignals[i].ID == id && mSignals[i].Type == type && mSignals[i].TraceNumber == traceNumber)
                {
                    subset = mSignals[i].Subset;
                    return;
                }
            }

            // Not found: both outputs end as -1, since subset keeps its default.
            baseSweepIndex = -1;
        }

        public void PrepareSignals(int traceNumber, bool traceIsEnabled, ChartConstantsEnums.DisplayMode dispMode)
        {
            string mode = dispMode.ToString();
            // Clears every signal of this trace first, so the calls below rebuild it from scratch;
            // when traceIsEnabled is false nothing is added back.
            this.RemoveSignal(traceNumber);

            // These equality checks ignore case, unlike the Contains check below.
            if (mode.Equals(ChartMapper.DATA_ID, StringComparison.CurrentCultureIgnoreCase) || mode.Equals(ChartMapper.DATA_AND_MEMORY_ID, StringComparison.CurrentCultureIgnoreCase))
            {
                AddSignal(traceNumber, ChartConstantsEnums.SignalType.Data, DataId(traceNumber), traceIsEnabled);
            }

            // Case-sensitive; true for every DisplayMode except Data.
            if (mode.Contains(MEMORY_ID))
            {
                if (mode.Equals(ChartMapper.DATA_AND_MEMORY_ID, StringComparison.CurrentCultureIgnoreCase) || mode.Equals(ChartMapper.MEMORY_ID, StringComparison.CurrentCultureIgnoreCase))
                {
                    // One memory signal per memory style, with ids Memory1 to MemoryN; a count of
                    // 0 adds none.
                    int memories = chartPanel.GetTraceSettings(traceNumber).StyleHandler.MemoryStyles.Count;
                    for (int i = 1; i < memories + 1; i++)
                    {
                        AddSignal(traceNumber, ChartConstantsEnums.SignalType.Memory, MemoryId(i, traceNumber), traceIsEnabled);
                    }
                }
                else
                {
                    // Arithmetic modes get a single Calc signal, such as "CalcPlus 1" for
                    // DataPlusMemory on trace 1.
                    AddSignal(traceNumber, ChartConstantsEnums.SignalType.Calc, CalcId(dispMode, traceNumber), traceIsEnabled);
                }
            }
        }

        public void GetSignals(int baseSweepIndex, out short[] subsets)
        {
            List<ChartSignal> targetSubsets = new List<ChartSignal>();

            // In a combined chart with both traces, index 0 returns every subset and any other
            // index returns none.
            if (chartPanel.Settings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Both &&
                chartPanel.Settings.DiagramCount == 1)
            {
                if (baseSweepIndex == (int)ChartConstantsEnums.ChartAxis.X)
                {
                    targetSubsets = mSignals;
                }
            }
            else if (chartPanel.Settings.SelectedTraces != ChartConstantsEnums.SelectedTraces.None)
            {
                // Otherwise index 0 maps to trace 1 and index 1 to trace 2; with no traces
                // selected the array is empty.
                targetSubsets = mSignals.FindAll(t1 => t1.TraceNumber == (int)(baseSweepIndex + 1));
            }

            subsets = GetSubsetsArrayFromList(targetSubsets);
        }

        public void GetSignalsOfTrace(int traceNumber, out short[] subsets)
        {
            List<ChartSignal> targetSubsets = new List<ChartSignal>();

            if (chartPanel.Settings.SelectedTraces != ChartConstantsEnums.SelectedTraces.None)
            {
                targetSubsets = mSignals.FindAll(t1 => t1.TraceNumber == traceNumber);
            }

            subsets = GetSubsetsArrayFromList(targetSubsets);
        }

        public void GetSignals(int traceNumber, out short baseSweepIndex, out short workingAxis, out short[] subsets)
        {
            baseSweepIndex = GetBaseSweepIndex(traceNumber);
            workingAxis = GetWorkingAxis(traceNumber);

            // Unlike the overloads above, this filter ignores SelectedTraces.
            List<ChartSignal> targetSubsets = mSignals.FindAll(t1 => t1.TraceNumber == traceNumber);

            subsets = GetSubsetsArrayFromList(targetSubsets);
        }

        public short GetZeroBasedSignal(int traceNumber, short subset)
        {
            // in case of 2 charts, the 2nd chart
            // operates with the actual subset number
            if (traceNumber == (int)ChartConstantsEnums.ChartAxis.RY)
            {
                List<ChartSignal> targetSubsets = mSignals.FindAll(t1 => t1.TraceNumber == traceNumber);
                List<short> subsetNumbers = new List<short>();

                for (int i = 0; i < targetSubsets.Count; i++)
                {
                    if (targetSubsets[i].TraceNumber == traceNumber)
                    {
                        subsetNumbers.Add(targetSubsets[i].Subset);
                    }
                }

                if (subsetNumbers.FindIndex(s => s.Equals(subset)) >= 0)
                {
                    return (short)(subset - subsetNumbers.Min());
                }
                else
                {
                    // A subset not owned by trace 2 maps to 0.
                    return 0; // if there is no something wrong -> gets the first index of 2nd chart           
                }
            }
            else
            {
                // in case of 1 chart: return the subset numbers of all signals
                return subset;
            }
        }

        /// <summary>
        /// making it public and moving it out of GetSignals() 
        /// so it can be used also by ChartImplementation
        /// </summary>
        /// <param name="traceNumber"></param>
        /// <returns></returns>
        public short GetBaseSweepIndex(int traceNumber)
        {
            short baseSweepIndex = -1;

            // Combined view: both traces share base sweep index 0 and are told apart by working
            // axis. Otherwise trace 1 gives 0 and any other number gives 1.
            if (chartPanel.Settings.DiagramCount == (int)ChartConstantsEnums.DiagramCount.One && chartPanel.Settings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Both)
            {
                baseSweepIndex = (int)ChartConstantsEnums.ChartAxis.X; // If Combined chart -> y value distribution over 2 axis
            }
            else if (traceNumber == 1)
            {
                baseSweepIndex = (int)ChartConstantsEnums.ChartAxis.X;  // Trace X = Trace 1
            }
            else
            {
                baseSweepIndex = (int)ChartConstantsEnums.ChartAxis.Y; // Trace Y = Trace 2
            }
            return baseSweepIndex;
        }

        public void GetSignals(short baseSweepIndex, ChartConstantsEnums.SignalType[] types, out short[] workingAxis, out short[] subsets)
        {
            if (types == null)
            {
                // Null types are rejected; an empty array just yields empty outputs.
                throw new ArgumentException();
            }

            List<ChartSignal> selectedSignals = new List<ChartSignal>();
            for (int i = 0; i < mSignals.Count; i++)
            {
                for (int j = 0; j < types.Length;j++ )
                    if (mSignals[i].Type == types[j] && GetBaseSweepIndex((int)mSignals[i].TraceNumber) == baseSweepIndex)
                    {
                        selectedSignals.Add(mSignals[i]);
                    }
            }

            subsets = new short[selectedSignals.Count];
            workingAxis = new short[selectedSignals.Count];
            for (int i = 0; i < selectedSignals.Count; i++)
            {
                subsets[i] = selectedSignals[i].Subset;
                // Both output arrays are parallel: entry i describes the same signal.
                workingAxis[i] = this.GetWorkingAxis(selectedSignals[i].TraceNumber);
            }
        }

        public void GetSignals(int traceNumber, ChartConstantsEnums.SignalType type, out short baseSweepIndex, out short workingAxis, out short[] subsets)
        {
            // Wraps the single type in an array and delegates to the per-trace overload.
            ChartConstantsEnums.SignalType[] types = new ChartConstantsEnums.SignalType[1];
            types[0] = type;
            this.GetSignals(traceNumber, types, out baseSweepIndex, out workingAxis, out subsets);
        }

        public void GetSignals(int traceNumber, ChartConstantsEnums.SignalType[] types, out short baseSweepIndex, out short workingAxis, out short[] subsets)
        {
            if (types == null)
            {
                throw new ArgumentException();
            }

            baseSweepIndex = GetBaseSweepIndex(traceNumber);
            workingAxis = GetWorkingAxis(traceNumber);

            // Subsets come out in list order, which Update keeps ascending within a trace.
            List<ChartSignal> selectedSignals = this.mSignals.FindAll(t1 => t1.TraceNumber == traceNumber);
            List<short> subsetNumbers = new List<short>();

            for (int i = 0; i < selectedSignals.Count; i++)
            {
                for (int j = 0; j < types.Length; j++)
                    if (selectedSignals[i].Type == types[j])
                    {
                        subsetNumbers.Add(selectedSignals[i].Subset);
                    }
            }

            subsets = new short[subsetNumbers.Count];

            for (int i = 0; i < subsetNumbers.Count; i++)
            {
                subsets[i] = subsetNumbers[i];
            }

        }

        /// <summary>
        /// add a signal
        /// </summary>
        /// <param name="traceNumber"></param>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<ChartSignal> AddSignal(int traceNumber, ChartConstantsEnums.SignalType type, string id)
        {
            // Throws ArgumentException for traces other than 1 and 2.
            CheckTrace(traceNumber);

            // A signal with the same trace, type and id is not added twice, but Update still runs.
            short index = FindItem(traceNumber, type, id);
            if (index == -1)
            {
                //gets the lowest free subset number for signals of this trace
                short subsetToAdd = GetNewSubsetNumber(traceNumber, type, id);

                // adds the signal
                ChartSignal signal = new ChartSignal(traceNumber, subsetToAdd, type, id);
                mSignals.Add(signal);
            }

            // Re-sorts the list and, if the diagram count changed, renumbers every signal.
            Update();

            return mSignals;
        }

        public List<ChartSignal> AddSignal(int traceNumber, ChartConstantsEnums.SignalType type, string id, bool traceIsEnabled)
        {
            // False removes the signal instead, so this call both shows and hides signals.
            if (traceIsEnabled == true)
            {
                AddSignal(traceNumber, type, id);
            }
            else
            {
                RemoveSignal(traceNumber, type, id);
            }

            return mSignals;
        }

        public short RemoveSignal(int traceNumber, ChartConstantsEnums.SignalType type, string id)
        {
            CheckTrace(traceNumber);
            short subsetToRemove = -1;
            // Returns the freed subset or -1 if absent; ReOrder then renumbers the rest, so other
            // signals' subsets can move down.
            short index = FindItem(traceNumber, type, id);

            if (index >= 0)
            {
                subsetToRemove = mSignals[index].Subset;
                mSignals.RemoveAt(index);
            }

            ReOrder();

            return subsetToRemove;
        }

        public void RemoveSignal(int traceNumberToRemove)
        {
            CheckTrace(traceNumberToRemove);

            int traceNumberToKeep;
            // Any trace other than 1 keeps trace 1.
            if (traceNumberToRemove == 1)
            {
                traceNumberToKeep = 2;
            }
            else
            {
                traceNumberToKeep = 1;
            }

            // Kept signals are re-added in subset order via AddSignal, which compacts their
            // numbers: trace 2 holding 2 and 3 in one diagram becomes 0 and 1.
            List<ChartSignal> tempList = mSignals.FindAll(t1 => t1.TraceNumber == traceNumberToKeep);
            tempList.Sort(delegate(ChartSignal s1, ChartSignal s2) { return s1.Subset.CompareTo(s2.Subset); });

            mSignals.Clear();

            tempList.ForEach(delegate(ChartSignal s) { AddSignal(s.TraceNumber, s.Type, s.ID); });
        }

        public void Update() // reformat subset numbers when number of axis changes
        {
            // Only this branch renumbers; the rest merely sorts.
            if (chartPanel.Settings.DiagramCount != (int)diagramCount)
            {
                ChangeChartNumber();
            }

            List<ChartSignal> tempListTrace1 = mSignals.FindAll(t1 => t1.TraceNumber == 1);
            List<ChartSignal> tempListTrace2 = mSignals.FindAll(t2 => t2.TraceNumber == 2);

            tempListTrace1.Sort(delegate(ChartSignal s1, ChartSignal s2) { return s1.Subset.CompareTo(s2.Subset); });
            tempListTrace2.Sort(delegate(ChartSignal s1, ChartSignal s2) { return s1.Subset.CompareTo(s2.Subset); });

            mSignals.Clear();

            // Restores the invariant order: trace 1 by subset, then trace 2 by subset.
            mSignals.AddRange(tempListTrace1);
            mSignals.AddRange(tempListTrace2);
        }

        private void ReOrder()
        {
            // Unlike Update, the re-adding below assigns fresh compact subset numbers.
            if (chartPanel.Settings.DiagramCount != (int)diagramCount)
            {
                ChangeChartNumber();
            }

            List<ChartSignal> tempListTrace1 = mSignals.FindAll(t1 => t1.TraceNumber == 1);
            List<ChartSignal> tempListTrace2 = mSignals.FindAll(t2 => t2.TraceNumber == 2);

            tempListTrace1.Sort(delegate(ChartSignal s1, ChartSignal s2) { return s1.Subset.CompareTo(s2.Subset); });
            tempListTrace2.Sort(delegate(ChartSignal s1, ChartSignal s2) { return s1.Subset.CompareTo(s2.Subset); });


            mSignals.Clear();
            // Each AddSignal also calls Update, which re-sorts after every insertion.
            tempListTrace1.ForEach(delegate(ChartSignal s) { AddSignal(s.TraceNumber, s.Type, s.ID); });
            tempListTrace2.ForEach(delegate(ChartSignal s) { AddSignal(s.TraceNumber, s.Type, s.ID); });

        }

        public int GetTraceNumber(short subsetNumber)
        {
            // Returns the first signal in list order with this subset; in two-diagram mode both
            // traces can share a number, and trace 1 comes first. Unknown subsets give -1.
            for (short i = 0; i < mSignals.Count; i++)
            {
                if (mSignals[i].Subset == subsetNumber)
                {
                    return mSignals[i].TraceNumber;
                }
            }

            return -1;
        }

        public void ChangeChartNumber()
        {
            if (chartPanel.Settings.DiagramCount != (int)diagramCount)
            {
                // Stored before re-adding because each AddSignal calls Update, which calls back
                // here while the counts differ; setting it first ends that recursion.
                diagramCount = (ChartConstantsEnums.DiagramCount)chartPanel.Settings.DiagramCount;

                // Switching from two diagrams to one turns trace 1's 0,1 and trace 2's 0,1 into
                // 0,1 and 2,3; switching back restarts each trace at 0.
                List<ChartSignal> tempListTrace1 = mSignals.FindAll(t1 => t1.TraceNumber == 1);
                List<ChartSignal> tempListTrace2 = mSignals.FindAll(t2 => t2.TraceNumber == 2);

                tempListTrace1.Sort(delegate(ChartSignal s1, ChartSignal s2) { return s1.Subset.CompareTo(s2.Subset); });
                tempListTrace2.Sort(delegate(ChartSignal s1, ChartSignal s2) { return s1.Subset.CompareTo(s2.Subset); });


                mSignals.Clear();
                for (short i = 0; i < tempListTrace1.Count; i++)
                {
                    AddSignal(tempListTrace1[i].TraceNumber, tempListTrace1[i].Type, tempListTrace1[i].ID);
                }

                for (short i = 0; i < tempListTrace2.Count; i++)
                {
                    AddSignal(tempListTrace2[i].TraceNumber, tempListTrace2[i].Type, tempListTrace2[i].ID);
                }
            }
        }

        public short NumberOfWorkingAxis(int baseSweepIndex)
        {
            // Two axes only when one diagram shows both traces, the index is X (0) and trace 1 is
            // neither Polar nor Smith; GetWorkingAxis then puts trace 2 on Y.
            if ((chartPanel.Settings.DiagramCount == (int)ChartConstantsEnums.DiagramCount.One) &&
                (chartPanel.Settings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Both) &&
                (baseSweepIndex == (int)ChartConstantsEnums.ChartAxis.X) &&
                !IsFirstChartPolarOrSmith())
            {
                return 2;
            }
            else
            {
                return 1;  // !! If only 1 chart or chart format = polar/smith this axis is 1 !!
            }
        }
        /// <summary>
        /// returns the working axis 
        /// 
        /// if chart format is polar/smith this axis is always 1
        /// </summary>
        /// <param name="traceNumber">number of the trace in question</param>
        /// <returns></returns>
        private short GetWorkingAxis(int traceNumber)
        {
            // Trace 2 is tested by comparing it with RY (2); every other case, including polar or
            // Smith charts, uses axis X (0).
            if ((chartPanel.Settings.DiagramCount == (int)ChartConstantsEnums.DiagramCount.One) &&
                (chartPanel.Settings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Both) &&
                (traceNumber == (int)ChartConstantsEnums.ChartAxis.RY) &&
                !IsFirstChartPolarOrSmith())
            { 
                return (int)ChartConstantsEnums.ChartAxis.Y; // makes no sense when chart is polar/smith
            }
            else
            {
                return (int)ChartConstantsEnums.ChartAxis.X;
            }
        }

        /// <summary>
        /// Passing a short selects this overload, so trace numbers must be passed as int. A subset
        /// with no signal gives trace -1, which falls to axis X.
        /// </summary>
        public short GetWorkingAxis(short subset)
        {
            int traceNumber = GetTraceNumber(subset);
            return GetWorkingAxis((int)traceNumber);
        }

        private bool IsFirstChartPolarOrSmith()
        {
            SweepTraceSettings traceSettings = chartPanel.GetTraceSettings(1);

            // Missing settings for trace 1 count as not polar.
            if (traceSettings == null)
            {
                return false;
            }

            if ((traceSettings.Format == ChartConstantsEnums.FormatMode.Polar) ||
                (traceSettings.Format == ChartConstantsEnums.FormatMode.Smith))
            {
                return true;
            }

            return false;
        }


        public void PrintSignals()
        {
            mSignals.ForEach(delegate(ChartSignal s) { });
        }

        public void PrintSignals(List<ChartSignal> signals)
        {
            signals.ForEach(delegate(ChartSignal s) { });
        }

        #region private help methods

        private void CheckTrace(int trace)
        {
            // Traces are numbered 1 and 2 only, the same range ChartSignal's constructor enforces.
            if (trace < 1 || trace > 2)
            {
                throw new ArgumentException("Only Trace 1 or Trace 2 possible");
            }
        }

        /// <summary>
        /// Returns the list index as a short, or -1 when trace, type and id don't all match.
        /// </summary>
        private short FindItem(int traceNumber, ChartConstantsEnums.SignalType type, string id)
        {
            for (short i = 0; i < mSignals.Count; i++)
            {
                if (mSignals[i].ID == id &&
                    mSignals[i].Type == type &&
                    mSignals[i].TraceNumber == traceNumber)
                {
                    return i;
                }
            }
    
            return -1; // means nothing gound
        }

        private short GetNewSubsetNumber(int traceNumber, ChartConstantsEnums.SignalType type, string id)
        {
            List<ChartSignal> signalsOfNeededTrace;

            // One diagram numbers across all signals; two diagrams number each trace on its own.
            if (chartPanel.Settings.DiagramCount == (int)ChartConstantsEnums.DiagramCount.One)
            {
                signalsOfNeededTrace = mSignals;
            }
            else
            {
                signalsOfNeededTrace = mSignals.FindAll(t1 => t1.TraceNumber == traceNumber);
            }

            // In one-diagram mode this sorts mSignals itself in place; the Update that follows
            // restores trace-then-subset order.
            signalsOfNeededTrace.Sort((s1, s2) => s1.Subset.CompareTo(s2.Subset));

            if (signalsOfNeededTrace.Count == 0)  // list is empty -> initialize with subset number 0
            {
                return 0;
            }

            // when there are signals -> get lowest absent subset number
            short i;
            for (i = 0; i < signalsOfNeededTrace.Count; i++)
            {
                // Fills the first gap between neighbours: subsets 0, 1, 3 give 2. A gap below the
                // lowest subset is not filled, so 2, 3 give 4.
                if (signalsOfNeededTrace.Count > 1 && i > 0 && signalsOfNeededTrace[i].Subset > signalsOfNeededTrace[i - 1].Subset + 1) // there is a hole between subsets  
                {
                    return Convert.ToInt16(signalsOfNeededTrace[i - 1].Subset + 1); //set the subset to the number of the hole
                }   
            } // else if there is no hole -> get the highest subset number + 1

            // No gap: highest subset plus one, so 0, 1, 2 give 3.
            return Convert.ToInt16(signalsOfNeededTrace[signalsOfNeededTrace.Count - 1].Subset + 1);
        }

        private short[] GetSubsetsArrayFromList(List<ChartSignal> subsetsList)
        {
            // Copies subsets in list order; an empty list gives an empty array.
            short[] subsetsArray = new short[subsetsList.Count];

            for (int i = 0; i < subsetsList.Count; i++)
            {
                subsetsArray[i] = subsetsList[i].Subset;
            }
    
            return subsetsArray;
        }

        #endregion

    }
}
