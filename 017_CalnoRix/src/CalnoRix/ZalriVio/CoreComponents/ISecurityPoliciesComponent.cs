/*
 * Declares the security policies contract. Default permission entries are set up from a scheme and
 * role ids, then read by id through DefaultPermissions or TryGetDefaultPermissionEntry. Per-item
 * entries are queried by parent or item id, and changes go through a single-item or batch update
 * object passed to SubmitChanges.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface ISecurityPoliciesComponent
    {
        event EventHandler<SecurityPoliciesUpdatedEventArgs> SecurityPoliciesUpdated;
        event EventHandler<EventArgs> SecurityPoliciesActivated;

        IReadOnlyDictionary<string, PermissionEntryModel> DefaultPermissions { get; }
    
        /// <summary>
        /// Takes the set of role ids as a read-only collection alongside the policy scheme, and
        /// returns nothing.
        /// </summary>
        void InitializeDefaultPermissions(SecurityPolicyScheme scheme, IReadOnlyCollection<string> roleIds);

        SecurityPoliciesUpdateBatch InitializeUpdate();
        /// <summary>
        /// Starts an update scoped to one parent item; the single-item SubmitChanges overload that
        /// accepts it has no background flag, unlike the batch overload.
        /// </summary>
        SecurityPoliciesUpdate InitializeUpdateForItem(string parentId);

        bool TryGetDefaultPermissionEntry(string permissionEntryId, out PermissionEntryModel permissionEntry);

        Task SubmitChanges(SecurityPoliciesUpdate update);
        Task SubmitChanges(SecurityPoliciesUpdateBatch update, bool backgroundOperation);
        Task ResetAllPermissions();

        bool HasPermissionEntriesForItem(string parentId);
        PermissionEntryModel GetItemPermissionEntry(string itemId, string entryId);

        IReadOnlyCollection<string> GetPermissionEntryIdsForTreeItem(string parentId);

        IEnumerable<ModelWrapper<PermissionEntryModel>> GetAllEntries();
    }
}
