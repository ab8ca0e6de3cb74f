namespace Velteto.BodeAnalyzer.Device.Setup
{
    /// <summary>
    /// LowFreq and HighFreq split the frequency array in half, so an odd count leaves one point to
    /// one side.
    /// </summary>
    public enum AlgoType 
    {
        /// <summary>
        /// Uses the whole range of frequencies, this is default
        /// </summary>
        AllFreq,
        /// <summary>
        /// Uses only the first half of the Freqeuncy array
        /// </summary>
        LowFreq,
        /// <summary>
        /// Usese only the second half of the Frequency array
        /// </summary>
        HighFreq
    }
}
