namespace renrelio.vbecs.Common
{
    /// <summary>
    /// The user logged on to this program and the division they work in; set once by the start.
    /// </summary>
    public static class LogonUser
    {
        public static string LogonUserName { get; set; }

        public static string LogonUserDivisionCode { get; set; }
    }
}
