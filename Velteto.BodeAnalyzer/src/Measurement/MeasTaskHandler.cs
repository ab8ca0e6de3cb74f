using System;
#pragma warning disable // Disable all warnings

using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Diagnostics;
using System.IO;
using Velteto.BodeAnalyzer.Engine;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Filters;

namespace Velteto.BodeAnalyzer.Measurement
{
public class MeasTaskHandler
{
    //
    // measTask.Command  :  contains the last send command.
    //		
    //

    #region Member Variables



    Calibration.CalibrationData mCalData;

    // device engine
    Engine.IBode100 mBodeEngine = null;

    // reference to the measurement ADC buffer (updated by the engine)
    Sample[] mSampleBuffer;

    // reference to the scanner command (updated by the engine)
    DeviceConfiguration mSenderCommand;

    // ManualResetEvent of sending and receiveing thread
    ManualResetEvent mSendingSignal;

    // command number
    ushort mCmdNumber;

    // evaluation queue
    Queue<MeasTask> mQueue;

    // is true when the algorithm is synchronized with the arriving samples
    bool mAlgoSync;

    // attributes for the 4 different phase shifts
    ushort mCmdOne;
    ushort mCmdTwo;
    ushort mCmdThree;
    ushort mCmdFour;

    // result values for the 4 different phase shifts
    double[] result0deg;
    double[] result90deg;
    double[] result180deg;
    double[] result270deg;

    // the fundamental values f1,f2,..,fn wherefrom the measurement results has to be calculated
    MeasTask mEvalTask;

    // iterator for the received Samples
    int mCmdIndexPos;

    // storage for the filtered data	
    double[] mFilterResult;
    double[] mFilterResult1;

    // storage for the actual filtered command
    ushort mCurrentCmdNumber;

    // Filters 
    FilterHelper mFilterHelper;
    IFilter mCurrentFilter;
    IFilter mFilterBeforeMixer;

    Mixer mCurrentMixer;

    // is true when a measurement task is finished
    bool mNewTask;

    // check for valid measurement values
    bool mResultAvailable;

    // index for the last sample
    int mLastSampleIndex;

    int mLoopAmount;

    // Correction
    Complex mCorrectionFactorCH1;
    Complex mCorrectionFactorCH2;
    bool mUseCorrectionFactors;

    // HP-Filter
    Complex mHPCorrectionFactorCH1;
    Complex mHPCorrectionFactorCH2;
    bool mUseHPCorrectionFactors;

    // ADC Min/Max
    int mADCMinCH1;
    int mADCMaxCH1;
    int mADCMinCH2;
    int mADCMaxCH2;
    int mDetCh1;
    int mDetCh2;
    double mMaxOverloadValueCh1;
    double mMaxOverloadValueCh2;

    OnOverloadDelegate fx;
    OnOverloadDelegate fy;

    int time;

    // is true if Samplebuffer is in Reading-Process
    bool mReadingSampleBuffer;

	bool mUseIntegrationMethod;

    bool mUseADCValues;

    #region [ Debug ]
    DateTime? mStartTimer;
    bool mOVLChecked;
    #endregion

    uint mVideoBW = 1000;

    int mCouterForNextOverload = 0;

    int mDebugCounter = -1;

    BodeDoc mBodeDoc;

    int mDebugStartCommandNumber;
    int mDebugStopCommandNumber;
    static int mFFTSamples = (int)(Math.Pow(2, 12)); // 4096
    double[] mFFTArray = new double[mFFTSamples];
    // next free position in mFFTArray
    int mFFTIndex = 0;

    SpectrumBesselFilter[] mSpectrumFilter = new SpectrumBesselFilter[mFFTSamples];

    object mLocEvalSampleBuffer = "";

    int mDebugDeltaCommandNumber = 1600 + 1;    // fMin=500Hz, fs=6.826MHz => 6.826e6/500=13652=5*1600+852

    #endregion

    /// <summary>
    /// Writes one value per line. Every comma in the text is turned into a dot, so decimal commas
    /// come out as points.
    /// </summary>
    public static void SaveArrayAsCSV<T>(T[] arrayToSave, string fileName)
    {
        using (StreamWriter writer = new StreamWriter(fileName))
        {
            foreach (T value in arrayToSave)
            {
                writer.WriteLine(value.ToString().Replace(",", "."));
            }
        }
    }

    #region Properties
    /// <summary>
    /// Indicates if the EvalSampleBuffer function is in Reading-Process
    /// </summary>
    public bool ReadingSampleBuffer
    {
        get { return mReadingSampleBuffer; }
    }

    #endregion Properties

    #region Constructor

    public MeasTaskHandler(BodeDoc doc, DeviceConfiguration command, ref Sample[] buffer, ManualResetEvent sendingSignal, CalibrationData calData, bool isLFSpectrum)
    {
        // store a reference of the Document
        mBodeDoc = doc;

        // store a reference of the scanner commando
        mSenderCommand = command;

        // store a reference of the sampler buffer in order to read it in the thread EvalSampleBuffer
        mSampleBuffer = buffer;

        // store a reference of the calibration data for the filter algorithm
        mCalData = calData;

        // the evaluation object use this signal in order to stop the data sending
        mSendingSignal = sendingSignal;

        // create task queue
        mQueue = new Queue<MeasTask>();

        // note : the Header of a Measuring-Command do not consider in this SW-Buld
        // therefore set the command number to zero
        mCmdNumber = 0;

        // Create all Filters

        if (isLFSpectrum) // this means that we are performing LF Spectrum
            {
                initLFSpectrumFilter(mVideoBW);
            }

        mFilterHelper = new FilterHelper(mCalData.ADClockFrequency);


        // we are waiting for the first task
        mAlgoSync = false;

        // note : first call of the evaluation class
        mNewTask = true;

        // set position to the first sample
        mCmdIndexPos = 0;

        // delete the old result
        mFilterResult = null;

        mUseCorrectionFactors = true;

        mUseHPCorrectionFactors = true;

        mMaxOverloadValueCh1 = 0.0;
        mMaxOverloadValueCh2 = 0.0;

        time = Environment.TickCount;

        mLoopAmount = 0;

        ResetOverloadMembers();
    }
    /// <summary>
    /// One IIR filter per FFT bin, all sharing the same stop frequency.
    /// </summary>
    void initLFSpectrumFilter(uint fstop)
    {

            for (int i = 0; i < mFFTSamples; i++)
            {
                mSpectrumFilter[i] = new SpectrumBesselFilter(mCalData.ADClockFrequency);
                mSpectrumFilter[i].InitFilterStateVariables();
                mSpectrumFilter[i].InitIIRBasicConstants((int)fstop);
            }


    }
    #endregion Constructor

    #region Properties
    public int DebugCounter
    {
        get { return mDebugCounter; }
        set { mDebugCounter = value; }
    }

    public DateTime? DebugTimer
    {
        get { return mStartTimer; }
        set { mStartTimer = value; }
    }

    public int DebugStartCommandNumber
    {
        get { return mDebugStartCommandNumber; }
    }

    public int DebugStopCommandNumber
    {
        get { return mDebugStopCommandNumber; }
    }

    public int DebugDeltaCommandNumber
    {
        get { return mDebugDeltaCommandNumber; }
    }

    /// <summary>
    /// True while the queue holds tasks or a task is still being evaluated.
    /// </summary>
    public bool IsTaskAvailable
    {
        get
        {
            // note in case of high frequencies  a measuring point is broken down in several
            // tasks. the distribution of the measurement values finishes only if the last 
            // task - "LastTask" - is active. therefore the list in not empty but the 
            // FormBodeEngine thread must not leave.

            int count = 0;
            lock (mQueue)
            {
                count = mQueue.Count;
            }

            // The queue count is read under the lock, while mEvalTask is read without it.
            return (count > 0 || mEvalTask != null);
        }
    }

    public int Count
    {
        get
        {
            int count = 0;
            lock (mQueue)
            {
                count = mQueue.Count;
            }

            return count;
        }
    }

