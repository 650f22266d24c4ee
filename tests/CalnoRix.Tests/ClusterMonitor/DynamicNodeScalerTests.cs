using System;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;

namespace CalnoRix.Tests.ClusterMonitor
{
    // A continual query follows the nodes: each node that joins gets the query started on it,
    // retried each period until it starts; a node that leaves is no longer tried.
    public class DynamicNodeScalerTests
    {
        private static readonly TimeSpan Retry = TimeSpan.FromMilliseconds(20);

        [Fact]
        public async Task AJoiningNodeIsRetriedUntilItsQueryStarts()
        {
            int calls = 0;
            var started = new TaskCompletionSource<string>();
            var scaler = new DynamicNodeScaler<object, object>("q1", Retry, TimeSpan.FromHours(1),
                node => ++calls < 3 ? throw new InvalidOperationException("node busy") : Task.CompletedTask);
            scaler.NodeInitSucceeded += node => started.TrySetResult(node);

            scaler.RunQueryOnNodes("n1");

            Assert.Same(started.Task, await Task.WhenAny(started.Task, Task.Delay(30000)));
            Assert.Equal("n1", started.Task.Result);
            Assert.Equal(3, calls);
            Assert.True(SpinWait.SpinUntil(() => !scaler.IsRunning("n1"), 30000));
        }

        [Fact]
        public async Task ALeavingNodeIsNoLongerTried()
        {
            int calls = 0;
            var scaler = new DynamicNodeScaler<object, object>("q2", Retry, TimeSpan.FromHours(1),
                node => { Interlocked.Increment(ref calls); throw new InvalidOperationException("node down"); });

            scaler.RunQueryOnNodes("n1");
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref calls) > 1, 30000));
            Assert.True(scaler.IsRunning("n1"));

            scaler.StopQueryOnNodes("n1");
            await Task.Delay(100);
            int afterStop = Volatile.Read(ref calls);
            await Task.Delay(150);

            Assert.False(scaler.IsRunning("n1"));
            Assert.Equal(afterStop, Volatile.Read(ref calls));
        }

        [Fact]
        public async Task ANodeThatRejoinsWhileItsFirstAttemptRunsCanBeStoppedAgain()
        {
            int calls = 0;
            var firstAttempt = new TaskCompletionSource<bool>();
            var scaler = new DynamicNodeScaler<object, object>("q3", Retry, TimeSpan.FromHours(1), async node =>
            {
                if (Interlocked.Increment(ref calls) == 1)
                    await firstAttempt.Task;
                else
                    throw new InvalidOperationException("node busy");
            });

            scaler.RunQueryOnNodes("n1");
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref calls) == 1, 30000));
            scaler.StopQueryOnNodes("n1");
            scaler.RunQueryOnNodes("n1");
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref calls) > 2, 30000));
            firstAttempt.SetResult(true);
            await Task.Delay(100);

            Assert.True(scaler.IsRunning("n1"));
            scaler.StopQueryOnNodes("n1");
            await Task.Delay(100);
            int afterStop = Volatile.Read(ref calls);
            await Task.Delay(150);
            Assert.Equal(afterStop, Volatile.Read(ref calls));
        }
    }
}
