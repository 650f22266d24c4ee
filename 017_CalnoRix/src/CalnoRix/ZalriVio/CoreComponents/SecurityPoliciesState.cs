/*
 * Keeps permission entry models in a two-level map, first by parent id and then by entry id, with
 * every mutation and lookup done under one lock. Entries go in through AddOrUpdatePermissionEntry
 * and are read back per parent or per entry. They leave one at a time through TryRemove, per
 * parent through TryRemoveByParentId, or all at once through Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class SecurityPoliciesState
    {
        private readonly object _lockObject = new object();
        /// <summary>
        /// Outer keys are parent ids compared with InvariantCultureIgnoreCase, and each inner
        /// section compares entry ids with OrdinalIgnoreCase, so lookups ignore case at both
        /// levels.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, PermissionEntryModel>> _storage = new Dictionary<string, Dictionary<string, PermissionEntryModel>>(StringComparer.InvariantCultureIgnoreCase);

        public SecurityPoliciesState()
        {

        }

        /// <summary>
        /// Flattens every section into one sequence, which is evaluated lazily when the caller
        /// enumerates it.
        /// </summary>
        public IEnumerable<PermissionEntryModel> PermissionEntries => _storage.SelectMany(section => section.Value.Values);

        public void AddOrUpdatePermissionEntry(PermissionEntryModel permissionEntry)
        {
            lock (_lockObject)
            {
                // A section is created only when its first entry arrives. Together with the
                // empty-section cleanup in TryRemove, this means a parent id is present only while
                // it holds at least one entry.
                if (!_storage.TryGetValue(permissionEntry.ParentId, out var section))
                {
                    section = new Dictionary<string, PermissionEntryModel>(StringComparer.OrdinalIgnoreCase);
                    _storage.Add(permissionEntry.ParentId, section);
                }

                // An entry with the same id (ignoring case) replaces the earlier one.
                section[permissionEntry.EntryId] = permissionEntry;
            }
        }

        public IReadOnlyCollection<PermissionEntryModel> GetPermissionEntriesForItem(string parentId)
        {
            lock (_lockObject)
            {
                // ToList takes a copy under the lock, so the caller gets a snapshot. An unknown
                // parent yields an empty list, not null.
                return _storage.TryGetValue(parentId, out var section) ? section.Values.ToList() : new List<PermissionEntryModel>();
            }
        }

        public PermissionEntryModel TryGetPermissionEntry(string parentId, string entryId)
        {
            lock (_lockObject)
            {
                if (!_storage.TryGetValue(parentId, out var section))
                {
                    // Returns null for an unknown parent and also for an unknown entry, so null
                    // means "not found" in both cases.
                    return null;
                }

                section.TryGetValue(entryId, out var entry);

                return entry;
            }
        }

        /// <summary>
        /// Removes all permissions for the specified parent id if there are any
        /// </summary>
        public void TryRemoveByParentId(string parentId)
        {
            lock (_lockObject)
            {
                if (!_storage.TryGetValue(parentId, out _))
                {
                    return;
                }

                _storage.Remove(parentId);
            }
        }

        public PermissionEntryModel TryRemove(string parentId, string entryId)
        {
            lock (_lockObject)
            {
                if (!_storage.TryGetValue(parentId, out var section))
                {
                    return null;
                }

                if (!section.TryGetValue(entryId, out var permissionEntry))
                {
                    return null;
                }

                section.Remove(entryId);

                // Dropping the emptied section keeps the rule that every stored parent id has at
                // least one entry.
                if (!section.Any())
                {
                    _storage.Remove(parentId);
                }

                return permissionEntry;
            }
        }

        /// <summary>
        /// Clears all the permissions
        /// </summary>
        public void Clear()
        {
            lock (_lockObject)
            {
                _storage.Clear();
            }
        }
    }
}
