/*
 * Declares the COM automation contract: two enums and several dual interfaces with fixed GUIDs and
 * DispIds, plus two COM-hidden interfaces that link an automated object and its automation object
 * in both directions. The collection interfaces IAutoResults, IAutoSources and IAutoReceivers
 * share one shape: an indexer at DispId 0, which COM treats as the default member, and
 * GetEnumerator at DispId -4, the DISPID_NEWENUM that lets scripts iterate with For Each. Every
 * ResultType member has a same-named property on IAutoResult, and IAutoResults.GetValues takes a
 * ResultType and returns an array of doubles.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Required for combatibility with COM+
    /// </summary>
    [ComVisible(true)]
    [Guid("ABAADB2C-7FD3-45b2-BB32-3DC5765A5C04")]
    public enum ReceiverInput
    {
        /// <summary>
        /// Implicit values 0 and 1 reach COM clients as plain integers, so inserting or reordering
        /// members changes what existing scripts pass.
        /// </summary>
        Channel,
        Source
    }

    [ComVisible(true)]
    [Guid("7E865DA8-CDEE-4db1-815A-1FD4F60EE28F")]
    public enum ResultType
    {
        /// <summary>
        /// Values run implicitly from Abs = 0 to Q = 17; adding members only at the end keeps the
        /// numbers that scripts already use.
        /// </summary>
        Abs,
        AbsDB,
        ArgDeg,
        ArgDegUnwrapped,
        ArgRad,
        ArgRadUnwrapped,
        Imag,
        Real,
        Tg,
        VSWR,
        Frequency,
        Rs,
        Ls,
        Cs,
        Rp,
        Lp,
        Cp,
        Q
    }

    /// <summary>
    /// Hidden from COM; each of these two interfaces returns the other through a property, so a
    /// pair of implementers holds references in both directions.
    /// </summary>
    [ComVisible(false)]
    public interface IAutomatedObject
    {
        IAutomationObject AutomationObject { get; }
        void DetachAutomation();
    }

    [ComVisible(false)]
    public interface IAutomationObject
    {
        IAutomatedObject AutomatedObject { get; }
        void Detach();
    }

    /// <summary>
    /// Dual interface: late-bound clients call by these DispIds and early-bound clients by vtable
    /// slot, so neither the ids nor the member order can change without breaking compiled clients.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("4D3736E8-AF28-430f-8BDB-A0B3F6A2CE9F")]
    public interface IAutoResult
    {
        [DispId(1)]
        double Frequency { get; }
        [DispId(2)]
        double Real { get; }
        [DispId(3)]
        double Imag { get; }
        [DispId(4)]
        double Abs { get; }
        [DispId(5)]
        double AbsDB { get; }
        [DispId(6)]
        double ArgDeg { get; }
        [DispId(7)]
        double ArgDegUnwrapped { get; }
        [DispId(8)]
        double ArgRad { get; }
        [DispId(9)]
        double ArgRadUnwrapped { get; }
        [DispId(10)]
        double Tg { get; }
        [DispId(11)]
        double VSWR { get; }
        [DispId(12)]
        double Rs { get; }
        [DispId(13)]
        double Ls { get; }
        [DispId(14)]
        double Cs { get; }
        [DispId(15)]
        double Rp { get; }
        [DispId(16)]
        double Lp { get; }
        [DispId(17)]
        double Cp { get; }
        [DispId(18)]
        double Q { get; }
        [DispId(-4)]
        double NullDataValue { get; set; }
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("7A1E200B-B7D2-4d42-A990-2E53D67E7CD5")]
    public interface IAutoResults
    {
        [DispId(0)]
        IAutoResult this[int Index] { get; }
        [DispId(1)]
        int IndexOf(object item);
        [DispId(2)]
        bool Contains(object item);
        [DispId(3)]
        int Count { get; }
        [DispId(4)]
        void Clear();
        [DispId(5)]
        double[] GetScaledFrequencies(double scalingFactor);
        [DispId(6)]
        double[] GetFrequencies();
        [DispId(7)]
        double[] GetValues(ResultType type);
        [DispId(8)]
        double NullDataValue { get; set; }
        [DispId(-4)]
        System.Collections.IEnumerator GetEnumerator();
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("6330C93E-1E4D-4906-B783-F2477110D035")]
    public interface IAutoSources
    {
        [DispId(0)]
        IAutoSource this[int Index] { get; }
        [DispId(1)]
        int IndexOf(object item);
        [DispId(2)]
        bool Contains(object item);
        [DispId(3)]
        int Count { get; }
        [DispId(-4)]
        System.Collections.IEnumerator GetEnumerator();
        [DispId(5)]
        double Level { get; set; }
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("CD9E718E-8C11-4069-9A5C-469F9A26BABD")]
    public interface IAutoSource
    {
        [DispId(1)]
        bool On { get; set; }
        [DispId(2)]
        double Frequency { get; set; }
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("68A35EBB-CFDB-4150-A701-897C6F28306A")]
    public interface IAutoReceivers
    {
        [DispId(0)]
        IAutoReceiver this[int Index] { get; }
        [DispId(1)]
        int IndexOf(object item);
        [DispId(2)]
        bool Contains(object item);
        [DispId(3)]
        int Count { get; }
        [DispId(-4)]
        System.Collections.IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Also a dual COM interface, but it extends the COM-hidden IAutomationObject, so implementers
    /// must provide AutomatedObject and Detach as well.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("1CE986A7-F310-4514-928C-DDF6255358FF")]
    public interface IAutoSingleFreqSetting : IAutomationObject
    {
        [DispId(1)]
        double SourceFrequency { get; set; }
        [DispId(2)]
        double ReferenceResistance { get; set; }
        [DispId(3)]
        double Level { get; set; }
    }
}
