namespace renrelio.VBECS.Communication.Common
{
    /// <summary>
    /// Turns the text of one received frame into a typed message.
    /// </summary>
    public interface IMessageFactory
    {
        IMessage Create(string text);
    }
}
