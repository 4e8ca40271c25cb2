using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Logon without codes: the server logs on the user it knows for this client's computer, or
    /// for the application handle when one is given.
    /// </summary>
    public class SecurityAutoLogon : VistALinkMessage
    {
        private const string XMLCONSTS_APP_HANDLE_ATTRIBUTE_NAME = "appHandle";

        public SecurityAutoLogon(string appHandle)
        {
            AppHandle = appHandle;
        }

        public SecurityAutoLogon(XmlElement rootElement)
            : base(rootElement)
        {
            AppHandle = rootElement.HasAttribute(XMLCONSTS_APP_HANDLE_ATTRIBUTE_NAME) ? rootElement.GetAttribute(XMLCONSTS_APP_HANDLE_ATTRIBUTE_NAME) : null;
        }

        public string AppHandle { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            if (AppHandle != null) writer.WriteAttributeString(XMLCONSTS_APP_HANDLE_ATTRIBUTE_NAME, AppHandle);
        }
    }
}
