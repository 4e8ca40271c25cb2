/*
 * Supplies one process-wide GlobalContext, created lazily on the first call to Instance and shared
 * by every caller after that.
 */
using VBECS.Shared.AppServices;

namespace VBECS.Services.Common.AppServices
{
    public class GlobalContext
    {
        private static volatile GlobalContext _internalInstance;

        protected GlobalContext() { }

        private static readonly object LocatorLock = new object();

        public static GlobalContext Instance()
        {
            if (_internalInstance != null)
                return _internalInstance;

            // Checking again inside the lock stops two threads that both saw null from building
            // two instances, and volatile makes the finished reference visible to the unlocked
            // read.
            lock (LocatorLock)
            {
                if (_internalInstance == null)
                {
                    _internalInstance = new GlobalContext();
                }
            }

            return _internalInstance;
        }

        public ServiceProperties ServiceProperties { get; private set; }

        public renrelio.vbecs.Common.IServer Server { get; private set; }
    }
}
