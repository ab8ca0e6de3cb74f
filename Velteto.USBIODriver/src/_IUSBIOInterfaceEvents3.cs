/*
 * Declares the COM event source as a dispatch-only contract: a sink receives each notification by
 * its DispId through IDispatch, with a single IDispatch argument. The five DispIds pair with the
 * five events of _IUSBIOInterfaceEvents3_Event, and the two delegates here supply that interface's
 * handler types for the plug-and-play events.
 */
namespace Velteto.USBIODriver {
    
    /// <summary>
    /// ComImport together with InterfaceIsIDispatch means that callers reach these methods by
    /// DispId through IDispatch, not by vtable slot; the GUID identifies the interface to COM.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("56C8E234-BBE0-4422-9654-1E30EEF9A7FD")]
    public interface _IUSBIOInterfaceEvents3 {
        
        /// <summary>
        /// The DispId numbers, not the order of declaration, decide which notification reaches
        /// which method, so changing a number routes that event elsewhere; InternalCall marks the
        /// methods as having no managed body.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(1)]
        void ReadComplete([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Obj);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(2)]
        void WriteComplete([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Obj);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(3)]
        void WriteStatusAvailable([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Obj);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(4)]
        void PnPAddNotification([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Obj);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(5)]
        void PnPRemoveNotification([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Obj);
    }
    
    /// <summary>
    /// Has the same shape as the three handler delegates declared with the event interface: one In
    /// parameter marshalled as IDispatch.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IUSBIOInterfaceEvents3_PnPAddNotificationEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In()] object Obj);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IUSBIOInterfaceEvents3_PnPRemoveNotificationEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In()] object Obj);
}
