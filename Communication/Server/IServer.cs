using System;
using System.Threading;

namespace renrelio.VBECS.Communication.Server
{
    /// <summary>
    /// A TCP message server: tells of each client that connects or disconnects, and of a fault that
    /// ends its listening.
    /// </summary>
    public interface IServer
    {
        event EventHandler<ThreadExceptionEventArgs> FatalErrorOccured;
        event EventHandler<ClientDummyEventArgs> ClientConnected;
        event EventHandler<ClientDummyEventArgs> ClientDisconnected;
        void Start();
        void Stop();
    }
}
