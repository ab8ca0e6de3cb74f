/*
 * Filters samples through a cascade of six second-order IIR sections built from fixed Bessel pole
 * and zero values, scaled to a stop frequency relative to the ADC clock. The constructor stores
 * the clock, InitIIRBasicConstants fills the coefficient arrays, and IIRfilter uses them with
 * per-stage state kept between calls; InitFilterStateVariables clears that state.
 */
using System;

namespace Velteto.BodeAnalyzer.Filters
	{
	public class SpectrumBesselFilter
		{    
		// Static members - Bessel Biquad
		public const int NBiquad = 6;

		double mADClockFreq = 0;
		double K_Ges_IIR = 0.0;
		double[] IIR_state1 = new double[NBiquad];
		double[] IIR_state2 = new double[NBiquad];
		double[] A1_IIR = new double[NBiquad];
		double[] A2_IIR = new double[NBiquad];
		double[] B1_IIR = new double[NBiquad];
		double[] NR_IIR = new double[NBiquad];
		double[] NI_IIR = new double[NBiquad];
		double[] ZI_IIR = new double[NBiquad];

		public SpectrumBesselFilter(double adclockFreq) {
			mADClockFreq = adclockFreq;
		}
		public void InitIIRBasicConstants(double fstop) 
			{				
			// BesselFilter for ADC output
			NR_IIR[0] = -0.599746586;
			NI_IIR[0] = 0.06305218;
			ZI_IIR[0] = 0;
			NR_IIR[1] = -0.581132981;
			NI_IIR[1] = 0.18959151;
			ZI_IIR[1] = 2.814542889;
			NR_IIR[2] = -0.542496295;
			NI_IIR[2] = 0.317564555;
			ZI_IIR[2] = 1.696823745;
			NR_IIR[3] = -0.480397976;
			NI_IIR[3] = 0.448463321;
			ZI_IIR[3] = 1.282507211;
			NR_IIR[4] = -0.387290814;
			NI_IIR[4] = 0.585175869;
			ZI_IIR[4] = 1.090284292;
			NR_IIR[5] = -0.242925518;
			NI_IIR[5] = 0.73569635;
			ZI_IIR[5] = 1.009546185;

			// Pre-warps the stop frequency for the bilinear transform as fs2 = π·fstop/fclk; for
			// example, fstop = fclk/4 gives π/4 and tan = 1, which leaves the prototype poles
			// unscaled.
			double fs2 = Math.PI / mADClockFreq * (fstop);
		
			CalcBiquadCoeff(Math.Tan(fs2));
			}

		public void InitFilterStateVariables()
			{		
		    for (int iBiquad = 0; iBiquad < NBiquad; ++iBiquad)
				{
			    IIR_state1[iBiquad] = 0.0;
		        IIR_state2[iBiquad] = 0.0;
			    }
			}
		
		private void CalcBiquadCoeff(double scale) 
			{
			K_Ges_IIR = 1.0;

			for (int i=0; i<NBiquad; i++) 
				{
			    // frequenznormalisierte pole
			    double nr_new = scale * NR_IIR[i];	// real
			    double ni_new = scale * NI_IIR[i];	// imag
			    double zi_new = scale * ZI_IIR[i];	// imag
			    
			    //     bilineare Transformation
			    double den = 1 / ((1-nr_new) * (1-nr_new) + ni_new * ni_new);
			    A1_IIR[i] = 2.0 * (nr_new*nr_new + ni_new*ni_new - 1.0) * den;
			    A2_IIR[i] = ((1+nr_new) * (1+nr_new) + ni_new*ni_new) * den;
				// A zero value means the stage has no finite zero, and B1 = 2 makes its numerator
				// 1 + 2z^-1 + z^-2, a double zero at half the sample rate.
				if (zi_new!=0)
					B1_IIR[i] = 2 * (zi_new*zi_new - 1) / (zi_new*zi_new + 1);
				else
					B1_IIR[i] = 2;
			    //     Skalierung  (Verstaerkung = 1 bei F=0)
			    K_Ges_IIR *= (1 + A1_IIR[i] + A2_IIR[i]) / (2 + B1_IIR[i]);
				}
			}

		public double IIRfilter(double input) {
			double arg = 0.0;
			for (int i = 0; i < NBiquad; ++i) 
				{
				   // Biquad section
				    arg = input + IIR_state2[i];
				    // Each stage computes y = x + B1·x[n-1] + x[n-2] - A1·y[n-1] - A2·y[n-2]. Both
				    // state updates use this stage's input before it is replaced by arg.
				    IIR_state2[i] = B1_IIR[i] * input - A1_IIR[i] * arg + IIR_state1[i];
				    IIR_state1[i] = input - A2_IIR[i] * arg;
				    input = arg;
				}
			 // scale output
			 arg *= K_Ges_IIR;
			 return arg;
			}
		}
	}
