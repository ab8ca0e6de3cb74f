/*
 * Runs the DC-part and non-linear calibrations, each with its own sender thread and its own sample
 * evaluator. DoCalibrationFor_DCParts and DoCalibrationForNonLinearMeasurement set mType, set up
 * the device, create a new engine through InitDriver and start a sender thread. That thread blocks
 * on mStartSendingSignal until the starting thread sets it, then queues its tasks. OnSamplesReady
 * picks the evaluator from mType: WorkIntMethodCalibration for the DC run,
 * WorkNonLinearCalibration for the non-linear one. The evaluator writes results into the
 * document's CalibrationData and sets mCalFinished at its final test point, while the starting
 * thread waits on that event with a fixed timeout. Both runs reset and dispose the engine
 * themselves rather than calling CloseDriver.
 */
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Engine;
using Velteto.BodeAnalyzer.Measurement;
using System.Threading;

namespace Velteto.BodeAnalyzer.Calibration
{
    public partial class Calibrator
    {
        /// <summary>
        /// Calibrates the DC parts of both channels for all attenuator ranges.
        /// </summary>
        /// <returns><c>true</c> if no error occurred.</returns>
        private bool DoCalibrationFor_DCParts()
        {
            // DC-part run. The IntegrationMethod type routes samples to WorkIntMethodCalibration.
            // It uses DC coupling, both sources off and all relay flags cleared, with a fixed 20 s
            // timeout and no watchdog.
            if (mDevId >= 0)
            {
                // The Reset drops any Set left on the auto-reset event from an earlier run or
                // error. Without it, the WaitOne below could return at once. Clearing the error
                // flag on the next line does not set the event again.
                mCalFinished.Reset();
                ErrorDuringCalibration = false;
                mActTestPoint = 0;
                // OnSamplesReady switches on mType, so this value must be in place before
                // InitDriver hooks the sample handler. It routes every block of this run to
                // WorkIntMethodCalibration.
                mType = CalibratorCalType.IntegrationMethod;
                mCurrentMeasTaskType = MeasTaskType.Other;

                // InitDriver rebuilds the frequency and command setups from mDeviceSetup, so every
                // device setting has to be written before it is called.
                mDeviceSetup.Bandwidth = Device.Setup.Bandwidth.kHz1;
                mDeviceSetup.CouplingSwitchCH1 = CouplingSwitch.DC;
                mDeviceSetup.CouplingSwitchCH2 = CouplingSwitch.DC;
                mDeviceSetup.ImpedanceSwitchCH1 = ImpedanceSwitch.Meg1;
                mDeviceSetup.ImpedanceSwitchCH2 = ImpedanceSwitch.Meg1;
                mDeviceSetup.LeveldBm = 0;
                mDeviceSetup.Source1Frequency = 250000;
                mDeviceSetup.Source1On = false;
                mDeviceSetup.Source2Frequency = 10;
                mDeviceSetup.Source2On = false;
                mDeviceSetup.SwitchCH1 = ReceiverSwitch1.SourceVoltage;
                mDeviceSetup.SwitchCH2 = ReceiverSwitch2.OutputVoltage;

                // Creates a new engine, hooks the sample, corrupt-block and write-continue
                // handlers and gives the engine to the task handler. It also resets the engine's
                // command and data queues.
                InitDriver(mDevId);

                // The relay flags are set after InitDriver, which runs InitCommandSetup. These are
                // the values in place when DC_ThreadWork sends its first task.
                mCommandSetup.Command.Cal50 = false;
                mCommandSetup.Command.CalOpen = false;
                mCommandSetup.Command.CalShort = false;
                mCommandSetup.Command.CommonIn = false;
                mCommandSetup.Command.ImpedanceBridgeCh1 = false;
                mCommandSetup.Command.ImpedanceBridgeCh2 = false;
                mCommandSetup.Command.DCal = false;
                mCommandSetup.Command.G10dbGen = false;
                mCommandSetup.Command.G20dbGen = false;
                mCommandSetup.Command.G5dbGen = false;

                // The new thread waits on mStartSendingSignal. Because that event is manual-reset,
                // the Set two lines below still releases the thread even if it reaches WaitOne
                // afterwards.
                mSenderThread = new Thread(DC_ThreadWork);
                mSenderThread.Name = "DC Calibration Command Thread";
                mSenderThread.Start();
                mStartSendingSignal.Set();

                // This is a fixed 20 s for the whole eight-task DC run. CalcCalibrationTimeout is
                // not used here, and no watchdog is started.
                int calibrationTimeout = 20000;

                // The timeout text raises the error flag, so the return below is false.
                if (!mCalFinished.WaitOne(calibrationTimeout, false))
                {
                    ErrorDuringCalibrationDescription = Velteto.BodeAnalyzer.Properties.Resources.CalibrationTimeout;
                }
                mSenderThread = null;

                // The engine is reset, detached from the task handler and disposed here. The next
                // InitDriver creates a new one.
                mBodeEngine.CommandReset();
                mTaskHandler.BodeEngine = null;
                mBodeEngine.Dispose();
                mBodeEngine = null;

                // Any overload, corrupt block, abort or timeout during the run raises the error
                // flag, so each of them makes this return false.
                return (!ErrorDuringCalibration);
            }
            // Without a device (DevId -1), no state is touched and nothing is measured.
            return false;
        }

