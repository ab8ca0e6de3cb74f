/*
 * Carries out one calibration run and turns its samples into stored correction values.
 * StartCalibration checks the device and frequency list, configures the device for the
 * CalibratorCalType, opens the driver and starts ThreadWork on a sender thread. It then blocks on
 * mCalFinished until WorkCalibration reports the last in-range point, an error is flagged or the
 * computed timeout passes. ThreadWork sends one measurement task per frequency inside the current
 * window. WorkCalibration, called from the sample callback, turns each result's channel ratio into
 * an internal table entry or a corrected user or broadband value.
 */
using System;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Engine;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;
using System.Threading;

namespace Velteto.BodeAnalyzer.Calibration
{
    public partial class Calibrator
    {
        /// <summary>
        /// Starts the calibration.
        /// </summary>
        /// <param name="frequencies">The frequencies.</param>
        /// <param name="type">The type.</param>
        public bool StartCalibration(double[] frequencies, CalibratorCalType type)
        {
            // Uses the Z-frequency given by the device bandwidth and the full 1 Hz to 50 GHz
            // window.
            ZFrequency zf = FrequencySetup.GetZFrequency(mDeviceSetup.Bandwidth);
            return StartCalibration(frequencies, type, zf,
                Calibrator.FULL_RANGE_CAL_START_FREQUENCY, Calibrator.FULL_RANGE_CAL_STOP_FREQUENCY);
        }

