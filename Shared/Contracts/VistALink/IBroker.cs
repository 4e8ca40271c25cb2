namespace VBECS.Shared.Contracts.VistALink
{
    /// <summary>
    /// A VistA RPC broker. Nothing is called through the interface yet, so it declares no members.
    /// </summary>
    public interface IBroker
    {
    }
}
