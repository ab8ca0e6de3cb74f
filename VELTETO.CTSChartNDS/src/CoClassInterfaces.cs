namespace VELTETO.CTSChartNDS
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interfaces: each carries the Guid of its default interface and names its class in
    /// CoClass, so "new TSSIGNAL()" creates a TSSIGNALClass. They add no members of their own.
    /// </summary>
    [ComImport, Guid("BFF827A2-6347-11D2-956A-00A0C96125B2"), CoClass(typeof(CTSChartClass))]
    public interface CTSChart : _DCTSChart, _DCTSChartEvents_Event
    {
    }

    [ComImport, Guid("BFF827AB-6347-11D2-956A-00A0C96125B2"), CoClass(typeof(TSDIAGRAMClass))]
    public interface TSDIAGRAM : ITSDiagram
    {
    }

    [ComImport, Guid("BFF827AD-6347-11D2-956A-00A0C96125B2"), CoClass(typeof(TSSIGNALClass))]
    public interface TSSIGNAL : ITSSignal
    {
    }

    [ComImport, Guid("BFF827B1-6347-11D2-956A-00A0C96125B2"), CoClass(typeof(TSAXISClass))]
    public interface TSAXIS : ITSAxis
    {
    }

    [ComImport, Guid("BFF827AF-6347-11D2-956A-00A0C96125B2"), CoClass(typeof(TSSIGNALPARTClass))]
    public interface TSSIGNALPART : ITSSignalPart
    {
    }

    /// <summary>
    /// Managed event view of the _DCTSChartEvents source interface; the runtime routes its events
    /// through _DCTSChartEvents_EventProvider, which advises one sink helper per handler.
    /// </summary>
    [ComEventInterface(typeof(_DCTSChartEvents), typeof(_DCTSChartEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface _DCTSChartEvents_Event
    {
        event _DCTSChartEvents_CursorMovedEventHandler CursorMoved;
        event _DCTSChartEvents_ContextMenuEventHandler ContextMenu;
        event _DCTSChartEvents_RangeChangedEventHandler RangeChanged;
        event _DCTSChartEvents_DisplayChangedEventHandler DisplayChanged;
        event _DCTSChartEvents_HandleExistsEventHandler HandleExists;
        event _DCTSChartEvents_ComtradeLoadedEventHandler ComtradeLoaded;
        event _DCTSChartEvents_CaretMovedEventHandler CaretMoved;
        event _DCTSChartEvents_LButtonDblClkEventHandler LButtonDblClk;
        event _DCTSChartEvents_HelpEventHandler Help;
        event _DCTSChartEvents_ZoomModeChangedEventHandler ZoomModeChanged;
        event _DCTSChartEvents_LButtonDownEventHandler LButtonDown;
        event _DCTSChartEvents_MouseMoveEventHandler MouseMove;
        event _DCTSChartEvents_LButtonUpEventHandler LButtonUp;
        event _DCTSChartEvents_LButtonDownExEventHandler LButtonDownEx;
        event _DCTSChartEvents_LButtonUpExEventHandler LButtonUpEx;
        event _DCTSChartEvents_FocusLostEventHandler FocusLost;
        event _DCTSChartEvents_ToolTipEventHandler ToolTip;
        event _DCTSChartEvents_RButtonDownExEventHandler RButtonDownEx;
    }
}
