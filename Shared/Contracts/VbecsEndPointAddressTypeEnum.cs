namespace VBECS.Shared.Contracts
{
    /// <summary>
    /// How an endpoint's address is written. Ip and IP are one value under two spellings.
    /// </summary>
    public enum VbecsEndPointAddressTypeEnum
    {
        IP,
        Ip = IP,
        Fqdn
    }
}
