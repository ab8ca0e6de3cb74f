/*
 * Supplies display names for device setup enums by subclassing SpecialEnumConverter. Each
 * constructor passes its enum type and a null second argument to the base, and most then assign
 * NameList. The Bandwidth, Attenuator and ExternalProbe converters fill NameList with strings
 * looked up by key in this assembly's Measurement resources, so their labels follow the current UI
 * culture. The switch and connection converters use the enum's own identifiers instead.
 */
using System;
using System.Resources;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.Measurement;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    /// <summary>
    /// Bandwidth gets eight localized labels, keyed Hz1 through kHz3 in a one-three step pattern.
    /// </summary>
    public class BandwidthEnumConverter : SpecialEnumConverter
    {
        public BandwidthEnumConverter()
            : base(typeof(Bandwidth), null)
        {
            // A new ResourceManager is built on each construction. GetString resolves against the
            // current UI culture. A missing key gives a null entry in the list, while a missing
            // resource file throws MissingManifestResourceException on the first lookup.
            ResourceManager resManager = new ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly);
            NameList = new string[] {resManager.GetString("Hz1"), resManager.GetString("Hz3"),
                resManager.GetString("Hz10"), resManager.GetString("Hz30"),
                resManager.GetString("Hz100"), resManager.GetString("Hz300"),
                resManager.GetString("kHz1"), resManager.GetString("kHz3")};
        }
    }

    public class SourceStateEnumConverter : SpecialEnumConverter
    {
        public SourceStateEnumConverter()
            : base(typeof(SourceState), null)
        {
            ResourceManager resManager = new ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly);
        }
    }

    public class ReceiverSwitch1EnumConverter : SpecialEnumConverter
    {
        public ReceiverSwitch1EnumConverter()
            : base(typeof(ReceiverSwitch1), null)
        {
            // Enum.GetNames returns the raw identifiers ordered by underlying value, so these
            // labels are not localized and follow the enum's declaration.
            NameList = Enum.GetNames(typeof(ReceiverSwitch1));
        }
    }

    public class ReceiverSwitch2EnumConverter : SpecialEnumConverter
    {
        public ReceiverSwitch2EnumConverter()
            : base(typeof(ReceiverSwitch2), null)
        {
            NameList = Enum.GetNames(typeof(ReceiverSwitch2));
        }
    }

    public class ImpedanceSwitchEnumConverter : SpecialEnumConverter
    {
        public ImpedanceSwitchEnumConverter()
            : base(typeof(ImpedanceSwitch), null)
        {
            NameList = Enum.GetNames(typeof(ImpedanceSwitch));
        }
    }

    public class CouplingSwitchEnumConverter : SpecialEnumConverter
    {
        public CouplingSwitchEnumConverter()
            : base(typeof(CouplingSwitch), null)
        {
            NameList = Enum.GetNames(typeof(CouplingSwitch));
        }
    }

    public class ConnectionSetupEnumConverter : SpecialEnumConverter
    {
        public ConnectionSetupEnumConverter()
            : base(typeof(ConnectionSetup), null)
        {
            NameList = Enum.GetNames(typeof(ConnectionSetup));
        }
    }


    /// <summary>
    /// Attenuator enum type converter.
    /// </summary>
    public class AttenuatorEnumConverter : SpecialEnumConverter
    {
        public AttenuatorEnumConverter()
            : base(typeof(Attenuator), null)
        {
            ResourceManager resManager = new ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly);
            // Five localized attenuator labels, keyed dB0 to dB40 in steps of ten.
            NameList = new string[] { resManager.GetString("dB0"),
                        resManager.GetString("dB10"), resManager.GetString("dB20"),
                        resManager.GetString("dB30"), resManager.GetString("dB40")};
        }
    }

    /// <summary>
    /// Probe enum type converter.
    /// </summary>
    public class ExternalProbeEnumConverter : SpecialEnumConverter
    {
        public ExternalProbeEnumConverter()
            : base(typeof(ExternalProbe), null)
        {
            ResourceManager resManager = new ResourceManager("Velteto.BodeAnalyzer.Measurement.Measurement", GetType().Assembly);
            // Three localized probe ratio labels, listed in the order given here.
            NameList = new string[] { resManager.GetString("Probe1to1"),
                        resManager.GetString("Probe10to1"), resManager.GetString("Probe100to1")
                    };
        }
    }
}
