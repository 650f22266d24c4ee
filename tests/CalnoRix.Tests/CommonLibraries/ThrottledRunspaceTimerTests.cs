using System;
using System.Collections.Generic;
using System.Threading;
using CalnoRix.Threading;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The throttled pool's capacity holds for jobs it starts on a timer as for jobs it starts at
    // once.
    public class ThrottledRunspaceTimerTests
    {
        [Fact]
        public void ThrottledPoolKeepsItsCapacityAfterADelayedJobHasRun()
        {
            var runspace = RunspaceFactory.Create<ThrottleThreadPoolRunspace>("throttle-delayed");
            runspace.SetCapacity(1);
            var delayed = runspace.Create(() => { });
            delayed.StartIn(TimeSpan.FromMilliseconds(20));
            delayed.Begin().WaitForCompletion();
            Thread.Sleep(100);

            int running = 0, most = 0;
            var jobs = new List<Job>();
            for (int i = 0; i < 4; i++)
            {
                jobs.Add(runspace.Create(() =>
                {
                    int now = Interlocked.Increment(ref running);
                    most = Math.Max(most, now);
                    Thread.Sleep(30);
                    Interlocked.Decrement(ref running);
                }).Begin());
            }
            jobs.ForEach(j => j.WaitForCompletion());
            runspace.Dispose();

            Assert.Equal(1, most);
        }
    }
}
