namespace renrelio.VBECS.Communication.Common
{
    /// <summary>
    /// A frame's plain text, for a protocol that has no message factory.
    /// </summary>
    public class TextMessage : IMessage
    {
        public TextMessage(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public string GetText()
        {
            return Text;
        }
    }
}
