/*
 * Filter contract: initialise constants from a bandwidth and two frequencies, then filter sample
 * arrays and report the settling time.
 */
using Velteto.BodeAnalyzer.Device.Setup;

namespace Velteto.BodeAnalyzer.Filters
{
    public interface IFilter
    {
        void InitBasicConstants(Bandwidth bandwith, double f_reject, double f_stop);
        double GetFilterSettlingTime();
        double[] Filtering(double[] input);
        double ADClockFreq { get; set; }
    }
}
