/*
 * Parameterless callback signature for a test error; it carries no error details.
 */
namespace Velteto.BodeAnalyzer.Measurement
{
    public delegate void OnTestErrorDelegate();
}
