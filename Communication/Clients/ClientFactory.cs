using System.Net;
using renrelio.VBECS.Communication.Channels;
using renrelio.VBECS.Communication.Common;
using renrelio.VBECS.Communication.Protocols;

namespace renrelio.VBECS.Communication.Clients
{
    /// <summary>
    /// Builds TCP clients.
    /// </summary>
    public static class ClientFactory
    {
        /// <summary>
        /// A client for the endpoint that frames messages with the protocol and runs a TPinger
        /// while connected. It connects when Connect is called.
        /// </summary>
        public static IClient CreateClient<TPinger>(IPEndPoint endPoint, MessagesProtocolEot protocol) where TPinger : IPinger, new()
        {
            return new TcpChannel(endPoint, protocol, new TPinger());
        }
    }
}
