using System.ComponentModel;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;

namespace Velteto.BodeAnalyzer.Calibration
{
    /// <summary>
    /// Derives from ICustomTypeDescriptor so a property grid can show these members with custom
    /// descriptors.
    /// </summary>
    public interface ICalDataUI : ICustomTypeDescriptor
    {
        /// <summary>
        /// Holds the value of the cable resistance in Ohm
        /// </summary>
        double RLoadGUI { get;set;}
        /// <summary>
        /// Holds the value of the cable delay in s
        /// </summary>
        double TShortGUI { get; set; }
        /// <summary>
        /// The Use flags enable a correction, while the Available flags only report that its data
        /// exists.
        /// </summary>
        bool UseGainCalibration { get; set; }
        bool UseImpedanceCalibration { get; set; }
        bool GainCalibrationAvailable { get;set;}
        bool ImpedanceCalibrationAvailable { get; set;}
        /// <summary>
        /// Each open, short and load flag marks one measured standard, and impedance calibration
        /// needs all three.
        /// </summary>
        bool OpenAvailable { get; set;}
        bool ShortAvailable { get; set;}
        bool LoadAvailable { get; set;}
        bool GainWarningActive { get; set; }
        bool ImpWarningActive { get; set; }
        CalibrationFrequencyMode GainCalFrequencyMode { get; set; }
        CalibrationFrequencyMode ImpCalFrequencyMode { get; set; }
        
        /// <summary>
        /// Returns object, so callers must cast; LoadFrom copies state from such a clone back in.
        /// </summary>
        object Clone();
        void LoadFrom(object load);
    }
}
