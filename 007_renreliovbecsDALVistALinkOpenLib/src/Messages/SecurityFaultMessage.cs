using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// A fault in the security part of a request (logon, codes).
    /// </summary>
    public class SecurityFaultMessage : BaseFaultMessage
    {
        public SecurityFaultMessage(FaultInfo faultInfo)
            : base(faultInfo)
        {
        }

        public SecurityFaultMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
