namespace Velteto.BodeAnalyzer.Device.Setup
{
    /// <summary>
    /// The ConnectionSetup enum is used to select the optimal ReceiverTestLine.
    /// </summary>
    public enum ConnectionSetup
    {
        /// <summary>
        /// internal use only
        /// </summary>
        Standard,

        /// <summary>
        /// use 50 Ω parallel termination
        /// </summary>
        WiredComponents,

        /// <summary>
        /// use 1 MΩ parallel termination 
        /// </summary>
        SMDComponents
    }
}
