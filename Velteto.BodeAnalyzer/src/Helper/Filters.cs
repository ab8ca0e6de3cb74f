/*
 * Multiplies two sampled input channels by a cosine and a sine at a chosen frequency, then
 * low-pass filters the four products through a cascade of six biquad sections.
 * InitIIRBasicConstants turns the stored pole and zero constants into coefficients for a cutoff
 * fstop. InitFilterStateVariables zeroes the 4×6 filter state, and InitMixerSinCos resets the
 * oscillator. All three must run before samples are fed in. Per sample, MixerStage's four products
 * suit IIRfilter, whose state carries over between calls, so samples must arrive in order.
 */
namespace Velteto.BodeAnalyzer.Helper
{
    using System;

    public class Filters
    {
        /// <summary>
        /// Denominator coefficients of each section. Its transfer function is (1 + B1 z^-1 + z^-2)
        /// / (1 + A1 z^-1 + A2 z^-2).
        /// </summary>
        private double[] A1_IIR = new double[6];
        private double[] A2_IIR = new double[6];
        /// <summary>
        /// The arrays and loops use the literal 6, not this constant.
        /// </summary>
        public const int NBiquad = 6;
        private double[] B1_IIR = new double[6];
        private double[] ZI_IIR = new double[6];
        private double Cos_k;
        private double delta_Im;
        private double delta_Re;
        /// <summary>
        /// Overall gain applied after the cascade so that the DC gain is 1.
        /// </summary>
        private double
            K_Ges_IIR;
        private double mADClockFreq;
        private double[] NI_IIR = new double[6];
        private double[] NR_IIR = new double[6];
        /// <summary>
        /// Indexed [product, section]: four mixer products, each with its own state in all six
        /// sections.
        /// </summary>
        private double[,] IIR_state1 = new double[4, 6];
        private double[,] IIR_state2 = new double[4, 6];
        private double Sin_k;

        public Filters(double adclockFreq) {
            this.mADClockFreq = adclockFreq;
        }

        /// <summary>
        /// Maps each analog pole scale·(NR ± j·NI) into z-domain coefficients, normalised by |1 −
        /// p|^2. A1 = (2|p|^2 − 2)/|1 − p|^2 and A2 = |1 + p|^2/|1 − p|^2.
        /// </summary>
        private void CalcBiquadCoeff(double scale) {
            this.K_Ges_IIR = 1.0;
            for (int i = 0; i < 6; i++) {
                double num2 = scale * this.NR_IIR[i];
                double num3 = scale * this.NI_IIR[i];
                double num4 = scale * this.ZI_IIR[i];
                double num5 = 1.0 / (((1.0 - num2) * (1.0 - num2)) + (num3 * num3));
                this.A1_IIR[i] = ((2.0 * ((num2 * num2) + (num3 * num3))) - 2.0) * num5;
                this.A2_IIR[i] = ((((num2 + 1.0) * (num2 + 1.0)) + (num3 * num3)) * num5);
                // A zero at ±j·ZI gives B1 = 2(ZI² − 1)/(ZI² + 1). With no zero, B1 = 2 makes the
                // numerator (1 + z^-1)^2, a double zero at Nyquist.
                if (num4 != 0.0) {
                    this.B1_IIR[i] = (2.0 * ((num4 * num4) - 1.0)) / ((num4 * num4) + 1.0);
                } else {
                    this.B1_IIR[i] = 2.0;
                }
                // Each section's DC gain is (2 + B1)/(1 + A1 + A2), so multiplying the reciprocals
                // cancels the cascade's total DC gain.
                this.K_Ges_IIR *= (1.0 + this.A1_IIR[i] + this.A2_IIR[i]) / (2.0 + this.B1_IIR[i]);
            }
        }

        public void InitFilterStateVariables() {
            for (int i = 0; i < 4; i++) {
                int num2 = 0;
                while (num2 < 6) {
                    this.IIR_state1[i, num2] = 0.0;
                    this.IIR_state2[i, num2] = 0.0;
                    num2++;
                }
            }
        }