    /// <summary>
    /// Updates the external command reference
    /// </summary>
    /// <remarks>
    /// This function is called just before any device setup in order to assure 
    /// that all the parameter are from the same driver. 
    /// </remarks>
    public void UpdateCommandRefernce(DeviceConfiguration command)
    {
        // store a reference of the scanner commando
        mSenderCommand = command;
    }

    /// <summary>
    /// Returns the current number, then advances it. Numbers run from 0 to 32767 and then wrap to
    /// 0, so they never reach 65535, which InitDeviceWithCommand uses for its initial command.
    /// </summary>
    private ushort NextCommandNumber()
    {
        ushort cmd = mCmdNumber++;
        if (mCmdNumber > 32767)
            mCmdNumber = 0;

        return cmd;
    }

    public bool UseCorrectionFactors
    {
        get
        {
            return mUseCorrectionFactors;
        }
        set
        {
            mUseCorrectionFactors = value;
        }
    }

    public bool UseHPCorrectionFactors
    {
        get
        {
            return mUseHPCorrectionFactors;
        }
        set
        {
            mUseHPCorrectionFactors = value;
        }
    }

    public bool FirstMeasTask
    {
        get { return mNewTask; }
    }

    public Engine.IBode100 BodeEngine
    {
        set { mBodeEngine = value; }
        get { return mBodeEngine; }
    }

    #endregion Properties

    #region Member functions

    #region Administrative functions

    /// <summary>
    /// Resets the sender object
    /// </summary>
    public void Reset()
    {
        // The counter is written back to the command so the next command continues the sequence.
        mSenderCommand.CommandNumber = mCmdNumber;
        lock (mQueue)
        {
            mQueue.Clear();
        }
        // we are waiting for the first task
        mAlgoSync = false;

        // note : first call of the evaluation class
        mNewTask = true;

        // set position to the first sample
        mCmdIndexPos = 0;

        // delete the old result
        mFilterResult = null;

        time = Environment.TickCount;
        mMaxOverloadValueCh1 = 0.0;
        mMaxOverloadValueCh2 = 0.0;
    }

    /// <summary>
    /// Inits the device
    /// </summary>
    public void InitDeviceWithCommand()
    {

        // note : bi the e^-jwt multiplicationen all measurement results have a
        // different phase offset proportional to the stepwidth of the frequency axis.
        // to avoid this kind of interaction between sequential measurement values a send a "dummy" 
        // command in order to start any measurement with the same initial condition.

        bool tmpSendImmediate = mSenderCommand.SendImmediate;
        mSenderCommand.SendImmediate = true;
        // 65535 is outside the range NextCommandNumber ever hands out, so no queued task can match
        // samples of this command.
        mSenderCommand.CommandNumber = 65535;
        mSenderCommand.ExecutionTime = 38;

        mBodeEngine.SendMeasureCommand(mSenderCommand);

        // Only SendImmediate is restored. Command number and execution time stay as set here until
        // SendingCommands overwrites them.
        mSenderCommand.SendImmediate = tmpSendImmediate;
    }

    /// <summary>
    /// With this function, the user can decide if he wants to send overload commands every time or just some times
    /// depends on the commands that are send.
    /// </summary>
    /// <param name="flushCommands"></param>
    /// <param name="frequency"></param>
    /// <param name="measCommandExecTime"></param>
    /// <param name="measTask"></param>
    /// <param name="probeCh1"></param>
    /// <param name="probeCh2"></param>
    /// <param name="sendDummyCommand"></param>
    /// <param name="sendOverloadEveryTime"></param>
    public void SendCommands(bool flushCommands, double frequency, uint measCommandExecTime, MeasTask measTask, double probeCh1, double probeCh2, bool sendDummyCommand, bool sendOverloadEveryTime)
    {
        SendingCommands(flushCommands, frequency, measCommandExecTime, measTask, probeCh1, probeCh2, sendDummyCommand, sendOverloadEveryTime);
    }

    public void SendCommands(bool flushCommands, double frequency, uint measCommandExecTime, MeasTask measTask, double probeCh1, double probeCh2, bool sendDummyCommand)
    {
        SendingCommands(flushCommands, frequency, measCommandExecTime, measTask, probeCh1, probeCh2, sendDummyCommand, true);
    }

    #endregion Administrative functions

