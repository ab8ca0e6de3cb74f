/*
 * Fixed-size ring buffer of integer blocks, shared under a lock between Add, which writes, and
 * GetNextSample, which reads. Two flags track laps. At the start the writer and reader are on the
 * same lap. When the writer wraps, the flags flip and the writer is one lap ahead until the reader
 * wraps too.
 */
using System;

namespace Velteto.BodeAnalyzer.Engine
{
	public class DataBuffer
	{
		int[][] mData;
		
		int mReadIndex;
		int mWriteIndex;
		int mLength;
		int[] mTmpSamples;
		bool mWriteOverflow;
		bool mReadOverflow;

		public DataBuffer(int size)
		{
			mLength = size;
			mData = new int[size][];
			mReadOverflow = true;
			// Each slot is allocated once at 1472 ints, and Add copies data into a slot instead of
			// keeping the caller's array.
			for(int i=0; i<size; i++) 
				mData[i] = new int[1472];
		}

		public void Add(int[] theData)
		{
			if (theData==null)
				throw new ArgumentNullException("theData");

			lock (this)
			{
				// On the same lap any write fits; one lap ahead, a write fits only while the
				// reader is past the writer. With size 2, two Adds leave the writer at 0 and
				// ahead, so with the reader at 0 a third Add is skipped without any error.
				if ((!mWriteOverflow && mReadOverflow && mReadIndex<=mWriteIndex) || (mWriteOverflow && !mReadOverflow && mReadIndex>mWriteIndex))
				{
					// CopyTo throws if theData is longer than the slot, and a shorter block leaves
					// the slot's old tail values in place.
					theData.CopyTo(mData[mWriteIndex],0);
					mWriteIndex++;
					if (mWriteIndex>=mLength)
					{
						mWriteIndex = 0;
						mWriteOverflow = true;
						mReadOverflow = false;
					}
				}
			}
			
		}
		
		public int[] GetNextSample()
		{
			lock(this)
			{
				if ((!mWriteOverflow && mReadOverflow && mReadIndex<mWriteIndex) || (mWriteOverflow && !mReadOverflow && mReadIndex>=mWriteIndex))
				{
					// The slot array itself is returned, so its contents change when a later Add
					// reaches that slot again.
					mTmpSamples = mData[mReadIndex];
					mReadIndex++;
					if (mReadIndex>=mLength)
					{
						mReadIndex = 0;
						mReadOverflow = true;
						mWriteOverflow = false;
					}
					return mTmpSamples;
				}
				else
				{
					InvalidOperationException ex = new InvalidOperationException("No Samples available.");
					System.Diagnostics.Trace.WriteLine(ex);
					throw ex;
				}
			}

		}
		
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
