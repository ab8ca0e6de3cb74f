/*
 * Averages each of four input channels over every sample received since the last
 * InitAverageConstants call. The result is a cumulative mean, not a sliding one, and a channel
 * reports it only once it holds at least mAvgMinDepth samples. InitAverageConstants must run
 * before Filtering, because it creates the per-channel lists; later calls only empty them.
 */
using System;
using System.Collections.Generic;
using Velteto.BodeAnalyzer.Device.Setup;

namespace Velteto.BodeAnalyzer.Filters
{
    public class AverageFilter : IFilter
    {
        private int mAvgMinDepth = 10;

        private List<double>[] valList;

        public bool Debugging {
            get { return mDebugging; }
            set { mDebugging = value; }
        }

        private bool mDebugging;

        #region IFilter Members
        public void InitBasicConstants(Bandwidth bandwith, double f_reject, double f_stop)
        {
            throw new NotImplementedException("Not used for Average Filter. Just defined to implement the IFilter Interface. Use 'InitAverageConstants' instead!");
        }
        /// <summary>
        /// Calling this again both changes the minimum depth and discards every collected sample.
        /// The list capacity stays as first allocated.
        /// </summary>
        public void InitAverageConstants(int avgMinDepth)
        {
            mAvgMinDepth = avgMinDepth;
            if (valList == null)
            {
                valList = new List<double>[4] {  new List<double>(mAvgMinDepth + 100), 
                                                     new List<double>(mAvgMinDepth + 100),
                                                     new List<double>(mAvgMinDepth + 100),
                                                     new List<double>(mAvgMinDepth + 100) };
            }
            else
            {
                for (int i = 0; i < 4; i++)
                    valList[i].Clear();
            }
        }
        public double GetFilterSettlingTime()
        {
            return 0;
        }

        #endregion

        /// <summary>
        /// A channel below the depth yields 0. Example with depth 3: inputs 2, 4, 6 on one channel
        /// give 0, 0, then (2+4+6)/3 = 4. A fourth input 8 gives 5, since no sample is ever
        /// dropped.
        /// </summary>
        public double[] Filtering(double[] input)
        {
            double[] output = new double[4];

            for (int i = 0; i < 4; i++)
            {
                valList[i].Add(input[i]);

                if (valList[i].Count >= mAvgMinDepth)
                {
                    double value = 0;
                    for (int j = 0; j < valList[i].Count; j++)
                        value += valList[i][j];
                    value = value / valList[i].Count;
                    output[i] = value;
                }
            }

            return output;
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
