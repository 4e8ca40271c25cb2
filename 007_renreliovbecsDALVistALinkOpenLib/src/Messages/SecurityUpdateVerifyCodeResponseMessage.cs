using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Result of a verify-code change: Success, or Failure with the reason in Message.
    /// </summary>
    public class SecurityUpdateVerifyCodeResponseMessage : SecurityBaseCommentedResponseMessage
    {
        public SecurityUpdateVerifyCodeResponseMessage(ResponseStatus responseStatus, string message)
            : base(responseStatus, message)
        {
        }

        public SecurityUpdateVerifyCodeResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
