/*
 * Keeps records in a dictionary keyed by each record's ID, ignoring case, and guards every read
 * and write with a lock on that dictionary. Add, the Remove overloads and Clear call virtual hooks
 * inside the lock so subclasses can react to changes, and readers get copies rather than the live
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paRecordSet<T> where T:paRecord
    {
        /// <summary>
        /// Ordinal ignore-case comparison makes "ab" and "AB" the same key, so Add rejects the
        /// second while AddRange overwrites with it.
        /// </summary>
        private readonly Dictionary<String, T> recordsByKey = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);

        public paRecordSet()
        {
        }

        public T this[String iKey]
        {
            get
            {
                lock (recordsByKey)
                {
                    // A missing key yields null instead of throwing.
                    return recordsByKey.TryGetValue(iKey, out var result) ? result : null;
                }
            }
        }

        public int Count
        {
            get
            {
                lock (recordsByKey)
                {
                    return recordsByKey.Count;
                }
            }
        }

        public IReadOnlyCollection<T> Values
        {
            get
            {
                lock (recordsByKey)
                {
                    // ToList copies under the lock, so later changes to the set don't reach the
                    // returned collection.
                    return recordsByKey.Values.ToList();
                }
            }
        }

        /// <summary>
        /// A copy of the records, so callers can enumerate it after the lock is released.
        /// </summary>
        public T[] ToArray()
        {
            lock (recordsByKey)
            {
                return recordsByKey.Values.ToArray();
            }
        }

        /// <summary>
        /// Enumerates a copy of the records, as Values does, so a foreach runs after the lock is
        /// released.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return Values.GetEnumerator();
        }

        public bool Contains(String iKey)
        {
            lock (recordsByKey)
            {
                return recordsByKey.ContainsKey(iKey);
            }
        }

        /// <summary>
        /// Returns false and keeps the existing record when the ID is already present; OnItemAdded
        /// runs only for a new record, while the lock is still held.
        /// </summary>
        public bool Add(T record)
        {
            lock (recordsByKey)
            {
                if (recordsByKey.ContainsKey(record.ID))
                {
                    return false;
                }

                recordsByKey.Add(record.ID, record);
                OnItemAdded(record);
                return true;
            }
        }

        /// <summary>
        /// Unlike Add, this replaces any record with the same ID and calls no OnItemAdded hook.
        /// </summary>
        protected void AddRange(IEnumerable<T> records)
        {
            lock (recordsByKey)
            {
                foreach (var item in records)
                {
                    recordsByKey[item.ID] = item;
                }
            }
        }

        protected virtual void OnItemAdded(T record)
        {
        }

        protected virtual void OnItemRemoved(T ret)
        {
        }

        protected virtual void OnClear()
        {
        }

        /// <summary>
        /// Returns null when the key isn't present; OnItemRemoved fires only if a record was
        /// actually removed.
        /// </summary>
        public T Remove(String key)
        {
            lock (recordsByKey)
            {
                if (recordsByKey.TryGetValue(key, out var ret))
                {
                    var j = recordsByKey.Remove(key);
                    OnItemRemoved(ret);
                }

                return ret;
            }
        }

        public void Remove(string key, out bool existed)
        {
            lock (recordsByKey)
            {
                existed = false;
                if (recordsByKey.TryGetValue(key, out var ret))
                {
                    existed = true;
                    var j = recordsByKey.Remove(key);
                    OnItemRemoved(ret);
                }
            }
        }

        /// <summary>
        /// Remove(string) takes the same lock again, which works because the lock is reentrant for
        /// the same thread.
        /// </summary>
        public T Remove(T item)
        {
            lock (recordsByKey)
                return Remove(item.ID);
        }

        /// <summary>
        /// Calls OnClear once after emptying, not OnItemRemoved for each record.
        /// </summary>
        public void Clear()
        {
            lock (recordsByKey)
            {
                recordsByKey.Clear();
                OnClear();
            }
        }
    }

    /// <summary>
    /// Non-generic shorthand for a set holding any paRecord.
    /// </summary>
    public class paRecordSet : paRecordSet<paRecord>
    {
    }

}
