/*
 * Tracks which named properties of a record are waiting to be written back, plus a bit-flag
 * Status. EnqueuePropertyUpdates queues keys that exist in the given collection and are not marked
 * DBIgnore, then sets the Dirty flag. GetPropertyUpdates drains the queue in the order keys
 * arrived, clears PendingUpdate as it starts, and recomputes Dirty when it finishes. Both methods,
 * and the Dirty update between them, lock on the same set.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class RecordPropertyCache
    {
        volatile bool _cacheValid;
        public PropertyCacheStatus Status;

        /// <summary>
        /// Keeps pending keys in first-enqueued order, while the set beside it answers membership,
        /// so a key queued twice appears once.
        /// </summary>
        private LinkedList<string> _dirtyList = new LinkedList<string>();
        private HashSet<string> _dirtuSet = new HashSet<string>();

        public RecordPropertyCache()
        {
            
        }

        public bool IsCacheValid => !_cacheValid;
        public bool IsDirty
        {
            get { return Status.HasFlag(PropertyCacheStatus.Dirty); }
            private set
            {
                SetBitMask(PropertyCacheStatus.Dirty, value);
            }
        }
        public bool IsUpdated => Status == PropertyCacheStatus.Updated;
        public bool IsPendingUpdate
        {
            get { return Status.HasFlag(PropertyCacheStatus.PendingUpdate); }
            set
            {
                SetBitMask(PropertyCacheStatus.PendingUpdate, value);
            }
        }
        public bool IsExecutingUpdate
        {
            get { return Status.HasFlag(PropertyCacheStatus.Executing); }
            set
            {
                SetBitMask(PropertyCacheStatus.Executing, value);
            }
        }

        /// <summary>
        /// Sets or clears only the given bits and leaves the rest of Status alone; e.g.
        /// Dirty|Executing with Dirty cleared leaves Executing.
        /// </summary>
        private void SetBitMask(PropertyCacheStatus status, bool value)
        {
            if (value)
            {
                Status |= status;
                return;
            }
            Status &= ~status;
        }

        internal void EnqueuePropertyUpdates(IEnumerable<string> keys, RecordPropertyCollection collection)
        {
            // A null argument makes the call a no-op, and the Dirty flag is left as it was.
            if (keys == null || collection == null) { return; }
            lock (_dirtuSet)
            {
                foreach (var key in keys)
                {
                    if (_dirtuSet.Contains(key))
                        continue;
                    // Keys not present in the collection are skipped, so only known properties get
                    // queued.
                    if (collection.TryGetValue(key, out var prop))
                    {
                        if (prop.MetaData.DBIgnore)
                            continue;
                        var unique = _dirtuSet.Add(key);
                        _dirtyList.AddLast(key);
                    }
                }
            }
            SetDirtyState();
        }

        private void SetDirtyState()
        {
            lock (_dirtuSet)
            {
                IsDirty = _dirtyList.Count > 0;
            }
        }

        public IEnumerable<string> GetPropertyUpdates()
        {
            lock (_dirtuSet)
            {
                _cacheValid = true;
                IsPendingUpdate = false;

                // Runs lazily as the caller enumerates; each key is removed from the front of the
                // list just before it is yielded.
                var current = _dirtyList.First;
                var output = new List<string>();
                while (current != null)
                {
                    string val = null;
                    string value = current.Value;
                    val = value;
                    LinkedListNode<string> linkedListNode = current.Next;
                    current = linkedListNode;
                    try { _dirtyList.RemoveFirst(); }
                    catch { yield break; }
                    output.Add(val);
                    yield return val;
                }
                SetDirtyState();
                // Keys leave the set only after the list is drained, so until then the set still
                // stops them from being queued again.
                foreach (var clean in output)
                {
                    var success = _dirtuSet.Remove(clean);
                }
            }
        }

    }
}
