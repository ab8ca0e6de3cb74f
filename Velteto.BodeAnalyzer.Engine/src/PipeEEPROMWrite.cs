using System;



using Velteto.USBIODriver;

using System.Threading;




namespace Velteto.BodeAnalyzer.Engine

{
	class PipeEEPROMWrite : IDisposable

	{

		USBIOInterface3 mWritePipe;
		Bode100Engine mBodeEngine;
		int mDevID;
		int mUsbStatus;
		AutoResetEvent mWriteFinished;

		/// <summary>
		/// Opens a handle on the command OUT endpoint 0x01, which the device reads as EEPROM data
		/// after control byte 5, and starts writing with write status on, so that each finished
		/// write is reported through WriteStatusAvailable (OnWriteStatus).
		/// </summary>
		public PipeEEPROMWrite(int devId, Bode100Engine theEngine)
		{
			mDevID = devId;
			mBodeEngine = theEngine;
			mWriteFinished = new AutoResetEvent(false);

			mWritePipe = new USBIOInterface3Class();
			mWritePipe.OpenDevice(mDevID, out mUsbStatus);
			mBodeEngine.ErrorHandling(mUsbStatus);

			mWritePipe.Bind(CommonDefs.OutEndpointAddress1, out mUsbStatus);
			mBodeEngine.ErrorHandling(mUsbStatus);

			mWritePipe.WriteStatusAvailable += new _IUSBIOInterfaceEvents3_WriteStatusAvailableEventHandler(OnWriteStatus);

			mWritePipe.StartWriting(CommonDefs.EEPROMSize, 1, CommonDefs.MaxWriteErrorCount, 1, out mUsbStatus);
			mBodeEngine.ErrorHandling(mUsbStatus);
		}

		public bool WriteData(byte[] writeData)
		{
			mWritePipe.WriteData(ref writeData, 2, out mUsbStatus);
			mBodeEngine.ErrorHandling(mUsbStatus);
			// This returns false if OnWriteStatus does not signal within 2000 ms; the write has
			// been submitted either way.
			return mWriteFinished.WaitOne(2000, false);
		}

		private void OnWriteStatus(Object obj)
		{
			int bWriteStatus;

			mWritePipe.GetWriteStatus(out bWriteStatus, out mUsbStatus);
			mBodeEngine.ErrorHandling(mUsbStatus);

			// This releases the waiter in WriteData, and the AutoResetEvent resets itself.
			mWriteFinished.Set();
		}



		public void Close()
		{
			if (mWritePipe == null)
				return;
			mWritePipe.UnconfigureDevice(out mUsbStatus);
			mWritePipe.CloseDevice();

			mWritePipe = null;
			mBodeEngine = null;
			mWriteFinished.Close();
		}


		public void Dispose()
		{

			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Cleanup happens only through Close; the finalizer path releases nothing.
			if (disposing)
			{
				Close();

			}

		}

		~PipeEEPROMWrite()
		{
			Dispose(false);
		}
	}
}
