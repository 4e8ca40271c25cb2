using System;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// Exception thrown when all or part of a string could not be 
    /// converted to some other data type.
    /// </summary>
    [Serializable]
    public class StringParseException : FlatMediumParseException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StringParseException()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public StringParseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public StringParseException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
