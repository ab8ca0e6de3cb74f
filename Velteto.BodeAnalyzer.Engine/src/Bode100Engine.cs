using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using Velteto.USBIODriver;
using Velteto.BodeAnalyzer.BodeCommon.FIFO;

namespace Velteto.BodeAnalyzer.Engine
{ 
    public class Bode100Engine : IBode100, IDisposable
    {
        #region Internal Data Classes

        /// <summary>
        /// Record of a command issued while no device is attached, kept in OfflineBuffer.
        /// </summary>
        public class LogCommand
        {
            private DateTime mCreationTime;
            private DeviceConfiguration mCommand;

            #region Constructors
            /// <summary>
            /// Creates a new LogCommand with the current time and the given command.
            /// </summary>
            public LogCommand(DeviceConfiguration command)
            {
                this.mCreationTime = DateTime.Now;
                this.mCommand = command;
            }

            /// <summary>
            /// Creates a new LogCommand with the given creation time and command.
            /// </summary>
            public LogCommand(DateTime created, DeviceConfiguration command)
            {
                this.mCreationTime = created;
                this.mCommand = command;
            }
            #endregion


            /// <summary>
            /// Gets the number identifying the created DeviceConfiguration within its context.
            /// </summary>
            /// <remarks>
            /// mCommand can be expected to be defined, since DeviceConfigurations can only be created by providing a valid
            /// Bode 100 configuration and omitting any runtime arguments. If the runtime parameters would have been taken into account,
            /// the Bode 100 configuration would not be valid anymore. Thus, the check is not necessary and was included to satisfy
            /// requirements from reliable coding practices.
            /// </remarks>
            public ushort CommandNumber
            {
                get
                {
                    // sanity check regarding DeviceConfiguration
                    if (mCommand != null)
                        return mCommand.CommandNumber;
                    else
                        return 1;
                }
            }

            /// <summary>
            /// Gets or sets the system time indicating the creation of the LogCommand.
            /// </summary>
            public DateTime CreationTime
            {
                get { return this.mCreationTime; }
                set { this.mCreationTime = value; }
            }

            /// <summary>
            /// Gets or sets the LogCommand's associated command.
            /// </summary>
            public DeviceConfiguration Command
            {
                get { return this.mCommand; }
                set { this.mCommand = value; }
            }
        }
        
        #endregion

        #region Member Variables
        private System.EventHandler<SamplesReadyEventArgs> OnSamplesReadyEvent;
        private System.EventHandler<CorruptSampleBlockEventArgs> OnCorruptSampleBufferEvent;
        private System.EventHandler OnWriteBufferAvailableEvent;
        private SampleBuffer mSampleBuffer;
        private bool mOffline;
        private Mutex mOfflineMutex;

        private int mUsbStatus;
        private int mDevID;

        private USBIOInterface3 mUsbIoDev;
        private USBIOInterface3 mControlCmdPipe;

        private CorruptSampleBlockEventArgs mErrorArgs;

        private PipeData mPipeBuffer1;
        private PipeData mPipeBuffer2;
        private PipeData mPipeBuffer3;
        private PipeData mPipeBuffer4;
        private PipeData mPipeBuffer5;
        private PipeData mPipeBuffer6;
        private PipeData mPipeBuffer7;

        private Thread mDataCollectorThread;
        private bool mAbortDataCollector;
        private Mutex mAbortDataCollectorMutex;
        private ManualResetEvent mRunDataCollectorSignal;

        private FifoBuffer<Bode100Engine.LogCommand> mOfflineBuffer;

        private CommandPool mCommandPool;
        #endregion

        /// <summary>
        /// Sets the event that is fired when new samples become available.
        /// </summary>
        public event EventHandler<SamplesReadyEventArgs> OnSamplesReadyHandler
        {
            add
            {
                EventHandler<SamplesReadyEventArgs> handler1 = this.OnSamplesReadyEvent;
                EventHandler<SamplesReadyEventArgs> handler2;

                // Combine returns a new delegate. CompareExchange stores it only if the field
                // still holds the list it was built from; otherwise the loop rebuilds from the
                // newer list. This way concurrent subscriptions are not lost, and no lock is
                // needed.
                do
                {
                    handler2 = handler1;
                    EventHandler<SamplesReadyEventArgs> value2 = (EventHandler<SamplesReadyEventArgs>)System.Delegate.Combine(handler2, value);
                    handler1 = System.Threading.Interlocked.CompareExchange(ref this.OnSamplesReadyEvent, value2, handler2);
                } while (handler1 != handler2);
            }
            remove
            {
                EventHandler<SamplesReadyEventArgs> handler1 = this.OnSamplesReadyEvent;
                EventHandler<SamplesReadyEventArgs> handler2;

                // Same retry loop. Removing the last handler leaves the field null.
                do
                {
                    handler2 = handler1;
                    EventHandler<SamplesReadyEventArgs> value2 = (EventHandler<SamplesReadyEventArgs>)System.Delegate.Remove(handler2, value);
                    handler1 = System.Threading.Interlocked.CompareExchange(ref this.OnSamplesReadyEvent, value2, handler2);
                } while (handler1 != handler2);
            }
        }

