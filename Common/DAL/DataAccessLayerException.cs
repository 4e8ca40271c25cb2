using System;
using renrelio.vbecs.ExceptionManagement;

namespace renrelio.vbecs.DAL
{
    /// <summary>
    /// A database failure, wrapped with a message that tells what was being read or written.
    /// </summary>
    public class DataAccessLayerException : BaseApplicationException
    {
        public DataAccessLayerException(string message, Exception inner) : base(message, inner) { }
    }
}
