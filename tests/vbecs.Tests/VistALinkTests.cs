/*
 * Exercises the VistALink client against a StandInVistAServer on loopback loaded from
 * vista-data.xml, and also tests the library's value types and message parsing. Each test instance
 * starts the server on a fixed port in a field initializer and stops it in Dispose. Logon tests
 * first set the process-wide current user through local_user. They then connect a broker through
 * connect, which asserts the result and returns the reported error. ScriptedBroker takes the place
 * of the logon dialogs: it answers the access/verify and change hooks from queues and counts and
 * records what the broker asks and tells.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using renrelio.vbecs.DAL.VistALink.Client;
using renrelio.vbecs.DAL.VistALink.OpenLibrary;
using renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages;
using renrelio.vbecs.GUI;
using renrelio.VBECS.Communication.Clients;
using renrelio.VBECS.Communication.Common;
using renrelio.VBECS.Communication.Protocols;
using renrelio.VBECS.Communication.Utils;
using VBECS.Shared.AppServices;
using VBECS.Shared.Contracts;
using VistALinkServer;
using Xunit;
using Timeout = renrelio.vbecs.DAL.VistALink.OpenLibrary.Timeout;

namespace vbecs.Tests
{
    /// <summary>
    /// The VistALink client against the stand-in listener on loopback (users of its vista-data.xml).
    /// One class, in the forms' collection, so the ports, the process-wide local user and the open forms are never shared
    /// between tests at once.
    /// </summary>
    [Collection("LogonUser")]
    public class VistALinkTests : IDisposable
    {
        private const int Port = 18031;
        private static readonly string DataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vista-data.xml");
        /// <summary>
        /// xUnit builds one instance per test, so each test starts a server on Port here and stops
        /// it in Dispose.
        /// </summary>
        private readonly StandInVistAServer _server = start_server(Port);
        private readonly ServerConnectionInfo _endPoint = new ServerConnectionInfo(IPAddress.Loopback, Port);

        /// <summary>
        /// Answers the hooks from queues; an empty queue answers null. Records what it is told.
        /// </summary>
        private sealed class ScriptedBroker : RpcBrokerAccessVerify
        {
            /// <summary>
            /// Each entry is an access code and a verify code, dequeued once per request. When the
            /// queue is empty the hook returns null, which the tests below see end logon as
            /// canceled.
            /// </summary>
            public readonly Queue<string[]> Codes = new Queue<string[]>();
            /// <summary>
            /// Each entry holds the old verify code, the new verify code and its check, in that
            /// order.
            /// </summary>
            public readonly Queue<string[]> Changes = new Queue<string[]>();
            public readonly List<string> Notices = new List<string>();
            /// <summary>
            /// Counts every call to get_access_verify_codes, including those answered with null;
            /// tests use it to tell a new prompt from reuse of cached codes.
            /// </summary>
            public int CodeRequests;

            public ScriptedBroker(params string[][] codes)
            {
                foreach (string[] pair in codes) Codes.Enqueue(pair);
            }

            /// <summary>
            /// The verify code the base class kept after a logon, or null when nothing is cached.
            /// </summary>
            public string CachedVerifyCode => CachedAccessVerifyCode?.VerifyCode;

            protected override AccessVerifyContainer get_access_verify_codes(RemoteServerSetupAndIntroInfo remoteServerInfo, IVbecsEndPoint endPoint)
            {
                CodeRequests++;
                string[] pair = Codes.Count > 0 ? Codes.Dequeue() : null;
                return pair == null ? null : new AccessVerifyContainer { AccessCode = pair[0], VerifyCode = pair[1] };
            }

            protected override ChangeAccessVerifyContainer change_access_verify_codes(RemoteServerSetupAndIntroInfo remoteServerInfo, IVbecsEndPoint endPoint)
            {
                string[] c = Changes.Count > 0 ? Changes.Dequeue() : null;
                return c == null ? null : new ChangeAccessVerifyContainer { OldVerifyCode = c[0], VerifyCode = c[1], VerifyCodeCheck = c[2] };
            }

            protected override void notify_user(string message)
            {
                Notices.Add(message);
            }
        }

        /// <summary>
        /// A client whose Connect fails with an error that is neither a socket error nor a timeout.
        /// </summary>
        private sealed class RefusingClient : IClient, IMessager
        {
            public long Id => 0;
            public CommunicationStatus CommunicationStatus => CommunicationStatus.Disconnected;
            public DateTime LastReceivedTime => DateTime.Now;
            public DateTime LastSentTime => DateTime.Now;
            /// <summary>
            /// These events ignore subscribers, so this client never raises them.
            /// </summary>
            public event EventHandler Disconnected { add { } remove { } }
            public event EventHandler<MessageEventArgs> MessageReceived { add { } remove { } }
            /// <summary>
            /// The test expects this IOException to come out of VistALinkClientConnection.Connect
            /// unchanged, with no state change raised.
            /// </summary>
            public void Connect() => throw new IOException("Handshake failed.");
            public void Disconnect() { }
            public void Send(IMessage message) { }
        }

        private static StandInVistAServer start_server(int port)
        {
            var server = new StandInVistAServer(port, DataFile, 1, 3);
            server.Start();
            return server;
        }

        private static void local_user(string duz, string division)
        {
            // GlobalContext.Instance() is shared by the whole process, so these values persist
            // into later tests until the next call overwrites them.
            VbecsUser user = GlobalContext.Instance().CurrentVbecsUser;
            user.UserDuz = duz;
            user.UserVistAName = "TEST,USER";
            user.CurrentDivisionCode = division;
        }

        private static Exception connect(RpcBrokerBase broker, IVbecsEndPoint endPoint, bool expected)
        {
            Exception error = null;
            // error stays null unless the broker calls the callback, so a connect that reports
            // nothing returns null.
            Assert.Equal(expected, broker.Connect(endPoint, ex => error = ex));
            return error;
        }

        public void Dispose()
        {
            _server.Stop();
        }

        [Fact]
        public void DuzLogon_ConnectsAsTheComputersUser_RunsRpcs_AndCloseLogsOut()
        {
            local_user("10001", "589");
            var states = new List<bool>();
            using (var broker = new RpcBrokerDUZValidate())
            {
                broker.ConnectionStateChanged += states.Add;
                connect(broker, new VbecsEndPoint("127.0.0.1:" + Port), true);
                Assert.Equal(new[] { "10001", "JANE", "TECHNOLOGIST" }, new[] { broker.UserInfo.Duz, broker.UserInfo.FirstName, broker.UserInfo.LastName });
                // Connecting raises exactly one change, to true; Close adds the false.
                Assert.Equal(new[] { true }, states);
                Assert.Equal("10001^TECHNOLOGIST,JANE^589^MAIN HOSPITAL", broker.ExecuteRpc("VBECS USER INFO"));

                // An unknown RPC comes back as a server fault, wrapped in
                // VistALinkClientRPCException with an RpcFaultException inside; the link itself is
                // fine, so the broker stays connected.
                var rpcError = Assert.Throws<VistALinkClientRPCException>(() => broker.ExecuteRpc("NO SUCH RPC"));
                Assert.IsType<RpcFaultException>(rpcError.InnerException);
                Assert.Contains("NO SUCH RPC", rpcError.InnerException.Message);
                Assert.True(broker.IsConnected);

                broker.Close();
                Assert.False(broker.IsConnected);
                Assert.Equal(new[] { true, false }, states);
            }
        }

        [Fact]
        public void DuzLogon_LocalDuzDiffers_FailsWithTheMismatch_UnlessNoLocalDivision()
        {
            local_user("99999", "589");
            using (var broker = new RpcBrokerDUZValidate())
            {
                // The server's user has DUZ 10001 while the local user says 99999, and the error
                // names both.
                Exception error = connect(broker, _endPoint, false);
                Assert.IsType<InvalidOperationException>(error);
                Assert.Contains("10001", error.Message);
                Assert.Contains("99999", error.Message);
                Assert.False(broker.IsConnected);

                // With no local division the same mismatch no longer stops the connect, and the
                // broker that failed before can be reused.
                local_user("99999", null);
                connect(broker, _endPoint, true);
            }
        }

        [Fact]
        public void AccessVerify_RightCodesConnect_WrongCodesAskAgain_NullCancels()
        {
            local_user("10001", "589");
            // The first pair is wrong, so the broker posts the notice and asks again; the second
            // pair logs on, for 2 requests.
            using (var broker = new ScriptedBroker(new[] { "BBTECH1", "WRONG1" }, new[] { "BBTECH1", "BLOOD1" }))
            {
                connect(broker, _endPoint, true);
                Assert.Equal("10001", broker.UserInfo.Duz);
                Assert.Equal(2, broker.CodeRequests);
                Assert.Equal(new[] { "Not a valid ACCESS CODE/VERIFY CODE pair." }, broker.Notices);
            }
            // After the one wrong pair the queue is empty, the hook returns null, and the broker
            // gives up as canceled.
            using (var broker = new ScriptedBroker(new[] { "BBTECH1", "WRONG1" }))
            {
                Exception error = connect(broker, _endPoint, false);
                Assert.Equal("Client canceled logon", error.Message);
            }
        }

        [Fact]
        public void AccessVerify_TooManyAttempts_StopsWithTheServersFault()
        {
            local_user("10001", "589");
            string[] wrong = { "BBTECH1", "WRONG1" };
            // The server refuses after three wrong pairs, so the fourth, right pair is never
            // dequeued; the fault arrives as a SecurityFaultException carrying the server's error
            // code.
            using (var broker = new ScriptedBroker(wrong, wrong, wrong, new[] { "BBTECH1", "BLOOD1" }))
            {
                var error = Assert.IsType<SecurityFaultException>(connect(broker, _endPoint, false));
                Assert.Equal("183005", error.FaultInfo.ErrorCode);
                Assert.Equal(3, broker.CodeRequests);
                Assert.Contains("too many invalid attempts", broker.Notices[broker.Notices.Count - 1]);
            }
        }

        [Fact]
        public void AccessVerify_RequiredVerifyCodeChange_GoesThroughTheHook_AndIsCached()
        {
            local_user("10002", "589");
            // User 10002 must change the verify code at logon. The first change entry has a new
            // code and a check that differ, which is reported and asked again; the second agrees
            // and completes the logon.
            using (var broker = new ScriptedBroker(new[] { "BBNEW2", "EXPIRED2" }))
            {
                broker.Changes.Enqueue(new[] { "EXPIRED2", "FRESH22", "FRESH23" });
                broker.Changes.Enqueue(new[] { "EXPIRED2", "FRESH22", "FRESH22" });
                connect(broker, _endPoint, true);
                Assert.Contains("The new VERIFY code and its check differ.", broker.Notices);
                Assert.Equal("FRESH22", broker.CachedVerifyCode);

                // After Close, connecting again uses the cached codes, so CodeRequests stays at 1.
                broker.Close();
                connect(broker, _endPoint, true);
                Assert.Equal(1, broker.CodeRequests);
            }
        }

        [Fact]
        public void Interactive_ChangeVerifyCodeChecked_ChangesItThroughTheChangeDialog_AndCachesTheNewCode()
        {
            local_user("10001", "589");
            // A WinForms timer ticks on the UI thread only while a message loop runs, here the
            // loop of each modal dialog Connect opens. Each tick fills and accepts every visible
            // dialog still waiting for a result.
            var answerer = new System.Windows.Forms.Timer { Interval = 100 };
            answerer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.DialogResult == DialogResult.None).ToList())
                {
                    TextBox[] fields = box.Controls.OfType<TextBox>().ToArray();
                    // Two text boxes mean the access/verify dialog; otherwise the change dialog
                    // gets old, new and check, with new and check equal.
                    string[] codes = fields.Length == 2 ? new[] { "BBTECH1", "BLOOD1" } : new[] { "BLOOD1", "FRESH11", "FRESH11" };
                    for (int i = 0; i < fields.Length; i++) fields[i].Text = codes[i];
                    foreach (CheckBox change in box.Controls.OfType<CheckBox>()) change.Checked = true;
                    box.DialogResult = DialogResult.OK;
                }
            };
            answerer.Start();
            using (var broker = new RpcBrokerInteractive())
            {
                // The timer is disposed even if Connect throws, so it cannot answer dialogs in
                // later tests.
                try { connect(broker, _endPoint, true); }
                finally { answerer.Dispose(); }
                // CachedAccessVerifyCode is a non-public instance field of RpcBrokerAccessVerify,
                // read by reflection because this broker is not a ScriptedBroker.
                var cached = (RpcBrokerAccessVerify.AccessVerifyContainer)typeof(RpcBrokerAccessVerify)
                    .GetField("CachedAccessVerifyCode", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(broker);
                // After the change, the cache holds the new verify code and the change-request
                // flag is cleared.
                Assert.Equal(new object[] { "BBTECH1", "FRESH11", false }, new object[] { cached.AccessCode, cached.VerifyCode, cached.RequestVerifyCodeChangeFlag });
            }
        }

        [Fact]
        public void AccessVerify_SeveralDivisions_TheLocalDivisionIsChosen()
        {
            // User 10003 belongs to several divisions; the one matching the local division code
            // 589A4 becomes current.
            local_user("10003", "589A4");
            using (var broker = new ScriptedBroker(new[] { "BBSUPER3", "SUPER3" }))
            {
                connect(broker, _endPoint, true);
                Assert.Equal("589A4", broker.CurrentDivisionCode);
                Assert.EndsWith("^589A4^EAST CLINIC", broker.ExecuteRpc("VBECS USER INFO"));
            }
            // A local division of 123, which is not among the user's divisions, ends with the same
            // cancel as running out of codes.
            local_user("10003", "123");
            using (var broker = new ScriptedBroker(new[] { "BBSUPER3", "SUPER3" }))
                Assert.Equal("Client canceled logon", connect(broker, _endPoint, false).Message);
        }

        [Fact]
        public void Pinger_SendsHeartbeatAtStart_AndWhenIdlePastTheServersRate()
        {
            var messager = new SequentialMessager<MockPinger>(ClientFactory.CreateClient<MockPinger>(
                new IPEndPoint(IPAddress.Loopback, Port), new MessagesProtocolEot(null, new VistaLinkMessageFactory())), 30000);
            int heartbeats = 0;
            // MessageReceived may run off the test thread, so the count uses Interlocked.
            messager.MessageReceived += (s, e) => { if (e.Message is VistALinkHeartbeatResponseMessage) Interlocked.Increment(ref heartbeats); };
            messager.Connect();
            var pinger = new VistaLinkPinger();
            // The private timer callback is invoked by reflection below, so the test adds ticks at
            // moments it chooses.
            MethodInfo tick = typeof(VistaLinkPinger).GetMethod("handle_ping_time_callback", BindingFlags.NonPublic | BindingFlags.Instance);

            pinger.Start(messager);
            Assert.True(SpinWait.SpinUntil(() => heartbeats == 1, 5000));
            // A tick right after the first heartbeat finds the link not idle long enough, so 300
            // ms later there is still only one heartbeat.
            tick.Invoke(pinger, new object[] { null });
            Thread.Sleep(300);
            Assert.Equal(1, heartbeats);
            Thread.Sleep(1000);
            // By now the link has been idle about 1.3 seconds, longer than the server's rate, so
            // this tick sends the second heartbeat.
            tick.Invoke(pinger, new object[] { null });
            Assert.True(SpinWait.SpinUntil(() => heartbeats == 2, 5000));
            pinger.Stop();
            messager.Disconnect();
        }

        [Fact]
        public void LostLink_FiresDown_RpcThrows_AndEnsureConnectionReconnectsWithCachedCodes()
        {
            local_user("10001", "589");
            // A second server on Port + 1 can be stopped and restarted without touching the
            // instance's server.
            var server = start_server(Port + 1);
            using (var broker = new ScriptedBroker(new[] { "BBTECH1", "BLOOD1" }))
            {
                var down = new ManualResetEventSlim();
                broker.ConnectionStateChanged += up => { if (!up) down.Set(); };
                connect(broker, new ServerConnectionInfo(IPAddress.Loopback, Port + 1), true);

                server.Stop();
                Assert.True(down.Wait(5000));
                Assert.False(broker.IsConnected);
                Assert.Throws<VistALinkClientRPCException>(() => broker.ExecuteRpc("VBECS ECHO"));

                server = start_server(Port + 1);
                // Reconnecting reuses the cached codes: CodeRequests is still 1 and the now empty
                // queue is never read.
                Assert.True(broker.EnsureConnectionIsAvailable());
                Assert.Equal(1, broker.CodeRequests);
                // Parameters are added as position 2, then 1, and the echo joins them with ^ in
                // position order, giving "A^B".
                Assert.Equal("A^B", broker.ExecuteRpc("VBECS ECHO", p => { p.Add(2, "B"); p.Add(1, "A"); }));
            }
            // Stops the restarted server; the first one was stopped inside the using block.
            server.Stop();
        }

        [Fact]
        public void ClientConnection_FailedConnectThrows_AndFailedCloseStillDropsTheLink()
        {
            var states = new List<bool>();
            var refused = new VistALinkClientConnection(_endPoint, new RefusingClient());
            refused.ConnectionStateChanged += (s, e) => states.Add(e.IsAvailable);
            Assert.Throws<IOException>(() => refused.Connect());
            Assert.Empty(states);

            // A listener that answers every request, the close request too, with a heartbeat.
            var listener = new TcpListener(IPAddress.Loopback, Port + 2);
            listener.Start();
            Task.Run(() =>
            {
                var protocol = new MessagesProtocolEot(null, null);
                // The listener serves one connection until ReadMessage returns null, which ends
                // the loop and closes the socket with the stream.
                using (var stream = new NetworkStream(listener.AcceptSocket(), true))
                    while (protocol.ReadMessage(stream) != null)
                        protocol.WriteMessage(stream, new VistALinkHeartbeatResponseMessage(new Timeout(1000)));
            });
            var link = new VistALinkClientConnection(new ServerConnectionInfo(IPAddress.Loopback, Port + 2));
            link.Connect();
            // The close request is answered with a heartbeat in place of its expected reply, so
            // Dispose throws VistALinkNetworkErrorException, yet the link is down afterwards.
            Assert.Throws<VistALinkNetworkErrorException>(() => link.Dispose());
            Assert.False(link.IsConnected);
            listener.Stop();
        }

        [Fact]
        public void Timeout_ParsesWholeSeconds_AndRoundsHalfToEven()
        {
            Assert.Equal(30000, Timeout.ParseStringInSeconds("30").ToInt32Milliseconds());
            foreach (string bad in new[] { "0", "-5", "1.5", "" })
                Assert.Throws<StringParseException>(() => Timeout.ParseStringInSeconds(bad));
            Assert.Contains("99999999999", Assert.Throws<StringParseException>(() => Timeout.ParseStringInSeconds("99999999999")).Message);
            // 2147484 seconds is 2,147,484,000 ms, just over int.MaxValue, 2,147,483,647, so it is
            // rejected, and the message quotes the text.
            Assert.Contains("\"2147484\"", Assert.Throws<StringParseException>(() => Timeout.ParseStringInSeconds("2147484")).Message);
            Assert.Throws<ArgumentNullException>(() => Timeout.ParseStringInSeconds(null));
            Assert.Throws<ArgumentOutOfRangeException>(() => new Timeout(0));
            // Converting to seconds rounds halves to even: 1500 ms is 1.5 s and gives 2, 2500 ms
            // is 2.5 s and also gives 2, and 1400 ms gives 1.
            Assert.Equal(new[] { 2, 2, 1 }, new[] { new Timeout(1500).ToInt32Seconds(), new Timeout(2500).ToInt32Seconds(), new Timeout(1400).ToInt32Seconds() });
        }

        [Fact]
        public void VersionNumber_ComparesGroupsNumerically_IgnoringTrailingZeros()
        {
            // Groups compare as numbers, so 10 > 2 makes 1.10 the greater version, though text
            // order would say the opposite; a missing group compares as 0.
            Assert.True(new VersionNumber("1.10").CompareTo(new VersionNumber("1.2")) > 0);
            Assert.Equal(0, new VersionNumber("1.1.0").CompareTo(new VersionNumber("1.1")));
            Assert.True(new VersionNumber("1.1").CompareTo(new VersionNumber("1.1.1")) < 0);
            // Comparing with an object that is not a VersionNumber throws, and the message names
            // the type.
            Assert.Contains("VersionNumber", Assert.Throws<ArgumentException>(() => new VersionNumber("1.0").CompareTo("1.0")).Message);
            Assert.Throws<StringParseException>(() => VersionNumber.Parse("1..2"));
        }

        [Fact]
        public void RpcRequest_WrittenAsMessageXml_ReadsBackTheSame()
        {
            var request = new RpcRequest("VBECS ECHO", "VBECS VISTALINK CONTEXT", new Timeout(400));
            request.Parameters.Add(2, "O POS");
            request.Parameters.Add(1, "a<&>\r\nb");
            // Positions start at 1, and each may be filled only once.
            Assert.Throws<ArgumentException>(() => request.Parameters.Add(1, "again"));
            Assert.Throws<ArgumentOutOfRangeException>(() => request.Parameters.Add(0, "x"));

            string xml = new RpcRequestMessage(request).GetText();
            // The security context is not written under that literal text, yet it reads back
            // unchanged.
            Assert.DoesNotContain("VISTALINK CONTEXT", xml);
            RpcRequest read = ((RpcRequestMessage)new VistaLinkMessageFactory().Create(xml)).RpcRequest;

            Assert.Equal("VBECS ECHO", read.RpcName);
            Assert.Equal("VBECS VISTALINK CONTEXT", read.RpcSecurityContext);
            // A 400 ms timeout reads back as 1000 ms, so the written form does not keep sub-second
            // values.
            Assert.Equal(1000, read.RpcTimeout.ToInt32Milliseconds());
            // Parameters read back in position order, with the XML-special characters and the CR
            // LF pair intact.
            Assert.Equal(new[] { "a<&>\r\nb", "O POS" }, read.Parameters.Select(p => (string)(RpcStringParameter)p));
            Assert.Throws<XmlParseException>(() => new VistaLinkMessageFactory().Create(xml.Replace("version=\"1.0\"", "version=\"2.0\"")));
        }

        [Fact]
        public void ServerConnectionInfo_AcceptsPortsOneTo65534Only()
        {
            Assert.Equal(1, new ServerConnectionInfo(IPAddress.Loopback, 1).PortNumber);
            Assert.Equal(65534, new ServerConnectionInfo(IPAddress.Loopback, 65534).PortNumber);
            foreach (int port in new[] { 0, 65535 })
                Assert.Contains("\"" + port + "\"", Assert.Throws<ArgumentOutOfRangeException>(() => new ServerConnectionInfo(IPAddress.Loopback, port)).Message);
        }

        [Fact]
        public void FaultMessages_BecomeTheirExceptions_CarryingTheFaultInfoText()
        {
            var factory = new VistaLinkMessageFactory();
            var exceptions = new VistALinkFaultExceptionFactory();
            // Each fault message is written to XML and parsed back before mapping, so the mapping
            // works on parsed messages rather than on the objects built here.
            Func<BaseFaultMessage, VistALinkFaultException> map = m => exceptions.CreateVistALinkExceptionFromFaultMessage((BaseFaultMessage)factory.Create(m.GetText()));

            VistALinkFaultException security = map(new SecurityFaultMessage(new FaultInfo("Security fault", "183005", "", "Too many attempts")));
            Assert.IsType<SecurityFaultException>(security);
            Assert.Equal("183005", security.FaultInfo.ErrorCode);
            Assert.Contains("Too many attempts", security.Message);
            // System faults map by error type: the RPC type to RpcFaultException, the timeout type
            // to RpcTimeoutException, the fatal type to an exception with IsFatal set, and any
            // other type to a non-fatal one.
            Assert.IsType<RpcFaultException>(map(new SystemFaultMessage(new FaultInfo("System fault", "", FaultInfo.ErrorTypeRpc, "no rpc"))));
            Assert.IsType<RpcTimeoutException>(map(new SystemFaultMessage(new FaultInfo("System fault", "", FaultInfo.ErrorTypeTimeout, "late"))));
            Assert.True(map(new SystemFaultMessage(new FaultInfo("System fault", "", FaultInfo.ErrorTypeFatal, "gone"))).IsFatal);
            Assert.False(map(new SystemFaultMessage(new FaultInfo("System fault", "", "", "other"))).IsFatal);
            // A fault message whose first FaultInfo field is empty cannot be parsed back.
            Assert.Throws<XmlParseException>(() => factory.Create(new SystemFaultMessage(new FaultInfo("", "", "", "x")).GetText()));
            Assert.Equal(typeof(VistALinkException), typeof(VistALinkConfigurationException).BaseType);
        }
    }
}
