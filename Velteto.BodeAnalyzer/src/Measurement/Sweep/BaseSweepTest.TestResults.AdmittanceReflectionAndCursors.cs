/*
 * Turns impedance sweep points into admittance and reflection-coefficient points, and keeps the
 * state of measurement cursors. AdmittanceCollection and ReflectionCollection both hand an
 * ImpedanceCollection to the BaseCalculationCollection constructor and override ConvertValue,
 * which maps one impedance point to one derived point at the same frequency. Their unit attributes
 * pair each format mode with a display mode and a unit string. TestCursor holds an enabled flag
 * and a frequency and writes or reads them as one XML element. TestCursorArray allocates a
 * fixed-length array of such cursors, each disabled and with a NaN frequency.
 */
#pragma warning disable 1591

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    /// <summary>
    /// Base class for sweep tests
    /// </summary>
    public partial class BaseSweepTest : BaseTest
    {
        public partial class TestResults : Velteto.BodeAnalyzer.UI.Globalization.GlobalizedObject, ITestResults, ICustomXMLSerializable
        {
            public partial class TraceResults : ICustomXMLSerializable
            {
                /// <summary>
                /// Two read-out sources, Measurement and Memory; nothing in this file switches on
                /// them.
                /// </summary>
                public enum ReadOutMode
                {
                    Measurement,
                    Memory
                }

                public enum IndexerResult
                {
                    /// <summary>
                    /// Point from measurment
                    /// </summary>
                    Measurement,
                    /// <summary>
                    /// Average of complete trace
                    /// </summary>
                    Average,
                    /// <summary>
                    /// Minimum of complete trace (if log: in dB)
                    /// </summary>
                    Minimum,
                    /// <summary>
                    /// Maximim of complete trace (if log: in dB)
                    /// </summary>
                    Maximum
                }

                /// <summary>
                /// Private selector with three cases, Name, Memory and Data; the code here does not
                /// use it.
                /// </summary>
                private enum DispNameType
                {
                    Name,
                    Memory,
                    Data
                }

                /// <summary>
                /// Each UnitAttribute pairs one format mode with one display mode and gives the
                /// unit text for that pair, while EmptyUnitAttribute marks a pair with no unit.
                /// Products of two admittance traces carry S² (dB S² for MagDB). Dividing by memory
                /// leaves Mag, Polar, Real, Imag and Nyquist unitless and MagDB in plain dB. Phase
                /// stays in ° or rad and Tg in s whatever the display mode. Rp, Lp, Cp and Q have
                /// entries only for Data, DataPlusMemory and DataMinusMemory, and QTg is unitless
                /// in every listed mode.
                /// </summary>
                [UnitAttribute(BaseTest.FormatMode.Mag, DisplayMode.DataPlusMemory, "S")]
                [UnitAttribute(BaseTest.FormatMode.PhaseRad, DisplayMode.DataDivideByMemory, "rad")]
                [UnitAttribute(BaseTest.FormatMode.Phase, DisplayMode.DataMinusMemory, "°")]
                [UnitAttribute(BaseTest.FormatMode.PhaseRad, DisplayMode.DataMinusMemory, "rad")]
                [EmptyUnitAttribute(BaseTest.FormatMode.QTg, DisplayMode.DataPlusMemory)]
                [UnitAttribute(BaseTest.FormatMode.Mag, DisplayMode.Data, "S")]
                [UnitAttribute(BaseTest.FormatMode.MagDB, DisplayMode.Data, "dB S")]
                [UnitAttribute(BaseTest.FormatMode.Phase, DisplayMode.Data, "°")]
                [UnitAttribute(BaseTest.FormatMode.PhaseRad, DisplayMode.Data, "rad")]
                [UnitAttribute(BaseTest.FormatMode.Polar, DisplayMode.Data, "S")]
                [UnitAttribute(BaseTest.FormatMode.Real, DisplayMode.Data, "S")]
                [UnitAttribute(BaseTest.FormatMode.Imag, DisplayMode.Data, "S")]
                [UnitAttribute(BaseTest.FormatMode.Rp, DisplayMode.Data, "Ω")]
                [UnitAttribute(BaseTest.FormatMode.Lp, DisplayMode.Data, "H")]
                [UnitAttribute(BaseTest.FormatMode.Cp, DisplayMode.Data, "F")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Q, DisplayMode.Data)]
                [UnitAttribute(BaseTest.FormatMode.Nyquist, DisplayMode.Data, "S")]
                [UnitAttribute(BaseTest.FormatMode.Tg, DisplayMode.Data, "s")]
                [UnitAttribute(BaseTest.FormatMode.MagDB, DisplayMode.DataPlusMemory, "dB S")]
                [UnitAttribute(BaseTest.FormatMode.Phase, DisplayMode.DataPlusMemory, "°")]
                [UnitAttribute(BaseTest.FormatMode.PhaseRad, DisplayMode.DataPlusMemory, "rad")]
                [UnitAttribute(BaseTest.FormatMode.Polar, DisplayMode.DataPlusMemory, "S")]
                [UnitAttribute(BaseTest.FormatMode.Real, DisplayMode.DataPlusMemory, "S")]
                [UnitAttribute(BaseTest.FormatMode.Imag, DisplayMode.DataPlusMemory, "S")]
                [UnitAttribute(BaseTest.FormatMode.Rp, DisplayMode.DataPlusMemory, "Ω")]
                [UnitAttribute(BaseTest.FormatMode.Lp, DisplayMode.DataPlusMemory, "H")]
                [UnitAttribute(BaseTest.FormatMode.Cp, DisplayMode.DataPlusMemory, "F")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Q, DisplayMode.DataPlusMemory)]
                [UnitAttribute(BaseTest.FormatMode.Nyquist, DisplayMode.DataPlusMemory, "S")]
                [UnitAttribute(BaseTest.FormatMode.Tg, DisplayMode.DataPlusMemory, "s")]
                [UnitAttribute(BaseTest.FormatMode.Mag, DisplayMode.DataMinusMemory, "S")]
                [UnitAttribute(BaseTest.FormatMode.MagDB, DisplayMode.DataMinusMemory, "dB S")]
                [UnitAttribute(BaseTest.FormatMode.Polar, DisplayMode.DataMinusMemory, "S")]
                [UnitAttribute(BaseTest.FormatMode.Real, DisplayMode.DataMinusMemory, "S")]
                [UnitAttribute(BaseTest.FormatMode.Imag, DisplayMode.DataMinusMemory, "S")]
                [UnitAttribute(BaseTest.FormatMode.Rp, DisplayMode.DataMinusMemory, "Ω")]
                [UnitAttribute(BaseTest.FormatMode.Lp, DisplayMode.DataMinusMemory, "H")]
                [UnitAttribute(BaseTest.FormatMode.Cp, DisplayMode.DataMinusMemory, "F")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Q, DisplayMode.DataMinusMemory)]
                [UnitAttribute(BaseTest.FormatMode.Nyquist, DisplayMode.DataMinusMemory, "S")]
                [UnitAttribute(BaseTest.FormatMode.Tg, DisplayMode.DataMinusMemory, "s")]
                [UnitAttribute(BaseTest.FormatMode.Mag, DisplayMode.DataMultiplyByMemory, "S²")]
                [UnitAttribute(BaseTest.FormatMode.MagDB, DisplayMode.DataMultiplyByMemory, "dB S²")]
                [UnitAttribute(BaseTest.FormatMode.Phase, DisplayMode.DataMultiplyByMemory, "°")]
                [UnitAttribute(BaseTest.FormatMode.PhaseRad, DisplayMode.DataMultiplyByMemory, "rad")]
                [UnitAttribute(BaseTest.FormatMode.Polar, DisplayMode.DataMultiplyByMemory, "S²")]
                [UnitAttribute(BaseTest.FormatMode.Real, DisplayMode.DataMultiplyByMemory, "S²")]
                [UnitAttribute(BaseTest.FormatMode.Imag, DisplayMode.DataMultiplyByMemory, "S²")]
                [UnitAttribute(BaseTest.FormatMode.Nyquist, DisplayMode.DataMultiplyByMemory, "S²")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Mag, DisplayMode.DataDivideByMemory)]
                [UnitAttribute(BaseTest.FormatMode.MagDB, DisplayMode.DataDivideByMemory, "dB")]
                [UnitAttribute(BaseTest.FormatMode.Phase, DisplayMode.DataDivideByMemory, "°")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Polar, DisplayMode.DataDivideByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Real, DisplayMode.DataDivideByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Imag, DisplayMode.DataDivideByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Nyquist, DisplayMode.DataDivideByMemory)]
                [UnitAttribute(BaseTest.FormatMode.Tg, DisplayMode.DataDivideByMemory, "s")]
                [EmptyUnitAttribute(BaseTest.FormatMode.QTg, DisplayMode.Data)]
                [EmptyUnitAttribute(BaseTest.FormatMode.QTg, DisplayMode.Memory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.QTg, DisplayMode.DataDivideByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.QTg, DisplayMode.DataMinusMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.QTg, DisplayMode.DataMultiplyByMemory)]
                public class AdmittanceCollection : BaseCalculationCollection
                {
                    /// <summary>
                    /// Parameterless constructor; it passes no impedance source to the base and
                    /// does not assign m_FormatList, which only the other constructor sets.
                    /// </summary>
                    public AdmittanceCollection()
                    {
                    }

                    /// <summary>
                    /// The impedance collection goes to the base constructor, whose work finishes
                    /// before m_FormatList is assigned below.
                    /// </summary>
                    public AdmittanceCollection(ImpedanceCollection imp)
                        : base(imp)
                    {
                        // Fourteen formats are offered, in this order. Rp, Lp, Cp and Q appear
                        // here but not in ReflectionCollection, while Smith and VSWR appear only
                        // there.
                        m_FormatList = new BaseTest.FormatMode[]
                        {
                        BaseTest.FormatMode.Mag,
                        BaseTest.FormatMode.MagDB,
                        BaseTest.FormatMode.Phase,
                        BaseTest.FormatMode.PhaseRad,
                        BaseTest.FormatMode.Tg,
                        BaseTest.FormatMode.Polar,
                        BaseTest.FormatMode.Real,
                        BaseTest.FormatMode.Imag,
                        BaseTest.FormatMode.Rp,
                        BaseTest.FormatMode.Lp,
                        BaseTest.FormatMode.Cp,
                        BaseTest.FormatMode.Q,
                        BaseTest.FormatMode.Nyquist,
                        BaseTest.FormatMode.QTg,
                        };
                    }

                    /// <summary>
                    /// Converts one impedance point to its admittance point at the same frequency.
                    /// A null input does not return null; it yields a new ComplexDBTg built from
                    /// its string constructor, so callers always get an object back.
                    /// </summary>
                    override protected Velteto.BodeAnalyzer.Helper.ComplexDBTg ConvertValue(Velteto.BodeAnalyzer.Helper.ComplexDBTg imp)
                    {
                        // The null check must come first, because the division below needs a real
                        // point.
                        if (imp == null)
                            return new Velteto.BodeAnalyzer.Helper.ComplexDBTg("");

                        Velteto.BodeAnalyzer.Helper.ComplexDBTg adm = new Velteto.BodeAnalyzer.Helper.ComplexDBTg();

                        // Adm = 1 / Imp
                        adm = new Velteto.BodeAnalyzer.Helper.ComplexDBTg(1.0 / imp);
                        // The reciprocal of ohms is siemens, so the point is tagged "S", matching
                        // the "S" units in the attributes above. Example: 50 + 0j Ω gives 0.02 S,
                        // and 3 + 4j Ω gives (3 − 4j)/25 = 0.12 − 0.16j S.
                        adm.Unit = "S";

                        // The frequency is copied over explicitly so the admittance point sits at
                        // the same sweep frequency as the impedance point it came from.
                        adm.f = imp.f;

                        return adm;
                    }
                }

                
                /// <summary>
                /// Reflection is a ratio, so magnitude, polar, real, imaginary, VSWR and Nyquist
                /// are unitless in every display mode. MagDB shows plain dB, phase shows ° or rad
                /// and Tg shows s. Smith is labelled Ω in every listed display mode. QTg is
                /// unitless throughout.
                /// </summary>
                [UnitAttribute(BaseTest.FormatMode.Phase, DisplayMode.Data, "°")]
                [UnitAttribute(BaseTest.FormatMode.PhaseRad, DisplayMode.DataMultiplyByMemory, "rad")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Polar, DisplayMode.DataMultiplyByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.VSWR, DisplayMode.DataMinusMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Mag, DisplayMode.Data)]
                [UnitAttribute(BaseTest.FormatMode.MagDB, DisplayMode.Data, "dB")]
                [UnitAttribute(BaseTest.FormatMode.PhaseRad, DisplayMode.Data, "rad")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Polar, DisplayMode.Data)]
                [UnitAttribute(BaseTest.FormatMode.Smith, DisplayMode.Data, "Ω")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Real, DisplayMode.Data)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Imag, DisplayMode.Data)]
                [EmptyUnitAttribute(BaseTest.FormatMode.VSWR, DisplayMode.Data)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Nyquist, DisplayMode.Data)]
                [UnitAttribute(BaseTest.FormatMode.Tg, DisplayMode.Data, "s")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Mag, DisplayMode.DataPlusMemory)]
                [UnitAttribute(BaseTest.FormatMode.MagDB, DisplayMode.DataPlusMemory, "dB")]
                [UnitAttribute(BaseTest.FormatMode.Phase, DisplayMode.DataPlusMemory, "°")]
                [UnitAttribute(BaseTest.FormatMode.PhaseRad, DisplayMode.DataPlusMemory, "rad")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Polar, DisplayMode.DataPlusMemory)]
                [UnitAttribute(BaseTest.FormatMode.Smith, DisplayMode.DataPlusMemory, "Ω")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Real, DisplayMode.DataPlusMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Imag, DisplayMode.DataPlusMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.VSWR, DisplayMode.DataPlusMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Nyquist, DisplayMode.DataPlusMemory)]
                [UnitAttribute(BaseTest.FormatMode.Tg, DisplayMode.DataPlusMemory, "s")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Mag, DisplayMode.DataMinusMemory)]
                [UnitAttribute(BaseTest.FormatMode.MagDB, DisplayMode.DataMinusMemory, "dB")]
                [UnitAttribute(BaseTest.FormatMode.Phase, DisplayMode.DataMinusMemory, "°")]
                [UnitAttribute(BaseTest.FormatMode.PhaseRad, DisplayMode.DataMinusMemory, "rad")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Polar, DisplayMode.DataMinusMemory)]
                [UnitAttribute(BaseTest.FormatMode.Smith, DisplayMode.DataMinusMemory, "Ω")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Real, DisplayMode.DataMinusMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Imag, DisplayMode.DataMinusMemory)]
                [UnitAttribute(BaseTest.FormatMode.PhaseRad, DisplayMode.DataDivideByMemory, "rad")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Nyquist, DisplayMode.DataMinusMemory)]
                [UnitAttribute(BaseTest.FormatMode.Tg, DisplayMode.DataMinusMemory, "s")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Mag, DisplayMode.DataMultiplyByMemory)]
                [UnitAttribute(BaseTest.FormatMode.MagDB, DisplayMode.DataMultiplyByMemory, "dB")]
                [UnitAttribute(BaseTest.FormatMode.Phase, DisplayMode.DataMultiplyByMemory, "°")]
                [UnitAttribute(BaseTest.FormatMode.Smith, DisplayMode.DataMultiplyByMemory, "Ω")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Real, DisplayMode.DataMultiplyByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Imag, DisplayMode.DataMultiplyByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.VSWR, DisplayMode.DataMultiplyByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Nyquist, DisplayMode.DataMultiplyByMemory)]
                [UnitAttribute(BaseTest.FormatMode.Tg, DisplayMode.DataMultiplyByMemory, "s")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Mag, DisplayMode.DataDivideByMemory)]
                [UnitAttribute(BaseTest.FormatMode.MagDB, DisplayMode.DataDivideByMemory, "dB")]
                [UnitAttribute(BaseTest.FormatMode.Phase, DisplayMode.DataDivideByMemory, "°")]
                [EmptyUnitAttribute(BaseTest.FormatMode.QTg, DisplayMode.Data)]
                [EmptyUnitAttribute(BaseTest.FormatMode.QTg, DisplayMode.DataPlusMemory)]
                [UnitAttribute(BaseTest.FormatMode.Smith, DisplayMode.DataDivideByMemory, "Ω")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Real, DisplayMode.DataDivideByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Imag, DisplayMode.DataDivideByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.VSWR, DisplayMode.DataDivideByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.Nyquist, DisplayMode.DataDivideByMemory)]
                [UnitAttribute(BaseTest.FormatMode.Tg, DisplayMode.DataDivideByMemory, "s")]
                [EmptyUnitAttribute(BaseTest.FormatMode.Polar, DisplayMode.DataDivideByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.QTg, DisplayMode.Memory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.QTg, DisplayMode.DataDivideByMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.QTg, DisplayMode.DataMinusMemory)]
                [EmptyUnitAttribute(BaseTest.FormatMode.QTg, DisplayMode.DataMultiplyByMemory)]
                public class ReflectionCollection : BaseCalculationCollection
                {
                    // Parameterless constructor; it does not set m_FormatList and passes no
                    // impedance source to the base.
                    public ReflectionCollection()
                    {
                    }

                    // Takes the impedance collection whose points ConvertValue turns into
                    // reflection coefficients.
                    public ReflectionCollection(ImpedanceCollection imp)
                        : base(imp)
                    {
                        // Twelve formats in this order, adding Smith and VSWR and leaving out Rp,
                        // Lp, Cp and Q.
                        m_FormatList = new BaseTest.FormatMode[]
                        {
                        BaseTest.FormatMode.Mag,
                        BaseTest.FormatMode.MagDB,
                        BaseTest.FormatMode.Phase,
                        BaseTest.FormatMode.PhaseRad,
                        BaseTest.FormatMode.Tg,
                        BaseTest.FormatMode.Polar,
                        BaseTest.FormatMode.Smith,
                        BaseTest.FormatMode.Real,
                        BaseTest.FormatMode.Imag,
                        BaseTest.FormatMode.VSWR,
                        BaseTest.FormatMode.Nyquist,
                        BaseTest.FormatMode.QTg,
                        };
                    }

                    // Computes the reflection coefficient Γ = (Z − Z0)/(Z + Z0) for one impedance
                    // point. Z0 is the reference resistance from mSettings, so the result depends
                    // on that setting at the moment of conversion. A null point returns a
                    // ComplexDBTg built from the string constructor, as in AdmittanceCollection.
                    override protected Velteto.BodeAnalyzer.Helper.ComplexDBTg ConvertValue(Velteto.BodeAnalyzer.Helper.ComplexDBTg imp)
                    {
                        if (imp == null)
                            return new Velteto.BodeAnalyzer.Helper.ComplexDBTg("");

                        // Only the real and imaginary parts of the impedance point are taken into
                        // the complex arithmetic; its frequency is carried separately below.
                        Velteto.BodeAnalyzer.Helper.Complex Zp = new Velteto.BodeAnalyzer.Helper.Complex(imp.Real, imp.Imag);

                        // The reference impedance is purely resistive: its imaginary part is fixed
                        // at 0.
                        Velteto.BodeAnalyzer.Helper.Complex Z0 = new Velteto.BodeAnalyzer.Helper.Complex(mSettings.ReferenceResistance, 0.0);

                        // Worked values with Z0 = 50 Ω: Z = 50 gives 0 (matched); Z = 150 gives
                        // 100/200 = 0.5; Z = 0 gives −1. For Z = 25 + 25j, (−25 + 25j)/(75 + 25j)
                        // = (−1250 + 2500j)/6250 = −0.2 + 0.4j.
                        Velteto.BodeAnalyzer.Helper.Complex QHot = (Zp - Z0) / (Zp + Z0);

                        // The result keeps the impedance point's frequency imp.f, the third
                        // constructor argument is passed as 0.0, and unlike the admittance path no
                        // unit string is set on the returned point.
                        return new Velteto.BodeAnalyzer.Helper.ComplexDBTg(QHot.Real, QHot.Imag, 0.0, imp.f);
                    }
                }

                /// <summary>
                /// Represents an invalid measurement type that was read out from the device
                /// </summary>
                internal struct InvalidType
                {
                    private int index;
                    private MeasTaskType type;

                    /// <summary>
                    /// Because this is a struct, assigning it copies both fields. Changing Index or
                    /// TaskType through the setters alters only the copy being written to, not any
                    /// other copy already stored elsewhere.
                    /// </summary>
                    public InvalidType(int index, MeasTaskType type)
                    {
                        this.index = index;
                        this.type = type;
                    }

                    /// <summary>
                    /// Gets or sets the index of the invalid trace
                    /// </summary>
                    public int Index
                    {
                        get
                        {
                            return index;
                        }
                        set
                        {
                            index = value;
                        }
                    }

                    /// <summary>
                    /// Gets or sets the type of the invalid trace
                    /// </summary>
                    public MeasTaskType TaskType
                    {
                        get
                        {
                            return type;
                        }
                        set
                        {
                            type = value;
                        }
                    }
                }
            }

            /// <summary>
            /// One chart cursor: an on/off flag and the frequency it sits at, saved as a single XML
            /// element with two attributes.
            /// </summary>
            public class TestCursor : ICustomXMLSerializable
            {
                private bool mEnabled;

                private double mFrequency;

                /// <summary>
                /// By default the cursor is disabled and its frequency is NaN, so it has no real
                /// frequency until one is set.
                /// </summary>
                public TestCursor() : this(false, double.NaN)
                {
                }

                /// <summary>
                /// Both values are stored as given; the frequency is not checked against any range,
                /// and NaN or negative values are accepted.
                /// </summary>
                public TestCursor(bool enabled, double frequency)
                {
                    mEnabled = enabled;
                    mFrequency = frequency;
                }

                public bool Enabled
                {
                    get
                    {
                        return mEnabled;
                    }
                    set
                    {
                        mEnabled = value;
                    }
                }

                public double Frequency
                {
                    get
                    {
                        return mFrequency;
                    }
                    set
                    {
                        mFrequency = value;
                    }
                }

                #region ICustomXMLSerializable Members

                public void WriteToXML(System.Xml.XmlWriter writer)
                {
                    writer.WriteStartElement(Velteto.BFC.Constants.xmlCursor);
                    writer.WriteAttributeString(Velteto.BFC.Constants.xmlEnabled, System.Xml.XmlConvert.ToString(mEnabled));
                    writer.WriteAttributeString(Velteto.BFC.Constants.xmlFrequency, System.Xml.XmlConvert.ToString(mFrequency));
                    writer.WriteEndElement();
                }

                /// <summary>
                /// The reader must already be positioned at the cursor element. Only its attributes
                /// are read, and the reader is not moved past the element, so the caller must
                /// advance it afterwards.
                /// </summary>
                public void LoadFromXML(System.Xml.XmlReader reader)
                {
                    // IsStartElement first moves past whitespace and comments. If the current
                    // element is not a cursor element, an XmlException is thrown whose message
                    // ends with this type's full name, and no field is changed.
                    if (!reader.IsStartElement(Velteto.BFC.Constants.xmlCursor))
                        throw new System.Xml.XmlException(Velteto.BodeAnalyzer.Properties.Resources.ExceptionXMLWrongStartElement + this.GetType().FullName);

                    // GetAttribute returns null when an attribute is missing, and the conversion
                    // then throws instead of falling back to a default. The two fields are
                    // assigned one after the other, so if the frequency below fails to parse,
                    // mEnabled has already been overwritten.
                    mEnabled = System.Xml.XmlConvert.ToBoolean(reader.GetAttribute(Velteto.BFC.Constants.xmlEnabled));
                    mFrequency = System.Xml.XmlConvert.ToDouble(reader.GetAttribute(Velteto.BFC.Constants.xmlFrequency));
                }

                #endregion
            }

            public partial class TestCursorArray : ICustomXMLSerializable
            {
                /// <summary>
                /// Holds one distinct TestCursor per slot; its length is fixed by the count given
                /// at construction, and only Initialize replaces it.
                /// </summary>
                private TestCursor[] mCursors;

                /// <summary>
                /// Cursor count used by the parameterless constructor, giving two cursors.
                /// </summary>
                public const int DefaultCursorCount = 2;
                private Velteto.Chart.GChartPanel.CursorCalculations mCursorCalculations;

                public TestCursorArray() : this(DefaultCursorCount)
                {
                }

                /// <summary>
                /// A count of zero gives an empty array, and a negative count makes the array
                /// allocation in Initialize throw an OverflowException.
                /// </summary>
                public TestCursorArray(int count)
                {
                    Initialize(count);
                }

                /// <summary>
                /// Replaces the whole array, discarding any cursors it held before, and fills every
                /// slot with its own new TestCursor, so no element is null and enabling one cursor
                /// never affects another. It is protected, so derived classes can call it again to
                /// reallocate.
                /// </summary>
                protected void Initialize(int count)
                {
                    mCursors = new TestCursor[count];
                    for (int i = 0; i < mCursors.Length; i++)
                    {
                        mCursors[i] = new TestCursor();
                    }
                }
            }
        }
    }
}
