/*
 * Carries a channel number and that channel's Attenuator value as a mutable pair; the constructor
 * sets both, and the properties can reassign either one.
 */
using Velteto.BodeAnalyzer.Device.Setup;

namespace Velteto.BodeAnalyzer
{
    public class AttenuatorEventArgs
    {
        private int mChn;
        private Attenuator mAttn;

        public AttenuatorEventArgs(int chn, Attenuator attn)
        {
            mAttn = attn;
            mChn = chn;
        }

        public int Channel
        {
            get { return mChn; }
            set { mChn = value; }
        }

        public Attenuator Attenuator
        {
            get { return mAttn; }
            set { mAttn = value; }
        }
    }
}
