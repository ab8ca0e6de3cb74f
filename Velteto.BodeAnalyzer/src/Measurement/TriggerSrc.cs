/*
 * Trigger source selection: channel CH1 is 0 and CH2 is 1.
 */
namespace Velteto.BodeAnalyzer.Measurement
{
    public enum TriggerSrc
    {
        CH1,
        CH2
    }
}
