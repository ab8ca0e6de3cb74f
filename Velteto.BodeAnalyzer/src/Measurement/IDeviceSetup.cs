/*
 * Contract exposing per-channel front-end settings (coupling, probe ratio, input impedance,
 * attenuator and receiver switch) plus the frequency and on state of two sources. Every CH1 and
 * CH2 setting is a separate property, so each channel must be set on its own. Test gives read-only
 * access to the associated ITest.
 */
using Velteto.BodeAnalyzer.Device.Setup;

namespace Velteto.BodeAnalyzer.Measurement
{
    public interface IDeviceSetup
    {
        CouplingSwitch CouplingSwitchCH1 { get; set; }
        CouplingSwitch CouplingSwitchCH2 { get; set; }

        ExternalProbe ProbeCH1 { get; set; }
        ExternalProbe ProbeCH2 { get; set; }

        ImpedanceSwitch ImpedanceSwitchCH1 { get; set; }
        ImpedanceSwitch ImpedanceSwitchCH2 { get; set; }
        Attenuator AttenuatorCH1 { get; set; }
        Attenuator AttenuatorCH2 { get; set; }
        ReceiverSwitch1 SwitchCH1 { get; set; }
        ReceiverSwitch2 SwitchCH2 { get; set; }

        double Source1Frequency { get; set; }
        double Source2Frequency { get; set; }

        bool Source1On { get; set; }
        bool Source2On { get; set; }

        ITest Test { get; }
    }
}
