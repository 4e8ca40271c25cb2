namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// This exception is thrown by the RpcBroker when a response
    /// is not received within the timeout specified via the request
    /// </summary>
    public class RpcTimeoutException : RpcFaultException
    {
        /// <summary>
        /// Constructor accepting FaultInfo structure
        /// </summary>
        /// <param name="faultInfo">FaultInfo structure containting details about the exception</param>
        public RpcTimeoutException(FaultInfo faultInfo)
            : base(faultInfo)
        {
            
        }        
    }
}
