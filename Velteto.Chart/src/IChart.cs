/*
 * Declares a chart contract: per-trace Y axis limits, named X and Y value series, chart and X axis
 * types, grid color, refresh calls, overload text updates and an attached optimizer.
 */
using System.Collections.Generic;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Chart;
using Velteto.Chart.Optimizer;

namespace Velteto.Chart
{
    public interface IChart
    {
        void InitChart();

        /// <summary>
        /// Limits are looked up per trace number, so each trace has its own Y scale.
        /// </summary>
        double GetYAxisTop(int traceNumber);
        double GetYAxisBottom(int traceNumber);

        double ReferenceResistance { get; }
        XAxisType XAxisType { get; }
        IList<string> XNames { get; }
        IList<string> YNames { get; }
        IList<IList<double>> XValues { get; }
        IList<IList<double>> YValues { get; }

        ChartConstantsEnums.BodeChartTypes ChartType { get; }

        void UpdateOverload(string text);

        System.Drawing.Color GridLineColor { get; set; }
        void Refresh();
        void FullyRefreshNew();
        System.Array UpdateValue(short subset, System.Array array);
        IOptimizer Optimizer { get; }

        bool HasRightAxis { get; }
    }
}
