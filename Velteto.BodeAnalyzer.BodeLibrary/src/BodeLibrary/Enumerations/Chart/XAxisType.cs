/*
 * Names three kinds of x axis a chart can use: frequency, Smith or other.
 */
namespace Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Chart
{
    public enum XAxisType
    {
        Other,
        Frequency,
        Smith,
    }
}
