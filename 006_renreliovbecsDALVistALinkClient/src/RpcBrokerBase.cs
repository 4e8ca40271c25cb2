using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using renrelio.vbecs.Common;
using renrelio.vbecs.DAL.VistALink.OpenLibrary;
using renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages;
using VBECS.Shared.AppServices;
using VBECS.Shared.Contracts;
using VBECS.Shared.Contracts.VistALink;

namespace renrelio.vbecs.DAL.VistALink.Client
{
    /// <summary>
    /// Base implementation of VistALink client (single logon per dll/app) rpc broker 
    /// </summary>
    public abstract class RpcBrokerBase: IBroker, IDisposable
    {
        #region Constants
        /// <summary>
        /// Only this base class and its subclasses replace this connection; Connect builds a new
        /// one for each attempt and Close sets it to null.
        /// </summary>
        protected VistALinkClientConnection _vlConnection;
        /// <summary>
        /// Set only after Logon returns without throwing and cleared by Close; IsConnected needs
        /// this flag as well as a live socket.
        /// </summary>
        private bool _isLoggedOn;

        /// <summary>
        /// Security context used by the ExecuteRpc overload that takes no context argument.
        /// </summary>
        private const string VbecsRpcSecurityContext = "VBECS VISTALINK CONTEXT";
        #endregion

        private DivisionInfo _remoteUserLogonDivisionInfo;
        private VistAUserInfo _userInfo;

        private readonly object _lockerObject = new object();
        /// <summary>
        /// The logger is keyed to the declaring type, so subclasses that declare their own logger
        /// write under their own type.
        /// </summary>
        private readonly ILogger _logger = global::VBECS.Shared.AppServices.LogManager.Instance().LoggerLocator.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Create instance of RPC Broker
        /// </summary>
        protected RpcBrokerBase()
        {
            // Stays null until the first Connect; EnsureConnectionIsAvailable relies on null to
            // tell "never connected" apart from "connected once and dropped".
            _vlConnection = null;
        }

        /// <summary>
        /// Continue Logon process
        /// </summary>
        protected abstract void Logon();

        /// <summary>
        /// Notify user about specific action.
        /// </summary>
        /// <param name="message">User message.</param>
        protected virtual void notify_user(string message)
        {
            // Default just logs; subclasses with a UI can override this to show the message to the
            // user.
            _logger.Info(message);
        }

        #region [ IBoker implementation ]

        /// <summary>
        /// A socket that is open but not logged on still counts as disconnected, so RPCs are
        /// refused until Logon has succeeded.
        /// </summary>
        public bool IsConnected => _vlConnection != null && _vlConnection.IsConnected && _isLoggedOn;
        public IVbecsEndPoint VistAEndPoint => _vlConnection?.ServerConnectionInfo;

        #region IBroker implementation

        /// <summary>
        /// Gets the VISTA UserInfo from the broker.
        /// </summary>
        /// <value>The user info</value>
        /// <remarks>Populated after logon verification</remarks>
        public VistAUserInfo UserInfo => _userInfo;

