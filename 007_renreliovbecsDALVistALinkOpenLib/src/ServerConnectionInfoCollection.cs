using System;
using System.Collections.Specialized;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// This collection is used by the client to store one or more 
    /// ServerConnectionInfo objects. Each ServerConnectionInfo object
    /// is associated with an unique handle.
    /// In the case of client failover situations, each server connection object 
    /// contains information about VistA server with which the client can communicate.
    /// </summary>
    public class ServerConnectionInfoCollection : NameObjectCollectionBase
    {
        /// <summary>
        /// A private constructor
        /// </summary>
        private ServerConnectionInfoCollection()
        {
        }

        /// <summary>
        /// Gets a ServerConnectionInfo by its handle
        /// </summary>
        /// <param name="handle">Handle, must be non-null</param>
        /// <returns>ServerConnectionInfo object associated with handle</returns>
        public ServerConnectionInfo GetServerConnectionInfoByHandle(string handle)
        {
            // The base collection allows a null key, so null is rejected explicitly to keep
            // lookups keyed by real handles.
            if (handle == null) throw new ArgumentNullException("handle");
            // BaseGet returns null when no entry has this handle, so callers must handle a null
            // result.
            return (ServerConnectionInfo)BaseGet(handle);
        }
    }
}
