using System;
using renrelio.VBECS.Communication.Clients;

namespace renrelio.VBECS.Communication.Server
{
    /// <summary>
    /// Names the client that connected or disconnected. The client is also an IMessager.
    /// </summary>
    public class ClientDummyEventArgs : EventArgs
    {
        public ClientDummyEventArgs(IClient client)
        {
            Client = client;
        }

        public IClient Client { get; }
    }
}
