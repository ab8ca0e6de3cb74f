namespace Velteto.BodeAnalyzer.Measurement
{
    /// <summary>
    /// for better grouping of the measurements
    /// </summary>
    public enum MeasTaskType
    {
        /// <summary>
        /// Gain suffices
        /// </summary>
        Gain,
        /// <summary>
        /// Impedance suffices
        /// </summary>
        Impedance,
        /// <summary>
        /// Both
        /// </summary>
        Both,
        /// <summary>
        /// For measurements that fit neither gain nor impedance.
        /// </summary>
        Other
    }
}
