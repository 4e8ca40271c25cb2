using System.Net;

namespace renrelio.VBECS.Communication.Server
{
    /// <summary>
    /// Builds message servers.
    /// </summary>
    public static class ServerFactory
    {
        /// <summary>
        /// An unstarted TCP server for the endpoint whose clients send EOT-framed text messages.
        /// </summary>
        public static IServer CreateServer(IPEndPoint endPoint)
        {
            return new TcpServer(endPoint);
        }
    }
}
