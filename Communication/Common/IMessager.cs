using System;

namespace renrelio.VBECS.Communication.Common
{
    /// <summary>
    /// Something that receives messages, and knows when it last sent and received one (local time).
    /// </summary>
    public interface IMessager
    {
        DateTime LastReceivedTime { get; }
        DateTime LastSentTime { get; }
        event EventHandler<MessageEventArgs> MessageReceived;
    }
}