    #region Sending measurement commands
    /// <summary>
    /// Sends the measurement command to the hardware.
    /// </summary>
    /// <param name="frequency">test frequency</param>
    /// <param name="flushCommands">immediate mode</param>
    /// <param name="measCommandExecTime">duration of the command in [Samples]</param>
    /// <param name="measTask">the task of the command</param>
    /// <remarks> 
    /// Feature : the measurement object will inform the calling routine if a measurement
    /// value is available. no feedback string is to be used
    /// </remarks>
    /// <param name="sendDummyCommand">if true even the dummy command is sent</param>
    /// <param name="sendOverloadEveryTime">if true, the overload command is sent every time</param>
    private void SendingCommands(bool flushCommands, double frequency, uint measCommandExecTime,
                            MeasTask measTask, double probeCh1, double probeCh2, bool sendDummyCommand, bool sendOverloadEveryTime)
    {
        // The command is still sent when the frequency lies outside 0..Fmax. BadCommand makes
        // ValueCH1/ValueCH2 and the LowFreq path report NaN instead of a value.
        measTask.BadCommand = (frequency > mCalData.Fmax || frequency < 0);

        if (sendDummyCommand)
        {
            // sending the power up command
            if (mBodeDoc.SelectedDevice.DeviceSetup.Source1State == SourceState.Auto
                || mBodeDoc.Automation)
                mSenderCommand.Source1On = true;

            // The dummy command goes out under the number still stored in mSenderCommand. One
            // number is then skipped, so the first real command gets a fresh number.
            mSenderCommand.ExecutionTime = 5000;
            mBodeEngine.SendMeasureCommand(mSenderCommand);
            NextCommandNumber();

        }

        mSenderCommand.CommandNumber = NextCommandNumber();

        // Evaluation derives all later command numbers of this task from FirstCommand, so it must
        // be recorded before any further NextCommandNumber call.
        measTask.FirstCommand = mSenderCommand.CommandNumber;


        measTask.SelectiveFrequency = frequency;

        measTask.ValueProbe1 = probeCh1;
        measTask.ValueProbe2 = probeCh2;

        // The task keeps a copy of the configuration at this point. UpdateCorrectionFactors reads
        // attenuator and bridge settings from this copy, not from the live command that is changed
        // below.
        measTask.Command = new DeviceConfiguration(mSenderCommand);

        measTask.CheckOverloadEveryTime = sendOverloadEveryTime;

        AlgoType algo = measTask.Algorithm;

        switch (algo)
        {
            case AlgoType.AllFreq:
                // Five commands: four phase shifts plus one 38-sample detector command. The
                // evaluation relies on this exact order of numbers.
                measTask.CommandAmount = 5;
                measTask.ExecutionTimeLastCommand = 38;

                mSenderCommand.ExecutionTime = measCommandExecTime;

                // command one ( 0 degree )
                mSenderCommand.PhaseShift = 0;
                mBodeEngine.SendMeasureCommand(mSenderCommand);

                // command two ( 180 degree )
                mSenderCommand.PhaseShift = 180.0;
                mSenderCommand.CommandNumber = NextCommandNumber();
                mBodeEngine.SendMeasureCommand(mSenderCommand);

                // command three  ( 90  degree )
                mSenderCommand.PhaseShift = 90.0;
                mSenderCommand.CommandNumber = NextCommandNumber();
                mBodeEngine.SendMeasureCommand(mSenderCommand);

                // command four ( 270 degree )
                mSenderCommand.PhaseShift = 270.0;
                mSenderCommand.CommandNumber = NextCommandNumber();
                mBodeEngine.SendMeasureCommand(mSenderCommand);

                // command five ( check overload )
                if (flushCommands)
                    mSenderCommand.SendImmediate = true;

                // we can not read the detector values on all channels at the same time
                // so we have to turn generator on just for 38us
                mSenderCommand.MeasureDetectorSignals = true;
                mSenderCommand.ExecutionTime = CommonDefs.MidLayerCommonDefs.OverloadExecutionTime;
                mSenderCommand.CommandNumber = NextCommandNumber();
                // When the engine refuses the command, the sending signal is reset so the sender
                // thread waits.
                if (!mBodeEngine.SendMeasureCommand(mSenderCommand))
                    mSendingSignal.Reset();

                // The flag must be cleared again, or the next task's commands would also short the
                // generator to read detectors.
                mSenderCommand.MeasureDetectorSignals = false;

                // store this current tasks into a queue in order to handle this measurement
                // in the evaluation system
                lock (mQueue)
                {
                    mQueue.Enqueue(measTask);
                }

                break;

            case AlgoType.HighFreq:
                uint tmpCommandNumber;

                // The decision uses the task now being evaluated, not the one being sent. Without
                // a task in evaluation the overload check is always sent.
                if (SendOverloadCommand())
                {
                    // reset counter, because with this command we will check the overload
                    mCouterForNextOverload = 0;

                    // The overload-only command takes the number already reserved in FirstCommand.
                    // The measurement command gets the next number, which evaluation knows as
                    // mCmdOne.
                    tmpCommandNumber = mSenderCommand.CommandNumber;

                    // Two commands means the evaluation syncs on mCmdOne and reads detectors from
                    // FirstCommand. One command means the evaluation syncs on FirstCommand itself.
                    measTask.CommandAmount = 2; // First one with "Overload measurement"
                    measTask.ExecutionTimeLastCommand = (int)measCommandExecTime;

                    // Tell the driver that the background generator should be short circuited for 
                    // 38us in order to read the value of the detectors
                    mSenderCommand.ExecutionTime = CommonDefs.MidLayerCommonDefs.OverloadExecutionTime;
                    mSenderCommand.PhaseShift = 0.0;  // this is a must
                    mSenderCommand.MeasureDetectorSignals = true;

                    mSenderCommand.ExecutionTime = CommonDefs.MidLayerCommonDefs.OverloadExecutionTime;
                    mBodeEngine.SendMeasureCommand(mSenderCommand);

                    // this command read the overload values
                    // restore the measurement command
                    mSenderCommand.ExecutionTime = measCommandExecTime;
                    mSenderCommand.MeasureDetectorSignals = false;

                    mSenderCommand.CommandNumber = NextCommandNumber();

                    if (flushCommands)
                        mSenderCommand.SendImmediate = true;

                    if (!mBodeEngine.SendMeasureCommand(mSenderCommand))
                        mSendingSignal.Reset();

                    lock (mQueue)
                    {
                        mQueue.Enqueue(measTask);
                    }

                }
                // send only this command
                else
                {
                    // Counts HighFreq tasks sent without a detector check. SendOverloadCommand
                    // forces a check once this reaches 10.
                    mCouterForNextOverload++;

                    tmpCommandNumber = mSenderCommand.CommandNumber;

                    measTask.CommandAmount = 1; // But not with "Overload measurement"
                    measTask.ExecutionTimeLastCommand = (int)measCommandExecTime;

                    // Tell the driver that the command should start immediately
                    if (flushCommands)
                        mSenderCommand.SendImmediate = true;

                    mSenderCommand.ExecutionTime = measCommandExecTime;

                    mSenderCommand.PhaseShift = 0.0;  // this is a must

                    if (!mBodeEngine.SendMeasureCommand(mSenderCommand))
                        mSendingSignal.Reset();

                    lock (mQueue)
                    {
                        mQueue.Enqueue(measTask);
                    }

                }

                // The debug window is fixed once per timer start. Its stop number assumes
                // mDebugDeltaCommandNumber tasks of CommandAmount commands each.
                if (!mStartTimer.HasValue)
                {
                    mStartTimer = DateTime.Now;
                    mDebugStartCommandNumber = (int)tmpCommandNumber;
                    mDebugStopCommandNumber = mDebugStartCommandNumber + (measTask.CommandAmount * mDebugDeltaCommandNumber) - 1;
                }

                break;

            case AlgoType.LowFreq:

                measTask.CommandAmount = 1;
                measTask.ExecutionTimeLastCommand = (int)measCommandExecTime;

                if (flushCommands)
                    mSenderCommand.SendImmediate = true;

                mSenderCommand.ExecutionTime = measCommandExecTime;
                mSenderCommand.PhaseShift = 0.0;  // this is a must

                if (!mBodeEngine.SendMeasureCommand(mSenderCommand))
                    mSendingSignal.Reset();

                lock (mQueue)
                {
                    mQueue.Enqueue(measTask);
                }
                break;
        }


        // be sure that the "inpatient" command is reseted
        mSenderCommand.SendImmediate = false;
    }

    /// <summary>
    /// True when no task is being evaluated, when that task asks for a check every time, or after
    /// 10 tasks in a row without one.
    /// </summary>
    private bool SendOverloadCommand()
    {

        if (mEvalTask == null || mEvalTask.CheckOverloadEveryTime)
            return true;
        else if (mCouterForNextOverload >= 10)
            return true;

        return false;
    }

    #endregion Sending measurement commands

  
    #region Evaluation Methods

    /// <summary>
    /// Evaluates the samples of the LF spectrum mode: the corrected channel-2 samples are
    /// collected in mFFTArray; when it is full, it is windowed with the resolution bandwidth,
    /// transformed, and the magnitude of every bin below half the sample rate is smoothed by
    /// that bin's video filter. The results hold one element per bin (TestPoint = bin index,
    /// Channel2 = amplitude).
    /// </summary>
    /// <param name="sampleAmount">the amount of samples in the sample buffer</param>
    /// <param name="result">a list of resultant points, one per bin</param>
    /// <param name="correctionCH2">gain [0] and offset [1] of channel 2 for the active attenuator</param>
    /// <param name="resolutionBW">resolution bandwidth (Hz)</param>
    /// <param name="videoBW">video bandwidth (Hz)</param>
    /// <param name="attnCH2">Attenuator Channel 2</param>
    /// <returns>true when a new spectrum is in result</returns>
    public bool EvalSampleBufferSpectrum(int sampleAmount, List<ResultElement> result, double[] correctionCH2, uint resolutionBW, uint videoBW, Attenuator attnCH2)
    {
        lock (mLocEvalSampleBuffer)
        {
            mReadingSampleBuffer = true;
            bool spectrumReady = false;
            result.Clear();

            // the video filters are made on first use and again when the video bandwidth changes
            if (mSpectrumFilter[0] == null || videoBW != mVideoBW)
            {
                mVideoBW = videoBW;
                initLFSpectrumFilter(mVideoBW);
            }

            // the spectrum uses the sample stream as a whole, so the sent tasks are done here
            lock (mQueue)
            {
                mQueue.Clear();
            }

            for (int sampleIndex = 0; sampleIndex < sampleAmount && sampleIndex < mSampleBuffer.Length; sampleIndex++)
            {
                CheckADCMinMax(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2);
                mFFTArray[mFFTIndex++] = correctionCH2[0] * mSampleBuffer[sampleIndex].ValueChannel2 + correctionCH2[1];
                if (mFFTIndex < mFFTSamples)
                    continue;

                mFFTIndex = 0;
                BodeLibrary.CFourier fourier = new BodeLibrary.CFourier((uint)mFFTSamples, resolutionBW);
                fourier.ComplexFFT(fourier.CalcC(mFFTArray), (uint)mFFTSamples, (uint)mFFTSamples, -1);
                double[] data = fourier.DataVector;

                // the window sums to N * DeltaF (its area is 1 s), so a sine of amplitude A gives
                // A / 2 * N * DeltaF in its bin
                double scale = 1.0 / (mFFTSamples * fourier.DeltaF);
                result.Clear();
                for (int bin = 0; bin < mFFTSamples / 2; bin++)
                {
                    double amplitude = Math.Sqrt(data[2 * bin] * data[2 * bin] + data[2 * bin + 1] * data[2 * bin + 1]) * scale;
                    if (bin > 0)
                        amplitude *= 2.0;
                    // each new spectrum is one step of the bin's video filter; 0 Hz means no video filter
                    if (videoBW > 0)
                        amplitude = mSpectrumFilter[bin].IIRfilter(amplitude);
                    result.Add(new ResultElement(bin, MeasTaskType.Gain, AlgoType.LowFreq, new Complex(0.0), new Complex(amplitude, 0.0)));
                }
                spectrumReady = true;
            }

            mResultAvailable = spectrumReady;
            mReadingSampleBuffer = false;
            return spectrumReady;
        }
    }

