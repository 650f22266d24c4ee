/*
 * Keeps an in-memory set of permission entries keyed by parent item id and entry id, fills it from
 * config service updates or from the legacy folder tree configuration, and sends edits back
 * through whichever of the two paths is active. Default permissions come from a policy scheme:
 * groups are walked down to their leaves, and each leaf gets a map of role states. Callers get
 * update objects seeded with the current entries and the defaults, then pass them to
 * SubmitChanges. In legacy mode the changes are written into folder tree permission sets and
 * committed; otherwise they become a create/update/delete changeset. Activation publishes the
 * static Instance and clears state, deactivation clears state and defaults, and
 * SecurityPoliciesUpdated reports the keys of touched entries.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using log4net;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public sealed class SecurityPoliciesComponent : CoreComponentsBaseWithLegacyModeSupport<PermissionEntryModel>,
        ISecurityPoliciesComponent
    {
        private readonly ILog _logger;
        /// <summary>
        /// Current entries by parent and entry id. It is cleared on both activation and
        /// deactivation, and submissions read it to decide between create and update.
        /// </summary>
        private readonly SecurityPoliciesState _state;
        /// <summary>
        /// Set when the component activates and reset to null when it deactivates, so it points at
        /// the last activated component or at nothing.
        /// </summary>
        private static ISecurityPoliciesComponent _instance;

        public SecurityPoliciesComponent(IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient writeCoreConfigurationClient,
            IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, writeCoreConfigurationClient, jsonSerializer)
        {
            _logger = LogManager.GetLogger("SecurityPoliciesComponent");
            _state = new SecurityPoliciesState();
            // Assigned here because the overriding property is get-only; the model is named
            // "security-policies" with low update priority.
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = "security-policies",
                Priority = UpdateInfoPriority.Low
            };
        }

        /// <summary>
        /// Null until InitializeDefaultPermissions runs and again after deactivation, which is why
        /// TryGetDefaultPermissionEntry and ResetAllPermissions check for null.
        /// </summary>
        public IReadOnlyDictionary<string, PermissionEntryModel> DefaultPermissions { get; private set; }

        public event EventHandler<SecurityPoliciesUpdatedEventArgs> SecurityPoliciesUpdated;
        public event EventHandler<EventArgs> SecurityPoliciesActivated;

        public static ISecurityPoliciesComponent Instance
        {
            get => _instance;
            private set => _instance = value;
        }

        public override int ConfigurationVersion => PermissionEntryModel.ConfigurationVersion;

        public override ModelDescriptor ModelDescriptor { get; }

        /// <summary>
        /// Flattens every scheme item into leaf entries, then builds a dictionary by EntryId.
        /// Duplicate ids are logged with a dump of the scheme, and only the first entry in
        /// traversal order is kept. For example, two leaves both with id "X" produce one error log
        /// and one "X" key.
        /// </summary>
        public void InitializeDefaultPermissions(SecurityPolicyScheme scheme, IReadOnlyCollection<string> roleIds)
        {
            var demPermissions = new List<PermissionEntryModel>();

            foreach (var item in scheme.Items.Values)
            {
                InitializeDefaultPermissions(item, roleIds, demPermissions);
            }

            // Grouping first avoids the exception ToDictionary would throw on duplicate keys.
            var groupedEntries = demPermissions.GroupBy(q => q.EntryId);

            if (groupedEntries.Any(q => q.Count() > 1))
            {
                _logger.Error(LoggingHelper.DumpPermissions(scheme, demPermissions));
            }


            DefaultPermissions = groupedEntries
                .ToDictionary(
                    q => q.Key,
                    q => q.FirstOrDefault()
                ) ;
        }

        /// <summary>
        /// The batch receives the live entries and the defaults; its UpdatedPermissionEntries are
        /// later handed to SubmitChanges with a chosen background flag.
        /// </summary>
        public SecurityPoliciesUpdateBatch InitializeUpdate()
        {
            return new SecurityPoliciesUpdateBatch(_state.PermissionEntries, DefaultPermissions);
        }

        /// <summary>
        /// Same as InitializeUpdate but scoped to the entries under one parent item; submitted
        /// later as a foreground operation.
        /// </summary>
        public SecurityPoliciesUpdate InitializeUpdateForItem(string parentId)
        {
            return new SecurityPoliciesUpdate(parentId, _state.PermissionEntries, DefaultPermissions);
        }

        /// <summary>
        /// Recursive step. A group with children descends into each child, while a group with zero
        /// children or any non-group item becomes exactly one entry. Each such entry uses the empty
        /// Guid string as its parent id.
        /// </summary>
        private static void InitializeDefaultPermissions(SecurityPolicySchemeItem folderSchemeItem,
            IReadOnlyCollection<string> roleIds, ICollection<PermissionEntryModel> results)
        {
            if (folderSchemeItem is SecurityPolicyGroupSchemeItem groupSchemeItem && groupSchemeItem.ChildrenCount > 0)
            {
                foreach (var childItem in groupSchemeItem.GetChildren())
                {
                    InitializeDefaultPermissions(childItem, roleIds, results);
                }
            }
            else
            {
                // Maps each role to its default state for this item, then drops roles whose state
                // equals default(PermissionRoleState), so those roles are absent from the map
                // rather than stored.
                var roleStates = roleIds.ToDictionary(q => q, q => PermissionRoleStateHelper.GetDefaultRoleState(q, folderSchemeItem)).Where(q => q.Value != default(PermissionRoleState)).ToDictionary(
                    q => q.Key,
                    q => q.Value
                );


                var record = new PermissionEntryModel(
                    folderSchemeItem.Id,
                    Guid.Empty.ToString(),
                    folderSchemeItem.Name,
                    folderSchemeItem.Title,
                    folderSchemeItem.EntryType,
                    folderSchemeItem.IsSBA,
                    folderSchemeItem.IsSBAConsole,
                    roleStates
                );

                results.Add(record);
            }
        }

        /// <summary>
        /// Returns false with a null entry when defaults were never initialized or were cleared,
        /// instead of throwing.
        /// </summary>
        public bool TryGetDefaultPermissionEntry(string permissionEntryId, out PermissionEntryModel permissionEntry)
        {
            if (DefaultPermissions == null)
            {
                permissionEntry = null;
                return false;
            }

            return DefaultPermissions.TryGetValue(permissionEntryId, out permissionEntry);
        }

        /// <summary>
        /// State is cleared before SecurityPoliciesActivated is raised, so handlers see an empty
        /// entry set until updates arrive.
        /// </summary>
        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            Instance = this;
            _state.Clear();

            SecurityPoliciesActivated?.Invoke(this, EventArgs.Empty);
        }

        protected override void DeactivateComponent()
        {
            Instance = null;
            _state.Clear();
            DefaultPermissions = null;
        }

        /// <summary>
        /// Single-item updates are always submitted as foreground operations.
        /// </summary>
        public Task SubmitChanges(SecurityPoliciesUpdate update)
        {
            return SubmitChanges(update.UpdatedPermissionEntries, false);
        }

        public Task SubmitChanges(SecurityPoliciesUpdateBatch update, bool backgroundOperation)
        {
            return SubmitChanges(update.UpdatedPermissionEntries, backgroundOperation);
        }

        /// <summary>
        /// SBA entries that have a default are rebuilt from the default's name, title, type, flags
        /// and role states, keeping their own entry id and parent id, and are wrapped with false.
        /// Every other entry, including SBA entries without a default, is wrapped with true.
        /// </summary>
        public Task ResetAllPermissions()
        {
            var toSubmit = new List<ModelWrapper<PermissionEntryModel>>();

            foreach (var e in _state.PermissionEntries)
            {
                if (e.IsSba && DefaultPermissions != null &&
                    DefaultPermissions.TryGetValue(e.EntryId, out var defaultEntry))
                {
                    var currentState = new PermissionEntryModel(e.EntryId, e.ParentId, defaultEntry.Name,
                        defaultEntry.Title, defaultEntry.EntryType, defaultEntry.IsSba, defaultEntry.IsSbaConsole,
                        defaultEntry.PermissionRoleStates);

                    toSubmit.Add(currentState.Wrap(false));
                }
                else
                {

                    toSubmit.Add(e.Wrap(true));
                }
            }

            return SubmitChanges(toSubmit, false);
        }

        /// <summary>
        /// Materializes the models once; an empty input returns without sending anything. Legacy
        /// mode takes the folder tree path and stops there.
        /// </summary>
        private async Task SubmitChanges(IEnumerable<ModelWrapper<PermissionEntryModel>> models, bool backgroundOperation)
        {
            var modelList = models.ToList();

            if (!modelList.Any())
            {
                return;
            }

            var operationDescriptor = new OperationDescriptor(backgroundOperation);

            if (IsLegacyMode)
            {
                await SubmitChangesToLegacyConfiguration(modelList, operationDescriptor).ConfigureAwait(false);
                return;
            }

            // Non-deleted models are split against current state. If (p1, e1) is already in state
            // it goes to updated; if (p1, e2) is absent it goes to created. Deleted models all go
            // to deleted.
            var createdEntries = models.Where(q => !q.IsDeleted).Select(q => q.Model).Where(ShouldBeCreated).ToList();
            var updatedEntries = models.Where(q => !q.IsDeleted).Select(q => q.Model).Where(ShouldBeUpdated).ToList();
            var deletedEntries = models.Where(q => q.IsDeleted).Select(q => q.Model).ToList();

            // The changeset also receives a snapshot list of the current entries alongside the
            // three groups.
            var changeset = Changeset<PermissionEntryModel>.Create(createdEntries, updatedEntries, deletedEntries,
                _state.PermissionEntries.ToList());

            await SubmitChangesViaConfigService(changeset, operationDescriptor).ConfigureAwait(false);
        }

        /// <summary>
        /// Applies pushed changes to state and collects their keys. A deletion is reported only
        /// when the entry was actually removed, while every add or update is reported. The event is
        /// raised even when the collected list is empty.
        /// </summary>
        protected override void ProcessUpdateFromConfigService(
            IEnumerable<ModelWrapper<PermissionEntryModel>> updatedObjects)
        {
            var updatedEntries = new List<PermissionEntryKey>();

            foreach (var modelWrapper in updatedObjects)
            {
                if (modelWrapper.IsDeleted)
                {
                    var removed = _state.TryRemove(modelWrapper.Model.ParentId, modelWrapper.Model.EntryId);

                    if (removed != null)
                    {
                        updatedEntries.Add(new PermissionEntryKey(removed.ParentId, removed.EntryId));
                    }
                }
                else
                {
                    _state.AddOrUpdatePermissionEntry(modelWrapper.Model);

                    updatedEntries.Add(new PermissionEntryKey(modelWrapper.Model.ParentId, modelWrapper.Model.EntryId));
                }
            }

            SecurityPoliciesUpdated?.Invoke(this, new SecurityPoliciesUpdatedEventArgs(updatedEntries));
        }

        /// <summary>
        /// Gives the base class the current entries as the present state.
        /// </summary>
        protected override IEnumerable<PermissionEntryModel> GetCurrentStateModels()
        {
            return _state.PermissionEntries;
        }

        /// <summary>
        /// True when state holds at least one entry under the given parent.
        /// </summary>
        public bool HasPermissionEntriesForItem(string parentId)
        {
            return _state.GetPermissionEntriesForItem(parentId).Any();
        }

        /// <summary>
        /// Returns whatever the state lookup returns for the pair, which ShouldBeCreated treats as
        /// null when absent.
        /// </summary>
        public PermissionEntryModel GetItemPermissionEntry(string parentId, string entryId)
        {
            return _state.TryGetPermissionEntry(parentId, entryId);
        }

        /// <summary>
        /// Copies the entry ids into a new list so the caller does not hold a query over state.
        /// </summary>
        public IReadOnlyCollection<string> GetPermissionEntryIdsForTreeItem(string parentId)
        {
            return _state.GetPermissionEntriesForItem(parentId).Select(q => q.EntryId).ToList();
        }

        /// <summary>
        /// Wraps each current entry with the parameterless Wrap.
        /// </summary>
        public IEnumerable<ModelWrapper<PermissionEntryModel>> GetAllEntries()
        {
            return _state.PermissionEntries.Select(q => q.Wrap());
        }

        public override long MinSupportedRevision => 2;

        private cuFolderTreeConfiguration FolderTreeConfiguration => PublicConfiguration.FolderTree;

        /// <summary>
        /// Writes changes into the folder tree first. If custom security settings were not yet
        /// enabled, the flag is turned on and the whole public configuration is submitted and
        /// awaited. Otherwise only the folder tree is committed, with completion handled by the
        /// callback.
        /// </summary>
        private async Task SubmitChangesToLegacyConfiguration(IEnumerable<ModelWrapper<PermissionEntryModel>> models, OperationDescriptor operationDescriptor)
        {
            ApplyChangesToFolderTree(models);

            if (!PublicConfiguration.SecurityPolicyRoles.IsCustomSecuritySettings)
            {
                PublicConfiguration.SecurityPolicyRoles.IsCustomSecuritySettings = true;

                await SubmitChangesViaLegacyConfigurationAdapter(PublicConfiguration, operationDescriptor).ConfigureAwait(false);
            }
            else
            {
                LegacyConfigurationAdapter.CommitChanges(FolderTreeConfiguration, GetHashCode(),
                    operationDescriptor.AsyncOptions, HandleSubmissionToLegacyConfigurationSuccess);
            }
        }

        protected override IEnumerable<PermissionEntryModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            return ParseModelsFromLegacyConfiguration(publicConfig);
        }

        /// <summary>
        /// Groups changes by parent id; parents with no matching tree item are skipped, so their
        /// changes are not written anywhere.
        /// </summary>
        private void ApplyChangesToFolderTree(IEnumerable<ModelWrapper<PermissionEntryModel>> models)
        {
            foreach (var group in models.GroupBy(q => q.Model.ParentId))
            {
                var treeItem = FolderTreeConfiguration.GetItemByGuid(group.Key);

                if (treeItem != null)
                {
                    var permSet = GetLegacyPermissionSetForItem(group.Key, group);

                    // The merged entry set is applied to the item's existing permission set, or to
                    // a new one, through WithModelWrappers.
                    treeItem.PermissionSet = global::FolderTreeSync.ModelExtensions.UpdateOrCreate(treeItem.PermissionSet, permSet, WithModelWrappers);
                }
            }
        }

        /// <summary>
        /// Builds the full desired entry set for one parent: current entries overlaid with the
        /// changes. If state has e1 and e2 and the changes delete e2 and add e3, the result is e1
        /// and e3.
        /// </summary>
        private IReadOnlyDictionary<string, PermissionEntryModel> GetLegacyPermissionSetForItem(string targetParentId,
            IEnumerable<ModelWrapper<PermissionEntryModel>> updatedEntries)
        {
            var values = _state
                .GetPermissionEntriesForItem(targetParentId)
                .ToDictionary(q => q.EntryId);

            foreach (var updatedEntry in updatedEntries)
            {
                if (updatedEntry.IsDeleted)
                {
                    values.Remove(updatedEntry.Model.EntryId);
                }
                else
                {
                    values[updatedEntry.Model.EntryId] = updatedEntry.Model;
                }
            }

            return values;
        }

        /// <summary>
        /// Reconciles a legacy permission set with the desired entries. Keys only in the dictionary
        /// are added as new entries, keys only in the set are removed, and shared keys are updated
        /// in place.
        /// </summary>
        private static void WithModelWrappers(PermissionSet permSet, IReadOnlyDictionary<string, PermissionEntryModel> modelWrappersDict)
        {
            var permissionEntries = permSet.PermissionEntries;

            var toAdd = modelWrappersDict.Keys.Except(permissionEntries.Keys);
            var toRemove = permissionEntries.Keys.Except(modelWrappersDict.Keys);
            var toUpdate = permissionEntries.Keys.Intersect(modelWrappersDict.Keys);

            foreach (var key in toAdd)
            {
                var newEntry = new PermissionEntry();

                newEntry.With(modelWrappersDict[key]);

                permissionEntries.Add(newEntry);
            }

            foreach (var key in toRemove)
            {
                permissionEntries.Remove(key);
            }

            foreach (var key in toUpdate)
            {
                permissionEntries[key].With(modelWrappersDict[key]);
            }
        }

        /// <summary>
        /// Completion callback for the legacy commit. A non-IAsyncResult argument is ignored, and
        /// errors from EndCommitChanges are written to the trace instead of escaping the callback.
        /// </summary>
        private void HandleSubmissionToLegacyConfigurationSuccess(object asyncResult)
        {
            try
            {
                var result = asyncResult as IAsyncResult;

                if (result == null)
                {
                    return;
                }

                LegacyConfigurationAdapter.EndCommitChanges(result);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error,
                    $"Unexpected error occurred during security policy configuration update\r\n{sxEventLog.GetExceptionDescription(ex, true)}");
            }
        }

        /// <summary>
        /// Initial legacy load: every parsed entry is wrapped and fed through the config service
        /// path, so state fills and SecurityPoliciesUpdated fires the same way.
        /// </summary>
        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            var permissionEntries = ParseModelsFromLegacyConfiguration(e.ConfigurationObject).Select(q => q.Wrap());

            ProcessUpdateFromConfigService(permissionEntries);
        }

        /// <summary>
        /// Re-reads only the entries named by SecurityPolicy changes, after removing duplicates and
        /// grouping by parent. Parents missing from the tree are skipped. A parent whose permission
        /// set is null loses all its entries, but no keys are reported for it. The event is raised
        /// only when some key was re-read.
        /// </summary>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            var itemsToInvalidate = GetItemsToInvalidateFromLegacyConfigurationChanges(e).Distinct()
                .GroupBy(q => q.ParentId);

            var updatedEntries = new List<PermissionEntryKey>();

            foreach (var group in itemsToInvalidate)
            {
                var cuTreeItem = FolderTreeConfiguration.GetItemByGuid(group.Key);

                if (cuTreeItem != null)
                {
                    var permSet = cuTreeItem.PermissionSet;

                    if (permSet == null)
                    {
                        _state.TryRemoveByParentId(group.Key);
                    }
                    else
                    {
                        foreach (var lookup in group)
                        {
                            // The entry is looked up by both record id and entry id. When it is
                            // missing, or the mapper returns null, the key is removed from state
                            // instead.
                            var updatedPermSetEntry = permSet.PermissionEntries.Values.FirstOrDefault(q =>
                                q.RecordId == lookup.ParentId && q.Id == lookup.EntryId);

                            var model = updatedPermSetEntry == null ? null : global::FolderTreeSync.SecurityPolicyMapper.ToEntryModel(updatedPermSetEntry);

                            if (model != null)
                            {
                                _state.AddOrUpdatePermissionEntry(model);
                            }
                            else
                            {
                                _state.TryRemove(lookup.ParentId, lookup.EntryId);
                            }

                            updatedEntries.Add(lookup);
                        }
                    }
                }
            }

            if (updatedEntries.Any())
            {
                SecurityPoliciesUpdated?.Invoke(this, new SecurityPoliciesUpdatedEventArgs(updatedEntries));
            }
        }

        /// <summary>
        /// Lazily yields one key per distinct changed element and parent info. Element objects
        /// other than permission entries and policy cells yield nothing.
        /// </summary>
        private static IEnumerable<PermissionEntryKey> GetItemsToInvalidateFromLegacyConfigurationChanges(ConfigurationUpdateEventsArgs e)
        {
            var securityPolicyUpdates = e.GetCategoryUpdates("SecurityPolicy");
            var groupedUpdates = securityPolicyUpdates.GroupBy(q => new
            {
                ElementObject = (object)q.ElementObject,
                ElementInfo = q.ParentElementInfo
            });


            foreach (var changedElementGroup in groupedUpdates)
            {
                switch (changedElementGroup.Key.ElementObject)
                {
                    case PermissionEntry entry:
                        yield return new PermissionEntryKey(entry.RecordId, entry.Id);
                        break;
                    case SecurityPolicyCell policyCell:
                        yield return new PermissionEntryKey(policyCell.RecordId, policyCell.EntryId);
                        break;
                }
            }
        }

        /// <summary>
        /// Collects entries from every tree item that has a permission set. ToList forces the
        /// lambda to run, so unparsedEntryIds is filled before the check below. All ids that failed
        /// to parse are logged as one warning.
        /// </summary>
        private IEnumerable<PermissionEntryModel> ParseModelsFromLegacyConfiguration(PublicConfiguration legacyConfig)
        {
            var unparsedEntryIds = new List<string>();

            var itemPermissionSets = legacyConfig.FolderTree.GetAllItems()
                .Select(q => q.PermissionSet)
                .Where(q => q != null)
                .SelectMany(q =>
                {
                    var permissionEntries = global::FolderTreeSync.SecurityPolicyMapper.ToPermissionEntryModels(q, out var unparsedEntries);

                    unparsedEntryIds.AddRange(unparsedEntries);

                    return permissionEntries;
                })
                .ToList();

            if (unparsedEntryIds.Any())
            {
                _logger.WarnFormat("Failed to parse permision entries with Ids:" + String.Join(";", unparsedEntryIds));
            }

            return itemPermissionSets;
        }

        /// <summary>
        /// Exact complement of ShouldBeUpdated: true when no entry with this parent and entry id is
        /// in state.
        /// </summary>
        private bool ShouldBeCreated(PermissionEntryModel model)
        {
            return _state.TryGetPermissionEntry(model.ParentId, model.EntryId) == null;
        }
        private bool ShouldBeUpdated(PermissionEntryModel model)
        {
            return _state.TryGetPermissionEntry(model.ParentId, model.EntryId) != null;
        }
    }
}
