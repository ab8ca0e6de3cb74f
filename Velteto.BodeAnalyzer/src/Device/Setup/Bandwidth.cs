/*
 * COM-visible bandwidth choices whose integer values are the bandwidth in hertz, so kHz3 casts to
 * 3000.
 */
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    [Guid("21615F87-D265-4e9d-A86B-2515C18D4B69")]
    [ComVisible(true)]
    public enum Bandwidth
    {
        Hz1 = 1,
        Hz3 = 3,
        Hz10 = 10,
        Hz30 = 30,
        Hz100 = 100,
        Hz300 = 300,
        kHz1 = 1000,
        kHz3 = 3000
    }
}
