using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace renrelio.vbecs.DAL.VistALink.Client
{
    /// <summary>
    /// Strings come from the Client.Exceptions resource in this assembly; Exceptions creates its
    /// manager once, when that class is first used.
    /// </summary>
    internal sealed class SR
    {
        /// <summary>
        /// Returned instead of throwing when formatting fails, so building an error message never
        /// raises a second exception.
        /// </summary>
        public const string StringRetrievalFailureMessage = "There was an error while retrieving string from application resources";
        private static ResourceManager CreateResourceManagerInstance(string resourceFileNameRoot )
        {
            return new ResourceManager(string.Format("renrelio.vbecs.DAL.VistALink.Client.{0}", resourceFileNameRoot), Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// A null or malformed resource string, or too few args for its placeholders, gives the
        /// fixed failure text. The braces in "{0}" need an argument to fill them.
        /// </summary>
        private static string GetFormatString(string rawString, params object[] args)
        {
            try
            {
                return string.Format(rawString, args);
            }
            catch
            {
                return StringRetrievalFailureMessage;
            }
        }
        private SR() { }

        internal sealed class Exceptions
        {
            /// <summary>
            /// Static constructor present, so the resource manager is created when Exceptions is
            /// first used.
            /// </summary>
            static Exceptions() { }
            private Exceptions() { }

            private static readonly ResourceManager _resourceManager = SR.CreateResourceManagerInstance("Exceptions");

            /// <summary>
            ///   Looks up a localized string similar to Client canceled logon.
            /// </summary>
            public static string ClientCanceledLogon()
            {
                return GetFormatString(_resourceManager.GetString("ClientCanceledLogon"));
            }

            /// <summary>
            ///   Looks up a localized string similar to Sever actively refusing Vistalink request.
            /// </summary>
            public static string VistAServerActivelyRefusedVistALinkConnection()
            {
                return GetFormatString(_resourceManager.GetString("VistAServerActivelyRefusedVistALinkConnection"));
            }

            /// <summary>
            ///   Looks up a localized string similar to Unable to extract the division list from a VistALinkMessage of type &quot;{0}&quot;.
            /// </summary>
            public static string UnableToExtractDivisionListFromVLMessage(object arg0)
            {
                return GetFormatString(_resourceManager.GetString("UnableToExtractDivisionListFromVLMessage"), arg0);
            }

            /// <summary>
            ///   Looks up a localized string similar to VistALink connection is already open.
            /// </summary>
            public static string VistALinkConnectionIsAlreadyOpen()
            {
                return GetFormatString(_resourceManager.GetString("VistALinkConnectionIsAlreadyOpen"));
            }

            /// <summary>
            ///   Looks up a localized string similar to Unexpected EOT occured receiving client response for {0}.
            /// </summary>
            public static string UnexpectedEOTOccured(object arg0)
            {
                return GetFormatString(_resourceManager.GetString("UnexpectedEOTOccured"), arg0);
            }

            /// <summary>
            ///   Looks up a localized string similar to Unknown network message received.
            /// </summary>
            public static string UnknownNetworkMessageReceived()
            {
                return GetFormatString(_resourceManager.GetString("UnknownNetworkMessageReceived"));
            }

            /// <summary>
            ///   Looks up a localized string similar to Unexpected message received.
            /// </summary>
            public static string UnexpectedMessageReceived()
            {
                return GetFormatString(_resourceManager.GetString("UnexpectedMessageReceived"));
            }

            /// <summary>
            ///   Looks up a localized string similar to The response handler has already been invoked.  Cannot invoke the callback twice.
            /// </summary>
            public static string RpcBrokerAlreadyLoggedOn()
            {
                // The name and the resource text do not match; callers get whatever the resource
                // key holds.
                return GetFormatString(_resourceManager.GetString("RpcBrokerAlreadyLoggedOn"));
            }

            /// <summary>
            ///   Looks up a localized string similar to VistALink connection is not yet open.
            /// </summary>
            public static string VistALinkConnectionIsNotYetOpen()
            {
                return GetFormatString(_resourceManager.GetString("VistALinkConnectionIsNotYetOpen"));
            }

            /// <summary>
            ///   Looks up a localized string similar to Premature write occured sending {0}.
            /// </summary>
            public static string PrematureWriteOccured(object arg0)
            {
                return GetFormatString(_resourceManager.GetString("PrematureWriteOccured"), arg0);
            }

            /// <summary>
            ///   Looks up a localized string similar to Unexpected message received. Type = {0}. Message = {1}.
            /// </summary>
            public static string UnexpectedMessageReceivedDetailed(object arg0, object arg1)
            {
                return GetFormatString(_resourceManager.GetString("UnexpectedMessageReceivedDetailed"), arg0, arg1);
            }

            /// <summary>
            ///   Looks up a localized string similar to VistA server &apos;{0}&apos; not found in the VistALink client configuration.  Please verify your .config file.
            /// </summary>
            public static string VistAServerNotFoundInAppConfigFile(object arg0)
            {
                return GetFormatString(_resourceManager.GetString("VistAServerNotFoundInAppConfigFile"), arg0);
            }

            /// <summary>
            ///   Looks up a localized string similar to Caller defined UI method '{0}' returned null in parameter '{1}'.
            /// </summary>
            public static string CallerDefinedUIMethodReturnedNullInParameter(object arg0, object arg1)
            {
                return GetFormatString(_resourceManager.GetString("CallerDefinedUIMethodReturnedNullInParameter"), arg0, arg1);
            }

            /// <summary>
            ///   Looks up a localized string similar to Failure while closing connection.
            /// </summary>
            public static string ServerFailureWhileClosingConnection()
            {
                return GetFormatString(_resourceManager.GetString("ServerFailureWhileClosingConnection"));
            }

            /// <summary>
            ///   Looks up a localized string similar to Premature read occured receiving client response for {0}.
            /// </summary>
            public static string PrematureReadOccured(object arg0)
            {
                return GetFormatString(_resourceManager.GetString("PrematureReadOccured"), arg0);
            }

            /// <summary>
            ///   Looks up a localized string similar to Rpc Broker is not logged on Vista.
            /// </summary>
            public static string RpcBrokerNotLoggedOnToVistA()
            {
                return GetFormatString(_resourceManager.GetString("RpcBrokerNotLoggedOnToVistA"));
            }

            /// <summary>
            ///   Looks up a localized string similar to  General network error occured.
            /// </summary>
            public static string GeneralNetworkError()
            {
                return GetFormatString(_resourceManager.GetString("GeneralNetworkError"));
            }
        }
    }
}
