/*
 * Declares the managed wrapper class for a COM coclass identified by its GUID, exposing a formula
 * built from exponential and sinusoid terms plus an indexed list of X/Y data points that can be
 * set, inserted, removed, read back or taken from external arrays. Every method is extern, so each
 * call goes to the COM object, and no state lives on the managed side.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace VELTETO.CTSChartNDS
{
    /// <summary>
    /// ComImport with this GUID makes `new TSSIGNALPARTClass()` create the registered COM object
    /// rather than a managed one. ClassInterface None means no class interface is generated, so
    /// callers work through the two implemented interfaces.
    /// </summary>
    [ComImport, Guid("BFF827B0-6347-11D2-956A-00A0C96125B2")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class TSSIGNALPARTClass : VELTETO.CTSChartNDS.ITSSignalPart, VELTETO.CTSChartNDS.TSSIGNALPART
    {

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        public extern virtual void AddFormulaValue([In] double Amplitude, [In] double Frequency, [In] double Phi, [In] double TauInv);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        public extern virtual void AddFormulaExponential([In] double Amplitude, [In] double TauInv);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        public extern virtual void AddFormulaSinus([In] double Amplitude, [In] double Frequency, [In] double Phi);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        public extern virtual void ClearFormula();
        /// <summary>
        /// Point is a 16-bit short, so only indices from -32768 to 32767 can be passed to this and
        /// the other per-point calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(8)]
        public extern virtual bool SetData([In] short Point, [In] double X, [In] double Y);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(9)]
        public extern virtual bool RemoveData([In] short Point);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(10)]
        public extern virtual bool InsertData([In] short Point, [In] double X, [In] double Y);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(11)]
        public extern virtual void ClearAll();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(12)]
        public extern virtual double GetXData([In] short Point);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(13)]
        public extern virtual double GetYData([In] short Point);
        /// <summary>
        /// pArray crosses as a raw IUnknown, so it must be an object the runtime can expose as a
        /// COM interface. Start and Count are 32-bit, unlike the 16-bit Point index of the other
        /// data calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(14)]
        public extern virtual void SetExternalXArray([In, MarshalAs(UnmanagedType.IUnknown)] object pArray, [In] int Start, [In] int Count);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(15)]
        public extern virtual void SetExternalYArray([In, MarshalAs(UnmanagedType.IUnknown)] object pArray, [In] int Start, [In] int Count, [In] short nType);

    }
}
