namespace VBECS.Shared.Contracts.VistALink
{
    /// <summary>
    /// An RPC call request. Nothing is called through the interface yet, so it declares no members.
    /// </summary>
    public interface IRpcRequest
    {
    }
}
