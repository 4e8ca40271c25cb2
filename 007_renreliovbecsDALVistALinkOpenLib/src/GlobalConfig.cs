namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// Library-wide defaults.
    /// </summary>
    public static class GlobalConfig
    {
        /// <summary>
        /// Wait for an RPC reply when the request names no timeout, and for every other message.
        /// </summary>
        public static Timeout DefaultRpcRequestTimeout { get; } = new Timeout(30000);
    }
}
