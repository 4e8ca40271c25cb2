using System;
using System.Linq;
using System.Windows.Forms;
using renrelio.vbecs.DAL.VistALink.Client;
using renrelio.vbecs.DAL.VistALink.OpenLibrary;
using VBECS.Shared.AppServices;
using VBECS.Shared.Contracts;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// The desktop program's access/verify broker: it asks the user for the codes, a new verify code
    /// and the division through small dialogs, and shows the server's notices.
    /// </summary>
    public class RpcBrokerInteractive : RpcBrokerAccessVerify
    {
        /// <summary>
        /// True when connected; otherwise connects to the VistA endpoint of the VistALink_EndPoint
        /// setting, asking the user what the logon needs. A failure is shown unless a callback takes it.
        /// </summary>
        public bool EnsureConnectionIsAvailableInteractive(Action<Exception> exceptionCallback)
        {
            if (IsConnected)
                return true;
            IVbecsEndPoint endPoint = GlobalContext.Instance().AppSettingsReader.GetValue<IVbecsEndPoint>("VistALink_EndPoint");
            return Connect(endPoint, exceptionCallback ?? (ex => notify_user(ex.Message)));
        }

        protected override AccessVerifyContainer get_access_verify_codes(RemoteServerSetupAndIntroInfo remoteServerInfo, IVbecsEndPoint endPoint)
        {
            string[] codes = DlgVistALinkPrompt.Ask(remoteServerInfo.ServerName, remoteServerInfo.IntroText, "Change verify code", out bool changeVerifyCode, "Access code", "Verify code");
            return codes == null ? null : new AccessVerifyContainer { AccessCode = codes[0], VerifyCode = codes[1], RequestVerifyCodeChangeFlag = changeVerifyCode };
        }

        protected override ChangeAccessVerifyContainer change_access_verify_codes(RemoteServerSetupAndIntroInfo remoteServerInfo, IVbecsEndPoint endPoint)
        {
            string[] codes = DlgVistALinkPrompt.Ask(remoteServerInfo.ServerName, "Change your verify code.", "Old verify code", "New verify code", "Confirm new verify code");
            return codes == null ? null : new ChangeAccessVerifyContainer { OldVerifyCode = codes[0], VerifyCode = codes[1], VerifyCodeCheck = codes[2] };
        }

        protected override DivisionInfo choose_division(DivisionInfoCollection divisions)
        {
            DivisionInfo[] choices = divisions.ToArray();
            string[] names = choices.Select(d => d.Number + " - " + d.Name).ToArray();
            string chosen = DlgVistALinkPrompt.Choose("Division", "Select the division to log on to.", names);
            return chosen == null ? null : choices[Array.IndexOf(names, chosen)];
        }

        protected override void notify_user(string message)
        {
            MessageBox.Show(message, "VistALink", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
