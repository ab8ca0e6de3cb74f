using System;
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    /// <summary>
    /// Defines the two possible frequency sweep modes of the Bode 100
    /// </summary>
    [Guid("1040D471-1DF1-4bfd-BD5F-F85B49B68008")]
    [ComVisible(true)]
    public enum SweepMode {
        /// <summary>
        /// Measurement points are equally distributed on a linear scale.
        /// </summary>
        Linear,

        /// <summary>
        /// Measurement points are equally distributed on a logarithmic scale.
        /// </summary>
        Logarithmic
    }
}
