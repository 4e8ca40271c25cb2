using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Reply to the close request; the server closes its side after it.
    /// </summary>
    public class VistALinkCloseSocketResponseMessage : BaseResponseMessage
    {
        public VistALinkCloseSocketResponseMessage(ResponseStatus responseStatus)
            : base(responseStatus)
        {
        }

        public VistALinkCloseSocketResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
