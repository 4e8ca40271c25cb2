using System;

namespace VBECS.Shared.AppServices
{
    /// <summary>
    /// Hands out loggers named after a type or a plain name.
    /// </summary>
    public class LoggerLocator
    {
        internal LoggerLocator() { }

        public ILogger GetLogger(Type type)
        {
            return GetLogger(type.FullName);
        }

        public ILogger GetLogger(string name)
        {
            return new Logger(name, GlobalContext.Instance().AppSettingsReader.GetValue<string>("LogFile"));
        }
    }
}
