using System;
using System.Net;
using System.Reflection;
using System.Net.Sockets;
using VBECS.Shared.AppServices;
using renrelio.VBECS.Communication.Clients;
using renrelio.VBECS.Communication.Common;
using renrelio.VBECS.Communication.Channels;
using renrelio.VBECS.Communication.Protocols;
using renrelio.vbecs.DAL.VistALink.OpenLibrary;
using renrelio.VBECS.Communication.Utils;
using renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages;


namespace renrelio.vbecs.DAL.VistALink.Client
{
    /// <summary>
    /// Client side of one link to a VistA server. Every request goes through a single
    /// SequentialMessager that also carries the VistaLinkPinger heartbeats. ConnectionStateChanged
    /// reports true after Connect and false whenever the messager reports a disconnect.
    /// </summary>
    public class VistALinkClientConnection : IDisposable
    {
        private readonly ILogger _logger = LogManager.Instance().LoggerLocator.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly VistALinkFaultExceptionFactory _faultXcpFactory = new VistALinkFaultExceptionFactory();
        private readonly SequentialMessager<VistaLinkPinger> _messager;

        public event VistALinkConnectionStateChangedDelegate ConnectionStateChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="VistALinkClientConnection"/> class.
        /// </summary>
        /// <param name="serverConnectionInfo">The server connection info object.</param>
        /// <param name="client">The client that uses as underlying client for communication. If not specified,
        /// the default client created via <see cref="ClientFactory"/> will be used.</param>
        public VistALinkClientConnection(ServerConnectionInfo serverConnectionInfo, IClient client = null)
        {
            // Rejected at once because the default client's endpoint is built from this object's
            // address and port.
            if (serverConnectionInfo == null) throw new ArgumentNullException("serverConnectionInfo");
            this.ServerConnectionInfo = serverConnectionInfo;
            
            // The default RPC timeout given here is the messager's fallback. SendReceiveMessage
            // still passes a timeout on every call.
            _messager = new SequentialMessager<VistaLinkPinger>(
                client ?? ClientFactory.CreateClient<MockPinger>(
                    new IPEndPoint(serverConnectionInfo.IPAddress, serverConnectionInfo.PortNumber),
                    new MessagesProtocolEot(null, new VistaLinkMessageFactory())),
                GlobalConfig.DefaultRpcRequestTimeout.ToInt32Milliseconds()
                );

        }

        /// <summary>
        /// Used for establishing a connection to a specified server.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If communication status is Connected.</exception>
        public void Connect()
        {
            // Only the Connected status blocks a new attempt. Any other status goes on to connect
            // again.
            if (_messager.CommunicationStatus == CommunicationStatus.Connected)
            {
                throw new InvalidOperationException(SR.Exceptions.VistALinkConnectionIsAlreadyOpen());
            }

            try
            {
                _logger.Debug(string.Format("Start connect to VistA server: IP={0}, PORT={1}", ServerConnectionInfo.IPAddress,
                ServerConnectionInfo.PortNumber));
                // Subscribed before connecting, so a drop that happens during or right after the
                // connect is still reported to listeners; once only, however often Connect is called.
                _messager.Disconnected -= client_on_disconnected;
                _messager.Disconnected += client_on_disconnected;
                _messager.Connect();
            }
            catch (Exception ex)
            {
                _logger.Error("Can't connect to VistA server", ex);
                // Socket and timeout failures become VistALinkNetworkErrorException, so callers
                // can catch one network error type; any other failure is re-thrown as it is.
                if (ex is SocketException || ex is TimeoutException)
                {
                    _logger.Debug("SocketException and TimeoutException are wrapped to VistALinkNetworkErrorException and re-throwed");
                    throw new VistALinkNetworkErrorException(SR.Exceptions.GeneralNetworkError(), ex);
                }
                throw;
            }

            _logger.Debug("Successfully connected to VistA server");
            // Raised only after the messager's Connect call has returned.
            OnConnectionStateChanged(new VistALinkConnectionStateChangedEventArgs(true));
        }

