/*
 * Three toggle states a converter can use: disabled, enabled or triggered.
 */
namespace Velteto.BodeAnalyzer.UI.Converter
{
    public enum ToggleMode
    {
        Disabled,
        Enabled,
        Triggered
    }
}
