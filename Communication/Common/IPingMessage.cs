namespace renrelio.VBECS.Communication.Common
{
    /// <summary>
    /// A reply to a pinger's keep-alive request.
    /// </summary>
    public interface IPingMessage : IMessage
    {
    }
}
