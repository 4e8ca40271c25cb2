/*
 * Exercises the HL7 service plumbing: the TCP InterfaceServer, the timed SynchronousServer, the
 * repeating ServerProcessTimingJob and the Hl7ServerParameterNames settings. Background threads
 * are observed by polling: each test waits with WaitFor until a recorded count or log line shows
 * up, then asserts. InterfaceServer is reached through a subclass that records its log lines and
 * the message texts it receives. Tests that need a different VBECS_EndPoint run in a fresh
 * application domain whose config file is a rewritten copy of the current one, so the default port
 * stays in place for the other tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using renrelio.VBECS.Communication.Common;
using VBECS.Services.Common;
using VBECS.Services.Common.AppServices;
using VBECS.Services.Common.Timing;
using VBECS.Shared.AppServices;
using Xunit;

// Under Mono, unloading an application domain (WithEndPointSetting) while a form test draws has corrupted the
// native heap and hung the whole run, so test collections run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace vbecs.Tests
{
    /// <summary>
    /// Part 003. Tests that start an InterfaceServer share the VBECS_EndPoint port, so they run in one collection.
    /// </summary>
    [Collection("VBECS_EndPoint")]
    public class ServicesCommonTests
    {
        /// <summary>
        /// Keeps every logged message, but Error(Exception) keeps only the exception's Message.
        /// Each write and each Has call locks Lines, so a server thread can log while the test is
        /// searching.
        /// </summary>
        private sealed class RecordingLogger : ILogger
        {
            public readonly List<string> Lines = new List<string>();
            private void add(string line) { lock (Lines) Lines.Add(line); }
            public void Debug(string message) { add(message); }
            public void Info(string message) { add(message); }
            public void Warn(string message) { add(message); }
            public void Error(string message) { add(message); }
            public void Error(string message, Exception exception) { add(message); }
            public void Error(Exception exception) { add(exception.Message); }
            public bool Has(string text) { lock (Lines) return Lines.Any(l => l.Contains(text)); }
        }

        /// <summary>
        /// Exposes the protected Server object so tests can check whether a listener exists. It
        /// also replaces the logger and message hooks so that both log lines and received message
        /// texts can be inspected.
        /// </summary>
        private sealed class TestInterfaceServer : InterfaceServer
        {
            public readonly RecordingLogger Logger = new RecordingLogger();
            public readonly List<string> Received = new List<string>();
            public object CurrentServer { get { return Server; } }
            protected override ILogger get_logger() { return Logger; }
            protected override void client_message_received(object sender, MessageEventArgs e)
            {
                // Received is locked here and wherever the tests read it, because messages arrive
                // on another thread.
                lock (Received) Received.Add(e.Message.GetText());
            }
        }

        /// <summary>
        /// Polls every 20 ms for up to 10 seconds and then asserts the condition once more. A
        /// condition that never comes true fails the test instead of hanging it.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 10000)
                Thread.Sleep(20);
            Assert.True(condition());
        }

        /// <summary>
        /// Runs the action in an application domain whose VBECS_EndPoint setting has the given value.
        /// </summary>
        private static void WithEndPointSetting(string value, CrossAppDomainDelegate action)
        {
            // Single throws if the config has no VBECS_EndPoint key or has it twice. Only that
            // key's value differs in the copy.
            string file = Path.GetTempFileName();
            XDocument config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            config.Descendants("add").Single(e => (string)e.Attribute("key") == "VBECS_EndPoint").SetAttributeValue("value", value);
            config.Save(file);
            // The domain is named after the setting value. Because it reads its configuration from
            // the temporary file, settings read inside the callback see the rewritten endpoint.
            AppDomain domain = AppDomain.CreateDomain(value, null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
            try
            {
                domain.DoCallBack(action);
            }
            finally
            {
                // Runs even when the callback's assertions throw, so no domain or temporary file
                // is left behind after a failure.
                AppDomain.Unload(domain);
                File.Delete(file);
            }
        }

        [Fact]
        public void InterfaceServer_ListensOnTheConfiguredEndPointUntilStopped()
        {
            TestInterfaceServer server = new TestInterfaceServer();
            // Start is called twice on purpose. The second call must leave the existing listener
            // in place rather than replace it.
            server.Start();
            object listening = server.CurrentServer;
            server.Start();
            Assert.Same(listening, server.CurrentServer);
            try
            {
                // 47311 is the configured VBECS_EndPoint port, the same value the
                // Hl7ServerParameterNames test expects.
                using (TcpClient client = new TcpClient("127.0.0.1", 47311))
                {
                    byte[] frames = Encoding.UTF8.GetBytes("MSH|first\u0004MSH|second\u0004");
                    client.GetStream().Write(frames, 0, frames.Length);
                    WaitFor(() => { lock (server.Received) return server.Received.Count == 2; });
                    Assert.Equal(new[] { "MSH|first", "MSH|second" }, server.Received);
                    Assert.True(server.Logger.Has("A new client is connected. Client Id = "));
                    Assert.True(server.Logger.Has("A server started (on ip: 127.0.0.1, port 47311)"));
                }
                // Leaving the using block closes the client, which must produce the disconnect log
                // line.
                WaitFor(() => server.Logger.Has("A client is disconnected!"));
            }
            finally
            {
                server.Stop();
            }
            // A second Stop after the one in finally must not throw. Afterwards no listener
            // exists, so a new connection is refused with SocketException.
            server.Stop();
            Assert.Null(server.CurrentServer);
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", 47311));
        }

        [Fact]
        public void InterfaceServer_RejectsAnEndPointThatIsNotAnIpEndPoint()
        {
            // A host name instead of an IP address must be refused with ApplicationException
            // before any listener is created.
            WithEndPointSetting("localhost:47311", () =>
            {
                TestInterfaceServer server = new TestInterfaceServer();
                Assert.Equal("InterfaceServer accepts only IPEndPoint", Assert.Throws<ApplicationException>(() => server.Start()).Message);
                Assert.Null(server.CurrentServer);
            });
        }

        [Fact]
        public void InterfaceServer_LogsAndRethrowsAMalformedAddress()
        {
            // 300 is outside the 0–255 octet range, so parsing fails with FormatException. The
            // server must log the address and then rethrow.
            WithEndPointSetting("300.1.1.1:47311", () =>
            {
                TestInterfaceServer server = new TestInterfaceServer();
                Assert.Throws<FormatException>(() => server.Start());
                Assert.True(server.Logger.Has("Failed to create a server for this IP: 300.1.1.1"));
            });
        }

        [Fact]
        public void SynchronousServer_RaisesTimeoutElapsedEveryTimeoutUntilStopped()
        {
            List<long> elapsed = new List<long>();
            Stopwatch watch = Stopwatch.StartNew();
            // The test expects TimeoutElapsed roughly once per second with this argument. The
            // 900–2500 ms range below leaves room for thread scheduling.
            SynchronousServer server = new SynchronousServer(1);
            server.TimeoutElapsed += (sender, e) => { lock (elapsed) elapsed.Add(watch.ElapsedMilliseconds); };
            server.Start();
            WaitFor(() => { lock (elapsed) return elapsed.Count == 2; });
            server.Stop();
            int count = elapsed.Count;
            // Waits longer than one period after Stop. No further event may arrive in that time.
            Thread.Sleep(1200);
            Assert.Equal(count, elapsed.Count);
            Assert.InRange(elapsed[1] - elapsed[0], 900, 2500);
        }

        [Fact]
        public void SynchronousServer_AFaultInItsLoopRaisesFatalErrorOccured()
        {
            InvalidOperationException fault = new InvalidOperationException("handler failed");
            Exception reported = null;
            int rounds = 0;
            SynchronousServer server = new SynchronousServer(1);
            // The handler throws on every call. Rounds staying at 1 after a further 1.2 s shows
            // the loop stops at the first fault, and that fault is reported as the same exception
            // object.
            server.TimeoutElapsed += (sender, e) => { Interlocked.Increment(ref rounds); throw fault; };
            server.FatalErrorOccured += (sender, e) => reported = e.Exception;
            server.Start();
            WaitFor(() => reported != null);
            Thread.Sleep(1200);
            server.Stop();
            Assert.Same(fault, reported);
            Assert.Equal(1, rounds);
        }

        /// <summary>
        /// Counts Process calls with Interlocked. OnlyNullArgs turns false for good once any call
        /// passes a non-null array.
        /// </summary>
        private sealed class CountingProcessor : IEventProcessor
        {
            public int Calls;
            public bool OnlyNullArgs = true;
            public string Process(string[] args)
            {
                OnlyNullArgs &= args == null;
                Interlocked.Increment(ref Calls);
                return null;
            }
        }

        [Fact]
        public void ServerProcessTimingJob_CallsItsProcessorRoundAfterRoundUntilDisposed()
        {
            CountingProcessor processor = new CountingProcessor();
            ServerProcessTimingJob job = new ServerProcessTimingJob("test job", processor);
            job.Start();
            // At least three calls show the job repeats. After Dispose, a 500 ms pause must add
            // none.
            WaitFor(() => processor.Calls >= 3);
            job.Dispose();
            int calls = processor.Calls;
            Thread.Sleep(500);
            Assert.Equal(calls, processor.Calls);
            Assert.True(processor.OnlyNullArgs);
        }

        [Fact]
        public void Hl7ServerParameterNames_ReadTheHl7ServiceSettings()
        {
            // The expected values are those in the test project's HL7 service settings.
            Assert.Equal("hl7-alerts@localhost", Hl7ServerParameterNames.VBECS_EmailAlertAddress);
            Assert.Equal(30, Hl7ServerParameterNames.VBECS_AckTimeout);
            Assert.Equal(3, Hl7ServerParameterNames.VBECS_ReTransmitAttempts);
            Assert.Equal(47311, Hl7ServerParameterNames.VBECS_EndPoint);
        }
    }
}
