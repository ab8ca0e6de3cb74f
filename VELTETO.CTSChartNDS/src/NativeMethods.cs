/*
 * Declares two late-bound COM interfaces that .NET code uses to call native objects holding X/Y
 * data: one for a whole signal and one for a single part obtained from it. The runtime forwards
 * each call to the native object's IDispatch, which picks the member by its DispId. The DispId
 * numbers, not the method names or their order here, decide what runs. Data goes in point by
 * point, in VARIANT-wrapped blocks, or as formula terms, and is read back by X or by point index.
 * Several calls take other signal objects as operands.
 */
namespace VELTETO.CTSChartNDS
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeLibType 0x1000 is TypeLibTypeFlags.FDispatchable and InterfaceType 2 is
    /// ComInterfaceType.InterfaceIsIDispatch, so no vtable layout is assumed and member order does
    /// not matter. ComImport with this Guid declares an existing interface, so the Guid must match
    /// the interface id the native object accepts in QueryInterface, or the cast to this type
    /// fails.
    /// </summary>
    [TypeLibType((short) 0x1000)]
    [Guid("BFF827AD-6347-11D2-956A-00A0C96125B2")]
    [InterfaceType((short) 2)]
    [ComImport]
    public interface ITSSignal
    {
        /// <summary>
        /// Every member carries this same MethodImpl set, which leaves the body to the runtime's
        /// COM interop stub. Changing a DispId silently routes the call to a different native
        /// member.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ClearAll();
        /// <summary>
        /// GetStateText and GetStateMarker take the same X that SetStateValue takes together with a
        /// marker and a text; the BSTR result arrives as a managed string.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(31)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetStateText([In] double X);
        /// <summary>
        /// GetMinYValue and GetMaxYValue take an X interval given as two doubles and return a
        /// single double each.
        /// </summary>
        [DispId(23)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetMinYValue([In] double XMin, [In] double XMax);
        [DispId(24)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetMaxYValue([In] double XMin, [In] double XMax);
        [DispId(25)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetValue([In] double X);
        /// <summary>
        /// The value calls are keyed by an X coordinate, while SetData, GetXData and similar calls
        /// further down are keyed by a point index.
        /// </summary>
        [DispId(26)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetValue([In] double X, [In] double Y);
        [DispId(27)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetReferenceValue([In] double X);
        [DispId(28)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetReferenceValue([In] double X, [In] double Y);
        [DispId(29)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetStateValue([In] double X, [In] short Marker, [In, MarshalAs(UnmanagedType.BStr)] string Text);
        [DispId(30)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short GetStateMarker([In] double X);
        /// <summary>
        /// These signal-level formula calls take a short Index as their first argument. The part
        /// interface below has the same calls without it, because there the part is already chosen
        /// through Part.
        /// </summary>
        [DispId(32)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddFormulaValue([In] short Index, [In] double Amplitude, [In] double Frequency, [In] double Phi, 
            [In] double TauInv);
        /// <summary>
        /// 0x21 is 33. Hex and decimal DispIds are mixed in this file, so compare them by value
        /// when adding members: 33 and 35 fill the gaps between 32, 34 and 36.
        /// </summary>
        [DispId(0x21)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddFormulaExponential([In] short Index, [In] double Amplitude, [In] double TauInv);
        [DispId(34)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddFormulaSinus([In] short Index, [In] double Amplitude, [In] double Frequency, [In] double Phi);
        [DispId(0x23)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ClearFormula([In] short Index);
        /// <summary>
        /// Difference, Sum and SetRefSignals take two signal objects, and Inverse and Copy take
        /// one. Each argument is passed as an interface pointer through
        /// MarshalAs(UnmanagedType.Interface).
        /// </summary>
        [DispId(36)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Difference([In, MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig1, 
            [In, MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig2);
        [DispId(37)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Sum([In, MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig1, [In, MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig2);
        /// <summary>
        /// Part takes a short Index and returns an interface pointer to a part object. Its per-part
        /// calls are declared in ITSSignalPart below.
        /// </summary>
        [DispId(64)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TSSIGNALPART Part([In] short Index);
        [DispId(41)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Inverse([In, MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig1);
        [DispId(42)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ConvertToSample();
        /// <summary>
        /// Point is a short here, so these calls can only address indices from -32768 to 32767, and
        /// GetNumData returns a short count as well. The *Long variants from DispId 76 on take and
        /// return int for larger data.
        /// </summary>
        [DispId(45)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool SetData([In] short Point, [In] double X, [In] double Y);
        [DispId(46)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetXData([In] short Point);
        [DispId(47)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetYData([In] short Point);
        [DispId(48)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short GetNumData();
        [DispId(51)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetValueX([In] double t);
        [DispId(52)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetValueY([In] double t);
        [DispId(53)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool SetRefSignals([In, MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig1, [In, MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig2);
        [DispId(55)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool SetBarData([In] short Point, [In] double Y, [In, MarshalAs(UnmanagedType.BStr)] string Text);
        /// <summary>
        /// 0x38 is 56.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x38)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetTextData([In] short Point);
        [DispId(61)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool InsertData([In] short Point, [In] double X, [In] double Y);
        /// <summary>
        /// 0x3e is 62; with 61 it sits between the block of data calls numbered 45 to 56 and Part
        /// at 64.
        /// </summary>
        [DispId(0x3e)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool RemoveData([In] short Point);
        /// <summary>
        /// MarshalAs(UnmanagedType.Struct) on an object parameter passes it as a VARIANT, so a
        /// managed array arrives as a SAFEARRAY inside that VARIANT. SetValueArray and the
        /// *DataBlock calls all take their data this way.
        /// </summary>
        [DispId(65)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetValueArray([In] double lfXStart, [In, MarshalAs(UnmanagedType.Struct)] object vaData);
        /// <summary>
        /// nStyle is passed through as a 32-bit int, and lpszNewValue as a BSTR.
        /// </summary>
        [DispId(69)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddComment([In] double X, [In] double Y, [In, MarshalAs(UnmanagedType.BStr)] string lpszNewValue, [In] int nStyle);
        [DispId(70)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoveAllComments();
        [DispId(71)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddInvalidX([In] double X);
        [DispId(72)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoveAllInvalidX();
        [DispId(73)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Copy([In, MarshalAs(UnmanagedType.Interface)] TSSIGNAL Sig1);
        /// <summary>
        /// These are the int-indexed counterparts of SetData, GetNumData, GetXData, GetYData,
        /// InsertData and RemoveData, with their own DispIds 76 to 81. Use them whenever an index
        /// may exceed 32767.
        /// </summary>
        [DispId(76)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool SetDataLong([In] int Point, [In] double X, [In] double Y);
        [DispId(77)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetNumDataLong();
        [DispId(78)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetXDataLong([In] int Point);
        [DispId(79)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetYDataLong([In] int Point);
        [DispId(80)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool InsertDataLong([In] int Point, [In] double X, [In] double Y);
        [DispId(81)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool RemoveDataLong([In] int Point);
        /// <summary>
        /// GetNumInvalidX and GetInvalidX read back, by int index, the entries added with
        /// AddInvalidX. RemoveAllInvalidX takes no argument.
        /// </summary>
        [DispId(82)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetNumInvalidX();
        [DispId(83)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetInvalidX([In] int Index);
        /// <summary>
        /// InsertDataBlock, MergeDataBlock, RemoveDataBlock and ReplaceDataBlock return an int and
        /// use int positions, like the *Long calls.
        /// </summary>
        [DispId(84)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int InsertDataBlock([In] int Point, [In, MarshalAs(UnmanagedType.Struct)] object vaData);
        [DispId(85)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int MergeDataBlock([In, MarshalAs(UnmanagedType.Struct)] object vaData);
        [DispId(86)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int RemoveDataBlock([In] int Start, [In] int End);
        /// <summary>
        /// GetLeftIndex maps an X coordinate to an int point index, linking the X-keyed calls with
        /// the index-keyed ones.
        /// </summary>
        [DispId(87)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetLeftIndex([In] double X);
        [DispId(90)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int ReplaceDataBlock([In] int Start, [In, MarshalAs(UnmanagedType.Struct)] object vaData);
        /// <summary>
        /// get_SigPartDeltaX and set_SigPartDeltaX share DispId 39, so both address the same
        /// dispatch member, one reading and one writing it for the given Index. They are plain
        /// methods here, not a C# property.
        /// </summary>
        [DispId(39)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double get_SigPartDeltaX([In] short Index);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(39)]
        void set_SigPartDeltaX([In] short Index, [In] double p1);
        /// <summary>
        /// The same get/set pairing on DispId 40, here with a short value.
        /// </summary>
        [DispId(40)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short get_SigPartType([In] short Index);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(40)]
        void set_SigPartType([In] short Index, [In] short p1);
        /// <summary>
        /// The UserInfo pair shares DispId 50 and carries a 32-bit int value for each short Index.
        /// </summary>
        [DispId(50)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int get_UserInfo([In] short Index);
        [DispId(50)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void set_UserInfo([In] short Index, [In] int p1);
    }

    /// <summary>
    /// Same COM attributes as ITSSignal, in a different order, which has no effect. Its DispIds
    /// restart at 1 and are independent of the signal interface's numbers.
    /// </summary>
    [Guid("BFF827AF-6347-11D2-956A-00A0C96125B2")]
    [InterfaceType((short) 2)]
    [TypeLibType((short) 0x1000)]
    [ComImport]
    public interface ITSSignalPart
    {
        /// <summary>
        /// The formula calls mirror those of ITSSignal without the Index argument.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddFormulaValue([In] double Amplitude, [In] double Frequency, [In] double Phi, [In] double TauInv);
        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddFormulaExponential([In] double Amplitude, [In] double TauInv);
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddFormulaSinus([In] double Amplitude, [In] double Frequency, [In] double Phi);
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ClearFormula();
        /// <summary>
        /// Point is a short, so these part-level calls have no int-indexed variants and stay within
        /// -32768 to 32767.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool SetData([In] short Point, [In] double X, [In] double Y);
        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool RemoveData([In] short Point);
        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool InsertData([In] short Point, [In] double X, [In] double Y);
        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ClearAll();
        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetXData([In] short Point);
        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetYData([In] short Point);
        /// <summary>
        /// pArray is passed as a raw IUnknown pointer. Start and Count are 32-bit ints, and the Y
        /// version adds a short nType.
        /// </summary>
        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetExternalXArray([In, MarshalAs(UnmanagedType.IUnknown)] object pArray, [In] int Start, [In] int Count);
        [DispId(15)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetExternalYArray([In, MarshalAs(UnmanagedType.IUnknown)] object pArray, [In] int Start, [In] int Count, [In] short nType);
    }
}
