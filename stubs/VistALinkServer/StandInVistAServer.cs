// STAND-IN: a plain stand-in for a VistA listener, which can't be had here. It speaks the VistALink
// message protocol of the open library (EOT-framed XML messages) on a loopback port, and answers each
// request from the request itself and its own data file (vista-data.xml): heartbeat, setup and intro,
// access/verify logon with verify-code change and division choice, auto logon by client computer, user
// demographics, a few RPCs, logout and close. It is not VistA and holds no patient data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using renrelio.vbecs.DAL.VistALink.OpenLibrary;
using renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages;
using renrelio.VBECS.Communication.Protocols;
using Timeout = renrelio.vbecs.DAL.VistALink.OpenLibrary.Timeout;

namespace VistALinkServer
{
    /// <summary>
    /// Stand-in VistA listener: one thread per connection, one reply per request, in order.
    /// </summary>
    public class StandInVistAServer
    {
        /// <summary>
        /// Error code of the security fault sent when a connection has used up its logon attempts.
        /// </summary>
        public const string TooManyAttemptsErrorCode = "183005";

        private sealed class Session
        {
            public string Computer;
            public XElement User, Pending, Division;
            public int FailedAttempts;
            public bool Closing;
        }

        private readonly XElement _data;
        private readonly int _heartbeatRateSeconds;
        private readonly int _maxLogonAttempts;
        private readonly TcpListener _listener;
        private readonly List<Socket> _clients = new List<Socket>();
        private readonly MessagesProtocolEot _protocol = new MessagesProtocolEot(null, null);
        private readonly VistaLinkMessageFactory _factory = new VistaLinkMessageFactory();

        public StandInVistAServer(int port, string dataFile, int heartbeatRateSeconds, int maxLogonAttempts)
        {
            _data = XElement.Load(dataFile);
            _heartbeatRateSeconds = heartbeatRateSeconds;
            _maxLogonAttempts = maxLogonAttempts;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(accept_loop) { IsBackground = true, Name = "VistALinkServer" }.Start();
        }

        /// <summary>
        /// Stops listening and drops every open connection.
        /// </summary>
        public void Stop()
        {
            _listener.Stop();
            lock (_clients)
            {
                foreach (Socket client in _clients) client.Close();
                _clients.Clear();
            }
        }

