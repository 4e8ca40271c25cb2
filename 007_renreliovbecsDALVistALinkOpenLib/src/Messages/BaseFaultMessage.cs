/*
 * Base for fault messages: it holds a FaultInfo, either given directly or read from the Fault
 * element under the message root, and writes it back as that same Fault element. The element
 * carries errorCode and errorType attributes and FaultString and ErrorMessage children. On
 * reading, only the fault string must be non-blank; the error code, error type and error message
 * may be absent.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// The server reports an exception instead of a reply:
    /// &lt;Fault errorCode="…" errorType="…"&gt;&lt;FaultString&gt;…&lt;/FaultString&gt;&lt;ErrorMessage&gt;…&lt;/ErrorMessage&gt;&lt;/Fault&gt;.
    /// </summary>
    public abstract class BaseFaultMessage : VistALinkMessage
    {
        private const string XMLCONSTS_FAULT_NODE_NAME = "Fault";
        private const string XMLCONSTS_FAULT_STRING_NODE_NAME = "FaultString";
        private const string XMLCONSTS_ERROR_MESSAGE_NODE_NAME = "ErrorMessage";

        /// <summary>
        /// This constructor is used when building a fault to send. faultInfo is stored as given,
        /// and WriteMessageContent reads all four of its fields, so it needs a non-null value.
        /// </summary>
        protected BaseFaultMessage(FaultInfo faultInfo)
        {
            FaultInfo = faultInfo;
        }

        /// <exception cref="XmlParseException">If the fault has no fault string.</exception>
        protected BaseFaultMessage(XmlElement rootElement)
            : base(rootElement)
        {
            XmlElement fault = XmlUtility.ParseGetRequiredElementByUniqueTagName(rootElement, XMLCONSTS_FAULT_NODE_NAME);
            // ParseOptionalElementText returns null when there is no FaultString child, so a
            // missing element and a blank one both fail the check below.
            string faultString = ParseOptionalElementText(fault, XMLCONSTS_FAULT_STRING_NODE_NAME);
            if (string.IsNullOrWhiteSpace(faultString)) throw new XmlParseException(SR.Exceptions.FaultMessageFaultStringCannotBeEmpty());
            // GetAttribute yields an empty string, not null, for a missing errorCode or errorType,
            // while ErrorMessage stays null when its element is absent.
            FaultInfo = new FaultInfo(faultString, fault.GetAttribute("errorCode"), fault.GetAttribute("errorType"),
                                      ParseOptionalElementText(fault, XMLCONSTS_ERROR_MESSAGE_NODE_NAME));
        }

        public FaultInfo FaultInfo { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            writer.WriteStartElement(XMLCONSTS_FAULT_NODE_NAME);
            writer.WriteAttributeString("errorCode", FaultInfo.ErrorCode);
            writer.WriteAttributeString("errorType", FaultInfo.ErrorType);
            writer.WriteElementString(XMLCONSTS_FAULT_STRING_NODE_NAME, FaultInfo.FaultString);
            writer.WriteElementString(XMLCONSTS_ERROR_MESSAGE_NODE_NAME, FaultInfo.ErrorMessage);
            writer.WriteEndElement();
        }
    }
}
