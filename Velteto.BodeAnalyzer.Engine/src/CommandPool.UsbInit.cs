using Velteto.USBIODriver;

namespace Velteto.BodeAnalyzer.Engine
{
	public partial class CommandPool
	{
		/// <summary>
		/// Opens a handle on the device and binds it to the command OUT endpoint 0x01. Writing
		/// itself starts in Start. Like DriverInit, a device that is not attached leaves the engine
		/// offline and the pipe unbound.
		/// </summary>
		public void UsbInit()
		{
			mCommandPipe = new USBIOInterface3Class();
			mCommandPipe.OpenDevice(mDevID, out mUsbStatus);
			mBodeEngine.ErrorHandling(mUsbStatus);

			if (mBodeEngine.IsOnline)
			{
				mCommandPipe.Bind(CommonDefs.OutEndpointAddress1, out mUsbStatus);
				mBodeEngine.ErrorHandling(mUsbStatus);

				mCommandPipe.WriteComplete += new _IUSBIOInterfaceEvents3_WriteCompleteEventHandler(OnWriteComplete);
			}
		}
	}
}
