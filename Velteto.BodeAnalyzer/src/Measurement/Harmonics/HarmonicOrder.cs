namespace Velteto.BodeAnalyzer.Measurement.Harmonics
{
    /// <summary>
    /// This enumeration defines the selectable harmonics orders of the harmonics test object.
    /// </summary>
    public enum HarmonicOrder
    {
        /// <summary>
        /// Each value equals its harmonic order, so the enum can be cast to get the multiple of the
        /// fundamental.
        /// </summary>
        n2 = 2,
        n3 = 3,
        n4 = 4,
        n5 = 5,
        n6 = 6,
        n7 = 7,
        n8 = 8,
        n9 = 9,
        n10 = 10
    }
}
