#region Usings

using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Measurement.BodeMeasurement;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Properties;
using Velteto.Common;
using Velteto.Common.Plot;
using Velteto.Common.Unit;
using Velteto.ControlLibrary;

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
