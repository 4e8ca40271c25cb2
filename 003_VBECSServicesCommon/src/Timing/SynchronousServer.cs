/*
 * Raises TimeoutElapsed once every TimeOut seconds on the background task until the server's token
 * is cancelled.
 */
using System;
using System.Threading;

namespace VBECS.Services.Common.Timing
{
    public class SynchronousServer : ServerBase
    {
        public SynchronousServer(int timeOut) : base(timeOut)
        { }

        public override event EventHandler<EventArgs> TimeoutElapsed;

        protected override void do_start(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // WaitOne returns false on timeout and true once cancelled; a TimeOut of 30 waits
                // 30000 ms per cycle.
                if (!token.WaitHandle.WaitOne(TimeOut * 1000))
                {
                    fire_timeout_elapsed_event();
                }
            }

            Console.WriteLine(@"Canceled while running.");
            // Throwing on the same token ends the task as Canceled, so FatalErrorOccured is not
            // raised on a normal stop.
            token.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Fires the timeout elapsed event.
        /// </summary>
        private void fire_timeout_elapsed_event()
        {
            if (TimeoutElapsed != null)
            {
                TimeoutElapsed(this, new EventArgs());
            }
        }
    }
}
