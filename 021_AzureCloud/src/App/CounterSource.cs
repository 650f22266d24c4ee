using System;
using System.Collections.Generic;

namespace App
{
    /// <summary>
    /// Counts events over the past hour: each one is kept with its time until it is an hour old.
    /// </summary>
    internal sealed class CounterSource
    {
        private static readonly TimeSpan Window = TimeSpan.FromHours(1);

        private readonly Queue<DateTime> _events = new Queue<DateTime>();

        public void Add()
        {
            lock (_events)
            {
                _events.Enqueue(DateTime.UtcNow);
                Prune();
            }
        }

        public int Count
        {
            get
            {
                lock (_events)
                {
                    Prune();
                    return _events.Count;
                }
            }
        }

        private void Prune()
        {
            var oldest = DateTime.UtcNow - Window;
            while (_events.Count > 0 && _events.Peek() < oldest)
            {
                _events.Dequeue();
            }
        }
    }
}
