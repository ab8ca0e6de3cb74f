/*
 * COM-visible attenuator steps whose numeric values equal their dB setting, from 0 to 40.
 */
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    [Guid("A5E71BDF-02FC-409f-AB93-A571B4580123")]
    [ComVisible(true)]
    public enum Attenuator
    {
        dB0 = 0, 
        dB10 = 10, 
        dB20 = 20,
        dB30 = 30, 
        dB40 = 40
    }
}
