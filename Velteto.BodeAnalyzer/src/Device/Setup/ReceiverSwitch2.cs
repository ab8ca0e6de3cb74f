/*
 * Receiver 2 input choice: channel CH2 (0) or OutputVoltage (1).
 */
namespace Velteto.BodeAnalyzer.Device.Setup
{
    public enum ReceiverSwitch2
    {
        CH2,
        OutputVoltage
    }
}
