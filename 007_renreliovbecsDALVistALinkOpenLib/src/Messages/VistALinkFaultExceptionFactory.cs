namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Maps a fault message to the exception that reports it.
    /// </summary>
    public class VistALinkFaultExceptionFactory
    {
        /// <summary>
        /// Security faults give SecurityFaultException; system faults give RpcFaultException,
        /// RpcTimeoutException or FatalSystemFaultException by their error type, else
        /// SystemFaultException.
        /// </summary>
        public VistALinkFaultException CreateVistALinkExceptionFromFaultMessage(BaseFaultMessage faultMessage)
        {
            if (faultMessage == null || faultMessage.FaultInfo == null)
                throw new VistALinkException(SR.Exceptions.FaultExceptionCorruptedFaultMessageReceived());

            FaultInfo faultInfo = faultMessage.FaultInfo;
            if (faultMessage is SecurityFaultMessage) return new SecurityFaultException(faultInfo);
            switch (faultInfo.ErrorType)
            {
                case FaultInfo.ErrorTypeRpc: return new RpcFaultException(faultInfo);
                case FaultInfo.ErrorTypeTimeout: return new RpcTimeoutException(faultInfo);
                case FaultInfo.ErrorTypeFatal: return new FatalSystemFaultException(faultInfo);
                default: return new SystemFaultException(faultInfo);
            }
        }
    }
}
