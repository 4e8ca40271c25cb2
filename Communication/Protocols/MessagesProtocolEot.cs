using System.IO;
using System.Text;
using renrelio.VBECS.Communication.Common;

namespace renrelio.VBECS.Communication.Protocols
{
    /// <summary>
    /// One message a frame: the message's text in the given encoding (UTF-8 when none is given),
    /// ended by EOT (0x04). Each received frame goes to the message factory, or becomes a
    /// TextMessage when there is none.
    /// </summary>
    public class MessagesProtocolEot
    {
        public const byte Eot = 0x04;

        private readonly Encoding _encoding;
        private readonly IMessageFactory _messageFactory;

        public MessagesProtocolEot(Encoding encoding, IMessageFactory messageFactory)
        {
            _encoding = encoding ?? new UTF8Encoding(false);
            _messageFactory = messageFactory;
        }

        public void WriteMessage(Stream stream, IMessage message)
        {
            byte[] text = _encoding.GetBytes(message.GetText());
            byte[] frame = new byte[text.Length + 1];
            text.CopyTo(frame, 0);
            frame[text.Length] = Eot;
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>
        /// Reads up to the next EOT. Returns null when the stream ends between frames; a stream that
        /// ends inside a frame throws EndOfStreamException.
        /// </summary>
        public IMessage ReadMessage(Stream stream)
        {
            MemoryStream frame = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) != Eot)
            {
                if (b < 0)
                {
                    if (frame.Length == 0)
                        return null;
                    throw new EndOfStreamException("The connection closed inside a message.");
                }
                frame.WriteByte((byte)b);
            }

            string text = _encoding.GetString(frame.ToArray());
            return _messageFactory == null ? new TextMessage(text) : _messageFactory.Create(text);
        }
    }
}
