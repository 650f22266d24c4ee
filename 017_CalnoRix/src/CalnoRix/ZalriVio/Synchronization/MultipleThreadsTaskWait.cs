using System;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Synchronization
{
    /// <summary>
    /// Runs an action after a delay for whichever thread asks first; a thread that asks while a
    /// run is pending gets that run's task instead of starting another.
    /// </summary>
    public class MultipleThreadsTaskWait
    {
        private readonly object _lock = new object();
        private Task _pending;

        public Task Run(Action action, TimeSpan delay)
        {
            lock (_lock)
            {
                if (_pending != null && !_pending.IsCompleted)
                {
                    return _pending;
                }
                _pending = Task.Delay(delay).ContinueWith(t => action(), TaskScheduler.Default);
                return _pending;
            }
        }
    }
}
