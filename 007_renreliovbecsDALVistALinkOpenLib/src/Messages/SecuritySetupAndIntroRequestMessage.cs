using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Opens the logon dialogue; the server answers with its setup and intro information.
    /// </summary>
    public class SecuritySetupAndIntroRequestMessage : VistALinkMessage
    {
        public SecuritySetupAndIntroRequestMessage()
        {
        }

        public SecuritySetupAndIntroRequestMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
