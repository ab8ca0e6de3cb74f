using Velteto.USBIODriver;

namespace Velteto.BodeAnalyzer.Engine
{
	public partial class PipeData
	{
		/// <summary>
		/// Opens a handle on the device and binds it to this pipe's IN endpoint (pipe 1 = 0x81 ...
		/// pipe 7 = 0x87). Reading itself starts in Start. Like DriverInit, a device that is not
		/// attached leaves the engine offline and the pipe unbound.
		/// </summary>
		public void UsbInit()
		{
			mReadPipe = new USBIOInterface3Class();
			mReadPipe.OpenDevice(mDevID, out mUsbStatus);
			mBodeEngine.ErrorHandling(mUsbStatus);

			if (mBodeEngine.IsOnline)
			{
				mReadPipe.Bind((byte)(CommonDefs.InEndpointAddress1 + mPipeNumber - 1), out mUsbStatus);
				mBodeEngine.ErrorHandling(mUsbStatus);

				mReadPipe.ReadComplete += new _IUSBIOInterfaceEvents3_ReadCompleteEventHandler(OnReadComplete);
			}
		}
	}
}
