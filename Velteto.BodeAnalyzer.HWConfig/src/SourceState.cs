using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    /// <summary>
    /// indicates the state of the source
    /// </summary>
    /// <remarks> is used by Automation, so keep ComVible(true)!</remarks>
    [ComVisible(true)]
    public enum SourceState
    {
        /// <summary>
        /// source off
        /// </summary>
        Off = 0,

        /// <summary>
        /// source on
        /// </summary>
        On = 1,

        /// <summary>
        /// source in auto mode
        /// </summary>
        Auto = 2
    }
}
