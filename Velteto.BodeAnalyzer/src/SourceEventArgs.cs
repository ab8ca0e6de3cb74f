/*
 * Carries a source number together with that source's on flag and state as mutable values set by
 * the constructor.
 */
using Velteto.BodeAnalyzer.Device.Setup;

namespace Velteto.BodeAnalyzer
{
    public class SourceEventArgs
    {
        private int mSource;
        private bool mSourceOn;
        private SourceState mSourceState;

        /// <summary>
        /// The on flag and the state are stored exactly as given, without the On/State coupling
        /// that the settings setters apply.
        /// </summary>
        public SourceEventArgs(int source, bool sourceOn, SourceState sourceState)
        {
            mSource = source;
            mSourceOn = sourceOn;
            mSourceState = sourceState;
        }

        public int Source
        {
            get { return mSource; }
            set { mSource = value; }
        }

        public bool SourceOn
        {
            get { return mSourceOn; }
            set { mSourceOn = value; }
        }

        public SourceState SourceState
        {
            get { return mSourceState; }
            set { mSourceState = value; }
        }
    }
}
