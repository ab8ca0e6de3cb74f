/*
 * Supplies fixed symbol strings for labels: arrows, ohm, beta, pi and infinity, plus plain-text
 * alternatives for ohm and pi. Every property returns a literal, except one that joins two others.
 */
namespace Velteto.BodeAnalyzer.BodeLibrary
{
    public static class UnicodeCharacters
    {
        public static string RightwardsArrow
        {
            get { return "→"; }
        }

        public static string RightwardsWaveArrow
        {
            get { return "↝"; }
        }

        public static string RightwardsDashedArrow
        {
            get { return "⇢"; }
        }

        public static string Ohm
        {
            get { return "Ω"; }
        }

        public static string OhmAlternative
        {
            get { return "Ohm"; }
        }

        public static string Beta
        {
            get { return "β"; }
        }

        public static string Pi
        {
            get { return "π"; }
        }

        public static string PiAlternative
        {
            get { return "Pi"; }
        }

        public static string Infinity
        {
            get { return "∞"; }
        }

        /// <summary>
        /// Built on each read from RightwardsArrow and Infinity, giving the arrow followed by the
        /// infinity sign.
        /// </summary>
        public static string RightwardsArrowInfinity
        {
            get { return RightwardsArrow + Infinity; }
        }


    }
}
