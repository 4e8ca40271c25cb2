/*
 * Logs on to VistA by DUZ without access/verify codes, taking the user's DUZ, VistA name and
 * division from GlobalContext's current VBECS user. The base class Connect calls Logon after the
 * socket opens and before it requests demographics. Any exception thrown here therefore makes
 * Connect close the connection and report the error through its callback.
 */
using renrelio.vbecs.DAL.VistALink.OpenLibrary;
using renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages;
using VBECS.Shared.AppServices;

namespace renrelio.vbecs.DAL.VistALink.Client
{
    /// <summary>
    /// Base implenetation of VistALink with DUZ-validated security procedure
    /// </summary>
    public class RpcBrokerDUZValidate : RpcBrokerBase
    {
        public string VbecsUserDuz { get; private set; }
        public string VbecsUserName { get; private set; }
        public string CurrentDivisionCode { get; private set; }
        protected string AppHandle { get; set; }

        protected override void Logon()
        {
            VbecsUserDuz = GlobalContext.Instance().CurrentVbecsUser.UserDuz;
            VbecsUserName = GlobalContext.Instance().CurrentVbecsUser.UserVistAName;
            CurrentDivisionCode = GlobalContext.Instance().CurrentVbecsUser.CurrentDivisionCode;

            // DUZ and name are required, while CurrentDivisionCode may remain null.
            if (VbecsUserDuz == null) throw new VistALinkException("Can't connect to VistA server without user DUZ");
            if (VbecsUserName == null) throw new VistALinkException("Can't connect to VistA server without vistA user name");

            // A logon-success reply to the setup request ends logon at once. Any other reply falls
            // through to auto logon with AppHandle, whose response is not inspected.
            VistALinkMessage logonResp = _vlConnection.SendReceiveMessage(new SecuritySetupAndIntroRequestMessage());
            if (logonResp is SecurityLogonSuccessResponseMessage)
                return;

            // if setup failed then continue with remote computing name logon procedure:
            try
            {
                // try setting up logon using LogonByDUZ
                _vlConnection.SendReceiveMessage(new SecurityAutoLogon(AppHandle));
            }
            catch (SecurityFaultException)
            {
                // Rethrown unchanged so that Connect receives the fault.
                throw;
            }
        }
    }
}