        /// <summary>
        /// Returns true only when the run ends with no flagged error; without a device id or with
        /// an empty list it changes nothing and returns false.
        /// </summary>
        public bool StartCalibration(double[] frequencies, CalibratorCalType type, 
            ZFrequency ZFreq, double startFreq, double stopFreq)
        {
            if ((mDevId >= 0) & (frequencies.Length > 0))
            {
                mFrequencyStartCalibrating = startFreq;
                mFrequencyEndCalibrating = stopFreq;
                mForceNotUsingAutoZFrequency = false;
                // In automatic source mode, or under automation, the source is switched on first
                // and given 100 ms before the run.
                if (Document.SelectedDevice.DeviceSetup.Source1State == SourceState.Auto || Document.Automation)
                {
                    DeviceSetup.Source1On = true;
                    Thread.Sleep(100);
                }
                // Clears a stale finish signal before the error flag is reset; assigning false to
                // the flag does not set the event.
                SignallingCalibrationStarted();
                mTaskHandler.DebugCounter = 0;
                ErrorDuringCalibration = false;
                mActTestPoint = 0;
                mType = type;
                mFrequencies = frequencies;
                // Only internal gain and impedance types count as internal; this drives
                // AutoZFrequency, the timeout rule and where WorkCalibration stores results.
                mInternal = (IsInternalGain(mType) || IsInternalImpedance(mType));
                if (IsNoBroadbandCorrection(mType))
                {
                    // Non-broadband, non-internal runs write into the selected test's user
                    // calibration data.
                    if (!mInternal) mUserCalibrationData = mRefDoc.SelectedTest.UserCalibrationData;
                }
                else
                {
                    // Broadband runs cap the bandwidth at 100 Hz and write into the selected
                    // test's probe calibration data.
                    if (this.mDeviceSetup.BandwidthDouble > 100)
                        this.mDeviceSetup.Bandwidth = Bandwidth.Hz100;
                    mBroadbandCalibrationData = mRefDoc.SelectedTest.ProbeCalibrationData;
                }

                // Internal runs use a fixed setup: 0 dB attenuators, 100 Hz bandwidth, AC
                // coupling, Meg1 inputs, a 0 dBm level, source 1 on and source 2 off; gain and
                // impedance differ only in the task type.
                if (IsInternalGain(mType))
                {
                    mCurrentMeasTaskType = MeasTaskType.Gain;
                    mDeviceSetup.AttenuatorCH1 = Attenuator.dB0;
                    mDeviceSetup.AttenuatorCH2 = Attenuator.dB0;
                    mDeviceSetup.Bandwidth = Bandwidth.Hz100;
                    mDeviceSetup.CouplingSwitchCH1 = CouplingSwitch.AC;
                    mDeviceSetup.CouplingSwitchCH2 = CouplingSwitch.AC;
                    mDeviceSetup.ImpedanceSwitchCH1 = ImpedanceSwitch.Meg1;
                    mDeviceSetup.ImpedanceSwitchCH2 = ImpedanceSwitch.Meg1;
                    mDeviceSetup.LeveldBm = 0;
                    mDeviceSetup.Source1Frequency = 1000000;
                    mDeviceSetup.Source1On = true;
                    mDeviceSetup.Source2Frequency = 0;
                    mDeviceSetup.Source2On = false;
                    mDeviceSetup.SwitchCH1 = ReceiverSwitch1.SourceVoltage;
                    mDeviceSetup.SwitchCH2 = ReceiverSwitch2.OutputVoltage;
                }
                else if (IsInternalImpedance(mType))
                {
                    mCurrentMeasTaskType = MeasTaskType.Impedance;
                    mDeviceSetup.AttenuatorCH1 = Attenuator.dB0;
                    mDeviceSetup.AttenuatorCH2 = Attenuator.dB0;
                    mDeviceSetup.Bandwidth = Bandwidth.Hz100;
                    mDeviceSetup.CouplingSwitchCH1 = CouplingSwitch.AC;
                    mDeviceSetup.CouplingSwitchCH2 = CouplingSwitch.AC;
                    mDeviceSetup.ImpedanceSwitchCH1 = ImpedanceSwitch.Meg1;
                    mDeviceSetup.ImpedanceSwitchCH2 = ImpedanceSwitch.Meg1;
                    mDeviceSetup.LeveldBm = 0;
                    mDeviceSetup.Source1Frequency = 1000000;
                    mDeviceSetup.Source1On = true;
                    mDeviceSetup.Source2Frequency = 0;
                    mDeviceSetup.Source2On = false;
                    mDeviceSetup.SwitchCH1 = ReceiverSwitch1.SourceVoltage;
                    mDeviceSetup.SwitchCH2 = ReceiverSwitch2.OutputVoltage;
                }
                else if (mType == CalibratorCalType.ExternalGain || mType == CalibratorCalType.BroadbandGain)
                {
                    // External and broadband gain take the attenuators from the selected test's
                    // settings and switch receiver 2 to CH2.
                    mCurrentMeasTaskType = MeasTaskType.Gain;
                    mDeviceSetup.SwitchCH2 = ReceiverSwitch2.CH2;
                    mDeviceSetup.AttenuatorCH1 = mDeviceSetup.Document.SelectedTest.DeviceSettingsManager.AttenuatorCH1;
                    mDeviceSetup.AttenuatorCH2 = mDeviceSetup.Document.SelectedTest.DeviceSettingsManager.AttenuatorCH2;
                }
                else if (mType == CalibratorCalType.ExternalImpedanceOpen || mType == CalibratorCalType.ExternalImpedanceShort || mType == CalibratorCalType.ExternalImpedanceLoad
                    || mType == CalibratorCalType.BroadbandImpedanceLoad || mType == CalibratorCalType.BroadbandImpedanceOpen || mType == CalibratorCalType.BroadbandImpedanceShort)
                {
                    // Plain external and broadband impedance use 10 dB attenuators with the source
                    // and output voltage receivers.
                    mCurrentMeasTaskType = MeasTaskType.Impedance;
                    mDeviceSetup.SwitchCH1 = ReceiverSwitch1.SourceVoltage;
                    mDeviceSetup.SwitchCH2 = ReceiverSwitch2.OutputVoltage;
                    mDeviceSetup.AttenuatorCH1 = Attenuator.dB10;
                    mDeviceSetup.AttenuatorCH2 = Attenuator.dB10;
                }
                if (!mInternal)
                {
                    // External and Broadband runs use the ZFrequency passed in and block automatic
                    // selection for the whole run.
                    if (mType.ToString().StartsWith("External") || mType.ToString().StartsWith("Broadband"))
                    {
                        mFreqSetup.ActualZFreq = ZFreq;
                        mForceNotUsingAutoZFrequency = true;
                    }
                    if (mType.ToString().StartsWith("External"))
                        mUserCalibrationData.FrequencyCount = mFrequencies.Length;
                }
                bool localResult = true;
                if (!mInternal)
                {
                    // A window holding none of the frequencies skips the device run; the method
                    // then goes on to the result handling with the error flag still false.
                    int count = FrequenciesWithinRange(frequencies, startFreq, stopFreq);
                    if (count <= 0)
                        localResult = false;
                }
                if (localResult)
                {
                    // InitDriver initialises the command setup, and the command flags below are
                    // set on it afterwards.
                    InitDriver(mDevId);
                    StartWatchingProgress();

                    mCommandSetup.Command.Source1On = true;
                    // Internal runs set the command flags by type: gain sets CalOpen and CommonIn,
                    // open sets CalOpen only, short adds CalShort, and load adds Cal50.
                    if (type == CalibratorCalType.InternalGainZF1k || type == CalibratorCalType.InternalGainZF2k || type == CalibratorCalType.InternalGainZF6k)
                    {
                        mCommandSetup.Command.CalOpen = true;
                        mCommandSetup.Command.CommonIn = true;
                    }
                    else if (type == CalibratorCalType.InternalImpedanceOpenZF1k || type == CalibratorCalType.InternalImpedanceOpenZF2k || type == CalibratorCalType.InternalImpedanceOpenZF6k)
                    {
                        mCommandSetup.Command.Cal50 = false;
                        mCommandSetup.Command.CalOpen = true;
                        mCommandSetup.Command.CalShort = false;
                        mCommandSetup.Command.CommonIn = false;
                    }
                    else if (type == CalibratorCalType.InternalImpedanceShortZF1k || type == CalibratorCalType.InternalImpedanceShortZF2k || type == CalibratorCalType.InternalImpedanceShortZF6k)
                    {
                        mCommandSetup.Command.Cal50 = false;
                        mCommandSetup.Command.CalOpen = true;
                        mCommandSetup.Command.CalShort = true;
                        mCommandSetup.Command.CommonIn = false;
                    }
                    else if (type == CalibratorCalType.InternalImpedanceLoadZF1k || type == CalibratorCalType.InternalImpedanceLoadZF2k || type == CalibratorCalType.InternalImpedanceLoadZF6k)
                    {
                        mCommandSetup.Command.Cal50 = true;
                        mCommandSetup.Command.CalOpen = true;
                        mCommandSetup.Command.CalShort = false;
                        mCommandSetup.Command.CommonIn = false;
                    }
                    if (IsNoBroadbandCorrection(mType))
                    {
                        if (!mInternal)
                            mUserCalibrationData.FrequencyCount = mFrequencies.Length;
                        else
                        {
                            // Internal runs fix the Z-frequency from the type's 1k, 2k or 6k
                            // family.
                            if(IsInternal1kZF(mType))
                                mFreqSetup.ActualZFreq = ZFrequency.kHz1;
                            else if(IsInternal2kZF(mType))
                                mFreqSetup.ActualZFreq = ZFrequency.kHz2;
                            else if(IsInternal6kZF(mType))
                                mFreqSetup.ActualZFreq = ZFrequency.kHz6;
                        }
                    }
                    // Called only for InternalGainZF1k, which PerformInternalCalibration runs
                    // before its other gain and impedance steps.
                    if (type == CalibratorCalType.InternalGainZF1k)
                    {
                        mTaskHandler.InitDeviceWithCommand();
                    }
                    // ThreadWork begins sending once mStartSendingSignal is set, and this thread
                    // then waits for WorkCalibration, an error or the timeout.
                    mSenderThread = new Thread(ThreadWork);
                    mSenderThread.Name = "Calibration Command Thread";
                    mSenderThread.Start();
                    mStartSendingSignal.Set();
                    double calibrationTimeout = CalcCalibrationTimeout(frequencies, type);
                    // On timeout the error flag is set, which also makes ThreadWork stop at its
                    // next frequency.
                    if (!mCalFinished.WaitOne((int)calibrationTimeout, false))
                    {
                        this.ErrorDuringCalibration = true;
                        ErrorDuringCalibrationDescription = Velteto.BodeAnalyzer.Properties.Resources.CalibrationTimeout;
                    }
                    mSenderThread = null;

                    // The watchdog is stopped and the driver closed whether the run succeeded or
                    // not.
                    StopWatchingProgress();
                    CloseDriver(mDevId);
                }
                // Only an error-free run marks data available; impedance types also recompute the
                // impedance calibration from the values stored so far.
                if (!ErrorDuringCalibration)
                {
                    switch (mType)
                    {
                        case CalibratorCalType.ExternalGain:
                            mUserCalibrationData.GainCalibrationAvailable = true;
                            break;
                        case CalibratorCalType.ExternalImpedanceOpen:
                        case CalibratorCalType.ExternalExternalCouplerImpedanceOpen:
                        case CalibratorCalType.ExternalImpAdapterImpedanceOpen:
                            mUserCalibrationData.OpenAvailable = true;
                            mUserCalibrationData.CalculateImpedanceCalibration();
                            break;
                        case CalibratorCalType.ExternalImpedanceShort:
                        case CalibratorCalType.ExternalExternalCouplerImpedanceShort:
                        case CalibratorCalType.ExternalImpAdapterImpedanceShort:
                            mUserCalibrationData.ShortAvailable = true;
                            mUserCalibrationData.CalculateImpedanceCalibration();
                            break;
                        case CalibratorCalType.ExternalImpedanceLoad:
                        case CalibratorCalType.ExternalExternalCouplerImpedanceLoad:
                        case CalibratorCalType.ExternalImpAdapterImpedanceLoad:
                            mUserCalibrationData.LoadAvailable = true;
                            mUserCalibrationData.CalculateImpedanceCalibration();
                            break;
                        case CalibratorCalType.BroadbandGain:
                            mBroadbandCalibrationData.GainCalibrationAvailable = true;
                            break;
                        case CalibratorCalType.BroadbandImpedanceOpen:
                        case CalibratorCalType.BroadbandExternalCouplerImpedanceOpen:
                        case CalibratorCalType.BroadbandImpAdapterImpedanceOpen:
                            mBroadbandCalibrationData.OpenAvailable = true;
                            mBroadbandCalibrationData.CalculateImpedanceCalibration();
                            break;
                        case CalibratorCalType.BroadbandImpedanceShort:
                        case CalibratorCalType.BroadbandExternalCouplerImpedanceShort:
                        case CalibratorCalType.BroadbandImpAdapterImpedanceShort:
                            mBroadbandCalibrationData.ShortAvailable = true;
                            mBroadbandCalibrationData.CalculateImpedanceCalibration();
                            break;
                        case CalibratorCalType.BroadbandImpedanceLoad:
                        case CalibratorCalType.BroadbandExternalCouplerImpedanceLoad:
                        case CalibratorCalType.BroadbandImpAdapterImpedanceLoad:
                            mBroadbandCalibrationData.LoadAvailable = true;
                            mBroadbandCalibrationData.CalculateImpedanceCalibration();
                            break;
                    }
                }
                // A source in automatic mode is switched off again; under automation with a manual
                // source mode it stays on.
                if (Document.SelectedDevice.DeviceSetup.Source1State == SourceState.Auto)
                {
                    Document.SelectedDevice.DeviceSetup.Source1On = false;
                    Document.SelectedDevice.DeviceSetup.UpdateSourcesState();
                }
                mForceNotUsingAutoZFrequency = false;
                return !ErrorDuringCalibration;
            }
            return false;
        }

