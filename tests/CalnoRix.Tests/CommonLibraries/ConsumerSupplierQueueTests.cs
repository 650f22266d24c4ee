using System.Threading.Tasks;
using CalnoRix.Threading;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The work queue of the background workers: priority order, and disposal wakes a waiting worker.
    public class ConsumerSupplierQueueTests
    {
        [Fact]
        public void HigherPriorityFirstThenArrivalOrder()
        {
            using (var queue = new ConsumerSupplierQueue<string>())
            {
                queue.Enqueue("a");
                queue.Enqueue("b", 5);
                queue.Enqueue("c");
                queue.Enqueue("d", 5);
                queue.RemoveAll(s => s == "c");

                Assert.Equal(new[] { "b", "d", "a" }, new[] { queue.Dequeue(), queue.Dequeue(), queue.Dequeue() });
                Assert.Equal(0, queue.Count);
            }
        }

        [Fact]
        public void DisposeReleasesAWaitingConsumer()
        {
            var queue = new ConsumerSupplierQueue<string>();
            var consumer = Task.Run(() => queue.Dequeue());
            Assert.False(consumer.Wait(200));

            queue.Dispose();

            Assert.True(consumer.Wait(5000));
            Assert.Null(consumer.Result);
        }
    }
}
