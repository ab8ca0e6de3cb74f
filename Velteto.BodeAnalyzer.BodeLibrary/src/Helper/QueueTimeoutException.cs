using System;
using System.Collections.Generic;

namespace Velteto.BodeAnalyzer.Helper
{
    /// <summary>
    /// This exception is thrown if a method waits for a result in a queue and a timeout occurs.
    /// </summary>
    public class QueueTimeoutException : Exception
    {
        /// <summary>
        /// Main Constructor
        /// </summary>
        public QueueTimeoutException() : base("Queue method timed out on wait.") {}
    }
}
