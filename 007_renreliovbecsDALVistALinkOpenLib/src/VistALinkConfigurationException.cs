using System;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    #region Class: VistALinkConfigurationException
    /// <summary>
    /// This exception is thrown when configuration problems (regarding the vistalink configuration settings)
    /// are detected on the client side. Configuration exceptions are always fatal.
    /// </summary>
    [Serializable]
    public class VistALinkConfigurationException : VistALinkException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public VistALinkConfigurationException()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception</param>
        public VistALinkConfigurationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception</param>
        /// <param name="innerException">Exception that caused throwing this exception.</param>
        public VistALinkConfigurationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
    #endregion
}
