/*
 * Shows two holders contending for one named SharedMutex, then a SyncLockBase subclass. Run starts
 * two threads. A ManualResetEvent lets the second open its mutex only after the first has obtained
 * it. The first holds it for 1500 ms. The second's 500 ms wait falls inside that hold and is
 * caught as a TimeoutException, and its 10000 ms wait then outlasts the hold. After both threads
 * are joined, an ExampleSyncLock is created and disposed in a using block; its two overrides
 * obtain and dispose a second, separately named mutex.
 */
using System;
using System.Threading;
using veldania.med.vbecs.Lock;

namespace vbecs.Examples
{
    /// <summary>
    /// Two holders of one SharedMutex name on two threads, then a SyncLockBase subclass.
    /// </summary>
    internal static class LockExample
    {
        /// <summary>
        /// The Global\ prefix puts the name in the machine-wide kernel object namespace, so holders
        /// in other sessions contend for it as well.
        /// </summary>
        private const string MutexName = @"Global\vbecs.Examples.UnitLock";

        /// <summary>
        /// Takes its own application lock while the global guard is held, and gives it back on Dispose.
        /// </summary>
        private sealed class ExampleSyncLock : SyncLockBase
        {
            private SharedMutex _unitLock;

            /// <summary>
            /// Opens the separately named mutex and waits up to 1000 ms for it; the field keeps the
            /// instance so the release override can dispose the same one.
            /// </summary>
            protected override void ObtainAppSpecificGlobalLocks()
            {
                _unitLock = new SharedMutex(@"Global\vbecs.Examples.ExampleSyncLock");
                _unitLock.Obtain(1000);
                Console.WriteLine("sync lock: application lock obtained under the global guard (HasHandle={0})", _unitLock.HasHandle);
            }

            protected override void ReleaseAppSpecificGlobalLocks()
            {
                // No separate release call is made: as with the holders' using blocks in Run, the
                // mutex is given back through Dispose.
                _unitLock.Dispose();
                Console.WriteLine("sync lock: application lock released under the global guard");
            }
        }

        internal static int Run()
        {
            // Fixes the order of the two threads, so holder 2 never races holder 1 for the first
            // obtain.
            ManualResetEvent firstHolds = new ManualResetEvent(false);
            Thread first = new Thread(() =>
            {
                using (SharedMutex mutex = new SharedMutex(MutexName))
                {
                    mutex.Obtain(-1);
                    Console.WriteLine("holder 1: obtained (HasHandle={0})", mutex.HasHandle);
                    firstHolds.Set();
                    // 1500 ms is longer than holder 2's first wait (500 ms) and shorter than its
                    // second (10000 ms), which is what makes the first wait fail and the second
                    // succeed.
                    Thread.Sleep(1500);
                    Console.WriteLine("holder 1: releasing");
                }
                Console.WriteLine("holder 1: released");
            });
            Thread second = new Thread(() =>
            {
                firstHolds.WaitOne();
                using (SharedMutex mutex = new SharedMutex(MutexName))
                {
                    try
                    {
                        Console.WriteLine("holder 2: waiting 500 ms");
                        mutex.Obtain(500);
                    }
                    catch (TimeoutException ex)
                    {
                        Console.WriteLine("holder 2: timed out ({0}); HasHandle={1}", ex.Message, mutex.HasHandle);
                    }
                    Console.WriteLine("holder 2: waiting until holder 1 releases");
                    // The same instance is tried again after the caught timeout; this wait ends
                    // when holder 1 leaves its using block.
                    mutex.Obtain(10000);
                    Console.WriteLine("holder 2: obtained by the other holder (HasHandle={0})", mutex.HasHandle);
                }
                Console.WriteLine("holder 2: released");
            });
            first.Start();
            second.Start();
            // Both threads are joined before the sync lock part, so its output does not interleave
            // with theirs.
            first.Join();
            second.Join();

            using (new ExampleSyncLock())
            {
                Console.WriteLine("sync lock: held");
            }
            Console.WriteLine("sync lock: disposed");
            return 0;
        }
    }
}
