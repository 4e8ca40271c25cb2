/*
 * Logout request with no content of its own. Its text is only the root element with the type and
 * version attributes written by VistALinkMessage.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Logs the user out.
    /// </summary>
    public class SecurityLogoutRequestMessage : VistALinkMessage
    {
        public SecurityLogoutRequestMessage()
        {
        }

        public SecurityLogoutRequestMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
