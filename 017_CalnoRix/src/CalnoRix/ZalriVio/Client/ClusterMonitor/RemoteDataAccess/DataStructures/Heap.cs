/*
 * Fixed-capacity binary heap stored in an array, where index i has children 2i+1 and 2i+2 and
 * subclasses decide the order through their sift methods. Add writes at _size, grows the count and
 * sifts up, and once the count reaches the array length it pops the root, so at most Length minus
 * one elements stay. Pop moves the last element to the root, shrinks the count and sifts down.
 * Peek and Pop return default(T) when the heap is empty.
 */
using System.Collections.Generic;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataStructures
{
    public abstract class Heap<T>
    {
        protected readonly T[] _elements;
        protected int _size;
        protected abstract void RecalculateUp();
        protected abstract void RecalculateDown();

        public Heap(int size)
        {
            _elements = new T[size];
        }

        protected int GetLeftChildIndex(int elementIndex) { return 2 * elementIndex + 1; }
        protected int GetRightChildIndex(int elementIndex) { return 2 * elementIndex + 2; }
        /// <summary>
        /// Integer division gives the parent: indexes 3 and 4 both map to 1, since (3-1)/2 = 1 and
        /// (4-1)/2 = 1.
        /// </summary>
        protected int GetParentIndex(int elementIndex) { return (elementIndex - 1) / 2; }

        protected bool HasLeftChild(int elementIndex) { return GetLeftChildIndex(elementIndex) < _size; }
        protected bool HasRightChild(int elementIndex) {   return GetRightChildIndex(elementIndex) < _size; }
        protected bool IsRoot(int elementIndex) { return elementIndex == 0; }

        protected T GetLeftChild(int elementIndex) { return _elements[GetLeftChildIndex(elementIndex)]; }
        protected T GetRightChild(int elementIndex) { return _elements[GetRightChildIndex(elementIndex)]; }
        protected T GetParent(int elementIndex) { return _elements[GetParentIndex(elementIndex)]; }

        protected void Swap(int firstIndex, int secondIndex)
        {
            var temp = _elements[firstIndex];
            _elements[firstIndex] = _elements[secondIndex];
            _elements[secondIndex] = temp;
        }

        public bool IsEmpty()
        {
            return _size == 0;
        }

        // if heap is empty, simply returns the default value
        public T Peek()
        {
            if (_size == 0) { return default(T); }
            return _elements[0];
        }

        // if heap is empty, simply returns the default value
        public T Pop()
        {
            if (_size == 0) { return default(T); }

            var temp = _elements[0];
            _elements[0] = _elements[_size - 1];
            _size--;
            RecalculateDown();
            return temp;
        }

        public void Add(T element)
        {
            // A capacity of 0 makes this write fail, and with capacity 1 every added element is
            // popped straight away.
            _elements[_size] = element;
            _size++;
            RecalculateUp();

            // if size limit is reached, pop out the top element
            if (_size == _elements.Length) { T removedElement = Pop(); }
        }

        public List<T> ToList()
        {
            // Copies the whole backing array in storage order, not sorted, including slots at or
            // past _size that hold defaults or elements left behind by Pop.
            return new List<T>(_elements);
        }
    }
}
