namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// Thrown when a fault message says that the RPC failed on the remote system.
    /// </summary>
    public class RpcFaultException : SystemFaultException
    {
        /// <summary>
        /// Constructor accepting FaultInfo structure
        /// </summary>
        /// <param name="faultInfo">FaultInfo structure containting details about the exception</param>
        public RpcFaultException(FaultInfo faultInfo)
            : base(faultInfo)
        {
        }
    }
}
