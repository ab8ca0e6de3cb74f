namespace Velteto.BodeAnalyzer.Measurement
{
    /// <summary>
    /// indicates the state of the Test thread( which does the actual measurement)
    /// </summary>
    public enum WorkState
    {
        /// <summary>
        /// test is stopped(not running)
        /// </summary>
        Stopped,
        /// <summary>
        /// test is running and not paused
        /// </summary>
        Running,
        /// <summary>
        /// test is running but paused
        /// </summary>
        Idle
    }
}
