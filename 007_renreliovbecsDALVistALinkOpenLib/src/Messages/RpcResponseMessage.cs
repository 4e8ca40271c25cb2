/*
 * Reply holding an RPC's raw result string. Built locally it is always marked Success, and it is
 * written as the status attribute followed by a Response element whose text is the result.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// The raw result of an RPC, in a Response element.
    /// </summary>
    public class RpcResponseMessage : BaseResponseMessage
    {
        private const string XMLCONSTS_RESPONSE_NODE_NAME = "Response";

        public RpcResponseMessage(string rawRpcResult)
            : base(ResponseStatus.Success)
        {
            RawRpcResult = rawRpcResult;
        }

        public RpcResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
            // InnerText joins all text below Response, so an empty element yields an empty string
            // rather than null.
            RawRpcResult = XmlUtility.ParseGetRequiredElementByUniqueTagName(rootElement, XMLCONSTS_RESPONSE_NODE_NAME).InnerText;
        }

        public string RawRpcResult { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            base.WriteMessageContent(writer);
            writer.WriteElementString(XMLCONSTS_RESPONSE_NODE_NAME, RawRpcResult);
        }
    }
}
