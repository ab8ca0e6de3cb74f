/*
 * Wraps a COM control as a creatable managed class in which the runtime supplies every method and
 * event body. Constructing the class asks COM to create the object registered under the class
 * Guid. Each call is then routed by its DispId to that object. Strings cross as BSTRs, object
 * parameters as IUnknown pointers or VARIANTs, and bool values as VARIANT_BOOL. The class declares
 * no fields, so all chart state lives in the COM object and is reached only through these calls.
 */
namespace VELTETO.CTSChartNDS
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ClassInterfaceType.None stops a class interface from being generated, so COM clients see
    /// only the listed interfaces. The TypeLibType flags mark the type as creatable and as a
    /// control, and ComImport makes the runtime provide every extern body.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), Guid("BFF827A4-6347-11D2-956A-00A0C96125B2"), ComSourceInterfaces("VELTETO.CTSChartNDS._DCTSChartEvents\x0\0"), ComImport]
    public class CTSChartClass : _DCTSChart, CTSChart, _DCTSChartEvents_Event
    {
        /// <summary>
        /// Index is a 16-bit short, so an int index needs an explicit cast. The returned COM
        /// interface pointer reaches managed code wrapped in a runtime callable wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(36)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern TSDIAGRAM Diagram(short Index);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(37)]
        public virtual extern void ZoomAll();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(38)]
        public virtual extern void ZoomCursors();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(39)]
        public virtual extern void Serialization([MarshalAs(UnmanagedType.IUnknown)] object Archive);
        /// <summary>
        /// Archive is marshalled as a plain IUnknown pointer, so the compiler accepts any object
        /// here; the interface the control expects is not visible in this signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(40)]
        public virtual extern bool OpenComtrade([MarshalAs(UnmanagedType.BStr)] string szFilename);
        /// <summary>
        /// szFilename is sent as a BSTR, and the bool the control returns is the only result this
        /// signature gives back, so ignoring it discards that answer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(41)]
        public virtual extern bool SaveComtrade([MarshalAs(UnmanagedType.BStr)] string szFilename);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(42)]
        public virtual extern short GetRequiredHeight();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(43)]
        public virtual extern bool TriggerZoomMode();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(44)]
        public virtual extern bool GetZoomMode();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(45)]
        public virtual extern void CopyToClipboard(double X, double Y);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(46)]
        public virtual extern void RezoomXAxis();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(47)]
        public virtual extern void RezoomYAxis();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(49)]
        public virtual extern void PrintCtrl([MarshalAs(UnmanagedType.IUnknown)] object pDC, short left, short top, short right, short bottom);
        /// <summary>
        /// The rectangle edges here are 16-bit shorts, unlike the int edges of SetPageRect. In an
        /// unchecked context, casting 40000 to short silently yields -25536, so large coordinates
        /// must be range-checked before they are passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(54)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern TSSIGNAL Signals(short Index);
        /// <summary>
        /// Signals and RemoveSignal both address a signal by a short index, which limits reachable
        /// positions to 0..32767.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(62)]
        public virtual extern void RemoveSignal(short Index);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(64)]
        public virtual extern void CopySelectionToClipboard(double X);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65)]
        public virtual extern void SetPageRect(int left, int top, int right, int bottom);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(66)]
        public virtual extern short GetNumberPages([MarshalAs(UnmanagedType.IUnknown)] object pDC, ref int nYStart);
        /// <summary>
        /// nYStart is passed by reference, so the control can read the caller's value and write a
        /// new one back into the same variable. PrintPage takes the same kind of ref int.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(67)]
        public virtual extern void PrintPage([MarshalAs(UnmanagedType.IUnknown)] object pDC, short Number, ref int nYStart);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(69)]
        public virtual extern void MoveCaret(short Diagram, short Signal);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(74)]
        public virtual extern uint GetModifierFlags();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(76)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetFilteredSignals([MarshalAs(UnmanagedType.Struct)] object Filter);
        /// <summary>
        /// Filter and the result both travel as VARIANTs. The returned object is whatever the
        /// runtime maps that VARIANT to, so the caller must test and cast it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(77)]
        public virtual extern int CopySelectionToEnhMetafile(double X);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(78)]
        public virtual extern short GetDragDropDiagram(int XPoint, int YPoint, bool bDiagram);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(79)]
        public virtual extern void AddUnit([MarshalAs(UnmanagedType.BStr)] string Unit, [MarshalAs(UnmanagedType.BStr)] string Name);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(81)]
        public virtual extern bool get_PropPageEnabled(short Id);
        /// <summary>
        /// get_PropPageEnabled and set_PropPageEnabled share DispId 81 and carry SpecialName, so
        /// together they form one indexed property keyed by Id. The getter is invoked as a property
        /// get and the setter as a property put, with p1 as the new value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(81)]
        public virtual extern void set_PropPageEnabled(short Id, bool p1);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(84)]
        public virtual extern void CopyDiagramToClipboard(short nDiag);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(85)]
        public virtual extern void CalculateHeight();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(86)]
        public virtual extern void SetWatermark(uint nAlignment, [MarshalAs(UnmanagedType.BStr)] string Text, bool bLogo);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-550)]
        public virtual extern void Refresh();
        /// <summary>
        /// DispId -550 is the standard OLE stock DispId for Refresh, so this maps to the control's
        /// stock method rather than to a custom one.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-552)]
        public virtual extern void AboutBox();
        /// <summary>
        /// Events of the _DCTSChartEvents source interface; the runtime wires them through
        /// _DCTSChartEvents_EventProvider.
        /// </summary>
        public virtual extern event _DCTSChartEvents_CursorMovedEventHandler CursorMoved;
        public virtual extern event _DCTSChartEvents_ContextMenuEventHandler ContextMenu;
        public virtual extern event _DCTSChartEvents_RangeChangedEventHandler RangeChanged;
        public virtual extern event _DCTSChartEvents_DisplayChangedEventHandler DisplayChanged;
        public virtual extern event _DCTSChartEvents_HandleExistsEventHandler HandleExists;
        public virtual extern event _DCTSChartEvents_ComtradeLoadedEventHandler ComtradeLoaded;
        public virtual extern event _DCTSChartEvents_CaretMovedEventHandler CaretMoved;
        public virtual extern event _DCTSChartEvents_LButtonDblClkEventHandler LButtonDblClk;
        public virtual extern event _DCTSChartEvents_HelpEventHandler Help;
        public virtual extern event _DCTSChartEvents_ZoomModeChangedEventHandler ZoomModeChanged;
        public virtual extern event _DCTSChartEvents_LButtonDownEventHandler LButtonDown;
        public virtual extern event _DCTSChartEvents_MouseMoveEventHandler MouseMove;
        public virtual extern event _DCTSChartEvents_LButtonUpEventHandler LButtonUp;
        public virtual extern event _DCTSChartEvents_LButtonDownExEventHandler LButtonDownEx;
        public virtual extern event _DCTSChartEvents_LButtonUpExEventHandler LButtonUpEx;
        public virtual extern event _DCTSChartEvents_FocusLostEventHandler FocusLost;
        public virtual extern event _DCTSChartEvents_ToolTipEventHandler ToolTip;
        public virtual extern event _DCTSChartEvents_RButtonDownExEventHandler RButtonDownEx;
    }
}
