/*
 * COM-visible probe ratios; each value is the divide factor, so Probe10to1 casts to 10.
 */
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    [Guid("7EE10D69-DA04-443e-8D9F-E714F7C78532")]
    [ComVisible(true)]
    public enum ExternalProbe 
    {
        Probe1to1 = 1, 
        Probe10to1 = 10,
        Probe100to1 = 100 
    }
}
