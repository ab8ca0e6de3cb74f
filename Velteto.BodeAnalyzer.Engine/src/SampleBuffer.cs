/*
 * Event argument types for sample-ready and corrupt-block notices, plus SampleBuffer, a locked
 * ring buffer of a command number and two channel values. SampleBuffer uses the same two-flag lap
 * scheme as DataBuffer. It keeps each field in its own array, and Add throws when the buffer is
 * full instead of skipping the write.
 */
using System;
using System.Diagnostics;
using System.Text;
using Velteto.USBIODriver;

namespace Velteto.BodeAnalyzer.Engine
{
	public class SamplesReadyEventArgs : EventArgs
	{
		int mSampleAmount;

		/// <summary>
		/// The index argument is stored and exposed as SampleCount.
		/// </summary>
		public SamplesReadyEventArgs(int index)
		{
			mSampleAmount = index;
		}
		public int SampleCount
		{
			get {return mSampleAmount;}
		}
	}
	
	public class CorruptSampleBlockEventArgs : EventArgs
	{
		bool mNotSyncroniced;
		bool mDataOverflow;
		bool mSlaveFifoOverflow;
		bool mScrambledBlock;
		bool mInternal;
		public CorruptSampleBlockEventArgs()
		{}
		
		/// <summary>
		/// Flags are appended in a fixed order with a comma and space after each but Internal, so
		/// the text ends in ", " when Internal is false. With no flag set, only the prefix is
		/// returned.
		/// </summary>
		public override string ToString()
		{
			StringBuilder returnStr = new StringBuilder();
			returnStr.Append(@"Engine Errors: ");
			if (mNotSyncroniced) returnStr.Append(@"Not Syncronized, ");
			if (mDataOverflow) returnStr.Append(@"Data Overflow, ");
			if (mSlaveFifoOverflow) returnStr.Append(@"Slave Fifo Overflow, ");
			if (mScrambledBlock) returnStr.Append(@"Scrambled Block, ");
			if (mInternal) returnStr.Append(@"Internal");
			return returnStr.ToString();
		}
		public bool NotSynchronized
		{
			get {return mNotSyncroniced;}
			set {mNotSyncroniced = value;}
		}
		public bool DataOverflow
		{
			get {return mDataOverflow;}
			set {mDataOverflow = value;}
		}
		public bool SlaveFifoOverflow
		{
			get {return mSlaveFifoOverflow;}
			set {mSlaveFifoOverflow = value;}
		}
		public bool ScrambledBlock
		{
			get {return mScrambledBlock;}
			set {mScrambledBlock = value;}
		}
		public bool Internal
		{
			get {return mInternal;}
			set {mInternal = value;}
		}
	}
	
	public class SampleBuffer
	{
		/// <summary>
		/// Three parallel arrays share one slot position per sample.
		/// </summary>
		int[] mCommandNumber;
		int[] mDataChannel1;
		int[] mDataChannel2;
		
		int mReadIndex;
		int mWriteIndex;
		int mLength;
		Sample mTmpSample;
		bool mWriteOverflow;
		bool mReadOverflow;

		public SampleBuffer(int size)
		{
			mLength = size;
			mCommandNumber = new int[size];
			mDataChannel1 = new int[size];
			mDataChannel2 = new int[size];
			mReadOverflow = true;
			mTmpSample = new Sample();
		}

		public void Add(int cmd, int valueCh1, int valueCh2)
		{
			lock (this)
			{
				// With size 3, three Adds wrap the writer to 0 and flip the flags. While the
				// reader is still at 0 a fourth Add throws, and once one read moves the reader to
				// 1 it succeeds.
				if ((!mWriteOverflow && mReadOverflow && mReadIndex<=mWriteIndex) || (mWriteOverflow && !mReadOverflow && mReadIndex>mWriteIndex))
				{
					mCommandNumber[mWriteIndex] = cmd; 
					mDataChannel1[mWriteIndex] = valueCh1;
					mDataChannel2[mWriteIndex] = valueCh2;
					 
					mWriteIndex++;
					if (mWriteIndex>=mLength)
					{
						mWriteIndex = 0;
						mWriteOverflow = true;
						mReadOverflow = false;
					}
				}
				else
					throw new InvalidOperationException("Velteto.BodeAnalyzer.SampleBuffer.Add: Read faster!!! Buffer is full.");

			}
			
		}
		
		public Sample NextSample
		{
			get
			{
				lock(this)
				{
					if ((!mWriteOverflow && mReadOverflow && mReadIndex<mWriteIndex) || (mWriteOverflow && !mReadOverflow && mReadIndex>=mWriteIndex))
					{
						// The slot is copied into the single mTmpSample field, which is refilled
						// on every read and not newly allocated.
						mTmpSample.CommandNumber = mCommandNumber[mReadIndex];
						mTmpSample.ValueChannel1 = mDataChannel1[mReadIndex];
						mTmpSample.ValueChannel2 = mDataChannel2[mReadIndex];

						mReadIndex++;
						if (mReadIndex>=mLength)
						{
							mReadIndex = 0;
							mReadOverflow = true;
							mWriteOverflow = false;
						}
						return mTmpSample;
					}
					else
					{
						InvalidOperationException ex = new InvalidOperationException("Velteto.BodeAnalyzer.SampleBuffer.NextSample: No Samples available.");
						Trace.WriteLine(ex);
						throw ex;
					}
				}
			}
		}
		
		/// <summary>
		/// Only the indices and flags are reset. Stored values stay in the arrays until later Adds
		/// overwrite them.
		/// </summary>
		public void Clear()
		{
			lock(this)
			{
				mWriteIndex = 0;
				mReadIndex = 0;
				mWriteOverflow = false;
				mReadOverflow = true;
			}
		}
	}
}
