namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Identifies the kind of trace data (plain data, average, minimum or maximum).
    /// </summary>
    public enum AVGType : int
    {
        /// <summary>
        /// Plain measured data, as opposed to the derived AVG, MIN and MAX traces.
        /// </summary>
        DATA = 0,
        AVG = 1,
        MIN = 2,
        MAX = 3
    }
}
