#region Usings

using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Properties;

#endregion

namespace Velteto.BodeAnalyzer.UI
{
    /// <summary>
    /// Establishes the connection to the Bode hardware
    /// </summary>
    /// <param name="initUserProbeCal">
    /// indicates whether after successful device startup the user probe calibration should be initiated
    /// </param>
    public delegate void DeviceStartUpDelegate(bool initUserProbeCal);
}
