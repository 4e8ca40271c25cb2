/*
 * Logon-complete reply with no content beyond the status attribute. The local constructor fixes it
 * at Success, while parsing accepts any defined status.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Logon complete.
    /// </summary>
    public class SecurityLogonSuccessResponseMessage : BaseResponseMessage
    {
        public SecurityLogonSuccessResponseMessage()
            : base(ResponseStatus.Success)
        {
        }

        public SecurityLogonSuccessResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
