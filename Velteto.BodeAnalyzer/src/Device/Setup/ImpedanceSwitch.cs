/*
 * Input impedance choice; the Description attributes supply the display texts "50" and "1M".
 */
using System.ComponentModel;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    public enum ImpedanceSwitch
    {
        [Description("50")]
        Ohm50,
        [Description("1M")]
        Meg1
    }
}
