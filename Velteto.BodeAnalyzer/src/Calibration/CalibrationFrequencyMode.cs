namespace Velteto.BodeAnalyzer.Calibration
{
    /// <summary>
    /// Where the frequencies of a calibration come from (ICalDataUI.GainCalFrequencyMode and
    /// ImpCalFrequencyMode). Not the "Hz per point" flags of BodeLibrary.Enumerations.
    /// </summary>
    public enum CalibrationFrequencyMode
    {
        /// <summary>The frequencies the user measures at (user calibration).</summary>
        User,
        /// <summary>The fixed frequencies of the probe (broadband) correction.</summary>
        UseBroadband,
        /// <summary>The frequencies of the measurement device's own calibration.</summary>
        FrequenciescOfMeasurementDevice,
        /// <summary>Logarithmically spaced frequencies.</summary>
        log,
        /// <summary>Linearly spaced frequencies.</summary>
        lin
    }
}
