/*
 * Integrates the signal over a fixed time span, as a symmetric FIR filter on four channels.
 * InitBasicConstants picks an integration time covering a whole number of periods of the reject
 * frequency. It then derives the tap count and end weights from the ADC clock and allocates
 * per-channel circular buffers. Filtering writes each new sample into the buffers and combines the
 * weighted end taps with a running sum of the equally weighted middle taps. GetError and
 * GetFilterSettlingTime evaluate the same weights to report attenuation in dB and the time until
 * outputs are valid.
 */
using System;
using System.Collections;
using Velteto.BodeAnalyzer.Device.Setup;
using System.Collections.Generic;

namespace Velteto.BodeAnalyzer.Filters
{

    /// <summary>
    /// References">
    /// 
    /// 'http://www.invenocorpsystem.com/tran_rogue0201.html'
    /// 'http://www.ti.com/lit/an/snoa224a/snoa224a.pdf'
    /// </summary>
	public class IntegrationFilter : IFilter
	{

        #region 3 dB-Punkt der Fo

        public const double x3db = 0.442946471;

#endregion
        #region Members
        
        private double mADClockFreq;
        
        /// <summary>
        /// Fractional part of integrationTime·fs left after rounding to whole samples, between −0.5
        /// and 0.5; its sign selects which end-weight formulas apply.
        /// </summary>
        private double mAlpha;
        
        private bool mIsInitialized = false;
        
        private bool mIsFilterResultAvailable = false;
        
        private double mBandwidth;
        private AlgoType mAlgoType;
	    
        private  Queue[] mXQueue;
	    
        private Queue[] mXQueueDebug;
        
        /// <summary>
        /// mDelta and mEpsilon scale 1/fs for the outermost and second-outermost taps at each end;
        /// all other taps weigh 1/fs.
        /// </summary>
        private double mDelta;
        
        private double mEpsilon;
        
        /// <summary>
        /// Number of taps and length of each circular buffer; the modulo arithmetic in Filtering
        /// divides by it.
        /// </summary>
        private int mFilterLength;
        
        private double mF_reject;

        /// <summary>
        /// Count of Filtering calls since InitBasicConstants; it picks the write slot and the read
        /// positions.
        /// </summary>
        private int mCnt;

        private double[] mLastOutput = new double[4];

        /// <summary>
        /// mM is the running sum of the weighted middle samples, and mLastM is the sample that
        /// leaves that window on the next call. Unlike mL and mR, both carry state between calls.
        /// </summary>
        private double[] mL = new double[4], mM = new double[4], mR = new double[4], mLastM = new double[4];
        #endregion  // Members

        private double[][] mInput;
        #region Ctor
        public IntegrationFilter(double adclockFreq)
        {
            mADClockFreq = adclockFreq;
            mAlgoType = AlgoType.HighFreq;
        }
        #endregion

        /// <summary>
        /// Gives the response at frequency relative to DC in dB, 20·log10(|H(f)|/|H(0)|), negative
        /// where the filter attenuates. It is valid only after InitBasicConstants has set the
        /// length and weights.
        /// </summary>
        public double GetError(double frequency)
        {
            double intTime = CalcIntegrationTime(mF_reject, mBandwidth);

            double value = TransferSymmetric(frequency);
            double valueDC = TransferSymmetric(0);
            double result = 20 * Math.Log10(value / valueDC);

            return result;
        }

        /// <summary>
        /// Recomputes length and weights from the current ADClockFreq, then converts settling
        /// cycles to seconds. Example: 101 taps, reject frequency 5 Hz and fs = 1000 Hz give (101 +
        /// 10)·2 = 222 cycles, or 0.222 s.
        /// </summary>
        public double GetFilterSettlingTime()
        {
            double intTime = CalcIntegrationTime(mF_reject, mBandwidth);
            CalcFilterCoeff(intTime);

            return GetFilterSettlingCycles() / mADClockFreq;
        }

        #region Properties

        public double RejectFrequency
        {
            get { return mF_reject; }
        }

        public double ADClockFreq
        {
            get { return mADClockFreq; }
            set { mADClockFreq = value; }
        }

        public double FilterLength
        {
            get { return mFilterLength; }
        }
        public bool IsInitialized
        {
            get { return mIsInitialized; }
        }
        public bool IsFilterResultAvailable
        {
            get { return mIsFilterResultAvailable; }
        }
        public AlgoType AlgoType
        {
            get { return mAlgoType; }
            set { mAlgoType = value; }
        }

