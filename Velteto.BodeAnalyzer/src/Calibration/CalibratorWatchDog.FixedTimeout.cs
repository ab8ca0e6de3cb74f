/*
 * Raises OnSignallingTimeout once a System.Timers.Timer tick finds that more than the check
 * interval has passed since StartWatching, then stops the timer; Calibrator uses it to fail a run
 * after 30 s.
 */
using System;
using System.Timers;
using System.Diagnostics;

namespace Velteto.BodeAnalyzer.Calibration
{
    public class CalibratorWatchDog
    {
        #region Types
        public delegate void OnProgressChangedProgressDelegate(int newProgress);
        public delegate void OnSignallingTimeoutDelegate();
        #endregion Types

        #region Fields
        private Timer mTimer;
        private int mCheckInterval;
        private int mCurrentProgress;
        /// <summary>
        /// Time of the last StartWatching; Reset is the only place it is set, so the timeout counts
        /// from the start of watching.
        /// </summary>
        private DateTime mSignallingLost;
        #endregion Fields

        #region Events
        public event OnSignallingTimeoutDelegate OnSignallingTimeout;
        public event OnProgressChangedProgressDelegate OnProgressChange;
        #endregion Events

        #region Constructor
        public CalibratorWatchDog(Calibrator autoCal, int checkInterval)
        {
            this.mCheckInterval = checkInterval;
            this.mTimer = new Timer(mCheckInterval);
            this.mTimer.Elapsed += new ElapsedEventHandler(mTimer_Elapsed);
        }
        #endregion Constructor

        #region private Functions

        private void Reset()
        {
            this.mCurrentProgress = -1;
            mSignallingLost = DateTime.Now;
        }

        private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Trace.WriteLine("CalibratorWatchDog: timer elapsed");
            // The strict greater-than means it fires on the first tick at which more than the
            // interval has passed.
            if (DateTime.Now - this.mSignallingLost > TimeSpan.FromMilliseconds(this.mCheckInterval))
            {
                Trace.WriteLine("CalibratorWatchDog: signal lost!");
                // Without a subscriber the timer keeps ticking and is not stopped.
                if (OnSignallingTimeout != null)
                {
                    OnSignallingTimeout();
                    this.mTimer.Stop();
                }
            }
        }
        #endregion Private Functions

        #region public Functions
        public void StartWatching(int checkInterval)
        {
            // Applies the new interval and restarts the measured time before the timer starts.
            this.mCheckInterval = checkInterval;
            this.mTimer.Interval = mCheckInterval;
            Reset();
            this.mTimer.Start();
        }

        #endregion Public Functions

        public void StopWatching()
        {
            this.mTimer.Stop();
        }

    }
}
