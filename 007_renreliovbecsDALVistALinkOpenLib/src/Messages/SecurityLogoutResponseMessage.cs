/*
 * Logout reply carrying just the status attribute. Built locally it is always Success, but parsing
 * keeps any defined status found in the XML.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Reply to a logout.
    /// </summary>
    public class SecurityLogoutResponseMessage : BaseResponseMessage
    {
        public SecurityLogoutResponseMessage()
            : base(ResponseStatus.Success)
        {
        }

        public SecurityLogoutResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
