/*
 * Parameterless callback signature for changed test settings; no changed values are passed.
 */
namespace Velteto.BodeAnalyzer.Measurement
{
    public delegate void OnTestSettingsChangedDelegate();
}
