/*
 * Two-state switch in which On is 0 and Off is 1.
 */
namespace Velteto.BodeAnalyzer.Measurement
{
    public enum OnOff{
        On,
        Off
    }
}
