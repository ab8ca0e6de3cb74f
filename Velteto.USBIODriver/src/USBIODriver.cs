namespace Velteto.USBIODriver {
    /// <summary>
    /// <para>The USBIOCOM_REQUEST_TYPE enumeration. The following table lists the members of this enumeration.</para> 
    /// <table border="1">
    /// 	<tr> 
    /// 		<th width="50%"> 
    /// 			<p><b>Member</b></p>
    /// 		</th>
    /// 		<th width="50%"> 
    /// 			<p><b>Description</b></p>
    /// 		</th>
    /// 	</tr>
    /// 	<tr>
    /// 		<td width="50%"><p>USBIOCOM_RequestTypeClass</p>
    /// 		</td>
    /// 		<td width="50%"><p>The class request type.</p>
    /// 		</td>
    /// 	</tr>
    /// 	<tr> 
    /// 		<td width="50%"><p>USBIOCOM_RequestTypeVendor</p>
    /// 		</td>
    /// 		<td width="50%"><p>The vendor request type</p>
    /// 		</td>
    /// 	</tr>
    /// </table>
    /// </summary>
    public enum USBIOCOM_REQUEST_TYPE {
        /// <summary>
        /// Values match the type field of a USB bmRequestType: class is 1 and vendor is 2. No
        /// member stands for standard requests (0). The class or vendor request methods take Type
        /// as an int, so cast these values when passing them.
        /// </summary>
        USBIOCOM_RequestTypeClass = 1,
        USBIOCOM_RequestTypeVendor = 2,
    }
    
    /// <summary>
    /// <para>The USBIOCOM_REQUEST_RECIPIENT enumeration. The following table lists the members of this enumeration.</para> 
    /// <table border="1">
    /// 	<tr> 
    /// 		<th width="50%"> 
    /// 			<p><b>Member</b></p>
    /// 		</th>
    /// 		<th width="50%"> 
    /// 			<p><b>Description</b></p>
    /// 		</th>
    /// 	</tr>
    /// 	<tr>
    /// 		<td width="50%"><p>USBIOCOM_RecipientDevice</p>
    /// 		</td>
    /// 		<td width="50%"><p>The device recipient.</p>
    /// 		</td>
    /// 	</tr>
    /// 	<tr> 
    /// 		<td width="50%"><p>USBIOCOM_RecipientInterface</p>
    /// 		</td>
    /// 		<td width="50%"><p>The interface recipient</p>
    /// 		</td>
    /// 	</tr>
    /// 	<tr>
    /// 		<td width="50%"><p>USBIOCOM_RecipientEndpoint</p>
    /// 		</td>
    /// 		<td width="50%"><p>The endpoint recipient.</p>
    /// 		</td>
    /// 	</tr>
    /// 	<tr> 
    /// 		<td width="50%"><p>USBIOCOM_RecipientOther</p>
    /// 		</td>
    /// 		<td width="50%"><p>The other recipient</p>
    /// 		</td>
    /// 	</tr>
    /// </table>
    /// </summary>
    public enum USBIOCOM_REQUEST_RECIPIENT {
        /// <summary>
        /// Values 0 to 3 match the recipient field of a USB bmRequestType. The Recipient arguments
        /// of the descriptor, feature, status and class or vendor calls are plain ints and accept
        /// any number, so cast from this enum.
        /// </summary>
        USBIOCOM_RecipientDevice = 0,
        USBIOCOM_RecipientInterface = 1,
        USBIOCOM_RecipientEndpoint = 2,
        USBIOCOM_RecipientOther = 3,
    }
    
    /// <summary>
    /// <para>The USBIOCOM_PIPE_TYPE enumeration. The following table lists the members of this enumeration.</para> 
    /// <table border="1">
    /// 	<tr> 
    /// 		<th width="50%"> 
    /// 			<p><b>Member</b></p>
    /// 		</th>
    /// 		<th width="50%"> 
    /// 			<p><b>Description</b></p>
    /// 		</th>
    /// 	</tr>
    /// 	<tr>
    /// 		<td width="50%"><p>USBIOCOM_PipeTypeControl</p>
    /// 		</td>
    /// 		<td width="50%"><p>The pipe type control.</p>
    /// 		</td>
    /// 	</tr>
    /// 	<tr> 
    /// 		<td width="50%"><p>USBIOCOM_PipeTypeIsochronous</p>
    /// 		</td>
    /// 		<td width="50%"><p>The pipe type isochronous</p>
    /// 		</td>
    /// 	</tr>
    /// 	<tr>
    /// 		<td width="50%"><p>USBIOCOM_PipeTypeBulk</p>
    /// 		</td>
    /// 		<td width="50%"><p>The pipe type bulk.</p>
    /// 		</td>
    /// 	</tr>
    /// 	<tr> 
    /// 		<td width="50%"><p>USBIOCOM_PipeTypeInterrupt</p>
    /// 		</td>
    /// 		<td width="50%"><p>The pipe type interrupt</p>
    /// 		</td>
    /// 	</tr>
    /// </table>
    /// </summary>
    public enum USBIOCOM_PIPE_TYPE {
        /// <summary>
        /// Values follow the transfer-type numbering of a USB endpoint descriptor, so bmAttributes
        /// &amp; 3 maps straight onto this enum. For example, 0x02 &amp; 3 = 2 gives bulk and 0x05
        /// &amp; 3 = 1 gives isochronous.
        /// </summary>
        USBIOCOM_PipeTypeControl = 0,
        USBIOCOM_PipeTypeIsochronous = 1,
        USBIOCOM_PipeTypeBulk = 2,
        USBIOCOM_PipeTypeInterrupt = 3,
    }
    
    /// <summary>
    /// <para>The USBIOCOM_PIPE_OPTION_FLAGS enumeration. The following table lists the members of this enumeration.</para> 
    /// <table border="1">
    /// 	<tr> 
    /// 		<th width="50%"> 
    /// 			<p><b>Member</b></p>
    /// 		</th>
    /// 		<th width="50%"> 
    /// 			<p><b>Description</b></p>
    /// 		</th>
    /// 	</tr>
    /// 	<tr>
    /// 		<td width="50%"><p>USBIOCOM_SHORT_TRANSFER_OK</p>
    /// 		</td>
    /// 		<td width="50%"><p>This option makes the transfer in requests to be completed
    ///                     with the data received in the transfer's buffer in spite of the
    ///                     size of received data being shorter than the IN request buffer.
    ///                     This option is ignored for out and isochronous IN requests.</p>
    /// 		</td>
    /// 	</tr>
    /// </table>
    /// </summary>
    public enum USBIOCOM_PIPE_OPTION_FLAGS {
        /// <summary>
        /// 65536 is bit 16 alone, so it can be ORed into an int Flags argument without touching the
        /// low 16 bits. The enum has no Flags attribute, so combine the values as ints.
        /// </summary>
        USBIOCOM_SHORT_TRANSFER_OK = 65536,
    }
    
    /// <summary>
    /// <para>The USBIOCOM_QUERY_PIPE_STATISTICS_FLAGS enumeration. The following table lists the members of this enumeration.</para> 
    /// <table border="1">
    /// 	<tr> 
    /// 		<th width="50%"> 
    /// 			<p>Member</p>
    /// 		</th>
    /// 		<th width="50%"> 
    /// 			<p>Description</p>
    /// 		</th>
    /// 	</tr>
    /// 	<tr> 
    /// 		<td width="50%"> 
    /// 			<p>USBIOCOM_QPS_FLAG_RESET_BYTES_TRANSFERRED</p>
    /// 		</td>
    /// 		<td width="50%"> 
    /// 			<p>Set this flag to reset the BytesTransferred_L and BytesTransferred_H variables.</p>
    /// 		</td>
    /// 	</tr>
    /// 	<tr> 
    /// 		<td width="50%"> 
    /// 			<p>USBIOCOM_QPS_FLAG_RESET_REQUESTS_SUCCEEDED</p>
    /// 		</td>
    /// 		<td width="50%"> 
    /// 			<p>Set this flag to reset the RequestsSucceeded variable.</p>
    /// 		</td>
    /// 	</tr>
    /// 	<tr> 
    /// 		<td width="50%"> 
    /// 			<p> USBIOCOM_QPS_FLAG_RESET_REQUESTS_FAILED</p>
    /// 		</td>
    /// 		<td width="50%"> 
    /// 			<p>Set this flag to reset the RequestsFailed variable.</p>
    /// 		</td>
    /// 	</tr>
    /// 	<tr> 
    /// 		<td width="50%"> 
    /// 			<p>USBIOCOM_QPS_FLAG_RESET_ALL_COUNTERS</p>
    /// 		</td>
    /// 		<td width="50%"> 
    /// 			<p>Set this flag to reset all. statistics counters.</p>
    /// 		</td>
    /// 	</tr>
    /// </table>
    /// </summary>
    public enum USBIOCOM_QUERY_PIPE_STATISTICS_FLAGS {
        /// <summary>
        /// Each member is a single bit: 1, 2 or 4. Pass them as the int Flags argument of
        /// QueryPipeStatistics. A value of 0 sets none of them.
        /// </summary>
        USBIOCOM_QPS_FLAG_RESET_BYTES_TRANSFERRED = 1,
        USBIOCOM_QPS_FLAG_RESET_REQUESTS_SUCCEEDED = 2,
        USBIOCOM_QPS_FLAG_RESET_REQUESTS_FAILED = 4,
        /// <summary>
        /// 7 is 1 | 2 | 4, the three reset bits together. It does not grow by itself if another
        /// reset bit is added.
        /// </summary>
        USBIOCOM_QPS_FLAG_RESET_ALL_COUNTERS = 7,
    }
    
    /// <summary>
    /// <para>The USBIOCOM_INFO_FLAGS enumeration. The following table lists the members of this enumeration.</para> 
    /// <table border="1">
    /// 	<tr> 
    /// 		<th width="50%"> 
    /// 			<p><b>Member</b></p>
    /// 		</th>
    /// 		<th width="50%"> 
    /// 			<p><b>Description</b></p>
    /// 		</th>
    /// 	</tr>
    /// 	<tr>
    /// 		<td width="50%"><p>USBIOCOM_INFOFLAG_CHECKED_BUILD</p>
    /// 		</td>
    /// 		<td width="50%"><p>This Velteto UsbIoCom driver has been built as a checked
    ///                     build.</p>
    /// 		</td>
    /// 	</tr>
    /// 	<tr>
    /// 		<td width="50%"><p>USBIOCOM_INFOFLAG_DEMO_VERSION</p>
    /// 		</td>
    /// 		<td width="50%"><p>This Velteto UsbIoCom driver is a restricted demo version
    ///                     of the product.</p>
    /// 		</td>
    /// 	</tr>
    /// 	<tr>
    /// 		<td width="50%"><p>USBIOCOM_INFOFLAG_LIGHT_VERSION</p>
    /// 		</td>
    /// 		<td width="50%"><p>This Velteto UsbIoCom driver is the &quot;light version&quot;
    ///                     of the product.</p>
    /// 		</td>
    /// 	</tr>
    /// </table>
    /// </summary>
    public enum USBIOCOM_INFO_FLAGS {
        /// <summary>
        /// Bits 0x10, 0x20 and 0x100 are independent and more than one may be set. Test the Flags
        /// from GetDriverInfo with &amp; rather than ==.
        /// </summary>
        USBIOCOM_INFOFLAG_CHECKED_BUILD = 16,
        USBIOCOM_INFOFLAG_DEMO_VERSION = 32,
        USBIOCOM_INFOFLAG_LIGHT_VERSION = 256,
    }
    
    /// <summary>
    /// <para>The USBIOCOM_ERR_CODES enumeration. The following table lists the members of this enumeration.</para> 
    /// <p><p><b>Remarks</b></p><p>The&#32;USBIOCOM_ERR_CODES&#32;enumerations&#32;specify&#32;error&#32;code&#32;values&#32;that&#32;might&#32;be&#32;returned&#32;or&#32;may&#32;be&#32;reported&#32;via&#32;the&#32;VeltetoiUsbIoCom&#32;control.</p></p></summary>
    public enum USBIOCOM_ERR_CODES {
        
        /// <summary>
        /// Only 0 means success, and every other member is negative as an int. A Status that is not
        /// listed here still casts to this enum, but Enum.IsDefined returns false for it and
        /// ToString gives the bare number.
        /// </summary>
        USBIO_ERR_SUCCESS = 0,
        /// <summary>
        /// As an unsigned 32-bit value, -536870911 is 0xE0000001. That is how it appears wherever a
        /// Status is printed in hex.
        /// </summary>
        USBIO_ERR_CRC = -536870911,
        USBIO_ERR_BTSTUFF = -536870910,
        USBIO_ERR_DATA_TOGGLE_MISMATCH = -536870909,
        USBIO_ERR_STALL_PID = -536870908,
        USBIO_ERR_DEV_NOT_RESPONDING = -536870907,
        USBIO_ERR_PID_CHECK_FAILURE = -536870906,
        USBIO_ERR_UNEXPECTED_PID = -536870905,
        USBIO_ERR_DATA_OVERRUN = -536870904,
        USBIO_ERR_DATA_UNDERRUN = -536870903,
        USBIO_ERR_RESERVED1 = -536870902,
        USBIO_ERR_RESERVED2 = -536870901,
        USBIO_ERR_BUFFER_OVERRUN = -536870900,
        USBIO_ERR_BUFFER_UNDERRUN = -536870899,
        /// <summary>
        /// No member has the value -536870898, which lies between BUFFER_UNDERRUN and this code.
        /// </summary>
        USBIO_ERR_NOT_ACCESSED = -536870897,
        USBIO_ERR_FIFO = -536870896,
        USBIO_ERR_XACT_ERROR = -536870895,
        USBIO_ERR_BABBLE_DETECTED = -536870894,
        USBIO_ERR_DATA_BUFFER_ERROR = -536870893,
        USBIO_ERR_ENDPOINT_HALTED = -536870864,
        USBIO_ERR_NO_MEMORY = -536870656,
        USBIO_ERR_INVALID_URB_FUNCTION = -536870400,
        USBIO_ERR_INVALID_PARAMETER = -536870144,
        USBIO_ERR_ERROR_BUSY = -536869888,
        USBIO_ERR_REQUEST_FAILED = -536869632,
        USBIO_ERR_INVALID_PIPE_HANDLE = -536869376,
        USBIO_ERR_NO_BANDWIDTH = -536869120,
        USBIO_ERR_INTERNAL_HC_ERROR = -536868864,
        USBIO_ERR_ERROR_SHORT_TRANSFER = -536868608,
        USBIO_ERR_BAD_START_FRAME = -536868352,
        USBIO_ERR_ISOCH_REQUEST_FAILED = -536868096,
        USBIO_ERR_FRAME_CONTROL_OWNED = -536867840,
        USBIO_ERR_FRAME_CONTROL_NOT_OWNED = -536867584,
        USBIO_ERR_NOT_SUPPORTED = -536867328,
        USBIO_ERR_INVALID_CONFIGURATION_DESCRIPTOR = -536867072,
        /// <summary>
        /// This value lies near -402 million while its neighbours lie near -536 million, so the
        /// declaration order is not numeric order.
        /// </summary>
        USBIO_ERR_INSUFFICIENT_RESOURCES = -402649088,
        USBIO_ERR_SET_CONFIG_FAILED = -536862720,
        USBIO_ERR_USBD_BUFFER_TOO_SMALL = -536858624,
        USBIO_ERR_USBD_INTERFACE_NOT_FOUND = -536854528,
        USBIO_ERR_INVALID_PIPE_FLAGS = -536850432,
        USBIO_ERR_USBD_TIMEOUT = -536846336,
        USBIO_ERR_DEVICE_GONE = -536842240,
        USBIO_ERR_STATUS_NOT_MAPPED = -536838144,
        USBIO_ERR_CANCELED = -536805376,
        USBIO_ERR_ISO_NOT_ACCESSED_BY_HW = -536739840,
        USBIO_ERR_ISO_TD_ERROR = -536674304,
        USBIO_ERR_ISO_NA_LATE_USBPORT = -536608768,
        USBIO_ERR_ISO_NOT_ACCESSED_LATE = -536543232,
        /// <summary>
        /// FAILED is listed after the ISO codes but is numerically above
        /// INVALID_CONFIGURATION_DESCRIPTOR. From here to DEVICE_OPENED, each code is one more than
        /// the one before. Enum.GetValues sorts members by value, not in this order.
        /// </summary>
        USBIO_ERR_FAILED = -536866816,
        USBIO_ERR_INVALID_INBUFFER = -536866815,
        USBIO_ERR_INVALID_OUTBUFFER = -536866814,
        USBIO_ERR_OUT_OF_MEMORY = -536866813,
        USBIO_ERR_PENDING_REQUESTS = -536866812,
        USBIO_ERR_ALREADY_CONFIGURED = -536866811,
        USBIO_ERR_NOT_CONFIGURED = -536866810,
        USBIO_ERR_OPEN_PIPES = -536866809,
        USBIO_ERR_ALREADY_BOUND = -536866808,
        USBIO_ERR_NOT_BOUND = -536866807,
        USBIO_ERR_DEVICE_NOT_PRESENT = -536866806,
        USBIO_ERR_CONTROL_NOT_SUPPORTED = -536866805,
        USBIO_ERR_TIMEOUT = -536866804,
        USBIO_ERR_INVALID_RECIPIENT = -536866803,
        USBIO_ERR_INVALID_TYPE = -536866802,
        USBIO_ERR_INVALID_IOCTL = -536866801,
        USBIO_ERR_INVALID_DIRECTION = -536866800,
        USBIO_ERR_TOO_MUCH_ISO_PACKETS = -536866799,
        USBIO_ERR_POOL_EMPTY = -536866798,
        USBIO_ERR_PIPE_NOT_FOUND = -536866797,
        USBIO_ERR_INVALID_ISO_PACKET = -536866796,
        USBIO_ERR_OUT_OF_ADDRESS_SPACE = -536866795,
        USBIO_ERR_INTERFACE_NOT_FOUND = -536866794,
        USBIO_ERR_INVALID_DEVICE_STATE = -536866793,
        /// <summary>
        /// This differs from INVALID_PARAMETER above and has a different value. Match the exact
        /// member you mean.
        /// </summary>
        USBIO_ERR_INVALID_PARAM = -536866792,
        USBIO_ERR_DEMO_EXPIRED = -536866791,
        USBIO_ERR_INVALID_POWER_STATE = -536866790,
        USBIO_ERR_POWER_DOWN = -536866789,
        USBIO_ERR_VERSION_MISMATCH = -536866788,
        USBIO_ERR_SET_CONFIGURATION_FAILED = -536866787,
        USBIO_ERR_ADDITIONAL_EVENT_SIGNALLED = -536866786,
        USBIO_ERR_INVALID_PROCESS = -536866785,
        USBIO_ERR_DEVICE_ACQUIRED = -536866784,
        USBIO_ERR_DEVICE_OPENED = -536866783,
        USBIO_ERR_VID_RESTRICTION = -536866688,
        USBIO_ERR_ISO_RESTRICTION = -536866687,
        USBIO_ERR_BULK_RESTRICTION = -536866686,
        USBIO_ERR_EP0_RESTRICTION = -536866685,
        USBIO_ERR_PIPE_RESTRICTION = -536866684,
        USBIO_ERR_PIPE_SIZE_RESTRICTION = -536866683,
        USBIO_ERR_CONTROL_RESTRICTION = -536866682,
        USBIO_ERR_INTERRUPT_RESTRICTION = -536866681,
        USBIO_ERR_DEVICE_NOT_FOUND = -536866560,
        USBIO_ERR_DEVICE_NOT_OPEN = -536866558,
        USBIO_ERR_NO_SUCH_DEVICE_INSTANCE = -536866556,
        USBIO_ERR_INVALID_FUNCTION_PARAM = -536866555,
        USBIO_ERR_LOAD_SETUP_API_FAILED = -536866554,
        USBIO_ERR_DEVICE_ALREADY_OPENED = -536866553,
        USBIO_ERR_NOT_ENUMERATED = -536829951,
        USBIO_ERR_TOO_MANY_INTERFACES = -536829950,
        USBIO_ERR_NO_INTERFACE = -536829949,
        USBIO_ERR_START_THREAD_FAILED = -536829948,
        USBIO_ERR_NO_DATA = -536829947,
        USBIO_ERR_BUFFER_TOO_SMALL = -536829946,
        USBIO_ERR_THREAD_IS_RUNNING = -536829945,
        USBIO_ERR_INVALID_PIPE_TYPE = -536829944,
        USBIO_ERR_NO_BUFFER = -536829943,
        USBIO_ERR_BUFFER_TOO_LARGE = -536829942,
        USBIO_ERR_WRITE_NOT_STARTED = -536829941,
        USBIO_ERR_READ_NOT_STARTED = -536829940,
        USBIO_ERR_INVALID_ISO_BUFFER = -536829939,
        USBIO_ERR_STATUS_ARRAY_TOO_SMALL = -536829938,
        USBIO_ERR_INVALID_ARRAY = -536829937,
        /// <summary>
        /// DEVICE_ALREADY_OPEN, DEVICE_ALREADY_OPENED and DEVICE_OPENED are three separate values.
        /// </summary>
        USBIO_ERR_DEVICE_ALREADY_OPEN = -536829936,
        USBIO_ERR_ALREADY_CALLED = -536829935,
    }
}
