using System;
using System.Threading;
using CalnoRix.Threading;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // A job begun again while its run is still going, on the thread-pool runspaces: the run in
    // progress stays the only one.
    public class ThreadPoolRunspaceBeginTests
    {
        [Fact]
        public void JobBegunAgainWhileRunningIsNotRunTwiceAtOnce()
        {
            var runspace = RunspaceFactory.Create<ThreadPoolRunspace>("pool-begin-again");
            var started = new ManualResetEvent(false);
            var gate = new ManualResetEvent(false);
            int running = 0, most = 0;
            var job = runspace.Create(() =>
            {
                int now = Interlocked.Increment(ref running);
                most = Math.Max(most, now);
                started.Set();
                gate.WaitOne(1000);
                Interlocked.Decrement(ref running);
            });
            job.Begin();
            Assert.True(started.WaitOne(5000));
            job.Begin();
            Thread.Sleep(300);
            gate.Set();
            job.WaitForCompletion();
            Thread.Sleep(100);
            runspace.Dispose();

            Assert.Equal(1, most);
        }
    }
}
