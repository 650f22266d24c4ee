using CalnoRix.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// Two-way cache. Entry id maps to that entry's decisions per owner guid, and owner guid maps
    /// to the entries holding a decision for it, so one owner's change can drop all its decisions.
    /// </summary>
    public class PermissionCache
    {
        PermissionEntryCacheCollection _permissionEntryCacheCollection;               // Catalog Entry Id -> permission entry.
        SynchronizedDictionary<Guid, PermissionEntryCacheCollection> _dependentEntries;  // Dependent Guid -> Catalog Entry Ids.

        public PermissionCache()
        {
            _permissionEntryCacheCollection = new PermissionEntryCacheCollection();
            _dependentEntries = new SynchronizedDictionary<Guid, PermissionEntryCacheCollection>();
        }

        public bool IsEmpty { get => _permissionEntryCacheCollection.Count == 0; }

        public void ClearCache()
        {
            _permissionEntryCacheCollection?.Clear();
            _dependentEntries.Clear();
        }

        void AddCachedEntry(PermissionEntryCache cachedEntry)
        {
            // An entry already cached is kept, and a second one with the same id is ignored.
            if (!_permissionEntryCacheCollection.ContainsKey(cachedEntry.EntryId))
            {
                _permissionEntryCacheCollection[cachedEntry.EntryId] = cachedEntry;
            }
        }

        /// <summary>
        /// Removes an entry from the cache, together with its references in the dependency collection
        /// </summary>
        /// <param name="entryId"></param>
        public void RemoveCachedEntry(string entryId)
        {
            RemoveCachedEntry(entryId, true);
        }

        private void RemoveCachedEntry(string entryId, bool removeDependency)
        {
            if (!_permissionEntryCacheCollection.TryGetValue(entryId, out PermissionEntryCache cachedEntry))
            {
                return;
            }

            _permissionEntryCacheCollection.Remove(entryId);

            // Called with false from RemoveOwnerDecisions, which removes the whole reverse-index
            // bucket itself afterwards.
            if (!removeDependency)
            {
                // everything below assumes that entry id has already been removed from the dependent entries collection
                return;
            }

            // After removing the permission entry from the map, also remove any bookkeeping for it.
            foreach (var oGuid in cachedEntry.GetDecisionKeys())
            {
                if (_dependentEntries.TryGetValue(oGuid, out PermissionEntryCacheCollection permissionEntries))
                {
                    permissionEntries.Remove(entryId);
                }
            }
        }

        /// <summary>
        /// Returns false, with a null decision, when either the entry or the owner guid is missing.
        /// </summary>
        public bool TryGetDecision(string entryId, Guid oGuid, out EvaluationFailedException decision)
        {
            bool wasFound = false;
            if (_permissionEntryCacheCollection.TryGetValue(entryId, out PermissionEntryCache permissionEntry))
            {
                if (permissionEntry.TryGetDecision(oGuid, out decision))
                {
                    wasFound = true;
                }
            }
            else
            {
                decision = null;
            }

            return wasFound;
        }

        public bool TryGetCachedEntry(string entryId, out PermissionEntryCache cachedEntry)
        {
            return _permissionEntryCacheCollection.TryGetValue(entryId, out cachedEntry);
        }

        internal void AddDecisionRecord(string entryId, string entryName, Guid oGuid, EvaluationFailedException decision)
        {
            // Get the permission 
            if (TryGetCachedEntry(entryId, out PermissionEntryCache permissionEntry))
            {
                // An existing decision for the same guid is not overwritten, because
                // AddRecordDecision keeps the first one.
                permissionEntry.AddRecordDecision(oGuid, decision);
            }
            else
            {
                // First time.. so make the permission entry and set the initial decision.
                permissionEntry = new PermissionEntryCache(entryId, entryName);
                permissionEntry.AddRecordDecision(oGuid, decision);
                AddCachedEntry(permissionEntry);
            }

            // Add the reverse index now so we can map changes back to them.
            if (!_dependentEntries.TryGetValue(oGuid, out PermissionEntryCacheCollection dependedEntries))
            {
                dependedEntries = new PermissionEntryCacheCollection();
                _dependentEntries[oGuid] = dependedEntries;
            }

            // The reverse index must stay in step with the entry's decision keys, or
            // RemoveCachedEntry will leave stale references behind.
            dependedEntries[entryId] = permissionEntry;
        }


        internal void RemoveOwnerDecisions(Guid oGuid)
        {
            if (!_dependentEntries.TryGetValue(oGuid, out PermissionEntryCacheCollection permissionEntries))
            {
                return;
            }

            // Ok. This permissionEntry is part of a number of permissions that we need to reevaluate...
            foreach (var permissionEntry in permissionEntries.Values)
            {
                // When an entry's last decision goes away, the entry itself is removed, so IsEmpty
                // reflects only entries that still hold decisions.
                permissionEntry.RemoveDecision(oGuid);
                if (permissionEntry.Count == 0)
                {
                    RemoveCachedEntry(permissionEntry.EntryId, false);
                }

            }
            _dependentEntries.Remove(oGuid);
        }
    }

    public class PermissionEntryCacheCollection : SynchronizedDictionary<string, PermissionEntryCache>
    { }

    /// <summary>
    /// Decisions for one catalog entry, keyed by owner guid. A stored decision may be null.
    /// </summary>
    public class PermissionEntryCache
    {
        SynchronizedDictionary<Guid, EvaluationFailedException> _decisionMap;
        string _entryId;
        string _entryName;
        public PermissionEntryCache(string entryId, string entryName)
        {
            _decisionMap = new SynchronizedDictionary<Guid, EvaluationFailedException>();
            EntryId = entryId;
            EntryName = entryName;
        }

        public string EntryId { get => _entryId; set => _entryId = value; }
        public string EntryName { get => _entryName; set => _entryName = value; }

        /// <summary>
        /// The first decision recorded for a guid wins. To replace it, call RemoveDecision first.
        /// </summary>
        public void AddRecordDecision(Guid oGuid, EvaluationFailedException decision)
        {
            if (_decisionMap.ContainsKey(oGuid))
            {
                //Already have the node. Do nothing
                return;
            }

            _decisionMap[oGuid] = decision;
        }

        internal IEnumerable<Guid> GetDecisionKeys()
        {
            return _decisionMap.Keys;
        }

        public bool TryGetDecision(Guid oGuid, out EvaluationFailedException decision)
        {
            bool wasSet = false;

            if (_decisionMap.TryGetValue(oGuid, out decision))
            {
                wasSet = true;
            }

            return wasSet;
        }

        /// <summary>
        /// Get a count of all dependent objects. Zero implies that no dependencies are tracked and we should clear it.
        /// </summary>
        public int Count { get => _decisionMap.Count; }

        internal void RemoveDecision(Guid oGuid)
        {
            _decisionMap.Remove(oGuid);
        }
    }
}
