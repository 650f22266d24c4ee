using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace CalnoRix.Perf.Reporting
{
    /// <summary>
    /// One counter of a counters interface. It keeps its value in memory and writes each change to
    /// the system counters it was opened on (none where the category is not installed).
    /// </summary>
    public class PerformanceCounterAdapter
    {
        private readonly List<PerformanceCounter> _counters;
        private long _value;
        private long _sampledValue;
        private DateTime _sampledAt = DateTime.UtcNow;

        public PerformanceCounterAdapter(string counterName, PerformanceCounterType counterType, List<PerformanceCounter> counters)
        {
            CounterName = counterName;
            CounterType = counterType;
            _counters = counters ?? new List<PerformanceCounter>();
        }

        public string CounterName { get; private set; }

        public PerformanceCounterType CounterType { get; private set; }

        /// <summary>
        /// The counter's raw value; for a rate counter, the count so far.
        /// </summary>
        public long Value
        {
            get { return Interlocked.Read(ref _value); }
            set
            {
                Interlocked.Exchange(ref _value, value);
                foreach (var counter in _counters)
                    counter.RawValue = value;
            }
        }

        public void Increment()
        {
            IncrementBy(1);
        }

        public void Decrement()
        {
            IncrementBy(-1);
        }

        public void IncrementBy(long value)
        {
            Interlocked.Add(ref _value, value);
            foreach (var counter in _counters)
                counter.IncrementBy(value);
        }

        /// <summary>
        /// Counts per second since the previous sample (or since the counter was created).
        /// </summary>
        public double SampleRate()
        {
            lock (_counters)
            {
                var now = DateTime.UtcNow;
                long value = Value;
                double seconds = (now - _sampledAt).TotalSeconds;
                double rate = seconds > 0 ? (value - _sampledValue) / seconds : 0;
                _sampledValue = value;
                _sampledAt = now;
                return rate;
            }
        }
    }
}
