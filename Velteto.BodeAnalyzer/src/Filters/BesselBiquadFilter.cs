/*
 * Runs a cascade of second-order IIR sections independently on four channels. The sections come
 * from the bilinear transform of a fixed table of s-plane pole and zero values, scaled to the stop
 * frequency. InitBasicConstants allocates the arrays, loads the table, prewarps with
 * tan(π·fStop/fs) and derives per-section coefficients and an overall gain; Filtering then passes
 * each sample through the sections using per-channel state. The base class uses six sections and
 * the derived class four with its own table; both share the coefficient and filtering code.
 */
using System;
using Velteto.BodeAnalyzer.Device.Setup;

namespace Velteto.BodeAnalyzer.Filters
{
    /// <summary>
    /// 'https://www.analog.com/media/en/training-seminars/tutorials/MT-210.pdf'
    /// 'http://www.rfwireless-world.com/Terminology/Advantages-and-disadvantages-of-Bessel-filter-vs-Butterworth-filter.html'
    /// 'https://edadocs.software.keysight.com/pages/viewpage.action?pageId=23725486'
    /// 'http://karbosguide.com/books/audiotransformer/index-frame.htm'
    /// </summary>
	public class BesselBiquadFilter : IFilter
	{

        #region Members

        protected double mADClockFreq;

        protected double mFstop;
        /// <summary>
        /// Section count; it sizes every array when first allocated, so it must be set, as the
        /// constructors do, before InitBasicConstants runs.
        /// </summary>
        protected int NBiquad = 6;

        /// <summary>
        /// Delay registers of the transposed section structure, indexed [channel, section]; they
        /// carry history from one Filtering call to the next.
        /// </summary>
        protected double[,] IIR_state1;
        protected double[,] IIR_state2;

        /// <summary>
        /// A1 and A2 are the normalised denominator coefficients and B1 the middle numerator
        /// coefficient, the outer numerator ones being 1. NR, NI and ZI hold the unscaled pole real
        /// part, pole imaginary part and zero position per section. K_Ges_IIR is the product gain
        /// that brings the cascade's DC gain to 1.
        /// </summary>
        protected double[] A1_IIR;
        protected double[] A2_IIR;
        protected double[] B1_IIR;
        protected double[] NR_IIR;
        protected double[] NI_IIR;
        protected double[] ZI_IIR;
        protected double K_Ges_IIR;

        #endregion

        #region Ctor

        public BesselBiquadFilter(double adclockFreq)
        {
            NBiquad = 6;// Because NBIQUAD consist in function of UCH_GEBIET in 1000 or 2000
            mADClockFreq = adclockFreq;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Changing this does not recompute the coefficients; they follow a new clock only after
        /// InitBasicConstants runs again.
        /// </summary>
        public double ADClockFreq
        {
            get
            {
                return mADClockFreq;
            }
            set
            {
                mADClockFreq = value;
            }
        }
        #endregion

        public virtual void InitBasicConstants(Bandwidth bandwidth, double fReject, double fStop)
        {
            mFstop = fStop;
            InitBiquadVariables();
            NR_IIR[0] = -5.997465860000E-001;
            NR_IIR[1] = -5.811329810000E-001;
            NR_IIR[2] = -5.424962950000E-001;
            NR_IIR[3] = -4.803979760000E-001;
            NR_IIR[4] = -3.872908140000E-001;
            NR_IIR[5] = -2.429255180000E-001;

            NI_IIR[0] = 6.305218000000E-002;
            NI_IIR[1] = 1.895915100000E-001;
            NI_IIR[2] = 3.175645550000E-001;
            NI_IIR[3] = 4.484633210000E-001;
            NI_IIR[4] = 5.851758690000E-001;
            NI_IIR[5] = 7.356963500000E-001;

            ZI_IIR[0] = 0.000000000000E+000;
            ZI_IIR[1] = 2.814542889000E+000;
            ZI_IIR[2] = 1.696823745000E+000;
            ZI_IIR[3] = 1.282507211000E+000;
            ZI_IIR[4] = 1.090284292000E+000;
            ZI_IIR[5] = 1.009546185000E+000;
            // Example: fs = 100 kHz and fStop = 6 kHz give scale = 0.06π ≈ 0.1885, so tan ≈ 0.1908
            // is passed on.
            double scale=System.Math.PI / mADClockFreq * mFstop;
            CalcBiquadCoeff(System.Math.Tan(scale));
        }

        public void InitFilterStateVariables()
        {
            for (int ikanal = 0; ikanal < 4; ikanal++)
                for (int i = 0; i < NBiquad; i++)
                {
                    IIR_state1[ikanal, i] = 0.0f;
                    IIR_state2[ikanal, i] = 0.0f;
                }
        }
        

        /// <summary>
        /// Each section computes y = x + B1·x[n−1] + x[n−2] − A1·y[n−1] − A2·y[n−2] in transposed
        /// form, and its output becomes the next section's input. The caller's input array is
        /// overwritten with the last section's unscaled output for each channel, while the returned
        /// array holds that output times K_Ges_IIR. At least four input elements are required.
        /// </summary>
        public double[] Filtering(double[] input)
        {
            double[] Int_Ch1 = new double[4];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < NBiquad; j++)
                {
                    Int_Ch1[i] = input[i] + IIR_state2[i, j];
                    IIR_state2[i, j] = B1_IIR[j] * input[i] - A1_IIR[j] * Int_Ch1[i] + IIR_state1[i, j];
                    IIR_state1[i, j] = input[i] - A2_IIR[j] * Int_Ch1[i];
                    input[i] = Int_Ch1[i];
                }
                Int_Ch1[i] *= K_Ges_IIR;
            }
            return Int_Ch1;
        }

