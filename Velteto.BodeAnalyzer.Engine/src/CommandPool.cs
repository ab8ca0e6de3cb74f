/*
 * Batches fixed-size device commands and writes them to a USB OUT pipe, either from a background
 * worker or on the calling thread during a flush. EnqueueCommand counts queued commands and opens
 * mCommandsReadySignal once 32 are counted; the worker started by Start then joins up to 32
 * commands into one buffer and retries the write until it succeeds. SendImmediate pauses the
 * worker through mFlush and mReadyToFlush, writes the whole queue itself through FlushCommands,
 * then reopens mWriteRunSignal. mCommandCount is guarded by mCommandQueueMutex and the queue by
 * lock, and Stop discards whatever is still queued.
 */
using System;

using System.Collections.Generic;


using System.Threading;

using Velteto.USBIODriver;

using System.Diagnostics;



namespace Velteto.BodeAnalyzer.Engine

{
	public partial class CommandPool : IDisposable

	{

		/// <summary>
		/// Commands per USB write; a full block is 32 × COMMAND_LENGTH = 1024 bytes, which is the
		/// buffer size passed to StartWriting.
		/// </summary>
		private const int COMMAND_BLOCK_SIZE = 32;
		private const int COMMAND_LENGTH = 32;
		/// <summary>
		/// Initial queue capacity; EnqueueCommand also reports a full buffer once 4 × 32 = 128
		/// commands are counted.
		/// </summary>
		private const int bodeNumberOfBuffers = 32;
		/// <summary>
		/// For this write status WriteCommandData only closes mWriteBufferAvailable and returns
		/// false, without calling ErrorHandling, so the caller waits and then retries.
		/// </summary>
		private const int UsbTimeoutStatus = -536829943;

		/// <summary>
		/// Manual-reset; open while at least one full block is counted, and the worker waits on it
		/// after mWriteRunSignal.
		/// </summary>
		ManualResetEvent mCommandsReadySignal;
		/// <summary>
		/// Manual-reset gate for the worker: Start opens it, Stop and the flush handshake close it,
		/// and SendImmediate reopens it.
		/// </summary>
		ManualResetEvent mWriteRunSignal;

		/// <summary>
		/// Closed after a timed-out write; the retry loops wait on it until OnWriteComplete or
		/// Start opens it again.
		/// </summary>
		ManualResetEvent mWriteBufferAvailable;
		AutoResetEvent mReadyToFlush;
		bool mFlush;
		/// <summary>
		/// Commands counted by EnqueueCommand and not yet written; it is changed only under
		/// mCommandQueueMutex.
		/// </summary>
		int mCommandCount;
		Queue<byte[]> mCommandQueue;
		USBIOInterface3 mCommandPipe;
		Mutex mCommandQueueMutex;
		int mUsbStatus;
		Bode100Engine mBodeEngine;
		int mDevID;
		/// <summary>
		/// Set when EnqueueCommand refused further buffering; the worker clears it after calling
		/// OnWriteBufferAvailable.
		/// </summary>
		bool mInformAboutFreeBuffer;
		Thread mCommandPoolThread;
		bool mEndCommandWorkerLoop;
		Mutex mEndCommandWorkerMutex;


		public CommandPool(int devId, Bode100Engine theEngine)
		{
			mDevID = devId;
			mBodeEngine = theEngine;


			mWriteRunSignal = new ManualResetEvent(false);// initialState: false = thread waits
			mCommandQueue = new Queue<byte[]>(bodeNumberOfBuffers);
			mCommandsReadySignal = new ManualResetEvent(false);// initialState: false = thread waits
			mWriteBufferAvailable = new ManualResetEvent(true); // initialState: true = thread can go ahead immediately
			mReadyToFlush = new AutoResetEvent(false);
			UsbInit();
			this.mCommandQueueMutex = new Mutex();

		}

		public void UsbClose()
		{
			mCommandPipe.CloseDevice();
		}




		/// <summary>
		/// Reopens mWriteBufferAvailable, releasing a retry loop in FlushCommands or the worker
		/// that waits after a timed-out write.
		/// </summary>
		private void OnWriteComplete(Object obj)
		{
			mWriteBufferAvailable.Set();

		}


