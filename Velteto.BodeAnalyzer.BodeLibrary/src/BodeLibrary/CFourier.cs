/*
 * Turns a block of real samples into a complex spectrum, finds its strongest bin, and separately
 * weights samples with a Gaussian window. Callers construct it with a point count and a bandwidth,
 * call ComplexFFT, and then read DataVector, AbsValues, FundamentalFrequencyIndex and
 * FundamentalFrequency, which stay null or zero until that call. Frequency scaling uses the fixed
 * sample spacing mT and the constructor's point count, not the length passed to ComplexFFT. CalcC
 * does not use the transform results; it relies only on the same point count, mT and bandwidth.
 */
using System;

namespace Velteto.BodeAnalyzer.BodeLibrary
{
    /// <summary>
    /// This class implements methods for fast fourier transforms.
    /// </summary>
    public class CFourier
    {
        /// <summary>
        /// Sample spacing in seconds, shared by all instances: 0.00002 s is 20 µs, or 50 000
        /// samples per second. It sets DeltaOmega, DeltaF and the time axis of the window in CalcC.
        /// </summary>
        private static double mT = 0.00002; // Zeit zwischen zwei Messungen struktur.sample_rate_min
        
        /// <summary>
        /// Complex bin index of the largest magnitude found by ComplexFFT; it is zero until that
        /// method runs.
        /// </summary>
        private uint mFundamental_frequency_index;
        private double[] mVector;
        private double[] mAbsValues;
        /// <summary>
        /// Divisor for magnitudes and the basis of the frequency step; it comes from the
        /// constructor, not from the FFT length.
        /// </summary>
        private uint mNumberOfPoints;
        private uint mB3dB;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fftSamples"></param>
        /// <param name="B3dB"></param>
        public CFourier(uint fftSamples, uint B3dB)
        {
            mNumberOfPoints = fftSamples;
            mB3dB = B3dB;
        }


        /// <summary>
        /// Performes a fast fourier transformation
        /// </summary>
        /// <param name="data"></param>
        /// <param name="number_of_samples"></param>
        /// <param name="sample_rate"></param>
        /// <param name="sign"></param>
        /// <returns></returns>
        public bool ComplexFFT(double[] data, uint number_of_samples,uint sample_rate , int sign)
        {
            uint n, mmax, m, j, istep, i;
            double wtemp, wr, wpr, wpi, wi;
            double tempr, tempi;

            // The transform length is sample_rate complex points, stored interleaved with the real
            // part at even and the imaginary part at odd positions. Input past number_of_samples
            // is zero-padded, and data beyond sample_rate is ignored.
            double[] dataF = new double[2 * sample_rate];
            for (i = 0; i < sample_rate; i++)
            {
                if (i < number_of_samples)
                    dataF[2 * i] = data[i];
                else
                    dataF[2 * i] = 0;
                dataF[2 * i + 1] = 0;
            }

            mAbsValues = new double[sample_rate];

            // n counts doubles, so it is twice the number of complex points.
            n = sample_rate * 2;
            j = 0;

            // Bit-reversal reordering: each pass handles one pair of complex slots and also swaps
            // their mirror-image pair from the end of the array, so i only walks the first half.
            for (i = 0; i < n / 2; i += 2)
            {
                if (j > i)
                {
                    swap(ref dataF[j], ref dataF[i]);
                    swap(ref dataF[j + 1], ref dataF[i + 1]);
                    if ((j / 2) < (n / 4))
                    {
                        swap(ref dataF[(n - (i + 2))], ref dataF[(n - (j + 2))]);
                        swap(ref dataF[(n - (i + 2) + 1)], ref dataF[(n - (j + 2) + 1)]);
                    }
                }
                // Advances j to the next bit-reversed position by clearing high set bits, then
                // setting the first clear one.
                m = n >> 1;
                while (m >= 2 && j >= m)
                {
                    j -= m;
                    m = m >> 1;
                }
                j += m;
            }


            // Danielson - Lanczos

            mmax = 2;

            // Each pass doubles the butterfly span mmax, counted in doubles, until it covers the
            // whole array.
            while (n > mmax)
            {
                istep = mmax << 1;
                // 6.283185307179586 is 2π; sign selects the direction of the twiddle rotation
                // (forward or inverse).
                double theta = sign * (6.283185307179586 / mmax);

                wtemp = Math.Sin(0.5 * theta);
                // wpr = cos θ − 1 and wpi = sin θ, so the updates at the end of the inner loop
                // rotate (wr, wi) by θ without calling Cos or Sin at each step.
                wpr = -2.0 * wtemp * wtemp;
                wpi = Math.Sin(theta);
                wr = 1.0;
                wi = 0.0;
                for (m = 1; m < mmax; m += 2)
                {
                    // Indexing is one-based in style: i − 1 and i hold the real and imaginary
                    // parts of one point, and j − 1 and j hold those of its partner mmax doubles
                    // away.
                    for (i = m; i <= n; i += istep)
                    {
                        j = i + mmax;
                        tempr = wr * dataF[j - 1] - wi * dataF[j];
                        tempi = wr * dataF[j] + wi * dataF[j - 1];

                        dataF[j - 1] = dataF[i - 1] - tempr;
                        dataF[j] = dataF[i] - tempi;
                        dataF[i - 1] = dataF[i - 1] + tempr;
                        dataF[i] = dataF[i] + tempi;
                    }
                    // wtemp keeps the old wr so that the wi update on the next line uses the value
                    // from before the rotation.
                    wr = (wtemp = wr) * wpr - wi * wpi + wr;
                    wi = wi * wpr + wtemp * wpi + wi;
                }
                mmax = istep;
            } // while

            j = 0;
            // The DC bin is the starting maximum, so another bin becomes the fundamental only if
            // its magnitude exceeds the DC magnitude.
            double max = Math.Sqrt(Math.Pow(dataF[j], 2) + Math.Pow(dataF[j + 1], 2)) / mNumberOfPoints;

            // i walks real-part positions, so i/2 is the bin index. With sample_rate 1024 the loop
            // checks bins 1 to 511, while AbsValues[0] and the upper half stay zero.
            for (i = 2; i < sample_rate; i += 2)
            {
                mAbsValues[i / 2] = Math.Sqrt(Math.Pow(dataF[i], 2) + Math.Pow(dataF[i + 1], 2)) / mNumberOfPoints;
                if (mAbsValues[i / 2] > max)
                {
                    j = i;
                    max = Math.Sqrt(Math.Pow(dataF[j], 2) + Math.Pow(dataF[j + 1], 2)) / mNumberOfPoints;
                }
            }

            // Converts the position in the double array back to a bin; for example, a peak at i =
            // 10 gives index 5.
            mFundamental_frequency_index = (uint)(Math.Floor(j / 2.0));

            mVector = dataF;
            return true;
        }

