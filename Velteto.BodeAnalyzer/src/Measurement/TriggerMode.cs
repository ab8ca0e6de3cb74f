/*
 * Trigger modes normal, auto and single, valued 0, 1 and 2.
 */
namespace Velteto.BodeAnalyzer.Measurement
{
    public enum TriggerMode
    {
        normal,
        auto,
        single
    }
}
