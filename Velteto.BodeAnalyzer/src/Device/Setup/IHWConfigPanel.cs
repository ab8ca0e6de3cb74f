/*
 * Contract for a panel that applies default test configurations per measurement type or for a
 * sweep, and returns numbered hardware sources.
 */
using Velteto.BodeAnalyzer.Measurement;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    using HWConfig;

    public interface IHWConfigPanel
    {
        void SetDefaultTestConfig(Measurement.MeasurementType type);
        void SetDefaultTestConfigForSweep(bool showGain);

        void UpdatePanel(string type, bool useShapedLevel);

        HWSource GetSource(int sourceNumber);
    }
}
