/*
 * Lets a caller stop waiting for a task when a token is cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace paClient.ClusterMonitor.Client
{
    internal static class TaskCancellationExtensions
    {
        public static async Task<TResult> WithCancellation<TResult>(this Task<TResult> task, CancellationToken cancellationToken)
        {
            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
            // The registration completes the signal task on cancellation; if the token is already
            // cancelled, it fires at once. The using block removes the registration afterwards.
            using (cancellationToken.Register(delegate (object s)
            {
                ((TaskCompletionSource<bool>)s).TrySetResult(true);
            }, taskCompletionSource))
            {
                // If cancellation wins, this throws OperationCanceledException, but the original
                // task keeps running and is not observed.
                if (task != await Task.WhenAny(new Task[] { task, taskCompletionSource.Task }))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }
            // Awaiting the finished task passes on its result or its own exception.
            return await task;
        }

    }
}
