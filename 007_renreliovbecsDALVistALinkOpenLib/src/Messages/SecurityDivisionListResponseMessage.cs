/*
 * Base for commented replies that also carry a DivisionInfoCollection. The collection is read from
 * the root by DivisionInfoCollection.Parse and written through its own WriteToXml, after the
 * status attribute and the Message.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// A commented reply that asks the user to choose one of the listed divisions.
    /// </summary>
    public abstract class SecurityDivisionListResponseMessage : SecurityBaseCommentedResponseMessage
    {
        protected SecurityDivisionListResponseMessage(string message, DivisionInfoCollection divisions)
            : base(ResponseStatus.Success, message)
        {
            Divisions = divisions;
        }

        protected SecurityDivisionListResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
            Divisions = DivisionInfoCollection.Parse(rootElement);
        }

        public DivisionInfoCollection Divisions { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            base.WriteMessageContent(writer);
            // Divisions is dereferenced here, so a message built with a null collection cannot be
            // written.
            Divisions.WriteToXml(writer);
        }
    }
}
