/*
 * Describes a dispatch-only COM interface for a diagram: the signals it holds, its X axis and
 * indexed Y axes, per-signal selection, and conversions between client points and user values.
 * Every call goes through IDispatch by DispId, so the DispIds, not the order of the methods, must
 * match the COM object. Signals can be added, swapped or removed by interface reference, or
 * removed by short index.
 */
namespace VELTETO.CTSChartNDS
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("bff827ab-6347-11d2-956a-00a0c96125b2"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface ITSDiagram
    {
        [DispId(15), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)]
        TSSIGNAL Signals(short Index);
        [DispId(0x10), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)]
        TSAXIS YAxis(short Index);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x12)]
        bool AddSignal([MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig);
        /// <summary>
        /// AddSignal, RemoveSignal and ExchangeSignal each return a bool from the control, so the
        /// caller must check it to learn whether the diagram accepted the change.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x13)]
        bool RemoveSignal([MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig);
        [DispId(20), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool ExchangeSignal([MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig1, [MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig2);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(0x18)]
        bool get_SignalSelected(short Index);
        /// <summary>
        /// This getter and the setter below share DispId 0x18 and form one indexed property keyed
        /// by Index; p1 is the value written by a property put.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(0x18)]
        void set_SignalSelected(short Index, bool p1);
        [DispId(0x19), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RezoomYAxis();
        [DispId(0x1b), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetCursorXValue();
        [DispId(0x1c), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetCursorYValue(short Index);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x1d), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        TSAXIS XAxis();
        [DispId(30), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool GetClientPoint(short Axis, double XPos, double YPos, ref int XPoint, ref int YPoint);
        /// <summary>
        /// XPoint and YPoint are passed by reference, so the control writes the client coordinates
        /// into the caller's variables. The bool result tells the caller whether those values were
        /// set.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x20)]
        double GetUserXValue(int XPos, int YPos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x21)]
        double GetUserYValue(short Index, int XPos, int YPos);
        /// <summary>
        /// GetUserXValue and GetUserYValue go the other way, from int client positions to doubles.
        /// The Y variant adds a short Index, matching the indexed YAxis.
        /// </summary>
        [DispId(0x22), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Struct)]
        object GetFilteredSignals([MarshalAs(UnmanagedType.Struct)] object Filter);
        /// <summary>
        /// Filter and the result are VARIANTs, so the returned object needs a runtime type check
        /// and cast by the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x25)]
        bool RemoveSignalByIndex(short Index);
    }
}
