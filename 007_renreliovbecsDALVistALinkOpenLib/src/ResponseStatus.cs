namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// The outcome carried by every response message.
    /// </summary>
    public enum ResponseStatus
    {
        Success,
        Failure
    }
}