        /// <summary>
        /// Sets the event that is fired when incomplete data sets were encountered.
        /// </summary>
        public event EventHandler<CorruptSampleBlockEventArgs> OnCorruptSampleBlockHandler
        {
            // Same compare-and-swap pattern as OnSamplesReadyHandler.
            add
            {
                EventHandler<CorruptSampleBlockEventArgs> handler1 = this.OnCorruptSampleBufferEvent;
                EventHandler<CorruptSampleBlockEventArgs> handler2;

                do
                {
                    handler2 = handler1;
                    EventHandler<CorruptSampleBlockEventArgs> value2 = (EventHandler<CorruptSampleBlockEventArgs>)System.Delegate.Combine(handler2, value);
                    handler1 = System.Threading.Interlocked.CompareExchange(ref this.OnCorruptSampleBufferEvent, value2, handler2);
                } while (handler1 != handler2);
            }
            remove
            {
                EventHandler<CorruptSampleBlockEventArgs> handler1 = this.OnCorruptSampleBufferEvent;
                EventHandler<CorruptSampleBlockEventArgs> handler2;

                do
                {
                    handler2 = handler1;
                    EventHandler<CorruptSampleBlockEventArgs> value2 = (EventHandler<CorruptSampleBlockEventArgs>)System.Delegate.Remove(handler2, value);
                    handler1 = System.Threading.Interlocked.CompareExchange(ref this.OnCorruptSampleBufferEvent, value2, handler2);
                } while (handler1 != handler2);
            }
        }

        /// <summary>
        /// Sets the event that is fired when the device is ready to take on a new command.
        /// </summary>
        public event EventHandler OnWriteBufferAvailableHandler
        {
            // Same compare-and-swap pattern as OnSamplesReadyHandler.
            add
            {
                EventHandler handler1 = this.OnWriteBufferAvailableEvent;
                EventHandler handler2;

                do
                {
                    handler2 = handler1;
                    EventHandler value2 = (EventHandler)System.Delegate.Combine(handler2, value);
                    handler1 = System.Threading.Interlocked.CompareExchange(ref this.OnWriteBufferAvailableEvent, value2, handler2);
                } while (handler1 != handler2);
            }
            remove
            {
                EventHandler handler1 = this.OnWriteBufferAvailableEvent;
                EventHandler handler2;

                do
                {
                    handler2 = handler1;
                    EventHandler value2 = (EventHandler)System.Delegate.Remove(handler2, value);
                    handler1 = System.Threading.Interlocked.CompareExchange(ref this.OnWriteBufferAvailableEvent, value2, handler2);
                } while (handler1 != handler2);
            }
        }

        /// <summary>
        /// The inside world has to know, that i have to stop operation at the next available
        /// chance.
        /// </summary>
        private bool EndDataCollectorLoop
        {
            get 
            {
                bool tmpValue = false;
                this.mAbortDataCollectorMutex.WaitOne();
                tmpValue = this.mAbortDataCollector;
                this.mAbortDataCollectorMutex.ReleaseMutex();
                return tmpValue;
            }
            set 
            {
                this.mAbortDataCollectorMutex.WaitOne();
                this.mAbortDataCollector = value;
                this.mAbortDataCollectorMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Returns the next available sample. If no samples
        /// are available, an InvalidOperationException will be thrown.
        /// </summary>
        public Sample GetNextSample
        {
            get
            {
                // Any exception from NextSample is replaced by InvalidOperationException, and the
                // original is not kept.
                try 
                { 
                    return this.mSampleBuffer.NextSample; 
                }
                catch
                {
                    InvalidOperationException error = new InvalidOperationException("Velteto.BodeAnalyzer.Bode100Engine.GetNextSample: No Samples in the Buffer.");
                    Trace.WriteLine(error);
                    throw error;
                }
            }
        }

        /// <summary>
        /// Gets the LogCommand buffer.
        /// </summary>
        public Velteto.BodeAnalyzer.BodeCommon.FIFO.FifoBuffer<Bode100Engine.LogCommand> OfflineBuffer
        {
            get { return this.mOfflineBuffer; }
        }

        /// <summary>
        /// For a negative device ID the getter always returns false, and the setter forces offline
        /// without the mutex, which exists only for non-negative IDs.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                bool tmpValue = false;
                if (this.mDevID >= 0)
                {
                    this.mOfflineMutex.WaitOne();
                    tmpValue = !this.mOffline;
                    this.mOfflineMutex.ReleaseMutex();
                }
                return tmpValue;
            }
            set
            {
                if (this.mDevID >= 0)
                {
                    this.mOfflineMutex.WaitOne();
                    this.mOffline = !value;
                    this.mOfflineMutex.ReleaseMutex();
                }
                else
                    this.mOffline = true;
            }
        }

        /// <summary>
        /// A negative devId makes an offline engine that only logs commands in OfflineBuffer
        /// (capacity 5000). None of the USB members, mutexes or sample buffers exist then. With
        /// initReadPipes false, the pipes, the collector and the command pool stay null.
        /// SendMeasureCommand, CommandReset, DataReset, Reset and WriteEEPROMData use them without
        /// a check, so they need initReadPipes true.
        /// </summary>
        public Bode100Engine(int devId, bool initReadPipes)
        {
            this.mDevID = devId;
            if (this.mDevID >= 0)
            {
                // The run signal and the offline mutex must exist before UsbInit, because
                // DriverInit goes through ErrorHandling and IsOnline, which use both.
                this.mRunDataCollectorSignal = new ManualResetEvent(false);
                this.mOfflineMutex = new Mutex();
                this.UsbInit();
                this.mErrorArgs = new CorruptSampleBlockEventArgs();

                if (initReadPipes)
                {
                    this.mPipeBuffer1 = new PipeData(this.mDevID, 1, 4096, this);
                    this.mPipeBuffer2 = new PipeData(this.mDevID, 2, 4096, this);
                    this.mPipeBuffer3 = new PipeData(this.mDevID, 3, 4096, this);
                    this.mPipeBuffer4 = new PipeData(this.mDevID, 4, 4096, this);
                    this.mPipeBuffer5 = new PipeData(this.mDevID, 5, 4096, this);
                    this.mPipeBuffer6 = new PipeData(this.mDevID, 6, 4096, this);
                    this.mPipeBuffer7 = new PipeData(this.mDevID, 7, 4096, this);

                    // The thread starts with the run signal reset, so it blocks until DataReset
                    // sets it.
                    this.mDataCollectorThread = new Thread(new ThreadStart(this.DataCollectorThreadProcedure));
                    this.mDataCollectorThread.Name = "Data Collector";
                    this.mDataCollectorThread.IsBackground = true;
                    // This mutex must exist before Start, because the loop reads
                    // EndDataCollectorLoop right away.
                    this.mAbortDataCollectorMutex = new Mutex();
                    this.mDataCollectorThread.Start();

                    this.mCommandPool = new CommandPool(this.mDevID, this);
                }
                this.mSampleBuffer = new SampleBuffer(10000);
            }
            else
                this.mOfflineBuffer = new FifoBuffer<LogCommand>(5000);
        }
        
