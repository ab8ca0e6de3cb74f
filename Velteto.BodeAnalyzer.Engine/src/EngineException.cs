/*
 * Carries a device id and a USB error number with the message; both are set only by the
 * constructors and are read-only afterwards.
 */
using System;
using System.Linq;

namespace Velteto.BodeAnalyzer.Engine
{
    [Serializable()]
    public class EngineException : System.Exception
    {
        /// <summary>
        /// Stays 0 when the parameterless constructor is used, as does mUSBErrorNumber.
        /// </summary>
        private int mDevId;
        private int mUSBErrorNumber;

        public int USBErrorNumber
        {
            get { return mUSBErrorNumber; }
        }

        public int DevId
        {
            get { return mDevId; }
        }

        #region Standard Constructors
        public EngineException() : base() { }
        /// <summary>
        /// The base class keeps the message, and this constructor stores both numbers.
        /// </summary>
        public EngineException(int devId, int usbErrorNumber, string message) 
            : base(message) 
        {
            mDevId = devId;
            mUSBErrorNumber = usbErrorNumber;
        }

        /// <summary>
        /// Also keeps the causing exception as InnerException.
        /// </summary>
        public EngineException(int devId, int usbErrorNumber, string message, System.Exception inner)
            : base(message, inner)
        {
            mDevId = devId;
            mUSBErrorNumber = usbErrorNumber;
        }
        
        // A constructor is needed for serialization when an 
        // exception propagates from a remoting server to the client.  
        protected EngineException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
        #endregion
    }
}
