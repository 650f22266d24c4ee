using System.Threading;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    /// <summary>
    /// Counts the actions a pool has been given and not yet finished. Once enabled, a supplier
    /// that calls WaitForBatch while that count is above HighThreshold waits until the pool has
    /// worked it down to LowThreshold.
    /// </summary>
    public class SuplierRateRegualtor
    {
        private readonly IPartitionedTaskFactory _pool;
        private readonly ManualResetEventSlim _belowThreshold = new ManualResetEventSlim(true);
        private long _pending;

        public SuplierRateRegualtor(IPartitionedTaskFactory pool)
        {
            _pool = pool;
        }

        /// <summary>
        /// The pool whose work supplies this one.
        /// </summary>
        public IPartitionedTaskFactory ForPool { get; set; }

        public long HighThreshold { get; set; }

        public long LowThreshold { get; set; }

        public bool Enabled { get; set; }

        public void Increment()
        {
            if (Interlocked.Increment(ref _pending) > HighThreshold)
                _belowThreshold.Reset();
        }

        public void Decrement()
        {
            if (Interlocked.Decrement(ref _pending) <= LowThreshold)
                _belowThreshold.Set();
        }

        public void WaitForBatch()
        {
            if (Enabled)
                _belowThreshold.Wait();
        }
    }
}
