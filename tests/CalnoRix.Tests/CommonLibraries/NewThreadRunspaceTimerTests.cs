using System;
using System.Threading;
using CalnoRix.Threading;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // A repeating job on its own threads: a tick that comes while the job's last run is still
    // going is skipped, as on the other timed runspaces.
    public class NewThreadRunspaceTimerTests
    {
        [Fact]
        public void RunLongerThanTheIntervalIsNotOverlappedByTheNextTick()
        {
            var runspace = RunspaceFactory.Create<NewThreadRunspace>("new-thread-repeat");
            int running = 0, most = 0, runs = 0;
            var job = runspace.Create(() =>
            {
                int now = Interlocked.Increment(ref running);
                most = Math.Max(most, now);
                Interlocked.Increment(ref runs);
                Thread.Sleep(150);
                Interlocked.Decrement(ref running);
            });
            job.RepeatExecution(TimeSpan.FromMilliseconds(30));
            job.Begin();
            Thread.Sleep(600);
            job.Abort(1000);
            runspace.Dispose();

            Assert.True(runs >= 2);
            Assert.Equal(1, most);
        }
    }
}
