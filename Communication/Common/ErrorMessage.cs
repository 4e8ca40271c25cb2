using System;

namespace renrelio.VBECS.Communication.Common
{
    /// <summary>
    /// Handed to a Send callback instead of a reply when the exchange failed: the send failed, the
    /// link closed or no reply came in time. ToString gives the reason.
    /// </summary>
    public class ErrorMessage : IMessage
    {
        public ErrorMessage(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        public string GetText()
        {
            return Exception.Message;
        }

        public override string ToString()
        {
            return Exception.Message;
        }
    }
}
