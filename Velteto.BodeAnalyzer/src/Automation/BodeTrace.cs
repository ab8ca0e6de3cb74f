namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Identifies a trace.
    /// </summary>
    public enum BodeTrace : int
    {
        /// <summary>
        /// First trace has value 0 and second trace value 1.
        /// </summary>
        TR1 = 0,
        TR2 = 1
    }
}
