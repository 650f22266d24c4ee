/*
 * Keeps an in-memory set of permission entries, keyed by parent tree item and entry id, plus a
 * table of default permissions built from a policy scheme, and answers queries against both. Edits
 * arrive as update objects or a reset and go through SubmitPermissionEntryChanges. In legacy mode
 * that method writes permission sets into the folder-tree configuration and commits it. Otherwise
 * it builds an added, modified and removed changeset for the config service. Updates coming back
 * from either source are applied to the same state and announced through SecurityPoliciesUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Conversions;
using ZalriVio.ConfigurationModels.Conversions.ModelConversion;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using ZalriVio.ServiceDiscovery.Common.Npbc;
using FolderTreeSync;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.ModelBinding;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.Events;
using CalnoRix.General;
using PermissionRoleState = ZalriVio.Common.Enums.PermissionRoleState;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The generic argument fixes the model type that the base class moves through its legacy and
    /// config-service paths; the protected overrides below are the hooks it uses for this
    /// component.
    /// </summary>
    public sealed class SecurityPoliciesComponent : CoreComponentsBaseWithLegacyModeSupport<PermissionEntryModel>, ISecurityPoliciesComponent
    {
        #region Private members

        private readonly ILog mLogger = LogManager.GetLogger("SecurityPoliciesComponent");

        /// <summary>
        /// Shared by queries, outgoing submissions and incoming updates, so it always reflects the
        /// last applied configuration rather than unsubmitted edits.
        /// </summary>
        private readonly SecurityPoliciesState mSecurityPoliciesState = new SecurityPoliciesState();

        /// <summary>
        /// Null until InitializeDefaultPermissions runs and again after deactivation, which is why
        /// every reader checks it before use.
        /// </summary>
        private IReadOnlyDictionary<string, PermissionEntryModel> mDefaultPermissions;

        private readonly ModelDescriptor mModelDescriptor = new ModelDescriptor
        {
            ModelName = "security-policies",
            Priority = IndexSequence.SlotTwelve
        };

        #endregion

        #region Constructors

        public SecurityPoliciesComponent(IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient writeCoreConfigurationClient,
            IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, writeCoreConfigurationClient, jsonSerializer)
        {
        }

        #endregion

        #region Public properties

        public IReadOnlyDictionary<string, PermissionEntryModel> DefaultPermissions
        {
            get { return mDefaultPermissions; }
            private set { mDefaultPermissions = value; }
        }

        public event EventHandler<SecurityPoliciesUpdatedEventArgs> SecurityPoliciesUpdated;

        public event EventHandler<EventArgs> SecurityPoliciesActivated;

        #endregion

        #region ISecurityPoliciesComponent implementation

        /// <summary>
        /// Set on activation and cleared on deactivation, so callers see null while the component
        /// is inactive.
        /// </summary>
        public static ISecurityPoliciesComponent Instance { get; private set; }

        public override int ConfigurationVersion
        {
            get { return PermissionEntryModel.ConfigurationVersion; }
        }

        public override ModelDescriptor ModelDescriptor
        {
            get { return mModelDescriptor; }
        }

        /// <summary>
        /// Initializes the default security policies
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="roleIds"></param>
        public void InitializeDefaultPermissions(SecurityPolicyScheme scheme, IReadOnlyCollection<string> roleIds)
        {
            // Builds one entry per leaf of the scheme; ProcessItem below fills this list
            // recursively before the grouping runs.
            var defaultPermissionEntries = new List<PermissionEntryModel>();
            foreach (var item in scheme.Items.Values)
                ProcessItem(item);

            // Entries are grouped by EntryId. If any id occurs more than once, for example two
            // leaves both with Id "A", the dump is logged as an error but the method still
            // succeeds.
            var mergedPermissions = defaultPermissionEntries.GroupBy(p => p.EntryId);
            if (mergedPermissions.Any(p => p.Count() > 1))
            {
                mLogger.Error(LoggingHelper.DumpPermissions(scheme, defaultPermissionEntries));
            }

            // Duplicate ids keep only the first entry produced in scheme traversal order.
            DefaultPermissions = mergedPermissions.ToDictionary(p => p.Key, p => p.First());

            void ProcessItem(SecurityPolicySchemeItem item)
            {
                // Only groups that have children are descended; a group with zero children is
                // treated like a leaf and gets its own default entry.
                if (item is SecurityPolicyGroupSchemeItem groupItem && groupItem.ChildrenCount > 0)
                {
                    foreach (var child in groupItem.GetChildren())
                    {
                        ProcessItem(child);
                    }
                }
                else
                {
                    // Resolves a state for every role id and drops roles whose state is the enum's
                    // default value, so the entry lists only roles with an explicit state.
                    // Duplicate role ids would make ToDictionary throw.
                    var roleStates = roleIds.ToDictionary(r => r, r => PermissionRoleResolver.GetPermissionRoleState(r, item));
                    var permissionEntriesForItem = roleStates.Where(p => p.Value != default(PermissionRoleState))
                        .ToDictionary(p => p.Key, p => p.Value);

                    // The parent id is the empty Guid string, so default entries belong to no tree
                    // item and are found by entry id alone.
                    var defaultPermissionEntry = new PermissionEntryModel(item.Id, Guid.Empty.ToString(), item.Name, item.Title, item.EntryType, item.IsSBA, item.IsSBAConsole, permissionEntriesForItem);
                    defaultPermissionEntries.Add(defaultPermissionEntry);
                }
            }
        }

        public SecurityPoliciesUpdateBatch InitializeUpdate()
        {
            // The batch receives the current entries and the defaults, which may still be null if
            // InitializeDefaultPermissions has not run.
            return new SecurityPoliciesUpdateBatch(mSecurityPoliciesState.PermissionEntries, DefaultPermissions);
        }

        public SecurityPoliciesUpdate InitializeUpdateForItem(string parentId)
        {
            return new SecurityPoliciesUpdate(parentId, mSecurityPoliciesState.PermissionEntries, DefaultPermissions);
        }

        public bool TryGetDefaultPermissionEntry(string permissionEntryId, out PermissionEntryModel permissionEntry)
        {
            // Before initialization or after deactivation no defaults exist, so the lookup reports
            // false with a null entry.
            if (mDefaultPermissions == null)
            {
                permissionEntry = null;
                return false;
            }

            return mDefaultPermissions.TryGetValue(permissionEntryId, out permissionEntry);
        }

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            // Instance is published before the state is cleared and the event raised, so
            // activation handlers can already reach the component through Instance.
            Instance = this;
            mSecurityPoliciesState.Clear();
            SecurityPoliciesActivated?.Invoke(this, EventArgs.Empty);
        }

        protected override void DeactivateComponent()
        {
            Instance = null;
            mSecurityPoliciesState.Clear();
            // Defaults are dropped on deactivation, so InitializeDefaultPermissions must run again
            // before defaults are available.
            DefaultPermissions = null;
        }

        public Task SubmitChanges(SecurityPoliciesUpdate update)
        {
            // Single-item updates are always submitted as foreground operations.
            return SubmitPermissionEntryChanges(update.UpdatedPermissionEntries, false);
        }

        public Task SubmitChanges(SecurityPoliciesUpdateBatch update, bool backgroundOperation)
        {
            return SubmitPermissionEntryChanges(update.UpdatedPermissionEntries, backgroundOperation);
        }

        public Task ResetAllPermissions()
        {
            // Entries marked SBA that have a default are rewritten from that default, keeping
            // their own entry id and parent id. Every other entry, including SBA entries without a
            // default, is wrapped with true, which the submission treats as deleted.
            var updatedPermissionEntries = new List<ModelWrapper<PermissionEntryModel>>();
            foreach (var permissionEntry in mSecurityPoliciesState.PermissionEntries)
            {
                if (permissionEntry.IsSba)
                {
                    // The null check covers the case where defaults were never initialized; every
                    // entry then falls through and is removed.
                    if (mDefaultPermissions != null && mDefaultPermissions.TryGetValue(permissionEntry.EntryId, out var defaultPermissionModel))
                    {
                        var updatedPermissionModel = new PermissionEntryModel(permissionEntry.EntryId, permissionEntry.ParentId, defaultPermissionModel.Name, defaultPermissionModel.Title, defaultPermissionModel.EntryType, defaultPermissionModel.IsSba, defaultPermissionModel.IsSbaConsole, defaultPermissionModel.PermissionRoleStates);
                        updatedPermissionEntries.Add(updatedPermissionModel.Wrap(false));
                        continue;
                    }
                }

                updatedPermissionEntries.Add(permissionEntry.Wrap(true));
            }

            return SubmitPermissionEntryChanges(updatedPermissionEntries);
        }

        private async Task SubmitPermissionEntryChanges(IEnumerable<ModelWrapper<PermissionEntryModel>> updatedPermissionEntries, bool backgroundOperation = false)
        {
            // Materialized once because the list is enumerated several times below; an empty input
            // submits nothing.
            var permissionEntries = updatedPermissionEntries.ToList();
            if (permissionEntries.Any())
            {
                var operationDescriptor = new OperationDescriptor(backgroundOperation);
                if (IsLegacyMode)
                {
                    await SubmitPermissionEntryChanges(permissionEntries, operationDescriptor).ConfigureAwait(false);
                }
                else
                {
                    // Non-deleted entries are split by whether the state already holds that
                    // ParentId and EntryId pair. An unknown pair counts as added, a known pair as
                    // modified. Deleted entries go to removed without checking the state.
                    var added = permissionEntries.Where(p => !p.IsDeleted).Select(p => p.Model).Where(c => mSecurityPoliciesState.TryGetPermissionEntry(c.ParentId, c.EntryId) == null).ToList();
                    var modified = permissionEntries.Where(p => !p.IsDeleted).Select(p => p.Model).Where(c => mSecurityPoliciesState.TryGetPermissionEntry(c.ParentId, c.EntryId) != null).ToList();
                    var removed = permissionEntries.Where(p => p.IsDeleted).Select(p => p.Model).ToList();
                    // The changeset also receives a snapshot of the current entries alongside the
                    // three lists.
                    var changeset = Changeset<PermissionEntryModel>.Create(added, modified, removed, mSecurityPoliciesState.PermissionEntries.ToList());
                    await SubmitChangesViaConfigService(changeset, operationDescriptor).ConfigureAwait(false);
                }
            }
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<PermissionEntryModel>> updatedObjects)
        {
            // Removals are reported only when the state actually held the entry, while additions
            // and updates are always reported. The event is raised even when the key list is
            // empty.
            var updatedEntryKeys = new List<PermissionEntryKey>();
            foreach (var componentWrapper in updatedObjects)
            {
                if (componentWrapper.IsDeleted)
                {
                    var removedPermissionEntry = mSecurityPoliciesState.TryRemove(componentWrapper.Model.ParentId, componentWrapper.Model.EntryId);
                    if (removedPermissionEntry != null)
                        updatedEntryKeys.Add(new PermissionEntryKey(removedPermissionEntry.ParentId, removedPermissionEntry.EntryId));
                }
                else
                {
                    mSecurityPoliciesState.AddOrUpdatePermissionEntry(componentWrapper.Model);
                    updatedEntryKeys.Add(new PermissionEntryKey(componentWrapper.Model.ParentId, componentWrapper.Model.EntryId));
                }
            }

            SecurityPoliciesUpdated?.Invoke(this, new SecurityPoliciesUpdatedEventArgs(updatedEntryKeys));
        }

        protected override IEnumerable<PermissionEntryModel> GetCurrentStateModels()
        {
            return mSecurityPoliciesState.PermissionEntries;
        }

        #endregion

        #region Public methods

        public bool HasPermissionEntriesForItem(string parentId)
        {
            // True when the state holds at least one entry whose parent is the given tree item.
            return mSecurityPoliciesState.GetPermissionEntriesForItem(parentId).Any();
        }

        public PermissionEntryModel GetItemPermissionEntry(string parentId, string entryId)
        {
            return mSecurityPoliciesState.TryGetPermissionEntry(parentId, entryId);
        }

        public IReadOnlyCollection<string> GetPermissionEntryIdsForTreeItem(string parentId)
        {
            // Copies the ids into a new list, so the result does not change when the state is
            // later updated.
            return mSecurityPoliciesState.GetPermissionEntriesForItem(parentId).Select(x => x.EntryId).ToList();
        }

        public IEnumerable<ModelWrapper<PermissionEntryModel>> GetAllEntries()
        {
            // Every entry is wrapped as not deleted; the sequence is lazy and reads the state when
            // enumerated.
            return mSecurityPoliciesState.PermissionEntries.Select(x => x.Wrap(false));
        }

        #endregion

        #region Private methods

        public override long MinSupportedRevision => 2L;

        /// <summary>
        /// Re-read on each access, so it always points at the folder tree of the current
        /// PublicConfiguration.
        /// </summary>
        private cuFolderTreeConfiguration mFolderTreeConfiguration => PublicConfiguration.FolderTree;

        private async Task SubmitPermissionEntryChanges(IEnumerable<ModelWrapper<PermissionEntryModel>> updatedPermissionEntries, OperationDescriptor operationDescriptor)
        {
            // Permission sets are written into the folder-tree items first, so the commit that
            // follows carries the edits.
            SaveChangesToPermissionSet(updatedPermissionEntries);
            // On the first custom edit the flag is set and the whole PublicConfiguration is
            // submitted so the flag is saved too. Later edits commit only the folder tree,
            // finishing through ApplyPermissionSetsAsyncCallback.
            if (!PublicConfiguration.SecurityPolicyRoles.IsCustomSecuritySettings)
            {
                PublicConfiguration.SecurityPolicyRoles.IsCustomSecuritySettings = true;
                await SubmitChangesViaLegacyConfigurationAdapter(PublicConfiguration, operationDescriptor).ConfigureAwait(false);
            }
            else
            {
                LegacyConfigurationAdapter.CommitChanges(mFolderTreeConfiguration, GetHashCode(), operationDescriptor.AsyncOptions, ApplyPermissionSetsAsyncCallback);
            }
        }

        protected override IEnumerable<PermissionEntryModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            return ReadModelsFromLegacyConfiguration(publicConfig);
        }

        private void SaveChangesToPermissionSet(IEnumerable<ModelWrapper<PermissionEntryModel>> updatedPermissionEntries)
        {
            // Edits are grouped per tree item. Groups whose parent id has no item in the folder
            // tree are skipped, so those edits are not written.
            var updatedPermissionSets = updatedPermissionEntries.GroupBy(x => x.Model.ParentId);
            foreach (var updatedPermissionSet in updatedPermissionSets)
            {
                var currentTreeItem = mFolderTreeConfiguration.GetItemByGuid(updatedPermissionSet.Key);
                if (currentTreeItem != null)
                {
                    // The resulting set for an item is the state's current entries with this
                    // group's edits applied, not just the edits.
                    var updatedPermissions = GetPermissionEntriesForItem(updatedPermissionSet.Key, updatedPermissionSet);
                    // UpdatePermissionSetEntries is handed over as the routine that merges the
                    // computed entries into the item's existing permission set.
                    currentTreeItem.PermissionSet = ModelExtensions.UpdateOrCreate(currentTreeItem.PermissionSet, updatedPermissions, UpdatePermissionSetEntries);
                }
            }
        }

        private IReadOnlyDictionary<string, PermissionEntryModel> GetPermissionEntriesForItem(string parentId, IEnumerable<ModelWrapper<PermissionEntryModel>> updatedPermissionEntries)
        {
            // Starts from the applied state and overlays the edits: deletions remove the key,
            // everything else overwrites it. For example, state {A, B} with edits delete B, change
            // A and add C gives {A', C}.
            var currentPermissionEntries = mSecurityPoliciesState.GetPermissionEntriesForItem(parentId);
            var resultingPermissions = currentPermissionEntries.ToDictionary(p => p.EntryId, p => p);

            foreach (var updatedPermissionEntry in updatedPermissionEntries)
            {
                if (updatedPermissionEntry.IsDeleted)
                {
                    resultingPermissions.Remove(updatedPermissionEntry.Model.EntryId);
                }
                else
                {
                    resultingPermissions[updatedPermissionEntry.Model.EntryId] = updatedPermissionEntry.Model;
                }
            }

            return resultingPermissions;
        }

        private static void UpdatePermissionSetEntries(PermissionSet currentPermissionSet, IReadOnlyDictionary<string, PermissionEntryModel> modelPermissionEntries)
        {
            // Diffs by entry id: keys only in the model are created, keys only in the existing set
            // are removed, and shared keys have the model values applied again.
            var permissionEntries = currentPermissionSet.PermissionEntries;
            var added = modelPermissionEntries.Keys.Except(permissionEntries.Keys);
            var deleted = permissionEntries.Keys.Except(modelPermissionEntries.Keys);
            var updated = permissionEntries.Keys.Intersect(modelPermissionEntries.Keys);

            foreach (var addedEntryKey in added)
            {
                var newEntry = new PermissionEntry();
                SecurityPolicyMapper.ApplyEntryModel(newEntry, modelPermissionEntries[addedEntryKey]);
                permissionEntries.Add(newEntry);
            }

            foreach (var deletedEntryKey in deleted)
            {
                permissionEntries.Remove(deletedEntryKey);
            }

            foreach (var updatedEntryKey in updated)
            {
                SecurityPolicyMapper.ApplyEntryModel(permissionEntries[updatedEntryKey], modelPermissionEntries[updatedEntryKey]);
            }
        }

        private void ApplyPermissionSetsAsyncCallback(object result)
        {
            try
            {
                // Anything that is not an IAsyncResult is ignored; commit failures are written to
                // the trace and not rethrown, so the caller's task is not faulted by them.
                if (result is IAsyncResult asyncResult)
                {
                    LegacyConfigurationAdapter.EndCommitChanges(asyncResult);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during security policy configuration update\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            // The initial legacy load reuses the config-service update path, so the state is
            // filled and one event lists every loaded key.
            var permissionEntries = ReadModelsFromLegacyConfiguration(e.ConfigurationObject);
            var updatedObjects = permissionEntries.Select(x => x.Wrap(false));
            ProcessUpdateFromConfigService(updatedObjects);
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Distinct removes duplicate keys before grouping by parent item, so each key is
            // handled once.
            var updatedPermissionEntries = GetPermissionSetChanges(e).Distinct();
            var updatedPermissionSets = updatedPermissionEntries.GroupBy(x => x.ParentId);
            var updatedEntryKeys = new List<PermissionEntryKey>();
            foreach (var updatedPermissionSet in updatedPermissionSets)
            {
                var currentTreeItem = mFolderTreeConfiguration.GetItemByGuid(updatedPermissionSet.Key);
                if (currentTreeItem != null)
                {
                    var currentPermissionSet = currentTreeItem.PermissionSet;
                    // A tree item without a permission set means all of its entries are gone. They
                    // are removed from the state by parent id, but their keys are not added to the
                    // event.
                    if (currentPermissionSet == null)
                    {
                        mSecurityPoliciesState.TryRemoveByParentId(updatedPermissionSet.Key);
                        continue;
                    }

                    foreach (var updatedEntry in updatedPermissionSet)
                    {
                        // Each changed key is looked up again in the current set by RecordId and
                        // Id. A match is added or updated in the state, and no match is removed.
                        var entry = currentPermissionSet.PermissionEntries.Values.FirstOrDefault(
                            x => x.RecordId == updatedEntry.ParentId && x.Id == updatedEntry.EntryId);

                        var entryModel = entry != null ? SecurityPolicyMapper.ToEntryModel(entry) : null;

                        if (entryModel != null)
                        {
                            mSecurityPoliciesState.AddOrUpdatePermissionEntry(entryModel);
                        }
                        else
                        {
                            mSecurityPoliciesState.TryRemove(updatedEntry.ParentId, updatedEntry.EntryId);
                        }

                        updatedEntryKeys.Add(updatedEntry);
                    }
                }
            }

            // Unlike ProcessUpdateFromConfigService, the event is raised only when at least one
            // key changed.
            if (updatedEntryKeys.Any())
            {
                SecurityPoliciesUpdated?.Invoke(this, new SecurityPoliciesUpdatedEventArgs(updatedEntryKeys));
            }
        }

        private static IEnumerable<PermissionEntryKey> GetPermissionSetChanges(ConfigurationUpdateEventsArgs e)
        {
            // Only the "SecurityPolicy" category is read. Grouping by element and parent info
            // collapses repeated change records for the same pair.
            var categoryUpdates = e.GetCategoryUpdates("SecurityPolicy");
            var updatedElements = categoryUpdates.GroupBy(ce => new { ce.ElementObject, ce.ParentElementInfo }).Select(x => x.Key);
            foreach (var parameter in updatedElements)
            {
                // Only two element kinds produce keys; any other element type in the category is
                // ignored.
                switch (parameter.ElementObject)
                {
                    case PermissionEntry permissionEntry:
                        yield return new PermissionEntryKey(permissionEntry.RecordId, permissionEntry.Id);
                        break;

                    case SecurityPolicyCell policyCell:
                        yield return new PermissionEntryKey(policyCell.RecordId, policyCell.EntryId);
                        break;
                }
            }
        }

        private IEnumerable<PermissionEntryModel> ReadModelsFromLegacyConfiguration(PublicConfiguration config)
        {
            var unparsedIds = new List<string>();
            // Tree items without a permission set are skipped. ToList forces the mapping here, so
            // unparsedIds is filled before the check below reads it.
            var permissionEntries = config.FolderTree.GetAllItems().Select(x => x.PermissionSet).Where(x => x != null).SelectMany(p =>
            {
                var models = SecurityPolicyMapper.ToPermissionEntryModels(p, out IList<string> unparsedEntries);
                unparsedIds.AddRange(unparsedEntries);
                return models;
            }).ToList();

            // Ids the mapper could not parse are left out of the result and logged together as one
            // warning.
            if (unparsedIds.Any())
            {
                mLogger.WarnFormat("Failed to parse permision entries with Ids:" + string.Join(";", unparsedIds));
            }

            return permissionEntries;
        }

        #endregion
    }
}
