/*
 * Accepts TCP clients on a background thread and keeps a list of them until each disconnects.
 * Start creates the listener and the accept thread. Each accepted socket becomes a TcpChannel with
 * a UTF-8 EOT protocol and no factory, so it receives TextMessages. The channel is added to the
 * shared list, announced, and only then opened. Stop sets the stopping flag before closing the
 * listener, so the accept failure that follows is not reported as fatal, and then disconnects the
 * remaining clients.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using renrelio.VBECS.Communication.Channels;
using renrelio.VBECS.Communication.Protocols;

namespace renrelio.VBECS.Communication.Server
{
    /// <summary>
    /// Listens on an endpoint and accepts clients on a background thread. Each client is announced
    /// by ClientConnected before it reads its first message. Stop ends listening and disconnects the
    /// clients; any other end of listening raises FatalErrorOccured.
    /// </summary>
    internal class TcpServer : IServer
    {
        private readonly IPEndPoint _endPoint;
        private readonly List<TcpChannel> _clients = new List<TcpChannel>();
        private TcpListener _listener;
        private Thread _thread;
        /// <summary>
        /// Set by the thread that calls Stop and read by the accept thread after AcceptSocket
        /// fails; volatile so that thread sees the new value.
        /// </summary>
        private volatile bool _stopping;

        internal TcpServer(IPEndPoint endPoint)
        {
            _endPoint = endPoint;
        }

        public event EventHandler<ThreadExceptionEventArgs> FatalErrorOccured;
        public event EventHandler<ClientDummyEventArgs> ClientConnected;
        public event EventHandler<ClientDummyEventArgs> ClientDisconnected;

        public void Start()
        {
            _stopping = false;
            _listener = new TcpListener(_endPoint);
            _listener.Start();
            _thread = new Thread(accept_loop) { IsBackground = true, Name = "TcpServer " + _endPoint };
            _thread.Start();
        }

        public void Stop()
        {
            _stopping = true;
            _listener.Stop();
            _thread.Join();

            TcpChannel[] clients;
            // Disconnected's handler removes the client from this list, so the loop walks a copy
            // rather than the list itself.
            lock (_clients) clients = _clients.ToArray();
            foreach (TcpChannel client in clients)
                client.Disconnect();
        }

        private void accept_loop()
        {
            try
            {
                while (true)
                {
                    TcpChannel client = new TcpChannel(_listener.AcceptSocket(), new MessagesProtocolEot(null, null));
                    lock (_clients) _clients.Add(client);
                    // Attached before Open, so a client whose peer closes at once is still removed
                    // and announced.
                    client.Disconnected += (sender, e) =>
                    {
                        lock (_clients) _clients.Remove(client);
                        ClientDisconnected?.Invoke(this, new ClientDummyEventArgs(client));
                    };
                    ClientConnected?.Invoke(this, new ClientDummyEventArgs(client));
                    // Reading starts only after ClientConnected, so handlers can subscribe to
                    // MessageReceived before the first message arrives.
                    client.Open();
                }
            }
            catch (Exception ex)
            {
                if (!_stopping)
                    FatalErrorOccured?.Invoke(this, new ThreadExceptionEventArgs(ex));
            }
        }
    }
}
