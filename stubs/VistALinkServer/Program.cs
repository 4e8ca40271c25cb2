// STAND-IN: starts the stand-in VistA listener (see StandInVistAServer.cs) from App.config.
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace VistALinkServer
{
    internal static class Program
    {
        private static void Main()
        {
            int port = int.Parse(ConfigurationManager.AppSettings["Port"]);
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DataFile"]);
            var server = new StandInVistAServer(port, dataFile,
                int.Parse(ConfigurationManager.AppSettings["HeartbeatRateSeconds"]),
                int.Parse(ConfigurationManager.AppSettings["MaxLogonAttempts"]));
            server.Start();
            Console.WriteLine("Stand-in VistA listener (not VistA) on 127.0.0.1:{0}, data {1}. Ctrl+C stops it.", port, dataFile);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
