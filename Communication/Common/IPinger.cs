namespace renrelio.VBECS.Communication.Common
{
    /// <summary>
    /// Keeps a link alive: started with the messager when the link comes up, stopped when it goes
    /// down, and told of each ping reply.
    /// </summary>
    public interface IPinger
    {
        void Start(IMessager messager);
        void Stop();
        void PingMessageReceived(IPingMessage message);
    }
}
