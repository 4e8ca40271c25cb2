namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// What the server tells about itself before a logon: its name and the introductory text a
    /// logon or code-change screen shows.
    /// </summary>
    public class RemoteServerSetupAndIntroInfo
    {
        public RemoteServerSetupAndIntroInfo(string serverName, string introText)
        {
            ServerName = serverName;
            IntroText = introText;
        }

        public string ServerName { get; }
        public string IntroText { get; }
    }
}
