/*
 * Holds the settings for one device command packet: two DDS sources, a demodulator, a phase offset
 * and a 32-bit word of switch flags. It serializes them into 32-byte little-endian packets.
 * Properties turn user units into the stored raw fields: levels in thousandths of a unit with
 * reversed bit order, phase in 11.25-degree steps, and flags at fixed bit positions. Setting
 * ExecutionTime also sets how many packets the time needs. GetWriteableData is then called once
 * for each index below NumberOfCommands.
 */
using System;

namespace Velteto.BodeAnalyzer.Engine
{
	// This class holds all the parameters that are sent to the device.
	public class DeviceConfiguration
    {
        private bool mSendImmediate;
		private ushort mCmdNumber; // command number for time stamping the data
		private UInt32 mExecutionTime; // execution time
		private UInt32 mFreqDDS1;      // dds setting for source 1
		private UInt16 mSignalLevelDDS1; // Bit 0: source 1 on/Bit 15 - 4: level (bit reversed)
		private UInt32 mFreqDDS2;      // dds settings for multiplier
		private UInt16 mSignalLevelDDS2; // Bit 0: source 2 on/Bit 15 - 4: level (bit reversed)
        private UInt32 mFreqDemodulator; // Demodulator Frequency
		private UInt32 mConfigBits;      // data bits for configuration
        private Byte mPhaseShift;        // phase shift of DDS 1 relative to the multiplier in units of 11.25deg
        private UInt16 mNumberOfCommands; // number of commands needed for sending the packet

        /// <summary>
        /// Leaves NumberOfCommands at zero, so GetWriteableData throws for every index until
        /// ExecutionTime is assigned through its setter. Both sources start switched on at level 0.
        /// </summary>
        public DeviceConfiguration()
        {
	        mExecutionTime = 50;
	        mFreqDDS1 = 100;
	        mSignalLevelDDS1 = 1;
	        mFreqDDS2 = 100;
	        mSignalLevelDDS2 = 1;
	        mFreqDemodulator = 100;
	        mNumberOfCommands = 0;
		}

        /// <summary>
        /// Copies every setting, the command count with the execution time.
        /// </summary>
        public DeviceConfiguration(DeviceConfiguration configToCopyFrom)
        {
            mSendImmediate = configToCopyFrom.mSendImmediate;
			mCmdNumber = configToCopyFrom.mCmdNumber; 
			mExecutionTime = configToCopyFrom.mExecutionTime;
			mNumberOfCommands = configToCopyFrom.mNumberOfCommands;
			mFreqDDS1 = configToCopyFrom.mFreqDDS1; 
			mSignalLevelDDS1 = configToCopyFrom.mSignalLevelDDS1; 
			mFreqDDS2 = configToCopyFrom.mFreqDDS2; 
			mSignalLevelDDS2 = configToCopyFrom.mSignalLevelDDS2;
			mFreqDemodulator = configToCopyFrom.mFreqDemodulator;
			mConfigBits = configToCopyFrom.mConfigBits;
			mPhaseShift = configToCopyFrom.mPhaseShift; 
	    }

        /// <summary>
        /// Copies the same fields as the copy constructor into an existing instance.
        /// mNumberOfCommands is copied directly rather than recomputed, so it stays paired with the
        /// copied execution time.
        /// </summary>
        public void CopyValues(DeviceConfiguration deviceConfiguration)
        {
            mSendImmediate = deviceConfiguration.mSendImmediate;
            mCmdNumber = deviceConfiguration.mCmdNumber;
            mExecutionTime = deviceConfiguration.mExecutionTime;
            mNumberOfCommands = deviceConfiguration.mNumberOfCommands;
            mFreqDDS1 = deviceConfiguration.mFreqDDS1;
            mSignalLevelDDS1 = deviceConfiguration.mSignalLevelDDS1;
            mFreqDDS2 = deviceConfiguration.mFreqDDS2;
            mSignalLevelDDS2 = deviceConfiguration.mSignalLevelDDS2;
            mFreqDemodulator = deviceConfiguration.mFreqDemodulator;
            mConfigBits = deviceConfiguration.mConfigBits;
            mPhaseShift = deviceConfiguration.mPhaseShift;
        }

