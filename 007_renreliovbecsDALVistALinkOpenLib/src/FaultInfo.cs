namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// The details of a fault sent back by the server.
    /// </summary>
    public class FaultInfo
    {
        /// <summary>
        /// Error types the server sets for RPC faults; any other type is a plain system fault.
        /// </summary>
        public const string ErrorTypeRpc = "rpc";
        public const string ErrorTypeTimeout = "timeout";
        public const string ErrorTypeFatal = "fatal";

        public FaultInfo(string faultString, string errorCode, string errorType, string errorMessage)
        {
            FaultString = faultString;
            ErrorCode = errorCode;
            ErrorType = errorType;
            ErrorMessage = errorMessage;
        }

        public string FaultString { get; }

        /// <summary>
        /// The server's error code, e.g. "183005" for a logon refused after too many attempts.
        /// </summary>
        public string ErrorCode { get; }

        public string ErrorType { get; }

        public string ErrorMessage { get; }

        public override string ToString()
        {
            return string.Format("FaultString: {0}; ErrorCode: {1}; ErrorType: {2}; ErrorMessage: {3}", FaultString, ErrorCode, ErrorType, ErrorMessage);
        }
    }
}
