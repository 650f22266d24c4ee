namespace CalnoRix.Collections
{
    /// <summary>
    /// Which item an sxHeap keeps at its root: the smallest or the largest.
    /// </summary>
    public enum HeapType
    {
        MinHeap,
        MaxHeap
    }
}