        /// <summary>
        /// Releases all resources used by EngineAccess
        /// </summary>
        public void Dispose()
        {
            // Dispose of the unmanaged resource when the user calls this object
            Dispose(true);
            //Make sure the Dispose operation is only carried out once.     
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes all IUSBIOInterface objects, the PipeBuffers and
        /// the variables to allow garbage collection.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.mDevID >= 0)
                {
                    if(this.mDataCollectorThread != null)
                    {
                        // The collector is stopped only while online. Offline it is left waiting
                        // on the run signal; as a background thread it does not hold the process
                        // open.
                        if (IsOnline == true)
                            AbortDataCollector();
                    }
                    this.mDataCollectorThread = null;
                    this.mRunDataCollectorSignal.Reset();

                    mSampleBuffer.Clear();

                    // The stop commands go out while the control pipe is still open, because it is
                    // unbound and closed only at the end.
                    this.SendCommandStopCommand();
                    this.SendDataStopCommand();

                    this.OnSamplesReadyEvent = null;
                    this.OnCorruptSampleBufferEvent = null;
                    this.OnWriteBufferAvailableEvent = null;

                    if (this.mCommandPool != null)
                        this.mCommandPool.Dispose();

                    if (this.mPipeBuffer1 != null)
                        this.mPipeBuffer1.Dispose();
                    if (this.mPipeBuffer2 != null)
                        this.mPipeBuffer2.Dispose();
                    if (this.mPipeBuffer3 != null)
                        this.mPipeBuffer3.Dispose();
                    if (this.mPipeBuffer4 != null)
                        this.mPipeBuffer4.Dispose();
                    if (this.mPipeBuffer5 != null)
                        this.mPipeBuffer5.Dispose();
                    if (this.mPipeBuffer6 != null)
                        this.mPipeBuffer6.Dispose();
                    if (this.mPipeBuffer7 != null)
                        this.mPipeBuffer7.Dispose();

                    mPipeBuffer1 = null;
                    mPipeBuffer2 = null;
                    mPipeBuffer3 = null;
                    mPipeBuffer4 = null;
                    mPipeBuffer5 = null;
                    mPipeBuffer6 = null;
                    mPipeBuffer7 = null;

                    this.mSampleBuffer = null;

                    this.mOfflineMutex.Close();

                    this.mRunDataCollectorSignal.Close();

                    this.mUsbIoDev.Unbind(out this.mUsbStatus);
                    this.mUsbIoDev.UnconfigureDevice(out this.mUsbStatus);
                    this.mUsbIoDev.CloseDevice();

                    this.mControlCmdPipe.Unbind(out this.mUsbStatus);
                    this.mControlCmdPipe.UnconfigureDevice(out this.mUsbStatus);
                    this.mControlCmdPipe.CloseDevice();
                }
                else
                {
                    if (this.mOfflineBuffer != null)
                    {
                        this.mOfflineBuffer.Clear();
                        this.mOfflineBuffer = null;
                    }
                }
            }
            // This runs for Dispose(false) as well. The finalizer path touches nothing else.
            this.mUsbIoDev = null;
            this.mControlCmdPipe = null;
        }

        /// <summary>
        /// Disposes /all IUSBIOInterface objects, the PipeBuffers and
        /// the variables to allow garbage collection.
        /// </summary>
        ~Bode100Engine()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        /// <summary>
        /// Sets AbortDataCollectorEvent and waits until the corresponding
        /// thread is finnished.
        /// </summary>
        public void AbortDataCollector()
        {
            // This needs the collector thread, so it applies only to an engine created with
            // initReadPipes.
            if (this.mDataCollectorThread.IsAlive)
            { 
                this.EndDataCollectorLoop = true;
                // Wake the collector so it sees the abort flag.
                this.mRunDataCollectorSignal.Set();
                this.mDataCollectorThread.Join();

                // The abort mutex is closed after the join, so EndDataCollectorLoop must not be
                // used afterwards.
                if (this.mAbortDataCollectorMutex != null)
                    this.mAbortDataCollectorMutex.Close();
            }
        }

        /// <summary>
        /// UsbInit opens the two USB pipes and configures the Bode 100
        /// device at the given ID to use the DATA pipe at interface 0
        /// </summary>
        private void UsbInit()
        {
            this.mControlCmdPipe = new USBIOInterface3Class();
            this.mUsbIoDev = new USBIOInterface3Class();

            this.DriverInit();
        }

