namespace Velteto.BodeAnalyzer.Filters
{
    /// <summary>
    /// Selects the filter implementation for received data.
    /// </summary>
    public enum FilterType
    {
        BesselBiquad,
        Integration,
        /// <summary>
        /// This type is not yet implemented, use only for further development.
        /// </summary>
        ToBeDefined
    }

}
