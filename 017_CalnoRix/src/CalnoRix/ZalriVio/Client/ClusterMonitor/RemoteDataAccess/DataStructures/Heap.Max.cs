/*
 * Max-heap ordering for the array heap, where the root holds the record with the largest SortKey.
 * Each sift compares SortKeys through a null-conditional call, so a null key yields a false
 * comparison. Because the base Add pops the root once the array fills, this variant evicts the
 * largest record and keeps the smallest.
 */
using System.Diagnostics.Eventing.Reader;
using System.Linq.Expressions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataStructures
{
    public class MaxHeap<T> : Heap<T> where T : ISortableRecord
    {
        public MaxHeap(int size) : base(size) { }

        protected override void RecalculateUp()
        {
            var childIndex = _size - 1;
            while (!this.IsRoot(childIndex) && this._elements[childIndex].SortKey?.CompareTo(this.GetParent(childIndex).SortKey) > 0)
            {
                var parentIndex = this.GetParentIndex(childIndex);
                this.Swap(parentIndex, childIndex);
                childIndex = parentIndex;
            }
        }

        protected override void RecalculateDown()
        {
            var parentIndex = 0;
            while (this.HasLeftChild(parentIndex))
            {
                var childIndex = this.GetLeftChildIndex(parentIndex);
                if (this.HasRightChild(parentIndex) && this.GetRightChild(parentIndex).SortKey?.CompareTo(this.GetLeftChild(parentIndex).SortKey) > 0)
                {
                    childIndex = this.GetRightChildIndex(parentIndex);
                }

                // Stops only when the larger child is strictly smaller, so equal keys still swap
                // and keep sinking.
                if (this._elements[childIndex].SortKey?.CompareTo(this._elements[parentIndex].SortKey) < 0) { break; }

                this.Swap(childIndex, parentIndex);
                parentIndex = childIndex;
            }
        }
    }
}
