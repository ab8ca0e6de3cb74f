/*
 * Three frequency choices whose values are in hertz, so kHz2 casts to 2000.
 */
using System.Xml.Serialization;
using Velteto.BodeAnalyzer.BodeLibrary;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    public enum ZFrequency
    {
        kHz1 = 1000,
        kHz2 = 2000,
        kHz6 = 6000
    }
}
