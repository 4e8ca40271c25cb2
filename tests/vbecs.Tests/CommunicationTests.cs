/*
 * Checks SequentialMessager end to end against a real loopback server from ServerFactory, whose
 * handler answers each text frame with "re:" plus its text, except "silent", which gets no answer.
 * The single test connects, checks that replies match their requests, times out on "silent", and
 * then disconnects, with RecordingPinger showing that the messager started and stopped its pinger.
 */
using System;
using System.Net;
using renrelio.VBECS.Communication.Clients;
using renrelio.VBECS.Communication.Common;
using renrelio.VBECS.Communication.Protocols;
using renrelio.VBECS.Communication.Server;
using renrelio.VBECS.Communication.Utils;
using Xunit;

namespace vbecs.Tests
{
    public class CommunicationTests
    {
        /// <summary>
        /// The fields are static because the messager creates this pinger itself, so the test
        /// cannot reach the instance; nothing resets them between runs in one process.
        /// </summary>
        private sealed class RecordingPinger : IPinger
        {
            public static IMessager Started;
            public static bool Stopped;
            public void Start(IMessager messager) { Started = messager; }
            public void Stop() { Stopped = true; }
            public void PingMessageReceived(IPingMessage message) { }
        }

        /// <summary>
        /// A loopback server answers every frame but "silent"; a sequential messager's client talks to it.
        /// </summary>
        [Fact]
        public void SequentialMessager_MatchesRepliesTimesOutAndReportsItsOwnDisconnect()
        {
            IPEndPoint endPoint = new IPEndPoint(IPAddress.Loopback, 47313);
            IServer server = ServerFactory.CreateServer(endPoint);
            // The handler is attached to each client as it connects; leaving "silent" unanswered
            // is what lets the timeout case occur.
            server.ClientConnected += (sender, e) => ((IMessager)e.Client).MessageReceived += (client, m) =>
            {
                if (m.Message.GetText() != "silent")
                    ((IClient)client).Send(new TextMessage("re:" + m.Message.GetText()));
            };
            server.Start();
            try
            {
                SequentialMessager<RecordingPinger> messager = new SequentialMessager<RecordingPinger>(
                    ClientFactory.CreateClient<MockPinger>(endPoint, new MessagesProtocolEot(null, null)), 2000);
                messager.Connect();
                // The messager is expected to start a RecordingPinger, its type argument, with
                // itself as the messager.
                Assert.Same(messager, RecordingPinger.Started);

                Assert.Equal("re:first", messager.SendReceive(new TextMessage("first")).GetText());
                Assert.Equal("re:second", messager.SendReceive(new TextMessage("second")).GetText());
                Assert.True(messager.LastReceivedTime > DateTime.Now.AddSeconds(-5));

                // The 300 here replaces the 2000 given at construction; afterwards IsBusy must be
                // false, so a timed-out call must not leave the messager stuck.
                Assert.Throws<TimeoutException>(() => messager.SendReceive(new TextMessage("silent"), 300));
                Assert.False(messager.IsBusy);

                bool disconnected = false;
                // The handler is added only now, so it proves that a local Disconnect raises
                // Disconnected, not just a loss of the server.
                messager.Disconnected += (sender, e) => disconnected = true;
                messager.Disconnect();
                Assert.True(disconnected);
                Assert.True(RecordingPinger.Stopped);
                Assert.Equal(CommunicationStatus.Disconnected, messager.CommunicationStatus);
                // Once disconnected, SendReceive is expected to refuse with
                // InvalidOperationException rather than try to reconnect.
                Assert.Throws<InvalidOperationException>(() => messager.SendReceive(new TextMessage("late")));
            }
            finally
            {
                // The server is stopped in finally so the fixed port 47313 is freed even when an
                // assertion fails.
                server.Stop();
            }
        }
    }
}