        #endregion //Properties
        /// <summary>
        /// In der Bestimmungsgleichung für die Hellmann Funktion kommt der Parameter
        /// fReject vor. Die Kurve für den Frequenzgang meldet in X3DB nur -1.4 dB
        /// Wird die Frequnezgleichung in die Filtergleichung eingesetzt, so gelangt
        /// man als 3dB-Korrektur zu der Gleichung die mit (2.2) in der Bestimmungsvariablen
        /// eingeht.
        /// </summary>
        /// <param name="bandwith"></param>
        /// <param name="fReject"></param>
        /// <param name="fStop"></param>
        public void InitBasicConstants(Bandwidth bandwith, double fReject, double fStop)
        {
            double fc_bandwidth = x3db; // fg in Hz <=> Normierungsfrequenz Integrationsfilter/fo
            double omega_c, fCorr ;
	
            omega_c = Math.Sin(Math.PI*fc_bandwidth);
            fCorr = Math.PI*fc_bandwidth* (1.0/Math.Sqrt(2.0));

            // A negative reject frequency is treated as positive; it and the bandwidth must be
            // nonzero, since both divide in CalcIntegrationTime.
            mF_reject = Math.Abs(fReject);
            // The underlying integer value of the Bandwidth enum is used as the bandwidth number.
            mBandwidth = (int)bandwith;
            mIsInitialized = false;
            mIsFilterResultAvailable = false;
            // calculates the integration time and filter length
            InitFilterStateVariables();

            // initialize data transfer queues to store input values
            mXQueue = new Queue[] { new Queue(mFilterLength), new Queue(mFilterLength),
                                     new Queue(mFilterLength), new Queue(mFilterLength) };

            mXQueueDebug = new Queue[] { new Queue(), new Queue(),
                                         new Queue(),  new Queue() };

            mIsInitialized = true;
            mL = new double[4];
            mR = new double[4];
            mM = new double[4];
            mLastM = new double[4];
            // Restarting the count puts the next sample in slot 0 and keeps the availability flag
            // false until the buffers refill.
            mCnt = 0;
            mInput = new double[4][];
            for (int i = 0; i < 4; i++)
            {
                mInput[i] = new double[mFilterLength];
            }
            GetError(fReject);
        }

        /// <summary>
        /// The sample buffers, mM and mLastM are zeroed. mCnt and the availability flag keep
        /// their values.
        /// </summary>
        public void Reset()
        {
            // reset filter inputs
            if (mInput != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (mInput[i] != null)
                    {
                        mInput[i] = new double[mFilterLength];
                    }
                }
            }
            Array.Clear(mM, 0, mM.Length);
            Array.Clear(mLastM, 0, mLastM.Length);
        }

