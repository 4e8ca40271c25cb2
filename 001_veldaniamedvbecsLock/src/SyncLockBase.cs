using System;
using System.Threading;
using renrelio.vbecs.ExceptionManagement;
using renrelio.vbecs.Common.StrRes;

namespace veldania.med.vbecs.Lock
{
    /// <summary>
    /// A synchronization lock uses a global lock to control access to application specific
    /// locks.
    /// </summary>
    public abstract class SyncLockBase : IDisposable
    {
        /// <summary>
        /// Ten seconds; after that, construction and disposal fail instead of blocking forever on a
        /// stalled holder.
        /// </summary>
        private const int GlobalSyncLockWaitTimeoutMs = 10000;
        
        // global synch token that controls access and creation of all *other* locks
        protected const string GlobalMutexAccessSyncToken = @"Global\veldania.med.vbecs.GlobalAppLockSyncToken";

        /// <summary>
        /// Separate tokens for test and production so the two instances lock independently on one
        /// machine.
        /// </summary>
        protected const string GlobalTestVbecsSyncToken = @"Global\veldania.med.vbecs.GlobalTestVbecsSyncToken";
        protected const string GlobalProdVbecsSyncToken = @"Global\veldania.med.vbecs.GlobalProdVbecsSyncToken";

        /// <summary>
        /// Single-user admin mode is also split by test and production.
        /// </summary>
        protected const string GlobalAdminTestSingleUserModeSyncToken = @"Global\veldania.med.vbecs.GlobalAdminTestSingleUserModeSyncToken";
        protected const string GlobalAdminProdSingleUserModeSyncToken = @"Global\veldania.med.vbecs.GlobalAdminProdSingleUserModeSyncToken";

        protected SyncLockBase()
        {
            // Init runs before any lock is taken, so subclasses must not depend on held mutexes
            // inside it.
            Init();

            // protect this instantiation with a global lock...this allows sub-classes to
            // create their locks serially which is handy to insure something in between does
            // not case a deadlock if concurrenty threads create this lock AND acquire another resource (i.e. DB)
            using (obtainGlobalLock())
            {
                // Subclass locks are created and obtained only while the global guard is held, so
                // every process takes them one at a time.
                ObtainAppSpecificGlobalLocks();
            }
        }

        /// <summary>
        /// This method will create all the shared mutex instances necessary for this synch lock
        /// </summary>
        protected abstract void ObtainAppSpecificGlobalLocks();

        /// <summary>
        /// Releases only those global mutex created in this instance of SyncLock.
        /// </summary>
        protected abstract void ReleaseAppSpecificGlobalLocks();

        /// <summary>
        /// Called from constructor, to allow an opportunity for deriving classes to finish construction
        /// of this instance before getting locks of any kind.
        /// </summary>
        protected virtual void Init()
        {
        }

        /// <summary>
        /// Wait for exclusive access to Global Mutex.
        /// </summary>
        private SharedMutex obtainGlobalLock()
        {
            // Every call opens its own handle on the guard; disposing it releases the guard and
            // closes only that handle.
            SharedMutex aMutex = new SharedMutex(GlobalMutexAccessSyncToken);
            try
            {
                aMutex.Obtain(GlobalSyncLockWaitTimeoutMs);
            }
            catch (TimeoutException te) 
            {
                aMutex.Dispose();
                // The timeout is wrapped with a localized message; the original exception is kept
                // as the inner exception.
                throw new BaseApplicationException(SysErrMsg.Common.TimedOutWhileWaitingForGlobalSyncLock().ResString, te);
            }

            return aMutex;
        }

        ~SyncLockBase()
        {
            // Nothing is released from the finalizer, since taking the global guard there could
            // block or fail.
            Dispose(false);
        }

        /// <summary>
        /// Releases the unmanaged object(s) that this SharedMutex refers to.
        /// Also, suppresses finalization of this object (removes it from 
        /// the finalization queue).
        /// </summary>
        public void Dispose()
        {
            // Call the Dispose method that cleans up both managed and unmanaged resources.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// This will free global sync token under a lock
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Unlike SharedMutex this keeps no disposed flag, so each Dispose(true) call takes the
            // guard and runs the release again.
            lock (this)
            {
                if (disposing)
                {
                    // Release is serialized through the same guard as acquisition, so no other
                    // process sees a half-released set of locks.
                    using (obtainGlobalLock())
                    {
                        ReleaseAppSpecificGlobalLocks();
                    }
                }
            }
        }
    }
}
