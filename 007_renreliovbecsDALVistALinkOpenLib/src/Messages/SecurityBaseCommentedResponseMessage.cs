/*
 * Adds an optional user-facing Message to a status reply. A null Message is left out when writing,
 * and parsing gives null when no Message element exists, so null survives a round trip.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// A reply with a text for the user, in a Message element.
    /// </summary>
    public abstract class SecurityBaseCommentedResponseMessage : BaseResponseMessage
    {
        private const string XMLCONSTS_MESSAGE_NODE_NAME = "Message";

        protected SecurityBaseCommentedResponseMessage(ResponseStatus responseStatus, string message)
            : base(responseStatus)
        {
            Message = message;
        }

        protected SecurityBaseCommentedResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
            // ParseOptionalElementText uses GetElementsByTagName, which searches all descendants,
            // not just direct children, and takes the first match.
            Message = ParseOptionalElementText(rootElement, XMLCONSTS_MESSAGE_NODE_NAME);
        }

        public string Message { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            base.WriteMessageContent(writer);
            if (Message != null) writer.WriteElementString(XMLCONSTS_MESSAGE_NODE_NAME, Message);
        }
    }
}
