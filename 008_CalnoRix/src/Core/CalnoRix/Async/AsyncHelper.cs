/*
 * Runs an async delegate on a thread-pool thread and blocks the caller until its result is ready.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.Core.CalnoRix.Async
{
    public static class AsyncHelper
    {
        public static T RunThreadPoolHack<T>(Func<Task<T>> asyncFunc, CancellationToken token)
        {
            // GetResult rethrows the task's own exception instead of an AggregateException.
            return Task.Run(asyncFunc, token).GetAwaiter().GetResult();
        }

        public static T RunThreadPoolHack<T>(Func<Task<T>> asyncFunc)
        {
            return RunThreadPoolHack(asyncFunc, CancellationToken.None);
        }
    }
}
