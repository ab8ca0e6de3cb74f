/*
 * Declares a creatable COM class for a native object with one late-bound call, GetGridSpacing,
 * reached by DispId.
 */
namespace VELTETO.CTSChartNDS
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeLibType 2 is FCanCreate. With ComImport and this Guid, constructing the class creates
    /// the native COM object.
    /// </summary>
    [ComImport, ClassInterface((short) 0), Guid("BFF827B2-6347-11D2-956A-00A0C96125B2"), TypeLibType((short) 2)]
    public class TSAXISClass : ITSAxis, TSAXIS
    {
        [DispId(15), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern double GetGridSpacing();
    }
}
