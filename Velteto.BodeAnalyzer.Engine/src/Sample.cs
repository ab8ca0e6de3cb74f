/*
 * Holds one reading as a command number with two channel values, and gives it value equality:
 * Equals unboxes and defers to ==, which compares all three fields, and != negates ==.
 */
using System;

namespace Velteto.BodeAnalyzer.Engine
{
    public struct Sample
    {
        #region Members
        private int mCmdNumber;
        private int mValueChannel1;
        private int mValueChannel2;
        #endregion

        #region Constructor
        /// <summary>
        /// Sets every field, as a struct constructor must before it returns.
        /// </summary>
        public Sample(int cmd, int val1, int val2)
        {
            mCmdNumber = cmd;
            mValueChannel1 = val1;
            mValueChannel2 = val2;
        }
        #endregion

        #region Comparison

        /// <summary>
        /// Returns false for null or any non-Sample object before the unboxing cast, so the cast
        /// never throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Sample && this == (Sample)obj;
        }

        public override int GetHashCode()
        {
            // XOR of the three field hashes; since XOR ignores order, (1,2,3) and (1,3,2) hash
            // alike, which only costs collisions because == still compares each field.
            return mCmdNumber.GetHashCode() ^ mValueChannel1.GetHashCode() ^ mValueChannel2.GetHashCode();
        }

        public static bool operator ==(Sample a, Sample b)
        {
            // Reads through the properties, which return the fields unchanged.
            return
                a.CommandNumber == b.CommandNumber &&
                a.ValueChannel1 == b.ValueChannel1 &&
                a.ValueChannel2 == b.ValueChannel2;
        }

        public static bool operator !=(Sample a, Sample b)
        {
            return !(a == b);
        }
        #endregion 

        #region Properties

        /// <summary>
        /// Property used for the command number
        /// </summary>
        public int CommandNumber
        {
            get { return mCmdNumber; }
            set { mCmdNumber = value; }
        }

        /// <summary>
        /// Property used for the values of channel 1
        /// </summary>
        public int ValueChannel1
        {
            get { return mValueChannel1; }
            set { mValueChannel1 = value; }
        }

        /// <summary>
        /// Property used for the values of channel 2
        /// </summary>
        public int ValueChannel2
        {
            get { return mValueChannel2; }
            set { mValueChannel2 = value; }
        }
        #endregion

    }
}