        public int FrequenciesWithinRange(double[] freqToCheck, double rangeStart, double rangeStop)
        {
            // Counts entries in the inclusive range, with the bounds accepted in either order; a
            // null list gives 0. Example: 1000, 5000, 22700 and 30000 Hz against 5000 to 22700
            // give 2.
            int result = 0;
            if (freqToCheck != null)
            {
                for (int i = 0; i < freqToCheck.Length; i++)
                {
                    if ((freqToCheck[i] >= Math.Min(rangeStart, rangeStop)) &&
                        (freqToCheck[i] <= Math.Max(rangeStart, rangeStop)))
                    {
                        result++;
                    }
                }
            }
            return result;
        }

        private void ThreadWork()
        {
            // Runs on the sender thread. After mStartSendingSignal it walks mFrequencies in order
            // and skips those outside the window. For each remaining frequency it sets the source
            // frequency, Z-frequency, delay and level, then sends one task through mTaskHandler,
            // pausing 5 ms between sends. It stops at the next in-range frequency once an error is
            // flagged.
            mStartSendingSignal.WaitOne();
            MeasTask mt;
            int debugCtr = 0;
            for (int i = 0; i < mFrequencies.Length; i++)
            {
                if ((mFrequencies[i] >= Math.Min(mFrequencyStartCalibrating, mFrequencyEndCalibrating)) &&
                        (mFrequencies[i] <= Math.Max(mFrequencyStartCalibrating, mFrequencyEndCalibrating)))
                {
                    if (ErrorDuringCalibration)
                        break;
                    mDeviceSetup.Source1Frequency = mFrequencies[i];
                    SetTestParametersLinearMeas(this.AutoZFrequency);
                    // Only external user calibration records the selective frequency actually used
                    // for point i.
                    if ((IsNoBroadbandCorrection(mType)) && (!mInternal))
                        mUserCalibrationData.SetFrequency(mFreqSetup.SelectivFrequency, i);
                    mFreqSetup.UseDelay = mFreqSetup.ShouldUseDelay(i);
                    bool isLast = false;
                    // A point is last when the list ends or the next frequency leaves the window.
                    // Example: 1000, 5000, 10000 and 30000 Hz with window 5000 to 22700 send 5000
                    // and 10000, and 10000 is last because 30000 is above 22700.
                    if ((i == (mFrequencies.Length - 1)) ||
                        (mFrequencies[i + 1] > Math.Max(mFrequencyStartCalibrating, mFrequencyEndCalibrating)) ||
                        (mFrequencies[i + 1] < Math.Min(mFrequencyStartCalibrating, mFrequencyEndCalibrating)))
                    {
                        isLast = true;
                    }

                    // The task carries list index i; WorkCalibration uses each result's TestPoint
                    // as an index into mFrequencies.
                    mt = new MeasTask(mFreqSetup, i, isLast, mCurrentMeasTaskType);
                    if (!IsInternal(mType) && (mRefDoc.SelectedTest != null))
                    {
                        // Non-internal runs take the level the selected test gives for this
                        // frequency; internal runs keep the fixed 0 dBm.
                        mDeviceSetup.LeveldBm = mRefDoc.SelectedTest.CalculateLevel(mFrequencies[i]);
                    }

                    mCommandSetup.ReInitCommandSetupLevel();
                    mTaskHandler.SendCommands(isLast,
                                            mFreqSetup.SelectivFrequency,
                                            mFreqSetup.ExecutionTimeNew,
                                            mt,
                                            (double)(int)mDeviceSetup.ProbeCH1,
                                            (double)(int)mDeviceSetup.ProbeCH2,
                                            debugCtr == 0);

                    System.Threading.Thread.Sleep(5);
                    debugCtr++;
                }
            }
        }

