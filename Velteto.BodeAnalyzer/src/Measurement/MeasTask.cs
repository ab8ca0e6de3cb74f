/*
 * Holds the parameters of one measurement task and the result it produces. A MeasTask is built
 * either from a FrequencySetup, which supplies the algorithm, the stop and internal mixer
 * frequencies, the bandwidth and the integration flag, or from explicit values. Both constructors
 * go through an InitMeasTask overload, which also sets the command count, the last-command time
 * and the status flags to their start values. Other fields, such as the command numbers, the probe
 * values, the selective frequency and the device command, are set afterwards through properties.
 * ResultElement pairs a test point, task type and algorithm with two complex channel values.
 */
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Engine;

namespace Velteto.BodeAnalyzer.Measurement {
    #region class MeasTask
    /// <summary>
    /// Stores one task's settings: values fixed at construction are exposed read-only, and values
    /// that change later have setters.
    /// </summary>
    public class MeasTask {
        private AlgoType mAlgoType;
        private MeasTaskType mMeasType;
        private ushort mCmdFirst;
        private int mTestPoint;
        private int mCmdAmount;
        private int mExecutionTimeLastCmd;
        /// <summary>
        /// No InitMeasTask overload assigns mfSelective, so it stays 0.0 until SelectiveFrequency
        /// is set. mfStop and mfInternal are fixed at construction and can only be read afterwards.
        /// </summary>
        private double mfSelective, mfStop, mfInternal;
        private bool mLastTask;
        private bool mBadCommand;
        private double mProbeCh1;
        private double mProbeCh2;
        private bool mCheckOverloadEveryTime;
        private bool mDebugMe;
        /// <summary>
        /// The initializer and every InitMeasTask overload set this to -1, so a new task reports -1
        /// until FreqTestPoint is assigned.
        /// </summary>
        private int mFreqTestPoint = -1;
        private Bandwidth mBandwidth;
        private bool mUseIntegrationMethod;
        /// <summary>
        /// Only the Command property assigns this field, so it stays null until a caller sets it.
        /// </summary>
        private DeviceConfiguration mCommand;


        /// <summary>
        /// Reads the algorithm, stop frequency, internal mixer frequency, bandwidth and integration
        /// flag from freqSetup once, at construction time. It starts CommandAmount at one, turns on
        /// the overload check and turns off the bad-command and debug flags.
        /// </summary>
        private void InitMeasTask(FrequencySetup freqSetup, int testPoint, bool lasTask, MeasTaskType type) {
            mCmdAmount = 1;
            mExecutionTimeLastCmd = 38+0;           // !!! This value must be added to the ACD-value <38uS>
                                                    // for the last command with option.waitContinue == true
            mAlgoType = freqSetup.CurrentAlgo;
            mfStop = freqSetup.CurrentStopFrequency;
            mfInternal = freqSetup.InternalMixerFrequency;
            mTestPoint = testPoint;
            mMeasType = type;
            mLastTask = lasTask;
            mBadCommand = false;
            mCheckOverloadEveryTime = true;
            mDebugMe = false;
            mFreqTestPoint = -1;
            mBandwidth = freqSetup.DeviceSetup.Bandwidth;
            mUseIntegrationMethod = freqSetup.UseIntegrationMethod;
        }

        private void InitMeasTask(FrequencySetup freqSetup, int testPoint, bool lasTask, MeasTaskType type, bool useIntegrationMethod)
        {
            mCmdAmount = 1;
            mExecutionTimeLastCmd = 38 + 0;           // !!! This value must be added to the ACD-value <38uS>
            // for the last command with option.waitContinue == true
            mAlgoType = freqSetup.CurrentAlgo;
            mfStop = freqSetup.CurrentStopFrequency;
            mfInternal = freqSetup.InternalMixerFrequency;
            mTestPoint = testPoint;
            mMeasType = type;
            mLastTask = lasTask;
            mBadCommand = false;
            mCheckOverloadEveryTime = true;
            mDebugMe = false;
            mFreqTestPoint = -1;
            mBandwidth = freqSetup.DeviceSetup.Bandwidth;
            mUseIntegrationMethod = useIntegrationMethod;
        }

        /// <summary>
        /// Takes every value as an argument instead of from a FrequencySetup. No line here assigns
        /// mBandwidth, so a task built through this overload keeps that field's default value.
        /// </summary>
        private void InitMeasTask(AlgoType algoType, double fStop, double fInternal, int testPoint, bool lasTask, MeasTaskType type, bool useIntegrationMethod)
        {
            mCmdAmount = 1;
            mExecutionTimeLastCmd = 38 + 0;           // !!! This value must be added to the ACD-value <38uS>
            // for the last command with option.waitContinue == true
            mAlgoType = algoType;
            mfStop = fStop;
            mfInternal = fInternal;
            mTestPoint = testPoint;
            mMeasType = type;
            mLastTask = lasTask;
            mBadCommand = false;
            mCheckOverloadEveryTime = true;
            mDebugMe = false;
            mFreqTestPoint = -1;
            mUseIntegrationMethod = useIntegrationMethod;
        }