        /// <summary>
        /// Builds packet cmdIndex of a sequence whose execution times add up to ExecutionTime.
        /// Bytes 0-1 hold the command number, 2-3 this packet's time, 4-19 the two DDS frequencies
        /// with their levels and the demodulator frequency, 20 the phase, and 21-24 the config
        /// bits. Bytes 25-31 stay zero. Multi-byte values are written low byte first.
        /// </summary>
        public byte[] GetWriteableData(ushort cmdIndex)
        {
            if (cmdIndex >= NumberOfCommands)
            {
                throw new ArgumentOutOfRangeException("The current index " + cmdIndex.ToString() + "is out of range in GetWriteableData");
            }

            byte[] data = new byte[32];

			// setup the command number
			data[0] = (byte)(mCmdNumber);
			data[1] = (byte)(mCmdNumber >> 8);

	        // Every packet except the last carries 0xFFFF, and the last carries what remains. For
	        // example, ExecutionTime 70000 gives two commands, and the last gets 70000 - 65535 =
	        // 4465.
	        if (cmdIndex == NumberOfCommands - 1)
	        {
		        UInt16 remainingExecutionTime = (UInt16)(ExecutionTime - (NumberOfCommands - 1) * UInt16.MaxValue);
		        data[2] = (byte)((remainingExecutionTime));
		        data[3] = (byte)((remainingExecutionTime) >> 8);
	        }
	        else
	        {
		        // unchecked is needed because casting the constant 65535 to byte would otherwise
		        // fail to compile. The next line's value, 255, already fits in a byte.
		        data[2] = unchecked((byte)((UInt16.MaxValue)));
		        data[3] = (byte)((UInt16.MaxValue) >> 8);
	        }

	        data[4] = (byte)((mFreqDDS1));
			data[5] = (byte)((mFreqDDS1 >> 8));
			data[6] = (byte)((mFreqDDS1 >> 16));
			data[7] = (byte)((mFreqDDS1 >> 24));

			data[8] = (byte)((mSignalLevelDDS1));
			data[9] = (byte)((mSignalLevelDDS1 >> 8));

			data[10] = (byte)((mFreqDDS2));
			data[11] = (byte)((mFreqDDS2 >> 8));
			data[12] = (byte)((mFreqDDS2 >> 16));
			data[13] = (byte)((mFreqDDS2 >> 24));

			data[14] = (byte)((mSignalLevelDDS2));
			data[15] = (byte)((mSignalLevelDDS2 >> 8));

			data[16] = (byte)((mFreqDemodulator));
			data[17] = (byte)((mFreqDemodulator >> 8));
			data[18] = (byte)((mFreqDemodulator >> 16));
			data[19] = (byte)((mFreqDemodulator >> 24));

			// The phase step count sits in the upper bits of byte 20, starting at bit 3.
			data[20] = (byte)(mPhaseShift << 3);
			data[21] = (byte)((mConfigBits));
			data[22] = (byte)((mConfigBits >> 8));
			data[23] = (byte)((mConfigBits >> 16));
			data[24] = (byte)((mConfigBits >> 24));

			return data;
        }

		/// <summary>
		/// Mirrors all 16 bits, so bit k moves to bit 15-k. For example, 0x0001 becomes 0x8000.
		/// </summary>
		private static UInt16 BitReverse(UInt16 val)
		{
			UInt16 result = 0;
            for (int i = 0; i < 16; ++i)
            {
                result <<= 1;
                if ((val & 1) != 0) { ++result; }
                val >>= 1;
            }
			return result;
		}

        public bool SendImmediate
        {
            get { return mSendImmediate; }
            set { mSendImmediate = value; }
        }

        public UInt16 CommandNumber
        {
            get { return mCmdNumber; }
            set { mCmdNumber = value; }
        }

