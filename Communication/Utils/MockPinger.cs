using renrelio.VBECS.Communication.Common;

namespace renrelio.VBECS.Communication.Utils
{
    /// <summary>
    /// A pinger that sends nothing, for a client whose keep-alive is done by another layer.
    /// </summary>
    public class MockPinger : IPinger
    {
        public void Start(IMessager messager) { }
        public void Stop() { }
        public void PingMessageReceived(IPingMessage message) { }
    }
}
