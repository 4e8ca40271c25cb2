using System;
using System.Threading;

namespace renrelio.vbecs.Common
{
    /// <summary>
    /// A server that is started and stopped, and tells of a fault that ends its work.
    /// </summary>
    public interface IServer
    {
        event EventHandler<ThreadExceptionEventArgs> FatalErrorOccured;
        void Start();
        void Stop();
    }
}
