namespace Velteto.BodeAnalyzer.Engine
{
    /// <summary>
    /// Contains all common constants and variables required by Taldezo Device.
    /// </summary>
    public static class CommonDefs
    {
        /* Reading */
        public const int NumberOfReadBuffers =  4;          // Number of read buffers
        public const int MaxReadErrorCount  =   10;         // Maximum read error count

        /* Writing */
        public const int CommandTransferCount = 32;         // Transfer size for a command (Allowed transfer sizes are 8,16,32,64)
        public const int NumberOfWriteBuffers = 4;          // Number of write buffers
        /// <summary>
        /// The write error limit is much lower than the read limit of 10, so writes tolerate far
        /// fewer failures.
        /// </summary>
        public const int MaxWriteErrorCount =   1;          // Maximum write error count

        public const int WriteStatus = 0;                   // Bit in any written command used to block following commands

        public const double MaxDDSVal = 4095;               // Max. value of manipulated variable

        /// <summary>
        /// The GUID includes braces, so any comparison against it must use the same braced form.
        /// </summary>
        public const string UsbGUID = "{6D188118-9D9B-4988-9C6A-109C439BBC8C}"; // GUID to identify the Bode100 device on the device list

        /* Configuration Parameters */
        public const int ConfigIndex = 0;
        public const int ConfigInterface = 0;
        public const int ConfigAltSetting = 0;
        public const int ConfigTransferSize = 4096;

        /* Endpoint MSB=Direction (in / out), lower 7 bits=Endpoint Address */
        public const byte InEndpointAddress1 = 0x81;
        /// <summary>
        /// Per USB convention, the set top bit (0x80) marks IN (device to host); the low seven bits
        /// are the endpoint number, so 0x81 is IN endpoint 1.
        /// </summary>
        public const byte InEndpointAddress2 = 0x82;
        public const byte InEndpointAddress3 = 0x83;
        public const byte InEndpointAddress4 = 0x84;
        public const byte InEndpointAddress5 = 0x85;
        public const byte InEndpointAddress6 = 0x86;
        public const byte InEndpointAddress7 = 0x87;

        /// <summary>
        /// OUT endpoint addresses keep the top bit clear, so each equals its plain endpoint number.
        /// </summary>
        public const byte OutEndpointAddress1 = 0x01;
        public const byte OutEndpointAddress2 = 0x02;

        /* Command IDs */
        public const int ControlCommandId = 0;
        public const int MeasureCommandId = 1;
        /// <summary>
        /// Command IDs are distinct values from 0 upward; a new ID must not reuse one of them.
        /// </summary>
        public const int EEPROMDataId = 2;

        /* EEPROM */
        public const int EEPROMSize = 2048;
    }
}
