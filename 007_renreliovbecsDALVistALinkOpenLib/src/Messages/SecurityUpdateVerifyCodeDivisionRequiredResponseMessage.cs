using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// The verify code was changed, and now the user must choose one of the listed divisions.
    /// </summary>
    public class SecurityUpdateVerifyCodeDivisionRequiredResponseMessage : SecurityDivisionListResponseMessage
    {
        public SecurityUpdateVerifyCodeDivisionRequiredResponseMessage(string message, DivisionInfoCollection divisions)
            : base(message, divisions)
        {
        }

        public SecurityUpdateVerifyCodeDivisionRequiredResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