		/// <summary>
		/// The command is always queued; false only means 128 or more are counted, and it marks
		/// that the engine must be told once the worker brings the count below 64. The 32nd command
		/// opens mCommandsReadySignal, and the 128th is queued but returns false.
		/// </summary>
		public bool EnqueueCommand(byte[] config)
		{
			this.mCommandQueueMutex.WaitOne();
			lock (this.mCommandQueue)
			{
				this.mCommandQueue.Enqueue(config);
			}
			this.mCommandCount++;

			if (mCommandCount >= COMMAND_BLOCK_SIZE)
			{
				this.mCommandsReadySignal.Set(); //=> Signal that the Command Thread can start packaging commands
			}

			// Now check if buffering is getting ugly:
			if (this.mCommandCount >= 4 * bodeNumberOfBuffers)
			{

				this.mInformAboutFreeBuffer = true;
				this.mCommandQueueMutex.ReleaseMutex();
				return false;
			}
			this.mCommandQueueMutex.ReleaseMutex();
			return true;
		}


		/// <summary>
		/// Sets mFlush before anything else, so a worker that finishes its current block closes its
		/// gates and signals mReadyToFlush. The whole queue, including theData, is then written
		/// here by FlushCommands. Afterwards the worker resumes but stays parked on
		/// mCommandsReadySignal until EnqueueCommand counts another full block.
		/// </summary>
		public void SendImmediate(byte[] theData)
		{
			this.mFlush = true;

			this.mCommandQueueMutex.WaitOne();
			// It only waits when a full block is counted, since then the worker may be writing and
			// will answer the flush flag. Without a worker thread (offline) nothing would answer.
			if (mCommandCount >= COMMAND_BLOCK_SIZE && mCommandPoolThread != null)
			{
				this.mCommandQueueMutex.ReleaseMutex();
				this.mReadyToFlush.WaitOne();
			}
			else
			{
				this.mCommandQueueMutex.ReleaseMutex();
			}

			// ### Now we can put the command to the output queue
			lock (this.mCommandQueue)
			{
				this.mCommandQueue.Enqueue(theData);
			}

			// theData is not added to mCommandCount; FlushCommands sets the count to zero after
			// writing.
			FlushCommands();
			this.mFlush = false;
			mWriteRunSignal.Set();
		}

		/// <summary>
		/// Stop flag for the worker, read and written under mEndCommandWorkerMutex, which exists
		/// only after Start has run online.
		/// </summary>
		bool EndCommandWorkerLoop
		{
			get
			{
				bool b = false;
				this.mEndCommandWorkerMutex.WaitOne();
				b = this.mEndCommandWorkerLoop;
				this.mEndCommandWorkerMutex.ReleaseMutex();
				return b;
			}
			set
			{
				this.mEndCommandWorkerMutex.WaitOne();
				this.mEndCommandWorkerLoop = value;
				this.mEndCommandWorkerMutex.ReleaseMutex();
			}

		}


		/// <summary>
		/// When online, the worker is created before the pipe is reset and started, but it cannot
		/// write yet because it blocks on mWriteRunSignal until the end of this method. When
		/// offline no thread is created and the signals are still opened.
		/// </summary>
		public void Start()
		{
			if (mBodeEngine.IsOnline)
			{
				this.mEndCommandWorkerLoop = false;
				this.mEndCommandWorkerMutex = new System.Threading.Mutex();

				this.mCommandPoolThread = new System.Threading.Thread(this.CommandThreadProcedure);
				this.mCommandPoolThread.Name = "Command Collector Thread";
				this.mCommandPoolThread.IsBackground = true;
				this.mCommandPoolThread.Start();

				mCommandPipe.ResetPipe(out mUsbStatus);
				mBodeEngine.ErrorHandling(mUsbStatus);
				mCommandPipe.StartWriting(COMMAND_BLOCK_SIZE * COMMAND_LENGTH, CommonDefs.NumberOfWriteBuffers, CommonDefs.MaxWriteErrorCount, CommonDefs.WriteStatus, out mUsbStatus);
				mBodeEngine.ErrorHandling(mUsbStatus);
			}
			mWriteRunSignal.Set();
			mWriteBufferAvailable.Set();
		}


