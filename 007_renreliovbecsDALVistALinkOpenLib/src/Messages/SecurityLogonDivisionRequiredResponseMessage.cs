using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// The logon was accepted, but the user must choose one of the listed divisions.
    /// </summary>
    public class SecurityLogonDivisionRequiredResponseMessage : SecurityDivisionListResponseMessage
    {
        public SecurityLogonDivisionRequiredResponseMessage(string message, DivisionInfoCollection divisions)
            : base(message, divisions)
        {
        }

        public SecurityLogonDivisionRequiredResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
