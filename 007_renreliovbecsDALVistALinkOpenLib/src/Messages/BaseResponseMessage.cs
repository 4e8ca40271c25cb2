/*
 * Base for replies whose outcome is a ResponseStatus kept in the root's status attribute. Derived
 * classes call base.WriteMessageContent first, so the attribute is written before any child
 * element.
 */
using System;
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// A reply that carries the outcome of its request in the root's status attribute.
    /// </summary>
    public abstract class BaseResponseMessage : VistALinkMessage
    {
        private const string XMLCONSTS_STATUS_ATTRIBUTE_NAME = "status";

        protected BaseResponseMessage(ResponseStatus responseStatus)
        {
            ResponseStatus = responseStatus;
        }

        /// <exception cref="XmlParseException">If the status is missing or unknown.</exception>
        protected BaseResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
            string status = XmlUtility.ParseGetRequiredAttributeValue(rootElement, XMLCONSTS_STATUS_ATTRIBUTE_NAME);
            ResponseStatus value;
            // Enum.TryParse also accepts numeric text such as "7", which yields an undefined
            // value; IsDefined rejects those, so only a defined member's name, e.g. "Success",
            // gets through.
            if (!Enum.TryParse(status, out value) || !Enum.IsDefined(typeof(ResponseStatus), value))
                throw new XmlParseException(SR.Exceptions.InvalidResponseStatusFoundDuringDeserialization(status, GetType().Name, string.Join(", ", Enum.GetNames(typeof(ResponseStatus)))));
            ResponseStatus = value;
        }

        public ResponseStatus ResponseStatus { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            writer.WriteAttributeString(XMLCONSTS_STATUS_ATTRIBUTE_NAME, ResponseStatus.ToString());
        }
    }
}
