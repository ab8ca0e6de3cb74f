/*
 * Declares the dispatch interface of a COM chart control and its event-sink interface, along with
 * one delegate type per event for managed subscribers. Calls on _DCTSChart are late-bound by
 * DispId and hand back diagram and signal objects by index. They also cover zooming, COMTRADE file
 * load and save, clipboard export, printing and page layout. The control raises events by calling
 * _DCTSChartEvents on a sink the host connects, and each delegate's parameters line up with the
 * sink method of the same name. All state lives in the COM object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace VELTETO.CTSChartNDS
{
    /// <summary>
    /// InterfaceIsIDispatch means calls go through IDispatch::Invoke using the DispId on each
    /// member, so those ids, not the member order, must match the control's type library. FHidden
    /// hides the interface from type-library browsers.
    /// </summary>
    [ComImport]
    [Guid("BFF827A2-6347-11D2-956A-00A0C96125B2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _DCTSChart


    {
        /// <summary>
        /// Index is a 16-bit value, and the returned diagram arrives as a COM interface pointer
        /// typed as TSDIAGRAM.
        /// </summary>
        [DispId(36)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TSDIAGRAM Diagram([In] short Index);

        [DispId(37)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ZoomAll();

        [DispId(38)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ZoomCursors();
        [DispId(39)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Serialization([In, MarshalAs(UnmanagedType.IUnknown)] object Archive);
        /// <summary>
        /// OpenComtrade and SaveComtrade take the file name as a BSTR and report success or failure
        /// only through the bool result.
        /// </summary>
        [DispId(40)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool OpenComtrade([In, MarshalAs(UnmanagedType.BStr)] string szFilename);
        [DispId(41)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SaveComtrade([In, MarshalAs(UnmanagedType.BStr)] string szFilename);
        [DispId(42)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        short GetRequiredHeight();
        [DispId(43)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool TriggerZoomMode();
        [DispId(44)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetZoomMode();
        [DispId(45)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void CopyToClipboard([In] double X, [In] double Y);
        [DispId(46)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RezoomXAxis();
        [DispId(47)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RezoomYAxis();
        /// <summary>
        /// The device context crosses as a raw IUnknown, and the rectangle uses 16-bit coordinates,
        /// while SetPageRect below takes 32-bit ones.
        /// </summary>
        [DispId(49)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void PrintCtrl([In, MarshalAs(UnmanagedType.IUnknown)] object pDC, [In] short left, [In] short top, [In] short right, [In] short bottom);
        /// <summary>
        /// Signals returns a TSSIGNAL by 16-bit index, and RemoveSignal takes the same kind of
        /// index.
        /// </summary>
        [DispId(54)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TSSIGNAL Signals([In] short Index);
        [DispId(62)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RemoveSignal([In] short Index);
        [DispId(64)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void CopySelectionToClipboard([In] double X);
        [DispId(65)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetPageRect([In] int left, [In] int top, [In] int right, [In] int bottom);
        /// <summary>
        /// nYStart is marshalled in both directions by reference, so after the call the caller's
        /// variable holds whatever value the control left in it. PrintPage takes it the same way.
        /// </summary>
        [DispId(66)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        short GetNumberPages([In, MarshalAs(UnmanagedType.IUnknown)] object pDC, [In, Out] ref int nYStart);
        [DispId(67)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void PrintPage([In, MarshalAs(UnmanagedType.IUnknown)] object pDC, [In] short Number, [In, Out] ref int nYStart);
        /// <summary>
        /// Diagram and Signal are 16-bit indices, the same type as the nDiag and nSig values
        /// reported by CaretMoved and the other events.
        /// </summary>
        [DispId(69)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void MoveCaret([In] short Diagram, [In] short Signal);
        [DispId(74)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        uint GetModifierFlags();
        /// <summary>
        /// UnmanagedType.Struct on an object marshals it as a VARIANT, so both the filter argument
        /// and the result are VARIANTs whose runtime type the caller has to inspect.
        /// </summary>
        [DispId(76)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetFilteredSignals([In, MarshalAs(UnmanagedType.Struct)] object Filter);
        [DispId(77)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int CopySelectionToEnhMetafile([In] double X);
        [DispId(78)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        short GetDragDropDiagram([In] int XPoint, [In] int YPoint, [In] bool bDiagram);
        [DispId(79)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void AddUnit([In, MarshalAs(UnmanagedType.BStr)] string Unit, [In, MarshalAs(UnmanagedType.BStr)] string Name);
        /// <summary>
        /// get_PropPageEnabled and set_PropPageEnabled share DispId 81 because they are the get and
        /// put accessors of one indexed property keyed by Id. IDispatch tells them apart by invoke
        /// kind, not by id.
        /// </summary>
        [DispId(81)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool get_PropPageEnabled([In] short Id);
        [DispId(81)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void set_PropPageEnabled([In] short Id, [In] bool p1);
        [DispId(84)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void CopyDiagramToClipboard([In] short nDiag);
        [DispId(85)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void CalculateHeight();
        [DispId(86)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetWatermark([In] uint nAlignment, [In, MarshalAs(UnmanagedType.BStr)] string Text, [In] bool bLogo);
        /// <summary>
        /// -550 and -552 are the standard OLE dispatch ids for the stock Refresh and AboutBox
        /// methods, so hosts that invoke those stock members by id reach these two.
        /// </summary>
        [DispId(-550)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Refresh();
        [DispId(-552)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void AboutBox();
    }

    /// <summary>
    /// Delegates that host code uses to subscribe to control events. They are not COM-visible
    /// (C# allows no TypeLibType on delegates), and each signature must mirror the matching
    /// _DCTSChartEvents method.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_CaretMovedEventHandler([In, Out] short nDiag, [In, Out] short nSig);
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_ComtradeLoadedEventHandler();
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_ContextMenuEventHandler([In, Out] short nDiag, [In, Out] short nSig);
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_CursorMovedEventHandler();
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_DisplayChangedEventHandler();
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_FocusLostEventHandler();
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_HandleExistsEventHandler();
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_HelpEventHandler();
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_LButtonDblClkEventHandler([In, Out] short nDiag, [In, Out] short nSig);
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_LButtonDownEventHandler([In, Out] short nDiag, [In, Out] short nSig);
    /// <summary>
    /// The Ex variants add nFlags and the XPos/YPos position as 32-bit ints on top of the diagram
    /// and signal indices carried by the plain mouse events.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_LButtonDownExEventHandler([In] int nFlags, [In, Out] short nDiag, [In, Out] short nSig, [In] int XPos, [In] int YPos);
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_LButtonUpEventHandler([In, Out] short nDiag, [In, Out] short nSig);
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_LButtonUpExEventHandler([In] int nFlags, [In, Out] short nDiag, [In, Out] short nSig, [In] int XPos, [In] int YPos);
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_MouseMoveEventHandler([In, Out] short nDiag, [In, Out] short nSig);
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_RButtonDownExEventHandler([In] int nFlags, [In, Out] short nDiag, [In, Out] short nSig, [In] int XPos, [In] int YPos);
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_RangeChangedEventHandler();
    /// <summary>
    /// lpstrText is a BSTR passed by reference, so a handler may replace the text and the new
    /// string is returned to the control.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_ToolTipEventHandler([In, Out] short nDiag, [In, Out] short nSig, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string lpstrText);
    [ComVisible(false)]
    public delegate void _DCTSChartEvents_ZoomModeChangedEventHandler();

    /// <summary>
    /// The control calls these methods by DispId 1 through 18 on the sink object the host connects,
    /// so a sink's ids must match these for the events to arrive.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("BFF827A3-6347-11D2-956A-00A0C96125B2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DCTSChartEvents
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void CursorMoved();
        /// <summary>
        /// nDiag and nSig are 16-bit indices of the same kind that Diagram and Signals take, so a
        /// handler can pass them straight back to those calls.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ContextMenu([In, Out] short nDiag, [In, Out] short nSig);
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RangeChanged();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        void DisplayChanged();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(5)]
        void HandleExists();
        [DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ComtradeLoaded();
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void CaretMoved([In, Out] short nDiag, [In, Out] short nSig);
        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void LButtonDblClk([In, Out] short nDiag, [In, Out] short nSig);
        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Help();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(10)]
        void ZoomModeChanged();
        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void LButtonDown([In, Out] short nDiag, [In, Out] short nSig);
        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void MouseMove([In, Out] short nDiag, [In, Out] short nSig);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(13)]
        void LButtonUp([In, Out] short nDiag, [In, Out] short nSig);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(14)]
        void LButtonDownEx([In] int nFlags, [In, Out] short nDiag, [In, Out] short nSig, [In] int XPos, [In] int YPos);
        [DispId(15)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void LButtonUpEx([In] int nFlags, [In, Out] short nDiag, [In, Out] short nSig, [In] int XPos, [In] int YPos);
        [DispId(16)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void FocusLost();
        [DispId(17)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ToolTip([In, Out] short nDiag, [In, Out] short nSig, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string lpstrText);
        /// <summary>
        /// RButtonDownEx is the only right-button event, and it has the same parameter layout as
        /// LButtonDownEx.
        /// </summary>
        [DispId(18)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RButtonDownEx([In] int nFlags, [In, Out] short nDiag, [In, Out] short nSig, [In] int XPos, [In] int YPos);
    }
}
