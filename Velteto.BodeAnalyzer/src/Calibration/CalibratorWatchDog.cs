/*
 * Detects a stalled calibration by polling with a System.Timers.Timer every 300 ms. Once more than
 * the timeout has passed since the last check, it compares the calibrator's ActualTestPoint with
 * the value saved at that check and raises OnSignallingTimeout if the value has not moved.
 * StartWatching arms the timer and StopWatching disarms it. Handlers run on the timer's thread,
 * not on the caller's.
 */
using System;
using System.Timers;

namespace Velteto.BodeAnalyzer.Calibration
{
    public class CalibratorWatchDog
    {
        private const int mTimerInterval = 300;

        private Calibrator mCalibrator;

        private int mTimeoutMilliSec;
        private Timer mTimer;
        private DateTime mLastCheck;
        /// <summary>
        /// Not reset by StartWatching, so the first comparison is against 0 or the value saved in a
        /// previous watch.
        /// </summary>
        private int mLastTestPoint;

        public delegate void OnSignallingTimeoutDelegate();
        public event OnSignallingTimeoutDelegate OnSignallingTimeout;

        public CalibratorWatchDog(Calibrator calibrator, int timoutInMilliSec = 30 * 1000)
        {
            mCalibrator = calibrator;
            mTimeoutMilliSec = timoutInMilliSec;
            mTimer = new Timer(mTimerInterval);
            mTimer.Enabled = false;
        }

        public void StartWatching(int timoutInMilliSec = 30 * 1000)
        {
            mTimeoutMilliSec = timoutInMilliSec;
            mLastCheck = DateTime.Now;
            mTimer.Enabled = true;
            mTimer.Start();
            mTimer.Elapsed += new ElapsedEventHandler(mTimer_Elapsed);
        }

        public void StopWatching()
        {
            mTimer.Stop();
            mTimer.Enabled = false;
            mTimer.Elapsed -= new ElapsedEventHandler(mTimer_Elapsed);
        }

        private void FireOnSignallingTimeout()
        {
            if (OnSignallingTimeout != null)
            {
                OnSignallingTimeout();
            }
        }

        void mTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            DateTime now = DateTime.Now;
            TimeSpan ts = now.Subtract(mLastCheck);

            // Abs makes a clock set backwards count as elapsed time rather than a negative span.
            int millisec = (int)Math.Abs(ts.TotalMilliseconds);

            if (millisec > mTimeoutMilliSec)
            {
                // Example: with a 30000 ms timeout, the tick about 30.3 s after the last check
                // compares test points; a run still on the same point fires the event.
                if (mCalibrator.ActualTestPoint == mLastTestPoint)
                {
                    FireOnSignallingTimeout();
                }
                mLastTestPoint = mCalibrator.ActualTestPoint;
                mLastCheck = DateTime.Now;
            }
        }
    }
}
