using System;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// Base type for the exceptions thrown when a flat medium (a string or an XML text) could not
    /// be parsed.
    /// </summary>
    [Serializable]
    public class FlatMediumParseException : VistALinkException
    {
        public FlatMediumParseException()
        {
        }

        public FlatMediumParseException(string message)
            : base(message)
        {
        }

        public FlatMediumParseException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
