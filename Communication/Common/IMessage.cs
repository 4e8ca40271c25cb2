namespace renrelio.VBECS.Communication.Common
{
    /// <summary>
    /// A message that travels as one frame; GetText gives the text the frame carries.
    /// </summary>
    public interface IMessage
    {
        string GetText();
    }
}
