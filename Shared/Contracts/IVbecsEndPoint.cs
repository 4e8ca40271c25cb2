using System.Net;

namespace VBECS.Shared.Contracts
{
    /// <summary>
    /// A server's address (IP text or host name) and TCP port.
    /// </summary>
    public interface IVbecsEndPoint
    {
        string Address { get; }
        int PortNumber { get; }
        VbecsEndPointAddressTypeEnum AddressType { get; }
        EndPoint GetConnectionEndPoint();
    }
}