        /// <summary>
        /// Calculates the filter parameters and let them convolute whith the data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public double[] CalcC(double[] data)
        {
            double DeltaOmega = (2 * Math.PI) / (mNumberOfPoints * mT);
            double omega_g = (mNumberOfPoints * mT * Math.PI * mB3dB) / (2 * Math.Sqrt(2 * Math.Log(2)));
            double s = (mNumberOfPoints * mT) / (2 * omega_g * Math.Sqrt(2));
            // Replaces the earlier width with s = √ln2 / (π·B3dB), the value used below.
            s = (Math.Sqrt(Math.Log(2))) / (Math.PI * mB3dB);

            // Window centre. The division is integer, so with 1024 points T = 511·mT = 0.01022 s.
            double T = ((mNumberOfPoints - 1) /2) * mT;

            double[] ret = new double[data.Length];
            double C = 0;
            double Sqrt2piS;

            Sqrt2piS = s * Math.Sqrt(2 * Math.PI);

            for (int i = 0; i < data.Length; i++)
            {
                // The Gaussian density of width s, centred at T and evaluated at sample time i·mT,
                // scales each sample, so samples far from T are damped towards zero.
                C = (1 / Sqrt2piS) * Math.Exp(-0.5 * Math.Pow((T - i * mT) / s, 2));
                ret[i] = data[i] * C;
            }

            return ret;
        }

        /// <summary>
        /// Performes a an inplace swap of a and b
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        private void swap(ref double a, ref double b)
        {
            double tmp;
            tmp = a;
            a = b;
            b = tmp;
        }

        public double FundamentalFrequency
        {
            // Bin index times DeltaF. For example, 1000 points give DeltaF = 1/(1000·0.00002) = 50
            // Hz, so index 5 means 250 Hz.
            get { return (mFundamental_frequency_index * DeltaF); }
        }

        public uint FundamentalFrequencyIndex
        {
            get { return mFundamental_frequency_index; }
        }

        public double[] DataVector
        {
            get { return mVector; }
        }

        public double[] AbsValues
        {
            get { return mAbsValues; }
        }

        public double DeltaOmega
        {
            get { return (2 * Math.PI) / (mNumberOfPoints * mT); }
        }

        public double DeltaF
        {
            get { return DeltaOmega / (2 * Math.PI); }
        }


        public double NumberOfPoints
        {
            get { return mNumberOfPoints; }
        }


    }
}
