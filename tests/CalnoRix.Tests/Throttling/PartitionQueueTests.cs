using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using CalnoRix.ZalriVio.Client.Throttling;
using Xunit;

namespace CalnoRix.Tests.Throttling
{
    public class PartitionQueueTests
    {
        [Fact]
        public void APartitionsActionsRunOneAtATimeInOrderOnAWiderPool()
        {
            using (var pool = new PartitionedThreadPool<Guid>(false, null, null, 4))
            using (var done = new CountdownEvent(6))
            {
                var queue = new PartitionQueue<Guid>(pool);
                var order = new ConcurrentQueue<int>();
                int running = 0, overlaps = 0;
                for (int i = 0; i < 6; i++)
                {
                    int n = i;
                    queue.Enqueue(new UserAction(() =>
                    {
                        if (Interlocked.Increment(ref running) > 1) Interlocked.Increment(ref overlaps);
                        Thread.Sleep(20);
                        order.Enqueue(n);
                        Interlocked.Decrement(ref running);
                        done.Signal();
                    }));
                }

                Assert.True(done.Wait(5000));
                Assert.Equal(0, overlaps);
                Assert.Equal(Enumerable.Range(0, 6), order);
            }
        }
    }
}
