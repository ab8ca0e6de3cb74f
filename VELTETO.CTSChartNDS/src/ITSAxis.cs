/*
 * Declares a dispatch-only COM interface with a single grid-spacing query, so the call is made by
 * DispId through IDispatch rather than through a vtable.
 */
namespace VELTETO.CTSChartNDS
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("bff827b1-6347-11d2-956a-00a0c96125b2"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface ITSAxis
    {
        [DispId(15), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetGridSpacing();
    }
}
