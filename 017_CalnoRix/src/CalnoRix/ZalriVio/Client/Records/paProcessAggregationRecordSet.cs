using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// A set of aggregation records that counts its usages: Add holds a record once, AddUsing
    /// adds a usage of a record already held, and RemoveUsing drops the record with its last
    /// usage.
    /// </summary>
    public class paProcessAggregationRecordSet<T> : paRecordSet<T> where T : paRecord
    {
        private readonly Dictionary<string, int> _usages = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public paProcessAggregationRecordSet()
        {
        }

        protected override void OnItemAdded(T record)
        {
            lock (_usages)
            {
                _usages[record.ID] = 1;
            }
        }

        protected override void OnItemRemoved(T record)
        {
            lock (_usages)
            {
                _usages.Remove(record.ID);
            }
        }

        protected override void OnClear()
        {
            lock (_usages)
            {
                _usages.Clear();
            }
        }

        /// <summary>Adds a usage of a held record; a record not held is added with one usage.</summary>
        public void AddUsing(T record)
        {
            lock (_usages)
            {
                if (_usages.TryGetValue(record.ID, out var count))
                {
                    _usages[record.ID] = count + 1;
                    return;
                }
            }

            Add(record);
        }

        /// <summary>
        /// Removes a usage. True when it was the last one: the record then leaves the set.
        /// </summary>
        public bool RemoveUsing(T record)
        {
            lock (_usages)
            {
                if (!_usages.TryGetValue(record.ID, out var count))
                {
                    return false;
                }

                if (count > 1)
                {
                    _usages[record.ID] = count - 1;
                    return false;
                }
            }

            Remove(record);
            return true;
        }
    }
}
