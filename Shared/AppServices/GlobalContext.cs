namespace VBECS.Shared.AppServices
{
    /// <summary>
    /// Process-wide singleton holding the program's settings reader and the current VBECS user.
    /// </summary>
    public class GlobalContext : IGlobalContext
    {
        private static readonly GlobalContext _instance = new GlobalContext();

        private GlobalContext()
        {
            AppSettingsReader = new AppSettingsReader();
            CurrentVbecsUser = new VbecsUser(AppSettingsReader);
        }

        public static GlobalContext Instance()
        {
            return _instance;
        }

        public AppSettingsReader AppSettingsReader { get; }

        public VbecsUser CurrentVbecsUser { get; }
    }
}