		/// <summary>
		/// Stops the worker before the pipe, then discards all queued commands and resets the count
		/// and the signals, so a later Start begins empty.
		/// </summary>
		public void Stop()
		{
			if (mCommandPoolThread != null)
			{
				KillThread();
				mCommandPoolThread = null;
			}

			mWriteRunSignal.Reset();
			if (mBodeEngine.IsOnline)
			{
				mCommandPipe.StopWriting();
			}
			mCommandCount = 0;

			lock (this.mCommandQueue)
			{
				mCommandQueue.Clear();
			}
			mCommandsReadySignal.Reset();
			mWriteBufferAvailable.Reset();
		}


		/// <summary>
		/// Sets the end flag and then opens both gates the worker may be blocked on, so it wakes,
		/// sees the flag and leaves; Join waits for that.
		/// </summary>
		private void KillThread()
		{
			if (!mCommandPoolThread.IsAlive)
			{
				return;
			}

			this.EndCommandWorkerLoop = true;

			mWriteRunSignal.Set();
			mCommandsReadySignal.Set(); // We set this such that the thread may also go through this point

			mCommandPoolThread.Join(); // Wait for the thread to finish

			if (this.mEndCommandWorkerMutex != null)
			{
				this.mEndCommandWorkerMutex.Close();
			}


		}

		private bool WriteCommandData(ref byte[] commands)
		{
			return WriteCommandData(ref commands, false);

		}
		/// <summary>
		/// Returns true on success, or when offline, where the data is dropped. Returns false after
		/// a timeout, having closed mWriteBufferAvailable so the caller's retry waits. Any other
		/// status goes to ErrorHandling first and also returns false.
		/// </summary>
		private bool WriteCommandData(ref byte[] commands, bool debugIfFalse)
		{
			if (mBodeEngine.IsOnline)
			{
				if (debugIfFalse)
				{
					BitConverter.ToString(commands);
				}


				mCommandPipe.WriteData(ref commands, 1, out mUsbStatus);
				if (mUsbStatus == 0)
				{
					return true;
				}
				else if (mUsbStatus == UsbTimeoutStatus)
				{
					mWriteBufferAvailable.Reset();
					return false;
				}
				else
				{
					mBodeEngine.ErrorHandling(mUsbStatus);
					return false;
				}
			}
			else
			{
				return true;
			}
		}


		/// <summary>
		/// Holds mCommandQueueMutex throughout, so EnqueueCommand blocks until the queue is
		/// drained. It makes Count / 32 + 1 passes of up to 32 commands each: with 70 queued that
		/// is 32, 32 and 6. Each pass is retried until it is written.
		/// </summary>
		private void FlushCommands()
		{
			byte[] commands;
			byte[] concatCommands;
			int iCount;
			int queueSize;
			int iStatus = 0;
			// Packet types compared with the first two bytes of each command; a match sets
			// debugIfFalse for that block.
			ushort sweepStart = 210;
			ushort sweepEnd   = 230;
			ushort sweepPause = 224;
			ushort sweepResume = 207;

			bool debugIfFalse = false;

			this.mCommandQueueMutex.WaitOne();

			lock (this.mCommandQueue)
			{
				queueSize = this.mCommandQueue.Count / COMMAND_BLOCK_SIZE;
			}

			for (iCount = 0; iCount <= queueSize; iCount++)
			{
				int iSubCount;
				lock (this.mCommandQueue)
				{
					if (mCommandQueue.Count < COMMAND_BLOCK_SIZE)
					{
						iSubCount = mCommandQueue.Count;
					}
					else
					{
						iSubCount = COMMAND_BLOCK_SIZE;
					}
				}
				concatCommands = new byte[COMMAND_LENGTH * iSubCount];
				for (int i = 0; i < iSubCount; i++)
				{
					lock (this.mCommandQueue)
					{
						commands = this.mCommandQueue.Dequeue();


						// Little-endian 16-bit type: byte 1 is high and byte 0 is low, so 0xD2,
						// 0x00 gives 210.
						ushort packetType = (ushort)commands[1];
						packetType <<= 8;
						packetType |= commands[0];
						iStatus++;
						if (packetType == sweepStart || packetType == sweepEnd || packetType == sweepPause || packetType == sweepResume)
						{
							debugIfFalse = true;
						}
					}
					commands.CopyTo(concatCommands, i * COMMAND_LENGTH);
				}
				// A failed block is resent unchanged; after a timeout the loop first waits for
				// mWriteBufferAvailable, then sleeps 5 ms.
				while (!WriteCommandData(ref concatCommands, debugIfFalse))
				{

					this.mWriteBufferAvailable.WaitOne();
					iStatus++;
					System.Threading.Thread.Sleep(5);
				}
				debugIfFalse = false;
			}
			this.mCommandCount = 0;

			this.mCommandQueueMutex.ReleaseMutex();
		}


