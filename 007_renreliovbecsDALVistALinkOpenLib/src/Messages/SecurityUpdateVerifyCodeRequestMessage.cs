/*
 * Verify-code change request. The old code, the new code and its repeat are packed into a single
 * VcCodes element by WriteSecurityCodes and read back by ParseSecurityCodes, which demands exactly
 * three parts.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Changes the verify code: the old code, the new one and the new one again (sent obfuscated).
    /// </summary>
    public class SecurityUpdateVerifyCodeRequestMessage : VistALinkMessage
    {
        private const string XMLCONSTS_CODES_NODE_NAME = "VcCodes";

        public SecurityUpdateVerifyCodeRequestMessage(VistASecurityCode oldVerifyCode, VistASecurityCode newVerifyCode, VistASecurityCode newVerifyCodeCheck)
        {
            OldVerifyCode = oldVerifyCode;
            NewVerifyCode = newVerifyCode;
            NewVerifyCodeCheck = newVerifyCodeCheck;
        }

        public SecurityUpdateVerifyCodeRequestMessage(XmlElement rootElement)
            : base(rootElement)
        {
            // Positions are fixed: 0 is the old code, 1 the new code and 2 its check copy, which
            // matches the argument order in WriteMessageContent.
            VistASecurityCode[] codes = ParseSecurityCodes(rootElement, XMLCONSTS_CODES_NODE_NAME, 3);
            OldVerifyCode = codes[0];
            NewVerifyCode = codes[1];
            NewVerifyCodeCheck = codes[2];
        }

        public VistASecurityCode OldVerifyCode { get; }
        public VistASecurityCode NewVerifyCode { get; }
        public VistASecurityCode NewVerifyCodeCheck { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            // The codes are joined with semicolons before encoding, so a semicolon inside a code
            // changes the part count, and reading then fails.
            WriteSecurityCodes(writer, XMLCONSTS_CODES_NODE_NAME, OldVerifyCode, NewVerifyCode, NewVerifyCodeCheck);
        }
    }
}