        /// <summary>
        /// Handles the Disconnected event of the messager.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The event data.</param>
        private void client_on_disconnected(object sender, EventArgs eventArgs)
        {
            _logger.Debug("client_on_disconnected called, inform subscribers");
            this.OnConnectionStateChanged(new VistALinkConnectionStateChangedEventArgs(false));
        }

        #region Properties
        public bool IsConnected
        {
            get { return _messager.CommunicationStatus == CommunicationStatus.Connected; }
        }

        public ServerConnectionInfo ServerConnectionInfo { get; }
        #endregion

        #region Methods
        #region Send/Receive methods (Send/Receive RPC message, Send/Receive generic message)
        /// <summary>
        /// Send VistALink messages to the M Server.
        /// Receive response message from the M Server.
        /// </summary>
        /// <param name="clientMessage">message to be sent.</param>
        /// <returns>Response message from the server.</returns>
        public VistALinkMessage SendReceiveMessage(VistALinkMessage clientMessage)
        {
            try
            {
                _logger.Debug("Start SendReceive a message");
                // An RpcRequestMessage uses its own RPC timeout. Any other message, including a
                // close request, uses the global default. For example, an RPC timeout of 45
                // seconds waits 45000 ms.
                var serverMessage = (VistALinkMessage)_messager.SendReceive(clientMessage,
                    (clientMessage as RpcRequestMessage)?.RpcRequest.RpcTimeout.ToInt32Milliseconds() ?? GlobalConfig.DefaultRpcRequestTimeout.ToInt32Milliseconds());

                // Messages of this type are ultimately generated because of an exception
                // on the mumps server. They contain information about the type of 
                // exception that occurred and more.
                if (serverMessage is BaseFaultMessage serverMessageAsFault)
                {
                    _logger.Debug(string.Format("SendReceiveMessage: BaseFaultMessage received: {0}{1}Exception is re-throwed in VistALinkFaultException.", serverMessageAsFault.FaultInfo, Environment.NewLine));

                    // would suggest this occurring where the action failed
                    // on the mumps side but the interfaces remain the same.
                    throw _faultXcpFactory.CreateVistALinkExceptionFromFaultMessage(serverMessageAsFault);
                }

                _logger.Debug("SendReceiveMessage: Message successfully received");

                // The server has already answered the close request, so only the local socket is
                // dropped. Passing false avoids sending a second close request over a link the
                // server is closing.
                if (clientMessage is VistALinkCloseSocketRequestMessage)
                {
                    _logger.Debug("SendReceiveMessage: request message was VistALinkCloseSocketRequestMessage, so disconnect from Vista without notification.");
                    this.Disconnect(false);
                }

                return serverMessage;
            }
            catch (VistALinkFaultException ex)
            {
                // A non-fatal fault leaves the link open for further requests. The caller gets the
                // fault either way.
                if (ex.IsFatal)
                {
                    _logger.Error("SendReceiveMessage: Fatal VistALinkFaultException received, disconnect from Vista without notification");
                    this.Disconnect(false);
                }
                _logger.Debug("SendReceiveMessage: VistALinkFaultException received and re-throwed");
                throw;
            }
            catch (Exception ex)
            {
                _logger.Error("SendReceiveMessage: exception is received, disconnect from Vista without notification and re-throw currect exception as VistALinkFaultException", ex);
                this.Disconnect(false);

                throw new VistALinkNetworkErrorException(
                    "VistALink: failed to Send/Receive message. Error: " + ex.Message, ex);
            }
        }
        #endregion

        /// <summary>
        /// Used to disconnect from an M Server.
        /// </summary>
        private void Disconnect(bool notifyServer)
        {
            _logger.Debug(string.Format("Disconnects from VistA server {0} prior notification", notifyServer ? "with" : "without"));
            // The close request has to be sent while the link is still open, so it comes before
            // the messager disconnects; the messager disconnects even when the request fails.
            try
            {
                if (notifyServer)
                    notify_vista_about_disconnect();
            }
            finally
            {
                _messager.Disconnect();
            }
        }

