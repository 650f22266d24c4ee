using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// A set that many threads may add to, remove from and enumerate at once without a lock;
    /// enumeration sees the items as they are while it runs.
    /// </summary>
    public class ConcurrentSet<T> : IEnumerable<T>
    {
        private readonly ConcurrentDictionary<T, byte> _items = new ConcurrentDictionary<T, byte>();

        public int Count => _items.Count;

        /// <summary>
        /// Returns false when the item was already in the set.
        /// </summary>
        public bool Add(T item)
        {
            return _items.TryAdd(item, 0);
        }

        /// <summary>
        /// Returns false when the item was not in the set.
        /// </summary>
        public bool Remove(T item)
        {
            byte dummy;
            return _items.TryRemove(item, out dummy);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.Keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
