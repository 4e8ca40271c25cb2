using System;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// Exception thrown when a message or an RPC request could not be read from its XML.
    /// </summary>
    [Serializable]
    public class XmlParseException : FlatMediumParseException
    {
        public XmlParseException(string message)
            : base(message)
        {
        }

        public XmlParseException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
