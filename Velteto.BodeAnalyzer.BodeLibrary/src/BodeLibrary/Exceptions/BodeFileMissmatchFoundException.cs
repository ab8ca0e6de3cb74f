using System;

namespace Velteto.BodeAnalyzer.BodeLibrary.Exceptions
{
    /// <summary>
    /// Exception which occurs when a .bode file could not be loaded since it was not correct.
    /// This could happen if the bode file was corrupted, manually changed or .bode file was strongly modified by the user.
    /// </summary>
    public class BodeFileMissmatchFoundException : Exception
    {
        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="message">Message describing excetion</param>
        public BodeFileMissmatchFoundException(string message)
            : base(message)
        {

        }

       
    }
}
