/*
 * Two polarities with implicit values: positive is 0 and negative is 1.
 */
namespace Velteto.BodeAnalyzer.Measurement
{
    public enum Polarity
    {
        positive,
        negative
    }
}
