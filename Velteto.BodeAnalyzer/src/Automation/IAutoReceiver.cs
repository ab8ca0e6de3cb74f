using System;
using System.Runtime.InteropServices;

using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Device;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Settings of one receiver input.
    /// </summary>
    [ComVisible(true), 
        Guid("A42EF0AC-3A28-4f91-9ECE-FE3DC76080FE"),
        InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoReceiver
    {
        // Determines the Attenuation value (in dB, steps of 10 dB)
        [DispId(1)]
        Attenuator Attenuator
        {
            // Attenuation is chosen in 10 dB steps.
            get;
            set;
        }

        // Determines the usage of input amplifier (true = 50 Ohm, false = 1 MOhm parallel 80 pF)
        [DispId(2)]
        ReceiverInput Input
        {
            // Selects the input impedance path of the receiver.
            get;
            set;
        }
    }
}
