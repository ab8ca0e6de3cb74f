/*
 * Implements the five event methods of _IUSBIOInterfaceEvents3 and forwards each call to the
 * delegate in the matching public field. An event whose field is null is dropped without error.
 */
using System.Runtime.InteropServices;

namespace Velteto.USBIODriver
{
    /// <summary>
    /// ClassInterfaceType.None stops COM from generating a class interface, so COM clients reach
    /// the object only through _IUSBIOInterfaceEvents3.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IUSBIOInterfaceEvents3_SinkHelper : _IUSBIOInterfaceEvents3
    {
        /// <summary>
        /// The constructor sets this to 0, and nothing in this class reads it afterwards.
        /// </summary>
        public int m_dwCookie;
        public _IUSBIOInterfaceEvents3_PnPRemoveNotificationEventHandler m_PnPRemoveNotificationDelegate;
        public _IUSBIOInterfaceEvents3_PnPAddNotificationEventHandler m_PnPAddNotificationDelegate;
        public _IUSBIOInterfaceEvents3_WriteStatusAvailableEventHandler m_WriteStatusAvailableDelegate;
        public _IUSBIOInterfaceEvents3_WriteCompleteEventHandler m_WriteCompleteDelegate;
        public _IUSBIOInterfaceEvents3_ReadCompleteEventHandler m_ReadCompleteDelegate;

        /// <summary>
        /// The argument arrives as object and is passed through unchanged; with no delegate
        /// assigned, the notification is ignored.
        /// </summary>
        public void PnPRemoveNotification(object a)
        {
           if (m_PnPRemoveNotificationDelegate != null)
             m_PnPRemoveNotificationDelegate(a);
        }

        public void PnPAddNotification(object a)
        {
            if (m_PnPAddNotificationDelegate != null)
              m_PnPAddNotificationDelegate(a);
        }

        public void WriteStatusAvailable(object a)
        {
            if (m_WriteStatusAvailableDelegate != null)
              m_WriteStatusAvailableDelegate(a);
        }

        public void WriteComplete(object a)
        {
            if (m_WriteCompleteDelegate != null)
              m_WriteCompleteDelegate(a);
        }

        public void ReadComplete(object a)
        {
            if (m_ReadCompleteDelegate != null)
              m_ReadCompleteDelegate(a);
        }

        /// <summary>
        /// Because the constructor is internal, only code in this assembly can create a sink. All
        /// fields start at 0 or null, the same as C# defaults.
        /// </summary>
        internal _IUSBIOInterfaceEvents3_SinkHelper()
        {
           m_dwCookie = 0;
           m_PnPRemoveNotificationDelegate = null;
           m_PnPAddNotificationDelegate = null;
           m_WriteStatusAvailableDelegate = null;
           m_WriteCompleteDelegate = null;
           m_ReadCompleteDelegate = null;
        }
    }
}
