namespace VBECS.Shared.Contracts.VistALink
{
    /// <summary>
    /// The parameters an RPC caller adds to a request.
    /// </summary>
    public interface IRpcRequestParameters
    {
        /// <summary>
        /// Adds a string parameter at a position (1 and up); a position can be used once.
        /// </summary>
        void Add(int position, string value);
    }
}
