/*
 * Holds one sweep trace's four measurement collections and the settings that pick and label them.
 * Gain/phase and impedance are created from the settings, and admittance and reflection are
 * created from the impedance collection. MeasurementMode picks the current collection, and
 * DisplayMode, FormatMode and YScaling shape the legend text that GetDisplayName builds. The read
 * mode and unwrapped-phase setters push each value into all four collections, so the two-argument
 * constructor must run before they are used. Count, memory slots and ResetData touch only
 * gain/phase and impedance. The format and display queries read UnitAttribute metadata on the
 * current collection's type.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Linq;
using System.ComponentModel;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Globalization;
using static Velteto.Chart.BaseSweep;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.Helper;
#endregion

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
  public partial class BaseSweepTest
  {
    #region class TestResults
    /// <summary>
    /// 
    /// This class represents the curve results. There are justgain and impedance curve.
    /// 
    /// </summary>
    [Serializable]
    public partial class TestResults
    {
      #region class TraceResults
      /// <summary>
      /// 
      /// This class holds the curve results of a trace.
      /// 
      /// </summary>

      [Serializable]
      public partial class TraceResults : ICustomXMLSerializable
      {
        /// <summary>
        /// The gain phase setting for the trace
        /// </summary>
        public readonly GainPhaseCollection GainPhase;

        /// <summary>
        /// The impedance collection for the trace
        /// </summary>
        public readonly ImpedanceCollection Impedance;
        /// <summary>
        /// The admittance collection for the trace
        /// </summary>
        public readonly AdmittanceCollection Admittance;

        /// <summary>
        /// The reflection collection for the trace
        /// </summary>
        public readonly ReflectionCollection Reflection;
        /// <summary>
        /// Under the parameterless constructor these stay at their enum default values, except
        /// m_eYScaling, which is set to Lin.
        /// </summary>
        DisplayMode m_eDisplay;
        MeasurementMode m_eMeasurement;
        FormatMode m_eFormat;
        YAxisScaleControl m_eYScaling;

        /// <summary>
        /// Only changes the phase label text in GetDisplayName; unlike the start/stop range values,
        /// it is not forwarded to the collections.
        /// </summary>
        bool m_bUnwrappedPhaseChecked = false;

        /// <summary>
        /// Local copies of the unwrapped-phase range; each matching property setter also writes the
        /// value into all four collections.
        /// </summary>
        int mUnwrappedPhaseStartIndex;
        int mUnwrappedPhaseStopIndex;
        bool mUseUnwrappedPhaseStartIndex;
        bool mUseUnwrappedPhaseStopIndex;

        double mUnwrappedPhaseStartFrequency;
        double mUnwrappedPhaseStopFrequency;
        /// <summary>
        /// Replaced with a new empty list whenever Count is set or ResetData runs.
        /// </summary>
        private LinkedList<InvalidType> m_nInvalid;
        private ReadOutMode m_ReadOutMode;

        /// <summary>
        /// Allocated only by the two-argument constructor, so it is null after the parameterless
        /// one.
        /// </summary>
        List<ChartComment> m_Comments;

        bool m_bNewImpedance;
        bool m_bNewGainPhase;

        /// <summary>
        /// Setting MeasurementRestarted from false to true clears both completion flags.
        /// </summary>
        bool m_bMeasurementRestarted;
        bool m_bSweepGainCompleted;
        bool m_bSweepImpCompleted;

        /// <summary>
        /// Zero-based trace number: index 0 is shown as "TR1" by GetDisplayName.
        /// </summary>
        int m_nIndex;

        static int MaxMemorySlotsInFile;

        /// <summary>
        /// Leaves GainPhase, Impedance, Admittance, Reflection, StyleHandler and m_Comments null.
        /// Members that reach into them (ReadMode's setter, Enabled, the unwrapped-phase setters,
        /// GetDisplayName) need the two-argument constructor.
        /// </summary>
        public TraceResults()
        {
          m_bMeasurementRestarted = true;
          m_bSweepGainCompleted = false;
          m_bSweepImpCompleted = false;
          m_nIndex = 0;
          m_eYScaling = YAxisScaleControl.Lin;
        }

        /// <summary>
        /// A new trace starts as Gain measurement, Data display, Mag format and linear Y scaling,
        /// with a style handler keyed by the same index.
        /// </summary>
        public TraceResults(BaseSweepTestSettings Settings, int index)
        {
          // use one constructor which delivers all elements WorkingMode Independent
          m_nIndex = index;
          m_eMeasurement = MeasurementMode.Gain;
          m_eDisplay = DisplayMode.Data;
          m_eFormat = FormatMode.Mag;
          m_eYScaling = YAxisScaleControl.Lin;
          StyleHandler = new TraceStyleHandler(index);
          GainPhase = new GainPhaseCollection(Settings, this);
          this.Impedance = new ImpedanceCollection(Settings, this);
          // Impedance must be assigned before this line because Admittance and Reflection are both
          // constructed from it; reordering would hand them null.
          Admittance = new AdmittanceCollection(this.Impedance);
          Reflection = new ReflectionCollection(this.Impedance);
          m_bNewImpedance = false;
          m_bNewGainPhase = false;
          m_bMeasurementRestarted = true;
          m_bSweepGainCompleted = false;
          m_bSweepImpCompleted = false;
          // Set after all four collections exist because the ReadMode setter forwards the value
          // into each of them.
          ReadMode = ReadOutMode.Measurement;


          // 10 is only the initial capacity; the list grows past it.
          m_Comments = new List<ChartComment>(10);
        }
        public List<ChartComment> Comments
        {
          get { return m_Comments; }
        }

        public ReadOutMode ReadMode
        {
          get
          {
            return m_ReadOutMode;
          }
          // Keeps the trace and all four collections on the same read mode; any of them being null
          // makes this setter throw NullReferenceException.
          set
          {
            m_ReadOutMode = value;
            GainPhase.ReadMode = value;
            Impedance.ReadMode = value;
            Admittance.ReadMode = value;
            Reflection.ReadMode = value;
          }
        }

        /// <summary>
        /// Takes only measurement, display and format modes and the style handler from the given
        /// trace. Index, Y scaling, flags, unwrapped-phase settings and collection data are left as
        /// they are.
        /// </summary>
        public void CopySerializedData(TraceResults trace)
        {
          m_eMeasurement = trace.m_eMeasurement;
          m_eDisplay = trace.m_eDisplay;
          m_eFormat = trace.m_eFormat;
          StyleHandler = trace.StyleHandler;
        }

        #region public properties

        [XmlIgnore]
        public int Index
        {
          get { return m_nIndex; }
        }

        [XmlIgnore]
        public String Name
        {
          get
          {
            return GetDisplayName(DispNameType.Name);
          }
        }

        [XmlIgnore]
        public String NameData
        {
          get
          {
            return GetDisplayName(DispNameType.Data);
          }
        }

        public String NameMemory
        {
          get
          {
            return GetDisplayName(DispNameType.Memory);
          }
        }


        /// <summary>
        /// Only LogAbs scaling changes the name: "Mag(Gain)" becomes "|Mag(Gain)|".
        /// </summary>
        string DecorateLegendName(string name)
        {
          if (YScalingLogAbs)
            name = "|" + name + "|";
          return name;
        }

        /// <summary>
        /// Builds the legend text as prefix + format(measurement). Name requests get no prefix.
        /// Example: Index 0, Data display, Gain, MagDB, type Data gives "TR1: Mag(Gain)". Index 1,
        /// DataDivideByMemory with no active memory trace, Impedance, Phase with unwrapping checked
        /// gives "TR2 (Data/Memory 2): Unwrapped Phase(Impedance)".
        /// </summary>
        String GetDisplayName(DispNameType type)
        {
          string prefix = "";
          string formatString = "";

          int traceNumber = Index + 1;
          string trace = "TR" + traceNumber;
          //create "TRx: " / "TRx (rampx-2): " string and set format string
          if (type != DispNameType.Name)
          {
            switch (DisplayMode)
            {
              case DisplayMode.Data:
                prefix = trace + ": ";
                break;
              // Here the data label gets the plain trace prefix and the memory label gets the
              // memory title, so the two curves are told apart.
              case DisplayMode.DataAndMemory:
                if (type == DispNameType.Data)
                  prefix = trace + ": ";
                else if (type == DispNameType.Memory)
                    prefix = $"{trace} ({MemoryTraceTitle(Index)}): ";
                break;
              case DisplayMode.DataDivideByMemory:
                prefix = $"{trace} (Data/{MemoryTraceTitle(Index)}): ";
                break;
              case DisplayMode.DataMultiplyByMemory:
                prefix = $"{trace} (Data*{MemoryTraceTitle(Index)}): ";
                break;
              case DisplayMode.DataPlusMemory:
                prefix = $"{trace} (Data+{MemoryTraceTitle(Index)}): ";
                break;
              case DisplayMode.DataMinusMemory:
                prefix = $"{trace} (Data-{MemoryTraceTitle(Index)}): ";
                break;
              // In Memory display both Data and Memory requests get the memory-titled prefix.
              case DisplayMode.Memory:
                prefix = $"{trace} ({MemoryTraceTitle(Index)}): ";
                break;
              default:
                prefix = "";
                break;
            }
          }
          //the trace name with its prefix
          switch (MeasurementMode)
          {
            case MeasurementMode.Gain:
              formatString = "Gain";
              break;
            case MeasurementMode.Impedance:
              formatString = "Impedance";
              break;
            case MeasurementMode.Admittance:
              formatString = "Admittance";
              break;
            case MeasurementMode.Reflection:
              formatString = "Reflection";
              break;
            // An unlisted measurement mode leaves the inner name empty, so e.g. Mag format yields
            // "Mag()".
            default:
              break;
          }

          switch (FormatMode)
          {
            case FormatMode.Real:
              formatString = "Real(" + formatString + ")";
              break;
            case FormatMode.Imag:
              formatString = "Imag(" + formatString + ")";
              break;
            case FormatMode.Mag:
              formatString = "Mag(" + formatString + ")";
              break;
            // MagDB uses the same label as Mag; the legend does not show the dB unit.
            case FormatMode.MagDB:
              formatString = "Mag(" + formatString + ")";
              break;
            // Both Phase and PhaseRad switch to "Unwrapped Phase(...)" when UnwrappedPhaseChecked
            // is true.
            case FormatMode.Phase:

              if (UnwrappedPhaseChecked)
                formatString = "Unwrapped Phase(" + formatString + ")";
              else
                formatString = "Phase(" + formatString + ")";
              break;
            case FormatMode.PhaseRad:
              if (UnwrappedPhaseChecked)
                formatString = "Unwrapped Phase(" + formatString + ")";
              else
                formatString = "Phase(" + formatString + ")";
              break;
            case FormatMode.Tg:
              formatString = "Tg(" + formatString + ")";
              break;
            case FormatMode.VSWR:
              formatString = "VSWR(" + formatString + ")";
              break;
            case FormatMode.Rs:
              formatString = "Rs(" + formatString + ")";
              break;
            case FormatMode.Ls:
              formatString = "Ls(" + formatString + ")";
              break;
            case FormatMode.Cs:
              formatString = "Cs(" + formatString + ")";
              break;
            case FormatMode.Rp:
              formatString = "Rp(" + formatString + ")";
              break;
            case FormatMode.Lp:
              formatString = "Lp(" + formatString + ")";
              break;
            case FormatMode.Cp:
              formatString = "Cp(" + formatString + ")";
              break;
            case FormatMode.Q:
              formatString = "Q(" + formatString + ")";
              break;
            case FormatMode.QTg:
              formatString = "QTg(" + formatString + ")";
              break;

            // An unlisted format leaves the bare measurement name, e.g. "Gain".
            default:
              break;
          }

          formatString = prefix + DecorateLegendName(formatString);
          if (formatString.Substring(formatString.Length - 1, 1) == "(")
          {
            formatString = formatString.Remove(formatString.Length - 1);
          }
          return formatString;
        }

        /// <summary>
        /// Prefers the active memory trace's title; otherwise falls back to a one-based name, so
        /// traceId 2 gives "Memory 3".
        /// </summary>
        private string MemoryTraceTitle(int traceId)
        {
          if(StyleHandler.ActiveMemoryTrace != null)
            return StyleHandler.ActiveMemoryTrace.Title;
          return $"Memory {traceId + 1}";
        }

        [XmlIgnore]
        public Boolean NewImpedance
        {
          get
          {
            return m_bNewImpedance;
          }
          set
          {
            m_bNewImpedance = value;
          }
        }
        [XmlIgnore]
        public Boolean NewGainPhase
        {
          get
          {
            return m_bNewGainPhase;
          }
          set
          {
            m_bNewGainPhase = value;
          }
        }

        /// <summary>
        /// gets or sets whether the trace is enabled 
        /// </summary>
        public Boolean Enabled
        {
          get
          {
            // Reads enabled only when the style is both visible and active; a visible but inactive
            // trace reads false.
            return StyleHandler.TraceStyle.IsVisible && StyleHandler.TraceStyle.IsActive;
          }
          set
          {
            // Writes the same value to both IsVisible and IsActive, so setting true makes the
            // getter return true.
            StyleHandler.TraceStyle.IsActive = StyleHandler.TraceStyle.IsVisible = value;
          }
        }

        /// <summary>
        /// Gets or set whether the measurement was restarted
        /// </summary>
        public Boolean MeasurementRestarted
        {
          get
          {
            return m_bMeasurementRestarted;
          }
          set
          {
            // Setting true while it is already true returns here, so the completion flags are not
            // cleared a second time.
            if (m_bMeasurementRestarted == value)
              return;

            m_bMeasurementRestarted = value;
            // Only a switch to true clears the completion flags; setting false leaves them as they
            // are.
            if(value)
            {
              m_bSweepGainCompleted = false;
              m_bSweepImpCompleted = false;
            }
          }
        }

        /// <summary>
        /// Gets or set whether the sweep gain is completed
        /// </summary>
        public Boolean SweepGainCompleted
        {
          get
          {
            return m_bSweepGainCompleted;
          }
          set
          {
            // Unchanged values return early; otherwise it is a plain store.
            if (m_bSweepGainCompleted == value)
              return;

            m_bSweepGainCompleted = value;
          }
        }
        /// <summary>
        /// Gets or set whether the sweep Impedance is completed
        /// </summary>
        public Boolean SweepImpCompleted
        {
          get
          {
            return m_bSweepImpCompleted;
          }
          set
          {
            if (m_bSweepImpCompleted == value)
              return;

            m_bSweepImpCompleted = value;
          }
        }


        /// <summary>
        /// gets or sets the display mode of the trace
        /// </summary>
        public DisplayMode DisplayMode
        {
          get
          {
            return m_eDisplay;
          }
          set
          {
            m_eDisplay = value;
          }
        }


        /// <summary>
        /// Gets or sets the style of the trace
        /// </summary>
        public TraceStyleHandler StyleHandler { get; set; }

        /// <summary>
        /// gets or sets the measurement mode of the trace
        /// </summary>
        public MeasurementMode MeasurementMode
        {
          get
          {
            return m_eMeasurement;
          }
          set
          {
            m_eMeasurement = value;
          }
        }

        /// <summary>
        /// gets or sets the format mode of the trace
        /// </summary>
        public FormatMode FormatMode
        {
          get
          {
            return m_eFormat;
          }
          set
          {
            m_eFormat = value;
          }
        }
        public bool IsPhaseMode
        {
          // True for Phase and PhaseRad only, the same two formats that get the "Unwrapped Phase"
          // label.
          get { return (m_eFormat == FormatMode.PhaseRad || m_eFormat == FormatMode.Phase); }
        }
        public YAxisScaleControl YScaling
        {
          get
          {
            return m_eYScaling;
          }
          set
          {
            m_eYScaling = value;
          }
        }
        public bool YScalingLin
        {
          get
          {
            // YScalingLin, YScalingLog and YScalingLogAbs each test one value of m_eYScaling, so
            // at most one of them is true.
            return (m_eYScaling == YAxisScaleControl.Lin);
          }
        }
        public bool YScalingLog
        {
          get
          {
            return (m_eYScaling == YAxisScaleControl.Log);
          }
        }
        public bool YScalingLogAbs
        {
          get
          {
            return (m_eYScaling == YAxisScaleControl.LogAbs);
          }
        }

        /// <summary>
        /// gets or sets whether the phase is unwrapped or not
        /// </summary>
        public Boolean UnwrappedPhaseChecked
        {
          get
          {
            return m_bUnwrappedPhaseChecked;
          }
          set
          {
            m_bUnwrappedPhaseChecked = value;
          }
        }


        /// <summary>
        /// gets or sets the start index of  the unwrapped phase,
        /// the start frequency equals to m_pParams.Frequencies[startIndex]
        /// </summary>
        public int UnwrappedPhaseStartIndex
        {
          get
          {
            return mUnwrappedPhaseStartIndex;
          }
          set
          {
            // Each unwrapped-phase setter stores locally and then pushes the value into all four
            // collections, so the range stays the same whichever collection becomes current. The
            // getters return only the local field.
            mUnwrappedPhaseStartIndex = value;
            GainPhase.UnwrappedPhaseStartIndex = value;
            Impedance.UnwrappedPhaseStartIndex = value;
            Admittance.UnwrappedPhaseStartIndex = value;
            Reflection.UnwrappedPhaseStartIndex = value;
          }
        }
        /// <summary>
        /// gets or sets the stop index of  the unwrapped phase,
        /// the stop frequency equals to m_pParams.Frequencies[stopIndex]
        /// </summary>
        public int UnwrappedPhaseStopIndex
        {
          get
          {
            return mUnwrappedPhaseStopIndex;
          }
          set
          {
            mUnwrappedPhaseStopIndex = value;
            GainPhase.UnwrappedPhaseStopIndex = value;
            Impedance.UnwrappedPhaseStopIndex = value;
            Admittance.UnwrappedPhaseStopIndex = value;
            Reflection.UnwrappedPhaseStopIndex = value;
          }
        }

        /// <summary>
        /// gets or sets whether the start index of the unwrapped 
        /// phase is used or not
        /// </summary>
        public bool UseUnwrappedPhaseStartIndex
        {
          get
          {
            return mUseUnwrappedPhaseStartIndex;
          }
          set
          {
            mUseUnwrappedPhaseStartIndex = value;
            GainPhase.UseUnwrappedPhaseStartIndex = value;
            Impedance.UseUnwrappedPhaseStartIndex = value;
            Admittance.UseUnwrappedPhaseStartIndex = value;
            Reflection.UseUnwrappedPhaseStartIndex = value;
          }
        }
        /// <summary>
        /// gets or sets whether the stop index of the unwrapped
        /// phase is used or not
        /// </summary>
        public bool UseUnwrappedPhaseStopIndex
        {
          get
          {
            return mUseUnwrappedPhaseStopIndex;
          }
          set
          {
            mUseUnwrappedPhaseStopIndex = value;
            GainPhase.UseUnwrappedPhaseStopIndex = value;
            Impedance.UseUnwrappedPhaseStopIndex = value;
            Admittance.UseUnwrappedPhaseStopIndex = value;
            Reflection.UseUnwrappedPhaseStopIndex = value;
          }
        }
        /// <summary>
        /// gets or sets the start frequency of  the unwrapped phase
        /// the start index equals to indexFindings.m_pResults.Frequencies(StartIndex)
        /// </summary>
        [DoubleFormat("0.000 ", "Hz", true)]
        public double UnwrappedPhaseStartFrequency
        {
          get
          {
            return mUnwrappedPhaseStartFrequency;
          }
          set
          {
            mUnwrappedPhaseStartFrequency = value;
            GainPhase.UnwrappedPhaseStartFrequency = value;
            Impedance.UnwrappedPhaseStartFrequency = value;
            Admittance.UnwrappedPhaseStartFrequency = value;
            Reflection.UnwrappedPhaseStartFrequency = value;
          }
        }
        /// <summary>
        /// gets or sets the stop frequency of  the unwrapped phase
        /// the stop index equals to indexFindings.m_pResults.Frequencies(StopIndex)
        /// </summary>
        public double UnwrappedPhaseStopFrequency
        {
          get
          {
            return mUnwrappedPhaseStopFrequency;
          }
          set
          {
            mUnwrappedPhaseStopFrequency = value;
            GainPhase.UnwrappedPhaseStopFrequency = value;
            Impedance.UnwrappedPhaseStopFrequency = value;
            Admittance.UnwrappedPhaseStopFrequency = value;
            Reflection.UnwrappedPhaseStopFrequency = value;
          }
        }

        /// <summary>
        /// Returns all supported FormatModes for a defines DisplayMode.
        /// </summary>
        /// <param name="dispMode"></param>
        /// <returns></returns>
        public FormatMode[] GetPossibleFormats(DisplayMode dispMode)
        {
          // Memory-based views take the formats allowed for Data, so Memory and DataAndMemory
          // share Data's format set.
          if (dispMode == DisplayMode.DataAndMemory || dispMode == DisplayMode.Memory)
            dispMode = DisplayMode.Data;

          List<FormatMode> unitFormats = new List<FormatMode>();

          // Needs CurrentCollection to be non-null and a GlobalizedObject; otherwise this line
          // throws NullReferenceException.
          AttributeCollection attCol = (this.CurrentCollection as GlobalizedObject).GetCustomAttributes(true);

          foreach (Attribute att in attCol)
          {
            // Collects the Format of every UnitAttribute that lists the display mode, in attribute
            // order and without removing duplicates. Returns null rather than an empty array when
            // none match.
            if (att is UnitAttribute)
            {
              UnitAttribute unitAtt = att as UnitAttribute;

              if (unitAtt.HasDisplayMode(dispMode))
              {
                unitFormats.Add(unitAtt.Format);
              }
            }
          }
          if (unitFormats.Count > 0)
          {
            return unitFormats.ToArray();
          }
          else
          {
            return null;
          }
        }


        /// <summary>
        /// Returns all unsupported FormatModes for a defines DisplayMode
        /// </summary>
        /// <param name="dispMode"></param>
        /// <returns></returns>
        public FormatMode[] GetUnpossibleFormats(DisplayMode dispMode)
        {
          if (dispMode == DisplayMode.DataAndMemory || dispMode == DisplayMode.Memory)
            dispMode = DisplayMode.Data;

          FormatMode[] possibleFormats = GetPossibleFormats(dispMode);
          FormatMode[] basicFormats = CurrentCollection.FormatList;

          // Complement within the current collection's FormatList. A null from GetPossibleFormats
          // is treated as empty, so then every listed format is returned.
          return basicFormats.Except(possibleFormats ?? new FormatMode[0]).ToArray();
        }

        /// <summary>
        /// Returns all supported DisplayModes for a defines FormatMode
        /// </summary>
        /// <param name="formatMode"></param>
        /// <returns></returns>
        public DisplayMode[] GetPossibleDisplays(FormatMode formatMode)
        {
          List<DisplayMode> unitDisplays = new List<DisplayMode>();

          AttributeCollection attCol = (this.CurrentCollection as GlobalizedObject).GetCustomAttributes(true);
          bool addMemoryDisplays = false;

          foreach (Attribute att in attCol)
          {
            if (att is UnitAttribute)
            {
              UnitAttribute unitAtt = att as UnitAttribute;

              // Each UnitAttribute that covers the format adds all of its display modes.
              if (unitAtt.HasFormatMode(formatMode))
              {
                unitDisplays.AddRange(unitAtt.DisplayModes);
                // Any matching attribute that allows Data also enables Memory and DataAndMemory,
                // the same mapping GetPossibleFormats applies the other way.
                if (unitAtt.HasDisplayMode(DisplayMode.Data))
                {
                  addMemoryDisplays = true;
                }
              }
            }
          }

          if (addMemoryDisplays)
          {
            unitDisplays.AddRange(new DisplayMode[] { DisplayMode.Memory, DisplayMode.DataAndMemory });
          }


          // Removes duplicates from overlapping attributes. Example: attributes for Mag listing
          // {Data, DataDivideByMemory} and {Data} give Data, DataDivideByMemory, Memory,
          // DataAndMemory.
          unitDisplays = unitDisplays.Distinct().ToList();


          if (unitDisplays.Count > 0)
            return unitDisplays.ToArray();
          else
            return null;
        }


        /// <summary>
        /// Returns all unsupported DisplayModes for a defines FormatMode
        /// </summary>
        /// <param name="formatMode"></param>
        /// <returns></returns>
        public DisplayMode[] GetUnpossibleDisplays(FormatMode formatMode)
        {
          // Starts from every DisplayMode enum value, so the result is the complement over the
          // whole enum, not over a collection's list.
          Array enumValues = Enum.GetValues(typeof(DisplayMode));
          DisplayMode[] enumValuesTyped = new DisplayMode[enumValues.GetLength(0)];
          for (int i = 0; i < enumValues.GetLength(0); i++)
          {
            enumValuesTyped[i] = (DisplayMode)enumValues.GetValue(i);
          }

          DisplayMode[] possibleDisplays = GetPossibleDisplays(formatMode);


          // A null from GetPossibleDisplays counts as empty, so every display mode is returned.
          return enumValuesTyped.Except(possibleDisplays ?? new DisplayMode[0]).ToArray();
        }

        /// <summary>
        /// Gets the data collection which is selected with MeasurementMode
        /// </summary>
        public IMeasurementCollection CurrentCollection
        {
          get
          {
            // An unlisted measurement mode yields null, and FormatList, GetFormat and the
            // format/display queries then throw NullReferenceException.
            switch (m_eMeasurement)
            {
              case MeasurementMode.Gain:
                return GainPhase;
              case MeasurementMode.Impedance:
                return Impedance;
              case MeasurementMode.Admittance:
                return Admittance;
              case MeasurementMode.Reflection:
                return Reflection;
              default:
                return null;
            }
          }
        }

        /// <summary>
        /// Returns all supported FormatModes for the collection
        /// associated to this trace in order to store its data in 
        /// the form defined by its measurement mode.
        /// </summary>
        public FormatMode[] FormatList
        {
          get
          {
            return CurrentCollection.FormatList;
          }
        }

        /// <summary>
        /// Returns the supportd format from a collection given by index.
        /// Index is based on FormatList.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public FormatMode GetFormat(int index)
        {
          FormatMode[] fmList = FormatList;

          // Index 3 on a three-entry list fails this check and throws. A negative index passes it
          // but still throws IndexOutOfRangeException from the array access.
          if (fmList != null && fmList.GetLength(0) > index)
          {
            return fmList[index];
          }
          else
            throw new IndexOutOfRangeException("Format not avialable at index " + index);
        }

        #region Write Access
        /// <summary>
        /// Gets or sets the data length of the results
        /// </summary>
        [XmlIgnore]
        public int Count
        {
          get
          {
            // Length is read from GainPhase only.
            return GainPhase.Count;
          }
          set
          {
            // Resizing discards the invalid-point list. Only GainPhase and Impedance are sized
            // here, each skipped if null.
            m_nInvalid = new LinkedList<InvalidType>();
            if (GainPhase != null)
            {
              GainPhase.Count = value;
            }
            if (Impedance != null)
            {
              Impedance.Count = value;
            }
          }
        }
        #endregion
        /// <summary>
        /// Adds a New Memory slot to the collection
        /// </summary>
        public void AddMemorySlot()
        {
          // Each call adds one slot to gain/phase and one to impedance; admittance and reflection
          // are not called.
          if (GainPhase != null)
          {
            GainPhase.AddMemorySlot();
          }
          if (Impedance != null)
          {
            Impedance.AddMemorySlot();
          }
        }

        /// <summary>
        /// Removes a New Memory slot to the collection
        /// </summary>
        public void RemoveMemorySlot()
        {
          if (GainPhase != null)
          {
            GainPhase.RemoveMemorySlot();
          }
          if (Impedance != null)
          {
            Impedance.RemoveMemorySlot();
          }
        }

        /// <summary>
        /// Gets the count number of possible and/or used memory slots 
        /// </summary>
        public int NumberOfmemorySlots()
        {
          // GainPhase's count wins when it exists; Impedance is asked only when GainPhase is null,
          // and 0 is returned when both are null.
          if (GainPhase != null)
          {
            return GainPhase.NumberOfMemorySlots();
          }
          else if (Impedance != null)
          {
            return Impedance.NumberOfMemorySlots();
          }
          else
            return 0;
        }

        /// <summary>
        /// Resets the data buffers of the impedance and gain collection
        /// </summary>
        public void ResetData()
        {
          // Clears the invalid-point list first, then resets gain/phase and impedance.
          m_nInvalid = new LinkedList<InvalidType>();
          if (GainPhase != null)
          {
            GainPhase.ResetData();
          }
          if (Impedance != null)
          {
            Impedance.ResetData();
          }
        }

        #endregion
      }
      #endregion
    }
    #endregion
  }
}
