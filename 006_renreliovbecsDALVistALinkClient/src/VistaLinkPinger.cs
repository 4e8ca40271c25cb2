using System;
using System.Reflection;
using System.Threading;
using VBECS.Shared.AppServices;
using renrelio.VBECS.Communication.Channels;
using renrelio.VBECS.Communication.Clients;
using renrelio.VBECS.Communication.Common;
using renrelio.vbecs.DAL.VistALink.OpenLibrary;
using renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages;

namespace renrelio.vbecs.DAL.VistALink.Client
{
    /// <summary>
    /// Keeps the link alive with heartbeat requests, sent only when the link has been idle longer
    /// than the rate the server last reported.
    /// </summary>
    class VistaLinkPinger : IPinger
    {
        /// <summary>
        /// How long, in milliseconds, to wait for a heartbeat reply before it is treated as failed.
        /// </summary>
        private const int PING_TIMEOUT = 30000;

        private readonly ILogger _logger = LogManager.Instance().LoggerLocator.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private ISequentialMessager _messager;
        private readonly Timer _pingTimer;
        // VistaLink has longer ping timeout because it can 
        // dynamically change its value as a result of receiving
        // ping.
        private int _pingTimeout = 60000; // 60 seconds 

        public VistaLinkPinger()
        {
            // pinger timer setup
            _pingTimer = new Timer(handle_ping_time_callback,
                                   null, // no state--no parameter passed to method
                                   30 * 1000, // the number of milliseconds to delay before
                                              // calling the method specified by the
                                              // callback parameter.  -1 means infinite
                                              // which will prevent the timer from running.
                                              // Note: 30 seconds is not end-to-end; it is to
                                              // the first method execution.
                                   30 * 1000 // the time specified by dueTime has passed
                                             // will be the time between callback
                                             // invocations.
                );
        }

        public void Start(IMessager messager)
        {
            _messager = (ISequentialMessager)messager;
            // The first heartbeat is sent at once, so the server's rate replaces the 60 second
            // default before the idle check relies on it.
            _messager.Send(new VistALinkHeartbeatRequestMessage(), on_message_reseived_method, PING_TIMEOUT);
        }

        /// <summary>
        /// An ErrorMessage means the heartbeat failed or timed out, and the underlying client is
        /// disconnected. Any other reply is cast to IPingMessage.
        /// </summary>
        private void on_message_reseived_method(IMessage message)
        {
            // message should be of type IPingMessage.
            // Note: this currently uses the Heartbeat defined in
            // OpenLibrary.
            if (!(message is ErrorMessage))
                PingMessageReceived((IPingMessage)message);
            else
            {
                _logger.Error(string.Format("Ping failed: {0}", message));
                ((IClient)_messager).Disconnect();
            }
        }

        public void Stop()
        {
            // Only halts the ticks. The timer object itself stays alive.
            _pingTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        public void PingMessageReceived(IPingMessage msg)
        {
            _logger.Debug("Ping message received");
            var oldValue = _pingTimeout;
            // we are only using it here to set the ping time.
            var heartbeatMessage = (VistALinkHeartbeatResponseMessage)msg;

            // The server's heartbeat rate becomes the idle threshold. For example, a rate of 180
            // seconds gives 180000.
            _pingTimeout = heartbeatMessage.HeartbeatRate.ToInt32Milliseconds();
            _logger.Debug(string.Format("Ping timeout was updated, old value: {0}, new value: {1}", oldValue, _pingTimeout));
        }

        private void handle_ping_time_callback(Object state)
        {
            // A tick is skipped while a request is pending, so a heartbeat never interleaves with
            // a sequential request.
            if ((_messager == null) ||
                ((IClient)_messager).CommunicationStatus != CommunicationStatus.Connected ||
                _messager.IsBusy)
                return;

            try
            {
                // Converts the threshold from milliseconds to minutes and sets the cutoff that far
                // in the past. For example, 90000 ms gives -1.5 minutes.
                var idleTime = DateTime.Now.AddMinutes(_pingTimeout * -1 / 60000.0);
                if (((IMessager)_messager).LastReceivedTime > idleTime ||
                    ((IMessager)_messager).LastSentTime > idleTime)
                {
                    // one should suffice.  If either the last sent or 
                    // receive was less than the ping time, there is 
                    // already enough activity and server need not
                    // worry about client not responding.
                    return;
                }

                _logger.Debug("Send ping message");

                _messager.Send(new VistALinkHeartbeatRequestMessage(), on_message_reseived_method, PING_TIMEOUT);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }
    }
}
