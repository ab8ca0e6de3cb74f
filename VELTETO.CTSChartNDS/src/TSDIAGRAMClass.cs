/*
 * Exposes a creatable COM coclass to managed code as a class whose members are all extern stubs,
 * so no managed logic runs here and the runtime forwards each call to the native object. Signals,
 * YAxis and XAxis return further COM interface pointers. A caller reaches the signal and axis
 * objects through them, adds, removes or swaps signals, and converts between data values and
 * integer client coordinates. Every index argument is a short, so indices are limited to -32768
 * through 32767.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace VELTETO.CTSChartNDS
{
	/// <summary>
	/// Because the class is ComImport with this Guid, `new TSDIAGRAMClass()` makes the runtime
	/// create the COM object registered under that class ID. ClassInterfaceType.None means no class
	/// interface is generated, so calls go through ITSDiagram and TSDIAGRAM.
	/// </summary>
	[ComImport, Guid("BFF827AC-6347-11D2-956A-00A0C96125B2"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
	public class TSDIAGRAMClass : ITSDiagram, TSDIAGRAM
	{
		/// <summary>
		/// The returned interface pointer comes back wrapped in a runtime callable wrapper. A
		/// signal index beyond the short range cannot be expressed here.
		/// </summary>
		[DispId(15)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern TSSIGNAL Signals(short Index);

		[DispId(16)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern TSAXIS YAxis(short Index);

		/// <summary>
		/// Sig must be an object the marshaller can pass as a TSSIGNAL interface pointer, such as a
		/// TSSIGNALClass instance. The bool is whatever the native side returns.
		/// </summary>
		[DispId(18)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool AddSignal([In][MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig);

		[DispId(19)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool RemoveSignal([In][MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig);

		[DispId(20)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool ExchangeSignal([In][MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig1, [In][MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig2);

		/// <summary>
		/// The getter and setter share dispatch ID 24, which is how COM pairs the get and put
		/// accessors of one indexed property. p1 is the value being put.
		/// </summary>
		[DispId(24)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool get_SignalSelected(short Index);

		[DispId(24)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void set_SignalSelected(short Index, [In] bool p1);

		[DispId(25)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void RezoomYAxis();

		[DispId(27)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetCursorXValue();

		/// <summary>
		/// The Y methods take a short Index, while the X methods take none, so X is queried once
		/// and Y is queried per index.
		/// </summary>
		[DispId(28)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetCursorYValue(short Index);

		[DispId(29)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern TSAXIS XAxis();

		/// <summary>
		/// XPoint and YPoint are passed by reference so the native side can write the computed
		/// client coordinates back into the caller's variables.
		/// </summary>
		[DispId(30)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool GetClientPoint(short Axis, double XPos, double YPos, ref int XPoint, ref int YPoint);

		[DispId(32)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetUserXValue(int XPos, int YPos);

		[DispId(33)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetUserYValue(short Index, int XPos, int YPos);

		/// <summary>
		/// Filter and the result are both marshalled as VARIANTs (UnmanagedType.Struct on object),
		/// so the caller must cast the returned object to whatever type it actually holds.
		/// </summary>
		[DispId(34)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetFilteredSignals([In][MarshalAs(UnmanagedType.Struct)] object Filter);

		/// <summary>
		/// Takes the same short index type that Signals uses, whereas RemoveSignal needs the signal
		/// object itself.
		/// </summary>
		[DispId(37)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool RemoveSignalByIndex(short Index);
	}
}
