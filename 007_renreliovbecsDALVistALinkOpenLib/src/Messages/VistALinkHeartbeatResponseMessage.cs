using System.Xml;
using renrelio.VBECS.Communication.Common;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Reply to a heartbeat, with the server's heartbeat rate in whole seconds (attribute rate).
    /// </summary>
    public class VistALinkHeartbeatResponseMessage : BaseResponseMessage, IPingMessage
    {
        private const string XMLCONSTS_RATE_ATTRIBUTE_NAME = "rate";

        public VistALinkHeartbeatResponseMessage(Timeout heartbeatRate)
            : base(ResponseStatus.Success)
        {
            HeartbeatRate = heartbeatRate;
        }

        /// <exception cref="StringParseException">If the rate is not a whole positive number of seconds.</exception>
        public VistALinkHeartbeatResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
            HeartbeatRate = Timeout.ParseStringInSeconds(XmlUtility.ParseGetRequiredAttributeValue(rootElement, XMLCONSTS_RATE_ATTRIBUTE_NAME));
        }

        public Timeout HeartbeatRate { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            base.WriteMessageContent(writer);
            writer.WriteAttributeString(XMLCONSTS_RATE_ATTRIBUTE_NAME, HeartbeatRate.ToStringSeconds());
        }
    }
}
