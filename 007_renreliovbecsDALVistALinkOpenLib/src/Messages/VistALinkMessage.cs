using System;
using System.Text;
using System.Xml;
using renrelio.VBECS.Communication.Common;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Base of every VistALink message. On the wire a message is one XML document,
    /// &lt;VistALinkMessage type="…class name…" version="1.0"&gt;…&lt;/VistALinkMessage&gt;; each
    /// class writes its own content and reads it back in its XmlElement constructor.
    /// </summary>
    public abstract class VistALinkMessage : IMessage
    {
        internal const string XMLCONSTS_ROOT_NODE_NAME = "VistALinkMessage";
        internal const string XMLCONSTS_TYPE_ATTRIBUTE_NAME = "type";
        internal const string XMLCONSTS_VERSION_ATTRIBUTE_NAME = "version";

        /// <summary>
        /// The protocol version this library speaks.
        /// </summary>
        public static readonly VersionNumber ProtocolVersion = new VersionNumber("1.0");

        protected VistALinkMessage()
        {
        }

        protected VistALinkMessage(XmlElement rootElement)
        {
            if (rootElement == null) throw new ArgumentNullException("rootElement");
        }

        /// <summary>
        /// Writes the attributes, then the child elements, of the root element.
        /// </summary>
        protected virtual void WriteMessageContent(XmlWriter writer)
        {
        }

        public string GetText()
        {
            var text = new StringBuilder();
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, NewLineHandling = NewLineHandling.Entitize };
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                writer.WriteStartElement(XMLCONSTS_ROOT_NODE_NAME);
                writer.WriteAttributeString(XMLCONSTS_TYPE_ATTRIBUTE_NAME, GetType().Name);
                writer.WriteAttributeString(XMLCONSTS_VERSION_ATTRIBUTE_NAME, ProtocolVersion.ToString());
                WriteMessageContent(writer);
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        /// <summary>
        /// Writes security codes as one obfuscated, semicolon-separated CDATA value.
        /// </summary>
        protected static void WriteSecurityCodes(XmlWriter writer, string elementName, params VistASecurityCode[] codes)
        {
            writer.WriteStartElement(elementName);
            writer.WriteCData(VistAObfuscator.Obfuscate(string.Join(";", Array.ConvertAll(codes, c => c.Code))));
            writer.WriteEndElement();
        }

        /// <exception cref="XmlParseException">If the element does not hold that many valid codes.</exception>
        protected static VistASecurityCode[] ParseSecurityCodes(XmlElement rootElement, string elementName, int count)
        {
            string raw = XmlUtility.ParseGetRequiredElementWithUniqueNameCDataValue(rootElement, elementName);
            try
            {
                string[] parts = VistAObfuscator.Deobfuscate(raw).Split(';');
                if (parts.Length != count) throw new ArgumentException(elementName);
                return Array.ConvertAll(parts, p => new VistASecurityCode(p));
            }
            catch (ArgumentException ae)
            {
                throw new XmlParseException(SR.Exceptions.SecurityLogonRequestUnableToParseAccessCodes(raw), ae);
            }
        }

        /// <summary>
        /// The text of the one child element of this name, or null when there is none.
        /// </summary>
        protected static string ParseOptionalElementText(XmlElement rootElement, string elementName)
        {
            XmlNodeList found = rootElement.GetElementsByTagName(elementName);
            return found.Count == 0 ? null : found[0].InnerText;
        }
    }
}