        /// <summary>
        /// Calibrates the non-linear measurement for the given attenuator.
        /// </summary>
        /// <param name="attenuator">The attenuator.</param>
        /// <returns><c>true</c> if no error occurred.</returns>
        private bool DoCalibrationForNonLinearMeasurement(Attenuator attenuator)
        {
            // Non-linear run for one attenuator used on both channels. Samples go to
            // WorkNonLinearCalibration, with a fixed 5 s timeout.
            if (mDevId >= 0)
            {
                // Same ordering as the DC run: reset the finished event first, then clear the
                // error flag.
                mCalFinished.Reset();
                ErrorDuringCalibration = false;
                mActTestPoint = 0;
                // Routes the sample blocks of this run to WorkNonLinearCalibration through
                // OnSamplesReady.
                mType = CalibratorCalType.NonLinearMeasurement;
                mCurrentMeasTaskType = MeasTaskType.Other;

                mDeviceSetup.Bandwidth = Device.Setup.Bandwidth.Hz100;
                mDeviceSetup.CouplingSwitchCH1 = CouplingSwitch.DC;
                mDeviceSetup.CouplingSwitchCH2 = CouplingSwitch.DC;
                mDeviceSetup.ImpedanceSwitchCH1 = ImpedanceSwitch.Meg1;
                mDeviceSetup.ImpedanceSwitchCH2 = ImpedanceSwitch.Meg1;
                mDeviceSetup.LeveldBm = 0;
                mDeviceSetup.Source1Frequency = 0;
                mDeviceSetup.Source1On = true;
                mDeviceSetup.Source2Frequency = 0;
                mDeviceSetup.Source2On = false;
                mDeviceSetup.SwitchCH1 = ReceiverSwitch1.SourceVoltage;
                mDeviceSetup.SwitchCH2 = ReceiverSwitch2.OutputVoltage;
                // WorkNonLinearCalibration picks its storage fields from AttenuatorCH2. The
                // attenuator passed here therefore decides which gain and offset pair is written.
                mDeviceSetup.AttenuatorCH1 = attenuator;
                mDeviceSetup.AttenuatorCH2 = attenuator;

                InitDriver(mDevId);

                // CalOpen and CommonIn are switched on here, as in the internal gain sweep.
                mCommandSetup.Command.Cal50 = false;
                mCommandSetup.Command.CalOpen = true;
                mCommandSetup.Command.CalShort = false;
                mCommandSetup.Command.CommonIn = true;
                mCommandSetup.Command.ImpedanceBridgeCh1 = false;
                mCommandSetup.Command.ImpedanceBridgeCh2 = false;
                // DCal is on for the first task only; NonLinearThreadWork clears it before the
                // second.
                mCommandSetup.Command.DCal = true;

                mSenderThread = new Thread(NonLinearThreadWork);
                mSenderThread.Name = "Non-linear Calibration Command Thread";
                mSenderThread.Start();
                mStartSendingSignal.Set();

                // This is a fixed 5 s timeout covering both tasks of NonLinearThreadWork.
                int calibrationTimeout = 5000;

                if (!mCalFinished.WaitOne(calibrationTimeout, false))
                {
                    ErrorDuringCalibrationDescription = Velteto.BodeAnalyzer.Properties.Resources.CalibrationTimeout;
                }
                mSenderThread = null;

                mBodeEngine.CommandReset();
                mTaskHandler.BodeEngine = null;
                mBodeEngine.Dispose();
                mBodeEngine = null;

                // Returns false after a timeout, an overload or an abort, because each of them
                // raises the error flag.
                return (!ErrorDuringCalibration);
            }
            return false;
        }

