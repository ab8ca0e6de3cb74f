namespace Velteto.BodeAnalyzer.BodeLibrary.Enumerations
{
    /// <summary>
    /// Defines the status of the calibration.
    /// </summary>
    public enum CalibrationStatus
    {
        /// <summary>
        /// Being the first member, OK has the value zero and is what an unassigned
        /// CalibrationStatus field holds. Inserting members before it or reordering shifts the
        /// numeric value of every later member.
        /// </summary>
        OK,
        /// <summary>
        /// The calibration values were changed via API or the connection status has changed to "not connected"
        /// New calibration needed.
        /// </summary>
        WARNING,
        /// <summary>
        /// Calibration not possible at the moment.
        /// </summary>
        ERROR
    }

    /// <summary>
    /// Defines the value whose status has been changed.
    /// </summary>
    public enum CalibrationStatusValue
    {
        /// <summary>
        /// Attenuation 1 has been changed.
        /// </summary>
        ATTENUATOR_1,

        /// <summary>
        /// Attenuation 2 has been changed.
        /// </summary>
        ATTENUATOR_2,

        /// <summary>
        /// Level has been changed.
        /// </summary>
        LEVEL,

        /// <summary>
        /// Recorder bandwidth has been changed.
        /// </summary>
        REC_BANDWIDTH,

        /// <summary>
        /// Number of frequency points has been changed.
        /// </summary>
        FREQU_POINTS,

        /// <summary>
        /// Forced new calibration
        /// </summary>
        ALL,
    }
}
