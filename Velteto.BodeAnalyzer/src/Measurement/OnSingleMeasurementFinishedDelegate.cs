/*
 * Parameterless callback signature for a finished single measurement; it carries no data.
 */
namespace Velteto.BodeAnalyzer.Measurement
{
    public delegate void OnSingleMeasurementFinishedDelegate();
}
