using System;
using System.Linq;

using Velteto.BodeAnalyzer.BodeCommon.FIFO;

namespace Velteto.BodeAnalyzer.Engine
{
    /// <summary>
    /// The interface is IDisposable, so callers should dispose each instance to release the device.
    /// </summary>
    public interface IBode100 : IDisposable
    {
        event EventHandler<SamplesReadyEventArgs> OnSamplesReadyHandler;
        event EventHandler<CorruptSampleBlockEventArgs> OnCorruptSampleBlockHandler;
        event EventHandler OnWriteBufferAvailableHandler;

        /// <summary>
        /// //Set Measurement Configuration
        /// </summary>
        bool SendMeasureCommand(DeviceConfiguration deviceConfiguration);
        /// <summary>
        /// Returns false on failure; theData, as an out parameter, is always assigned even then.
        /// </summary>
        bool ReadEEPROMData(out byte[] theData);
        bool WriteEEPROMData(byte[] theData);

        void CommandReset();

        /// <summary>
        /// // Clears all queued audio samples.
        /// </summary>
        void DataReset();

        /// <summary>
        ///  Device Reset. (Only use when communication is completely lost)
        /// </summary>
        void Reset();

        bool IsOnline { get; }

        /// <summary>
        /// GetNextSample reads the next Taldezo sample from the currently active queue.
        /// </summary>
        Sample GetNextSample { get; }

        /// <summary>
        /// Buffered log commands for offline use, typed by Bode100Engine's nested LogCommand.
        /// </summary>
        FifoBuffer<Bode100Engine.LogCommand> OfflineBuffer { get; }

        void ClearSampleBuffer();
    }
}
