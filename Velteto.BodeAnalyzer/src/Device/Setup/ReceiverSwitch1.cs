/*
 * Receiver 1 input choice: channel CH1 (0) or SourceVoltage (1).
 */
namespace Velteto.BodeAnalyzer.Device.Setup
{
    public enum ReceiverSwitch1
    {
        CH1,
        SourceVoltage
    }
}
