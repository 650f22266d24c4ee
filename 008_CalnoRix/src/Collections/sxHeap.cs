using System.Collections.Generic;

namespace CalnoRix.Collections
{
    /// <summary>
    /// A binary heap ordered by the comparer: Top is the smallest item of a MinHeap, the largest
    /// of a MaxHeap (the type's default value when empty). Not thread-safe.
    /// </summary>
    public class sxHeap<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly IComparer<T> _comparer;
        private readonly int _sign;

        public sxHeap(HeapType heapType, IComparer<T> comparer)
        {
            _comparer = comparer ?? Comparer<T>.Default;
            _sign = heapType == HeapType.MinHeap ? 1 : -1;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public T Top
        {
            get { return _items.Count == 0 ? default(T) : _items[0]; }
        }

        public void Add(T item)
        {
            _items.Add(item);
            int child = _items.Count - 1;
            while (child > 0)
            {
                int parent = (child - 1) / 2;
                if (Compare(_items[child], _items[parent]) >= 0)
                    break;
                Swap(child, parent);
                child = parent;
            }
        }

        /// <summary>
        /// Takes the root out and gives it; an empty heap gives the type's default value.
        /// </summary>
        public T RemoveRoot()
        {
            if (_items.Count == 0)
                return default(T);

            T root = _items[0];
            int last = _items.Count - 1;
            _items[0] = _items[last];
            _items.RemoveAt(last);

            int parent = 0;
            while (true)
            {
                int left = parent * 2 + 1;
                if (left >= _items.Count)
                    break;
                int right = left + 1;
                int first = right < _items.Count && Compare(_items[right], _items[left]) < 0 ? right : left;
                if (Compare(_items[first], _items[parent]) >= 0)
                    break;
                Swap(first, parent);
                parent = first;
            }
            return root;
        }

        private int Compare(T x, T y)
        {
            return _sign * _comparer.Compare(x, y);
        }

        private void Swap(int i, int j)
        {
            T item = _items[i];
            _items[i] = _items[j];
            _items[j] = item;
        }
    }
}