		/// <summary>
		/// Always takes exactly 32 commands and subtracts a fixed 32 from the count; Start runs
		/// CommandThreadProcedure instead.
		/// </summary>
		public void OldCommandThreadProcedureOld()
		{

			while (!this.EndCommandWorkerLoop)
			{
				mWriteRunSignal.WaitOne();
				mCommandsReadySignal.WaitOne();

				// supress enqueue command
				// wait until writecommanddata


				if (!this.EndCommandWorkerLoop)
				{
					byte[] commands = null;
                    byte[] commandsConcat = new byte[COMMAND_BLOCK_SIZE * COMMAND_LENGTH];
                    bool debugIfFalse = false;

                    for (int i = 0; i < COMMAND_BLOCK_SIZE; i++)
                    {
                        lock (this.mCommandQueue)
                        {
                            if (this.mCommandQueue.Count <= 0)
                            {
                                System.Diagnostics.Trace.WriteLine("CommandThreadProcedure: Cannot dequeue mCommandQueue. The current EndCommandWorkerLoop state is " + this.EndCommandWorkerLoop);
                            }
                            if (!this.EndCommandWorkerLoop)
                            {
                                commands = this.mCommandQueue.Dequeue();
                            }
                            else
                            {
                                commands = null;

                                break;
                            }
                        }

                        commands.CopyTo(commandsConcat, i * COMMAND_LENGTH);
                    }

                    if (!this.EndCommandWorkerLoop)
                    {
                        while (!WriteCommandData(ref commandsConcat, debugIfFalse))
                        {
                            if (this.EndCommandWorkerLoop)
                            {
                                break;
                            }
                            this.mWriteBufferAvailable.WaitOne();
                            System.Threading.Thread.Sleep(5);
                        }
                    }
                    else
                    {
                        return;
                    }

                    debugIfFalse = false;

                    this.mCommandQueueMutex.WaitOne();

                    this.mCommandCount -= COMMAND_BLOCK_SIZE;
                    this.mCommandsReadySignal.Reset();

                    if (this.mCommandCount >= COMMAND_BLOCK_SIZE)
                    {
                        this.mCommandsReadySignal.Set();
                    }

                    if (this.mCommandCount < COMMAND_BLOCK_SIZE * 2 && this.mInformAboutFreeBuffer)
                    {
                        mBodeEngine.OnWriteBufferAvailable();
                        this.mInformAboutFreeBuffer = false;
                    }


                    this.mCommandQueueMutex.ReleaseMutex();

                    if (this.mFlush)
                    {
                        mWriteRunSignal.Reset();
                        this.mCommandsReadySignal.Reset();
                        mReadyToFlush.Set();
                    }
                }
            }
        }


