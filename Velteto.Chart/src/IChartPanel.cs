/*
 * Panel contract giving the active chart per trace, X and Y ranges per index and chart type, and
 * sweep settings.
 */
using Velteto.Chart.Optimizer;

namespace Velteto.Chart
{
    public interface IChartPanel
    {
        IChart GetActiveBaseSweep(int traceIndex);
        RangeMinMax GetXRange(int idx, ChartConstantsEnums.BodeChartTypes chartType);
        RangeMinMax GetYRange(int idx, ChartConstantsEnums.BodeChartTypes chartType);

        SweepSettings Settings { get; }

    }
}
