/*
 * Runs the access/verify side of a VistALink broker. It keeps the current codes in
 * CachedAccessVerifyCode, pulls the division list out of division-required logon or verify-code
 * responses, and drives the verify-code change exchange with the server. handle_verify_code_change
 * loops: it asks change_access_verify_codes for the old, new and confirmation codes, sends them in
 * a SecurityUpdateVerifyCodeRequestMessage, and shows the server's message through notify_user
 * until a response succeeds. Because it writes to CachedAccessVerifyCode, that field must be set
 * before a code change runs.
 */
using System.Reflection;
using System.Security;
using renrelio.vbecs.DAL.VistALink.OpenLibrary;
using renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages;
using VBECS.Shared.AppServices;
using VBECS.Shared.Contracts;
using VBECS.Shared.Contracts.VistALink;

namespace renrelio.vbecs.DAL.VistALink.Client
{
    /// <summary>
    /// Base implenetation of VistALink with access/verify security procedure 
    /// </summary>
    public partial class RpcBrokerAccessVerify : RpcBrokerBase
    {
        #region Constants
        private const string VISTA_SERVER_ERROR_CODE_LOGON_FAILED_DUE_TO_TOO_MANY_ATTEMPTS = "183005";
        /// <summary>
        /// Server setup information passed to change_access_verify_codes, together with the open
        /// connection's endpoint, each time new codes are requested.
        /// </summary>
        private RemoteServerSetupAndIntroInfo _remoteServerInfo;
        #endregion

        public class ChangeAccessVerifyContainer
        {
            public string VerifyCodeCheck { get; set; }
            public string VerifyCode { get; set; }
            public string OldVerifyCode { get; set; }
        }
        public class AccessVerifyContainer
        {
            public string AccessCode { get; set; }
            public string VerifyCode { get; set; }
            public bool RequestVerifyCodeChangeFlag { get; set; }
            public IVbecsEndPoint VistAEndPoint { get; set; }
        }

        /// <summary>
        /// Codes for the current logon. After a successful verify-code change, VerifyCode holds the
        /// new code and RequestVerifyCodeChangeFlag is cleared.
        /// </summary>
        protected AccessVerifyContainer CachedAccessVerifyCode;
        private readonly ILogger _logger = global::VBECS.Shared.AppServices.LogManager.Instance().LoggerLocator.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gets the current division code.
        /// </summary>
        /// <value></value>
        /// <remarks>Only available after logging into a specific division.</remarks>
        public string CurrentDivisionCode { get; private set; }
        protected string AppHandle { get; set; }

        #region RpcBroker implementation

        #region [ methods ]
        /// <summary>
        /// Builds the exception text for a code-entry result that left a field null. The text names
        /// the runtime class, such as RpcBrokerAccessVerify or a subclass, and the field, such as
        /// verifyCode.
        /// </summary>
        protected string get_error_message(string parameter)
        {
            return SR.Exceptions.CallerDefinedUIMethodReturnedNullInParameter(GetType().Name, parameter);
        }

        /// <summary>
        /// Extracts and returns the list of available divisions from a
        /// SecurityLogonDivisionRequiredResponseMessage or
        /// SecurityUpdateVerifyCodeDivisionRequiredResponseMessage.
        /// </summary>
        /// <param name="sourceMessage"></param>
        /// <returns></returns>
        /// <exception cref="VistALinkException">Thrown if the specified source message does not
        /// support this operation.</exception>
        private DivisionInfoCollection extract_list_of_available_divisions(VistALinkMessage sourceMessage)
        {
            // Only the two division-required response types carry a division list. Any other
            // message type ends in a VistALinkException naming that type.
            if (sourceMessage is SecurityLogonDivisionRequiredResponseMessage)
                return ((SecurityLogonDivisionRequiredResponseMessage)sourceMessage).Divisions;
            if (sourceMessage is SecurityUpdateVerifyCodeDivisionRequiredResponseMessage)
                return ((SecurityUpdateVerifyCodeDivisionRequiredResponseMessage)sourceMessage).Divisions;

            throw new VistALinkException(SR.Exceptions.UnableToExtractDivisionListFromVLMessage(sourceMessage.GetType().Name));
        }

        /// <summary>
        /// Handle codes change 
        /// </summary>
        /// <returns></returns>
        private VistALinkMessage handle_verify_code_change()
        {
            ChangeAccessVerifyContainer codes;
            VistALinkMessage response;

            // Repeats until the server accepts the new code. The only other exits are exceptions
            // for a cancelled entry, a null field or a missing response.
            while (true)
            {
                codes = change_access_verify_codes(_remoteServerInfo, _vlConnection.ServerConnectionInfo);
                // A null container means the user cancelled the code change.
                if (codes == null) throw new VistALinkException("User canceled change access/verify codes");

                if (codes.VerifyCodeCheck == null) throw new VistALinkException(get_error_message("verifyCodeCheck"));
                if (codes.VerifyCode == null) throw new VistALinkException(get_error_message("verifyCode"));
                if (codes.OldVerifyCode == null) throw new VistALinkException(get_error_message("oldVerifyCode"));


                // The codes are sent in the order old, new, confirmation.
                response = _vlConnection.SendReceiveMessage(
                    new SecurityUpdateVerifyCodeRequestMessage(
                    new VistASecurityCode(codes.OldVerifyCode),
                    new VistASecurityCode(codes.VerifyCode),
                    new VistASecurityCode(codes.VerifyCodeCheck)));

                if (response == null)
                    throw new VistALinkException("no response from SecurityUpdateVerifyCodeRequestMessage");

                // if it is not a proper respose message 
                // or it is but with FAILURE code - notify user about the issue
                // if it is proper respose message with success status code - we are done with this part
                if (response as SecurityUpdateVerifyCodeResponseMessage == null &&
                    response as SecurityUpdateVerifyCodeDivisionRequiredResponseMessage == null ||
                    (response as BaseResponseMessage).ResponseStatus == ResponseStatus.Failure)
                {
                    // Because && binds tighter than ||, a response of any other type takes this
                    // branch before ResponseStatus is read. After the message is shown, the loop
                    // asks for codes again.
                    notify_user(((SecurityBaseCommentedResponseMessage)response).Message);
                }
                else
                {
                    // Records the accepted code in the cache and clears the pending change
                    // request.
                    CachedAccessVerifyCode.VerifyCode = codes.VerifyCode;
                    CachedAccessVerifyCode.RequestVerifyCodeChangeFlag = false;
                    break;
                }
            }

            // The returned response may be the division-required variant, whose Divisions
            // extract_list_of_available_divisions can read.
            return response;
        }

        #endregion


        #endregion
    }
}
