using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Asks for the logged-on user's DUZ, name and division.
    /// </summary>
    public class SecurityGetUserDemographicsRequestMessage : VistALinkMessage
    {
        public SecurityGetUserDemographicsRequestMessage()
        {
        }

        public SecurityGetUserDemographicsRequestMessage(XmlElement rootElement)
            : base(rootElement)
        {
        }
    }
}
