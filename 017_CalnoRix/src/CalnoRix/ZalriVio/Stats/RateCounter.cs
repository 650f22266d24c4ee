using System.Diagnostics;
using System.Threading;

namespace CalnoRix.ZalriVio.Stats
{
    /// <summary>
    /// Counts what happens between two samples; a sample gives the count per second since the
    /// one before it (or since the counter was made) and starts the next period.
    /// </summary>
    public class RateCounter
    {
        private long _count;
        private readonly Stopwatch _sinceSample = Stopwatch.StartNew();
        private readonly object _sampleLock = new object();

        public void Increment(long value = 1)
        {
            Interlocked.Add(ref _count, value);
        }

        public double SampleRate()
        {
            lock (_sampleLock)
            {
                double seconds = _sinceSample.Elapsed.TotalSeconds;
                _sinceSample.Restart();
                long count = Interlocked.Exchange(ref _count, 0);
                return seconds > 0 ? count / seconds : 0;
            }
        }
    }
}
