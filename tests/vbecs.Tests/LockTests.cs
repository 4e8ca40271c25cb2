/*
 * Checks the named global mutex wrapper and the sync-lock base class by having a helper thread
 * hold a mutex, so that a second holder on the test thread has to wait or time out. A small
 * subclass of the base records when its own lock is taken and released, and the last test checks
 * what the locking exception keeps.
 */
using System;
using System.Threading;
using renrelio.vbecs.Common.StrRes;
using renrelio.vbecs.ExceptionManagement;
using veldania.med.vbecs.Lock;
using Xunit;

namespace vbecs.Tests
{
    public class LockTests
    {
        /// <summary>
        /// The test relies on the base constructor calling ObtainAppSpecificGlobalLocks and on
        /// Dispose calling ReleaseAppSpecificGlobalLocks, since it checks AppLock right after new
        /// and Released right after Dispose.
        /// </summary>
        private sealed class TestSyncLock : SyncLockBase
        {
            /// <summary>
            /// Exposes the base's guard token as a mutex name, so a helper thread can hold it and
            /// make the next constructor time out.
            /// </summary>
            public const string GuardName = GlobalMutexAccessSyncToken;
            public SharedMutex AppLock;
            public bool Released;

            protected override void ObtainAppSpecificGlobalLocks()
            {
                AppLock = new SharedMutex(@"Global\vbecs.Tests.TestSyncLock");
                AppLock.Obtain(1000);
            }

            protected override void ReleaseAppSpecificGlobalLocks()
            {
                AppLock.Dispose();
                Released = true;
            }
        }

        /// <summary>Holds the named mutex on its own thread until the returned event is set.</summary>
        private static ManualResetEvent HoldOnOtherThread(string name)
        {
            // held tells the caller that the mutex is owned; release tells the thread to let go,
            // and the mutex is disposed as the thread leaves its using block.
            ManualResetEvent held = new ManualResetEvent(false), release = new ManualResetEvent(false);
            new Thread(() =>
            {
                using (SharedMutex mutex = new SharedMutex(name))
                {
                    mutex.Obtain(-1);
                    held.Set();
                    release.WaitOne();
                }
            }).Start();
            // Returning only once the mutex is held keeps callers from racing the thread; a caller
            // that never sets the returned event leaves the mutex held.
            held.WaitOne();
            return release;
        }

        [Fact]
        public void SharedMutex_SecondHolderTimesOutThenObtainsAfterRelease()
        {
            string name = @"Global\vbecs.Tests." + Guid.NewGuid();
            ManualResetEvent release = HoldOnOtherThread(name);
            using (SharedMutex second = new SharedMutex(name))
            {
                Assert.Throws<TimeoutException>(() => second.Obtain(200));
                Assert.False(second.HasHandle);
                second.Dispose(); // not held: nothing to release, no error
            }
            using (SharedMutex third = new SharedMutex(name))
            {
                // Release is set before Obtain; the 5000 ms wait covers the time the helper thread
                // needs to let go.
                release.Set();
                third.Obtain(5000);
                Assert.True(third.HasHandle);
            }
            Assert.Throws<ArgumentNullException>(() => new SharedMutex(null));
        }

        [Fact]
        public void SyncLockBase_TakesAndReleasesAppLocksUnderGuard_AndTimesOutWhenGuardHeld()
        {
            TestSyncLock syncLock = new TestSyncLock();
            Assert.True(syncLock.AppLock.HasHandle);
            syncLock.Dispose();
            Assert.True(syncLock.Released);

            ManualResetEvent release = HoldOnOtherThread(TestSyncLock.GuardName);
            try
            {
                // The guard timeout reaches the caller wrapped in BaseApplicationException, with
                // the resource text as its message and the TimeoutException inside.
                BaseApplicationException ex = Assert.Throws<BaseApplicationException>(() => new TestSyncLock());
                Assert.Equal(SysErrMsg.Common.TimedOutWhileWaitingForGlobalSyncLock().ResString, ex.Message);
                Assert.DoesNotContain("error while retrieving", ex.Message);
                Assert.IsType<TimeoutException>(ex.InnerException);
            }
            finally
            {
                release.Set();
            }
        }

        [Fact]
        public void AppLockingException_CarriesItsItemAndText()
        {
            StringResourceItem item = SysErrMsg.Common.TimedOutWhileWaitingForGlobalSyncLock();
            AppLockingException ex = new AppLockingException(item, new TimeoutException());
            Assert.Same(item, ex.Item);
            Assert.Equal(item.ResString, ex.Message);
            Assert.IsAssignableFrom<LockingException>(ex);
        }
    }
}
