using System;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// This exception class is the base type for all exceptions
    /// thrown by the VistALink Message API.
    /// </summary>
    public class VistALinkException : ApplicationException
    {
        /// <summary>
        /// Protected constructor
        /// </summary>
        protected VistALinkException()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception</param>
        public VistALinkException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message describing error situation</param>
        /// <param name="innerException">Exception that caused throwing the outerX</param>
        public VistALinkException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
