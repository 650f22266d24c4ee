using System;
using System.Threading;

namespace CalnoRix.Threading
{
    /// <summary>
    /// A job context that holds the timer which starts the job's timed runs.
    /// </summary>
    public class TimerJobContext : JobContext
    {
        private readonly object _lock = new object();
        private Timer _timer;

        /// <summary>
        /// Replaces any earlier timer: the callback gets state after dueIn and then every interval
        /// (an infinite interval fires it once).
        /// </summary>
        public void TimeCallback(TimerCallback callback, object state, TimeSpan dueIn, TimeSpan interval)
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _timer = new Timer(callback, state, dueIn, interval);
            }
        }

        protected internal override void OnRepeatIntervalChanged()
        {
            lock (_lock)
            {
                _timer?.Change(RepeatInterval, RepeatInterval);
            }
        }

        protected internal override void Release()
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }
    }
}
