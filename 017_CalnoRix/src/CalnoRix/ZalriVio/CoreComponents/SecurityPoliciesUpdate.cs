/*
 * Scopes edits to the permission entries of one parent id and forwards them to a
 * SecurityPoliciesUpdateBatch. That batch is created from the supplied entries that match the
 * parent and from the default entries. Lookups, removals and role-state changes pass the fixed
 * parent id themselves, while entries added by the caller are first checked to belong to that
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class SecurityPoliciesUpdate
    {
        private readonly string m_ParentId;
        private readonly SecurityPoliciesUpdateBatch m_UpdateBatch;

        public SecurityPoliciesUpdate(string parentId, IEnumerable<PermissionEntryModel> permissionEntries, IReadOnlyDictionary<string, PermissionEntryModel> defaultPermissionEntries)
        {
            m_ParentId = parentId;
            // The filter uses ==, so it is an ordinal, case-sensitive comparison, unlike the
            // case-insensitive keys in SecurityPoliciesState; a parent id differing only by case
            // is left out.
            m_UpdateBatch = new SecurityPoliciesUpdateBatch(permissionEntries.Where(entry => entry.ParentId == parentId), defaultPermissionEntries);
        }

        /// <summary>
        /// These three members only pass through the batch's own results.
        /// </summary>
        public IEnumerable<ModelWrapper<PermissionEntryModel>> UpdatedPermissionEntries => m_UpdateBatch.UpdatedPermissionEntries;

        public bool HasPermissionEntries => m_UpdateBatch.HasPermissionEntries;

        public bool HasUpdate => m_UpdateBatch.HasUpdate;

        public bool TryGetPermissionEntry(string permissionEntryId, out PermissionEntryData permissionEntry)
        {
            return m_UpdateBatch.TryGetPermissionEntry(m_ParentId, permissionEntryId, out permissionEntry);
        }

        public void TryRemovePermissionEntry(string permissionEntryId)
        {
            m_UpdateBatch.TryRemovePermissionEntry(m_ParentId, permissionEntryId);
        }

        public void AddPermissionEntry(PermissionEntryData permissionEntry)
        {
            ValidatePermissionEntry(permissionEntry);

            m_UpdateBatch.AddPermissionEntry(permissionEntry);
        }

        public void AddOrUpdatePermissionEntry(PermissionEntryData permissionEntry)
        {
            ValidatePermissionEntry(permissionEntry);

            m_UpdateBatch.AddOrUpdatePermissionEntry(permissionEntry);
        }

        /// <summary>
        /// The caller supplies only the entry and role ids; the parent id is always this update's
        /// own.
        /// </summary>
        public void SetRoleState(string permissionEntryId, string roleId, PermissionRoleState roleState)
        {
            m_UpdateBatch.SetPermissionRoleState(m_ParentId, permissionEntryId, roleId, roleState);
        }

        /// <summary>
        /// Called before both add paths, so an entry for another parent throws
        /// InvalidOperationException and never reaches the batch. This check also compares
        /// ordinally and with case sensitivity.
        /// </summary>
        private void ValidatePermissionEntry(PermissionEntryData permissionEntry)
        {
            if (permissionEntry.ParentId != m_ParentId)
            {
                throw new InvalidOperationException($"Parent id for permission entry is incorrect: {permissionEntry.ParentId} != {m_ParentId}");
            }
        }
    }
}
