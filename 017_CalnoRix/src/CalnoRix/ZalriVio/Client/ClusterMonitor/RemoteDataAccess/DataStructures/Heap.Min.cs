/*
 * Min-heap ordering for the array heap, where the root holds the record with the smallest SortKey.
 * Add sifts the new last element up and Pop sifts the moved element down, each comparing SortKeys
 * through a null-conditional call. Since the base Add pops the root when the array fills, this
 * variant evicts the smallest record and keeps the largest.
 */
using System.Linq.Expressions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataStructures
{
    public class MinHeap<T> : Heap<T> where T : ISortableRecord
    {
        public MinHeap(int size) : base(size) { }

        protected override void RecalculateDown()
        {
            var parentIndex = 0;
            while (this.HasLeftChild(parentIndex))
            {
                var childIndex = this.GetLeftChildIndex(parentIndex);
                if (this.HasRightChild(parentIndex) && this.GetRightChild(parentIndex).SortKey?.CompareTo(this.GetLeftChild(parentIndex).SortKey) < 0)
                {
                    childIndex = this.GetRightChildIndex(parentIndex);
                }

                // Equal keys end the descent here, whereas the max variant swaps on ties.
                if (this._elements[childIndex].SortKey?.CompareTo(this._elements[parentIndex].SortKey) >= 0) { break; }

                this.Swap(childIndex, parentIndex);
                parentIndex = childIndex;
            }
        }

        protected override void RecalculateUp()
        {
            var childIndex = this._size - 1;
            while (!this.IsRoot(childIndex) && this._elements[childIndex].SortKey?.CompareTo(this.GetParent(childIndex).SortKey) < 0)
            {
                var parentIndex = this.GetParentIndex(childIndex);
                this.Swap(parentIndex, childIndex);
                childIndex = parentIndex;
            }
        }
    }
}