        public void InitIIRBasicConstants(double fstop) {
            this.NR_IIR[0] = -0.599746586;
            this.NI_IIR[0] = 0.06305218;
            this.ZI_IIR[0] = 0.0;
            this.NR_IIR[1] = -0.581132981;
            this.NI_IIR[1] = 0.18959151;
            this.ZI_IIR[1] = 2.814542889;
            this.NR_IIR[2] = -0.542496295;
            this.NI_IIR[2] = 0.317564555;
            this.ZI_IIR[2] = 1.696823745;
            this.NR_IIR[3] = -0.480397976;
            this.NI_IIR[3] = 0.448463321;
            this.ZI_IIR[3] = 1.282507211;
            this.NR_IIR[4] = -0.387290814;
            this.NI_IIR[4] = 0.585175869;
            this.ZI_IIR[4] = 1.090284292;
            this.NR_IIR[5] = -0.242925518;
            this.NI_IIR[5] = 0.73569635;
            this.ZI_IIR[5] = 1.009546185;
            // Prewarped frequency: with fstop = mADClockFreq/4, scale = tan(π/4) = 1.
            double scale = (3.1415926535897931 / this.mADClockFreq) * fstop;
            this.CalcBiquadCoeff(Math.Tan(scale));
        }

        public void InitMixerSinCos(double Frequency) {
            // Phase step per sample: at 1000 Hz with a 48000 Hz clock, d = 2π/48 ≈ 0.131 rad.
            double d = ((6.2831853071795862 * Frequency) / this.mADClockFreq);
            this.delta_Re = Math.Cos(d);
            this.delta_Im = Math.Sin(d);
            this.Cos_k = 1.0;
            this.Sin_k = 0.0;
        }

        /// <summary>
        /// Runs each of the four values through all six sections in transposed direct form II.
        /// input must hold at least four elements and is overwritten with intermediate section
        /// outputs.
        /// </summary>
        public double[] IIRfilter(double[] input) {
            double[] numArray = new double[4];
            for (int i = 0; i < 4; i++) {
                for (int j = 0; j < 6; j++) {
                    // Section output is the input plus the stored second state.
                    numArray[i] = input[i] + this.IIR_state2[i, j];
                    this.IIR_state2[i, j] = (this.B1_IIR[j] * input[i]) - (this.A1_IIR[j] * numArray[i]) + this.IIR_state1[i, j];
                    this.IIR_state1[i, j] = input[i] - (this.A2_IIR[j] * numArray[i]);
                    // This section's output becomes the next section's input.
                    input[i] = numArray[i];
                }
                numArray[i] *= this.K_Ges_IIR;
            }
            return numArray;
        }

        /// <summary>
        /// Returns the products at the current phase and only then advances the oscillator, so the
        /// first call uses cos = 1, sin = 0.
        /// </summary>
        public double[] MixerStage(double InCh1, double InCh2) {
            double[] numArray = new double[4];
            numArray[0] = InCh1 * this.Cos_k;
            numArray[1] = InCh1 * this.Sin_k;
            numArray[2] = InCh2 * this.Cos_k;
            numArray[3] = InCh2 * this.Sin_k;
            // First-order correction that pulls the phasor magnitude back to 1 against rounding
            // drift. For |c|² = 1.002, num = 0.999, taking magnitude 1.001 back to about 1.000.
            double num = 1.5 - (0.5 * ((this.Cos_k * this.Cos_k) + (this.Sin_k * this.Sin_k)));
            // Held in a temporary because the sine update below still needs the old Cos_k.
            double num2 = (num * ((this.Cos_k * this.delta_Re) - (this.Sin_k * this.delta_Im)));
            this.Sin_k = num * ((this.Sin_k * this.delta_Re) + (this.Cos_k * this.delta_Im));
            this.Cos_k = num2;
            return numArray;
        }
    }
}