        public UInt32 ExecutionTime
        {
            get { return mExecutionTime; }
            // Values below 20 are raised to 20, and in that case the count stays 1. Above 65535
            // the count is value / 65535 + 1. For example, 70000 gives 2.
            set
            {
                mNumberOfCommands = 1;
                if (value >= 20)
                {
                    mExecutionTime = value;
                    if (mExecutionTime > UInt16.MaxValue)
                    {
                        mNumberOfCommands = (ushort)(mExecutionTime / UInt16.MaxValue + 1);
                    }
                }
                else
                {
                    mExecutionTime = 20;
                }
			}
        }

        public bool Source1On
        {
            get { return (mSignalLevelDDS1 & 1) != 0; }
            set
			{
				if (value)
				{
					mSignalLevelDDS1 |= 1;
				}
				else
				{
					// Clears only the on bit and keeps the level bits.
					mSignalLevelDDS1 &= 0xFFFE;
				}
            }
        }

		public UInt32 FrequencyDDS1word
		{
			get { return mFreqDDS1; }
			set { mFreqDDS1 = value; }
		}

		public double SignalLevelDDS1
		{
			// Reversing the stored word brings the level back to bits 0-11. The on flag lands in
			// bit 15, and the mask removes it.
			get { return ((double)(BitReverse(mSignalLevelDDS1) & 0x0FFF)) / 1000.0; }
			// The value is rounded to thousandths and clamped to 0 to 4095, so the usable range is
			// 0.000 to 4.095. Its 12-bit reversed form fills bits 15-4, and the first line keeps
			// the on bit. For example, 1.5 is stored as 1500 reversed.
			set
			{
				mSignalLevelDDS1 &= 0x0001;
				double dTemp = System.Math.Round(value*1000.0, 0);
				if (dTemp > 4095)
				{
					dTemp = 4095;
				}
				if (dTemp < 0)
				{
					dTemp = 0;
				}
				mSignalLevelDDS1 |= (ushort)(0xFFF0 & BitReverse((ushort)dTemp));
			}
		}

		public bool Source2On
		{
			get { return (mSignalLevelDDS2 & 1) != 0; }
			set
			{
				if (value)
				{
					mSignalLevelDDS2 |= 1;
				}
				else
				{
					mSignalLevelDDS2 &= 0xFFFE;
				}
			}
		}

		public UInt32 FrequencyDDS2word
		{
			get { return mFreqDDS2; }
			set { mFreqDDS2 = value; }
		}

		public double SignalLevelDDS2
		{
			get { return ((double)(BitReverse(mSignalLevelDDS2) & 0x0FFF))/1000.0; }
			// Same encoding as SignalLevelDDS1, applied to source 2's word.
			set
			{
				mSignalLevelDDS2 &= 0x0001;
				double dTemp = System.Math.Round(value*1000.0, 0);
				if (dTemp > 4095)
				{
					dTemp = 4095;
				}
				if (dTemp < 0)
				{
					dTemp = 0;		
				}
				mSignalLevelDDS2 |= (ushort) (0xFFF0 & BitReverse((ushort) dTemp));
			}
		}

		public UInt32 FrequencyDemodulatorWord
		{
			get { return mFreqDemodulator; }
			set { mFreqDemodulator = value; }
		}

		public double PhaseShift
		{
			get { return (double)mPhaseShift * 11.25; }
			// Rounds to the nearest 11.25-degree step. For example, 45.0 is stored as 4 and read
			// back as 45.0.
			set
			{
				int iVal = (int) System.Math.Round(value/11.25, 0);
				mPhaseShift = (byte)iVal;
			}
		}

		/// <summary>
		/// Each flag property maps to one bit of mConfigBits, which goes out in packet bytes 21-24.
		/// No property here uses bits 0, 1 or 4-9.
		/// </summary>
		public bool MeasureRFSignals
		{
			get { return GetConfigBit(2); }
			set { SetConfigBit(value, 2); }
		}

