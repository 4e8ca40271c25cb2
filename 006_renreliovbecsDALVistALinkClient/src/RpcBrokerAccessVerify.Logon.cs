using renrelio.vbecs.DAL.VistALink.OpenLibrary;
using renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages;
using VBECS.Shared.AppServices;
using VBECS.Shared.Contracts;

namespace renrelio.vbecs.DAL.VistALink.Client
{
    /// <summary>
    /// The logon half: intro, access/verify codes (the cached ones when they are for this
    /// endpoint, else asked through get_access_verify_codes), a verify-code change when the server
    /// demands one, and a division choice when the server lists several. The hooks show no UI
    /// here; a UI subclass overrides them.
    /// </summary>
    public partial class RpcBrokerAccessVerify
    {
        protected override void Logon()
        {
            VistALinkMessage intro = _vlConnection.SendReceiveMessage(new SecuritySetupAndIntroRequestMessage());
            if (!(intro is SecuritySetupAndIntroResponseMessage)) throw new UnexpectedServerResponseException(intro);
            _remoteServerInfo = ((SecuritySetupAndIntroResponseMessage)intro).SetupAndIntroInfo;

            VistALinkMessage response;
            while (true)
            {
                AccessVerifyContainer codes = is_for_current_endpoint(CachedAccessVerifyCode)
                    ? CachedAccessVerifyCode
                    : get_access_verify_codes(_remoteServerInfo, _vlConnection.ServerConnectionInfo);
                if (codes == null) throw new VistALinkException(SR.Exceptions.ClientCanceledLogon());
                if (codes.AccessCode == null) throw new VistALinkException(get_error_message("accessCode"));
                if (codes.VerifyCode == null) throw new VistALinkException(get_error_message("verifyCode"));

                try
                {
                    response = _vlConnection.SendReceiveMessage(new SecurityLogonRequestMessage(
                        new VistASecurityCode(codes.AccessCode), new VistASecurityCode(codes.VerifyCode), codes.RequestVerifyCodeChangeFlag));
                }
                catch (SecurityFaultException ex) when (ex.FaultInfo?.ErrorCode == VISTA_SERVER_ERROR_CODE_LOGON_FAILED_DUE_TO_TOO_MANY_ATTEMPTS)
                {
                    // The server refuses further attempts, so there is no new prompt.
                    CachedAccessVerifyCode = null;
                    notify_user(ex.FaultInfo.ErrorMessage);
                    throw;
                }

                CachedAccessVerifyCode = new AccessVerifyContainer
                {
                    AccessCode = codes.AccessCode,
                    VerifyCode = codes.VerifyCode,
                    RequestVerifyCodeChangeFlag = codes.RequestVerifyCodeChangeFlag,
                    VistAEndPoint = _vlConnection.ServerConnectionInfo
                };
                if (!(response is SecurityLogonFailureResponseMessage)) break;

                // Wrong codes: show the server's reason and ask again, without the cached codes.
                CachedAccessVerifyCode = null;
                notify_user(((SecurityLogonFailureResponseMessage)response).Message);
            }

            if (response is SecurityVerifyCodeChangeRequiredResponseMessage)
            {
                notify_user(((SecurityVerifyCodeChangeRequiredResponseMessage)response).Message);
                response = handle_verify_code_change();
            }

            if (response is SecurityDivisionListResponseMessage)
                select_division(extract_list_of_available_divisions(response));
            else if (!(response is SecurityLogonSuccessResponseMessage) && !(response is SecurityUpdateVerifyCodeResponseMessage))
                throw new UnexpectedServerResponseException(response);
        }

        /// <summary>
        /// Asks the user for the access and verify codes. Without a UI there are none: null
        /// cancels the logon.
        /// </summary>
        protected virtual AccessVerifyContainer get_access_verify_codes(RemoteServerSetupAndIntroInfo remoteServerInfo, IVbecsEndPoint endPoint)
        {
            return null;
        }

        /// <summary>
        /// Asks the user for the old and the new verify code. Without a UI there are none: null
        /// cancels the change.
        /// </summary>
        protected virtual ChangeAccessVerifyContainer change_access_verify_codes(RemoteServerSetupAndIntroInfo remoteServerInfo, IVbecsEndPoint endPoint)
        {
            return null;
        }

        /// <summary>
        /// Chooses the division to log on to. Without a UI it is the local user's division, when
        /// listed; null cancels the logon.
        /// </summary>
        protected virtual DivisionInfo choose_division(DivisionInfoCollection divisions)
        {
            string localDivision = GlobalContext.Instance().CurrentVbecsUser.CurrentDivisionCode;
            foreach (DivisionInfo division in divisions)
                if (division.Number == localDivision) return division;
            return null;
        }

        private void select_division(DivisionInfoCollection divisions)
        {
            DivisionInfo division = choose_division(divisions);
            if (division == null) throw new VistALinkException(SR.Exceptions.ClientCanceledLogon());

            VistALinkMessage response = _vlConnection.SendReceiveMessage(new SecuritySelectDivisionRequestMessage(division));
            if (!(response is SecurityLogonSuccessResponseMessage)) throw new UnexpectedServerResponseException(response);
            CurrentDivisionCode = division.Number;
        }

        private bool is_for_current_endpoint(AccessVerifyContainer codes)
        {
            return codes?.VistAEndPoint != null &&
                   codes.VistAEndPoint.Address == _vlConnection.ServerConnectionInfo.Address &&
                   codes.VistAEndPoint.PortNumber == _vlConnection.ServerConnectionInfo.PortNumber;
        }
    }
}