        /// <summary>
        /// Example: fStop = 6000 Hz gives 6/6000 = 1 ms.
        /// </summary>
        public virtual double GetFilterSettlingTime()
        {
            /*
             * Settling Time refers to the time required for the filter step response 
             * to settle to a percentage of its final value(typically 99%) "Filter Settling Time"
             * for Bessel - filter, the step response reach 99% bound at a normalized 
             * time corresponding approcimately 6*T = 6 /mFstop
             */
            double filterTime = (6.0) / mFstop;   //[s] 
            return filterTime;
        }

     
        /// <summary>
        /// For each section the s-plane pole pair scale·(NR ± jNI) maps to 1 + A1·z⁻¹ + A2·z⁻²,
        /// normalised by the z⁰ term (1−NR)²+NI². Zeros at ±j·scale·ZI map to 1 + B1·z⁻¹ + z⁻²,
        /// while ZI = 0 gives B1 = 2, a double zero at z = −1. Each section's DC gain is
        /// (2+B1)/(1+A1+A2), so multiplying K_Ges_IIR by its inverse lets the whole cascade pass DC
        /// at unity.
        /// </summary>
        protected void CalcBiquadCoeff(double scale)
        {
            double NR, NI, ZI;
            K_Ges_IIR = 1.0f;
            for (int i = 0; i < NBiquad; i++)
            {
                NR = (double)(scale * NR_IIR[i]);
                NI = (double)(scale * NI_IIR[i]);
                ZI = (double)(scale * ZI_IIR[i]);
                double Nenner = (double)(1.0f / ((1.0 - NR) * (1.0 - NR) + NI * NI));
                A1_IIR[i] = (double)(2.0f * (NR * NR + NI * NI - 1.0f) * (Nenner));
                A2_IIR[i] = (double)(((1.0f + NR) * (1.0f + NR) + NI * NI) * (Nenner));
                if (ZI != 0.0f)
                    B1_IIR[i] = (double)(2.0f * (ZI * ZI - 1.0f) / (ZI * ZI + 1.0f));
                else
                    B1_IIR[i] = (2.0f);
                K_Ges_IIR = (double)(K_Ges_IIR * ((1.0f + A1_IIR[i] + A2_IIR[i]) / (2.0f + B1_IIR[i])));
            }
        }

        /// <summary>
        /// Arrays are allocated only when null, sized by the current NBiquad. Freshly allocated
        /// state is already zero, so explicit clearing runs only when the state arrays existed
        /// before, which resets the filter history on each re-initialisation.
        /// </summary>
        protected void InitBiquadVariables()
        {
            bool stateInitialized = true;
            if (IIR_state1 == null)
            {
                stateInitialized = false;
                IIR_state1 = new double[4, NBiquad];
            }
            if (IIR_state2 == null)
            {
                stateInitialized = false;
                IIR_state2 = new double[4, NBiquad];
            }
            if (A1_IIR == null)
                A1_IIR = new double[NBiquad];
            if (A2_IIR == null)
                A2_IIR = new double[NBiquad];
            if (B1_IIR == null)
                B1_IIR = new double[NBiquad];
            if (NR_IIR == null)
                NR_IIR = new double[NBiquad];
            if (NI_IIR == null)
                NI_IIR = new double[NBiquad];
            if (ZI_IIR == null)
                ZI_IIR = new double[NBiquad];

            /* Reset state variables when IIR variables are already assigned
             * (InitBiquadVariables is called during each script run)   */
            if (stateInitialized == true)
            {
                for (int ikanal = 0; ikanal < 4; ikanal++)
                    for (int i = 0; i < NBiquad; i++)
                    {
                        IIR_state1[ikanal, i] = 0.0f;
                        IIR_state2[ikanal, i] = 0.0f;
                    }
            }
        }
	
	}

    /// <summary>
    /// Four-section variant with its own pole and zero table; the base constructor's six is
    /// overwritten before any array exists.
    /// </summary>
    public class BesselBiquadFilterBeforeInt : BesselBiquadFilter
    {
        public BesselBiquadFilterBeforeInt(double adclockFreq)
            : base(adclockFreq)
        {
            NBiquad = 4;
        }

        public override void InitBasicConstants(Bandwidth bandwidth, double fReject, double fStop)
        {
            mFstop = fStop;
            InitBiquadVariables();
            NR_IIR[0] = -7.285564180000E-001;
            NR_IIR[1] = -6.786144410000E-001;
            NR_IIR[2] = -5.695436740000E-001;
            NR_IIR[3] = -3.701507080000E-001;

            NI_IIR[0] = 1.131207880000E-001;
            NI_IIR[1] = 3.411005850000E-001;
            NI_IIR[2] = 5.755612030000E-001;
            NI_IIR[3] = 8.284318650000E-001;

            ZI_IIR[0] = 1.024786642000E+000;
            ZI_IIR[1] = 1.239909682000E+000;
            ZI_IIR[2] = 1.889231071000E+000;
            ZI_IIR[3] = 5.419803224000E+000;
            double scale = System.Math.PI / mADClockFreq * mFstop;
            CalcBiquadCoeff(System.Math.Tan(scale));
        }

        /// <summary>
        /// Only stop frequencies of exactly 6000 or 12000 Hz map to a settling time; any other
        /// value returns 0.
        /// </summary>
        public override double GetFilterSettlingTime()
        {
            double filterTime = 0;
            if (mFstop == 6000)
            {
                filterTime = 4.2e-4;
            }
            else if (mFstop == 12000)
            {
                filterTime = 2.8e-4;
            }

            return filterTime;
        }
    }
}
