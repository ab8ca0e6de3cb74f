/*
 * Passes samples through unchanged: Filtering returns the same array instance it receives,
 * initialisation does nothing, and settling time and clock frequency both read as 0.
 */
using Velteto.BodeAnalyzer.Device.Setup;

namespace Velteto.BodeAnalyzer.Filters
{
    public class NullFilter : IFilter
    {
        #region IFilter Members
        public void InitBasicConstants(Bandwidth bandwith, double f_reject, double f_stop)
        {

        }
      
        public double GetFilterSettlingTime()
        {
            return 0;
        }

        #endregion

        public double[] Filtering(double[] input)
        {
            return input;
        }

        #region IFilter Members

        public double ADClockFreq
        {
            get { return 0; }
            set { }
        }

        #endregion
    }
}
