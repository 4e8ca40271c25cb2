using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// A fault outside security: the RPC failed, timed out, or the link is unusable (see FaultInfo.ErrorType).
    /// </summary>
    public class SystemFaultMessage : BaseFaultMessage
    {
        public SystemFaultMessage(FaultInfo faultInfo)
            : base(faultInfo)
        {
        }

        public SystemFaultMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
