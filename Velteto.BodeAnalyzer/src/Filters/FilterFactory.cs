/*
 * Builds a new filter for the requested selection on each call, passing the ADC clock frequency to
 * the three filters that depend on the sample rate. The switch either assigns a filter or throws,
 * so the method never returns null.
 */
using System;

namespace Velteto.BodeAnalyzer.Filters
{
    /// <summary>
    /// Creates an object of IFilter based on the filter type specified
    /// </summary>
    public class FilterFactory
    {
        /// <summary>
        /// returns an object specified by the filter type
        /// </summary>
        /// <param name="filterType">FilterType</param>
        /// <param name="adcClockFrequency">ADC Clock Frequency</param>
        /// <returns>An IFitler</returns>
        public IFilter GetObject(FilterHelper.FilterSelectionType filterType, double adcClockFrequency)
        {
            IFilter filter = null;

            switch (filterType)
            {
                case FilterHelper.FilterSelectionType.StandardFilter:
                    {
                        filter = new BesselBiquadFilter(adcClockFrequency);
                        break;
                    }

                case FilterHelper.FilterSelectionType.IntFilter:
                    {
                        filter = new IntegrationFilter(adcClockFrequency);
                        break;
                    }

                case FilterHelper.FilterSelectionType.RFFilterBeforeMixer:
                    {
                        filter = new BesselBiquadFilterBeforeInt(adcClockFrequency);
                        break;
                    }

                case FilterHelper.FilterSelectionType.AvgFilter:
                    {
                        // AverageFilter is built without the clock frequency, unlike the other
                        // three cases.
                        filter = new AverageFilter();
                        break;
                    }

                default:
                    {
                        // Any value not listed above lands here, for example an integer cast to
                        // FilterSelectionType outside its defined members, and a plain Exception
                        // is thrown.
                        throw new Exception("Unknown FilterType!");
                    }
            }
            

            return filter;
        }
    }
}
