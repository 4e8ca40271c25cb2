/*
 * Logon refusal. Built locally it always carries ResponseStatus.Failure, while a parsed one takes
 * whatever defined status the XML holds. The reason is read as the optional Message.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// The logon was refused; Message says why.
    /// </summary>
    public class SecurityLogonFailureResponseMessage : SecurityBaseCommentedResponseMessage
    {
        public SecurityLogonFailureResponseMessage(string message)
            : base(ResponseStatus.Failure, message)
        {
        }

        public SecurityLogonFailureResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
