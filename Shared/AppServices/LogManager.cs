namespace VBECS.Shared.AppServices
{
    /// <summary>
    /// The process-wide entry point to logging.
    /// </summary>
    public class LogManager
    {
        private static readonly LogManager _instance = new LogManager();

        private LogManager() { }

        public static LogManager Instance()
        {
            return _instance;
        }

        public LoggerLocator LoggerLocator { get; } = new LoggerLocator();
    }
}
