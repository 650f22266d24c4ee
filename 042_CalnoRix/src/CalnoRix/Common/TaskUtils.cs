/*
 * Helpers for polling a condition with a timeout and for blocking on a task.
 */
namespace CalnoRix.Common
{
    using System;
    using System.Threading.Tasks;

    public static class TaskUtils
    {
        /// <summary>
        /// Checks once synchronously, then polls condition on the thread pool every frequency ms
        /// and races that loop against a timeout delay; true means the loop finished first.
        /// </summary>
        public static async Task<bool> WaitUntil(Func<bool> condition, int frequency = 0x3e8, int timeout = 0xea60)
        {
            if (condition())
            {
                return true;
            }
            Task waitTask = Task.Run(async () =>
            {
                while (!condition())
                {
                    await Task.Delay(frequency);
                }
            });
            return waitTask == await Task.WhenAny(new Task[] { waitTask, Task.Delay(timeout) });
        }

        public static T GetResult<T>(this Task<T> operation)
        {
            // Awaiting inside Task.Run keeps the continuation off the caller's synchronization
            // context, and GetAwaiter().GetResult() rethrows the original exception rather than an
            // AggregateException.
            return Task.Run(async () => await operation).GetAwaiter().GetResult();
        }

        public static void GetResult(this Task operation)
        {
            Task.Run(async () => { await operation; }).GetAwaiter().GetResult();
        }
    }
}
