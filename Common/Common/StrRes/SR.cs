using System.Resources;

namespace renrelio.vbecs.Common.StrRes
{
    /// <summary>
    /// Each message class reads its texts from the StrRes resource of the same name in this assembly.
    /// </summary>
    internal static class SR
    {
        /// <summary>
        /// Returned instead of throwing when formatting fails, so building a message never raises a second exception.
        /// </summary>
        internal const string StringRetrievalFailureMessage = "There was an error while retrieving string from application resources";

        internal static ResourceManager CreateResourceManagerInstance(string resourceFileNameRoot)
        {
            return new ResourceManager(string.Format("renrelio.vbecs.Common.StrRes.{0}", resourceFileNameRoot), typeof(SR).Assembly);
        }

        internal static StringResourceItem GetItem(ResourceManager resourceManager, string name, params object[] args)
        {
            try
            {
                return new StringResourceItem(string.Format(resourceManager.GetString(name), args), resourceManager.BaseName.Substring(resourceManager.BaseName.LastIndexOf('.') + 1));
            }
            catch
            {
                return new StringResourceItem(StringRetrievalFailureMessage);
            }
        }
    }
}
