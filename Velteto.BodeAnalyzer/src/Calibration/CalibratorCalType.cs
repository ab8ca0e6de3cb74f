namespace Velteto.BodeAnalyzer.Calibration
{
    /// <summary>
    /// Values come from declaration order, so adding a member in the middle shifts every later
    /// value, including Undefined.
    /// </summary>
    public enum CalibratorCalType
    {
        #region Internal Gain
        // Internal Gain

        InternalGainZF1k,

        /// <summary>
        /// The ZF1k, ZF2k and ZF6k suffixes match the kHz1, kHz2 and kHz6 members of ZFrequency.
        /// </summary>
        InternalGainZF2k,

        InternalGainZF6k,

        #endregion

        #region Gain and Impedance

        #region Internal Impedance
        // Internal Impedance Open
        InternalImpedanceOpenZF1k,

        InternalImpedanceOpenZF2k,

        InternalImpedanceOpenZF6k,
        
        // Internal Impedance Short
        InternalImpedanceShortZF1k,

        InternalImpedanceShortZF2k,

        InternalImpedanceShortZF6k,
        
        // Internal Impedance Load
        InternalImpedanceLoadZF1k,

        InternalImpedanceLoadZF2k,

        InternalImpedanceLoadZF6k,
        #endregion

        #region External Gain and Impedance
        // External Gain
        ExternalGain,

        // External Impedance Open
        ExternalImpedanceOpen,

        // External Impedance Short
        ExternalImpedanceShort,

        // External Impedance Load
        ExternalImpedanceLoad,

        #endregion

        #region Broadband Gain and Impedance

        // Broadband Gain
        BroadbandGain,

        // Broadband Impedance Open
        BroadbandImpedanceOpen,

        // Broadband Impedance Short
        BroadbandImpedanceShort,

        // Broadband Impedance Load
        BroadbandImpedanceLoad,

        #endregion
        
        #endregion

        /// <summary>
        /// Sits between the gain and impedance groups and the coupler groups, so its numeric value
        /// depends on every member above it.
        /// </summary>
        NonLinearMeasurement,

        #region External External Coupler

        #region External External Coupler Impedance

        // External External Coupler Impedance Open
        ExternalExternalCouplerImpedanceOpen,

        // External External Coupler Impedance Short
        ExternalExternalCouplerImpedanceShort,

        // External External Coupler Impedance Load
        ExternalExternalCouplerImpedanceLoad,

        #endregion
        
        #region Broadband External Coupler Impedance

        // Broadband External Coupler Impedance Open
        BroadbandExternalCouplerImpedanceOpen,

        // Broadband External Coupler Impedance Short
        BroadbandExternalCouplerImpedanceShort,

        // Broadband External Coupler Impedance Load
        BroadbandExternalCouplerImpedanceLoad,

        #endregion

        #endregion

        #region Gain Frequency Response
        /// <summary>
        /// The only member of the gain frequency response group.
        /// </summary>
        IntegrationMethod,
        #endregion

        #region ExternalImpedanceAdapter

        /// <summary>
        /// Open, Short and Load follow the same order as in the other impedance groups.
        /// </summary>
        ExternalImpAdapterImpedanceOpen,

        ExternalImpAdapterImpedanceShort,

        ExternalImpAdapterImpedanceLoad,

        #endregion

        #region BroadbandImpedanceAdapter


        BroadbandImpAdapterImpedanceOpen,

        BroadbandImpAdapterImpedanceShort,

        BroadbandImpAdapterImpedanceLoad,

        #endregion


        #region no valid calibration
        /// <summary>
        /// gibt an, dass keine Kalibrierung vorhanden ist
        /// </summary>
        Undefined
        #endregion
    }
}
