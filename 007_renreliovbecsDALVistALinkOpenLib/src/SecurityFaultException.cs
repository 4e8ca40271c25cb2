namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// This exception class can be thrown by the message exchange API for situations
    /// when a a fault was encountered while processing the security portion of the packet (user authentication portion).
    /// </summary>
    public class SecurityFaultException : VistALinkFaultException
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        /// <param name="faultInfo">A FaultInfo structure containing details about the exception.</param>
        public SecurityFaultException(FaultInfo faultInfo)
            : base(faultInfo)
        {
            
        }

    } 
}
