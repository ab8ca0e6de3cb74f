using System.Runtime.InteropServices;

namespace Velteto.USBIODriver
{
    /// <summary>
    /// The coclass interface the callers hold: the dual interface plus the events of the source
    /// interface. It is a plain managed interface, because there is no COM under Mono; the class
    /// behind it (USBIOInterface3Class) comes from stubs/USBIODriver.
    /// </summary>
    public interface USBIOInterface3 : IUSBIOInterface3, _IUSBIOInterfaceEvents3_Event
    {
    }

    /// <summary>
    /// Events of the source interface _IUSBIOInterfaceEvents3, one per DispId 1 to 5.
    /// </summary>
    [ComVisible(false)]
    public interface _IUSBIOInterfaceEvents3_Event
    {
        event _IUSBIOInterfaceEvents3_ReadCompleteEventHandler ReadComplete;
        event _IUSBIOInterfaceEvents3_WriteCompleteEventHandler WriteComplete;
        event _IUSBIOInterfaceEvents3_WriteStatusAvailableEventHandler WriteStatusAvailable;
        event _IUSBIOInterfaceEvents3_PnPAddNotificationEventHandler PnPAddNotification;
        event _IUSBIOInterfaceEvents3_PnPRemoveNotificationEventHandler PnPRemoveNotification;
    }

    /// <summary>
    /// Raised when a read buffer has been filled; the handler fetches it with ReadData.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IUSBIOInterfaceEvents3_ReadCompleteEventHandler([MarshalAs(UnmanagedType.IDispatch)] [In] object Obj);

    /// <summary>
    /// Raised when a write buffer has been sent and is free again.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IUSBIOInterfaceEvents3_WriteCompleteEventHandler([MarshalAs(UnmanagedType.IDispatch)] [In] object Obj);

    /// <summary>
    /// Raised when GetWriteStatus has a result (writing started with a nonzero WriteStatus).
    /// </summary>
    [ComVisible(false)]
    public delegate void _IUSBIOInterfaceEvents3_WriteStatusAvailableEventHandler([MarshalAs(UnmanagedType.IDispatch)] [In] object Obj);
}
