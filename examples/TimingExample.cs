/*
 * Runs two timers one after the other. The SynchronousServer's TimeoutElapsed handler numbers each
 * round with Interlocked and sets an event on the third; Run blocks on that event and then stops
 * the server. The ServerProcessTimingJob's processor does the same with its own event. Leaving the
 * using block then disposes the job. Each printed count is read after the stop or dispose.
 */
using System;
using System.Threading;
using VBECS.Services.Common.AppServices;
using VBECS.Services.Common.Timing;

namespace vbecs.Examples
{
    /// <summary>
    /// A SynchronousServer raising TimeoutElapsed every second, then a ServerProcessTimingJob calling
    /// its processor round after round; each is stopped after three rounds.
    /// </summary>
    internal static class TimingExample
    {
        private sealed class PrintingProcessor : IEventProcessor
        {
            /// <summary>
            /// Set only on call 3; later calls leave it as it is.
            /// </summary>
            public readonly ManualResetEvent ThreeCalls = new ManualResetEvent(false);
            /// <summary>
            /// Calls is a public field rather than a property because Interlocked needs it by
            /// reference; Run reads it after the job is disposed.
            /// </summary>
            public int Calls;

            public string Process(string[] args)
            {
                // The atomic increment gives each call its own number even if calls overlap.
                int call = Interlocked.Increment(ref Calls);
                Console.WriteLine("timing job: Process call {0} at {1:HH:mm:ss.fff} (args {2})", call, DateTime.Now, args == null ? "null" : string.Join(" ", args));
                if (call == 3)
                    ThreeCalls.Set();
                return null;
            }
        }

        internal static int Run()
        {
            int timeouts = 0;
            ManualResetEvent threeTimeouts = new ManualResetEvent(false);
            // The argument is the timeout, which the message below prints in seconds.
            SynchronousServer server = new SynchronousServer(1);
            server.TimeoutElapsed += (sender, e) =>
            {
                int round = Interlocked.Increment(ref timeouts);
                Console.WriteLine("synchronous server: TimeoutElapsed {0} at {1:HH:mm:ss.fff}", round, DateTime.Now);
                if (round == 3)
                    threeTimeouts.Set();
            };
            server.FatalErrorOccured += (sender, e) => Console.WriteLine("synchronous server: fatal error: {0}", e.Exception.Message);
            Console.WriteLine("synchronous server: started with a timeout of {0} s", server.TimeOut);
            server.Start();
            // Blocks the main thread until the handler has seen its third round.
            threeTimeouts.WaitOne();
            server.Stop();
            Console.WriteLine("synchronous server: stopped after {0} timeouts", timeouts);

            PrintingProcessor processor = new PrintingProcessor();
            // Disposing the job at the end of the using block is the only stop it gets.
            using (ServerProcessTimingJob job = new ServerProcessTimingJob("example timing job", processor))
            {
                Console.WriteLine("timing job '{0}': started", job.Name);
                job.Start();
                processor.ThreeCalls.WaitOne();
            }
            Console.WriteLine("timing job: disposed after {0} calls", processor.Calls);
            return 0;
        }
    }
}
