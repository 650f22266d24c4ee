using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Throttling;
using Xunit;

namespace CalnoRix.Tests.Throttling
{
    public class PartitionedThreadPoolTests
    {
        [Fact]
        public void QueuedActionsRunOnThePoolsOwnWorkers()
        {
            using (var pool = new PartitionedThreadPool<Guid>(false, null, null, 2))
            using (var done = new CountdownEvent(10))
            {
                var threads = new ConcurrentBag<int>();
                for (int i = 0; i < 10; i++)
                    pool.StartNew(new UserAction(() => { threads.Add(Thread.CurrentThread.ManagedThreadId); done.Signal(); }));

                Assert.True(done.Wait(5000));
                Assert.All(threads, id => Assert.True(pool.IsWorkerThread(id)));
                Assert.False(pool.IsWorkerThread(Thread.CurrentThread.ManagedThreadId));
            }
        }

        [Fact]
        public void ASupplierWaitsUntilTheBacklogFallsToTheLowThreshold()
        {
            using (var pool = new PartitionedThreadPool<Guid>(false, null, null, 1))
            using (var gate = new ManualResetEventSlim())
            {
                pool.Regulator.HighThreshold = 2;
                pool.Regulator.LowThreshold = 0;
                pool.Regulator.Enabled = true;
                pool.StartNew(new UserAction(() => gate.Wait()));
                for (int i = 0; i < 3; i++)
                    pool.StartNew(new UserAction(() => { }));

                var supplier = Task.Run(() => pool.Regulator.WaitForBatch());
                bool passedEarly = supplier.Wait(300);
                gate.Set();

                Assert.False(passedEarly);
                Assert.True(supplier.Wait(5000));
            }
        }

        [Fact]
        public void APartitionsQueuedActionsLeaveTheBacklogCountAsTheyEnteredIt()
        {
            using (var pool = new PartitionedThreadPool<Guid>(false, null, null, 1))
            using (var first = new ManualResetEventSlim())
            using (var gate = new ManualResetEventSlim())
            using (var chained = new CountdownEvent(4))
            {
                pool.Regulator.HighThreshold = 2;
                pool.Regulator.LowThreshold = 0;
                pool.Regulator.Enabled = true;
                var queue = new PartitionQueue<Guid>(pool);
                queue.Enqueue(new UserAction(() => { first.Wait(); chained.Signal(); }));
                for (int i = 0; i < 3; i++)
                    queue.Enqueue(new UserAction(() => chained.Signal()));
                first.Set();
                Assert.True(chained.Wait(5000));

                pool.StartNew(new UserAction(() => gate.Wait()));
                for (int i = 0; i < 2; i++)
                    pool.StartNew(new UserAction(() => { }));
                var supplier = Task.Run(() => pool.Regulator.WaitForBatch());
                bool passedEarly = supplier.Wait(300);
                gate.Set();

                Assert.False(passedEarly);
                Assert.True(supplier.Wait(5000));
            }
        }

        [Fact]
        public void ACancelledActionIsSkippedAndTheNextOneRuns()
        {
            using (var pool = new PartitionedThreadPool<Guid>(false, null, null, 1))
            using (var next = new ManualResetEventSlim())
            {
                bool cancelledRan = false;
                pool.StartNew(new UserAction(() => cancelledRan = true, new CancellationToken(true)));
                pool.StartNew(new UserAction(() => next.Set()));

                Assert.True(next.Wait(5000));
                Assert.False(cancelledRan);
            }
        }

        private class WaitingCounter : IPartitionedPoolLogger
        {
            public int Waiting;
            public void IncrementWaitingCount(int count) { Interlocked.Add(ref Waiting, count); }
            public void IncrementPartitions(int count) { }
            public void IncrementQueueOrRunning(int count) { }
            public void IncrementRunning(int count) { }
            public void IncrementExecutionWaitingList(int count) { }
            public void IncrementExecutedItems(int v) { }
        }

        [Fact]
        public void ThePoolsWaitingCountRisesWithQueuedActionsAndFallsAsTheyRun()
        {
            var counter = new WaitingCounter();
            using (var pool = new PartitionedThreadPool<Guid>(false, null, counter, 1))
            using (var started = new ManualResetEventSlim())
            using (var gate = new ManualResetEventSlim())
            using (var done = new CountdownEvent(3))
            {
                pool.StartNew(new UserAction(() => { started.Set(); gate.Wait(); }));
                for (int i = 0; i < 3; i++)
                    pool.StartNew(new UserAction(() => done.Signal()));
                Assert.True(started.Wait(5000));
                Assert.Equal(3, counter.Waiting);

                gate.Set();
                Assert.True(done.Wait(5000));
                Assert.Equal(0, counter.Waiting);
            }
        }

        [Fact]
        public void TasksOfOnePartitionRunOneAtATimeInTheirOrder()
        {
            var factory = new PartitionedTaskFactory<int>(4);
            var running = new int[2];
            var overlap = false;
            var order = new[] { new ConcurrentQueue<int>(), new ConcurrentQueue<int>() };

            var tasks = Enumerable.Range(0, 20).Select(i => factory.StartNew(i % 2, () =>
            {
                if (Interlocked.Increment(ref running[i % 2]) > 1)
                    overlap = true;
                Thread.Sleep(5);
                order[i % 2].Enqueue(i);
                Interlocked.Decrement(ref running[i % 2]);
            })).ToArray();

            Assert.True(Task.WaitAll(tasks, 10000));
            Assert.False(overlap);
            Assert.Equal(Enumerable.Range(0, 10).Select(i => i * 2), order[0]);
            Assert.Equal(Enumerable.Range(0, 10).Select(i => i * 2 + 1), order[1]);
        }

        [Fact]
        public void RaisingTheFactorysThreadsStartsTheTasksWaitingBehindBusyOnes()
        {
            var factory = new PartitionedTaskFactory<int>(1);
            using (var gate = new ManualResetEventSlim(false))
            using (var started = new CountdownEvent(3))
            {
                var tasks = Enumerable.Range(0, 3).Select(i => factory.StartNew(i, () => { started.Signal(); gate.Wait(); })).ToArray();
                Assert.True(SpinWait.SpinUntil(() => started.CurrentCount == 2, 5000));

                factory.ConcurrentThreads = 3;

                Assert.True(started.Wait(5000));
                gate.Set();
                Assert.True(Task.WaitAll(tasks, 5000));
            }
        }
    }
}
