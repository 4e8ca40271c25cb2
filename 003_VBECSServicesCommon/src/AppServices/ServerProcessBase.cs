/*
 * Base for server processes: Start hands off to the derived do_start. Disposal follows the
 * standard pattern, where Dispose(true) runs from code and Dispose(false) runs from the finalizer.
 */
using System;

namespace VBECS.Services.Common.AppServices
{
    public abstract class ServerProcessBase : IServerProcess
    {
        protected ServerProcessBase() { }

        public IEventProcessor EventProcessor { get; internal set; }
        public string Name { get; internal set; }

        protected abstract void do_start();

        public void Start()
        {
            do_start();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        ~ServerProcessBase()
        {
            Dispose(false);
        }
    }
}
