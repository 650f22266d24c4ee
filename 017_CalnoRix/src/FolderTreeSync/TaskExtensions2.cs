/*
 * Builds a task that completes once a given percentage of a task collection has finished, counting
 * each completion whether it ran to completion, faulted or was cancelled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace FolderTreeSync
{
    internal static class TaskExtensions2
    {
        public static Task WhenPercentComplete(IReadOnlyCollection<Task> tasks, int maxParallelism)
        {
            // Threshold is the percentage of the count rounded up: 10 tasks at 25 gives ceil(2.5)
            // = 3 completions; an empty collection or 0 gives an already completed task.
            var toNextPower = (int)Math.Ceiling((double)tasks.Count * maxParallelism / 100);
            if (toNextPower <= 0) return Task.CompletedTask;

            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var counter = 0;

            foreach (var task in tasks)
            {
                task.ContinueWith(_ =>
                {
                    // Interlocked.Increment makes exactly one continuation see the threshold
                    // value, so TrySetResult fires once.
                    if (Interlocked.Increment(ref counter) == toNextPower)
                        tcs.TrySetResult(true); // true is useless here, it just needs to return Task
                }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
            }

            return tcs.Task;
        }


    }
}