        /// <summary>
        /// The integration flag on this path comes from freqSetup.UseIntegrationMethod, not from a
        /// separate argument.
        /// </summary>
        public MeasTask(FrequencySetup freqSetup, int testPoint, bool lasTask, MeasTaskType type) {
            InitMeasTask(freqSetup, testPoint, lasTask, type);
        }

        /// <summary>
        /// Builds a task from explicit values, so the caller needs no FrequencySetup; on this path
        /// the bandwidth is left at its default.
        /// </summary>
        public MeasTask(AlgoType algoType, double fStop, double fInternal, int testPoint, bool lasTask, MeasTaskType type, bool useIntegrationMethod) {
            InitMeasTask(algoType,fStop,fInternal,testPoint,lasTask,type,useIntegrationMethod);
        }

        #region auto properties
        public bool DebugMe {
            get { return mDebugMe; }
            set { mDebugMe = value; }
        }
        /// <summary>
        /// Has no setter, so the bandwidth can only come from the FrequencySetup constructor path.
        /// </summary>
        public Bandwidth Bandwith {
            get { return mBandwidth; }
        }
        public int FreqTestPoint {
            get { return mFreqTestPoint; }
            set { mFreqTestPoint = value; }
        }
        public bool CheckOverloadEveryTime {
            get { return mCheckOverloadEveryTime; }
            set { mCheckOverloadEveryTime = value; }
        }
        public double SelectiveFrequency {
            get { return mfSelective; }
            set { mfSelective = value; }
        }
        public double ValueProbe1 {
            get { return mProbeCh1;}
            set { mProbeCh1 = value;}
        }
        public double ValueProbe2 {
            get { return mProbeCh2; }
            set { mProbeCh2 = value; }
        }
        /// <summary>
        /// !!! Attention !!! This command is only used for Injector-Calibration steps.
        /// </summary>
        public DeviceConfiguration Command {
            get { return mCommand; }
            set { mCommand = value; }
        }
        public ushort FirstCommand {
            get { return mCmdFirst; }
            set { mCmdFirst = value; }
        }
        /// <summary>
        /// Starts at one after construction; callers raise it when a task covers more commands.
        /// </summary>
        public int CommandAmount {
            get { return mCmdAmount;}
            set { mCmdAmount = value; }
        }
        /// <summary>
        /// Starts at 38 after construction, as set in InitMeasTask; callers may replace it.
        /// </summary>
        public int ExecutionTimeLastCommand {
            get { return mExecutionTimeLastCmd;}
            set { mExecutionTimeLastCmd = value; }
        }
        public AlgoType Algorithm {
            get { return mAlgoType; }
        }
        public double FreqStop {
            get { return mfStop; }
        }
        public double FreqInternal {
            get { return mfInternal; }
        }
        public int TestPoint {
            get { return mTestPoint; }
        }
        public MeasTaskType TaskType {
            get { return mMeasType; }
        }
        public bool LastTask {
            get { return mLastTask; }
        }
        /// <summary>
        /// Starts as false after construction and changes only through this setter.
        /// </summary>
        public bool BadCommand {
            get { return mBadCommand; }
            set { mBadCommand = value;}
        }
        public bool UseIntegrationMethod {
            get { return mUseIntegrationMethod; }
            set { mUseIntegrationMethod = value; }
        }
        #endregion

    }
    #endregion

    #region class ResultElement
    /// <summary>
    /// Each field is assigned only in the constructor, and every property has only a getter, so the
    /// values cannot be replaced after construction.
    /// </summary>
    public class ResultElement {
        private int mTestPoint;
        private MeasTaskType mType;
        private AlgoType mAlogType;
        private Helper.Complex mChannel1;
        private Helper.Complex mChannel2;

        public ResultElement(int testPoint, MeasTaskType type, AlgoType algo, Helper.Complex ch1, Helper.Complex ch2) {
            mTestPoint = testPoint;
            mType = type;
            mChannel1 = ch1;
            mChannel2 = ch2;
            mAlogType = algo;
        }

        #region auto properties
        public int TestPoint{
            get { return mTestPoint; }
        }
        public MeasTaskType MeasTaskType {
            get { return mType; }
        }
        public Helper.Complex Channel1 {
            get{ return mChannel1;}
        }
        public Helper.Complex Channel2 {
            get { return mChannel2; }
        }
        public AlgoType Algorithm {
            get { return mAlogType; }
        }
        #endregion
    }
    #endregion
}
