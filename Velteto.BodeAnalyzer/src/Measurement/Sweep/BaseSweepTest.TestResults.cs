/*
 * ResultPackage exposes average, minimum and maximum ComplexDBTg arrays for TR1 and TR2, the
 * averaging switches and types, the task type and index bounds, all through properties over
 * backing fields. Only UseAverage, UsedAVGType, UseAverageTypes and MaxIndex can be set from
 * outside. The value arrays, TaskType, StartIndex and Size are get-only.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.UI.Attributes;
using static Velteto.Chart.BaseSweep;
using Velteto.BodeAnalyzer.UI.Globalization;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
  public partial class BaseSweepTest : BaseTest
  {
    public partial class TestResults : GlobalizedObject, ITestResults, ICustomXMLSerializable
    {
      #region public class ResultPackage
      /// <summary>
      /// 
      /// This class will hold the averages of gain/phase and impedance results.
      /// 
      /// </summary>

      public partial class ResultPackage
      {
        #region public properties
        // get the average gain results
        public ComplexDBTg[] AverageValuesTR2
        {
          // Returns the stored array itself, so a caller's element writes change the package's
          // data.
          get { return m_AverageValuesTR2; }
        }

        public ComplexDBTg[] MinimumValuesTR1
        {
          get { return m_MinimumValuesTR1; }
        }

        public ComplexDBTg[] MinimumValuesTR2
        {
          get { return m_MinimumValuesTR2; }
        }

        public ComplexDBTg[] MaximumValuesTR1
        {
          get { return m_MaximumValuesTR1; }
        }

        public ComplexDBTg[] MaximumValuesTR2
        {
          get { return m_MaximumValuesTR2; }
        }


        public bool UseAverage
        {
          get { return m_UseAverage; }
          set { m_UseAverage = value; }
        }

        public AVGType[] UsedAVGType
        {
          get { return m_UsedAVGType; }
          set { m_UsedAVGType = value; }
        }

        /// <summary>
        /// Stores any array, null included, without checking its length against UsedAVGType.
        /// </summary>
        public bool[] UseAverageTypes
        {
          get { return m_UseAverageTypes; }
          set { m_UseAverageTypes = value; }
        }

        public MeasTaskType TaskType
        {
          get { return m_taskType; }
        }

        // get the first index of result arrays
        public int StartIndex
        {
          // Backed by m_nFirstPoint and read-only, unlike MaxIndex, which callers may overwrite.
          get { return m_nFirstPoint; }
        }

        public int MaxIndex
        {
          get { return m_nMaxIndex; }
          set { m_nMaxIndex = value; }
        }

        public int Size
        {
          get { return m_nSize; }
        }
        #endregion
      } // public class ResultPackage
      #endregion
    }
  }
}