        /// <summary>
        /// Opens and initializes a USB device at the given ID.
        /// </summary>
        private void DriverInit()
        {
            if (this.mDevID >= 0)
            { 
                this.mUsbIoDev.OpenDevice(mDevID, out mUsbStatus);
                ErrorHandling(mUsbStatus);

                // If OpenDevice failed with a status that ErrorHandling tolerates, IsOnline is
                // false here and the rest is skipped. The engine then stays offline with no
                // exception. Any other failure throws out of the constructor.
                if (this.IsOnline == true)
                {
                    this.mUsbIoDev.AddInterface(CommonDefs.ConfigInterface, CommonDefs.ConfigAltSetting, CommonDefs.ConfigTransferSize, out mUsbStatus);
                    this.ErrorHandling(mUsbStatus);

                    this.mUsbIoDev.SetConfiguration(CommonDefs.ConfigIndex, out mUsbStatus);
                    this.ErrorHandling(mUsbStatus);

                    this.mControlCmdPipe.OpenDevice(mDevID, out mUsbStatus);
                    this.ErrorHandling(mUsbStatus);

                    this.mControlCmdPipe.Bind(CommonDefs.OutEndpointAddress2, out mUsbStatus);
                    this.ErrorHandling(mUsbStatus);

                    this.mControlCmdPipe.StartWriting(1, 10, 5, CommonDefs.WriteStatus, out mUsbStatus);
                }
            }
        }

        /// <summary>
        /// End communication with device specified on ID.
        /// </summary>
        private void CloseAll()
        {
            this.IsOnline = false;
            this.mPipeBuffer1.UsbClose();
            this.mPipeBuffer2.UsbClose();
            this.mPipeBuffer3.UsbClose();
            this.mPipeBuffer4.UsbClose();
            this.mPipeBuffer5.UsbClose();
            this.mPipeBuffer6.UsbClose();
            this.mPipeBuffer7.UsbClose();
            this.mCommandPool.UsbClose();

            mUsbIoDev.UnconfigureDevice(out this.mUsbStatus);
            this.ErrorHandling(mUsbStatus);

            mUsbIoDev.CloseDevice();
            mControlCmdPipe.CloseDevice();
        }

        /// <summary>
        /// Opens communication to device specified on ID.
        /// </summary>
        private void InitAll()
        {
            this.IsOnline = true;
            this.UsbInit();

            this.mPipeBuffer1.UsbInit();
            this.mPipeBuffer2.UsbInit();
            this.mPipeBuffer3.UsbInit();
            this.mPipeBuffer4.UsbInit();
            this.mPipeBuffer5.UsbInit();
            this.mPipeBuffer6.UsbInit();
            this.mPipeBuffer7.UsbInit();
            this.mCommandPool.UsbInit();
        }

        /// <summary>
        /// Checks the incomming status from the USB IO library. If no error
        /// is passed, the device is considered online; otherwise it is considered offline
        /// and, unless the device is simply not available, an Exception will be thrown
        /// </summary>
        /// <param name="status">Status from the USB IO library</param>
        public void ErrorHandling(int status)
        {
            // A zero status brings the engine back online. A nonzero status takes it offline and
            // pauses the collector by resetting its run signal. While offline, CommandReset,
            // DataReset and WriteEEPROMData do nothing.
            Monitor.Enter(this);

            if (status == 0)
            {
                this.IsOnline = true;
                Monitor.Exit(this);
                return;
            }

            this.IsOnline = false;
            this.mRunDataCollectorSignal.Reset();

            // The monitor is released before the throw, so a failure never leaves it held.
            Monitor.Exit(this);

            // These three statuses take the engine offline without throwing. Every other nonzero
            // status throws EngineException.
            if (status != -536870908 &&
                status != -536842240 &&              
                status != -536866806)
            { 
                string msg = String.Format("USB IO Error ({0:X}) at device {1}.", status, mDevID);
                throw new EngineException(mDevID, status, msg);
            } 
  
            // no device attached, pass to UI in this manner
            // I am not throwing an exception since this would kill
            // the program -> we continue silently in this case
        }

        /// <summary>
        /// Applies a given command either directly to the device (if 'SendImmediate' is set to true)
        /// or enqueues it in the command queue, if no other command is currently pending and not yet processed.
        /// </summary>
        /// <param name="deviceConfiguration">Command to process.</param>
        /// <returns>Returns true, if the command may be dispatched, i.e. no other command is currently queued, or false otherwise.</returns>
        public bool SendMeasureCommand(DeviceConfiguration deviceConfiguration)
        {
            bool valueQueued = false;

            // test if device is connected
            if (this.mDevID >= 0)
            {
                if (deviceConfiguration == null)
                {
                    throw new ArgumentNullException("deviceConfiguration");
                }

                // if command was found:
                // -> write it 
                byte[] writableData;
                ushort nCommands = (ushort)deviceConfiguration.NumberOfCommands;

                ushort i;
                // For a configuration with several commands, the result is that of the last one
                // only. With zero commands it is false.
                for (i = 0; i < nCommands; i++)
                {
                    // get specific command
                    writableData = deviceConfiguration.GetWriteableData(i);

                    // write data
                    if (deviceConfiguration.SendImmediate == true)
                    {
                        this.mCommandPool.SendImmediate(writableData);
                        valueQueued = true;
                    }
                    else
                    {
                        valueQueued = this.mCommandPool.EnqueueCommand(writableData); 
                    }
                }
                return valueQueued;
            }
            else
            {
                // Offline, the configuration is logged as is, null included, and the result is
                // always false.
                LogCommand command = new LogCommand(deviceConfiguration);
                this.mOfflineBuffer.Add(command);
            }
            return valueQueued;
        }

        private void SendCommandStopCommand()
        {
            byte[] data = new byte[1];
            // stop
            data[0] = 0;
            mControlCmdPipe.WriteData(ref data, 0, out this.mUsbStatus);
            this.ErrorHandling(mUsbStatus);

            if (this.mCommandPool != null)
                this.mCommandPool.Stop();

            // give the device time to flush the commands
            Thread.Sleep(50);
        }

