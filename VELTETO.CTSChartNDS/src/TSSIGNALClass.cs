/*
 * Wraps a creatable COM coclass for one signal, and every member is an extern stub that the
 * runtime forwards to the native object, so the signal's data lives on the native side. Points are
 * addressed in two ways. Some members take a position: the data methods with short indices and
 * their Long twins with int indices. Others take a double X, such as GetValue, GetLeftIndex and
 * the state and reference methods. Other signals are passed in as COM interface pointers, and bulk
 * data crosses the boundary as VARIANTs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace VELTETO.CTSChartNDS
{
	/// <summary>
	/// `new TSSIGNALClass()` makes the runtime create the COM object registered under this class
	/// ID. With ClassInterfaceType.None, the members are reached through ITSSignal and TSSIGNAL
	/// rather than through a generated class interface.
	/// </summary>
	[ComImport, Guid("BFF827AE-6347-11D2-956A-00A0C96125B2"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
	public class TSSIGNALClass : ITSSignal, TSSIGNAL
	{
		/// <summary>
		/// InternalCall with MethodCodeType.Runtime marks each body as supplied by the runtime's
		/// COM call path. PreserveSig keeps the declared return type as the native one instead of
		/// turning a returned HRESULT into an exception. Every member below carries the same
		/// attribute.
		/// </summary>
		[DispId(22)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void ClearAll();

		/// <summary>
		/// [In] on a by-value double only documents direction, because the value is passed to the
		/// native call either way.
		/// </summary>
		[DispId(23)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetMinYValue([In] double XMin, [In] double XMax);

		[DispId(24)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetMaxYValue([In] double XMin, [In] double XMax);

		[DispId(25)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetValue([In] double X);

		[DispId(26)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetValue([In] double X, [In] double Y);

		[DispId(27)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetReferenceValue([In] double X);

		[DispId(28)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetReferenceValue([In] double X, [In] double Y);

		/// <summary>
		/// Text is converted from the managed string to a BSTR for the call, and Marker goes across
		/// as a 16-bit value.
		/// </summary>
		[DispId(29)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetStateValue([In] double X, [In] short Marker, [In][MarshalAs(UnmanagedType.BStr)] string Text);

		[DispId(30)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern short GetStateMarker([In] double X);

		/// <summary>
		/// The marshaller turns the returned BSTR into a managed string and frees the native one.
		/// </summary>
		[DispId(31)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetStateText([In] double X);

		/// <summary>
		/// The formula methods all lead with the same short Index, and ClearFormula takes only that
		/// index.
		/// </summary>
		[DispId(32)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void AddFormulaValue([In] short Index, [In] double Amplitude, [In] double Frequency, [In] double Phi, [In] double TauInv);

		[DispId(33)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void AddFormulaExponential([In] short Index, [In] double Amplitude, [In] double TauInv);

		[DispId(34)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void AddFormulaSinus([In] short Index, [In] double Amplitude, [In] double Frequency, [In] double Phi);

		[DispId(35)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void ClearFormula([In] short Index);

		/// <summary>
		/// Sig1 and Sig2 each go across as TSSIGNAL interface pointers, so both must be objects the
		/// marshaller can expose through that interface, such as other TSSIGNALClass instances. Sum
		/// and SetRefSignals take the same pair of types.
		/// </summary>
		[DispId(36)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool Difference([In][MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig1, [In][MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig2);

		[DispId(37)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool Sum([In][MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig1, [In][MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig2);

		/// <summary>
		/// This getter and setter share dispatch ID 39, the COM pattern for one indexed property.
		/// The SigPartType and UserInfo pairs below follow the same pattern with their own IDs.
		/// </summary>
		[DispId(39)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double get_SigPartDeltaX(short Index);

		[DispId(39)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void set_SigPartDeltaX(short Index, [In] double p1);

		[DispId(40)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern short get_SigPartType(short Index);

		[DispId(40)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void set_SigPartType(short Index, [In] short p1);

		/// <summary>
		/// Inverse and Copy take a single other signal as an interface pointer and return nothing,
		/// so the call itself reports no outcome.
		/// </summary>
		[DispId(41)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Inverse([In][MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig1);

		[DispId(42)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void ConvertToSample();

		/// <summary>
		/// SetData, GetXData, GetYData, InsertData and RemoveData take short positions, which caps
		/// them at 32767. For example, casting 40000 to short yields -25536, so a position that
		/// large has to go through the Long variants with int indices.
		/// </summary>
		[DispId(45)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool SetData([In] short Point, [In] double X, [In] double Y);

		[DispId(46)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetXData([In] short Point);

		[DispId(47)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetYData([In] short Point);

		/// <summary>
		/// The count comes back as a short, so a count above 32767 cannot be represented;
		/// GetNumDataLong is the int-typed counterpart.
		/// </summary>
		[DispId(48)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern short GetNumData();

		[DispId(50)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int get_UserInfo(short Index);

		[DispId(50)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void set_UserInfo(short Index, [In] int p1);

		[DispId(51)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetValueX([In] double t);

		[DispId(52)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetValueY([In] double t);

		[DispId(53)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool SetRefSignals([In][MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig1, [In][MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig2);

		/// <summary>
		/// Sends one Y value and a BSTR text per position, without the X that SetData takes.
		/// </summary>
		[DispId(55)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool SetBarData([In] short Point, [In] double Y, [In][MarshalAs(UnmanagedType.BStr)] string Text);

		/// <summary>
		/// As with GetStateText, the returned BSTR becomes a managed string.
		/// </summary>
		[DispId(56)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetTextData([In] short Point);

		[DispId(61)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool InsertData([In] short Point, [In] double X, [In] double Y);

		[DispId(62)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool RemoveData([In] short Point);

		/// <summary>
		/// Returns another COM interface, TSSIGNALPART, wrapped for managed use. It takes the same
		/// short index type as the SigPart accessors.
		/// </summary>
		[DispId(64)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern TSSIGNALPART Part(short Index);

		/// <summary>
		/// vaData is marshalled as a VARIANT, so a managed double[] goes across as a SAFEARRAY of
		/// doubles inside it. Leaving [In] off the by-value lfXStart makes no difference.
		/// </summary>
		[DispId(65)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetValueArray(double lfXStart, [In][MarshalAs(UnmanagedType.Struct)] object vaData);

		/// <summary>
		/// lpszNewValue is converted to a BSTR, while X, Y and nStyle are passed unchanged.
		/// </summary>
		[DispId(69)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void AddComment(double X, double Y, [In][MarshalAs(UnmanagedType.BStr)] string lpszNewValue, int nStyle);

		[DispId(70)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void RemoveAllComments();

		[DispId(71)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void AddInvalidX([In] double X);

		[DispId(72)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void RemoveAllInvalidX();

		[DispId(73)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Copy([In][MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig1);

		/// <summary>
		/// The Long variants mirror SetData, GetNumData, GetXData, GetYData, InsertData and
		/// RemoveData, but use int positions and counts, reaching 2,147,483,647.
		/// </summary>
		[DispId(76)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool SetDataLong([In] int Point, [In] double X, [In] double Y);

		[DispId(77)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int GetNumDataLong();

		[DispId(78)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetXDataLong([In] int Point);

		[DispId(79)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetYDataLong([In] int Point);

		[DispId(80)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool InsertDataLong([In] int Point, [In] double X, [In] double Y);

		[DispId(81)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool RemoveDataLong([In] int Point);

		/// <summary>
		/// The count and the index are both ints, so a loop can feed the loop variable straight
		/// into GetInvalidX without a cast.
		/// </summary>
		[DispId(82)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int GetNumInvalidX();

		[DispId(83)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetInvalidX([In] int Index);

		/// <summary>
		/// InsertDataBlock, MergeDataBlock and ReplaceDataBlock take the whole block as one VARIANT
		/// and return an int from the native side, so one call moves many points instead of one
		/// call per point.
		/// </summary>
		[DispId(84)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int InsertDataBlock([In] int Point, [In][MarshalAs(UnmanagedType.Struct)] object vaData);

		[DispId(85)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int MergeDataBlock([In][MarshalAs(UnmanagedType.Struct)] object vaData);

		/// <summary>
		/// Start and End are ints, the same type the Long data methods use.
		/// </summary>
		[DispId(86)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int RemoveDataBlock([In] int Start, [In] int End);

		/// <summary>
		/// Takes an X value and returns an int, the type GetXDataLong and GetYDataLong accept, so
		/// the result can be passed to them without narrowing.
		/// </summary>
		[DispId(87)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int GetLeftIndex([In] double X);

		/// <summary>
		/// Like InsertDataBlock, this pairs an int Start with a VARIANT block and returns an int
		/// from the native side.
		/// </summary>
		[DispId(90)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int ReplaceDataBlock([In] int Start, [In][MarshalAs(UnmanagedType.Struct)] object vaData);
	}
}
