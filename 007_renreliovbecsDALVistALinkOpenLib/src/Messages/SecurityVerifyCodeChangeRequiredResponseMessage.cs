using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// The codes were right, but the verify code must be changed before the logon completes.
    /// </summary>
    public class SecurityVerifyCodeChangeRequiredResponseMessage : SecurityBaseCommentedResponseMessage
    {
        public SecurityVerifyCodeChangeRequiredResponseMessage(string message)
            : base(ResponseStatus.Success, message)
        {
        }

        public SecurityVerifyCodeChangeRequiredResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
