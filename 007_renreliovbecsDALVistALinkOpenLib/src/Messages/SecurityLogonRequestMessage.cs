/*
 * Logon request holding the access and verify codes plus a verify-code-change flag. Both codes
 * travel together in one AvCodes element: WriteSecurityCodes encodes them and ParseSecurityCodes
 * splits them back. The flag is a root attribute.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Logon with access and verify codes (sent obfuscated); the flag asks to change the verify
    /// code as part of the logon.
    /// </summary>
    public class SecurityLogonRequestMessage : VistALinkMessage
    {
        private const string XMLCONSTS_CODES_NODE_NAME = "AvCodes";
        private const string XMLCONSTS_CHANGE_VERIFY_CODE_ATTRIBUTE_NAME = "requestVerifyCodeChange";

        public SecurityLogonRequestMessage(VistASecurityCode accessCode, VistASecurityCode verifyCode, bool requestVerifyCodeChange)
        {
            AccessCode = accessCode;
            VerifyCode = verifyCode;
            RequestVerifyCodeChange = requestVerifyCodeChange;
        }

        public SecurityLogonRequestMessage(XmlElement rootElement)
            : base(rootElement)
        {
            // The count of 2 fixes the order, access code first and verify code second, which
            // matches the argument order in WriteMessageContent.
            VistASecurityCode[] codes = ParseSecurityCodes(rootElement, XMLCONSTS_CODES_NODE_NAME, 2);
            AccessCode = codes[0];
            VerifyCode = codes[1];
            // Only the exact lowercase text "true" sets the flag; "True", "1" or a missing
            // attribute all read as false.
            RequestVerifyCodeChange = rootElement.GetAttribute(XMLCONSTS_CHANGE_VERIFY_CODE_ATTRIBUTE_NAME) == "true";
        }

        public VistASecurityCode AccessCode { get; }
        public VistASecurityCode VerifyCode { get; }
        public bool RequestVerifyCodeChange { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            // XmlWriter requires attributes before child content, so the flag is written before
            // the codes element.
            writer.WriteAttributeString(XMLCONSTS_CHANGE_VERIFY_CODE_ATTRIBUTE_NAME, RequestVerifyCodeChange ? "true" : "false");
            WriteSecurityCodes(writer, XMLCONSTS_CODES_NODE_NAME, AccessCode, VerifyCode);
        }
    }
}