        /// <summary>
        /// Throws unless InitBasicConstants ran first. Per channel, mL weights the two newest
        /// samples and mR the two oldest. mM is updated recursively, adding the sample two steps
        /// back and removing the one that just left the middle window, so each call costs the same
        /// work regardless of length. Until mFilterLength samples have been written, outputs
        /// include zeros from empty slots. IsFilterResultAvailable turns true on the call after the
        /// buffer first fills.
        /// </summary>
        public double[] Filtering(double[] input)
        {
            double[] filterOut = new double[4];
            double[] lastFilterOut = new double[4];
            try
            {
                if (mIsInitialized)
                {
                    int index = mCnt % mFilterLength;
                    for (int i = 0; i < 4; i++)
                    {
                        if (i == 3 && mCnt >= mFilterLength)
                            mIsFilterResultAvailable = true;

                        // fill circular buffer
                        mInput[i][index] = input[i];

                        double alpha_01 = GetAlpha(0);
                        double alpha_12 = GetAlpha(1);
                        // Index 3 is used only for its weight, which is the plain 1/fs of a middle
                        // tap as long as mFilterLength is at least 6.
                        double alpha_34 = GetAlpha(3);
                        double alpha_nMax = GetAlpha(mFilterLength - 1);
                        double alpha_nMaxSubOne = GetAlpha(mFilterLength - 2);

                        mL[i] = alpha_01 * mInput[i][transferIndex(0)] + alpha_12 * mInput[i][transferIndex(1)];
                        // Subtracts the value saved in mLastM on the previous call, the sample
                        // that has just dropped out of the middle window, so this line must
                        // precede the next one.
                        mM[i] = mM[i] - alpha_34 * mLastM[i] + alpha_34 * mInput[i][transferIndex(2)];
                        mLastM[i] = mInput[i][transferIndex(mFilterLength - 3)];
                        mR[i] = alpha_nMaxSubOne * mInput[i][transferIndex(mFilterLength - 2)]
                                + alpha_nMax * mInput[i][transferIndex(mFilterLength - 1)];
                        filterOut[i] = mL[i] + mM[i] + mR[i];

                        if (i == 0)
                        {
                            double lastOut = lastFilterOut[i];
                        }
                    }
                    mCnt++;
                }
                else
                {
                    throw new Exception("The filter is not initialized!");
                }
                return filterOut;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps "i samples before the newest" to a buffer slot, wrapping below zero. Example:
        /// length 5 and mCnt = 7 put the newest at slot 2, and i = 4 gives 5 + 2 − 4 = 3.
        /// </summary>
        private int transferIndex(int i)
        {
            int m = mCnt % mFilterLength;
            if ((m - i) < 0)
            {
                return mFilterLength + m - i;
            }
            else
            {
                return m - i;
            }
        }

        public void DebugFilterDepth(bool condition, double freq)
        {
            for (int i = 0; i < 4; i++)
            {
            }
        }	    

        #region PrivateMembers

        /// <summary>
        /// At f = 0 every cosine is 1, so the result is the sum of the weights, which equals the
        /// integration time.
        /// </summary>
        private double TransferSymmetric(double f)
        {
            double alpha = 1.0;
            double result = 0.0;

            for (int i = 0; i < mFilterLength; i++)
            {
                alpha = GetAlpha(i);
                result += alpha * Math.Cos(Math.PI * (mFilterLength - 2 * i) * f / mADClockFreq);
            }
            return Math.Abs(result);
        }
        private void InitFilterStateVariables()
        {
            double intTime = CalcIntegrationTime(mF_reject, mBandwidth);
            CalcFilterCoeff(intTime);
        }

        private double GetAlpha(int index)
        {
            if (index == 0 || index == mFilterLength - 1)
                return 1 / mADClockFreq * mDelta;
            else if (index == 1 || index == mFilterLength - 2)
                return 1 / mADClockFreq * mEpsilon;
            else
                return 1 / mADClockFreq;
        }
		#endregion//PrivateMembers

        #region PrivateMethods

        /// <summary>
        /// Truncates fReject·0.885892942/bandwidth + 1 to a whole count of reject periods, giving
        /// at least one full period for positive inputs. Example: fReject = 50 Hz and bandwidth 10
        /// give 4.43 + 1 → 5 periods, and 5/50 = 0.1 s.
        /// </summary>
        private static double CalcIntegrationTime(double fReject, double bandwidth)
        {
            double normalizedInt = 0.885892942 / bandwidth;
            int n_Fo = (int)(fReject * normalizedInt + 1);
            return n_Fo / fReject;
        }

        private double CalcBandwidth()
        {
            return (double)mBandwidth;
        }

        private static void CheckAlgorithm(AlgoType algoType)
        {
            if (algoType == AlgoType.AllFreq || algoType == AlgoType.HighFreq)
            {
                throw new NotImplementedException("Integration Method not implemented for " + algoType.ToString());
            }
        }
        private static int CalcFilterLength(double integrationTime, double adcClockFrequency)
        {
            double filterStepTime = 1 / adcClockFrequency;
            double filterLength = (double)integrationTime / filterStepTime;
            return (int)Math.Round(integrationTime / filterStepTime, 0);
        }

        /// <summary>
        /// The padded count is tripled for reject frequencies up to 2 Hz, doubled above 2 and below
        /// 10 Hz, and used as is from 10 Hz up.
        /// </summary>
        private double GetFilterSettlingCycles()
        {
            /* For filter settling cycles add 10 cycles more than the filter length!! */
            double filterSettlingCycles = mFilterLength + 10;
            if (mF_reject < 10)
            {
                if (mF_reject <= 2)
                {
                    filterSettlingCycles = filterSettlingCycles * 3;
                }
                else
                {
                    filterSettlingCycles = filterSettlingCycles * 2;
                }
            }

            return filterSettlingCycles;
        }

        /// <summary>
        /// The weights are chosen to sum to the integration time. Example, fs = 1000 Hz: T = 0.1 s
        /// gives 100 samples and α = 0, so 101 taps with ends 0.5/fs and all others 1/fs (the
        /// trapezoidal rule), summing to 100/fs. T·fs = 100.3 gives α = 0.3 and 103 taps, with δ =
        /// 0.01125 and ε = 0.63875, so 2δ + 2ε + 99 = 100.3.
        /// </summary>
        private void CalcFilterCoeff(double integrationTime)
        {
            double filterStepTime = 1 / mADClockFreq;
            int intMultOfSampleTime = CalcFilterLength(integrationTime, mADClockFreq);

            mAlpha = integrationTime / filterStepTime - intMultOfSampleTime;

            // ensure that we are aligned with the phase
            // number of iteration steps is always odd because first an last iteration steps
            // are half steps each

            // half steps at the beginning and one at the end
            if(mAlpha>0)
                mFilterLength = intMultOfSampleTime + 3;
            else
                mFilterLength = intMultOfSampleTime + 1;

            // Filter beginning e.g. -1,-2,-3            Filter end e.g. -20,-21,...,-23
            if (mAlpha > 0)
            {
                CalcFilterCoeffAlphaGtZero();
            }
            else if (mAlpha <= 0)
            {
                CalcFilterCoeffAlphaLeZero();
            }
            else
            {
                // Reached only when mAlpha is NaN, since any other value is either above zero or
                // at most zero.
                throw new ArgumentOutOfRangeException("The parameter alpha is not within -1/2 < alpha <= 1/2");
            }
        }

        private void CalcFilterCoeffAlphaGtZero()
        {
            // take care of transposed filter coefficient to save calculation effort
            mDelta = mAlpha * mAlpha / 8;// start of signal filter coefficient
            mEpsilon = (4 + 4 * mAlpha - mAlpha * mAlpha) / 8; // second position
        }

        private void CalcFilterCoeffAlphaLeZero()
        {
            // take care of transposed filter coefficient to save calculation effort
            mDelta = (4 + 4 * mAlpha + mAlpha * mAlpha) / 8;// start of signal filter coefficient
            mEpsilon = 1 - mAlpha * mAlpha / 8; // second position
        }

        #endregion
    }
}
