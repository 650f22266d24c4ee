using System;
using System.Collections.Generic;
using System.Threading;

namespace CalnoRix.Threading
{
    /// <summary>
    /// A queue between threads: suppliers enqueue, consumers wait in Dequeue until an item
    /// comes. Items of a higher priority come out first, items of one priority in the order they
    /// came (the default priority is 1). Once disposed, Dequeue returns the type's default at once.
    /// </summary>
    public class ConsumerSupplierQueue<T> : IQueueReader<T>, IQueueWriter<T>, IDisposable
    {
        public const int DefaultPriority = 1;

        private readonly SortedDictionary<int, Queue<T>> m_Queues = new SortedDictionary<int, Queue<T>>();
        private readonly object m_Lock = new object();
        private int m_Count;
        private bool m_Disposed;

        public string Name { get; set; }

        public int Count
        {
            get
            {
                lock (m_Lock)
                    return m_Count;
            }
        }

        public void Enqueue(T item)
        {
            Enqueue(item, DefaultPriority);
        }

        public void Enqueue(T item, int priority)
        {
            lock (m_Lock)
            {
                if (m_Disposed)
                    throw new ObjectDisposedException(Name ?? GetType().Name);
                Queue<T> queue;
                if (!m_Queues.TryGetValue(priority, out queue))
                    m_Queues[priority] = queue = new Queue<T>();
                queue.Enqueue(item);
                m_Count++;
                Monitor.Pulse(m_Lock);
            }
        }

        public T Dequeue()
        {
            lock (m_Lock)
            {
                while (m_Count == 0 && !m_Disposed)
                    Monitor.Wait(m_Lock);
                if (m_Count == 0)
                    return default(T);

                int highest = int.MinValue;
                foreach (KeyValuePair<int, Queue<T>> pair in m_Queues)
                {
                    if (pair.Value.Count > 0)
                        highest = pair.Key;
                }
                m_Count--;
                return m_Queues[highest].Dequeue();
            }
        }

        /// <summary>
        /// Removes every waiting item that matches.
        /// </summary>
        public int RemoveAll(Predicate<T> match)
        {
            lock (m_Lock)
            {
                int removed = 0;
                foreach (int priority in new List<int>(m_Queues.Keys))
                {
                    Queue<T> queue = m_Queues[priority];
                    List<T> kept = new List<T>(queue.Count);
                    foreach (T item in queue)
                    {
                        if (match(item))
                            removed++;
                        else
                            kept.Add(item);
                    }
                    m_Queues[priority] = new Queue<T>(kept);
                }
                m_Count -= removed;
                return removed;
            }
        }

        /// <summary>
        /// Wakes every waiting consumer; the items still queued are dropped.
        /// </summary>
        public void Dispose()
        {
            lock (m_Lock)
            {
                m_Disposed = true;
                m_Queues.Clear();
                m_Count = 0;
                Monitor.PulseAll(m_Lock);
            }
        }
    }
}
