/*
 * Derives the frequency plan for one measurement from a DeviceSetup and CalibrationData, and
 * writes the resulting DDS and demodulator words into a DeviceConfiguration.
 * ChangeSelectiveFrequency is the main path. It combines the two source frequencies with K1 and K2
 * into a selective frequency, optionally picks the ZF from the bandwidth, chooses a mixing
 * algorithm, clamps the stop frequency and then sets the command words for that algorithm. The
 * execution-time members read the state that call leaves behind and convert a time in seconds into
 * AD clock ticks. Delay settings for the integration method are loaded lazily and are bypassed
 * whenever the calibration data turns that method off.
 */
using System;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Engine;
using Velteto.BodeAnalyzer.Filters;
using Velteto.BodeAnalyzer.Measurement;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    public class FrequencySetup
    {
        private DeviceSetup mMeasurementSetup;
        private DeviceConfiguration mCommand;
        private CalibrationData mCalData;
        private FilterHelper mFilterHelper;

        /// <summary>
        /// Set by ChangeSelectiveFrequency or the Set...Mode methods; CheckAndChangeFreqStop and
        /// the filter selection in CalculateExecutionTime depend on it.
        /// </summary>
        protected AlgoType mCurrentAlgo;
        protected ZFrequency mfZF = ZFrequency.kHz1;
        protected double mFreqInternalMixer;
        protected double mfSelectiv;
        protected int mK1;
        protected int mK2;
        /// <summary>
        /// Stop frequency after clamping to the selective or ZF frequency; ExecutionTime and
        /// ExecutionTimeNew read it, so it is only meaningful after ChangeSelectiveFrequency.
        /// </summary>
        protected double mCurrentFreqStop;

        /// <summary>
        /// Only raised, never lowered, by CheckAndChangeFreqStop, so it tracks the largest stop
        /// frequency requested so far unless set through MaxStopFrequency.
        /// </summary>
        private double maxFstop;
        private bool mUseDelay;
        /// <summary>
        /// The three numeric delay fields use -1 as a "not loaded yet" marker set by the
        /// three-argument constructor.
        /// </summary>
        private double mDelayIgnoreStartingFromFrequency;
        private int mDelayNumberOfPoints;
        private int mDelayMultiplier;

        public FrequencySetup()
        {
        }

        /// <summary>
        /// Without the integration method this is always 1; otherwise the value is loaded once and
        /// cached.
        /// </summary>
        public int DelayMultiplier
        {
            get
            {
                if (!UseIntegrationMethod) return 1;

                if (mDelayMultiplier < 0)
                {
                    // The source depends on the running executable: the suite reads application
                    // settings, and any other host reads the BodeHelper automation value.
                    if (System.Windows.Forms.Application.ExecutablePath.Contains("BodeAnalyzerSuite.exe"))
                        mDelayMultiplier = Settings.Default.IntMethodDelayMultiplier;
                    else
                        mDelayMultiplier = BodeHelper.AutomationInterfaceIntMethodDelayMultiplier;
                }

                // A loaded value that is itself negative keeps the marker state, so it is reloaded
                // on every read.
                return mDelayMultiplier;
            }
        }

        /// <summary>
        /// Number of leading measurement points that get the delay; loaded and cached the same way
        /// as DelayMultiplier.
        /// </summary>
        public int DelayPoints
        {
            get
            {
                if (!UseIntegrationMethod) return 1;

                if (mDelayNumberOfPoints < 0)
                {
                    if (System.Windows.Forms.Application.ExecutablePath.Contains("BodeAnalyzerSuite.exe"))
                        mDelayNumberOfPoints = Settings.Default.IntMethodDelayNumberOfPoints;
                    else
                        mDelayNumberOfPoints = BodeHelper.AutomationInterfaceIntMethodDelayNumberOfPoints;
                }

                return mDelayNumberOfPoints;
            }
        }

        /// <summary>
        /// Frequencies at or above this value skip the delay multiplier in CalculateExecutionTime;
        /// without the integration method it returns a fixed 500000000.
        /// </summary>
        public double DelayIgnoreStartingFromFrequency
        {
            get
            {
                if (!UseIntegrationMethod) return 500000000;

                if (mDelayIgnoreStartingFromFrequency < 0)
                {
                    if (System.Windows.Forms.Application.ExecutablePath.Contains("BodeAnalyzerSuite.exe"))
                        mDelayIgnoreStartingFromFrequency = Settings.Default.IntMethodDelayIgnoreFrequencysFrom;
                    else
                        mDelayIgnoreStartingFromFrequency = BodeHelper.AutomationInterfaceIntMethodDelayIgnoreFrequencysFrom;
                }

                return mDelayIgnoreStartingFromFrequency;
            }
        }

        /// <summary>
        /// True only for points with index below DelayPoints, e.g. DelayPoints 3 gives true for
        /// points 0, 1 and 2 and false from point 3 on.
        /// </summary>
        public bool ShouldUseDelay(int measPoint)
        {
            if (!UseIntegrationMethod) return false;

            if (measPoint >= DelayPoints) return false;

            return true;
        }

        public bool UseDelay
        {
            get { return mUseDelay; }
            // The setter forces false when the integration method is off, but the getter returns
            // the stored value, so a true stored earlier survives if the calibration flag changes
            // later.
            set
            {
                if (!UseIntegrationMethod)
                {
                    mUseDelay = false;
                }
                else
                {
                    mUseDelay = value;
                }
            }
        }

        /// <summary>
        /// Keeps the three objects by reference; ChangeSelectiveFrequency and the mode setters
        /// write straight into the given command object.
        /// </summary>
        public FrequencySetup(DeviceSetup setup, DeviceConfiguration command, CalibrationData calData)
        {
            mMeasurementSetup = setup;
            mCommand = command;
            mCalData = calData;

            mUseDelay = false;
            mDelayIgnoreStartingFromFrequency = -1;
            mDelayNumberOfPoints = -1;
            mDelayMultiplier = -1;
        }

        /// <summary>
        /// Read from the calibration data on every access, so all delay members follow its current
        /// flag.
        /// </summary>
        public bool UseIntegrationMethod { get { return mCalData.UseIntegrationMethod; } }

        public DeviceSetup DeviceSetup { get { return mMeasurementSetup; } }

        public double MaxStopFrequency { get { return maxFstop; } set { maxFstop = value; } }

        /// <summary>
        /// K1
        /// </summary>
        public int K1
        {
            get { return mK1; }
            set { mK1 = value; }
        }

        /// <summary>
        /// K2
        /// </summary>
        public int K2
        {
            get { return mK2; }
            set { mK2 = value; }
        }

        public ZFrequency ActualZFreq { get { return mfZF; } set { mfZF = value; } }

        public double InternalMixerFrequency { get { return mFreqInternalMixer; } }

        public double CurrentStopFrequency { get { return mCurrentFreqStop; } }

        public double SelectivFrequency { get { return mfSelectiv; } }

        public AlgoType CurrentAlgo { get { return mCurrentAlgo; } }
        public uint ADClockFrequency { get { return (uint)mCalData.ADClockFrequency; } }

        // internal use
        private void CheckAndChangeFreqStop()
        {
            // Starts from the requested stop frequency each time, so earlier clamping is not
            // accumulated.
            mCurrentFreqStop = mMeasurementSetup.FreqStop;

            /*control of setted stop frequency only by firmware*/
            if (mCurrentFreqStop > maxFstop)
                { 
                    maxFstop = mCurrentFreqStop;
                }
            // Must run after mCurrentAlgo and mfSelectiv are set, which ChangeSelectiveFrequency
            // guarantees by its call order.
            switch (mCurrentAlgo)
            {
                case AlgoType.HighFreq:
                    {// in the case of reverse mixing the stop frequency must be smaller than the zf frequency
                        if (mCurrentFreqStop > (int)mfZF)
                        { 
                            // The integer value of the ZF enum is used as a frequency here; the
                            // result is that value, or maxFstop when that is smaller.
                            mCurrentFreqStop =((int)mfZF > maxFstop)?maxFstop:(int)mfZF; 
                        }
                    }// in the case of reverse mixing the stop frequency must be smaller than the zf frequency
                    break;
                default:
                    {// the stop frequency must be smaller than the selective frequency
                        // Example: selective frequency 5000 and requested stop 8000 give a stop of
                        // 5000; a stop of 3000 stays unchanged.
                        if (mCurrentFreqStop > mfSelectiv)
                        {
                            mCurrentFreqStop = mfSelectiv;
                        }
                    }
                    break;
            }
        }

        public static double CalcStopBandFrequencyForFilterBeforeMixer(double zfFrequency)
        {
            // The sign is dropped first, so -2000 also gives 12000; any input other than 1000 or
            // 2000 returns 0.
            double freq = Math.Abs(zfFrequency);
            if (freq == 1000)
            {
                return 6000;
            }
            else if (freq == 2000)
            {
                return 12000;
            }
            else
            {
                return 0;
            }
        }

        private void CheckAndChangeFreqZF() { mfZF = GetZFrequency(mMeasurementSetup.Bandwidth); }

        private void CalculateAndSetSelectiveFreq()
        {
            // Example: K1 = 1, K2 = -1, source 1 at 10000 and source 2 at 9000 give |10000 - 9000|
            // = 1000.
            mfSelectiv = Math.Abs(mK1 * mMeasurementSetup.Source1Frequency + mK2 * mMeasurementSetup.Source2Frequency);
        }

        public ushort ExecutionTime
        {
            get
            {
                // Sum of delays in seconds, with a term that shrinks as the stop frequency rises;
                // e.g. DUTDelay 0 and stop 1000 give 6e-5 + 3.5e-4 + 0.006 = 0.00641.
                double ET = mMeasurementSetup.DUTDelay + 6e-5 + 3.5e-4 + 6.0 / mCurrentFreqStop;
                // Converts seconds to AD clock ticks, e.g. 0.00641 s at a 1000000 Hz clock gives
                // 6410.
                return (ushort)(mCalData.ADClockFrequency * ET);
            }
        }

        public uint CalculateExecutionTime(double frequency)
        {
            // Created once with the clock value at first use; later calls reuse it.
            if (mFilterHelper == null) mFilterHelper = new FilterHelper(mCalData.ADClockFrequency);

            // The final false argument selects the first filter; the second, chosen with true, is
            // only added for the integration method.
            IFilter filter1 = mFilterHelper.GetFilter(FilterHelper.CalcFilterType(
                                                            mCurrentAlgo,
                                                            mFreqInternalMixer,
                                                            UseIntegrationMethod,
                                                            false));
            filter1.InitBasicConstants(mMeasurementSetup.Bandwidth, mFreqInternalMixer, frequency);

            double filterSettlingTimeIn100khz = filter1.GetFilterSettlingTime();

            // UseDelay can only be true with the integration method, and the multiplier is applied
            // inside that branch only.
            double delayMultiplier = 1;
            if (UseDelay && frequency < DelayIgnoreStartingFromFrequency)
            {
                delayMultiplier = (double)DelayMultiplier;
            }

            double mixerReverseDelay = 3.5e-4;
            IFilter filter2 = null;
            if (UseIntegrationMethod)
            {
                mixerReverseDelay = 8e-4;

                filter2 = mFilterHelper.GetFilter(FilterHelper.CalcFilterType(
                    mCurrentAlgo,
                    mFreqInternalMixer,
                    UseIntegrationMethod,
                    true));

                if (filter2 != null)
                {
                    // The second filter is initialised at six times the internal mixer frequency
                    // instead of the measured frequency.
                    filter2.InitBasicConstants(mMeasurementSetup.Bandwidth, mFreqInternalMixer, mFreqInternalMixer * 6);
                    filterSettlingTimeIn100khz += filter2.GetFilterSettlingTime();
                }

                // Scales the settling time of both filters, not only the second.
                filterSettlingTimeIn100khz *= delayMultiplier;
            }

            // Same structure as ExecutionTime, but with filter settling instead of the fixed
            // 6/stop term and a larger mixer delay for the integration method.
            double ET = mMeasurementSetup.DUTDelay + 6e-5 + mixerReverseDelay + filterSettlingTimeIn100khz;
            uint dET = (uint)(mCalData.ADClockFrequency * ET);

            return dET;
        }

        public uint ExecutionTimeNew
        {
            get
            {
                // Uses the clamped stop frequency, so ChangeSelectiveFrequency must have run for a
                // meaningful result.
                return CalculateExecutionTime(mCurrentFreqStop);
            }
        }

        public void ChangeSelectiveFrequency(bool autoSelectZF, MeasurementType meaType)
        {
            // Order matters: the algorithm needs the selective frequency and ZF, and the stop
            // clamp needs the algorithm.
            CalculateAndSetSelectiveFreq();
            if (autoSelectZF)
            {
                CheckAndChangeFreqZF();
            }
            mCurrentAlgo = GetAlgorithm(mfSelectiv, (int)mfZF, meaType, mCalData.Eta, UseIntegrationMethod);
            CheckAndChangeFreqStop();
            mCommand.FrequencyDDS1word = mCalData.GetDDSWord(mMeasurementSetup.Source1Frequency);
            mCommand.FrequencyDDS2word = mCalData.GetDDSWord(mMeasurementSetup.Source2Frequency);

            switch (mCurrentAlgo)
            {
                case AlgoType.LowFreq: // standard mixing
                    {
                        mFreqInternalMixer = -mfSelectiv;
                        mCommand.FrequencyDemodulatorWord = 2863u; //2863 ~ 150 kHz with AD Clock 1843200
                        mCommand.MeasureRFSignals = false;
                    }
                    break;
                case AlgoType.AllFreq: // rf/dc
                    {
                        mFreqInternalMixer = 0;
                        // With a negative K the cast to uint wraps modulo 2^32, so K1 = 1, K2 = -1
                        // and words 1000 and 900 give 100.
                        mCommand.FrequencyDemodulatorWord = (uint)mK1 * mCommand.FrequencyDDS1word + (uint)mK2 * mCommand.FrequencyDDS2word;
                        mCommand.MeasureRFSignals = true;
                    }
                    break;
                case AlgoType.HighFreq: // reverse mixing
                    {
                        mFreqInternalMixer = (int)mfZF;
                        // Same word sum as AllFreq plus the DDS word of the ZF, shifting the
                        // demodulator by the ZF.
                        mCommand.FrequencyDemodulatorWord = (uint)mK1 * mCommand.FrequencyDDS1word + (uint)mK2 * mCommand.FrequencyDDS2word + mCalData.GetDDSWord((int)mfZF);
                        mCommand.MeasureRFSignals = true;
                    }
                    break;
                // For any other algorithm the mixer frequency and demodulator word keep their
                // previous values.
                default:
                    break;
            }
        }

        public static ZFrequency GetZFrequency(Bandwidth bandwidth)
        {
            // Bandwidth kHz1 maps to ZF kHz2 and kHz3 to kHz6; every other bandwidth uses kHz1.
            switch (bandwidth)
            {
                case Bandwidth.kHz1: return ZFrequency.kHz2;
                case Bandwidth.kHz3: return ZFrequency.kHz6;
                default: return ZFrequency.kHz1;
            }
        }

        public static double GetAFRFSwichFrequency(Bandwidth bandwidth, int eta)
        {
            ZFrequency zf = FrequencySetup.GetZFrequency(bandwidth);
            // eta times the ZF value, capped at 22700, matching the switch point GetAlgorithm uses
            // for sweep and impedance types.
            double afRFSwitch = eta * (double)zf < 22700 ? eta * (double)zf : 22700;

            return afRFSwitch;
        }

        public static AlgoType GetAlgorithm(double selFreq, double freqZF, MeasurementType measType, int eta, bool useIntMethod)
        {
            // Checks run in order, so eta == -1 selects LowFreq whatever the measurement type.
            if (eta == -1)
            {
                // Zur Anzeige des Temperatursensors. Für diese Frequenz sind die Analogpegel am Ausgang des Mixers ausreichend 
                return AlgoType.LowFreq;
            }
            else if (measType == MeasurementType.LFSpectrum)
            {
                // Für das LF-Spektrum wird bei jeder Frequenz der Demodulator auf 150 kHz eingestellt
                return AlgoType.LowFreq;
            }
            else if (measType == MeasurementType.Impedance ||
                     measType == MeasurementType.Sweep ||
                     measType == MeasurementType.SweepExternalCoupler ||
                     measType == MeasurementType.SweepImpAdapters)
            {
                // Example: eta 10 and freqZF 1000 give a switch at 10000; eta 30 gives 30000,
                // capped at 22700.
                double afRFSwitch = eta * freqZF < 22700 ? eta * freqZF : 22700;
                if (selFreq <= afRFSwitch)
                    return AlgoType.LowFreq; // standard mixing
                else
                    return AlgoType.HighFreq; // reverse mixing
            }
            else if (selFreq <= (eta * freqZF))
            {
                // Mode 0: Normal mixing  (BRM == Standard mode)
                return AlgoType.LowFreq;
            }
            else
            {
                // Mode 1: AF/RF mixing
                return AlgoType.AllFreq;
            }
        }

        /// <summary>
        /// Forces AllFreq with the same words as that branch of ChangeSelectiveFrequency, without
        /// recomputing the selective frequency, ZF or stop frequency.
        /// </summary>
        public void SetAllFreqMode()
        {
            mCurrentAlgo = AlgoType.AllFreq;
            mCommand.FrequencyDDS1word = mCalData.GetDDSWord(mMeasurementSetup.Source1Frequency);
            mCommand.FrequencyDDS2word = mCalData.GetDDSWord(mMeasurementSetup.Source2Frequency);
            mFreqInternalMixer = 0;
            mCommand.FrequencyDemodulatorWord = (uint)mK1 * mCommand.FrequencyDDS1word + (uint)mK2 * mCommand.FrequencyDDS2word;
            mCommand.MeasureRFSignals = true;
        }

        /// <summary>
        /// Labels the algorithm LowFreq yet uses a zero mixer frequency and the DDS-sum demodulator
        /// word; it differs from SetAFDCCorrectionFreqMode only in enabling RF measurement.
        /// </summary>
        public void SetRFDCCorrectionFreqMode()
        {
            mCurrentAlgo = AlgoType.LowFreq;
            mCommand.FrequencyDDS1word = mCalData.GetDDSWord(mMeasurementSetup.Source1Frequency);
            mCommand.FrequencyDDS2word = mCalData.GetDDSWord(mMeasurementSetup.Source2Frequency);
            mFreqInternalMixer = 0;
            mCommand.FrequencyDemodulatorWord = (uint)mK1 * mCommand.FrequencyDDS1word + (uint)mK2 * mCommand.FrequencyDDS2word;
            mCommand.MeasureRFSignals = true;
        }

        public void SetAFDCCorrectionFreqMode()
        {
            mCurrentAlgo = AlgoType.LowFreq;
            mCommand.FrequencyDDS1word = mCalData.GetDDSWord(mMeasurementSetup.Source1Frequency);
            mCommand.FrequencyDDS2word = mCalData.GetDDSWord(mMeasurementSetup.Source2Frequency);
            mFreqInternalMixer = 0;
            mCommand.FrequencyDemodulatorWord = (uint)mK1 * mCommand.FrequencyDDS1word + (uint)mK2 * mCommand.FrequencyDDS2word;
            mCommand.MeasureRFSignals = false;
        }

        /// <summary>
        /// Copies only the frequency-plan fields; the referenced setup, command, calibration data,
        /// filter helper and delay settings of this instance stay as they are.
        /// </summary>
        internal void CopyValues(FrequencySetup frequencySetup)
        {
            mCurrentAlgo = frequencySetup.mCurrentAlgo;
            mfZF = frequencySetup.mfZF;
            mFreqInternalMixer = frequencySetup.mFreqInternalMixer;
            mfSelectiv = frequencySetup.mfSelectiv;
            mK1 = frequencySetup.mK1;
            mK2 = frequencySetup.mK2;
            mCurrentFreqStop = frequencySetup.mCurrentFreqStop;
            maxFstop = frequencySetup.maxFstop;
        }
    }
}
