/*
 * Declares the managed side of a dual COM interface for a USB I/O driver object, along with enums
 * whose values the caller converts to the plain ints the interface takes. The methods cover
 * enumerating and opening devices, reading and writing descriptors, configuration and interface
 * selection, class or vendor control requests, power state, binding to an endpoint for buffered
 * reading and writing, PnP notifications and pipe statistics. The streaming calls take no device
 * or endpoint argument, so they act on state the COM object keeps from earlier calls such as
 * OpenDevice and Bind. Outcomes come back through an out int Status instead of exceptions, and
 * ErrorText converts that code into a message.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Velteto.USBIODriver
{
    /// <summary>
    /// Members get the implicit values 0 to 3 in declaration order, so D0 is 0 and D3 is 3. Cast
    /// them to int for the DevicePowerState arguments.
    /// </summary>
    public enum USBIOCOM_DEVICE_POWER_STATE
    {
        USBIOCOM_DevicePowerStateD0,
        USBIOCOM_DevicePowerStateD1,
        USBIOCOM_DevicePowerStateD2,
        USBIOCOM_DevicePowerStateD3
    };

    /// <summary>
    /// Each member is a single bit, so options combine with bitwise OR. For example, reset on close
    /// plus remote wakeup is 0x1 | 0x4 = 0x5. Without a [Flags] attribute, ToString on such a
    /// combination prints the number rather than the names.
    /// </summary>
    public enum USBIOCOM_DEVICE_OPTION_FLAGS
    {
        USBIOCOM_RESET_DEVICE_ON_CLOSE = 0x00000001,
        USBIOCOM_UNCONFIGURE_ON_CLOSE = 0x00000002,
        USBIOCOM_ENABLE_REMOTE_WAKEUP = 0x00000004
    };

    /// <summary>
    /// These are the standard USB descriptor type codes, with 0x21 for the HID class descriptor.
    /// Cast them to int for the DescriptorType argument of GetDescriptor and SetDescriptor.
    /// </summary>
    public enum USBIOCOM_DESCRIPTOR_TYPE
    {
        USB_DeviceDescriptorType = 0x01,
        USB_ConfigurationDescriptorType = 0x02,
        USB_StringDescriptorType = 0x03,
        USB_InterfaceDescriptorType = 0x04,
        USB_EndpointDescriptorType = 0x05,
        USB_HID_DescriptorType = 0x21
    };

    /// <summary>
    /// ComImport with this GUID maps the interface onto an existing COM interface. Because no
    /// InterfaceType attribute is given, the runtime treats it as dual and calls through the
    /// vtable. The declaration order of the methods must therefore match the COM definition, while
    /// the DispIds serve late-bound callers.
    /// </summary>
    [ComImport]
    [
    Guid("EECB1EC7-ECD2-4E36-8461-3DF75902A613"),
    TypeLibType((short)0x1040)  // FDual | FDispatchable
    ]
    public interface IUSBIOInterface3
    {
    // begin of enumeration and descriptor functions
      [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
      void EnumerateDevices(
        [In, MarshalAs(UnmanagedType.BStr)] string GUIDDriverInterface,
        out int NumberOfDevices);

      /// <summary>
      /// The result is reported in Status rather than thrown, so check it before using the device;
      /// ErrorText gives the message for a nonzero code.
      /// </summary>
      [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
      void OpenDevice(
        [In] int DeviceNumber,
        out int Status);

      /// <summary>
      /// No Status is returned, so a failed close is not reported to the caller.
      /// </summary>
      [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
      void CloseDevice();

      [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
      void GetDriverInfo(
        out int APIVersion,
        out int DriverVersion,
        out int DriverBuildNumber,
        out int Flags,
        out int Status);


      /// <summary>
      /// Both the array and DescSize are ref and marshaled in and out. The caller supplies a buffer
      /// and its size, then reads back the array, which may be replaced, and the size set by the
      /// callee.
      /// </summary>
      [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
      void GetDescriptor(
        [In, Out] ref byte[] Descriptor,
        [In, Out] ref int DescSize,
        [In] int Recipient,
        [In] int DescriptorType,
        [In] int DescriptorIndex,
        [In] int LanguageId,
        out int Status);

      [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
      void GetDeviceDescriptor(
        [In, Out] ref byte[] DeviceDescriptor,
        [In, Out] ref int DescSize,
        out int Status);

      /// <summary>
      /// Index is a byte, so only configuration indexes 0 to 255 can be requested.
      /// </summary>
      [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
      void GetConfigurationDescriptor(
        [In, Out] ref byte[] ConfigDescriptor,
        [In, Out] ref int DescSize,
        [In] byte Index,
        out int Status);

      [DispId(15), MethodImpl(MethodImplOptions.InternalCall)]
      void GetStringDescriptor(
        [In, Out] ref byte[] StringDescriptor,
        [In, Out] ref int DescSize,
        [In] byte Index,
        [In] int LanguageId,
        out int Status);

      /// <summary>
      /// No size parameter accompanies the array here, unlike the Get variants, so the array itself
      /// carries the length.
      /// </summary>
      [DispId(16), MethodImpl(MethodImplOptions.InternalCall)]
      void SetDescriptor(
        [In, Out] ref byte[] Descriptor,
        [In] int Recipient,
        [In] int DescriptorType,
        [In] int DescriptorIndex,
        [In] int LanguageId,
        out int Status);

    // end of enumeration and descriptor functions


    // begin of configuration and interface functions...

      [DispId(17), MethodImpl(MethodImplOptions.InternalCall)]
      void AddInterface(
        [In] int InterfaceIndex,
        [In] int AlternateSettingIndex,
        [In] int MaximumTransferSize,
        out int Status);

      /// <summary>
      /// No Status is returned, so failures of this call cannot be seen.
      /// </summary>
      [DispId(18), MethodImpl(MethodImplOptions.InternalCall)]
      void DeleteInterfaces();

      [DispId(19), MethodImpl(MethodImplOptions.InternalCall)]
      void SetConfiguration(
        [In] int ConfigurationIndex,
        out int Status);

      [DispId(20), MethodImpl(MethodImplOptions.InternalCall)]
      void GetConfiguration(
        out byte ConfigurationValue,
        out int Status);

      [DispId(21), MethodImpl(MethodImplOptions.InternalCall)]
      void UnconfigureDevice(
        out int Status);

      [DispId(22), MethodImpl(MethodImplOptions.InternalCall)]
      void SetInterface(
        [In] int InterfaceIndex,
        [In] int AlternateSettingIndex,
        [In] int MaximumTransferSize,
        out int Status);

      /// <summary>
      /// The output AlternateSetting comes before the input InterfaceIndex, unlike the other
      /// methods where outputs trail. Callers and the vtable both depend on this order.
      /// </summary>
      [DispId(23), MethodImpl(MethodImplOptions.InternalCall)]
      void GetInterface(
        out byte AlternateSetting,
        [In] int InterfaceIndex,
        out int Status);

    // end of configuration and interface functions...



      [DispId(24), MethodImpl(MethodImplOptions.InternalCall)]
      void ClassOrVendorInRequest(
        [In, Out] ref byte[] Buffer,
        [In, Out] ref int ByteCount,
        [In] int Flags,
        [In] int Type,
        [In] int Recipient,
        [In] int RequestTypeReservedBits,
        [In] int Request,
        [In] int Value,
        [In] int Index,
        out int Status);

      /// <summary>
      /// Unlike the In request, there is no ByteCount, so only the array's length describes the
      /// data.
      /// </summary>
      [DispId(25), MethodImpl(MethodImplOptions.InternalCall)]
      void ClassOrVendorOutRequest(
        [In, Out] ref byte[] Buffer,
        [In] int Flags,
        [In] int Type,
        [In] int Recipient,
        [In] int RequestTypeReservedBits,
        [In] int Request,
        [In] int Value,
        [In] int Index,
        out int Status);



      [DispId(26), MethodImpl(MethodImplOptions.InternalCall)]
      void SetFeature(
        [In] int Recipient,
        [In] int FeatureSelector,
        [In] int Index,
        out int Status);


      [DispId(27), MethodImpl(MethodImplOptions.InternalCall)]
      void ClearFeature(
        [In] int Recipient,
        [In] int FeatureSelector,
        [In] int Index,
        out int Status);


      /// <summary>
      /// The returned int corresponds to USBIOCOM_DEVICE_POWER_STATE values 0 to 3.
      /// </summary>
      [DispId(28), MethodImpl(MethodImplOptions.InternalCall)]
      void GetDevicePowerState(
        out int DevicePowerState,
        out int Status);

      [DispId(29), MethodImpl(MethodImplOptions.InternalCall)]
      void SetDevicePowerState(
        [In] int DevicePowerState,
        out int Status);


      [DispId(30), MethodImpl(MethodImplOptions.InternalCall)]
      void ResetDevice(
        out int Status);

      [DispId(31), MethodImpl(MethodImplOptions.InternalCall)]
      void CyclePort(
        out int Status);



      /// <summary>
      /// Two outputs are easy to confuse: StatusValue holds the status data read back, while Status
      /// is the result code of the call itself.
      /// </summary>
      [DispId(32), MethodImpl(MethodImplOptions.InternalCall)]
      void GetStatus(
        out int StatusValue,
        [In] int Recipient,
        [In] int Index,
        out int Status);

      [DispId(33), MethodImpl(MethodImplOptions.InternalCall)]
      void GetCurrentFrameNumber(
        out int FrameNumber,
        out int Status);




      /// <summary>
      /// This is the only method here that returns a value instead of using out parameters. It
      /// takes a Status code from any other call and marshals the reply from a BSTR to a string.
      /// </summary>
      [DispId(34), MethodImpl(MethodImplOptions.InternalCall)]
      [return:MarshalAs(UnmanagedType.BStr)]
      string ErrorText(
        [In] int Status);




      /// <summary>
      /// EndpointAddress is a single byte, so it is passed exactly as the endpoint address is
      /// encoded.
      /// </summary>
      [DispId(35), MethodImpl(MethodImplOptions.InternalCall)]
      void Bind(
        [In] byte EndpointAddress,
        out int Status);

      [DispId(36), MethodImpl(MethodImplOptions.InternalCall)]
      void Unbind(
        out int Status);



      [DispId(37), MethodImpl(MethodImplOptions.InternalCall)]
      void StartReading(
        [In] int SizeOfBuffer_IsoFramesInBuffer,
        [In] int NumberOfBuffers,
        [In] int MaxErrorCount,
        out int Status);

      /// <summary>
      /// ByteCount is out-only and separate from the array, so only that many leading bytes of
      /// Buffer hold data.
      /// </summary>
      [DispId(38), MethodImpl(MethodImplOptions.InternalCall)]
      void ReadData(
        [In, Out] ref byte[] Buffer,
        out int ByteCount,
        out int Status);

      /// <summary>
      /// SubBufferLength_ErrorCode is an in/out int array returned alongside the data. It should be
      /// sized by the caller before the call.
      /// </summary>
      [DispId(39), MethodImpl(MethodImplOptions.InternalCall)]
      void ReadIsoData(
        [In, Out] ref byte[] Buffer,
        out int ByteCount,
        [In, Out] ref int[] SubBufferLength_ErrorCode,
        out int Status);

      /// <summary>
      /// This call returns no Status.
      /// </summary>
      [DispId(40), MethodImpl(MethodImplOptions.InternalCall)]
      void StopReading();



      [DispId(41), MethodImpl(MethodImplOptions.InternalCall)]
      void StartWriting(
        [In] int SizeOfBuffer_IsoFramesInBuffer,
        [In] int NumberOfBuffers,
        [In] int MaxErrorCount,
        [In] int WriteStatus,
        out int Status);

      /// <summary>
      /// UserId is an int tag passed with each buffer. GetWriteStatus hands a UserId back, letting
      /// the caller match a status to the write that carried it.
      /// </summary>
      [DispId(42), MethodImpl(MethodImplOptions.InternalCall)]
      void WriteData(
        [In, Out] ref byte[] Buffer,
        [In] int UserId,
        out int Status);

      [DispId(43), MethodImpl(MethodImplOptions.InternalCall)]
      void GetWriteStatus(
        out int UserId,
        out int Status);
        
      [DispId(44), MethodImpl(MethodImplOptions.InternalCall)]
      void WriteIsoData(
        [In, Out] ref byte[] Buffer,
        [In, Out] ref int[] SubBufferLength,
        [In] int UserId,
        out int Status);

      /// <summary>
      /// StatusArray is in/out and FrameCount is returned separately, so read only FrameCount
      /// entries.
      /// </summary>
      [DispId(45), MethodImpl(MethodImplOptions.InternalCall)]
      void GetIsoWriteStatus(
        out int UserId,
        [In, Out] ref int[] StatusArray,
        out int FrameCount,
        out int Status);

      /// <summary>
      /// Like StopReading, this call returns no Status.
      /// </summary>
      [DispId(46), MethodImpl(MethodImplOptions.InternalCall)]
      void StopWriting();



      [DispId(47), MethodImpl(MethodImplOptions.InternalCall)]
      void ResetPipe(
        out int Status);

      [DispId(48), MethodImpl(MethodImplOptions.InternalCall)]
      void AbortPipe(
        out int Status);






      /// <summary>
      /// The GUID travels as a BSTR string, not a System.Guid, so the caller must format it as
      /// text.
      /// </summary>
      [DispId(52), MethodImpl(MethodImplOptions.InternalCall)]
      void EnablePnPNotification(
        [In, MarshalAs(UnmanagedType.BStr)] string Guid,
        out int Status);

      [DispId(53), MethodImpl(MethodImplOptions.InternalCall)]
      void DisablePnPNotification(
        [In, MarshalAs(UnmanagedType.BStr)] string Guid,
        out int Status);



      [DispId(54), MethodImpl(MethodImplOptions.InternalCall)]
      void GetBandwidthInfo(
        out int TotalBandwidth,
        out int ConsumedBandwidth,
        out int Status);




      [DispId(56), MethodImpl(MethodImplOptions.InternalCall)]
      void SetupPipeStatistics(
        [In] int AveragingInterval,
        out int Status);

      /// <summary>
      /// Flags is the only input, and it sits between the outputs and Status; argument order must
      /// follow the declaration.
      /// </summary>
      [DispId(57), MethodImpl(MethodImplOptions.InternalCall)]
      void QueryPipeStatistics(
        out int ActualAveragingInterval,
        out int AverageRate,
        out int BytesTransferred_L,
        out int BytesTransferred_H,
        out int RequestsSucceeded,
        out int RequestsFailed,
        [In] int Flags,
        out int Status);




      [DispId(58), MethodImpl(MethodImplOptions.InternalCall)]
      void AcquireDevice(
        out int Status);

      [DispId(59), MethodImpl(MethodImplOptions.InternalCall)]
      void ReleaseDevice(
        out int Status);

    };
}