        /// <summary>
        /// Worker loop: it waits on both gates, takes up to 32 commands under the queue lock, and
        /// writes them as one buffer with retries. It then updates the count and the signals under
        /// mCommandQueueMutex. The end flag stops it at each of these points.
        /// </summary>
        public void CommandThreadProcedure()
        {

            int packetCount = COMMAND_BLOCK_SIZE;
            byte[] commands;
            byte[] commandsConcat = new byte[COMMAND_BLOCK_SIZE * COMMAND_LENGTH];
            bool debugIfFalse = false;


            while (!this.EndCommandWorkerLoop)
            {
                mWriteRunSignal.WaitOne();
                mCommandsReadySignal.WaitOne();

                // supress enqueue command
                // wait until writecommanddata


                if (!this.EndCommandWorkerLoop)
                {

                    lock (this.mCommandQueue)
                    {
                        // Fewer than 32 are taken only when the queue holds fewer; the buffer is
                        // reallocated only when that size changes.
                        packetCount = (mCommandQueue.Count >= COMMAND_BLOCK_SIZE) ? COMMAND_BLOCK_SIZE : mCommandQueue.Count;

                        if (commandsConcat.Length != packetCount * COMMAND_LENGTH)
                        {
                           commandsConcat = new byte[packetCount * COMMAND_LENGTH];
                        }

                        for (int i = 0; i < packetCount; i++)
                        {
                            if (!this.EndCommandWorkerLoop)
                            {
                                // The count reported a ready block but the queue ran short, so the
                                // engine is told through OnCorruptSampleBlock(0) and filling
                                // stops.
                                if (mCommandQueue.Count > 0)
                                    commands = this.mCommandQueue.Dequeue();
                                else
                                {
                                    commands = null;
                                    Trace.WriteLine("CommandThreadProcedure: Cannot dequeue mCommandQueue. Restarting the Engine");
                                    mBodeEngine.OnCorruptSampleBlock(0);
                                    break;
                                }
                            }
                            else
                            {
                                commands = null;
                                break;
                            }

                            commands.CopyTo(commandsConcat, i * COMMAND_LENGTH);
                        }
                    }


                    if (!this.EndCommandWorkerLoop)
                    {
                        while (!WriteCommandData(ref commandsConcat, debugIfFalse))
                        {
                            if (this.EndCommandWorkerLoop)
                            {
                                break;
                            }
                            this.mWriteBufferAvailable.WaitOne();
                            System.Threading.Thread.Sleep(5);
                        }
                    }
                    else
                    {
                        return;
                    }

                    debugIfFalse = false;

                    this.mCommandQueueMutex.WaitOne();

                    this.mCommandCount -= packetCount;
                    // Keeps the ready signal in step with the count. With 70 counted, one write
                    // leaves 38 and reopens it. A second write leaves 6, and the signal stays
                    // closed until EnqueueCommand reaches 32 again.
                    this.mCommandsReadySignal.Reset();

                    if (this.mCommandCount >= COMMAND_BLOCK_SIZE)
                    {
                        this.mCommandsReadySignal.Set();
                    }

                    // If EnqueueCommand refused at 128, writes bring the count to 96, then 64,
                    // then 32. Only at 32, the first value below 64, is the engine notified, and
                    // only once.
                    if (this.mCommandCount < COMMAND_BLOCK_SIZE * 2 && this.mInformAboutFreeBuffer)
                    {
                        mBodeEngine.OnWriteBufferAvailable();
                        this.mInformAboutFreeBuffer = false;
                    }


                    this.mCommandQueueMutex.ReleaseMutex();

                    // A pending flush closes both gates so the next pass parks at mWriteRunSignal,
                    // then releases SendImmediate.
                    if (this.mFlush)
                    {
                        mWriteRunSignal.Reset();
                        this.mCommandsReadySignal.Reset();
                        mReadyToFlush.Set();
                    }
                }
            }
        }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposing stops the worker and the writes, then unbinds and closes the device and closes
		/// the events; the finalizer path only drops the pipe reference.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// free managed resources
				this.Stop();

				this.mCommandPipe.Unbind(out mUsbStatus);
				this.mCommandPipe.UnconfigureDevice(out mUsbStatus);
				this.mCommandPipe.CloseDevice();

				this.mReadyToFlush.Close();

				this.mCommandsReadySignal.Close();
				this.mWriteRunSignal.Close();
				this.mWriteBufferAvailable.Close();
				this.mCommandQueue = null;
				this.mCommandQueueMutex.Close();
				mBodeEngine = null;
			}
			mCommandPipe = null;
		}

		~CommandPool()
		{
			Dispose(false);
		}
	}
}
