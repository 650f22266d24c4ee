using System;
using System.Threading;
using BelmeZo;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The monitor's synchronization context over the background worker: posted callbacks run in
    // order on one thread, and Send returns once its callback has run there.
    public class ServiceSynchronizationContextTests
    {
        [Fact]
        public void CallbacksRunInOrderOnOneWorkerThread()
        {
            var context = new ServiceSynchronizationContext();
            var threads = new int[3];
            var order = new System.Collections.Generic.List<int>();

            context.Post(_ => { threads[0] = Thread.CurrentThread.ManagedThreadId; order.Add(1); }, null);
            context.Post(_ => { threads[1] = Thread.CurrentThread.ManagedThreadId; order.Add(2); }, null);
            context.Send(_ => { threads[2] = Thread.CurrentThread.ManagedThreadId; order.Add(3); }, null);

            Assert.Equal(new[] { 1, 2, 3 }, order);
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, threads[0]);
            Assert.All(threads, id => Assert.Equal(threads[0], id));
        }
    }
}
