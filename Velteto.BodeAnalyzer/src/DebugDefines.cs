using System;
using System.Collections.Generic;

/*! \addtogroup UI
*  @{
*/

namespace Velteto.BodeAnalyzer
{
    /// <summary>
    /// Debug flag class to control debugging from Wizard App.
    /// </summary>
    public static class DebugSwitches
    {

        static bool mDebugADCValues = false;
        static bool mDebuggingADCValues = false;

        static List<int> mADCTestPointToDebug = new List<int>();
        static List<double> mADCFreqToDebug = new List<double>();

        static bool mDebugIntFilterSuppression = false;
        static bool mDebuggingIntFilterSuppression = false;

		/// <summary>
		/// Empty by default; the property accepts any string, including null.
		/// </summary>
		static string mLog2File = "";
		public static string Log2File
		{
			get { return mLog2File; }
			set { mLog2File = value; }
		}

        public static double ADCMeasurementDelayMultiplier
        {
            // Capturing ADC values stretches every measurement delay tenfold; otherwise the delay
            // is unchanged.
            get { return mDebuggingADCValues ? 10 : 1; }
        }

        public static List<int> ADCTestPointToDebug
        {
            // Returns the shared static list itself, so callers add or remove test points in place
            // and every reader sees the change.
            get { return mADCTestPointToDebug; }
        }

        public static List<double> ADCFreqToDebug
        {
            // Same shared-list rule as the test points; the entries are frequencies as doubles, so
            // matching them relies on exact equality.
            get { return mADCFreqToDebug; }
        }


        /// <summary>
        /// Can be used to activate low level debugging of ADC values for all testpoints
        /// </summary>
        public static bool DebugADCValues
        {
            get { return mDebugADCValues; }
            set { mDebugADCValues = value; }
        }

        /// <summary>
        /// Can be used to capture low level values for ALL test poins. This will be preset to all values.
        /// </summary>
        public static bool DebuggingADCValues
        {
            get { return mDebuggingADCValues; }
            set { mDebuggingADCValues = value; }
        }

        public static string DebuggingADCValuesHeader
        {
            // Semicolon-separated column names for the ADC capture, with the two channels each
            // followed by their corrected value. Rows written under it must keep this column
            // order.
            get { return "Time;DebugType;Testpoint;Algorithm;TestFrequency;ValueCH1;ValueCH1-corr1;ValueCH2;ValueCH2-corr2;"; }
        }

        /// <summary>
        /// Can be used to activate low level debugging of internal filter output values
        /// </summary>
        public static bool DebugIntFilterSuppression
        {
            get { return mDebugIntFilterSuppression; }
            set { mDebugIntFilterSuppression = value; }
        }

        /// <summary>
        /// Can be used to capture low level internal filter output values for ALL test poins. This will be preset to all values.
        /// </summary>
        public static bool DebuggingIntFilterSuppression
        {
            get { return mDebuggingIntFilterSuppression; }
            set { mDebuggingIntFilterSuppression = value; }
        }

        public static string DebuggingIntFilterSuppressionHeader
        {
            // Semicolon-separated header for the filter capture. It has no trailing semicolon,
            // unlike the ADC header.
            get { return "Time;DebugType;Testpoint;Algorithm;Freject;Suppression(Freject);Suppression(2*Freject)"; }
        }
    }

    /// <summary>
    /// Attribute class used to overwrite the Devicesetup string representation
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DeviceSetupRepresentationAttribute : System.Attribute
    {

        private string mDeviceSetupName;

        /// <summary>
        /// The string representation of the Property
        /// </summary>
        public string DeviceSetupName
        {
            get { return mDeviceSetupName; }
            set { mDeviceSetupName = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceSetupRepresentationAttribute()
        {
            // Empty name when the attribute is applied without an argument.
            mDeviceSetupName = string.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propName"></param>
        public DeviceSetupRepresentationAttribute(string propName)
        {
            mDeviceSetupName = propName;
        }
    }
}
/** @}*/
