namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// This exception class can be thrown by the VistALink message exchange API for situations
    /// when a fault was encountered while doing operations unrelated to the security portion of the packet
    /// (i.e like error processing the rpc request, and/or network problems, etc).
    /// </summary>
    public class SystemFaultException : VistALinkFaultException
    {
        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        /// <param name="faultInfo">A FaultInfo structure containing details about the exception.</param>
        public SystemFaultException(FaultInfo faultInfo)
            : base(faultInfo)
        {
        }

        /// <summary>
        /// Protected constructor used by derived classes
        /// </summary>
        /// <param name="faultInfo">A FaultInfo structure containing details about the exception.</param>
        /// <param name="isFatal">Determines if this is a fatal XML error.</param>
        protected SystemFaultException(FaultInfo faultInfo, bool isFatal)
            : base(faultInfo, isFatal)
        {
        }
        #endregion
    } 
}
