using System.Collections.Generic;

namespace ClusterGateway.Search;

internal enum HeapType
{
    MinHeap,
    MaxHeap
}

/// <summary>
/// Binary heap whose root is the smallest (MinHeap) or largest (MaxHeap) item by the comparer.
/// </summary>
internal class MinMaxHeap<T>
{
    private readonly List<T> _items = new List<T>();
    private readonly IComparer<T> _comparer;
    private readonly int _sign;

    public MinMaxHeap(HeapType heapType, IComparer<T> comparer)
    {
        _comparer = comparer;
        _sign = heapType == HeapType.MinHeap ? 1 : -1;
    }

    public int Count => _items.Count;

    public void Add(T item)
    {
        _items.Add(item);
        var i = _items.Count - 1;
        while (i > 0)
        {
            var parent = (i - 1) / 2;
            if (Compare(_items[i], _items[parent]) >= 0)
                break;
            Swap(i, parent);
            i = parent;
        }
    }

    public T RemoveRoot()
    {
        var root = _items[0];
        var last = _items.Count - 1;
        _items[0] = _items[last];
        _items.RemoveAt(last);
        var i = 0;
        while (true)
        {
            var left = 2 * i + 1;
            if (left >= _items.Count)
                break;
            var child = left + 1 < _items.Count && Compare(_items[left + 1], _items[left]) < 0 ? left + 1 : left;
            if (Compare(_items[child], _items[i]) >= 0)
                break;
            Swap(i, child);
            i = child;
        }
        return root;
    }

    private int Compare(T x, T y) => _sign * _comparer.Compare(x, y);

    private void Swap(int i, int j)
    {
        var tmp = _items[i];
        _items[i] = _items[j];
        _items[j] = tmp;
    }
}
