using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Heartbeat; the reply carries the server's heartbeat rate.
    /// </summary>
    public class VistALinkHeartbeatRequestMessage : VistALinkMessage
    {
        public VistALinkHeartbeatRequestMessage()
        {
        }

        public VistALinkHeartbeatRequestMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