        /// <summary>
        /// Five tasks, one per attenuator from 0 to 40 dB on both channels, as test points 0..4.
        /// Only the 40 dB task is marked last.
        /// </summary>
        private void AF_DC_ThreadWork()
        {
            // i is the base test point. Each task below adds its offset, so results come back as
            // points 0..4.
            int i = 0;
            mStartSendingSignal.WaitOne();

            // The AF DC mode is set before any MeasTask is built, so every task reads CurrentAlgo
            // in that mode.
            mFreqSetup.SetAFDCCorrectionFreqMode();
            // Both channel ranges are switched before each task is created, so each task measures
            // at the attenuation just set.
            mCommandSetup.SetRangeCH1(Attenuator.dB0);
            mCommandSetup.SetRangeCH2(Attenuator.dB0);
            MeasTask mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i, false, mCurrentMeasTaskType, false);
            // Every call passes true as the first argument and false as the last. ThreadWork
            // passes isLast and a first-command flag in those positions.
            mTaskHandler.SendCommands(true, 0, 50, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB10);
            mCommandSetup.SetRangeCH2(Attenuator.dB10);
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 1, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, 50, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB20);
            mCommandSetup.SetRangeCH2(Attenuator.dB20);
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 2, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, 50, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB30);
            mCommandSetup.SetRangeCH2(Attenuator.dB30);
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 3, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, 50, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB40);
            mCommandSetup.SetRangeCH2(Attenuator.dB40);
            // Only this 40 dB task carries true as the last flag.
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 4, true, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, 50, mt, 1.0, 1.0, false);
        }

        /// <summary>
        /// Same five ranges as the AF variant, after phase shift 90 is set for the RF DC mode.
        /// </summary>
        private void RF_DC_ThreadWork()
        {
            int i = 0;
            mStartSendingSignal.WaitOne();

            // The RF DC mode comes first, and the phase shift of 90 set next stays in force for
            // all five tasks.
            mFreqSetup.SetRFDCCorrectionFreqMode();
            mCommandSetup.Command.PhaseShift = 90;

            mCommandSetup.SetRangeCH1(Attenuator.dB0);
            mCommandSetup.SetRangeCH2(Attenuator.dB0);
            MeasTask mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, 50, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB10);
            mCommandSetup.SetRangeCH2(Attenuator.dB10);
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 1, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, 50, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB20);
            mCommandSetup.SetRangeCH2(Attenuator.dB20);
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 2, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, 50, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB30);
            mCommandSetup.SetRangeCH2(Attenuator.dB30);
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 3, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, 50, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB40);
            mCommandSetup.SetRangeCH2(Attenuator.dB40);
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 4, true, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, 50, mt, 1.0, 1.0, false);
        }

        /// <summary>
        /// One run for both DC parts: RF at 0..40 dB as test points 0..4, then AF at 0, 10 and 20
        /// dB as points 5..7. Only point 7 is marked last, and WorkIntMethodCalibration finishes on
        /// it.
        /// </summary>
        private void DC_ThreadWork()
        {
            // Test points run from i to i + 7 across the RF and AF blocks.
            int i = 0;
            // Passed in the argument position where ThreadWork passes the execution time.
            uint wait = 10000;
            // Blocks until DoCalibrationFor_DCParts sets mStartSendingSignal after starting this
            // thread.
            mStartSendingSignal.WaitOne();

            //RfDc
            mFreqSetup.SetRFDCCorrectionFreqMode();
            // Nothing below changes the phase shift, so it is still 90 when the AF tasks are sent.
            mCommandSetup.Command.PhaseShift = 90;

            mCommandSetup.SetRangeCH1(Attenuator.dB0);
            mCommandSetup.SetRangeCH2(Attenuator.dB0);
            MeasTask mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, wait, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB10);
            mCommandSetup.SetRangeCH2(Attenuator.dB10);
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 1, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, wait, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB20);
            mCommandSetup.SetRangeCH2(Attenuator.dB20);
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 2, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, wait, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB30);
            mCommandSetup.SetRangeCH2(Attenuator.dB30);
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 3, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, wait, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB40);
            mCommandSetup.SetRangeCH2(Attenuator.dB40);
            // Unlike RF_DC_ThreadWork, point 4 is not marked last here, because the AF tasks
            // follow in the same run.
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 4, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, wait, mt, 1.0, 1.0, false);
            //AF
            mFreqSetup.SetAFDCCorrectionFreqMode();
            // By now the frequency mode has switched to AF, and the ranges start again at 0 dB.
            // Only three AF ranges are sent; SetCalValuesForIntMethod fills 30 and 40 dB from
            // points 6 and 7.
            mCommandSetup.SetRangeCH1(Attenuator.dB0);
            mCommandSetup.SetRangeCH2(Attenuator.dB0);
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 5, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, wait, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB10);
            mCommandSetup.SetRangeCH2(Attenuator.dB10);
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 6, false, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, wait, mt, 1.0, 1.0, false);

            mCommandSetup.SetRangeCH1(Attenuator.dB20);
            mCommandSetup.SetRangeCH2(Attenuator.dB20);
            // This is the only task flagged last. WorkIntMethodCalibration sets mCalFinished when
            // point 7 arrives.
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 7, true, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, wait, mt, 1.0, 1.0, false);
        }

        /// <summary>
        /// Sends exactly two tasks, as points 0 and 1, for DoCalibrationForNonLinearMeasurement.
        /// </summary>
        private void NonLinearThreadWork()
        {
            int i = 0;
            // Waits for the Set that DoCalibrationForNonLinearMeasurement issues right after
            // starting this thread.
            mStartSendingSignal.WaitOne();
            // Only Spectrum changes the frequency setup; other types keep the current one.
            switch (mCalType)
            {
                // For Spectrum, true is passed as autoZF, so ChangeSelectiveFrequency runs in its
                // automatic mode with the LFSpectrum type.
                case NonLinearCalType.Spectrum:
                    SetTestParametersNonLinearMeasSpectrum(true);
                    break;
            }
            // Test point 0 is taken with DCal on and point 1 with DCal off.
            // WorkNonLinearCalibration derives gain and offset from this pair.
            MeasTask mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i, false, mCurrentMeasTaskType, false);
            // 15020 sits in the argument position where ThreadWork passes the execution time.
            mTaskHandler.SendCommands(true, 0, 15020, mt, 1.0, 1.0, false);

            // The DCal change is made between the two sends, so point 0 carries DCal on and point
            // 1 carries DCal off.
            mCommandSetup.Command.DCal = false;
            // The level is written again only when CH2 is at 20 dB.
            // DoCalibrationForNonLinearMeasurement has already set 0 dBm for every attenuator.
            if(mDeviceSetup.AttenuatorCH2 == Attenuator.dB20)
                mDeviceSetup.LeveldBm = 0;
            // Point 1 is flagged last, and WorkNonLinearCalibration ends the run on it.
            mt = new MeasTask(this.mFreqSetup.CurrentAlgo, 20.0, 0.0, i + 1, true, mCurrentMeasTaskType, false);
            mTaskHandler.SendCommands(true, 0, 15020, mt, 1.0, 1.0, false);
        }
        #region Sample Handling


        /// <summary>
        /// Runs on the engine callback through OnSamplesReady whenever mType is
        /// NonLinearMeasurement.
        /// </summary>
        private void WorkNonLinearCalibration()
        {
            // Points 0 and 1 give the AF gain and offset for the current CH2 attenuator. Points 2
            // and 3 give the RF gain corrections. The run finishes at point 1, the last task
            // NonLinearThreadWork sends.
            if (mTaskHandler.EvalSampleBuffer(mSampleCount, mResults, mCalType == NonLinearCalType.Spectrum,
                mDeviceSetup.AttenuatorCH1, mDeviceSetup.AttenuatorCH2))
            {
                // Gain and offset are computed only when point 1 arrives.
                double gain;
                double offset;
                foreach (ResultElement r in mResults)
                {
                    // Updated before evaluation, so ActualTestPoint follows the latest result even
                    // when that point stores nothing.
                    mActTestPoint = r.TestPoint;
                    // mCh1 and mCh2 are fields that keep their values between results and between
                    // sample blocks. Point 1 reads whatever point 0 last stored, and point 3 reads
                    // what point 2 last stored.
                    switch (r.TestPoint)
                    {
                        case 0:
                            // Only the real parts are kept for the point-0 pair.
                            mCh1 = r.Channel1.Real;
                            mCh2 = r.Channel2.Real;
                            break;
                        case 1:
                            // The gain maps the CH2 difference between the two points onto 2.5,
                            // and the offset zeroes the second reading. Example: 1.3 then 0.05
                            // give gain 2.5 / 1.25 = 2 and offset −0.1. Equal readings give an
                            // infinite double gain.
                            gain = 2.5 / (mCh2 - r.Channel2.Real);
                            offset = -1 * gain * r.Channel2.Real;
                            // Only the five listed attenuators store values; any other setting
                            // drops the result.
                            switch (mDeviceSetup.AttenuatorCH2)
                            {
                                case Attenuator.dB0:
                                    this.mRefDoc.CalibrationData.AFGainFactorCH2DB0 = gain;
                                    this.mRefDoc.CalibrationData.AFOffsetFactorCH2DB0 = offset;
                                    break;
                                case Attenuator.dB10:
                                    this.mRefDoc.CalibrationData.AFGainFactorCH2DB10 = gain;
                                    this.mRefDoc.CalibrationData.AFOffsetFactorCH2DB10 = offset;
                                    break;
                                case Attenuator.dB20:
                                    this.mRefDoc.CalibrationData.AFGainFactorCH2DB20 = gain;
                                    this.mRefDoc.CalibrationData.AFOffsetFactorCH2DB20 = offset;
                                    break;
                                case Attenuator.dB30:
                                    this.mRefDoc.CalibrationData.AFGainFactorCH2DB30 = gain;
                                    this.mRefDoc.CalibrationData.AFOffsetFactorCH2DB30 = offset;
                                    break;
                                case Attenuator.dB40:
                                    this.mRefDoc.CalibrationData.AFGainFactorCH2DB40 = gain;
                                    this.mRefDoc.CalibrationData.AFOffsetFactorCH2DB40 = offset;
                                    break;
                            }
                            break;
                        case 2:
                            // Point 2 stores the AF-corrected magnitudes. Point 3 divides them by
                            // its own magnitudes to give the RF corrections.
                            mCh1 = r.Channel1.Abs * this.mRefDoc.CalibrationData.AFGainCalibrationCorrectionCH1;
                            mCh2 = r.Channel2.Abs *  this.mRefDoc.CalibrationData.AFGainCalibrationCorrectionCH2;
                            break;
                        case 3:
                            // Example: point 2 with CH1 magnitude 0.5 and AF correction 2 stores
                            // mCh1 = 1.0. Point 3 with CH1 magnitude 0.8 then gives an RF
                            // correction of 1.0 / 0.8 = 1.25.
                            this.mRefDoc.CalibrationData.RFGainCalibrationCorrectionCH1 = mCh1 / r.Channel1.Abs;
                            this.mRefDoc.CalibrationData.RFGainCalibrationCorrectionCH2 = mCh2 / r.Channel2.Abs;
                            break;
                    }

                    // The break leaves any results after point 1 in this buffer unprocessed. That
                    // includes points 2 or 3 queued behind it.
                    if (r.TestPoint == 1)
                    {
                        mCalFinished.Set();
                        break;
                    }
                }
            }
        }

        #endregion

        #region Integration Method

        /// <summary>
        /// Test points 0..4 map to 0, 10, 20, 30 and 40 dB; other points are ignored.
        /// </summary>
        private void SetAFCalValuesForIntMethod(int testPoint, double valueCH1, double valueCH2)
        {
            // Test points 0..4 map to 0, 10, 20, 30 and 40 dB on both channels. Any other point
            // changes nothing.
            switch (testPoint)
            {
                case 0:
                    mRefDoc.CalibrationData.AFIntDCPartCH1DB0 = valueCH1;
                    mRefDoc.CalibrationData.AFIntDCPartCH2DB0 = valueCH2;
                    break;
                case 1:
                    mRefDoc.CalibrationData.AFIntDCPartCH1DB10 = valueCH1;
                    mRefDoc.CalibrationData.AFIntDCPartCH2DB10 = valueCH2;
                    break;
                case 2:
                    mRefDoc.CalibrationData.AFIntDCPartCH1DB20 = valueCH1;
                    mRefDoc.CalibrationData.AFIntDCPartCH2DB20 = valueCH2;
                    break;
                case 3:
                    
                    mRefDoc.CalibrationData.AFIntDCPartCH1DB30 = valueCH1;
                    mRefDoc.CalibrationData.AFIntDCPartCH2DB30 = valueCH2;
                    break;
                case 4:
                    mRefDoc.CalibrationData.AFIntDCPartCH1DB40 = valueCH1;
                    mRefDoc.CalibrationData.AFIntDCPartCH2DB40 = valueCH2;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same mapping as the AF variant, written into the RF fields.
        /// </summary>
        private void SetRFCalValuesForIntMethod(int testPoint, double valueCH1, double valueCH2)
        {
            // Same point-to-range mapping as SetAFCalValuesForIntMethod, written into the RF DC
            // fields.
            switch (testPoint)
            {
                case 0:
                    mRefDoc.CalibrationData.RFIntDCPartCH1DB0 = valueCH1;
                    mRefDoc.CalibrationData.RFIntDCPartCH2DB0 = valueCH2;
                    break;
                case 1:
                    mRefDoc.CalibrationData.RFIntDCPartCH1DB10 = valueCH1;
                    mRefDoc.CalibrationData.RFIntDCPartCH2DB10 = valueCH2;
                    break;
                case 2:
                    mRefDoc.CalibrationData.RFIntDCPartCH1DB20 = valueCH1;
                    mRefDoc.CalibrationData.RFIntDCPartCH2DB20 = valueCH2;
                    break;
                case 3:
                    mRefDoc.CalibrationData.RFIntDCPartCH1DB30 = valueCH1;
                    mRefDoc.CalibrationData.RFIntDCPartCH2DB30 = valueCH2;
                    break;
                case 4:
                    mRefDoc.CalibrationData.RFIntDCPartCH1DB40 = valueCH1;
                    mRefDoc.CalibrationData.RFIntDCPartCH2DB40 = valueCH2;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The mapping DC_ThreadWork relies on: points 0..4 fill RF 0..40 dB, and points 5..7 fill
        /// AF. AF is measured only at 0, 10 and 20 dB, so point 6 also fills 30 dB and point 7 also
        /// fills 40 dB.
        /// </summary>
        private void SetCalValuesForIntMethod(int testPoint, double valueCH1, double valueCH2)
        {
            // Points 0..4 fill the RF fields. Points 5..7 match none of these cases, so they fall
            // through to the second switch.
            switch (testPoint)
            {
                case 0:
                    mRefDoc.CalibrationData.RFIntDCPartCH1DB0 = valueCH1;
                    mRefDoc.CalibrationData.RFIntDCPartCH2DB0 = valueCH2;
                    break;
                case 1:
                    mRefDoc.CalibrationData.RFIntDCPartCH1DB10 = valueCH1;
                    mRefDoc.CalibrationData.RFIntDCPartCH2DB10 = valueCH2;
                    break;
                case 2:
                    mRefDoc.CalibrationData.RFIntDCPartCH1DB20 = valueCH1;
                    mRefDoc.CalibrationData.RFIntDCPartCH2DB20 = valueCH2;
                    break;
                case 3:
                    mRefDoc.CalibrationData.RFIntDCPartCH1DB30 = valueCH1;
                    mRefDoc.CalibrationData.RFIntDCPartCH2DB30 = valueCH2;
                    break;
                case 4:
                    mRefDoc.CalibrationData.RFIntDCPartCH1DB40 = valueCH1;
                    mRefDoc.CalibrationData.RFIntDCPartCH2DB40 = valueCH2;
                    break;
            }
            // A separate switch handles points 5..7. Points 0..4 reach its default case and change
            // nothing more.
            switch (testPoint)
            {
                case 5:
                    mRefDoc.CalibrationData.AFIntDCPartCH1DB0 = valueCH1;
                    mRefDoc.CalibrationData.AFIntDCPartCH2DB0 = valueCH2;
                    break;
                // The 10 dB reading is copied into the 30 dB fields as well, because no AF task is
                // sent at 30 dB.
                case 6:
                    mRefDoc.CalibrationData.AFIntDCPartCH1DB10 = valueCH1;
                    mRefDoc.CalibrationData.AFIntDCPartCH2DB10 = valueCH2;
                    mRefDoc.CalibrationData.AFIntDCPartCH1DB30 = valueCH1;
                    mRefDoc.CalibrationData.AFIntDCPartCH2DB30 = valueCH2;
                    break;
                // The 20 dB reading also fills the 40 dB fields, for the same reason.
                case 7:
                    mRefDoc.CalibrationData.AFIntDCPartCH1DB20 = valueCH1;
                    mRefDoc.CalibrationData.AFIntDCPartCH2DB20 = valueCH2;
                    mRefDoc.CalibrationData.AFIntDCPartCH1DB40 = valueCH1;
                    mRefDoc.CalibrationData.AFIntDCPartCH2DB40 = valueCH2;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Evaluator for the DC run. OnSamplesReady calls it when mType is IntegrationMethod.
        /// </summary>
        private void WorkIntMethodCalibration()
        {
            // Point 7 is the last task DC_ThreadWork sends, and it ends the run. Only the real
            // parts are stored.
            int actPoint = 7;
            // Passes true in the argument position where WorkNonLinearCalibration passes its
            // Spectrum test.
            if (mTaskHandler.EvalSampleBuffer(mSampleCount, mResults, true,
                mDeviceSetup.AttenuatorCH1, mDeviceSetup.AttenuatorCH2))
            {
                foreach (ResultElement r in mResults)
                {
                    mActTestPoint = r.TestPoint;
                    // Each result is stored as it arrives. A point repeated in a later block
                    // overwrites the earlier value.
                    SetCalValuesForIntMethod(r.TestPoint, r.Channel1.Real, r.Channel2.Real);
                    // The break also skips any results that follow point 7 in the same buffer.
                    if (r.TestPoint == actPoint)
                    {
                        // Wakes the WaitOne in DoCalibrationFor_DCParts, so that method returns
                        // without waiting for its 20 s timeout.
                        mCalFinished.Set();
                        break;
                    }
                }
            }
        }
        #endregion

    }
}