        private void WorkCalibration()
        {
            WorkCalibration(-1);
        }

        private void WorkCalibration(int debugEvalSampleBuffer)
        {
            // Called from the sample callback: evaluates the buffered samples into mResults and,
            // for each result, reports progress and computes the ratio of channel 2 to channel 1.
            // Internal types store the ratio in the table for their type and Z-frequency. External
            // and Broadband types first correct it with the internal calibration at the same
            // frequency and Z-frequency. At the last in-range point it signals the end of the run
            // and ignores any later results.
            if (mTaskHandler.EvalSampleBuffer(mSampleCount, mResults, false, debugEvalSampleBuffer,
                mDeviceSetup.AttenuatorCH1, mDeviceSetup.AttenuatorCH2))
            {
                foreach (ResultElement r in mResults)
                {
                    mActTestPoint = r.TestPoint;

                    FireOnWorkingOnCalibrationPoint(mActTestPoint);

                    mk = r.Channel2 / r.Channel1;
                    if (mInternal)
                    {
                        switch (mType)
                        {
                            case CalibratorCalType.InternalGainZF1k:
                                mRefDoc.CalibrationData.InternalGainCalibration[r.TestPoint] = mk;
                                break;
                            case CalibratorCalType.InternalGainZF2k:
                                mRefDoc.CalibrationData.Internal2kZFGainCalibration[r.TestPoint] = mk;
                                break;
                            case CalibratorCalType.InternalGainZF6k:
                                mRefDoc.CalibrationData.Internal6kZFGainCalibration[r.TestPoint] = mk;
                                break;
                            case CalibratorCalType.InternalImpedanceOpenZF1k:
                                mRefDoc.CalibrationData.K1Internal[r.TestPoint] = mk;
                                break;
                            case CalibratorCalType.InternalImpedanceShortZF1k:
                                mRefDoc.CalibrationData.K2Internal[r.TestPoint] = mk;
                                break;
                            case CalibratorCalType.InternalImpedanceLoadZF1k:
                                mRefDoc.CalibrationData.K3Internal[r.TestPoint] = mk;
                                break;
                            case CalibratorCalType.InternalImpedanceOpenZF2k:
                                mRefDoc.CalibrationData.K1Internal2kZF[r.TestPoint] = mk;
                                break;
                            case CalibratorCalType.InternalImpedanceShortZF2k:
                                mRefDoc.CalibrationData.K2Internal2kZF[r.TestPoint] = mk;
                                break;
                            case CalibratorCalType.InternalImpedanceLoadZF2k:
                                mRefDoc.CalibrationData.K3Internal2kZF[r.TestPoint] = mk;
                                break;
                            case CalibratorCalType.InternalImpedanceOpenZF6k:
                                mRefDoc.CalibrationData.K1Internal6kZF[r.TestPoint] = mk;
                                break;
                            case CalibratorCalType.InternalImpedanceShortZF6k:
                                mRefDoc.CalibrationData.K2Internal6kZF[r.TestPoint] = mk;
                                break;
                            case CalibratorCalType.InternalImpedanceLoadZF6k:
                                mRefDoc.CalibrationData.K3Internal6kZF[r.TestPoint] = mk;
                                break;
                        }
                    }
                    else
                    {
                        Complex k1;
                        Complex k2;
                        Complex k3;
                        switch (mType)
                        {
                            case CalibratorCalType.ExternalGain:
                                // Gain divides by the product of the internal gain correction and
                                // the FRAM gain correction for this frequency; the latter depends
                                // on whether receiver 1 is switched to CH1.
                                mk = mk / (mRefDoc.CalibrationData.GetInternalGainCalibrationCorrection(mFrequencies[r.TestPoint],
                                   mFreqSetup.ActualZFreq) *
                                   mRefDoc.CalibrationData.GetFRAMGainCorrection(mFrequencies[r.TestPoint], 
                                   mRefDoc.SelectedDevice.DeviceSetup.SwitchCH1 == ReceiverSwitch1.CH1));
                                mUserCalibrationData.SetGainCalibration(mk, r.TestPoint, mFreqSetup.ActualZFreq);
                                break;
                            case CalibratorCalType.ExternalImpedanceOpen:
                            case CalibratorCalType.ExternalExternalCouplerImpedanceOpen:
                            case CalibratorCalType.ExternalImpAdapterImpedanceOpen:
                                mRefDoc.CalibrationData.GetInternalImpedanceCalibrationCorrection(
                                    mFrequencies[r.TestPoint],
                                    mFreqSetup.ActualZFreq,
                                    out k1,
                                    out k2,
                                    out k3);
                                // Impedance maps the raw ratio m through (m + k1*k2) / (k1 + m*k3)
                                // using the three internal values for this frequency and
                                // Z-frequency; with k1 = 1 and k2 = k3 = 0 the ratio stays
                                // unchanged.
                                mk = (mk + (k1 * k2)) / (k1 + (mk * k3));
                                mUserCalibrationData.SetK1(mk, r.TestPoint, mFreqSetup.ActualZFreq);
                                break;
                            case CalibratorCalType.ExternalImpedanceShort:
                            case CalibratorCalType.ExternalExternalCouplerImpedanceShort:
                            case CalibratorCalType.ExternalImpAdapterImpedanceShort:
                                mRefDoc.CalibrationData.GetInternalImpedanceCalibrationCorrection(
                                    mFrequencies[r.TestPoint],
                                    mFreqSetup.ActualZFreq,
                                    out k1,
                                    out k2,
                                    out k3);
                                mk = (mk + (k1 * k2)) / (k1 + (mk * k3));
                                mUserCalibrationData.SetK2(mk, r.TestPoint, mFreqSetup.ActualZFreq);
                                break;
                            case CalibratorCalType.ExternalImpedanceLoad:
                            case CalibratorCalType.ExternalExternalCouplerImpedanceLoad:
                            case CalibratorCalType.ExternalImpAdapterImpedanceLoad:
                                mRefDoc.CalibrationData.GetInternalImpedanceCalibrationCorrection(
                                    mFrequencies[r.TestPoint],
                                    mFreqSetup.ActualZFreq,
                                    out k1,
                                    out k2,
                                    out k3);
                                mk = (mk + (k1 * k2)) / (k1 + (mk * k3));
                                mUserCalibrationData.SetK3(mk, r.TestPoint, mFreqSetup.ActualZFreq);
                                break;
                            case CalibratorCalType.BroadbandGain:
                                mk = mk / (mRefDoc.CalibrationData.GetInternalGainCalibrationCorrection(mFrequencies[r.TestPoint],
                                   mFreqSetup.ActualZFreq) *
                                   mRefDoc.CalibrationData.GetFRAMGainCorrection(mFrequencies[r.TestPoint], mRefDoc.SelectedDevice.DeviceSetup.SwitchCH1 == ReceiverSwitch1.CH1));
                                mBroadbandCalibrationData.SetGainCalibration(mk, r.TestPoint, mFreqSetup.ActualZFreq);
                                break;
                            case CalibratorCalType.BroadbandImpedanceOpen:
                            case CalibratorCalType.BroadbandExternalCouplerImpedanceOpen:
                            case CalibratorCalType.BroadbandImpAdapterImpedanceOpen:
                                mRefDoc.CalibrationData.GetInternalImpedanceCalibrationCorrection(
                                    mFrequencies[r.TestPoint],
                                    mFreqSetup.ActualZFreq,
                                    out k1,
                                    out k2,
                                    out k3);
                                mk = (mk + (k1 * k2)) / (k1 + (mk * k3));
                                mBroadbandCalibrationData.SetK1(mk, r.TestPoint, mFreqSetup.ActualZFreq);
                                break;
                            case CalibratorCalType.BroadbandImpedanceShort:
                            case CalibratorCalType.BroadbandExternalCouplerImpedanceShort:
                            case CalibratorCalType.BroadbandImpAdapterImpedanceShort:
                                mRefDoc.CalibrationData.GetInternalImpedanceCalibrationCorrection(
                                    mFrequencies[r.TestPoint],
                                    mFreqSetup.ActualZFreq,
                                    out k1,
                                    out k2,
                                    out k3);
                                mk = (mk + (k1 * k2)) / (k1 + (mk * k3));
                                mBroadbandCalibrationData.SetK2(mk, r.TestPoint, mFreqSetup.ActualZFreq);
                                break;
                            case CalibratorCalType.BroadbandImpedanceLoad:
                            case CalibratorCalType.BroadbandExternalCouplerImpedanceLoad:
                            case CalibratorCalType.BroadbandImpAdapterImpedanceLoad:
                                mRefDoc.CalibrationData.GetInternalImpedanceCalibrationCorrection(
                                    mFrequencies[r.TestPoint],
                                    mFreqSetup.ActualZFreq,
                                    out k1,
                                    out k2,
                                    out k3);
                                mk = (mk + (k1 * k2)) / (k1 + (mk * k3));
                                mBroadbandCalibrationData.SetK3(mk, r.TestPoint, mFreqSetup.ActualZFreq);
                                break;
                        }
                    }
                    // Same last-point rule as ThreadWork; reaching it sets mCalFinished and
                    // releases StartCalibration.
                    if ((r.TestPoint == (mFrequencies.Length - 1)) ||
                        (mFrequencies[r.TestPoint + 1] > Math.Max(mFrequencyStartCalibrating, mFrequencyEndCalibrating)) ||
                        (mFrequencies[r.TestPoint + 1] < Math.Min(mFrequencyStartCalibrating, mFrequencyEndCalibrating)))
                    {
                        SignallingCalibrationFinished();
                        break;
                    }
                }
            }
        }
    }
}
