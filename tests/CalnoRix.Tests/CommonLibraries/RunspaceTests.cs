using System;
using System.Collections.Generic;
using System.Threading;
using CalnoRix.Threading;
using CalnoRix.Threading.Runspaces;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The job library under the runspaces: the throttled pool's capacity (timed runs included), the
    // background worker's order and priorities, suspension, repeats that never overlap, a Begin
    // during a run, abort and the failure a job keeps.
    public class RunspaceTests
    {
        [Fact]
        public void ThrottledPoolRunsNoMoreJobsAtOnceThanItsCapacity()
        {
            var runspace = RunspaceFactory.Create<ThrottleThreadPoolRunspace>("throttle");
            runspace.SetCapacity(1);
            int most = MostAtOnce(runspace, out var jobs);
            runspace.Dispose();

            Assert.Equal(1, most);
            Assert.All(jobs, j => Assert.Equal(JobState.Completed, j.Context.State));
        }

        [Fact]
        public void ThrottledPoolFreesTheSlotOfAJobAbortedWhileItWaited()
        {
            var runspace = RunspaceFactory.Create<ThrottleThreadPoolRunspace>("throttle-abort");
            runspace.SetCapacity(1);
            var gate = new ManualResetEvent(false);
            var ran = new ManualResetEvent(false);
            var first = runspace.Create(() => gate.WaitOne(5000)).Begin();
            var aborted = runspace.Create(() => { }).Begin();
            aborted.Abort(0);
            gate.Set();
            first.WaitForCompletion();
            runspace.Create(() => ran.Set()).Begin();

            Assert.True(ran.WaitOne(5000));
            runspace.Dispose();
        }

        [Fact]
        public void WorkerTakesTheChildWithTheLowestPriorityNumberFirstAndClearDropsWaitingJobs()
        {
            var parent = RunspaceFactory.Create<BackgroundWorkerRunspace>("parent");
            var cleanup = (BackgroundWorkerRunspace)parent.CreateChildRunspace("cleanup");
            cleanup.Priority = 99;
            var order = new List<string>();
            var started = new ManualResetEvent(false);
            var gate = new ManualResetEvent(false);

            parent.Create(() => { started.Set(); gate.WaitOne(); }).Begin();
            started.WaitOne(5000);
            var last = cleanup.Create(() => order.Add("cleanup"), "c");
            last.Begin();
            parent.Create(() => order.Add("dropped"), "d").Begin();
            parent.Create(() => order.Add("first"), "f").Begin();
            parent.Clear(job => (string)job.Tag == "d");
            Assert.Equal(1, parent.Count);
            gate.Set();
            last.WaitForCompletion();
            parent.Dispose();

            Assert.Equal(new[] { "first", "cleanup" }, order);
        }

        [Fact]
        public void SuspendedJobWaitsForResumeAndRepeatsUntilAborted()
        {
            var runspace = RunspaceFactory.Create<ThreadPoolRunspace>("repeat");
            int runs = 0;
            var job = runspace.Create(() => Interlocked.Increment(ref runs));
            job.Suspend();
            job.StartIn(TimeSpan.FromMilliseconds(10)).RepeatExecution(TimeSpan.FromMilliseconds(20));
            job.Begin();
            Thread.Sleep(150);
            Assert.Equal(0, runs);

            job.Resume();
            SpinWait.SpinUntil(() => runs >= 3, 30000);
            job.Abort(30000);
            int after = runs;
            Thread.Sleep(100);

            Assert.True(after >= 3);
            Assert.Equal(after, runs);
            Assert.Equal(JobState.Aborted, job.Context.State);
            runspace.Dispose();
        }

        [Fact]
        public void FailureIsKeptAndThrownAgainOnRequest()
        {
            var runspace = RunspaceFactory.Create<CurrentThreadRunspace>("inline");
            var job = runspace.Create<string>(s => { throw new InvalidOperationException(s); });
            job.Begin("broken");
            job.WaitForCompletion();

            var e = Assert.Throws<InvalidOperationException>(() => job.ThrowExceptionIfNeeds());
            Assert.Equal("broken", e.Message);
            Assert.Throws<InvalidOperationException>(() => runspace.Create(() => { }).StartIn(TimeSpan.FromSeconds(1)).BeginCore());
        }

        [Fact]
        public void ThrottledPoolKeepsItsCapacityAfterADelayedJobHasRun()
        {
            var runspace = RunspaceFactory.Create<ThrottleThreadPoolRunspace>("throttle-delayed");
            runspace.SetCapacity(1);
            var delayed = runspace.Create(() => { });
            delayed.StartIn(TimeSpan.FromMilliseconds(20));
            delayed.Begin().WaitForCompletion();
            Thread.Sleep(100);

            int most = MostAtOnce(runspace, out _);
            runspace.Dispose();

            Assert.Equal(1, most);
        }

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

        // Begins four short jobs at once, waits for them, and answers the most that ran together.
        private static int MostAtOnce(ThrottleThreadPoolRunspace runspace, out List<Job> jobs)
        {
            int running = 0, most = 0;
            jobs = new List<Job>();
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
            return most;
        }
    }
}
