using System;
using System.Globalization;
using System.IO;

namespace VBECS.Shared.AppServices
{
    /// <summary>
    /// Writes each call as one plain line ("time LEVEL name - message") to the file named by the
    /// LogFile setting, or to the console's error stream when no file is set.
    /// </summary>
    internal sealed class Logger : ILogger
    {
        private static readonly object WriteLock = new object();
        private readonly string _name;
        private readonly string _file;

        internal Logger(string name, string file)
        {
            _name = name;
            _file = file;
        }

        public void Debug(string message) { write("DEBUG", message); }
        public void Info(string message) { write("INFO", message); }
        public void Warn(string message) { write("WARN", message); }
        public void Error(string message) { write("ERROR", message); }
        public void Error(string message, Exception exception) { write("ERROR", message + Environment.NewLine + exception); }
        public void Error(Exception exception) { write("ERROR", exception.ToString()); }

        private void write(string level, string message)
        {
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} - {3}", DateTime.Now, level, _name, message);
            lock (WriteLock)
            {
                if (string.IsNullOrEmpty(_file))
                    Console.Error.WriteLine(line);
                else
                    File.AppendAllText(_file, line + Environment.NewLine);
            }
        }
    }
}
