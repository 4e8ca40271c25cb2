using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using renrelio.VBECS.Communication.Clients;
using renrelio.VBECS.Communication.Common;
using renrelio.VBECS.Communication.Protocols;

namespace renrelio.VBECS.Communication.Channels
{
    /// <summary>
    /// One TCP connection carrying the protocol's frames: a client that connects to an endpoint, or
    /// a connection a server accepted. While connected, a background thread reads the frames and
    /// raises MessageReceived for each; the end of the stream, a read error or Disconnect closes the
    /// connection and raises Disconnected once.
    /// </summary>
    public class TcpChannel : IClient, IMessager
    {
        private static long _lastId;

        private readonly object _sync = new object();
        private readonly object _closeLock = new object();
        private readonly object _writeLock = new object();
        private readonly IPEndPoint _endPoint;
        private readonly MessagesProtocolEot _protocol;
        private readonly IPinger _pinger;
        private Socket _socket;
        private NetworkStream _stream;

        public TcpChannel(IPEndPoint endPoint, MessagesProtocolEot protocol, IPinger pinger)
        {
            _endPoint = endPoint;
            _protocol = protocol;
            _pinger = pinger;
        }

        /// <summary>
        /// A connection a server accepted; it reads once Open is called.
        /// </summary>
        internal TcpChannel(Socket socket, MessagesProtocolEot protocol)
        {
            _protocol = protocol;
            _socket = socket;
            _stream = new NetworkStream(socket, true);
            CommunicationStatus = CommunicationStatus.Connected;
        }

        public event EventHandler Disconnected;
        public event EventHandler<MessageEventArgs> MessageReceived;

        public long Id { get; } = Interlocked.Increment(ref _lastId);
        public CommunicationStatus CommunicationStatus { get; private set; }
        public DateTime LastReceivedTime { get; private set; }
        public DateTime LastSentTime { get; private set; }

        /// <summary>
        /// Connects to the endpoint; a refused or failed connection throws SocketException.
        /// </summary>
        public void Connect()
        {
            lock (_sync)
            {
                if (CommunicationStatus != CommunicationStatus.Disconnected)
                    throw new InvalidOperationException("The channel is already connected.");
                CommunicationStatus = CommunicationStatus.Connecting;
            }

            Socket socket = new Socket(_endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.Connect(_endPoint);
            }
            catch
            {
                socket.Close();
                CommunicationStatus = CommunicationStatus.Disconnected;
                throw;
            }

            _socket = socket;
            _stream = new NetworkStream(socket, true);
            CommunicationStatus = CommunicationStatus.Connected;
            Open();
            _pinger.Start(this);
        }

        internal void Open()
        {
            new Thread(read_loop) { IsBackground = true, Name = "TcpChannel " + Id }.Start();
        }

        public void Disconnect()
        {
            close();
        }

        public void Send(IMessage message)
        {
            if (CommunicationStatus != CommunicationStatus.Connected)
                throw new InvalidOperationException("The channel is not connected.");
            try
            {
                lock (_writeLock)
                    _protocol.WriteMessage(_stream, message);
            }
            catch (Exception)
            {
                close();
                throw;
            }
            LastSentTime = DateTime.Now;
        }

        private void read_loop()
        {
            Stream reader = new BufferedStream(_stream);
            try
            {
                IMessage message;
                while ((message = _protocol.ReadMessage(reader)) != null)
                {
                    LastReceivedTime = DateTime.Now;
                    MessageReceived?.Invoke(this, new MessageEventArgs(message));
                }
            }
            catch (Exception)
            {
                // A read error, or a fault in a handler, ends the connection like a close by the peer.
            }
            close();
        }

        /// <summary>
        /// A close already running on another thread (the peer closed) is waited for, so that a local
        /// Disconnect returns only after Disconnected has been raised.
        /// </summary>
        private void close()
        {
            lock (_closeLock)
            {
                lock (_sync)
                {
                    if (CommunicationStatus != CommunicationStatus.Connected)
                        return;
                    CommunicationStatus = CommunicationStatus.Disconnected;
                }

                _pinger?.Stop();
                try
                {
                    _socket.Shutdown(SocketShutdown.Both);
                }
                catch (SocketException)
                {
                    // The other end is already gone.
                }
                _stream.Dispose();
                Disconnected?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
