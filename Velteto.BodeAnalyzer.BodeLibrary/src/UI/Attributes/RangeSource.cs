/*
 * Three sources for a range: FRAM frequencies, parameter values, or unknown.
 */
namespace Velteto.BodeAnalyzer.UI.Attributes
{
    public enum RangeSource
    {
        FrequenciesFRAM,

        UseParameterValues,

        Unknown
    }
}
