using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace CalnoRix.Collections
{
    /// <summary>
    /// Serializing writes innerList and the guard object as they are, so a deserialized copy has
    /// its own lock, not shared with the source instance.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Count = {Count}")]
    public class SynchronizedList<T> : IList<T>, IList, ISynchronizedCollection
    {
        /// <summary>
        /// The inner list
        /// </summary>
        private List<T> innerList = new List<T>();

        /// <summary>
        /// the inner thread guard object for synchronization
        /// </summary>
        private object guard = new object();


        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizedList{T}"/> class.
        /// </summary>
        public SynchronizedList()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizedList{T}"/> class.
        /// </summary>
        /// <param name="list">The initial list.</param>
        protected SynchronizedList(List<T> list)
        {
            // A null argument falls back to an empty list, so innerList is never null after
            // construction. A non-null list is adopted as-is, not copied, so the caller must not
            // keep using it directly or the lock gives no protection.
            this.innerList = list;
            if (innerList == null)
            {
                innerList = new List<T>();
            }
        }
        #region IList<T> Members

        /// <summary>
        /// Gets the SyncRoot.
        /// </summary>
        public object SyncRoot
        {
            // SyncRoot hands out the same object every member locks on, so a caller can hold it
            // across several calls (for example Count then the indexer) to make a compound step
            // atomic. Each method on its own locks only for its single call.
            get { return guard; }
        }

        /// <summary>
        /// Gets the index of the item
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>the Index of the item</returns>
        public int IndexOf(T item)
        {
            // Nested locks on this object from the same thread are allowed because Monitor is
            // re-entrant, so a caller already holding SyncRoot can still call these members.
            lock (this.SyncRoot)
            {
                return innerList.IndexOf(item);
            }
        }

        /// <summary>
        /// inserts the Item at the specified position
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        public void Insert(int index, T item)
        {
            lock (this.SyncRoot)
            {
                innerList.Insert(index, item);
            }
        }

        /// <summary>
        /// Removes the item at the specified index
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            lock (this.SyncRoot)
            {
                innerList.RemoveAt(index);
            }
        }

        /// <summary>
        /// Gets or sets the item at the specified index as a threadsafe operation.
        /// </summary>
        public T this[int index]
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return innerList[index];
                }
            }
            set
            {
                lock (this.SyncRoot)
                {
                    innerList[index] = value;
                }
            }
        }

        #endregion

        #region ICollection<T> Members

        /// <summary>
        /// Adds an item to the list
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(T item)
        {
            lock (this.SyncRoot)
            {
                innerList.Add(item);
            }
        }

        /// <summary>
        /// Adds the items to the list
        /// </summary>
        /// <param name="collection">The collection.</param>
        public void AddRange(IEnumerable<T> collection)
        {
            lock (this.SyncRoot)
            {
                // The whole range is appended while the lock is held, so other threads never
                // observe a partly added range. Enumerating the source runs inside the lock, so a
                // slow or blocking source holds up every other user of this list.
                innerList.AddRange(collection);
            }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            lock (this.SyncRoot)
            {
                innerList.Clear();
            }
        }

        /// <summary>
        /// Determines whether the list contains a specific item
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>true if the list contand the item</returns>
        public bool Contains(T item)
        {
            lock (this.SyncRoot)
            {
                return innerList.Contains(item);
            }
        }

        /// <summary>
        /// Copies the list to an array.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (this.SyncRoot)
            {
                // The copy happens under the lock so the array receives one consistent state. It
                // throws if the array is too short for Count items from arrayIndex.
                innerList.CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Gets the number of items in the list
        /// </summary>
        public int Count
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return innerList.Count;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        public bool IsReadOnly
        {
            // The generic view always allows changes; the non-generic IsReadOnly reads the inner
            // list instead, and for List<T> both are false.
            get { return false; }
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>true if the item was removed</returns>
        public bool Remove(T item)
        {
            lock (this.SyncRoot)
            {
                return innerList.Remove(item);
            }
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"></see> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Enumeration works on a private copy, so callers can loop without holding the lock,
            // and other threads may add or remove items meanwhile without an "collection was
            // modified" exception. The cost is one allocation and an O(n) copy per enumeration,
            // and the items seen can be stale as soon as the lock is released.
            List<T> snapshot = new List<T>();
            lock (this.SyncRoot)
            {
                // The copy is taken under the lock so the snapshot reflects a single consistent
                // state; AddRange on a live list read by another thread could otherwise see a
                // half-finished resize.
                snapshot.AddRange(innerList);
            }
            return snapshot.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator is the same snapshot enumerator, so it is equally
            // unaffected by concurrent changes.
            return GetEnumerator();
        }

        #endregion

        #region IList Members

        /// <summary>
        /// Adds the specified value to the generic list.
        /// </summary>
        /// <param name="value">The object to add to the generic list. The value can be null for reference types.</param>
        /// <returns>
        /// The position into which the new element was inserted.
        /// </returns>
        int IList.Add(object value)
        {
            lock (this.SyncRoot)
            {
                // The non-generic path defers type checking to List<T>, which throws
                // ArgumentException for a value that is not a T. The index it returns is the new
                // last position, valid only while the lock is held.
                return ((IList)innerList).Add(value);
            }
        }

        /// <summary>
        /// Removes all elements from the generic list.
        /// </summary>
        void IList.Clear()
        {
            // This delegates to the locked Clear, so both Clear paths share one implementation.
            Clear();
        }

        /// <summary>
        /// Determines whether the generic list contains a specific value.
        /// </summary>
        /// <param name="value">The object to locate in the generic list. The value can be null for reference types.</param>
        /// <returns>
        /// <c>true</c> if the <see cref="T:System.Object"></see> is found in the <see cref="T:System.Collections.Generic.List`1"></see>; otherwise, false.
        /// </returns>
        bool IList.Contains(object value)
        {
            lock (this.SyncRoot)
            {
                return ((IList)innerList).Contains(value);
            }
        }

        /// <summary>
        /// Determines the index of a specific item in the generic list.
        /// </summary>
        /// <param name="value">The object to locate in the generic list. The value can be null for reference types.</param>
        /// <returns>
        /// The index of value if found in the list; otherwise, -1.
        /// </returns>
        int IList.IndexOf(object value)
        {
            lock (this.SyncRoot)
            {
                return ((IList)innerList).IndexOf(value);
            }
        }

        /// <summary>
        /// Inserts an element into the generic list at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The object to insert. The value can be null for reference types.</param>
        void IList.Insert(int index, object value)
        {
            lock (this.SyncRoot)
            {
                ((IList)innerList).Insert(index, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the generic list has a fixed size.
        /// </summary>
        bool IList.IsFixedSize
        {
            // This reads a fixed flag of List<T>, so no lock is needed. The same holds for
            // IsReadOnly below.
            get { return ((IList)innerList).IsFixedSize; }
        }

        /// <summary>
        /// Gets a value indicating whether the generic list is read-only.
        /// </summary>
        bool IList.IsReadOnly
        {
            get { return ((IList)innerList).IsReadOnly; }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the generic list.
        /// </summary>
        /// <param name="value">The value.</param>
        void IList.Remove(object value)
        {
            lock (this.SyncRoot)
            {
                ((IList)innerList).Remove(value);
            }
        }

        /// <summary>
        /// Removes the element at the specified index of the generic list.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        void IList.RemoveAt(int index)
        {
            lock (this.SyncRoot)
            {
                ((IList)innerList).RemoveAt(index);
            }
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <value>The element.</value>
        object IList.this[int index]
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return ((IList)innerList)[index];
                }
            }
            set
            {
                lock (this.SyncRoot)
                {
                    ((IList)innerList)[index] = value;
                }
            }
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Copies the entire list to a compatible one-dimensional array, starting at the specified list in the target array.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from System.Collections.Generic.List`1. The System.Array must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in the list at which copying begins.</param>
        void ICollection.CopyTo(Array array, int index)
        {
            lock (this.SyncRoot)
            {
                ((ICollection)innerList).CopyTo(array, index);
            }
        }

        /// <summary>
        /// Gets the number of elements contained in the list.
        /// </summary>
        int ICollection.Count
        {
            // This delegates to the locked Count rather than reading innerList directly, so it
            // keeps the same locking rule.
            get { return this.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the list is synchronized.
        /// </summary>
        bool ICollection.IsSynchronized
        {
            // The list reports itself synchronized because every member that touches innerList
            // either locks SyncRoot or reads a value that never changes.
            get { return true; }
        }

        #endregion
    }
}
