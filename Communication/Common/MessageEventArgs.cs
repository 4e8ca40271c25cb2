/*
 * Wraps one received message so that a messager's MessageReceived event can pass it to handlers.
 */
using System;

namespace renrelio.VBECS.Communication.Common
{
    /// <summary>
    /// Carries one received message.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(IMessage message)
        {
            Message = message;
        }

        public IMessage Message { get; }
    }
}
