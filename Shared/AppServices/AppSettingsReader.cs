using System;
using System.Configuration;
using System.Globalization;
using VBECS.Shared.Contracts;

namespace VBECS.Shared.AppServices
{
    /// <summary>
    /// Reads the program's App.config appSettings as typed values. A setting of one application is
    /// stored under "application.key". A missing setting gives the type's default; an endpoint is
    /// written "host:port".
    /// </summary>
    public class AppSettingsReader
    {
        internal AppSettingsReader() { }

        public T GetValue<T>(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            if (value == null)
                return default(T);
            if (typeof(T) == typeof(IVbecsEndPoint))
                return (T)(object)new VbecsEndPoint(value);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public T GetValue<T>(string applicationName, string key)
        {
            return GetValue<T>(applicationName + "." + key);
        }
    }
}