        private void accept_loop()
        {
            try
            {
                while (true)
                {
                    Socket client = _listener.AcceptSocket();
                    lock (_clients) _clients.Add(client);
                    new Thread(() => serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // Stop ends listening.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void serve(Socket socket)
        {
            var session = new Session { Computer = ((IPEndPoint)socket.RemoteEndPoint).Address.ToString() };
            try
            {
                using (var stream = new NetworkStream(socket, true))
                {
                    var reader = new BufferedStream(stream);
                    renrelio.VBECS.Communication.Common.IMessage frame;
                    while (!session.Closing && (frame = _protocol.ReadMessage(reader)) != null)
                    {
                        VistALinkMessage request = null, reply;
                        try
                        {
                            request = (VistALinkMessage)_factory.Create(frame.GetText());
                            lock (_data) reply = answer(request, session);
                        }
                        catch (VistALinkException ex)
                        {
                            reply = fault(false, string.Empty, string.Empty, ex.Message);
                        }
                        _protocol.WriteMessage(stream, reply);
                        Console.WriteLine("{0} {1}: {2} -> {3}", DateTime.Now.ToString("HH:mm:ss"), session.Computer,
                                          request == null ? "(unreadable)" : request.GetType().Name, reply.GetType().Name);
                    }
                }
            }
            catch (IOException)
            {
                // The client went away.
            }
            catch (ObjectDisposedException)
            {
            }
            lock (_clients) _clients.Remove(socket);
        }

        private VistALinkMessage answer(VistALinkMessage request, Session s)
        {
            switch (request)
            {
                case VistALinkHeartbeatRequestMessage _:
                    return new VistALinkHeartbeatResponseMessage(new Timeout(_heartbeatRateSeconds * 1000));
                case SecuritySetupAndIntroRequestMessage _:
                    if (s.User != null) return new SecurityLogonSuccessResponseMessage();
                    return new SecuritySetupAndIntroResponseMessage(new RemoteServerSetupAndIntroInfo((string)_data.Attribute("serverName"), (string)_data.Attribute("intro")));
                case SecurityAutoLogon _:
                    XElement known = users().FirstOrDefault(u => (string)u.Attribute("computer") == s.Computer);
                    if (known == null) return fault(true, string.Empty, string.Empty, "No VistA user is set up for computer " + s.Computer + ".");
                    s.User = known;
                    s.Division = divisions_of(known).First();
                    return new SecurityLogonSuccessResponseMessage();
                case SecurityLogonRequestMessage logon:
                    XElement user = users().FirstOrDefault(u => (string)u.Attribute("access") == logon.AccessCode.Code);
                    if (user == null || (string)user.Attribute("verify") != logon.VerifyCode.Code)
                    {
                        if (++s.FailedAttempts >= _maxLogonAttempts)
                            return fault(true, TooManyAttemptsErrorCode, string.Empty, "Logon refused: too many invalid attempts.");
                        return new SecurityLogonFailureResponseMessage("Not a valid ACCESS CODE/VERIFY CODE pair.");
                    }
                    s.Pending = user;
                    if (logon.RequestVerifyCodeChange || (string)user.Attribute("changeVerify") == "true")
                        return new SecurityVerifyCodeChangeRequiredResponseMessage("Your VERIFY code must be changed now.");
                    return complete_logon(s, false);
                case SecurityUpdateVerifyCodeRequestMessage update:
                    if (s.Pending == null) return fault(true, string.Empty, string.Empty, "No logon is waiting for a verify code change.");
                    string reason = (string)s.Pending.Attribute("verify") != update.OldVerifyCode.Code ? "The old VERIFY code is not right."
                        : update.NewVerifyCode.Code != update.NewVerifyCodeCheck.Code ? "The new VERIFY code and its check differ."
                        : update.NewVerifyCode.Code == update.OldVerifyCode.Code ? "The new VERIFY code must differ from the old one."
                        : null;
                    if (reason != null) return new SecurityUpdateVerifyCodeResponseMessage(ResponseStatus.Failure, reason);
                    s.Pending.SetAttributeValue("verify", update.NewVerifyCode.Code);
                    s.Pending.SetAttributeValue("changeVerify", null);
                    return complete_logon(s, true);
                case SecuritySelectDivisionRequestMessage select:
                    XElement division = s.Pending == null ? null : divisions_of(s.Pending).FirstOrDefault(d => (string)d.Attribute("ien") == select.DivisionIen);
                    if (division == null) return new SecurityLogonFailureResponseMessage("Division " + select.DivisionIen + " is not open to this user.");
                    s.User = s.Pending;
                    s.Division = division;
                    s.Pending = null;
                    return new SecurityLogonSuccessResponseMessage();
                case SecurityGetUserDemographicsRequestMessage _:
                    if (s.User == null) return fault(true, string.Empty, string.Empty, "Not logged on.");
                    return new SecurityGetUserDemographicsResponseMessage(user_info(s.User), division_info(s.Division));
                case RpcRequestMessage rpc:
                    if (s.User == null) return fault(true, string.Empty, string.Empty, "Not logged on.");
                    if (rpc.RpcRequest.RpcSecurityContext != (string)_data.Attribute("context"))
                        return fault(true, string.Empty, string.Empty, "Application context '" + rpc.RpcRequest.RpcSecurityContext + "' has not been created.");
                    return run_rpc(rpc.RpcRequest, s);
                case SecurityLogoutRequestMessage _:
                    s.User = s.Division = null;
                    return new SecurityLogoutResponseMessage();
                case VistALinkCloseSocketRequestMessage _:
                    s.Closing = true;
                    return new VistALinkCloseSocketResponseMessage(ResponseStatus.Success);
            }
            return fault(false, string.Empty, string.Empty, "Unexpected message " + request.GetType().Name + ".");
        }

        /// <summary>
        /// The codes are right (and changed, if that was asked): log on, or list the divisions when
        /// the user has several.
        /// </summary>
        private VistALinkMessage complete_logon(Session s, bool verifyCodeChanged)
        {
            List<XElement> divisions = divisions_of(s.Pending);
            if (divisions.Count > 1)
            {
                var list = new DivisionInfoCollection();
                divisions.ForEach(d => list.Add(division_info(d)));
                const string choose = "Select the division to log on to.";
                if (verifyCodeChanged) return new SecurityUpdateVerifyCodeDivisionRequiredResponseMessage(choose, list);
                return new SecurityLogonDivisionRequiredResponseMessage(choose, list);
            }
            s.User = s.Pending;
            s.Division = divisions.FirstOrDefault();
            s.Pending = null;
            if (verifyCodeChanged) return new SecurityUpdateVerifyCodeResponseMessage(ResponseStatus.Success, "Your VERIFY code has been changed.");
            return new SecurityLogonSuccessResponseMessage();
        }

        /// <summary>
        /// VBECS ECHO: the string parameters joined by "^". VBECS USER INFO: DUZ^LAST,FIRST^station
        /// number^division name of the logged-on user.
        /// </summary>
        private VistALinkMessage run_rpc(RpcRequest request, Session s)
        {
            switch (request.RpcName)
            {
                case "VBECS ECHO":
                    return new RpcResponseMessage(string.Join("^", request.Parameters.Select(p => (string)(RpcStringParameter)p)));
                case "VBECS USER INFO":
                    return new RpcResponseMessage(string.Join("^", (string)s.User.Attribute("duz"),
                        (string)s.User.Attribute("last") + "," + (string)s.User.Attribute("first"),
                        (string)s.Division.Attribute("number"), (string)s.Division.Attribute("name")));
            }
            return fault(false, string.Empty, FaultInfo.ErrorTypeRpc, "Remote procedure '" + request.RpcName + "' doesn't exist on the server.");
        }

        private IEnumerable<XElement> users()
        {
            return _data.Elements("user");
        }

        private List<XElement> divisions_of(XElement user)
        {
            string[] iens = ((string)user.Attribute("divisions")).Split(',');
            return _data.Elements("division").Where(d => iens.Contains((string)d.Attribute("ien"))).ToList();
        }

        private static VistAUserInfo user_info(XElement user)
        {
            return new VistAUserInfo((string)user.Attribute("duz"), (string)user.Attribute("prefix"), (string)user.Attribute("first"),
                                     (string)user.Attribute("middle"), (string)user.Attribute("last"), (string)user.Attribute("suffix"));
        }

        private static DivisionInfo division_info(XElement division)
        {
            return new DivisionInfo((string)division.Attribute("ien"), (string)division.Attribute("name"), (string)division.Attribute("number"));
        }

        private static VistALinkMessage fault(bool security, string errorCode, string errorType, string message)
        {
            var info = new FaultInfo(security ? "Security fault" : "System fault", errorCode, errorType, message);
            if (security) return new SecurityFaultMessage(info);
            return new SystemFaultMessage(info);
        }
    }
}
