/*
 * Nested inside BaseSweepTest.TestResults.TraceResults, this file defines a calculation collection
 * and two result collections, plus the attributes that give each collection's units.
 * BaseCalculationCollection passes each memory, validity and XML call in this part straight to its
 * mImpedance field, so that field must be set before any of them is called. GainPhaseCollection
 * and ImpedanceCollection each set their own list of format modes when built with settings. Each
 * also carries a table of UnitAttribute and EmptyUnitAttribute entries that map a format mode and
 * display mode pair to a unit string, which HasUnit and GetUnit answer. ImpedanceCollection can
 * also turn an impedance value into an admittance in siemens.
 */
using System;
using System.Xml;

using System.ComponentModel.Design;
using Velteto.BodeAnalyzer.Helper;

using Velteto.BodeAnalyzer.UI.Globalization;

using Velteto.BodeAnalyzer;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
	/// <summary>
	/// Sweep test
	/// </summary>
	/// <remarks>Documented by Dev05, 2009-03-24</remarks>
	public partial class BaseSweepTest : BaseTest
	{
		#region TestResults
		/// <summary>
		/// Test results of sweep test
		/// </summary>
		/// <remarks>Documented by Dev05, 2009-03-24</remarks>
        public partial class TestResults : GlobalizedObject, ITestResults, ICustomXMLSerializable
		{
		    #region TraceResults

            public partial class TraceResults : ICustomXMLSerializable
            {
			public partial class BaseCalculationCollection : BaseSweepTest.TestResults.TraceResults.BaseCollectionSkeleton, IMeasurementCollection, ICustomXMLSerializable
			{
				#region IMeasurementCollection Members

				/// <summary>
				/// Adds a memory slot by calling the same method on mImpedance; this collection
				/// holds no slot state of its own in this part.
				/// </summary>
				public void AddMemorySlot()
				{
					this.mImpedance.AddMemorySlot();
				}

				/// <summary>
				/// Removes a slot through mImpedance, so the slot count seen here and in mImpedance
				/// stays the same.
				/// </summary>
				public void RemoveMemorySlot()
				{
					this.mImpedance.RemoveMemorySlot();
				}

				/// <summary>
				/// Copies the current data into memory through mImpedance; memory-based display
				/// modes such as DataMinusMemory use that memory.
				/// </summary>
				public void CopyToMemory()
				{
                    this.mImpedance.CopyToMemory();
				}

				public void DeleteMemory()
				{
                    this.mImpedance.DeleteMemory();
				}

				/// <summary>
				/// Passes the slot index and init type unchanged to mImpedance, so any range check
				/// on memSlot happens there.
				/// </summary>
				public void InitMemoryArray(int memSlot, MemoryInit initType)
				{
                    this.mImpedance.InitMemoryArray(memSlot, initType);
				}

				/// <summary>
				/// Both validity checks return mImpedance's answer unchanged, so this collection is
				/// valid exactly when mImpedance says it is.
				/// </summary>
				public bool IsDataArrayValid()
				{
                    return this.mImpedance.IsDataArrayValid();
				}

				public bool IsMemoryValid()
				{
                    return this.mImpedance.IsMemoryValid();
				}

				public int NumberOfMemorySlots()
				{
                    return this.mImpedance.NumberOfMemorySlots();
				}

				public void ResetData()
				{
                    this.mImpedance.ResetData();
				}

				/// <summary>
				/// Returns mImpedance's result unchanged, so the bool reports whatever mImpedance
				/// reports.
				/// </summary>
				public bool SetAVGToMeas()
				{
                    return this.mImpedance.SetAVGToMeas();
				}

				/// <summary>
				/// Slot count and the init flag go to mImpedance unchanged; calling this again
				/// re-runs setup there with the new count.
				/// </summary>
				public void SetupMemorySlots(int nrOfSlots, bool initMemorySlots)
				{
                    this.mImpedance.SetupMemorySlots(nrOfSlots, initMemorySlots);
				}
				#endregion

                #region ICustomXMLSerializable Members

                /// <summary>
                /// Explicit interface implementation, so it is reachable only through an
                /// ICustomXMLSerializable reference. The XML written is whatever mImpedance writes,
                /// and the `as` cast means mImpedance's type must implement ICustomXMLSerializable
                /// for the call to reach it.
                /// </summary>
                void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
                {
                    (this.mImpedance as ICustomXMLSerializable).WriteToXML(writer);
                }

                /// <summary>
                /// Reads with the same reader and the same forwarding as WriteToXML, so what is
                /// read back is what mImpedance wrote.
                /// </summary>
                void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
                {
                    (this.mImpedance as ICustomXMLSerializable).LoadFromXML(reader);
                }
                #endregion

            }

            #region GainPhaseCollection

            /// <summary>
            /// Unit table for gain/phase results, one attribute per format mode and display mode
            /// pair. AllowMultiple lets many entries sit on one class, and Inherited passes them to
            /// subclasses. MagDB gives "dB", Phase "°", PhaseRad "rad" and Tg "s" in every listed
            /// display mode. Mag, Polar, Real, Imag, Nyquist and QTg have an empty unit, because a
            /// gain ratio has no unit. The Memory display mode is listed only for QTg, so other
            /// formats in Memory mode have no entry here.
            /// </summary>
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Real, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Imag, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Nyquist, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Mag, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory)]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.MagDB, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "dB")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.Phase, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "°")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.PhaseRad, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "rad")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.Tg, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "s")]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Polar, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Real, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Imag, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Nyquist, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Mag, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory)]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.MagDB, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "dB")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.Phase, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "°")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.PhaseRad, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "rad")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.Tg, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "s")]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Polar, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Real, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Imag, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Nyquist, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Mag, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.MagDB, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory, "dB")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.Phase, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory, "°")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.PhaseRad, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory, "rad")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.Tg, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory, "s")]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Polar, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Real, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Imag, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Nyquist, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.QTg, BaseSweepTest.TestResults.DisplayMode.Data)]
			[TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.QTg, BaseSweepTest.TestResults.DisplayMode.Memory)]
			[TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.QTg, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)]
			[TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.QTg, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory)]
			[TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.QTg, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory)]
			[TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.QTg, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory)]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.MagDB, BaseSweepTest.TestResults.DisplayMode.Data, "dB")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.Phase, BaseSweepTest.TestResults.DisplayMode.Data, "°")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.PhaseRad, BaseSweepTest.TestResults.DisplayMode.Data, "rad")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.Tg, BaseSweepTest.TestResults.DisplayMode.Data, "s")]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Polar, BaseSweepTest.TestResults.DisplayMode.Data)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Real, BaseSweepTest.TestResults.DisplayMode.Data)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Imag, BaseSweepTest.TestResults.DisplayMode.Data)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Nyquist, BaseSweepTest.TestResults.DisplayMode.Data)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Mag, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory)]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.MagDB, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "dB")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.Phase, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "°")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.PhaseRad, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "rad")]
            [TraceResults.UnitAttribute(BaseTest.FormatMode.Tg, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "s")]
			[TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Polar, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Mag, BaseSweepTest.TestResults.DisplayMode.Data)]
            public class GainPhaseCollection : BaseCollection
            {
                #region Construction

                // Builds the collection without settings. It does not set m_FormatList, unlike the
                // constructor below.
                public GainPhaseCollection() { }
                // Passes settings and the owning TraceResults to BaseCollection, then sets the
                // formats this collection offers.
                public GainPhaseCollection(BaseSweepTestSettings settings, TraceResults results) :
                    base(settings, results)
                {
                    // Ten format modes, in the order given; the order of this array is the order
                    // callers of m_FormatList see. Every format here also has entries in the unit
                    // table above.
                    m_FormatList = new FormatMode[] {
						FormatMode.Mag,
                        FormatMode.MagDB,
                        FormatMode.Phase,
                        FormatMode.PhaseRad,
                        FormatMode.Tg,
                        FormatMode.Polar,
                        FormatMode.Real,
                        FormatMode.Imag,
                        FormatMode.Nyquist,
                        FormatMode.QTg, };
                }

                #endregion
            }

            #endregion

            #region ImpedanceCollection

            /// <summary>
            /// Unit table for impedance results. Data, DataPlusMemory and DataMinusMemory keep the
            /// ohm-based units: Ω, "dB Ω", H for Ls, F for Cs, and an empty unit for Q.
            /// DataMultiplyByMemory squares the unit, for example Ω × Ω gives "Ω²" and MagDB
            /// becomes "dB Ω²". DataDivideByMemory cancels it, so Ω / Ω leaves Mag, Polar, Real,
            /// Imag and Nyquist empty and MagDB plain "dB". Rs, Ls, Cs and Q have no entries for
            /// multiply or divide, and Memory is listed only for QTg.
            /// </summary>
            [UnitAttribute(BaseTest.FormatMode.Mag, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "Ω²")]
            [UnitAttribute(BaseTest.FormatMode.Mag, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.MagDB, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "dB Ω")]
            [UnitAttribute(BaseTest.FormatMode.Real, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "Ω")]
			[TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.QTg, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory)]
            [UnitAttribute(BaseTest.FormatMode.MagDB, BaseSweepTest.TestResults.DisplayMode.Data, "dB Ω")]
            [UnitAttribute(BaseTest.FormatMode.Phase, BaseSweepTest.TestResults.DisplayMode.Data, "°")]
            [UnitAttribute(BaseTest.FormatMode.PhaseRad, BaseSweepTest.TestResults.DisplayMode.Data, "rad")]
            [UnitAttribute(BaseTest.FormatMode.Polar, BaseSweepTest.TestResults.DisplayMode.Data, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Real, BaseSweepTest.TestResults.DisplayMode.Data, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Imag, BaseSweepTest.TestResults.DisplayMode.Data, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Rs, BaseSweepTest.TestResults.DisplayMode.Data, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Ls, BaseSweepTest.TestResults.DisplayMode.Data, "H")]
            [UnitAttribute(BaseTest.FormatMode.Cs, BaseSweepTest.TestResults.DisplayMode.Data, "F")]
            [UnitAttribute(BaseTest.FormatMode.Tg, BaseSweepTest.TestResults.DisplayMode.Data, "s")]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Q, BaseSweepTest.TestResults.DisplayMode.Data)]
            [UnitAttribute(BaseTest.FormatMode.Nyquist, BaseSweepTest.TestResults.DisplayMode.Data, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Mag, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.MagDB, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "dB Ω")]
            [UnitAttribute(BaseTest.FormatMode.Phase, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "°")]
            [UnitAttribute(BaseTest.FormatMode.PhaseRad, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "rad")]
            [UnitAttribute(BaseTest.FormatMode.Polar, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Real, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Imag, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Rs, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Ls, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "H")]
            [UnitAttribute(BaseTest.FormatMode.Cs, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "F")]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Q, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory)]
            [UnitAttribute(BaseTest.FormatMode.Nyquist, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Tg, BaseSweepTest.TestResults.DisplayMode.DataPlusMemory, "s")]
            [UnitAttribute(BaseTest.FormatMode.Phase, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "°")]
            [UnitAttribute(BaseTest.FormatMode.PhaseRad, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "rad")]
            [UnitAttribute(BaseTest.FormatMode.Polar, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Mag, BaseSweepTest.TestResults.DisplayMode.Data, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Imag, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Rs, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Ls, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "H")]
            [UnitAttribute(BaseTest.FormatMode.Cs, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "F")]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Q, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory)]
            [UnitAttribute(BaseTest.FormatMode.Nyquist, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "Ω")]
            [UnitAttribute(BaseTest.FormatMode.Tg, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory, "s")]
            [UnitAttribute(BaseTest.FormatMode.MagDB, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "dB Ω²")]
            [UnitAttribute(BaseTest.FormatMode.Phase, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "°")]
            [UnitAttribute(BaseTest.FormatMode.PhaseRad, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "rad")]
            [UnitAttribute(BaseTest.FormatMode.Polar, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "Ω²")]
            [UnitAttribute(BaseTest.FormatMode.Real, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "Ω²")]
            [UnitAttribute(BaseTest.FormatMode.Imag, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "Ω²")]
            [UnitAttribute(BaseTest.FormatMode.Nyquist, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "Ω²")]
            [UnitAttribute(BaseTest.FormatMode.Tg, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory, "s")]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Mag, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)]
            [UnitAttribute(BaseTest.FormatMode.MagDB, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory, "dB")]
            [UnitAttribute(BaseTest.FormatMode.Phase, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory, "°")]
            [UnitAttribute(BaseTest.FormatMode.PhaseRad, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory, "rad")]
            [UnitAttribute(BaseTest.FormatMode.Tg, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory, "s")]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Polar, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Real, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Imag, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.Nyquist, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)]
            [TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.QTg, BaseSweepTest.TestResults.DisplayMode.Data)]
			[TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.QTg, BaseSweepTest.TestResults.DisplayMode.Memory)]
			[TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.QTg, BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory)]
			[TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.QTg, BaseSweepTest.TestResults.DisplayMode.DataMinusMemory)]
			[TraceResults.EmptyUnitAttribute(BaseTest.FormatMode.QTg, BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory)]
			public class ImpedanceCollection : BaseCollection
            {

                #region Construction

                // Builds the collection without settings. It leaves m_FormatList unset here.
                public ImpedanceCollection() { }
                public ImpedanceCollection(BaseSweepTestSettings settings, TraceResults results) :
                    base(settings, results)
                {
                    // Fourteen format modes: the gain/phase set plus Rs, Ls, Cs and Q, which the
                    // unit table covers only for Data, DataPlusMemory and DataMinusMemory.
                    m_FormatList = new FormatMode[] {
						FormatMode.Mag,
                        FormatMode.MagDB,
                        FormatMode.Phase,
                        FormatMode.PhaseRad,
                        FormatMode.Tg,
                        FormatMode.Polar, 
                        FormatMode.Real,
                        FormatMode.Imag,
                        FormatMode.Rs,
                        FormatMode.Ls,
                        FormatMode.Cs,
                        FormatMode.Q,
                        FormatMode.Nyquist,
                        FormatMode.QTg, };
                }
                #endregion

                #region ConvertToAdmittance
                // Returns the reciprocal of an impedance value as a new object in siemens,
                // carrying the input's f. The input object is not changed.
                public ComplexDBTg ConvertToAdmittance(ComplexDBTg imp)
                {
                    // A null input gives back a newly built object instead of null, so callers can
                    // use the result without a null check.
                    if (imp == null)
                    {
                        return new ComplexDBTg("");
                    }
                    ComplexDBTg adm = new ComplexDBTg();
                    // Admittance is the reciprocal of impedance, worked through the ComplexUI
                    // division operator: for Z = 3 + 4j, 1 / Z = (3 − 4j) / 25 = 0.12 − 0.16j. The
                    // unit is then set to "S" through a ComplexUI cast, replacing any ohm unit.
                    adm = new ComplexDBTg(1.0 / (imp as ComplexUI));
                    (adm as ComplexUI).Unit = "S";
                    // f is copied from the input so the admittance point stays at the same
                    // frequency as the impedance it came from.
                    adm.f = imp.f;
                    return adm;
                }
                #endregion
            }
            #endregion
            
            #region UnitAttribute
            /// <summary>
            /// Limited to classes. AllowMultiple lets one collection carry a full table of entries,
            /// and Inherited lets a subclass of a collection see its parent's entries through
            /// reflection when inherited attributes are asked for.
            /// </summary>
            [global::System.AttributeUsage(global::System.AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
			public class UnitAttribute : global::System.Attribute
			{
				#region Members, properties
				/// <summary>
				/// result format mode
				/// </summary>
				/// <remarks>Documented by Dev05, 2007-08-08</remarks>
				protected FormatMode mFormat;

				/// <summary>
				/// results display mode, all display modes(data field) in one format mode, e.g. mag(Data, mult, div, minus, plus)
				/// </summary>
				/// <remarks>Documented by Dev05, 2007-08-08</remarks>
				protected DisplayMode[] mDispModes;

				/// <summary>
				/// unit string for the result
				/// </summary>
				/// <remarks>Documented by Dev05, 2007-08-08</remarks>
				protected string mUnit;

				#endregion

				#region Construction

				/// <summary>
				/// Constructor that takes the format and data to be displayed
				/// </summary>
				public UnitAttribute(BaseTest.FormatMode formtMode, string unit)
				{
					this.mUnit = unit;
					this.mFormat = formtMode;
					// With no display mode given, the unit applies to every value of DisplayMode,
					// filled in by InitAllDisplayModes.
					this.InitAllDisplayModes();
				}

				/// <summary>
				/// Constructor that takes the format and data to be displayed
				/// </summary>
				public UnitAttribute(BaseTest.FormatMode formtMode, DisplayMode dispMode, string unit)
				{
					this.mUnit = unit;
					this.mFormat = formtMode;
					// Wraps the single mode in a one-element array so HasUnit and HasDisplayMode
					// can handle all three constructors with the same loop.
					this.mDispModes = new DisplayMode[] { dispMode };

				}

				/// <summary>
				/// Constructor that takes the format and data to be displayed
				/// </summary>
				public UnitAttribute(BaseTest.FormatMode formtMode, DisplayMode[] dispModes, string unit)
				{
					this.mUnit = unit;
					this.mFormat = formtMode;
					// Keeps the caller's array itself, not a copy. A null array is allowed, and
					// then HasUnit and HasDisplayMode both return false.
					this.mDispModes = dispModes;
				}
				#endregion

				#region Public properties
				public BaseTest.FormatMode Format
				{
					get
					{
						return this.mFormat;
					}
				}

				/// <summary>
				/// Returns the stored array itself, so a change made through it changes this
				/// attribute's matches.
				/// </summary>
				public DisplayMode[] DisplayModes
				{
					get
					{
						return this.mDispModes;
					}
				}

				public string Unit
				{
					get
					{
						return this.mUnit;
					}
				}

				#endregion

				#region Public method

				/// <summary>
				/// To test wether it contain the required format type
				/// </summary>
				public bool HasUnit(BaseTest.FormatMode formtMode, DisplayMode displayMode)
				{
					// Both parts must match: the format exactly, and the display mode somewhere in
					// mDispModes. For example, an entry (MagDB, Data, "dB") gives true for (MagDB,
					// Data), false for (MagDB, Memory) and false for (Phase, Data).
					if (this.mFormat == formtMode && this.mDispModes != null)
					{
						foreach (DisplayMode disp in this.mDispModes)
						{
							if (disp == displayMode)
							{
								return true;
							}
						}
					}
					return false;
				}

				/// <summary>
				/// Checks only the display mode, ignoring the format, by a linear search that stops
				/// at the first match.
				/// </summary>
				public bool HasDisplayMode(DisplayMode displayMode)
				{
					if (this.mDispModes != null)
					{
						foreach (DisplayMode disp in this.mDispModes)
						{
							if (disp == displayMode)
							{
								return true;
							}
						}
					}
					return false;
				}

				/// <summary>
				/// Checks only the format, whatever display modes are stored.
				/// </summary>
				public bool HasFormatMode(FormatMode formatMode)
				{
					return this.mFormat == formatMode;
				}

				/// <summary>
				/// Returns the unit only when HasUnit matches the pair.
				/// </summary>
				public string GetUnit(FormatMode formtMode, DisplayMode displayMode)
				{
					if (this.HasUnit(formtMode, displayMode))
					{
						return this.mUnit;
					}
					// A miss also returns string.Empty, the same value an EmptyUnitAttribute match
					// returns. Use HasUnit to tell "covered but no unit" from "not covered".
					return string.Empty;
				}

				#endregion

				/// <summary>
				/// Fills mDispModes with every DisplayMode value, so an attribute built without
				/// display modes matches any mode in HasUnit.
				/// </summary>
				protected void InitAllDisplayModes()
				{
					// Enum.GetValues returns each defined value once, ordered by its underlying
					// value. The array's length therefore follows the enum, and adding a
					// DisplayMode value widens these attributes with no change here.
					Array arr = Enum.GetValues(typeof(DisplayMode));
					this.mDispModes = new DisplayMode[arr.GetLength(0)];
					for (int i = 0; i < arr.GetLength(0); i++)
					{
						// GetValue returns object, so each value is cast back to DisplayMode
						// before it is stored.
						this.mDispModes[i] = (DisplayMode)arr.GetValue(i);
					}
				}
			}

			#endregion

			#region EmptyUnitAttribute
			/// <summary>
			/// Same usage rules as UnitAttribute, so empty entries can be mixed with unit entries
			/// on one collection and inherited in the same way.
			/// </summary>
			[global::System.AttributeUsage(global::System.AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
			public class EmptyUnitAttribute : UnitAttribute
			{
				#region Construction
				/// <summary>
				/// Passes an empty unit string to the base constructor. The pair then counts as
				/// covered in HasUnit, while GetUnit returns string.Empty for it.
				/// </summary>
				public EmptyUnitAttribute(FormatMode formatMode, DisplayMode displayMode)
					: base(formatMode, displayMode, "")
				{
				}
				public EmptyUnitAttribute(FormatMode formatMode, DisplayMode[] displayModes)
					: base(formatMode, displayModes, "")
				{
				}

				/// <summary>
				/// Uses the base constructor without display modes, so this empty entry covers
				/// every DisplayMode for the given format.
				/// </summary>
				public EmptyUnitAttribute(FormatMode formatMode)
					: base(formatMode, "")
				{
				}
				#endregion
			}

			#endregion
            }
            #endregion
        }
		#endregion		
	}

}
