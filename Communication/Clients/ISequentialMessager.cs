using System;
using renrelio.VBECS.Communication.Common;

namespace renrelio.VBECS.Communication.Clients
{
    /// <summary>
    /// Sends requests one at a time and hands each its reply: to a callback (an ErrorMessage when the
    /// exchange fails or no reply comes within timeoutMs), or as SendReceive's result.
    /// </summary>
    public interface ISequentialMessager : IMessager
    {
        bool IsBusy { get; }
        void Send(IMessage message, Action<IMessage> callback, int timeoutMs);
        IMessage SendReceive(IMessage message);
        IMessage SendReceive(IMessage message, int timeoutMs);
    }
}