        /// <summary>
        /// Connect to VistA specified in the application configuration
        /// The application configuration must specify the endpoint as well
        /// as this broker should authenticate into VistA (verify/access/Duz).
        /// </summary>
        /// <param name="serverConnectionInfo">VistA connection information.</param>
        /// <param name="exceptionCallback">Call back delegate to farther process occurred exception.</param>
        /// <param name="nonBloking">Do not wait until current connection process is over, used by AcquerieVistaConnection method</param>
        /// <exception cref="ArgumentNullException">Throws if serverConnectionInfo paramiter is null are empty.</exception>
        /// <exception cref="ArgumentException">Throws if serverConnectionInfo paramiter is invalid.</exception>
        /// <exception cref="InvalidOperationException">Throws if UI can't provide vista user info.</exception>
        /// <returns>True if connection is successful.</returns>
        public bool Connect(IVbecsEndPoint serverConnectionInfo, Action<Exception> exceptionCallback, bool nonBloking = false)
        {
            // Every failure, including argument errors, reaches exceptionCallback and gives false;
            // callers never get an exception from this method.
            try
            {
                if (ReferenceEquals(serverConnectionInfo, null)) throw new ArgumentNullException("serverConnectionInfo");
                if (serverConnectionInfo.AddressType != VbecsEndPointAddressTypeEnum.Ip &&
                    serverConnectionInfo.AddressType != VbecsEndPointAddressTypeEnum.Fqdn)
                {
                    throw new ArgumentException("Only IP and FQDN addess types are supported", "serverConnectionInfo");
                }
                // Other endpoint types are turned into a ServerConnectionInfo because the
                // connection constructor below casts to that type.
                if (ReferenceEquals(serverConnectionInfo as ServerConnectionInfo, null))
                {
                    serverConnectionInfo = new ServerConnectionInfo
                        (serverConnectionInfo.AddressType == VbecsEndPointAddressTypeEnum.Fqdn
                         ? GetIpbyHostName(serverConnectionInfo.Address, serverConnectionInfo.PortNumber)
                         : System.Net.IPAddress.Parse(serverConnectionInfo.Address),
                         serverConnectionInfo.PortNumber);
                }

                // check and throw special exception in case if another connection process is pending
                // it is important to check this state not in lock 
                // since lock operator is blocking
                if (nonBloking) ensure_is_not_locked();

                lock (_lockerObject)
                {
                    // Reconnecting to the same address and port while logged on is a no-op, so
                    // repeated Connect calls do not drop a working session.
                    if (IsConnected && serverConnectionInfo.Address == VistAEndPoint?.Address && serverConnectionInfo.PortNumber == VistAEndPoint?.PortNumber)
                    {
                        _logger.Warn(string.Format("Rpc Broker is already logged on to: {0}:{1}", VistAEndPoint?.Address, VistAEndPoint?.PortNumber));
                        return true;
                    }

                    _logger.Debug(string.Format("Connect is called. IP: {0}, PORT: {1}", serverConnectionInfo.Address, serverConnectionInfo.PortNumber));

                    try
                    {
                        // if connection is open attempt to close it
                        try
                        {
                            // Unhook before closing so that closing the old connection does not
                            // send a "down" notice to subscribers during a reconnect.
                            if (_vlConnection != null)
                                _vlConnection.ConnectionStateChanged -= ConnectionStateChangedHandler;

                            _vlConnection?.Close();

                            _vlConnection = new VistALinkClientConnection((ServerConnectionInfo)serverConnectionInfo);
                            // Subscribe before Connect so a failure during the connection
                            // handshake is still reported.
                            _vlConnection.ConnectionStateChanged += ConnectionStateChangedHandler;
                            _vlConnection.Connect();
                        }
                        catch
                        {
                            _logger.Error("Connection to VistA failed. Close and re-throw exception");
                            throw;
                        }

                        _logger.Debug("Opened connection to VistA. Now trying to logon");
                        // Logon is the subclass step; if it throws, _isLoggedOn stays false and
                        // the outer catch closes the socket.
                        Logon();
                        _isLoggedOn = true;

                        _logger.Debug("Loggedon to VistA. Now trying to get user's information from VistA");
                        SecurityGetUserDemographicsResponseMessage response =
                            (SecurityGetUserDemographicsResponseMessage)
                                _vlConnection.SendReceiveMessage(new SecurityGetUserDemographicsRequestMessage());

                        // we need to globally cache local user information.
                        // need to get user's name because it could be updated dynamically
                        _userInfo = new VistAUserInfo
                            (response.UserInfo.Duz.Trim(),
                             response.UserNameInfo.NamePrefix,
                             response.UserNameInfo.FirstName,
                             response.UserNameInfo.MiddleName,
                             response.UserNameInfo.LastName,
                             response.UserNameInfo.NameSuffix);
                        // Remote division is kept for the session; it is read only here.
                        _remoteUserLogonDivisionInfo = response.UserDivisionInfo;

                        // Duz check only runs once the local user has a division; for example,
                        // server Duz "123" against local "456" closes the connection and fails
                        // Connect.
                        if (GlobalContext.Instance().CurrentVbecsUser.CurrentDivisionCode != null &&
                            _userInfo.Duz != GlobalContext.Instance().CurrentVbecsUser.UserDuz)
                        {
                            notify_user(StrRes.SysErrMsg.UC018.DuzMismatchDetected(_userInfo.Duz, GlobalContext.Instance().CurrentVbecsUser.UserDuz).ResString);
                            throw new InvalidOperationException(StrRes.SysErrMsg.UC018.DuzMismatchDetected(_userInfo.Duz, GlobalContext.Instance().CurrentVbecsUser.UserDuz).ResString);
                        }

                        _logger.Debug("Collected user's information from VistA. Finishing base connecting funtionality");

                        // now notify every one about connection is successful
                        ConnectionStateChanged?.Invoke(true);
                    }
                    catch (Exception)
                    {
                        // Any failure after the socket opens closes it, so a half-logged-on
                        // connection is never left open. _isLoggedOn may still be true from an
                        // earlier session.
                        _vlConnection?.Close();
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // Callback is optional; with null the error is dropped and only the false return
                // shows it.
                exceptionCallback?.Invoke(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// This resolves the name by opening a real TCP connection to hostname:port and returning
        /// the peer address, so the server must already be listening.
        /// </summary>
        private System.Net.IPAddress GetIpbyHostName(string hostname, int port)
        {
            if (string.IsNullOrEmpty(hostname)) { throw new ArgumentException("hostname is null or empty"); }

            using (var tcpClient = new System.Net.Sockets.TcpClient(hostname, port))
            {
                if (!tcpClient.Connected)
                {
                    _logger.Error("Connection to VistA failed. Throw exception");
                    throw new VistALinkNetworkErrorException(SR.Exceptions.GeneralNetworkError());
                }

                // The address comes from the connected socket, so the first reachable resolved
                // address is the one used.
                return ((System.Net.IPEndPoint)(tcpClient.Client.RemoteEndPoint)).Address;
            }
        }

        // Closing Vistalink connection is always allowed even if connecting is in progress
        public void Close()
        {
            // Repeated calls are harmless; after the first one the connection is null.
            if (_vlConnection == null) return;
            // Logout is sent only while the socket is up; a dropped link is just closed, and so
            // is a link whose logout failed.
            try
            {
                if (_vlConnection.IsConnected)
                    _vlConnection.SendReceiveMessage(new SecurityLogoutRequestMessage());
            }
            finally
            {
                try
                {
                    _vlConnection.Close();
                }
                finally
                {
                    // Unhooked after Close, so subscribers still hear the closing state change.
                    _vlConnection.ConnectionStateChanged -= ConnectionStateChangedHandler;
                    _vlConnection = null;
                    _isLoggedOn = false;
                }
            }
        }

        /// <summary>
        /// We are notified.  If connection became unavailable - notify subscribers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectionStateChangedHandler(object sender, VistALinkConnectionStateChangedEventArgs e)
        {
            _logger.Debug(string.Format("Connection state changed: {0}", e.IsAvailable));

            // Only loss of connection is forwarded here; the "available" notice is raised by
            // Connect after logon and the Duz check succeed.
            if (!e.IsAvailable)
                ConnectionStateChanged?.Invoke(e.IsAvailable);
        }

        /// <summary>
        /// Execute RPC
        /// </summary>
        /// <param name="rpcRequestName"></param>
        /// <param name="securityContext"></param>
        /// <param name="addParametersCallback"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public string ExecuteRpc(string rpcRequestName, string securityContext, Action<IRpcRequestParameters> addParametersCallback = null, int? timeout = null)
        {
            // Null name is rejected, but a null securityContext is passed on unchanged.
            if (ReferenceEquals(rpcRequestName, null)) throw new ArgumentNullException("rpcRequestName");

            // The callback throws, so a failed reconnect leaves this method as
            // VistALinkClientRPCException instead of a false return.
            EnsureConnectionIsAvailable(ex =>
            {
                throw new VistALinkClientRPCException("Can't execute when VistALink is down", ex);
            });

            RpcRequest request = timeout != null
                ? new RpcRequest(rpcRequestName, securityContext, new OpenLibrary.Timeout(timeout.Value))
                : new RpcRequest(rpcRequestName, securityContext);

            // Parameters are added after the timeout is fixed and before sending; the callback may
            // add none.
            addParametersCallback?.Invoke(request.Parameters);

            return execute_rpc(request);
        }

        /// <summary>
        /// Execute RPC with default security context
        /// </summary>
        /// <param name="rpcRequestName"></param>
        /// <param name="addParametersCallback"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public string ExecuteRpc(string rpcRequestName, Action<IRpcRequestParameters> addParametersCallback = null, int? timeout = null)
        {
            return ExecuteRpc(rpcRequestName, VbecsRpcSecurityContext, addParametersCallback, timeout);
        }

        private string execute_rpc(IRpcRequest request)
        {
            try
            {
                // Only the concrete RpcRequest can be sent, because of the cast below; other
                // IRpcRequest types are reported as null.
                if (ReferenceEquals(request as RpcRequest, null)) throw new ArgumentNullException("request");
                if (!IsConnected) throw new InvalidOperationException(SR.Exceptions.RpcBrokerNotLoggedOnToVistA());

                var response = (RpcResponseMessage)_vlConnection.SendReceiveMessage(new RpcRequestMessage((RpcRequest)request));
                return response.RawRpcResult;
            }
            catch (VistALinkNetworkErrorException ex) // this is a very special case
            {
                // Network errors pass through unwrapped so callers can treat them apart from other
                // RPC failures.
                _logger.Error("ExecuteRpc failed with VistALinkNetworkErrorException (recoverable). Break icon and re-throw.", ex);
                // since this is special case of network communication error
                // we want partcular hendler for recoverable exseption to just show limited icon           
                throw;
            }
            catch (Exception ex)
            {
                _logger.Error("ExecuteRpc failed with generic exception. Wrap it in recoverable and re-throw.", ex);
                // All other failures, including the not-logged-on check above, reach callers
                // wrapped as VistALinkClientRPCException.
                throw new VistALinkClientRPCException("VistALink client RPC failed", ex);
            }
        }

        public virtual bool EnsureConnectionIsAvailable(Action<Exception> exceptionCallback = null)
        {
            if (IsConnected)
                return true;

            // if other connection process is in the middle now - fail
            try
            {
                // Fails fast instead of waiting on a Connect that is already running on another
                // thread.
                ensure_is_not_locked();
            }
            catch (Exception exc)
            {
                exceptionCallback?.Invoke(exc);
                return false;
            }

            // if vlConnection connection is not NULL then there was an atempt 
            // to connect already so we need to try to reconnect
            // othewise it was not connected yet so we need to do full connection process
            if (_vlConnection != null)
                return IsConnected || Connect(_vlConnection.ServerConnectionInfo, exceptionCallback, true);

            // With no earlier Connect there is no endpoint to reconnect to.
            exceptionCallback?.Invoke(new InvalidOperationException("Can't ensure connection when connect was not called initially"));
            return false;
        }

        #endregion

        #region IDisposable Members
        // Use C# destructor syntax for finalization code.
        ~RpcBrokerBase()
        {
            // Simply call Dispose(false).
            Dispose(false);
        }

        /// <summary>
        /// Determine removes the current broker connection to VistA.
        /// </summary>
        /// <param name="disposing">We want dispose occuer</param>
        protected virtual void Dispose(bool disposing)
        {
            // make sure our consumer cannot call
            // interact with us (because we are half-dead) in the finalizer
            lock (this)
            {
                // Close is skipped on the finalizer path because the connection object may already
                // be finalized.
                if (!disposing)
                    return;

                Close();
            }
        }

        /// <summary>
        /// Use C# Dispose syntax to release unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // object is being requested to clean up so we should free unmanaged (resources) and call
            // the garbage collector to clean up managed resources
            _logger.Debug("Dispose is called");
            // Close runs under the lock; if Logout throws, SuppressFinalize is not reached.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Notify if VistALink connection has changed
        /// </summary>
        public event UpdateStatusEventHandler ConnectionStateChanged;

        /// <summary>
        /// Generate exception if connection process is in pending state
        /// </summary>
        private void ensure_is_not_locked( [CallerMemberName]string propertyName = null)
        {
            // The name is inverted: a true value means the lock was busy, meaning a Connect is
            // running on another thread.
            var isNotLocked = true;
            // TryEnter with no timeout never blocks; the lock is released at once because the
            // probe is only a test. The same thread can re-enter, so calls made inside Connect do
            // not fail.
            if (Monitor.TryEnter(_lockerObject))
            {
                isNotLocked = false;
                Monitor.Exit(_lockerObject);
            }
            // The caller's member name, filled in by CallerMemberName, tells which entry point hit
            // a pending connection.
            if (isNotLocked && propertyName != null) _logger.Warn(string.Format("{0} call failed: connection is currently pending.", propertyName));
            if (isNotLocked)
                throw new InvalidOperationException("Call failed: connection is currently pending.");
        }
        #endregion [ IBoker implementation ]
    }
}
