using System;
using renrelio.vbecs.ExceptionManagement;

namespace renrelio.vbecs.Common
{
    /// <summary>
    /// A save met a row that another user changed after it was read (its row version no longer matches).
    /// </summary>
    public class RowVersionException : BaseApplicationException
    {
        public RowVersionException(string message, Exception inner) : base(message, inner) { }
    }
}
