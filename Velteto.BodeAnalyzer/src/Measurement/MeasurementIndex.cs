/*
 * COM-visible measurement kinds with implicit values starting at Undefined = 0; reordering them
 * changes what COM clients receive.
 */
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Measurement
{
    [Guid("E108A0B4-1813-4e05-B4F8-5F937AE74B0E")]
    [ComVisible(true)]
    public enum MeasurementIndex
    {
        Undefined,
        GainPhase,
        Impedance,
        Sweep,
        SweepExternalCoupler,
        SweepImpAdapters,
    }
}
