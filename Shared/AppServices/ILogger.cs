using System;

namespace VBECS.Shared.AppServices
{
    /// <summary>
    /// A named log that takes one line per call.
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
        void Error(Exception exception);
    }
}
