/*
 * Division choice, sent as one divisionIen attribute on the root. Only the IEN of the given
 * DivisionInfo is kept, so nothing else about that division is sent or read back.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Chooses the division to log on to, by its IEN.
    /// </summary>
    public class SecuritySelectDivisionRequestMessage : VistALinkMessage
    {
        private const string XMLCONSTS_DIVISION_IEN_ATTRIBUTE_NAME = "divisionIen";

        public SecuritySelectDivisionRequestMessage(DivisionInfo division)
        {
            // The IEN is taken as is; only the parsing constructor rejects a blank one.
            DivisionIen = division.Ien;
        }

        /// <exception cref="XmlParseException">If no IEN is given.</exception>
        public SecuritySelectDivisionRequestMessage(XmlElement rootElement)
            : base(rootElement)
        {
            DivisionIen = rootElement.GetAttribute(XMLCONSTS_DIVISION_IEN_ATTRIBUTE_NAME);
            // GetAttribute gives an empty string for a missing attribute, so absent, empty and
            // whitespace-only values all fail here.
            if (string.IsNullOrWhiteSpace(DivisionIen)) throw new XmlParseException(SR.Exceptions.SecDivisionRequestMessageInvalidIEN(GetType().Name));
        }

        public string DivisionIen { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            writer.WriteAttributeString(XMLCONSTS_DIVISION_IEN_ATTRIBUTE_NAME, DivisionIen);
        }
    }
}
