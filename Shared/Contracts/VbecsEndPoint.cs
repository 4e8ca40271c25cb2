using System;
using System.Linq;
using System.Net;

namespace VBECS.Shared.Contracts
{
    /// <summary>
    /// An endpoint read from a "host:port" setting. The text is kept as written and parsed on use,
    /// so a malformed address or port throws FormatException from the members, not when read.
    /// A host with letters that is a valid DNS name is an Fqdn; anything else is an IP address.
    /// </summary>
    public class VbecsEndPoint : IVbecsEndPoint
    {
        private readonly string _value;

        public VbecsEndPoint(string value)
        {
            _value = value;
        }

        public string Address
        {
            get { return _value.Contains(':') ? _value.Substring(0, _value.LastIndexOf(':')) : _value; }
        }

        public int PortNumber
        {
            get { return int.Parse(_value.Substring(_value.LastIndexOf(':') + 1)); }
        }

        public VbecsEndPointAddressTypeEnum AddressType
        {
            get
            {
                return Address.Any(char.IsLetter) && Uri.CheckHostName(Address) == UriHostNameType.Dns
                    ? VbecsEndPointAddressTypeEnum.Fqdn
                    : VbecsEndPointAddressTypeEnum.Ip;
            }
        }

        public EndPoint GetConnectionEndPoint()
        {
            if (AddressType == VbecsEndPointAddressTypeEnum.Fqdn)
                return new DnsEndPoint(Address, PortNumber);
            return new IPEndPoint(IPAddress.Parse(Address), PortNumber);
        }
    }
}
