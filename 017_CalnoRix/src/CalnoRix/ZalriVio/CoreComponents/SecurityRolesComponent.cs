/*
 * Manages the organization's security roles and keeps a SecurityRolesState snapshot of them for
 * readers, working in either legacy mode (reading and writing the SecurityPolicyRoles and
 * FolderTree sections of PublicConfiguration) or config-service mode (sending a Changeset of
 * RoleModel). Every update, from either source, lands in _conflictsHandlingDictionary, which is
 * keyed by role id and keeps deleted roles as flagged wrappers. UpdateSecurityPolicyRolesState
 * then rebuilds the snapshot from that dictionary, and SecurityRolesUpdated is raised afterwards
 * with the created/updated and deleted ids. Callers build a SecurityRolesUpdate with
 * InitializeUpdate, edit it and pass it to SubmitChanges, which routes it by IsLegacyMode and
 * clears it once sent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Extensions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <inheritdoc cref="ISecurityRolesComponent"/>
    public class SecurityRolesComponent : CoreComponentsBaseWithLegacyModeSupport<RoleModel>,
        ISecurityRolesComponent
    {
        /// <summary>
        /// Supplies DefaultOrganizationOwner, which ValidateConfiguration uses to fill an empty
        /// ZalriVio Admins role on console installs.
        /// </summary>
        private readonly IOrganizationSettingsComponent _organizationSettingsComponent;
        /// <summary>
        /// Called on each use rather than once, so ValidateConfiguration checks IsConsole() against
        /// the director current at that moment.
        /// </summary>
        private readonly Func<IZalriVioCloudServicesDirector> _zalriVioCloudServicesDirectorProvider;

        /// <summary>
        /// Contains the security role state
        /// </summary>
        public SecurityRolesState SecurityRolesState { get; private set; }

        /// <summary>
        /// Raised only after SecurityRolesState has been rebuilt, so handlers read the new roles;
        /// it is skipped when no ids changed.
        /// </summary>
        public event EventHandler<SecurityRolesUpdatedEventArgs> SecurityRolesUpdated;

        /// <summary>
        /// Six fixed roles with constant ids. They are always passed to SecurityRolesState, and in
        /// legacy mode any that are absent from configuration are added to it.
        /// </summary>
        private readonly IReadOnlyCollection<RoleModel> _defaultRoles;

        /// <summary>
        /// Change categories that make ApplyLegacyConfiguration rebuild the roles; an update
        /// touching neither is ignored.
        /// </summary>
        private readonly string[] _securityPolicyRoleNameCategory = { "SecurityPolicyRoles", "SecurityPolicyRoleName" };

        /// <summary>
        /// The full known role set keyed by RoleId, including deleted roles flagged by IsDeleted;
        /// the state snapshot is derived from it after every change.
        /// </summary>
        private readonly ConcurrentDictionary<string, ModelWrapper<RoleModel>> _conflictsHandlingDictionary =
            new ConcurrentDictionary<string, ModelWrapper<RoleModel>>();

        private readonly ModelDescriptor _securityRolesModelDescriptor = new ModelDescriptor
        {
            ModelName = "security-roles",
            Priority = FolderTreeSync.IndexSequence.SlotEleven
        };

        #region Legacy methods

        /// <summary>
        /// Rejects null for the two dependencies it checks itself; the other arguments go to the
        /// base class.
        /// </summary>
        public SecurityRolesComponent(IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient writeCoreConfigurationClient, IJsonSerializer jsonSerializer,
            IOrganizationSettingsComponent organizationSettingsComponent,
            Func<IZalriVioCloudServicesDirector> zalriVioCloudServicesDirectorProvider)
            : base(publicConfiguration, legacyConfigurationAdapter, writeCoreConfigurationClient, jsonSerializer)
        {
            _organizationSettingsComponent = organizationSettingsComponent ??
                                             throw new ArgumentNullException(nameof(organizationSettingsComponent));
            _zalriVioCloudServicesDirectorProvider =
                zalriVioCloudServicesDirectorProvider ??
                throw new ArgumentNullException(nameof(zalriVioCloudServicesDirectorProvider));
            // Ids are compared case-insensitively elsewhere (ValidateConfiguration, legacy state),
            // so the casing here does not matter for matching.
            _defaultRoles = new[]
            {
                new RoleModel("BC436F70-3E1F-466F-962F-0918569CEA53", "Local Admins",
                    "This role includes the local admins on the remote machines.\r\n" +
                    "By default will have 'Allow' on all machine related actions."),
                new RoleModel("5BB612F2-CBE2-4B83-8023-BCABD67D4CF2", "Organization Members",
                    "This role includes the organization members.\r\n" +
                    "By default will have 'Allow' on all non machine related actions."),
                new RoleModel("044AD123-5256-4316-9FC8-A231C0734639", "ZalriVio Monitors",
                    "This role included the monitors"),
                new RoleModel("7A221FA4-AF92-4370-880B-937B69C50430", "Automation Admins",
                    "This role included the automation admin persons or groups"),
                new RoleModel("81FDC9A1-A818-43ED-B121-70CD06585739", "Helpdesk",
                    "This role included the members of the organization helpdesk"),
                new RoleModel("C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015", "ZalriVio Admins",
                    "This role included the organization owner")
            };
            // Starts with no custom roles, so until configuration loads the state holds only
            // DefaultRoles.
            SecurityRolesState = new SecurityRolesState(Enumerable.Empty<RoleModel>(), DefaultRoles);
        }

        public override long MinSupportedRevision => 2;

        private SecurityPolicyRolesCollectionConfig _securityPolicyRoles => PublicConfiguration.SecurityPolicyRoles;
        private cuFolderTreeConfiguration _folderTree => PublicConfiguration.FolderTree;

        /// <summary>
        /// Writes the roles section first, then sends the folder tree only if deleted roles had
        /// permission cells removed, which avoids an unneeded second submission.
        /// </summary>
        private async Task SubmitChangesViaLegacyConfiguration(IEnumerable<ModelWrapper<RoleModel>> modifiedRoles,
            OperationDescriptor operationDescriptor)
        {
            SubmitChangesToLegacyConfiguration(modifiedRoles);

            await SubmitChangesViaLegacyConfigurationAdapter(_securityPolicyRoles, operationDescriptor)
                .ConfigureAwait(false);

            //need to send separately, as this is a separate section.
            if (RemovePermissionsOfDeletedRoles(modifiedRoles))
            {
                await SubmitChangesViaLegacyConfigurationAdapter(_folderTree, operationDescriptor)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Changes the in-memory SecurityPolicyRoles config in place. The adapter submission that
        /// follows sends these edits, so this must run first.
        /// </summary>
        private void SubmitChangesToLegacyConfiguration(IEnumerable<ModelWrapper<RoleModel>> modifiedRoles)
        {
            var rolesCollectionConfig = _securityPolicyRoles.Roles;
            var deletedRoles = _securityPolicyRoles.DeletedBuiltInRoles;

            foreach (var role in modifiedRoles)
            {
                var roleModel = role.Model;
                var roleId = role.Model.RoleId;
                // A deletion marks an existing config entry as deleted rather than removing it. A
                // role id with no entry goes into DeletedBuiltInRoles instead.
                if (role.IsDeleted)
                {
                    if (rolesCollectionConfig.TryGetValue(roleId, out var securityPolicyRoleConfig))
                    {
                        securityPolicyRoleConfig.Deleted = true;
                    }
                    else
                    {
                        deletedRoles.Add(new SecurityPolicyRoleConfig { RoleId = roleId, Deleted = true });
                    }
                }
                else
                {
                    // An existing entry is refreshed from the model; an unknown id gets a new
                    // config entry added to Roles.
                    if (rolesCollectionConfig.TryGetValue(roleId, out var subscriptionsConfig))
                    {
                        subscriptionsConfig.FillFromModel(roleModel);
                    }
                    else
                    {
                        var securityPolicyRoleConfig = new SecurityPolicyRoleConfig();
                        securityPolicyRoleConfig.FillFromModel(roleModel);
                        rolesCollectionConfig.Add(securityPolicyRoleConfig);
                    }

                    // Saving a role takes its id out of DeletedBuiltInRoles, so a role that was
                    // deleted and is now saved again is no longer listed there.
                    deletedRoles.Remove(roleId);
                }
            }
        }

        /// <summary>
        /// Returns false at once when the batch has no deletions, so the folder tree is not
        /// scanned.
        /// </summary>
        private bool RemovePermissionsOfDeletedRoles(IEnumerable<ModelWrapper<RoleModel>> modifiedRoles)
        {
            var permissionsRemoved = false;
            var deletedRoles = modifiedRoles.Where(role => role.IsDeleted);
            if (!deletedRoles.Any())
            {
                return permissionsRemoved;
            }

            permissionsRemoved = RemovePermissionsOfRoles(deletedRoles);
            return permissionsRemoved;
        }

        /// <summary>
        /// Walks every folder item that has a PermissionSet and removes from each permission entry
        /// the SecurityPolicyCells whose key matches a deleted role id, ignoring case. The returned
        /// flag decides whether the folder tree section is resubmitted.
        /// </summary>
        private bool RemovePermissionsOfRoles(IEnumerable<ModelWrapper<RoleModel>> deletedRoles)
        {
            var permissionsRemoved = false;
            var deletedRoleIds = deletedRoles.Select(role => role.Model.RoleId.ToLowerInvariant());

            _folderTree.GetAllFolderItems()
                .Where(folderItem => folderItem.PermissionSet != null)
                .SelectMany(folderItem => folderItem.PermissionSet.PermissionEntries.Values)
                .ForEach(permissionEntry =>
                {
                    var roleIdsToRemove = permissionEntry.SecurityPolicyCells.Keys
                        .Where(roleId => deletedRoleIds.Contains(roleId.ToLowerInvariant()));
                    roleIdsToRemove.ForEach(roleId => permissionEntry.SecurityPolicyCells.Remove(roleId));
                    if (roleIdsToRemove.Any())
                    {
                        permissionsRemoved = true;
                    }
                });

            return permissionsRemoved;
        }

        /// <summary>
        /// Legacy roles marked deleted are left out, so only live roles count as current models.
        /// </summary>
        protected override IEnumerable<RoleModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            return GetModelsFromLegacyConfig(publicConfig).Where(role => !role.IsDeleted).Select(role => role.Model);
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            InitializeFromPublicConfiguration(e.ConfigurationObject);
        }

        /// <summary>
        /// Replaces the dictionary contents with everything in the loaded configuration, deleted
        /// roles included, then rebuilds the state. No event is raised here.
        /// </summary>
        private void InitializeFromPublicConfiguration(PublicConfiguration publicConfiguration)
        {
            _conflictsHandlingDictionary.Clear();
            // ToDictionary throws if the configuration holds two roles with the same RoleId, which
            // would leave the dictionary empty after the Clear above.
            _conflictsHandlingDictionary.AddMany(GetModelsFromLegacyConfig(publicConfiguration)
                .ToDictionary(role => role.Model.RoleId, role => role));

            UpdateSecurityPolicyRolesState();
        }

        private static IEnumerable<ModelWrapper<RoleModel>> GetModelsFromLegacyConfig(PublicConfiguration publicConfig) =>
            publicConfig.SecurityPolicyRoles.ToModel();

        /// <summary>
        /// Collects the affected role ids from both change categories into one map (id to "is being
        /// deleted"). A later entry for the same id overwrites an earlier one, so
        /// SecurityPolicyRoles changes win over name changes.
        /// </summary>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            Dictionary<string, bool> rolesUpdates = new Dictionary<string, bool>();
            if (_securityPolicyRoleNameCategory.Any(e.HasCategotyUpdates))
            {
                // For a name change the role is the parent element's instance; entries whose
                // parent is not a SecurityPolicyRoleConfig are skipped.
                var changedRolesFromName = e.GetCategoryUpdates("SecurityPolicyRoleName");
                foreach (var securityPolicyRoleNameChange in changedRolesFromName)
                {
                    //the security policy role object
                    var securityPolicyRole =
                        securityPolicyRoleNameChange.ElementInfo.ParentElement.Instance as SecurityPolicyRoleConfig;
                    if (securityPolicyRole != null)
                    {
                        //need to update the state, only do so with the relevant role or add the added role
                        rolesUpdates[securityPolicyRole.RoleId] =
                            IsRoleBeingDeleted(securityPolicyRole, securityPolicyRoleNameChange.UpdateType);
                    }
                }

                var changedRolesFromSecurityPolicy = e.GetCategoryUpdates("SecurityPolicyRoles");
                foreach (var changedUpdate in changedRolesFromSecurityPolicy)
                {
                    //if the role was replaced then the object will take precedence
                    var securityPolicyRoleFromReplaced = changedUpdate.ElementObject as SecurityPolicyRoleConfig;
                    if (securityPolicyRoleFromReplaced != null)
                    {
                        rolesUpdates[securityPolicyRoleFromReplaced.RoleId] =
                            IsRoleBeingDeleted(securityPolicyRoleFromReplaced, changedUpdate.UpdateType);
                    }
                    else
                    {
                        // When the changed element is not itself a role, the role is taken from
                        // the parent's owner, so a change to a nested property still maps to its
                        // role.
                        var securityPolicyRoleFromParent =
                            changedUpdate.ElementInfo.ParentElement.InstanceOwner as SecurityPolicyRoleConfig;
                        if (securityPolicyRoleFromParent != null)
                        {
                            rolesUpdates[securityPolicyRoleFromParent.RoleId] =
                                IsRoleBeingDeleted(securityPolicyRoleFromParent, changedUpdate.UpdateType);
                        }
                    }
                }

                // Reloads every role from configuration rather than patching only the changed ids;
                // the map only feeds the event.
                FullUpdateUsingNewConfigurationValues(rolesUpdates);
            }
        }

        /// <summary>
        /// Either an explicit Delete update or a role whose Deleted flag is set counts as a
        /// deletion; for example, an Update on a role with Deleted = true returns true.
        /// </summary>
        private static bool IsRoleBeingDeleted(SecurityPolicyRoleConfig securityPolicyRole, UpdateRequestType updateType)
        {
            return updateType == UpdateRequestType.Delete || securityPolicyRole.Deleted;
        }

        /// <summary>
        /// Rebuilds the dictionary from the current legacy section, refreshes the state, then
        /// raises the event; this order lets handlers see the new state.
        /// </summary>
        private void FullUpdateUsingNewConfigurationValues(IDictionary<string, bool> updatedObjectsIds)
        {
            _conflictsHandlingDictionary.Clear();
            _conflictsHandlingDictionary.AddMany(_securityPolicyRoles.ToModel()
                .ToDictionary(role => role.Model.RoleId, role => role));

            UpdateSecurityPolicyRolesState();
            RaiseSecurityRolesUpdatedEvent(updatedObjectsIds);
        }

        /// <summary>
        /// Splits the map by value: false ids go to created/updated and true ids to deleted. An
        /// empty map raises nothing.
        /// </summary>
        private void RaiseSecurityRolesUpdatedEvent(ICollection<KeyValuePair<string, bool>> objectsIdToDeleteMap)
        {
            if (objectsIdToDeleteMap.Any())
            {
                var createdOrUpdatedCoreComponents = objectsIdToDeleteMap.Where(pair => !pair.Value).Select(pair => pair.Key).ToArray();
                var deletedCoreComponents = objectsIdToDeleteMap.Where(pair => pair.Value).Select(pair => pair.Key).ToArray();

                SecurityRolesUpdated?.Invoke(
                    this,
                    new SecurityRolesUpdatedEventArgs(createdOrUpdatedCoreComponents,
                        deletedCoreComponents));
            }
        }
        #endregion

        public IReadOnlyCollection<RoleModel> DefaultRoles => _defaultRoles;

        public override int ConfigurationVersion => RoleModel.ConfigurationVersion;

        /// <summary>
        /// Builds a foreground OperationDescriptor carrying the optional callback, and returns the
        /// task from SubmitChangesInternal.
        /// </summary>
        public Task SubmitChanges(SecurityRolesUpdate securityRolesUpdate, AsyncCallback callback = null)
        {
            var operationDescriptor = OperationDescriptor.ForForegroundOperation(false, callback);
            return SubmitChangesInternal(securityRolesUpdate, operationDescriptor);
        }

        /// <summary>
        /// Does nothing when the update holds no changes. Otherwise it sends the changes by the
        /// current mode and then clears the update.
        /// </summary>
        private async Task SubmitChangesInternal(SecurityRolesUpdate securityRolesUpdate,
            OperationDescriptor operationDescriptor)
        {
            if (securityRolesUpdate.HasUpdate)
            {
                if (IsLegacyMode)
                {
                    await SubmitChangesViaLegacyConfiguration(securityRolesUpdate.Update, operationDescriptor)
                        .ConfigureAwait(false);
                }
                else
                {
                    // A non-deleted role counts as added when the current state has no custom or
                    // built-in role with its id, and as updated when it does. For example, a new
                    // role id goes to added, while an edit to "Helpdesk" goes to updated.
                    var addedRoles = securityRolesUpdate.Update
                        .Where(role => !role.IsDeleted)
                        .Select(role => role.Model)
                        .Where(role => !SecurityRolesState.TryGetCustomOrBuiltInRole(role.RoleId, out _))
                        .ToList();
                    var updatedRoles = securityRolesUpdate.Update
                        .Where(role => !role.IsDeleted)
                        .Select(role => role.Model)
                        .Where(role => SecurityRolesState.TryGetCustomOrBuiltInRole(role.RoleId, out _))
                        .ToList();

                    var deletedRoles = securityRolesUpdate.Update
                        .Where(role => role.IsDeleted)
                        .Select(role => role.Model)
                        .ToList();

                    // The current full role list is passed along with the three change lists so
                    // the config service receives both the changes and the state they apply to.
                    var modifiedModel = Changeset<RoleModel>.Create(addedRoles, updatedRoles,
                        deletedRoles, SecurityRolesState.GetRolesState().Values.ToList());

                    await SubmitChangesViaConfigService(modifiedModel, operationDescriptor).ConfigureAwait(false);
                }

                // Clearing only after a successful send means a failed submit throws and leaves
                // the update's changes in place.
                securityRolesUpdate.Clear();
            }
        }
        /// <summary>
        /// Seeds the update with the current state and a fresh RoleData copy of each default role.
        /// </summary>
        public SecurityRolesUpdate InitializeUpdate() => new SecurityRolesUpdate(SecurityRolesState, DefaultRoles.Select(role => new RoleData(role)).ToList());

        #region conflicts handling

        public override ModelDescriptor ModelDescriptor => _securityRolesModelDescriptor;

        /// <summary>
        /// Drops every known role, so the state falls back to defaults only (in legacy mode, to all
        /// DefaultRoles).
        /// </summary>
        protected override void DeactivateComponent()
        {
            _conflictsHandlingDictionary.Clear();
            UpdateSecurityPolicyRolesState();
        }

        /// <summary>
        /// Stores each incoming wrapper as-is, replacing any earlier one for that id, so a deletion
        /// stays in the dictionary as an IsDeleted entry. The event is raised once, after the whole
        /// batch.
        /// </summary>
        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<RoleModel>> updatedObjects)
        {
            var updatedRolesIdsList = new List<KeyValuePair<string, bool>>();
            foreach (var update in updatedObjects)
            {
                var addedOrUpdatedRole = _conflictsHandlingDictionary.AddOrUpdate(update.Model.RoleId, update, (roleId, existingRole) => update);
                updatedRolesIdsList.Add(new KeyValuePair<string, bool>(update.Model.RoleId, update.IsDeleted));
            }

            UpdateSecurityPolicyRolesState();

            //raise this event only after updating the local status and when all sent roles were handled
            RaiseSecurityRolesUpdatedEvent(updatedRolesIdsList);
        }

        protected override IEnumerable<RoleModel> GetCurrentStateModels()
            => SecurityRolesState.GetRolesState().Values;

        /// <summary>
        /// Creates a missing roles section, seeds absent roles outside legacy mode, gives the
        /// admins role an owner on console installs, then submits everything as one update.
        /// </summary>
        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            PublicConfiguration.SecurityPolicyRoles =
                PublicConfiguration.SecurityPolicyRoles ??
                new SecurityPolicyRolesCollectionConfig();

            var securityRolesUpdate = InitializeUpdate();

            if (!IsLegacyMode)
            {
                // Only live roles count here, so a static role that was deleted is seen as missing
                // and gets re-seeded.
                var customRoles = _conflictsHandlingDictionary.Values.Where(role => !role.IsDeleted)
                    .Select(role => role.Model).ToList();

                var roleModels = SecurityRolesHelper.StaticRoles
                    .Where(roleId => customRoles.All(role => !role.RoleId.Equals(roleId, StringComparison.OrdinalIgnoreCase)))
                    .Select(roleId => DefaultRoles.First(role => role.RoleId.Equals(roleId, StringComparison.OrdinalIgnoreCase)))
                    .ToList();

                // Unlike customRoles this checks every entry, deleted ones included, so a default
                // role that was deleted is not counted as missing.
                var missingDefaultRoles = DefaultRoles.Where(defaultRole => _conflictsHandlingDictionary.Values.All(role =>
                    !role.Model.RoleId.Equals(defaultRole.RoleId, StringComparison.OrdinalIgnoreCase))).ToList();

                // If no static role exists yet (roleModels holds every static id), all missing
                // default roles are seeded. Otherwise only the absent static roles are. For
                // example, with three static ids of which one exists, only the other two are
                // added.
                var collection = roleModels.Count == SecurityRolesHelper.StaticRoles.Length
                    ? missingDefaultRoles
                    : roleModels.ToList();

                foreach (var role in collection)
                {
                    securityRolesUpdate.TryAdd(new RoleData(role));
                }
            }

            //make sure the owner is the ConsoleOwner.
            if (_zalriVioCloudServicesDirectorProvider().IsConsole())
            {
                var roleMember = _organizationSettingsComponent.DefaultOrganizationOwner;

                // Acts only when the ZalriVio Admins role is part of the update and has no
                // members, so an existing membership is never replaced.
                if (securityRolesUpdate.TryGet("C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015", out var administratorsRoleData)
                    && !administratorsRoleData.RoleMembers.Any())
                {
                    var secutityRoleMember = new RoleMemberData(roleMember);
                    administratorsRoleData.RoleMembers.Add(secutityRoleMember.Sid, secutityRoleMember);
                    securityRolesUpdate.TryUpdate(administratorsRoleData);
                }
            }

            // Uses OperationDescriptorForValidateConfiguration, and submits nothing if neither
            // step above changed the update.
            await SubmitChangesInternal(securityRolesUpdate, OperationDescriptorForValidateConfiguration)
                .ConfigureAwait(false);
        }

        #endregion

        #region Legacy mode support

        /// <summary>
        /// Outside legacy mode the state holds only live roles from the dictionary; defaults are
        /// passed separately and are not added to the live set.
        /// </summary>
        private void UpdateSecurityPolicyRolesState()
        {
            if (IsLegacyMode)
            {
                UpdateSecurityPolicyRolesStateForLegacyMode();
                return;
            }

            var rolesCompleteState = _conflictsHandlingDictionary.Values;
            SecurityRolesState = new SecurityRolesState(rolesCompleteState.Where(role => !role.IsDeleted).Select(role => role.Model), DefaultRoles);
        }

        /// <summary>
        /// Adds each default role whose id is absent from the dictionary (case-insensitive),
        /// wrapped as not deleted. A default role stored as deleted stays out because the deleted
        /// filter runs after the concat.
        /// </summary>
        private void UpdateSecurityPolicyRolesStateForLegacyMode()
        {
            var securityRolesCompleteState = _conflictsHandlingDictionary.Values;
            var missingDefaultRoles = DefaultRoles.Where(defaultRole => _conflictsHandlingDictionary.Values.All(role =>
                !role.Model.RoleId.Equals(defaultRole.RoleId, StringComparison.OrdinalIgnoreCase)));
            SecurityRolesState = new SecurityRolesState(securityRolesCompleteState
                .Concat(missingDefaultRoles.Select(role => ConfigurationComponentExtensions.Wrap(role, false)))
                .Where(role => !role.IsDeleted).Select(role => role.Model), DefaultRoles);
        }
        #endregion
    }
}
