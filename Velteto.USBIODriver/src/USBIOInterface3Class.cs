/*
 * Declares a COM-creatable class, bound to a fixed CLSID, whose methods have no managed bodies.
 * Every call is marked extern with InternalCall, so the runtime forwards it to the COM object
 * created by new USBIOInterface3Class(). Inputs go in as plain ints, bytes, BSTR strings and
 * arrays, and results come back through out and ref parameters rather than return values. Most
 * methods end with an out int Status that reports the driver's result, and ErrorText turns such a
 * value into text. The class also implements the event interface named in ComSourceInterfaces, so
 * managed handlers can subscribe to the object's events.
 */
namespace Velteto.USBIODriver {
    
    /// <summary>
    /// <para>USBIOInterface3 Class</para>
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None), System.Runtime.InteropServices.ComImportAttribute(), System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate), System.Runtime.InteropServices.GuidAttribute("F93C75F2-1952-470E-8256-727C42513502"), System.Runtime.InteropServices.ComSourceInterfacesAttribute("Velteto.USBIODriver._IUSBIOInterfaceEvents3\0\0")]
    public class USBIOInterface3Class : IUSBIOInterface3, USBIOInterface3, _IUSBIOInterfaceEvents3_Event {
        
        /// <summary>
        /// The GUID string is marshaled as a BSTR, and the only result is the count written to
        /// NumberOfDevices, because this call has no Status parameter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern void EnumerateDevices([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string GUIDDriverInterface, out int NumberOfDevices);
        
        /// <summary>
        /// Read Status against USBIOCOM_ERR_CODES: USBIO_ERR_SUCCESS is 0 and every other listed
        /// code is negative, so Status &lt; 0 flags a failure, and (USBIOCOM_ERR_CODES)Status names
        /// a matching code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void OpenDevice([System.Runtime.InteropServices.In()] int DeviceNumber, out int Status);
        
        /// <summary>
        /// No out parameters, so nothing reports whether the close succeeded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern void CloseDevice();
        
        /// <summary>
        /// The USBIOCOM_INFO_FLAGS values 16, 32 and 256 are separate bits, so one Flags value can
        /// carry several of them; test each with a bitwise AND, for example (Flags &amp; 256) != 0,
        /// not with equality.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void GetDriverInfo(out int APIVersion, out int DriverVersion, out int DriverBuildNumber, out int Flags, out int Status);
        
        /// <summary>
        /// Descriptor and DescSize both travel in and out, and the array reference may come back
        /// replaced, so read the variable passed by ref after the call. Recipient takes
        /// USBIOCOM_REQUEST_RECIPIENT cast to int (0 to 3).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(12)]
        public virtual extern void GetDescriptor([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte[] Descriptor, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int DescSize, [System.Runtime.InteropServices.In()] int Recipient, [System.Runtime.InteropServices.In()] int DescriptorType, [System.Runtime.InteropServices.In()] int DescriptorIndex, [System.Runtime.InteropServices.In()] int LanguageId, out int Status);
        
        /// <summary>
        /// Same in/out array and size pattern as GetDescriptor, with no recipient, type or index to
        /// choose.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(13)]
        public virtual extern void GetDeviceDescriptor([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte[] DeviceDescriptor, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int DescSize, out int Status);
        
        /// <summary>
        /// Index is a byte, so it spans 0 to 255 and an int argument needs an explicit cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(14)]
        public virtual extern void GetConfigurationDescriptor([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte[] ConfigDescriptor, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int DescSize, [System.Runtime.InteropServices.In()] byte Index, out int Status);
        
        /// <summary>
        /// Index is a byte as in GetConfigurationDescriptor, while LanguageId is a full int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(15)]
        public virtual extern void GetStringDescriptor([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte[] StringDescriptor, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int DescSize, [System.Runtime.InteropServices.In()] byte Index, [System.Runtime.InteropServices.In()] int LanguageId, out int Status);
        
        /// <summary>
        /// Unlike the Get descriptor calls there is no DescSize, so the array alone carries the
        /// descriptor. It is still passed by ref in both directions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(16)]
        public virtual extern void SetDescriptor([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte[] Descriptor, [System.Runtime.InteropServices.In()] int Recipient, [System.Runtime.InteropServices.In()] int DescriptorType, [System.Runtime.InteropServices.In()] int DescriptorIndex, [System.Runtime.InteropServices.In()] int LanguageId, out int Status);
        
        /// <summary>
        /// Takes the same three ints in the same order as SetInterface, including
        /// MaximumTransferSize.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(17)]
        public virtual extern void AddInterface([System.Runtime.InteropServices.In()] int InterfaceIndex, [System.Runtime.InteropServices.In()] int AlternateSettingIndex, [System.Runtime.InteropServices.In()] int MaximumTransferSize, out int Status);
        
        /// <summary>
        /// Takes no parameters and returns no Status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(18)]
        public virtual extern void DeleteInterfaces();
        
        /// <summary>
        /// Takes an int ConfigurationIndex, while GetConfiguration returns a byte
        /// ConfigurationValue. The names and types differ, so do not assume the value read back
        /// equals the index passed here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(19)]
        public virtual extern void SetConfiguration([System.Runtime.InteropServices.In()] int ConfigurationIndex, out int Status);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(20)]
        public virtual extern void GetConfiguration(out byte ConfigurationValue, out int Status);
        
        /// <summary>
        /// Status is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(21)]
        public virtual extern void UnconfigureDevice(out int Status);
        
        /// <summary>
        /// Same argument order as AddInterface: interface index, alternate setting index, then
        /// MaximumTransferSize.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(22)]
        public virtual extern void SetInterface([System.Runtime.InteropServices.In()] int InterfaceIndex, [System.Runtime.InteropServices.In()] int AlternateSettingIndex, [System.Runtime.InteropServices.In()] int MaximumTransferSize, out int Status);
        
        /// <summary>
        /// The out AlternateSetting comes before the input InterfaceIndex, unlike most calls, where
        /// inputs lead. Positional callers must keep this order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(23)]
        public virtual extern void GetInterface(out byte AlternateSetting, [System.Runtime.InteropServices.In()] int InterfaceIndex, out int Status);
        
        /// <summary>
        /// Type takes USBIOCOM_REQUEST_TYPE and Recipient takes USBIOCOM_REQUEST_RECIPIENT, both
        /// cast to int. For example, a vendor request to an interface passes Type = 2 and Recipient
        /// = 1. Buffer and ByteCount are both ref, so both come back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(24)]
        public virtual extern void ClassOrVendorInRequest([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte[] Buffer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int ByteCount, [System.Runtime.InteropServices.In()] int Flags, [System.Runtime.InteropServices.In()] int Type, [System.Runtime.InteropServices.In()] int Recipient, [System.Runtime.InteropServices.In()] int RequestTypeReservedBits, [System.Runtime.InteropServices.In()] int Request, [System.Runtime.InteropServices.In()] int Value, [System.Runtime.InteropServices.In()] int Index, out int Status);
        
        /// <summary>
        /// Mirrors ClassOrVendorInRequest but has no ByteCount, so the Buffer array alone carries
        /// the outgoing data.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(25)]
        public virtual extern void ClassOrVendorOutRequest([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte[] Buffer, [System.Runtime.InteropServices.In()] int Flags, [System.Runtime.InteropServices.In()] int Type, [System.Runtime.InteropServices.In()] int Recipient, [System.Runtime.InteropServices.In()] int RequestTypeReservedBits, [System.Runtime.InteropServices.In()] int Request, [System.Runtime.InteropServices.In()] int Value, [System.Runtime.InteropServices.In()] int Index, out int Status);
        
        /// <summary>
        /// Same signature as ClearFeature. Recipient uses the same 0 to 3 values as the descriptor
        /// and request calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(26)]
        public virtual extern void SetFeature([System.Runtime.InteropServices.In()] int Recipient, [System.Runtime.InteropServices.In()] int FeatureSelector, [System.Runtime.InteropServices.In()] int Index, out int Status);
        
        /// <summary>
        /// Same parameters as SetFeature.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(27)]
        public virtual extern void ClearFeature([System.Runtime.InteropServices.In()] int Recipient, [System.Runtime.InteropServices.In()] int FeatureSelector, [System.Runtime.InteropServices.In()] int Index, out int Status);
        
        /// <summary>
        /// The power state comes back as a plain int, the same type SetDevicePowerState takes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(28)]
        public virtual extern void GetDevicePowerState(out int DevicePowerState, out int Status);
        
        /// <summary>
        /// Takes the same int form of the power state that GetDevicePowerState returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(29)]
        public virtual extern void SetDevicePowerState([System.Runtime.InteropServices.In()] int DevicePowerState, out int Status);
        
        /// <summary>
        /// Status is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(30)]
        public virtual extern void ResetDevice(out int Status);
        
        /// <summary>
        /// Status is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(31)]
        public virtual extern void CyclePort(out int Status);
        
        /// <summary>
        /// Two separate outputs: StatusValue holds the value queried for the given Recipient and
        /// Index, while Status holds the call's own result. Do not mix them up.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(32)]
        public virtual extern void GetStatus(out int StatusValue, [System.Runtime.InteropServices.In()] int Recipient, [System.Runtime.InteropServices.In()] int Index, out int Status);
        
        /// <summary>
        /// The frame number comes back as an int, next to the usual Status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(33)]
        public virtual extern void GetCurrentFrameNumber(out int FrameNumber, out int Status);
        
        /// <summary>
        /// This is the only method with a return value. Pass it a Status from any other call to get
        /// its text, marshaled back from a BSTR into a string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(34)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string ErrorText([System.Runtime.InteropServices.In()] int Status);
        
        /// <summary>
        /// The endpoint address is a byte, so an int must be cast to fit.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(35)]
        public virtual extern void Bind([System.Runtime.InteropServices.In()] byte EndpointAddress, out int Status);
        
        /// <summary>
        /// Status is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(36)]
        public virtual extern void Unbind(out int Status);
        
        /// <summary>
        /// Takes three sizing ints, the first one's use given only by its compound name
        /// SizeOfBuffer_IsoFramesInBuffer. StartWriting takes the same three in the same order and
        /// adds WriteStatus.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(37)]
        public virtual extern void StartReading([System.Runtime.InteropServices.In()] int SizeOfBuffer_IsoFramesInBuffer, [System.Runtime.InteropServices.In()] int NumberOfBuffers, [System.Runtime.InteropServices.In()] int MaxErrorCount, out int Status);
        
        /// <summary>
        /// ByteCount is out only, unlike the ref ByteCount of ClassOrVendorInRequest, so no count
        /// is sent in. Only Buffer travels in.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(38)]
        public virtual extern void ReadData([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte[] Buffer, out int ByteCount, out int Status);
        
        /// <summary>
        /// Besides the data buffer, the int array SubBufferLength_ErrorCode is passed by ref in
        /// both directions, so read it from the ref variable after the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(39)]
        public virtual extern void ReadIsoData([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte[] Buffer, out int ByteCount, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int[] SubBufferLength_ErrorCode, out int Status);
        
        /// <summary>
        /// No parameters and no Status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(40)]
        public virtual extern void StopReading();
        
        /// <summary>
        /// Uses the same three leading ints as StartReading, then an extra WriteStatus input before
        /// the out Status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(41)]
        public virtual extern void StartWriting([System.Runtime.InteropServices.In()] int SizeOfBuffer_IsoFramesInBuffer, [System.Runtime.InteropServices.In()] int NumberOfBuffers, [System.Runtime.InteropServices.In()] int MaxErrorCount, [System.Runtime.InteropServices.In()] int WriteStatus, out int Status);
        
        /// <summary>
        /// UserId goes in here and an out UserId comes back from GetWriteStatus. Giving each write
        /// a distinct value lets the caller match a reported status to its write.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(42)]
        public virtual extern void WriteData([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte[] Buffer, [System.Runtime.InteropServices.In()] int UserId, out int Status);
        
        /// <summary>
        /// Returns a UserId of the kind passed to WriteData, alongside Status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(43)]
        public virtual extern void GetWriteStatus(out int UserId, out int Status);
        
        /// <summary>
        /// Sends the data buffer together with an int array SubBufferLength, both by ref, plus a
        /// UserId as in WriteData.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(44)]
        public virtual extern void WriteIsoData([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref byte[] Buffer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int[] SubBufferLength, [System.Runtime.InteropServices.In()] int UserId, out int Status);
        
        /// <summary>
        /// Returns a UserId, fills StatusArray (passed by ref) and reports FrameCount, so the
        /// caller sizes StatusArray before the call and reads FrameCount after it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(45)]
        public virtual extern void GetIsoWriteStatus(out int UserId, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int[] StatusArray, out int FrameCount, out int Status);
        
        /// <summary>
        /// No parameters and no Status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(46)]
        public virtual extern void StopWriting();
        
        /// <summary>
        /// Status is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(47)]
        public virtual extern void ResetPipe(out int Status);
        
        /// <summary>
        /// Status is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(48)]
        public virtual extern void AbortPipe(out int Status);
        
        /// <summary>
        /// Takes a GUID string as a BSTR. DisablePnPNotification takes the same form.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(52)]
        public virtual extern void EnablePnPNotification([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Guid, out int Status);
        
        /// <summary>
        /// Mirrors EnablePnPNotification and takes the same Guid string form.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(53)]
        public virtual extern void DisablePnPNotification([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Guid, out int Status);
        
        /// <summary>
        /// Both bandwidth figures come back as ints, next to Status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(54)]
        public virtual extern void GetBandwidthInfo(out int TotalBandwidth, out int ConsumedBandwidth, out int Status);
        
        /// <summary>
        /// The requested AveragingInterval goes in here. QueryPipeStatistics reports
        /// ActualAveragingInterval under a separate name, so read that back rather than assume the
        /// request.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(56)]
        public virtual extern void SetupPipeStatistics([System.Runtime.InteropServices.In()] int AveragingInterval, out int Status);
        
        /// <summary>
        /// Flags takes USBIOCOM_QUERY_PIPE_STATISTICS_FLAGS bits, where 7 is 1 | 2 | 4. For
        /// example, passing 1 | 4 = 5 resets the bytes-transferred pair and RequestsFailed but
        /// keeps RequestsSucceeded. Flags is an input placed after the outputs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(57)]
        public virtual extern void QueryPipeStatistics(out int ActualAveragingInterval, out int AverageRate, out int BytesTransferred_L, out int BytesTransferred_H, out int RequestsSucceeded, out int RequestsFailed, [System.Runtime.InteropServices.In()] int Flags, out int Status);
        
        /// <summary>
        /// Status is the only result. ReleaseDevice has the same shape.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(58)]
        public virtual extern void AcquireDevice(out int Status);
        
        /// <summary>
        /// Status is the only result, as with AcquireDevice.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispIdAttribute(59)]
        public virtual extern void ReleaseDevice(out int Status);
    }
}
