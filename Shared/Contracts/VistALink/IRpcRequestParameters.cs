namespace VBECS.Shared.Contracts.VistALink
{
    /// <summary>
    /// The parameters an RPC caller adds to a request. Nothing is called through the interface yet,
    /// so it declares no members.
    /// </summary>
    public interface IRpcRequestParameters
    {
    }
}
