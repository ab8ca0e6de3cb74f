namespace Velteto.BodeAnalyzer.BodeCommon
{
    /// <summary>
    /// Return codes of the multimedia timer functions.
    /// </summary>
    public enum TimeResults
    {
        NoError = 0
    }
}
