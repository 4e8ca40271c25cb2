using System;

namespace renrelio.vbecs.ExceptionManagement
{
    /// <summary>
    /// Base type of the application's own exceptions: a message and the exception that caused it.
    /// </summary>
    public class BaseApplicationException : ApplicationException
    {
        public BaseApplicationException(string message, Exception inner) : base(message, inner) { }
    }
}
