using System;
using renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages;
using renrelio.vbecs.DAL.VistALink.OpenLibrary;

namespace renrelio.vbecs.DAL.VistALink.Client
{
    /// <summary>
    /// Exception raised when an unexpected response is recieved.
    /// </summary>
    public class UnexpectedServerResponseException : VistALinkException
    {
        /// <summary>
        /// Null for every constructor except those given an unexpected message.
        /// </summary>
        VistALinkMessage _unexpectedMessage;

        /// <summary>
        /// Constructor with default message.
        /// </summary>
        public UnexpectedServerResponseException() : base(SR.Exceptions.UnexpectedMessageReceived()) { }

        /// <summary>
        /// Constructor with specified message.
        /// </summary>
        /// <param name="message">Message</param>
        public UnexpectedServerResponseException(string message) : base(message) { }
        /// <summary>
        /// Constructor with specified message.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="innerException">Inner exception</param>
        public UnexpectedServerResponseException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Constructor with unexpected message.
        /// </summary>
        /// <param name="unexpectedMessage">The unexpected response message</param>
        public UnexpectedServerResponseException(VistALinkMessage unexpectedMessage) : this(SR.Exceptions.UnexpectedMessageReceived(), unexpectedMessage) { }

        /// <summary>
        /// Constructor with more details.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="unexpectedMessage">The unexpected response message</param>
        public UnexpectedServerResponseException(string message, VistALinkMessage unexpectedMessage) : this(message) { _unexpectedMessage = unexpectedMessage; }

        /// <summary>
        /// The Unexpected response message
        /// </summary>
        public VistALinkMessage UnexpectedMessage
        {
            // May be null; it is only set by the constructors that take a VistALinkMessage.
            get { return _unexpectedMessage; }
        }
    }
}
