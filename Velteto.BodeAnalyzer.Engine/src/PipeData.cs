/*
 * Reads sample buffers from a USB IN pipe and decodes each 64-byte packet into 23 ints.
 * OnReadComplete decodes into mData, adds it to mDataBuffer and sets mSamplesInBufferSignal, and
 * GetSamples blocks on that signal. Start resets the pipe and clears the buffer before reading;
 * Stop makes later completions do nothing.
 */
using System;



using Velteto.USBIODriver;

using System.Threading;

using System.Diagnostics;



namespace Velteto.BodeAnalyzer.Engine

{
	public partial class PipeData : IDisposable

	{


		private int mUsbStatus;
		private int mDevID;
		private int mPipeNumber;
		private int mReadBufferSize;
		private int mLoopAmount;
		private int mAmountOfBytes;
		private byte[] mRawData;
		private USBIOInterface3 mReadPipe;
		private DataBuffer mDataBuffer;
		private AutoResetEvent mSamplesInBufferSignal;
		private bool mStoppedReading;
		private Bode100Engine mBodeEngine;
		private int[] mData;

		public PipeData(int devId, int pipeNumber, int readBufferSize, Bode100Engine theEngine)
		{
			mReadBufferSize = readBufferSize;
			mRawData        = new byte[mReadBufferSize];
			// Number of 64-byte packets per read; a 640-byte buffer gives 10.
			mLoopAmount     = mReadBufferSize / 64;

			mDevID          = devId;
			mBodeEngine     = theEngine;

			mPipeNumber = pipeNumber;
			mDataBuffer = new DataBuffer(500);
			mSamplesInBufferSignal = new AutoResetEvent(false);

			// With 64 bytes per packet this is 60 × n / 3 + 3 × n = 23 × n ints; 10 packets give
			// 230.
			mData = new int[((mReadBufferSize / mLoopAmount) - 4) * mLoopAmount / 3 + 3 * mLoopAmount];

			UsbInit();


		}

		public void Stop()
		{
			mStoppedReading = true;
			mReadPipe.StopReading();
			mSamplesInBufferSignal.Reset();
			mDataBuffer.Clear();
		}

		public void UsbClose()
		{
			mReadPipe.CloseDevice();
			mSamplesInBufferSignal.Reset();
		}

		private int ZeroBit(int value, int position)
		{
			int zeroPos = ~(1 << position);
			return value & zeroPos;
		}
		private int OneBit(int value, int position)
		{
			int zeroPos = (1 << position);
			return value | zeroPos;
		}

		private bool IsBitSet(int b, int pos)
		{
			return (b & (1 << pos)) != 0;
		}

		private void OnReadComplete(Object obj)
		{
			if (!mStoppedReading)
			{
				mReadPipe.ReadData(ref mRawData, out mAmountOfBytes, out mUsbStatus);
				mBodeEngine.ErrorHandling(mUsbStatus);

				int signNull;
				for (int i = 0; i < mLoopAmount; i++)
				{
					// Slot 0 is a little-endian 16-bit value from bytes 61 (low) and 62 (high);
					// slots 1 and 2 take bytes 0 and 63 unchanged.
					mData[i * 23] = (((int)mRawData[i * 64 + 62]) << 8) + mRawData[i * 64 + 61];

					mData[i * 23 + 1] = mRawData[i * 64];
					mData[i * 23 + 2] = mRawData[i * 64 + 63];

					for (int j = 0; j < 20; j++)
					{
						// Slots 3 to 22 take twenty 3-byte groups from bytes 1 to 60, low byte
						// first, placed in bits 8 to 31 so the top bit becomes the sign: 0x01,
						// 0x00, 0x80 give 0x80000100.
						signNull = i * 64 + 3 * j + 1;

						mData[i * 23 + j + 3] = (mRawData[signNull + 2] << 24)
												+ (mRawData[signNull + 1] << 16)
												+ (mRawData[signNull + 0] << 8);

					}  // 20 
				} // loop

				try
				{
					if (mDataBuffer != null)
					{
						mDataBuffer.Add(mData);
					}
					if (mSamplesInBufferSignal != null)
					{
						mSamplesInBufferSignal.Set();
					}
				}
				catch (InvalidOperationException e)
				{
					Trace.WriteLine(e);
					mBodeEngine.OnCorruptSampleBlock(0);
					mSamplesInBufferSignal.Reset();
				}

			}
		}

		public void Start()
		{
			mReadPipe.ResetPipe(out mUsbStatus);
			mBodeEngine.ErrorHandling(mUsbStatus);

			this.mDataBuffer.Clear();

			// Cleared before StartReading so the first completed read is not ignored.
			mStoppedReading = false;

			mReadPipe.StartReading(mReadBufferSize, CommonDefs.NumberOfReadBuffers, CommonDefs.MaxReadErrorCount, out mUsbStatus);
			mBodeEngine.ErrorHandling(mUsbStatus);
		}


		/// <summary>
		/// Returns null after reporting a corrupt block when mDataBuffer throws
		/// InvalidOperationException.
		/// </summary>
		public int[] GetSamples()
		{

			this.mSamplesInBufferSignal.WaitOne();
			try
			{
				return mDataBuffer.GetNextSample();

			}
			catch (InvalidOperationException e)
			{
				Trace.WriteLine(e);
				mBodeEngine.OnCorruptSampleBlock(0);
				return null;
			}

		}



		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// free managed resources
				Stop();

				int bIfCount;
				this.mReadPipe.UnconfigureDevice(out bIfCount);
				this.mReadPipe.CloseDevice();

				mDataBuffer = null;

				mSamplesInBufferSignal.Close();
				mBodeEngine = null;
			}
			mReadPipe = null;
		}

		~PipeData()
		{
			Dispose(false);
		}
	}
}