    /// <summary>
    /// Evaluates a complete stripe of measurement data
    /// </summary>
    /// <param name="sampleAmount">the amount of samples per free-run of the modulator</param>
    /// <param name="result">a list of resultant points</param>
    /// <param name="attnCH1">Attenuator Channel 1</param>
    /// <param name="attnCH2">Attenuator Channel 2</param>
    public bool EvalSampleBuffer(int sampleAmount, List<ResultElement> result, bool useADCValues, Attenuator attnCH1, Attenuator attnCH2)
    {
        return EvalSampleBuffer(sampleAmount, result, useADCValues, -1, attnCH1, attnCH2);
    }

    /// <summary>
    /// Evaluates a complete stripe of measurement data
    /// </summary>
    /// <param name="sampleAmount">the amount of samples per free-run of the modulator</param>
    /// <param name="result">a list of resultant points</param>
    /// <param name="attnCH1">Attenuator Channel 1</param>
    /// <param name="attnCH2">Attenuator Channel 2</param>
    public bool EvalSampleBuffer(int sampleAmount, List<ResultElement> result, bool useADCValues, int debugWork, Attenuator attnCH1, Attenuator attnCH2)
    {
        mUseADCValues = useADCValues;
        mReadingSampleBuffer = true;
        bool sampleCommandComplete = false;
        mResultAvailable = false;
        // the samplebuffer is filles with data, that is a complete stripe, so
        // delete at first the old results
        result.Clear();

        // check for the next task to be analyzed
        if (!PresetStartingTask())
        {
            mReadingSampleBuffer = false;
            return false;
        }

        // read and analyze all filled sample of the sampler buffer in a loop
        for (int sampleIndex = 0; sampleIndex < sampleAmount; sampleIndex++)
        {
            // A sample belongs to the task if it carries the command number now being filtered or
            // the one after it. Accepting the next number is what lets the state machine see the
            // switch to the following command. Samples with any other number are skipped.
            if (mSampleBuffer[sampleIndex].CommandNumber == mCurrentCmdNumber ||
                 mSampleBuffer[sampleIndex].CommandNumber == DeviceSetup.NextCommandNumber(mCurrentCmdNumber))
            {

                #region SwitchStatement
                switch (mEvalTask.Algorithm)
                {
                    case AlgoType.AllFreq:

                        // algorithm is not sychro with measurement data arrivals
                        if (!mAlgoSync)
                        {
                            // fourth command number found?
                            if (mSampleBuffer[sampleIndex].CommandNumber == mCmdFour)
                            {

                                // set the sync flag
                                mAlgoSync = true;
                                // set the current evaluation position
                                mCmdIndexPos = 0;
                                // store the actual command number
                                mCurrentCmdNumber = mCmdFour;
                                // calculate the last usefull sample index
                                mLastSampleIndex = LastSampleIndex(sampleIndex);
                            }
                            // result zero degree resync since drop-out
                            else if (mSampleBuffer[sampleIndex].CommandNumber == mEvalTask.FirstCommand)
                            {
                                if (ValidSample())
                                {
                                    // eval the sample data
                                    mFilterResult = mCurrentFilter.Filtering(mCurrentMixer.MixerStage(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2));

                                    // check if next ADC over/underflow
                                    CheckADCMinMax(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2);
                                }
                            }
                            // result zero degree
                            else if (mSampleBuffer[sampleIndex].CommandNumber == mCmdOne)
                            {
                                // Each phase result is latched when samples of the following
                                // command number first appear. It holds the filter output built up
                                // on the previous command and is taken only once per task, because
                                // the array stays non-null until NextMeasTask clears it.
                                if (result0deg == null && mFilterResult != null)
                                {
                                    // Restarting the position counter makes ValidSample skip the
                                    // settling samples of the new command again.
                                    mCmdIndexPos = 0;
                                    result0deg = mFilterResult.Clone() as double[];
                                    mFilterResult = null;
                                }

                                // store the actual command number
                                mCurrentCmdNumber = mCmdOne;

                                if (ValidSample())
                                {
                                    // eval the sample data
                                    mFilterResult = mCurrentFilter.Filtering(mCurrentMixer.MixerStage(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2));

                                    // check if next ADC over/underflow
                                    CheckADCMinMax(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2);
                                }

                            }

                            // result plus 180 degree
                            else if (mSampleBuffer[sampleIndex].CommandNumber == mCmdTwo)
                            {
                                if (result180deg == null && mFilterResult != null)
                                {
                                    mCmdIndexPos = 0;
                                    result180deg = mFilterResult.Clone() as double[];
                                    mFilterResult = null;
                                }

                                // store the actual command number
                                mCurrentCmdNumber = mCmdTwo;

                                if (ValidSample())
                                {
                                    // eval the sample data
                                    mFilterResult = mCurrentFilter.Filtering(mCurrentMixer.MixerStage(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2));
                                    // check if next ADC over/underflow
                                    CheckADCMinMax(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2);
                                }
                            }

                            // result plus 90 degree
                            else if (mSampleBuffer[sampleIndex].CommandNumber == mCmdThree)
                            {
                                if (result90deg == null && mFilterResult != null)
                                {
                                    mCmdIndexPos = 0;
                                    result90deg = mFilterResult.Clone() as double[];
                                    mFilterResult = null;
                                }

                                // store the actual command number
                                mCurrentCmdNumber = mCmdThree;

                                if (ValidSample())
                                {
                                    // eval the sample data -  the off set ...
                                    mFilterResult = mCurrentFilter.Filtering(mCurrentMixer.MixerStage(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2));

                                    // check if next ADC over/underflow
                                    CheckADCMinMax(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2);
                                }
                            }


                        }  // if ( !mAlgoSync ) , try to find the first command

                        // algorithm is synchron with measurement data arrivals
                        if (mAlgoSync)
                        {

                            // Save 270 degree result
                            if (mSampleBuffer[sampleIndex].CommandNumber == mCmdFour)
                            {
                                if (result270deg == null && mFilterResult != null)
                                    result270deg = mFilterResult.Clone() as double[];

                                if (ValidSample())
                                {
                                    // Overload	- Detector ADC-Data
                                    CheckDetectorMin(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2);
                                }
                            }
                            // check if this is the last sample to be evaluated                    
                            if (sampleIndex == mLastSampleIndex && mLoopAmount == 0)
                            {
                                // check overload		

                                CheckOverload();

                                // check the results to be valid
                                if (result0deg != null && result90deg != null
                                    && result180deg != null && result270deg != null)
                                {
                                    // The four phase results are differenced pairwise: 0° minus
                                    // 180° gives the real part and 90° minus 270° gives the
                                    // imaginary part. Index 0 holds channel 1 and index 2 holds
                                    // channel 2 of the filter output.
                                    double reCh1 = result0deg[0] - result180deg[0];
                                    double imCh1 = result90deg[0] - result270deg[0];

                                    double reCh2 = result0deg[2] - result180deg[2];
                                    double imCh2 = result90deg[2] - result270deg[2];

                                    // create the resultant point
                                    result.Add(new ResultElement(mEvalTask.TestPoint, mEvalTask.TaskType, mEvalTask.Algorithm,
                                        ValueCH1(reCh1, imCh1), ValueCH2(reCh2, imCh2)));

                                    mFilterResult = null;
                                    mResultAvailable = true;
                                }
                                sampleCommandComplete = true;
                            }

                        } // if (mAlgoSync){/* next state */}

                        break;

                    case AlgoType.HighFreq:

                        if (!mAlgoSync)
                        {

                            // With one command there is no overload-only command. The task syncs
                            // on the first sample of its own number instead of on mCmdOne.
                            if (mSampleBuffer[sampleIndex].CommandNumber == mCmdOne ||
                                (mCurrentCmdNumber == mSampleBuffer[sampleIndex].CommandNumber && mEvalTask.CommandAmount == 1)) // if only one command was sent
                            {
                                // set the sync flag
                                mAlgoSync = true;
                                // set the current evaluation position
                                mCmdIndexPos = 0;
                                // store the actual command number
                                mCurrentCmdNumber = (ushort)mSampleBuffer[sampleIndex].CommandNumber;
                                // calculate the last usefull sample index
                                mLastSampleIndex = LastSampleIndex(sampleIndex);
                            }

                            // Only Overload
                            else if (mSampleBuffer[sampleIndex].CommandNumber == mEvalTask.FirstCommand)
                            {
                                // Detector values come from the overload-only command. Its
                                // settling skip is always 21 samples, independent of the filter
                                // type.
                                if (ValidSampleOVL())
                                {
                                    // Overload	- Detector ADC-Data
                                    CheckDetectorMin(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2);
                                }
                            }




                        }

                        // algorithm is synchron with measurement data arrivals
                        if (mAlgoSync)
                        {
                            if (mSampleBuffer[sampleIndex].CommandNumber == mCmdOne ||
                                ((mSampleBuffer[sampleIndex].CommandNumber == mEvalTask.FirstCommand) && (mEvalTask.CommandAmount == 1))) // if only one command was sent
                            {
                                if (ValidSample())
                                {
                                    double corrfactCH1 = 0.0;
                                    double corrfactCH2 = 0.0;
                                    GetCorrFactorsForIntMethodRF(attnCH1, attnCH2, out corrfactCH1, out corrfactCH2);
                                    // The integration-method DC part is subtracted in place. The
                                    // shared sample buffer then holds corrected values, and any
                                    // later reader of the same index sees them.
                                    mSampleBuffer[sampleIndex].ValueChannel1 = mSampleBuffer[sampleIndex].ValueChannel1 - (int)corrfactCH1;
                                    mSampleBuffer[sampleIndex].ValueChannel2 = mSampleBuffer[sampleIndex].ValueChannel2 - (int)corrfactCH2;

                                    // On the first sample the array is new, so its imaginary slots
                                    // are already zero. Later samples set them back to zero
                                    // explicitly.
                                    if (mFilterResult1 == null)
                                    {
                                        mFilterResult1 = new double[4];
                                        mFilterResult1[0] = mSampleBuffer[sampleIndex].ValueChannel1;
                                        mFilterResult1[2] = mSampleBuffer[sampleIndex].ValueChannel2;
                                    }
                                    else
                                    {
                                        mFilterResult1[0] = mSampleBuffer[sampleIndex].ValueChannel1;
                                        mFilterResult1[1] = 0.0;
                                        mFilterResult1[2] = mSampleBuffer[sampleIndex].ValueChannel2;
                                        mFilterResult1[3] = 0.0;
                                    }

                                    mFilterResult = mCurrentFilter.Filtering(mCurrentMixer.MixerStage(mFilterResult1[0], mFilterResult1[2]));

                                    // check if next ADC over/underflow
                                    CheckADCMinMax(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2);
                                }
                            }

                            // check if this is the last sample to be evaluated                    
                            if (sampleIndex == mLastSampleIndex && mLoopAmount == 0)
                            {
                                CheckOverload();

                                // is there a result of the filter?
                                if (mFilterResult != null)
                                {
                                    // create the resultant point
                                    result.Add(new ResultElement(mEvalTask.TestPoint, mEvalTask.TaskType, mEvalTask.Algorithm,
                                                                ValueCH1(mFilterResult[0], mFilterResult[1]),
                                                                ValueCH2(mFilterResult[2], mFilterResult[3])));

                                    mFilterResult = null;
                                    mResultAvailable = true;
                                }
                                sampleCommandComplete = true;
                            }
                        }

                        break;

                    case AlgoType.LowFreq:

                        // if evaluation is not up to date with measuring task
                        if (!mAlgoSync)
                        {
                            // set the sync flag
                            mAlgoSync = true;

                            // calculate the last usefull sample index
                            mLastSampleIndex = LastSampleIndex(sampleIndex);
                        }

                        if (mAlgoSync)
                        {
                            // Only the single measurement command is evaluated. Its successor
                            // number is accepted as well so the sample that finishes the command
                            // is still seen.
                            if (mSampleBuffer[sampleIndex].CommandNumber == mEvalTask.FirstCommand ||
                                mSampleBuffer[sampleIndex].CommandNumber == DeviceSetup.NextCommandNumber(mEvalTask.FirstCommand)
                               )
                            {
                                if (ValidSample())
                                {
                                    // Raw ADC mode averages the unmixed channels and returns them
                                    // without calibration or DC-part correction.
                                    if (mUseADCValues)
                                    {
                                        mFilterResult = mCurrentFilter.Filtering(mCurrentMixer.MixerStage(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2));
                                    }
                                    else
                                    {
                                        // eval the sample data
                                        double corrfactCH1 = 0.0;
                                        double corrfactCH2 = 0.0;
                                        GetCorrFactorsForIntMethodAF(attnCH1, attnCH2, out corrfactCH1, out corrfactCH2);

                                        double[] mix = mCurrentMixer.MixerStage(Convert.ToDouble(mSampleBuffer[sampleIndex].ValueChannel1 - corrfactCH1), Convert.ToDouble(mSampleBuffer[sampleIndex].ValueChannel2 - corrfactCH2));

                                        mFilterResult = mCurrentFilter.Filtering(mix);

                                        // check if next ADC over/underflow
                                        CheckADCMinMax(mSampleBuffer[sampleIndex].ValueChannel1, mSampleBuffer[sampleIndex].ValueChannel2);
                                    }
                                }
                            }
                            // check if this is the last sample to be evaluated                    
                            if (sampleIndex == mLastSampleIndex && mLoopAmount == 0)
                            {
                                // check overload		
                                CheckOverload();

                                // is there a result?
                                if (mFilterResult != null)
                                {
                                    // A result is always added for a finished bad task, so the
                                    // caller still gets one point per task, filled with NaN.
                                    if (!mEvalTask.BadCommand)
                                    {
                                        if (mUseADCValues)
                                        {
                                            result.Add(new ResultElement(mEvalTask.TestPoint, mEvalTask.TaskType, mEvalTask.Algorithm,
                                               new Complex(mFilterResult[0], mFilterResult[1]),
                                               new Complex(mFilterResult[2], mFilterResult[3])));
                                        }
                                        else
                                        {
                                            // The error queries at the reject frequency and its
                                            // double only ask the filter; their return values are
                                            // not used here.
                                            if (mCurrentFilter is IntegrationFilter)
                                            {
                                                double frequency = ((IntegrationFilter)mCurrentFilter).RejectFrequency;
                                                ((IntegrationFilter)mCurrentFilter).GetError(frequency);
                                                ((IntegrationFilter)mCurrentFilter).GetError(frequency * 2);
                                            }

                                            // create the resultant point
                                            result.Add(new ResultElement(mEvalTask.TestPoint, mEvalTask.TaskType, mEvalTask.Algorithm,
                                                                        ValueCH1(mFilterResult[0], mFilterResult[1]),
                                                                        ValueCH2(mFilterResult[2], mFilterResult[3])));

                                            // The integration filter is reset after each result so
                                            // the next task starts with empty sums.
                                            if (mCurrentFilter is IntegrationFilter)
                                            {
                                                ((IntegrationFilter)mCurrentFilter).Reset();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        result.Add(new ResultElement(mEvalTask.TestPoint, mEvalTask.TaskType, mEvalTask.Algorithm, new Complex(double.NaN, double.NaN), new Complex(double.NaN, double.NaN)));
                                    }

                                    mFilterResult = null;
                                    mResultAvailable = true;
                                }
                                sampleCommandComplete = true;
                            }
                        }
                        break;
                } // switch(...)            
                #endregion


            }
            // is this sample a "complete stripe" sample?
            if (sampleCommandComplete)
            {
                sampleCommandComplete = false;

                if (!PresetNextTask(sampleIndex, sampleAmount))
                    break;
            }
        }

        // in case of high-frequencies this can be caused by rounding effects
        if (mLoopAmount > 0)
            mLoopAmount--;

        mReadingSampleBuffer = false;
        return mResultAvailable;

    }

    #endregion Evaluation Methods
    #region private methods
    private bool PresetStartingTask()
    {
        // check for the next task to be analyzed
        if (mNewTask)
        {

            // note : wait for the next complete task to have arrived
            if (!NextMeasTask())
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true when evaluation can go on in this pass. After the last task, or at the buffer
    /// end, mNewTask is set so the next call takes a new task first. After LastTask, mEvalTask is
    /// cleared, which ends IsTaskAvailable.
    /// </summary>
    private bool PresetNextTask(int currentSample, int sampleAmount)
    {
        bool isInRange = true;
        // arrived last task?
        if (!mEvalTask.LastTask)
        {
            // A new task can only start if at least one sample remains in this pass.
            if (currentSample < sampleAmount - 1)
            {
                // try the next task
                if (NextMeasTask())
                {
                    mNewTask = false;
                }
                else
                {
                    mNewTask = true;
                    isInRange = false;
                }
            }
            // next round
            else
            {
                mNewTask = true;
                isInRange = false;
            }
        }
        // last task
        else
        {
            mNewTask = true;
            mEvalTask = null;
            isInRange = false;
        }
        return isInRange;
    }
    #endregion


    private double[] ArrayShift(double[] input, int faktor, double[] newValues, int valuePointer)
    {
        double[] output = new double[input.Length];

        //  first shift the array
        for (int i = 0; i < input.Length - faktor; i++)
        {
            output[i] = input[i + faktor];
        }
        // second add the new values
        // note : be aware of the memory borders
        for (int i = input.Length - faktor; i < input.Length; i++)
        {
            output[i] = newValues[valuePointer + (faktor - 1)];
        }

        return output;
    }


    /// <summary>
    /// Returns the buffer index of the last sample of the task's last command. It also sets
    /// mLoopAmount, the number of full passes through the 4480-sample buffer that must go by before
    /// that index counts. Example: firstIndex 1000 and 10000 samples give 2 loops and index 1000 +
    /// 10000 - 8960 = 2040.
    /// </summary>
    private int LastSampleIndex(int firstIndex)
    {
        // caution : the command number offset has to be considered

        // how much loops in the sample memory because of the command time more than 4480 Samples?
        mLoopAmount = mEvalTask.ExecutionTimeLastCommand / 4480;

        // which sample index has to be evaluated
        int index = firstIndex + mEvalTask.ExecutionTimeLastCommand - (mLoopAmount * 4480);

        // The remainder can still pass the buffer end. Example: firstIndex 4000 and 1000 samples
        // give 5000, which wraps to 520 and needs one more loop.
        if (index >= 4480)
        {
            index -= 4480;
            mLoopAmount++;
        }

        return index;
    }

    /// <summary>
    /// Returns the number of samples dropped after each command change so the filters do not see
    /// settling transients. The integration filter uses a fixed 0.86 ms. Example: at 6.826 MHz that
    /// is 5870.36, which rounds to 5870 samples. The other filters drop 21 samples.
    /// </summary>
    private int SamplesToBeIgnored()
    {
        int retNumber = 21;

        if (mCurrentFilter is IntegrationFilter)
        {
            double t = 0.00086;
            double a = t * mCurrentFilter.ADClockFreq;
            retNumber = (int)(a + 0.5);
        }

        return retNumber;
    }

    private int SamplesToBeIgnoredOVL()
    {
        int retNumber = 21;

        return retNumber;
    }

    /// <summary>
    /// Each call while still settling advances mCmdIndexPos. The counter is shared across commands,
    /// so callers reset it to 0 whenever a new command begins.
    /// </summary>
    bool ValidSample()
    {
        int sampleToIgnore = SamplesToBeIgnored();

        // Settling ends once sampleToIgnore samples have been counted, so the sample at that
        // position is the first valid one.
        if ((mCmdIndexPos < sampleToIgnore))
        {
            mCmdIndexPos++;
            return false;
        }

        return true;
    }

    bool ValidSampleOVL()
    {
        int sampleToIgnore = SamplesToBeIgnoredOVL();

        if ((mCmdIndexPos < sampleToIgnore))
        {
            mCmdIndexPos++;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Takes the next queued task and rebuilds all per-task state: sync flag, phase results,
    /// derived command numbers, filters, mixer and correction factors. Returns false with mEvalTask
    /// null when the queue is empty.
    /// </summary>
    private bool NextMeasTask()
    {
        // get next task to evaluate
        if (!GetNewTask())
            return false;

        // we are waiting for the first task
        mAlgoSync = false;

        // note : first call of the evaluation class
        mNewTask = false;

        // delete the old result
        result0deg = null;
        result90deg = null;
        result180deg = null;
        result270deg = null;


        // store the algorithm informations
        mCmdOne = DeviceSetup.NextCommandNumber(mEvalTask.FirstCommand);
        mCmdTwo = DeviceSetup.NextCommandNumber(mCmdOne);
        mCmdThree = DeviceSetup.NextCommandNumber(mCmdTwo);
        mCmdFour = DeviceSetup.NextCommandNumber(mCmdThree);
        mCurrentCmdNumber = mEvalTask.FirstCommand;


        // initialise the variables
        mCmdIndexPos = 0;
        mUseIntegrationMethod = mEvalTask.UseIntegrationMethod;

        // Configure Correction Filter

        mFilterHelper.ADClockFreq = mCalData.ADClockFrequency;



        if (mUseADCValues)
        {
            // The average runs over 10000 samples minus those skipped for settling. Example: with
            // 21 skipped, 9979 samples are averaged.
            mCurrentFilter = mFilterHelper.GetFilter(FilterHelper.FilterSelectionType.AvgFilter);

            (mCurrentFilter as AverageFilter).InitAverageConstants(10000 - SamplesToBeIgnored());
        }
        else
        {
            mCurrentFilter = mFilterHelper.GetFilter(
             FilterHelper.CalcFilterType(mEvalTask.Algorithm, mEvalTask.FreqInternal, mUseIntegrationMethod, false));
        
            mCurrentFilter.InitBasicConstants(mEvalTask.Bandwith, mEvalTask.FreqInternal, mEvalTask.FreqStop);
        }

        mFilterBeforeMixer = mFilterHelper.GetFilter(FilterHelper.CalcFilterType(mEvalTask.Algorithm, mEvalTask.FreqInternal, mUseIntegrationMethod, true ));

        if (mFilterBeforeMixer != null)
            mFilterBeforeMixer.InitBasicConstants(mEvalTask.Bandwith, mEvalTask.FreqInternal, FrequencySetup.CalcStopBandFrequencyForFilterBeforeMixer(mEvalTask.FreqInternal));

        mCurrentMixer = mFilterHelper.GetMixer();

        mCurrentMixer.InitMixerSinCos(mEvalTask.FreqInternal);

        // Update Correction Factors
        UpdateCorrectionFactors(mEvalTask);

        // Update High-Pass Filter Correction Factors
        UpdateHPFilterCorrection(mEvalTask);



        return true;
    }

    private bool GetNewTask()
    {
        try
        {
            // The queue is shared with the sending thread, so every access takes its lock.
            lock (mQueue)
            {
                if (mQueue.Count > 0)
                {
                    mEvalTask = mQueue.Dequeue();
                }
                else
                {
                    mEvalTask = null;
                    return false;
                }
            }
        }
        catch (System.InvalidOperationException e)
        {
            System.Diagnostics.Trace.WriteLine(e);
            return false;
        }

        return true;
    }

    private void CheckADCMinMax(int channel1, int channel2)
    {

        if (channel1 > mADCMaxCH1)
            mADCMaxCH1 = channel1;
        if (channel2 > mADCMaxCH2)
            mADCMaxCH2 = channel2;


        if (channel1 < mADCMinCH1)
            mADCMinCH1 = channel1;
        if (channel2 < mADCMinCH2)
            mADCMinCH2 = channel2;
    }

    private void CheckDetectorMin(int channel1, int channel2)
    {

        // The last valid detector sample wins. No minimum is kept, despite the method name.
        mDetCh1 = channel1;
        mDetCh2 = channel2;

        mOVLChecked = true;
    }

    private double CalcOVL1(int channel1)
    {
        return Math.Abs(mCalData.ADCOffsetCH1 * 65536.0 - channel1) / (65536.0 * mCalData.DetectorOverloadCH1);
    }

    private double CalcOVL2(int channel2)
    {
        return Math.Abs(mCalData.ADCOffsetCH2 * 65536.0 - channel2) / (65536.0 * mCalData.DetectorOverloadCH2);
    }

    /// <summary>
    /// Folds this task's overload into a running peak per channel. Listeners get the peak at most
    /// every 200 ms, after which the peak and the detector readings are cleared. The ADC min/max
    /// are cleared after every task.
    /// </summary>
    private void CheckOverload()
    {
        double overloadValueCH1 = CalcADCOverloadValueCH1();
        double overloadValueCH2 = CalcADCOverloadValueCH2();
        double overloadDetectorCH1 = 0.0;
        double overloadDetectorCH2 = 0.0;

        switch (mEvalTask.Algorithm)
        {
            // LowFreq sends no detector command, so only the ADC range counts.
            case AlgoType.LowFreq:
                overloadDetectorCH1 = overloadValueCH1;
                overloadDetectorCH2 = overloadValueCH2;
                break;

            default:
                // check the detector || ADC values
                overloadDetectorCH1 = Math.Max(overloadValueCH1, CalcDetectorOverloadValueCH1());
                overloadDetectorCH2 = Math.Max(overloadValueCH2, CalcDetectorOverloadValueCH2());
                break;
        }



        mMaxOverloadValueCh1 = Math.Max(overloadDetectorCH1, mMaxOverloadValueCh1);
        mMaxOverloadValueCh2 = Math.Max(overloadDetectorCH2, mMaxOverloadValueCh2);

        // Environment.TickCount wraps to negative after about 24.9 days. When the stored time is
        // ahead of it, the stored time is pulled back so reporting does not stall.
        if (time > Environment.TickCount)
            time = Environment.TickCount;

        // Updates overload bars
        if (Environment.TickCount - time > 200)
        {
            if (fx != null)
            {
                fx(mMaxOverloadValueCh1);
            }

            if (fy != null)
            {
                fy(mMaxOverloadValueCh2);
            }

            if (mBodeDoc != null && mBodeDoc.Testing)
            {
                Trace.WriteLine("MeasTaskHandler: CheckOverload: CH1Overload = " + mMaxOverloadValueCh1 + "; CH2Overload = " + mMaxOverloadValueCh2);
            }
            mMaxOverloadValueCh1 = 0;
            mMaxOverloadValueCh2 = 0;

            mOVLChecked = false;
            // int.MaxValue marks detectors as not read. mOVLChecked is cleared as well, so they
            // report 0 until read again.
            mDetCh1 = mDetCh2 = int.MaxValue;

            mOVLChecked = false;
            time = Environment.TickCount;
        }

        ResetOverloadMembers();
    }

    /// <summary>
    /// Min starts at int.MaxValue and max at -int.MaxValue, so the first sample sets both.
    /// </summary>
    private void ResetOverloadMembers()
    {
        mADCMinCH1 = int.MaxValue;
        mADCMaxCH1 = -mADCMinCH1;
        mADCMinCH2 = mADCMinCH1;
        mADCMaxCH2 = -mADCMinCH1;
    }

    /// <summary>
    /// Calculates the overload value for the ADC channel 1.
    /// </summary>
    /// <returns>>1 = overload,
    /// 0-1 = in range, 
    /// <1 = underload
    /// </returns>
    private double CalcADCOverloadValueCH1()
    {
        // The offset is stored as a fraction of 65536 ADC counts. Example: offset 0.5 and overload
        // 0.25 put the centre at 32768; a maximum of 49152 gives (49152 - 32768) / 16384 = 1.0,
        // the overload limit.
        double underload = (mCalData.ADCOffsetCH1 * 65536.0 - mADCMinCH1) / (65536.0 * mCalData.ADCOverloadCH1);
        double overload = (mADCMaxCH1 - mCalData.ADCOffsetCH1 * 65536.0) / (65536.0 * mCalData.ADCOverloadCH1);

        return Math.Max(underload, overload);
    }

    /// <summary>
    /// Calculates the overload value for the ADC channel 2.
    /// </summary>
    /// <returns>>1 = overload,
    /// 0-1 = in range, 
    /// <1 = underload
    /// </returns>
    private double CalcADCOverloadValueCH2()
    {
        double underload = (mCalData.ADCOffsetCH2 * 65536.0 - mADCMinCH2) / (65536.0 * mCalData.ADCOverloadCH2);
        double overload = (mADCMaxCH2 - mCalData.ADCOffsetCH2 * 65536.0) / (65536.0 * mCalData.ADCOverloadCH2);

        return Math.Max(underload, overload);
    }

    private double CalcDetectorOverloadValueCH1()
    {
        // Without a detector reading since the last report, the detector adds nothing to the
        // overload value.
        if (!mOVLChecked)
            return 0.0;

        return Math.Abs(mCalData.ADCOffsetCH1 * 65536.0 - mDetCh1) / (65536.0 * mCalData.DetectorOverloadCH1);
    }

    private double CalcDetectorOverloadValueCH2()
    {
        if (!mOVLChecked)
            return 0.0;

        return Math.Abs(mCalData.ADCOffsetCH2 * 65536.0 - mDetCh2) / (65536.0 * mCalData.DetectorOverloadCH2);
    }


    /// <summary>
    /// The per-channel factor is the product of the active attenuator corrections at the task
    /// frequency, times the probe factor unless the impedance bridge is in use. Example: no
    /// attenuator and probe 10 give 10.
    /// </summary>
    private void UpdateCorrectionFactors(MeasTask task)
    {
        Complex corrFactorCH1 = new Complex(1.0, 0.0);
        Complex corrFactorCH2 = new Complex(1.0, 0.0);

        Complex corrFactor = new Complex(1.0, 0.0);

        // ch1
        if (task.Command.Ch1Att)
        {
            // AC only attenuation
            corrFactorCH1 = mCalData.GetInputAttenuatorCorrectionCH1(task.SelectiveFrequency);
        }
        if (task.Command.G1Ch1)
        {
            // dc + ac attenuation
            corrFactor = mCalData.GetAttenuatorG1CorrectionCH1(task.SelectiveFrequency, task.Command.MeasureRFSignals);
            corrFactorCH1 *= corrFactor;
        }
        if (task.Command.G2Ch1)
        {
            // dc + ac attenuation
            corrFactor = mCalData.GetAttenuatorG2CorrectionCH1(task.SelectiveFrequency, task.Command.MeasureRFSignals);
            corrFactorCH1 *= corrFactor;
        }

        mCorrectionFactorCH1 = corrFactorCH1;

        if (!task.Command.ImpedanceBridgeCh1)
        {
            mCorrectionFactorCH1 *= task.ValueProbe1;
        }

        // ch2	

        corrFactorCH1 = new Complex(1.0, 0.0);
        corrFactorCH2 = new Complex(1.0, 0.0);

        if (task.Command.Ch2Att)
        {
            // AC only attenuation
            corrFactorCH2 = mCalData.GetInputAttenuatorCorrectionCH2(task.SelectiveFrequency);
        }
        if (task.Command.G1Ch2)
        {
            // dc + ac attenuation
            corrFactor = mCalData.GetAttenuatorG1CorrectionCH2(task.SelectiveFrequency, task.Command.MeasureRFSignals);
            corrFactorCH2 *= corrFactor;
        }
        if (task.Command.G2Ch2)
        {
            // dc + ac attenuation
            corrFactor = mCalData.GetAttenuatorG2CorrectionCH2(task.SelectiveFrequency, task.Command.MeasureRFSignals);
            corrFactorCH2 *= corrFactor;
        }

        mCorrectionFactorCH2 = corrFactorCH2;
        if (!task.Command.ImpedanceBridgeCh2)
        {
            mCorrectionFactorCH2 *= task.ValueProbe2;
        }

    }

    /// <summary>
    /// HP gain correction applies only to LowFreq tasks and only when the channel's impedance
    /// bridge is off; in every other case the factor stays 1.
    /// </summary>
    private void UpdateHPFilterCorrection(MeasTask task)
    {
        mHPCorrectionFactorCH1 = new Complex(1.0, 0.0);
        mHPCorrectionFactorCH2 = new Complex(1.0, 0.0);

        if (task.Algorithm == AlgoType.LowFreq)
        {
            if (!task.Command.ImpedanceBridgeCh1)
            {
                mHPCorrectionFactorCH1 = mCalData.GetHPGainCorrectionCH1(task.SelectiveFrequency, task.Algorithm);
            }

            if (!task.Command.ImpedanceBridgeCh2)
            {
                mHPCorrectionFactorCH2 = mCalData.GetHPGainCorrectionCH2(task.SelectiveFrequency, task.Algorithm);
            }
        }
    }

    /// <summary>
    /// Returns zero unless the current filter is exactly IntegrationFilter. Attenuator values
    /// outside 0..40 dB also give zero.
    /// </summary>
    private void GetCorrFactorsForIntMethodAF(Attenuator attnCH1, Attenuator attnCH2, out double corrfactCH1, out double corrfactCH2)
    {
        corrfactCH1 = 0.0;
        corrfactCH2 = 0.0;

        if (mCurrentFilter.GetType() == typeof(IntegrationFilter))
        {
            switch (attnCH1)
            {
                case Attenuator.dB0:
                    corrfactCH1 = mCalData.AFIntDCPartCH1DB0;
                    break;
                case Attenuator.dB10:
                    corrfactCH1 = mCalData.AFIntDCPartCH1DB10;
                    break;
                case Attenuator.dB20:
                    corrfactCH1 = mCalData.AFIntDCPartCH1DB20;
                    break;
                case Attenuator.dB30:
                    corrfactCH1 = mCalData.AFIntDCPartCH1DB30;
                    break;
                case Attenuator.dB40:
                    corrfactCH1 = mCalData.AFIntDCPartCH1DB40;
                    break;
                default:
                    break;
            }

            switch (attnCH2)
            {
                case Attenuator.dB0:
                    corrfactCH2 = mCalData.AFIntDCPartCH2DB0;
                    break;
                case Attenuator.dB10:
                    corrfactCH2 = mCalData.AFIntDCPartCH2DB10;
                    break;
                case Attenuator.dB20:
                    corrfactCH2 = mCalData.AFIntDCPartCH2DB20;
                    break;
                case Attenuator.dB30:
                    corrfactCH2 = mCalData.AFIntDCPartCH2DB30;
                    break;
                case Attenuator.dB40:
                    corrfactCH2 = mCalData.AFIntDCPartCH2DB40;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Same selection as the AF version, but using the RF DC parts from the calibration data.
    /// </summary>
    private void GetCorrFactorsForIntMethodRF(Attenuator attnCH1, Attenuator attnCH2, out double corrfactCH1, out double corrfactCH2)
    {
        corrfactCH1 = 0.0;
        corrfactCH2 = 0.0;

        if (mCurrentFilter.GetType() == typeof(IntegrationFilter))
        {
            switch (attnCH1)
            {
                case Attenuator.dB0:
                    corrfactCH1 = mCalData.RFIntDCPartCH1DB0;
                    break;
                case Attenuator.dB10:
                    corrfactCH1 = mCalData.RFIntDCPartCH1DB10;
                    break;
                case Attenuator.dB20:
                    corrfactCH1 = mCalData.RFIntDCPartCH1DB20;
                    break;
                case Attenuator.dB30:
                    corrfactCH1 = mCalData.RFIntDCPartCH1DB30;
                    break;
                case Attenuator.dB40:
                    corrfactCH1 = mCalData.RFIntDCPartCH1DB40;
                    break;
                default:
                    break;
            }

            switch (attnCH2)
            {
                case Attenuator.dB0:
                    corrfactCH2 = mCalData.RFIntDCPartCH2DB0;
                    break;
                case Attenuator.dB10:
                    corrfactCH2 = mCalData.RFIntDCPartCH2DB10;
                    break;
                case Attenuator.dB20:
                    corrfactCH2 = mCalData.RFIntDCPartCH2DB20;
                    break;
                case Attenuator.dB30:
                    corrfactCH2 = mCalData.RFIntDCPartCH2DB30;
                    break;
                case Attenuator.dB40:
                    corrfactCH2 = mCalData.RFIntDCPartCH2DB40;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Attenuator/probe correction first, then HP correction, each only when its switch is on. A
    /// bad task returns NaN for both parts.
    /// </summary>
    private Complex ValueCH1(double reCH1, double imCH1)
    {
        if (mEvalTask.BadCommand)
            return new Complex(Double.NaN, Double.NaN);

        Complex tmpVal = new Complex(reCH1, imCH1);

        if (mUseCorrectionFactors)
        {
            tmpVal *= mCorrectionFactorCH1;
        }

        if (mUseHPCorrectionFactors)
        {
            tmpVal *= mHPCorrectionFactorCH1;
        }

        return tmpVal;
    }
    private Complex ValueCH2(double reCH2, double imCH2)
    {
        if (mEvalTask.BadCommand)
            return new Complex(Double.NaN, Double.NaN);

        Complex tmpVal = new Complex(reCH2, imCH2);

        if (mUseCorrectionFactors)
        {
            tmpVal *= mCorrectionFactorCH2;
        }

        if (mUseHPCorrectionFactors)
        {

            tmpVal *= mHPCorrectionFactorCH2;
        }

        return tmpVal;
    }
    #endregion Member functions
    /// <summary>
    /// The handler list is swapped lock-free. The compare-exchange is retried until no other thread
    /// changed the field in between, so concurrent subscriptions are not lost.
    /// </summary>
    public event OnOverloadDelegate OnCH1Overload
    {
        add
        {
            OnOverloadDelegate original, comparand;
            original = fx;

            do
            {
                comparand = original;
                original = System.Threading.Interlocked.CompareExchange(ref fx, (OnOverloadDelegate)Delegate.Combine(original, value), comparand);
            } while ((object)original != (object)comparand);
        }
        remove
        {
            OnOverloadDelegate original, comparand;
            original = fx;

            do
            {
                comparand = original;
                original = System.Threading.Interlocked.CompareExchange(ref fx, (OnOverloadDelegate)Delegate.Remove(original, value), comparand);
            } while ((object)original != (object)comparand);
        }
    }
    /// <summary>
    /// Same lock-free add/remove as OnCH1Overload, on the channel 2 handler field.
    /// </summary>
    public event OnOverloadDelegate OnCH2Overload
    {
        add
        {
            OnOverloadDelegate original, comparand;
            original = fy;

            do
            {
                comparand = original;
                original = System.Threading.Interlocked.CompareExchange(ref fy, (OnOverloadDelegate)Delegate.Combine(original, value), comparand);
            } while ((object)original != (object)comparand);
        }
        remove
        {
            OnOverloadDelegate original, comparand;
            original = fy;

            do
            {
                comparand = original;
                original = System.Threading.Interlocked.CompareExchange(ref fy, (OnOverloadDelegate)Delegate.Remove(original, value), comparand);
            } while ((object)original != (object)comparand);
        }
    }

   


}
}
