/*
 * Wraps one RpcRequest. Writing hands the root's content to RpcRequest.WriteRpcRequestToXml, and
 * parsing passes the whole root element, with a new RpcParameterXmlFactory, to RpcRequest's
 * constructor.
 */
using System;
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Carries one RPC request, written by RpcRequest itself.
    /// </summary>
    public class RpcRequestMessage : VistALinkMessage
    {
        public RpcRequestMessage(RpcRequest rpcRequest)
        {
            // A null request is rejected here because WriteMessageContent calls into it.
            if (rpcRequest == null) throw new ArgumentNullException("rpcRequest");
            RpcRequest = rpcRequest;
        }

        public RpcRequestMessage(XmlElement rootElement)
            : base(rootElement)
        {
            RpcRequest = new RpcRequest(rootElement, new RpcParameterXmlFactory());
        }

        public RpcRequest RpcRequest { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            RpcRequest.WriteRpcRequestToXml(writer);
        }
    }
}
