/*
 * A server that also reports each elapsed timeout through an event.
 */
using System;

namespace VBECS.Services.Common.Timing
{
    public interface IServer : renrelio.vbecs.Common.IServer
    {
        event EventHandler<EventArgs> TimeoutElapsed;
    }
}
