/*
 * Callback signature for an overload, which passes the overload value as a double.
 */
namespace Velteto.BodeAnalyzer.Measurement
{
    public delegate void OnOverloadDelegate(double overloadValue);
}
