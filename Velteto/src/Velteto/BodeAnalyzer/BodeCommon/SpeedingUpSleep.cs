/*
 * Raises the Windows multimedia timer resolution to the finest period the device reports, which
 * shortens the granularity of sleeps and timers, and later releases it. SetMin reads the timer
 * capabilities and calls timeBeginPeriod. UnsetMin calls timeEndPeriod with the same stored
 * period, and only after a successful SetMin.
 */
using System;
using System.Media;
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.BodeCommon
{
    public static class SpeedingUpSleep
    {
        /// <summary>
        /// Laid out like the native TIMECAPS structure: two unsigned 32-bit periods in
        /// milliseconds, 8 bytes in all, which is the size passed to timeGetDevCaps.
        /// </summary>
        private struct TimerCaps
        {
            public UInt32 periodMin;     /* minimum period supported */
            public UInt32 periodMax;     /* maximum period supported */
        }

        /// <summary>
        /// Set only after timeBeginPeriod succeeds, so UnsetMin releases the period once per
        /// successful request.
        /// </summary>
        private static bool mMinSet = false;
        private static TimerCaps mtCaps;

        [DllImport("winmm.dll", EntryPoint = "timeBeginPeriod")]
        private static extern int timeBeginPeriod(uint period);

        [DllImport("winmm.dll", EntryPoint = "timeEndPeriod")]
        private static extern int timeEndPeriod(uint period);

        [DllImport("winmm.dll", EntryPoint = "timeGetDevCaps")]
        private static extern int timeGetDevCaps(ref TimerCaps caps, int sizeOfTimerCaps);

        /*
        ** Grab the highest timer resolution possible and set it
        */

        public static bool SetMin()
        {
            // Any exception, such as winmm.dll being unavailable, leaves the flag cleared and
            // returns false.
            try
            {
                mMinSet = false;
                timeGetDevCaps(ref mtCaps, Marshal.SizeOf(mtCaps));
                if (timeBeginPeriod(mtCaps.periodMin) == (int)TimeResults.NoError)
                {
                    mMinSet = true;
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                mMinSet = false;
                return false;
            }
        } /* SetMin() */

        /* 
        ** Restore the timer resolution.
        */

        public static bool UnsetMin()
        {
            try
            {
                if (mMinSet)
                    if (timeEndPeriod(mtCaps.periodMin) == (int)TimeResults.NoError)
                    {
                        mMinSet = false;
                        return true;
                    }
                    else
                        return  false;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        } /* End UnsetMin() */
    } /* End class SpeedingUpSleep */
}
