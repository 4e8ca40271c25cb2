using System;
using System.Net;
using VBECS.Shared.Contracts;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// An immutable structure that provides IP address and port number required
    /// to connect to VistA listener.
    /// </summary>
    public class ServerConnectionInfo : IVbecsEndPoint
    {
        /// <summary>
        /// Lowest port number
        /// </summary>
        public const int MinPort = 1;

        /// <summary>
        /// Highest port number
        /// </summary>
        public const int MaxPort = 65534;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ip">IP address of the host. May not be null.</param>
        /// <param name="portNumber">Port number. May not be less than MinPort and may not exceed MaxPort.</param>
        /// <exception cref="ArgumentNullException">If ip is a null reference</exception>
        /// <exception cref="ArgumentOutOfRangeException">If port number is a negative value or is out of
        /// valid lower/upper bounds</exception>
        public ServerConnectionInfo(IPAddress ip, int portNumber)
        {
            // The port must be within MinPort to MaxPort inclusive.
            if (ip == null) throw new ArgumentNullException("ip");
            if ((portNumber < MinPort) || (portNumber > MaxPort)) throw new ArgumentOutOfRangeException("portNumber", SR.Exceptions.ServerConnectionInfoPortNumberIsOutOfRange(portNumber, MinPort));

            // Both values are set only here and exposed through read-only properties, which keeps
            // the instance immutable.
            IPAddress = ip;
            PortNumber = portNumber;
        }

        public IPAddress IPAddress { get; }

        public int PortNumber { get; }

        public VbecsEndPointAddressTypeEnum AddressType
        {
            get { return VbecsEndPointAddressTypeEnum.IP; }
        }

        public EndPoint GetConnectionEndPoint()
        {
            // A new endpoint object is built on every call from the stored address and port.
            return new IPEndPoint(IPAddress, PortNumber);
        }

        public string Address
        {
            get { return IPAddress.ToString(); }
        }
    }
}
