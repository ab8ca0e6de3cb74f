using System;

namespace Velteto.BodeAnalyzer.Filters
{
	public class Mixer
	{
	    double Cos_k = 0.0;
	    double Sin_k = 0.0;
	    double delta_Re = 0.0;
	    double delta_Im = 0.0;
        double mADClockFreq = 0;

        public Mixer(double adclockFreq)
        {
            mADClockFreq = adclockFreq;
        }

        public double ADCClockFrequency
        {
            get { return mADClockFreq; }
            set { mADClockFreq = value; }
        }

	
        // Initialisierung der Sin,Cos-Werte für einen Signalsatz:

        public void InitMixerSinCos( double Frequency )
	    {
            const double pi2 = (2 * System.Math.PI);
            double deltaPhi = pi2 * Frequency / mADClockFreq;
            delta_Re = System.Math.Cos(deltaPhi);
            delta_Im = System.Math.Sin(deltaPhi);
            Cos_k = 1.0;
            Sin_k = 0.0;		
	    }

        /// <summary>
        /// Aequivalent zu virtuellem modPipSubInt[R/I] und modPInt[R/I]
        /// </summary>
	    public double[] MixerStage(double InCh1, double InCh2)
	    {
		    double	KorrFact, New_Cos_k;
            double[] OutVal = new double[4];
		
		    OutVal[0] = InCh1 * Cos_k;
		    OutVal[1] = InCh1 * Sin_k;
		    OutVal[2] = InCh2 * Cos_k;
		    OutVal[3] = InCh2 * Sin_k;

		    // Rescales by 1.5 − 0.5·|z|², which pulls the magnitude back toward 1 so rounding
		    // errors do not build up. For example, |z|² = 1.002 gives 0.999 and about 1.000
		    // afterwards.
		    KorrFact = 1.5 - 0.5 * (Cos_k * Cos_k + Sin_k * Sin_k);

		    New_Cos_k = KorrFact * (Cos_k * delta_Re - Sin_k * delta_Im);
		    Sin_k     = KorrFact * (Sin_k * delta_Re + Cos_k * delta_Im);
		    Cos_k     = New_Cos_k;

            return OutVal;
	    }
    }
}
