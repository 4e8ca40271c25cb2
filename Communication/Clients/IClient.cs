using System;
using renrelio.VBECS.Communication.Common;

namespace renrelio.VBECS.Communication.Clients
{
    /// <summary>
    /// One end of a link: connects, sends messages, and tells when the link goes down, whether the
    /// other end closed it, it failed or Disconnect was called here.
    /// </summary>
    public interface IClient
    {
        long Id { get; }
        CommunicationStatus CommunicationStatus { get; }
        event EventHandler Disconnected;
        void Connect();
        void Disconnect();
        void Send(IMessage message);
    }
}
