using System.Collections.Generic;

namespace CalnoRix.ZalriVio.CommonTypes
{
    /// <summary>
    /// A thread-safe double-ended queue: Enqueue adds at the back, TryDequeue and TryPop take
    /// from the front, and Push puts an element back at the front.
    /// </summary>
    public class ConcurrentDeque<T>
    {
        private readonly LinkedList<T> _items = new LinkedList<T>();

        public int Count
        {
            get { lock (_items) return _items.Count; }
        }

        public void Enqueue(T item)
        {
            lock (_items) _items.AddLast(item);
        }

        public void Push(T item)
        {
            lock (_items) _items.AddFirst(item);
        }

        public bool TryDequeue(out T item)
        {
            return TryPop(out item);
        }

        public bool TryPop(out T item)
        {
            lock (_items)
            {
                if (_items.Count == 0)
                {
                    item = default(T);
                    return false;
                }
                item = _items.First.Value;
                _items.RemoveFirst();
                return true;
            }
        }
    }
}
