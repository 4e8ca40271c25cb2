using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Asks the server to close the link.
    /// </summary>
    public class VistALinkCloseSocketRequestMessage : VistALinkMessage
    {
        public VistALinkCloseSocketRequestMessage()
        {
        }

        public VistALinkCloseSocketRequestMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
