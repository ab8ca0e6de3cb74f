/*
 * Callback signature for new results, which are passed untyped as an object.
 */
namespace Velteto.BodeAnalyzer.Measurement
{
    public delegate void OnNewResultsDelegate(object results);
}