		public bool MeasureDetectorSignals
		{
			get { return GetConfigBit(3); }
			set { SetConfigBit(value, 3); }
		}

		public bool G5dbGen
		{
			get { return GetConfigBit(10); }
			set { SetConfigBit(value, 10); }
		}

		public bool G10dbGen
		{
			get { return GetConfigBit(11); }
			set { SetConfigBit(value, 11); }
		}

		public bool G20dbGen
		{
			get { return GetConfigBit(12); }
			set { SetConfigBit(value, 12); }
		}

		public bool Cal50
		{
			get { return GetConfigBit(13); }
			set { SetConfigBit(value, 13); }
		}

		public bool CalShort
		{
			get { return GetConfigBit(14); }
			set { SetConfigBit(value, 14); }
		}

		/// <summary>
		/// Inverted: CalOpen is true when bit 15 is clear, so a zeroed config word reads as
		/// CalOpen.
		/// </summary>
		public bool CalOpen
		{
			get { return !GetConfigBit(15); }
			set { SetConfigBit(!value, 15); }
		}

		public bool Ch1On
		{
			get { return GetConfigBit(16); }
			set { SetConfigBit(value, 16); }
		}

		public bool Ch2On
		{
			get { return GetConfigBit(17); }
			set { SetConfigBit(value, 17); }
		}

		public bool Ch150
		{
			get { return GetConfigBit(18); }
			set { SetConfigBit(value, 18); }
		}

		public bool Ch250
		{
			get { return GetConfigBit(19); }
			set { SetConfigBit(value, 19); }
		}

		public bool ImpedanceBridgeCh2
		{
			get { return GetConfigBit(20); }
			set { SetConfigBit(value, 20); }
		}

		public bool ImpedanceBridgeCh1
		{
			get { return GetConfigBit(21); }
			set { SetConfigBit(value, 21); }
		}

		public bool CommonIn
		{
			get { return GetConfigBit(22); }
			set { SetConfigBit(value, 22); }
		}

		public bool DCal
		{
			get { return GetConfigBit(23); }
			set { SetConfigBit(value, 23); }
		}

		public bool Ch1DC
		{
			get { return GetConfigBit(24); }
			set { SetConfigBit(value, 24); }
		}

		public bool Ch2DC
		{
			get { return GetConfigBit(25); }
			set { SetConfigBit(value, 25); }
		}

		public bool Ch1Att
		{
			get { return GetConfigBit(26); }
			set { SetConfigBit(value, 26); }
		}

		public bool Ch2Att
		{
			get { return GetConfigBit(27); }
			set { SetConfigBit(value, 27); }
		}

		public bool G1Ch1
		{
			get { return GetConfigBit(28); }
			set { SetConfigBit(value, 28); }
		}

		public bool G1Ch2
		{
			get { return GetConfigBit(29); }
			set { SetConfigBit(value, 29); }
		}

		public bool G2Ch1
		{
			get { return GetConfigBit(30); }
			set { SetConfigBit(value, 30); }
		}

		public bool G2Ch2
		{
			get { return GetConfigBit(31); }
			set { SetConfigBit(value, 31); }
		}


		/// <summary>
		/// Read-only. Only the ExecutionTime setter, the copy constructor and CopyValues change it.
		/// </summary>
		public UInt16 NumberOfCommands
        {
            get { return mNumberOfCommands; }
        }

        private bool GetConfigBit(int bit)
        {
            // For bit 31, 1 << bit is negative as an int. After widening for the & with the
            // unsigned word, it still tests exactly bit 31.
            return (((1 << bit) & mConfigBits) != 0);   
        }

        /// <summary>
        /// Sets or clears a single bit of mConfigBits and leaves all other bits unchanged.
        /// </summary>
        private void SetConfigBit(bool val, int bit)
        {
            if (val)
            {
                mConfigBits |= (UInt32) (1 << bit);
            }
            else
            {
                mConfigBits &= (UInt32) ~((UInt32)(1 << bit));
            }
        }
    }
}
