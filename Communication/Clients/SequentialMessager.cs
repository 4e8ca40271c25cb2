using System;
using System.IO;
using System.Threading;
using renrelio.VBECS.Communication.Common;

namespace renrelio.VBECS.Communication.Clients
{
    /// <summary>
    /// Wraps a client so that one request is out at a time: a request waits until the one before it
    /// is answered, failed or timed out, and the next message received is its reply. A TPinger is
    /// started on Connect and stopped when the link goes down; Disconnected is raised for every
    /// loss of the link, a local Disconnect included.
    /// </summary>
    public class SequentialMessager<TPinger> : IClient, ISequentialMessager where TPinger : IPinger, new()
    {
        private sealed class Request
        {
            public Action<IMessage> Callback;
            public Timer Timer;
        }

        private readonly IClient _client;
        private readonly int _defaultTimeoutMs;
        private readonly SemaphoreSlim _turn = new SemaphoreSlim(1);
        private readonly object _sync = new object();
        private Request _pending;
        private IPinger _pinger;

        public SequentialMessager(IClient client, int defaultTimeoutMs)
        {
            _client = client;
            _defaultTimeoutMs = defaultTimeoutMs;
            ((IMessager)client).MessageReceived += client_message_received;
            client.Disconnected += client_disconnected;
        }

        public event EventHandler Disconnected;
        public event EventHandler<MessageEventArgs> MessageReceived;

        public long Id => _client.Id;
        public CommunicationStatus CommunicationStatus => _client.CommunicationStatus;
        public DateTime LastReceivedTime => ((IMessager)_client).LastReceivedTime;
        public DateTime LastSentTime => ((IMessager)_client).LastSentTime;

        public bool IsBusy
        {
            get { lock (_sync) return _pending != null; }
        }

        public void Connect()
        {
            _client.Connect();
            _pinger = new TPinger();
            _pinger.Start(this);
        }

        public void Disconnect()
        {
            _client.Disconnect();
        }

        /// <summary>
        /// Sends without waiting for a reply.
        /// </summary>
        public void Send(IMessage message)
        {
            _client.Send(message);
        }

        public void Send(IMessage message, Action<IMessage> callback, int timeoutMs)
        {
            _turn.Wait();
            Request request = new Request { Callback = callback };
            lock (_sync)
            {
                _pending = request;
                request.Timer = new Timer(_ => complete(request, new ErrorMessage(new TimeoutException(string.Format("No reply within {0} ms.", timeoutMs)))),
                                          null, timeoutMs, Timeout.Infinite);
            }

            try
            {
                _client.Send(message);
            }
            catch (Exception ex)
            {
                complete(request, new ErrorMessage(ex));
            }
        }

        public IMessage SendReceive(IMessage message)
        {
            return SendReceive(message, _defaultTimeoutMs);
        }

        /// <summary>
        /// Waits for the reply; a failed exchange throws its exception (TimeoutException when no
        /// reply came in time).
        /// </summary>
        public IMessage SendReceive(IMessage message, int timeoutMs)
        {
            IMessage reply = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            Send(message, m => { reply = m; done.Set(); }, timeoutMs);
            done.Wait();

            ErrorMessage error = reply as ErrorMessage;
            if (error != null)
                throw error.Exception;
            return reply;
        }

        private void complete(Request request, IMessage reply)
        {
            lock (_sync)
            {
                if (_pending != request)
                    return;
                _pending = null;
            }

            request.Timer.Dispose();
            _turn.Release();
            request.Callback?.Invoke(reply);
        }

        private void client_message_received(object sender, MessageEventArgs e)
        {
            Request request;
            lock (_sync) request = _pending;
            if (request != null)
                complete(request, e.Message);

            MessageReceived?.Invoke(this, e);
        }

        private void client_disconnected(object sender, EventArgs e)
        {
            IPinger pinger = Interlocked.Exchange(ref _pinger, null);
            pinger?.Stop();

            Request request;
            lock (_sync) request = _pending;
            if (request != null)
                complete(request, new ErrorMessage(new IOException("The link closed before the reply came.")));

            Disconnected?.Invoke(this, e);
        }
    }
}
