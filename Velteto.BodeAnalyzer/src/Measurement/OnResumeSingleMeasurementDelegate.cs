/*
 * Callback signature for resuming a single measurement, which passes the WorkState.
 */
namespace Velteto.BodeAnalyzer.Measurement
{
    public delegate void OnResumeSingleMeasurementDelegate(WorkState state);
}