        /// <summary>
        /// Notify VistA about disconnect. VistA may send notification to user or perform a specific operation after a client was disconnect
        /// </summary>
        private void notify_vista_about_disconnect()
        {
            VistALinkCloseSocketResponseMessage serverMessage;
            try
            {
                // A reply of any other type fails this cast inside the try block and is reported
                // as a network error.
                serverMessage = (VistALinkCloseSocketResponseMessage)_messager.SendReceive(new VistALinkCloseSocketRequestMessage());
            }
            catch (Exception ex)
            {
                throw new VistALinkNetworkErrorException(SR.Exceptions.GeneralNetworkError(), ex);
            }

            if (!(((BaseResponseMessage)serverMessage).ResponseStatus == ResponseStatus.Success))
                throw new VistALinkException(SR.Exceptions.ServerFailureWhileClosingConnection());
        }

        /// <summary>
        /// Raises the <see cref="ConnectionStateChanged"/> event. 
        /// </summary>
        /// <param name="eventArgs">The <see cref="renrelio.vbecs.DAL.VistALink.Client.VistALinkConnectionStateChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnConnectionStateChanged(VistALinkConnectionStateChangedEventArgs eventArgs)
        {
            // Does nothing when no listener is attached.
            ConnectionStateChanged?.Invoke(this, eventArgs);
        }

        ~VistALinkClientConnection()
        {
            this.Dispose(false);
        }
        #region IDisposable Members
        /// <summary>
        /// Free all resources owned by the object.
        /// </summary>
        public void Dispose()
        {
            _logger.Debug("Dispose");
            // dispose of the managed and unmanaged resources
            GC.SuppressFinalize(this);
            this.Dispose(true);
        }

        public void Close()
        {
            _logger.Debug("Close");
            this.Dispose();
        }

        /// <summary>
        /// Shared by Dispose and the finalizer. disposing is true only when called from Dispose.
        /// </summary>
        private void Dispose(bool disposing)
        {
            _logger.Debug("Dispose, disposing=" + disposing);
            // The lock makes a Dispose call and a finalizer run on the same object disconnect one
            // at a time.
            lock (this)
            {
                // The server is told about the close only on an explicit Dispose of a connected
                // link. The finalizer path never sends a message, because other managed objects
                // may already have been finalized.
                try
                {
                    if (disposing && _messager.CommunicationStatus == CommunicationStatus.Connected)
                        Disconnect(true);
                    else
                        Disconnect(false);
                }
                finally
                {
                    // Removed only after disconnecting, so the handler stays attached while the link
                    // is being closed.
                    _messager.Disconnected -= client_on_disconnected;
                }
            }
        }
        #endregion
        #endregion
    }

    public class VistALinkClientRPCException : VistALinkException
    {
        public VistALinkClientRPCException()
        {}
        public VistALinkClientRPCException(string message)
            : base(message)
        { }

        public VistALinkClientRPCException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }

    public delegate void VistALinkConnectionStateChangedDelegate(object sender, VistALinkConnectionStateChangedEventArgs e);

    public class VistALinkConnectionStateChangedEventArgs : EventArgs
    {
        private bool _isAvailable;

        public VistALinkConnectionStateChangedEventArgs(bool isAvailable)
        {
            _isAvailable = isAvailable;
        }

        public bool IsAvailable
        {
            get { return _isAvailable; }
        }
    }

    public class VistALinkNetworkErrorException : VistALinkException
    {
        public VistALinkNetworkErrorException() { }
        public VistALinkNetworkErrorException(string message) : base(message) { }
        public VistALinkNetworkErrorException(string message, Exception innerException) : base(message, innerException) { }
    }
}
