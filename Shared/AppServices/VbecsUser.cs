namespace VBECS.Shared.AppServices
{
    /// <summary>
    /// The user this program works for. The values come from the settings of the same names until
    /// a user logs on and the logon sets them.
    /// </summary>
    public class VbecsUser
    {
        internal VbecsUser(AppSettingsReader settings)
        {
            UserDuz = settings.GetValue<string>("UserDuz");
            UserVistAName = settings.GetValue<string>("UserVistAName");
            CurrentDivisionCode = settings.GetValue<string>("CurrentDivisionCode");
        }

        public string UserDuz { get; set; }
        public string UserVistAName { get; set; }
        public string CurrentDivisionCode { get; set; }
    }
}
