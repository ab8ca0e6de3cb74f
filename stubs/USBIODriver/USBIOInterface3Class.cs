// Stand-in for the vendor's USB driver COM server (coclass USBIOInterface3Class, which Mono
// cannot create) with one simulated Bode 100 (SimulatedBode100.cs) behind it. Each instance is
// one driver handle; all handles of the process share the one simulated device. Only the
// members the program calls do work; the others throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Velteto.USBIODriver
{
    public class USBIOInterface3Class : USBIOInterface3
    {
        private readonly SimulatedBode100 mDevice = SimulatedBode100.Device;

        // Handle state; guarded by the device lock.
        internal bool IsOpen;
        internal bool Gone;
        internal byte Endpoint;
        internal bool Reading;
        internal int NumberOfReadBuffers;
        internal bool Writing;
        internal bool WriteStatusOn;
        internal readonly Queue<byte[]> FilledBuffers = new Queue<byte[]>();
        private readonly Queue<int> mWriteStatusIds = new Queue<int>();

        public event _IUSBIOInterfaceEvents3_ReadCompleteEventHandler ReadComplete;
        public event _IUSBIOInterfaceEvents3_WriteCompleteEventHandler WriteComplete;
        public event _IUSBIOInterfaceEvents3_WriteStatusAvailableEventHandler WriteStatusAvailable;
        public event _IUSBIOInterfaceEvents3_PnPAddNotificationEventHandler PnPAddNotification;
        public event _IUSBIOInterfaceEvents3_PnPRemoveNotificationEventHandler PnPRemoveNotification;

        /// <summary>Unbinds the handle: no endpoint, no transfer, no data waiting.</summary>
        internal void ClearPipe()
        {
            Endpoint = 0;
            Reading = false;
            Writing = false;
            FilledBuffers.Clear();
        }

        #region Called members

        public virtual void EnumerateDevices(string GUIDDriverInterface, out int NumberOfDevices)
        {
            NumberOfDevices = mDevice.Enumerate(GUIDDriverInterface);
        }

        public virtual void OpenDevice(int DeviceNumber, out int Status)
        {
            Status = mDevice.Open(this, DeviceNumber);
        }

        public virtual void CloseDevice()
        {
            mDevice.Close(this);
        }

        public virtual void GetDeviceDescriptor(ref byte[] DeviceDescriptor, ref int DescSize, out int Status)
        {
            lock (mDevice.Lock)
            {
                Status = HandleStatus();
                if (Status == 0)
                {
                    byte[] desc = mDevice.GetDeviceDescriptor();
                    if (DeviceDescriptor == null || DeviceDescriptor.Length < desc.Length)
                        DeviceDescriptor = new byte[desc.Length];
                    desc.CopyTo(DeviceDescriptor, 0);
                    DescSize = desc.Length;
                }
            }
        }

        /// <summary>
        /// Here AddInterface, SetConfiguration and UnconfigureDevice change nothing and ignore
        /// their arguments, only reporting the handle state; the driver's calls act on the device's
        /// configuration.
        /// </summary>
        public virtual void AddInterface(int InterfaceIndex, int AlternateSettingIndex, int MaximumTransferSize, out int Status)
        {
            lock (mDevice.Lock) { Status = HandleStatus(); }
        }

        public virtual void SetConfiguration(int ConfigurationIndex, out int Status)
        {
            lock (mDevice.Lock) { Status = HandleStatus(); }
        }

        public virtual void UnconfigureDevice(out int Status)
        {
            lock (mDevice.Lock) { Status = HandleStatus(); }
        }

        public virtual void Bind(byte EndpointAddress, out int Status)
        {
            lock (mDevice.Lock)
            {
                Status = HandleStatus();
                if (Status == 0)
                {
                    if (Endpoint != 0)
                        Status = (int)USBIOCOM_ERR_CODES.USBIO_ERR_ALREADY_BOUND;
                    else
                        Endpoint = EndpointAddress;
                }
            }
        }

        public virtual void Unbind(out int Status)
        {
            lock (mDevice.Lock)
            {
                Status = IsOpen ? 0 : (int)USBIOCOM_ERR_CODES.USBIO_ERR_DEVICE_NOT_OPEN;
                ClearPipe();
            }
        }

        public virtual void ResetPipe(out int Status)
        {
            lock (mDevice.Lock)
            {
                Status = PipeStatus();
                FilledBuffers.Clear();
            }
        }

        public virtual void StartReading(int SizeOfBuffer_IsoFramesInBuffer, int NumberOfBuffers, int MaxErrorCount, out int Status)
        {
            lock (mDevice.Lock)
            {
                Status = PipeStatus();
                if (Status == 0)
                {
                    // Buffer size and MaxErrorCount are ignored; NumberOfBuffers only caps how
                    // many filled buffers Deliver keeps waiting.
                    NumberOfReadBuffers = NumberOfBuffers;
                    Reading = true;
                    mDevice.OnStartReading(this);
                }
            }
        }

        public virtual void ReadData(ref byte[] Buffer, out int ByteCount, out int Status)
        {
            ByteCount = 0;
            lock (mDevice.Lock)
            {
                Status = PipeStatus();
                if (Status != 0)
                    return;
                if (!Reading)
                {
                    Status = (int)USBIOCOM_ERR_CODES.USBIO_ERR_READ_NOT_STARTED;
                    return;
                }
                if (FilledBuffers.Count == 0)
                {
                    Status = (int)USBIOCOM_ERR_CODES.USBIO_ERR_NO_DATA;
                    return;
                }
                byte[] data = FilledBuffers.Dequeue();
                if (Buffer == null || Buffer.Length < data.Length)
                    Buffer = new byte[data.Length];
                data.CopyTo(Buffer, 0);
                ByteCount = data.Length;
            }
        }

        public virtual void StopReading()
        {
            lock (mDevice.Lock)
            {
                Reading = false;
                FilledBuffers.Clear();
            }
        }

        public virtual void StartWriting(int SizeOfBuffer_IsoFramesInBuffer, int NumberOfBuffers, int MaxErrorCount, int WriteStatus, out int Status)
        {
            lock (mDevice.Lock)
            {
                Status = PipeStatus();
                if (Status == 0)
                {
                    Writing = true;
                    WriteStatusOn = WriteStatus != 0;
                    mWriteStatusIds.Clear();
                }
            }
        }

        public virtual void WriteData(ref byte[] Buffer, int UserId, out int Status)
        {
            lock (mDevice.Lock)
            {
                Status = PipeStatus();
                if (Status != 0)
                    return;
                if (!Writing)
                {
                    Status = (int)USBIOCOM_ERR_CODES.USBIO_ERR_WRITE_NOT_STARTED;
                    return;
                }
                byte[] data = (byte[])Buffer.Clone();
                mDevice.Write(Endpoint, data);
                if (WriteStatusOn)
                    mWriteStatusIds.Enqueue(UserId);
            }
            // The driver reports finished writes from its own thread.
            bool statusOn = WriteStatusOn;
            ThreadPool.QueueUserWorkItem(delegate
            {
                Raise(WriteComplete);
                if (statusOn)
                    Raise(WriteStatusAvailable);
            });
        }

        public virtual void GetWriteStatus(out int UserId, out int Status)
        {
            lock (mDevice.Lock)
            {
                Status = PipeStatus();
                UserId = 0;
                if (Status == 0)
                {
                    if (mWriteStatusIds.Count > 0)
                        UserId = mWriteStatusIds.Dequeue();
                    else
                        Status = (int)USBIOCOM_ERR_CODES.USBIO_ERR_NO_DATA;
                }
            }
        }

        public virtual void StopWriting()
        {
            lock (mDevice.Lock)
            {
                Writing = false;
            }
        }

        public virtual void ClassOrVendorOutRequest(ref byte[] Buffer, int Flags, int Type, int Recipient, int RequestTypeReservedBits, int Request, int Value, int Index, out int Status)
        {
            lock (mDevice.Lock)
            {
                Status = HandleStatus();
                if (Status == 0)
                {
                    // Only vendor requests pass; a class request, which the driver also sends
                    // through this call, gets USBIO_ERR_INVALID_TYPE here, and Flags, Recipient
                    // and Index are ignored.
                    if (Type != (int)USBIOCOM_REQUEST_TYPE.USBIOCOM_RequestTypeVendor)
                        Status = (int)USBIOCOM_ERR_CODES.USBIO_ERR_INVALID_TYPE;
                    else
                        Status = mDevice.VendorOutRequest(Request, Value, Buffer ?? new byte[0]);
                }
            }
        }

        public virtual void EnablePnPNotification(string Guid, out int Status)
        {
            // The Guid is ignored, no handle state is checked and Status is always 0.
            mDevice.SetPnPNotification(this);
            Status = 0;
        }

        #endregion

        #region Called by the simulated device

        /// <summary>Hands a filled read buffer to this handle and raises ReadComplete.</summary>
        internal void Deliver(byte[] buffer)
        {
            lock (mDevice.Lock)
            {
                if (!Reading)
                    return;
                // The driver holds at most NumberOfBuffers filled buffers; the oldest is lost.
                while (FilledBuffers.Count >= Math.Max(1, NumberOfReadBuffers))
                    FilledBuffers.Dequeue();
                FilledBuffers.Enqueue(buffer);
            }
            Raise(ReadComplete);
        }

        internal void RaisePnP(bool added)
        {
            if (added)
                Raise(PnPAddNotification);
            else
                Raise(PnPRemoveNotification);
        }

        private void Raise(Delegate handler)
        {
            if (handler == null)
                return;
            try
            {
                handler.DynamicInvoke(new object[] { this });
            }
            catch (Exception e)
            {
                // A COM server does not pass a sink's exception back to anyone either.
                Trace.WriteLine("USBIOInterface3Class: event handler failed: " + (e.InnerException ?? e));
            }
        }

        private int HandleStatus()
        {
            if (!IsOpen)
                return (int)USBIOCOM_ERR_CODES.USBIO_ERR_DEVICE_NOT_OPEN;
            if (Gone)
                return (int)USBIOCOM_ERR_CODES.USBIO_ERR_DEVICE_GONE;
            return 0;
        }

        private int PipeStatus()
        {
            int status = HandleStatus();
            if (status == 0 && Endpoint == 0)
                status = (int)USBIOCOM_ERR_CODES.USBIO_ERR_NOT_BOUND;
            return status;
        }

        #endregion

        #region Members the program does not call

        public virtual void DeleteInterfaces() { throw new NotSupportedException(); }
        public virtual void DisablePnPNotification(string Guid, out int Status) { throw new NotSupportedException(); }
        public virtual string ErrorText(int Status) { throw new NotSupportedException(); }
        public virtual void GetDriverInfo(out int APIVersion, out int DriverVersion, out int DriverBuildNumber, out int Flags, out int Status) { throw new NotSupportedException(); }
        public virtual void GetDescriptor(ref byte[] Descriptor, ref int DescSize, int Recipient, int DescriptorType, int DescriptorIndex, int LanguageId, out int Status) { throw new NotSupportedException(); }
        public virtual void GetConfigurationDescriptor(ref byte[] ConfigDescriptor, ref int DescSize, byte Index, out int Status) { throw new NotSupportedException(); }
        public virtual void GetStringDescriptor(ref byte[] StringDescriptor, ref int DescSize, byte Index, int LanguageId, out int Status) { throw new NotSupportedException(); }
        public virtual void SetDescriptor(ref byte[] Descriptor, int Recipient, int DescriptorType, int DescriptorIndex, int LanguageId, out int Status) { throw new NotSupportedException(); }
        public virtual void GetConfiguration(out byte ConfigurationValue, out int Status) { throw new NotSupportedException(); }
        public virtual void SetInterface(int InterfaceIndex, int AlternateSettingIndex, int MaximumTransferSize, out int Status) { throw new NotSupportedException(); }
        public virtual void GetInterface(out byte AlternateSetting, int InterfaceIndex, out int Status) { throw new NotSupportedException(); }
        public virtual void ClassOrVendorInRequest(ref byte[] Buffer, ref int ByteCount, int Flags, int Type, int Recipient, int RequestTypeReservedBits, int Request, int Value, int Index, out int Status) { throw new NotSupportedException(); }
        public virtual void SetFeature(int Recipient, int FeatureSelector, int Index, out int Status) { throw new NotSupportedException(); }
        public virtual void ClearFeature(int Recipient, int FeatureSelector, int Index, out int Status) { throw new NotSupportedException(); }
        public virtual void GetDevicePowerState(out int DevicePowerState, out int Status) { throw new NotSupportedException(); }
        public virtual void SetDevicePowerState(int DevicePowerState, out int Status) { throw new NotSupportedException(); }
        public virtual void ResetDevice(out int Status) { throw new NotSupportedException(); }
        public virtual void CyclePort(out int Status) { throw new NotSupportedException(); }
        public virtual void GetStatus(out int StatusValue, int Recipient, int Index, out int Status) { throw new NotSupportedException(); }
        public virtual void GetCurrentFrameNumber(out int FrameNumber, out int Status) { throw new NotSupportedException(); }
        public virtual void ReadIsoData(ref byte[] Buffer, out int ByteCount, ref int[] SubBufferLength_ErrorCode, out int Status) { throw new NotSupportedException(); }
        public virtual void WriteIsoData(ref byte[] Buffer, ref int[] SubBufferLength, int UserId, out int Status) { throw new NotSupportedException(); }
        public virtual void GetIsoWriteStatus(out int UserId, ref int[] StatusArray, out int FrameCount, out int Status) { throw new NotSupportedException(); }
        public virtual void AbortPipe(out int Status) { throw new NotSupportedException(); }
        public virtual void GetBandwidthInfo(out int TotalBandwidth, out int ConsumedBandwidth, out int Status) { throw new NotSupportedException(); }
        public virtual void SetupPipeStatistics(int AveragingInterval, out int Status) { throw new NotSupportedException(); }
        public virtual void QueryPipeStatistics(out int ActualAveragingInterval, out int AverageRate, out int BytesTransferred_L, out int BytesTransferred_H, out int RequestsSucceeded, out int RequestsFailed, int Flags, out int Status) { throw new NotSupportedException(); }
        public virtual void AcquireDevice(out int Status) { throw new NotSupportedException(); }
        public virtual void ReleaseDevice(out int Status) { throw new NotSupportedException(); }

        #endregion
    }
}
