/*
 * Setup-and-intro reply. The server name and intro text are kept in a
 * RemoteServerSetupAndIntroInfo and written as one Intro element after the status attribute, with
 * serverName as an attribute and the intro as the element's text.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Reply to the setup-and-intro request: the server's name and its intro text.
    /// </summary>
    public class SecuritySetupAndIntroResponseMessage : BaseResponseMessage
    {
        private const string XMLCONSTS_INTRO_NODE_NAME = "Intro";

        public SecuritySetupAndIntroResponseMessage(RemoteServerSetupAndIntroInfo setupAndIntroInfo)
            : base(ResponseStatus.Success)
        {
            SetupAndIntroInfo = setupAndIntroInfo;
        }

        public SecuritySetupAndIntroResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
            XmlElement intro = XmlUtility.ParseGetRequiredElementByUniqueTagName(rootElement, XMLCONSTS_INTRO_NODE_NAME);
            // serverName is required, while the intro text comes from InnerText, so an empty Intro
            // element gives an empty string.
            SetupAndIntroInfo = new RemoteServerSetupAndIntroInfo(XmlUtility.ParseGetRequiredAttributeValue(intro, "serverName"), intro.InnerText);
        }

        public RemoteServerSetupAndIntroInfo SetupAndIntroInfo { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            base.WriteMessageContent(writer);
            writer.WriteStartElement(XMLCONSTS_INTRO_NODE_NAME);
            writer.WriteAttributeString("serverName", SetupAndIntroInfo.ServerName);
            // WriteString escapes markup characters, so intro text containing them reads back
            // unchanged through InnerText.
            writer.WriteString(SetupAndIntroInfo.IntroText);
            writer.WriteEndElement();
        }
    }
}
