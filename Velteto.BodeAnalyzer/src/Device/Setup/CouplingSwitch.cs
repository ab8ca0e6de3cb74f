/*
 * COM-visible channel coupling choice with fixed values: AC is 0, DC is 1.
 */
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    [Guid("F2607A47-5CE6-48ec-97D2-E9682094191F")]
    [ComVisible(true)]
    public enum CouplingSwitch 
    {
        AC = 0,
        DC= 1 
    }
}
