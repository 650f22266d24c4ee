/*
 * Tracks edits to a set of permission entries against the snapshot the batch was built from. It
 * keeps a working map of current entries and a separate map of pending changes to persist, both
 * keyed by parent id plus entry id. Each add, update, role-state change or removal compares the
 * entry with its original, or failing that with a default looked up by entry id. When an edit
 * restores that baseline, the pending record is dropped instead of being produced. Removals are
 * recorded as models wrapped with true, while adds and updates are wrapped with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using CalnoRix.ZalriVio.CoreComponents.Extensions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class SecurityPoliciesUpdateBatch
    {
        /// <summary>
        /// Used as a dictionary key. As a struct with no Equals override, it compares by both
        /// string values, so keys with equal ParentId and EntryId land on the same slot.
        /// </summary>
        private struct PermissionEntryKey2
        {
            public PermissionEntryKey2(string parentId, string nodeEntryId)
            {
                ParentId = parentId;
                EntryId = nodeEntryId;
            }

            public string ParentId { get; }
            public string EntryId { get; }
        }

        private readonly Dictionary<PermissionEntryKey2, PermissionEntryData> _permissionEntries;
        private readonly Dictionary<PermissionEntryKey2, ModelWrapper<PermissionEntryModel>> _updatedPermissionEntries;
        private readonly IReadOnlyDictionary<PermissionEntryKey2, PermissionEntryModel> _originalPermissionEntries;
        private readonly IReadOnlyDictionary<string, PermissionEntryModel> _defaultPermissionEntries;

        public SecurityPoliciesUpdateBatch(
            IEnumerable<PermissionEntryModel> permissionEntries,
            IReadOnlyDictionary<string, PermissionEntryModel> defaultPermissionEntries)
        {
            _defaultPermissionEntries = defaultPermissionEntries;
            // Single throws if the input holds two entries with the same parent and entry id, so
            // the constructor fails on duplicates.
            _originalPermissionEntries = permissionEntries
                .GroupBy(entry => new PermissionEntryKey2(entry.ParentId, entry.EntryId))
                .ToDictionary(grp => grp.Key, grp => grp.Single());
            // This is the working copy that later calls overwrite or remove from; the original map
            // stays untouched for baseline comparisons.
            _permissionEntries = _originalPermissionEntries
                .ToDictionary(pair => pair.Key, pair => new PermissionEntryData(pair.Value));
            _updatedPermissionEntries = new Dictionary<PermissionEntryKey2, ModelWrapper<PermissionEntryModel>>();
        }

        public IEnumerable<ModelWrapper<PermissionEntryModel>> UpdatedPermissionEntries => _updatedPermissionEntries.Values;
        public bool HasPermissionEntries => _permissionEntries.Any();
        public bool HasUpdate => _updatedPermissionEntries.Any();

        public bool TryGetPermissionEntry(string parentId, string permissionEntryId, out PermissionEntryData permissionEntry) =>
            _permissionEntries.TryGetValue(new PermissionEntryKey2(parentId, permissionEntryId), out permissionEntry);

        public void SetPermissionRoleState(string parentId, string permissionEntryId, string roleId, PermissionRoleState roleState)
        {
            if (!TryGetPermissionEntry(parentId, permissionEntryId, out var permissionEntry))
                throw new InvalidOperationException($"Permission entry for id '{permissionEntryId}' is missing");

            // A false result from SetRoleState leaves the batch unchanged and records nothing.
            if (!permissionEntry.SetRoleState(roleId, roleState))
                return;

            this.AddOrUpdatePermissionEntry(permissionEntry);
        }

        public void TryRemovePermissionEntry(string parentId, string permissionEntryId)
        {
            var key = new PermissionEntryKey2(parentId, permissionEntryId);
            if (!_permissionEntries.ContainsKey(key))
                return;

            var permissionEntry = _permissionEntries[key];
            _permissionEntries.Remove(key);
            // An entry that exists only because of this batch has no stored counterpart, so
            // dropping its pending add is enough. Otherwise, a removal record replaces any pending
            // update.
            if (_updatedPermissionEntries.ContainsKey(key) && !_originalPermissionEntries.ContainsKey(key))
            {
                _updatedPermissionEntries.Remove(key);
                return;
            }

            _updatedPermissionEntries[key] = permissionEntry.ToModel().Wrap(true);
        }

        public void AddPermissionEntry(PermissionEntryData permissionEntry)
        {
            var key = new PermissionEntryKey2(permissionEntry.ParentId, permissionEntry.EntryId);
            // When the entry matches its original or default, there is nothing to persist, so any
            // pending record for the key is cleared.
            if (IsNonChangedWithDefaults(key, permissionEntry))
            {
                _permissionEntries[key] = permissionEntry;
                _updatedPermissionEntries.Remove(key);
            }
            else
            {
                // Add throws if the key is already present, so this path rejects an entry that
                // already exists and differs from its baseline.
                _permissionEntries.Add(key, permissionEntry);
                _updatedPermissionEntries.Add(key, permissionEntry.ToModel().Wrap(false));
            }
        }

        public void AddOrUpdatePermissionEntry(PermissionEntryData permissionEntry)
        {
            var key = new PermissionEntryKey2(permissionEntry.ParentId, permissionEntry.EntryId);
            if (IsNonChangedWithDefaults(key, permissionEntry))
            {
                _permissionEntries[key] = permissionEntry;
                _updatedPermissionEntries.Remove(key);
            }
            else
            {
                _permissionEntries[key] = permissionEntry;
                _updatedPermissionEntries[key] = permissionEntry.ToModel().Wrap(false);
            }
        }

        private bool IsNonChangedWithDefaults(PermissionEntryKey2 key, PermissionEntryData permissionEntry)
        {
            // The original is looked up by the full key first. The default fallback uses only
            // EntryId, so one default applies under every parent.
            return (_originalPermissionEntries.TryGetValue(key, out var original) ||
                    _defaultPermissionEntries.TryGetValue(permissionEntry.EntryId, out original)) &&
                   original.Equals(permissionEntry.ToModel());
        }

        public void ResetItemPermissions(string parentId)
        {
            // Values are copied to a list first because TryRemovePermissionEntry removes from
            // _permissionEntries, which would break a live enumeration of the dictionary.
            List<PermissionEntryData> permissionEntries = _permissionEntries?.Values?.ToList();
            foreach (var entry in permissionEntries)
            {
                if (entry.ParentId != parentId)
                    continue;

                TryRemovePermissionEntry(entry.ParentId, entry.EntryId);
            }
        }
    }
}
