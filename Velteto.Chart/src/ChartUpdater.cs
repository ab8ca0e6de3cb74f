/*
 * Collects chart refresh requests and turns them into UpdateRequired events, either at once or
 * batched on a System.Threading.Timer. Callers name traces, which are mapped to chart slots 0 or
 * 1. Unforced requests only set flags in requestFor, and each timer tick gathers the set flags,
 * clears them and raises one event listing those charts. Timer ticks raise the event on a
 * thread-pool thread and forced requests raise it on the caller's thread, in both cases while sync
 * is held. StopListening parks the timer, and a later request restarts it when AutoRestart is on.
 */
using System;
using System.Threading;
using System.Linq;

namespace Velteto.Chart
{
    public class ChartUpdaterEventArgs : EventArgs
    {
        public ChartUpdaterEventArgs(int[] chartIds)
        {
            ChartIds = chartIds;
        }

        public int[] ChartIds { get; set; }
    }

    public class ChartUpdater
    {
        private object sync;

        private GChartPanel Panel { get; set; }
        private int TimerInterval { get; set; }
        private Timer timer;

        public event EventHandler<ChartUpdaterEventArgs> UpdateRequired;
        public Guid Id { get; private set; }

        public bool Running { get; private set; }
        public bool AutoRestart { get; private set; }

        /// <summary>
        /// Pending-refresh flag per chart slot, indexed by the 0 or 1 that
        /// MapTraceIndexToChartIndex returns.
        /// </summary>
        bool[] requestFor = new bool[2] { false, false };

        public ChartUpdater(GChartPanel panel, bool start = false, int timerInterval= 10, bool autoRestart = true)
        {
            Id = Guid.NewGuid();
            this.Panel = panel;
            Running = start;
            AutoRestart = autoRestart;
            TimerInterval = timerInterval;

            sync = new object();

            // When started, the first tick comes after 1 ms and then every timerInterval ms;
            // otherwise the timer stays disabled until StartListening.
            if (start)
                timer = new Timer(timer_Elapsed, null, 1, timerInterval);
            else
                timer = new Timer(timer_Elapsed, null, Timeout.Infinite, Timeout.Infinite);
        }

        public void RequestUpdate(int traceId, bool forceUpdate = false)
        {
            RequestUpdate(forceUpdate, traceId);
        }

        public void RequestUpdate(bool forceUpdate = false) => RequestUpdate(forceUpdate, 0, 1);

        public void StopListening()
        {
            Running = false;
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void StartListening(int dueTimeout = 0)
        {
            Running = true;
            timer.Change(dueTimeout, TimerInterval);
        }

        private void RaiseUpdateRequired(int[] chartIds)
        {
            // Skipped while stopped, so a forced refresh after StopListening with AutoRestart off
            // clears the flags without notifying anyone.
            if (UpdateRequired != null)
                if (Running)
                    UpdateRequired(this, new ChartUpdaterEventArgs(chartIds));
        }

        private int MapTraceIndexToChartIndex(int traceId)
        {
            int chartCount = Panel.Settings.selectedTraces == ChartConstantsEnums.SelectedTraces.Both
                ? Panel.Settings.DiagramCount
                : 2;

            // Trace 0 maps to chart 0, trace 1 shares chart 0 when DiagramCount is 1, and any
            // other trace gives -1, which callers skip.
            if (traceId == 0)
            {
                return 0;
            }
            else if (traceId == 1)
            {
                if (Panel.Settings.DiagramCount == 1)
                    return 0;
                else
                    return 1;
            }
            return -1;
        }

        private int[] MapTraceIndexToChartIndex(int[] traceIds)
        {
            var ret = new System.Collections.Generic.List<int>();
            foreach (int traceId in traceIds)
                ret.Add(MapTraceIndexToChartIndex(traceId));
            return ret.ToArray();
        }

        void RequestUpdate(bool forceUpdate, params int[] traceIds)
        {
            // Restarts first so the flags set below get picked up: a forced request ticks at once,
            // an unforced one after one TimerInterval.
            if (!Running && AutoRestart)
            {
                StartListening(forceUpdate ? 0 : TimerInterval);
            }

            if (traceIds != null && traceIds.Length != 0)
            {
                int[] chartIds = MapTraceIndexToChartIndex(traceIds);

                // Forced requests refresh right away on the calling thread; the others are only
                // marked and left for the next tick.
                if (forceUpdate)
                {
                    PerformRefresh(forceUpdate, chartIds);
                }
                else
                {
                    lock (sync)
                    {
                        foreach (int chartId in chartIds)
                        {
                            // The mapping never returns more than 1, so the index stays inside
                            // requestFor.
                            if (chartId >= 0)
                                requestFor[chartId] = true;
                        }
                    }
                }
            }
        }

        private void timer_Elapsed(object sender)
        {
            PerformRefresh(false, null);
        }

        /// <summary>
        /// Reads requestFor without locking; PerformRefresh calls it with sync held.
        /// </summary>
        private bool RefreshRequestedUnsafe(bool forceUpdate, params int[] chartIds)
        {
            if (forceUpdate)
                return true;
            if (chartIds == null || chartIds.Length == 0 || chartIds.Length > 2)
                return false;

            foreach (int chartId in chartIds)
                if (chartId >= 0 && requestFor[chartId])
                    return true;
            return false;
        }

        private void PerformRefresh(bool forceUpdate, params int[] chartIds)
        {
            // TryEnter does not wait: if another thread holds sync, this call raises nothing, and
            // pending flags stay set for a later tick.
            if (Monitor.TryEnter(sync))
            {
                try
                {
                    if (chartIds == null || chartIds.Length == 0)
                    {
                        // Example: requestFor {false, true} gives [1]; with no flag set the list
                        // is empty and nothing is raised unless forced.
                        chartIds = Enumerable.Range(0, requestFor.Length).Where(i => requestFor[i].Equals(true)).ToArray();
                    }
                    if (RefreshRequestedUnsafe(forceUpdate, chartIds))
                    {
                        // Flags are cleared before raising, so a request made from a handler is
                        // kept for the next tick.
                        foreach (int chartId in chartIds)
                        {
                            if (chartId >= 0)
                                requestFor[chartId] = false;
                        }

                        RaiseUpdateRequired(chartIds);
                    }
                }
                finally
                {
                    Monitor.Exit(sync);
                }
            }
        }
    }
}
