using System;
using System.Net;
using System.Threading;

using VBECS.Shared.AppServices;
using VBECS.Shared.Contracts;
using VBECS.Shared.Extensions;

using renrelio.VBECS.Communication.Channels;
using renrelio.VBECS.Communication.Common;
using renrelio.VBECS.Communication.Server;

namespace VBECS.Services.Common
{
    /// <summary>
    /// Base for message servers: builds the network server from the configured endpoint, logs
    /// client connects and disconnects, and hands received messages to subclasses.
    /// </summary>
    public abstract class InterfaceServer : renrelio.vbecs.Common.IServer
    {
        public event EventHandler<ThreadExceptionEventArgs> FatalErrorOccured;

        protected IServer Server;

        /// <summary>
        /// Start a server
        /// </summary>
        public void Start()
        {
            // Start may be called repeatedly; a server already held means it is running, so
            // nothing is built twice.
            if (Server != null)
                return; // Since the Start will be called multiple times we don't wanna create  multiple instances of Server

            // Only an IPEndPoint is accepted because the log line below reads its Address and
            // Port.
            var point = get_endpoint() as IPEndPoint;
            if (point == null)
                throw new ApplicationException("InterfaceServer accepts only IPEndPoint");

            Server = ServerFactory.CreateServer(point);

            // Fatal errors from the inner server are passed up through this class's own event,
            // with the original sender kept.
            Server.FatalErrorOccured += (sender, args) =>
                {
                    if (FatalErrorOccured != null) FatalErrorOccured(sender, args);
                };

            // Handlers go on before Server.Start so no early connection is missed.
            Server.ClientDisconnected += server_client_disconnected;
            Server.ClientConnected += server_client_connected;
            Server.Start();

            get_logger().Debug(string.Format("A server started (on ip: {0}, port {1})", point.Address, point.Port));
        }

        /// <summary>
        /// Stop a started server
        /// </summary>
        public void Stop()
        {
            // Setting Server to null after stopping lets a later Start build a new server.
            if (Server == null)
                return; // Since the Stop will be called multiple times we don't wanna, multiple time, stop a server.

            Server.Stop();
            Server = null;
        }

        protected abstract ILogger get_logger();

        /// <summary>
        /// Inform the Logger about a new connected client.
        /// </summary>
        private void server_client_connected(object sender, ClientDummyEventArgs e)
        {
            // Every connected client is subscribed to client_message_received, which is how
            // messages reach the subclass.
            get_logger().Debug("A new client is connected. Client Id = " + e.Client.Id);
            ((IMessager)e.Client).MessageReceived += client_message_received;
        }

        /// <summary>
        /// Inform the Logger about a client disconnected.
        /// </summary>
        private void server_client_disconnected(object sender, ClientDummyEventArgs e)
        {
            get_logger().Debug("A client is disconnected! Client Id = " + e.Client.Id);
        }

        protected abstract void client_message_received(object sender, MessageEventArgs e);

        /// <summary>
        /// Reads VBECS_EndPoint as an IVbecsEndPoint; a badly formatted address is logged with the
        /// address and then rethrown.
        /// </summary>
        protected virtual EndPoint get_endpoint()
        {
            IVbecsEndPoint serverEndPoint = Shared.AppServices.GlobalContext.Instance().AppSettingsReader.GetValue<IVbecsEndPoint>("VBECS_EndPoint");

            try
            {
                return serverEndPoint.GetConnectionEndPoint();
            }
            catch (FormatException)
            {
                get_logger().Error(string.Format("Failed to create a server for this IP: {0}", serverEndPoint.Address));
                throw;
            }
        }
    }
}
