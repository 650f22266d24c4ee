/*
 * Abstract base for repository records that can hold other tree records and act as stress settings
 * containers. GetPermissionEntry walks from this record up through Parent and returns the first
 * item-level entry the security component holds for an ObjectGuid. Past the root it falls back to
 * the component's default entry. IsContainterIsASubChild walks the same parent chain to find
 * whether any dropped item is above the container.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.Records
{
    public abstract class paTreeContainerEntityRecord : paRepositoryRecord, ISecurableRecord
    {
        protected paTreeContainerEntityRecord(IRepositoryRecordCreationParam param) : base(param)
        {
        }

        protected paTreeContainerEntityRecord(cuTreeItem treeItem, paFolderTree tree, RecordCreationParams p = null) : base(treeItem, tree, p)
        {
        }


        public abstract  bool CanContainChildren(System.Collections.Generic.IEnumerable<paRepositoryRecord> children);

        public override bool IsStressSettingsContainer => true;
        public PermissionEntryModel GetPermissionEntry(string entryId, ISecurityPoliciesComponent securityPoliciesComponent)
        {
            return GivePermissionResursive(this, entryId, securityPoliciesComponent);
        }

        private static PermissionEntryModel GivePermissionResursive(paRepositoryRecord record, string entryId, ISecurityPoliciesComponent securityPoliciesComponent)
        {
            // Reached after passing the root; if no default entry exists, the out value is null
            // and null is returned.
            if (record == null)
            {
                PermissionEntryModel defaultPermissionEntry;
                securityPoliciesComponent.TryGetDefaultPermissionEntry(entryId, out defaultPermissionEntry);
                return defaultPermissionEntry;
            }

            var permissionEntry = securityPoliciesComponent.GetItemPermissionEntry(record.ObjectGuid, entryId);
            if (permissionEntry == null)
            {
                permissionEntry = GivePermissionResursive(record.Parent, entryId, securityPoliciesComponent);
            }

            return permissionEntry;
        }


        public override ISecurableRecord SecurableRecord => this;

        /// <summary>
        /// For a chain A←B←C with A at the root, calling with C and dropped [B] returns true at B;
        /// with dropped [A] it reaches A, finds its Parent null and returns false.
        /// </summary>
        protected bool IsContainterIsASubChild(paTreeContainerEntityRecord parent, System.Collections.Generic.IEnumerable<paRepositoryRecord> droppedItems)
        {
            // This test runs before the comparison, so the topmost record in the chain is never
            // matched.
            if (parent.Parent == null) return false;
            foreach (var item in droppedItems)
            {
                if (item == parent)
                    return true;
            }

            return IsContainterIsASubChild(parent.Parent, droppedItems);
        }
    }
}
