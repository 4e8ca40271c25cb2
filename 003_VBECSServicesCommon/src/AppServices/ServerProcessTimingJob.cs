/*
 * Calls its event processor with null arguments again and again on a background task until the
 * token is cancelled.
 */
using System;
using System.Threading;

namespace VBECS.Services.Common.AppServices
{
    public class ServerProcessTimingJob : ServerProcessBaseAsync
    {
        public ServerProcessTimingJob(string name, IEventProcessor eventProcessor)
        {
            Name = name;
            EventProcessor = eventProcessor;
        }

        protected override void do_start(CancellationToken token)
        {
            while (true)
            {
                if (token.IsCancellationRequested)
                {
                    Console.WriteLine(@"Canceled while running.");
                    token.ThrowIfCancellationRequested();
                }

                EventProcessor.Process(null);            

                // SpinWait busy-loops for 500000000 iterations instead of blocking, so the pause
                // length depends on CPU speed and cancellation is noticed only after it ends.
                Thread.SpinWait(500000000);
            }
        }
    }
}
