using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Collections.Concurrent
{
    /// <summary>
    /// A thread-safe priority queue: the pair with the lowest priority is dequeued first, and pairs
    /// of equal priority leave in the order they came.
    /// </summary>
    public class ConcurrentPriorityQueue<TPriority, TValue> : IProducerConsumerCollection<KeyValuePair<TPriority, TValue>>
        where TPriority : IComparable<TPriority>
    {
        private readonly object _sync = new object();
        private readonly SortedDictionary<TPriority, Queue<KeyValuePair<TPriority, TValue>>> _items =
            new SortedDictionary<TPriority, Queue<KeyValuePair<TPriority, TValue>>>();
        private int _count;

        public void Enqueue(KeyValuePair<TPriority, TValue> item)
        {
            lock (_sync)
            {
                Queue<KeyValuePair<TPriority, TValue>> queue;
                if (!_items.TryGetValue(item.Key, out queue))
                    _items[item.Key] = queue = new Queue<KeyValuePair<TPriority, TValue>>();
                queue.Enqueue(item);
                _count++;
            }
        }

        public bool TryDequeue(out KeyValuePair<TPriority, TValue> result)
        {
            lock (_sync)
            {
                if (!TryPeek(out result))
                    return false;
                var first = _items.First();
                first.Value.Dequeue();
                if (first.Value.Count == 0)
                    _items.Remove(first.Key);
                _count--;
                return true;
            }
        }

        public bool TryPeek(out KeyValuePair<TPriority, TValue> result)
        {
            lock (_sync)
            {
                if (_count == 0)
                {
                    result = default(KeyValuePair<TPriority, TValue>);
                    return false;
                }
                result = _items.First().Value.Peek();
                return true;
            }
        }

        public void Clear()
        {
            lock (_sync)
            {
                _items.Clear();
                _count = 0;
            }
        }

        public int Count
        {
            get { lock (_sync) return _count; }
        }

        public KeyValuePair<TPriority, TValue>[] ToArray()
        {
            lock (_sync)
                return _items.Values.SelectMany(q => q).ToArray();
        }

        public bool TryAdd(KeyValuePair<TPriority, TValue> item)
        {
            Enqueue(item);
            return true;
        }

        public bool TryTake(out KeyValuePair<TPriority, TValue> item)
        {
            return TryDequeue(out item);
        }

        public void CopyTo(KeyValuePair<TPriority, TValue>[] array, int index)
        {
            ToArray().CopyTo(array, index);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ToArray().CopyTo(array, index);
        }

        public bool IsSynchronized => true;

        public object SyncRoot => _sync;

        public IEnumerator<KeyValuePair<TPriority, TValue>> GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<TPriority, TValue>>)ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
