namespace renrelio.VBECS.Communication.Common
{
    /// <summary>
    /// The state of a link.
    /// </summary>
    public enum CommunicationStatus
    {
        Disconnected,
        Connecting,
        Connected
    }
}
