/*
 * Owns one instance each of the standard, integration, before-mixer and averaging filters, created
 * through FilterFactory from the ADC clock frequency, plus one Mixer. CalcFilterType maps the
 * algorithm type, the absolute IF frequency and two flags to a FilterSelectionType. GetFilter then
 * turns that selection into the owned instance, so callers reuse the same filter objects across
 * measurements.
 */
using System;
using Velteto.BodeAnalyzer.Device.Setup;

namespace Velteto.BodeAnalyzer.Filters
{
    public class FilterHelper
    {
        private IFilter mIntFilter;
        private IFilter mBesselBiquadFilter;
        private IFilter mBesselBiquadFilterBeforeMixer;

        private IFilter mAvgFilter;
        private Mixer mMixer;

        /// <summary>
        /// GetFilter returns null for None and for any value not listed here.
        /// </summary>
        public enum FilterSelectionType
        {
            StandardFilter = 0,
            IntFilter = 1,
            RFFilterBeforeMixer = 2,
            AvgFilter = 3,
            None = 4
        }

        public FilterHelper(double adcClockFrequency)
        {
            FilterFactory ff = new FilterFactory();
            mIntFilter = ff.GetObject(FilterSelectionType.IntFilter,
                                                    adcClockFrequency);
            mBesselBiquadFilter = ff.GetObject(FilterSelectionType.StandardFilter,
                                                    adcClockFrequency);
            mBesselBiquadFilterBeforeMixer = ff.GetObject(FilterSelectionType.RFFilterBeforeMixer, adcClockFrequency);
            mAvgFilter = ff.GetObject(FilterSelectionType.AvgFilter, 
                                                    adcClockFrequency);
            mMixer = new Mixer(adcClockFrequency);
        }


        /// <summary>
        /// Reads from the first existing one of the standard filter, the integration filter and the
        /// mixer, and gives 0 when none exists. The setter updates these three and the
        /// before-mixer filter, not the averaging filter.
        /// </summary>
        public double ADClockFreq
        {
            get
            {
                if(mBesselBiquadFilter != null)
                    return mBesselBiquadFilter.ADClockFreq;
                else if (mIntFilter != null)
                    return mIntFilter.ADClockFreq;
                else if (mMixer != null)
                    return mMixer.ADCClockFrequency;
                else
                    return 0;
            }
            set
            {
                if (mBesselBiquadFilter != null)
                    mBesselBiquadFilter.ADClockFreq = value;
                if (mIntFilter != null)
                    mIntFilter.ADClockFreq = value;
                if (mMixer != null)
                    mMixer.ADCClockFrequency = value;
                if (mBesselBiquadFilterBeforeMixer != null)
                    mBesselBiquadFilterBeforeMixer.ADClockFreq = value;
            }
        }


        /// <summary>
        /// filterBeforeMixer asks for the stage ahead of the mixer: only HighFreq with the
        /// integration method has one, namely RFFilterBeforeMixer below 6 kHz, and every other
        /// before-mixer case is None. For the stage after the mixer, the integration filter is
        /// chosen only with the integration method and a low IF (at most 15 kHz for LowFreq, below
        /// 6 kHz for HighFreq); otherwise the standard filter is chosen. Unknown algorithm types
        /// give None.
        /// </summary>
        public static FilterSelectionType
                CalcFilterType(AlgoType algoType, double zfFrequency,
                               bool useIntegrationMethod,bool filterBeforeMixer)
        {
            // The sign of the IF frequency is ignored, so −5 kHz selects exactly like 5 kHz.
            zfFrequency = Math.Abs(zfFrequency);
            switch (algoType)
            {
                case AlgoType.AllFreq:
                     // The analog mixer already gives DC here, so there is no filter before the
                     // (zero-frequency) internal mixer; returning the standard filter for it would
                     // re-initialise the one evaluation filter with a stop frequency of 0.
                     if (filterBeforeMixer) return FilterSelectionType.None;
                     return FilterSelectionType.StandardFilter;
                case AlgoType.LowFreq:
                     if (useIntegrationMethod)
                     {
                         if (filterBeforeMixer) return FilterSelectionType.None;
               
                         // Example: LowFreq with integration gives IntFilter at 15000 Hz and the
                         // standard filter at 15001 Hz.
                         if(zfFrequency>15000)   
                            return FilterSelectionType.StandardFilter;
                         else
                            return FilterSelectionType.IntFilter;
                     }
                     else
                     {
                         if (filterBeforeMixer) return FilterSelectionType.None;
                         return FilterSelectionType.StandardFilter;
                     }
                case AlgoType.HighFreq:
                     if (useIntegrationMethod)
                     {
                         if (filterBeforeMixer)
                         {
                             // Example: HighFreq, integration, before mixer: 5999 Hz gives
                             // RFFilterBeforeMixer and 6000 Hz gives None; after the mixer the
                             // same frequencies give IntFilter and StandardFilter.
                             if (zfFrequency >= 6e3)
                             { return FilterSelectionType.None; }
                             return FilterSelectionType.RFFilterBeforeMixer;
                          }

                         if(zfFrequency>=6e3)
                            return FilterSelectionType.StandardFilter;
                         else
                            return FilterSelectionType.IntFilter;
                    }
                    else
                    {
                        if (filterBeforeMixer) return FilterSelectionType.None;
                        return FilterSelectionType.StandardFilter;
                    }
                default:
                     return FilterSelectionType.None;
            }
        }

        /// <summary>
        /// Returns the owned instance itself, so initialising it reconfigures it for every other
        /// holder of the same selection.
        /// </summary>
        public IFilter GetFilter(FilterSelectionType fiterType)
        {
            switch (fiterType)
            {
                case FilterSelectionType.StandardFilter:
                    return mBesselBiquadFilter;
                case FilterSelectionType.IntFilter:
                    return mIntFilter;
                case FilterSelectionType.RFFilterBeforeMixer:
                    return mBesselBiquadFilterBeforeMixer;
                case FilterSelectionType.AvgFilter:
                    return mAvgFilter;
                 case FilterSelectionType.None:
                     return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the single owned Mixer, whose oscillator phase is shared by all callers.
        /// </summary>
        public Mixer GetMixer()
        {
            return mMixer;
        }

        /// <summary>
        /// Returns 0 regardless of the owned filters; each IFilter provides its own
        /// GetFilterSettlingTime.
        /// </summary>
        public double GetFilterSettlingTime()
        {
            return 0;
        }
    }
}
