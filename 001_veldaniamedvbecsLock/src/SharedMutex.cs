using System;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;

namespace veldania.med.vbecs.Lock
{
    /// <summary>
    /// Provides synchronized access through a system-wide Mutex (Mutual Exclusion) object.  This class 
    /// implements the IDisposable interface.  
    /// </summary>
    public class SharedMutex : IDisposable
    {
        /// <summary>
        /// Holds the inner Mutex object.
        /// </summary>
        private Mutex _mutex = null;
        /// <summary>
        /// Determines whether or not this instance holds the Mutex. 
        /// </summary>
        private bool _hasHandle = false;
        /// <summary>
        /// Determines whether or not this instance has been disposed.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Returns whether or not the SharedMutex has a handle that allows a lock
        /// </summary>
        public bool HasHandle {
            get { return _hasHandle; }
        }
        
        /// <summary>
        /// Modifies <see cref="_hasHandle"/> based on pool of access allowed
        /// to the mutex. 
        /// </summary>
        /// <param name="timeout">Wait period in milliseconds. -1 is indefinite wait</param>
        /// <exception cref="System.TimeoutException">
        /// Thrown when the Mutex is unavailable and the timout period expires.
        /// </exception>
        public void Obtain(int timeout)
        {
            try
            {
                // The second argument false means no synchronization context is exited before
                // waiting; a timeout of -1 waits forever.
                _hasHandle = _mutex.WaitOne(timeout, false);
                // A false result means the wait timed out, so the caller is told by exception
                // rather than a return value.
                if (!_hasHandle)
                    throw new TimeoutException("Timeout waiting for exclusive access");
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex still passes ownership to this thread, so it counts as held
                // and must be released on dispose.
                _hasHandle = true;
            }
        }

        /// <summary>
        /// Initializes a new instance of the SharedMutex class, specifying the 
        /// name of the Mutex.
        /// </summary>
        /// <param name="name">A user-defined string which uniquely 
        /// identifys the Mutex.  To share the Mutex across processes, put &quot;Global\&quot; 
        /// at the beginning of the name.</param> 
        public SharedMutex(string name)
        {
            if(name == null)
                throw new ArgumentNullException("name");

            // The created flag is not needed here; the mutex is shared whether it is new or
            // already exists.
            bool aExtraArgument;

            // make Mutex accessible by everyone (default is not acceible outside of same user which caused
            // problems in IIS)
            _mutex = new Mutex(false, name, out aExtraArgument, CreateAccessSecurityForEveryone());
        }

        /// <summary>
        /// Initializes a new instance of the SharedMutex class, specifying the 
        /// name of the Mutex and whether the creator desires initial ownership.
        /// </summary>
        /// <param name="name">A user-defined string which uniquely 
        /// identifys the Mutex.  To share the Mutex across processes, put &quot;Global\&quot; 
        /// at the beginning of the name.</param>
        /// <param name="created">Gets a value indicating the whether or not the 
        /// call to the exclusive <see cref="SharedMutex"/> did not reuse an existing <see cref="SharedMutex"/></param>
        public SharedMutex(string name, out bool created)
        {
            // Initial ownership is never requested, so the lock is only ever held after a
            // successful Obtain.
            if(name == null)
                throw new ArgumentNullException("name");

            // make Mutex accessible by everyone (default is not acceible outside of same user which caused problems in IIS)
            _mutex = new Mutex(false, name, out created, CreateAccessSecurityForEveryone());
        }

        /// <summary>
        /// Create access security allowing everyone to use this sync primitive. Derived classes may override to
        /// pretect the resource behind the sync primitive 
        /// </summary>
        protected virtual MutexSecurity CreateAccessSecurityForEveryone()
        {
            // Synchronize allows waiting and Modify allows release; without both, another account
            // could open the mutex but not use it.
            MutexAccessRule aRule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.Synchronize | MutexRights.Modify, AccessControlType.Allow);

            MutexSecurity aSecurity = new MutexSecurity();

            aSecurity.AddAccessRule(aRule);

            return aSecurity;
        }

        /// <summary>
        /// Finalizer calls Dispose in order to clean up unmanaged resources.
        /// </summary>
        ~SharedMutex()
        {
            // Only the unmanaged side may be touched from the finalizer, so the mutex is neither
            // released nor closed here.
            Dispose(false);
        }

        /// <summary>
        /// Releases the unmanaged object(s) that this Mutex refers to.
        /// Also, suppresses finalization of this object (removes it from 
        /// the finalization queue).
        /// </summary>
        public void Dispose()
        {
            // Call the Dispose method that cleans up both managed and unmanaged resources.
            GC.SuppressFinalize(this);
            // A second call does nothing, because the disposed flag is checked under the lock.
            Dispose(true);
        }

        /// <summary>
        /// Releases the unmanaged object(s) that this Mutex refers to and, if 
        /// specified, disposes of it.
        /// </summary>
        /// <param name="disposing">If true, this method releases both the managed
        /// and unmanaged object, or it just releases unmanaged resources otherwise.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The lock stops a concurrent Dispose from releasing or closing the mutex twice.
            lock (this)
            {
                if (!disposed)
                {
                    if (disposing)
                    {         
                        // release the Mutex lock if we have one
                        if (_hasHandle)
                            _mutex.ReleaseMutex();

                        if(_mutex != null)
                            _mutex.Close();
                        // Cleared so the closed mutex cannot be used again by this instance.
                        _mutex = null;
                    }
                    disposed = true;
                }
            }
        }
    }
}
