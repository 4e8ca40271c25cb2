/*
 * Hands out the Yes/No confirmation texts. Each method asks SR.GetItem for the key built from its
 * nested class and its own name, such as Common_OKToSave, and passes any argument into the text's
 * placeholders.
 */
using System.Resources;

namespace renrelio.vbecs.Common.StrRes
{
    /// <summary>
    /// Confirmation questions (answered Yes or No), from the ConfMsg resource.
    /// </summary>
    public class ConfMsg
    {
        /// <summary>
        /// Shared by both nested classes. Its base name ends in ConfMsg, which GetItem copies into
        /// each item's MessageClass.
        /// </summary>
        private static readonly ResourceManager _resourceManager = SR.CreateResourceManagerInstance("ConfMsg");

        public static class Common
        {
            public static StringResourceItem OKToSave(string what)
            {
                return SR.GetItem(_resourceManager, "Common_OKToSave", what);
            }

            public static StringResourceItem CloseWithoutSaving()
            {
                return SR.GetItem(_resourceManager, "Common_CloseWithoutSaving");
            }
        }

        public static class UC115
        {
            public static StringResourceItem AcceptTest()
            {
                return SR.GetItem(_resourceManager, "UC115_AcceptTest");
            }

            public static StringResourceItem RejectTest()
            {
                return SR.GetItem(_resourceManager, "UC115_RejectTest");
            }
        }
    }
}