        /// <summary>
        /// Terminates communication over command pipe and reestablishes the control connection.
        /// </summary>
        public void CommandReset()
        {
            if (this.IsOnline == true)
            { 
                byte[] data = new byte[1];

                // flush command pipe to Bode 100
                this.SendCommandStopCommand();

                // start again
                data[0] = 1;
                mControlCmdPipe.WriteData(ref data, 0, out this.mUsbStatus);
                this.ErrorHandling(mUsbStatus);
                Thread.Sleep(50);

                this.mCommandPool.Start();
            }
        }

        /// <summary>
        /// Issue complete stop of data pipeline to device.
        /// </summary>
        private void SendDataStopCommand()
        {
            // The collector is paused first, so it stops polling before the pipes are stopped.
            byte[] data = new byte[1];
            // stop data collector
            this.mRunDataCollectorSignal.Reset();
            data[0] = 2;
            mControlCmdPipe.WriteData(ref data, 0, out this.mUsbStatus);
            this.ErrorHandling(mUsbStatus);

            // the stop command is sent twice
            mControlCmdPipe.WriteData(ref data, 0, out this.mUsbStatus);
            this.ErrorHandling(mUsbStatus);

            // stop reading  to avoid underruns in bulk usb calls
            this.StopReadingAllPipes();

            // give the device time to flush the data
            Thread.Sleep(60);
        }

        /// <summary>
        /// Aborts all remaining requests issued on the data pipes and
        /// starts a new request queue to read from the device.
        /// </summary>
        public void DataReset()
        {
            if (this.IsOnline == true)
            { 
                byte[] data = new byte[1];

                // stop data pipeline and flush device
                SendDataStopCommand();

                // test if data is available. if not: go on anyway!
                data[0] = 6;
                mControlCmdPipe.WriteData(ref data, 0, out this.mUsbStatus);
                ErrorHandling(mUsbStatus);

                // give the device time to respond
                System.Threading.Thread.Sleep(50);

                // clear sample buffers
                this.mSampleBuffer.Clear();

                // Reading restarts before the device is started, so the pipes are already reading
                // when data arrives. The buffer was cleared only after the stop, so no samples
                // from before the reset remain.
                this.StartReadingAllPipes();

                // start device
                data[0] = 3;
                // The collector is released only after this, so it never polls pipes that are
                // still stopped.
                mControlCmdPipe.WriteData(ref data, 0, out this.mUsbStatus);
                this.ErrorHandling(mUsbStatus);

                // allow data collector to run
                this.mRunDataCollectorSignal.Set();
            }
        }

        /// <summary>
        /// Closes all USB communcation and reopens it.
        /// <see cref="Bode100Engine.CommandReset"/><para/>
        /// <see cref="Bode100Engine.DataReset"/>
        /// </summary>
        public void Reset()
        {
            // CloseAll and InitAll use the pipes and the command pool without checks, so this
            // needs initReadPipes. If reopening leaves the device offline, the two resets below do
            // nothing.
            this.CloseAll();
            this.InitAll();
            this.CommandReset();
            this.DataReset();
        }

        private void StopReadingAllPipes()
        {
            if (this.mPipeBuffer1 != null)
                this.mPipeBuffer1.Stop();
            if (this.mPipeBuffer2 != null)
                this.mPipeBuffer2.Stop();
            if (this.mPipeBuffer3 != null)
                this.mPipeBuffer3.Stop();
            if (this.mPipeBuffer4 != null)
                this.mPipeBuffer4.Stop();
            if (this.mPipeBuffer5 != null)
                this.mPipeBuffer5.Stop();
            if (this.mPipeBuffer6 != null)
                this.mPipeBuffer6.Stop();
            if (this.mPipeBuffer7 != null)
                this.mPipeBuffer7.Stop();
        }

        private void StartReadingAllPipes()
        {
            this.mPipeBuffer1.Start();
            this.mPipeBuffer2.Start();
            this.mPipeBuffer3.Start();
            this.mPipeBuffer4.Start();
            this.mPipeBuffer5.Start();
            this.mPipeBuffer6.Start();
            this.mPipeBuffer7.Start();
        }

        /// <summary>
        /// Clears the current sample buffer.
        /// </summary>
        public void ClearSampleBuffer()
        {
            if (this.mSampleBuffer != null)
                this.mSampleBuffer.Clear();
        }

        /// <summary>
        /// Reads the EEPROM data of the device.
        /// Return value = true means that there were no errors!!
        /// </summary>
        public bool ReadEEPROMData(out byte[] theData)
        {
            // Unlike WriteEEPROMData, this runs even when offline. Data reading stays stopped
            // afterwards, and pipe 1's USB handle is closed.
            mRunDataCollectorSignal.Reset();

            this.StopReadingAllPipes();

            if (this.mPipeBuffer1 != null)
                this.mPipeBuffer1.UsbClose();

            return ReadEEPROM.ReadData(out theData, this.mDevID, this.mControlCmdPipe);
        }

        /// <summary>
        /// Writes the given data (at most 2048 bytes) to the EEPROM.
        /// Return value = true means that there were no errors!!
        /// </summary>
        public bool WriteEEPROMData(byte[] theData)
        {
            if (this.IsOnline == true)
            {
                byte[] data = new byte[1];

                mRunDataCollectorSignal.Reset();

                // stop data pipeline
                this.StopReadingAllPipes();

                // close command pool
                this.mCommandPool.UsbClose();

                // The length is checked only after reading has stopped and the command pool is
                // closed, so a too-long array returns false with both left stopped.
                if (theData.Length > 2048)
                {
                    return false;
                }

                // stop
                data[0] = 0;
                mControlCmdPipe.WriteData(ref data, 0, out this.mUsbStatus);
                this.ErrorHandling(mUsbStatus);

                // give the device time to flush the commands
                Thread.Sleep(50);

                // command pipeline to eeprom write mode
                data[0] = 5;
                mControlCmdPipe.WriteData(ref data, 0, out this.mUsbStatus);
                this.ErrorHandling(mUsbStatus);

                // give the device time to change to eeprom write mode
                Thread.Sleep(50);

                bool eepromSuccessful;
                PipeEEPROMWrite pipeWriteData = new PipeEEPROMWrite(this.mDevID, this);
                eepromSuccessful = pipeWriteData.WriteData(theData);
                pipeWriteData.Close();

                // return value indicates success
                return eepromSuccessful;
            }
            return false;
        }
        
