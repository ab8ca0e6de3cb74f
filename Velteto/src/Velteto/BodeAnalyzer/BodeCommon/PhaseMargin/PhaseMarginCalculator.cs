/*
 * Estimates phase margin in degrees from a qTg value, where qTg = |π·frequency·tg|. The
 * PhaseMargin enum chooses between a two-cursor arccosine formula and an arctangent formula, and
 * enum values without a case return 0.
 */
using System;

namespace Velteto.BodeAnalyzer.BodeCommon.PhaseMargin
{
    public class PhaseMarginCalculator
    {
        public static double QTg(double frequency, double tg)
        {
            return Math.Abs(Math.PI * frequency * tg);
        }
        
        public static double PhaseMarginTg(double frequency, double tg, PhaseMargin algo = Velteto.BodeAnalyzer.BodeCommon.PhaseMargin.PhaseMargin.SteveSandlerC2forC1)
        {
            switch (algo)
            {
                case Velteto.BodeAnalyzer.BodeCommon.PhaseMargin.PhaseMargin.SteveSandlerC2forC1:
                    // With both cursor frequencies equal, the frequency cancels out of the formula
                    // and only qTg matters. For example, qTg = 1 gives about 46.3 degrees.
                    return PhaseMarginSteveSandlerTwoCursorApprox(QTg(frequency, tg), frequency, frequency);

                case Velteto.BodeAnalyzer.BodeCommon.PhaseMargin.PhaseMargin.EricksonMaksimovic:
                    return PhaseMarginEricksonMaksimovic(frequency, tg);

                default:
                    return 0;
            }
        }

        public static double PhaseMarginQTg(double qTg, double frequency, PhaseMargin algo = Velteto.BodeAnalyzer.BodeCommon.PhaseMargin.PhaseMargin.SteveSandlerC2forC1)
        {
            switch (algo)
            {
                case Velteto.BodeAnalyzer.BodeCommon.PhaseMargin.PhaseMargin.SteveSandlerC2forC1:
                    return PhaseMarginSteveSandlerTwoCursorApprox(qTg, frequency, frequency);

                case Velteto.BodeAnalyzer.BodeCommon.PhaseMargin.PhaseMargin.EricksonMaksimovic:
                    return PhaseMarginEricksonMaksimovic(qTg);

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Takes separate frequencies for the qTg point and the peak, and returns 0 if the
        /// calculation throws.
        /// </summary>
        public static double PhaseMargin(double qTg, double fQTg, double fPeak)
        {
            try
            {
                return PhaseMarginSteveSandlerTwoCursorApprox(qTg, fQTg, fPeak);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private static double PhaseMarginSteveSandlerTwoCursorApprox(double qTg, double fQTg, double fPeak)
        {
            // With q = qTg and fQTg = fPeak, the argument reduces to (q² − 1 + q√(q²+4)) / (q(q +
            // √(q²+4))). At qTg = 0 the division by zero gives -Infinity, and Math.Acos then
            // returns NaN.
            return Math.Acos((Math.Pow(qTg, 2) * fPeak - fQTg + qTg * fPeak * Math.Sqrt(Math.Pow(qTg, 2) + 4)) / (qTg * fPeak * (qTg + Math.Sqrt(Math.Pow(qTg, 2) + 4)))) * 180 / Math.PI;
        }

        private static double PhaseMarginEricksonMaksimovic(double frequency, double tg)
        {
            var qTg = QTg(frequency, tg);
            return PhaseMarginEricksonMaksimovic(qTg);
        }
        
        private static double PhaseMarginEricksonMaksimovic(double qTg)
        {
            // Computes atan(√((1 + √(1 + 4q⁴)) / (2q⁴))). For qTg = 1 this is atan(√1.618), about
            // 51.8 degrees, and qTg = 0 makes the ratio infinite, giving 90.
            var qTg4 = Math.Pow(Math.Abs(qTg), 4);
            var sqrt = 1 + Math.Sqrt(1 + 4 * qTg4);
            var denominator = 2.0 * qTg4;
            
            var pm = Math.Atan(Math.Sqrt(sqrt / denominator))*180/Math.PI;

            return pm;
        }

    }
}
