using System.Resources;

namespace renrelio.vbecs.Common.StrRes
{
    /// <summary>
    /// System error messages, from the SysErrMsg resource.
    /// </summary>
    public class SysErrMsg
    {
        private static readonly ResourceManager _resourceManager = SR.CreateResourceManagerInstance("SysErrMsg");

        public static class Common
        {
            public static StringResourceItem TimedOutWhileWaitingForGlobalSyncLock()
            {
                return SR.GetItem(_resourceManager, "Common_TimedOutWhileWaitingForGlobalSyncLock");
            }

            public static StringResourceItem DataNotSaved(string what)
            {
                return SR.GetItem(_resourceManager, "Common_DataNotSaved", what);
            }

            public static StringResourceItem DataWasNotSavedBecauseOfRowversionViolation()
            {
                return SR.GetItem(_resourceManager, "Common_DataWasNotSavedBecauseOfRowversionViolation");
            }

            public static StringResourceItem UnknownVbecsUser(string userName, string divisionCode)
            {
                return SR.GetItem(_resourceManager, "Common_UnknownVbecsUser", userName, divisionCode);
            }

            public static StringResourceItem RecordLockedByAnotherUser()
            {
                return SR.GetItem(_resourceManager, "Common_RecordLockedByAnotherUser");
            }
        }

        public static class UC018
        {
            public static StringResourceItem DuzMismatchDetected(object serverDuz, object localDuz)
            {
                return SR.GetItem(_resourceManager, "UC018_DuzMismatchDetected", serverDuz, localDuz);
            }
        }
    }
}