        /// <summary>
        /// Checks if a given Pipe is defined and if the given block index is
        /// within boundaries.
        /// </summary>
        private bool CheckPipeArray(int blockIndex, ref int[] pipe)
        {
            if (pipe == null)
                return false;
            if (blockIndex >= pipe.Length)
                return false;
            return true;
        }

        /// <summary>
        /// Applies the check of CheckPipeArray to seven different pipes without
        /// many code repetition.
        /// </summary>
        private bool CheckPipeArrays(
            int blockIndex,
            ref int[] pipe1,
            ref int[] pipe2,
            ref int[] pipe3,
            ref int[] pipe4,
            ref int[] pipe5,
            ref int[] pipe6,
            ref int[] pipe7)
        {
            if (CheckPipeArray(blockIndex, ref pipe1) == false)
                return false;

            if (CheckPipeArray(blockIndex, ref pipe2) == false)
                return false;

            if (CheckPipeArray(blockIndex, ref pipe3) == false)
                return false;

            if (CheckPipeArray(blockIndex, ref pipe4) == false)
                return false;

            if (CheckPipeArray(blockIndex, ref pipe5) == false)
                return false;

            if (CheckPipeArray(blockIndex, ref pipe6) == false)
                return false;

            if (CheckPipeArray(blockIndex, ref pipe7) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Collects the data from PipeBuffers and converts it into sample values.
        /// </summary>
        private void DataCollectorThreadProcedure()
        {
            int[] theIntSamples1;
            int[] theIntSamples2;
            int[] theIntSamples3;
            int[] theIntSamples4;
            int[] theIntSamples5;
            int[] theIntSamples6;
            int[] theIntSamples7;

            // 0xffff marks that no previous command is known yet.
            int lastCommand = 0xffff;
            int blockPosition;
            int lineIndex;
            int outerBlockIndex;
            int sampleCount = 0;
            int BL = 0;

            // The abort flag is read at the top of each round and after the wait on the run
            // signal, which AbortDataCollector sets so that a waiting thread sees the flag.
            while (!this.EndDataCollectorLoop)
            {
                /* test if thread should be deleted or should
                 * just sleep until restarted */
                if (this.EndDataCollectorLoop == true)
                    return;

                // Sleep until the data collector signal is set

                this.mRunDataCollectorSignal.WaitOne();

                if (this.EndDataCollectorLoop == true)
                    return;

                theIntSamples1 = mPipeBuffer1.GetSamples();
                theIntSamples2 = mPipeBuffer2.GetSamples();
                theIntSamples3 = mPipeBuffer3.GetSamples();
                theIntSamples4 = mPipeBuffer4.GetSamples();
                theIntSamples5 = mPipeBuffer5.GetSamples();
                theIntSamples6 = mPipeBuffer6.GetSamples();
                theIntSamples7 = mPipeBuffer7.GetSamples();

                // A null from pipe 1 skips the pass, and while the run signal stays set the loop
                // polls again at once. The expected counter is taken again from pipe 1's first
                // block on every pass, so only gaps and mismatches within one pass are caught, not
                // gaps between passes.
                if (theIntSamples1 != null)
                {
                    // start at the first sample
                    BL = theIntSamples1[1];

                    // for every sample block in the array
                    // do..
                    for (outerBlockIndex = 0; outerBlockIndex < (theIntSamples1.Length / 23); outerBlockIndex++)
                    {
                        // blockPosition points at the block counter and lineIndex at the command
                        // number of the same block. blockPosition + 1 is the signal value. Block 2
                        // gives 47, 46 and 48.
                        blockPosition = (outerBlockIndex * 23) + 1;
                        lineIndex = blockPosition - 1;
                        // This fails when any pipe returned null or has no counter slot for this
                        // block. It raises an internal error, which ends the collector after this
                        // pass.
                        if (!CheckPipeArrays(blockPosition, ref theIntSamples1, ref theIntSamples2, ref theIntSamples3,
                            ref theIntSamples4, ref theIntSamples5, ref theIntSamples6, ref theIntSamples7))
                        {
                            this.CreateInternalError();
                            break;
                        }

                        // detect data sets with incomplete command number sequence  
                        // over all pipeBuffers
                        if (BL != theIntSamples1[blockPosition])
                        {
                            // Every pipe must carry the same counter for the same block. On a
                            // mismatch the rest of the pass is dropped, and samples counted so far
                            // are still reported below.
                            CreateError(theIntSamples1[blockPosition + 1], theIntSamples1[lineIndex]);
                            break;
                        }
                        if (BL != theIntSamples2[blockPosition])
                        {
                            CreateError(theIntSamples2[blockPosition + 1], theIntSamples2[lineIndex]);
                            break;
                        }
                        if (BL != theIntSamples3[blockPosition])
                        {
                            CreateError(theIntSamples3[blockPosition + 1], theIntSamples3[lineIndex]);
                            break;
                        }
                        if (BL != theIntSamples4[blockPosition])
                        {
                            CreateError(theIntSamples4[blockPosition + 1], theIntSamples4[lineIndex]);
                            break;
                        }
                        if (BL != theIntSamples5[blockPosition])
                        {
                            CreateError(theIntSamples5[blockPosition + 1], theIntSamples5[lineIndex]);
                            break;
                        }
                        if (BL != theIntSamples6[blockPosition])
                        {
                            CreateError(theIntSamples6[blockPosition + 1], theIntSamples6[lineIndex]);
                            break;
                        }
                        if (BL != theIntSamples7[blockPosition])
                        {
                            CreateError(theIntSamples7[blockPosition + 1], theIntSamples7[lineIndex]);
                            break;
                        }

                        this.prepareSamples(ref theIntSamples1, outerBlockIndex, ref mSampleBuffer, ref lastCommand, ref sampleCount);
                        this.prepareSamples(ref theIntSamples2, outerBlockIndex, ref mSampleBuffer, ref lastCommand, ref sampleCount);
                        this.prepareSamples(ref theIntSamples3, outerBlockIndex, ref mSampleBuffer, ref lastCommand, ref sampleCount);
                        this.prepareSamples(ref theIntSamples4, outerBlockIndex, ref mSampleBuffer, ref lastCommand, ref sampleCount);
                        this.prepareSamples(ref theIntSamples5, outerBlockIndex, ref mSampleBuffer, ref lastCommand, ref sampleCount);
                        this.prepareSamples(ref theIntSamples6, outerBlockIndex, ref mSampleBuffer, ref lastCommand, ref sampleCount);
                        this.prepareSamples(ref theIntSamples7, outerBlockIndex, ref mSampleBuffer, ref lastCommand, ref sampleCount);

                        // The counter is eight bits wide, so 0 follows 255.
                        BL++;
                        if (BL > 255)
                            BL = 0;
                    }
                    // One OnSamplesReady per pass, carrying the number of pairs added over all
                    // seven pipes.
                    if (sampleCount > 0)
                    {
                        this.OnSamplesReady(sampleCount);
                        sampleCount = 0;
                    }
                }
            }//while
        }//function:   

        private int ZeroBit(int value, int position)
        {
            return (value & ~(1 << position));
        }

        private int OneBit(int value, int position)
        {
            return (value | (1 << position));
        }

        private bool IsBitSet(int b, int pos)
        {
            return (b & (1 << pos)) != 0;
        }

        /// <summary>
        /// The variable sampleBlock contains a complete sample block. It is checked
        /// if there is possibly a command change in the block and the consistency
        /// of the block is checked.
        /// It is written to tmpBlock if consisten and OK.
        /// Otherwise the error is passed to OnCorruptSampleBuffer and called
        /// into the corresponding Event.
        /// </summary>
        private void prepareSamples(ref int[] sampleBlock, int blockPos, ref SampleBuffer tmpBlock, ref int lastCmd, ref int theAmount)
        {
            // Each block is 23 ints: the command number at offset 0, the block counter at 1, the
            // signal value at 2, then ten value pairs at 3..22. For blockPos 2 the block starts at
            // 46, the signal is at 48 and the pairs run from 49 to 68.
            int signalIndex = (blockPos * 23) + 2;
            int currentCmd = sampleBlock[blockPos * 23];

            // Error SampledBlock[signalIndex] >15
            if (sampleBlock[signalIndex] > 15)
            {
                // A signal above 15 is passed to OnCorruptSampleBlock as the error code, so 0x20
                // reports SlaveFifoOverflow. No event is raised when the command number is 0xffff.
                Trace.WriteLine("Bode100Engine.prepareSamples: ERROR 'sampleBlock[signalIndex] > 15'");
                // createError
                if (currentCmd != 0xffff)
                    this.OnCorruptSampleBlock(sampleBlock[signalIndex]);
                // With the count zeroed, samples already added in this pass are not reported
                // through OnSamplesReady.
                theAmount = 0;
                return;
            }

            // A signal of 15 puts the whole block under the current command. lastCmd is left as it
            // is here and moves forward only on a block that carries a change.
            if (sampleBlock[signalIndex] == 15)
            {
                // no command change
                for (int i = 3; i < 23; i += 2)
                {
                    try
                    {
                        tmpBlock.Add(
                            sampleBlock[blockPos * 23],
                            sampleBlock[(blockPos * 23) + i],
                            sampleBlock[(blockPos * 23) + i + 1]);
                    }
                    catch (InvalidOperationException)
                    {
                        // An InvalidOperationException from Add is handled as a full buffer. It is
                        // reported as error code 0, which also ends the data collector.
                        this.BufferOverflowErrorHandling();
                    }
                    theAmount++;
                }
            }
            else
            {
                // command change in the middle of the block
                int blockDataIndex = 21 - (sampleBlock[signalIndex] * 2);
                // A signal value s below 15 gives the current command the last s + 1 pairs. For s
                // = 3 the index is 15, so the six pairs at 3..13 go to lastCmd and the four pairs
                // at 15..21 go to the current command. From s = 9 upward the index is 3 or less,
                // so all ten pairs go to the current command. A negative s pushes the index past
                // 21, so all pairs go to lastCmd.
                if (blockDataIndex < 3)
                    blockDataIndex = 3;

                // write last block
                for (int i = 3; i < blockDataIndex; i += 2)
                {
                    try
                    {
                        tmpBlock.Add(
                            lastCmd,
                            sampleBlock[(blockPos * 23) + i],
                            sampleBlock[(blockPos * 23) + i + 1]);
                    }
                    catch (InvalidOperationException)
                    {
                        this.BufferOverflowErrorHandling();
                    }
                    theAmount++;
                }

                // From here on, blocks with signal 15 leave lastCmd alone, so it keeps this
                // command until the next change. lastCmd is shared by all seven pipes and carries
                // over between passes.
                lastCmd = sampleBlock[blockPos * 23];
                // write new block
                for (int i = blockDataIndex; i < 23; i += 2)
                {
                    try
                    {
                        tmpBlock.Add(
                            sampleBlock[blockPos * 23],
                            sampleBlock[(blockPos * 23) + i],
                            sampleBlock[(blockPos * 23) + i + 1]);
                    }
                    catch (InvalidOperationException)
                    {
                        this.BufferOverflowErrorHandling();
                    }
                    theAmount++;
                }
            }
        }

        /// <summary>
        /// Issues a CorruptSamplBlockEvent indicating an internal data computation error.
        /// </summary>
        private void CreateInternalError()
        {
            int errorCode = 0;
            this.OnCorruptSampleBlock(errorCode);
        }

        /// <summary>
        /// Issues that out of synchronisation of command number has been noticed
        /// and passes this via errorCode to OnCorruptSampleBlock.
        /// </summary>
        /// <param name="signal">the current sample index</param>
        /// <param name="commandNumber">the last block</param>
        private void CreateError(int signal, int commandNumber)
        {
            // Out-of-sequence blocks whose command number is 0xffff raise no event, and the
            // collector keeps running.
            if (commandNumber != 0xffff)
            {
                Trace.WriteLine("Bode100Engine.DataCollectorThreadProcedure: ERROR 'Create Error(" + signal + ")'");
                int errorCode = 0;
                // OnCorruptSampleBlock uses bits 4 to 7 of the code. 128 alone sets only
                // ScrambledBlock. Signal 0x30 gives 176, whose upper bits 0xB set ScrambledBlock,
                // SlaveFifoOverflow and DataOverflow.
                if (signal > 15)
                    errorCode = 128 + signal;
                else
                    errorCode = 128;
                this.OnCorruptSampleBlock(errorCode);
            }
        }

        /// <summary>
        /// Created a call to OnCorruptSampleBlock in case of an overrun error.
        /// </summary>
        private void BufferOverflowErrorHandling()
        {
            OnCorruptSampleBlock(0);
        }


        /// <summary>
        /// If there is an event registered with this Event, the event is fired.
        /// </summary> 
        public void OnWriteBufferAvailable()
        {
            System.EventArgs args = new System.EventArgs();
            if (this.OnWriteBufferAvailableEvent != null)
                this.OnWriteBufferAvailableEvent(this, args);
        }

        /// <summary>
        /// Calls the event registered with this event OnSamplesReadyEvent.
        /// </summary>
        /// <param name="index">Number of samples available.</param>
        protected void OnSamplesReady(int index)
        {
            SamplesReadyEventArgs e = new SamplesReadyEventArgs(index);
            
            // fire event if event is available
            if (this.OnSamplesReadyEvent != null)
                this.OnSamplesReadyEvent(this, e);
            else // dispose sample otherwise to avoid memory leak!
                this.mSampleBuffer.Clear();
        }

        /// <summary>
        /// Fires the CorruptSampleBlock event with information on the data corruption encountered
        /// reported by the Bode Analyzer Firmware.
        /// </summary>
        /// <param name="errorCode">Fallback solution, if no information from error flags can be derieved.</param>
        public void OnCorruptSampleBlock(int errorCode)
        {
            // Only bits 4 to 7 of the code count: bit 7 is ScrambledBlock, bit 4 DataOverflow, bit
            // 5 SlaveFifoOverflow and bit 6 NotSynchronized. A code below 16, such as the 0 from
            // CreateInternalError or from a buffer overflow, reports Internal.
            int tmpVal = errorCode >> 4;

            // The same args object is reused for every event, so a handler that keeps it sees it
            // overwritten by the next one.
            this.mErrorArgs.ScrambledBlock = false;
            this.mErrorArgs.SlaveFifoOverflow = false;
            this.mErrorArgs.DataOverflow = false;
            this.mErrorArgs.NotSynchronized = false;
            if ((tmpVal & 8) == 8)
            {
                this.mErrorArgs.ScrambledBlock = true;
                Trace.WriteLine("Bode100Engine.OnCorruptSampleBlock: ERROR 'I run into a ScrambledBlock'");
            }
            if ((tmpVal & 1) == 1)
            {
                this.mErrorArgs.DataOverflow = true;
                Trace.WriteLine("Bode100Engine.OnCorruptSampleBlock: ERROR 'I run into a DataOverflow'");
            }
            if ((tmpVal & 2) == 2)
            {
                Trace.WriteLine("Bode100Engine.OnCorruptSampleBlock: ERROR 'I run into a SlaveFifoOverflow'");
                this.mErrorArgs.SlaveFifoOverflow = true;
            }
            if ((tmpVal & 4) == 4)
            {
                this.mErrorArgs.NotSynchronized = true;
                Trace.WriteLine("Bode100Engine.OnCorruptSampleBlock: ERROR 'I run into a NotSynchronized state'");
            }
            if (tmpVal == 0)
            {
                this.mErrorArgs.Internal = true;
                Trace.WriteLine("Bode100Engine.OnCorruptSampleBlock: ERROR 'I run into an Internal Error'");
            }

            // Once the abort flag is set, later corruptions raise no event, so only the first one
            // in a run is reported.
            if (this.OnCorruptSampleBufferEvent != null && !this.EndDataCollectorLoop)
            {
                this.OnCorruptSampleBufferEvent(this, this.mErrorArgs);
            }

            // Any corrupt block ends the data collector thread after its current pass. This goes
            // through the abort mutex, which must still be open, so it must not run after
            // AbortDataCollector.
            this.EndDataCollectorLoop = true;
        }
    }
}
