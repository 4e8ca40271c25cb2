/*
 * A named, disposable process that can be started and exposes its event processor.
 */
using System;

namespace VBECS.Services.Common.AppServices
{
    public interface IServerProcess : IDisposable
    {
        IEventProcessor EventProcessor { get; }

        string Name { get; }

        void Start();
    }
}
